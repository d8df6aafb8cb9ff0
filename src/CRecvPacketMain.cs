/*
 * Parses the server's text reply to the request named by curType and stores what it carries in
 * shared static state, mostly CUserData.Instance, CGlobalvariable and CPatcher. It also sets
 * flags, sends follow-up requests or loads scenes that other code acts on. RecvProcess routes the
 * reply to one handler per type. Most handlers begin with Fields, which shows the error popup and
 * returns null for a non-zero status. Records, PutCards, Put, PutPanels and ParseCard turn the '#'
 * and '^' sub-records into cards, panels and lists, and some of them are also called from the
 * other parts of the class. recvText and curType must both be set before RecvProcess runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The main part of CRecvPacket: the reply of the last request (recvText, curType), the dispatch
/// from the request's type to its handler, the error popup, and the start-up handlers. Each reply
/// is one record: the status code first, then '&' fields; '#' separates sub-records and '^' their
/// fields. A non-zero status carries its message in field 1.
/// </summary>
public partial class CRecvPacket
{
	/// <summary>
	/// One event entry, as kept in m_EventList.
	/// </summary>
	public class EventInfo
	{
		public string eventID = string.Empty;
		public string viewUrl = string.Empty;
	}

	private static CRecvPacket instance = null;

	/// <summary>
	/// Creates the instance on first access: a new GameObject with this component, kept across
	/// scene loads by DontDestroyOnLoad. That keeps the coroutines the handlers start, such as
	/// scene loads and EventsThenMenu, running after the scene changes.
	/// </summary>
	public static CRecvPacket Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("CRecvPacket");
				instance = go.AddComponent<CRecvPacket>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	/// <summary>
	/// Handlers split this text themselves, and ErrorProcess splits it again to reach field 1, so
	/// it has to hold the reply of curType for as long as a handler runs.
	/// </summary>
	public string recvText = string.Empty;
	public PacketType.TYPE curType;

	public bool m_isWebView = false;
	public List<EventInfo> m_EventList = new List<EventInfo>();
	public int m_EventIndex = 0;

	/// Monster ids whose bundles a dungeon reply loads.
	public List<int> assetMonsterIds = new List<int>();
	/// Bundle loads a dungeon reply waits for, and the loads finished so far.
	public int dungeunMaxCard = 0;
	/// <summary>
	/// Counts up in CountAssetLoad and goes back to 0 once it reaches dungeunMaxCard.
	/// </summary>
	private int dungeunLoadCount = 0;

	/// <summary>
	/// Hands the reply to the handler of its type. A reply too short or malformed for its handler
	/// shows the lost-data popup.
	/// </summary>
	public void RecvProcess()
	{
		// Only parse failures are caught: a missing field (IndexOutOfRangeException), a
		// non-numeric field (FormatException) or a number out of range (OverflowException). Any
		// value a handler wrote before the field that failed stays written.
		try
		{
			// Several types share one handler: both mailbox removals, the four friend changes, the
			// three PvP starts, and DUNGEON_CONTINUE with DUNGEON_CLEAR_FLOOR_PRE. A type with no
			// case is only logged, and its reply is dropped.
			switch (curType)
			{
				case PacketType.TYPE.VERSION_CHECK:
					VersionCheckProcess();
					break;
				case PacketType.TYPE.SERVER_CONFIG:
					ServerConfigProcess();
					break;
				case PacketType.TYPE.USEREXISTS:
					UserExistsProcess();
					break;
				case PacketType.TYPE.LOGIN:
					LoginProcess();
					break;
				case PacketType.TYPE.REGISTER:
					RegisterProcess();
					break;
				case PacketType.TYPE.REGISTER_GUEST:
					RegisterGuestProcess();
					break;
				case PacketType.TYPE.DUNGEON_CONTINUE:
					DungeonContinueFloor();
					break;
				case PacketType.TYPE.DUNGEON_LEAVE:
					DungeonLeaveCreditProcess();
					break;
				case PacketType.TYPE.MAILBOX_LIST:
					MailListProcess();
					break;
				case PacketType.TYPE.SUPERBOSS_NOTI_LIST:
					NoticeListProcess();
					break;
				case PacketType.TYPE.DELETE_SUPERBOSS_NOTI_LIST:
					DeleteNoticeListProcess();
					break;
				case PacketType.TYPE.MAILBOX_CHECK_MSG:
					MailRemoveProcess();
					break;
				case PacketType.TYPE.MAILBOX_GET_ITEM:
					MailGetItemProcess();
					break;
				case PacketType.TYPE.MAILBOX_DELETE_ITEM:
					MailRemoveProcess();
					break;
				case PacketType.TYPE.GACHA_LIST:
					GachaListProcess();
					break;
				case PacketType.TYPE.GACHA_OPEN:
					GachaOpenProcess();
					break;
				case PacketType.TYPE.ALBUM_LIST:
					AlbumListProcess();
					break;
				case PacketType.TYPE.FRIEND_LIST:
					FriendListProcess();
					break;
				case PacketType.TYPE.FRIEND_HEALLIST:
					FriendHealListProcess();
					break;
				case PacketType.TYPE.FRIEND_REQUEST_LIST:
					FriendRequestListProcess();
					break;
				case PacketType.TYPE.FIND_FRIEND:
					FindFriendProcess();
					break;
				case PacketType.TYPE.FRIEND_ADD:
					FriendChangeProcess();
					break;
				case PacketType.TYPE.FRIEND_ACCEPT:
					FriendChangeProcess();
					break;
				case PacketType.TYPE.FRIEND_REFUSE:
					FriendChangeProcess();
					break;
				case PacketType.TYPE.FRIEND_DELETE:
					FriendChangeProcess();
					break;
				case PacketType.TYPE.FRIEND_HEALING:
					FriendHealingProcess();
					break;
				case PacketType.TYPE.FRIEND_CARD_COPY:
					FriendCardCopyProcess();
					break;
				case PacketType.TYPE.DELETE_FRIEND_CARD:
					DeleteFriendCardProcess();
					break;
				case PacketType.TYPE.QUEST_LIST:
					QuestListProcess();
					break;
				case PacketType.TYPE.QUEST_CHECK:
					QuestStateProcess();
					break;
				case PacketType.TYPE.QUEST_SUCCESS:
					QuestSuccessProcess();
					break;
				case PacketType.TYPE.ROULETTE_ENTER:
					RouletteEnterProcess();
					break;
				case PacketType.TYPE.ROULETTE_START:
					RouletteStartProcess();
					break;
				case PacketType.TYPE.PVP_ENTER:
					PvpEnterProcess();
					break;
				case PacketType.TYPE.PVP_FIGHTERS:
					PvpFightersProcess();
					break;
				case PacketType.TYPE.PVP_RANKING:
					PvpRankingProcess();
					break;
				case PacketType.TYPE.PVP_RECORD:
					PvpRecordProcess();
					break;
				case PacketType.TYPE.PVP_START:
					PvpStartProcess();
					break;
				case PacketType.TYPE.PVP_PAYSTAR:
					PvpStartProcess();
					break;
				case PacketType.TYPE.PVP_SPARING_START:
					PvpStartProcess();
					break;
				case PacketType.TYPE.PVP_RESULT:
					PvpResultProcess();
					break;
				case PacketType.TYPE.CHECK_REVIEW:
					StatusProcess();
					break;
				case PacketType.TYPE.PAYMENT_TEAR:
					StatusProcess();
					break;
				case PacketType.TYPE.REG_PROFILE:
					RegProfileProcess();
					break;
				case PacketType.TYPE.SET_LEADER:
					SetLeaderProcess();
					break;
				case PacketType.TYPE.EXTEND_INVEN:
					ExtendInvenProcess();
					break;
				case PacketType.TYPE.CARD_STAT_DIVISION:
					CardStatDivisionProcess();
					break;
				case PacketType.TYPE.STAT_RESET:
					StatResetProcess();
					break;
				case PacketType.TYPE.CHANGE_PANEL:
					ChangePanelProcess();
					break;
				case PacketType.TYPE.LEVELUP_EVENT:
					LevelUpEventProcess();
					break;
				case PacketType.TYPE.TRANSFER_ACCOUNT:
					TransferAccountProcess();
					break;
				case PacketType.TYPE.WITHDRAW_ACCOUNT:
					WithdrawAccountProcess();
					break;
				case PacketType.TYPE.DELETE_BUFFPANEL:
					DeleteBuffPanelProcess();
					break;
				case PacketType.TYPE.CARD_MIX:
					CardMixProcess();
					break;
				case PacketType.TYPE.CARD_ENCHANT:
					CardEnchantProcess();
					break;
				case PacketType.TYPE.SELL_CARD:
					SellCardProcess();
					break;
				case PacketType.TYPE.DUNGEON_LIST:
					DungeonListProcess();
					break;
				case PacketType.TYPE.DUNGEON_ENTER_FLOOR_PRE:
					DungeonEnterPreProcess();
					break;
				case PacketType.TYPE.DUNGEON_ENTER_FLOOR:
					DungeonEnterProcess();
					break;
				case PacketType.TYPE.DUNGEON_CLEAR_FLOOR_PRE:
					DungeonContinueFloor();
					break;
				case PacketType.TYPE.SUPERBOSS_DETECT:
					SuperBossDetectProcess();
					break;
				case PacketType.TYPE.SUPERBOSS_INFO:
					SuperBossInfoProcess();
					break;
				case PacketType.TYPE.SUPERBOSS_JOIN:
					SuperBossJoinProcess();
					break;
				case PacketType.TYPE.SUPERBOSS_BATTLE_END:
					SuperBossBattleEndProcess();
					break;
				case PacketType.TYPE.SUPERBOSS_RESUlT:
					SuperBossResultProcess();
					break;
				case PacketType.TYPE.CLEAR_TUTORIAL:
					ClearTutorialProcess();
					break;
				case PacketType.TYPE.BOSS_CLEAR:
					BossClearProcess();
					break;
				case PacketType.TYPE.USE_ITEM:
					UseItemProcess();
					break;
				case PacketType.TYPE.EVENT_REGISTER_CODE:
					EventRegisterCodeProcess();
					break;
				default:
					Debug.Log("no reply handler: " + curType);
					break;
			}
		}
		catch (Exception e)
		{
			if (e is IndexOutOfRangeException || e is FormatException || e is OverflowException)
			{
				// The whole exception is logged before the confirm popup appears, and the reply is
				// not used any further.
				CLogger.ConsoleOut(e.ToString());
				CImagePopup.ShowPopup("server_decrypt_fail", CImagePopup.POPUP_TYPE.CONFIRM);
			}
			else
			{
				// A bare throw rethrows with the original stack trace kept.
				throw;
			}
		}
	}

	/// <summary>
	/// The reply's '&' fields; null, once the server's message is shown, for a non-zero status.
	/// </summary>
	private string[] Fields()
	{
		string[] split = recvText.Split('&');
		// A status that is empty or not a number throws a FormatException here, which RecvProcess
		// catches. An empty recvText splits into one empty field and fails the same way.
		int recv = Convert.ToInt32(split[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
			return null;
		}
		return split;
	}

	/// <summary>
	/// Shows the server's message for a non-zero status: field 1 of the reply, or the code.
	/// </summary>
	public void ErrorProcess(int code)
	{
		string[] split = recvText.Split('&');
		// For example, "5&Not enough gold" shows "Not enough gold", while "5" or "5&" shows "Error
		// 5".
		string msg = (split.Length > 1 && split[1] != string.Empty) ? split[1] : "Error " + code;
		CImagePopup.ShowPopup(msg, CImagePopup.POPUP_TYPE.CONFIRM);
	}

	// 0&serverVersion
	private void VersionCheckProcess()
	{
		// Only the status matters here; the serverVersion field is never read.
		if (Fields() != null)
		{
			CPatcher.isVersionOk = true;
		}
	}

	// 0&noticeUrl&attendUrl&shopUrl&miniShopUrl&termsUrl1^termsUrl2&showRecommander(Y|N)
	private void ServerConfigProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		CPatcher.noticeUrl = split[1];
		CPatcher.attendUrl = split[2];
		CPatcher.shopUrl = split[3];
		CPatcher.miniShopUrl = split[4];
		// The two terms URLs come as one '^'-joined field and are kept as an array.
		CProvisionProcess.PROVISION_URL = split[5].Split('^');
		// Any value other than exactly "Y" counts as false.
		CGlobalvariable.isShowRecommandNickname = split[6] == "Y";
	}

	// 0&Y | 0&N
	private void UserExistsProcess()
	{
		string[] split = Fields();
		if (split != null)
		{
			// Any value other than "Y" counts as the user not existing.
			CPatcher.isUserExists = split[1] == "Y";
		}
	}

	// 0: the account is made; its id and password are kept and it logs in.
	private void RegisterProcess()
	{
		if (Fields() != null)
		{
			// Only the status is checked; a success starts the login request at once.
			CPatcher.SendLogin();
		}
	}

	// 0&userid&password
	private void RegisterGuestProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		// The guest credentials kept here are written to PlayerPrefs at the end of LoginProcess,
		// and only after the whole login reply has parsed.
		CUserData.Instance.userId = split[1];
		CUserData.Instance.password = split[2];
		ProjectData.onGuestLogin = true;
		CPatcher.SendLogin();
	}

	// 0&nickname&profile&level&vipLevel&gold&star&currentPower&needPower&leaderUniqueId
	//  &maxCardCount&maxFriendCardCount&maxPanelCount&friendCount
	//  &cards&friendCards&decks&deckPanels&panels&items&tutorial(Y|N)&firstLogin(Y|N)&mailCount&lastUniqueId&events
	//  &broadcasts&levelUpEvent(Y|N)&referred(Y|N)
	// cards '#', each 27 '^' fields in CCardData's constructor order; friendCards the same plus
	// ^startTime^limitTime; decks '#' (3), each 9 '^' slots "0" | "M_uid" | "F_uid"; deckPanels '^'
	// buff panel serials; panels '#', each serial^buff1..buff9; items '#', each itemId^count; events '#', each eventID^viewUrl;
	// broadcasts '#', each type^nickname^targetId^message.
	private void LoginProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		// idx walks the fields in the order of the format comment above, and each read moves it on
		// by one. Adding or removing a field in the reply therefore shifts every later read.
		int idx = 1;
		CUserData user = CUserData.Instance;
		user.nickname = split[idx++];
		user.profile = split[idx++];
		user.userLv = user.preLevel = Convert.ToInt32(split[idx++]);
		user.vipLv = Convert.ToInt32(split[idx++]);
		user.gold = user.preGold = Convert.ToInt32(split[idx++]);
		user.star = user.preStar = Convert.ToInt32(split[idx++]);
		user.currentPower = Convert.ToInt64(split[idx++]);
		user.needPower = Convert.ToInt64(split[idx++]);
		// readCardId gets the leader's unique id, the same value SetLeaderProcess sets.
		user.readCardId = Convert.ToInt32(split[idx++]);
		user.maxCardCount = user.preMaxCardCount = Convert.ToInt32(split[idx++]);
		user.maxFriendCardCount = user.preMaxFCardCount = Convert.ToInt32(split[idx++]);
		user.maxPannelCount = user.preMaxPannelCount = Convert.ToInt32(split[idx++]);
		user.friendCount = user.preFriendCount = Convert.ToInt32(split[idx++]);

		// Put replaces cards by unique id, so without these clears, cards from an earlier login
		// that are missing from this reply would stay in the lists.
		user.aryCardData.Clear();
		user.listCardData.Clear();
		user.aryMyCardData.Clear();
		user.listMyCardData.Clear();
		PutCards(split[idx++]);

		user.aryFriendCardData.Clear();
		user.listFriendCardData.Clear();
		user.aryFriendCardTime.Clear();
		foreach (string record in Records(split[idx++], '#'))
		{
			string[] fields = record.Split('^');
			CCardData card = ParseCard(fields);
			CGlobalvariable.FriendTime time = new CGlobalvariable.FriendTime();
			// ParseCard reads only fields 0 to 26, so a friend card's start and limit times are
			// fields 27 and 28.
			time.StartTime = Convert.ToInt32(fields[27]);
			time.LimitTime = Convert.ToInt32(fields[28]);
			// Unlike Put, Dictionary.Add throws an ArgumentException on a repeated unique id.
			// RecvProcess does not catch that kind of exception and rethrows it.
			user.aryFriendCardData.Add(card.uniqueID, card);
			user.listFriendCardData.Add(card);
			user.aryFriendCardTime.Add(card.uniqueID, time);
		}

		user.aryPanelData.Clear();
		foreach (string record in Records(split[idx++], '#'))
		{
			CCardPanelData deck = new CCardPanelData();
			string[] slots = record.Split('^');
			// The slot's index is its place in the deck. For example, "F_1234" at index 4 puts
			// friend card 1234 in slot 4, "M_…" gives an own card, and "0" leaves the slot empty.
			// Substring(2) skips the two-character prefix.
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] != "0")
				{
					CCardCombatMenu.CARD_TYPE cardType = slots[i].StartsWith("F") ? CCardCombatMenu.CARD_TYPE.FRIENT_CARD : CCardCombatMenu.CARD_TYPE.MY_CARD;
					deck.SetCardData(cardType, i, Convert.ToInt32(slots[i].Substring(2)));
				}
			}
			user.aryPanelData.Add(deck);
		}
		user.Initialize();

		// The i-th serial becomes the buff panel of deck i. An empty field changes none.
		string[] deckPanels = Records(split[idx++], '^');
		for (int i = 0; i < deckPanels.Length; i++)
		{
			user.ChangeBuffPanelId(i, Convert.ToInt32(deckPanels[i]));
		}

		// PutPanels stores each panel under its serial, so this clear drops any panel the reply no
		// longer lists.
		user.aryBuffPanelData.Clear();
		PutPanels(split[idx++]);

		user.ItemDic.Clear();
		// Items are written through the indexer, so a repeated itemId keeps the last count given.
		foreach (string record in Records(split[idx++], '#'))
		{
			string[] fields = record.Split('^');
			user.ItemDic[Convert.ToInt32(fields[0])] = Convert.ToInt32(fields[1]);
		}

		CGlobalvariable.isTutorialUser = split[idx++] == "Y";
		CGlobalvariable.isFirstLogin = split[idx++] == "Y";
		// A negative count throws an OverflowException here.
		CGlobalvariable.totalMailItem = Convert.ToUInt32(split[idx++]);
		user.lastInsertUniqueId = Convert.ToInt32(split[idx++]);
		ReadEvents(split[idx++]);

		user.listBroadCasting.Clear();
		foreach (string record in Records(split[idx++], '#'))
		{
			string[] fields = record.Split('^');
			CGlobalvariable.BroadCasting broadCasting = new CGlobalvariable.BroadCasting();
			// The type number is cast to the enum without any range check.
			broadCasting.type = (CGlobalvariable.MESSAGE_TYPE)Convert.ToInt32(fields[0]);
			broadCasting.userID = fields[1];
			broadCasting.targetID = Convert.ToInt32(fields[2]);
			broadCasting.Message = fields[3];
			user.listBroadCasting.Add(broadCasting);
		}
		CGlobalvariable.isLevelUpRewardPopup = split[idx++] == "Y";
		CGlobalvariable.isRecommendUser = split[idx++] == "Y";
		// The menu checks for a level gained since the level-up popup last showed.
		CButtonLoad.CheckQuestPopUp = true;

		// The credentials are saved only once every field before this point has parsed; a reply
		// that fails earlier leaves the saved ones as they were.
		PlayerPrefs.SetString("userid", user.userId);
		PlayerPrefs.SetString("password", user.password);
		PlayerPrefs.Save();

		StartCoroutine(EventsThenMenu());
	}

	private static string[] Records(string field, char separator)
	{
		// Without this check, "".Split('#') would give one empty record, and that would fail to
		// parse. An empty or null field gives no records.
		if (string.IsNullOrEmpty(field))
		{
			return new string[0];
		}
		return field.Split(separator);
	}

	// Own cards, '#' card records as ParseCard reads them, each in the card lists and their copies in place of the card of
	// the same unique id; returns the cards put.
	private static List<CCardData> PutCards(string field)
	{
		// LoginProcess clears the lists before calling this, but MailGetItemProcess does not. For
		// mail, each card either replaces the card with its unique id or is appended.
		CUserData user = CUserData.Instance;
		List<CCardData> cards = new List<CCardData>();
		foreach (string record in Records(field, '#'))
		{
			CCardData card = ParseCard(record.Split('^'));
			Put(user.aryCardData, user.listCardData, card);
			Put(user.aryMyCardData, user.listMyCardData, card);
			cards.Add(card);
		}
		return cards;
	}

	private static void Put(Dictionary<int, CCardData> ary, List<CCardData> list, CCardData card)
	{
		// The dictionary and the list must hold the same card objects. Otherwise IndexOf returns
		// -1 and the assignment throws.
		CCardData old;
		if (ary.TryGetValue(card.uniqueID, out old))
		{
			// Replacing in place keeps the list order. For example, with [A(5), B(7)] and a new
			// card of uid 7, the list becomes [A, B'] and the dictionary's entry 7 becomes B'.
			list[list.IndexOf(old)] = card;
		}
		else
		{
			list.Add(card);
		}
		ary[card.uniqueID] = card;
	}

	// Buff panels, '#' records each serial^buff1..buff9.
	private static List<CPanelData> PutPanels(string field)
	{
		List<CPanelData> panels = new List<CPanelData>();
		foreach (string record in Records(field, '#'))
		{
			// v[0] is the serial used as the key and v[1..9] are the nine buffs. A record with
			// fewer than ten fields throws IndexOutOfRangeException, and any extra fields are
			// ignored.
			int[] v = Array.ConvertAll(record.Split('^'), Convert.ToInt32);
			CPanelData panel = new CPanelData(v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9]);
			CUserData.Instance.aryBuffPanelData[v[0]] = panel;
			panels.Add(panel);
		}
		return panels;
	}

	// uniqueId^cardId^grade^skill^buff1..buff9^atk^def^dex^con^level^maxLevel^inchant^exp^maxExp^hp^maxHp^statusPoint^completeHQ^lock
	private static CCardData ParseCard(string[] f)
	{
		// Only the first 27 fields are read, which leaves friend times and PvP row fields to the
		// caller. The last two become bools: any non-zero value is true, so "…^0^1" gives
		// completeHQ false and lock true.
		int[] v = new int[27];
		for (int i = 0; i < v.Length; i++)
		{
			v[i] = Convert.ToInt32(f[i]);
		}
		return new CCardData(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12],
			v[13], v[14], v[15], v[16], v[17], v[18], v[19], v[20], v[21], v[22], v[23], v[24], v[25] != 0, v[26] != 0);
	}

	/// <summary>
	/// Loads one card bundle of a dungeon reply. No bundle is fetched here: each load only counts,
	/// and the last one sets what a finished download sets.
	/// </summary>
	private IEnumerator LoadCardAssetBundle(int inchant, int cardID)
	{
		// Waits one frame and then only counts the load.
		yield return null;
		CountAssetLoad();
	}

	private IEnumerator LoadMonsterAssetBundle(int monsterID)
	{
		yield return null;
		CountAssetLoad();
	}

	private void CountAssetLoad()
	{
		// For example, with dungeunMaxCard 3 the third call finishes, and with 0 the first call
		// does. curType is read when the last load finishes, not when the loads started.
		dungeunLoadCount++;
		if (dungeunLoadCount < dungeunMaxCard)
		{
			return;
		}
		dungeunLoadCount = 0;
		if (curType == PacketType.TYPE.DUNGEON_ENTER_FLOOR)
		{
			CDungeonProcessData.Instance.DungeonEnterSuccess = true;
		}
		else
		{
			CProgressDungeon.isSendClearDungeun = false;
		}
	}
}
