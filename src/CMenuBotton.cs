using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 메뉴바 버튼을 눌려서 나갈 경우 처리
/// </summary>
public class CMenuBotton : MonoBehaviour {
    // 퀘스트나 다른 팝업창이 나와 있을시엔 메뉴바 출력 안됨
    private GameObject PanelPopupPull;
    // 예외 씬 처리
    private bool  isNoneEscapeKey = false;
    // 보스레이드를 위해서
    public  GameObject superBossRaid;
    private UIImageButton MenuBtn;
    private Vector3 menuBtnPosition;
	// Use this for initialization
	void Start () {
        MenuBtn = GetComponent<UIImageButton>();
        menuBtnPosition = MenuBtn.transform.localPosition;
        // Escape does nothing in the menu scene itself, since that is the target of MoveToMenu.
        isNoneEscapeKey   = Application.loadedLevelName.Equals("MenuScene");
        this.PanelPopupPull = GameObject.Find("PanelPopupPull");
	}
	// Update is called once per frame
	void Update () {
        // While the web view is shown, key presses belong to it, and the raid check below is
        // skipped too.
        if( WebMediator.instance != null   &&    WebMediator.IsVisible() )
            return ;

        if (Input.GetKeyDown(KeyCode.Escape) && isNoneEscapeKey == false && CHelpPageMng.isVisible == false ) {
                if (CDungeonSelect.instance == null || CDungeonSelect.instance.isVisable == false) {
                    // CPopMenu.Instance is used without a null check, so a pop menu must exist in
                    // every scene using this button.
                    if (CPopMenu.Instance.isVisible == false) {
                        if (CSelectCard.instance == null || CSelectCard.instance.isVisible == false) {
                            // 백그라운드 사운드가 재생되고 있을 경우 - 즉, 환경설정에 있을 경우에만 실행
                            if (Application.loadedLevelName.Equals("ConfigScene") && CSoundManager.isBGMPlay == true) {
                                // Leaving the config scene with its BGM preview on restores the
                                // common BGM at full volume and stops the preview.
                                CCommonSoundManager.Instance.SetVolume("BGM", 1);
                                CCommonSoundManager.Instance.Play("BGM");
                                CSoundManager.Instance.Stop("OST_BGM");
                            }
                            MoveToMenu();
                        }
                    }
                }
		}

        // The Menu key toggles the shortcut menu. Unlike Escape, it is not blocked in the menu
        // scene or by an open pop menu, since it can close that menu.
        if (Input.GetKeyDown(KeyCode.Menu) && CHelpPageMng.isVisible == false) {
            if (CDungeonSelect.instance == null || CDungeonSelect.instance.isVisable == false)
            {
                if (CSelectCard.instance == null || CSelectCard.instance.isVisible == false)
                {
                    ShowShortcutMenu();
                }
            }
        }
        CheckSuperBossRaidPanel();
	}

    /// <summary>
    /// 슈퍼보스레이드 팝업이 뜰 때 auth 창 안 보이게 하기 해킹때문에 뜨는 팝업창
    /// </summary>
    private void CheckSuperBossRaidPanel()
    {
        if (superBossRaid != null && superBossRaid.GetComponent<UIPanelAlpha>().alpha > 0)
        {
            // The button is hidden by moving it 10000 units up rather than disabling it, so input
            // handling and Update keep running. The position is written only when it differs, to
            // avoid a write every frame.
            if (MenuBtn.transform.localPosition != menuBtnPosition + Vector3.up * 10000)
            {
                MenuBtn.transform.localPosition = menuBtnPosition + Vector3.up * 10000;
            }
        }
        else if (superBossRaid != null && superBossRaid.GetComponent<UIPanelAlpha>().alpha < 1 && MenuBtn.transform.localPosition != menuBtnPosition)
        {
            MenuBtn.transform.localPosition = menuBtnPosition;
        }
    }

	private void MoveToMenu() {
        if (Application.loadedLevelName.Equals("DungeonListScene"))
        {
            // In the dungeon list, a fully shown (alpha 1) super boss raid popup blocks leaving. A
            // fading popup with alpha between 0 and 1 does not.
            if (superBossRaid != null && superBossRaid.GetComponent<UIPanelAlpha>().alpha == 1)
            {
                return;
            }
        }
        // 통신중이거나, 로딩 서클이 떠 있을 경우
        if( CSendPacket.Instance.IsNetProcess == true || CLoadingCircle.Instance.IsShowCircle() == true )
            return ;
        
        // ImagePopup이 떠 있을 경우
        if (CImagePopup.isVisible == true)
            return;
        
        // 버프 카드 뽑기 화면이 나올 경우
        if (CBuffPanelControl.isShowBuffPanel == true)
            return;

        // 강화 애니메이션이 나타나 있다면 처리하지 않는다
        if (CSelectInchantCard.isEnchantEffect == true)
            return;

        // 조합 애니메이션이 나타나 있다면
        if (CSelectMixCard.isMixEffect == true)
            return;
        
        // 풀카드 조합 매뉴 처리
        if (CCardControl.isChoiceProcess == true)
            return;
        
        // 뽑기 창이 떠 있을 경우 - 보류(뽑기와 뽑기버튼 둘다 활용하는 부분이 있어서 따로 처리)
        if (CGachaButtonMng.isPopupGacha == true)
            return;

        // 환경설정 씬에서 계정 정보창이 떠 있을 경우
        if( Application.loadedLevelName.Equals("ConfigScene") )
        {
            // The account panel counts as open while its y is under 500. Moving its hidden
            // position below 500 would block leaving this scene.
            if( CConfigMng.instance.accountDataPanel.transform.localPosition.y < 500 )
            {
                return;
            }
        }

        // 팝업창과 겹치는 경우 팝업창에서 튕겨져 나가는 경우를 방지
        if (this.PanelPopupPull != null) {
            // Any active popup holder blocks the exit, so a key press cannot leave the scene from
            // under an open popup.
            if (this.PanelPopupPull.active == true)
                return;
        }

        // 튜토리얼 처리
        if(CGlobalvariable.isTutorialUser == true) // 튜토리얼 진행이면 나가지 않음
        {
            // Tutorial users can never leave by Escape/Back, even though ShowShortcutMenu lets
            // some tutorial steps through.
            return ;
        }

        // prevSceneName and nextSceneName are set before CheckCurrectScene because the inventory
        // path reads nextSceneName.
        CGlobalvariable.prevSceneName = Application.loadedLevelName; 
        CGlobalvariable.nextSceneName = "MenuScene";
        CheckCurrectScene("MenuScene");
	}

    /// <summary>
    /// 나가기 버튼
    /// </summary>
    private void OnClickMenu()
    {
        ShowShortcutMenu();
    }

    /// <summary>
    /// 단축메뉴 보여주기
    /// </summary>
    private void ShowShortcutMenu()
    {
        if (Application.loadedLevelName.Equals("DungeonListScene"))
        {
            if (superBossRaid != null && superBossRaid.GetComponent<UIPanelAlpha>().alpha == 1)
            {
                return;
            }
        }
        // 통신중이거나, 로딩 서클이 떠 있을 경우
        if (CSendPacket.Instance.IsNetProcess == true || CLoadingCircle.Instance.IsShowCircle() == true)
            return ;

        // ImagePopup이 떠 있을 경우
        if (CImagePopup.isVisible == true)
            return;

        // 버프 카드 뽑기 화면이 나올 경우
        if (CBuffPanelControl.isShowBuffPanel == true)
            return;

        // 강화 애니메이션이 나타나 있다면 처리하지 않는다
        if (CSelectInchantCard.isEnchantEffect == true)
            return;

        // 조합 애니메이션이 나타나 있다면
        if (CSelectMixCard.isMixEffect == true)
            return;

        // 풀카드 조합 매뉴 처리
        if (CCardControl.isChoiceProcess == true)
            return;

        // 뽑기 창이 떠 있을 경우 - 보류(뽑기와 뽑기버튼 둘다 활용하는 부분이 있어서 따로 처리)
        if (CGachaButtonMng.isPopupGacha == true)
            return;

        // 팝업창과 겹치는 경우 팝업창에서 튕겨져 나가는 경우를 방지
        if (this.PanelPopupPull != null)
        {
            if (this.PanelPopupPull.active == true)
                return;
        }
        // 튜토리얼 처리 ( 튜토리얼은 팝업 메뉴 할 수 있도록 해준다)
        if (CGlobalvariable.isTutorialUser == true)
        {
            // 메뉴버튼 누르기 튜토리얼에서 끌 수 있도록
            if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00300)
            {
                CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_00400;
                CPopMenu.Instance.EnablePopMenu();
            }
            // 메뉴버튼 누르기 튜토리얼에서 끌 수 있도록
            else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_01300)
            {
                CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_01400; // 튜토 - 메뉴버튼 다음 스테이지 바로가기 보여주기
                CPopMenu.Instance.EnablePopMenu();
            }
            // 단축키 메뉴를 보여줄때 튜토리얼 끄기
            else if (CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_06600)
            {
                CTutorial.isCloseView = true;
                // In these steps the menu is only opened, never closed, so a second press cannot
                // hide it mid-tutorial.
                if (CPopMenu.Instance.isVisible == false)
                {
                    CPopMenu.Instance.EnablePopMenu();  // 우매뉴바 보여주기
                }
            }
            // 다른 튜토리얼 중일땐 메뉴 버튼 누를 수 있도록 해준다 (미션진행 용)
            else if( CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_08500 )
            {
                if (CPopMenu.Instance.isVisible == false)
                {
                    CPopMenu.Instance.EnablePopMenu();  // 우매뉴바 보여주기
                }
            }
            return; // 튜토리얼 처리 메뉴 끄기.
        }

        if (CPopMenu.Instance.isVisible == false)
        {
            CPopMenu.Instance.EnablePopMenu();  // 우매뉴바 보여주기
        }
        else
        {
            CPopMenu.Instance.DisablePopMenu(); // 우매뉴바 안보이게 하기.
        }
    }

	// 씬 이동시
	private void CheckCurrectScene( string SceneName ) {
        if (Application.loadedLevelName.Equals("CardCombatSetting") == true)
        {
            EscapeCombatScene(SceneName);
        }
        else if (Application.loadedLevelName.Equals("CardInventory") == true)
        {
            // 카드인벤 뒤로가기 버튼
            EscapeInvenScene();
        }
        else
        {
            StartCoroutine(CUtil.AsyncLoadLevel(SceneName));
        }
	}

    /// <summary>
    /// 팔로우 카드 보기모드에서 빠져 나갈 시 예외 처리
    /// </summary>
    private void EscapeInvenScene()
    {
        if (CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.FRIENT_CARD)
        {
            Debug.Log(CCardCombatMenu.cardType);
            // Same restore as in EscapeCombatScene. The inventory exit always loads nextSceneName,
            // which MoveToMenu sets just before this runs.
            CUserData.Instance.aryCardData.Clear();
            CUserData.Instance.listCardData.Clear();
            foreach (KeyValuePair<int, CCardData> data in CUserData.Instance.aryMyCardData)
            {
                CUserData.Instance.aryCardData.Add(data.Key, data.Value);
            }
            foreach (CCardData data in CUserData.Instance.listMyCardData)
            {
                CUserData.Instance.listCardData.Add(data);
            }
            CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
        }
        StartCoroutine(CUtil.AsyncLoadLevel(CGlobalvariable.nextSceneName));
    }

    /// <summary>
    /// 카드 조합 전투 세팅화면에서 나갈때 예외처리
    /// </summary>
    private void EscapeCombatScene(string SeneName)
    {
        // 패널의 애스킬수가 전투에 참여할 수 있는 최소한의 숫자인지 검사한다.
        for (int i = 0; i < 3; i++)
        {
            int existCount = CCardCombatMenu.GetExistMyCardCount(i); // 사용자 카드에 레지스트된 fix(고정), current(현재) 수량
            // Each of the 3 panels needs at least 2 registered cards. The first failing panel is
            // made current so the user sees it, and the exit is aborted before anything is saved.
            if (existCount < 2)
            {
                CImagePopup.ShowPopup("panel_regist_err", CImagePopup.POPUP_TYPE.CONFIRM);
                // 오류난 패널은 보여지게 해줌
                CCardCombatMenu.panelType = (CCardCombatMenu.PANEL_TYPE)i;
                return;
            }
        }

        // 버프 패널에 있는 선택된 패널 중 New 패널라벨 떼기
        foreach (KeyValuePair<int, CPanelData> data in CUserData.Instance.aryBuffPanelData)
        {
            if (data.Value.IsNewPanel == true)
            {
                data.Value.IsNewPanel = false;
            }
        }

        // 팔로우카드 조합 패널에서 누를 경우
        if (CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.FRIENT_CARD)
        {
            // Friend-card view replaces aryCardData/listCardData with another deck. Both
            // collections are rebuilt from the user's own copies before leaving so later scenes
            // see the user's cards. Both are cleared first, so the Add on the dictionary cannot
            // hit a duplicate key.
            CUserData.Instance.aryCardData.Clear();
            CUserData.Instance.listCardData.Clear();
            foreach (KeyValuePair<int, CCardData> data in CUserData.Instance.aryMyCardData)
            {
                CUserData.Instance.aryCardData.Add(data.Key, data.Value);
            }
            foreach (CCardData data in CUserData.Instance.listMyCardData)
            {
                CUserData.Instance.listCardData.Add(data);
            }
            CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
        }
        // 패널과 버프를 사용했다면 서버에 저장한다.
        if (CPopMenu.Instance.IsChangePanelInfo() == false && CGlobalvariable.isTutorialUser == false)
        {
            StartCoroutine(CUtil.AsyncLoadLevel(SeneName));
        }
        else
        {
            CSendPacket.Instance.AddPacketDatas("action", "setpanel");
            CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);

            // 패널에 사용되는 버프와 카드 정보를 담는다.
            for (int buffIndex = 0; buffIndex < 3; buffIndex++)
            {
                // Keys are 1-based ("panelserial1".."panelserial3") while battletype values stay
                // 0-based (0,1,2), so panel 1 sends battletype 0.
                CSendPacket.Instance.AddPacketDatas(string.Format("panelserial{0}", (buffIndex + 1)), CUserData.Instance.GetCurPanelBuffIdx(buffIndex).ToString());
                CSendPacket.Instance.AddPacketDatas(string.Format("battletype{0}", (buffIndex + 1)), buffIndex.ToString());
                for (int cardIndex = 0; cardIndex < 9; cardIndex++)
                {
                    // Builds keys "slot11".."slot39": panel 1-3 then card slot 1-9, e.g. buffIndex
                    // 1, cardIndex 4 gives "slot25". Each of the 3 panels sends 9 slots, 27 in
                    // all.
                    CSendPacket.Instance.AddPacketDatas(string.Format("slot{0}{1}", (buffIndex + 1), (cardIndex + 1)), CUserData.Instance.aryPanelData[buffIndex].GetCardData(cardIndex).ToString());
                }
            }
            // When a save is sent, this method starts no scene load itself. The move to the menu
            // relies on whatever handles the CHANGE_PANEL reply.
            CSendPacket.Instance.SendMessage(PacketType.TYPE.CHANGE_PANEL, true);
        }
    }
}
