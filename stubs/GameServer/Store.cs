// Stands in for the game server's database: the accounts and what each owns, kept in memory.
using System.Collections.Generic;

namespace GameServer
{
	public class Card
	{
		public int UniqueId;
		public int CardId;
		public int Level = 1;
		public int Exp;
		public int Inchant;
		public int StatusPoint;
		public bool IsLock;
		public int[] Buff = new int[9];
		// Stat points given to ATK, DEF, DEX and CON on top of the card table's values.
		public int[] Stat = new int[4];
	}

	public class FriendCard
	{
		public Card Card;
		public int StartTime;
		public int LimitTime;
		public System.DateTime Ends;
	}

	// One mail: its type (the client's CMailBoxIcon.MESSAGE_TYPE), its text and its items, each a kind
	// (CMailBoxIcon.MAIL_ITEM_TYPE) with its value: an amount of gold or stars, a card id, or an item id given once per count.
	public class Letter
	{
		public const int RAID_FIND = 1, RAID_SUCCESS = 2, RAID_FAIL = 3, EVENT_REWARD = 6, DAY_REWARD = 7, QUEST_REWARD = 8,
			SPARING_REWARD = 11, PVP_RANK_REWARD = 12, PVP_CHAMGA_REWARD = 13, NOTICE = 14, RAID_FIND_REWARD = 17, TREASURE_CHEST = 23;
		public const int GOLD = 1, TEAR = 2, CARD = 3, PANEL = 4, TABLE_ITEM = 6;

		public ulong Id;
		public int Type;
		public string ExtendStr = string.Empty;
		public List<int> ItemTypes = new List<int>();
		public List<string> Items = new List<string>();

		public Letter Add(int itemType, int value, int count = 1)
		{
			for (int i = 0; i < count; i++)
			{
				ItemTypes.Add(itemType);
				Items.Add(value.ToString());
			}
			return this;
		}

		// The super boss notices, which the notices tab lists apart from the mail box.
		public bool IsNotice
		{
			get { return Type == RAID_FIND || Type == RAID_SUCCESS || Type == RAID_FAIL || Type == RAID_FIND_REWARD; }
		}
	}

	// One player's PvP points (today, yesterday, the season), wins, losses, league and final rank (0 while the season runs).
	public class PvpStanding
	{
		public int Today, Yesterday, Point, Wins, Losses, League, Rank;
	}

	// One PvP battle as one side sees it: its serial, the other side, the league, and whether this side won.
	public class PvpBattle
	{
		public ulong Serial;
		public string FighterId = string.Empty;
		public int League;
		public bool Win;
		public System.DateTime Time;
	}

	// A super boss raid: found by one player in a dungeon, joined by the finder and friends, each player's damage summed;
	// it succeeds when the boss's HP reaches 0 and fails at its time limit. Notified once it has ended; the players who took
	// its result no longer list it.
	public class Raid
	{
		public int Idx;
		public int DungeonId;
		public int BossId;
		public int MaxHp;
		public int Hp;
		public string FinderId = string.Empty;
		public System.DateTime Ends;
		public List<string> Players = new List<string>();
		public Dictionary<string, int> Damage = new Dictionary<string, int>();
		public HashSet<string> Closed = new HashSet<string>();
		public bool Notified;
	}

	public class Account
	{
		public string UserId = string.Empty;
		public string Password = string.Empty;
		public string Nickname = string.Empty;
		public string Profile = string.Empty;
		public string Recommander = string.Empty;
		public bool IsGuest;
		public int Level = 1;
		public int VipLevel;
		public int Gold;
		public int Star;
		public long Power;
		public int MaxCardCount;
		public int MaxFriendCardCount;
		public int MaxPanelCount;
		public int FriendCount;
		public int LeaderCard;
		public bool IsTutorial;
		public bool IsFirstLogin = true;
		public int LastUniqueId;
		public List<Card> Cards = new List<Card>();
		public List<FriendCard> FriendCards = new List<FriendCard>();
		// Three decks of 9 slots: "0", "M_uid" (own card) or "F_uid" (friend card).
		public string[][] Decks = { NewDeck(), NewDeck(), NewDeck() };
		// The buff panel serial each deck uses.
		public int[] DeckPanels = new int[4];
		// Buff panels by serial, each 9 buff ids (0 for none).
		public SortedDictionary<int, int[]> Panels = new SortedDictionary<int, int[]>();
		public SortedDictionary<int, int> Items = new SortedDictionary<int, int>();
		public List<Letter> Mail = new List<Letter>();
		public ulong LastMailId;
		public System.DateTime LastLogin = System.DateTime.Now;
		public List<string> Friends = new List<string>();
		// Ids of the accounts this account asked to be friends.
		public List<string> FriendRequests = new List<string>();
		// Friend id to the time of the last healing by that friend, and of the last copy of that friend's leader card.
		public Dictionary<string, System.DateTime> HealTimes = new Dictionary<string, System.DateTime>();
		public Dictionary<string, System.DateTime> CopyTimes = new Dictionary<string, System.DateTime>();
		// Quests: started ones with their progress, completed ones not yet claimed, claimed ones; whether a new one started unseen.
		public SortedDictionary<int, int> Quests = new SortedDictionary<int, int>();
		public List<int> QuestsDone = new List<int>();
		public HashSet<int> QuestsClaimed = new HashSet<int>();
		public bool QuestNew;
		// Roulette tickets, and the day (yyyyMMdd) of the last free daily spin.
		public int RoulettePoints;
		public string RouletteDay = string.Empty;
		// PvP: this season's standing, the last season's, the end of the cooldown after a free battle, the battle
		// started and not yet reported, and the battles fought (as attacker or defender).
		public PvpStanding Pvp = new PvpStanding();
		public PvpStanding PvpLast = new PvpStanding();
		public System.DateTime PvpFreeAt;
		public PvpBattle PvpCurrent;
		public List<PvpBattle> PvpRecords = new List<PvpBattle>();
		// Attendance: the day (yyyyMMdd) of the last check and the days checked; whether the review was left.
		public string AttendDay = string.Empty;
		public int AttendDays;
		public bool Reviewed;
		public string GoogleId = string.Empty;
		public string FacebookId = string.Empty;
		public bool LevelUpEventDone;
		public bool EventCodeTaken;
		// The dungeon run the account is in, and when each dungeon that resets is free to enter again.
		public DungeonRun Dungeon;
		public Dictionary<int, System.DateTime> DungeonReadyAt = new Dictionary<int, System.DateTime>();
		// The own cards of the dungeon run's last floor report, which share the boss clear's exp.
		public List<int> DungeonCards = new List<int>();

		public int NextUniqueId()
		{
			LastUniqueId++;
			return LastUniqueId;
		}

		// A mail from the game to this player, as other actions send rewards and notices; items are added to what it returns.
		public Letter AddMail(int type, string extendStr)
		{
			Letter letter = new Letter();
			letter.Id = ++LastMailId;
			letter.Type = type;
			letter.ExtendStr = extendStr;
			Mail.Add(letter);
			return letter;
		}

		private static string[] NewDeck()
		{
			string[] deck = new string[9];
			for (int i = 0; i < deck.Length; i++)
			{
				deck[i] = "0";
			}
			return deck;
		}
	}

	// A message every player's menu runs: type 1 super boss found, 2 card drawn, 3 text; its player's nickname and the boss or card id.
	public class Broadcast
	{
		public const int SUPERBOSS = 1, GETCARD = 2, TEXT = 3;
		public int Type;
		public string Nickname = string.Empty;
		public int TargetId;
		public string Message = string.Empty;
	}

	public class Store
	{
		public readonly object Lock = new object();
		public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public int GuestCount;
		// The event notices shown at login, each its id and its page text.
		public List<KeyValuePair<string, string>> Events = new List<KeyValuePair<string, string>>();
		// The event code each account may enter once; none while empty.
		public string EventCode = string.Empty;
		public List<Broadcast> Broadcasts = new List<Broadcast>();
		public List<Raid> Raids = new List<Raid>();
		public int LastRaidIdx;

		public Account Find(string userId)
		{
			Account account;
			if (userId != null && Accounts.TryGetValue(userId, out account))
			{
				return account;
			}
			return null;
		}

		public Account FindByNickname(string nickname)
		{
			foreach (Account account in Accounts.Values)
			{
				if (account.Nickname == nickname)
				{
					return account;
				}
			}
			return null;
		}
	}
}
