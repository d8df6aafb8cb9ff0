using UnityEngine;

/// <summary>
/// The game's bridge to the phone: market and SIM details, toasts, mail and the push switches.
/// Here no phone is behind it: a toast is printed on the console, the push switches are kept in PlayerPrefs as "True"/"False" (on
/// until switched off), the phone is never rooted, and no purchase is ever pending or paid.
/// </summary>
public class InAppManager
{
	private InAppManager()
	{
	}

	private static InAppManager instance = null;

	public static InAppManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new InAppManager();
			}
			return instance;
		}
	}

	private const string PUSH_KEY = "PushMessage";
	private const string PVP_PUSH_KEY = "PvpPushMessage";

	public string GetMarketName()
	{
		return "google";
	}

	public string GetPhoneNumber()
	{
		return string.Empty;
	}

	public string GetSimOperatorName()
	{
		return string.Empty;
	}

	/// <summary>
	/// "0" means no purchase is waiting for the store; a purchase is never started here.
	/// </summary>
	public string GetOrderKey()
	{
		return "0";
	}

	public bool IsRootingPhone()
	{
		return false;
	}

	public void ShowToast(string message)
	{
		System.Console.WriteLine("Toast : " + message);
	}

	public void SendMail(string address)
	{
		Debug.Log("Mail to : " + address);
	}

	public void PushMessageOn()
	{
		SetSwitch(PUSH_KEY, true);
	}

	public void PushMessageOff()
	{
		SetSwitch(PUSH_KEY, false);
	}

	public void PvpPushMessageOn()
	{
		SetSwitch(PVP_PUSH_KEY, true);
	}

	public void PvpPushMessageOff()
	{
		SetSwitch(PVP_PUSH_KEY, false);
	}

	public bool IsPushMessage()
	{
		return GetSwitch(PUSH_KEY);
	}

	public bool IsPvpPushMessage()
	{
		return GetSwitch(PVP_PUSH_KEY);
	}

	private void SetSwitch(string key, bool isOn)
	{
		PlayerPrefs.SetString(key, isOn.ToString());
		PlayerPrefs.Save();
	}

	private bool GetSwitch(string key)
	{
		return PlayerPrefs.GetString(key, true.ToString()) != false.ToString();
	}
}
