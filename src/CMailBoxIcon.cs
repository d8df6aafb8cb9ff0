/*
 * Drives the mailbox icon and the opening and closing of the mailbox window, and holds the mail
 * data shared with the item list. CMailData holds one message's type, item types, item strings and
 * an extra string. The static dicMailList keys these by message id, and dicItemObject maps the
 * same ids to the row objects CCreateMailItem builds. Clicking the icon sends a MAILBOX_LIST
 * request and sets isRequestMailList; Update waits until no packet is in flight, then shows the
 * panel, builds the rows and plays the open tweens. Update also keeps the icon's collider,
 * capacity label and sprite in step with CGlobalvariable.totalMailItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMailData {
	
	public int 			   msgType;
	public List<int> 	   msgItemType 	= new List<int>();
	public List<string>    item 		= new List<string>();	
	public string		   extendStr 	= string.Empty;
}

public class CMailBoxIcon : MonoBehaviour {
	
	// 메일 아이템의 종류
	public enum MAIL_ITEM_TYPE {	NONE,
									GOLD_ITEM,
									TEAR_ITEM,
									CARD_ITEM,
									PANEL_ITEM,
									PACK_ITEM,
									TABLE_ITEM
	}
	
	// 메일 종류
	public enum MESSAGE_TYPE {  NONE,
								RAID_FIND,
								RAID_SUCCESS,
								RAID_FAIL,
								DEAL_BUY,
								DEAL_SELL,
								EVENT_REWARD,
								DAY_REWARD,
								QUEST_REWARD,
								MORE_INVEN,
								HEAL_REWARD,
								SPARING_REWARD,
								PVP_RANK_REWARD,
								PVP_CHAMGA_REWARD,
								NOTICE,
								CARD_COPY_REWARD,
								TUTORIAL_REWARD,
								RAID_FIND_REWARD,
								RECOMMED_REWARD,
								RECOMMENDED_REWARD,
								RESERVATION_EVENT,
								ATTENDANCE_EVENT,
								SERVER_CHECK_REWARD,			// 서버점검보상
								TREASURE_CHEST,					// 보물상자
								ROULETTE_REWARD
	}
	
	public UIPanel 					mailBoxPanel;
	public UIPanel 					mailBoxItemPanel;
	public UILabel					mailBoxcapaLabel;
	public UIPanel					mailPopup;
	
	private UIImageButton			mailBoxIcon;
	
	private TweenAlpha 				tweenAlpha;
	private TweenScale 				tweenScale;
	
	// 메일 아이템 생성기
	private CCreateMailItem 		createMailItem;
	// 메일 리스트를 뿌리기 위한 변수
	public bool 					isRequestMailList = false;
	
	private uint					curMailBoxSize;
	// 우편함 크기
	private readonly int					MAX_MAILBOX_SIZE = 50;
	
	public static Dictionary<ulong, CMailData> 		dicMailList 	= new Dictionary<ulong, CMailData>(50);
	
	// 딕셔너리의 키값과 오브젝트를 쌍으로 가진 딕셔너리
	public static Dictionary<ulong, GameObject>		dicItemObject	= new Dictionary<ulong, GameObject>(50);
	
	/// <summary>
	/// Message id that CCreateMailItem.RepositionItem removes from dicMailList after a row
	/// disappears.
	/// </summary>
	public static ulong								selectMsgItemId = 0;
	
	private void Start() {
		
		mailBoxIcon 				= GetComponent<UIImageButton>();
		
		CCommonSoundManager.Instance.Play("BGM");
		
		// 창 페이드인, 아웃 효과
		tweenAlpha 					= mailBoxPanel.GetComponent<TweenAlpha>();
		// 창 트윈 효과
		tweenScale 					= mailBoxPanel.GetComponent<TweenScale>();

		// Caching the count lets Update redraw the label and icon only when totalMailItem changes.
		curMailBoxSize 				= CGlobalvariable.totalMailItem;
		mailBoxcapaLabel.text 		= string.Format("{0} / {1}", CGlobalvariable.totalMailItem, MAX_MAILBOX_SIZE);
		
		// 메일 오브젝트 생성
		createMailItem 				= mailBoxItemPanel.GetComponent<CCreateMailItem>();
		mailPopup.gameObject.active = true;
		// 우편함 모양 설정
		SetMailIconImage();
	}
	
	private void Update() {
		
		// 메일이 0개일 시 콜라이더 off, 혹시나 메일리스트 그대로 들어있을 수도 있으니...
		if(CGlobalvariable.totalMailItem == 0) {
			// With no mail the icon cannot be clicked; the collider is turned back on as soon as
			// the count is non-zero.
			if(collider.enabled) {
				collider.enabled = false;
			}
		} else {
			
			if(!collider.enabled) {
				collider.enabled = true;
			}
		}
		
		if(curMailBoxSize != CGlobalvariable.totalMailItem) {
			
			mailBoxcapaLabel.text	= string.Format("{0} / {1}", CGlobalvariable.totalMailItem, MAX_MAILBOX_SIZE);
			curMailBoxSize 			= CGlobalvariable.totalMailItem;
			// 우편함 모양 설정
			SetMailIconImage();
		}
		
		if(isRequestMailList && !CSendPacket.Instance.IsNetProcess) {

			mailBoxPanel.gameObject.SetActiveRecursively(true);
			// The chained assignment enables alarmListBtn and disables mailListBtn, matching the
			// mail tab drawn as on and the alarm tab as off.
			mailBoxPanel.GetComponent<MailBoxManager>().mailListBtn.enabled 
				= !(mailBoxPanel.GetComponent<MailBoxManager>().alarmListBtn.enabled = true);
			mailBoxPanel.GetComponent<MailBoxManager>().mailListBtn.GetComponentInChildren<UISprite>().spriteName	= "tab01_on";
			mailBoxPanel.GetComponent<MailBoxManager>().alarmListBtn.GetComponentInChildren<UISprite>().spriteName = "tab02_off";
		
			mailBoxPanel.GetComponent<MailBoxManager>().deleteAllAlarmsBtn.gameObject.SetActiveRecursively(false);
			mailBoxPanel.GetComponent<MailBoxManager>().alarmListCloseBtn.gameObject.SetActiveRecursively(false);
		
			// 메일박스 오픈 시 메일 아이템들을 생성한다.
			createMailItem.CreateMailItems();
		
			// 창 페이드인, 아웃 효과
			tweenAlpha.Play(true);
			// 창 트윈 효과
			tweenScale.Play(true);
			
			if(CGlobalvariable.isTutorialUser) {
				
				CTutorial.isOpenMailBox = true;
			}
			
			// Cleared last so the panel is built once per request.
			isRequestMailList = false;
		}
		
		if(mailBoxPanel.gameObject.active) {
			
			// Escape closes only while the panel is shown, no close is already running and the
			// mail popup is hidden.
			if(Input.GetKeyDown(KeyCode.Escape) && 
				!createMailItem.IsCloseMailBox && 
				!mailPopup.gameObject.active) {
				
				createMailItem.IsCloseMailBox = true;
				OtherMenuMng.instance.EnabledButton();
			
				// 창 페이드인, 아웃 효과
				tweenAlpha.Play(false);
				// 창 트윈 효과
				tweenScale.Play(false);		
			}
		}		
	}
	
	public void OnClickOpenMailBox(GameObject go) {
		
		// Repeated clicks are ignored until Update has handled the pending request.
		if(isRequestMailList) {
		
			return;
		}
		isRequestMailList = true;
	
		// isNonEscape stays set until CCreateMailItem finishes its fade-out.
		CGlobalvariable.isNonEscape = true;
		
		// 메일 네트웍 통신
		CSendPacket.Instance.AddPacketDatas("action", "mboxlist");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.MAILBOX_LIST,true);
	}
	
	private void OnClickCloseMailBox(GameObject go) {
		
		// 튜토리얼 모드에서는 닫을 수 없다.
		if(CGlobalvariable.isTutorialUser) {
			// A tutorial user can close the window only at tutorial message MSG_07200, which also
			// flags CTutorial.
			if(CTutorialType.tutorialMsg != CTutorialType.TUTORIAL_MSG.MSG_07200) {
				return;
			}
			CTutorial.isCloseMailBox = true;
		}
		
		OtherMenuMng.instance.EnabledButton();
		// 우측 위 알람 창 아래로 내림
		if(CNewCardMng.instance.isOtherVisible) {
			CNewCardMng.instance.isFade = true;
		}
		createMailItem.IsCloseMailBox = true;
		
		// 창 페이드인, 아웃 효과
		tweenAlpha.Play(false);
		// 창 트윈 효과
		tweenScale.Play(false);
		
		// 알림목록에서 메일함 탭으로 가는 버튼을 체크하지 않았을 때만.
		if(!mailBoxPanel.GetComponent<MailBoxManager>().alarmListBtn.enabled) {
			// When alarmListBtn is disabled, the list is requested again, but isRequestMailList is
			// set false, so Update does not reopen the panel for this reply.
			isRequestMailList = false;
			CGlobalvariable.isNonEscape = true;
			
			// 메일 네트웍 통신
			CSendPacket.Instance.AddPacketDatas("action", "mboxlist");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.MAILBOX_LIST, true);
		}
	}
	
	// 메일박스 이미지 설정
	private void SetMailIconImage() {
		
		// 메일박스가 채워지는 비율
		int fillMailBoxRatio =  (int)(MAX_MAILBOX_SIZE * 0.8f);
		
		// fillMailBoxRatio is (int)(50 * 0.8f) = 40, giving four looks: 0 mails shows m_post_d
		// with clicks off, 1-39 shows post box_1, 40-49 shows post box_2, and 50 or more shows
		// post box_3.
		mailBoxIcon.enabled 				= false;

		if(CGlobalvariable.totalMailItem == 0) {
			
			mailBoxIcon.collider.enabled	= false;
			mailBoxIcon.hoverSprite 
			  = mailBoxIcon.normalSprite 
			  = mailBoxIcon.pressedSprite 
			  = "m_post_d";
		} else if(CGlobalvariable.totalMailItem >= MAX_MAILBOX_SIZE) {

			mailBoxIcon.normalSprite 		= "post box_3";
			mailBoxIcon.hoverSprite 
			  = mailBoxIcon.pressedSprite 
			  = "post box_3_on";
		} else if(CGlobalvariable.totalMailItem < fillMailBoxRatio) {
			
			mailBoxIcon.normalSprite 		= "post box_1";
			mailBoxIcon.hoverSprite 
			  = mailBoxIcon.pressedSprite 
			  = "post box_1_on";
		} else if(CGlobalvariable.totalMailItem >= fillMailBoxRatio) {

			mailBoxIcon.normalSprite = "post box_2";
			mailBoxIcon.hoverSprite 
			  = mailBoxIcon.pressedSprite 
			  = "post box_2_on";
		}
		
		mailBoxIcon.enabled				= true;
	}
	
}
