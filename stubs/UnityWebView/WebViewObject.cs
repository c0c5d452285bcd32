// Stand-in for the unity-webview plug-in's WebViewObject: a web view that shows nothing and keeps what it was
// asked to show: the address and whether it is visible. No page runs, so the callbacks given to Init are never
// called. Init has the six-argument form of the plug-in's older releases.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string msg);

	public string url { get; private set; }
	public bool visibility { get; private set; }

	public void Init(Callback cb = null, bool transparent = false, string ua = "", Callback err = null, Callback ld = null, bool enableWKWebView = false)
	{
	}

	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("[WebView] load " + url);
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}

	// Where the view would sit on the screen; nothing is drawn, so it is not kept.
	public void SetMargins(int left, int top, int right, int bottom, bool relative = false)
	{
	}
}
