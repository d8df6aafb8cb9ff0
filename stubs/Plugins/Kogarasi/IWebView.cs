// Stand-in for the Kogarasi WebView plugin's IWebView interface (the members src/Kogarasi/WebView/WebViewNull.cs implements).
using UnityEngine;

namespace Kogarasi.WebView
{
	public interface IWebView
	{
		void Init(string name);
		void Term();
		void SetMargins(int left, int top, int right, int bottom);
		void SetVisibility(bool state);
		void LoadURL(string url);
		void EvaluateJS(string js);
		void OnUpdate(GameObject go);
	}
}
