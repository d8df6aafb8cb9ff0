/*
 * Drives the main menu screen. On Start it fills the level-progress labels, hides the coupon
 * badges, draws the leader card and the first broadcast banner, then runs a coroutine that shows
 * the notice page, attendance page, recommend popup, level-up popup and review prompt one after
 * another. Update spawns a broadcast banner every 8 seconds, handles the double Escape exit, and
 * polls item counts so the three coupon badges follow CUserData.ItemDic. Each button handler sets
 * prevSceneName to "MenuScene", plays a click effect over its button, and then loads a scene,
 * opens a web page or sends a server request. The static flags outlive this component, so a
 * cleared CheckOnceWebNotice or CheckOnceWebAttend stays cleared when the menu is loaded again.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CButtonLoad : MonoBehaviour
{
	/// <summary>
	/// Static so the value survives scene changes; PopUpSequence clears each flag after showing its
	/// page.
	/// </summary>
	public static bool CheckOnceWebNotice = true;
	public static bool CheckOnceWebAttend = true;
		
	public GameObject PanelProfile;
	public GameObject panelLeaderCard;
    public GameObject dungeunButton;
    public GameObject cardMButton;
    public GameObject cardPullButton;
    public GameObject itemshopButton;
    public GameObject cardSettingButton;
    public GameObject rouletteButton;
    public GameObject prefapEff;
    public GameObject CouPonCountObj;
    public GameObject DungeonCouPonCntObj;
    public GameObject pvpCouPonCntObj;
    public GameObject LevelUpIcon;
    public static bool questReadSucess = false;
    /// <summary>
    /// PopUpSequence reads this flag in its level-up step and clears it before opening the popup.
    /// </summary>
    public static bool CheckQuestPopUp = false;
    public static bool isEventOver = false;
	/// <summary>
	/// Set when the notice page is shown; the attendance and recommend steps both wait for it.
	/// </summary>
	public static bool isNoticeOver = false;

    public CGenerateCard generateCard;
    public UILabel persantageLabel;
    public UILabel currPowerLabel;
    public UILabel needPowerLabel;
	public UILabel ServerDisplayLabel;
	public GameObject HelpPanel;
		
    public GameObject broadCastingPlace;
    public GameObject broadCastingObj;

    CAutoDestoryTween buttonEffect;
    TweenScale tweenScale;
    TweenAlpha tweenAlpha;
    /// <summary>
    /// Local scale given to the click effect spawned by ShowButtonEffect.
    /// </summary>
    private readonly Vector3 BUTTON_SIZE = new Vector3(100f, 200f, 0f);
    private readonly Vector3 BROADCASTING_VEC = new Vector3(300f, 380f, -1f);
    /// <summary>
    /// Seconds within which a second Escape press exits the app.
    /// </summary>
    private readonly float EXIT_LIMIT_TIME = 3.0f;

    /// <summary>
    /// Banners destroyed in OnDestroy.
    /// </summary>
    private List<GameObject> broadList = new List<GameObject>();

    private long currentPower = 0;
    private long needPower = 0;
    /// <summary>
    /// Cumulative Need_Power from growth table rows 2 up to the user's level, computed in Start and
    /// used as the power at which the current level began.
    /// </summary>
    private double currNeedPower = 0;

    private bool difButton = false;
	public static bool questListCloseCheck = true;
    /// <summary>
    /// Time.time of the first Escape press; with isBtnExitPress it decides whether the next press
    /// exits.
    /// </summary>
    private float sExitTime;
    private bool isBtnExitPress;
	System.Text.StringBuilder builder = new System.Text.StringBuilder(50);

    /// <summary>
    /// Keeps PopUpSequence looping; cleared once every popup step is done.
    /// </summary>
    private bool SequenceCheck;
    /// <summary>
    /// Seconds since the last broadcast banner, reset after passing 8.
    /// </summary>
    private float sumTime;
    /// <summary>
    /// Next index into listBroadCasting, wrapping back to 0 after the last message.
    /// </summary>
    private int index;

    /// <summary>
    /// Last counts shown on the coupon badges; starting at 999 makes the first comparison differ
    /// for ordinary counts, so the badges get drawn on the first frame.
    /// </summary>
    private int preGachaItemCount = 999;
    private int preDungeonItemCount = 999;

    private bool prevQuestCheck = false;

	/// <summary>
	/// Set when the review popup is shown; ServerConnectReview waits on it.
	/// </summary>
	private bool isReview = false;
	/// <summary>
	/// Starts at 0, matching the hidden badge from Start, so nothing is redrawn until a nonzero
	/// 2006 count appears.
	/// </summary>
	private int prePvpCoupon = 0;
	#region UnityFunction
    void Start()
    {
        // The profile panel starts hidden; OnProfileClick shows it with its tweens.
        NGUITools.SetActive(PanelProfile, false);

        tweenScale = PanelProfile.GetComponent<TweenScale>();
        tweenAlpha = PanelProfile.GetComponent<TweenAlpha>();

        currentPower = CUserData.Instance.currentPower;
        // needPower holds a total, the remaining need plus current power, so it can be compared
        // with currNeedPower.
        needPower = CUserData.Instance.needPower + CUserData.Instance.currentPower;

        // Level 2 adds table row 2 only, the same result the loop would give; level 1 or lower
        // adds nothing and currNeedPower stays 0. Level 4 sums rows 2, 3 and 4.
        if (CUserData.Instance.userLv == 2)
        {
            currNeedPower += CTables.userGrowthtables[2].Need_Power;
        }
        else
        {
            for (int i = 2; i <= CUserData.Instance.userLv; i++)
            {
                currNeedPower += CTables.userGrowthtables[i].Need_Power;
            }
        }

        // Only one touch at a time is passed to the menu.
        Input.multiTouchEnabled = false;

        LevelUpIcon.SetActiveRecursively(false);

        // All three coupon badges start hidden; the count methods called from Update show them
        // once a count appears.
        CouPonCountObj.GetComponentInChildren<UISprite>().enabled = false;
        CouPonCountObj.GetComponentInChildren<UILabel>().enabled = false;
        DungeonCouPonCntObj.GetComponentInChildren<UISprite>().enabled = false;
        DungeonCouPonCntObj.GetComponentInChildren<UILabel>().enabled = false;
        pvpCouPonCntObj.GetComponentInChildren<UISprite>().enabled = false;
        pvpCouPonCntObj.GetComponentInChildren<UILabel>().enabled = false;

        // Progress within the current level. Example: currentPower 150, CUserData.needPower 50 and
        // currNeedPower 100 give needPower 200, progressPower 50, progressPerPower 100, and a
        // percentage label of 50.
        long progressPower = currentPower - (long)currNeedPower;
        long progressPerPower = needPower - (long)currNeedPower;

        float persantage = (float)progressPower / (float)progressPerPower;

        persantageLabel.text = (persantage * 100).ToString();
        currPowerLabel.text = progressPower.ToString();
        needPowerLabel.text = progressPerPower.ToString();


        // When readCardId is 0 no leader card is drawn.
        if (CUserData.Instance.readCardId != 0)
        {
            generateCard.GenerateCard(CUserData.Instance.readCardId,false,true);
        }
		
		DestroyObject(ServerDisplayLabel);
		
		SequenceCheck = true;
		
		broadList.Clear();

        // Shows the first banner at once instead of after 8 seconds, then advances the index; with
        // 3 messages it goes 0, 1, 2, 0.
        if (CUserData.Instance.listBroadCasting.Count != 0)
        {
            GameObject tmp = (GameObject)Instantiate(broadCastingObj);
            tmp.transform.parent = broadCastingPlace.transform;
            tmp.transform.localPosition = BROADCASTING_VEC;
            tmp.transform.localScale = Vector3.one;
            tmp.GetComponent<CBroadCastMessage>().GenerateMessage(CUserData.Instance.listBroadCasting[index]);
			broadList.Add(tmp);
            if (index == CUserData.Instance.listBroadCasting.Count - 1)
            {
                index = 0;
            }
            else
            {
                index++;
            }
        }

        // LevelUpCheck runs after the icon was hidden above, and the popup coroutine starts last,
        // once all labels are set.
        LevelUpCheck();
		CheckHelpPanelEnable();
        StartCoroutine(PopUpSequence());
    }

    private void OnDestroy()
	{
        // Destroys the tracked banners with the menu and clears their slots.
        for (int i = 0; i < broadList.Count; i++)
        {
            DestroyObject(broadList[i]);
            broadList[i] = null;
        }
	}
    
    private void CheckHelpPanelEnable()
    {
		// The help panel is shown only at user level 3 or lower.
		if(CUserData.Instance.userLv <= 3)
		{
			HelpPanel.SetActiveRecursively(true);
		}
		else
		{
			HelpPanel.SetActiveRecursively(false);
		}
    }
	
    /// <summary>
    /// Runs one branch per frame as a chain. Each step's condition depends on flags set by the step
    /// before it, so the notice, attendance page, recommend popup and level-up popup appear in that
    /// order, each waiting until the web view or popup before it has closed. Tutorial users get
    /// neither web page.
    /// </summary>
    IEnumerator PopUpSequence()
    {
	    while (SequenceCheck)
        {
			// step1 공지창
			if(CheckOnceWebNotice && !CGlobalvariable.isTutorialUser)
			{
				// Cleared before showing so the notice opens only once; isNoticeOver unlocks the
				// later steps.
				CheckOnceWebNotice = false;
				CGlobalvariable.prevSceneName = "MenuScene";
				isNoticeOver = true;
				WebMediator.LoadUrl(CPatcher.noticeUrl);
				WebMediator.SetMargin(0, (int)CGlobalvariable.WEB_NOTICE_TOP, 0, (int)CGlobalvariable.WEB_NOTICE_BOTTOM);
				WebMediator.Show();
			}
			// step2 출석창
			else if( CWebPollMsgProcess.isClickCloseBtn && !WebMediator.IsVisible() && CheckOnceWebAttend &&
					CheckOnceWebNotice == false && isNoticeOver && !CGlobalvariable.isEventScene && !CGlobalvariable.isEventScene2 &&
					CGlobalvariable.isFirstLogin && !CGlobalvariable.isTutorialUser)
			{
				// Clearing isFirstLogin stops a repeat and also releases the recommend and
				// level-up steps, which require it to be false.
				CWebPollMsgProcess.isClickCloseBtn = false;
				// 로그인체크 초기화
				CGlobalvariable.isFirstLogin = false;
				CheckOnceWebAttend = false;
				Debug.Log("WHY!!!!!");
				string attendUrl = string.Format("{0}?userid={1}",CPatcher.attendUrl, CUserData.Instance.userId);
				WebMediator.LoadUrl(attendUrl);
				WebMediator.SetMargin(0, 0, 0, 0);
				WebMediator.Show();
			}
			
			// step3 recommendcheck
			else if (!WebMediator.IsVisible() && CGlobalvariable.isRecommendUser && !CheckOnceWebAttend && isNoticeOver && !CGlobalvariable.isFirstLogin)
			{
				CGlobalvariable.isRecommendUser = false;
				isEventOver = true;
				CImagePopup.ShowPopup("event_recommand_message" , CImagePopup.POPUP_TYPE.CONFIRM);
			}
			// step4 레벨업창 
            else if( !CGlobalvariable.isRecommendUser && CheckQuestPopUp && !CImagePopup.isVisible && !CGlobalvariable.isTutorialUser && 
                !CGlobalvariable.isFirstLogin )
            {
            	CheckQuestPopUp = false;
                CUserLVUpPopup.instance.ShowUserLvUpPopup();
                CUserLVUpPopup.instance.UserLvInfoSet();
            }
			
            else if (!CUserLVUpPopup.instance.isVisable && !CGlobalvariable.isTutorialUser && !CGlobalvariable.isFirstLogin && !CheckQuestPopUp)
            {
                SequenceCheck = false;
					
                CheckReview();
            }

            // Yields one frame so the checks run again each frame while the player closes each
            // popup.
            yield return null;
        }
    }

	void Update()
	{   
        sumTime += Time.deltaTime;

        // Spawns a banner every 8 seconds; resetting to 0 rather than subtracting drops the
        // overshoot.
        if (sumTime > 8.0f)
        {
            sumTime = 0f;

            if (CUserData.Instance.listBroadCasting.Count != 0)
            {
                GameObject tmp = (GameObject)Instantiate(broadCastingObj);
                tmp.transform.parent = broadCastingPlace.transform;
                tmp.transform.localPosition = BROADCASTING_VEC;
                tmp.transform.localScale = Vector3.one;
                tmp.GetComponent<CBroadCastMessage>().GenerateMessage(CUserData.Instance.listBroadCasting[index]);
                if (index == CUserData.Instance.listBroadCasting.Count - 1)
                {
                    index = 0;
                }
                else
                {
                    index++;
                }

            }
        }

        // Expires a pending exit press after 3 seconds, so the next Escape shows the toast again.
        if (isBtnExitPress && Time.time - sExitTime > EXIT_LIMIT_TIME)
        {
            isBtnExitPress = false;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("---- CButtonLoad : escape 1");
            // Escape is ignored while a web page, the leader card panel, the profile panel or any
            // blocking popup is open.
            if (WebMediator.instance != null && WebMediator.IsVisible())
                return;

            // 레벨업팝업, 속성팝업이 있을 경우엔 return;
            if (panelLeaderCard.active || PanelProfile.active || CGlobalvariable.isNonEscape || CSuccessQuestMng.instance.isVisable || CNewCardMng.instance.isVisible)
            {
                return;
            }
			
			// The first press shows a toast and stamps the time; a second press within
			// EXIT_LIMIT_TIME exits the app.
			if(!isBtnExitPress)
			{
				InAppManager.Instance.ShowToast(Localization.instance.Get("msg_morepress_exit"));
				isBtnExitPress = true;
                sExitTime = Time.time;
			}
			else
			{
				CUtil.ApplicationExit();
			}
        }
        
		// Runs every frame; the count methods return early while their counts are unchanged.
		GachaCount();
		PvpCouponCount();
		DungeonCount();
		ServerConnectReview();
        EnableQuestBtnCheck();
	}
	#endregion

	public static string GetPackageName()
	{
		// Works only on Android: it reads the current activity from UnityPlayer through JNI and
		// asks it for its package name.
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

		return currentActivity.Call<string>("getPackageName");
	}

    private void EnableQuestBtnCheck()
    {
        if (CGlobalvariable.isQuestCheck == prevQuestCheck)
            return;

        prevQuestCheck = CGlobalvariable.isQuestCheck;
    }

    void OnItemShopClick()
    {
        difButton = false;

        CGlobalvariable.prevSceneName = "MenuScene";

        ShowButtonEffect(itemshopButton, BUTTON_SIZE);
		
		// The user id and market name are each encrypted with Cryption.EncryptString before going
		// into the query string; the shop then opens full-screen in the web view.
		string shopUrl = string.Format("{0}?userid={1}&market={2}", CPatcher.shopUrl, Cryption.EncryptString(CUserData.Instance.userId), Cryption.EncryptString(InAppManager.Instance.GetMarketName()));
		Debug.Log("url = " + shopUrl);
		
        WebMediator.LoadUrl(shopUrl);
		WebMediator.SetMargin(0, 0, 0, 0);
        WebMediator.Show();
    }

    void OnCardSettingClick()
    {
        difButton = false;

        CGlobalvariable.prevSceneName = "MenuScene";

        ShowButtonEffect(cardSettingButton, BUTTON_SIZE);
		
        StartCoroutine(CUtil.AsyncLoadLevel("CardCombatSetting"));
    }

    void OnCardPullClick()
    {
		// During the tutorial, pressing gacha advances the tutorial step before the scene loads.
		if(CGlobalvariable.isTutorialUser)
		{
			CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.STEP_12; 
		}
        difButton = false;

        CGlobalvariable.prevSceneName = "MenuScene";

        ShowButtonEffect(cardPullButton, BUTTON_SIZE);
        

        StartCoroutine(CUtil.AsyncLoadLevel("CardGachaScene"));
    }

    void OnCardManagerClick()
    {
		// Tutorial users can open the card inventory only while the tutorial message is MSG_05300.
		if(CGlobalvariable.isTutorialUser && CTutorialType.tutorialMsg != CTutorialType.TUTORIAL_MSG.MSG_05300)
		{
			return;
		}
		
        // A visible new-card window is told to fade before the scene changes.
        if (CNewCardMng.instance.isOtherVisible)
            CNewCardMng.instance.isFade = true;
			
	    difButton = false;
	    CGlobalvariable.prevSceneName = "MenuScene";

	    ShowButtonEffect(cardMButton, BUTTON_SIZE);

	    StartCoroutine(CUtil.AsyncLoadLevel("CardInventory"));
    }

	void OnDungeunClick()
	{
        difButton = false;

        CGlobalvariable.prevSceneName = "MenuScene";

        ShowButtonEffect(dungeunButton, BUTTON_SIZE);
		
		
		// Sends the dungeon list request only; this handler loads no scene itself.
		CSendPacket.Instance.AddPacketDatas("action", "dungeonlist");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_LIST, true);
	}

    void OnRouletteClick()
    {
        difButton = false;

        CGlobalvariable.prevSceneName = "MenuScene";

        ShowButtonEffect(rouletteButton, BUTTON_SIZE);
		
		CSendPacket.Instance.AddPacketDatas("action", "getroulettepoint");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.ROULETTE_ENTER, true);
    }

    void OnProfileClick()
    {
        // The tweens start forward before the panel is activated, together with a popup sound.
        tweenScale.Play(true);
        tweenAlpha.Play(true);

        CCommonSoundManager.Instance.PlayOneShot("ShowPopup");

        NGUITools.SetActive(PanelProfile, true);
    }

	/// <summary>
	/// Prompts non-VIP users for a review at level 5 and again at level 8. The PlayerPrefs key is
	/// the user id plus "_ReviewCheck" and stores the level last prompted: if 5 is stored and the
	/// level is now 8, they differ, so the prompt shows and 8 is stored.
	/// </summary>
	private void CheckReview()
	{	// builder가 초기화 안되서 연1패가 일어남.
		builder.Remove(0, builder.Length);
		builder.Append(CUserData.Instance.userId);
		builder.Append("_ReviewCheck");
		if(CUserData.Instance.userLv == 5 || CUserData.Instance.userLv == 8)
		{	// vip 회원은 체크 안함
			if(CUserData.Instance.vipLv == 0 )
			{
				if(!PlayerPrefs.HasKey(builder.ToString()) || PlayerPrefs.GetInt(builder.ToString()) != CUserData.Instance.userLv)
				{
					PlayerPrefs.SetInt(builder.ToString(), CUserData.Instance.userLv);
					CImagePopup.ShowPopup("review_message" , CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
					isReview = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Polled every frame from Update. After the review popup closes it sends clearreview only if
	/// confirm was pressed, and stops waiting either way.
	/// </summary>
	private void ServerConnectReview()
	{
		if(!isReview)
			return;
			
		if(!CImagePopup.isVisible && isReview)
		{
			if(CImagePopup.isConfirmPress)
			{
				// Leftover packet fields are cleared so only these two go into the request.
				CSendPacket.Instance.packetDatas.Clear();
				CSendPacket.Instance.AddPacketDatas("action", "clearreview");
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId.ToString());
				CSendPacket.Instance.SendMessage(PacketType.TYPE.CHECK_REVIEW, true);
			}
			isReview = false;
		}
	}

    /// <summary>
    /// Blocked for tutorial users; otherwise it asks the server for the quest list.
    /// </summary>
    void NewQuestClick()
    {
        if (CGlobalvariable.isTutorialUser)
            return;

        if (CNewCardMng.instance.isOtherVisible)
            CNewCardMng.instance.isFade = true;

	    CGlobalvariable.prevSceneName = "MenuScene";
	    CSendPacket.Instance.packetDatas.Clear();
	    CSendPacket.Instance.AddPacketDatas("action", "questlist");
	    CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
	    CSendPacket.Instance.SendMessage(PacketType.TYPE.QUEST_LIST, true);
    }

    void OnLeaderCardChange()
    {
        Debug.Log("mmmmmmmm");
        panelLeaderCard.SetActiveRecursively(true);
    }

    /// <summary>
    /// Spawns the effect at the button's world position and parents it to the button so it follows
    /// it, then sets its local scale. When difButton is set, the effect's auto-destroy tween gets a
    /// 1-second duration.
    /// </summary>
    private void ShowButtonEffect(GameObject target, Vector3 localScale)
    {
        GameObject tmp = (GameObject)Instantiate(prefapEff, target.transform.position, Quaternion.identity);

        if (difButton)
        {
            buttonEffect = tmp.GetComponentInChildren<CAutoDestoryTween>();

            buttonEffect.durationTime = 1.0f;
            buttonEffect.onDurationTime = true;
        }

        tmp.transform.parent = target.transform;

        tmp.transform.localScale = localScale;
    }
    
	private void GachaCount()
	{	// 보유 개수만 체크하는 함수
		// A missing key 2001 or 2002 counts as 0 here and is skipped by the ContainsKey checks
		// below.
		if(preGachaItemCount == (GetItemCount(2002)+GetItemCount(2001)))
			return;
		
        // Adds both item counts; 0 hides the badge, otherwise the sum is shown, so counts of 2 and
        // 3 show 5.
        int count = 0;
		if(CUserData.Instance.ItemDic.ContainsKey(2001))
		{
			count += CUserData.Instance.ItemDic[2001];
		}
		if(CUserData.Instance.ItemDic.ContainsKey(2002))
		{
			count += CUserData.Instance.ItemDic[2002];
		}
		
		if(count == 0)
		{
			CouPonCountObj.GetComponentInChildren<UISprite>().enabled = false;
			CouPonCountObj.GetComponentInChildren<UILabel>().enabled = false;
		}
		else
		{
			CouPonCountObj.GetComponentInChildren<UISprite>().enabled = true;
			CouPonCountObj.GetComponentInChildren<UILabel>().enabled = true;
			CouPonCountObj.GetComponentInChildren<UILabel>().text = count.ToString();
		}
        preGachaItemCount = count;
	}

	private void DungeonCount()
	{	// 보유 개수만 체크하는 함수
		// A missing key 2003 counts as 0, and the count is read again after the ContainsKey block.
		if(preDungeonItemCount == GetItemCount(2003))
			return;
		
		// If the key is absent the badge keeps its last state; a count of 0 hides it.
		if(CUserData.Instance.ItemDic.ContainsKey(2003))
		{
			if(CUserData.Instance.ItemDic[2003] == 0)
			{
				DungeonCouPonCntObj.GetComponentInChildren<UISprite>().enabled = false;
				DungeonCouPonCntObj.GetComponentInChildren<UILabel>().enabled = false;
			}else
			{
				DungeonCouPonCntObj.GetComponentInChildren<UISprite>().enabled = true;
				DungeonCouPonCntObj.GetComponentInChildren<UILabel>().enabled = true;
				DungeonCouPonCntObj.GetComponentInChildren<UILabel>().text = CUserData.Instance.ItemDic[2003].ToString();
			}
		}
        preDungeonItemCount = GetItemCount(2003);
	}
	
	private void PvpCouponCount()
	{	// 보유 개수만 체크하는 함수
		// Same pattern as DungeonCount, for item 2006.
		if(prePvpCoupon == GetItemCount(2006))
			return;
		
		if(CUserData.Instance.ItemDic.ContainsKey(2006))
		{
			if(CUserData.Instance.ItemDic[2006] == 0)
			{
				pvpCouPonCntObj.GetComponentInChildren<UISprite>().enabled = false;
				pvpCouPonCntObj.GetComponentInChildren<UILabel>().enabled = false;
			}else
			{
				pvpCouPonCntObj.GetComponentInChildren<UISprite>().enabled = true;
				pvpCouPonCntObj.GetComponentInChildren<UILabel>().enabled = true;
				pvpCouPonCntObj.GetComponentInChildren<UILabel>().text = CUserData.Instance.ItemDic[2006].ToString();
			}
		}
        prePvpCoupon = GetItemCount(2006);
	}

	/// <summary>
	/// Returns 0 for an absent id so callers can compare counts without checking the key.
	/// </summary>
	private int GetItemCount(int itemId)
	{
		if(CUserData.Instance.ItemDic.ContainsKey(itemId))
			return CUserData.Instance.ItemDic[itemId];
		return 0;
	}

    /// <summary>
    /// Turns the icon on at the first card whose StatusPoint is above 0. It never turns it off, so
    /// the icon keeps the hidden state from Start when no card qualifies.
    /// </summary>
    private void LevelUpCheck()
    {
        foreach (KeyValuePair<int, CCardData> data in CUserData.Instance.aryCardData)
        {
            if (data.Value.StatusPoint > 0)
            {
                LevelUpIcon.SetActiveRecursively(true);
                break;
            }
        }
    }

}
