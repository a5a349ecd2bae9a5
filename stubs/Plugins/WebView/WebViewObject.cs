// Stand-in for unity-webview's WebViewObject: nothing is shown; it keeps the page address and logs it and the visibility.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }

	private Action<string> _callback;

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "")
	{
		_callback = cb;
	}

	public void LoadURL(string url)
	{
		Url = url;
		Debug.Log("WebViewObject: load " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool visibility)
	{
		Debug.Log("WebViewObject: " + (visibility ? "shown " : "hidden ") + Url);
	}
}
