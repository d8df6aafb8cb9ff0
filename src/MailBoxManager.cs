/*
 * Drives a two-tab mailbox panel. Clicking the mail or alarm tab records the tab kind in
 * CGlobalvariable, swaps the tab sprites and close buttons, then queues action and userid fields
 * on CSendPacket and sends a list request of the matching packet type. The shown tab's button is
 * disabled, and that flag is the guard that turns a repeat click on it into a no-op. A third
 * handler sends a request to delete the whole alarm list.
 */
using UnityEngine;

public class MailBoxManager : MonoBehaviour
{
	#region " Declaration "
	public UIImageButton mailListBtn;
	public UIImageButton alarmListBtn;
	public UIImageButton mailListCloseBtn;
	public UIImageButton alarmListCloseBtn;
	public UIImageButton deleteAllAlarmsBtn;

	public CCreateMailItem createMailItem;
	#endregion    

	void Start()
	{
		Debug.Log("MailBoxManager");
		
	}
	
	void Update()
	{
         
	}

	public void OnClickMailList(GameObject go)
	{
		if(!mailListBtn.enabled) {return;}
		Debug.Log("OnClickMailListBtn");

		CGlobalvariable.mailBoxTabKind = (int)CGlobalvariable.MAILBOX_TAB_KIND.MAIL_BOX;				//Mail Box TAB Mode로 Setting

		// Exactly one tab button stays enabled after each click, and that flag is what the early
		// return above reads.
		mailListBtn.enabled = false;
		mailListBtn.GetComponentInChildren<UISprite>().spriteName="tab01_on";
		alarmListBtn.enabled = true;
		alarmListBtn.GetComponentInChildren<UISprite>().spriteName="tab02_off";
		
		// The delete-all button exists only on the alarm tab, so it is hidden here and shown again
		// in OnClickAlarmList.
		deleteAllAlarmsBtn.gameObject.SetActiveRecursively(false);

		mailListCloseBtn.gameObject.SetActiveRecursively(true);
		alarmListCloseBtn.gameObject.SetActiveRecursively(false);

		// Both fields are queued on the shared CSendPacket instance and go out with the
		// SendMessage call below, so they must be added before it.
		CSendPacket.Instance.AddPacketDatas("action","mboxlist");
		CSendPacket.Instance.AddPacketDatas("userid",CUserData.Instance.userId);
		
		CSendPacket.Instance.SendMessage(PacketType.TYPE.MAILBOX_LIST, true);
	}

	public void OnClickAlarmList(GameObject go)
	{
		if(!alarmListBtn.enabled) {return;}
		Debug.Log("OnClickAlarmListBtn");

		CGlobalvariable.mailBoxTabKind = (int)CGlobalvariable.MAILBOX_TAB_KIND.ALARM_BOX;			//Alarm Box TAB Mode로 Setting

		mailListBtn.enabled = true;
		mailListBtn.GetComponentInChildren<UISprite>().spriteName="tab01_off";
		alarmListBtn.enabled = false;
		alarmListBtn.GetComponentInChildren<UISprite>().spriteName="tab02_on";

		deleteAllAlarmsBtn.gameObject.SetActiveRecursively(true);

		alarmListCloseBtn.gameObject.SetActiveRecursively(true);
		mailListCloseBtn.gameObject.SetActiveRecursively(false);

		CSendPacket.Instance.AddPacketDatas("action","superbossnotilist");
		CSendPacket.Instance.AddPacketDatas("userid",CUserData.Instance.userId);
		
		CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_NOTI_LIST, true);
	}

	/// <summary>
	/// Unlike the tab handlers, this checks no button state and sends on every call; in the mail
	/// tab its button is hidden, so it is reached only from the alarm tab.
	/// </summary>
	public void OnClickDeleteAllAlarms(GameObject go)
	{
		CSendPacket.Instance.AddPacketDatas("action","deletesuperbossnotilist");
		CSendPacket.Instance.AddPacketDatas("userid",CUserData.Instance.userId);
		
		CSendPacket.Instance.SendMessage(PacketType.TYPE.DELETE_SUPERBOSS_NOTI_LIST, true);
	}
}
