/*
 * Drives a Unity PvP menu scene built with NGUI: button handlers queue a server request and raise
 * a matching request flag, and Update later turns that flag into a filled list panel. Each handler
 * that requests a list first checks and sets isClickBlocked, sets the static isSendPvpPacket,
 * sends a packet through CSendPacket, and swaps sprite names so the chosen tab looks selected.
 * Update does nothing while isSendPvpPacket is true; once it is cleared outside this class, the
 * Create method whose flag is set fills its list and starts a two-stage fade-in. Closing runs the
 * reverse fade, destroys the row objects named after pvpInfoList keys, and returns the state to
 * NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CPvPInfo
{
	/// <summary>
	/// Holds one PvP entry as plain strings; every field starts as an empty string, so an unfilled
	/// value reads as "" rather than null.
	/// </summary>
	public string beforeranking = "";
	public string curranking = "";
	public string aftranking = "";
	public string huntinghole = "";
	public string rewardpoint = "";
	public string userid = "";
	public string username = "";
	public string userlv = "";
	public string winrecord = "";
	public string hpbonusgrade = "";
	public string pvprange = "";

}

/// <summary>
/// The private On... handlers have no caller in this class; they are reached by name through Unity
/// messages such as those NGUI's UIButtonMessage sends, so renaming one unbinds its button without
/// a compile error.
/// </summary>
public class CPvpMenu : MonoBehaviour
{
	public GameObject				pvpListObject;
	public GameObject				pvpListPositionObject;
	public GameObject				pvpItem;
	/// <summary>
	/// Each UIPanel is paired with the CCreatePvpItem that fills it: fighters, current ranking,
	/// previous ranking and record. The Create methods read the UIPanelAlpha on the panel for the
	/// outer fade and add one to the creator's object for the row fade.
	/// </summary>
	public UIPanel					CollosseumPvp;
	public CCreatePvpItem			createPvpItem;
	public UIPanel					CollosseumRanking;
	public CCreatePvpItem			createPvpRankItem;
	public UIPanel					CollosseumPreRanking;
	public CCreatePvpItem			createPvpPreRankItem;
	public UIPanel					CollosseumRecord;
	public CCreatePvpItem			createRecordItem;

	/// <summary>
	/// Fades on its own track, driven only by isPressingReward, independent of the list panels'
	/// fades.
	/// </summary>
	public UIPanelAlpha				ColRewardAlpha;

	/// <summary>
	/// Which list is on screen; NONE means no list, and Update shows the help objects only in that
	/// state.
	/// </summary>
	public enum PVP_PANEL_STATE
	{NONE = 0, FIGHT_LIST = 1, FIGHT_LISTGOLD = 2, RANKING_LIST = 3, PRERANKING_LIST = 4, RECORD_LIST = 5};

	/// <summary>
	/// Static, so it keeps its value across scene loads; Start resets it to NONE.
	/// </summary>
	public static PVP_PANEL_STATE curPvpState = PVP_PANEL_STATE.NONE;
	
	/// <summary>
	/// A tab is shown as selected by writing an "_on" sprite name into its normal, hover and
	/// pressed states and its target sprite, and by disabling its UIButtonMessage so a selected tab
	/// sends no further click.
	/// </summary>
	public UIImageButton			PvpSilverBtn;
	public UIImageButton			PvpGoldBtn;
	public UIImageButton			RankingSilverBtn;
	public UIImageButton			RankingGoldBtn;
	public UIImageButton			RankingTodayBtn;
	public UIImageButton			RankingAccrueBtn;
	public UIImageButton			RankingYesterdayBtn;
	public UIImageButton			PreRankingSilverBtn;
	public UIImageButton			PreRankingGoldBtn;
	public UIImageButton			RecordSilverBtn;
	public UIImageButton			RecordGoldBtn;


	public GameObject				HelpButton;
	public GameObject				HelpPanel;

	/// <summary>
	/// The pair being faded: mainPanelAlpha is the outer panel and listPanelAlpha the rows inside
	/// it. Each Create method repoints both, so they refer to the last list opened.
	/// </summary>
	private UIPanelAlpha			mainPanelAlpha;
	private UIPanelAlpha			listPanelAlpha;

	/// <summary>
	/// Keyed by int; FadeOutPvpPanel finds row GameObjects under the list panel by using these keys
	/// as child names. Static, so Start clears it on each scene entry.
	/// </summary>
	public static Dictionary<int, CPvPInfo>		pvpInfoList = new Dictionary<int,CPvPInfo>();
	/// <summary>
	/// Set true outside this class when a my-ranking request has nothing to show;
	/// CreatePvpMyRanking then drops the request and unblocks clicks without touching the rows.
	/// </summary>
	public static bool					isNonExistMyRanking = false;
	/// <summary>
	/// Update skips all work while it is true. Within this class it is only ever set, by the
	/// request handlers, so list building waits until other code clears it.
	/// </summary>
	public static bool					isSendPvpPacket = false;
	/// <summary>
	/// League last sent by OnClickMyRanking: 1 above level 15, otherwise 2.
	/// </summary>
	public int							pvpleague;
	
	/// <summary>
	/// While it is true, clicks are ignored. It is set before each request and cleared 0.5 s after
	/// the panel is built.
	/// </summary>
	private bool						isClickBlocked;
	/// <summary>
	/// Snapshot of the list rows taken when OnClickMyRanking sends its request, so
	/// CreatePvpMyRanking destroys those rows and not the ones it builds.
	/// </summary>
	private List<GameObject>				listChild = new List<GameObject>();
	
	/// <summary>
	/// isOpenPanel drives FadeInPvpPanel and isClosePanel drives FadeOutPvpPanel; most handlers
	/// ignore clicks while isClosePanel is true. isPressingReward picks the reward fade direction.
	/// </summary>
	private bool					isOpenPanel = false;
	private bool					isClosePanel = false;
	private bool					isPressingReward = false;
	
	/// <summary>
	/// One flag per kind of request, raised by a click handler and consumed and cleared by the
	/// matching Create method inside Update.
	/// </summary>
	private bool					isRequestPvpFighters = false;
	private bool					isRequestPvpRecord = false;
	private bool					isRequestPvpRanking = false;
	private bool					isRequestPvpPreRanking = false;
	private bool					isRequestPvpMyRangking = false;
	private bool					isRequestPvpPreMyRangking = false;

	/// <summary>
	/// Cached by Start from the panels; GetPanelSumAlpha adds their alphas.
	/// </summary>
	private UIPanelAlpha			collosseumPvpAlpha;
	private UIPanelAlpha			collosseumRankingAlpha;
	private UIPanelAlpha			collosseumRecordAlpha;

	public static	float				remainTime;
	public static	int   				myRanking;

	
	// Use this for initialization
	void Start ()
	{
		CUtil.ParseXMLData ();
		// Static state is reset first because static fields keep whatever an earlier visit to this
		// scene left in them.
		curPvpState = PVP_PANEL_STATE.NONE;
		isClickBlocked = false;
		pvpInfoList.Clear();

		collosseumPvpAlpha = CollosseumPvp.GetComponent<UIPanelAlpha>();
		collosseumRankingAlpha = CollosseumRanking.GetComponent<UIPanelAlpha>();
		collosseumRankingAlpha = CollosseumPreRanking.GetComponent<UIPanelAlpha>();
		collosseumRecordAlpha = CollosseumRecord.GetComponent<UIPanelAlpha>();

		// The panels are activated up front; what each shows is then governed by its UIPanelAlpha,
		// which the Create methods set to 0 before fading in.
		CollosseumPvp.gameObject.active = true;
		CollosseumRanking.gameObject.active = true;
		CollosseumPreRanking.gameObject.active = true;
		CollosseumRecord.gameObject.active = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Holds every Create method back, so none consumes a request flag until isSendPvpPacket is
		// cleared.
		if (isSendPvpPacket) {
			return;
		}

		// Each Create method acts only when its own request flag is set. At most one flag is
		// normally set, because isClickBlocked blocks a second request.
		CreatePvpFighterPanel (true);
		CreatePvpMyRanking ();
		CreatePvpRecordPanel ();
		CreatePvpRanking ();
		CreatePvpPreRanking ();

		// The fade calls come after the Create calls, so a panel created this frame takes its
		// first fade step in the same frame.
		FadeInPvpPanel ();
		FadeOutPvpPanel ();
		FadeInOutRewardView ();


		// Runs every frame, so the help objects follow curPvpState changes made by the Create
		// methods and by FadeOutPvpPanel.
		if (curPvpState != PVP_PANEL_STATE.NONE) {
			HelpButton.gameObject.SetActive (false);
			HelpPanel.gameObject.SetActive(false);
		} else {
			HelpButton.gameObject.SetActive (true);
			HelpPanel.gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// Escape starts the fade-out when any list panel has alpha above 0, or loads MenuScene when
	/// all are at 0; nothing happens while a close is already fading.
	/// </summary>
	void EscapeProcess ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (!isClosePanel) {
				if (GetPanelSumAlpha () > 0.0f) {
					isClosePanel = true;
				} else {
					StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
				}
			}
		}	
	}
	
	/// <summary>
	/// Returns the sum of the three cached alphas; any value above 0 means some list is at least
	/// partly visible. Example: a ranking panel at 0.4 with the others at 0 gives 0.4, which
	/// EscapeProcess treats as open.
	/// </summary>
	public float GetPanelSumAlpha()
	{
		return collosseumPvpAlpha.alpha + collosseumRankingAlpha.alpha + collosseumRecordAlpha.alpha;
	}

	/// <summary>
	/// Rebuilds the ranking rows after OnClickMyRanking's request. Unlike CreatePvpRanking it
	/// neither resets alphas nor sets isOpenPanel or curPvpState, so the visible panel swaps its
	/// rows without starting a fade-in.
	/// </summary>
	void CreatePvpMyRanking ()
	{
		// The no-result case is checked before the request flag: both flags are cleared and clicks
		// unblock at once, without the 0.5 s delay.
		if (isNonExistMyRanking) {
			isRequestPvpMyRangking = false;
			isNonExistMyRanking = false;
			isClickBlocked = false;
		} else if (isRequestPvpMyRangking) {
			// Destroys the rows captured before the request; these removals take effect at the end
			// of the frame.
			foreach (GameObject temObj in listChild) {
				DestroyObject (temObj);
			}			
			// When listPanelAlpha sits on createPvpRankItem's object, an immediate destroy keeps
			// the GetComponent below from still finding the old component this frame.
			// listPanelAlpha must already be set by an earlier Create call.
			DestroyImmediate (listPanelAlpha.GetComponent<UIPanelAlpha> ());
			
			createPvpRankItem.gameObject.AddComponent<UIPanelAlpha> ();
			
			listPanelAlpha = createPvpRankItem.GetComponent<UIPanelAlpha> ();
			createPvpRankItem.CreatePvpRankingItem (true);
			
			isRequestPvpMyRangking = false;
			
			// No fade-in runs on this path, so the loading circle is closed here rather than by
			// FadeInPvpPanel.
			CLoadingCircle.Instance.CloseLoadingCircle ();

			// Clicks stay blocked for a further 0.5 s after the rows are built.
			StartCoroutine (DelayPossibleClickEvent ());
		}
	}

	/// <summary>
	/// Same steps as CreatePvpMyRanking, reading the same flags and rebuilding createPvpRankItem's
	/// rows.
	/// </summary>
	void CreatePvpPreMyRanking ()
	{
		if (isNonExistMyRanking) {
			isRequestPvpMyRangking = false;
			isNonExistMyRanking = false;
			isClickBlocked = false;
		} else if (isRequestPvpMyRangking) {
			foreach (GameObject temObj in listChild) {
				DestroyObject (temObj);
			}			
			DestroyImmediate (listPanelAlpha.GetComponent<UIPanelAlpha> ());
			
			createPvpRankItem.gameObject.AddComponent<UIPanelAlpha> ();
			
			listPanelAlpha = createPvpRankItem.GetComponent<UIPanelAlpha> ();
			createPvpRankItem.CreatePvpRankingItem (true);
			
			isRequestPvpMyRangking = false;
			
			CLoadingCircle.Instance.CloseLoadingCircle ();
			
			StartCoroutine (DelayPossibleClickEvent ());
		}
	}
	
	
	/// <summary>
	/// Opens the ranking panel. A new UIPanelAlpha is added to the row creator's object because
	/// FadeOutPvpPanel destroys that component on close; both alphas start at 0 and FadeInPvpPanel
	/// raises them, panel first and rows second.
	/// </summary>
	void CreatePvpRanking ()
	{
		if (isRequestPvpRanking) {
			createPvpRankItem.gameObject.AddComponent<UIPanelAlpha> ();
			listPanelAlpha = createPvpRankItem.GetComponent<UIPanelAlpha> ();
			
			mainPanelAlpha = CollosseumRanking.GetComponent<UIPanelAlpha> ();
			
			listPanelAlpha.alpha = mainPanelAlpha.alpha = 0.0f;
			
			// Activates the panel and all of its children before the rows are built into it.
			mainPanelAlpha.gameObject.SetActiveRecursively (true);
			
			createPvpRankItem.CreatePvpRankingItem (false);
			
			// isOpenPanel starts the fade in this frame's FadeInPvpPanel call, which also closes
			// the loading circle once the rows are fully shown; curPvpState hides the help
			// objects.
			isOpenPanel = true;
			isRequestPvpRanking = false;
			curPvpState = PVP_PANEL_STATE.RANKING_LIST;
			
			StartCoroutine (DelayPossibleClickEvent ());
		}
	}

	/// <summary>
	/// Same sequence as CreatePvpRanking, for the previous-ranking panel and its own row creator.
	/// </summary>
	void CreatePvpPreRanking ()
	{
		if (isRequestPvpPreRanking) {
			createPvpPreRankItem.gameObject.AddComponent<UIPanelAlpha> ();
			listPanelAlpha = createPvpPreRankItem.GetComponent<UIPanelAlpha> ();
			
			mainPanelAlpha = CollosseumPreRanking.GetComponent<UIPanelAlpha> ();
			
			listPanelAlpha.alpha = mainPanelAlpha.alpha = 0.0f;
			
			mainPanelAlpha.gameObject.SetActiveRecursively (true);
			
			createPvpPreRankItem.CreatePvpPreRankingItem (false);
			
			isOpenPanel = true;
			isRequestPvpPreRanking = false;
			curPvpState = PVP_PANEL_STATE.PRERANKING_LIST;
			
			StartCoroutine (DelayPossibleClickEvent ());
		}
	}
	
	/// <summary>
	/// Update passes true to open the panel from transparent; OnClickRefresh passes false to
	/// rebuild rows in the panel as it stands, keeping the current component and alphas.
	/// isOpenPanel is set either way, and if both alphas are already 1, FadeInPvpPanel clamps them
	/// and ends on its first step.
	/// </summary>
	public void CreatePvpFighterPanel (bool withPanel)
	{
		if (isRequestPvpFighters) {
			if (withPanel) {
				createPvpItem.gameObject.AddComponent<UIPanelAlpha> ();
				listPanelAlpha = createPvpItem.GetComponent<UIPanelAlpha> ();
				
				mainPanelAlpha = CollosseumPvp.GetComponent<UIPanelAlpha> ();
				
				listPanelAlpha.alpha = mainPanelAlpha.alpha = 0.0f;
				
				mainPanelAlpha.gameObject.SetActiveRecursively (true);
			}

			createPvpItem.CreatePvpItem ();
		
			isOpenPanel = true;
			isRequestPvpFighters = false;
			curPvpState = PVP_PANEL_STATE.FIGHT_LIST;

			// Unlike the ranking and record paths, the loading circle is closed as soon as the
			// rows are built.
			CLoadingCircle.Instance.CloseLoadingCircle ();

			StartCoroutine (DelayPossibleClickEvent ());
		}
	}
	
	/// <summary>
	/// Same sequence as CreatePvpRanking, for the record panel and its row creator.
	/// </summary>
	void CreatePvpRecordPanel ()
	{
		if (isRequestPvpRecord) {
			createRecordItem.gameObject.AddComponent<UIPanelAlpha> ();
			listPanelAlpha = createRecordItem.GetComponent<UIPanelAlpha> ();
			
			mainPanelAlpha = CollosseumRecord.GetComponent<UIPanelAlpha> ();
			
			listPanelAlpha.alpha = mainPanelAlpha.alpha = 0.0f;
			
			mainPanelAlpha.gameObject.SetActiveRecursively (true);
			
			createRecordItem.CreatePvpRecordItem ();
			
			isOpenPanel = true;
			isRequestPvpRecord = false;
			curPvpState = PVP_PANEL_STATE.RECORD_LIST;
			
			StartCoroutine (DelayPossibleClickEvent ());
		}
	}

	
	
	/// <summary>
	/// Clears the click block 0.5 s after a Create method runs. WaitForSeconds counts scaled time,
	/// so the delay stretches with Time.timeScale.
	/// </summary>
	IEnumerator DelayPossibleClickEvent ()
	{
		yield return new WaitForSeconds (0.5f);
		isClickBlocked = false;
	}

	/// <summary>
	/// Moves the reward alpha by 10 per second toward 1 while isPressingReward is true and toward 0
	/// otherwise, clamped at each end. At 60 fps a step is about 0.167, so a full fade takes about
	/// 6 frames, roughly 0.1 s.
	/// </summary>
	void FadeInOutRewardView ()
	{
		if (isPressingReward) {
			if (ColRewardAlpha.alpha < 1) {
				ColRewardAlpha.alpha += Time.deltaTime * 10.0f;
				if (ColRewardAlpha.alpha >= 1) {
					ColRewardAlpha.alpha = 1.0f;
				}
			}
		} else if (ColRewardAlpha.alpha > 0) {
			ColRewardAlpha.alpha -= Time.deltaTime * 10.0f;
			if (ColRewardAlpha.alpha <= 0) {
				ColRewardAlpha.alpha = 0;
			}
		}
	}
	
	/// <summary>
	/// Two-stage fade: the outer panel rises by 10 per second, and only after it clamps at 1 do the
	/// rows rise by 8 per second. Example at 60 fps: the panel reaches 1 in about 6 frames, then
	/// the rows need about 8 more (0.133 per step), after which the fade ends and the loading
	/// circle closes.
	/// </summary>
	void FadeInPvpPanel ()
	{
		if (isOpenPanel) {
			mainPanelAlpha.alpha += Time.deltaTime * 10.0f;
			
			if (mainPanelAlpha.alpha >= 1.0f) {
				mainPanelAlpha.alpha = 1.0f;
				listPanelAlpha.alpha += Time.deltaTime * 8.0f;
			}
			
			// Checked every frame, but the rows start at 0 after any Create call that resets them,
			// so this fires only when the second stage completes.
			if (listPanelAlpha.alpha >= 1.0f) {
				listPanelAlpha.alpha = 1.0f;
				isOpenPanel = false;
				CLoadingCircle.Instance.CloseLoadingCircle();
			}
		}
	}
	
	/// <summary>
	/// Fades both alphas down together by 5 per second, 0.2 s from full. When the rows reach 0 it
	/// returns the state to NONE, destroys each row named after a pvpInfoList key, then removes the
	/// rows' UIPanelAlpha, which is why each Create method adds a new one.
	/// </summary>
	void FadeOutPvpPanel ()
	{
		if (isClosePanel) {
			// Chained assignment: mainPanelAlpha is lowered and the same value is copied to
			// listPanelAlpha, so the rows never stay brighter than the panel.
			listPanelAlpha.alpha = mainPanelAlpha.alpha -= Time.deltaTime * 5.0f;
			
			if (listPanelAlpha.alpha <= 0.0f) {
				curPvpState = PVP_PANEL_STATE.NONE;
				listPanelAlpha.alpha = mainPanelAlpha.alpha = 0.0f;
				isClosePanel = false;
				
				// Rows are looked up by name: each key in pvpInfoList names a child of the list
				// panel's object. Their removal takes effect at the end of the frame.
				foreach (KeyValuePair<int, CPvPInfo> info in pvpInfoList)
                {
					if (listPanelAlpha != null)
					{
	                    DestroyObject(listPanelAlpha.transform.FindChild(info.Key.ToString()).gameObject);
					}
                }
				
				if(listPanelAlpha != null)
				{
					// Leaves the list object without a UIPanelAlpha until the next Create method
					// adds one.
					DestroyObject(listPanelAlpha.GetComponent<UIPanelAlpha>());
				}
			}
		}
	}
	
	/// <summary>
	/// Opens the fighter list in a league chosen by player level: above 15 requests league 1 and
	/// selects the gold tab, otherwise league 2 and the silver tab. Example: level 16 sends "1",
	/// level 15 sends "2". The league is also stored in CGlobalvariable.pvpleague, which
	/// pvpleagueEnter sends.
	/// </summary>
	void OnClickPvPMode(GameObject go)
	{

		if(CUserData.Instance.userLv > 15)
		{
			// The guard sits inside each branch; each branch sets isClickBlocked, isSendPvpPacket
			// and the request flag before sending, so Update holds off until isSendPvpPacket is
			// cleared.
			if(isClosePanel || isClickBlocked)
				return;
			isClickBlocked = true;
			isSendPvpPacket = true;
			isRequestPvpFighters = true;
			
			CSendPacket.Instance.AddPacketDatas ("action", "pvpfighters");
			CSendPacket.Instance.AddPacketDatas ("pvpleague", "1");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_FIGHTERS, true);

			// The unselected silver tab gets "silver_off" and stays clickable; the selected gold
			// tab gets "gold_on" and its UIButtonMessage is disabled.
			PvpSilverBtn.normalSprite = PvpSilverBtn.hoverSprite = PvpSilverBtn.pressedSprite = "silver_off";
			PvpSilverBtn.target.spriteName = "silver_off";
			PvpSilverBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			PvpGoldBtn.normalSprite = PvpGoldBtn.hoverSprite = PvpGoldBtn.pressedSprite = "gold_on";
			PvpGoldBtn.target.spriteName = "gold_on";
			PvpGoldBtn.GetComponent<UIButtonMessage> ().enabled = false;
			
			CGlobalvariable.pvpleague = 1;

		}
		else
		{
			if(isClosePanel || isClickBlocked)
				return;
			isClickBlocked = true;
			isSendPvpPacket = true;
			isRequestPvpFighters = true;
			
			CSendPacket.Instance.AddPacketDatas ("action", "pvpfighters");
			CSendPacket.Instance.AddPacketDatas ("pvpleague", "2");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_FIGHTERS, true);

			PvpSilverBtn.normalSprite = PvpSilverBtn.hoverSprite = PvpSilverBtn.pressedSprite = "silver_on";
			PvpSilverBtn.target.spriteName = "silver_on";
			PvpSilverBtn.GetComponent<UIButtonMessage> ().enabled = false;
			
			PvpGoldBtn.normalSprite = PvpGoldBtn.hoverSprite = PvpGoldBtn.pressedSprite = "gold_off";
			PvpGoldBtn.target.spriteName = "gold_off";
			PvpGoldBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			CGlobalvariable.pvpleague = 2;
		}
	}

	/// <summary>
	/// Switches the fighter list to league 2. Rows are removed before the guard, so they are
	/// cleared even when the guard then ignores the click.
	/// </summary>
	void OnclickPvpSilverBtn (GameObject go)
	{
		createPvpItem.RemovePvpItem ();

		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpFighters = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvpfighters");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", "2");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_FIGHTERS, true);

		CGlobalvariable.pvpleague = 2;

		PvpSilverBtn.normalSprite = PvpSilverBtn.hoverSprite = PvpSilverBtn.pressedSprite = "silver_on";
		PvpSilverBtn.target.spriteName = "silver_on";
		PvpSilverBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		PvpGoldBtn.normalSprite = PvpGoldBtn.hoverSprite = PvpGoldBtn.pressedSprite = "gold_off";
		PvpGoldBtn.target.spriteName = "gold_off";
		PvpGoldBtn.GetComponent<UIButtonMessage> ().enabled = true;
	}

	/// <summary>
	/// Sends an entry request for the league that the fighter-list handlers stored in
	/// CGlobalvariable.pvpleague. It has no click guard and raises no request flag, so Update
	/// builds nothing from it.
	/// </summary>
	void pvpleagueEnter()
	{
		CSendPacket.Instance.AddPacketDatas ("action", "pvpenter");
		CSendPacket.Instance.AddPacketDatas ("pvpleague",CGlobalvariable.pvpleague.ToString());
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_ENTER, true);
	}

	/// <summary>
	/// Mirror of OnclickPvpSilverBtn for league 1 and the gold tab.
	/// </summary>
	void OnclickPvpGoldBtn (GameObject go)
	{
		createPvpItem.RemovePvpItem ();
		
		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpFighters = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvpfighters");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", "1");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_FIGHTERS, true);

		CGlobalvariable.pvpleague = 1;

		PvpSilverBtn.normalSprite = PvpSilverBtn.hoverSprite = PvpSilverBtn.pressedSprite = "silver_off";
		PvpSilverBtn.target.spriteName = "silver_off";
		PvpSilverBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		PvpGoldBtn.normalSprite = PvpGoldBtn.hoverSprite = PvpGoldBtn.pressedSprite = "gold_on";
		PvpGoldBtn.target.spriteName = "gold_on";
		PvpGoldBtn.GetComponent<UIButtonMessage> ().enabled = false;
	}
	
	/// <summary>
	/// Requests the ranking for league 2 with viewtype "A", the same value the today tab sends, and
	/// resets the period tabs so today is selected.
	/// </summary>
	void OnclickRankingSilverBtn ()
	{
		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpRanking = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", "2");
		CSendPacket.Instance.AddPacketDatas ("viewtype", "A");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
		
		RankingSilverBtn.normalSprite = RankingSilverBtn.hoverSprite = RankingSilverBtn.pressedSprite = "silver_on";
		RankingSilverBtn.target.spriteName = "silver_on";
		
		RankingSilverBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		RankingGoldBtn.normalSprite = RankingGoldBtn.hoverSprite = RankingGoldBtn.pressedSprite = "gold_off";
		RankingGoldBtn.target.spriteName = "gold_off";
		
		RankingGoldBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		RankingTodayBtn.normalSprite = RankingTodayBtn.hoverSprite = RankingTodayBtn.pressedSprite = "today_on";
		RankingTodayBtn.target.spriteName = "today_on";
		RankingTodayBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		RankingAccrueBtn.normalSprite = RankingAccrueBtn.hoverSprite = RankingAccrueBtn.pressedSprite = "week_off";
		RankingAccrueBtn.target.spriteName = "week_off";
		
		RankingAccrueBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		RankingYesterdayBtn.normalSprite = RankingYesterdayBtn.hoverSprite = RankingYesterdayBtn.pressedSprite = "yesterday_off";
		RankingYesterdayBtn.target.spriteName = "yesterday_off";
		RankingYesterdayBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		// Stored so the today, accrue and yesterday tabs send the same league. The old rows are
		// removed after the request is queued.
		CGlobalvariable.leagueranking = 2;
		createPvpRankItem.RemovePvpItem ();
	}
	
	/// <summary>
	/// Mirror of OnclickRankingSilverBtn for league 1 and the gold tab.
	/// </summary>
	void OnclickRankingGoldBtn ()
	{
		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpRanking = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", "1");
		CSendPacket.Instance.AddPacketDatas ("viewtype", "A");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
		
		RankingSilverBtn.normalSprite = RankingSilverBtn.hoverSprite = RankingSilverBtn.pressedSprite = "silver_off";
		RankingSilverBtn.target.spriteName = "silver_off";
		
		RankingSilverBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		RankingGoldBtn.normalSprite = RankingGoldBtn.hoverSprite = RankingGoldBtn.pressedSprite = "gold_on";
		RankingGoldBtn.target.spriteName = "gold_on";
		
		RankingGoldBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		RankingTodayBtn.normalSprite = RankingTodayBtn.hoverSprite = RankingTodayBtn.pressedSprite = "today_on";
		RankingTodayBtn.target.spriteName = "today_on";
		RankingTodayBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		RankingAccrueBtn.normalSprite = RankingAccrueBtn.hoverSprite = RankingAccrueBtn.pressedSprite = "week_off";
		RankingAccrueBtn.target.spriteName = "week_off";
		
		RankingAccrueBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		RankingYesterdayBtn.normalSprite = RankingYesterdayBtn.hoverSprite = RankingYesterdayBtn.pressedSprite = "yesterday_off";
		RankingYesterdayBtn.target.spriteName = "yesterday_off";
		RankingYesterdayBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		CGlobalvariable.leagueranking = 1;
		createPvpRankItem.RemovePvpItem ();
	}
	
	/// <summary>
	/// Period tabs keep the league from CGlobalvariable.leagueranking and change only viewtype:
	/// today sends "A", accrue "B", yesterday "C". Example: after the gold ranking tab, accrue
	/// sends league "1" with viewtype "B". The silver and gold tabs are left as they are.
	/// </summary>
	void OnclickTodayBtn ()
	{
		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpRanking = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", CGlobalvariable.leagueranking.ToString ());
		CSendPacket.Instance.AddPacketDatas ("viewtype", "A");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
		
		RankingTodayBtn.normalSprite = RankingTodayBtn.hoverSprite = RankingTodayBtn.pressedSprite = "today_on";
		RankingTodayBtn.target.spriteName = "today_on";
		RankingTodayBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		RankingAccrueBtn.normalSprite = RankingAccrueBtn.hoverSprite = RankingAccrueBtn.pressedSprite = "week_off";
		RankingAccrueBtn.target.spriteName = "week_off";
		RankingAccrueBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		RankingYesterdayBtn.normalSprite = RankingYesterdayBtn.hoverSprite = RankingYesterdayBtn.pressedSprite = "yesterday_off";
		RankingYesterdayBtn.target.spriteName = "yesterday_off";
		RankingYesterdayBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		createPvpRankItem.RemovePvpItem ();
	}
	
	/// <summary>
	/// Same as OnclickTodayBtn with viewtype "B", selecting the week sprite.
	/// </summary>
	void OnclickAccrueBtn ()
	{
		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpRanking = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", CGlobalvariable.leagueranking.ToString ());
		CSendPacket.Instance.AddPacketDatas ("viewtype", "B");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
		
		RankingTodayBtn.normalSprite = RankingTodayBtn.hoverSprite = RankingTodayBtn.pressedSprite = "today_off";
		RankingTodayBtn.target.spriteName = "today_off";
		RankingTodayBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		RankingAccrueBtn.normalSprite = RankingAccrueBtn.hoverSprite = RankingAccrueBtn.pressedSprite = "week_on";
		RankingAccrueBtn.target.spriteName = "week_on";
		RankingAccrueBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		RankingYesterdayBtn.normalSprite = RankingYesterdayBtn.hoverSprite = RankingYesterdayBtn.pressedSprite = "yesterday_off";
		RankingYesterdayBtn.target.spriteName = "yesterday_off";
		RankingYesterdayBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		createPvpRankItem.RemovePvpItem ();
	}
	
	/// <summary>
	/// Same as OnclickTodayBtn with viewtype "C", selecting the yesterday sprite.
	/// </summary>
	void OnclickYesterdayBtn ()
	{

		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpRanking = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", CGlobalvariable.leagueranking.ToString ());
		CSendPacket.Instance.AddPacketDatas ("viewtype", "C");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
		
		RankingTodayBtn.normalSprite = RankingTodayBtn.hoverSprite = RankingTodayBtn.pressedSprite = "today_off";
		RankingTodayBtn.target.spriteName = "today_off";
		RankingTodayBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		RankingAccrueBtn.normalSprite = RankingAccrueBtn.hoverSprite = RankingAccrueBtn.pressedSprite = "week_off";
		RankingAccrueBtn.target.spriteName = "week_off";
		RankingAccrueBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		RankingYesterdayBtn.normalSprite = RankingYesterdayBtn.hoverSprite = RankingYesterdayBtn.pressedSprite = "yesterday_on";
		RankingYesterdayBtn.target.spriteName = "yesterday_on";
		RankingYesterdayBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		createPvpRankItem.RemovePvpItem ();
	}
	
	/// <summary>
	/// Requests the previous ranking: same action as the ranking tabs but with pastflag "Y" and no
	/// viewtype, and it raises isRequestPvpPreRanking so CreatePvpPreRanking builds the result.
	/// </summary>
	void OnclickPreRankingSilverBtn (GameObject go)
	{
		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpPreRanking = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", "2");
		CSendPacket.Instance.AddPacketDatas ("pastflag", "Y");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
		
		PreRankingSilverBtn.normalSprite = PreRankingSilverBtn.hoverSprite = PreRankingSilverBtn.pressedSprite = "silver_on";
		PreRankingSilverBtn.target.spriteName = "silver_on";
		PreRankingSilverBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		PreRankingGoldBtn.normalSprite = PreRankingGoldBtn.hoverSprite = PreRankingGoldBtn.pressedSprite = "gold_off";
		PreRankingGoldBtn.target.spriteName = "gold_off";
		PreRankingGoldBtn.GetComponent<UIButtonMessage> ().enabled = true;

		createPvpPreRankItem.RemovePvpItem ();
	}
	
	/// <summary>
	/// Mirror of OnclickPreRankingSilverBtn for league 1 and the gold tab.
	/// </summary>
	void OnclickPreRankingGoldBtn (GameObject go)
	{
		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpPreRanking = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", "1");
		CSendPacket.Instance.AddPacketDatas ("pastflag", "Y");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
		
		PreRankingSilverBtn.normalSprite = PreRankingSilverBtn.hoverSprite = PreRankingSilverBtn.pressedSprite = "silver_off";
		PreRankingSilverBtn.target.spriteName = "silver_off";
		PreRankingSilverBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		PreRankingGoldBtn.normalSprite = PreRankingGoldBtn.hoverSprite = PreRankingGoldBtn.pressedSprite = "gold_on";
		PreRankingGoldBtn.target.spriteName = "gold_on";
		PreRankingGoldBtn.GetComponent<UIButtonMessage> ().enabled = false;

		createPvpPreRankItem.RemovePvpItem ();
	}
	
	/// <summary>
	/// Requests the record list for league 2 with action "pvprecord", consumed by
	/// CreatePvpRecordPanel.
	/// </summary>
	void OnclickRecordSilverBtn ()
	{
		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpRecord = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvprecord");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", "2");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RECORD, true);
		
		RecordSilverBtn.normalSprite = RecordSilverBtn.hoverSprite = RecordSilverBtn.pressedSprite = "silver_on";
		RecordSilverBtn.target.spriteName = "silver_on";
		RecordSilverBtn.GetComponent<UIButtonMessage> ().enabled = false;
		
		RecordGoldBtn.normalSprite = RecordGoldBtn.hoverSprite = RecordGoldBtn.pressedSprite = "gold_off";
		RecordGoldBtn.target.spriteName = "gold_off";
		RecordGoldBtn.GetComponent<UIButtonMessage> ().enabled = true;

		createRecordItem.RemovePvpItem ();
	}
	
	/// <summary>
	/// Mirror of OnclickRecordSilverBtn for league 1 and the gold tab.
	/// </summary>
	void OnclickRecordGoldBtn ()
	{
		if (isClosePanel || isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpRecord = true;
		
		CSendPacket.Instance.AddPacketDatas ("action", "pvprecord");
		CSendPacket.Instance.AddPacketDatas ("pvpleague", "1");
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RECORD, true);
		
		RecordSilverBtn.normalSprite = RecordSilverBtn.hoverSprite = RecordSilverBtn.pressedSprite = "silver_off";
		RecordSilverBtn.target.spriteName = "silver_off";
		RecordSilverBtn.GetComponent<UIButtonMessage> ().enabled = true;
		
		RecordGoldBtn.normalSprite = RecordGoldBtn.hoverSprite = RecordGoldBtn.pressedSprite = "gold_on";
		RecordGoldBtn.target.spriteName = "gold_on";
		RecordGoldBtn.GetComponent<UIButtonMessage> ().enabled = false;

		createRecordItem.RemovePvpItem ();
	}
	
	// New Ranking View
	void OnClickRankingview(GameObject go)
	{
		// Opens the ranking panel with the league picked by level, as OnClickPvPMode does, and
		// stores it in CGlobalvariable.leagueranking so the period tabs follow it. Unlike the
		// league tabs, it removes no rows.
		if(CUserData.Instance.userLv > 15)
		{
			if (isClosePanel || isClickBlocked)
				return;
			isClickBlocked = true;
			isSendPvpPacket = true;
			isRequestPvpRanking = true;
			
			CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
			CSendPacket.Instance.AddPacketDatas ("pvpleague", "1");
			CSendPacket.Instance.AddPacketDatas ("viewtype", "A");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
			
			RankingSilverBtn.normalSprite = RankingSilverBtn.hoverSprite = RankingSilverBtn.pressedSprite = "silver_off";
			RankingSilverBtn.target.spriteName = "silver_off";
			
			RankingSilverBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			RankingGoldBtn.normalSprite = RankingGoldBtn.hoverSprite = RankingGoldBtn.pressedSprite = "gold_on";
			RankingGoldBtn.target.spriteName = "gold_on";
			
			RankingGoldBtn.GetComponent<UIButtonMessage> ().enabled = false;
			
			RankingTodayBtn.normalSprite = RankingTodayBtn.hoverSprite = RankingTodayBtn.pressedSprite = "today_on";
			RankingTodayBtn.target.spriteName = "today_on";
			RankingTodayBtn.GetComponent<UIButtonMessage> ().enabled = false;
			
			RankingAccrueBtn.normalSprite = RankingAccrueBtn.hoverSprite = RankingAccrueBtn.pressedSprite = "week_off";
			RankingAccrueBtn.target.spriteName = "week_off";
			
			RankingAccrueBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			RankingYesterdayBtn.normalSprite = RankingYesterdayBtn.hoverSprite = RankingYesterdayBtn.pressedSprite = "yesterday_off";
			RankingYesterdayBtn.target.spriteName = "yesterday_off";
			RankingYesterdayBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			CGlobalvariable.leagueranking = 1;
		}
		else
		{
			if (isClosePanel || isClickBlocked)
				return;
			isClickBlocked = true;
			isSendPvpPacket = true;
			isRequestPvpRanking = true;
			
			CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
			CSendPacket.Instance.AddPacketDatas ("pvpleague", "2");
			CSendPacket.Instance.AddPacketDatas ("viewtype", "A");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
			
			RankingSilverBtn.normalSprite = RankingSilverBtn.hoverSprite = RankingSilverBtn.pressedSprite = "silver_on";
			RankingSilverBtn.target.spriteName = "silver_on";
			
			RankingSilverBtn.GetComponent<UIButtonMessage> ().enabled = false;
			
			RankingGoldBtn.normalSprite = RankingGoldBtn.hoverSprite = RankingGoldBtn.pressedSprite = "gold_off";
			RankingGoldBtn.target.spriteName = "gold_off";
			
			RankingGoldBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			RankingTodayBtn.normalSprite = RankingTodayBtn.hoverSprite = RankingTodayBtn.pressedSprite = "today_on";
			RankingTodayBtn.target.spriteName = "today_on";
			RankingTodayBtn.GetComponent<UIButtonMessage> ().enabled = false;
			
			RankingAccrueBtn.normalSprite = RankingAccrueBtn.hoverSprite = RankingAccrueBtn.pressedSprite = "week_off";
			RankingAccrueBtn.target.spriteName = "week_off";
			
			RankingAccrueBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			RankingYesterdayBtn.normalSprite = RankingYesterdayBtn.hoverSprite = RankingYesterdayBtn.pressedSprite = "yesterday_off";
			RankingYesterdayBtn.target.spriteName = "yesterday_off";
			RankingYesterdayBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			CGlobalvariable.leagueranking = 2;
		}
	}

	// New Ranking View
	void OnClickPreRankingview(GameObject go)
	{
		// Opens the previous-ranking panel with the league picked by level; it leaves
		// CGlobalvariable.leagueranking unchanged.
		if(CUserData.Instance.userLv > 15)
		{
			if (isClosePanel || isClickBlocked)
				return;
			isClickBlocked = true;
			isSendPvpPacket = true;
			isRequestPvpPreRanking = true;
			
			CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
			CSendPacket.Instance.AddPacketDatas ("pvpleague", "1");
			CSendPacket.Instance.AddPacketDatas ("pastflag", "Y");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
			
			PreRankingSilverBtn.normalSprite = PreRankingSilverBtn.hoverSprite = PreRankingSilverBtn.pressedSprite = "silver_off";
			PreRankingSilverBtn.target.spriteName = "silver_off";
			PreRankingSilverBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			PreRankingGoldBtn.normalSprite = PreRankingGoldBtn.hoverSprite = PreRankingGoldBtn.pressedSprite = "gold_on";
			PreRankingGoldBtn.target.spriteName = "gold_on";
			PreRankingGoldBtn.GetComponent<UIButtonMessage> ().enabled = false;
		} 
		else
		{
			if (isClosePanel || isClickBlocked)
				return;
			isClickBlocked = true;
			isSendPvpPacket = true;
			isRequestPvpPreRanking = true;
			
			CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
			CSendPacket.Instance.AddPacketDatas ("pvpleague", "2");
			CSendPacket.Instance.AddPacketDatas ("pastflag", "Y");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
			
			PreRankingSilverBtn.normalSprite = PreRankingSilverBtn.hoverSprite = PreRankingSilverBtn.pressedSprite = "silver_on";
			PreRankingSilverBtn.target.spriteName = "silver_on";
			PreRankingSilverBtn.GetComponent<UIButtonMessage> ().enabled = false;
			
			PreRankingGoldBtn.normalSprite = PreRankingGoldBtn.hoverSprite = PreRankingGoldBtn.pressedSprite = "gold_off";
			PreRankingGoldBtn.target.spriteName = "gold_off";
			PreRankingGoldBtn.GetComponent<UIButtonMessage> ().enabled = true;
		}
	}

	/// <summary>
	/// Requests the ranking around the player. It checks only isClickBlocked, so it also runs while
	/// a close fade is in progress, and it sends no viewtype or pastflag.
	/// </summary>
	void OnClickMyRanking (GameObject go)
	{
		if (isClickBlocked)
			return;
		isClickBlocked = true;
		isSendPvpPacket = true;
		isRequestPvpMyRangking = true;
		// Cleared so a value left from an earlier request does not cancel this one in
		// CreatePvpMyRanking.
		isNonExistMyRanking = false;

		CSendPacket.Instance.AddPacketDatas ("action", "pvpranking");
		
		// Same level rule as the other handlers: above 15 gives league 1, otherwise 2.
		if(CUserData.Instance.userLv > 15)
			pvpleague = 1;
		else
			pvpleague = 2;

		CSendPacket.Instance.AddPacketDatas ("pvpleague", pvpleague.ToString());
		CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RANKING, true);
		
		// Snapshot the rows now, before the response adds any, so CreatePvpMyRanking destroys
		// exactly these. listPanelAlpha must already point at an open list.
		listChild.Clear();
		for (int i = 0; i < listPanelAlpha.transform.childCount; i++) {
			listChild.Add(listPanelAlpha.transform.GetChild (i).gameObject);
		}

	}
	
	/// <summary>
	/// Opens the record panel with the league picked by level, selecting the matching record tab.
	/// </summary>
	void OnClickRecordView (GameObject go)
	{
		if(CUserData.Instance.userLv > 15)
		{
			if(isClosePanel || isClickBlocked)
				return;
			isClickBlocked = true;
			isSendPvpPacket = true;
			isRequestPvpRecord = true;
			
			CSendPacket.Instance.AddPacketDatas ("action", "pvprecord");
			CSendPacket.Instance.AddPacketDatas ("pvpleague", "1");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RECORD, true);
			
			RecordSilverBtn.normalSprite = RecordSilverBtn.hoverSprite = RecordSilverBtn.pressedSprite = "silver_off";
			RecordSilverBtn.target.spriteName = "silver_off";
			RecordSilverBtn.GetComponent<UIButtonMessage> ().enabled = true;
			
			RecordGoldBtn.normalSprite = RecordGoldBtn.hoverSprite = RecordGoldBtn.pressedSprite = "gold_on";
			RecordGoldBtn.target.spriteName = "gold_on";
			RecordGoldBtn.GetComponent<UIButtonMessage> ().enabled = false;
		} 
		else
		{
			if(isClosePanel || isClickBlocked)
				return;
			isClickBlocked = true;
			isSendPvpPacket = true;
			isRequestPvpRecord = true;
			
			CSendPacket.Instance.AddPacketDatas ("action", "pvprecord");
			CSendPacket.Instance.AddPacketDatas ("pvpleague", "2");
			CSendPacket.Instance.AddPacketDatas ("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage (PacketType.TYPE.PVP_RECORD, true);
			
			RecordSilverBtn.normalSprite = RecordSilverBtn.hoverSprite = RecordSilverBtn.pressedSprite = "silver_on";
			RecordSilverBtn.target.spriteName = "silver_on";
			RecordSilverBtn.GetComponent<UIButtonMessage> ().enabled = false;
			
			RecordGoldBtn.normalSprite = RecordGoldBtn.hoverSprite = RecordGoldBtn.pressedSprite = "gold_off";
			RecordGoldBtn.target.spriteName = "gold_off";
			RecordGoldBtn.GetComponent<UIButtonMessage> ().enabled = true;
		}
	}
	
	/// <summary>
	/// Activates the reward view if needed and starts its fade-in; only isClickBlocked stops it,
	/// not a close in progress.
	/// </summary>
	void OnClickRewardView (GameObject go)
	{
		if (isClickBlocked)
			return;

		if (!ColRewardAlpha.gameObject.active) {
			ColRewardAlpha.gameObject.SetActiveRecursively (true);
		}
		isPressingReward = true;
	}

	
	/// <summary>
	/// Starts the reward fade-out; the object stays active at alpha 0.
	/// </summary>
	void OnClickReward (GameObject go)
	{
		isPressingReward = false;
	}
	
	/// <summary>
	/// Clears the rows of all four creators, calls CAssetBundleMag.RemoveNonMyDataProcess, then
	/// starts the fade-out without a click guard; curPvpState returns to NONE only when
	/// FadeOutPvpPanel finishes.
	/// </summary>
	void OnClickReturnPvpMenu (GameObject go)
	{
		createPvpItem.RemovePvpItem ();

		createPvpRankItem.RemovePvpItem ();

		createPvpPreRankItem.RemovePvpItem ();

		createRecordItem.RemovePvpItem ();

		CAssetBundleMag.Instance.RemoveNonMyDataProcess ();



		isClosePanel = true;
	}
	
	/// <summary>
	/// Leaves for MenuScene through an asynchronous load, with no fade.
	/// </summary>
	void OnClickCloseCollMenu (GameObject go)
	{
		StartCoroutine (CUtil.AsyncLoadLevel ("MenuScene"));
	}

	/// <summary>
	/// Rebuilds the fighter rows without sending a request: it sets the flag and calls
	/// CreatePvpFighterPanel(false) directly, bypassing the isSendPvpPacket wait and the click
	/// guard. That call still starts DelayPossibleClickEvent, which clears isClickBlocked 0.5 s
	/// later.
	/// </summary>
	void OnClickRefresh(GameObject go)
	{
		createPvpItem.RemovePvpItem ();
		isRequestPvpFighters = true;
		transform.GetComponent<CPvpMenu> ().CreatePvpFighterPanel (false);
	}
}
