using UnityEngine;

/// <summary>
/// Account-link state that lives across scene loads: the two account summaries the player picks
/// between when linking Google or Facebook, the chosen user id, the linked ids and the login flags.
/// </summary>
public class GlobalData
{
	private GlobalData()
	{
	}

	private static GlobalData instance = null;

	public static GlobalData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GlobalData();
			}
			return instance;
		}
	}

	// accountData is the progress stored for the linked account, currentAccountData the progress on this device.
	public AccountData accountData = new AccountData();
	public AccountData currentAccountData = new AccountData();

	public string UserIdSelected{ get; set; }
	public string GoogleSigninId{ get; set; }
	public string FacebookLoginId{ get; set; }

	public bool IsTransferAccountFacebook{ get; set; }
	public bool IsTransferAccountGoogle{ get; set; }
	public bool IsGoogle{ get; set; }
	public bool IsFacebook{ get; set; }
	public bool IsLoginScene{ get; set; }
	public bool IsNicknameInput{ get; set; }
	public bool IsCheckDeviceOk{ get; set; }
	public bool IsCheckDeviceOk2{ get; set; }
}
