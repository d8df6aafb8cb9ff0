/*
 * Declares callbacks for a web view's load start, finish and failure, each given the URL.
 */
using System.Runtime.CompilerServices;
using Kogarasi.WebView;
using UnityEngine;

namespace Kogarasi.WebView
{
	public interface IWebViewCallback
	{
		void onLoadStart(string url);

		void onLoadFinish(string url);

		void onLoadFail(string url);
	}
}
