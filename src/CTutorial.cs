/*
 * Runs a multi-scene, step-by-step tutorial for users whose CGlobalvariable.isTutorialUser flag is
 * set, showing localized text in a message box and pointing at UI with a speech bubble. Progress
 * is held in the static tutorialStep and in CTutorialType.tutorialMsg, so each scene's instance
 * continues where the last one stopped: Awake reads the loaded scene name and those values to pick
 * the starting message. OnClickNext advances messages on clicks, while TutorialProcess, run every
 * frame from Update, polls static flags set by other scripts and moves on when the awaited action
 * happens. The last step enables a button that sends a tutorial-clear packet.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Needs SpeechBubble, BlackBg, LabelBg, TutorialMsg and EndTutorialBtn assigned in the scene,
/// because Awake, Start and Update use them directly. The static fields below carry state from one
/// scene's instance to the next.
/// </summary>
public class CTutorial : MonoBehaviour {

    #region Public

    /// <summary>
    /// 튜토리얼 진행단계 STEP
    /// </summary>
    public enum TUTORIAL_STEP
    {
        /// <summary>
        /// Steps are compared by order as well as by equality. PreBattleScene's Awake tests
        /// tutorialStep &lt; STEP_4, so a new step must keep the existing sequence or that test
        /// changes meaning.
        /// </summary>
        NONE = 0,       // 초기단계
        STEP_1,         // 전투설정 UI(카드, 덱설정)
        STEP_2,         // 몬스터 모집 UI
        STEP_3,         // 몬스터 모집단계 (카드, 모험대상 선택)
        STEP_4,         // 전투준비 UI (카드 선택)
        STEP_5,         // 전투 UI (공략방법, 스킬, 버림)
        STEP_6,         // 보스 단계
        STEP_7,         // 보스 전투 단계(작전, 스킬, 버림)
        STEP_8,         // 전투 결과 UI(보상 아이템 확인)
        STEP_9,         // 카드 탭 단계(새로온 카드, 콤비네이션 카드)
        STEP_10,        // 능력치 배분단계 (능력치 설명, 초기화 설명)
        STEP_11,        // 기타 메뉴 UI (팩토리얼, 메일, 카드뽑기)
        STEP_12,        // 카드 뽑기 단계 (노말, 레어, 확률, 연출 설명)
        STEP_13,        // 종료

    }
    /// <summary>
    /// Static, so it survives scene loads. Awake sets it for each scene, OnClickNext switches on it
    /// to decide what a click does, and some clicks and TutorialProcess move it forward inside a
    /// scene.
    /// </summary>
    public static TUTORIAL_STEP tutorialStep = TUTORIAL_STEP.NONE;                  // 현재 튜토리얼 진행 단계

    /// <summary>
    /// The Show and Close calls on it take a local position from the constants below, a localized
    /// string and a flag.
    /// </summary>
    public CSpeechBubble SpeechBubble;  // 말풍선

    /// <summary>
    /// Turned on in MenuScene by Start. Several clicks move it, disable it or multiply its scale by
    /// 1.5.
    /// </summary>
    public GameObject BlackBg;          // 튜토리얼 배경
    public GameObject LabelBg;          // 메세지 배경
    public UILabel TutorialMsg;         // 튜토리얼 메세지

    /// <summary>
    /// Hidden by Start in every scene. OnClickNext turns it on only when a click arrives at
    /// MSG_08900 in STEP_13.
    /// </summary>
    public GameObject EndTutorialBtn;   // 튜토리얼 완료버튼.

    // 다국어 튜토리얼 메세지를 메세지ID 순서로 저장 
    public static List<string> tutorialMsg = new List<string>();
    #endregion
 
    #region Private 

    /// <summary>
    /// Found by name in MenuScene's Awake for STEP_2, STEP_9 and STEP_11, a different object in
    /// each case. A later click or TutorialProcess then moves it to a fixed local position. In
    /// other scenes and steps it stays null.
    /// </summary>
    private GameObject EnableBtnObj;            // 버튼 활성화 위해 non-active 상태 버튼
    /// <summary>
    /// Set only in MenuScene's Awake at STEP_11 (ButtonPanel). It is moved to MAILICON_BTN_POSITON
    /// on the MSG_06800 click, and to the origin when isOpenMailBox turns true.
    /// </summary>
    private GameObject EnableBtnObj2;          // 카드뽑기 UI 버튼 활성화
    /// <summary>
    /// Set only in MenuScene's Awake at STEP_11 (BtnCardPull). It is moved to GACHA_BTN_POSTION on
    /// the MSG_07400 click.
    /// </summary>
    private GameObject EnableBtnObj3;           // 카드뽑기 버튼 활성화

    // 버튼 활성화를 위해 원래 버튼 위치로 이동 
    private readonly Vector3 DUNGEN_BTN_POSITION = new Vector3(-632, -2203, 0);          // 튜토리얼 전용
    /// <summary>
    /// Applied by the STEP_9 click at MSG_05300 to EnableBtnObj, which is BtnCardManager at that
    /// step. DUNGEN_BTN_POSITION above is its STEP_2 counterpart for BtnDungeun.
    /// </summary>
    private readonly Vector3 INVEN_BTN_POSITION = new Vector3(-741, -2139, 0);          // 튜토리얼 전용

    /// <summary>
    /// FACTORIAL and MAILICON are applied together on the MSG_06800 click, to EnableBtnObj and
    /// EnableBtnObj2 respectively. GACHA is applied alone on the MSG_07400 click.
    /// </summary>
    private readonly Vector3 FACTORIAL_BTN_POSITON = new Vector3(-797, -2192, 0);       // 팩토리얼 버튼 
    private readonly Vector3 MAILICON_BTN_POSITON = new Vector3(-799, -2188, 0);       // 메일 버튼 
    private readonly Vector3 GACHA_BTN_POSTION = new Vector3(-855, -2139, 0);       // 카드뽑기 버튼 

    // 말풍선 위치
    private readonly Vector3 BOT_MENU_SB_POSITION = new Vector3(0, -260, 0);       // 하단바 위치 
    /// <summary>
    /// Used only by the NONE step's click at MSG_00400, after BlackBg has been switched off and
    /// moved back to y 0.
    /// </summary>
    private readonly Vector3 DECK_SB_POSITION = new Vector3(-119, 30, 0);          // 덱설정 버튼 위치
    /// <summary>
    /// Shared by TutorialProcess at MSG_01400 and at MSG_08500 (once CPopMenu is visible).
    /// </summary>
    private readonly Vector3 MAIN_SB_POSITION = new Vector3(-115, 195, 0);          // 메뉴 버튼 위치

    /// <summary>
    /// Used both by the MSG_00700 click and by TutorialProcess, which reshows this bubble every
    /// frame while MSG_00700 is current and isOnceCheck is true.
    /// </summary>
    private readonly Vector3 INVEN_CHOICE_SB_POSITION = new Vector3(-50, -190, 0);       // 드래그앤 드롭 말풍선 위치 
    private readonly Vector3 INVEN_SET_LB_POSITION = new Vector3(-92, 340, 0);       // 카드를 관리할 수 있습니다. 말풍선 위치 
    private readonly Vector3 DECK_SETTING_POSITON = new Vector3(10, 340, 0);        // 7가지 콤비네이션 말풍선 위치 
    /// <summary>
    /// Used by the clicks at MSG_01300, MSG_06600 and MSG_08500, each of which passes false as the
    /// bubble call's last argument.
    /// </summary>
    private readonly Vector3 MENU_CLICK_POSITION = new Vector3(180, 308, 0);        // 메뉴버튼 위치  

    /// <summary>
    /// Shared by the normal party card choice (MSG_02200 click, STEP_3) and the boss choice
    /// (MSG_04000 click, STEP_6).
    /// </summary>
    private readonly Vector3 CHOICE_CARD_SELECT = new Vector3(-41, 165, 0);       // 덱에 셋팅된 카드 선택 말풍선 
    private readonly Vector3 START_DUNGEON_POSITON = new Vector3(-120, -283, 0);       // 몬스터 모집 시작 버튼 위치 
    /// <summary>
    /// TutorialProcess chooses between this and USER_ITEM_OPEN_POSITION on every frame of MSG_03000
    /// after the start buff ends, by reading CUserItem.isOpenItems. The hint therefore moves when
    /// the item panel opens or closes.
    /// </summary>
    private readonly Vector3 USER_ITEM_POSITION = new Vector3(7, -230, 0);     // 아이템 사용하기 버튼 위치 
    private readonly Vector3 USER_ITEM_OPEN_POSITION = new Vector3(44, -150, 0);     // 아이템 사용하기 버튼 위치(아이템 열림) 
    /// <summary>
    /// Used by the STEP_6 click at MSG_04100, after selCardCnt has been reset for the boss run.
    /// </summary>
    private readonly Vector3 START_BOSS_DUNGEON_POSITON = new Vector3(0, -283, 0);       // 보스 몬스터 모집 시작 버튼 위치 
    private readonly Vector3 RESULT_REWARD_POSITION = new Vector3(-51, -119, 0);       // 보상 아이템 위치 
    /// <summary>
    /// Used only by CloseTutorialLabelBg, when a close request arrives while MSG_05100 is current.
    /// </summary>
    private readonly Vector3 RETURN_MAIN_MENU = new Vector3(0, -122, 0);       // 메인 메뉴 복귀 버튼 위치

    /// <summary>
    /// Shown by the STEP_10 click at MSG_05700. STAT_CONFIRM_POSITION is shown by TutorialProcess
    /// at MSG_06400 once CCardStatusMng reports zero points left.
    /// </summary>
    private readonly Vector3 STAT_ATTRIBUTE_POSITION = new Vector3(0, -119, 0);       // 속성치 선택 가능 알림 위치 
    private readonly Vector3 STAT_CONFIRM_POSITION = new Vector3(0, -105, 0);       // 작과완료 버튼 안내 

    /// <summary>
    /// Used only by CloseTutorialLabelBg, when a close request arrives while MSG_06600 is current.
    /// </summary>
    private readonly Vector3 DECK_MAINMENU_POSITON = new Vector3(-119, 206, 0);       // 메인 메뉴 버튼 말풍선 
    private readonly Vector3 EXPLORE_BTN_POSITON = new Vector3(166, 91, 0);       // 모험대상 탐색 말풍선 
    
    /// <summary>
    /// Used by the STEP_3 click at MSG_01800, the only dungeon-selection bubble here.
    /// </summary>
    private readonly Vector3 DEUNGEON_SELECT_POSITON = new Vector3(0, 99, 0);       // 던전(모험대상 두드리기) 말풍선 
    private readonly Vector3 INVEN_SELECT_POSITON = new Vector3(60, 151, 0);       // 보유카드 서랍여는 말풍선 
    private readonly Vector3 FACTORY_SELECT_POSITION = new Vector3(175, 253, 0);       // 팩토리얼 버튼 말풍선 
    private readonly Vector3 MAILICON_SELECT_POSITION = new Vector3(80, 253, 0);       // 메일 아이콘 말풍선 
    /// <summary>
    /// The three mail positions follow the STEP_11 flow. MAILITEM_SELECT is used on the MSG_07000
    /// click, MAILITEM_BTN_SEL when isOpenMailItem is raised, and MAIL_CLOSE on the MSG_07200
    /// click.
    /// </summary>
    private readonly Vector3 MAILITEM_SELECT_POSITION = new Vector3(0, 320, 0);       // 메일 아이템 말풍선 
    private readonly Vector3 MAILITEM_BTN_SEL_POSITION = new Vector3(-100, -136, 0);       // 메일 아이템 받기 버튼 말풍선 
    private readonly Vector3 MAIL_CLOSE_POSITION = new Vector3(0, -270, 0);       // 메일 닫기 버튼 말풍선 
    private readonly Vector3 GACHA_SELECT_POSITON = new Vector3(-55, 152, 0);       // 카드뽑기 버튼 말풍선 

    /// <summary>
    /// These five drive STEP_12. The STEP_12 clicks use SPECIAL at MSG_07800, RARE at MSG_08000,
    /// ROT at MSG_08200 and CLOSE at MSG_08400. TutorialProcess uses POPUP_OKAY at MSG_08000 when
    /// CImagePopup is visible.
    /// </summary>
    private readonly Vector3 SPECIAL_GACHA_BTN_POSITION = new Vector3(0, -230, 0);
    private readonly Vector3 RARE_GACHA_BTN_POSITION = new Vector3(-120, -185, 0);
    /// <summary>
    /// The only bubble position here with a nonzero z, -50.
    /// </summary>
    private readonly Vector3 POPUP_OKAY_BTN_POSITION = new Vector3(-103, 23, -50);
    private readonly Vector3 GACHA_ROT_POSITION = new Vector3(12, 355, 0);
    private readonly Vector3 GACHA_CLOSE_BTN_POSITION = new Vector3(0, -275, 0);

    /// <summary>
    /// Instance field, so every scene's new instance starts with it false. Its meaning depends on
    /// the message. The MSG_00700 click sets it, MSG_00900 clears it, MSG_01000 sets it and
    /// MSG_01400 clears it. It also records whether the popup bubble is up at MSG_08000, and marks
    /// the one-time bubble at MSG_00400 and MSG_08500.
    /// </summary>
    private bool isOnceCheck;                   // 한번만 체크하기위한 변수

    /// <summary>
    /// Static, so Initialize's reload happens on the first Update of the first instance after
    /// startup, not once per scene.
    /// </summary>
    private static bool isInit = false;         // 최초 1회 초기화 여부

    #endregion



    #region Tutorial 관련변수들
    /// <summary>
    /// TutorialProcess compares it with exactly 2 at MSG_02200 and MSG_04000, and the clicks at
    /// MSG_02300 and MSG_04100 reset it to 0. This class never increments it, so the count comes
    /// from outside.
    /// </summary>
    public static int selCardCnt = 0;                                       // 카드 선택 횟수
    public static int selCardIndex = 0;                                       // 카드 선택 인덱스

    /// <summary>
    /// One-frame requests. This class only clears isShowView and isCloseView, after
    /// ShowTutorialLabelBg and CloseTutorialLabelBg handle them on the next Update.
    /// </summary>
    public static bool isShowView            = false;                       // 화면에 보이기 설정 한번만 호출하기위한 변수

    public static bool isCloseView          = false;                       // 화면 닫기 설정 한번만 호출하기위한 변수
    
    public static bool isStartBattle = false;                       // 전투 시작 한번만 호출하기위한 변수

    /// <summary>
    /// Read by TutorialProcess at MSG_03000, MSG_03200 and MSG_04500, which pause the game, show
    /// text and then clear it. Start clears it for each scene, so a value left over from an earlier
    /// scene does not fire at once.
    /// </summary>
    public static bool isKillMonster = false;                       // 몬스터 죽음 변수
    /// <summary>
    /// This class only writes it. Awake and the clicks that end a battle pause set it true. Showing
    /// text at those pauses or through isShowView sets it false.
    /// </summary>
    public static bool isEnableItemBtn = true;                       // 아이템 버튼 활성화 변수

    /// <summary>
    /// Like the flags below, it is read by a single TutorialProcess case and cleared there. A flag
    /// raised before its message is current stays set, then fires on the first frame that message
    /// is reached.
    /// </summary>
    public static bool isOpenStat = false;                       // 팝업창 능력치 진입 확인

    public static bool isOpenOtherMenu = false;                       // 팝업창 기타 진입확인
    public static bool isOpenMailBox = false;                       // 팝업창 메일 진입확인
    public static bool isOpenMailItem = false;                       // 팝업창 메일 진입확인
    public static bool isCloseMailBox = false;                       // 팝업창 메일닫기 진입확인


    /// <summary>
    /// The four gacha flags drive STEP_12 in TutorialProcess at MSG_07800, MSG_08000, MSG_08200 and
    /// MSG_08400, in that order.
    /// </summary>
    public static bool isOpenRareGacha = false;                       // 레어 진입확인
    public static bool isEndRareGacha = false;                       // 레어 종료확인
    public static bool isRotateGacha = false;                       // 레어 회전확인
    public static bool isCloseGacha = false;                       // 레어 닫기 진입확인

    #endregion

    #region Unity.cs
    void Awake()
    {
        // Users without the tutorial flag lose this object at once. Update repeats the check, so
        // clearing the flag later also removes it.
        if (CGlobalvariable.isTutorialUser == false)
        {
            Destroy(this.gameObject);
        }
        else
        {
            // Loads only when the static list is empty, so scenes after the first reuse the
            // strings already loaded. Initialize still reloads once per run.
            if(tutorialMsg.Count == 0)
                LoadTutorialMsg();

            // Reset for each scene, so a false value from the previous scene's battle pause does
            // not carry over.
            isEnableItemBtn = true;
            // 메뉴씬 
            if (Application.loadedLevelName.Equals("MenuScene"))
            {
                // 추가되는 메시지를 보여준다.
                if (tutorialStep == TUTORIAL_STEP.NONE)
                {
                    // Index 0 is the first string LoadTutorialMsg adds (tutorial_MSG_00000). The
                    // current message value is not consulted in this branch.
                    TutorialMsg.text = tutorialMsg[0];
                }
                // 모집대상 이동(덱설정 완료했다면?)
                else if (tutorialStep == TUTORIAL_STEP.STEP_2)
                {
                    // GameObject.Find returns only active objects. The MSG_01600 click moves the
                    // result without a check, so BtnDungeun has to be active in MenuScene when
                    // Awake runs.
                    EnableBtnObj = GameObject.Find("BtnDungeun");
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_01500;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                // 카드설정(카드 영입했다면 ?)
                else if (tutorialStep == TUTORIAL_STEP.STEP_9)
                {
                    // The MSG_05300 click moves this object to INVEN_BTN_POSITION, so
                    // BtnCardManager has to be active in the menu when Awake runs at STEP_9.
                    EnableBtnObj = GameObject.Find("BtnCardManager");
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_05100;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (tutorialStep == TUTORIAL_STEP.STEP_11)
                {
                    // All three are used later without checks: _OtherPanel and ButtonPanel on the
                    // MSG_06800 click and in TutorialProcess, and BtnCardPull on the MSG_07400
                    // click.
                    EnableBtnObj = GameObject.Find("_OtherPanel");
                    EnableBtnObj2 = GameObject.Find("ButtonPanel");
                    EnableBtnObj3 = GameObject.Find("BtnCardPull");

                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_06700;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (tutorialStep == TUTORIAL_STEP.STEP_13)
                {
                    // The STEP_13 menu visit starts at MSG_08600. From there, clicks walk up to
                    // MSG_08900, where the end button appears.
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_08600;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
            }
                // 전투 카드 셋팅씬
            else if (Application.loadedLevelName.Equals("CardCombatSetting"))
            {  
                // 추가되는 메시지를 보여준다.
                tutorialStep = TUTORIAL_STEP.STEP_1;

                // Entering this scene always restarts STEP_1 at MSG_00500, whatever message was
                // current before.
                CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_00500;
                TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];

                // 덱설정 초기화
                CUserData.Instance.aryPanelData[0].ClearData();

                // 버튼 비활성화 
                BoxCollider panelSortBox = GameObject.Find("PanelSortList").GetComponentInChildren<BoxCollider>();
                // Only the first BoxCollider that GetComponentInChildren finds on PanelSortList or
                // beneath it is disabled. Any other colliders there keep taking input.
                panelSortBox.enabled = false;
            }                
                // 던전 리스트씬
            else if (Application.loadedLevelName.Equals("DungeonListScene"))
            {
                // 추가되는 메시지를 보여준다.
                tutorialStep = TUTORIAL_STEP.STEP_3;

                // Always STEP_3 at MSG_01700. This matches the step the MSG_01600 click already
                // set in the menu.
                CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_01700;
                TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
            }else if (Application.loadedLevelName.Equals("PreBattleScene"))
            {
                // 추가되는 메시지를 보여준다.
                if (tutorialStep < TUTORIAL_STEP.STEP_4)
                {
                    tutorialStep = TUTORIAL_STEP.STEP_4;
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_02400;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (tutorialStep == TUTORIAL_STEP.STEP_6)
                {
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_03400;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];

                    // Start hides the box for STEP_6 as well, so this text stays hidden after
                    // Start runs.
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                }
            }
            else if (Application.loadedLevelName.Equals("BattleScene"))
            {
                // 추가되는 메시지를 보여준다.
                if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.NORMAL_MODE)
                {
                    tutorialStep = TUTORIAL_STEP.STEP_5;
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_02700;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE)
                {
                    tutorialStep = TUTORIAL_STEP.STEP_7;

                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_04200;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
            }
            else if (Application.loadedLevelName.Equals("ResultScene"))
            {
                // 추가되는 메시지를 보여준다.
                tutorialStep = TUTORIAL_STEP.STEP_8;
                // STEP_8 at MSG_04800. This is also the message the STEP_7 click at MSG_04700
                // already advanced to.
                CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_04800;
                TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
            }
            else if (Application.loadedLevelName.Equals("CardInventory"))
            {
                // 버튼 비활성화 
                BoxCollider panelSortBox = GameObject.Find("PanelSortList").GetComponentInChildren<BoxCollider>();
                panelSortBox.enabled = false;

                // STEP_10 at MSG_05400. The sort list collider was disabled just above, as in
                // CardCombatSetting.
                tutorialStep = TUTORIAL_STEP.STEP_10;
                CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_05400;
                TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
            }
            else if (Application.loadedLevelName.Equals("CardGachaScene"))
            {
                // Decides by message, not by step. A first visit, with the message before
                // MSG_07500, starts STEP_12. Any later load leaves the step alone and jumps to
                // MSG_08500; for example, a reload at MSG_08200 ends at MSG_08500.
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_07500 )
                {
                    tutorialStep = TUTORIAL_STEP.STEP_12;
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_07500;

                }
                else
                {
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_08500;
                }

                TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];

            }
        }          
    }
    
    /// <summary>
    /// Start runs after every Awake in the scene, so the box visibility set here overrides the
    /// active states in the scene file. The end button is hidden whatever the user flag.
    /// </summary>
    void Start()
    {
        // 튜토리얼 메시지 창 On/Off 제어(xml 에서 설정하는 게 안됨)
        // 튜토리얼 진행 단계 따른 배경체 불투명도 제어 
        if (CGlobalvariable.isTutorialUser)
        {
            // BattleScene is skipped, so there the box keeps the active state it has in the scene.
            if(Application.loadedLevelName.Equals("BattleScene") == false)
            {
                if (tutorialStep == TUTORIAL_STEP.STEP_6)
                {
                    LabelBg.gameObject.active = false;
                    TutorialMsg.gameObject.active = false;
                }else
                {
                    LabelBg.gameObject.active = true;
                    TutorialMsg.gameObject.active = true;
                }

                // BlackBg is switched on only in MenuScene. Other scenes keep its active state
                // from the scene.
                if (Application.loadedLevelName.Equals("MenuScene"))
                    BlackBg.active = true;
            }

            SpeechBubble.gameObject.active = true;
        }

        // Reset for every scene, including for users without the flag, whose object Awake has
        // already marked for destruction.
        isKillMonster = false;
        EndTutorialBtn.SetActiveRecursively(false);
    }


    void Update()
    {
        if (!CGlobalvariable.isTutorialUser)
        {
            // Destroy takes effect at the end of the frame, so the calls below still run this
            // frame.
            Destroy(this.gameObject);
        }

        // Initialize runs first so that the message list is loaded before TutorialProcess indexes
        // it.
        Initialize();

        TutorialProcess();

        // Show and Close run after TutorialProcess, so a request raised this frame overrides what
        // TutorialProcess set. If both requests are set at once, Close runs last and the box ends
        // hidden.
        ShowTutorialLabelBg();
        CloseTutorialLabelBg();
    }
    
    /// <summary>
    /// 튜토리얼 화면출력 
    /// </summary>
    void ShowTutorialLabelBg()
    {
        // Handles the request once and clears it. While the box is shown this way, isEnableItemBtn
        // is set false.
        if (isShowView == true)
        {
            TutorialMsg.gameObject.active = true;
            LabelBg.gameObject.active = true;

            isEnableItemBtn = false;
            isShowView = false;
        }            
    }

    /// <summary>
    /// 튜토리얼 화면 닫기
    /// </summary>
    void CloseTutorialLabelBg()
    {
        if (isCloseView == true)
        {
            TutorialMsg.gameObject.active = false;
            LabelBg.gameObject.active = false;

            // Per-message follow-ups to a close. At MSG_04100 the bubble is moved out of the way.
            // At MSG_05100 the large bubble gives way to a return-to-menu hint. At MSG_06600
            // BlackBg is hidden and the main menu button is pointed at.
            if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_04100)
            {
                // Vector3.up * 10000 is (0, 10000, 0). This is far beyond every bubble position in
                // this class, none of which goes past 355 on y.
                SpeechBubble.transform.localPosition = Vector3.up * 10000;
            }
            else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_05100)
            {
                SpeechBubble.CloseLargeBubbleBox();
                SpeechBubble.ShowSmallBubbleBox(RETURN_MAIN_MENU, Localization.instance.Get("click_msg"), true);
                
            }
            else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_06600)
            {
                BlackBg.gameObject.active = false;
                SpeechBubble.CloseLargeBubbleBox();
                SpeechBubble.ShowSmallBubbleBox(DECK_MAINMENU_POSITON, Localization.instance.Get("click_msg"), true);
            }                       

            // Cleared so the close and its follow-up run only once per request.
            isCloseView = false;
        }
    }
    /// <summary>
    /// 튜토리얼 진행 
    /// </summary>
    void TutorialProcess()
    {
        // Runs every frame for the current message only; other messages do nothing here. Some
        // cases are guarded by a flag they clear, so they act once. Others repeat every frame:
        // MSG_00700 while isOnceCheck is true, MSG_00800, the MSG_03000 buff hint, MSG_06400 and
        // MSG_08000.
        switch (CTutorialType.tutorialMsg)
        {
            case CTutorialType.TUTORIAL_MSG.MSG_00400:
                // Reshows the box once when MSG_00400 is current and the box was hidden by the
                // MSG_00300 click. isOnceCheck blocks a repeat in this scene.
                if (TutorialMsg.gameObject.active == false && isOnceCheck == false)
                {
                    isOnceCheck = true;

                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    SpeechBubble.CloseSmallBubbleBox();


                }
                break;            
            case CTutorialType.TUTORIAL_MSG.MSG_00700:
                // isOnceCheck is set true by the MSG_00700 click, so from then on the drag bubble
                // is closed and reopened every frame.
                if (isOnceCheck == true)
                {
                    SpeechBubble.CloseLargeBubbleBox();
                    SpeechBubble.ShowLargeLTTailBubbleBox(INVEN_CHOICE_SB_POSITION, Localization.instance.Get("press_drag_combat"), true);
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_00800:
                // Runs every frame while MSG_00800 is current, swapping the tailed bubble for the
                // card-setting one.
                SpeechBubble.CloseLargeLTTailBubbleBox();
                SpeechBubble.ShowLargeBubbleBox(INVEN_SET_LB_POSITION, Localization.instance.Get("combat_set_card"), true);
                break;                    
            case CTutorialType.TUTORIAL_MSG.MSG_00900:
                // Consumes the true value left by the MSG_00700 click. The text is shown once,
                // then isOnceCheck is cleared for MSG_01000.
                if (isOnceCheck == true)
                {
                    SpeechBubble.CloseLargeBubbleBox();
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    LabelBg.gameObject.active = true;
                    TutorialMsg.gameObject.active = true;

                    isOnceCheck = false;
                }                
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_01000:
                // Opposite polarity from MSG_00900. This case sets isOnceCheck back to true, and
                // the MSG_01400 case consumes that later.
                if (isOnceCheck == false)
                {
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    LabelBg.gameObject.active = true;
                    TutorialMsg.gameObject.active = true;

                    SpeechBubble.CloseLargeBubbleBox();
                    isOnceCheck = true;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_01400:
                if (isOnceCheck == true)
                {
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    LabelBg.gameObject.active = true;
                    TutorialMsg.gameObject.active = true;

                    // Disables the BoxCollider on LabelBg; nothing in this class enables it again.
                    LabelBg.GetComponent<BoxCollider>().enabled = false;
                    SpeechBubble.ShowSmallBubbleBox(MAIN_SB_POSITION, Localization.instance.Get("click_msg"), true);
                    // Moves to STEP_2 here rather than on a click. MenuScene's Awake then shows
                    // MSG_01500 for that step.
                    tutorialStep = TUTORIAL_STEP.STEP_2;

                    isOnceCheck = false;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_01900:
                // Acts only when the label text differs from the MSG_01900 string. Writing that
                // text at the end makes later frames skip, so this fires once per change.
                if (TutorialMsg.text.Equals(tutorialMsg[(int)CTutorialType.tutorialMsg]) == false)
                {
                    // transform.parent must exist here. When the parent is named Anchor, the whole
                    // object is deactivated, which also stops its Update.
                    if(transform.parent.name.Equals("Anchor"))
                    {
                        gameObject.SetActiveRecursively(false);
                    }

                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_02200:
                // 몬스터 2명 선택 다음 버튼 눌렀다면 
                if (selCardCnt == 2)
                {
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_02201;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    SpeechBubble.CloseLargeBubbleBox();

                    Debug.Log(transform.parent.name);
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_03000:
                // A kill takes priority over the buff hint. The game is paused,
                // CUserStartBuff.isEndBuff is reset so the hint branch stops, and the MSG_03000
                // text is shown.
                if (isKillMonster == true)
                {
                    CUserStartBuff.isEndBuff = false;
                    // Time.timeScale 0 freezes time-scaled play. The STEP_5 click at MSG_03100
                    // sets it back to CGlobalvariable.BATTLE_SPEED.
                    Time.timeScale = 0;
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    SpeechBubble.CloseLargeBubbleBox();
                    isKillMonster = false;
                    isEnableItemBtn = false;

                }else if (CUserStartBuff.isEndBuff)
                {
                    // Re-evaluated every frame, so the item hint switches position as
                    // CUserItem.isOpenItems changes.
                    if (CUserItem.isOpenItems)
                    {
                        SpeechBubble.ShowLargeBubbleBox(USER_ITEM_OPEN_POSITION, Localization.instance.Get("tuto_using_item"), true);
                    }else
                    {
                        SpeechBubble.ShowLargeBubbleBox(USER_ITEM_POSITION, Localization.instance.Get("tuto_using_item"), true);
                    }
                    
                }            
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_03200:
                if (isKillMonster == true)
                {
                    // Pauses on the kill. The pause lasts until the STEP_5 click at MSG_03300
                    // restores BATTLE_SPEED and moves to STEP_6.
                    Time.timeScale = 0;
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];

                    isKillMonster = false;
                    isEnableItemBtn = false;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_04000:
                // 몬스터 2명 선택 다음 버튼 눌렀다면 
                if (selCardCnt == 2)
                {
                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_04100;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;
                    SpeechBubble.CloseLargeBubbleBox();
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_04500:
                if (isKillMonster == true)
                {
                    // The boss battle pause lasts until the STEP_7 click at MSG_04700 restores
                    // BATTLE_SPEED.
                    Time.timeScale = 0;
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];

                    isEnableItemBtn = false;
                    isKillMonster = false;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_05700:
                // Waits for isOpenStat. It then jumps straight to MSG_05800, shows the box and
                // closes both bubbles.
                if (isOpenStat)
                {
                    SpeechBubble.CloseSmallBubbleBox();
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_05800;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    SpeechBubble.CloseLargeBubbleBox();

                    isOpenStat = false;
                }                
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_06400:
                // Checked every frame. At zero points the confirm hint is shown unless the small
                // bubble is up; with points left, any open small bubble is closed.
                if(CCardStatusMng.instance.Curr_status_Point == 0)
                {
                    if (!SpeechBubble.SmallBubbleBox.active) {
                        SpeechBubble.ShowLargeBubbleBox(STAT_CONFIRM_POSITION, Localization.instance.Get("attribute_stat_confirm"), true);
                    }
                }else
                {
                    if (SpeechBubble.SmallBubbleBox.active)
                    {
                        SpeechBubble.CloseSmallBubbleBox();
                    }
                }

                // No flag guards this branch. Changing the message is what stops the case from
                // matching on later frames.
                if (CCardStatusMng.instance.gameObject.active == false)
                {
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    SpeechBubble.CloseSmallBubbleBox();

                    // Adding 1 to the enum gives the member that follows in declared order. The
                    // same step is used throughout for next-message moves.
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    SpeechBubble.CloseLargeBubbleBox();
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_06800:
                // Two phases: the other menu opens first, then the mailbox. If both flags are set
                // on one frame, only the first branch runs, and the mailbox branch fires on the
                // next frame.
                if (isOpenOtherMenu)
                {
                    EnableBtnObj.transform.localPosition = Vector3.zero;
                    SpeechBubble.ShowSmallBubbleBox(MAILICON_SELECT_POSITION, Localization.instance.Get("click_msg"), true);
                    isOpenOtherMenu = false;
                }
                else if(isOpenMailBox)
                {
                    EnableBtnObj2.transform.localPosition = Vector3.zero;
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    SpeechBubble.CloseSmallBubbleBox();
                    BlackBg.active = false;

                    // Vector3.back * 50 is (0, 0, -50). Each run lowers this object's local z by
                    // 50, for example from 0 to -50. The same shift is used at MSG_07800.
                    this.gameObject.transform.localPosition += Vector3.back * 50;

                    isOpenMailBox = false;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_07000:
                
                if (isOpenMailItem)
                {
                    SpeechBubble.ShowSmallBubbleBox(MAILITEM_BTN_SEL_POSITION, Localization.instance.Get("click_msg"), true);
                    isOpenMailItem = false;
                }                

                // Advances once the global mail item count reaches 0; with 3 items left it keeps
                // waiting. If the item flag is also set on that frame, its bubble is shown and
                // then closed just below.
                if(CGlobalvariable.totalMailItem == 0)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    SpeechBubble.CloseSmallBubbleBox();
                }                
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_07200:
                // After the mailbox closes, moves on to the next message and turns BlackBg back
                // on.
                if (isCloseMailBox)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;
                    BlackBg.active = true;

                    SpeechBubble.CloseSmallBubbleBox();

                    isCloseMailBox = false;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_07800:
                // When the rare draw opens, moves on, shows the text and pushes this object back
                // 50 on z, as at MSG_06800.
                if (isOpenRareGacha)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    SpeechBubble.CloseSmallBubbleBox();
                    this.gameObject.transform.localPosition += Vector3.back * 50;
                    isOpenRareGacha = false;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_08000:

                // 팝업되면 부가 설명 말풍선 팝업 
                if (CImagePopup.isVisible && isOnceCheck == false)
                {
                    SpeechBubble.ShowSmallBubbleBox(POPUP_OKAY_BTN_POSITION, Localization.instance.Get("click_msg"), true);
                    isOnceCheck = true;
                }
                else if(!(CImagePopup.isVisible) && isOnceCheck == true)
                {
                    SpeechBubble.CloseSmallBubbleBox();
                    isOnceCheck = false;
                }

                // Runs separately from the popup branch. The end of the rare draw moves on and
                // shows the box.
                if (isEndRareGacha)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    isEndRareGacha = false;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_08200:
                if (isRotateGacha)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    TutorialMsg.gameObject.active = true;
                    LabelBg.gameObject.active = true;

                    SpeechBubble.CloseSmallBubbleBox();

                    isRotateGacha = false;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_08400:
                // After the gacha closes, moves to the next message and writes its text. The box's
                // active state is not changed here.
                if (isCloseGacha)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                    SpeechBubble.CloseSmallBubbleBox();
                    isCloseGacha = false;
                }
                break;
            case CTutorialType.TUTORIAL_MSG.MSG_08500:
                // Shows the main-menu hint once, after CPopMenu becomes visible. Nothing in this
                // case clears isOnceCheck again.
                if (CPopMenu.Instance.isVisible && isOnceCheck == false)
                {
                    SpeechBubble.ShowSmallBubbleBox(MAIN_SB_POSITION, Localization.instance.Get("click_msg"), true);
                    isOnceCheck = true;
                }
                    
                break;
        }
    }
    #endregion

    #region On
    /// <summary>
    /// 튜토리얼 다음 버튼 선택
    /// </summary>
    void OnClickNext(GameObject go)
    {
        // Within each step, every less-than branch advances one message and shows its text.
        // Equality branches stop at a message, hide the box and point a bubble. Some of them do
        // not advance, so TutorialProcess, Awake or outside code must move on. The first test that
        // matches wins: in STEP_1, a click at MSG_00800 fails the first three tests and passes <
        // MSG_01300.
        switch (tutorialStep)
        {
            case TUTORIAL_STEP.NONE:
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_00300)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00300)
                {
                    // At MSG_00300 the click does not advance. The box hides and BlackBg is raised
                    // to y 233 while the bottom menu hint is shown.
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;

                    // Only y changes; x and z keep their current values. The MSG_00400 click sets
                    // y back to 0.
                    Vector3 v3 = BlackBg.gameObject.transform.localPosition;
                    v3.y = 233;
                    BlackBg.gameObject.transform.localPosition = v3;


                    SpeechBubble.ShowSmallBubbleBox(BOT_MENU_SB_POSITION, Localization.instance.Get("click_msg"), true);
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00400)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    BlackBg.gameObject.active = false;

                    Vector3 v3 = BlackBg.gameObject.transform.localPosition;
                    v3.y = 0;
                    BlackBg.gameObject.transform.localPosition = v3;

                    SpeechBubble.ShowSmallBubbleBox(DECK_SB_POSITION, Localization.instance.Get("click_msg"), true);

                }

                break;
            case TUTORIAL_STEP.STEP_1:
                // STEP_1 walks through the messages up to MSG_00700. It then handles MSG_00700 and
                // MSG_00900 specially, and walks onward to MSG_01300.
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_00700)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00700)
                {
                    // Arms TutorialProcess: its MSG_00700 case reshows the drag bubble each frame,
                    // and its MSG_00900 case later consumes the flag.
                    isOnceCheck = true;
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;                    
                    SpeechBubble.ShowLargeLTTailBubbleBox(INVEN_CHOICE_SB_POSITION, Localization.instance.Get("press_drag_combat"), true);
                }       
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00900)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    SpeechBubble.ShowLargeBubbleBox(DECK_SETTING_POSITON, Localization.instance.Get("combat_deck_setting_msg"), true);
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_01300)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }

                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_01300)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    SpeechBubble.ShowSmallBubbleBox(MENU_CLICK_POSITION, Localization.instance.Get("click_msg"), false);
                }


                break;
            case TUTORIAL_STEP.STEP_2:

                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_01600)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_01600)
                {
                    // 탐색버튼 비활성화 풀어줌
                    EnableBtnObj.transform.localPosition = DUNGEN_BTN_POSITION;

                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;

                    BlackBg.transform.localScale *= 1.5f;
                    BlackBg.transform.transform.localPosition = Vector3.zero;

                    SpeechBubble.ShowSmallBubbleBox(EXPLORE_BTN_POSITON, Localization.instance.Get("choice_inven_card"), true);

                    // Switching the step here means any further click in this scene uses the
                    // STEP_3 chain.
                    tutorialStep = TUTORIAL_STEP.STEP_3;
                }
                break;
            case TUTORIAL_STEP.STEP_3:

                // The STEP_3 order matters: MSG_01800 and MSG_02200 are stop points, MSG_02300
                // resets the count, and the less-than tests in between advance.
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_01800)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_01800)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;

                    SpeechBubble.ShowSmallBubbleBox(DEUNGEON_SELECT_POSITON, Localization.instance.Get("choice_inven_card"), false);
                }
                else if ( CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_02200)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_02200)
                {
                    // The click does not advance from MSG_02200. TutorialProcess moves on to
                    // MSG_02201 once two cards are selected.
                    SpeechBubble.ShowLargeBubbleBox(CHOICE_CARD_SELECT, Localization.instance.Get("party_choice_card"), true);
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    BlackBg.gameObject.active = false;
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_02300)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_02300)
                {
                    // 몬스터 다음 버튼 눌러 카드 선택 갯수 초기화
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    // Resets the count so the boss selection at MSG_04000 also starts from zero.
                    selCardCnt = 0;

                    SpeechBubble.ShowSmallBubbleBox(START_DUNGEON_POSITON, Localization.instance.Get("click_msg"), true);
                }

                break;
            case TUTORIAL_STEP.STEP_4:
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_02600)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_02600)
                {
                    // Moves to STEP_5 and the next message without writing its text. BattleScene's
                    // Awake writes that text when the battle loads.
                    tutorialStep = TUTORIAL_STEP.STEP_5;
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                }
                break;
            case TUTORIAL_STEP.STEP_5:
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_02900)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_02900)
                {
                    // Advances without writing text. TutorialProcess writes the new message's text
                    // when the awaited monster kill arrives.
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    isEnableItemBtn = true;
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_03100)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_03100)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    isEnableItemBtn = true;

                    // Ends the pause that TutorialProcess started at MSG_03000.
                    Time.timeScale = CGlobalvariable.BATTLE_SPEED;
                }
                else if(CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_03300)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_03300)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    isEnableItemBtn = true;

                    Time.timeScale = CGlobalvariable.BATTLE_SPEED;
                    // PreBattleScene's Awake treats STEP_6 as the boss run and prepares MSG_03400
                    // hidden.
                    tutorialStep = TUTORIAL_STEP.STEP_6;
                }
                break;
            case TUTORIAL_STEP.STEP_6:
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_03600)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_03600)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];

                    // 보스 카드 지정
                    CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.BOSS_CARD_SELECTION);
                }else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_04000)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_04000)
                {
                    SpeechBubble.ShowLargeBubbleBox(CHOICE_CARD_SELECT, Localization.instance.Get("party_choice_card"), true);
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_04100)
                {
                    // 몬스터 다음 버튼 눌러 카드 선택 갯수 초기화
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    // Same reset as the MSG_02300 click, for the boss card count.
                    selCardCnt = 0;

                    SpeechBubble.ShowSmallBubbleBox(START_BOSS_DUNGEON_POSITON, Localization.instance.Get("click_msg"), true);                
                }
                break;
            case TUTORIAL_STEP.STEP_7:
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_04400)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_04400)
                {
                    // Same pattern as STEP_5: advance without text and re-enable items.
                    // TutorialProcess's MSG_04500 case shows the text after the kill.
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    isEnableItemBtn = true;
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_04700)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_04700)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    isEnableItemBtn = true;

                    // Ends the boss battle pause. The message has already moved one past
                    // MSG_04700.
                    Time.timeScale = CGlobalvariable.BATTLE_SPEED;
                }
                break;
            case TUTORIAL_STEP.STEP_8:
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_05000)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_05000)
                {
                    // Advances and points at the reward, leaving the box hidden. A later close
                    // request at the new message is handled in CloseTutorialLabelBg.
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;

                    SpeechBubble.ShowLargeBubbleBox(RESULT_REWARD_POSITION, Localization.instance.Get("get_reward_item"), true);
                }
                break;
            case TUTORIAL_STEP.STEP_9:

                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_05300)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_05300)
                {
                    SpeechBubble.ShowSmallBubbleBox(INVEN_SELECT_POSITON, Localization.instance.Get("choice_inven_card"), true);

                    // Moves BtnCardManager, found by MenuScene's Awake at STEP_9, to its fixed
                    // position.
                    EnableBtnObj.transform.localPosition = INVEN_BTN_POSITION;

                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;

                    BlackBg.transform.localScale *= 1.5f;
                    BlackBg.transform.transform.localPosition = Vector3.zero;
                }
                break;
            case TUTORIAL_STEP.STEP_10:

                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_05700)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_05700)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;

                    // The click stops at MSG_05700. TutorialProcess moves on to MSG_05800 when
                    // isOpenStat is raised.
                    SpeechBubble.ShowLargeBubbleBox(STAT_ATTRIBUTE_POSITION, Localization.instance.Get("attribute_stat_point"), true);
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_06400)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_06400)
                {
                    // Only hides the box. TutorialProcess advances MSG_06400 once CCardStatusMng's
                    // object becomes inactive.
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_06600)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if(CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_06600)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    
                    SpeechBubble.ShowSmallBubbleBox(MENU_CLICK_POSITION, Localization.instance.Get("click_msg"), false);

                    // Turns BlackBg on and enlarges it again by 1.5 before switching to STEP_11.
                    // The STEP_11 menu setup in Awake comes after this.
                    BlackBg.gameObject.active = true;

                    BlackBg.transform.localScale *= 1.5f;
                    Debug.Log("MSG_06600MSG_06600MSG_06600");
                    tutorialStep = TUTORIAL_STEP.STEP_11;
                }
                break;
            case TUTORIAL_STEP.STEP_11:
                Debug.Log("STEP_11STEP_11STEP_11STEP_11STEP_11");
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_06800)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_06800)
                {
                    // The fixed positions are applied to the objects Awake found for STEP_11.
                    // TutorialProcess later moves both to the origin as the menus open.
                    EnableBtnObj.transform.localPosition = FACTORIAL_BTN_POSITON;   // 팩토리얼 
                    EnableBtnObj2.transform.localPosition = MAILICON_BTN_POSITON;    // 메일 
                   
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    SpeechBubble.ShowSmallBubbleBox(FACTORY_SELECT_POSITION, Localization.instance.Get("click_msg"), true);
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_07000)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_07000)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;

                    SpeechBubble.ShowSmallBubbleBox(MAILITEM_SELECT_POSITION, Localization.instance.Get("click_msg"), true);
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_07200)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_07200)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    SpeechBubble.ShowSmallBubbleBox(MAIL_CLOSE_POSITION, Localization.instance.Get("click_msg"), true);
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_07400)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_07400)
                {
                    // Uses BtnCardPull, found by Awake for STEP_11. This is the last STEP_11 stop
                    // before CardGachaScene's Awake switches to STEP_12.
                    EnableBtnObj3.transform.localPosition = GACHA_BTN_POSTION;  // 뽑기 

                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;

                    BlackBg.active = true;

                    SpeechBubble.ShowSmallBubbleBox(GACHA_SELECT_POSITON, Localization.instance.Get("click_msg"), true);
                }
                break;
            case TUTORIAL_STEP.STEP_12:
                // The STEP_12 stop points are MSG_07800, MSG_08000, MSG_08200 and MSG_08400. Each
                // waits for a gacha flag in TutorialProcess.
                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_07800)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_07800)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    SpeechBubble.ShowSmallBubbleBox(SPECIAL_GACHA_BTN_POSITION, Localization.instance.Get("click_msg"), true);
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_08000)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_08000)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    SpeechBubble.ShowSmallBubbleBox(RARE_GACHA_BTN_POSITION, Localization.instance.Get("click_msg"), true);
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_08200)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_08200)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    SpeechBubble.ShowSmallBubbleBox(GACHA_ROT_POSITION, Localization.instance.Get("click_msg"), true);
                }
                else if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_08400)
                {
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_08400)
                {
                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    SpeechBubble.ShowSmallBubbleBox(GACHA_CLOSE_BTN_POSITION, Localization.instance.Get("click_msg"), true);                                        
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_08500)
                {
                    // MSG_08500 ends STEP_12. This branch is reached both after the gacha closes
                    // and when CardGachaScene is reloaded late.
                    tutorialStep = TUTORIAL_STEP.STEP_13;

                    TutorialMsg.gameObject.active = false;
                    LabelBg.gameObject.active = false;
                    SpeechBubble.ShowSmallBubbleBox(MENU_CLICK_POSITION, Localization.instance.Get("click_msg"), false);
                }
                break;
            case TUTORIAL_STEP.STEP_13:

                if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_08900)            
                {
                    
                    CTutorialType.tutorialMsg = (CTutorialType.TUTORIAL_MSG)CTutorialType.tutorialMsg + 1;
                    TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
                }
                else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_08900)
                {
                    // At MSG_08900 a click clears the text and shows the end button. Further
                    // clicks repeat this without advancing.
                    TutorialMsg.text = "";
                    EndTutorialBtn.SetActiveRecursively(true);
                }
                break;
        }
    }

    void OnClickEndTutorial(GameObject go)
    {
        // Queues two fields on the shared CSendPacket and then sends them as CLEAR_TUTORIAL. This
        // class does not change tutorialStep or isTutorialUser itself.
        CSendPacket.Instance.AddPacketDatas("action", "cleartutorial");
        CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
        CSendPacket.Instance.SendMessage(PacketType.TYPE.CLEAR_TUTORIAL, true);
    }

    #endregion

    #region Private.cs

    /// <summary>
    /// 최초 1회 실행 
    /// </summary>
    void Initialize()
    {
        // isInit is static, so this reload runs only once per run, even though every instance
        // calls it from Update.
        if (isInit)
            return;

        // 초기화 완료 설정
        isInit = true;
        
        // 튜토리얼 메시지 로드
        LoadTutorialMsg();

        // The current message's integer value is used as the list index.
        TutorialMsg.text = tutorialMsg[(int)CTutorialType.tutorialMsg];
    }
  

    /// <summary>
    /// 다국어 처리된 튜토리얼 메세지 불러오기 
    /// </summary>
    void LoadTutorialMsg()
    {
        // Clearing first keeps repeated loads from adding duplicates. Lookups index the list with
        // the message's integer value, so position n holds the text for the member whose value is
        // n. Inserting or removing a line here shifts every later message.
        tutorialMsg.Clear();

        // Index 0, which MenuScene's Awake reads directly at step NONE.
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00000"));
        
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00100"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00200"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00300"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00400"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00500"));

        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00600"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00700"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00800"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_00900"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01000"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01100"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01200"));

        // 메뉴 씬 MSG_01300
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01300"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01400"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01500"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01600"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01700"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01800"));

        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_01900"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02000"));

        // 덱 설정 씬 MSG_02100~
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02100"));
        // Suffixed keys such as 02101 and 02201 take their own slots. Every later entry therefore
        // sits one index further on for each of them.
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02101"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02200"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02201"));

        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02202"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02300"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02400"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02500"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02600"));


        // 전투 씬 MSG_02700~
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02700"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02800"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_02900"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03000"));


        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03100"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03200"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03300"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03400"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03500"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03600"));

        // 보스 MSG_03700~
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03700"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03800"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_03900"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04000"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04100"));


        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04200"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04300"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04400"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04500"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04600"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04700"));

        // 전투 보상 
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04800"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_04900"));

        // 카드 인벤토리
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05000"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05100"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05200"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05300"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05400"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05500"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05600"));
        
        //6단계 능력치 
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05700"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05800"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_05900"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06000"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06100"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06200"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06300"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06400"));
       
        //7단계 기타
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06500"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06600"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06700"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06800"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_06900"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07000"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07100"));

        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07200"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07300"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07400"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07500"));
        //카드 뽑기 
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07600"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07700"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07800"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_07900"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08000"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08100"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08200"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08300"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08400"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08500"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08600"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08700"));
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08800"));
        // The last entry. STEP_13 stops advancing at MSG_08900, so this is the highest index any
        // click reads.
        tutorialMsg.Add(Localization.instance.Get("tutorial_MSG_08900"));

    }
    #endregion

}
