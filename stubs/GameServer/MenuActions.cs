// Stands in for the game server's menu and configuration actions: greeting, leader card, slot purchase, deck save, level-up reward, account link, logout.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		public const int ERR_NOT_OWNED = 111;
		public const int ERR_NO_EVENT = 112;

		// inventype → the PriceEtcTable row that prices it and the slots one purchase adds (the rows' comments).
		static readonly Dictionary<int, KeyValuePair<string, int>> Extensions = new Dictionary<int, KeyValuePair<string, int>>
		{
			{ 1, new KeyValuePair<string, int>("Card_inventory_up", 5) },
			{ 2, new KeyValuePair<string, int>("Pannel_inventory_up", 1) },
			{ 3, new KeyValuePair<string, int>("Friend_inventory_up", 5) },
			{ 4, new KeyValuePair<string, int>("F_Card_inventory_up", 1) },
		};

		private void AddMenuActions()
		{
			actions["regProfile"] = RegProfile;
			actions["setleader"] = SetLeader;
			actions["invenexpansion"] = ExtendInven;
			actions["setpanel"] = SetPanel;
			actions["levelupevent"] = LevelUpEvent;
			actions["transferaccount"] = TransferAccount;
			actions["withdrawaccount"] = WithdrawAccount;
		}

		// REG_PROFILE {action=regProfile, userid, profile}
		// reply: 0&profile
		private string RegProfile(Dictionary<string, string> form)
		{
			Account account = User(form);
			account.Profile = Get(form, "profile");
			return OK + "&" + account.Profile;
		}

		// SET_LEADER {action=setleader, userid, cardserial}
		// reply: 0&leaderUniqueId | 111&message (not an own card)
		private string SetLeader(Dictionary<string, string> form)
		{
			Account account = User(form);
			int serial;
			int.TryParse(Get(form, "cardserial"), out serial);
			if (account.Cards.Find(c => c.UniqueId == serial) == null)
			{
				return Error(ERR_NOT_OWNED, "This card is not yours.");
			}
			account.LeaderCard = serial;
			return OK + "&" + serial;
		}

		// EXTEND_INVEN {action=invenexpansion, userid, inventype 1 card | 2 panel | 3 friend | 4 friend card}
		// reply: 0&newMaximum | 110&message (too few stars)
		private string ExtendInven(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			int type;
			int.TryParse(Get(form, "inventype"), out type);
			if (account == null || !Extensions.ContainsKey(type))
			{
				return Error(ERR_BAD_REQUEST, "Unknown account or slot type.");
			}
			int price = 0;
			foreach (Dictionary<string, string> row in Tables.Rows("PriceEtcTable"))
			{
				if (row["name"] == Extensions[type].Key)
				{
					price = Tables.Int(row, "Tear_Sale");
				}
			}
			if (account.Star < price)
			{
				return Error(ERR_LACK_STAR, "Not enough Tears.");
			}
			account.Star -= price;
			int step = Extensions[type].Value;
			int max = type == 1 ? (account.MaxCardCount += step) : type == 2 ? (account.MaxPanelCount += step)
				: type == 3 ? (account.FriendCount += step) : (account.MaxFriendCardCount += step);
			return OK + "&" + max;
		}

		// CHANGE_PANEL {action=setpanel, userid, panelserial1-3, battletype1-3, slot11..slot39 (card uid or 0)}
		// reply: 0
		private string SetPanel(Dictionary<string, string> form)
		{
			Account account = User(form);
			for (int deck = 0; deck < 3; deck++)
			{
				int serial;
				if (int.TryParse(Get(form, "panelserial" + (deck + 1)), out serial))
				{
					account.DeckPanels[deck] = serial;
				}
				for (int slot = 0; slot < 9; slot++)
				{
					int uid;
					int.TryParse(Get(form, "slot" + (deck + 1) + (slot + 1)), out uid);
					account.Decks[deck][slot] = uid == 0 ? "0" : (account.FriendCards.Exists(f => f.Card.UniqueId == uid) ? "F_" : "M_") + uid;
				}
			}
			return OK.ToString();
		}

		// LEVELUP_EVENT {action=levelupevent, userid}
		// The level's reward, in the stars (the level-up popup's levelUpStar) of its UserGrowthTable row's Lv_UP_Bonus.
		// reply: 0&star | 112&message (below level 15 or already taken)
		private string LevelUpEvent(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			if (account == null || account.Level < 15 || account.LevelUpEventDone)
			{
				return Error(ERR_NO_EVENT, "There is no level-up reward for you.");
			}
			account.LevelUpEventDone = true;
			account.Star += Tables.Int(Tables.Row("UserGrowthTable", "Lv", account.Level), "Lv_UP_Bonus");
			return OK + "&" + account.Star;
		}

		// TRANSFER_ACCOUNT {action=transferaccount, userid, email | facebookid, accountplatform google|facebook, forceflag Y|N, sourceid}
		// forceflag N links the platform id to userid unless another account holds it; Y links it to sourceid.
		// reply: 0&N&userid&password (the account now linked) | 0&Y&platform&linked&current, each record
		//   userId^level^nickname^gold^star^power^cardCount^maxCardCount^bestGrade^bestGradeCount (the player picks one)
		private string TransferAccount(Dictionary<string, string> form)
		{
			Account current = Store.Find(Get(form, "userid"));
			string platform = Get(form, "accountplatform");
			string linkId = platform == "facebook" ? Get(form, "facebookid") : Get(form, "email");
			if (current == null || linkId == string.Empty)
			{
				return Error(ERR_BAD_REQUEST, "Unknown account or sign-in id.");
			}
			Account linked = null;
			foreach (Account account in Store.Accounts.Values)
			{
				if ((platform == "facebook" ? account.FacebookId : account.GoogleId) == linkId)
				{
					linked = account;
				}
			}
			Account kept = current;
			if (Get(form, "forceflag") == "Y")
			{
				kept = Store.Find(Get(form, "sourceid")) ?? current;
			}
			else if (linked != null && linked != current)
			{
				return string.Join("&", new string[] { OK.ToString(), "Y", platform, AccountRecord(linked), AccountRecord(current) });
			}
			if (linked != null)
			{
				Link(linked, platform, string.Empty);
			}
			Link(kept, platform, linkId);
			return OK + "&N&" + kept.UserId + "&" + kept.Password;
		}

		// WITHDRAW_ACCOUNT {action=withdrawaccount, userid}: the account's Google and Facebook links are dropped.
		// reply: 0
		private string WithdrawAccount(Dictionary<string, string> form)
		{
			Account account = User(form);
			account.GoogleId = account.FacebookId = string.Empty;
			return OK.ToString();
		}

		private static void Link(Account account, string platform, string linkId)
		{
			if (platform == "facebook")
			{
				account.FacebookId = linkId;
			}
			else
			{
				account.GoogleId = linkId;
			}
		}

		private string AccountRecord(Account account)
		{
			int bestGrade = 0;
			int bestCount = 0;
			foreach (Card card in account.Cards)
			{
				int grade = Tables.Int(Tables.Row("CardTable", "id", card.CardId), "grade_id");
				bestCount = grade > bestGrade ? 1 : grade == bestGrade ? bestCount + 1 : bestCount;
				bestGrade = System.Math.Max(bestGrade, grade);
			}
			return string.Join("^", new string[] { account.UserId, account.Level.ToString(), account.Nickname, account.Gold.ToString(),
				account.Star.ToString(), account.Power.ToString(), account.Cards.Count.ToString(), account.MaxCardCount.ToString(),
				bestGrade.ToString(), bestCount.ToString() });
		}
	}
}
