using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The signed-in player's state, kept for the whole run and read by every scene.
/// aryCardData/listCardData is the card view the screens work on (the player's own cards, or the
/// friend cards while CCardCombatMenu shows those); aryMyCardData/listMyCardData keep the own cards
/// and aryFriendCardData/listFriendCardData the friend cards. Each dictionary is keyed by unique id
/// and its list holds the same cards.
/// </summary>
public class CUserData
{
	private const int MAX_PANEL = 3;
	private const int MAX_BUFF_PANEL_IDX = 4;

	private static CUserData instance = null;

	public static CUserData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CUserData();
			}
			return instance;
		}
	}

	public string userId = string.Empty;
	public string password = string.Empty;
	public string nickname = string.Empty;
	public string profile = string.Empty;

	public int userLv = 1;
	public int preLevel = 1;
	public int vipLv = 0;

	public int gold = 0;
	public int star = 0;
	public int preGold = 0;
	public int preStar = 0;
	public int levelUpGold = 0;
	public int levelUpStar = 0;

	public int maxCardCount = 0;
	public int maxFriendCardCount = 0;
	public int maxPannelCount = 0;
	public int friendCount = 0;
	public int preMaxCardCount = 0;
	public int preMaxFCardCount = 0;
	public int preMaxPannelCount = 0;
	public int preFriendCount = 0;

	public long currentPower = 0;
	public long needPower = 0;
	public int increasePower = 0;

	public int readCardId = 0;
	public int lastInsertUniqueId = 0;

	public int dungeonSelectNum = 0;
	// A floor id as text: it is read through Convert.ToInt32 and sent as "floorid".
	public string dungeonSelectFloor = "0";
	public int CurDecIndex = 0;

	public Dictionary<int, CCardData> aryCardData = new Dictionary<int, CCardData>();
	public Dictionary<int, CCardData> aryMyCardData = new Dictionary<int, CCardData>();
	public Dictionary<int, CCardData> aryFriendCardData = new Dictionary<int, CCardData>();
	public List<CCardData> listCardData = new List<CCardData>();
	public List<CCardData> listMyCardData = new List<CCardData>();
	public List<CCardData> listFriendCardData = new List<CCardData>();
	public Dictionary<int, CGlobalvariable.FriendTime> aryFriendCardTime = new Dictionary<int, CGlobalvariable.FriendTime>();

	// The three decks.
	public List<CCardPanelData> aryPanelData = new List<CCardPanelData>();
	// Buff panels by panel id.
	public Dictionary<int, CPanelData> aryBuffPanelData = new Dictionary<int, CPanelData>();
	// The buff panel id chosen for each deck.
	private int[] curPanelBuffIdx = new int[MAX_BUFF_PANEL_IDX];

	public Dictionary<int, int> ItemDic = new Dictionary<int, int>();
	public Dictionary<int, int> QuestItemDic = new Dictionary<int, int>();
	public Dictionary<int, int> WholeAlbumDic = new Dictionary<int, int>();

	public List<CFriendData> friendListData = new List<CFriendData>();
	public List<CFriendData> requestFriendData = new List<CFriendData>();
	public CFriendData FindFriendData = null;
	public List<CGenerateFriend> aryfriendList = new List<CGenerateFriend>();

	public List<CDungeonData> DungeonDataList = new List<CDungeonData>();
	public Dictionary<int, CGenerateDungeon> DungeonDataDic = new Dictionary<int, CGenerateDungeon>();
	public Dictionary<int, CGlobalvariable.SuperBossData> superBossData = new Dictionary<int, CGlobalvariable.SuperBossData>();

	public List<int> SelectCardPosition = new List<int>();
	public List<CGlobalvariable.BroadCasting> listBroadCasting = new List<CGlobalvariable.BroadCasting>();

	public List<int> questSuccessList = new List<int>();
	public Dictionary<int, CGenerateSuccessQuest> questSuccessDic = new Dictionary<int, CGenerateSuccessQuest>();

	private CUserData()
	{
		Initialize();
	}

	/// <summary>
	/// Makes sure the three decks exist, so a scene started on its own can index them. Data
	/// already held is kept.
	/// </summary>
	public void Initialize()
	{
		while (aryPanelData.Count < MAX_PANEL)
		{
			aryPanelData.Add(new CCardPanelData());
		}
	}

	/// <summary>
	/// The buff panel id chosen for deck panelIdx (0 when none).
	/// </summary>
	public int GetCurPanelBuffIdx(int panelIdx)
	{
		if (panelIdx < 0 || panelIdx >= curPanelBuffIdx.Length)
		{
			return 0;
		}
		return curPanelBuffIdx[panelIdx];
	}

	public void ChangeBuffPanelId(int panelIdx, int buffPanelId)
	{
		if (panelIdx < 0 || panelIdx >= curPanelBuffIdx.Length)
		{
			return;
		}
		curPanelBuffIdx[panelIdx] = buffPanelId;
	}

	/// <summary>
	/// Adds a copied friend card that can be used for limitDay days, its time counted from now in
	/// seconds since local midnight as CFridCardTimeMng counts it.
	/// </summary>
	public void AddFriendCard(int limitDay, CCardData cardData)
	{
		int uid = cardData.uniqueID;

		RemoveFriendCard(uid);

		aryFriendCardData.Add(uid, cardData);
		listFriendCardData.Add(cardData);

		System.DateTime now = System.DateTime.Now;
		CGlobalvariable.FriendTime time;
		time.StartTime = now.Hour * 3600 + now.Minute * 60 + now.Second;
		time.LimitTime = limitDay * 24 * 3600;
		aryFriendCardTime[uid] = time;
	}

	/// <summary>
	/// Removes a card from the working view and from the own-card copy, dictionary and list alike.
	/// </summary>
	public void RemoveCard(int uniqueId)
	{
		RemoveFrom(aryCardData, listCardData, uniqueId);
		RemoveFrom(aryMyCardData, listMyCardData, uniqueId);
	}

	public void RemoveFriendCard(int uniqueId)
	{
		RemoveFrom(aryFriendCardData, listFriendCardData, uniqueId);
		aryFriendCardTime.Remove(uniqueId);
	}

	private void RemoveFrom(Dictionary<int, CCardData> dic, List<CCardData> list, int uniqueId)
	{
		dic.Remove(uniqueId);
		list.RemoveAll(delegate(CCardData card) { return card.uniqueID == uniqueId; });
	}
}
