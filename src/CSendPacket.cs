using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends one request to the game server: the form built with AddPacketDatas is posted to
/// CPatcher.serverIp, and the reply text goes to CRecvPacket with the request's type. Kept across
/// scene loads.
/// </summary>
public class CSendPacket : MonoBehaviour
{
	private static CSendPacket instance = null;

	public static CSendPacket Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("CSendPacket");
				instance = go.AddComponent<CSendPacket>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	/// The form of the next request.
	public Dictionary<string, string> packetDatas = new Dictionary<string, string>();

	/// Requests sent whose replies have not been applied yet.
	private int sendCount = 0;

	/// True from the send until the reply has been applied.
	public bool IsNetProcess
	{
		get { return sendCount > 0; }
	}

	public void AddPacketDatas(string key, string value)
	{
		packetDatas[key] = value;
	}

	public void SendMessage(PacketType.TYPE type, bool showLoading)
	{
		// The form is taken at once, so a reply handler may build and send the next request.
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> data in packetDatas)
		{
			form.AddField(data.Key, data.Value);
		}
		packetDatas.Clear();

		sendCount++;
		if (showLoading)
		{
			CLoadingCircle.Instance.ShowLoadingCircle();
		}
		StartCoroutine(Send(type, form, showLoading));
	}

	private IEnumerator Send(PacketType.TYPE type, WWWForm form, bool showLoading)
	{
		WWW www = new WWW(CPatcher.serverIp, form);
		yield return www;

		try
		{
			if (www.error != null)
			{
				CImagePopup.ShowPopup("network_not_online", CImagePopup.POPUP_TYPE.CONFIRM);
			}
			else
			{
				CRecvPacket.Instance.recvText = www.text;
				CRecvPacket.Instance.curType = type;
				CRecvPacket.Instance.RecvProcess();
			}
		}
		finally
		{
			sendCount--;
			if (showLoading && sendCount == 0 && CLoadingCircle.Instance != null)
			{
				CLoadingCircle.Instance.CloseLoadingCircle();
			}
		}
	}
}
