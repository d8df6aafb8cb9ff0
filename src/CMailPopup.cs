/*
 * Drives a single mail popup that Start registers as the static instance and then hides. The three
 * Show methods pick a layout: close-only, receipt with close and delete, or a super boss chest the
 * player must open before receiving. Button handlers queue requests through CSendPacket, snapshot
 * the mail count into preTotalMail and set a pending flag. Each frame Update runs the chest
 * animation, then the grow, shrink and post-request refresh, then the delete confirmation check.
 */
using UnityEngine;

public class CMailPopup : MonoBehaviour
{
	public UIImageButton CenterCloseBtn;
	public UIImageButton LeftReceiptBtn;
	public UIImageButton RightCloseBtn;
	public UIImageButton DeleteBtn;
	public UISprite SuperBossBg;
	public UISprite DiscoveryBox;
	public UILabel ReceiptMsg;
	public UILabel ReceiptDataTxt;
	public UILabel DescoveryTxt;
	public GameObject ChestOpenEff;


	/// <summary>
	/// Records which Show method built the current layout; receipt and delete read it to block a
	/// super boss item whose chest is still closed.
	/// </summary>
	private enum POPUP_TYPE
	{
		CLOSE_POPUP=0,
		RECEIPT_CLOSE_POPUP,
		SUPERBOSS_POPUP,
	}
	private POPUP_TYPE popupType;

	/// <summary>
	/// Set once the chest sequence finishes or is skipped; until then the super boss item cannot be
	/// received or deleted.
	/// </summary>
	private bool isReceiptSBossItem;
	/// <summary>
	/// Starts the chest sequence in OpenSBossBoxProcess; set by clicking the box or by a stored
	/// open marker.
	/// </summary>
	private bool isOpenSBossBox;
	private bool isClosePopup;
	private bool isReceipt;
	private bool isRemoveMsg;
	private bool isDeleteItemCheck;
	/// <summary>
	/// Static; set when a get or delete request is sent, and ActivityPopupProcess waits for it to
	/// be false before judging the result.
	/// </summary>
	public static bool isRecvMailItem;
	private bool isRefreshList;
	/// <summary>
	/// Marks that the list refresh was already requested, so later frames only shrink the popup.
	/// </summary>
	private bool isReciveCheck;
	private bool isDeleteAllItemCheck;

	/// <summary>
	/// Mail count captured when a request is sent; if the global count still equals it afterwards,
	/// the popup closes without a refresh.
	/// </summary>
	private uint preTotalMail;

	private readonly Vector3 SBOSS_BOX_SIZE=new Vector3(180.0f,180.0f,1.0f);
	private readonly Vector3 DISCOVERY_START_POS=new Vector3(-130.0f,0.0f,-141.0f);
	private readonly Vector3 DISCOVERY_EFFECT_POS=new Vector3(-70.0f,0.0f,-150.0f);
	private readonly Vector3 DISCOVERY_END_POS=new Vector3(10.0f,0.0f,-141.0f);
	private readonly Vector3 DISCOVERY_MAX_SIZE=new Vector3(22.0f,22.0f,1.0f);
	private readonly Vector3 DATA_FONT_SCALE=new Vector3(28.0f,28.0f,1.0f);
	private readonly Vector3 DATA_TXT_POSITION=new Vector3(-177.0f,-22.0f,-141.0f);
	/// <summary>
	/// Starting shake amplitude in degrees for the closed chest, eased to 0 over the first second.
	/// </summary>
	private readonly int VIBRATOR_OFFSET=-20;

	private bool isSkipOpenBox;
	private bool isOpenChestEff;
	/// <summary>
	/// Seconds since the chest sequence began; sumFlipTime separately drives the shake phase.
	/// </summary>
	private float sumTime;
	private float sumFlipTime;
	private Vector3 boxRotate=Vector3.zero;


	public static CMailPopup instance=null;

	// Use this for initialization
	void Start ()
	{
		ReceiptDataTxt.transform.localScale=DATA_FONT_SCALE;
		ReceiptDataTxt.transform.localPosition=DATA_TXT_POSITION;

		instance=this;
		// Hidden right after registering, so the popup stays invisible until a Show method
		// reactivates it.
		gameObject.SetActiveRecursively(false);
	}

	void OnDestroy()
	{
		instance=null;
	}

	// Update is called once per frame
	void Update ()
	{
		OpenSBossBoxProcess();
		ActivityPopupProcess();
		DeleteItemCheck();
	}

	private void DeleteItemCheck()
	{		
		// Runs only after OnClickDelete armed the check and the confirm popup has closed with
		// confirm pressed. A cancel clears the flag.
		if(isDeleteItemCheck==true)
		{
			if(CImagePopup.isVisible==false)
			{
				if(CImagePopup.isConfirmPress==true)
				{
					isDeleteItemCheck=false;

					DeleteItem();
				}
				else
				{
					isDeleteItemCheck=false;
				}
			}
		}
	}

	/// <summary>
	/// While a request is pending, this waits for both the item flag and the network to finish. An
	/// unchanged mail count closes at once. Otherwise the first frame requests the list for the
	/// current tab, or for tutorial users destroys the selected mail object locally. Later frames
	/// shrink the popup to zero and hide it. With nothing pending, it shrinks when closing or grows
	/// toward full size while active.
	/// </summary>
	private void ActivityPopupProcess()
	{
		if(isRemoveMsg==true || isReceipt==true)
		{
			if(isRecvMailItem==false && !CSendPacket.Instance.IsNetProcess)
			{
				if(preTotalMail==CGlobalvariable.totalMailItem)
				{
					isReceipt=false;
					isRemoveMsg=false;

					// Reset to half size so the next opening grows from 0.5 to 1.
					transform.localScale=Vector3.one*0.5f;
					gameObject.SetActiveRecursively(false);
				}
				else
				{
					if(isReciveCheck==false)
					{
						if(CGlobalvariable.isTutorialUser==false)
						{
							// Tab 1 refreshes the super boss notice list; any other tab refreshes
							// the regular mailbox list.
							if(CGlobalvariable.mailBoxTabKind==1)
							{
								CSendPacket.Instance.AddPacketDatas("action","superbossnotilist");
								CSendPacket.Instance.AddPacketDatas("userid",CUserData.Instance.userId);
								CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_NOTI_LIST,true);
							}
							else
							{
								CSendPacket.Instance.AddPacketDatas("action","mboxlist");
								CSendPacket.Instance.AddPacketDatas("userid",CUserData.Instance.userId);
								CSendPacket.Instance.SendMessage(PacketType.TYPE.MAILBOX_LIST,true);
							}

							isRefreshList=true;
						}
						else
						{
							Destroy(CMailBoxIcon.dicItemObject[CMailBoxIcon.selectMsgItemId]);
							CLoadingCircle.Instance.CloseLoadingCircle();
						}

						isReciveCheck=true;
					}
					else
					{
						if(transform.localScale.Equals(Vector3.zero)==false)
						{
							// MoveTowards limits vector distance, so from (1,1,1) the length of
							// about 1.73 shrinks to zero in about 0.17 s at 10 per second.
							transform.localScale=Vector3.MoveTowards(transform.localScale,Vector3.zero,Time.deltaTime*10.0f);
						}
						else
						{
							isReceipt=false;
							isRemoveMsg=false;

							transform.localScale=Vector3.one*0.5f;
							gameObject.SetActiveRecursively(false);

							isReciveCheck=false;
						}
					}
				}
				// Skips the close and grow handling below once the request result is handled;
				// while still waiting, control falls through to it.
				return;
			}
		}
		if(isClosePopup==true)
		{
			if(transform.localScale.Equals(Vector3.zero)==false)
			{
				transform.localScale=Vector3.MoveTowards(transform.localScale,Vector3.zero,Time.deltaTime*10.0f);
			}
			else
			{
				isClosePopup=false;
				transform.localScale=Vector3.one*0.5f;
				gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			// Grows from the hidden-state 0.5 scale back to 1 after a Show method activates the
			// object.
			if(gameObject.active==true)
			{
				if(transform.localScale.Equals(Vector3.one)==false)
				{
					transform.localScale=Vector3.MoveTowards(transform.localScale,Vector3.one,Time.deltaTime*10.0f);
				}
			}
		}
	}

	/// <summary>
	/// Runs the chest sequence from the box click until the item becomes receivable. The box shakes
	/// for the first second and holds until 1.5 s. It then opens once with sound and effect. From 2
	/// s the discovery text slides and grows over 0.25 s.
	/// </summary>
	private void OpenSBossBoxProcess()
	{
		if(isOpenSBossBox==false || isReceiptSBossItem==true)
			return;

		// A chest opened earlier (stored PlayerPrefs marker) jumps straight to the final open
		// state in one frame.
		if(isSkipOpenBox==true)
		{
			DiscoveryBox.transform.eulerAngles=Vector3.zero;
			DiscoveryBox.spriteName="discovery_pop_betterbox_open";
			DescoveryTxt.transform.localPosition=DISCOVERY_END_POS;
			DescoveryTxt.transform.localScale=DISCOVERY_MAX_SIZE;
			isReceiptSBossItem=true;
			isSkipOpenBox=false;
		}
		else if(isSkipOpenBox==false)
		{
			sumTime+=Time.deltaTime;
			if(sumTime>1.5f)
			{
				if(isOpenChestEff==false)
				{
					string keyName=string.Format("sboss_open_mailIdx_{0}",CMailBoxIcon.selectMsgItemId);
					// Stores this mail's chest as opened, so ShowMailSuperBossPopup skips the
					// animation next time.
					PlayerPrefs.SetString(keyName,"Open");
					CSoundManager.Instance.PlayOneShot("open_rare");

					GameObject effectObj=(GameObject)Instantiate(ChestOpenEff);
					effectObj.transform.parent=transform;
					effectObj.transform.localPosition=DISCOVERY_EFFECT_POS;
					effectObj.transform.localScale=DISCOVERY_MAX_SIZE*5.0f;

					DiscoveryBox.transform.eulerAngles=Vector3.zero;
					DiscoveryBox.spriteName="discovery_pop_betterbox_open";

					isOpenChestEff=true;
				}
	
				if(sumTime>2.0f)
				{
					// Lerp clamps t at 1, so curTime*4 reaches the end 0.25 s after the 2 s mark;
					// for example sumTime 2.1 gives t 0.4.
					float curTime=sumTime-2.0f;
					DescoveryTxt.transform.localPosition=Vector3.Lerp(DISCOVERY_START_POS,DISCOVERY_END_POS,curTime*4.0f);
					DescoveryTxt.transform.localScale=Vector3.Lerp(Vector3.one,DISCOVERY_MAX_SIZE,curTime*4.0f);
	
					// Exact equality holds once the clamped Lerp returns DISCOVERY_MAX_SIZE, which
					// ends the sequence and resets the timers.
					if(DescoveryTxt.transform.localScale.Equals(DISCOVERY_MAX_SIZE))
					{
						sumTime=0.0f;
						sumFlipTime=0.0f;
						isReceiptSBossItem=true;
						isOpenChestEff=false;
						isSkipOpenBox=false;
					}
				}
			}
			else if(sumTime<1.0f)
			{			
				sumFlipTime+=Time.deltaTime;
	
				// Amplitude goes linearly from -20 at 0 s to 0 at 1 s; at 0.5 s max is -10, so z
				// swings between -10 and 10, faster as the squared time grows.
				float max=Mathf.Lerp(VIBRATOR_OFFSET,0,sumTime);
				boxRotate.z=Mathf.Lerp(max,max*-1.0f,Mathf.Sin(sumFlipTime*sumFlipTime*50.0f));
				DiscoveryBox.transform.eulerAngles=boxRotate;		
			}
		}
	}

	/// <summary>
	/// Close-only layout: activates everything, then hides the receipt, right close and delete
	/// buttons and the super boss art.
	/// </summary>
	public void ShowMailClosePopup(string msgTxt,string dataTxt)
	{
		gameObject.SetActiveRecursively(true);

		// These hides come after the recursive activation, which would otherwise turn the buttons
		// back on.
		LeftReceiptBtn.gameObject.SetActiveRecursively(false);
		RightCloseBtn.gameObject.SetActiveRecursively(false);
		DeleteBtn.gameObject.SetActiveRecursively(false);

		SuperBossBg.gameObject.active=false;
		DiscoveryBox.gameObject.active=false;

		ReceiptMsg.text=msgTxt;
		ReceiptDataTxt.text=dataTxt;
		DescoveryTxt.text=string.Empty;
		popupType=POPUP_TYPE.CLOSE_POPUP;
	}

	/// <summary>
	/// Receipt layout: hides only the center close button and the super boss art, keeping receipt,
	/// right close and delete.
	/// </summary>
	public void ShowMailReceiptClosePopup(string msgTxt,string dataTxt)
	{
		gameObject.SetActiveRecursively(true);

		CenterCloseBtn.gameObject.SetActiveRecursively(false);

		SuperBossBg.gameObject.active=false;
		DiscoveryBox.gameObject.active=false;

		ReceiptMsg.text=msgTxt;
		ReceiptDataTxt.text=dataTxt;
		DescoveryTxt.text=string.Empty;
		popupType=POPUP_TYPE.RECEIPT_CLOSE_POPUP;
	}

	/// <summary>
	/// Super boss layout: resets the chest to closed and puts the reward text in DescoveryTxt at
	/// zero scale, for the chest sequence to grow.
	/// </summary>
	public void ShowMailSuperBossPopup(string msgTxt,string dataTxt)
	{
		LeftReceiptBtn.gameObject.SetActiveRecursively(false);
		RightCloseBtn.gameObject.SetActiveRecursively(false);

		isReceiptSBossItem=false;
		isOpenSBossBox=false;
		DiscoveryBox.transform.eulerAngles=Vector3.zero;
		DiscoveryBox.spriteName="discovery_pop_betterbox";
		DiscoveryBox.transform.localScale=SBOSS_BOX_SIZE;
		
		gameObject.SetActiveRecursively(true);
		CenterCloseBtn.gameObject.SetActiveRecursively(false);
		
		ReceiptMsg.text=msgTxt;
		ReceiptDataTxt.text=string.Empty;
		DescoveryTxt.text=dataTxt;
		DescoveryTxt.transform.localScale=Vector3.zero;

		isSkipOpenBox=false;
		// A stored "Open" value for this mail index marks the chest opened and skipped, so the
		// next Update shows it open at once.
		string keyName=string.Format("sboss_open_mailIdx_{0}",CMailBoxIcon.selectMsgItemId);
		if(PlayerPrefs.GetString(keyName).Equals("Open"))
		{
			isSkipOpenBox=true;

			if(isOpenSBossBox==false)
			{
				DiscoveryBox.transform.localScale=SBOSS_BOX_SIZE;
				isOpenSBossBox=true;
			}
		}
		popupType=POPUP_TYPE.SUPERBOSS_POPUP;
	}

	/// <summary>
	/// Sends a check-message request for the selected mail and arms the pending path in
	/// ActivityPopupProcess; further clicks are ignored while it is pending.
	/// </summary>
	private void OnClickCenterClose(GameObject go)
	{
		if(isRemoveMsg==true)
			return;

		CSendPacket.Instance.AddPacketDatas("action","checkmsg");
		CSendPacket.Instance.AddPacketDatas("userid",CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("msgidx",CMailBoxIcon.selectMsgItemId.ToString());
		CSendPacket.Instance.SendMessage(PacketType.TYPE.MAILBOX_CHECK_MSG,true);

		preTotalMail=CGlobalvariable.totalMailItem;
		isRemoveMsg=true;
	}

	/// <summary>
	/// Shows a notice instead of receiving while a super boss chest is unopened. Otherwise sends a
	/// get-item request, sets the static isRecvMailItem and snapshots the mail count; isReceipt
	/// blocks a second send.
	/// </summary>
	private void OnClickLeftReceipt(GameObject go)
	{
		if(popupType==POPUP_TYPE.SUPERBOSS_POPUP && isReceiptSBossItem==false)
		{
			CImagePopup.ShowPopup("mailItem_sboss_item",CImagePopup.POPUP_TYPE.CONFIRM);
			return;
		}

		if(isReceipt==true)
			return;

		CSendPacket.Instance.AddPacketDatas("action","getmboxitem");
		CSendPacket.Instance.AddPacketDatas("userid",CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("msgidx",CMailBoxIcon.selectMsgItemId.ToString());

		// Formats 5 as two digits, giving "05".
		string itemType=string.Format("{0:D2}",5);
		CSendPacket.Instance.AddPacketDatas("itemtype",itemType);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.MAILBOX_GET_ITEM,true);
		isRecvMailItem=true;

		preTotalMail=CGlobalvariable.totalMailItem;

		sumFlipTime=sumTime=0.0f;
		isReceipt=true;
	}

	/// <summary>
	/// Tutorial users cannot delete. This only arms isDeleteItemCheck and shows a confirm or cancel
	/// popup; DeleteItemCheck sends the request after confirm.
	/// </summary>
	private void OnClickDelete(GameObject go)
	{
		if(CGlobalvariable.isTutorialUser==true)
			return;

		if(popupType==POPUP_TYPE.SUPERBOSS_POPUP && isReceiptSBossItem==false)
		{
			CImagePopup.ShowPopup("mailItem_sboss_item",CImagePopup.POPUP_TYPE.CONFIRM);
			return;
		}

		if(isReceipt==true)
			return;


		isDeleteItemCheck=true;
		CImagePopup.ShowPopup(Localization.instance.Get("mailItem_msg_delete"),CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
	}

	/// <summary>
	/// Same request shape as receipt but with the delete action; it reuses isReceipt, so the same
	/// wait, refresh and shrink path follows.
	/// </summary>
	private void DeleteItem()
	{
		CSendPacket.Instance.AddPacketDatas("action","deletemboxitem");
		CSendPacket.Instance.AddPacketDatas("userid",CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("msgidx",CMailBoxIcon.selectMsgItemId.ToString());
		
		string itemType=string.Format("{0:D2}",5);
		CSendPacket.Instance.AddPacketDatas("itemtype",itemType);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.MAILBOX_DELETE_ITEM,true);
		isRecvMailItem=true;
		
		preTotalMail=CGlobalvariable.totalMailItem;
		
		sumFlipTime=sumTime=0.0f;
		isReceipt=true;
	}

	/// <summary>
	/// Starts the shrink-and-hide path without any request; timers and the effect flag reset so a
	/// later chest sequence starts from zero.
	/// </summary>
	private void OnClickRightClose(GameObject go)
	{
		if(CGlobalvariable.isTutorialUser==true)
			return;

		if(isClosePopup==true)
			return;

		sumFlipTime=sumTime=0.0f;
		isOpenChestEff=false;
		isClosePopup=true;
	}

	/// <summary>
	/// First click only: plays the shake sound and sets isOpenSBossBox, which starts
	/// OpenSBossBoxProcess on the next frame.
	/// </summary>
	private void OnClickSBossBox(GameObject go)
	{
		if(isOpenSBossBox==false)
		{
			CSoundManager.Instance.Play("shake_Box");

			DiscoveryBox.transform.localScale=SBOSS_BOX_SIZE;
			isOpenSBossBox=true;
		}
	}

	/// <summary>
	/// Set true when ActivityPopupProcess requests a list refresh; this class never clears it, so
	/// only the setter resets it.
	/// </summary>
	public bool IsRefreshList
	{
		get{return isRefreshList;}
		set{isRefreshList=value;}
	}

	public bool IsDeleteAllItemCheck
	{
		get{return isDeleteAllItemCheck;}
		set{isDeleteAllItemCheck=value;}
	}
}
