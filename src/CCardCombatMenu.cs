/*
 * Drives the deck-setup menu: it tracks which of three battle panels is selected, whether my cards
 * or friend cards are being placed, and whether the panel-buff view is open. All clicks from child
 * UIEventListeners arrive at OnClick, which changes the static state. Update then polls that state
 * each frame and redraws the tab sprites, page indicator and buff view to match. Other classes
 * read and write the same statics through the static helpers, which index
 * CUserData.Instance.aryPanelData by the selected panel. Card views are rebuilt by starting
 * Items.DelayCreateCardView as a coroutine after a mode change.
 */
using UnityEngine;

public class CCardCombatMenu : MonoBehaviour {
	public enum PANEL_TYPE{
		FIRST_TYPE = 0,
		SECOND_TYPE,
		THIRD_TYPE,
		END_TYPE
	}
	
	public enum CARD_TYPE {
		MY_CARD = 0,
		FRIENT_CARD,
	}
	
	private enum BUTTON_TYPE {
		BTN_FRIEND = 0,
		BTN_MYCARD,
		BTN_SECOND,
		BTN_FIRST,
		BTN_THIRD,
		BTN_AUTOSET,
		BTN_BUFF,
		BTN_DECK,
		BTN_CBPOWER,
	}
	
	/// <summary>
	/// Entries must stay in the same order as BUTTON_TYPE, because OnClick turns a matching index
	/// straight into that enum; for example "_BtnFirst" sits at index 3 and so maps to BTN_FIRST.
	/// </summary>
	private string[] btnNames = new []{
		"_BBFriend","_BBtnMyCard","_BtnSecond",
		"_BtnFirst","_BtnThird","_MBtnAutoSet",
		"_MBtnBuff","_MBtnDeck","_TBtnCombatPower"
	};
	
	private UIEventListener[] uiEventListener;
	/// <summary>
	/// Static, so the selection outlives this component and is shared with every caller of the
	/// static helpers below.
	/// </summary>
	public static CARD_TYPE cardType = CCardCombatMenu.CARD_TYPE.MY_CARD; 
	public static PANEL_TYPE panelType = PANEL_TYPE.FIRST_TYPE;
	
	public static bool isChangePanel = false;
	public static bool isPanelInven = false;
	
	private static bool isChangeBuffPanel = false;
	
	public CItemManager ItemsMng;
	public CCreateInvenCardMag Items;
	
	public UIImageButton _BBtnMyCard;
	public UIImageButton _BBFriend;
	
	public GameObject PanelSortList;
	
	public UIImageButton _BtnFirst;
	public UIImageButton _BtnSecond;
	public UIImageButton _BtnThird;
	
	public UIImageButton _MBtnDeck;
	
	public GameObject BuffPanels;
	public CCreateInvenCardMag createInvenMag;
	public GameObject PanelBuffView;
	
	/// <summary>
	/// ImgIndexType caches the panel index last drawn into ImgIndexs, so CheckImageIndex redraws
	/// only when panelType differs from it.
	/// </summary>
	public UISprite[] ImgIndexs;
	private int ImgIndexType = 0;
	

	// Use this for initialization
	void Start () {
		// Resets the static flags, since they keep whatever the last menu left in them; panelType
		// is not reset, so a panel chosen earlier stays selected.
		isPanelInven = isChangePanel = isChangeBuffPanel = false;
		
		uiEventListener =  GetComponentsInChildren<UIEventListener>();
		for(int i=0; i<uiEventListener.Length; ++i)
		{
			uiEventListener[i].onClick = OnClick;
		}
		cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
		// Draws the tabs directly because ImgIndexType starts at 0, so when panelType is
		// FIRST_TYPE CheckImageIndex would never trigger a redraw.
		ChangeBattlePanelBtn();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(CGlobalvariable.currentSceneName.Equals("MenuScene")) {
			_BBFriend.gameObject.SetActiveRecursively(false);
			_BBtnMyCard.gameObject.SetActiveRecursively(false);
		}
		
		CheckFriendButton();
		CheckAutoDeployPopup();
		CheckImageIndex();
		CheckButtonChange();
		
		// The flag may be set by SetBuffPanelIdx or SetBattlePanel; apart from Start it is cleared
		// only here, after one more ChangePanelBuff pass.
		if(isChangeBuffPanel) {
			ChangePanelBuff();
			isChangeBuffPanel = false;
		}
		
	}
	
	/// <summary>
	/// Unless friend mode is active, re-applies the my-card button look and raises isChangePanel on
	/// every frame.
	/// </summary>
	private void CheckButtonChange() {
		if(cardType == CARD_TYPE.FRIENT_CARD) {
			return;	
		}
		isChangePanel = true;
		_BBtnMyCard.normalSprite = _BBtnMyCard.hoverSprite = _BBtnMyCard.pressedSprite = "action_bt_mycard_on";
		_BBtnMyCard.target.spriteName = _BBtnMyCard.normalSprite;
		_BBtnMyCard.target.MakePixelPerfect();
		
		_BBFriend.normalSprite = _BBFriend.hoverSprite = _BBFriend.pressedSprite = "action_bt_mercenaries_off";
		_BBFriend.target.spriteName = _BBFriend.normalSprite;
		_BBFriend.target.MakePixelPerfect();
		
		cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
	}
	
	private void CheckImageIndex() {
		// Example: switching from the first to the third panel makes panelType 2 while the cache
		// holds 0, so indicator 2 gets the selected sprite and the others the off sprite, the
		// index is saved as the user's current deck, and the tabs and buff view are refreshed
		// once.
		if(ImgIndexType != (int)panelType) {
			for(int i=0; i<ImgIndexs.Length; ++i)
			{
				if(i == (int)panelType) {
					ImgIndexs[i].spriteName = "choice_progress_line_get_in";
				} else {
					ImgIndexs[i].spriteName = "choice_progress_line_point_off";	
				}
				ImgIndexs[i].MakePixelPerfect();
			}
			ImgIndexType = (int)panelType;
			CUserData.Instance.CurDecIndex = ImgIndexType;
			
			SetBattlePanel();
		}
	}
		
	private void CheckFriendButton() {
		// Keeps the friend button hidden while the panel inventory is open and shows it again when
		// it closes, touching it only when its state disagrees with the flag.
		if(_BBFriend.gameObject.active && isPanelInven) {
			_BBFriend.gameObject.SetActiveRecursively(false);
		} else if(!_BBFriend.gameObject.active && !isPanelInven) {
			_BBFriend.gameObject.SetActiveRecursively(true);
		}
	}
	
	private bool isAutoDeploy = false;
	private void CheckAutoDeployPopup(){
		// Completes the two-step auto-set: the click only opens a confirm popup, and the deploy
		// request is raised here on a later frame once the confirm button is pressed.
		if(isAutoDeploy && CImagePopup.isConfirmPress) {
			CCardControl.isAutoDeployCard = true;
			isAutoDeploy = false;
		}
	}
	
	public static int GetBuffPanelIdx() {
		return CUserData.Instance.GetCurPanelBuffIdx((int)panelType);
	}
	
	public static int GetBuffPanelIdx(PANEL_TYPE _panelType) {
		return CUserData.Instance.GetCurPanelBuffIdx((int)_panelType);
	}
	
	/// <summary>
	/// Stores the buff id for the selected panel and flags Update to apply it on the next frame.
	/// </summary>
	public static void SetBuffPanelIdx(int id) {
		isChangeBuffPanel = true;
		CUserData.Instance.ChangeBuffPanelId((int)panelType, id);
	}
	
	/// <summary>
	/// Uses the current cardType, so the same call writes my or friend card data depending on the
	/// active mode.
	/// </summary>
	public static void SetCardPanel(int pos, int uniqueId) {
		CUserData.Instance.aryPanelData[(int)panelType].SetCardData(cardType, pos, uniqueId);
	}
	
	public static void SetCardPanel(int pannelNum, int pos, int uniqueId) {
		CUserData.Instance.aryPanelData[pannelNum].SetCardData(cardType, pos, uniqueId);
	}
	
	public static void SetMyCardPanel(int pos, int uniqueId) {
		CUserData.Instance.aryPanelData[(int)panelType].SetCardData(CCardCombatMenu.CARD_TYPE.MY_CARD, pos, uniqueId);
	}
	
	public static CCardPanelData GetListCardPanel(PANEL_TYPE _panelType) {
		return CUserData.Instance.aryPanelData[(int)_panelType];
	}
	
	public static CCardPanelData GetListCardPanel() {
		return CUserData.Instance.aryPanelData[(int)panelType];
	}
	
	public static int GetExistCardCount() {
		return CUserData.Instance.aryPanelData[(int)panelType].ExistCardTypeCount(cardType);
	}
	
	public static int GetExistMyCardCount() {
		return CUserData.Instance.aryPanelData[(int)panelType].ExistMyCardCount();
	}
	
	public static int GetExistMyCardCount(int panelType) {
		return CUserData.Instance.aryPanelData[panelType].ExistMyCardCount();
	}
	
	public static int GetExistFriendCardCount() {
		return CUserData.Instance.aryPanelData[(int)panelType].ExistFriendCardCount();
	}
	
	/// <summary>
	/// Sets isChangeBuffPanel before calling ChangePanelBuff, since that method does nothing
	/// without it.
	/// </summary>
	private void SetBattlePanel() {
		isChangePanel = true;
		ChangeBattlePanelBtn();
		
		isChangeBuffPanel = true;
		ChangePanelBuff();
	}
	
	private void ChangeBattlePanelBtn() {
		// Resets all three tabs to off first, so only the tab matching panelType ends up on;
		// END_TYPE matches no case and leaves all three off.
		_BtnFirst.target.spriteName = _BtnFirst.normalSprite = _BtnFirst.hoverSprite = _BtnFirst.pressedSprite = "card_dack_tap_off";
		_BtnSecond.target.spriteName = _BtnSecond.normalSprite = _BtnSecond.hoverSprite = _BtnSecond.pressedSprite = "card_dack_tap_off";
		_BtnThird.target.spriteName = _BtnThird.normalSprite = _BtnThird.hoverSprite = _BtnThird.pressedSprite = "card_dack_tap_off";
		
		switch(panelType) {
			case CCardCombatMenu.PANEL_TYPE.FIRST_TYPE:
				_BtnFirst.target.spriteName = _BtnFirst.normalSprite = _BtnFirst.hoverSprite = _BtnFirst.pressedSprite = "card_dack_tap_on";
				break;
			case CCardCombatMenu.PANEL_TYPE.SECOND_TYPE:
				_BtnSecond.target.spriteName = _BtnSecond.normalSprite = _BtnSecond.hoverSprite = _BtnSecond.pressedSprite = "card_dack_tap_on";
				break;
			case CCardCombatMenu.PANEL_TYPE.THIRD_TYPE:
				_BtnThird.target.spriteName = _BtnThird.normalSprite = _BtnThird.hoverSprite = _BtnThird.pressedSprite = "card_dack_tap_on";
				break;
		}
		
		_BtnFirst.target.MakePixelPerfect();
		_BtnSecond.target.MakePixelPerfect();
		_BtnThird.target.MakePixelPerfect();
	}
	
	
	private void OnClick(GameObject go) {
		// Tutorial users get no menu input at all.
		if(CGlobalvariable.isTutorialUser) {
			return;
		}
		
		for(int i=0; i<btnNames.Length; ++i)
		{
			if(btnNames[i].Equals(go.name)) {
				switch((BUTTON_TYPE)i) { 
					case BUTTON_TYPE.BTN_CBPOWER:
						break;
					case BUTTON_TYPE.BTN_FIRST:
						// Each tab ignores a click on the panel already selected, and refuses to
						// leave the current panel while it holds fewer than two of my cards; the
						// count is taken on the current panel, not the target one.
						if(panelType == CCardCombatMenu.PANEL_TYPE.FIRST_TYPE) {
							return;	
						}
						if(GetExistMyCardCount() < 2) {
							CImagePopup.ShowPopup("panel_regist_err", CImagePopup.POPUP_TYPE.CONFIRM);
							return;
						}
						// Only the static is changed here; CheckImageIndex sees the difference on
						// the next Update and redraws.
						panelType = PANEL_TYPE.FIRST_TYPE;
						break;
					case BUTTON_TYPE.BTN_SECOND:
						if(panelType == CCardCombatMenu.PANEL_TYPE.SECOND_TYPE) {
							return;	
						}
						if(GetExistMyCardCount() < 2) {
							CImagePopup.ShowPopup("panel_regist_err", CImagePopup.POPUP_TYPE.CONFIRM);
							return;
						}
						panelType = PANEL_TYPE.SECOND_TYPE;
						break;
					case BUTTON_TYPE.BTN_THIRD:
						if(panelType == CCardCombatMenu.PANEL_TYPE.THIRD_TYPE) {
							return;	
						}
						if(GetExistMyCardCount() < 2) {
							CImagePopup.ShowPopup("panel_regist_err", CImagePopup.POPUP_TYPE.CONFIRM);
							return;
						}
						panelType = PANEL_TYPE.THIRD_TYPE;
						break;
					case BUTTON_TYPE.BTN_BUFF:
						break;
					case BUTTON_TYPE.BTN_DECK:
						UIImageButton tempBtn = go.GetComponent<UIImageButton>();
						// The button's normal sprite doubles as its state: "action_bt_panel_off"
						// means the card list is showing, so this click opens the panel inventory
						// and swaps the button to its card sprites.
						if(tempBtn.normalSprite.Equals("action_bt_panel_off")) {
							isPanelInven = true;
							tempBtn.hoverSprite = tempBtn.pressedSprite = "action_bt_card_on";
							tempBtn.normalSprite = "action_bt_card_off";
						} else {
							isPanelInven = false;
							tempBtn.hoverSprite = tempBtn.pressedSprite = "action_bt_panel_on";
							tempBtn.normalSprite = "action_bt_panel_off";
						}
						tempBtn.target.spriteName = tempBtn.normalSprite;
						
						if(isPanelInven) {
							PanelSortList.SetActiveRecursively(false);
							_BBtnMyCard.gameObject.SetActiveRecursively(false);
							_BBFriend.gameObject.SetActiveRecursively(false);
							// Centres the buff view on the buff index saved for the current panel;
							// closing the inventory sets it back to 0.
							CItemManager.selCenterCardID = GetBuffPanelIdx(panelType);
							PanelBuffView.SetActiveRecursively(true);
						} else {
							PanelSortList.SetActiveRecursively(true);
							_BBtnMyCard.gameObject.SetActiveRecursively(true);
							_BBFriend.gameObject.SetActiveRecursively(true);
							CItemManager.selCenterCardID = 0;
							isChangePanel = true;
						}
						
						StartCoroutine(Items.DelayCreateCardView());
						break;
					case BUTTON_TYPE.BTN_AUTOSET:
						CImagePopup.ShowPopup("panel_auto_regist", CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
						isAutoDeploy = true;
						break;
					case BUTTON_TYPE.BTN_MYCARD:
						// Card-type switches are ignored while the panel inventory is open, and a
						// click on the mode already active does nothing.
						if( isPanelInven) break;
						
						if(cardType != CCardCombatMenu.CARD_TYPE.MY_CARD) {
							
							isChangePanel = true;
							_BBtnMyCard.normalSprite = _BBtnMyCard.hoverSprite 
													 = _BBtnMyCard.pressedSprite = "action_bt_mycard_on";
							
							_BBtnMyCard.target.spriteName = _BBtnMyCard.normalSprite;
							_BBtnMyCard.target.MakePixelPerfect();
							
							_BBFriend.normalSprite = _BBFriend.hoverSprite 
													= _BBFriend.pressedSprite = "action_bt_mercenaries_off";
							
							_BBFriend.target.spriteName = _BBFriend.normalSprite;
							_BBFriend.target.MakePixelPerfect();
							
							cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
							
							StartCoroutine(Items.DelayCreateCardView());
						}
						break;
					case BUTTON_TYPE.BTN_FRIEND:
						// With no friend cards the popup shows even if the panel inventory is
						// open.
						if(CUserData.Instance.aryFriendCardData.Count <= 0) {
							CImagePopup.ShowPopup("dont_hane_friend_card", CImagePopup.POPUP_TYPE.CONFIRM);
						} else {
							if( isPanelInven) break;
							if((int)cardType != (int)CCardCombatMenu.CARD_TYPE.FRIENT_CARD) {
								isChangePanel = true;
								_BBtnMyCard.normalSprite = _BBtnMyCard.hoverSprite 
														 = _BBtnMyCard.pressedSprite = "action_bt_mycard_off";
								
								_BBtnMyCard.target.spriteName = _BBtnMyCard.normalSprite;
								_BBtnMyCard.target.MakePixelPerfect();
								
								_BBFriend.normalSprite = _BBFriend.hoverSprite 
									 				  = _BBFriend.pressedSprite = "action_bt_mercenaries_on";
								
								_BBFriend.target.spriteName = _BBFriend.normalSprite;
								_BBFriend.target.MakePixelPerfect();
								
								cardType = CCardCombatMenu.CARD_TYPE.FRIENT_CARD;
								
								StartCoroutine(Items.DelayCreateCardView());
							}
						}
						break;
				}
			}
		}
	}
	
	void ChangePanelBuff() {
		// Both flags are needed: the buff view exists only while the panel inventory is open, and
		// isChangeBuffPanel marks a pending change.
		if(isPanelInven && isChangeBuffPanel) {
			ItemsMng.ChangePanelToBuff();
			CItemManager.selCenterCardID = GetBuffPanelIdx(panelType);
		}
	}
}
