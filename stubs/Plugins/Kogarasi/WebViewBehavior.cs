// Stand-in for the Kogarasi WebView plugin's WebViewBehavior component: keeps the page and visibility it is given.
using UnityEngine;

namespace Kogarasi.WebView
{
	public class WebViewBehavior : MonoBehaviour
	{
		public string url;
		public bool visibility;

		public void LoadURL(string target)
		{
			url = target;
		}

		public void SetVisibility(bool state)
		{
			visibility = state;
		}
	}
}
