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
	}

	public class FriendCard
	{
		public Card Card;
		public int StartTime;
		public int LimitTime;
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
		public List<string> Mail = new List<string>();
		// The dungeon run the account is in, and when each dungeon that resets is free to enter again.
		public DungeonRun Dungeon;
		public Dictionary<int, System.DateTime> DungeonReadyAt = new Dictionary<int, System.DateTime>();

		public int NextUniqueId()
		{
			LastUniqueId++;
			return LastUniqueId;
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

	public class Store
	{
		public readonly object Lock = new object();
		public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public int GuestCount;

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
