// Stands in for the game server's quest and roulette actions: quest list, check, claim; roulette points and spin.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		public const int ERR_NO_QUEST = 201;
		public const int ERR_NO_SPIN = 203;
		public const int ROULETTE_STAR_PRICE = 100;

		// QuestTable start condition 1: the player's level is at least the value.
		public const int QUEST_START_LEVEL = 1;
		// QuestTable end conditions: 1 a dungeon cleared (end_condition_id the dungeon), 4 a roulette spin.
		public const int QUEST_END_DUNGEON = 1;
		public const int QUEST_END_ROULETTE = 4;

		// The roulette's prizes by the codes the client knows: gold, stars, or an item and its count.
		public static readonly Dictionary<string, int[]> RoulettePrizes = new Dictionary<string, int[]>
		{
			{ "A00010", new[] { 0, 0, 2006, 1 } }, { "A00020", new[] { 0, 0, 2005, 1 } }, { "A00030", new[] { 1000, 0, 0, 0 } },
			{ "A00040", new[] { 0, 0, 2004, 1 } }, { "A00050", new[] { 0, 0, 2001, 1 } }, { "A00060", new[] { 0, 0, 2002, 1 } },
			{ "A00070", new[] { 0, 0, 2003, 1 } }, { "A00080", new[] { 0, 10, 0, 0 } },
		};

		public Random RouletteRandom = new Random();

		private void AddQuestActions()
		{
			actions["questlist"] = QuestList;
			actions["checkquest"] = CheckQuest;
			actions["cfmcompletequest"] = CompleteQuest;
			actions["getroulettepoint"] = RoulettePoint;
			actions["getrouletteitem"] = RouletteItem;
		}

		// QUEST_LIST {action=questlist, userid}: the list is seen, so no quest is new any more.
		// reply: 0&newQuest(Y|N)&completedIds('^') | 101&message
		private string QuestList(Dictionary<string, string> form)
		{
			Account account = User(form);
			StartQuests(account);
			account.QuestNew = false;
			return OK + "&" + QuestState(account);
		}

		// QUEST_CHECK {action=checkquest, userid}
		// reply: 0&newQuest(Y|N)&completedIds('^') | 101&message
		private string CheckQuest(Dictionary<string, string> form)
		{
			Account account = User(form);
			StartQuests(account);
			return OK + "&" + QuestState(account);
		}

		// QUEST_SUCCESS {action=cfmcompletequest, userid, cardid, questid (0000)}: a completed quest's reward items, once, by mail
		// (its text the quest id, as CMailItem reads it).
		// reply: 0 | 101&message | 201&message (not completed or claimed)
		private string CompleteQuest(Dictionary<string, string> form)
		{
			Account account = User(form);
			int questId;
			int.TryParse(Get(form, "questid"), out questId);
			if (!account.QuestsDone.Remove(questId))
			{
				return Error(ERR_NO_QUEST, "This quest is not completed or already claimed.");
			}
			account.QuestsClaimed.Add(questId);
			Dictionary<string, string> row = Tables.Row("QuestTable", "id", questId);
			Letter letter = account.AddMail(Letter.QUEST_REWARD, questId.ToString());
			for (int i = 1; i <= 3; i++)
			{
				int itemId = Tables.Int(row, "Quest_reward_item" + i + "_id");
				if (itemId != 0)
				{
					letter.Add(Letter.TABLE_ITEM, itemId, Tables.Int(row, "item" + i + "_count"));
				}
			}
			return OK.ToString();
		}

		// ROULETTE_ENTER {action=getroulettepoint, userid}
		// reply: 0&roulettePoints&dailySpinUsed(Y|N) | 101&message
		private string RoulettePoint(Dictionary<string, string> form)
		{
			Account account = User(form);
			return OK + "&" + account.RoulettePoints + "&" + (account.RouletteDay == Today() ? "Y" : "N");
		}

		// ROULETTE_START {action=getrouletteitem, userid}: the daily spin, else a ticket, else 100 stars pay the spin.
		// reply: 0&prizeCode&roulettePoints&dailySpinUsed(Y|N)&gold&star&items('#' itemId^count) | 101&message | 203&message
		private string RouletteItem(Dictionary<string, string> form)
		{
			Account account = User(form);
			if (account.RouletteDay != Today())
			{
				account.RouletteDay = Today();
			}
			else if (account.RoulettePoints > 0)
			{
				account.RoulettePoints--;
			}
			else if (account.Star >= ROULETTE_STAR_PRICE)
			{
				account.Star -= ROULETTE_STAR_PRICE;
			}
			else
			{
				return Error(ERR_NO_SPIN, "You have no roulette tickets and too few stars.");
			}
			List<string> codes = new List<string>(RoulettePrizes.Keys);
			string code = codes[RouletteRandom.Next(codes.Count)];
			int[] prize = RoulettePrizes[code];
			account.Gold += prize[0];
			account.Star += prize[1];
			string items = prize[2] == 0 ? string.Empty : prize[2] + "^" + AddItem(account, prize[2], prize[3]);
			QuestEvent(account, QUEST_END_ROULETTE, 0);
			return string.Join("&", new string[] { OK.ToString(), code, account.RoulettePoints.ToString(), "Y",
				account.Gold.ToString(), account.Star.ToString(), items });
		}

		// A play that meets quest end conditions: each started quest of that condition and id counts it, and is
		// completed at its end_condition_value. The actions of those plays call this.
		public void QuestEvent(Account account, int condition, int id)
		{
			StartQuests(account);
			foreach (int questId in new List<int>(account.Quests.Keys))
			{
				Dictionary<string, string> row = Tables.Row("QuestTable", "id", questId);
				if (Tables.Int(row, "end_condition") != condition || Tables.Int(row, "end_condition_id") != id)
				{
					continue;
				}
				account.Quests[questId]++;
				if (account.Quests[questId] >= Tables.Int(row, "end_condition_value"))
				{
					account.Quests.Remove(questId);
					account.QuestsDone.Add(questId);
				}
			}
		}

		// Starts each quest not yet started whose start conditions the account meets.
		private void StartQuests(Account account)
		{
			foreach (Dictionary<string, string> row in Tables.Rows("QuestTable"))
			{
				int id = Tables.Int(row, "id");
				if (account.Quests.ContainsKey(id) || account.QuestsDone.Contains(id) || account.QuestsClaimed.Contains(id))
				{
					continue;
				}
				if (MeetsStart(account, Tables.Int(row, "Start_condition1"), Tables.Int(row, "Start_condition1_value"))
					&& MeetsStart(account, Tables.Int(row, "Start_condition2"), Tables.Int(row, "Start_condition2_value")))
				{
					account.Quests[id] = 0;
					account.QuestNew = true;
				}
			}
		}

		private static bool MeetsStart(Account account, int condition, int value)
		{
			return condition != QUEST_START_LEVEL || account.Level >= value;
		}

		private static string QuestState(Account account)
		{
			return (account.QuestNew ? "Y" : "N") + "&" + string.Join("^", account.QuestsDone);
		}

		private static int AddItem(Account account, int itemId, int count)
		{
			int have;
			account.Items.TryGetValue(itemId, out have);
			account.Items[itemId] = have + count;
			return have + count;
		}

		private static string Today()
		{
			return DateTime.Now.ToString("yyyyMMdd");
		}
	}
}
