// Stands in for the game server's dungeon actions: the list, entry (fee or coupon), the floors built from the tables, floor clear, leave and continue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;

namespace GameServer
{
	// One slot of a floor as the server built it, with what it gives.
	public class DungeonSlot
	{
		public int Type;
		public string Ids = "0^0";
		public string ExpPower = "0^0";
		public int Gold;
		public int Star;
		public int Exp;
		public int Power;
		public int CardId;
		public int PanelLevel;
		public int[] Panel = new int[9];
		public Account Friend;
	}

	// The run of a dungeon an account is in: its floor, the floor's slots and the rewards of the floors cleared.
	public class DungeonRun
	{
		public int DungeonId;
		public int FloorId;
		public int FloorNo = 1;
		public int MaxFloors;
		public bool Boss;
		public List<DungeonSlot> Slots = new List<DungeonSlot>();
		public List<DungeonSlot> Cleared = new List<DungeonSlot>();
		public DungeonSlot BossReward;
	}

	public partial class Server
	{
		public const int ERR_DUNGEON_CLOSED = 402;
		public const int ERR_DUNGEON_STAR = 406;
		public const int FLOOR_SLOTS = 5;

		// The floors' random draws; a test may set its own seed.
		public Random DungeonRandom = new Random();

		private void AddDungeonActions()
		{
			actions["dungeonlist"] = DungeonList;
			actions["enterfloor_pre"] = EnterFloorPre;
			actions["enterfloor"] = EnterFloor;
			actions["clearfloor_pre"] = ClearFloor;
			actions["leavedungeon"] = LeaveDungeon;
			actions["continuefloor"] = ContinueFloor;
		}

		// DUNGEON_LIST {action=dungeonlist, userid}
		// reply: 0&dungeons&superBosses; dungeons '#', each id^limitTime^openType^eventLimitTime^couponId^own^event(0|1)^new(0|1)^quest(0|1, a started quest clears it);
		//   superBosses: RaidRows
		private string DungeonList(Dictionary<string, string> form)
		{
			Account account = User(form);
			StartQuests(account);
			List<string> rows = new List<string>();
			foreach (Dictionary<string, string> row in Tables.Rows("DungeonTable"))
			{
				if (Tables.Int(row, "Open_Lv") > account.Level)
				{
					continue;
				}
				int id = Tables.Int(row, "id");
				bool quest = account.Quests.Keys.Select(q => Tables.Row("QuestTable", "id", q))
					.Any(q => Tables.Int(q, "end_condition") == QUEST_END_DUNGEON && Tables.Int(q, "end_condition_id") == id);
				rows.Add(string.Join("^", id, LimitTime(account, id), 0, 0, Tables.Int(row, "Coupon_id"), 1, id >= 1000 ? 1 : 0, 0, quest ? 1 : 0));
			}
			return OK + "&" + string.Join("#", rows) + "&" + RaidRows(account);
		}

		private static int LimitTime(Account account, int dungeonId)
		{
			DateTime ready;
			if (!account.DungeonReadyAt.TryGetValue(dungeonId, out ready))
			{
				return 0;
			}
			return Math.Max(0, (int)Math.Ceiling((ready - DateTime.UtcNow).TotalSeconds));
		}

		// DUNGEON_ENTER_FLOOR_PRE {action=enterfloor_pre, userid, dungeonid, floorid, battleset, selectslot[, enterfee][, itemid]}
		// A dungeon still resetting takes one coupon (itemid) or its fee in stars; one that is ready is free.
		// reply: 0&star | 402&message (no such dungeon) | 406&message (too few stars)
		private string EnterFloorPre(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			Dictionary<string, string> dungeon = Tables.Row("DungeonTable", "id", ParseInt(Get(form, "dungeonid")));
			if (account == null || dungeon == null || Tables.Int(dungeon, "Open_Lv") > account.Level)
			{
				return Error(ERR_DUNGEON_CLOSED, "This dungeon is closed.");
			}
			int id = Tables.Int(dungeon, "id");
			if (LimitTime(account, id) > 0)
			{
				int itemId = ParseInt(Get(form, "itemid"));
				int count;
				if (itemId != 0 && itemId == Tables.Int(dungeon, "Coupon_id") && account.Items.TryGetValue(itemId, out count) && count > 0)
				{
					account.Items[itemId] = count - 1;
				}
				else if (account.Star >= Tables.Int(dungeon, "fee"))
				{
					account.Star -= Tables.Int(dungeon, "fee");
				}
				else
				{
					return Error(ERR_DUNGEON_STAR, "You do not have enough Tears.");
				}
			}
			int reset = Tables.Int(dungeon, "reset_timer");
			if (reset > 0)
			{
				account.DungeonReadyAt[id] = DateTime.UtcNow.AddSeconds(reset);
			}
			DungeonRun run = new DungeonRun();
			run.DungeonId = id;
			run.FloorId = Tables.Int(dungeon, "Floor1_id");
			for (int floor = run.FloorId; floor != 0; floor = Tables.Int(Tables.Row("DungeonFloorTable", "id", floor), "Next_Floor_id"))
			{
				run.MaxFloors++;
			}
			if (account.IsTutorial)
			{
				// The tutorial's run: its first floor, then the boss.
				run.MaxFloors = 1;
			}
			account.Dungeon = run;
			return OK + "&" + account.Star;
		}

		// DUNGEON_ENTER_FLOOR {action=enterfloor, userid, dungeonid, floorid}: the first floor of the run entered.
		// reply: the floor record (see FloorRecord) | 100&message
		private string EnterFloor(Dictionary<string, string> form)
		{
			Account account;
			DungeonRun run = FindRun(form, out account);
			if (run == null)
			{
				return Error(ERR_BAD_REQUEST, "No dungeon is entered.");
			}
			BuildFloor(account, run);
			return FloorRecord(account, run);
		}

		// DUNGEON_CLEAR_FLOOR_PRE {action=clearfloor_pre, userid, dungeonid, floorid, cardtype1..4, cardserial1..4, cardhp1..4}
		// The floor's rewards are kept for the leave; the next floor follows, or the boss on the last floor.
		// reply: the floor record | the boss record (see BossRecord) | 100&message
		private string ClearFloor(Dictionary<string, string> form)
		{
			Account account;
			DungeonRun run = FindRun(form, out account);
			if (run == null || run.Boss)
			{
				return Error(ERR_BAD_REQUEST, "No floor is being walked.");
			}
			run.Cleared.AddRange(run.Slots);
			account.DungeonCards = Enumerable.Range(1, 4).Where(i => Get(form, "cardtype" + i) == "M").Select(i => ParseInt(Get(form, "cardserial" + i))).ToList();
			run.FloorId = Tables.Int(Tables.Row("DungeonFloorTable", "id", run.FloorId), "Next_Floor_id");
			run.FloorNo++;
			if (run.FloorNo >= run.MaxFloors)
			{
				run.Boss = true;
				run.Slots.Clear();
				run.BossReward = BossReward(run);
				return BossRecord(account, run, "0&" + account.Star + "&0&B&0");
			}
			BuildFloor(account, run);
			return FloorRecord(account, run);
		}

		// DUNGEON_LEAVE {action=leavedungeon, userid, dungeonid, floorid, cardtype1..6, cardserial1..6}
		// The rewards of the floors cleared are credited and the run ends.
		// reply: 0&credit (see Settle) | 100&message
		private string LeaveDungeon(Dictionary<string, string> form)
		{
			Account account;
			DungeonRun run = FindRun(form, out account);
			if (run == null)
			{
				return Error(ERR_BAD_REQUEST, "No dungeon is entered.");
			}
			return OK + "&" + Settle(account, run.Cleared, new List<Card>());
		}

		// DUNGEON_CONTINUE {action=continuefloor, userid, dungeonid, floorid}
		// After a loss: the continue fee in stars, then the same floor built anew (or the boss again).
		// reply: the floor record | 403&star&N&bossRecord fields | 406&message | 100&message
		private string ContinueFloor(Dictionary<string, string> form)
		{
			Account account;
			DungeonRun run = FindRun(form, out account);
			if (run == null)
			{
				return Error(ERR_BAD_REQUEST, "No dungeon is entered.");
			}
			int fee = Tables.Int(Tables.Row("DungeonTable", "id", run.DungeonId), "continue_fee");
			if (account.Star < fee)
			{
				return Error(ERR_DUNGEON_STAR, "You do not have enough Tears.");
			}
			account.Star -= fee;
			if (run.Boss)
			{
				return BossRecord(account, run, "403&" + account.Star + "&N");
			}
			BuildFloor(account, run);
			return FloorRecord(account, run);
		}

		private DungeonRun FindRun(Dictionary<string, string> form, out Account account)
		{
			account = Store.Find(Get(form, "userid"));
			if (account == null || account.Dungeon == null || account.Dungeon.DungeonId != ParseInt(Get(form, "dungeonid")))
			{
				return null;
			}
			return account.Dungeon;
		}

		// The slots of the run's floor: monster, chest or empty by the floor's spawn ratios; an empty slot meets
		// another player (a friend contact) half the time when there is one.
		private void BuildFloor(Account account, DungeonRun run)
		{
			Dictionary<string, string> floor = Tables.Row("DungeonFloorTable", "id", run.FloorId);
			List<Account> others = new List<Account>();
			foreach (Account other in Store.Accounts.Values)
			{
				if (other != account && other.Cards.Count > 0)
				{
					others.Add(other);
				}
			}
			run.Slots.Clear();
			for (int i = 0; i < FLOOR_SLOTS; i++)
			{
				DungeonSlot slot = new DungeonSlot();
				// The tutorial's floor: one slot of two monsters (the battle's two kill messages), the others empty.
				int pick = account.IsTutorial ? (i == 0 ? 0 : 2) : Pick(floor, "Monster_spawn_ratio", "Chest_spawn_ratio", "None_spawn_ratio");
				if (pick == 0)
				{
					slot.Type = 1;
					int count = account.IsTutorial ? 2 : 1 + Pick(floor, "Monster_count1_ratio", "Monster_count2_ratio", "Monster_count3_ratio",
						"Monster_count4_ratio", "Monster_count5_ratio", "Monster_count6_ratio");
					List<string> ids = new List<string>();
					List<string> expPower = new List<string>();
					for (int m = 0; m < count; m++)
					{
						int which = 1 + Pick(floor, "Monster1_Ratio", "Monster2_Ratio", "Monster3_Ratio");
						int monsterId = Tables.Int(floor, "Monster" + which + "_id");
						Dictionary<string, string> monster = Tables.Row("MonsterTable", "id", monsterId);
						ids.Add(monsterId + "^" + Tables.Int(floor, "Monster" + which + "_Lv"));
						expPower.Add(Tables.Int(monster, "Get_EXP") + "^" + Tables.Int(monster, "Get_Power"));
						slot.Exp += Tables.Int(monster, "Get_EXP");
						slot.Power += Tables.Int(monster, "Get_Power");
					}
					slot.Ids = string.Join("#", ids);
					slot.ExpPower = string.Join("#", expPower);
				}
				else if (pick == 1)
				{
					slot.Type = 2;
					int which = 1 + Pick(floor, "Chest1_Ratio", "Chest2_Ratio");
					int chestId = Tables.Int(floor, "Chest" + which + "_id");
					slot.Ids = chestId + "^" + Tables.Int(floor, "Chest" + which + "_Lv");
					Drop(slot, chestId);
				}
				else if (!account.IsTutorial && others.Count > 0 && DungeonRandom.Next(2) == 0)
				{
					slot.Type = 3;
					slot.Friend = others[DungeonRandom.Next(others.Count)];
				}
				run.Slots.Add(slot);
			}
		}

		// The boss's exp and power from its monster row, and one drop of the better chest of the last floor.
		private DungeonSlot BossReward(DungeonRun run)
		{
			Dictionary<string, string> dungeon = Tables.Row("DungeonTable", "id", run.DungeonId);
			Dictionary<string, string> boss = Tables.Row("MonsterTable", "id", Tables.Int(dungeon, "Boss_monster_id"));
			DungeonSlot slot = new DungeonSlot();
			slot.Exp = Tables.Int(boss, "Get_EXP");
			slot.Power = Tables.Int(boss, "Get_Power");
			Drop(slot, Tables.Int(Tables.Row("DungeonFloorTable", "id", run.FloorId), "Chest2_id"));
			return slot;
		}

		// One drop of a chest: gold, stars, a card of a drawn grade or a buff panel of a drawn level, by the DropTable ratios.
		private void Drop(DungeonSlot slot, int chestId)
		{
			Dictionary<string, string> drop = Tables.Row("DropTable", "id", Tables.Int(Tables.Row("ChestLevelTable", "id", chestId), "drop_id"));
			if (drop == null)
			{
				return;
			}
			switch (Pick(drop, "Gold_ratio", "star_ratio", "card_ratio", "Pannel_ratio"))
			{
				case 0:
					slot.Gold = DungeonRandom.Next(Tables.Int(drop, "min_gold_drop"), Tables.Int(drop, "max_gold_drop") + 1);
					break;
				case 1:
					slot.Star = DungeonRandom.Next(Tables.Int(drop, "min_star_drop"), Tables.Int(drop, "max_star_drop") + 1);
					break;
				case 2:
					int grade = 1 + Pick(drop, "N_card_ratio", "SN_card_ratio", "E_card_ratio", "SE_card_ratio", "M_card_ratio", "SM_card_ratio");
					List<int> cards = new List<int>();
					foreach (Dictionary<string, string> row in Tables.Rows("CardTable"))
					{
						if (Tables.Int(row, "grade_id") == grade)
						{
							cards.Add(Tables.Int(row, "id"));
						}
					}
					slot.CardId = cards.Count > 0 ? cards[DungeonRandom.Next(cards.Count)] : 0;
					break;
				case 3:
					slot.PanelLevel = Pick(drop, "Lv0_pannel_ratio", "Lv1_pannel_ratio", "Lv2_pannel_ratio", "Lv3_pannel_ratio", "Lv4_pannel_ratio",
						"Lv5_pannel_ratio", "Lv6_pannel_ratio", "Lv7_pannel_ratio", "Lv8_pannel_ratio", "Lv9_pannel_ratio");
					// A panel of level n has n of its 9 slots, drawn at random, each given a buff of the buff table's panel rows.
					List<int> buffs = Tables.Rows("BuffTable").Where(r => Tables.Int(r, "buff_purpose_pannel") != 0).Select(r => Tables.Int(r, "id")).ToList();
					foreach (int at in Enumerable.Range(0, slot.Panel.Length).OrderBy(i => DungeonRandom.Next()).Take(slot.PanelLevel).ToList())
					{
						slot.Panel[at] = buffs[DungeonRandom.Next(buffs.Count)];
					}
					break;
			}
		}

		// The run ends with the given slots' rewards credited: a level gained where the power passes the next level, each
		// level raising the maxima by its UserGrowthTable row. cards holds the cards given exp; the new ones are added to it.
		// returns gold&star&level&power&needPower&maxCardCount&maxFriendCardCount&maxPanelCount&friendCount&cards&panels:
		// cards '#' card records as at login; panels '#' the new buff panels, each serial^buff1..buff9 as at login.
		private string Settle(Account account, List<DungeonSlot> slots, List<Card> cards)
		{
			List<string> panels = new List<string>();
			foreach (DungeonSlot slot in slots)
			{
				account.Gold += slot.Gold;
				account.Star += slot.Star;
				account.Power += slot.Power;
				if (slot.CardId != 0)
				{
					Card card = new Card();
					card.UniqueId = account.NextUniqueId();
					card.CardId = slot.CardId;
					account.Cards.Add(card);
					cards.Add(card);
				}
				if (slot.PanelLevel != 0)
				{
					int serial = account.NextUniqueId();
					account.Panels[serial] = slot.Panel;
					panels.Add(serial + "^" + string.Join("^", slot.Panel));
				}
			}
			Dictionary<string, string> row = Tables.Row("UserGrowthTable", "Lv", account.Level), next;
			while ((next = Tables.Row("UserGrowthTable", "Lv", account.Level + 1)) != null && account.Power >= PowerAtLevel(account.Level + 1))
			{
				account.Level++;
				account.MaxCardCount += Tables.Int(next, "Max_Card_count") - Tables.Int(row, "Max_Card_count");
				account.MaxFriendCardCount += Tables.Int(next, "Max_Fcard_count") - Tables.Int(row, "Max_Fcard_count");
				account.MaxPanelCount += Tables.Int(next, "Max_Pannel_count") - Tables.Int(row, "Max_Pannel_count");
				account.FriendCount += Tables.Int(next, "Friend_count") - Tables.Int(row, "Friend_count");
				row = next;
			}
			account.Dungeon = null;
			return string.Join("&", account.Gold, account.Star, account.Level, account.Power, NeedPower(account), account.MaxCardCount,
				account.MaxFriendCardCount, account.MaxPanelCount, account.FriendCount, string.Join("#", cards.Select(CardRecord)), string.Join("#", panels));
		}

		// The index drawn by the columns' ratios (blank or "null" counts 0).
		private int Pick(Dictionary<string, string> row, params string[] keys)
		{
			double total = 0;
			foreach (string key in keys)
			{
				total += Ratio(row, key);
			}
			double roll = DungeonRandom.NextDouble() * total;
			for (int i = 0; i < keys.Length; i++)
			{
				roll -= Ratio(row, keys[i]);
				if (roll < 0)
				{
					return i;
				}
			}
			return 0;
		}

		private static double Ratio(Dictionary<string, string> row, string key)
		{
			string text;
			double value;
			if (row != null && row.TryGetValue(key, out text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return 0;
		}

		private static int ParseInt(string text)
		{
			int value;
			int.TryParse(text, out value);
			return value;
		}

		// 0&star&maxFloors^currFloor&slotTypes&monsters&expPower&gold&star&cards&panels&friends: slotTypes '^' (0 empty, 1 monster,
		// 2 chest, 3 friend); each later field '@' per slot: monsters '#' id^level (a chest slot: chestId^chestLevel); expPower
		// '#' exp^power; gold, star; cards '#' reward card records; panels '#' panel records; friends one friend record.
		private string FloorRecord(Account account, DungeonRun run)
		{
			List<string> types = new List<string>(), ids = new List<string>(), expPower = new List<string>(), gold = new List<string>(),
				star = new List<string>(), cards = new List<string>(), panels = new List<string>(), friends = new List<string>();
			foreach (DungeonSlot slot in run.Slots)
			{
				types.Add(slot.Type.ToString());
				ids.Add(slot.Ids);
				expPower.Add(slot.ExpPower);
				gold.Add(slot.Gold.ToString());
				star.Add(slot.Star.ToString());
				cards.Add(RewardCardRecord(slot.CardId));
				panels.Add(PanelRecord(slot));
				friends.Add(FriendRecord(slot.Friend));
			}
			return string.Join("&", OK.ToString(), account.Star.ToString(), run.MaxFloors + "^" + run.FloorNo, string.Join("^", types),
				string.Join("@", ids), string.Join("@", expPower), string.Join("@", gold), string.Join("@", star), string.Join("@", cards),
				string.Join("@", panels), string.Join("@", friends));
		}

		// head&exp^power&gold&star&card&panel: the boss's rewards after the given head fields.
		private string BossRecord(Account account, DungeonRun run, string head)
		{
			DungeonSlot boss = run.BossReward;
			return string.Join("&", head, boss.Exp + "^" + boss.Power, boss.Gold.ToString(), boss.Star.ToString(),
				RewardCardRecord(boss.CardId), PanelRecord(boss));
		}

		// A reward card as the client builds it (a new card: level 1, no enchant, no exp):
		// grade^id^maxLevel^hp^maxExp^atk^dps^spd^con^buff1..buff9 (all 0 for none).
		private string RewardCardRecord(int cardId)
		{
			Dictionary<string, string> row = Tables.Row("CardTable", "id", cardId);
			int grade = Tables.Int(row, "grade_id");
			int maxLevel = Tables.Int(Tables.Row("CardGradTable", "id", grade), "Max_level");
			int maxExp = Tables.Int(Tables.Row("CardGrowthTable", "level", 2), "EXP");
			return string.Join("^", grade, cardId, maxLevel, Tables.Int(row, "con") * HP_CON_FACTOR, maxExp, Tables.Int(row, "atk"),
				Tables.Int(row, "dps"), Tables.Int(row, "spd"), Tables.Int(row, "con"), 0, 0, 0, 0, 0, 0, 0, 0, 0);
		}

		// panelLevel^buff1..buff9, the 9 values the client gives CPanelData (level 0 for none)
		private static string PanelRecord(DungeonSlot slot)
		{
			return slot.PanelLevel + "^" + string.Join("^", slot.Panel);
		}

		// userNo^name^level^guild^cardId^uniqueId then the leader card as the client builds it:
		//   grade^skill^buff1..buff9^atk^dps^spd^con^level^inchant^hp; userNo 0 for none.
		private string FriendRecord(Account friend)
		{
			if (friend == null)
			{
				return "0^^0^^" + string.Join("^", new int[20]);
			}
			Card card = friend.Cards.Find(c => c.UniqueId == friend.LeaderCard) ?? friend.Cards[0];
			Dictionary<string, string> row = Tables.Row("CardTable", "id", card.CardId);
			return string.Join("^", friend.UserId, friend.Nickname, friend.Level, string.Empty, card.CardId, card.UniqueId, Tables.Int(row, "grade_id"),
				Tables.Int(row, "Skill_id"), 0, 0, 0, 0, 0, 0, 0, 0, 0, Tables.Int(row, "atk"), Tables.Int(row, "dps"),
				Tables.Int(row, "spd"), Tables.Int(row, "con"), card.Level, card.Inchant, Tables.Int(row, "con") * HP_CON_FACTOR);
		}
	}
}
