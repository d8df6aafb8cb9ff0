/*
 * Drives the super boss result screens: a friend damage list after a fight, a reward list and a
 * raid panel. Static fields carry state between scripts: damageList, the selected dungeon, the
 * raid index and three one-shot show flags. Update first polls the show flags and pending button
 * results, then steps six fade routines. Each panel opens by rebuilding its child list with a
 * fresh UIPanelAlpha at alpha 0 and raising an isShow flag. It closes through an isClose flag that
 * fades it out and then destroys that UIPanelAlpha.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Result class to the damage that friend.
/// </summary>
public class CDamageInfo
{
	public int		level;
	public int 		ranking;
	public string 	picUrl;
	public string 	nickName;
	public int 		damage;
	
	/// <summary>
	/// The parameterless constructor is private, so every CDamageInfo is built with all five
	/// values.
	/// </summary>
	private CDamageInfo(){}
	
	public CDamageInfo( int _ranking, string _pickUrl , int _lev , string _nickName , int _damage )
	{
		ranking = _ranking;
		picUrl = _pickUrl;
		level = _lev;
		nickName = _nickName;
		damage = _damage;
	}
	
}

/// <summary>
/// Superboss result UI Manager.
/// </summary>
public class CSuperbossResult : MonoBehaviour 
{	
	/// <summary>
	/// Shared entries; CSbossReward reads ranking, level and nickname from them to fill the reward
	/// panel.
	/// </summary>
	public static List<CDamageInfo> damageList = new List<CDamageInfo>();
	public static int selDungeonId = 20;
	public static int curSBossRaidIdx = 0;
	public static bool isSBpssResult = false;
	
	/// <summary>
	/// One-shot requests served by ClickCheckDungeonList only while DungeonListScene is loaded;
	/// Start clears all three, and each is cleared again once its panel is shown.
	/// </summary>
	public static bool isShowSBFail = false;
	public static bool isShowSBSuccess = false;
	public static bool isShowSBPlaying = false;
	
	public UIPanel 			FriendDamageList;
	public CCreateDamageList	createDamageList;
	
	public UIPanel 			RewardPanel;
	public CCreateRewardList	SBossRewardList;
	
	public UIPanel 				SuperBossRaidPanel;	
	public CCreateDamageList 	SBossDamageList;
	public CSbossInfo			SuperBossInfo;
	
	public UIImageButton				SBossBtn;
	public UIImageButton				RetryBtn;

	public UILabel 			Admission;
	public UILabel			AdmissionRetry;
	
	private UIPanelAlpha 	fdListAlphaPanel;
	private UIPanelAlpha 	createListAlphaPanel;
	
	private UIPanelAlpha 	rewardAlphaPanel;
	private UIPanelAlpha	sBossRewardAlphaPanel;
	
	private UIPanelAlpha	superBossRaidAlphaPanel;
	private UIPanelAlpha	sBossItemsAlphaPanel;
	
	private bool	isCloseFDList 		= false;
	private bool	isShowFDList		= false;
	private bool	isCloseRewardPanel		= false;
	private bool	isShowRewardPanel	= false;
	private bool	isShowRaidList	= false;
	private bool	isCloseRaidList		= false;
 
	/// <summary>
	/// Set by the button handlers and consumed by ClickCheckResult, which acts on them only while
	/// isSBpssResult is false.
	/// </summary>
	private bool 	isMenuRetreat = false;
	private bool    isMenuReward = false;
	// Use this for initialization
	void Start () 
	{
		isShowSBFail = false;
		isShowSBSuccess = false;
		isShowSBPlaying = false;
		
		fdListAlphaPanel = FriendDamageList.GetComponent<UIPanelAlpha>();
		rewardAlphaPanel = RewardPanel.GetComponent<UIPanelAlpha>();
		superBossRaidAlphaPanel = SuperBossRaidPanel.GetComponent<UIPanelAlpha>();
		
		// 객체의 alpha 값 때문에 처음에는 객체를 켜줌
		FriendDamageList.gameObject.active = true;
		createDamageList.gameObject.active = true;
		RewardPanel.gameObject.active = true;
		SuperBossRaidPanel.gameObject.active = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Click checks run before the fades, so a flag raised this frame already moves the alpha
		// in the same frame.
		ClickCheckDungeonList();
		ClickCheckResult();
		
		FadeInFriendDamageList();
		FadeOutFriendDamageList();
		FadeInRewardPanel();
		FadeOutRewardPanel();
		FadeInSBossRaidPanel();
		FadeOutSBossRaidPanel();
	
	}
	
	private void ClickCheckResult()
	{
		// Both handlers raise these flags together with isSBpssResult = true, so the close starts
		// only on a frame after isSBpssResult has been set back to false.
		if( isMenuRetreat && !isSBpssResult )
		{
			isCloseFDList = true;
			isMenuRetreat= false;
		}
		
		if( isMenuReward && !isSBpssResult)
		{
			// The reward path hides the item list at once, then fades out both the friend damage
			// list and the reward panel.
			createDamageList.gameObject.SetActiveRecursively(false);
			isCloseFDList = true;
			isCloseRewardPanel = true;
			isMenuReward = false;
		}
	}
	
	/// <summary>
	/// Clicks the check dungeon list result.
	/// </summary>
	private void ClickCheckDungeonList()
	{
		if( !Application.loadedLevelName.Equals("DungeonListScene") )
			return;
		
		// Only one request is served per frame, in the order fail, success, playing; a lower one
		// waits for a later frame.
		if( isShowSBFail )
		{
			ShowFriendDamageList(false);
			isShowSBFail = false;
		}
		else if(isShowSBSuccess )
		{
			ShowFriendDamageList(true);
			isShowSBSuccess = false;
		}
		else if( isShowSBPlaying)
		{
			ShowSuperBossRaidPanel();
			isShowSBPlaying = false;
		}
	}
	
	/// <summary>
	/// Shows the super boss raid panel.
	/// </summary>
	public void ShowSuperBossRaidPanel()
	{
		// Clears the old items by looking them up under the names "1" through the child count, so
		// it relies on the children carrying exactly those names. DestroyImmediate removes them
		// before CreateDLItems adds new ones in this same call, whereas Destroy would leave them
		// until the end of the frame.
		int children = SBossDamageList.transform.childCount;
		if( children > 0 )
		{
			for(  int i = 0;i < children ; ++ i)
			{
				DestroyImmediate((SBossDamageList.transform.FindChild((i+1).ToString())).gameObject);
			}
		}

		SuperBossInfo.SetSBossInfoProperty();
		// The admission fee comes from the dungeon table entry for selDungeonId.
		Admission.text = string.Format( "{0} Gold" , CTables.dungeonTable[selDungeonId].Super_boss_fee );
		
		SBossDamageList.gameObject.active = true;
		// A new UIPanelAlpha is added on each show; the fade-out destroys it at alpha 0 so the
		// next show does not add a second one beside it.
		SBossDamageList.gameObject.AddComponent<UIPanelAlpha>();
		sBossItemsAlphaPanel = SBossDamageList.gameObject.GetComponent<UIPanelAlpha>();
		sBossItemsAlphaPanel.alpha = 0f;
		
		SBossDamageList.CreateDLItems();
		SuperBossRaidPanel.gameObject.SetActiveRecursively(true);
		
		isShowRaidList = true;
	}
	
	/// <summary>
	/// Shows the friend damage list.
	/// </summary>
	public void ShowFriendDamageList( bool isClear )
	{
		CBattleMng.isShowSuperboss = true;
		// A clear gets confirmation sprites and a failure retreat sprites; OnClickFDList later
		// tells them apart by whether the sprite name contains "retreat".
		if( isClear )
		{
			SBossBtn.normalSprite = "confirmation_on";
			SBossBtn.hoverSprite	=
				SBossBtn.pressedSprite = "confirmation_off";
		}
		else
		{
			SBossBtn.normalSprite = "retreat_on";
			SBossBtn.hoverSprite	=
				SBossBtn.pressedSprite = "retreat_off"; 
		}
		
		
		// Outside BattleScene, or after a clear, only the main button shows: it is centred and the
		// retry button is moved far aside to x 1100000. A failure in BattleScene instead places
		// the buttons at -110 and 110 and shows the retry fee.
		if( !Application.loadedLevelName.Equals("BattleScene") || isClear )
		{
			Vector3 bPos = SBossBtn.transform.localPosition;
			bPos.x = 0f;
			
			SBossBtn.transform.localPosition = bPos;
			
			bPos = RetryBtn.transform.localPosition;
			bPos.x = 1100000f;
			
			RetryBtn.transform.localPosition = bPos;
			
		}
		else
		{
			Vector3 bPos = SBossBtn.transform.localPosition;
			bPos.x = -110f;
			
			SBossBtn.transform.localPosition = bPos;
			
			bPos = RetryBtn.transform.localPosition;
			bPos.x = 110f;
			
			RetryBtn.transform.localPosition = bPos;
			
			AdmissionRetry.text = string.Format( "{0} Gold" , CTables.dungeonTable[selDungeonId].Super_boss_fee );
		}

		int children = createDamageList.transform.childCount;
		if( children > 0 )
		{
			for(  int i = 0;i < children ; ++ i)
			{
				DestroyImmediate((createDamageList.transform.FindChild((i+1).ToString())).gameObject);
			}
		}
		
		createDamageList.gameObject.active = true;
		createDamageList.gameObject.AddComponent<UIPanelAlpha>();
		createListAlphaPanel = createDamageList.gameObject.GetComponent<UIPanelAlpha>();
		createListAlphaPanel.alpha = 0f;
		
		createDamageList.CreateDLItems();
		FriendDamageList.gameObject.SetActiveRecursively(true);
		
		
		isShowFDList = true;
	}
	
	/// <summary>
	/// 객체를 FadeOut 시킴.
	/// </summary>
	private void FadeOutFriendDamageList()
	{
		if( !isCloseFDList )
			return;
			
		// The list's alpha is given the same value as the panel's on each step.
		createListAlphaPanel.alpha = 
			fdListAlphaPanel.alpha -= Time.deltaTime * 4f;
		
		// At alpha 0 the list's UIPanelAlpha is destroyed so the next ShowFriendDamageList can add
		// a new one.
		if( fdListAlphaPanel.alpha <= 0f)
		{
			if( createListAlphaPanel != null )
				Destroy( createListAlphaPanel );
			
			isCloseFDList = false;
		}
	}
	
	/// <summary>
	/// ALpha 객체를 FadeIn 시킴
	/// </summary>
	private void FadeInFriendDamageList()
	{
		if( !isShowFDList )
			return;

		// At 4 alpha per second a fade takes about a quarter second: at 60 fps each step adds
		// about 0.067, so alpha passes 1 after 16 frames.
		createListAlphaPanel.alpha =
			fdListAlphaPanel.alpha +=  Time.deltaTime * 4f;
		
		if( fdListAlphaPanel.alpha > 1f )	
			isShowFDList = false;
	}
	
	/// <summary>
	/// Fade out reward panel.
	/// </summary>
	private void FadeOutRewardPanel()
	{
		if( !isCloseRewardPanel)
			return;
		
		sBossRewardAlphaPanel.alpha =
			rewardAlphaPanel.alpha -= Time.deltaTime * 4f;
		
		if( rewardAlphaPanel.alpha <= 0f)
		{
			if( sBossRewardAlphaPanel != null )
				Destroy( sBossRewardAlphaPanel );
			
			isCloseRewardPanel = false;
		}
	}
	
	/// <summary>
	/// 객체를 FadeIn 시킴.
	/// </summary>
	private void FadeInRewardPanel()
	{
		if( !isShowRewardPanel )
			return;
		
		sBossRewardAlphaPanel.alpha =
			rewardAlphaPanel.alpha += Time.deltaTime * 4f;
		
		if( rewardAlphaPanel.alpha > 1f )	
			isShowRewardPanel = false;
	}
	
	/// <summary>
	/// Fade out for raid panel.
	/// </summary>
	private void FadeOutSBossRaidPanel()
	{
		if( !isCloseRaidList)
			return;
		
		sBossItemsAlphaPanel.alpha =
			superBossRaidAlphaPanel.alpha -= Time.deltaTime * 4f;
		
		// This routine checks the item list's alpha, which always holds the same value as the raid
		// panel's.
		if( sBossItemsAlphaPanel.alpha <= 0f)
		{
			if( sBossItemsAlphaPanel != null )
				Destroy( sBossItemsAlphaPanel );
			
			isCloseRaidList = false;
		}
	}
	
	/// <summary>
	/// Fade in for raid panel.
	/// </summary>
	private void FadeInSBossRaidPanel()
	{
		if( !isShowRaidList )
			return;
		
		sBossItemsAlphaPanel.alpha =
			superBossRaidAlphaPanel.alpha += Time.deltaTime * 4f;
		
		if( sBossItemsAlphaPanel.alpha > 1f )	
			isShowRaidList = false;
	}
	
	private void OnClickFDList(GameObject go)
	{
		// The action follows the sprite on the button's target, as set by ShowFriendDamageList.
		string spName = go.GetComponent<UIImageButton>().target.spriteName;
		if( spName.Contains("retreat"))
		{
			// Retreating from battle only loads MenuScene; elsewhere the result is reported to the
			// server and the list closes later through isMenuRetreat in ClickCheckResult.
			if( Application.loadedLevelName.Equals("BattleScene") )
			{
				StartCoroutine( CUtil.AsyncLoadLevel("MenuScene")  );
			}
			else
			{
				CSendPacket.Instance.AddPacketDatas("action" , "superbossresult" );
				CSendPacket.Instance.AddPacketDatas("userid" , CUserData.Instance.userId );
				CSendPacket.Instance.AddPacketDatas("sbossraididx" , curSBossRaidIdx.ToString() );
				CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_RESUlT , true);
				isMenuRetreat = true;
				isSBpssResult = true;
			}
		}
		else //종료하기
		{
			// Confirmation path: rebuilds the reward list with a fresh UIPanelAlpha at alpha 0 and
			// fades the reward panel in from 0 along with it.
			int children = SBossRewardList.transform.childCount;
			if( children > 0 )
			{
				for(  int i = 0;i < children ; ++ i)
				{
					DestroyImmediate((SBossRewardList.transform.FindChild((i+1).ToString())).gameObject);
				}
			}
			
			SBossRewardList.gameObject.active = true;
			SBossRewardList.gameObject.AddComponent<UIPanelAlpha>();
			sBossRewardAlphaPanel = SBossRewardList.gameObject.GetComponent<UIPanelAlpha>();
			sBossRewardAlphaPanel.alpha = 0f;
			
			SBossRewardList.CreateRewardItems();
			rewardAlphaPanel.gameObject.SetActiveRecursively(true);
			rewardAlphaPanel.alpha = 0f;
			isShowRewardPanel = true;
		}
	}
	
	
	private void OnClickReward( GameObject go )
	{
		// Sends the same three fields as the retreat path; only in DungeonListScene does it also
		// queue closing both panels.
		CSendPacket.Instance.AddPacketDatas("action" , "superbossresult" );
		CSendPacket.Instance.AddPacketDatas("userid" , CUserData.Instance.userId );
		CSendPacket.Instance.AddPacketDatas("sbossraididx" , curSBossRaidIdx.ToString() );
		CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_RESUlT , true);
		if(  Application.loadedLevelName.Equals("DungeonListScene") )
		{
			isMenuReward = true;
			isSBpssResult = true;
		}
	}
	
	private void OnClickCloseRaid( GameObject go )
	{
		// FadeOutSBossRaidPanel ends this fade when the item list's alpha reaches 0.
		isCloseRaidList = true;
		SuperBossInfo.DestorySBossObject();
	}
	
	private void OnClickSBossAttack( GameObject go )
	{
		CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.SUPER_BOSS_SELECTION);
	}
	
	private void OnClickRetry( GameObject go )
	{
		// Does the same as OnClickSBossAttack: opens card selection in the super boss mode.
		CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.SUPER_BOSS_SELECTION);
	}
}
