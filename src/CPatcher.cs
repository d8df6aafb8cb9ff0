using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// The start of the game on the LoginScene: finds the server, checks the version, gets the server
/// config, loads the tables, then logs the saved account in. Without one, the continue button
/// shows the terms and, once they are agreed, the register panel.
/// </summary>
public class CPatcher : MonoBehaviour
{
	public static string serverIp = string.Empty;
	public static string noticeUrl = string.Empty;
	public static string attendUrl = string.Empty;
	public static string shopUrl = string.Empty;
	public static string miniShopUrl = string.Empty;

	/// Set by the VERSION_CHECK and USEREXISTS replies.
	public static bool isVersionOk = false;
	public static bool isUserExists = false;

	private bool isReady = false;
	private bool isShowRegister = false;

	IEnumerator Start()
	{
		serverIp = GetServerUrl();
		isVersionOk = false;

		CLoginClipEffect clip = FindObjectOfType(typeof(CLoginClipEffect)) as CLoginClipEffect;
		if (clip != null)
		{
			UIEventListener.Get(clip.BtnContinueOn.gameObject).onClick += OnClickContinue;
			UIEventListener.Get(clip.BtncontinueOff.gameObject).onClick += OnClickContinue;
		}

		CSendPacket.Instance.AddPacketDatas("action", "versioncheck");
		CSendPacket.Instance.AddPacketDatas("version", CGlobalvariable.VERSION);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.VERSION_CHECK, true);
		while (CSendPacket.Instance.IsNetProcess)
		{
			yield return null;
		}
		if (!isVersionOk)
		{
			yield break;
		}

		CSendPacket.Instance.AddPacketDatas("action", "serverconfig");
		CSendPacket.Instance.SendMessage(PacketType.TYPE.SERVER_CONFIG, true);
		while (CSendPacket.Instance.IsNetProcess)
		{
			yield return null;
		}

		CUtil.ParseXMLData();

		string userId = PlayerPrefs.GetString("userid", string.Empty);
		if (userId != string.Empty)
		{
			CUserData.Instance.userId = userId;
			CUserData.Instance.password = PlayerPrefs.GetString("password", string.Empty);
			isUserExists = false;

			CSendPacket.Instance.AddPacketDatas("action", "userexists");
			CSendPacket.Instance.AddPacketDatas("userid", userId);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.USEREXISTS, true);
			while (CSendPacket.Instance.IsNetProcess)
			{
				yield return null;
			}

			if (isUserExists)
			{
				// A successful login loads MenuScene.
				SendLogin();
				while (CSendPacket.Instance.IsNetProcess)
				{
					yield return null;
				}
			}
		}

		isReady = true;
	}

	void Update()
	{
		if (isReady && !isShowRegister && CProvisionProcess.instance != null && CProvisionProcess.instance.isAgreement)
		{
			isShowRegister = true;
			ShowRegister();
		}
	}

	void OnClickContinue(GameObject go)
	{
		if (!isReady || !CLoginClipEffect.isReadLogin)
		{
			return;
		}

		if (!CProvisionProcess.instance.isAgreement)
		{
			CProvisionProcess.instance.ProvisionShow();
		}
		else
		{
			ShowRegister();
		}
	}

	private void ShowRegister()
	{
		CRigisterProcess register = CRigisterProcess.instance;
		NGUITools.SetActive(register.PanelRigister.gameObject, true);
		register.PanelRigister.GetComponent<TweenScale>().Play(true);
		register.PanelRigister.GetComponent<TweenAlpha>().Play(true);
		register.RigisterInit();
	}

	/// <summary>
	/// Logs in with CUserData's id and password; the reply fills CUserData and loads MenuScene.
	/// </summary>
	public static void SendLogin()
	{
		CSendPacket.Instance.AddPacketDatas("action", "login");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("password", CUserData.Instance.password);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.LOGIN, true);
	}

	/// <summary>
	/// The server's URL: env GAME_SERVER_URL, else the first line of server.txt under persistentDataPath.
	/// </summary>
	private static string GetServerUrl()
	{
		string url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(url))
		{
			string path = Path.Combine(Application.persistentDataPath, "server.txt");
			if (File.Exists(path))
			{
				url = File.ReadAllText(path).Trim();
			}
		}
		return url ?? string.Empty;
	}
}
