/*
 * Drives the in-battle item tray. A toggle button slides the tray on screen and sets
 * Time.timeScale to zero. Tapping an item icon looks up its skill, price and target type and opens
 * a confirm popup; confirming calls MyCardSelected.UsingUserItem. Icons are tied to skills through
 * two sprite-name dictionaries filled in Start, and an icon showing its disabled sprite is treated
 * as unusable. Every frame, Update polls shared battle flags to switch the toggle between on and
 * off, responds when the battle ends and handles the popup once it closes. In PvP or sparring mode
 * Start shows the toggle as off, and Update and the toggle handler return at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class CUserItem : MonoBehaviour
{
    /// <summary>
    /// The two tray positions differ only in x; Update counts any position that is not exactly this
    /// one as a closed tray.
    /// </summary>
    public readonly Vector3 ITEM_VISIBLE_POSITION = new Vector3(-240.1154f, -195.1951f, 2.421906f);
    public readonly Vector3 ITEM_INVISIBLE_POSITION = new Vector3(1240.1154f, -195.1951f, 2.421906f);

    public CMyDeckMng MyDeckMng;
    
    public UISprite BlackBg;

    public UIImageButton UsingItemBtn;
    public CItemSelectButton MyCardSelected;
    public CItemSelectButton EnemySelected;

    public UILabel SkillExplain;
    public UISprite SkillExplainBg;

    public Camera ViewCamera;

    public UISprite NonSelected;

    public CBattleCommon BattleCommon;

    public UISprite ItemBg;

    public UISprite LeftArrow;
    public UISprite RightArrow;

    /// <summary>
    /// Local Y of a selected, raised icon; SCROLL_ITEM_Y is the resting Y that InitItemButtonImage
    /// restores.
    /// </summary>
    private readonly int SCROLL_ITEM_UP_Y = -14;
    private readonly int SCROLL_ITEM_Y = -34;
    /// <summary>
    /// item_type value that GetItemPayment matches in CTables.itemsTables.
    /// </summary>
    private readonly int BATTLE_USER_ITME_TYPE = 3;
    /// <summary>
    /// CameraRePosition forces ViewCamera's local Y to this value every frame.
    /// </summary>
    private readonly int VIEW_CAMERA_YPOS = 1192;

    /// <summary>
    /// Maps skill ID to icon object name. DISABLE_ITEM_PAIR maps the same six IDs to the sprite an
    /// icon shows once it can no longer be used.
    /// </summary>
    private readonly Dictionary<int, string> USER_ITEM_PAIR = new Dictionary<int, string>();
    private readonly Dictionary<int, string> DISABLE_ITEM_PAIR = new Dictionary<int, string>();

    private UIImageButton[] imageBtns;
    public int[] itemDefeat = new int[9];
    public int[] itemHpPlus = new int[9];
    public int[] itemBuffIdx = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
    /// <summary>
    /// One CHealProperty per HEAL_TYPE row (0 to 2) and nine slots, all created in Start.
    /// </summary>
    public CHealProperty[,] healProperty = new CHealProperty[3, 9];

    public UISprite TutorialBg;
    
    private int payGold = 0;
    private int payStar = 0;
    private int selectItemId;
    private int selSkillId;

    private bool isItemUsePopup;
    private bool isClickItem;

    private bool isUsingItem;

    /// <summary>
    /// These values equal the first three keys of USER_ITEM_PAIR, so CalculateHealTurn can cast a
    /// selected skill ID straight to this enum.
    /// </summary>
    public enum HEAL_SKILLID
    {
        HEAL_SKILL_00 = 240,
        HEAL_SKILL_01 = 241,
        HEAL_SKILL_02 = 242
    }

    public enum HEAL_TYPE
    {
        HEAL_00 = 0,			
        HEAL_01 = 1,			
        HEAL_02 = 2		
    }
    /// <summary>
    /// Set only by CalculateHealTurn, and left unchanged when a non-heal item is picked.
    /// </summary>
    public int currentHealType = 0;

    public static bool isOpenItems = false;

    private static Dictionary<string, int> eg;

    private void Start()
    {
        // Static fields survive scene loads in Unity, so the shared open flag is cleared for each
        // new battle.
        isOpenItems = false;
        
        // The dictionaries must be filled before InitTutorialButtonImage and any click read them;
        // a second Start on the same instance would throw on the duplicate keys.
        USER_ITEM_PAIR.Add(240, "UserItem00_Healing01"); DISABLE_ITEM_PAIR.Add(240, "item_healing20_d");
        USER_ITEM_PAIR.Add(241, "UserItem01_Healing02"); DISABLE_ITEM_PAIR.Add(241, "item_healing50_d");
        USER_ITEM_PAIR.Add(242, "UserItem02_Healing03"); DISABLE_ITEM_PAIR.Add(242, "item_healing100_d");
        USER_ITEM_PAIR.Add(17, "UserItem03_Strength"); DISABLE_ITEM_PAIR.Add(17, "item_buff_atk_d");
        USER_ITEM_PAIR.Add(16, "UserItem04_Shield"); DISABLE_ITEM_PAIR.Add(16, "item_def_buff_def_d");
        USER_ITEM_PAIR.Add(18, "UserItem05_Haste"); DISABLE_ITEM_PAIR.Add(18, "item_buff_dex_d");

        // The parameterless GetComponentsInChildren skips inactive children, so only icons active
        // at this point get a click handler.
        imageBtns = this.GetComponentsInChildren<UIImageButton>();

        for (int i = 0; i < 3; ++i) for (int j = 0; j < 9; ++j) healProperty[i, j] = new CHealProperty();
        // Runs after the buttons are collected because it iterates imageBtns.
        InitTutorialButtonImage();
        for (int i=0; i<imageBtns.Length; i++)
        {
            // Every collected button must carry a UIEventListener, or this throws.
            imageBtns[i].GetComponent<UIEventListener>().onClick = OnClickItem;

            //튜토리얼인 경우 드래그 속성 off
            if (CGlobalvariable.isTutorialUser == true && CTutorial.tutorialStep == CTutorial.TUTORIAL_STEP.STEP_5)
            {
                imageBtns[i].GetComponent<UIDragCamera>().enabled = false;
            }
        }

        // ViewCamera's local x is fixed at 189 once; Y is kept at VIEW_CAMERA_YPOS by Update.
        Vector3 vec = ViewCamera.transform.localPosition;
        vec.x = 189f;
        ViewCamera.transform.localPosition = vec;

        InitItemButtonImage();

        // In PvP or sparring the toggle shows as off, and the early returns in OnPressUsingItem
        // and Update keep it that way.
        if( CUtil.IsPvpOrSparingMode() )
        {
            UsingItemBtn.normalSprite = UsingItemBtn.hoverSprite = UsingItemBtn.pressedSprite = "game_item_off";
            UsingItemBtn.target.spriteName = "game_item_off";
            UsingItemBtn.target.MakePixelPerfect();
        }
    }

    public bool IsUsingItem
    {
        get { return isUsingItem; }
        set { isUsingItem = value; }
    }

    /// <summary>
    /// Setting false hides both target buttons; OnClickItem writes the field directly, which skips
    /// this.
    /// </summary>
    public bool IsClickItem
    {
        get { return isClickItem; }
        set 
        { 
            isClickItem = value;

            if (isClickItem == false)
            {
                MyCardSelected.DisappearButton();
                EnemySelected.DisappearButton();
            }
        }
    }

    //골드
    public int PayGold
    {
        get { return payGold; }
        set { payGold = value; }
    }

    //Star
    public int PayStar
    {
        get { return payStar; }
        set { payStar = value; }
    }

    //사용할 아이템 번호
    public int SelectItemId
    {
        get { return selectItemId; }
        set { selectItemId = value; }
    }

    //핸드폰 사용아이템
    private void OnPressUsingItem(GameObject go)
    {
        // Ignored while the battle has ended, a card info panel is open, it is not the player's
        // attack turn, or a skill attack is running.
        if( CUtil.IsPvpOrSparingMode() )
            return;

        if (CGlobalvariable.isEndBattle == true || CDeckCardInfo.isOpenInfo == true || !MyDeckMng.IsMyTurnAttack || CBattleCommon.skillAttack == true)
        {
            return;
        }
        
        // "game_item_off" marks the toggle as unavailable; otherwise the sprite alternates between
        // "game_item_on" and "game_item_cancel_on" on each press.
        if (UsingItemBtn.target.spriteName.Equals("game_item_off")) return;

        if (UsingItemBtn.target.spriteName.Equals("game_item_on"))
        {
            UsingItemBtn.normalSprite = UsingItemBtn.hoverSprite = UsingItemBtn.pressedSprite = "game_item_cancel_on";
            UsingItemBtn.target.spriteName = "game_item_cancel_on";
        }
        else
        {
            UsingItemBtn.normalSprite = UsingItemBtn.hoverSprite = UsingItemBtn.pressedSprite = "game_item_on";
            UsingItemBtn.target.spriteName = "game_item_on";
        }

        // The first press moves the tray on screen and freezes time; a press while the tray is
        // open calls MyCardSelected.ResumeIngame instead of moving the tray here.
        if (isOpenItems == false)
        {
            this.transform.localPosition = ITEM_VISIBLE_POSITION;
            isOpenItems = true;
            ItemBg.gameObject.active = true;
            NonSelected.gameObject.active = true;
            Time.timeScale = 0.0f;
        }
        else
        {
            MyCardSelected.ResumeIngame();
        }
    }

    //아이템 임시 아이콘 클릭
    private void OnClickItem(GameObject go)
    {
        // Ignored after the battle ends, outside the player's attack turn, or while the web view
        // is visible.
        if (CGlobalvariable.isEndBattle == true || !MyDeckMng.IsMyTurnAttack || WebMediator.IsVisible() == true)
        {
            return;
        }

        string spriteName = go.GetComponent<UIImageButton>().target.spriteName;

        // An icon already showing its disabled sprite is rejected before any state changes.
        foreach (KeyValuePair<int, string> disable in DISABLE_ITEM_PAIR)
        {
            if (disable.Value.Equals(spriteName))
            {
                return;
            }
        }

        isClickItem = true;

        // If the icon's name is not in USER_ITEM_PAIR, the ID stays 0 and the lookups below read
        // skill and item tables with ID 0.
        selSkillId = 0;
        foreach (KeyValuePair<int, string> item in USER_ITEM_PAIR)
        {
            if (item.Value.Equals(go.name))
            {
                selSkillId = item.Key;
                break;
            }
        }
        CalculateHealTurn(selSkillId);

        // Lowers every icon first, so only the clicked one ends up raised.
        InitItemButtonImage();

        Vector3 tempPos = go.transform.localPosition;
        tempPos.y = SCROLL_ITEM_UP_Y;
        go.transform.localPosition = tempPos;

        //스킬 가격 가져오기
        GetItemPayment(selSkillId);
        //타겟 선택 버튼
        ShowTargetButton(selSkillId);
        //설명 띄우기
        SetSkillExplain(selSkillId, go);
    }

    /// <summary>
    /// 아이템종류에 따른 회복 타입 저장
    /// </summary>
    private void CalculateHealTurn(int skillId)
    {
        // For example, skill 241 sets currentHealType to 1. Skills 16, 17 and 18 match no case and
        // leave it as it was.
        switch((HEAL_SKILLID)skillId)
        {
            case HEAL_SKILLID.HEAL_SKILL_00:
                currentHealType = (int)HEAL_TYPE.HEAL_00;
                break;
            case HEAL_SKILLID.HEAL_SKILL_01:
                currentHealType = (int)HEAL_TYPE.HEAL_01;
                break;
            case HEAL_SKILLID.HEAL_SKILL_02:
                currentHealType = (int)HEAL_TYPE.HEAL_02;
                break;
        }
    }

    /// <summary>
    /// 아이템 아이콘의 Y 좌표를 기본 위치로 되돌림
    /// </summary>
    public void InitItemButtonImage()
    {
        for (int i=0; i<imageBtns.Length; i++)
        {
            // The float is compared exactly with the int, so an icon only nudged off -34 is still
            // snapped back.
            if (!imageBtns[i].transform.localPosition.y.Equals(SCROLL_ITEM_Y))    //아이템 아이콘이 눌려진 상태
            {
                Vector3 tempPos = imageBtns[i].transform.localPosition;
                tempPos.y = SCROLL_ITEM_Y;
                imageBtns[i].transform.localPosition = tempPos;
            }
        }
    }

    //스킬 설명 적용
    private void SetSkillExplain(int skillId, GameObject go)
    {
        string tempStr = string.Empty;

        // A gold price takes precedence; otherwise the star price is shown with the "Tear" unit
        // and tearRGB.
        if (PayGold > 0)
        {
            tempStr = string.Format("{0}\n{1} : {2}{3} Gold\n\n[FFFFFF]{4}", 
                CTables.skillTables[skillId].comment,
                Localization.instance.Get("item_cost"),
                PayGold,
                CGlobalvariable.goldRGB,
                Localization.instance.Get("user_battle_item_msg")
                );
        }
        else
        {
            tempStr = string.Format("{0}\n{1} : {2}{3} Tear\n\n[FFFFFF]{4}", 
                CTables.skillTables[skillId].comment,
                Localization.instance.Get("item_cost"),
                PayStar,
                CGlobalvariable.tearRGB,
                Localization.instance.Get("user_battle_item_msg")
                );
        }

        CImagePopup.ShowPopup(tempStr, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);

        // This flag makes CheckItemUsingPopup wait for the popup to close and then read which
        // button was pressed.
        isItemUsePopup = true;
    }

    //타겟 버튼 숨기기 / 보이게하기
    private void ShowTargetButton(int skillId)
    {
        // Enemy-lock and enemy-random skills show the enemy target button; every other lock type
        // shows the own-card button.
        CGlobalvariable.LOCKON_TYPE lockOnType = (CGlobalvariable.LOCKON_TYPE)CTables.skillTables[skillId].Lockon_type;

        // Both buttons are hidden first, so at most one is shown after a new selection.
        MyCardSelected.DisappearButton();
        EnemySelected.DisappearButton();

        if (lockOnType == CGlobalvariable.LOCKON_TYPE.ENEMY_LOCK || lockOnType == CGlobalvariable.LOCKON_TYPE.ENEMY_RANDOM)
        {
            EnemySelected.ShowButton(CItemSelectButton.BUTTON_POS.ENEMY_POS, skillId);
        }
        else
        {
            MyCardSelected.ShowButton(CItemSelectButton.BUTTON_POS.MY_POS, skillId);
        }
    }

    //선택한 아이템 금액 가져오기
    private void GetItemPayment(int skillId)
    {
        // Takes the first battle-item entry whose skill matches and stops. If that entry has
        // neither a gold nor a star price, the previous prices stay; if no entry matches,
        // selectItemId and both prices stay unchanged.
        foreach (KeyValuePair<int, CItemTable> pair in CTables.itemsTables)
        {
            if (pair.Value.item_type == BATTLE_USER_ITME_TYPE && pair.Value.skill == skillId)
            {
                this.selectItemId = pair.Key;

                // For example, pay_gold 0 and pay_star 5 give payGold 0 and payStar 5, so the
                // popup shows the Tear price.
                if (pair.Value.item_pay_gold > 0)
                {
                    this.payGold = pair.Value.item_pay_gold;
                    this.payStar = 0;
                }
                else if (pair.Value.item_pay_star > 0)
                {
                    this.payGold = 0;
                    this.payStar = pair.Value.item_pay_star;
                }
                break;
            }
        }
    }

    //UICamera 컴포넌트 다이나믹함
    private void EnableViewCamera(bool isEnable)
    {
        // Writes only when the state differs, since this runs every frame during the tutorial.
        if (ViewCamera.GetComponent<UICamera>().enabled != isEnable) ViewCamera.GetComponent<UICamera>().enabled = isEnable;
        if (ViewCamera.enabled != isEnable) ViewCamera.enabled = isEnable;
    }

    private void Update()
    {
        if( CUtil.IsPvpOrSparingMode() )
            return;

        // If the battle ends with the tray open, ResumeIngame is called and the flag is cleared
        // once.
        if (CGlobalvariable.isEndBattle == true && isOpenItems == true)
        {
            MyCardSelected.ResumeIngame();
            isOpenItems = false;
        }

        SkillEnableProcess();

        // During the tutorial, the icon camera and its input follow CTutorial.isEnableItemBtn.
        if(CGlobalvariable.isTutorialUser == true) EnableViewCamera(CTutorial.isEnableItemBtn);

        //아이템창 닫힐 때 false
        Vector3 tempPos = this.transform.localPosition;
        // Other code moves the tray away, and this detects the closed tray from its position.
        if (!tempPos.Equals(ITEM_VISIBLE_POSITION) && isOpenItems == true) isOpenItems = false;

        CheckItemUsingPopup();

        CameraRePosition();

        ArrowProcess();

        //승리 또는 패배
        if (BattleCommon.IsLose == true || BattleCommon.IsWinner == true)
        {
            if( UsingItemBtn.target.spriteName.Equals("game_item_on"))
            {
                UsingItemBtn.normalSprite = UsingItemBtn.hoverSprite = UsingItemBtn.pressedSprite = "game_item_off";
                UsingItemBtn.target.spriteName = "game_item_off";
            }

            return;
        }

        CheckItemBtnVisible();
    }

    /// <summary>
    /// Any icon whose hover sprite contains "forbid" has its normal and displayed sprite set to
    /// that hover sprite, checked every frame.
    /// </summary>
    private void SkillEnableProcess()
    {
        for (int i=0; i<imageBtns.Length; i++)
        {
            if (imageBtns[i].hoverSprite.Contains("forbid"))
            {
                if (imageBtns[i].normalSprite.Equals(imageBtns[i].hoverSprite) == false)
                {
                    imageBtns[i].target.spriteName = imageBtns[i].normalSprite = imageBtns[i].hoverSprite;
                }
            }
        }
    }

    //아이템 구매 확인 창
    private void CheckItemUsingPopup()
    {
        // Acts once, after the popup has closed: confirm applies the item through
        // UsingUserItem(0), and cancel only clears the flag.
        if (isItemUsePopup == true && CImagePopup.isVisible == false)
        {
            if (CImagePopup.isConfirmPress == true)
            {
                MyCardSelected.UsingUserItem(0);
            }

            isItemUsePopup = false;
        }
    }

    /// <summary>
    /// 사용할수 있는 아이템인지 체크
    /// </summary>
    private void CheckItemBtnVisible()
    {
        //아이템 사용 가능 유무
        if (isUsingItem == true)
        {
            // The branches are checked in order. An item in use forces the toggle off even on the
            // player's turn, and a skill attack does the same. The toggle turns on only on the
            // player's turn with no skill attack, and turns off when the turn is over.
            if ( UsingItemBtn.target.spriteName.Equals("game_item_on"))
            {
                UsingItemBtn.normalSprite = UsingItemBtn.hoverSprite = UsingItemBtn.pressedSprite = "game_item_off";
                UsingItemBtn.target.spriteName = "game_item_off";
                Debug.Log("item use");
            }
        }
        else if (CBattleCommon.skillAttack == true && UsingItemBtn.target.spriteName.Equals("game_item_on"))
        {
            UsingItemBtn.normalSprite = UsingItemBtn.hoverSprite = UsingItemBtn.pressedSprite = "game_item_off";
            UsingItemBtn.target.spriteName = "game_item_off";
            Debug.Log("skill attack true");
        }
        else if (MyDeckMng.IsMyTurnAttack == true && UsingItemBtn.target.spriteName.Equals("game_item_off") && CBattleCommon.skillAttack == false)
        {
            // Turning the toggle on also resets the battle's heal-effect flag.
            BattleCommon.IsEndHealEffect = false;
            UsingItemBtn.normalSprite = UsingItemBtn.hoverSprite = UsingItemBtn.pressedSprite = "game_item_on";
            UsingItemBtn.target.spriteName = "game_item_on";
            Debug.Log("on");
        }
        else if (MyDeckMng.IsMyTurnAttack == false && UsingItemBtn.target.spriteName.Equals("game_item_on"))
        {
            UsingItemBtn.normalSprite = UsingItemBtn.hoverSprite = UsingItemBtn.pressedSprite = "game_item_off";
            UsingItemBtn.target.spriteName = "game_item_off";
            Debug.Log("off");
        }
    }

    private void ArrowProcess()
    {
    }

    /// <summary>
    /// The float Y is compared exactly with 1192, so any drift is corrected on the next frame.
    /// </summary>
    private void CameraRePosition()
    {
        if(ViewCamera.transform.localPosition.y != VIEW_CAMERA_YPOS)
        {
            Vector3 vec = ViewCamera.transform.localPosition;
            vec.y = VIEW_CAMERA_YPOS;
            ViewCamera.transform.localPosition = vec;
        }
    }

    /// <summary>
    /// Uses the skill from the last icon click. selSkillId must be one of the six dictionary keys,
    /// otherwise the indexer throws KeyNotFoundException. The disabled sprite it applies makes
    /// OnClickItem reject that icon afterwards.
    /// </summary>
    public void SetInvisibleIcon()
    {
        for (int i = 0; i < imageBtns.Length; i++)
        {
            if ((imageBtns[i].name).Equals(USER_ITEM_PAIR[selSkillId]))
            {
                imageBtns[i].normalSprite = imageBtns[i].hoverSprite = imageBtns[i].pressedSprite = DISABLE_ITEM_PAIR[selSkillId];
                imageBtns[i].target.spriteName = DISABLE_ITEM_PAIR[selSkillId];
                break;
            }
        }
    }

    /// <summary>
    /// At tutorial step 5, all five listed icons get their disabled sprites, which leaves
    /// UserItem03_Strength and any other icon name clickable.
    /// </summary>
    private void InitTutorialButtonImage()
    {
        if (CGlobalvariable.isTutorialUser == true && CTutorial.tutorialStep == CTutorial.TUTORIAL_STEP.STEP_5)
        {
            for (int i = 0; i < imageBtns.Length; i++)
            {
                switch (imageBtns[i].name)
                {
                    case "UserItem00_Healing01":
                        imageBtns[i].hoverSprite = imageBtns[i].normalSprite = imageBtns[i].pressedSprite = DISABLE_ITEM_PAIR[240];
                        imageBtns[i].target.spriteName = DISABLE_ITEM_PAIR[240];
                        break;
                    case "UserItem01_Healing02":
                        imageBtns[i].hoverSprite = imageBtns[i].normalSprite = imageBtns[i].pressedSprite = DISABLE_ITEM_PAIR[241];
                        imageBtns[i].target.spriteName = DISABLE_ITEM_PAIR[241];
                        break;
                    case "UserItem02_Healing03":
                        imageBtns[i].hoverSprite = imageBtns[i].normalSprite = imageBtns[i].pressedSprite = DISABLE_ITEM_PAIR[242];
                        imageBtns[i].target.spriteName = DISABLE_ITEM_PAIR[242];
                        break;
                    case "UserItem04_Shield":
                        imageBtns[i].hoverSprite = imageBtns[i].normalSprite = imageBtns[i].pressedSprite = DISABLE_ITEM_PAIR[16];
                        imageBtns[i].target.spriteName = DISABLE_ITEM_PAIR[16];
                        break;
                    case "UserItem05_Haste":
                        imageBtns[i].hoverSprite = imageBtns[i].normalSprite = imageBtns[i].pressedSprite = DISABLE_ITEM_PAIR[18];
                        imageBtns[i].target.spriteName = DISABLE_ITEM_PAIR[18];
                        break;
                }
            }

        }
    }
}
