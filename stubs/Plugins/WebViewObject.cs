// Stand-in for the WebViewObject plugin component: keeps the page, margins and visibility it is given.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url;
	public bool visibility;
	public int marginLeft;
	public int marginTop;
	public int marginRight;
	public int marginBottom;
	Action<string> callback;

	public void Init(Action<string> cb)
	{
		callback = cb;
	}

	public void LoadURL(string target)
	{
		url = target;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public void SetVisibility(bool state)
	{
		visibility = state;
	}

	// Hook for the page (or a test): a message the page's script sends reaches the Init callback.
	public void PostMessage(string message)
	{
		if (callback != null)
		{
			callback(message);
		}
	}
}
