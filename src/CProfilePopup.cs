/*
 * Runs a profile-message popup: it checks the typed text, sends it to the server, and once no
 * loading circle is shown reloads the stored profile into the labels and plays the show tweens
 * backwards to close. b_delay is false only while a sent change waits to be applied; ProfileChange
 * checks it every frame. The panel starts hidden after Awake and is deactivated by OnFinish when
 * the alpha tween ends at 0.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class CProfilePopup : MonoBehaviour {

	public UIPanel PanelProfile;

	public GameObject identifyBtn;
	public GameObject cancelBtn;
	public GameObject prefapEff;

	private TweenScale tweenScale;
	private TweenAlpha tweenAlpha;

	public UIInput changeMsg;
	public UILabel greatingMsg;

	public GameObject labelPanel;
	private CLabelInit labelInit;

	private readonly Vector3 BUTTON_SIZE = new Vector3(100, 200, 0);

	private bool b_delay = true;
	
	void Awake()
	{
		tweenScale = PanelProfile.GetComponent<TweenScale>();
		tweenAlpha = PanelProfile.GetComponent<TweenAlpha>();

		greatingMsg.text = CUserData.Instance.profile;
		tweenAlpha.onFinished += OnFinish;

		labelInit = labelPanel.GetComponentInChildren<CLabelInit>();

		PanelProfile.transform.localPosition = new Vector3(0, 0, -115);
		PanelProfile.gameObject.SetActiveRecursively(false);
	}	

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			tweenAlpha.Play(false);
			tweenScale.Play(false);
			// Assignment replaces every handler on onFinished with OnFinish alone.
			tweenAlpha.onFinished = OnFinish;
		}

		ProfileChange();
	}


	// 확인 버튼
	void OnSubmitClicked()
	{
        // Only ASCII letters and digits pass; spaces or any other character show the error popup.
        // An empty string matches the pattern and falls through to the length check.
        if (IsRegexEnglishHangul(changeMsg.text))
        {
			CImagePopup.ShowPopup("profile_other_text", CImagePopup.POPUP_TYPE.CONFIRM);
            return;
        }

		if(changeMsg.text.Length > 0 )
		{
			CSendPacket.Instance.AddPacketDatas("action", "regProfile");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.AddPacketDatas("profile", changeMsg.text);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.REG_PROFILE, true);

			ShowButtonEffect(identifyBtn, BUTTON_SIZE);

			b_delay = false;

			CCommonSoundManager.Instance.PlayOneShot("ShowPopup");

			return;
		}

		CImagePopup.ShowPopup("err_profile_enough", CImagePopup.POPUP_TYPE.CONFIRM);
	}

	void ProfileChange()
	{
		// Reads the profile from CUserData rather than from the input field, then clears the
		// input.
		if(!b_delay && !CLoadingCircle.Instance.IsShowCircle())
		{
			labelInit.initGreatingMsg(CUserData.Instance.profile);
			changeMsg.text = string.Empty;
			greatingMsg.text = CUserData.Instance.profile;

            tweenScale.Play(false);
            tweenAlpha.Play(false);

			b_delay = true;
		}
	}

	// 취소버튼
	void OnCancelClicked()
	{
		ShowButtonEffect(cancelBtn, BUTTON_SIZE);

		tweenScale.Play(false);
		tweenAlpha.Play(false);

		CCommonSoundManager.Instance.PlayOneShot("ShowPopup");
	}

	void OnFinish(UITweener tween)
	{
		// Only the fade-out, ending at alpha 0, deactivates the panel. It also sets b_delay true,
		// so no send is left pending after the popup closes.
		if(tweenAlpha.alpha == 0)
		{
			b_delay = true;
			NGUITools.SetActive(PanelProfile.gameObject, false); 
		}
	}

	void ShowButtonEffect(GameObject target, Vector3 localScale)
	{
		Vector3 pos = target.transform.position;
		pos.z -= 0.1f;

		GameObject go = Instantiate(prefapEff, pos, Quaternion.identity) as GameObject;
		// Scale is set after parenting so it is relative to the button; the effect sits 0.1 units
		// lower on z than the button.
		go.transform.parent = target.transform;
		go.transform.localScale = localScale;
	}

	private bool IsRegexEnglishHangul(string input)
    {
        string pattern = @"^[a-zA-Z0-9]*$";

        return !Regex.IsMatch(input, pattern);
    }
}
