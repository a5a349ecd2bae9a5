// Stand-in for unity-webview's WebViewObject: nothing is shown; it keeps the page address, margins and visibility and logs them.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public bool Visibility { get; private set; }
	public int[] Margins { get; private set; }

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
		Margins = new int[] { left, top, right, bottom };
	}

	public void SetVisibility(bool visibility)
	{
		Visibility = visibility;
		Debug.Log("WebViewObject: " + (visibility ? "shown " : "hidden ") + Url);
	}
}
