// Stands in for the game server's card work: mix, enchant and sale.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		public const int ERR_GOLD = 111;

		// The chance that an enchant succeeds; its draws come from a seeded generator.
		public double EnchantSuccessRate = 0.7;
		public Random Draw = new Random(1);

		private void AddCardWorkActions()
		{
			actions["cardcombination"] = MixCards;
			actions["cardenchant"] = EnchantCard;
			actions["sellcard"] = SellCards;
		}

		// A card table stat raised a tenth for each enchant level.
		public static int Enchanted(Dictionary<string, string> row, string key, Card card)
		{
			int value = Tables.Int(row, key);
			return value + value * card.Inchant / 10;
		}

		private int Grade(Card card)
		{
			return Tables.Int(Tables.Row("CardTable", "id", card.CardId), "grade_id");
		}

		private static bool InDeck(Account account, Card card)
		{
			foreach (string[] deck in account.Decks)
			{
				if (Array.IndexOf(deck, "M_" + card.UniqueId) >= 0)
				{
					return true;
				}
			}
			return false;
		}

		// CARD_MIX {action=cardcombination, userid, cardserial1..5}: two to five own cards, not locked, in no deck, not the leader
		// price: the grades' Mix_point summed, times the Mix_price_multiple of the first CardMixTable row whose Max_Mix_point
		//   reaches the sum; the new card's grade is one material's grade drawn at random
		// reply: 0&gold&card (the new card's record) | 110&message | 111&message (too little gold)
		private string MixCards(Dictionary<string, string> form)
		{
			Account account = User(form);
			List<Card> materials = new List<Card>();
			for (int i = 1; i <= 5; i++)
			{
				Card card = OwnCard(account, Get(form, "cardserial" + i));
				if (card == null)
				{
					if (Get(form, "cardserial" + i) != string.Empty)
					{
						return Error(ERR_REFUSED, "Only your own cards can be mixed.");
					}
					continue;
				}
				if (materials.Contains(card) || card.IsLock || InDeck(account, card) || card.UniqueId == account.LeaderCard)
				{
					return Error(ERR_REFUSED, "This card cannot be mixed.");
				}
				materials.Add(card);
			}
			if (materials.Count < 2)
			{
				return Error(ERR_REFUSED, "A mix needs two cards or more.");
			}
			int points = 0;
			foreach (Card card in materials)
			{
				points += Tables.Int(Tables.Row("CardGradTable", "id", Grade(card)), "Mix_point");
			}
			int price = 0;
			foreach (Dictionary<string, string> row in Tables.Rows("CardMixTable"))
			{
				if (points <= Tables.Int(row, "Max_Mix_point"))
				{
					price = points * Tables.Int(row, "Mix_price_multiple");
					break;
				}
			}
			if (account.Gold < price)
			{
				return Error(ERR_GOLD, "Not enough gold.");
			}
			int grade = Grade(materials[Draw.Next(materials.Count)]);
			List<int> ids = new List<int>();
			foreach (Dictionary<string, string> row in Tables.Rows("CardTable"))
			{
				if (Tables.Int(row, "grade_id") == grade)
				{
					ids.Add(Tables.Int(row, "id"));
				}
			}
			account.Gold -= price;
			account.Cards.RemoveAll(materials.Contains);
			Card made = new Card();
			made.UniqueId = account.NextUniqueId();
			made.CardId = ids[Draw.Next(ids.Count)];
			account.Cards.Add(made);
			return OK + "&" + account.Gold + "&" + CardRecord(made);
		}

		// CARD_ENCHANT {action=cardenchant, userid, mainserial, subserial}: the material (same card, no higher enchant, or the
		//   enchant-only card 9999) is used up either way; on success the target's enchant rises by one
		// price: CardInchantTable row (grade-1)*100+enchant+1, Level_price
		// reply: 0&Y|N (success)&gold&materialSerial&card (the target's record) | 110&message | 111&message (too little gold)
		private string EnchantCard(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			Card target = OwnCard(account, Get(form, "mainserial"));
			Card material = OwnCard(account, Get(form, "subserial"));
			if (target == null || material == null || target == material || target.Inchant >= 3 || target.IsLock || material.IsLock
				|| (material.CardId != 9999 && (material.CardId != target.CardId || material.Inchant > target.Inchant)))
			{
				return Error(ERR_REFUSED, "This enchant is not possible.");
			}
			int price = Tables.Int(Tables.Row("CardInchantTable", "id", (Grade(target) - 1) * 100 + target.Inchant + 1), "Level_price");
			if (account.Gold < price)
			{
				return Error(ERR_GOLD, "Not enough gold.");
			}
			account.Gold -= price;
			account.Cards.Remove(material);
			bool success = Draw.NextDouble() < EnchantSuccessRate;
			if (success)
			{
				target.Inchant++;
			}
			return OK + "&" + (success ? "Y" : "N") + "&" + account.Gold + "&" + material.UniqueId + "&" + CardRecord(target);
		}

		// SELL_CARD {action=sellcard, userid, sellcards="12,57,90"}: own cards, not locked, in no deck, not the leader
		// price: CardGradTable price of the card's grade times 1, 2, 4 or 8 for enchant 0..3
		// reply: 0&gold | 110&message
		private string SellCards(Dictionary<string, string> form)
		{
			Account account = User(form);
			List<Card> sold = new List<Card>();
			foreach (string serial in Get(form, "sellcards").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Card card = OwnCard(account, serial);
				if (card == null || sold.Contains(card) || card.IsLock || InDeck(account, card) || card.UniqueId == account.LeaderCard)
				{
					return Error(ERR_REFUSED, "This card cannot be sold.");
				}
				sold.Add(card);
			}
			if (sold.Count == 0)
			{
				return Error(ERR_REFUSED, "No card to sell.");
			}
			foreach (Card card in sold)
			{
				account.Gold += Tables.Int(Tables.Row("CardGradTable", "id", Grade(card)), "price") * (1 << card.Inchant);
				account.Cards.Remove(card);
			}
			return OK + "&" + account.Gold;
		}
	}
}
