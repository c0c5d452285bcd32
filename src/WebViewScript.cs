using UnityEngine;

/// <summary>
/// Panel that shows a web page (the terms, the privacy policy, a notice's link) in a web view
/// below its title bar. The close button removes the view and hides the panel.
/// </summary>
public class WebViewScript : MonoBehaviour
{
	private WebViewObject webViewObject;

	public void OpenWebView(string url)
	{
		gameObject.SetActive(true);

		// One view serves every page; opening another page loads it into the same view.
		if (webViewObject == null)
		{
			webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
			webViewObject.Init((msg) =>
			{
				Debug.Log(string.Format("CallFromJS[{0}]", msg));
			}, false, string.Empty, null, null, false);

			// The title bar with the close button is 90 units of a 720-high layout; the view fills
			// the rest of the screen.
			int top = (int)(90 * (Screen.height / 720.0f));
			webViewObject.SetMargins(0, top, 0, 0);
		}

		webViewObject.LoadURL(url);
		webViewObject.SetVisibility(true);
	}

	public void OnClick_Close()
	{
		// Both the view component and its GameObject are destroyed, as NoticeController does.
		if (webViewObject != null)
		{
			GameObject objectTemp = webViewObject.gameObject;
			Destroy(webViewObject);
			Destroy(objectTemp);
			webViewObject = null;
		}
		gameObject.SetActive(false);
	}
}
