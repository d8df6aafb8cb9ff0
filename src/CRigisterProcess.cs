/*
 * Drives a registration panel: validates the ID, password, confirmation and nickname fields, then
 * queues the form as named packet fields and sends a REGISTER message. Each frame, Update shows or
 * hides the recommender-nickname widgets from a global flag and, when a Facebook or Google login
 * is active, fills the credential fields with that provider's user ID. The panel's alpha and scale
 * tweens are wired together: BtnLate plays them in reverse, and OnFinish clears the form and
 * deactivates the panel once alpha reaches zero. The static instance points at the most recently
 * started component.
 */
using UnityEngine;

public class CRigisterProcess : MonoBehaviour
{	
	public UIPanel PanelRigister;	
	
	public UIEventListener BtnJoin;
	public UIEventListener BtnLate;
	
	public UIInput InputId;
	public UIInput InputPassword;
	public UIInput InputPasswordconfirm;
	public UIInput InputRecommandNickname;
	public UIInput InputNickName;
	
	public UILabel RecommandNicknameInputInfo;
	public UISprite BoxRecommandNickname;
	public UILabel NicknameInputInfo;
	public UISprite BoxNickname;
	
	public GameObject SkipLabel;
	public GameObject Facebook;
	
	private TweenScale tweenScale;
	private TweenAlpha tweenAlpha;
	
	public static CRigisterProcess instance = null;
	public bool isRegEnglish = true;
	private string errorKeyMsg = string.Empty;
		
	void Start()
	{
		instance = this;
		
		// The skip label is kept only when the global root directory equals this exact string;
		// otherwise it is destroyed.
		if(!CGlobalvariable.g_rootDirectory.Equals("TearlessDev"))
		{
			DestroyObject(SkipLabel.gameObject);
		}
		
		tweenScale = PanelRigister.GetComponent<TweenScale>();
		tweenAlpha = PanelRigister.GetComponent<TweenAlpha>();
		
		BtnJoin.onClick += OnClick;
		BtnLate.onClick += OnClick;
		
		// The alpha tween's finish callback drives cleanup, so the panel hides only after the fade
		// completes rather than when BtnLate is pressed.
		tweenAlpha.onFinished += OnFinish;
		
		// The panel starts inactive.
		NGUITools.SetActive(PanelRigister.gameObject, false);
	}
	
	void Update()
	{
		//---- XXXXXX님 추천인 노티 보이게
		ProcessRecommandNickname();
		FacebookRegister();
	}
	
	/// <summary>
	/// This runs every frame, so while a provider login is active it keeps overwriting all three
	/// credential fields with the provider user ID. It also keeps the Facebook object moved far
	/// along x; RigisterInit puts it back at the origin.
	/// </summary>
	private void FacebookRegister()
	{
		if(FB.IsLoggedIn)
		{
			InputId.text = FB.UserId;
			InputPassword.text = FB.UserId;
			InputPasswordconfirm.text = FB.UserId;
			
			Facebook.gameObject.transform.localPosition = new Vector3(5000f,0f,0f);
		}
		else if(GooglePlus.isGoogle)
		{
			InputId.text = GooglePlus.Instance.GoogleUserID;
			InputPassword.text = GooglePlus.Instance.GoogleUserID;
			InputPasswordconfirm.text = GooglePlus.Instance.GoogleUserID;
			
			Facebook.gameObject.transform.localPosition = new Vector3(5000f,0f,0f);
		}
	}
	
	private void ProcessRecommandNickname()
	{
		if(CGlobalvariable.isShowRecommandNickname)
		{
			RecommandNicknameInputInfo.gameObject.SetActiveRecursively(true);
			BoxRecommandNickname.gameObject.SetActiveRecursively(true);
			InputRecommandNickname.gameObject.SetActiveRecursively(true);	
		}
		else
		{			
			RecommandNicknameInputInfo.gameObject.SetActiveRecursively(false);
			BoxRecommandNickname.gameObject.SetActiveRecursively(false);
			InputRecommandNickname.gameObject.SetActiveRecursively(false);
			
			// Moves the nickname label, box and input up to fixed y values to close the gap left
			// by the hidden recommender row.
			Vector3 temp = NicknameInputInfo.gameObject.transform.localPosition;
			temp.y = -101f;
			NicknameInputInfo.gameObject.transform.localPosition = temp;
			
			temp = BoxNickname.gameObject.transform.localPosition;
			temp.y = -145.7187f;
			BoxNickname.gameObject.transform.localPosition = temp;
			
			temp = InputNickName.gameObject.transform.localPosition;
			temp.y = -145.0159f;
			InputNickName.gameObject.transform.localPosition = temp;
		}
	}
	
	private void OnFinish(UITweener tween)
	{
		// The tween also finishes after a forward play, and alpha is not zero then, so the form is
		// cleared only on the fade-out.
		if(tweenAlpha.alpha == 0.0f)
		{	
			InputId.text = string.Empty;
			InputPassword.text = string.Empty;
			// The password display flags are reset here along with the text.
			InputPassword.label.password = false;
			InputPasswordconfirm.text = string.Empty;
			InputPasswordconfirm.label.password = false;
			InputRecommandNickname.text = string.Empty;
			InputNickName.text = string.Empty;
			
			NGUITools.SetActive (PanelRigister.gameObject, false);
		}
	}
	
	void OnClick ( GameObject go  )
	{
		// Clicks are ignored until the login clip reports ready. Buttons are told apart by
		// GameObject name.
		if(!CLoginClipEffect.isReadLogin) return;
		
		if(go.name.Equals("BtnJoin"))
		{
			// An empty result means every field passed; anything else is shown as the error popup
			// text.
			errorKeyMsg = CCheckAvailable.CheckAvaliableRegister(InputId.label.text,InputPassword.label.text,InputPasswordconfirm.label.text,InputRecommandNickname.label.text,InputNickName.label.text);

			if(errorKeyMsg == string.Empty)
			{
				// The ASCII-only check is skipped for provider logins, since those fields hold the
				// provider's user ID.
				if(!FB.IsLoggedIn &&  !GooglePlus.isGoogle)
				{
					// checkUnicode only ever clears this flag, so it must be set true before the
					// chain of checks.
					isRegEnglish = true;
					checkUnicode(InputId.text);
				    if(!isRegEnglish)
					{
						CImagePopup.ShowPopup("English ONLY.\n"+"(ID)",CImagePopup.POPUP_TYPE.CONFIRM);
						return;
					}
					checkUnicode(InputPassword.text);
				    if(!isRegEnglish)
					{
						CImagePopup.ShowPopup("English ONLY.\n"+"(Password)",CImagePopup.POPUP_TYPE.CONFIRM);
						return;
					}
					checkUnicode(InputPasswordconfirm.text);
				    if(!isRegEnglish)
					{
						CImagePopup.ShowPopup("English ONLY.\n"+"(Passwordconfirm)",CImagePopup.POPUP_TYPE.CONFIRM);
						return;
					}
					checkUnicode(InputNickName.text);
				    if(!isRegEnglish)
					{
						CImagePopup.ShowPopup("English ONLY.\n"+"(NickName)",CImagePopup.POPUP_TYPE.CONFIRM);
						return;
					}
				}
			
				CUserData.Instance.userId = InputId.text;
				CUserData.Instance.password = InputPassword.text;
					
				string nick = InputNickName.text;		
				string recommandNick = string.Empty;
			
				// The recommender is sent only when its row is shown and filled; otherwise an
				// empty string is sent.
				if(CGlobalvariable.isShowRecommandNickname &&  !string.IsNullOrEmpty(InputRecommandNickname.text))
				{
					recommandNick = InputRecommandNickname.text;
				}
			
				// The Google branch uses a different action and adds the account email; both
				// branches send the carrier name and phone number.
				if(GooglePlus.isGoogle)
				{
					Debug.Log("GoogleJoin~~");
					
					CSendPacket.Instance.AddPacketDatas("action", "googleregist");
					CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
					CSendPacket.Instance.AddPacketDatas("password", CUserData.Instance.password);					
					CSendPacket.Instance.AddPacketDatas("recommander", recommandNick);
					CSendPacket.Instance.AddPacketDatas("nickname", nick);
					
					CSendPacket.Instance.AddPacketDatas("email", GooglePlus.Instance.GoogleAccount);
					CSendPacket.Instance.AddPacketDatas("telecomid", InAppManager.Instance.GetSimOperatorName());
					CSendPacket.Instance.AddPacketDatas("phonenum", InAppManager.Instance.GetPhoneNumber());
				}
				else
				{						
					CSendPacket.Instance.AddPacketDatas("action", "regist");
					CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
					CSendPacket.Instance.AddPacketDatas("password", CUserData.Instance.password);
					CSendPacket.Instance.AddPacketDatas("recommander", recommandNick);
					CSendPacket.Instance.AddPacketDatas("nickname", nick);
					CSendPacket.Instance.AddPacketDatas("telecomid", InAppManager.Instance.GetSimOperatorName());
					CSendPacket.Instance.AddPacketDatas("phonenum", InAppManager.Instance.GetPhoneNumber());
				}
			
				CSendPacket.Instance.SendMessage(PacketType.TYPE.REGISTER, true);
			}
			else
			{
				CImagePopup.ShowPopup(errorKeyMsg,CImagePopup.POPUP_TYPE.CONFIRM);		// Error popup
				errorKeyMsg = string.Empty;
			}			
		}
		else if(go.name.Equals("BtnLate"))
		{
			tweenScale.Play (false);
			tweenAlpha.Play (false);
		}	
	}
	
	/// <summary>
	/// Copies only characters in 0x00–0x7F into the returned string and sets isRegEnglish false on
	/// any other character. For example, "aé" returns "a" and clears the flag.
	/// </summary>
	public string checkUnicode(string argStr)
	{
	    char[] charValues = argStr.ToCharArray();     
	    string hexOutput = string.Empty; 
		
	    for ( int i = 0; i < charValues.Length; i++ ) 
		{   
			if(charValues[i] >= 0x00 && charValues[i] <= 0x7f)
			{
				hexOutput = hexOutput + "" + charValues[i]; 
			}
			else
			{
				isRegEnglish = false;
			}
        }
        return hexOutput; 
	}
	
	private void OnClickSkip (GameObject go)
	{
		// Toggles the label text and moves the tutorial to STEP_13 when skipping is switched on,
		// or to NONE when it is switched off.
		if(go.GetComponent<UILabel>().text.Equals("Skip Off"))
		{
			CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.STEP_13;
			go.GetComponent<UILabel>().text = "Skip On";
		}
		else
		{
			CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.NONE;
			go.GetComponent<UILabel>().text = "Skip Off";
		}
	}
	
	/// <summary>
	/// Empties the credential fields and moves the Facebook object back to the origin. While a
	/// provider login is still active, the next Update refills the fields and moves the object away
	/// again.
	/// </summary>
	public void RigisterInit()
	{
		InputId.text = string.Empty;
		InputPassword.text = string.Empty;
		InputPasswordconfirm.text = string.Empty;
		
		this.Facebook.gameObject.transform.localPosition = new Vector3(0f,0f,0f);
	}
}
