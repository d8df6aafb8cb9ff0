/*
 * Implements IWebView with every method body empty, so Init, Term, LoadURL, EvaluateJS and the
 * other calls on this type have no effect and keep no state.
 */
using UnityEngine;

namespace Kogarasi.WebView
{
    public class WebViewNull : IWebView
    {
        public void Init(string name)
        {
        }
        public void Term()
        {
        }

        public void SetMargins(int left, int top, int right, int bottom)
        {
        }
        public void SetVisibility(bool state)
        {
        }

        public void LoadURL(string url)
        {
        }
        public void EvaluateJS(string js)
        {
        }

        public void OnUpdate(GameObject go)
        {
        }
    }
}
