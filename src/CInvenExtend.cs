/*
 * Runs an inventory-extension button whose position and visibility depend on the loaded scene,
 * with a star purchase flow spread across Update frames. A click or an InvenExtendProcess call
 * works out which inventory to extend, how many slots were already bought over the level's base
 * size, and the star price. It then shows a confirm popup and arms isInvenNet. Each frame,
 * CheckInvenExtendNetwork waits for that popup to close and either sends the expansion packet or
 * hands off to TearChargeWebView to offer a top-up page. CheckNetOver charges the price and
 * reports the new size once the static isNetSuccess flag is true; price, preInvenSize and
 * invenType carry state between these stages.
 */
using UnityEngine;

public class CInvenExtend : MonoBehaviour {

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null while no button exists.
    /// </summary>
    public static CInvenExtend instance = null;
    UIEventListener ExtendEvent = null;

    /// <summary>
    /// Polled by CheckNetOver each frame; while true it charges price, shows the success popup and
    /// resets the flag, so each success is handled once.
    /// </summary>
    public static bool isNetSuccess = false;

    /// <summary>
    /// The numeric values are sent to the server as the inventype packet field, e.g.
    /// PANEL_EXTEND_TYPE goes out as "2".
    /// </summary>
    public enum INVEN_TYPE
    {
        CARD_EXTEND_TYPE = 1,
        PANEL_EXTEND_TYPE = 2,
        FRIEND_EXTEND_TYPE = 3,
        FCARD_EXTEND_TYPE = 4,
    }

    /// <summary>
    /// Static, so it is shared by every instance, and Start resets it to CARD_EXTEND_TYPE.
    /// </summary>
    public static INVEN_TYPE invenType;

    public static readonly Vector3 BUTTON_POS = new Vector3(195, -5, 218);
    public static readonly Vector3 COMBAT_BUTTON_POS = new Vector3(218, -154, -7);
    public static readonly Vector3 FRIEND_BUTTON_POS = new Vector3(185, -275, -20);
    public static readonly Vector3 MENU_BUTTON_POS = new Vector3(200, -5, 280);

    /// <summary>
    /// Size before the purchase, used as the first number in the success message.
    /// </summary>
    int preInvenSize;
    /// <summary>
    /// Star cost read from the Tear_Sale column; it is compared with preStar before sending and
    /// subtracted from it on success.
    /// </summary>
    int price;
    string localMsg;

    UISprite uiSprite = null;

    /// <summary>
    /// True from showing the purchase confirm popup until CheckInvenExtendNetwork sees that popup
    /// closed.
    /// </summary>
    bool isInvenNet = false;
    /// <summary>
    /// True after the not-enough-stars popup is shown, until TearChargeWebView sees it confirmed or
    /// closed.
    /// </summary>
    bool isEnoughTear = false;

    void Start()
    {
        instance = this;
        uiSprite = GetComponent<UISprite>();

        ExtendEvent = GetComponent<UIEventListener>();
        ExtendEvent.onClick = new UIEventListener.VoidDelegate(OnClickExtend);

        // Scenes not listed hide the sprite and disable the collider, so the button can be neither
        // seen nor clicked there.
        if (Application.loadedLevelName.Equals("CardCombatSetting"))
            transform.localPosition = COMBAT_BUTTON_POS;
		else if(Application.loadedLevelName.Equals("FriendMngScnene"))
			transform.localPosition = FRIEND_BUTTON_POS;
        else if(Application.loadedLevelName.Equals("MenuScene"))
            transform.localPosition = MENU_BUTTON_POS;
        else if(Application.loadedLevelName.Equals("CardInventory") || Application.loadedLevelName.Equals("CardInchantScene") || Application.loadedLevelName.Equals("CardMixScene"))
            transform.localPosition = BUTTON_POS;
		else
        {
            uiSprite.enabled = false;
            GetComponent<BoxCollider>().enabled = false;
        }
        invenType = INVEN_TYPE.CARD_EXTEND_TYPE;
    }

    void OnDestroy()
    {
        instance = null;
    }

	void Update()
	{
        // While the enchant scene hides its center info, this returns early and skips every check
        // below, so a closed popup or a network result waits until the info is shown again.
        if(Application.loadedLevelName.Equals("CardInchantScene") && CSelectInchantCard.isUnvisibleCenterInfo)
        {
            if(uiSprite.enabled)
                uiSprite.enabled = false;

            return;
        }
        else if(Application.loadedLevelName.Equals("CardInchantScene") && uiSprite.enabled == false)
        {
            // Only the sprite is restored here; the collider is left as it is.
            uiSprite.enabled = true;
        }

        // CheckInvenExtendNetwork runs before TearChargeWebView, so a not-enough-stars popup shown
        // this frame already has isEnoughTear set when TearChargeWebView runs.
        CheckMenuEnable();
        CheckInvenExtendNetwork();
        CheckNetOver();
        TearChargeWebView();        
    }

    /// <summary>
    /// Only acts in MenuScene, where the sprite and collider follow CLeaderCard.isVisible.
    /// </summary>
    void CheckMenuEnable()
    {
        if(Application.loadedLevelName.Equals("MenuScene") && CLeaderCard.isVisible == false)
        {
            if(uiSprite.enabled)
                uiSprite.enabled = false;
            if(GetComponent<BoxCollider>().enabled)
                GetComponent<BoxCollider>().enabled = false;
        }
        else if(Application.loadedLevelName.Equals("MenuScene") && CLeaderCard.isVisible == true)
        {
            if(uiSprite.enabled == false)
                uiSprite.enabled = true;
            if(!GetComponent<BoxCollider>().enabled)
                GetComponent<BoxCollider>().enabled = true;
        }
    }

    void OnClickExtend(GameObject go)
    {
        InvenExtendProcess();
    }

    public void InvenExtendProcess()
	{
        // Slots already bought over the level's base capacity, e.g. maxCardCount 60 against a base
        // Max_Card_count of 50 gives 10, which is compared with MAX_INVEN_SIZE.
        int extendCount = 0;
        string titleMsg = string.Empty;

        // Tutorial users return before any popup is shown or any field is changed.
        if (CGlobalvariable.isTutorialUser)
            return;
        CImagePopup.instance.ChangeOverPosition();

        if (Application.loadedLevelName.Equals("CardCombatSetting") || Application.loadedLevelName.Equals("CardInchantScene") ||
            Application.loadedLevelName.Equals("CardInventory") || Application.loadedLevelName.Equals("CardMixScene") || Application.loadedLevelName.Equals("MenuScene"))
        {
            // The panel inventory takes precedence over the card type while the combat menu is set
            // to panels.
            if(CCardCombatMenu.isPanelInven)
            {
                extendCount = CUserData.Instance.maxPannelCount - CTables.userGrowthtables[CUserData.Instance.userLv].Max_Pannel_count;
                invenType = INVEN_TYPE.PANEL_EXTEND_TYPE;
                preInvenSize = CUserData.Instance.maxPannelCount;
                localMsg = Localization.instance.Get("panel_inven");
                price = CTables.priceEtcTable["Pannel_inventory_up"].Tear_Sale;
            }
            else
            {
                if (CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.MY_CARD)
                {
                    extendCount = CUserData.Instance.maxCardCount - CTables.userGrowthtables[CUserData.Instance.userLv].Max_Card_count;
                    invenType = INVEN_TYPE.CARD_EXTEND_TYPE;
                    preInvenSize = CUserData.Instance.maxCardCount;
                    localMsg = Localization.instance.Get("my_card_inven");
                    price = CTables.priceEtcTable["Card_inventory_up"].Tear_Sale;
                }
                else if (CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.FRIENT_CARD)
                {
                    extendCount = CUserData.Instance.maxFriendCardCount - CTables.userGrowthtables[CUserData.Instance.userLv].Max_Fcard_count;
                    invenType = INVEN_TYPE.FCARD_EXTEND_TYPE;
                    preInvenSize = CUserData.Instance.maxFriendCardCount;
                    localMsg = Localization.instance.Get("frined_card_inven");
                    price = CTables.priceEtcTable["F_Card_inventory_up"].Tear_Sale;
                }
            }            
        }

		else if(Application.loadedLevelName.Equals("FriendMngScnene"))
		{
			extendCount = CUserData.Instance.friendCount - CTables.userGrowthtables[CUserData.Instance.userLv].Friend_count;
			invenType = INVEN_TYPE.FRIEND_EXTEND_TYPE;
			preInvenSize = CUserData.Instance.friendCount;
			localMsg = Localization.instance.Get("friend_inven");
			price = CTables.priceEtcTable["Friend_inventory_up"].Tear_Sale;
		}

        // At or above the cap only a confirm-only error popup appears, and isInvenNet stays false
        // so no purchase can follow.
        if (extendCount >= CGlobalvariable.MAX_INVEN_SIZE)
        {
            titleMsg = Localization.instance.Get("extend_error_113");
            CImagePopup.ShowPopup(titleMsg, CImagePopup.POPUP_TYPE.CONFIRM);
        }
        else
        {
            // Armed before the popup is shown so that CheckInvenExtendNetwork acts once the popup
            // closes.
            isInvenNet = true;
            // The price and the inventory's localized name fill format slots 0 and 1 of the
            // prompt.
            titleMsg = string.Format(Localization.instance.Get("extend_inven_message"), price, localMsg);
            CImagePopup.ShowPopup(titleMsg, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
        }
	}

    /// <summary>
    /// Takes the inventory type directly instead of reading scene and menu state; locCodeString
    /// chooses a type-specific message that is the whole error at the cap or a prefix to the
    /// purchase prompt below it.
    /// </summary>
    public void InvenExtendProcess(INVEN_TYPE inv_type)
    {
        if (CGlobalvariable.isTutorialUser)
            return;

        string titleMsg = string.Empty;
        int extendCount = 0;

        invenType = (INVEN_TYPE)inv_type;
        string locCodeString = string.Empty;
        string messageString = string.Empty;

        CImagePopup.instance.ChangeOverPosition();

        switch (inv_type)
        {
            case INVEN_TYPE.CARD_EXTEND_TYPE:
                extendCount = CUserData.Instance.maxCardCount - CTables.userGrowthtables[CUserData.Instance.userLv].Max_Card_count;
                preInvenSize = CUserData.Instance.maxCardCount;
                localMsg = Localization.instance.Get("my_card_inven");
                price = CTables.priceEtcTable["Card_inventory_up"].Tear_Sale;
                locCodeString = "card_inventory_max_err";
                break;
            case INVEN_TYPE.FCARD_EXTEND_TYPE:
                extendCount = CUserData.Instance.maxFriendCardCount - CTables.userGrowthtables[CUserData.Instance.userLv].Max_Fcard_count;
                preInvenSize = CUserData.Instance.maxFriendCardCount;
                localMsg = Localization.instance.Get("frined_card_inven");
                price = CTables.priceEtcTable["F_Card_inventory_up"].Tear_Sale;
                locCodeString = "friend_card_max_error";
                break;
            case INVEN_TYPE.FRIEND_EXTEND_TYPE:
                extendCount = CUserData.Instance.friendCount - CTables.userGrowthtables[CUserData.Instance.userLv].Friend_count;
                preInvenSize = CUserData.Instance.friendCount;
                localMsg = Localization.instance.Get("friend_inven");
                price = CTables.priceEtcTable["Friend_inventory_up"].Tear_Sale;
                locCodeString = "friend_enough_err_214";
                break;
            case INVEN_TYPE.PANEL_EXTEND_TYPE:
                extendCount = CUserData.Instance.maxPannelCount - CTables.userGrowthtables[CUserData.Instance.userLv].Max_Pannel_count;
                preInvenSize = CUserData.Instance.maxPannelCount;
                localMsg = Localization.instance.Get("panel_inven");
                price = CTables.priceEtcTable["Pannel_inventory_up"].Tear_Sale;
                locCodeString = "panel_inventory_max_err";
                break;
        }

        if (extendCount >= CGlobalvariable.MAX_INVEN_SIZE)
        {
            titleMsg = Localization.instance.Get(locCodeString);
            CImagePopup.ShowPopup(titleMsg, CImagePopup.POPUP_TYPE.CONFIRM);
        }
        else
        {
            isInvenNet = true;

            messageString = string.Format(Localization.instance.Get("extend_inven_message"), price, localMsg);
            // Joins the type-specific message and the purchase prompt with a blank line between
            // them.
            titleMsg = string.Format("{0}\n\n{1}", Localization.instance.Get(locCodeString), messageString);
            CImagePopup.ShowPopup(titleMsg, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
        }
    }

    void CheckInvenExtendNetwork()
    {
        // Handles the purchase popup once after it closes; a cancel just falls through to clearing
        // isInvenNet.
        if (isInvenNet && CImagePopup.isVisible == false)
        {
            if (CImagePopup.isConfirmPress)
            {
                // The check uses preStar; if it is short, a second confirm/cancel popup offers a
                // top-up and isEnoughTear hands control to TearChargeWebView.
                if(CUserData.Instance.preStar < price)
                {
                    isEnoughTear = true;
                    CImagePopup.instance.ChangeOverPosition();
                    CImagePopup.ShowPopup("lackofstar", CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
                }
				else
				{
	                // Cleared first so that fields left from an earlier request are not sent with
	                // this one.
	                CSendPacket.Instance.packetDatas.Clear();
	                CSendPacket.Instance.AddPacketDatas("action", "invenexpansion");
	                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
					CSendPacket.Instance.AddPacketDatas("inventype", ((int)invenType).ToString());
	                CSendPacket.Instance.SendMessage(PacketType.TYPE.EXTEND_INVEN, true);				
				}
            }
			
			// Cleared whether the popup was confirmed or cancelled, so a closed popup is acted on
			// only once.
			isInvenNet = false;
        }
    }

    void TearChargeWebView()
    {
        if (isEnoughTear == false)
            return;

        // A confirm on the not-enough-stars popup opens the shop page, passing the encrypted user
        // id and market name as query parameters, with the web view margins taken from WEB_WIDTH
        // and WEB_HEIGHT.
        if(isEnoughTear && CImagePopup.isConfirmPress)
        {
            string sendURL = string.Format(CPatcher.miniShopUrl + "?userid={0}&market={1}", Cryption.EncryptString(CUserData.Instance.userId), Cryption.EncryptString(InAppManager.Instance.GetMarketName()));
            WebMediator.LoadUrl(sendURL);
            WebMediator.SetMargin((int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT, (int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT);

            WebMediator.Show();
            isEnoughTear = false;
        }
        else if (isEnoughTear && CImagePopup.isVisible == false)
        {
            isEnoughTear = false;
        }
    }

    void CheckNetOver()
    {
        if (isNetSuccess == false)
            return;

        // Deducts the price from preStar and copies the result to star so both hold the same
        // balance.
        CUserData.Instance.preStar -= price;
        CUserData.Instance.star = CUserData.Instance.preStar;
        CImagePopup.instance.ChangeOverPosition();

        // Each message pairs the size before the purchase with the current count read from
        // CUserData; friend slots use their own message key.
        switch(invenType)
        {
            case INVEN_TYPE.CARD_EXTEND_TYPE:
                string titleMsg = string.Format(Localization.instance.Get("extend_success"), preInvenSize, CUserData.Instance.maxCardCount);
                CImagePopup.ShowPopup(titleMsg, CImagePopup.POPUP_TYPE.CONFIRM);
                break;
            case INVEN_TYPE.FCARD_EXTEND_TYPE:
                titleMsg = string.Format(Localization.instance.Get("extend_success"), preInvenSize, CUserData.Instance.maxFriendCardCount);
                CImagePopup.ShowPopup(titleMsg, CImagePopup.POPUP_TYPE.CONFIRM);
                break;
            case INVEN_TYPE.FRIEND_EXTEND_TYPE:
                titleMsg = string.Format(Localization.instance.Get("extend_friend_success"), preInvenSize, CUserData.Instance.friendCount);
                CImagePopup.ShowPopup(titleMsg, CImagePopup.POPUP_TYPE.CONFIRM);
                break;
            case INVEN_TYPE.PANEL_EXTEND_TYPE:
                titleMsg = string.Format(Localization.instance.Get("extend_success"), preInvenSize, CUserData.Instance.maxPannelCount);
                CImagePopup.ShowPopup(titleMsg, CImagePopup.POPUP_TYPE.CONFIRM);
                break;
        }
        // Reset after the popup so the price is charged only once per success.
        isNetSuccess = false;
    }
}
