/*
 * Shows web pages in a WebViewObject created in Awake, over one of three UI layers chosen by type:
 * 0 the plain layer, 1 the event layer with a checkbox, and 2 the ending popup layer. Open marks
 * CRecvPacket as showing a web view, activates the layer, sets margins and loads the URL. Close
 * runs onClose and, for type 1, steps through CRecvPacket's event list, loading the next event
 * with a non-empty ID before hiding anything. Messages from page script arrive as JSON in
 * CallFromJS, and CloseWithOption can hide the layer or the web view separately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Kogarasi.WebView;
using JsonFx.Json;

public class WebViewManager : SingleObject<WebViewManager>
{
	public Transform m_WebViewLayer;
	public Transform m_WebViewEventLayer;
	public Transform m_WebViewEndingPopupLayer;
	
	WebViewBehavior webview;

    #region to scribble on the web view
    WebViewObject webViewObject;
    public float m_ScreenWidth;
	public float m_ScreenHeight;
    private int m_type;
	
	private float WEBVIEW_WIDTH = 640f;
	private float WEBVIEW_HEIGHT = 960f;
	
	private int WEBVIEW_PADDING_WIDTH = 45;
	private int WEBVIEW_PADDING_TOP = 310;
	private int WEBVIEW_PADDING_BOTTOM = 300;
	
	private int TARGET_HEGHT = 1140;
	private float TARGET_RATE = 441f;
	#endregion
	
	#region " Callback "
	public Action onClose;
	#endregion

    public enum e_WebViewAngle
        {
        Width,
        Height
        }

    private int CutWidth;
    private int CutHeight;

    private float m_GetPixelRate
		{
		get
			{
			return (Screen.dpi / TARGET_RATE);
			}
		}
	
	private int m_GetPixelLength
		{
		get
			{
			return (Screen.height - TARGET_HEGHT);
			}
		}

    void Awake()
    {
		// The event layer starts hidden; Open activates whichever layer its type selects.
		m_WebViewEventLayer.gameObject.SetActiveRecursively(false);
		
		webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        // Every message the page script sends back is passed to CallFromJS as a string.
        webViewObject.Init((msg) =>
        {
            CallFromJS(msg);
        });
    }

    #region to receive Events
    public void CallFromJS(string msg)
    {
            Debug.Log(msg);
           // The message must be a JSON object with an "action" string, and for "/url" its "data"
           // object must hold "urlDetail"; a missing key makes the dictionary indexer throw, and
           // any other action is ignored.
           Dictionary<string, object> result = JsonReader.Deserialize<Dictionary<string, object>>(msg);

           string action = result["action"] as string;
			Debug.Log("action " +  action);
           if (action == "/url")
           {
            string link = (((Dictionary<string, object>)result["data"])["urlDetail"]) as string;
			Debug.Log("url " + link);
                webViewObject.LoadURL(link);
            }
           else if (action == "/close")
           {
               Close();
            }
    }
    #endregion

    void Start()
    {
		webview = gameObject.AddComponent<WebViewBehavior>(); 
    }

    public void Open(string _url, int type = 0)
    {
		// Set first so CRecvPacket knows a web view is showing; Close and CloseWithOption clear
		// it.
		CRecvPacket.Instance.m_isWebView = true;
		
		m_type = type;
		Debug.Log("open m_type = " + m_type);
		// A type other than 0, 1 or 2 activates no layer, but the page is still loaded and shown.
		if(m_type == 0)
			m_WebViewLayer.gameObject.SetActiveRecursively(true);
		else if(m_type == 1)
		{
			m_WebViewEventLayer.gameObject.SetActiveRecursively(true);
			// The checkbox is reset on every open so a tick from an earlier event does not carry
			// over.
			m_WebViewEventLayer.FindChild("Checkbox").GetComponent<UICheckbox>().isChecked = false;
		}
		else if(m_type == 2)
			m_WebViewEndingPopupLayer.gameObject.SetActiveRecursively(true);
	
		Debug.Log("xxxxxxxxxxxxxxxxxxx");
		// Margins depend on m_type, so it is stored above before this call.
		SetMargins ();
		Debug.Log ("yyyyyyyyyyyyyyyyyyyy");
        Debug.Log("_url = " + _url);

        webViewObject.LoadURL (_url);
		Debug.Log ("zzzzzzzzzzzzzzzzzzz");
		webViewObject.SetVisibility(true);
		Debug.Log ("00000000000000000000000");
		
		ProjectData.isWebViewShow = true;
    }
	
	public void Close()
	{
		Debug.Log("close m_type = " + m_type);
		// onClose runs first, even for type 1 when Close then loads the next event and returns
		// without hiding anything.
		if( onClose != null) { onClose(); }
		
		CRecvPacket.Instance.m_isWebView = false;
		if(m_type == 0)
		{
			m_WebViewLayer.gameObject.SetActive(false);
		}
		else if(m_type == 1)
		{
			// A ticked checkbox records today's date under the current event's ID, so
			// Util.CheckTodayView returns false for that event until the date changes.
			if(m_WebViewEventLayer.FindChild("Checkbox").GetComponent<UICheckbox>().isChecked)
			{
				Debug.Log("Today!!");
				Util.StopTodayView(CRecvPacket.Instance.m_EventList[CRecvPacket.Instance.m_EventIndex].eventID);
			}
			
			// Walks forward from the current index and skips entries with an empty ID. Example: at
			// index 0 with IDs "a", "" and "c", it moves to index 2, loads that viewUrl and keeps
			// the layer and web view open.
			for(int i=CRecvPacket.Instance.m_EventIndex+1; i<CRecvPacket.Instance.m_EventList.Count; i++)
			{
				if(!CRecvPacket.Instance.m_EventList[i].eventID.Equals(string.Empty))
				{
					CRecvPacket.Instance.m_EventIndex = i;
					m_WebViewEventLayer.FindChild("Checkbox").GetComponent<UICheckbox>().isChecked = false;
					webViewObject.LoadURL(CRecvPacket.Instance.m_EventList[i].viewUrl);
					CRecvPacket.Instance.m_isWebView = true;
					return;
				}
			}
			
			// Reached only when no later event has an ID, so the layer hides and the web view is
			// cleared below.
			m_WebViewEventLayer.gameObject.SetActive(false);
		}
		else if(m_type == 2)
			m_WebViewEndingPopupLayer.gameObject.SetActive(false);
		
         if(webViewObject != null)
         {
             webViewObject.SetVisibility(false);
             // Loading about:blank replaces the old page; isWebViewShow is reset only when
             // webViewObject is not null.
             webViewObject.LoadURL("about:blank");
             ProjectData.isWebViewShow = false;
         }
     }
	 
	public void ExitGame()
	{
		Application.Quit();
	}
	
	#region " 웹뷰 전용 닫기 "
	/// <summary>
	/// CloseWeb keeps the UI layer and hides only the web view, CloseBoard hides only the layer and
	/// leaves the page showing, and None does both. Unlike Close, this skips onClose, the event
	/// list and isWebViewShow.
	/// </summary>
	public void CloseWithOption(e_WebViewOption option = e_WebViewOption.None)
		{
		CRecvPacket.Instance.m_isWebView = false;
		
		if(option != e_WebViewOption.CloseWeb)
			{
			if(m_type == 0){
				m_WebViewLayer.gameObject.SetActiveRecursively(false);
			}else if(m_type == 1){
				m_WebViewEventLayer.gameObject.SetActiveRecursively(false);
			}else if(m_type == 2){
				m_WebViewEndingPopupLayer.gameObject.SetActiveRecursively(false);
			}
			}
		
		if(option != e_WebViewOption.CloseBoard)
			{
			if(webViewObject != null)
				{
				webViewObject.SetVisibility(false);
				webViewObject.LoadURL("about:blank");
				}
			}
		}
	#endregion
	
	#region " 화면 변경시 갱신 된 최신 화면을 가지고 온다 "
	private void SetMargins() {
		Debug.Log("setmargins : 1111111111111111111");
		// This only records the current screen size; the margins set below do not depend on it.
		if (m_ScreenWidth != Screen.width || m_ScreenHeight != Screen.height) {
            m_ScreenWidth = Screen.width;
            m_ScreenHeight = Screen.height;
        }
		Debug.Log("setmargins : 222222222222222222222");
		Debug.Log("setmargins : 3333333333333333333333");
		if (webViewObject != null) {
			Debug.Log("wwwwwwwwwwwwwwwwwwwwwwwwwwwwwwebview : type = " + m_type);
			// Type 0 fills the screen, while every other type leaves a 250-pixel bottom margin.
			if(m_type == 0)
			{
            	webViewObject.SetMargins(0, 0, 0, 0);
			}
			else
			{Debug.Log("wwwwwwwwwwwwwwwwwwwwwwwwwwwwwwebview : type = " + m_type);
				webViewObject.SetMargins(0, 0, 0, 250);
			}
		}
    }
	#endregion
}
