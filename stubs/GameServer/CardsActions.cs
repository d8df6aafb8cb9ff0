// Stands in for the game server's card actions: leader, stat points, stat reset, decks, buff panel deletion.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		public const int ERR_REFUSED = 110;

		private void AddCardsActions()
		{
			actions["setcardpoint"] = SetCardPoint;
			actions["statreset"] = StatReset;
			actions["delpanel"] = DeletePanel;
		}

		private static Card OwnCard(Account account, string serial)
		{
			int uid;
			int.TryParse(serial, out uid);
			return account == null ? null : account.Cards.Find(c => c.UniqueId == uid);
		}

		// CARD_STAT_DIVISION {action=setcardpoint, userid, cardserial, cardatk, carddef, cardspd, cardcon}: the new stat values
		// reply: 0&card (the card record as at login) | 110&message (a stat lowered, or more points than the card has)
		private string SetCardPoint(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			Card card = OwnCard(account, Get(form, "cardserial"));
			if (card == null)
			{
				return Error(ERR_REFUSED, "No such card.");
			}
			Dictionary<string, string> row = Tables.Row("CardTable", "id", card.CardId);
			string[] tableKeys = { "atk", "dps", "spd", "con" };
			string[] formKeys = { "cardatk", "carddef", "cardspd", "cardcon" };
			int[] added = new int[4];
			int spent = 0;
			for (int i = 0; i < 4; i++)
			{
				int value;
				int.TryParse(Get(form, formKeys[i]), out value);
				added[i] = value - Tables.Int(row, tableKeys[i]) - card.Stat[i];
				if (added[i] < 0)
				{
					return Error(ERR_REFUSED, "A stat cannot be lowered.");
				}
				spent += added[i];
			}
			if (spent > card.StatusPoint)
			{
				return Error(ERR_REFUSED, "The card has not that many stat points.");
			}
			for (int i = 0; i < 4; i++)
			{
				card.Stat[i] += added[i];
			}
			card.StatusPoint -= spent;
			return OK + "&" + CardRecord(card);
		}

		// STAT_RESET {action=statreset, userid, cardserial}: the points given to the card's stats come back
		// reply: 0&card | 110&message
		private string StatReset(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			Card card = OwnCard(account, Get(form, "cardserial"));
			if (card == null)
			{
				return Error(ERR_REFUSED, "No such card.");
			}
			for (int i = 0; i < 4; i++)
			{
				card.StatusPoint += card.Stat[i];
				card.Stat[i] = 0;
			}
			return OK + "&" + CardRecord(card);
		}

		// DELETE_BUFFPANEL {action=delpanel, userid, panelserial}
		// reply: 0 | 110&message (no such panel, or a deck uses it)
		private string DeletePanel(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			int serial;
			int.TryParse(Get(form, "panelserial"), out serial);
			if (account == null || !account.Panels.ContainsKey(serial) || Array.IndexOf(account.DeckPanels, serial) >= 0)
			{
				return Error(ERR_REFUSED, "This panel cannot be deleted.");
			}
			account.Panels.Remove(serial);
			return OK.ToString();
		}
	}
}
