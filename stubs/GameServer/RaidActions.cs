// Stands in for the game server's super boss raids: the draw after a dungeon, discovery, info, joining, the damage
// reports, the result, the raid rows of the dungeon list, and the notices and rewards by mail.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		public const int ERR_NO_RAID = 140;
		public const int ERR_RAID_OVER = 141;
		// A raid's time limit (the client's SUPER_BOSS_TIME), the ranks rewarded, and the gold in each reward chest.
		public const int RAID_TIME = 3600;
		public const int RAID_REWARD_RANKS = 10;
		public const int RAID_CHEST_GOLD = 100;
		public const int RAID_PLAYING = 0, RAID_SUCCESS = 1, RAID_FAILED = 2;

		public Random RaidRandom = new Random();

		private void AddRaidActions()
		{
			actions["entersuperboss"] = RaidDetect;
			actions["superbossinfo"] = RaidInfo;
			actions["joinsuperboss"] = RaidJoin;
			actions["endsuperboss"] = RaidBattleEnd;
			actions["superbossresult"] = RaidResult;
		}

		// For the dungeon result: draws a raid by the dungeon's Super_boss_Ratio; the raid found, or null.
		public Raid DrawRaid(Account account, int dungeonId)
		{
			Dictionary<string, string> dungeon = Tables.Row("DungeonTable", "id", dungeonId);
			string ratio;
			if (dungeon == null || !dungeon.TryGetValue("Super_boss_Ratio", out ratio)
				|| RaidRandom.NextDouble() >= double.Parse(ratio, CultureInfo.InvariantCulture))
			{
				return null;
			}
			return StartRaid(account, dungeonId);
		}

		// A raid found by the account in the dungeon: the dungeon's super boss at full HP; the finder's friends are told, and
		// every player by a broadcast.
		public Raid StartRaid(Account finder, int dungeonId)
		{
			Raid raid = new Raid();
			raid.Idx = ++Store.LastRaidIdx;
			raid.DungeonId = dungeonId;
			raid.BossId = Tables.Int(Tables.Row("DungeonTable", "id", dungeonId), "Super_boss_id");
			Dictionary<string, string> boss = Tables.Row("SuperBossTable", "id", raid.BossId);
			raid.MaxHp = raid.Hp = Tables.Int(boss, "con") * Tables.Int(boss, "hp_convert_multiful");
			raid.FinderId = finder.UserId;
			raid.Ends = DateTime.UtcNow.AddSeconds(RAID_TIME);
			raid.Players.Add(finder.UserId);
			Store.Raids.Add(raid);
			Store.Broadcasts.Add(new Broadcast { Type = Broadcast.SUPERBOSS, Nickname = finder.Nickname, TargetId = raid.BossId });
			foreach (string friendId in finder.Friends)
			{
				Account friend = Store.Find(friendId);
				if (friend != null)
				{
					friend.AddMail(Letter.RAID_FIND, finder.Nickname + "," + BossName(raid));
				}
			}
			return raid;
		}

		// The raid rows of the account's dungeon list ('#' between rows): dungeonId^raidIdx^remainSeconds^state, for the raids
		// it found, joined or its friends found, until it takes the result.
		public string RaidRows(Account account)
		{
			List<string> rows = new List<string>();
			foreach (Raid raid in Store.Raids.ToList())
			{
				Settle(raid);
				if (!raid.Closed.Contains(account.UserId) && (raid.Players.Contains(account.UserId) || account.Friends.Contains(raid.FinderId)))
				{
					rows.Add(raid.DungeonId + "^" + raid.Idx + "^" + RemainSeconds(raid) + "^" + State(raid));
				}
			}
			return string.Join("#", rows);
		}

		// SUPERBOSS_DETECT {action=entersuperboss, userid, dungeonid}: the raid the account found in the dungeon
		// reply: 0&raidIdx&finderNickname | 140&message
		private string RaidDetect(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			int dungeonId;
			int.TryParse(Get(form, "dungeonid"), out dungeonId);
			Raid raid = account == null ? null : Store.Raids.LastOrDefault(r => r.FinderId == account.UserId && r.DungeonId == dungeonId);
			if (raid == null || State(raid) != RAID_PLAYING)
			{
				return Error(ERR_NO_RAID, "No super boss was found.");
			}
			return OK + "&" + raid.Idx + "&" + account.Nickname;
		}

		// SUPERBOSS_INFO {action=superbossinfo, userid, sbossraididx}
		// reply: 0&bossId&hp&maxHp&remainSeconds&damageList; damageList as SUPERBOSS_BATTLE_END's | 140&message
		private string RaidInfo(Dictionary<string, string> form)
		{
			Raid raid = FindRaid(form);
			if (raid == null)
			{
				return Error(ERR_NO_RAID, "The super boss is gone.");
			}
			return OK + "&" + BossFields(raid) + "&" + DamageList(raid);
		}

		// SUPERBOSS_JOIN {action=joinsuperboss, userid, sbossraididx}: the dungeon's Super_boss_fee is paid
		// reply: 0&gold&bossId&hp&maxHp&remainSeconds | 140/141/301&message
		private string RaidJoin(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			Raid raid = FindRaid(form);
			if (account == null || raid == null)
			{
				return Error(ERR_NO_RAID, "The super boss is gone.");
			}
			if (State(raid) != RAID_PLAYING)
			{
				return Error(ERR_RAID_OVER, "The raid is over.");
			}
			int fee = Tables.Int(Tables.Row("DungeonTable", "id", raid.DungeonId), "Super_boss_fee");
			if (account.Gold < fee)
			{
				return Error(ERR_LACK_GOLD, "Not enough gold.");
			}
			account.Gold -= fee;
			if (!raid.Players.Contains(account.UserId))
			{
				raid.Players.Add(account.UserId);
			}
			return OK + "&" + account.Gold + "&" + BossFields(raid);
		}

		// SUPERBOSS_BATTLE_END {action=endsuperboss, userid, sbossraididx, totdamage}: a joined player's damage is added while
		// the raid runs
		// reply: 0&state(0 playing,1 success,2 failed)&rewardedRanks&damageList; damageList '#', each
		// ranking^picUrl^level^nickname^damage, by damage | 140&message
		private string RaidBattleEnd(Dictionary<string, string> form)
		{
			string userId = Get(form, "userid");
			Raid raid = FindRaid(form);
			if (raid == null)
			{
				return Error(ERR_NO_RAID, "The super boss is gone.");
			}
			int damage;
			int.TryParse(Get(form, "totdamage"), out damage);
			if (State(raid) == RAID_PLAYING && raid.Players.Contains(userId) && damage > 0)
			{
				int sum;
				raid.Damage.TryGetValue(userId, out sum);
				raid.Damage[userId] = sum + damage;
				raid.Hp = Math.Max(0, raid.Hp - damage);
				Settle(raid);
			}
			return OK + "&" + State(raid) + "&" + RAID_REWARD_RANKS + "&" + DamageList(raid);
		}

		// SUPERBOSS_RESUlT {action=superbossresult, userid, sbossraididx}: the raid leaves the account's list; it is gone once
		// every player has taken its result
		// reply: 0
		private string RaidResult(Dictionary<string, string> form)
		{
			Raid raid = FindRaid(form);
			if (raid != null)
			{
				raid.Closed.Add(Get(form, "userid"));
				if (raid.Notified && raid.Players.All(raid.Closed.Contains))
				{
					Store.Raids.Remove(raid);
				}
			}
			return OK.ToString();
		}

		private Raid FindRaid(Dictionary<string, string> form)
		{
			Raid raid = Store.Raids.Find(r => r.Idx.ToString() == Get(form, "sbossraididx"));
			if (raid != null)
			{
				Settle(raid);
			}
			return raid;
		}

		private static int State(Raid raid)
		{
			return raid.Hp <= 0 ? RAID_SUCCESS : DateTime.UtcNow >= raid.Ends ? RAID_FAILED : RAID_PLAYING;
		}

		private static int RemainSeconds(Raid raid)
		{
			return (int)Math.Max(0, Math.Ceiling((raid.Ends - DateTime.UtcNow).TotalSeconds));
		}

		private static string BossFields(Raid raid)
		{
			return raid.BossId + "&" + raid.Hp + "&" + raid.MaxHp + "&" + RemainSeconds(raid);
		}

		private List<string> Ranking(Raid raid)
		{
			return raid.Players.OrderByDescending(id => raid.Damage.ContainsKey(id) ? raid.Damage[id] : 0).ToList();
		}

		private string DamageList(Raid raid)
		{
			List<string> rows = new List<string>();
			foreach (string id in Ranking(raid))
			{
				Account player = Store.Find(id);
				int damage;
				raid.Damage.TryGetValue(id, out damage);
				rows.Add((rows.Count + 1) + "^" + player.Profile + "^" + player.Level + "^" + player.Nickname + "^" + damage);
			}
			return string.Join("#", rows);
		}

		// The chests a rank earns, as the client's reward list shows them: 4 for the first, 3, 2, then 1 up to the last
		// rewarded rank.
		public static int RaidChests(int rank)
		{
			return rank <= 3 ? 5 - rank : rank <= RAID_REWARD_RANKS ? 1 : 0;
		}

		// Once a raid has ended: each player's notice, with the chests by damage rank on a success, and the finder's two chests.
		private void Settle(Raid raid)
		{
			int state = State(raid);
			if (raid.Notified || state == RAID_PLAYING)
			{
				return;
			}
			raid.Notified = true;
			List<string> ranking = Ranking(raid);
			string dungeonName = Tables.Row("DungeonTable", "id", raid.DungeonId)["Name"];
			for (int i = 0; i < ranking.Count; i++)
			{
				Account player = Store.Find(ranking[i]);
				if (state == RAID_SUCCESS)
				{
					player.AddMail(Letter.RAID_SUCCESS, Store.Find(ranking[0]).Nickname + "," + BossName(raid))
						.Add(Letter.GOLD, RAID_CHEST_GOLD, RaidChests(i + 1));
				}
				else
				{
					player.AddMail(Letter.RAID_FAIL, BossName(raid) + "," + dungeonName);
				}
			}
			Account finder = Store.Find(raid.FinderId);
			if (state == RAID_SUCCESS && finder != null)
			{
				finder.AddMail(Letter.RAID_FIND_REWARD, finder.Nickname + "," + BossName(raid)).Add(Letter.GOLD, RAID_CHEST_GOLD, 2);
			}
		}

		private string BossName(Raid raid)
		{
			return Tables.Row("SuperBossTable", "id", raid.BossId)["Name"];
		}
	}
}
