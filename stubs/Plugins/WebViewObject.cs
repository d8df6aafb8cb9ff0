// Stand-in for the WebViewObject plugin component: keeps the page (WebPage, with its links), margins and visibility it is given.
using System;
using System.Collections.Generic;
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

	public WebPage page = new WebPage();

	public void LoadURL(string target)
	{
		url = target;
		page = WebPage.Load(target);
	}

	// A touch on the shown page's link of that name: the page's script sends {"action": path, "data": {args}}.
	public bool Click(string name)
	{
		string message;
		if (!visibility || !page.Links.TryGetValue(name, out message))
		{
			return false;
		}
		Dictionary<string, string> args = new Dictionary<string, string>();
		string path = WebPage.Split(message, args);
		PostMessage(System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object> { { "action", path }, { "data", args } }));
		return true;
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
