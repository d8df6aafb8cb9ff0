/*
 * Runs the quest-success panel. Start registers the singleton, places and hides the panel, and
 * ShowSuccessPanel brings it back with fade and scale tweens and asks CMakeSuccessQuest to rebuild
 * the entries and counts. Closing, by the button or by Escape when neither quest popup is showing,
 * sends a quest-check packet. A coroutine then waits for the loading circle and image popup to
 * clear before tweening out. Each frame OtherMenuCall can also open the mail box once per showing
 * and then tween the panel out.
 */
using UnityEngine;
using System.Collections;
public class CSuccessQuestMng : MonoBehaviour {
	readonly Vector3 IMAGE_POPUP_POS = new Vector3(0f, 0f, -160f);
	public static CSuccessQuestMng instance;
	TweenScale tweenScale;
	TweenAlpha tweenAlpha;
	bool isServerCheck;
	bool isMailCall;
	public bool isVisable;
	public CMailBoxIcon mailBox;
	bool isCallMail;
	void Start () {
		instance = this;
		tweenAlpha = GetComponent<TweenAlpha>();
		tweenScale = GetComponent<TweenScale>();
		this.transform.localPosition = IMAGE_POPUP_POS;
		// The panel hides itself at start, so Update and the mail logic only run after
		// ShowSuccessPanel activates it again.
		this.gameObject.SetActiveRecursively(false);
		CMakeSuccessQuest.instance.CountLabelInit();
	}
	void OnDestroy()
	{
		instance = null;
	}
	void Update () 
	{
		OtherMenuCall();
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (CHiddendQuestPopUp.instance != null)
			{
				if (CHiddendQuestPopUp.instance.isVisible)
					return;
			}
			if (CSuccessQuestPopUp.instance != null)
			{
				if (CSuccessQuestPopUp.instance.isVisible)
					return;
			}
			OnClick();
		}
	}

	public void ShowSuccessPanel()
	{
		this.gameObject.SetActiveRecursively(true);
		isVisable = true;
		tweenAlpha.Play(true);
		tweenScale.Play(true);
		// Clearing this flag lets OtherMenuCall open the mail box once more for this showing.
		isCallMail = false;
		CMakeSuccessQuest.instance.MakeSuccessQuest();
		CMakeSuccessQuest.instance.CountLabelInit();
	}
	void OnClick() // 닫기 버튼 콜백 함수
	{
		CSendPacket.Instance.packetDatas.Clear();
		CSendPacket.Instance.AddPacketDatas("action", "checkquest");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.QUEST_CHECK, true);
		isServerCheck = true;
		StartCoroutine("CloseClickServerCheck");
	}

	void OnClickMail()
	{
		CNewCardMng.instance.OnClickOtherMenu();
		isMailCall = true;
	}

	void OtherMenuCall()
	{
		// Carries on only when the card panel is fully opaque or the mail button was clicked.
		if (CNewCardMng.instance.panelAlpha.alpha != 1f && !isMailCall)
			return;
		if(!isCallMail)
		{
			mailBox.OnClickOpenMailBox(gameObject);
			isCallMail = true;
		}
		// The panel closes only after the mail list has been requested and no network call is
		// running.
		if(mailBox.isRequestMailList && !CSendPacket.Instance.IsNetProcess)
		{
			tweenAlpha.Play(false);
			tweenScale.Play(false);
			tweenAlpha.onFinished = OnFinished;
			isMailCall = false;
		}
	}
	IEnumerator CloseClickServerCheck()
	{
		// Checked once per frame until the loading circle and image popup are both hidden, and
		// only then starts the fade-out.
		while(isServerCheck)
		{
			if(!CLoadingCircle.Instance.IsShowCircle() && !CImagePopup.isVisible)
			{
				tweenAlpha.Play(false);
				tweenScale.Play(false);
				isServerCheck = false;
				tweenAlpha.onFinished = OnFinished;
			}
			yield return null;
		}
	}
	void OnFinished(UITweener tween)
	{
		// The onFinished callback stays assigned after a close and so also fires when the next
		// fade-in ends. The zero-alpha check keeps that from hiding the panel.
		if (tweenAlpha.alpha == 0f) 
		{
			isVisable = false;
			OtherMenuMng.instance.EnabledButton();
			this.gameObject.SetActiveRecursively (false);
		}
	}
}
