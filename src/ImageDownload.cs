/*
 * Fetches an image from a URL in a coroutine run on the supplied MonoBehaviour, then assigns a
 * centered sprite of it to the Image.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ImageDownload
{
	MonoBehaviour monoBehaviour;
	Image image;
	string url;

	public ImageDownload(MonoBehaviour monoBehaviour, Image image, string url)
	{
		this.monoBehaviour = monoBehaviour;
		this.image = image;
		this.url = url;
	}

	public void StartDownLoad()
	{
		monoBehaviour.StartCoroutine(ImageDownLoad());
	}

	public IEnumerator ImageDownLoad()
	{
		WWW www = new WWW(url);

		yield return www;

		Texture2D m_Tex = new Texture2D(2, 2);
		// On a network error or undecodable bytes, the texture is dropped and the Image keeps its
		// current sprite.
		if (!string.IsNullOrEmpty(www.error) || !m_Tex.LoadImage(www.bytes)) m_Tex = null;

		if (m_Tex != null)
		{
			Sprite sprite = Sprite.Create(m_Tex, new Rect(0, 0, m_Tex.width, m_Tex.height), new Vector2(0.5f, 0.5f));
			image.sprite = sprite;
		}

		yield return null;
	}
}
