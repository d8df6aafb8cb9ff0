/*
 * Runs a card-draw popup in which buttons start a single or ten-card pull, paid with gold, stars
 * or a held coupon once balance and inventory space are checked. Confirm popups are answered in
 * later frames, so OnItemUse and Update poll the popup's label text and state each frame to learn
 * which question was answered. Update then steps a per-frame state machine in fixed order: a
 * texture rises, one gachaopen request is sent per pull, and the panel spins until results arrive.
 * A coroutine then reveals each result card, which is slid away before the next card rises. Flags
 * such as oneClick, checkPull, checkClick, moveCheck, rotateCheck and successMove pass control
 * from one stage to the next. The currency label and a mileage gauge are refreshed alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CPopUpCardPull : MonoBehaviour
{
    public UILabel uiLabel;
    public GameObject cardCircleParticle;
    public GameObject circleEff;
    public GameObject activeCardEff;
    public GameObject activeCardBackParticle;
    public GameObject redLightingRarePatcle;
    public GameObject yelloLightingRarePatcle;
    public GameObject orangeLightingRarePatcle;
    public GameObject rareParticle;
    public GameObject powerGetEff;
    public TweenAlpha Black_BG;
    public UITexture uiTexture;
    public CGenerateCard gachaCard;
    public GameObject LightringBackParticle;
    public GameObject cardBackface;
    public GameObject cardForeface;
    public UILabel manyBtnLabel;
    public UILabel oneBtnLabel;
    public GameObject BackBtn;

    public ShakeCamera shakeCamera;
    public UIPanel uiPanel;

    /// <summary>
    /// Shared by every label build; each use first empties it with Remove.
    /// </summary>
    private StringBuilder builder = new StringBuilder(50);

    /// <summary>
    /// Lets OnMoveCard send the gachaopen request only once per pull; cleared after sending and set
    /// again when the pull sequence ends.
    /// </summary>
    private bool serverOnceCheck = true;
    /// <summary>
    /// Start point of the rising texture; OnMoveCard lifts it until local y reaches 0, a climb of
    /// 480 units.
    /// </summary>
    private readonly Vector3 TEXTURE_POSITION = new Vector3(0, -480f, -45f);
    /// <summary>
    /// Spot the drawn card is put back to, hidden, after it slides out of view.
    /// </summary>
    private readonly Vector3 GACHACARD_POSITION = new Vector3(-2f, -62f, -170f);
    private readonly Vector3 POPUP_POSITION = new Vector3(0f, 35f, -150f);
    /// <summary>
    /// Used both as the pause at the top of the slide-out and as the length of each lightning step
    /// in a high-grade reveal.
    /// </summary>
    private readonly float DELAY_TIME = 0.5f;

    private readonly Vector3 PARTICLE_POSITION = new Vector3(0.2987906f, 0.1008215f, 0);
    private readonly Vector3 PARTICLE_ROTATION = new Vector3(0f, 0f, 90f);

    /// <summary>
    /// Set to the most recently started popup in Start.
    /// </summary>
    public static CPopUpCardPull instance = null;

    public UISlider MileageGage = null;
    public GameObject MileageMaxLabel;
    /// <summary>
    /// Target fill of the mileage gauge, where 1 is full; GoldLabelInit pushes it above 1 when the
    /// mileage has wrapped past full.
    /// </summary>
    private float mileageValue;

    /// <summary>
    /// True while a pull is in progress; blocks starting another pull and blocks flipping the shown
    /// card.
    /// </summary>
    private bool checkPull = false;
    /// <summary>
    /// Selects the entry of gachaIds sent to the server: 0 for single, 1 for ten cards, 2 when a
    /// hidden coupon is used.
    /// </summary>
    private int index;

    /// <summary>
    /// Tells OnSuccesMove to advance to the next card; set when a pull starts and after each
    /// revealed card except the last.
    /// </summary>
    private bool checkClick;

    private UISprite uiSprite;
    private UISpriteAnimation uiSpriteAni;
    private TweenAlpha tweenAlpha;

    private float move;
    /// <summary>
    /// Spin angle in degrees, decreased each frame and wrapped to 0 past -360.
    /// </summary>
    private float angle;
    private Vector3 moveVector;
    private bool moveCheck = false;
    private bool rotateCheck = false;
    /// <summary>
    /// Keeps the reveal loop in OnCardPullSucces waiting until the sprite animation reaches frame
    /// 6.
    /// </summary>
    private bool indexCheck = false;
    /// <summary>
    /// True from sending the request until the first reveal starts; while true the panel visibly
    /// spins and the spin waits for results.
    /// </summary>
    private bool First_Check = false;
    /// <summary>
    /// True while a revealed card sits idle; keeps its face animations looping and allows flipping
    /// it.
    /// </summary>
    private bool b_loop = false;

    /// <summary>
    /// Set once a card is shown; the next checkClick then slides that card up and away before the
    /// next texture rises.
    /// </summary>
    private bool successMove;
    private bool b_succesMoveSnd;
    private bool b_aniSnd;

    /// <summary>
    /// True for the whole pull sequence; both pull buttons and both close buttons return at once
    /// while it is set.
    /// </summary>
    private bool oneClick = false;
    private bool b_manyButtonClick = false;

    /// <summary>
    /// Server gacha ids, chosen by index when sending gachaopen.
    /// </summary>
    public static List<string> gachaIds = new List<string>();

    //아이템 사용 관련
    public static List<int> gachaPoint = new List<int>();
    /// <summary>
    /// Cleared in Start and before every pull.
    /// </summary>
    public static Dictionary<int, CCardData> gachaDic = new Dictionary<int, CCardData>();
    /// <summary>
    /// Result card ids, read in order by idx as keys into CUserData.aryCardData; cleared before
    /// each pull, and the first spin waits until it is non-empty.
    /// </summary>
    public static List<int> gachaUniqueId = new List<int>();
    /// <summary>
    /// Marks a coupon-paid pull: skips the price check, adds itemid to the request and takes one
    /// coupon per revealed card.
    /// </summary>
    private bool isItemUse = false;
    /// <summary>
    /// True while a coupon-related popup awaits an answer; OnItemUse polls only while it is set.
    /// </summary>
    private bool isItemUseCheck = false;
    /// <summary>
    /// True after the lack-of-star popup is shown, so Update can open the shop page on confirm.
    /// </summary>
    private bool isEnoughTear = false;
    /// <summary>
    /// Position in gachaUniqueId of the card being revealed.
    /// </summary>
    private int idx = 0;

    /// <summary>
    /// Currency text last written to uiLabel; Update parses it back to detect balance changes.
    /// </summary>
    private string gold_Label_str = null;

    /// <summary>
    /// Coupon item id picked by ItemCouponCheck; keeps its earlier value when no coupon matches.
    /// </summary>
    private int ItemKey = 0;
    private string message;
    /// <summary>
    /// Kept so OnItemUse can rebuild and match the cancel popup text in later frames.
    /// </summary>
    private string price;

    /// <summary>
    /// Mileage where 100 fills the gauge, since GoldLabelInit scales it by 0.01.
    /// </summary>
    public static int specialGachaMileage = 0;
    /// <summary>
    /// When set, the next GoldLabelInit jumps the gauge to its value without the fill animation,
    /// then clears it.
    /// </summary>
    public static bool isSGachaList = false;

    private CDisplayCard displayCard;

    /// <summary>
    /// Time spent waiting at the top of the slide-out.
    /// </summary>
    private float delay = 0f;

    /// <summary>
    /// Prepares the idle popup: cached animation parts start hidden, the display card is shown, and
    /// button prices come from gachaPoint.
    /// </summary>
    private void Start()
    {
        instance = this;

        if (MileageMaxLabel != null)
            MileageMaxLabel.gameObject.active = false;

        gachaDic.Clear();

        // These are found once under uiPanel and reused by the reveal and reset steps.
        uiSprite = uiPanel.GetComponentInChildren<UISprite>();
        uiSpriteAni = uiPanel.GetComponentInChildren<UISpriteAnimation>();
        tweenAlpha = uiPanel.GetComponentInChildren<TweenAlpha>();

        displayCard = transform.GetComponentInChildren<CDisplayCard>();
     
        // Must run before the first Update, which parses gold_Label_str with int.Parse.
        GoldLabelInit();
        transform.localPosition = POPUP_POSITION;

        moveVector = Vector3.zero;

        checkPull = false;

        uiSprite.enabled = false;
        uiSpriteAni.enabled = false;

        displayCard.SetActive(true);
        displayCard.ScrollCard_Check = true;

        tweenAlpha.enabled = false;

        CGachaButtonMng.isPopupGacha = true;

        builder.Remove(0, builder.Length);
        // gachaPoint[1] is the ten-card price and gachaPoint[0] the single price, so gachaPoint
        // needs at least two entries; the unit suffix depends on the object's name.
        builder.Append(gachaPoint[1].ToString());
        if (name.Equals("PanelPopupPull"))
        {
            builder.Append(" Gold");
        }
        else
        {
            builder.Append(" Tear");
        }
        manyBtnLabel.text = builder.ToString();

        builder.Remove(0, builder.Length);
        builder.Append(gachaPoint[0].ToString());
        if (name.Equals("PanelPopupPull"))
        {
            builder.Append(" Gold");
        }
        else
        {
            builder.Append(" Tear");
        }
        oneBtnLabel.text = builder.ToString();
    }

    /// <summary>
    /// Order matters: popup answers are handled first, then the texture rise, spin, slide-out and
    /// idle animation for this frame.
    /// </summary>
    private void Update()
    {
        OnItemUse();
        OnMoveCard();
        OnRotateCard();
        OnSuccesMove();
        OnGaravityCard();
        MileageGageProcess();

        
        // After the lack-of-star popup, confirming opens the mini shop page with the encrypted
        // user id and market name; closing it without confirming just drops the flag.
        if (isEnoughTear && CImagePopup.isConfirmPress)
        {
            string url = string.Format(CPatcher.miniShopUrl + "?userid={0}&market={1}", Cryption.EncryptString(CUserData.Instance.userId),
               Cryption.EncryptString(InAppManager.Instance.GetMarketName()));

            WebMediator.LoadUrl(url);
            WebMediator.SetMargin((int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT, (int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT);
            WebMediator.Show();
            isEnoughTear = false;
        }
        else if (isEnoughTear && !CImagePopup.isVisible)
            isEnoughTear = false;


        // Rebuilds the label whenever the shown number differs from either the gold or the star
        // balance.
        if (int.Parse(gold_Label_str) != CUserData.Instance.preGold || int.Parse(gold_Label_str) != CUserData.Instance.preStar)
            GoldLabelInit();
    }

    /// <summary>
    /// Eases the gauge toward mileageValue at 0.1 per second. Example: slider 0.2, target 0.5 takes
    /// 3 seconds, clamped so it never overshoots.
    /// </summary>
    private void MileageGageProcess()
    {
        if (MileageGage == null)
            return;

        if (MileageGage.sliderValue != mileageValue && mileageValue <= 1)
        {
            MileageGage.sliderValue += Time.deltaTime * 0.1f;

            if (MileageGage.sliderValue > mileageValue)
                MileageGage.sliderValue = mileageValue;

            if (mileageValue == 1)
                MileageMaxLabel.gameObject.active = true;
        }
        else if (MileageGage.sliderValue != mileageValue && mileageValue > 1)
        {
            // Wrap case. Example: slider 0.8, target 1.3: it fills to 0.99, shows MAX, drops to 0
            // with target 0.3, hides MAX 2 seconds later, then fills to 0.3.
            MileageGage.sliderValue += Time.deltaTime * 0.1f;

            if (MileageGage.sliderValue >= 0.99f)
            {
                MileageMaxLabel.gameObject.active = true;
                MileageGage.sliderValue = 0f;

                mileageValue--;
                Invoke("DeActivityMaxLabel", 2f);
            }
        }
    }

    private void DeActivityMaxLabel()
    {
        MileageMaxLabel.gameObject.active = false;
    }

    /// <summary>
    /// Tells which popup was answered by comparing its label with each expected message, since the
    /// popup gives no other identity.
    /// </summary>
    private void OnItemUse()
    {
        if (!isItemUseCheck)
        {
            return;
        }
        
        string moneyName = "Gold";
        if (name.Contains("Rare"))
        {
            moneyName = Localization.instance.Get("star");
        }

        // First case: the ten-card popup shown when fewer than ten coupons are held. Confirming
        // pulls with currency instead.
        string itemName = string.Format(Localization.instance.Get("coupon_item_enough"), CTables.itemsTables[ItemKey].name, moneyName);
        if (CImagePopup.LabelPopupMsg.text.Equals(itemName) && CImagePopup.isConfirmPress)
        {
            gachaUniqueId.Clear();
            gachaDic.Clear();
            int wealth = 0;

            if (name.Contains("Rare"))
                wealth = CUserData.Instance.preStar;
            else
                wealth = CUserData.Instance.preGold;

            CardPullProcess(wealth);

            isItemUseCheck = false;
        }
        else if (CImagePopup.LabelPopupMsg.text.Equals(itemName) && !CImagePopup.isVisible)
            isItemUseCheck = false;


        // Second case: the use-coupon question. Confirming sets isItemUse before CardPullProcess
        // so the price check is skipped.
        if (CImagePopup.LabelPopupMsg.text.Equals(string.Format(Localization.instance.Get("item_coupon_message"), CTables.itemsTables[ItemKey].name, CUserData.Instance.ItemDic[ItemKey])) && CImagePopup.isConfirmPress)
        {
            gachaUniqueId.Clear();
            gachaDic.Clear();
            int wealth = 0;

            if (name.Contains("Rare"))
                wealth = CUserData.Instance.preStar;
            else
                wealth = CUserData.Instance.preGold;            
            
            isItemUse = true;
            isItemUseCheck = false;
          
            CardPullProcess(wealth);
        }
        else if (CImagePopup.LabelPopupMsg.text.Equals(string.Format(Localization.instance.Get("item_coupon_message"), CTables.itemsTables[ItemKey].name, CUserData.Instance.ItemDic[ItemKey])) && !CImagePopup.isVisible)
        {
            // Declining a hidden coupon ends here; other coupons go on to offer a currency pull.
            if (CTables.itemsTables[ItemKey].item_effect_1.Equals(CGlobalvariable.HIDDEN_GACHA_ITEM))
                return;

            itemName = null;
            price = null;

            // Example: gachaPoint[0] of 300 with moneyName Gold gives "300Gold", stored so the
            // third case can match the same text.
            price = gachaPoint[index] + moneyName;
            itemName = string.Format(Localization.instance.Get("gacha_coupon_cancel"), price);

            CImagePopup.ShowPopup(itemName, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
        }


        // Third case: the currency pull offered after a coupon was declined; confirming pays with
        // the balance.
        if (CImagePopup.LabelPopupMsg.text.Equals(string.Format(Localization.instance.Get("gacha_coupon_cancel"), price)) && CImagePopup.isConfirmPress)
        {
            gachaUniqueId.Clear();
            gachaDic.Clear();
            int wealth = 0;

            if (name.Contains("Rare"))
                wealth = CUserData.Instance.preStar;
            else
                wealth = CUserData.Instance.preGold;

            isItemUseCheck = false;
            CardPullProcess(wealth);
        }
  
    }

    /// <summary>
    /// Returns the balance matching the popup (stars for Rare, gold otherwise) and sets ItemKey as
    /// a side effect.
    /// </summary>
    private int ItemCouponCheck()
    {
        int wealth;
        if (name.Contains("Rare"))
        {
            wealth = CUserData.Instance.preStar;

            foreach (KeyValuePair<int, int> data in CUserData.Instance.ItemDic)
            {
                // A held premium coupon is noted but scanning continues, so a held hidden coupon
                // found later wins and stops the loop.
                if (CTables.itemsTables[data.Key].item_effect_1 == CGlobalvariable.PREMIUM_GACHA_ITEM)
                {
                    if (data.Value >= 1)
                        ItemKey = data.Key;
                }

                if (CTables.itemsTables[data.Key].item_effect_1 == CGlobalvariable.HIDDEN_GACHA_ITEM)
                {
                    if (data.Value >= 1)
                    {
                        ItemKey = data.Key;
                        break;
                    }
                }
            }
        }
        else
        {
            wealth = CUserData.Instance.preGold;

            foreach (KeyValuePair<int, int> data in CUserData.Instance.ItemDic)
            {
                // The first normal coupon entry is taken whatever its count; callers check the
                // count afterwards.
                if (CTables.itemsTables[data.Key].item_effect_1 == CGlobalvariable.NORAMAL_GACHA_ITEM)
                {
                    ItemKey = data.Key;
                    break;
                }
            }
        }


        return wealth;
    }

    /// <summary>
    /// Single-pull button: with a usable coupon it asks first through a popup; otherwise it goes
    /// straight to CardPullProcess.
    /// </summary>
    private void OnCardPullClick()
    {
        if (oneClick)
        {
            return;
        }

        // Tutorial users may pull only at the MSG_08000 step.
        if (CGlobalvariable.isTutorialUser &&
            CTutorialType.tutorialMsg != CTutorialType.TUTORIAL_MSG.MSG_08000)
            return;

        b_manyButtonClick = false;
        
        gachaUniqueId.Clear();
        gachaDic.Clear();

        int wealth = ItemCouponCheck();
        // A hidden coupon selects gachaIds[2]; anything else uses the single id 0.
        if (CUserData.Instance.ItemDic.ContainsKey(ItemKey) == true && CUserData.Instance.ItemDic[ItemKey] != 0)
        {
            //순서가 이러함
            if (CTables.itemsTables[ItemKey].item_effect_1 == CGlobalvariable.HIDDEN_GACHA_ITEM)
                index = 2;
            else
                index = 0;
        }
        else
            index = 0;


        if (CUserData.Instance.ItemDic.ContainsKey(ItemKey) == true && CUserData.Instance.ItemDic[ItemKey] >= 1)
        {
            message = string.Format(Localization.instance.Get("item_coupon_message"), CTables.itemsTables[ItemKey].name, CUserData.Instance.ItemDic[ItemKey]);
            CImagePopup.ShowPopup(message, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
            isItemUseCheck = true;
            return;
        }

        CardPullProcess(wealth);
    }

    /// <summary>
    /// Returns the popup to idle with the same resets as the end of a reveal, plus stopping the
    /// spin; the angle is zeroed only once past a full turn.
    /// </summary>
    public void GachaServerSuccess()
    {
        rotateCheck = false;
        BackBtn.SetActiveRecursively(true);
        isItemUse = false;
        checkPull = false;
        oneClick = false;
        Instantiate(powerGetEff);
        serverOnceCheck = true;
        idx = 0;
        Debug.Log("AAAAAAAAAAAA");
        if (angle < -360f)
        {
            Debug.Log("BBBBBBBBBBBBBB");
            angle = 0f;
        }
        if (First_Check)
        {
            Debug.Log("CCCCCCCCCCCC");
            uiPanel.cachedTransform.localRotation = Quaternion.AngleAxis(angle, Vector3.down);
        }
        // Leaves the panel at its unrotated facing.
        uiPanel.cachedTransform.localRotation = Quaternion.AngleAxis(0, Vector3.down);
    }

    /// <summary>
    /// Checks balance and inventory, then starts the animation sequence by setting oneClick,
    /// checkPull and checkClick.
    /// </summary>
    private void CardPullProcess(int Wealth)
    {
        int i = 0, o = 0;

        // i picks the price in gachaPoint; o counts the nine extra cards of a ten-pull for the
        // inventory check.
        if (b_manyButtonClick)
        {
            o = 9;
            i = 1;
        }
        else
        {
            i = 0;
            o = 0;
        }

        // Coupon pulls skip both balance checks; only Rare popups offer the shop through
        // isEnoughTear.
        if (Wealth < gachaPoint[i] && name.Contains("Rare") && !isItemUse)
        {
            CImagePopup.ShowPopup("lackofstar", CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
            isEnoughTear = true;
            return;
        }
        else if (Wealth < gachaPoint[i] && !name.Contains("Rare") && !isItemUse)
        {
            CImagePopup.ShowPopup("card_pull_gold_err", CImagePopup.POPUP_TYPE.CONFIRM);//골드부족
            return;
        }

        // Example: 91 of 100 cards passes a single pull (91 < 100), but a ten-pull gives 91 + 9 =
        // 100, so inventory extension opens instead.
        if (CUserData.Instance.listCardData.Count + o >= CUserData.Instance.preMaxCardCount)
        {
            CInvenExtend.instance.InvenExtendProcess(CInvenExtend.INVEN_TYPE.CARD_EXTEND_TYPE);
            return;
        }

        if (Wealth >= gachaPoint[i] || isItemUse == true)
        {
            // Ignored while a pull is already running, since checkPull stays true until the
            // sequence ends.
            if (checkPull == false && CUserData.Instance.listCardData.Count + o < CUserData.Instance.preMaxCardCount)
            {
                if (LightringBackParticle != null)
                    LightringBackParticle.SetActiveRecursively(false);
                displayCard.ScrollCard_Check = false;
                displayCard.SetActive(false);

                BackBtn.SetActiveRecursively(false);

                isItemUseCheck = false;

                oneClick = true;
                checkPull = true;
                checkClick = true;
            }
        } 
    }

    /// <summary>
    /// Ten-card button: closed to tutorial users; hidden coupons are refused, ten or more coupons
    /// prompt coupon use, and fewer prompt a currency pull.
    /// </summary>
    private void OnManyCardPullClick()
    {
        if (CGlobalvariable.isTutorialUser)
            return;

        if (oneClick)
        {
            return;
        }

        gachaUniqueId.Clear();
        gachaDic.Clear();

        b_manyButtonClick = true;
        int wealth = ItemCouponCheck();
        
        if (CUserData.Instance.ItemDic.ContainsKey(ItemKey) == true && CUserData.Instance.ItemDic[ItemKey] != 0)
        {
            if (CTables.itemsTables[ItemKey].item_effect_1 == CGlobalvariable.HIDDEN_GACHA_ITEM)
                index = 2;
            else
                index = 1;
        }
        else
            index = 1;

        if (CUserData.Instance.ItemDic.ContainsKey(ItemKey) == true && CUserData.Instance.ItemDic[ItemKey] != 0)
        {
            if (CTables.itemsTables[ItemKey].item_effect_1 == CGlobalvariable.HIDDEN_GACHA_ITEM)
            {
                CImagePopup.ShowPopup("gacha_hidden_coupon_err", CImagePopup.POPUP_TYPE.CONFIRM);
                return;
            }

            // Exactly ten coupons are needed because one is consumed per revealed card.
            if (CUserData.Instance.ItemDic[ItemKey] >= 10)
            {
                message = string.Format(Localization.instance.Get("item_coupon_message"), CTables.itemsTables[ItemKey].name, CUserData.Instance.ItemDic[ItemKey]);
                CImagePopup.ShowPopup(message, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
                isItemUseCheck = true;
                return;
            }
            else
            {
                string moneyName = "Gold";
                if (name.Contains("Rare"))
                {
                    moneyName = Localization.instance.Get("star");
                }

                string stringTmp = string.Format(Localization.instance.Get("coupon_item_enough"), CTables.itemsTables[ItemKey].name, moneyName);
                CImagePopup.ShowPopup(stringTmp, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
                isItemUseCheck = true;
                return;
            }
        }
        
        
        CardPullProcess(wealth);
    }

    /// <summary>
    /// Without a shown card it starts the texture rise at once; with one, it first resets the card,
    /// slides it up 3 × deltaTime per frame to y 500, then waits DELAY_TIME.
    /// </summary>
    public void OnSuccesMove()
    {
        if (successMove == true && checkClick)
        {
            OnStopCardBound();

            move = Time.deltaTime * 3f;
            moveVector.y = move;

            // Once past y 500 the card waits DELAY_TIME, is parked hidden at GACHACARD_POSITION
            // and the texture rise begins.
            if (gachaCard.gameObject.transform.localPosition.y >= 500f)
            {
                delay += Time.deltaTime;

                if (delay >= DELAY_TIME)
                {
                    ParticleInstantite(circleEff, cardCircleParticle);
                    moveCheck = true;
                    delay = 0;
                    move = 0;
                    gachaCard.gameObject.transform.localPosition = GACHACARD_POSITION;
                    uiTexture.cachedTransform.localPosition = TEXTURE_POSITION;

                    gachaCard.gameObject.SetActiveRecursively(false);
                    uiTexture.gameObject.SetActiveRecursively(true);

                    successMove = false;
                    checkClick = false;

                    CSoundManager.Instance.PlayOneShot("GachaMoveSnd");
                }
            }
            else
            {
                gachaCard.gameObject.transform.Translate(moveVector);
            }

            // The slide sound plays once per card; b_succesMoveSnd is cleared after each reveal.
            if (!b_succesMoveSnd)
            {
                CSoundManager.Instance.PlayOneShot("GachaSuccesMoveSnd");
                b_succesMoveSnd = true;
            }
        }
        else if (checkClick)
        {
            // The first card of a pull has nothing to slide out, so the rise starts immediately.
            checkClick = false;
            uiTexture.cachedTransform.localPosition = TEXTURE_POSITION;
            moveCheck = true;
            ParticleInstantite(circleEff, cardCircleParticle);
            CSoundManager.Instance.PlayOneShot("GachaMoveSnd");
        }
    }

    /// <summary>
    /// Lifts the texture until local y reaches 0, then sends the request once per pull and hands
    /// over to the spin.
    /// </summary>
    private void OnMoveCard()
    {
        if (moveCheck)
        {
            move = Time.deltaTime * 3f;
            moveVector.y = move;
            if (uiTexture.cachedTransform.localPosition.y >= 0f)
            {
                uiTexture.cachedTransform.localPosition = Vector3.zero;

                move = 0f;
                moveCheck = false;

                if (serverOnceCheck)
                {
                    CSendPacket.Instance.AddPacketDatas("action", "gachaopen");
                    CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                    CSendPacket.Instance.AddPacketDatas("gachaid", gachaIds[index]);
                    // itemid is sent only for coupon pulls, along with the gacha id chosen by
                    // index.
                    if (isItemUse)
                        CSendPacket.Instance.AddPacketDatas("itemid", ItemKey.ToString());
                    CSendPacket.Instance.SendMessage(PacketType.TYPE.GACHA_OPEN, false);


                    serverOnceCheck = false;
                    First_Check = true;
                }
                rotateCheck = true;
            }
            else
            {
                uiTexture.cachedTransform.Translate(moveVector);
            }
        }
    }


    /// <summary>
    /// Spins 800 degrees per second, so one turn takes about 0.45 seconds; a reveal starts only
    /// after a full turn with the loading circle gone.
    /// </summary>
    private void OnRotateCard()
    {
        if (rotateCheck)
        {
            angle -= Time.deltaTime * 800f;

            // While the loading circle shows, it keeps spinning and only wraps the angle.
            if (!CLoadingCircle.Instance.IsShowCircle())
            {
                // On the first card it waits each turn until results exist, then starts the reveal
                // with the panel facing forward.
                if (angle < -360f && First_Check)
                {
                    indexCheck = true;
                    if (gachaUniqueId.Count != 0)
                    {
                        uiPanel.cachedTransform.localRotation = Quaternion.AngleAxis(0, Vector3.down);
                        StartCoroutine("OnCardPullSucces");
                        rotateCheck = false;
                    }
                    GoldLabelInit();
                    angle = 0f;
                }
                else if (angle < -360f && !First_Check)
                {
                    rotateCheck = false;
                    indexCheck = true;
                    StartCoroutine("OnCardPullSucces");
                    GoldLabelInit();
                    angle = 0f;
                }
            }
            else if (angle < -360f)
            {
                angle = 0f;
            }

            // Only the first card's spin is visible; later cards turn the angle without rotating
            // the panel.
            if (First_Check)
                uiPanel.cachedTransform.localRotation = Quaternion.AngleAxis(angle, Vector3.down);
        }
    }

    /// <summary>
    /// Plays the reveal for gachaUniqueId[idx], shows the card, then either queues the next card or
    /// ends the pull.
    /// </summary>
    private IEnumerator OnCardPullSucces()
    {
        int grade_kind;
        
        // Cards at or above grade_kind get the rare effects.
        if (name.Equals("PanelPopupPull"))
        {
            grade_kind = 3; //rare일때
        }
        else
        {
            grade_kind = 4; //superRare일때
        }

        while (indexCheck)
        {
            First_Check = false;
            if (CUserData.Instance.aryCardData[gachaUniqueId[idx]].grade >= grade_kind)
            {
                uiSprite.enabled = true;
                uiSpriteAni.enabled = true;

                if (!b_aniSnd)
                {
                    CSoundManager.Instance.PlayOneShot("GachaRareAniSnd");
                    b_aniSnd = true;
                }

                // Frame 6 of the sprite animation is where the effects fire and the wait loop
                // ends.
                if (uiSpriteAni.currentFrame == 6)
                {
                    indexCheck = false;

                    Instantiate(yelloLightingRarePatcle);
                    shakeCamera.StartShake(1f);
                    Instantiate(rareParticle);
                    Black_BG.gameObject.SetActiveRecursively(true);
                    Black_BG.Play(true);
                    // Each of the three lightning steps pairs a particle, a camera shake and a
                    // black flash lasting DELAY_TIME.
                    yield return new WaitForSeconds(DELAY_TIME);
                    Black_BG.Reset();

                    GameObject obj = (GameObject)Instantiate(orangeLightingRarePatcle);
                    obj.transform.rotation = Quaternion.Euler(PARTICLE_ROTATION);                        
                    obj.transform.position = PARTICLE_POSITION;
                    shakeCamera.StartShake(1f);
                    Black_BG.gameObject.SetActiveRecursively(true);
                    Black_BG.Play(true);
                    yield return new WaitForSeconds(DELAY_TIME);
                    Black_BG.Reset();

                    Instantiate(redLightingRarePatcle);
                    shakeCamera.StartShake(1f);
                    Black_BG.gameObject.SetActiveRecursively(true);
                    Black_BG.Play(true);
                    yield return new WaitForSeconds(DELAY_TIME);
                    Black_BG.Reset();

                    Black_BG.gameObject.SetActiveRecursively(false);
                }
            }
            else
            {
                uiSprite.enabled = true;
                uiSpriteAni.enabled = true;

                if (!b_aniSnd)
                {
                    CSoundManager.Instance.PlayOneShot("GachaAniSnd");
                    b_aniSnd = true;
                }

                if (uiSpriteAni.currentFrame == 6)
                {
                    indexCheck = false;
                    ParticleInstantite(activeCardEff, uiPanel.gameObject);
                    
                    yield return new WaitForSeconds(DELAY_TIME);
                }
            }

            yield return null;
        }

        tweenAlpha.enabled = true;
        tweenAlpha.Play(true);

        gachaCard.gameObject.SetActiveRecursively(true);
        uiTexture.gameObject.SetActiveRecursively(false);

        activeCardBackParticle.gameObject.SetActiveRecursively(true);

        // idx is still the revealed card's position here; it advances only below.
        gachaCard.GenerateCard(gachaUniqueId[idx], false, true);

        // successMove is set only after the fade, so the slide-out cannot start mid-fade.
        yield return new WaitForSeconds(tweenAlpha.duration);
        successMove = true;
        b_loop = true;

        b_succesMoveSnd = false;


        // One coupon is taken per revealed card, so a ten-card coupon pull uses ten.
        if (CUserData.Instance.ItemDic.ContainsKey(ItemKey) && isItemUse && CUserData.Instance.ItemDic[ItemKey] >= 1)
            CUserData.Instance.ItemDic[ItemKey]--;
        
        // Another card remains: idx advances and checkClick makes OnSuccesMove slide this card out
        // and start the next.
        if (idx < gachaUniqueId.Count)
        {
            if (idx != gachaUniqueId.Count - 1)
            {
                idx++;
                checkClick = true;
            }
            else
            {
                // Last card: the pull ends and the back button returns; successMove stays true so
                // the next pull first slides this card away.
                if (CGlobalvariable.isTutorialUser &&
                    CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_08000)
                    CTutorial.isEndRareGacha = true;
                BackBtn.SetActiveRecursively(true);
                isItemUse = false;
                checkPull = false;
                oneClick = false;
                Instantiate(powerGetEff);
                serverOnceCheck = true;
                idx = 0;
            }
        }
    }

    /// <summary>
    /// Flips the shown card only while it idles and no pull runs.
    /// </summary>
    private void OnCardClick()
    {
        if (CGlobalvariable.isTutorialUser)
               CTutorial.isRotateGacha = true;
           if (b_loop && !checkPull)
           {
               gachaCard.RotateCard();

               // Checked after the flip: the back-face animation is off while the back face shows
               // and on otherwise.
               if (cardBackface.active)
                   cardBackface.transform.animation.enabled = false;
               else
                   cardBackface.transform.animation.enabled = true;
           }
       
    }

    /// <summary>
    /// Spawns the prefab at the target's position and parents it so it follows the target.
    /// </summary>
    private void ParticleInstantite(GameObject prefap, GameObject target)
    {
        GameObject obj = (GameObject)Instantiate(prefap, target.transform.position, Quaternion.identity);
        obj.transform.parent = target.transform;
    }

    /// <summary>
    /// Writes gold for PanelPopupPull, otherwise stars, and updates mileage; it runs again whenever
    /// Update sees the balance change.
    /// </summary>
    private void GoldLabelInit()
    {
        builder.Remove(0, builder.Length);
        if (name.Equals("PanelPopupPull"))
        {
            builder.Append(CUserData.Instance.preGold);
        }
        else
        {
            // Example: mileage 30 gives 0.3. If the gauge shows 0.8, 0.3 < 0.8 means it wrapped,
            // so the target becomes 1.3 and MileageGageProcess fills past full first.
            mileageValue = specialGachaMileage * 0.01f;
            if (isSGachaList)
            {
                MileageGage.sliderValue = mileageValue;
                if (mileageValue == 1)
                    MileageMaxLabel.gameObject.active = true;

                isSGachaList = false;
            }

            if (mileageValue < MileageGage.sliderValue)
                mileageValue += 1;

            builder.Append(CUserData.Instance.preStar);
        }
        gold_Label_str = builder.ToString();
        uiLabel.text = gold_Label_str;
    }

    /// <summary>
    /// While idle, restarts both face animations whenever either has stopped.
    /// </summary>
    private void OnGaravityCard()
    {
        if (b_loop)
        {
            if (!cardForeface.transform.animation.IsPlaying("PullFrontActiveAni")
                || !cardBackface.transform.animation.IsPlaying("PullBackActiveAni"))
            {
                cardForeface.transform.animation.Play("PullFrontActiveAni");
                cardBackface.transform.animation.Play("PullBackActiveAni");
            }
        }
    }

    /// <summary>
    /// Clears the reveal visuals and loops and turns the card face-forward before it slides out.
    /// </summary>
    private void OnStopCardBound()
    {
        uiSprite.enabled = false;
        uiSpriteAni.enabled = false;
        uiSpriteAni.Reset();
        tweenAlpha.enabled = false;
        tweenAlpha.Reset();
        uiTexture.gameObject.SetActiveRecursively(false);

        b_loop = false;

        activeCardBackParticle.gameObject.SetActiveRecursively(false);

        cardForeface.transform.animation.Stop();
        cardBackface.transform.animation.Stop();

        if (gachaCard.CardBackface.active)
        {            
            gachaCard.OriginRotateCard();
        }

        cardBackface.transform.localPosition = Vector3.zero;
        cardForeface.transform.localPosition = Vector3.zero;

        b_aniSnd = false;

        // Stops the reveal coroutine by name, which works because it was started by name.
        StopCoroutine("OnCardPullSucces");
    }

    /// <summary>
    /// Closing is refused mid-pull; otherwise the gacha scene reloads asynchronously.
    /// </summary>
    private void OnCloseClick()
    {
        if (oneClick)
        {
            return;
        }
        StartCoroutine(CUtil.AsyncLoadLevel("CardGachaScene"));
    }

    private void OnRareCloseClick()
    {
        // In the tutorial, closing is allowed only at step MSG_08400, which also flags that step
        // done.
        if (CGlobalvariable.isTutorialUser)
        {
                if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_08400)
                    CTutorial.isCloseGacha = true;
                else
                    return;
        }
         

        if (oneClick)
        {
            return;
        }
        StartCoroutine(CUtil.AsyncLoadLevel("CardGachaScene"));
    }
}
