using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The web replies of CRecvPacket: the login's event notices, the event code, the review and the App Store payment.
/// </summary>
public partial class CRecvPacket
{
	// eventID^viewUrl '#'; a notice hidden today keeps an empty id, which the notice view skips.
	private void ReadEvents(string field)
	{
		m_EventList.Clear();
		m_EventIndex = 0;
		foreach (string record in Records(field, '#'))
		{
			string[] fields = record.Split('^');
			EventInfo info = new EventInfo();
			info.eventID = Util.CheckTodayView(fields[0]) ? fields[0] : string.Empty;
			info.viewUrl = fields[1];
			m_EventList.Add(info);
		}
	}

	/// <summary>
	/// Shows the first event notice not hidden today; the view moves on to the next ones as each
	/// closes. The menu loads once the last is closed; a tutorial player's opening story first.
	/// </summary>
	private IEnumerator EventsThenMenu()
	{
		for (int i = 0; i < m_EventList.Count; i++)
		{
			if (!m_EventList[i].eventID.Equals(string.Empty))
			{
				m_EventIndex = i;
				WebViewManager.instance.Open(m_EventList[i].viewUrl, 1);
				break;
			}
		}
		while (m_isWebView)
		{
			yield return null;
		}
		yield return StartCoroutine(CUtil.AsyncLoadLevel(CGlobalvariable.isTutorialUser ? "OpenningScene" : "MenuScene"));
	}

	// 0: the event code is taken | status&message (another code, or a second try); no reward comes with it.
	private void EventRegisterCodeProcess()
	{
		if (Fields() != null)
		{
			CImagePopup.ShowPopup("event_code_accept", CImagePopup.POPUP_TYPE.CONFIRM);
		}
	}

	// 0 | status&message; a payment's receipt is never paid here (110).
	private void StatusProcess()
	{
		int recv = Convert.ToInt32(recvText.Split('&')[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
		}
	}
}
