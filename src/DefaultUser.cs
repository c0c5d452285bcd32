/*
 * Builds a centered sprite from the image texture on first request, then returns that same sprite
 * afterward.
 */
using UnityEngine;

public class DefaultUser : MonoBehaviour
{
	public Texture2D image;
	public Sprite defaultSprite;

	public Sprite GetSprite()
	{
		if(defaultSprite == null)
		{
			defaultSprite = Sprite.Create(image, new Rect(0,0,image.width, image.height), new Vector2(0.5f, 0.5f));
		}

		return defaultSprite;
	}


}
