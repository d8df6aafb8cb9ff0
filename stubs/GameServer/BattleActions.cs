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
		// The rewards of the floors and the boss are credited: gold, stars, cards, power (a level gained where it passes the
		// next level) and the exp split over the cards of the last floor report; the run ends; a super boss may be found.
		// reply: 0&gold&star&level&power&needPower&superBoss(Y|N)&cards ('#' card records of the cards given exp) | 100&message
		private string ClearBoss(Dictionary<string, string> form)
		{
			Account account;
			DungeonRun run = FindRun(form, out account);
			if (run == null || !run.Boss)
			{
				return Error(ERR_BAD_REQUEST, "No boss is met.");
			}
			List<DungeonSlot> rewards = new List<DungeonSlot>(run.Cleared) { run.BossReward };
			foreach (DungeonSlot slot in rewards)
			{
				Credit(account, slot);
			}
			while (Tables.Row("UserGrowthTable", "Lv", account.Level + 1) != null && account.Power >= PowerAtLevel(account.Level + 1))
			{
				account.Level++;
			}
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
			account.Dungeon = null;
			QuestEvent(account, QUEST_END_DUNGEON, run.DungeonId);
			bool superBoss = DrawRaid(account, run.DungeonId) != null;
			return string.Join("&", OK, account.Gold, account.Star, account.Level, account.Power, NeedPower(account), superBoss ? "Y" : "N",
				string.Join("#", cards.Select(CardRecord)));
		}
	}
}
