/*
 * Drives the card-selection panel a player uses before entering a dungeon, a boss fight, a PVP
 * match or a super boss raid. CardSelection resets the state, sets limits and buttons for the
 * chosen mode, builds or reuses the card objects through CardCreate, and restores or fixes the
 * chosen cards per panel in battleUniqueId. Taps on cards toggle their selection, and a long press
 * shows a detail card. Start buttons save the selection and send an entry packet, or raise a fee,
 * coupon or confirm popup. Update then polls flags every frame to act on the popup answer, on
 * server completion and on scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CSelectCard : MonoBehaviour
{

    #region Define
    /// <summary>
    /// The mode passed to CardSelection. Each value sets its own own-card and mercenary-card
    /// limits, its button layout and how the initial selection is filled.
    /// </summary>
    public enum Card_Selection
    {
        NORMAL_CARD_SELECTION,
        BOSS_CARD_SELECTION,
        BATTLE_CARD_SELECTION,
        SUPER_BOSS_SELECTION,
    }

    /******************* 카드 좌표 ***********************/
    /*        (-96 ,     141 , -28)
     *        ( 7  ,     141 , -28)
     *        ( 112,     141 , -28)
     *        (-96 ,      19 , -28)
     *        ( 7  ,      19 , -28)
     *        ( 112,      19 , -28)
     *        (-96 ,    -103 , -28)
     *        ( 7  ,    -103 , -28)
     *        ( 112,    -103 , -28)
     * *//*******************************************/
    private readonly Vector3[] CARD_POSITION =
    { 
        new Vector3(-96 , 141 , -28),
        new Vector3(7 ,   141 , -28),
        new Vector3(112,  141 , -28),
        new Vector3(-96 , 19 ,  -28),
        new Vector3(7 ,   19 ,  -28),
        new Vector3(112,  19 ,  -28),
        new Vector3(-96 , -103, -28),
        new Vector3(7 ,   -103, -28),
        new Vector3(112,  -103, -28),
    };
    #endregion

    /// <summary>
    /// Read each frame by SBServerComplete. This class only ever clears it, so the super boss
    /// battle loads once it turns true while no loading circle or popup is showing.
    /// </summary>
    public static bool isSeverSBConnect = false;		//서버통신 완료되었는치 . ?	(던전로비용)
    /// <summary>
    /// Read each frame by CompleteSBServerComplete, which loads MenuScene once it is true and the
    /// player has confirmed the popup.
    /// </summary>
    public static bool isSBComplete = false;			//서버통신 완료되었는치 .?		(던전RESULT)
    public UISprite MentSprite;
    public UILabel MyCardLabel;
    public UILabel MercenaryCardLabel;
    public UIImageButton LeftBtn;
    public UIImageButton CenterBtn;
    public UIImageButton RightBtn;
    public UnityEngine.GameObject CardTemplate;
    /// <summary>
    /// CardPlace, BorderPlace, SelectCardDisplay, button and PointSprite are indexed by panel 0 to
    /// 2, the same index as (int)CCardCombatMenu.panelType used throughout.
    /// </summary>
    public UnityEngine.Transform[] CardPlace = new UnityEngine.Transform[3];
    public UnityEngine.GameObject[] BorderPlace = new UnityEngine.GameObject[3];
    public UnityEngine.GameObject[] SelectCardDisplay = new UnityEngine.GameObject[3];
    public UIImageButton[] button = new UIImageButton[3];
    public UISprite[] PointSprite = new UISprite[3];

    /// <summary>
    /// Per-panel counts of selected own cards (names containing "M") and mercenary cards.
    /// SelectEnabledEffect and SelectEnabled raise them, SelectDisable lowers them, and they are
    /// checked against maxMyCardCount and maxFndCardCount.
    /// </summary>
    private int[] currMyCardCount = new int[3];
    private int[] currFndCardCount = new int[3];
    private readonly int NORMAL_MY_CARD_COUNT = 3;              //인간 총 최대 선택 가능 카드수
    private readonly int NORMAL_FND_CARD_COUNT = 1;             //용병 총 최대 선택 가능 카드수
    private readonly int BOSS_MY_CARD_COUNT = 4;                //인간 총 최대 선택 가능 카드수 (보스몹전)
    private readonly int BOSS_FND_CARD_COUNT = 2;               //용병 총 최대 선택 가능 카드수 (보스몹전)
    private readonly int PVP_MY_CARD_COUNT = 6;                 //인간 총 최대 선택 가능 카드수 (PVP)
    /// <summary>
    /// Has no initializer, so it holds 0. In PVP mode maxFndCardCount is therefore 0 and the
    /// mercenary branch of a tap can never select.
    /// </summary>
    private readonly int PVP_FND_CARD_COUNT;                    //용병 총 최대 선택 가능 카드수 (PVP)
    private readonly int SUPER_MY_BOSS_CARD_COUNT = 6;			//인간 총 최대 선택 가능 카드수 (슈퍼보스)
    private readonly int SUPER_FND_BOSS_CARD_COUNT = 3;         //용병 총 최대 선택 까드수    (슈퍼보스)
    /// <summary>
    /// When true, OnPressCard returns before toggling any selection. PVP and super boss modes set
    /// it, because SettingPVPCard and SettingSuperBossCard fill the selection instead.
    /// </summary>
    private bool isCardClick = false;

    private TweenScale tweenScale;
    public static bool isServerConnect = false;

    /// <summary>
    /// Maps a panel index to the card ids (not slot numbers) chosen for battle. Keys are added with
    /// Dictionary.Add by GetPlayerPrefs, SettingPVPCard or SettingSuperBossCard, so CardSelection
    /// must clear it first or a repeated key throws.
    /// </summary>
    private Dictionary<int, List<int>> battleUniqueId = new Dictionary<int, List<int>>();
    private readonly int CARD_COUNT = 9;                         //초일릉 카드 장수
    private readonly Vector3 CARD_SIZE = new Vector3(0.28f, 0.28f, 1); //카드 사이즈
    private readonly Vector3 SELECT_CARD_POS = new Vector3(0, 0, -150);
    private readonly Vector3 LEFT_POS_NORMAL = new Vector3(-120, -350, 0); // 던전 도전 왼쪽버튼 좌표
    private readonly Vector3 LEFT_POS_SUPERBOSS = new Vector3(-120, -350, 0); // 슈퍼보스용 왼쪽버튼 좌표
    private readonly Vector3 UP_CARD_VECTOR = new Vector3(0f, 0f, -100f);
    private readonly Vector3 DOWN_CARD_VECTOR = new Vector3(0f, -300f, -100f);

    /// <summary>
    /// panelType indexes the three-element arrays, so its int value is 0 to 2. The starting 9 never
    /// matches, which makes the first CardCountCalculate refresh the labels.
    /// </summary>
    private int curPanelType = 9;
    public static CSelectCard instance = null;
    public GameObject SelectCardEffect;
    public GameObject DungeonPannel;
    public bool isCardCreate = false;
    public bool isBossPopup = false;
    public bool isVisible = false;
    /// <summary>
    /// Maps a panel index to the card components for that panel's filled slots, in slot order.
    /// CardCreate builds it once and later calls reuse the same objects.
    /// </summary>
    private Dictionary<int, List<CGenerateCard>> CardObject = new Dictionary<int, List<CGenerateCard>>();
    public UIDraggablePanel uiDraggablePanel;
    /// <summary>
    /// Coupon item id found by EnterDungeonServerCommunication. It is sent as itemid and
    /// decremented in ItemDic after a successful coupon entry.
    /// </summary>
    private int ItemKey = 0;
    /// <summary>
    /// Keeps DungeonOpenSucces polling. It is cleared on entry, on a 402 error, or when a fee popup
    /// takes over.
    /// </summary>
    private bool enterSucces = false;
    public CGenerateCard v_generateCard;
    /// <summary>
    /// A single scratch buffer shared by card naming, effect child lookup, PlayerPrefs keys and the
    /// selectslot list. Every use clears it first, because the previous user leaves text in it.
    /// </summary>
    private System.Text.StringBuilder builder = new System.Text.StringBuilder(50);
    public GameObject SuperBossObject;
    /// <summary>
    /// Set when a 406 or 407 fee popup is showing. DungeonLimitTime then pays and enters on
    /// confirm, or drops the request when the popup closes.
    /// </summary>
    private bool paymentFeeCheck = false;
    /// <summary>
    /// isItemUseCheck marks an open coupon popup. isItemUse remembers that the entry packet carried
    /// the coupon, so DungeonOpenSucces can decrement the item on success.
    /// </summary>
    private bool isItemUseCheck = false;
    private bool isItemUse = false;
    /// <summary>
    /// Press state shared by OnPressCard, PressedCard and OnDrag: the pressed card's id, how long
    /// it has been held, and whether the detail view still needs setting up for this press.
    /// </summary>
    private bool isPressed = false;
    private bool cardActiveOne = false;
    private int uniqueId = 0;
    private float pressedTime = 0;
    private int maxMyCardCount = 0;
    private int maxFndCardCount = 0;

    /// <summary>
    /// Set after the "lackofstar" popup. Update opens the mini shop on confirm or clears the flag
    /// when the popup closes.
    /// </summary>
    private bool isEnoughTear = false;
    private Card_Selection cardSelect = Card_Selection.NORMAL_CARD_SELECTION;
    public bool isClosePanel = false;
    public bool isBattleStart = false;
    /// <summary>
    /// Forces CardCountCalculate to redraw on its next run even if the panel has not changed. Every
    /// change to a count sets it.
    /// </summary>
    private bool isChangeCount = false;
    /// <summary>
    /// Set when the super boss fee confirm popup opens. SuperBossEnterDungeon acts on the answer
    /// once the popup closes.
    /// </summary>
    private bool isSuperbossEnter = false;
    #region UnityFunction

    /// <summary>
    /// Registers the singleton, places the panel at its fixed depth, and starts hidden.
    /// CardSelection is what shows it later.
    /// </summary>
    private void Awake()
    {
        instance = this;
        tweenScale = GetComponent<TweenScale>();
        transform.localPosition = SELECT_CARD_POS;
        gameObject.SetActiveRecursively(false);
        isBossPopup = false;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Static flags outlive the instance and scene loads, so they are reset whenever a new panel
    /// starts.
    /// </summary>
    private void Start()
    {
        isServerConnect = false;
        isSeverSBConnect = false;
        isSBComplete = false;
    }
    /// <summary>
    /// 매 프레임 액션 처리하기.
    /// </summary>
    private void Update()
    {
        // PVP resume path: when a running PVP battle is flagged and the player confirms, the
        // client re-enters PVP instead of doing card selection.
        if (CGlobalvariable.isPvpAlreadyBattle && CImagePopup.isConfirmPress)
        {   // 이어하기 메시지를 받고 PVP 재접속.
            CGlobalvariable.isPvpAlreadyBattle = false;

            // pvp 입장요청...
            CSendPacket.Instance.AddPacketDatas("action", "pvpenter");

            // pvp 리그 물어보기전에 미리 계산해 놓음.
            if (CUserData.Instance.userLv > 15)
            {   // 15보다 큰사람
                // The league is computed on the client from the level. For example, level 16 sends
                // "1", and level 15 or lower sends "2".
                CColosseum.pvpleague = 1;           // 1리그
            }
            else
            {   // 15보다 낮은 사람
                CColosseum.pvpleague = 2;          // 2리그
            }
            CSendPacket.Instance.AddPacketDatas("pvpleague", CColosseum.pvpleague.ToString());
            CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
            CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_ENTER, true);

            // Skips all other polling for this frame so the PVP enter request is the only action
            // taken.
            return;
        }
        // Per-frame polling in a fixed order. Each step returns at once unless its own flag is
        // set, so only the flows in progress do work.
        CardCountCalculate();
        DungeonLimitTime();
        PressedCard();
        SuperBossEnterDungeon();
        SBServerComplete();
        CompleteSBServerComplete();
        // The player confirmed the lack-of-stars popup, so a web view opens the mini shop with the
        // user id and market name encrypted in the query.
        if (isEnoughTear && CImagePopup.isConfirmPress)
        {   // go미니상점
            string url = string.Format(CPatcher.miniShopUrl + "?userid={0}&market={1}", Cryption.EncryptString(CUserData.Instance.userId), Cryption.EncryptString(InAppManager.Instance.GetMarketName()));

            #region WEB_VERSION
            WebMediator.LoadUrl(url);
            WebMediator.SetMargin((int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT,
                (int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT);
            WebMediator.Show();
            #endregion
            isEnoughTear = false;
        }
        else if (isEnoughTear && !CImagePopup.isVisible)
        {   // X.
            // The popup closed without a confirm, so the shop request is dropped.
            isEnoughTear = false;
        }
    }
    #endregion

    #region MyFunction

    /// <summary>
    /// 진입하는 곳에서의 초기화
    /// </summary>
    /// <param name="csl"></param>
    public void CardSelection(Card_Selection csl)
    {   // 카드를 선택 하기전에 생성을 해줍니다.
        // Shows the panel and plays the open scale tween. Multi-touch stays off while the panel is
        // visible and is turned back on only by OnFinish.
        gameObject.SetActiveRecursively(true);
        tweenScale.Play(true);
        isVisible = true;
        Input.multiTouchEnabled = false;

        // Counts for all three panels start at zero. They are rebuilt by the restore step below
        // through SelectEnabled with isEffect true.
        for (int i = 0; i < 3; i++)
        {
            currMyCardCount[i] = 0;
            currFndCardCount[i] = 0;
        }
        isChangeCount = true;
        // 전역 변수에 변수값 셋팅
        cardSelect = csl;
        // 배틀에 넘길 카드 배열 idx만들기.
        battleUniqueId.Clear();
        // Slot positions for the server are rebuilt by SetPlayerPrefs when a start button is
        // pressed, so stale positions from an earlier session are dropped here.
        CUserData.Instance.SelectCardPosition.Clear();

        // Hides every border, selection frame and effect before the cards are built, so only the
        // current state's markers reappear.
        InitIcon();

        // 카드생성 비활성화
        v_generateCard.gameObject.SetActiveRecursively(false);
        // Each mode sets the button layout, the limits, the message sprite, and then CardCreate
        // followed by the step that fills battleUniqueId. The fill step needs CardObject, so it
        // must come after CardCreate.
        switch (csl)
        {
            // 잡몹전
            case Card_Selection.NORMAL_CARD_SELECTION:
                // Dungeon mode: the player picks freely, up to 3 own and 1 mercenary card per
                // panel, and the last saved picks are restored from PlayerPrefs.
                isCardClick = false;
                isBossPopup = false;
                LeftBtn.gameObject.SetActiveRecursively(true);
                CenterBtn.gameObject.SetActiveRecursively(false);
                RightBtn.gameObject.SetActiveRecursively(true);
                for (int i = 0; i < button.Length; i++){
                    button[i].gameObject.SetActiveRecursively(true);}

                // The start button is switched off while its sprite names and label are changed
                // and switched on afterwards.
                LeftBtn.enabled = false;
                LeftBtn.normalSprite = "beginning_on";
                LeftBtn.hoverSprite = LeftBtn.pressedSprite = "beginning_off";
                LeftBtn.GetComponentInChildren<UILabel>().enabled = false;
                LeftBtn.enabled = true;
                LeftBtn.transform.localPosition = LEFT_POS_NORMAL;
                LeftBtn.target.MakePixelPerfect();

                uiDraggablePanel.enabled = true;
                maxMyCardCount = NORMAL_MY_CARD_COUNT;
                maxFndCardCount = NORMAL_FND_CARD_COUNT;
                MentSprite.spriteName = "ment_1";
                MentSprite.MakePixelPerfect();
                CardCreate();
                // Restores this mode's saved picks. They are kept only where the same card still
                // sits in the same slot and, for mercenaries, its rental time has not run out.
                GetPlayerPrefs(Card_Selection.NORMAL_CARD_SELECTION);
                break;
            // 보스 선택
            case Card_Selection.BOSS_CARD_SELECTION:
                // Boss mode: the panel switch buttons, the progress points and the side buttons
                // are hidden, and dragging between panels is off. Setting isBossPopup before
                // CardCreate makes cards with 0 HP hidden.
                isCardClick = false;
                isBossPopup = true;
                LeftBtn.gameObject.SetActiveRecursively(false);
                CenterBtn.gameObject.SetActiveRecursively(true);
                RightBtn.gameObject.SetActiveRecursively(false);
                for (int i = 0; i < button.Length; i++){
                    button[i].gameObject.gameObject.SetActiveRecursively(false);}
                for (int i = 0; i < PointSprite.Length; i++) {
                    PointSprite[i].gameObject.gameObject.SetActiveRecursively(false);}

                // Dragging is disabled, so the boss fight uses whichever panel is current when the
                // mode opens.
                uiDraggablePanel.enabled = false;
                maxMyCardCount = BOSS_MY_CARD_COUNT;
                maxFndCardCount = BOSS_FND_CARD_COUNT;
                MentSprite.spriteName = "ment_2";
                MentSprite.MakePixelPerfect();
                CardCreate();
                GetPlayerPrefs(Card_Selection.BOSS_CARD_SELECTION);
                break;

            // PVP mode: taps are blocked, and SettingPVPCard selects every own card and hides
            // mercenaries, so the whole own team fights.
            case Card_Selection.BATTLE_CARD_SELECTION:
                isCardClick = true;
                isBossPopup = false;
                LeftBtn.gameObject.SetActiveRecursively(true);
                CenterBtn.gameObject.SetActiveRecursively(false);
                RightBtn.gameObject.SetActiveRecursively(true);
                MentSprite.spriteName = "ment_3";
                MentSprite.MakePixelPerfect();
                uiDraggablePanel.enabled = true;
                LeftBtn.enabled = false;
                LeftBtn.normalSprite = "battle start_on";
                LeftBtn.hoverSprite = LeftBtn.pressedSprite = "battle start_off";
                LeftBtn.GetComponentInChildren<UILabel>().enabled = false;
                LeftBtn.enabled = true;
                LeftBtn.target.MakePixelPerfect();

                for (int i = 0; i < button.Length; i++){
                    button[i].gameObject.SetActiveRecursively(true);}

                maxMyCardCount = PVP_MY_CARD_COUNT;
                maxFndCardCount = PVP_FND_CARD_COUNT;
                CardCreate();
                SettingPVPCard();
                break;
			// Super boss mode: taps are blocked, and SettingSuperBossCard selects every card
			// except mercenaries whose time has run out. The start button shows the raid fee in
			// gold.
			case Card_Selection.SUPER_BOSS_SELECTION:
				isCardClick = true;
				isBossPopup = false;
				LeftBtn.gameObject.SetActiveRecursively(true);
				CenterBtn.gameObject.SetActiveRecursively(false);
				RightBtn.gameObject.SetActiveRecursively(true);
				for (int i = 0; i < button.Length; i++){
					button[i].gameObject.SetActiveRecursively(true);}
				LeftBtn.enabled = false;
				LeftBtn.normalSprite = "super boss attack_off";
				LeftBtn.hoverSprite = LeftBtn.pressedSprite = "super boss attack_on";
				UILabel btnLabel= LeftBtn.GetComponentInChildren<UILabel>();
				btnLabel.enabled = true;
				btnLabel.transform.localScale = new Vector3(15,15,1);
				btnLabel.transform.localPosition = new Vector3(10,24,1);
				btnLabel.pivot = UIWidget.Pivot.Right;
				// The fee comes from the dungeon table row for the super boss dungeon chosen in
				// CSuperbossResult. The same value is checked against preGold in
				// SuperBossEnterDungeon.
				btnLabel.text = string.Format("{0} Gold", CTables.dungeonTable[CSuperbossResult.selDungeonId].Super_boss_fee);

				LeftBtn.enabled = true;
				LeftBtn.transform.localPosition = LEFT_POS_SUPERBOSS;
				LeftBtn.target.MakePixelPerfect();

				uiDraggablePanel.enabled = true;
				maxMyCardCount = SUPER_MY_BOSS_CARD_COUNT;
				maxFndCardCount = SUPER_FND_BOSS_CARD_COUNT;
				MentSprite.spriteName = "ment_4";
				MentSprite.MakePixelPerfect();
				CardCreate();
				// Hides the super boss menu behind this panel. OnBackClick shows it again.
				if(SuperBossObject!=null) SuperBossObject.SetActiveRecursively(false);
				SettingSuperBossCard();
				break;
        }
        // This forces a label refresh after the restore.
        CardCountCalculate();
    }//

    /// <summary>
    /// 카드를 생성합니다.
    /// </summary>
    private void CardCreate()
    {   // 카드를 생성합니다.
        // Walks every panel and each of its 9 slots. On the first call it instantiates one card
        // per filled slot. On later calls it only refreshes the markers and the existing cards.
        for (int nPanel = 0; nPanel < CUserData.Instance.aryPanelData.Count; nPanel++)
        {   // 패널수 만큼 돌려찌요. ^^ ( 0, 1, 2 )
            List<CGenerateCard> cardList = new List<CGenerateCard>();
            for (int i = 0; i < CARD_COUNT; i++)
            {   // 카드수 만큼입니다. (0~8)
                // A card id of 0 means an empty slot. Empty slots get no border and no card
                // object, so CardObject lists hold only filled slots.
                int cardInfo = CUserData.Instance.aryPanelData[nPanel].GetCardData(i);

                if (cardInfo != 0)
                {   // 슬롯에 카드가셋팅되어있으면, 
                    bool isCreate = false;
                    // The slot's card string marks whose card it is: "M" for the player's own
                    // card, anything else for a mercenary. The same letter goes into the object
                    // name and is tested later by name.
                    if (CUserData.Instance.aryPanelData[nPanel].GetCardStringData(i).Contains("M"))
                    {   // M ( 내카드 )
                        isCreate = true;
                    }
                    else
                    {   // F ( 용병카드 )
                        isCreate = false;
                    }

                    // 셋팅된 슬롯에 액션 보더가 뜨도록.
                    if (isCreate)
                    {
                        // Border children are named by 0-based slot, with an "F" prefix for
                        // mercenaries. For example, a mercenary in slot 4 lights
                        // "FCardPutEffect_4".
                        builder.Remove(0, builder.Length);
                        builder.Append("CardPutEffect_"); builder.Append(i);
                        BorderPlace[nPanel].transform.FindChild(builder.ToString()).gameObject.active = true;
                    }
                    else
                    {
                        builder.Remove(0, builder.Length);
                        builder.Append("FCardPutEffect_"); builder.Append(i);
                        BorderPlace[nPanel].transform.FindChild(builder.ToString()).gameObject.active = true;
                    }

                    // 카드를 생성한다.
                    if (!isCardCreate)
                    {
                        // The first build: an instance of the template is made under the panel's
                        // card place.
                        GameObject paste_Card = (GameObject)GameObject.Instantiate(CardTemplate);   //카드 생성
                        paste_Card.transform.parent = CardPlace[nPanel];                              // 생성된 카드의 위치
                        // CARD_POSITION is a 3×3 grid in row order. Slot index i sits in row i/3,
                        // column i%3. For example, slot 4 lands at (7, 19), the centre.
                        paste_Card.transform.localPosition = CARD_POSITION[i];                           // 카드의 위치값
                        paste_Card.transform.localScale = CARD_SIZE;                                        // 카드의 크기
                        // The name is the card string followed by the 1-based slot. GetCardInfo
                        // later reads the card id at split index 1 and the slot number at index 2,
                        // so this format must stay in step with it.
                        paste_Card.name = string.Format("{0}_{1}", CUserData.Instance.aryPanelData[nPanel].GetCardStringData(i), i + 1);  // 카드의 이름셋팅
                        paste_Card.GetComponent<CGenerateCard>().GenerateCard(cardInfo, false, false);
                        //포션하고 보스전이랑 겹치서 파티션으로 바꿔줌
                        if (isBossPopup) {
                            // The card's data is looked up in the mercenary table first and in the
                            // player's own cards otherwise. A card with 0 HP is hidden so it
                            // cannot be picked for the boss.
                            CCardData fCardData = null;
                            if (CUserData.Instance.aryFriendCardData.ContainsKey(cardInfo))
                                fCardData = CUserData.Instance.aryFriendCardData[cardInfo];
                            else
                                fCardData = CUserData.Instance.aryCardData[cardInfo];

                            if (fCardData.Hp == 0) {
                                paste_Card.GetComponent<CGenerateCard>().SetInvisibleCard(true);
                            }
                        }
                        // Drag-camera is turned off and panel-drag contents is added so dragging
                        // scrolls the panel. Press and drag are routed to OnPressCard and OnDrag.
                        paste_Card.GetComponent<UIDragCamera>().enabled = false;
                        paste_Card.AddComponent<UIDragPanelContents>();
                        paste_Card.GetComponent<UIEventListener>().onPress = OnPressCard;
                        paste_Card.GetComponent<UIEventListener>().onDrag = OnDrag;
                        cardList.Add(paste_Card.GetComponent<CGenerateCard>());
                    }
                    else
                    {
                        // This runs for every filled slot, so all existing cards are unhidden many
                        // times over. In boss mode, cards with 0 HP stay hidden on reuse.
                        foreach (var item in CardObject)
                        {
                            for (int i2 = 0; i2 < CardObject[item.Key].Count; i2++)
                            {
                                bool isDeadCard = false;
                                if (isBossPopup) {
                                    int reuseId = CardObject[item.Key][i2].uniqueID;
                                    CCardData rCardData = CUserData.Instance.aryFriendCardData.ContainsKey(reuseId)
                                        ? CUserData.Instance.aryFriendCardData[reuseId]
                                        : CUserData.Instance.aryCardData[reuseId];
                                    isDeadCard = rCardData.Hp == 0;
                                }
                                CardObject[item.Key][i2].SetInvisibleCard(isDeadCard);
                                // Handlers are assigned again on reused cards, so the panel's
                                // callbacks stay attached across openings.
                                CardObject[item.Key][i2].GetComponent<UIEventListener>().onPress = OnPressCard;
                                CardObject[item.Key][i2].GetComponent<UIEventListener>().onDrag = OnDrag;
                            }
                        }
                    }

                }//if (cardInfo != 0)셋팅된 카드가 있느냐.
            }//for 0 ~ 9

            // Panels are added only on the first build. Later calls reuse the stored lists, so
            // cards added to slots afterwards get no new objects.
            if (!isCardCreate)
            {
                CardObject.Add(nPanel, cardList);
            }
        }//
        // From now on CardCreate only reuses the objects and never instantiates again.
        isCardCreate = true;
    }//

    /// <summary>
    /// 카드클릭 이벤트처리
    /// </summary>
    private void PressedCard()
    {
        // Called each frame. It turns a press held 0.3 seconds or longer into the detail view,
        // unless a deck drag is under way.
        if (isPressed)
        {
            pressedTime += Time.deltaTime;

            if (pressedTime >= 0.3f && cardActiveOne && ! CDragDeck.isDragChangeDeck)
            {
                // A drag clears uniqueId to 0, so a long press that began as a drag never shows
                // the detail view.
                if (uniqueId == 0)
                   return;

                // v_generateCard was already filled with this card in OnPressCard. Here it is only
                // made visible and its buff label refreshed.
                v_generateCard.gameObject.SetActiveRecursively(true);
                v_generateCard.RefreashBuffLabel();

                CCommonSoundManager.Instance.PlayOneShot("ShowPopup");

                int Skill = 0;

                // The skill id is read from the player's own cards first and from mercenary cards
                // otherwise. Skill 0 shows the no-skill marker instead of the skill name and text.
                if (CUserData.Instance.aryCardData.ContainsKey(uniqueId))
                {
                    Skill = CUserData.Instance.aryCardData[uniqueId].skill;
                }
                else
                {
                    Skill = CUserData.Instance.aryFriendCardData[uniqueId].skill;
                }

                if (Skill != 0)
                {
                    v_generateCard.BF_NOSKILL.active = false;
                    v_generateCard.BF_SKILLINFO.enabled = true;
                    v_generateCard.BF_SKILLNAME.enabled = true;
                }
                else
                {
                    v_generateCard.BF_NOSKILL.active = true;
                    v_generateCard.BF_SKILLINFO.enabled = false;
                    v_generateCard.BF_SKILLNAME.enabled = false;
                }

                // Clearing this makes the setup run once per press, even though PressedCard keeps
                // running while the finger stays down.
                cardActiveOne = false;
            }
        }
    }

    /// <summary>
    /// 카드 클릭 이벤트 처리.
    /// </summary>
    /// <param name="go"></param>
    /// <param name="isPressed"></param>
    private void OnPressCard(GameObject go, bool isPressed)
    {
        // On press down it records the card and prepares the detail view. On release a short tap
        // toggles selection, and a long press just closes the view.
        if (isPressed)
        {
            uniqueId = go.GetComponent<CGenerateCard>().uniqueID;
            // The name splits on '_' with the 1-based slot at index 2. For example, a name ending
            // in "_5" gives nTemp 5.
            string[] strTempValue = go.name.Split('_');
            int nTemp = System.Convert.ToInt32(strTempValue[2]);

            // Slots 4 to 9 (the middle and bottom rows) show the detail card at UP_CARD_VECTOR.
            // Slots 1 to 3 (the top row) show it lower, at DOWN_CARD_VECTOR.
            if (nTemp > 3)
            {
                v_generateCard.transform.localPosition = UP_CARD_VECTOR;
            }
            else
            {
                v_generateCard.transform.localPosition = DOWN_CARD_VECTOR;
            }

            v_generateCard.GenerateCard(uniqueId, false, true);

            cardActiveOne = true;
            this.isPressed = true;
        }
        else
        {
            // Release: the detail view always closes. Whether the release counts as a tap depends
            // on the held time, which PressedCard has been adding to.
            v_generateCard.gameObject.SetActiveRecursively(false);
            this.isPressed = false;
            /* 클릭이벤트 */
            if (pressedTime < 0.3f && !CDragDeck.isDragChangeDeck)
            {
                // A tap shorter than 0.3 seconds resets the timer and goes on to the selection
                // toggle.
                pressedTime = 0;


                // 튜토리얼인 경우 막음.
                if (CGlobalvariable.isTutorialUser && CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_02300) 
                {
					return;
                }

                //카드 클릭 이벤트가 차단 되어있는지 확인
                if (isCardClick) {return;}

                // Own-card toggle on the current panel. A card not yet chosen is added if the
                // count is under the limit, and a chosen card is removed.
                if (go.name.Contains("M"))
                {   // M ( 내 카드 )
                    if (uniqueId == 0)
                        return;

                    // With the limit of 3 own cards in dungeon mode and 3 already picked, a fourth
                    // unpicked card falls through both branches and nothing changes.
                    if (currMyCardCount[(int)CCardCombatMenu.panelType] < maxMyCardCount &&
                        !battleUniqueId[(int)CCardCombatMenu.panelType].Contains(GetCardInfo(go.name, 1)))
                    {   // 카드를 선택 한다.
                        // dictionary 에 값을 담는다
                        battleUniqueId[(int)CCardCombatMenu.panelType].Add(GetCardInfo(go.name, 1));

                        //카드 선택 효과
                        // 슬롯 선택 효과
                        SelectEnabledEffect(go);
                        // Records the touched card id for the tutorial on both select and
                        // deselect.
                        CTutorial.selCardIndex= GetCardInfo(go.name, 1); //튜토리얼용
                        
                    }
                    else if (currMyCardCount[(int)CCardCombatMenu.panelType] != 0 && battleUniqueId[(int)CCardCombatMenu.panelType].Contains(GetCardInfo(go.name, 1)))
                    {   //카드를 해제 한다.
                        // dictionary 에 값을 참조하여 때고
                        battleUniqueId[(int)CCardCombatMenu.panelType].Remove(GetCardInfo(go.name, 1));
                        // SelectDisable lowers the count, hides the frame, and shows the other
                        // cards of this kind again.
                        SelectDisable(go);

                        CTutorial.selCardIndex= GetCardInfo(go.name, 1);//튜토리얼용
                    }
                }
                else if(!CDragDeck.isDragChangeDeck)
                {   // F ( 용병 카드 )
                    if (uniqueId == 0)
                        return;

                    // Mercenary toggle. Besides the limit, a mercenary is selectable only while
                    // its rental time, LimitTime, is above 0.
                    if (currFndCardCount[(int)CCardCombatMenu.panelType] < maxFndCardCount
                        && !battleUniqueId[(int)CCardCombatMenu.panelType].Contains(GetCardInfo(go.name, 1)))
                    {
                        // The time is looked up by card id in aryFriendCardTime. A positive value
                        // is needed before the id is added and the effect plays.
                        if (CUserData.Instance.aryFriendCardTime[uniqueId].LimitTime > 0)
                        {
                            battleUniqueId[(int)CCardCombatMenu.panelType].Add(GetCardInfo(go.name, 1));
                            SelectEnabledEffect(go);
                        }
                    }
                    else if (currFndCardCount[(int)CCardCombatMenu.panelType] != 0 && battleUniqueId[(int)CCardCombatMenu.panelType].Contains(GetCardInfo(go.name, 1)))
                    {   //카드를 해제 한다.
                        // dictionary 에 값을 참조하여 때고
                        battleUniqueId[(int)CCardCombatMenu.panelType].Remove(GetCardInfo(go.name, 1));
                        SelectDisable(go);
                    }
                }
                // The tutorial reads the current panel's own-card count after every tap.
                CTutorial.selCardCnt = currMyCardCount[(int)CCardCombatMenu.panelType]; // 튜토리얼용
                
            }
            else
            {
                // The press lasted 0.3 seconds or more, so it was a detail view, not a tap. The
                // press state is cleared.
                uniqueId = 0;
                pressedTime = 0;
            }
        }
    }

    private void OnDrag(GameObject go, Vector2 delta)
    {
        // During a drag the detail view is hidden and the id and timer are cleared. The release
        // then fails the uniqueId check, so the drag never toggles a card.
        if (!delta.Equals(Vector3.zero))
        {
            v_generateCard.gameObject.SetActiveRecursively(false);
            pressedTime = 0;
            uniqueId = 0;
        }
    }

    /// <summary>
    /// 상단 정보창 갱신
    /// </summary>
    private void CardCountCalculate()
    {   // 상단 정보창을 갱신히킵니다.
        // Runs every frame but redraws only when the panel changed or isChangeCount is set, so
        // label and sprite updates do not happen each frame.
        if (curPanelType == (int)CCardCombatMenu.panelType && !isChangeCount) // 배틀대형이 바뀌거나 강제로 한번 갱신해줘야할때
            return;

        curPanelType = (int)CCardCombatMenu.panelType;

        // Labels show the current panel's count over its limit. For example, "2 / 3" means two of
        // three own cards are chosen in dungeon mode.
        MercenaryCardLabel.text = string.Format("{0} / {1}", currFndCardCount[(int)CCardCombatMenu.panelType], maxFndCardCount);
        MyCardLabel.text = string.Format("{0} / {1}", currMyCardCount[(int)CCardCombatMenu.panelType], maxMyCardCount);

        // The current panel's progress point gets the highlighted sprite and its tab button stays
        // on. The other two tabs use the off sprite until hovered or pressed.
        if (CCardCombatMenu.panelType == CCardCombatMenu.PANEL_TYPE.FIRST_TYPE)
        {
            PointSprite[0].spriteName = "choice_progress_line_get_in ";
            PointSprite[1].spriteName = "choice_progress_line_point_off";
            PointSprite[2].spriteName = "choice_progress_line_point_off";
            PointSprite[0].MakePixelPerfect();
            PointSprite[1].MakePixelPerfect();
            PointSprite[2].MakePixelPerfect();

            // The buttons are switched off while their sprite names change and back on afterwards,
            // the same pattern used for LeftBtn.
            button[0].enabled = button[1].enabled = button[2].enabled = false;
            button[0].normalSprite = button[0].hoverSprite = button[0].pressedSprite = "card_dack_tap_on";
            button[1].normalSprite = "card_dack_tap_off";
            button[1].hoverSprite = button[1].pressedSprite = "card_dack_tap_on";
            button[2].normalSprite = "card_dack_tap_off";
            button[2].hoverSprite = button[2].pressedSprite = "card_dack_tap_on";
            button[0].enabled = button[1].enabled = button[2].enabled = true;
        }
        if (CCardCombatMenu.panelType == CCardCombatMenu.PANEL_TYPE.SECOND_TYPE)
        {
            PointSprite[0].spriteName = "choice_progress_line_point_off";
            PointSprite[1].spriteName = "choice_progress_line_get_in ";
            PointSprite[2].spriteName = "choice_progress_line_point_off";
            PointSprite[0].MakePixelPerfect();
            PointSprite[1].MakePixelPerfect();
            PointSprite[2].MakePixelPerfect();

            button[0].enabled = button[1].enabled = button[2].enabled = false;
            button[1].normalSprite = button[1].hoverSprite = button[1].pressedSprite = "card_dack_tap_on";
            button[0].normalSprite = "card_dack_tap_off";
            button[0].hoverSprite = button[0].pressedSprite = "card_dack_tap_on";
            button[2].normalSprite = "card_dack_tap_off";
            button[2].hoverSprite = button[2].pressedSprite = "card_dack_tap_on";
            button[0].enabled = button[1].enabled = button[2].enabled = true;
        }
        if (CCardCombatMenu.panelType == CCardCombatMenu.PANEL_TYPE.THIRD_TYPE)
        {
            PointSprite[0].spriteName = "choice_progress_line_point_off";
            PointSprite[1].spriteName = "choice_progress_line_point_off";
            PointSprite[2].spriteName = "choice_progress_line_get_in ";
            PointSprite[0].MakePixelPerfect();

            PointSprite[1].MakePixelPerfect();
            PointSprite[2].MakePixelPerfect();

            button[0].enabled = button[1].enabled = button[2].enabled = false;
            button[2].normalSprite = button[2].hoverSprite = button[2].pressedSprite = "card_dack_tap_on";
            button[1].normalSprite = "card_dack_tap_off";
            button[1].hoverSprite = button[1].pressedSprite = "card_dack_tap_on";
            button[0].normalSprite = "card_dack_tap_off";
            button[0].hoverSprite = button[0].pressedSprite = "card_dack_tap_on";
            button[0].enabled = button[1].enabled = button[2].enabled = true;
        }
        // Clearing the flag here means the next redraw waits for a new change or a panel switch.
        isChangeCount = false;
    }
    /// <summary>
    /// go 이름 js 자리값을 리턴
    /// </summary>
    /// <param name="name"></param>
    /// <param name="returnId"></param>
    private int GetCardInfo(string name, int returnId)
    {
        // Returns the given '_' separated part of a name as an int. Index 1 is the card id and
        // index 2 is the 1-based slot. A non-numeric part makes Convert.ToInt32 throw.
        string[] temps = name.Split('_');
        return System.Convert.ToInt32(temps[returnId]);
    }

    /// <summary>
    /// 선택 효과가 끝났을때 호출되는 멤버 함수
    /// </summary>
    /// <param name="tween"></param>
    private void OnFinishedEffect(UITweener tween)
    {
        // Fade end callback. Only a fade that reached alpha 0 resets its tween and hides the
        // effect child, so the child can be reused on the next selection.
        if (SelectCardEffect.transform.FindChild(tween.name).GetComponent<TweenAlpha>().alpha == 0)
        {
            SelectCardEffect.transform.FindChild(tween.name).GetComponent<TweenAlpha>().Reset();
            SelectCardEffect.transform.FindChild(tween.name).gameObject.active = false;
        }
    }

    /// <summary>
    /// 사라질때의 효과
    /// </summary>
    /// <returns></returns>
    private IEnumerator FinishEffect(GameObject go)
    {
        // Waits 0.2 seconds of the flash, then fades the effect and marks the card as selected.
        yield return new WaitForSeconds(0.2f);
        SelectCardEffect.transform.FindChild(go.name).GetComponent<TweenAlpha>().Play(true);
        SelectCardEffect.transform.FindChild(go.name).GetComponent<TweenAlpha>().onFinished = OnFinishedEffect;
        // go is the effect child named "Place_Select_n". For example, "Place_Select_5" gives slot
        // index 4, whose card id on the current panel is then looked up.
        int cardPosition = GetCardInfo(go.name, 2) - 1;
        int uniqueId = CUserData.Instance.aryPanelData[(int)CCardCombatMenu.panelType].GetCardData(cardPosition);
        for (int i = 0; i < CardObject[(int)CCardCombatMenu.panelType].Count; i++)
        {
            if (GetCardInfo(CardObject[(int)CCardCombatMenu.panelType][i].name, 1) == uniqueId)
            {
                // isEffect is false because SelectEnabledEffect already raised the count. This
                // call draws the selection frame and turns the card's collider back on.
                SelectEnabled(CardObject[(int)CCardCombatMenu.panelType][i].gameObject,(int)CCardCombatMenu.panelType,false);
            }
        }
    }

    /// <summary>
    /// 카드 선택시의 이펙트 효과
    /// </summary>
    /// <param name="go"></param>
    private void SelectEnabledEffect(GameObject go)
    {   // 슬롯 선택 이펙트
        // 카드 선택
        go.GetComponent<BoxCollider>().enabled = false;

        // The card's collider was turned off just above and stays off until FinishEffect calls
        // SelectEnabled, so the card cannot be tapped again mid-effect.
        CCommonSoundManager.Instance.PlayOneShot("CardSelect");

        if (go.name.Contains("M"))
        {   // M ( 내카드 )
            // The count rises here, at once, not after the effect, so CardCountCalculate and the
            // limit checks see the new value straight away.
            if (currMyCardCount[(int)CCardCombatMenu.panelType] < maxMyCardCount)
            {   // 선택할수 있는 카드가 남아 있을경우
                currMyCardCount[(int)CCardCombatMenu.panelType]++;
                SelectEnabledEffectScript(go);
            }
            else
            {   // 다이상 선택할수 있는 카드 없을경우
                return;
            }
        }
        else
        {   // F ( 용병카드 )
            if (currFndCardCount[(int)CCardCombatMenu.panelType] < maxFndCardCount)
            {   // 선택할수 있는 카드가 남아 있을경우
                currFndCardCount[(int)CCardCombatMenu.panelType]++;
                SelectEnabledEffectScript(go);
            }
            else
            {   // 다이상 선택할수 있는 카드 없을경우
                return;
            }
        }

    }
    /// <summary>
    /// 이펙트 액션 만 넣어준 스크립트
    /// </summary>
    /// <param name="go"></param>
    private void SelectEnabledEffectScript(GameObject go)
    {
        // The flash child is found by the 1-based slot from the card's name and shown with its
        // fade tween held off. The coroutine starts the fade 0.2 seconds later.
        builder.Remove(0, builder.Length);
        builder.Append("Place_Select_"); builder.Append(GetCardInfo(go.name, 2));
        SelectCardEffect.transform.FindChild(builder.ToString()).gameObject.active = true;
        SelectCardEffect.transform.FindChild(builder.ToString()).GetComponent<TweenAlpha>().enabled = false;
        StartCoroutine(FinishEffect(SelectCardEffect.transform.FindChild(builder.ToString()).gameObject));
    }

    /// <summary>
    /// 카드 선택시 카드 그림을 변경해주는 부분
    /// </summary>
    /// <param name="go"></param>
    private void SelectEnabled(GameObject go, int currPanel, bool isEffect)
    {   // 슬롯 선택
        // Draws the selection frame for a card on the given panel. isEffect true also raises the
        // count, which is used when restoring or fixing a selection. False is used after the tap
        // effect, when the count has already risen.
        if (go.name.Contains("M"))
        {   // M ( 내카드 )
            if (currMyCardCount[currPanel] <= maxMyCardCount)
            {   // 선택할수 있는 카드가 남아 있을경우
                if (isEffect)
                {
                    currMyCardCount[currPanel]++;
                }
                builder.Remove(0, builder.Length);
                builder.Append("Place_Select_"); builder.Append(GetCardInfo(go.name, 2));
                SelectCardDisplay[currPanel].transform.FindChild(builder.ToString()).gameObject.active = true;
                SelectCardDisplay[currPanel].transform.FindChild(builder.ToString()).GetComponent<TweenAlpha>().Play(true);
                go.GetComponent<BoxCollider>().enabled = true;

                // Reaching the limit hides every unselected card of the same kind on that panel.
                // For example, the third own card in dungeon mode hides the remaining own cards.
                if (currMyCardCount[currPanel] == maxMyCardCount)
                {   //내카드가 최대로 원하는 만큼 설정
                    foreach (CGenerateCard cardInfo in CardObject[currPanel])
                    {   // 선택하지않은 내카드 보더 안보이게 해줍니다.
                        if (!battleUniqueId[currPanel].Contains(cardInfo.uniqueID) && cardInfo.name.Contains("M"))
                        {
                            cardInfo.SetInvisibleCard(true);
                        }
                    }
                }
            }
        }
        else
        {   // F ( 용병카드 )
            if (currFndCardCount[currPanel] <= maxFndCardCount)
            {   // 선택할수 있는 카드가 남아 있을경우
                if (isEffect)
                {
                    currFndCardCount[currPanel]++;
                }
                builder.Remove(0, builder.Length);
                builder.Append("Place_Select_"); builder.Append(GetCardInfo(go.name, 2));
                SelectCardDisplay[currPanel].transform.FindChild(builder.ToString()).gameObject.active = true;
                SelectCardDisplay[currPanel].transform.FindChild(builder.ToString()).GetComponent<TweenAlpha>().Play(true);
                go.GetComponent<BoxCollider>().enabled = true;

                // Same as the own-card case, but for mercenaries, matched by "F" in the name.
                if (currFndCardCount[currPanel] == maxFndCardCount)
                {   //용병카드가 최대로 원하는 만큼 설정
                    foreach (CGenerateCard cardInfo in CardObject[currPanel])
                    {   // 선택하지않은 용병카드 보더 안보이게 해줍니다.
                        if (!battleUniqueId[currPanel].Contains(cardInfo.uniqueID) && cardInfo.name.Contains("F"))
                        {
                            cardInfo.SetInvisibleCard(true);
                        }
                    }
                }
            }
        }
        // Lets CardCountCalculate show the new count on its next run.
        isChangeCount = true;
    }
    /// <summary>
    /// 카드 선택 해제시 처리
    /// </summary>
    /// <param name="go"></param>
    private void SelectDisable(GameObject go)
    {   // 슬롯 선택 해제
        // Deselects a card on the current panel. It does nothing if that kind's count is already
        // 0.
        CCommonSoundManager.Instance.PlayOneShot("BtnClick");
        if (go.name.Contains("M"))
        {   // M ( 내카드 )
            if (currMyCardCount[(int)CCardCombatMenu.panelType] != 0)
            {
                // The frame's fade is reset and its alpha set to 0 before it is hidden, so a later
                // selection fades in from clear.
                currMyCardCount[(int)CCardCombatMenu.panelType]--;
                builder.Remove(0, builder.Length);
                builder.Append("Place_Select_"); builder.Append(GetCardInfo(go.name, 2));
                SelectCardDisplay[(int)CCardCombatMenu.panelType].transform.FindChild(builder.ToString()).GetComponent<TweenAlpha>().Reset();
                SelectCardDisplay[(int)CCardCombatMenu.panelType].transform.FindChild(builder.ToString()).GetComponent<TweenAlpha>().alpha = 0;
                SelectCardDisplay[(int)CCardCombatMenu.panelType].transform.FindChild(builder.ToString()).gameObject.active = false;
                // Every card of this kind is shown again, because the panel is back under its
                // limit. Cards with 0 HP stay hidden.
                foreach (CGenerateCard cardInfo in CardObject[(int)CCardCombatMenu.panelType])
                {
                    if (cardInfo.name.Contains("M"))
                    {
                        CCardData fCardData = null;

                        if (CUserData.Instance.aryFriendCardData.ContainsKey(cardInfo.uniqueID))
                            fCardData = CUserData.Instance.aryFriendCardData[cardInfo.uniqueID];
                        else
                            fCardData = CUserData.Instance.aryCardData[cardInfo.uniqueID];

                        if (fCardData.Hp != 0)
                            cardInfo.SetInvisibleCard(false);
                    }
                }
            }
        }
        else
        {   // F ( 용병카드 )
            if (currFndCardCount[(int)CCardCombatMenu.panelType] != 0)
            {
                currFndCardCount[(int)CCardCombatMenu.panelType]--;
                builder.Remove(0, builder.Length);
                builder.Append("Place_Select_"); builder.Append(GetCardInfo(go.name, 2));
                SelectCardDisplay[(int)CCardCombatMenu.panelType].transform.FindChild(builder.ToString()).gameObject.active = false;
                foreach (CGenerateCard cardInfo in CardObject[(int)CCardCombatMenu.panelType])
                {
                    if (cardInfo.name.Contains("F"))
                    {
                        CCardData fCardData = null;

                        if (CUserData.Instance.aryFriendCardData.ContainsKey(cardInfo.uniqueID))
                            fCardData = CUserData.Instance.aryFriendCardData[cardInfo.uniqueID];
                        else
                            fCardData = CUserData.Instance.aryCardData[cardInfo.uniqueID];

                        if (fCardData.Hp != 0)
                            cardInfo.SetInvisibleCard(false);
                    }
                }
            }
        }
        isChangeCount = true;
    }
    /// <summary>
    /// 데이터 저장
    /// </summary>
    private void SetPlayerPrefs(Card_Selection csl)
    {
        // Saves the current panel's picks and rebuilds SelectCardPosition, the 0-based slot list
        // sent to the server. Super boss mode fills the list but writes nothing to PlayerPrefs.
        string mode = string.Empty;
        switch (csl)
        {
            case Card_Selection.NORMAL_CARD_SELECTION:
                mode = "NormalBattle";
                break;
            case Card_Selection.BOSS_CARD_SELECTION:
                mode = "BossBattle";
                break;
            case Card_Selection.SUPER_BOSS_SELECTION:
                //슈퍼보스는 선택할때마다 항상 카드셋팅이 바껴서 저장 할 필요가 없음
                break;
        }
        // Rebuilt from scratch. Slots are added in slot order, so the server list is ascending,
        // for example [0, 3, 4].
        CUserData.Instance.SelectCardPosition.Clear();
        for (int i = 0; i < CARD_COUNT; i++)
        {
            // For super boss mode no key is built here, and the HasKey check is skipped through
            // its own mode test.
            if (csl != Card_Selection.SUPER_BOSS_SELECTION) //슈퍼 보스는 저장 x
            {
                builder.Remove(0, builder.Length);
                builder.Append(string.Format("{0}_{1}_{2}_{3}", CUserData.Instance.userId, mode,
                                            (int)CCardCombatMenu.panelType, i));
            }

            // Every old key for this panel and slot is deleted first, so a card deselected since
            // the last save is no longer restored.
            if (PlayerPrefs.HasKey(builder.ToString()) && csl!= Card_Selection.SUPER_BOSS_SELECTION)
            {
                PlayerPrefs.DeleteKey(builder.ToString());
            }
            // A slot is saved when its current card id is among the panel's picks. The value
            // stored is that card id.
            if (battleUniqueId[(int)CCardCombatMenu.panelType].Contains(CUserData.Instance.aryPanelData[(int)CCardCombatMenu.panelType].GetCardData(i)))
            {
                builder.Remove(0, builder.Length);
                builder.Append(string.Format("{0}_{1}_{2}_{3}", CUserData.Instance.userId, mode,
                                            (int)CCardCombatMenu.panelType, i));
                if (!CUserData.Instance.SelectCardPosition.Contains(i)) {
                    CUserData.Instance.SelectCardPosition.Add(i);
                }

                if (csl != Card_Selection.SUPER_BOSS_SELECTION)
                {
                    PlayerPrefs.SetInt(builder.ToString(), CUserData.Instance.aryPanelData[(int)CCardCombatMenu.panelType].GetCardData(i));
                }
            }
        }
    }

    /// <summary>
    /// 저장된 데이터 체크 및 적용.
    /// </summary>
    private void GetPlayerPrefs(Card_Selection csl)
    {

        // Rebuilds battleUniqueId for all three panels from PlayerPrefs and then redraws the saved
        // picks. Only dungeon and boss modes call it, so the mode string is always set.
        string mode = string.Empty;
        switch (csl)
        {
            case Card_Selection.NORMAL_CARD_SELECTION:
                mode = "NormalBattle";
                break;
            case Card_Selection.BOSS_CARD_SELECTION:
                mode = "BossBattle";
                break;
        }

        for (int j = 0; j < 3; j++)
        {
            List<int> List = new List<int>();
            for (int z = 0; z < CARD_COUNT; z++)
            {
                builder.Remove(0, builder.Length);
                // The key is userId_mode_panel_slot. For example, user "abc", dungeon mode, panel
                // 1, slot 4 gives "abc_NormalBattle_1_4".
                builder.Append(string.Format("{0}_{1}_{2}_{3}", CUserData.Instance.userId, mode, j, z));
                if (PlayerPrefs.HasKey(builder.ToString()))
                {
                    string[] temp = builder.ToString().Split('_');

                    // The slot and panel are read back from the key's own parts, so the card now
                    // in that slot can be compared with the saved one.
                    int location = CUserData.Instance.aryPanelData[j].GetCardData(System.Convert.ToInt32(temp[3]));
                    if (j == System.Convert.ToInt32(temp[2]))
                    {
                        if (CUserData.Instance.aryFriendCardTime.ContainsKey(location))
                        {
                            // A mercenary whose rental has run out is not restored, even if it is
                            // still in the slot.
                            if (CUserData.Instance.aryFriendCardTime[location].LimitTime <= 0) {
                                continue;
                            }
                        }
                        // A saved id is kept only if that same card still sits in that slot. A
                        // moved or replaced card drops out of the restore.
                        if (CUserData.Instance.aryPanelData[j].GetCardData(System.Convert.ToInt32(temp[3])) == PlayerPrefs.GetInt(builder.ToString()))
                        {
                            List.Add(PlayerPrefs.GetInt(builder.ToString()));
                        }
                    }
                }
            }
            // Tutorial users get every panel's list emptied, so no saved pick is restored.
            if (CGlobalvariable.isTutorialUser)
            {   //일단 4를 파티에 넣어 놓긴 하지만 보이지 않기 때문에 강제로 pre데이터를 지워줌..
                    List.Clear();
                    battleUniqueId.Add(j, List);
            }
            else
            {
                battleUniqueId.Add(j, List);
            }
        }

        //슬롯에 셋팅된 내용 불러오기
        foreach (var item in CardObject)
        {
            // Each restored pick is drawn and counted on its own panel through SelectEnabled with
            // isEffect true.
            for (int i = 0; i < CardObject[item.Key].Count; i++)
            {
                if (battleUniqueId[item.Key].Contains(CardObject[item.Key][i].uniqueID))
                {
                    SelectEnabled(CardObject[item.Key][i].gameObject, item.Key, true);
                }
            }
        }

    }//GetPlayerPrefs()

    /// <summary>
    /// 슈퍼보스 진입시 카드 설정값 불러오기
    /// </summary>
    private void SettingSuperBossCard()
    {
        // Fixes the super boss selection: every card on each panel, except mercenaries whose
        // rental has run out.
        foreach (var item in CardObject)
        {
            List<int> cardlist = new List<int>();	
            for (int i = 0; i < item.Value.Count; i++)
            {
				int cardlocation = item.Value[i].uniqueID;
				
				// An id of 0 returns from the whole method, not just this panel, so panels after
				// it get no battleUniqueId entry.
				if (cardlocation == 0) //카드가 없음
					return;

				if(CUserData.Instance.aryFriendCardTime.ContainsKey(cardlocation)){
					if (CUserData.Instance.aryFriendCardTime[cardlocation].LimitTime <= 0) {
						continue;
					}
				}
                cardlist.Add(item.Value[i].uniqueID);
            }

            // Add throws if the key exists, which is why CardSelection clears battleUniqueId
            // first.
            battleUniqueId.Add(item.Key, cardlist);

            // Each picked card is shown again and counted with isEffect true. When the own or
            // mercenary limit is reached, SelectEnabled hides the rest of that kind.
            for (int i = 0; i < cardlist.Count; i++)
            {
                for (int j = 0; j < item.Value.Count; j++)
                {
                    if (item.Value[j].uniqueID.Equals(cardlist[i]))
                    {
                        item.Value[j].SetInvisibleCard(false);
                        SelectEnabled(item.Value[j].gameObject, item.Key, true);
                    }
                }
            }
        }

    }

    /// <summary>
    /// PVP 진입시 고정된 카드 셋팅 불러오기.
    /// </summary>
    private void SettingPVPCard()
    {
        // Fixes the PVP selection: all own cards on each panel are picked and every mercenary is
        // hidden.
        foreach (var item in CardObject)
        {

            List<int> cardlist = new List<int>();
            for (int i = 0; i < item.Value.Count; i++)
            {
                if (item.Value[i].name.Contains("M"))
                {
                    cardlist.Add(item.Value[i].uniqueID);
                }
                else
                {
                    item.Value[i].SetInvisibleCard(true);
                }
            }

            // Each panel gets exactly one entry here, so a panel in CardObject has its list before
            // SelectEnabled reads it.
            battleUniqueId.Add(item.Key, cardlist);

            for (int i = 0; i < cardlist.Count; i++)
            {
                for (int j = 0; j < item.Value.Count; j++)
                {
                    if (item.Value[j].uniqueID.Equals(cardlist[i]))
                    {
                        item.Value[j].SetInvisibleCard(false);
                        SelectEnabled(item.Value[j].gameObject, item.Key, true);
                    }
                }
            }
        }

    }

    /// <summary>
    /// 선택 보드 초기화
    /// </summary>
    private void InitIcon()
    {
        // 처음 카드 셋팅할때 파티 이펙트 보더 지워주기
        for (int i = 0; i < 3; i++)
        {   // 파티 이펙트 초기화
            // Loops over the three panels. BorderPlace and SelectCardDisplay are reset per panel,
            // and the shared SelectCardEffect children are reset on each pass.
            for (int j = 0; j < BorderPlace[i].transform.childCount; j++)
            {
                BorderPlace[i].transform.GetChild(j).gameObject.active = false;
            }
            // 셀릭트 카드 보더 초기화
            for (int j = 0; j < SelectCardDisplay[i].transform.childCount; j++)
            {
                SelectCardDisplay[i].transform.GetChild(j).gameObject.active = false;
            }
            // 셀릭트 카드 이펙트 초기화
            for (int j = 0; j < SelectCardEffect.transform.childCount; j++)
            {
                // Alpha is set to 1 before the reset and the tween is disabled, so the next
                // selection flash starts fully visible and does not fade until FinishEffect plays
                // it.
                SelectCardEffect.transform.GetChild(j).GetComponent<TweenAlpha>().alpha = 1;
                SelectCardEffect.transform.GetChild(j).GetComponent<TweenAlpha>().Reset();
                SelectCardEffect.transform.GetChild(j).GetComponent<TweenAlpha>().enabled = false;
                SelectCardEffect.transform.GetChild(j).gameObject.active = false;
            }
        }//for
    }



    #region CallBackEvent

    /// <summary>
    /// 뒤로가기 버튼 클릭시 호출될 함수.
    /// </summary>
    private void OnBackClick()
    {
        // Tutorial users cannot leave the panel.
        if (CGlobalvariable.isTutorialUser){ //Tutorial 에서만 막음
            return;
        }
        isClosePanel = true;
        //슈퍼보스 인경우 메뉴 다시 보이도록
        if (cardSelect == Card_Selection.SUPER_BOSS_SELECTION && SuperBossObject != null) {
            // Shows the super boss menu again, since CardSelection hid it when entering that mode.
            SuperBossObject.SetActiveRecursively(true);
        }
        // Plays the scale tween in reverse. OnFinish hides the panel when it ends.
        tweenScale.onFinished = OnFinish;
        tweenScale.Play(false);
    }

    private void OnFinish(UITweener tween)
    {
        // Runs at the end of any scale tween but hides the panel only when the scale is one half,
        // the end point of the reverse play. Multi-touch is turned back on here.
        if (transform.localScale == Vector3.one / 2)
        {
            isVisible = false;
            Input.multiTouchEnabled = true;
            gameObject.SetActiveRecursively(false);
        }
    }


    /// <summary>
    /// 던전 시작 버튼 클릭시 호출될 함수
    /// </summary>
    private void OnClickDungeonStart()
    {   // 일단 이팩트가 완료되었을때 처리하면된다.
        // Tutorial: fewer than 2 own cards shows a popup, but control goes on to the step check.
        // Play continues only at tutorial step MSG_02300.
        if (CGlobalvariable.isTutorialUser)
        {
            if (currMyCardCount[(int)CCardCombatMenu.panelType] < 2)
            {   // 2장 이상 무조건 선택...
                CImagePopup.ShowPopup("dungeon_card_enough", CImagePopup.POPUP_TYPE.CONFIRM);
            }
            if (CTutorialType.tutorialMsg != CTutorialType.TUTORIAL_MSG.MSG_02300)
            {
                return;
            }
        }

        // PVP only sets isBattleStart. The entry itself is read from that flag.
        if (cardSelect == Card_Selection.BATTLE_CARD_SELECTION)
        {       // pvp
            isBattleStart = true;
        }
        else if (cardSelect == Card_Selection.SUPER_BOSS_SELECTION)
        {
			// Super boss: the fee confirm popup opens, and SuperBossEnterDungeon handles the
			// answer once it closes.
			string message = string.Format(Localization.instance.Get("superboss_payment_message"), CTables.dungeonTable[CSuperbossResult.selDungeonId].Super_boss_fee);
            isSuperbossEnter = true;
            CImagePopup.ShowPopup(message, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
        }
        else
        {
            // Dungeon entry needs at least 2 own cards on the current panel. The picks are saved
            // and slot positions built before the server request that sends them.
            if (currMyCardCount[(int)CCardCombatMenu.panelType] >= 2)
            {   // 2장이상 선택하면 게임 진입이 가능하다.
                SetPlayerPrefs(Card_Selection.NORMAL_CARD_SELECTION);
                // The first floor of the chosen dungeon becomes the target floor sent as floorid.
                CUserData.Instance.dungeonSelectFloor = CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Floor1_id.id;
                EnterDungeonServerCommunication();
            }
            else
            {
                CImagePopup.ShowPopup("dungeon_card_enough", CImagePopup.POPUP_TYPE.CONFIRM);
            }
        }
    }

    /// <summary>
    /// 보스 도전 버튼 클릭시 호출될 함수.
    /// </summary>
    private void OnClickBossBattleStart()
    {
        // Tutorial: fewer than 2 own cards stops with a popup. Otherwise play continues only at
        // step MSG_04100, and the tutorial view is closed.
        if (CGlobalvariable.isTutorialUser) {
            if (currMyCardCount[(int)CCardCombatMenu.panelType] < 2) {
                CImagePopup.ShowPopup("dungeon_card_boss_enough", CImagePopup.POPUP_TYPE.CONFIRM);
                return;
            } else if (CTutorialType.tutorialMsg != CTutorialType.TUTORIAL_MSG.MSG_04100) {
                return;
            }
            CTutorial.isCloseView = true;
        }

        // Boss entry also needs at least 2 own cards. The picks are saved and a loading circle is
        // shown.
        if (currMyCardCount[(int)CCardCombatMenu.panelType] >= 2) {
            SetPlayerPrefs(Card_Selection.BOSS_CARD_SELECTION);

            CLoadingCircle.Instance.ShowLoadingCircle();
            CDungeonProcessData.Instance.isOpenBlackBg = false;
        } else {
            CImagePopup.ShowPopup("dungeon_card_boss_enough", CImagePopup.POPUP_TYPE.CONFIRM);
        }
    }

    /// <summary>
    /// 파티 선택1 버튼 클릭시 호출될 함수.
    /// </summary>
    private void OnClickFirst()
    {
        // Each tab only changes the shared panel type. CardCountCalculate notices the change on
        // the next frame and redraws. Tutorial users cannot switch.
        if (CGlobalvariable.isTutorialUser) return; // 파티전환 막기
        CCardCombatMenu.panelType = CCardCombatMenu.PANEL_TYPE.FIRST_TYPE;
    }

    /// <summary>
    /// 파티 선택2 버튼 클릭시 호출될 함수.
    /// </summary>
    private void OnClickSecond()
    {
        if (CGlobalvariable.isTutorialUser) return; // 파티전환 막기
        CCardCombatMenu.panelType = CCardCombatMenu.PANEL_TYPE.SECOND_TYPE;
    }

    /// <summary>
    /// 파티 선택3 버튼 클릭시 호출될 함수.
    /// </summary>
    private void OnClickThird()
    {
        if (CGlobalvariable.isTutorialUser)
            return; // 파티전환 막기
        CCardCombatMenu.panelType = CCardCombatMenu.PANEL_TYPE.THIRD_TYPE;
    }
    #endregion
    /// <summary>
    /// 던전루트으로 던전들어가기 버튼을 눌렀을때 갯수 체크
    /// </summary>
    private void EnterDungeonServerCommunication()
    {
        // Finds a coupon item the player owns whose id matches any dungeon's couponId. The break
        // leaves only the inner loop, so the last match in ItemDic wins.
        foreach (KeyValuePair<int, int> pair in CUserData.Instance.ItemDic)
        {
            for (int i = 0; i < CUserData.Instance.DungeonDataList.Count; i++)
            {
                // 인벤토리에 아이템으로 바꾸에 가능할 경우
                if (pair.Key == CUserData.Instance.DungeonDataList[i].couponId)
                {
                    ItemKey = pair.Key;
                    break;
                }
            }
        }
        // Only the selected dungeon's entry is acted on. Its limit_time picks the path: the -1000
        // fee popup, direct entry, the coupon offer, or the 406 fee popup.
        foreach (CDungeonData dungeonInfo in CUserData.Instance.DungeonDataList)
        {
            if (dungeonInfo.id == CUserData.Instance.dungeonSelectNum)
            {
                if (CUserData.Instance.superBossData.ContainsKey(CUserData.Instance.dungeonSelectNum))
                {
                    CDungeonProcessData.Instance.isSuperBoss = true;
                }

                // A limit_time of -1000 opens the 407 popup with the dungeon name and fee.
                // paymentFeeCheck lets DungeonLimitTime pay on confirm.
                if (dungeonInfo.limit_time == -1000)
                {   // 타임 초과로 별차감
                    CImagePopup.ShowPopup(string.Format(Localization.instance.Get("dungeon_error_407"), CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Name, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee), CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
                    paymentFeeCheck = true;
                    break;
                }
                else if (dungeonInfo.limit_time == 0)
                {   // 던전 입장 가능
                    // Free entry: the pre-entry packet goes out without enterfee, and
                    // DungeonOpenSucces waits for the answer.
                    enterSucces = true;
                    int panelType = (int)CCardCombatMenu.panelType;
                    CSendPacket.Instance.AddPacketDatas("action", "enterfloor_pre");
                    CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                    // The dungeon id is padded to four digits. For example, 12 is sent as "0012".
                    CSendPacket.Instance.AddPacketDatas("dungeonid", string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum));
                    CSendPacket.Instance.AddPacketDatas("floorid", System.Convert.ToString(CUserData.Instance.dungeonSelectFloor));
                    CSendPacket.Instance.AddPacketDatas("battleset", System.Convert.ToString(panelType));
                    builder.Remove(0, builder.Length);
                    // The slot positions are joined with commas and no trailing comma. For
                    // example, [0, 3, 4] becomes "0,3,4".
                    for (int i = 0; i < CUserData.Instance.SelectCardPosition.Count; i++) {
                        builder.Append(CUserData.Instance.SelectCardPosition[i]);
                        if (i != CUserData.Instance.SelectCardPosition.Count-1) {
                            builder.Append(",");                        
                        }

                    }
                    CSendPacket.Instance.AddPacketDatas("selectslot", builder.ToString());
                    CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_ENTER_FLOOR_PRE, true);
                    // Started by name, a string-based coroutine call, so the method name must stay
                    // as written.
                    StartCoroutine("DungeonOpenSucces");
                    break;
                }

                // If the coupon is held with a count of at least 1, the player is offered the
                // coupon before any fee.
                if (CUserData.Instance.ItemDic.ContainsKey(ItemKey) && CUserData.Instance.ItemDic[ItemKey] >= 1)
                {
                    string message = string.Format(Localization.instance.Get("item_dungeon_coupon_message"), CTables.itemsTables[ItemKey].name, CUserData.Instance.ItemDic[ItemKey]);
                    CImagePopup.ShowPopup(message, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
                    isItemUseCheck = true;
                    break;
                }
                // With no coupon, the 406 fee popup opens instead.
                CImagePopup.ShowPopup(string.Format(Localization.instance.Get("dungeon_error_406"), CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Name, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee), CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
                paymentFeeCheck = true;
                break;
            }
        }
    }

    /// <summary>
    /// 슈퍼보스 nn G차감후 입장 스크립트
    /// </summary>
    private void SuperBossEnterDungeon()
    {
        // Runs while the super boss confirm is pending. It acts only after the popup has closed,
        // and then clears the flag whatever the answer.
        if (isSuperbossEnter == false)
            return;

        if (isSuperbossEnter && !CImagePopup.isVisible)
        {
            // Gold is checked before the answer, so too little gold shows the gold error even if
            // the player cancelled.
            if (CUserData.Instance.preGold < CTables.dungeonTable[CSuperbossResult.selDungeonId].Super_boss_fee) {
                CImagePopup.ShowPopup("card_pull_gold_err", CImagePopup.POPUP_TYPE.CONFIRM);
            } else if (CImagePopup.isConfirmPress) {
				
				string sbossraididx = string.Empty;
				// Pending packet data is cleared before the join request, so nothing queued
				// earlier rides along.
				CSendPacket.Instance.packetDatas.Clear();
				CSendPacket.Instance.AddPacketDatas("action", "joinsuperboss");
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId.ToString());
				//idx 받아 오기
				if (Application.loadedLevelName.Equals("DungeonListScene"))
				{
					// The raid index comes from the dungeon list's super boss data when the
					// request is made from DungeonListScene, and from CSuperbossResult otherwise.
					CGlobalvariable.SuperBossData temp = CUserData.Instance.superBossData[CSuperbossResult.selDungeonId];
					sbossraididx = temp.raidIdx.ToString();
				}
				else
				{
					sbossraididx = CSuperbossResult.curSBossRaidIdx.ToString();
				}
				CSendPacket.Instance.AddPacketDatas("sbossraididx", sbossraididx);
				CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_JOIN, true);
			}
			isSuperbossEnter = false;

        }


    }

    /// <summary>
    /// 슈퍼보스 던전 시작시 서버 통신 완료되면 화면 전환
    /// </summary>
    private void SBServerComplete()
    {
        // After the join succeeds, this saves the slot positions with the super boss mode (no
        // PlayerPrefs write), switches the battle type and loads BattleScene once.
        if (!isSeverSBConnect)
            return;

        if (!CLoadingCircle.Instance.IsShowCircle() && !CImagePopup.isVisible && isSeverSBConnect)
        {
            // Fills SelectCardPosition for the battle. It must run before the scene load.
            SetPlayerPrefs(Card_Selection.SUPER_BOSS_SELECTION);
            CGlobalvariable.battleType = CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE; //배틀타입 슈퍼보스로 바꿔주기
            StartCoroutine(CUtil.AsyncLoadLevel("BattleScene"));
            isSeverSBConnect = false;
        }
    }

    /// <summary>
    /// 슈퍼보스 결과 페이지에서 확인 버튼을 눌렀을 경우
    /// </summary>
    private void CompleteSBServerComplete()
    {
        // Runs after the super boss result popup.
        if (!isSBComplete)
            return;

        // isSBComplete is cleared once the load starts, so the load starts only once.
        if (!CLoadingCircle.Instance.IsShowCircle() && !CImagePopup.isVisible && isSBComplete && CImagePopup.isConfirmPress)
        {
            // The flag is cleared right after the load starts, so later frames do not start a
            // second load.
            StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
            isSBComplete = false;
        }
    }
    /// <summary>
    /// 던전 시작시 체크 비용 남아있으니 계속하겠어?
    /// </summary>
    private void DungeonLimitTime()
    {
        // Handles the answers to the coupon and fee popups raised by
        // EnterDungeonServerCommunication and DungeonOpenSucces.
        if (isItemUseCheck && CImagePopup.isConfirmPress)
        {   // 체크 비용 남아 있으니 계속할꺼야?
            isItemUseCheck = false;
            enterSucces = true;

            // Entry pays with the coupon item. isItemUse makes DungeonOpenSucces decrement the
            // item count after the entry succeeds.
            isItemUse = true;
            int panelType = (int)CCardCombatMenu.panelType;

            CSendPacket.Instance.AddPacketDatas("action", "enterfloor_pre");
            CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
            CSendPacket.Instance.AddPacketDatas("dungeonid", string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum));
            CSendPacket.Instance.AddPacketDatas("floorid", System.Convert.ToString(CUserData.Instance.dungeonSelectFloor));
            // Besides the usual fields, this request carries the dungeon's fee as enterfee and the
            // coupon as itemid.
            CSendPacket.Instance.AddPacketDatas("enterfee", System.Convert.ToString(CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee));
            CSendPacket.Instance.AddPacketDatas("battleset", System.Convert.ToString(panelType));
            CSendPacket.Instance.AddPacketDatas("itemid", System.Convert.ToString(ItemKey));
            builder.Remove(0, builder.Length);
            for (int i = 0; i < CUserData.Instance.SelectCardPosition.Count; i++) {
                builder.Append(CUserData.Instance.SelectCardPosition[i]);
                if (i != CUserData.Instance.SelectCardPosition.Count - 1) {
                    builder.Append(",");
                }
                
            }
            CSendPacket.Instance.AddPacketDatas("selectslot", builder.ToString());
            CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_ENTER_FLOOR_PRE, true);
            StartCoroutine("DungeonOpenSucces");
        }
        else if (isItemUseCheck && !CImagePopup.isVisible)
        {
            // A closed coupon popup leads on to the fee popups. Two popups are shown in a row, and
            // paymentFeeCheck then waits for the answer to the one that ends up shown.
            CImagePopup.ShowPopup(string.Format(Localization.instance.Get("dungeon_error_406"), CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Name, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee), CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
            CImagePopup.ShowPopup(string.Format(Localization.instance.Get("dungeon_error_407"), CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Name, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee), CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
            paymentFeeCheck = true;
            isItemUseCheck = false;
        }

        // On a confirmed fee popup, the star balance is checked first. Too few stars opens the
        // lack-of-stars popup and sets isEnoughTear for the shop path in Update.
        if (paymentFeeCheck && CImagePopup.isConfirmPress)
        {
            paymentFeeCheck = false;
            // For example, a fee of 5 with 3 stars in preStar shows "lackofstar" and no request is
            // sent.
            if (CUserData.Instance.preStar < CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee)
            {
                CImagePopup.ShowPopup("lackofstar", CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
                isEnoughTear = true;
                return;
            }

            // Which fee popup was answered is found by comparing its text with the formatted 406
            // and 407 messages. Both send the same paid entry request.
            if (CImagePopup.LabelPopupMsg.text.Equals(string.Format(Localization.instance.Get("dungeon_error_406"), CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Name, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee)))
            {
                enterSucces = true;
                int panelType = (int)CCardCombatMenu.panelType;
                CSendPacket.Instance.AddPacketDatas("action", "enterfloor_pre");
                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                CSendPacket.Instance.AddPacketDatas("dungeonid", string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum));
                CSendPacket.Instance.AddPacketDatas("floorid", System.Convert.ToString(CUserData.Instance.dungeonSelectFloor));
                CSendPacket.Instance.AddPacketDatas("enterfee", System.Convert.ToString(CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee));
                CSendPacket.Instance.AddPacketDatas("battleset", System.Convert.ToString(panelType));
                builder.Remove(0, builder.Length);
                for (int i = 0; i < CUserData.Instance.SelectCardPosition.Count; i++) {
                    builder.Append(CUserData.Instance.SelectCardPosition[i]);
                    if (i != CUserData.Instance.SelectCardPosition.Count-1) {
                        builder.Append(",");
                    }
                    

                }
                CSendPacket.Instance.AddPacketDatas("selectslot", builder.ToString());
                CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_ENTER_FLOOR_PRE, true);
                StartCoroutine("DungeonOpenSucces");
            }
            else if (CImagePopup.LabelPopupMsg.text.Equals(string.Format(Localization.instance.Get("dungeon_error_407"), CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Name, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee)))
            {
                // The same paid entry as the 406 case, chosen when the open popup shows the 407
                // text.
                enterSucces = true;
                int panelType = (int)CCardCombatMenu.panelType;
                CSendPacket.Instance.AddPacketDatas("action", "enterfloor_pre");
                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                CSendPacket.Instance.AddPacketDatas("dungeonid", string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum));
                CSendPacket.Instance.AddPacketDatas("floorid", System.Convert.ToString(CUserData.Instance.dungeonSelectFloor));
                CSendPacket.Instance.AddPacketDatas("enterfee", System.Convert.ToString(CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee));
                CSendPacket.Instance.AddPacketDatas("battleset", System.Convert.ToString(panelType));
                builder.Remove(0, builder.Length);
                for (int i = 0; i < CUserData.Instance.SelectCardPosition.Count; i++) {
                    builder.Append(CUserData.Instance.SelectCardPosition[i]);
                    if (i != CUserData.Instance.SelectCardPosition.Count-1) {
                        builder.Append(",");
                    }
                    

                }
                CSendPacket.Instance.AddPacketDatas("selectslot", builder.ToString());
                CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_ENTER_FLOOR_PRE, true);
                StartCoroutine("DungeonOpenSucces");
            }


        }
        else if (paymentFeeCheck && !CImagePopup.isVisible)
        {
            // The fee popup closed without a confirm, so the pending payment is dropped.
            paymentFeeCheck = false;
        }


    }

    /// <summary>
    /// Polls each frame after an entry request until it succeeds or fails. Success loads
    /// PreBattleScene.
    /// </summary>
    private IEnumerator DungeonOpenSucces()
    {
        // Stops once enterSucces is cleared, either here or by a new request path.
        while (enterSucces)
        {
            //잠시 오픈 팝업 창 때문에 넣어 놓음
            if (CImagePopup.isVisible)
            {
                // A 406 or 407 popup during the wait means the server asked for a fee. Polling
                // stops and paymentFeeCheck hands the answer to DungeonLimitTime.
                if (CImagePopup.LabelPopupMsg.text.Equals(string.Format(Localization.instance.Get("dungeon_error_406"), CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Name, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee)))
                {
                    enterSucces = false;
                    paymentFeeCheck = true;
                }
                if (CImagePopup.LabelPopupMsg.text.Equals(string.Format(Localization.instance.Get("dungeon_error_407"), CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Name, CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].fee)))
                {
                    enterSucces = false;
                    paymentFeeCheck = true;
                }
                yield return null;
            }
            // The 402 error text ends the wait without entering.
            if (CImagePopup.LabelPopupMsg.text.Equals(Localization.instance.Get("dungeon_error_402")))
            {
                enterSucces = false;
            }
            else if (!CLoadingCircle.Instance.IsShowCircle() && !CImagePopup.isVisible && CSelectCard.isServerConnect)
            {   // 실패가 아니면 던전으로 들어간다.
                enterSucces = false;

                // A coupon entry lowers the local item count by one if the item is in ItemDic.
                if (isItemUse)
                {   // 마일이 나 별을 사용해서 입장할경우
                    if (CUserData.Instance.ItemDic.ContainsKey(ItemKey))
                    {   // 보유안한 았이템이면 딕셔너리에 값이 없을수 도 있다. 그 제외.
                        CUserData.Instance.ItemDic[ItemKey]--;
                    }
                    isItemUse = false;
                }
                CSelectCard.isServerConnect = false;
                // The connect flag is cleared before the load, so the next entry waits for a fresh
                // server answer.
                StartCoroutine(CUtil.AsyncLoadLevel("PreBattleScene"));
            }
            yield return null;
        }
    }
    #endregion
}
