/*
 * Shows one completed quest. ShowSuccessQuest fills the name and comment labels from the quest
 * table and fades the popup in. Closing sends a cfmcompletequest packet, and a coroutine waits
 * until the loading circle and image popup are gone. It then destroys the quest's entry object,
 * drops the quest from the user's success list and dictionary, updates the global count and
 * labels, and fades out. OnFinished deactivates the popup once alpha reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
public class CSuccessQuestPopUp : MonoBehaviour {
	readonly static Vector3 IMG_POPUP_POS = new Vector3(0f, 0f, -200f);
	public static CSuccessQuestPopUp instance = null;
	private TweenAlpha tweenAlpha;
	private TweenScale tweenScale;
	public UILabel nameLabel;
	public UILabel commentLabel;

	public bool popCheck = true;
	public bool success_Server;
	public bool isVisible;
	int questID;

	StringBuilder builder = new StringBuilder (50);

	void Awake () {
		instance = this;
		this.transform.localPosition = IMG_POPUP_POS;
		tweenAlpha = this.gameObject.GetComponent<TweenAlpha>();
		tweenScale = this.gameObject.GetComponent<TweenScale>();
		this.gameObject.SetActiveRecursively(false);
	}
	void OnDestroy()
	{
		instance = null;
	}
	void Update () {
	}

	public void ShowSuccessQuest(int _questID)
	{
		isVisible = true;
		this.gameObject.SetActiveRecursively(true);
		questID = _questID;
		tweenAlpha.Play(true);
		tweenScale.Play(true);
		CCommonSoundManager.Instance.PlayOneShot("ShowPopup");
		
		nameLabel.text = CTables.questTable[_questID].name;
		// The builder is shared across calls, so it is emptied first.
		builder.Remove(0, builder.Length);
		builder.Append("<");
		builder.Append(CTables.questTable[_questID].comment_index);
		// End conditions 0, 1 and 3 get a yellow progress suffix that shows the target value
		// twice. For example, a value of 5 gives "(5/5)" before the closing bracket, and the
		// comment follows in white.
		if(CTables.questTable[_questID].End_condition < 2 ||
		   CTables.questTable[_questID].End_condition == 3)
		{
			builder.Append("[FFFF00]");
			builder.Append("(");
			builder.Append(CTables.questTable[_questID].End_condition_value);
			builder.Append("/");
			builder.Append(CTables.questTable[_questID].End_condition_value);
			builder.Append(")");
		}
		builder.Append(">\n");
		builder.Append("[FFFFFF]");
		builder.Append(CTables.questTable[_questID].comment);
		commentLabel.text = builder.ToString();
		builder.Remove(0, builder.Length);
		popCheck = false;
	}

	void OnClick() // 닫기 버튼 콜백 함수
	{
		CSendPacket.Instance.AddPacketDatas("action", "cfmcompletequest");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("cardid", "0");
		// Pads the id to four digits, so quest 7 is sent as "0007".
		CSendPacket.Instance.AddPacketDatas("questid", string.Format("{0:D4}", questID));
		CSendPacket.Instance.SendMessage(PacketType.TYPE.QUEST_SUCCESS, true);
		success_Server = true;
		StartCoroutine("SeverCheck");
	}

	IEnumerator SeverCheck()
	{
		while(success_Server)
		{
			if(!CLoadingCircle.Instance.IsShowCircle() && !CImagePopup.isVisible)
			{
				tweenAlpha.Play(false);
				tweenScale.Play(false);
				// The entry object is looked up through the dictionary, so it must be destroyed
				// before the key is removed.
				DestroyObject(CUserData.Instance.questSuccessDic[questID].gameObject);
				CUserData.Instance.questSuccessList.Remove(questID);
				CUserData.Instance.questSuccessDic.Remove(questID);
				CGlobalvariable.SuccessQuest = CUserData.Instance.questSuccessDic.Count;
				CMakeSuccessQuest.instance.CountLabelInit();
				tweenAlpha.onFinished = OnFinished;
				success_Server = false;
			}
			yield return null;
		}
	}
	void OnFinished(UITweener tween)
	{
		// A fade-in also triggers OnFinished, so only a fully transparent tween hides the popup.
		if (tweenAlpha.alpha == 0f) 
		{
			isVisible = false;
			this.gameObject.SetActiveRecursively (false);
		}
	}
}
