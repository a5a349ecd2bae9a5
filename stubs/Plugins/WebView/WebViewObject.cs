// Stand-in for unity-webview's WebViewObject: nothing is shown; it keeps the page address, logs it and the visibility, and reports each load as finished at once.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }

	private Action<string> _callback;
	private Action<string> _loaded;

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> ld = null)
	{
		_callback = cb;
		_loaded = ld;
	}

	public void LoadURL(string url)
	{
		Url = url;
		Debug.Log("WebViewObject: load " + url);
		if (_loaded != null)
		{
			_loaded(url);
		}
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool visibility)
	{
		Debug.Log("WebViewObject: " + (visibility ? "shown " : "hidden ") + Url);
	}
}
