// Stands in for the game server's dungeon battle result: the boss clear.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		private void AddBattleActions()
		{
			actions["clearboss"] = ClearBoss;
		}

		// BOSS_CLEAR {action=clearboss, userid, dungeonid, bossmonid}
		// The rewards of the floors and the boss are credited (see Settle) with the exp split over the cards of the last floor
		// report; the run ends; a super boss may be found.
		// reply: 0&credit (see Settle; its cards: those given exp and the new ones)&superBoss(Y|N) | 100&message
		private string ClearBoss(Dictionary<string, string> form)
		{
			Account account;
			DungeonRun run = FindRun(form, out account);
			if (run == null || !run.Boss)
			{
				return Error(ERR_BAD_REQUEST, "No boss is met.");
			}
			List<DungeonSlot> rewards = new List<DungeonSlot>(run.Cleared) { run.BossReward };
			List<Card> cards = account.Cards.Where(c => account.DungeonCards.Contains(c.UniqueId)).ToList();
			foreach (Card card in cards)
			{
				card.Exp += rewards.Sum(s => s.Exp) / cards.Count;
				Dictionary<string, string> next;
				while ((next = Tables.Row("CardGrowthTable", "level", card.Level + 1)) != null && card.Exp >= Tables.Int(next, "EXP"))
				{
					card.Level++;
					card.StatusPoint += Tables.Int(next, "bonus_point");
				}
			}
			string credit = Settle(account, rewards, cards);
			QuestEvent(account, QUEST_END_DUNGEON, run.DungeonId);
			bool superBoss = DrawRaid(account, run.DungeonId) != null;
			return OK + "&" + credit + "&" + (superBoss ? "Y" : "N");
		}
	}
}
