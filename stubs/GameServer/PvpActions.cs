// Stands in for the game server's PvP colosseum: entering, the fighters, battles (free, paid, sparring) and their results,
// rankings, records, and the join and season reward mails.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		public const int ERR_PVP_COOLDOWN = 130;
		public const int ERR_PVP_NO_COUPON = 131;
		public const int ERR_PVP_IN_BATTLE = 132;
		public const int ERR_PVP_NO_STAR = 133;
		public const int ERR_PVP_NOT_FRIEND = 134;
		// The wait after a free battle (the client's bar runs over 1200 s), the star price of a battle within it, the coupon,
		// and the points a battle gives: a win, and each enemy card killed.
		public const int PVP_COOLDOWN = 1200;
		public const int PVP_STAR_PRICE = 10;
		public const int PVP_COUPON = 2006;
		public const int PVP_WIN_POINT = 10;
		public const int PVP_KILL_POINT = 1;
		public const int PVP_FIGHTER_COUNT = 10;
		public const int SPARING_REWARD_GOLD = 100;

		private ulong pvpSerial;

		private void AddPvpActions()
		{
			actions["pvpenter"] = PvpEnter;
			actions["pvpfighters"] = PvpFighters;
			actions["pvpstart"] = form => PvpStart(form, false);
			actions["pvppaystart"] = form => PvpStart(form, true);
			actions["sparringstart"] = SparringStart;
			actions["pvpresult"] = PvpResult;
			actions["sparringresult"] = SparringResult;
			actions["pvpranking"] = PvpRanking;
			actions["pvprecord"] = PvpRecord;
		}

		// The league a player fights in, as the client picks it: 1 above level 15, else 2.
		public static int League(Account account)
		{
			return account.Level > 15 ? 1 : 2;
		}

		// PVP_ENTER {action=pvpenter, pvpleague, userid}
		// reply: 0&league&matches&wins&losses&ranking(-1 none)&points&remainSeconds&gold&star&level
		private string PvpEnter(Dictionary<string, string> form)
		{
			Account account = User(form);
			PvpStanding s = account.Pvp;
			return string.Join("&", new object[] { OK, League(account), s.Wins + s.Losses, s.Wins, s.Losses, RankOf(account),
				s.Point, (int)Math.Ceiling(Math.Max(0, (account.PvpFreeAt - DateTime.UtcNow).TotalSeconds)), account.Gold,
				account.Star, account.Level });
		}

		// PVP_FIGHTERS {action=pvpfighters, pvpleague, userid}: the league's other players, best first
		// reply: 0&fighters; '#' each leader card record^userid^nickname^level^ranking(-1 none)^battleEnable(0 yes, 1 in battle)
		private string PvpFighters(Dictionary<string, string> form)
		{
			Account account = User(form);
			int league = LeagueOf(form, account);
			List<string> rows = new List<string>();
			foreach (Account fighter in Ranked(league, a => a.Pvp.Point, false).Where(a => a != account).Take(PVP_FIGHTER_COUNT))
			{
				rows.Add(string.Join("^", LeaderRecord(fighter), fighter.UserId, fighter.Nickname, fighter.Level, RankOf(fighter),
					fighter.PvpCurrent != null ? 1 : 0));
			}
			return OK + "&" + string.Join("#", rows);
		}

		// PVP_START {action=pvpstart, pvpleague, userid, fighterid, battleset, itemid}: free once the cooldown is over, then
		// the cooldown starts again. PVP_PAYSTAR {action=pvppaystart, ...}: costs a coupon (itemid 2006) or the star price.
		// reply: 0&serial&coupons&star&panel&deck; panel 9 '^' buffs; deck '#' 9 slots, each "0" or a card record
		// | 130 (cooldown) | 131 (no coupon) | 133 (stars short) | 132 (the fighter is in a battle) | 101
		private string PvpStart(Dictionary<string, string> form, bool paid)
		{
			Account account = Store.Find(Get(form, "userid"));
			Account fighter = Store.Find(Get(form, "fighterid"));
			if (account == null || fighter == null || fighter == account)
			{
				return Error(ERR_NO_USER, "No account has this id.");
			}
			if (fighter.PvpCurrent != null)
			{
				return Error(ERR_PVP_IN_BATTLE, "This fighter is in a battle now.");
			}
			if (!paid)
			{
				if (account.PvpFreeAt > DateTime.UtcNow)
				{
					return Error(ERR_PVP_COOLDOWN, "The next free battle is not ready yet.");
				}
				account.PvpFreeAt = DateTime.UtcNow.AddSeconds(PVP_COOLDOWN);
			}
			else if (Get(form, "itemid") == PVP_COUPON.ToString())
			{
				int coupons;
				account.Items.TryGetValue(PVP_COUPON, out coupons);
				if (coupons <= 0)
				{
					return Error(ERR_PVP_NO_COUPON, "You have no PvP coupons.");
				}
				account.Items[PVP_COUPON] = coupons - 1;
			}
			else
			{
				if (account.Star < PVP_STAR_PRICE)
				{
					return Error(ERR_PVP_NO_STAR, "You have not enough stars.");
				}
				account.Star -= PVP_STAR_PRICE;
			}
			PvpBattle battle = new PvpBattle();
			battle.Serial = ++pvpSerial;
			battle.FighterId = fighter.UserId;
			battle.League = LeagueOf(form, account);
			account.PvpCurrent = battle;
			return BattleReply(account, fighter, battle.Serial);
		}

		// PVP_SPARING_START {action=sparringstart, userid, friendid, battleset}: a battle with a friend, no points, cost or record
		// reply: as PVP_START, serial 0 | 134&message (not a friend)
		private string SparringStart(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			Account friend = Store.Find(Get(form, "friendid"));
			if (account == null || friend == null || friend == account)
			{
				return Error(ERR_NO_USER, "No account has this id.");
			}
			if (!account.Friends.Contains(friend.UserId))
			{
				return Error(ERR_PVP_NOT_FRIEND, "Sparring is with friends only.");
			}
			return BattleReply(account, friend, 0);
		}

		private string BattleReply(Account account, Account fighter, ulong serial)
		{
			int coupons;
			account.Items.TryGetValue(PVP_COUPON, out coupons);
			List<string> deck = new List<string>();
			foreach (string slot in fighter.Decks[0])
			{
				Card card = CardOf(fighter, slot);
				deck.Add(card == null ? "0" : CardRecord(card));
			}
			int[] panel;
			if (!fighter.Panels.TryGetValue(fighter.DeckPanels[0], out panel))
			{
				panel = new int[9];
			}
			return string.Join("&", new object[] { OK, serial, coupons, account.Star, string.Join("^", panel), string.Join("#", deck) });
		}

		// PVP_RESULT {action=pvpresult, pvpleague, userid, pvpserial, pvpresult W|L, killcardid "id,id" or "0"}: the battle
		// counts for both sides (the fighter gets the other result, without points); the join rewards are mailed.
		// reply: 0&matches&wins&losses&ranking(-1 none)&points | 100 (no such battle)
		private string PvpResult(Dictionary<string, string> form)
		{
			Account account = User(form);
			PvpBattle battle = account.PvpCurrent;
			if (battle == null || battle.Serial.ToString() != Get(form, "pvpserial"))
			{
				return Error(ERR_BAD_REQUEST, "No such battle.");
			}
			account.PvpCurrent = null;
			bool win = Get(form, "pvpresult") == "W";
			int kills = Get(form, "killcardid").Split(',').Count(id => id != "0" && id != string.Empty);
			int points = (win ? PVP_WIN_POINT : 0) + kills * PVP_KILL_POINT;
			account.Pvp.Today += points;
			account.Pvp.Point += points;
			Count(account, battle.FighterId, battle, win);
			Account fighter = Store.Find(battle.FighterId);
			if (fighter != null)
			{
				Count(fighter, account.UserId, battle, !win);
			}
			PvpStanding s = account.Pvp;
			return string.Join("&", new object[] { OK, s.Wins + s.Losses, s.Wins, s.Losses, RankOf(account), s.Point });
		}

		private void Count(Account account, string otherId, PvpBattle battle, bool win)
		{
			PvpBattle record = new PvpBattle();
			record.Serial = battle.Serial;
			record.FighterId = otherId;
			record.League = battle.League;
			record.Win = win;
			record.Time = DateTime.UtcNow;
			account.PvpRecords.Add(record);
			if (win)
			{
				account.Pvp.Wins++;
			}
			else
			{
				account.Pvp.Losses++;
			}
			int joins = account.Pvp.Wins + account.Pvp.Losses;
			foreach (Dictionary<string, string> row in Tables.Rows("PvPRewardTable"))
			{
				if (Tables.Int(row, "Condition") != 0 && Tables.Int(row, "Condition_Value") == joins)
				{
					AddRewardMail(account, Letter.PVP_CHAMGA_REWARD, joins, row);
				}
			}
		}

		// PVP_RESULT for sparring {action=sparringresult, userid, friendid, pvpresult, killcardid}: no points or record; a win
		// mails the sparring reward, named after the friend.
		// reply: 0
		private string SparringResult(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			Account friend = Store.Find(Get(form, "friendid"));
			if (account == null || friend == null)
			{
				return Error(ERR_NO_USER, "No account has this id.");
			}
			if (Get(form, "pvpresult") == "W")
			{
				account.AddMail(Letter.SPARING_REWARD, friend.Nickname).Add(Letter.GOLD, SPARING_REWARD_GOLD);
			}
			return OK.ToString();
		}

		// PVP_RANKING {action=pvpranking, pvpleague, userid, viewtype A (today) | B (season) | C (yesterday)}; with pastflag=Y
		// the last season's final ranking; with neither, the season ranking if the player is in it.
		// reply: 0&found(Y|N)&rows; '#' each card record^userid^nickname^level^rank^winRate^points^seasonPoints^wins^losses
		private string PvpRanking(Dictionary<string, string> form)
		{
			Account account = User(form);
			int league = LeagueOf(form, account);
			string view = Get(form, "viewtype");
			List<Account> ranked;
			Func<Account, PvpStanding> standing = a => a.Pvp;
			if (Get(form, "pastflag") == "Y")
			{
				standing = a => a.PvpLast;
				ranked = Store.Accounts.Values.Where(a => a.PvpLast.Rank > 0 && a.PvpLast.League == league)
					.OrderBy(a => a.PvpLast.Rank).ToList();
			}
			else
			{
				ranked = Ranked(league, view == "A" ? (Func<Account, int>)(a => a.Pvp.Today)
					: view == "C" ? (Func<Account, int>)(a => a.Pvp.Yesterday) : a => a.Pvp.Point, true);
			}
			if (view == string.Empty && Get(form, "pastflag") != "Y" && !ranked.Contains(account))
			{
				return OK + "&N&";
			}
			List<string> rows = new List<string>();
			for (int i = 0; i < ranked.Count; i++)
			{
				Account a = ranked[i];
				PvpStanding s = standing(a);
				int shown = view == "A" ? s.Today : view == "C" ? s.Yesterday : s.Point;
				rows.Add(string.Join("^", LeaderRecord(a), a.UserId, a.Nickname, a.Level, s.Rank > 0 ? s.Rank : i + 1,
					s.Wins * 100 / Math.Max(1, s.Wins + s.Losses), shown, s.Point, s.Wins, s.Losses));
			}
			return OK + "&Y&" + string.Join("#", rows);
		}

		// PVP_RECORD {action=pvprecord, pvpleague, userid}: the player's battles in that league, latest first
		// reply: 0&rows; '#' each card record^userid^nickname^level^ranking(-1 none)^time^win(1|0)
		private string PvpRecord(Dictionary<string, string> form)
		{
			Account account = User(form);
			int league = LeagueOf(form, account);
			List<string> rows = new List<string>();
			foreach (PvpBattle battle in Enumerable.Reverse(account.PvpRecords).Where(b => b.League == league))
			{
				Account other = Store.Find(battle.FighterId);
				if (other != null)
				{
					rows.Add(string.Join("^", LeaderRecord(other), other.UserId, other.Nickname, other.Level, RankOf(other),
						battle.Time.ToString("yyyy-MM-dd HH:mm"), battle.Win ? 1 : 0));
				}
			}
			return OK + "&" + string.Join("#", rows);
		}

		// A day passes: today's points become yesterday's.
		public void EndPvpDay()
		{
			lock (Store.Lock)
			{
				foreach (Account account in Store.Accounts.Values)
				{
					account.Pvp.Yesterday = account.Pvp.Today;
					account.Pvp.Today = 0;
				}
			}
		}

		// The season ends: each league's final ranking is kept as the last season's, the ranking rows (Condition 0, the best
		// rank first in each league: ids 1.. gold, 51.. silver) are mailed to the ranks within their Condition_Value, and
		// the new season starts from nothing.
		public void EndPvpSeason()
		{
			lock (Store.Lock)
			{
				foreach (int league in new int[] { 1, 2 })
				{
					List<Account> ranked = Ranked(league, a => a.Pvp.Point, true);
					List<Dictionary<string, string>> rows = Tables.Rows("PvPRewardTable").Where(r => Tables.Int(r, "Condition") == 0
						&& (Tables.Int(r, "id") < 50) == (league == 1)).OrderBy(r => Tables.Int(r, "Condition_Value")).ToList();
					for (int i = 0; i < ranked.Count; i++)
					{
						Dictionary<string, string> row = rows.FirstOrDefault(r => i + 1 <= Tables.Int(r, "Condition_Value"));
						if (row != null)
						{
							AddRewardMail(ranked[i], Letter.PVP_RANK_REWARD, i + 1, row);
						}
					}
					foreach (Account account in Store.Accounts.Values.Where(a => League(a) == league))
					{
						account.PvpLast = account.Pvp;
						account.PvpLast.League = league;
						account.PvpLast.Rank = ranked.IndexOf(account) + 1;
						account.Pvp = new PvpStanding();
					}
				}
			}
		}

		// A reward mail with a PvPRewardTable row's gold, stars, card and items; extendStr is the rank or the join count.
		private void AddRewardMail(Account account, int type, int number, Dictionary<string, string> row)
		{
			Letter letter = account.AddMail(type, number.ToString());
			if (Tables.Int(row, "Gold") > 0)
			{
				letter.Add(Letter.GOLD, Tables.Int(row, "Gold"));
			}
			if (Tables.Int(row, "Tear") > 0)
			{
				letter.Add(Letter.TEAR, Tables.Int(row, "Tear"));
			}
			if (Tables.Int(row, "card_id") > 0)
			{
				letter.Add(Letter.CARD, Tables.Int(row, "card_id"));
			}
			for (int i = 1; i <= 3; i++)
			{
				if (Tables.Int(row, "item" + i + "_id") > 0)
				{
					letter.Add(Letter.TABLE_ITEM, Tables.Int(row, "item" + i + "_id"), Tables.Int(row, "item" + i + "_count"));
				}
			}
		}

		private int LeagueOf(Dictionary<string, string> form, Account account)
		{
			int league;
			return int.TryParse(Get(form, "pvpleague"), out league) && league > 0 ? league : League(account);
		}

		// The league's players who fought this season (or all of them), best first by the given points.
		private List<Account> Ranked(int league, Func<Account, int> points, bool foughtOnly)
		{
			return Store.Accounts.Values.Where(a => League(a) == league && (!foughtOnly || a.Pvp.Wins + a.Pvp.Losses > 0))
				.OrderByDescending(points).ThenByDescending(a => a.Pvp.Point).ThenBy(a => a.Nickname, StringComparer.Ordinal).ToList();
		}

		// The player's season rank in its league, -1 before its first battle.
		private int RankOf(Account account)
		{
			int rank = Ranked(League(account), a => a.Pvp.Point, true).IndexOf(account);
			return rank < 0 ? -1 : rank + 1;
		}

		private string LeaderRecord(Account account)
		{
			Card leader = account.Cards.Find(c => c.UniqueId == account.LeaderCard) ?? account.Cards.FirstOrDefault() ?? new Card();
			return CardRecord(leader);
		}

		private static Card CardOf(Account account, string slot)
		{
			if (slot.Length < 3)
			{
				return null;
			}
			int uid = int.Parse(slot.Substring(2));
			if (slot.StartsWith("F"))
			{
				FriendCard friend = account.FriendCards.Find(f => f.Card.UniqueId == uid);
				return friend == null ? null : friend.Card;
			}
			return account.Cards.Find(c => c.UniqueId == uid);
		}
	}
}
