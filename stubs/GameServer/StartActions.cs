// Stands in for the game server's start actions: version check, server config, user exists, register, guest register, login.
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	public partial class Server
	{
		public const string VERSION = "1.0.0";
		public const int HP_CON_FACTOR = 5;

		private void AddStartActions()
		{
			actions["versioncheck"] = VersionCheck;
			actions["serverconfig"] = ServerConfig;
			actions["userexists"] = UserExists;
			actions["regist"] = Register;
			actions["googleregist"] = Register;
			actions["registguest"] = RegisterGuest;
			actions["login"] = Login;

			pages["terms1"] = "Terms of service\nPlay fair.";
			pages["terms2"] = "Privacy policy\nYour id and nickname are kept on this server only.";
		}

		// VERSION_CHECK {action=versioncheck, version}
		// reply: 0&serverVersion | 105&message
		private string VersionCheck(Dictionary<string, string> form)
		{
			string version = Get(form, "version");
			if (version != string.Empty && version != VERSION)
			{
				return Error(ERR_VERSION, "A new version " + VERSION + " is needed.");
			}
			return OK + "&" + VERSION;
		}

		// SERVER_CONFIG {action=serverconfig}
		// reply: 0&noticeUrl&attendUrl&shopUrl&miniShopUrl&termsUrl1^termsUrl2&showRecommander(Y|N)
		private string ServerConfig(Dictionary<string, string> form)
		{
			return string.Join("&", new string[] { OK.ToString(), Url + "notice", Url + "attend", Url + "shop", Url + "minishop",
				Url + "terms1^" + Url + "terms2", "Y" });
		}

		// USEREXISTS {action=userexists, userid}
		// reply: 0&Y | 0&N
		private string UserExists(Dictionary<string, string> form)
		{
			return OK + "&" + (Store.Find(Get(form, "userid")) != null ? "Y" : "N");
		}

		// REGISTER {action=regist|googleregist, userid, password, recommander, nickname, telecomid, phonenum[, email]}
		// reply: 0 | 100&message (empty field) | 103&message (taken id) | 104&message (taken nickname) | 101&message (no player has the referrer's nickname)
		private string Register(Dictionary<string, string> form)
		{
			string userId = Get(form, "userid");
			string password = Get(form, "password");
			string nickname = Get(form, "nickname");
			if (userId == string.Empty || password == string.Empty || nickname == string.Empty)
			{
				return Error(ERR_BAD_REQUEST, "Id, password and nickname are needed.");
			}
			if (Store.Find(userId) != null)
			{
				return Error(ERR_TAKEN_ID, "This id is already taken.");
			}
			if (Store.FindByNickname(nickname) != null)
			{
				return Error(ERR_TAKEN_NICKNAME, "This nickname is already taken.");
			}
			string recommander = Get(form, "recommander");
			if (recommander != string.Empty && Store.FindByNickname(recommander) == null)
			{
				return Error(ERR_NO_USER, "No player has this referrer nickname.");
			}
			Account account = NewAccount(userId, password, nickname);
			account.Recommander = recommander;
			return OK.ToString();
		}

		// REGISTER_GUEST {action=registguest}
		// reply: 0&userid&password
		private string RegisterGuest(Dictionary<string, string> form)
		{
			Store.GuestCount++;
			string userId = "guest" + Store.GuestCount;
			while (Store.Find(userId) != null || Store.FindByNickname(userId) != null)
			{
				Store.GuestCount++;
				userId = "guest" + Store.GuestCount;
			}
			Account account = NewAccount(userId, userId, userId);
			account.IsGuest = true;
			return OK + "&" + userId + "&" + userId;
		}

		// LOGIN {action=login, userid, password}
		// reply: 0&nickname&profile&level&vipLevel&gold&star&currentPower&needPower&leaderUniqueId
		//   &maxCardCount&maxFriendCardCount&maxPanelCount&friendCount
		//   &cards&friendCards&decks&deckPanels&panels&items&tutorial(Y|N)&firstLogin(Y|N)&mailCount&lastUniqueId&events
		//   &broadcasts&levelUpEvent(Y|N)&referred(Y|N)
		// broadcasts: '#' between them, each type^nickname^targetId^message
		// levelUpEvent: Y while the level 15 reward is still to be taken
		// referred: Y at the first login of an account registered with a referrer
		// cards: '#' between cards, each 27 '^' fields in CCardData's constructor order: uniqueId^cardId^grade^skill
		//   ^buff1..buff9^atk^def^dex^con^level^maxLevel^inchant^exp^maxExp^hp^maxHp^statusPoint^completeHQ(0|1)^lock(0|1)
		// friendCards: as cards, each with ^startTime^limitTime (seconds) added
		// decks: '#' between the 3 decks, each 9 '^' slots "0" | "M_uid" | "F_uid"
		// deckPanels: 4 '^' buff panel serials, one per deck
		// panels: '#' between buff panels, each serial^buff1..buff9
		// items: '#' between items, each itemId^count, every ItemTable id
		// firstLogin: the first login of the day; events: '#' between event notices, each eventID^viewUrl
		// replies 101&message (no such id) | 102&message (wrong password)
		private string Login(Dictionary<string, string> form)
		{
			Account account = User(form);
			if (account.Password != Get(form, "password"))
			{
				return Error(ERR_WRONG_PASSWORD, "The password is wrong.");
			}

			List<string> cards = new List<string>();
			foreach (Card card in account.Cards)
			{
				cards.Add(CardRecord(card));
			}
			List<string> friendCards = new List<string>();
			foreach (FriendCard friend in account.FriendCards)
			{
				friendCards.Add(CardRecord(friend.Card) + "^" + friend.StartTime + "^" + friend.LimitTime);
			}
			List<string> decks = new List<string>();
			foreach (string[] deck in account.Decks)
			{
				decks.Add(string.Join("^", deck));
			}
			List<string> panels = new List<string>();
			foreach (KeyValuePair<int, int[]> panel in account.Panels)
			{
				panels.Add(panel.Key + "^" + string.Join("^", panel.Value));
			}
			List<string> items = new List<string>();
			foreach (Dictionary<string, string> row in Tables.Rows("ItemTable"))
			{
				int id = Tables.Int(row, "id");
				int count;
				account.Items.TryGetValue(id, out count);
				items.Add(id + "^" + count);
			}
			foreach (KeyValuePair<int, int> item in account.Items)
			{
				if (Tables.Row("ItemTable", "id", item.Key) == null)
				{
					items.Add(item.Key + "^" + item.Value);
				}
			}

			string reply = string.Join("&", new string[] {
				OK.ToString(), account.Nickname, account.Profile, account.Level.ToString(), account.VipLevel.ToString(),
				account.Gold.ToString(), account.Star.ToString(), account.Power.ToString(), NeedPower(account).ToString(),
				account.LeaderCard.ToString(), account.MaxCardCount.ToString(), account.MaxFriendCardCount.ToString(),
				account.MaxPanelCount.ToString(), account.FriendCount.ToString(),
				string.Join("#", cards), string.Join("#", friendCards), string.Join("#", decks),
				string.Join("^", account.DeckPanels), string.Join("#", panels), string.Join("#", items),
				account.IsTutorial ? "Y" : "N", account.IsFirstLogin || account.LastLogin.Date != System.DateTime.Now.Date ? "Y" : "N",
				account.Mail.Count.ToString(), account.LastUniqueId.ToString(), EventRecords(),
				string.Join("#", Store.Broadcasts.ConvertAll(b => b.Type + "^" + b.Nickname + "^" + b.TargetId + "^" + b.Message)),
				account.Level <= 15 && !account.LevelUpEventDone ? "Y" : "N", account.IsFirstLogin && account.Recommander != string.Empty ? "Y" : "N" });
			account.IsFirstLogin = false;
			account.LastLogin = System.DateTime.Now;
			return reply;
		}

		// A new account as the UserTable row starts it: level, gold, stars, cards (all in deck 1), panel and items.
		public Account NewAccount(string userId, string password, string nickname)
		{
			Dictionary<string, string> start = Tables.Rows("UserTable").Count > 0 ? Tables.Rows("UserTable")[0] : new Dictionary<string, string>();
			Account account = new Account();
			account.UserId = userId;
			account.Password = password;
			account.Nickname = nickname;
			account.IsTutorial = NewAccountTutorial;
			account.Level = System.Math.Max(1, Tables.Int(start, "Start_lv"));
			account.Gold = Tables.Int(start, "Start_Gold");
			account.Star = Tables.Int(start, "Start_Star");
			account.Power = PowerAtLevel(account.Level);
			account.MaxCardCount = Tables.Int(start, "Card_inv_count");
			account.MaxFriendCardCount = Tables.Int(start, "Fcard_inv_count");
			account.MaxPanelCount = Tables.Int(start, "Pannel_inv_count");
			account.FriendCount = Tables.Int(start, "Friend_count");

			int slot = 0;
			for (int i = 1; i <= 9; i++)
			{
				int cardId = Tables.Int(start, "Start_Card" + i + "_id");
				if (cardId == 0)
				{
					continue;
				}
				Card card = new Card();
				card.UniqueId = account.NextUniqueId();
				card.CardId = cardId;
				account.Cards.Add(card);
				account.Decks[0][slot++] = "M_" + card.UniqueId;
			}
			if (account.Cards.Count > 0)
			{
				account.LeaderCard = account.Cards[0].UniqueId;
			}

			int panelSerial = account.NextUniqueId();
			int[] buffs = new int[9];
			buffs[0] = Tables.Int(start, "Start_Pannel_id");
			account.Panels[panelSerial] = buffs;
			for (int i = 0; i < account.DeckPanels.Length; i++)
			{
				account.DeckPanels[i] = panelSerial;
			}

			for (int i = 1; i <= 4; i++)
			{
				int itemId = Tables.Int(start, "Start_item" + i + "_id");
				if (itemId != 0)
				{
					int count;
					account.Items.TryGetValue(itemId, out count);
					account.Items[itemId] = count + Tables.Int(start, "Start_item" + i + "_Count");
				}
			}

			AddWelcomeMail(account);
			Store.Accounts[userId] = account;
			return account;
		}

		public string CardRecord(Card card)
		{
			Dictionary<string, string> row = Tables.Row("CardTable", "id", card.CardId);
			int grade = Tables.Int(row, "grade_id");
			int con = Enchanted(row, "con", card) + card.Stat[3];
			int maxLevel = Tables.Int(Tables.Row("CardGradTable", "id", grade), "Max_level");
			int maxExp = Tables.Int(Tables.Row("CardGrowthTable", "level", card.Level + 1), "EXP");
			StringBuilder builder = new StringBuilder();
			builder.Append(card.UniqueId).Append('^').Append(card.CardId).Append('^').Append(grade).Append('^').Append(Tables.Int(row, "Skill_id"));
			foreach (int buff in card.Buff)
			{
				builder.Append('^').Append(buff);
			}
			builder.Append('^').Append(Enchanted(row, "atk", card) + card.Stat[0]).Append('^').Append(Enchanted(row, "dps", card) + card.Stat[1]).Append('^').Append(Enchanted(row, "spd", card) + card.Stat[2])
				.Append('^').Append(con).Append('^').Append(card.Level).Append('^').Append(maxLevel).Append('^').Append(card.Inchant)
				.Append('^').Append(card.Exp).Append('^').Append(maxExp).Append('^').Append(con * HP_CON_FACTOR).Append('^').Append(con * HP_CON_FACTOR)
				.Append('^').Append(card.StatusPoint).Append("^0^").Append(card.IsLock ? 1 : 0);
			return builder.ToString();
		}

		// The power at which a level starts: Need_Power of UserGrowthTable rows 2..level, as the menu sums it.
		public long PowerAtLevel(int level)
		{
			double sum = 0;
			for (int i = 2; i <= level; i++)
			{
				sum += ParseDouble(Tables.Row("UserGrowthTable", "Lv", i), "Need_Power");
			}
			return (long)sum;
		}

		// Power still missing to the next level (0 at the last level of the table).
		public long NeedPower(Account account)
		{
			if (Tables.Row("UserGrowthTable", "Lv", account.Level + 1) == null)
			{
				return 0;
			}
			return System.Math.Max(0, PowerAtLevel(account.Level + 1) - account.Power);
		}

		private static double ParseDouble(Dictionary<string, string> row, string key)
		{
			string text;
			double value;
			if (row != null && row.TryGetValue(key, out text) && double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return 0;
		}
	}
}
