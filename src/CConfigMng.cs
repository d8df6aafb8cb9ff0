/*
 * Runs the settings popup. On Start it copies the saved sound and push states into paired on/off
 * checkboxes and shows the sign-in or sign-out buttons for whichever of Facebook or Google+ is
 * logged in. The sound handlers mute or unmute the common sound manager's child audio objects by
 * whether their name contains "BGM", and save the result to PlayerPrefs. Linking an account sends
 * a transfer-account packet; when a choice is needed, a panel lets the player pick between two
 * accounts, a confirm panel repeats the chosen labels, and a forced transfer carries the chosen
 * user id. Logout opens a confirm popup, and Update polls the popup's result before signing out
 * and sending a withdraw packet.
 */
using UnityEngine;
using System.Linq; 

public class CConfigMng : MonoBehaviour {

	public UILabel dataSelected;
	public UILabel accountLabel;
	public UILabel accountDataLevelLabel;
	public UILabel accountDataNicknameLabel;
	public UILabel accountDataGoldLabel;
	public UILabel accountDataTearLabel;
	public UILabel accountDataCardCountLabel;
	public UILabel accountDataBestCardCountLabel;
	public UILabel currentAccountDataLevelLabel;
	public UILabel currentAccountDataNicknameLabel;
	public UILabel currentAccountDataGoldLabel;
	public UILabel currentAccountDataTearLabel;
	public UILabel currentAccountDataCardCountLabel;
	public UILabel currentAccountDataBestCardCountLabel;
	public UILabel confirmDataSelected;
	public UILabel confirmDataLevelLabel;
	public UILabel confirmDataNicknameLabel;
	public UILabel confirmDataCardCountLabel;
	public UILabel confirmDataBestCardCountLabel;
	public UILabel confirmDataGoldLabel;
	public UILabel confirmDataTearLabel;
	public UICheckbox BgmOn;
	public UICheckbox BgmOff;
	public UICheckbox EffOn;
	public UICheckbox EffOff;
	public UICheckbox PushOn;
	public UICheckbox PushOff;
	public UICheckbox PvpPushOn;
	public UICheckbox PvpPushOff;
	public UICheckbox accountDataCheckbox;
	public UICheckbox currentAccountDataCheckbox;
	public GameObject popCenter;
	public GameObject creditObj;
	
	/// <summary>
	/// Only the depth changes here; x and y stay at zero. Start applies this once, just before it
	/// hides the popup.
	/// </summary>
	private readonly Vector3 POP_POS = new Vector3(0f, 0f, -20f);
	/// <summary>
	/// Both credit handlers return at once while this is true.
	/// </summary>
	public static bool isFade = false;
	/// <summary>
	/// This is assigned in Start, so it stays null until a settings component has started.
	/// </summary>
	public static CConfigMng instance = null;
	public UIImageButton googlePlusSigninButton;
	public UIImageButton facebookLoginButton;
	public UIImageButton googlePlusSignoutButton;
	public UIImageButton facebookLogoutButton;
	public GameObject accountDataPanel;
	public GameObject accountDataConfirmPanel;

	/// <summary>
	/// Logout sets this when the confirm popup opens. Update clears it once the popup is confirmed
	/// or hidden, so one popup triggers at most one sign-out.
	/// </summary>
	private bool isLogout = false;
	private bool isGooglePlus = false;
	private bool isFacebook = false;

	/// <summary>
	/// Holds the text of the last Facebook login outcome. Only LoginCallback writes it.
	/// </summary>
	protected string lastResponse = string.Empty;  
	
	void Start () {
		instance = this;
		// The popup root is placed before it is deactivated, so it is already in place whenever it
		// is shown again.
		popCenter.transform.localPosition = POP_POS;
		popCenter.SetActiveRecursively(false);

		// Only the box that matches the current state is checked. The other box of each pair is
		// not touched here.
		if (CSoundManager.isBGMPlay)
			BgmOn.isChecked = true;
		else
			BgmOff.isChecked = true;

		if (CSoundManager.isEFFPlay)
			EffOn.isChecked = true;
		else
			EffOff.isChecked = true;
		
		if (InAppManager.Instance.IsPushMessage())
			PushOn.isChecked = true;
		else
			PushOff.isChecked = true;
		
		if (InAppManager.Instance.IsPvpPushMessage())
			PvpPushOn.isChecked = true;
		else
			PvpPushOff.isChecked = true;

		// This runs last, so the account buttons match the login state as it is when the popup
		// starts.
		PlatformButton();
	}

	/// <summary>
	/// Facebook takes priority. If Facebook is logged in, only its logout button is shown.
	/// Otherwise, if Google+ is signed in, only the Google+ sign-out button is shown. Otherwise
	/// both sign-in buttons are shown.
	/// </summary>
	void PlatformButton() {
		if(FB.IsLoggedIn) {
			isGooglePlus = true;
			isFacebook = false;
			
			googlePlusSigninButton.gameObject.SetActive(false);
			facebookLoginButton.gameObject.SetActive(false);
			
			googlePlusSignoutButton.gameObject.SetActive(false);
			facebookLogoutButton.gameObject.SetActive(true);
		} else {
			if(GooglePlus.isGoogle) {
				isGooglePlus = true;
				isFacebook = false;
				
				facebookLogoutButton.gameObject.SetActive(false);
				facebookLoginButton.gameObject.SetActive(false);
				
				googlePlusSignoutButton.gameObject.SetActive(true);
				googlePlusSigninButton.gameObject.SetActive(false);
			} else {
				isGooglePlus = false;
				isFacebook = false;
				googlePlusSignoutButton.gameObject.SetActive(false);
				facebookLogoutButton.gameObject.SetActive(false);
				
				googlePlusSigninButton.gameObject.SetActive(true);
				facebookLoginButton.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Update polls the popup opened by Logout. On confirm, the platform is chosen by FB.IsLoggedIn
	/// at that moment and a Google+ logout is the fallback; both paths then send the withdraw
	/// packet. If the popup is hidden without a confirm, the request is dropped.
	/// </summary>
	void Update () {

		if(isLogout && CImagePopup.isConfirmPress) {
			isLogout = false;

			if(FB.IsLoggedIn) {
				Debug.Log("OUT@@@@@@@@@@@@");
                FB.Logout();
				WithdrawAccount();
			} else {
				Debug.Log("OUT!!!!!!!!!!!!!!!!!!!!!");
				GooglePlus.Instance.GooglePlusLogout();
				WithdrawAccount();
			}
		} else if(isLogout && CImagePopup.isVisible == false) {
			isLogout = false;
		}
	}

	/// <summary>
	/// Fills the two account columns from GlobalData. The header depends on FB.IsLoggedIn. Cards
	/// show as "CardCount/CardDeckCount", so 12 and 50 give "12/50". The best-card label reads
	/// "(MaxGrade: BestCardCount)", so 5 and 3 give "(5: 3)". This must run before
	/// SetConfirmAccountData, because that method copies these labels.
	/// </summary>
	void SetAccountData() {

		if(FB.IsLoggedIn) {
			dataSelected.text = "Facebook Account Data";
			accountLabel.text = "Facebook Data";
			// This copies the header only after the branch above has set it.
			confirmDataSelected.text = dataSelected.text;
		} else {
			dataSelected.text = "Google+ Account Data";
			accountLabel.text = "Google+ Data";
			confirmDataSelected.text = dataSelected.text;
		}
		accountDataLevelLabel.text = "Lv." + GlobalData.Instance.accountData.Level.ToString();
		accountDataNicknameLabel.text = GlobalData.Instance.accountData.Nickname;
        accountDataGoldLabel.text = GlobalData.Instance.accountData.Gold.ToString();
        accountDataTearLabel.text = GlobalData.Instance.accountData.Tear.ToString();
        accountDataCardCountLabel.text = GlobalData.Instance.accountData.CardCount.ToString() + "/" + GlobalData.Instance.accountData.CardDeckCount.ToString();
		accountDataBestCardCountLabel.text = "(" + GlobalData.Instance.accountData.MaxGrade + ": " + GlobalData.Instance.accountData.BestCardCount.ToString() + ")";

		Debug.Log("--------- accountDataBestCardCountLabel.text : " + GlobalData.Instance.accountData.MaxGrade);
		
		currentAccountDataLevelLabel.text = "Lv." + GlobalData.Instance.currentAccountData.Level.ToString();
		currentAccountDataNicknameLabel.text = GlobalData.Instance.currentAccountData.Nickname;
        currentAccountDataGoldLabel.text = GlobalData.Instance.currentAccountData.Gold.ToString();
        currentAccountDataTearLabel.text = GlobalData.Instance.currentAccountData.Tear.ToString();
        currentAccountDataCardCountLabel.text = GlobalData.Instance.currentAccountData.CardCount.ToString() + "/" + GlobalData.Instance.currentAccountData.CardDeckCount.ToString();
		currentAccountDataBestCardCountLabel.text = "(" + GlobalData.Instance.currentAccountData.MaxGrade + ": " + GlobalData.Instance.currentAccountData.BestCardCount.ToString() + ")";
	}

	/// <summary>
	/// The choice is read from whether the "Checkmark" child sprite is enabled, not from isChecked.
	/// The checkbox click handlers toggle those sprites directly. Only label text is copied, so
	/// SetAccountData must have filled the labels first.
	/// </summary>
	void SetConfirmAccountData() {
		if(accountDataCheckbox.transform.FindChild("Checkmark").GetComponent<UISprite>().enabled) {
			Debug.Log("------------------ aaaaaaaa : ");
			confirmDataLevelLabel.text = accountDataLevelLabel.text;
			confirmDataNicknameLabel.text = accountDataNicknameLabel.text;
			confirmDataGoldLabel.text = accountDataGoldLabel.text;
			confirmDataTearLabel.text = accountDataTearLabel.text;
			confirmDataCardCountLabel.text = accountDataCardCountLabel.text;
			confirmDataBestCardCountLabel.text = accountDataBestCardCountLabel.text;
		} else {
			Debug.Log("------------------ bbbbbbbbbbb : ");
			confirmDataLevelLabel.text = currentAccountDataLevelLabel.text;
			confirmDataNicknameLabel.text = currentAccountDataNicknameLabel.text;
			confirmDataGoldLabel.text = currentAccountDataGoldLabel.text;
			confirmDataTearLabel.text = currentAccountDataTearLabel.text;
			confirmDataCardCountLabel.text = currentAccountDataCardCountLabel.text;
			confirmDataBestCardCountLabel.text = currentAccountDataBestCardCountLabel.text;
		}
	}

	/// <summary>
	/// Sets every child of the common sound manager whose name lacks "BGM" to volume 0, and turns
	/// off NGUI's sounds. The flag is saved as the string from bool.ToString(), "False" here, which
	/// CConfigSetting compares against at startup.
	/// </summary>
	void EffSoundOff () {
		NGUITools.isSoundPlay = false;
		CSoundManager.isEFFPlay = false;
		for (int i = 0; i < CCommonSoundManager.Instance.transform.childCount; i++) {
			if (!CCommonSoundManager.Instance.transform.GetChild (i).name.Contains ("BGM"))
				CCommonSoundManager.Instance.SetVolume (CCommonSoundManager.Instance.transform.GetChild (i).name, 0);
		}
		PlayerPrefs.SetString("EFF", CSoundManager.isEFFPlay.ToString());
	}
	
	/// <summary>
	/// Mirrors EffSoundOff: it restores non-"BGM" children to volume 1 and saves "True" under
	/// "EFF".
	/// </summary>
	void EffSoundOn () {
		NGUITools.isSoundPlay = true;
		CSoundManager.isEFFPlay = true;
		for (int i = 0; i < CCommonSoundManager.Instance.transform.childCount; i++) {
			if (!CCommonSoundManager.Instance.transform.GetChild (i).name.Contains ("BGM"))
				CCommonSoundManager.Instance.SetVolume (CCommonSoundManager.Instance.transform.GetChild (i).name, 1);
		}
		PlayerPrefs.SetString("EFF", CSoundManager.isEFFPlay.ToString());
	}
	
	/// <summary>
	/// Affects only children whose name contains "BGM". Unlike the effect toggles, it leaves
	/// NGUITools.isSoundPlay alone.
	/// </summary>
	void BgmSoundOn () {
		CSoundManager.isBGMPlay = true;
		for (int i = 0; i < CCommonSoundManager.Instance.transform.childCount; i++) {
			if (CCommonSoundManager.Instance.transform.GetChild (i).name.Contains ("BGM"))
				CCommonSoundManager.Instance.SetVolume (CCommonSoundManager.Instance.transform.GetChild (i).name, 1);
		}
		PlayerPrefs.SetString("BGM", CSoundManager.isBGMPlay.ToString());
	}

	/// <summary>
	/// Mutes only the "BGM" children and saves "False" under "BGM".
	/// </summary>
	void BgmSoundOff () {
		CSoundManager.isBGMPlay = false;
		for (int i = 0; i < CCommonSoundManager.Instance.transform.childCount; i++) {
			if (CCommonSoundManager.Instance.transform.GetChild (i).name.Contains ("BGM"))
				CCommonSoundManager.Instance.SetVolume (CCommonSoundManager.Instance.transform.GetChild (i).name, 0);
		}
		PlayerPrefs.SetString("BGM", CSoundManager.isBGMPlay.ToString());
	}

	/// <summary>
	/// The push toggles pass straight to InAppManager, which Start also queries to set the
	/// checkboxes.
	/// </summary>
	void PushMessageOn () {
		InAppManager.Instance.PushMessageOn();
	}

	void PushMessageOff () {
		InAppManager.Instance.PushMessageOff();
	}

	void PvpPushMessageOn () {
		InAppManager.Instance.PvpPushMessageOn();
	}
	
	void PvpPushMessageOff () {
		InAppManager.Instance.PvpPushMessageOff();
	}

	/// <summary>
	/// Loads the notice page into the web view and sets its top and bottom margins from global
	/// constants, with left and right at 0. The order of steps is load, set margins, then show.
	/// </summary>
	void NoticeClick () {
		WebMediator.LoadUrl(CPatcher.noticeUrl);
		
		WebMediator.SetMargin(0, (int)CGlobalvariable.WEB_NOTICE_TOP, 0, (int)CGlobalvariable.WEB_NOTICE_BOTTOM);
		WebMediator.Show();
	}

	#region Button Click

	void OnClickAccountDataPanelClose() {
		// Hiding the selection panel sends no packet, so nothing is transferred.
		accountDataPanel.SetActiveRecursively(false);
	}

	/// <summary>
	/// The confirm labels are filled before the panel appears. Only x and y are reset to the
	/// centre; z keeps its value.
	/// </summary>
	void OnClickAccountDataPanelOk() {
		SetConfirmAccountData();
		accountDataConfirmPanel.transform.localPosition = new Vector3(0f, 0f, accountDataConfirmPanel.transform.localPosition.z);
		accountDataConfirmPanel.SetActiveRecursively(true);
	}

	void OnClickAccountDataConfirmPanelClose() {
		accountDataConfirmPanel.SetActiveRecursively(false);
	}

	/// <summary>
	/// Picks the user id from the enabled "Checkmark" sprite, then sends a forced ("Y") transfer.
	/// The Facebook path uses FB.UserId and the Google+ path uses the stored Google sign-in id; the
	/// two Google branches differ only in which id they select.
	/// </summary>
	void OnClickAccountDataConfirmPanelOk() {
		accountDataConfirmPanel.SetActiveRecursively(false);

		if(FB.IsLoggedIn) {
			if(accountDataCheckbox.transform.FindChild("Checkmark").GetComponent<UISprite>().enabled) {
				Debug.Log("bbbbbbbbbb : " + GlobalData.Instance.accountData.UserId);
				GlobalData.Instance.UserIdSelected = GlobalData.Instance.accountData.UserId;
			} else {
				Debug.Log("ccccccccccccc : " + GlobalData.Instance.currentAccountData.UserId);
				GlobalData.Instance.UserIdSelected = GlobalData.Instance.currentAccountData.UserId;
			}

			Debug.Log("xxxxxxxxxxxxxxxx_facebook");
			GlobalData.Instance.IsTransferAccountFacebook = true;
			Debug.Log ("--------------------------- GlobalData.Instance.IsTransferAccountFacebook");
			GlobalData.Instance.IsTransferAccountFacebook = false;
			GlobalData.Instance.IsLoginScene = true;
			SendFacebookLoginPacket (FB.UserId, "Y", GlobalData.Instance.UserIdSelected);
		} else {
			if(accountDataCheckbox.transform.FindChild("Checkmark").GetComponent<UISprite>().enabled) {
				Debug.Log("bbbbbbbbbb : " + GlobalData.Instance.accountData.UserId);
				GlobalData.Instance.UserIdSelected = GlobalData.Instance.accountData.UserId;
				
				SendGooglePlusSigninPacket(GlobalData.Instance.GoogleSigninId, "Y", GlobalData.Instance.UserIdSelected);
			} else {
				Debug.Log("ccccccccccccc : " + GlobalData.Instance.currentAccountData.UserId);
				GlobalData.Instance.UserIdSelected = GlobalData.Instance.currentAccountData.UserId;
				
				SendGooglePlusSigninPacket(GlobalData.Instance.GoogleSigninId, "Y", GlobalData.Instance.UserIdSelected);
			}
			
			Debug.Log("xxxxxxxxxxxxxxxx_google");
			GlobalData.Instance.IsTransferAccountGoogle = true;
		}
	}
	
	/// <summary>
	/// This only sets the flags and starts the Google+ login. The result is not handled in this
	/// method.
	/// </summary>
	void OnClickGooglePlusSignin() {
		GlobalData.Instance.IsGoogle = true;
		isGooglePlus = true;
		Debug.Log("Google Login!!!!!!");
		GooglePlus.Instance.GooglePlusLogin();
	}
	
	/// <summary>
	/// The choice panel opens only if either account says it is already logged in, with the linked
	/// account checked by default. Otherwise only the buttons are refreshed. In the panel path,
	/// GoogleSigninId is first read from GooglePlus and then overwritten with the argument.
	/// </summary>
	public void GoogleSigninSuccess (string googleAccount) {
		Debug.Log ("HERE~~~");
		GlobalData.Instance.GoogleSigninId = GooglePlus.Instance.GoogleAccount;

		if(GlobalData.Instance.accountData.IsAlreadyLogin || GlobalData.Instance.currentAccountData.IsAlreadyLogin) {
			SetAccountData();
			GlobalData.Instance.GoogleSigninId = googleAccount;
			GlobalData.Instance.IsTransferAccountGoogle = true;
			accountDataCheckbox.isChecked = true;
			currentAccountDataCheckbox.isChecked = false;
			accountDataPanel.transform.localPosition = new Vector3(0f, 0f, accountDataPanel.transform.localPosition.z);
			accountDataPanel.SetActiveRecursively(true);
		}

		PlatformButton();
		
		isGooglePlus = true;
	}

	/// <summary>
	/// On a first sign-in there is no choice panel. It sends an unforced ("N") transfer with the
	/// player's own user id as the source.
	/// </summary>
	public void FirstGoogleSigninSuccess (string googleAccount) {
		Debug.Log ("HERE~~~");
		GlobalData.Instance.GoogleSigninId = GooglePlus.Instance.GoogleAccount;
		SendGooglePlusSigninPacket(GlobalData.Instance.GoogleSigninId, "N", CUserData.Instance.userId);

		PlatformButton();
		
		isGooglePlus = true;
	}

	/// <summary>
	/// Resets the login flags and removes the saved credentials, along with a per-user key built
	/// from the user id; user "abc" gives "abc_DecIndex". It then loads LoginScene asynchronously.
	/// </summary>
	public void GoogleSignoutSuccess() {
		GlobalData.Instance.IsNicknameInput = true;
		
		GlobalData.Instance.IsCheckDeviceOk = false;
		
		GlobalData.Instance.IsCheckDeviceOk = true;
		
		GlobalData.Instance.IsCheckDeviceOk2 = false;
		string checKey = string.Format(@"{0}_DecIndex",CUserData.Instance.userId);		
		PlayerPrefs.DeleteKey(checKey);		
		PlayerPrefs.DeleteKey("userid");
		PlayerPrefs.DeleteKey("password");

		Debug.Log("GGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGGG");
		CLoginClipEffect.isReadLogin = false;
		StartCoroutine(CUtil.AsyncLoadLevel("LoginScene"));
	}
	
	/// <summary>
	/// The two handlers enable one Checkmark sprite and disable the other, so exactly one is lit.
	/// The confirm methods read these sprites.
	/// </summary>
	void OnClickedAccountDataCheckbox() {
		Debug.Log("-------- OnClickedAccountDataCheckbox");
		accountDataCheckbox.transform.FindChild("Checkmark").GetComponent<UISprite>().enabled = true;
		currentAccountDataCheckbox.transform.FindChild("Checkmark").GetComponent<UISprite>().enabled = false;
	}
	
	void OnClickedCurrentDataCheckbox() {
		Debug.Log("-------- OnClickedCurrentDataCheckbox : " + accountDataCheckbox.isChecked.ToString() + ", " + currentAccountDataCheckbox.isChecked.ToString());
		accountDataCheckbox.transform.FindChild("Checkmark").GetComponent<UISprite>().enabled = false;
		currentAccountDataCheckbox.transform.FindChild("Checkmark").GetComponent<UISprite>().enabled = true;
	}
	
	/// <summary>
	/// Clears the shared packet data first, so fields from an earlier request are not sent again.
	/// The sign-in id goes in the "email" field. The forceflag is "N" for a first link and "Y"
	/// after the player has chosen an account.
	/// </summary>
	void SendGooglePlusSigninPacket(string signinId, string forceflag, string sourceid) {
		CSendPacket.Instance.packetDatas.Clear ();
		CSendPacket.Instance.AddPacketDatas ("action", "transferaccount");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas ("email", signinId);
		CSendPacket.Instance.AddPacketDatas ("accountplatform", "google");
		CSendPacket.Instance.AddPacketDatas ("forceflag", forceflag);
		CSendPacket.Instance.AddPacketDatas ("sourceid", sourceid);
				Debug.Log("ABC111111111");
		CSendPacket.Instance.SendMessage (PacketType.TYPE.TRANSFER_ACCOUNT, true);
	}

// FACEBOOK

	void OnClickFacebookLogin() {
		// The loading circle is closed on error or cancel in LoginCallback. The success path does
		// not close it here.
		CLoadingCircle.Instance.ShowLoadingCircle();
		Debug.Log("Facebook Login!!!!!!");
		CallFBLogin ();
	}

	void CallFBLogin() {
		// Requests the email and publish_actions permissions; LoginCallback receives the result.
		FB.Login("email,publish_actions", LoginCallback);
	}

	/// <summary>
	/// Handles three outcomes in order: a non-null Error, then not logged in (treated as a cancel),
	/// then success.
	/// </summary>
	void LoginCallback(FBResult result) {
		if (result.Error != null) {
			Debug.Log("Error Response:\n" + result.Error);
			lastResponse = "Error Response:\n" + result.Error;

			CLoadingCircle.Instance.CloseLoadingCircle();
		} else if (!FB.IsLoggedIn) {
			Debug.Log("Login cancelled by Player");
			lastResponse = "Login cancelled by Player";
			
			CLoadingCircle.Instance.CloseLoadingCircle();
		} else {
			Debug.Log("Login was successful");
			lastResponse = "Login was successful!";
			
			FacebookLoginSuccess();
		}
	}

	/// <summary>
	/// Marks Facebook as the active platform and sends an unforced transfer that uses the player's
	/// own user id as the source.
	/// </summary>
	void FacebookLoginSuccess() {
		Debug.Log ("-------------- FacebookLoginSuccess else");
		GlobalData.Instance.IsFacebook = true;
		GlobalData.Instance.IsGoogle = false;

		SendFacebookLoginPacket (FB.UserId, "N", CUserData.Instance.userId);
		
		PlatformButton();

		isFacebook = true;
	}

	/// <summary>
	/// Works like the Google+ panel path, but the current account is checked by default instead of
	/// the linked one.
	/// </summary>
	public void FacebookTransferSuccess() {
		SetAccountData();
		GlobalData.Instance.FacebookLoginId = FB.UserId;
		GlobalData.Instance.IsTransferAccountFacebook = true;
		accountDataCheckbox.isChecked = false;
		currentAccountDataCheckbox.isChecked = true;
		accountDataPanel.transform.localPosition = new Vector3(0f, 0f, accountDataPanel.transform.localPosition.z);
		accountDataPanel.SetActiveRecursively(true);

		PlatformButton();
		isFacebook = true;
	}

	/// <summary>
	/// Has the same fields as the Google+ packet, except the id goes under "facebookid". It is sent
	/// as TRANSFER_ACCOUNT.
	/// </summary>
	void SendFacebookLoginPacket (string loginId, string forceflag, string sourceid) {
		CSendPacket.Instance.packetDatas.Clear ();
		CSendPacket.Instance.AddPacketDatas ("action", "transferaccount");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas ("facebookid", loginId);
		CSendPacket.Instance.AddPacketDatas( "accountplatform", "facebook" );
		CSendPacket.Instance.AddPacketDatas( "forceflag", forceflag );
		CSendPacket.Instance.AddPacketDatas( "sourceid", sourceid);
		Debug.Log("ABC222222");
		CSendPacket.Instance.SendMessage (PacketType.TYPE.TRANSFER_ACCOUNT, true);
	}

	/// <summary>
	/// The fields match SendFacebookLoginPacket, but the packet is sent as TRANSFER_ACCOUNT2.
	/// </summary>
	void SendFacebookLoginPacket2 (string loginId, string forceflag, string sourceid) {
		CSendPacket.Instance.packetDatas.Clear ();
		CSendPacket.Instance.AddPacketDatas ("action", "transferaccount");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas ("facebookid", loginId);
		CSendPacket.Instance.AddPacketDatas( "accountplatform", "facebook" );
		CSendPacket.Instance.AddPacketDatas( "forceflag", forceflag );
		CSendPacket.Instance.AddPacketDatas( "sourceid", sourceid);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.TRANSFER_ACCOUNT2, true);
	}

	#endregion

	/// <summary>
	/// The popup opens only when none is visible, so repeated clicks do not stack popups. The text
	/// comes from the "config_logout" localization key, and Update handles the answer.
	/// </summary>
	void Logout() {
		if(!CImagePopup.isVisible) {
			string message = Localization.instance.Get("config_logout");

			CImagePopup.ShowPopup(message, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
			isLogout = true;

		}
	}

	/// <summary>
	/// Clears the shared packet data and sends a withdrawaccount request with the current user id.
	/// </summary>
	void WithdrawAccount() {
		CSendPacket.Instance.packetDatas.Clear ();
		CSendPacket.Instance.AddPacketDatas ("action", "withdrawaccount");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.WITHDRAW_ACCOUNT, true);
	}

	void OnClickGooglePlusSignout() {
		Logout();
	}
	
	void OnClickFacebookLogout() {
		// Update picks the logout platform from FB.IsLoggedIn, not from this flag.
		isFacebook = true;
		Logout();
	}
	#region Button Click

	void OnClickSupport() {
		// Opens the support page in the external browser.
		Application.OpenURL("http://help.example/consult.asp?gameCode=tearless&partnerCode=partner_us&lcCountry=US&lcLocale=en");
	}

	void OnClickFAQ() {
		Application.OpenURL("http://help.example/faq.asp?gameCode=tearless&partnerCode=partner_us&lcCountry=US&lcLocale=en");
	}

	void OnClickHompage() {
		Application.OpenURL("http://community.example/tearlessgame");
	}

	void OnClickEmail() {
		// Hands the support address to InAppManager to compose a mail.
		InAppManager.Instance.SendMail("support@helpdesk.example");
	}

	void OnClickClose() {
		// Hides the whole settings popup.
		popCenter.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Fades the common BGM out and "OST_BGM" in, each on its own coroutine, then shows the
	/// credits.
	/// </summary>
	void OnClickCredit() {
		if (isFade)
			return;
		
		StartCoroutine(CCommonSoundManager.Instance.SetFadeOutVolume("BGM"));
		StartCoroutine(CSoundManager.Instance.SetFadeInVolume("OST_BGM"));
		
		creditObj.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Reverses the fade. The credits texture is reset to y -1500, the same start point
	/// CCreaditText loops back to, so the next opening scrolls from the bottom.
	/// </summary>
	void OnClickCreditClose() {
		if (isFade)
			return;
		
		StartCoroutine(CCommonSoundManager.Instance.SetFadeInVolume("BGM"));
		StartCoroutine(CSoundManager.Instance.SetFadeOutVolume("OST_BGM"));
		
		creditObj.GetComponentInChildren<UITexture>().transform.localPosition = new Vector3(0f, -1500f, 0f);
		creditObj.gameObject.SetActiveRecursively(false);
	}
	#endregion
}
