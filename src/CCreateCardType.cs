/*
 * Switches the card inventory between the player's own cards and friend cards by writing the
 * shared static CCardCombatMenu.cardType and swapping both buttons' sprites. Start resets the type
 * to own cards and, outside the CardInventory scene, gives the friend button a fixed sprite that
 * the rest of the code leaves alone. Each Update re-applies the own-card look unless the type is
 * friend. The click handlers flip the state and restart the card view by running the Items
 * object's CCreateInvenCardMag.DelayCreateCardView coroutine on this component.
 */
using UnityEngine;

public class CCreateCardType : MonoBehaviour 
{
    public UIImageButton MyCardBtn;
    public UIImageButton FriendCardBtn;

    private bool isMyCardType = true;

    private bool isPossibleFrindCard;

    private CCreateInvenCardMag createInven;

	// Use this for initialization
	void Start () 
    {
        // The type is static and outlives the previous screen, so it is reset here before the
        // first Update reads it.
        CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;

        // Friend cards can be chosen only in the CardInventory scene; every friend-button sprite
        // change below is guarded by this flag.
        isPossibleFrindCard = Application.loadedLevelName.Equals("CardInventory");

        if (!isPossibleFrindCard)
        {
            // One sprite is assigned to all three states so hovering or pressing does not change
            // the button's look, and MakePixelPerfect resizes the widget to the new sprite.
            FriendCardBtn.normalSprite = FriendCardBtn.hoverSprite = FriendCardBtn.pressedSprite = "action_bt_mercenaries_f";
            FriendCardBtn.target.spriteName = FriendCardBtn.normalSprite;
            FriendCardBtn.target.MakePixelPerfect();

        }

        // GameObject.Find returns only active objects, so an inactive or missing "Items" object
        // makes this line throw.
        createInven = GameObject.Find("Items").GetComponent<CCreateInvenCardMag>();
	}


    void Update()
    {
        CheckButtonChange();
    }
	
    //내카드, 용병전환
    private void CheckButtonChange()
    {
        // Every frame while cardType is not friend, the buttons are forced back to the own-card
        // look; the friend button only where friend cards are allowed.
        if (CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.FRIENT_CARD)
        {
            return;
        }
        // Resetting isMyCardType here lets OnClickFriendCard pass its guard again after other code
        // sets cardType back to own cards.
        isMyCardType = true;
        CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;

        MyCardBtn.normalSprite = MyCardBtn.hoverSprite = MyCardBtn.pressedSprite = "action_bt_mycard_on";
        MyCardBtn.target.spriteName = MyCardBtn.normalSprite;
        MyCardBtn.target.MakePixelPerfect();
        if (isPossibleFrindCard)
        {
            FriendCardBtn.normalSprite = FriendCardBtn.hoverSprite = FriendCardBtn.pressedSprite = "action_bt_mercenaries_off";
            FriendCardBtn.target.spriteName = FriendCardBtn.normalSprite;
            FriendCardBtn.target.MakePixelPerfect();
        }
        
    }
    
    //내 카드
    private void OnClickMyCard(GameObject go)
    {
        // A click on the already active tab does nothing, so the view is not rebuilt twice.
        if (isMyCardType)
        {
            return;
        }
        isMyCardType = true;
        CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
        
        MyCardBtn.normalSprite = MyCardBtn.hoverSprite = MyCardBtn.pressedSprite = "action_bt_mycard_on";
        MyCardBtn.target.spriteName = MyCardBtn.normalSprite;
        MyCardBtn.target.MakePixelPerfect();
        FriendCardBtn.normalSprite = FriendCardBtn.hoverSprite = FriendCardBtn.pressedSprite = "action_bt_mercenaries_off";
        FriendCardBtn.target.spriteName = FriendCardBtn.normalSprite;
        FriendCardBtn.target.MakePixelPerfect();

        // The coroutine belongs to this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(createInven.DelayCreateCardView());
    }

    //용병 카드
    private void OnClickFriendCard(GameObject go)
    {
        // Tutorial users can never switch to friend cards.
        if (CGlobalvariable.isTutorialUser) return;
        
        // Switching is allowed only from the own-card state and only in the scene that permits
        // friend cards.
        if (!isMyCardType || !isPossibleFrindCard)
        {
            return;
        }

        // With an empty friend list a confirm popup is shown and the state stays on own cards.
        if(CUserData.Instance.aryFriendCardData.Count == 0)
        {
            CImagePopup.ShowPopup("dont_hane_friend_card", CImagePopup.POPUP_TYPE.CONFIRM);
            return;
        }

        // Once the type is friend, CheckButtonChange returns early each frame, so the friend look
        // is not overwritten.
        isMyCardType = false;
        CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.FRIENT_CARD;

        MyCardBtn.normalSprite = MyCardBtn.hoverSprite = MyCardBtn.pressedSprite = "action_bt_mycard_off";
        MyCardBtn.target.spriteName = MyCardBtn.normalSprite;
        MyCardBtn.target.MakePixelPerfect();
        FriendCardBtn.normalSprite = FriendCardBtn.hoverSprite = FriendCardBtn.pressedSprite = "action_bt_mercenaries_on";
        FriendCardBtn.target.spriteName = FriendCardBtn.normalSprite;
        FriendCardBtn.target.MakePixelPerfect();

        StartCoroutine(createInven.DelayCreateCardView());
    }

}
