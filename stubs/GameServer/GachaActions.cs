// Stands in for the game server's card gacha and card album actions: gacha list, gacha open, album list.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		public const int ERR_NO_GACHA = 300;
		public const int ERR_LACK_GOLD = 301;
		public const int ERR_LACK_STAR = 302;
		public const int ERR_LACK_COUPON = 303;

		// A gacha: its kind ("N" gold, "P" stars), cards drawn, star price (gold prices are CardGachaTable's), coupon effect.
		private class Gacha
		{
			public string Kind;
			public int Cards;
			public int Stars;
			public int CouponEffect;
		}

		// Gacha ids by kind, in the client's order: single, ten, hidden-coupon single.
		private static readonly Dictionary<string, int[]> GachaLists = new Dictionary<string, int[]>
		{
			{ "N", new[] { 1, 2 } }, { "P", new[] { 11, 12, 13 } },
		};

		private static readonly Dictionary<int, Gacha> Gachas = new Dictionary<int, Gacha>
		{
			{ 1, new Gacha { Kind = "N", Cards = 1, CouponEffect = 1010 } },
			{ 2, new Gacha { Kind = "N", Cards = 10, CouponEffect = 1010 } },
			{ 11, new Gacha { Kind = "P", Cards = 1, Stars = 5, CouponEffect = 1011 } },
			{ 12, new Gacha { Kind = "P", Cards = 10, Stars = 45, CouponEffect = 1011 } },
			{ 13, new Gacha { Kind = "P", Cards = 1, CouponEffect = 1012 } },
		};

		// Percent chance of each card grade by kind; grades without gacha cards are left out of the draw.
		private static readonly Dictionary<string, int[]> GradeRatios = new Dictionary<string, int[]>
		{
			{ "N", new[] { 0, 70, 25, 5 } }, { "P", new[] { 0, 0, 60, 30, 8, 2 } },
		};

		public Random GachaRandom = new Random();

		private void AddGachaActions()
		{
			actions["gachalist"] = GachaList;
			actions["gachaopen"] = GachaOpen;
			actions["albumlist"] = AlbumList;
		}

		// GACHA_LIST {action=gachalist, userid, gachatype=N|P}
		// reply: 0&gachaId1^gachaId2[^gachaId3]&price1^price2 | 300&message
		private string GachaList(Dictionary<string, string> form)
		{
			int[] ids;
			if (Store.Find(Get(form, "userid")) == null || !GachaLists.TryGetValue(Get(form, "gachatype"), out ids))
			{
				return Error(ERR_NO_GACHA, "No such gacha.");
			}
			return OK + "&" + string.Join("^", ids) + "&" + GachaPrice(ids[0]) + "^" + GachaPrice(ids[1]);
		}

		private int GachaPrice(int gachaId)
		{
			Gacha gacha = Gachas[gachaId];
			return gacha.Kind == "N" ? Tables.Int(Tables.Row("CardGachaTable", "id", gachaId), "gold") : gacha.Stars;
		}

		// GACHA_OPEN {action=gachaopen, userid, gachaid[, itemid]}: pays with coupons (one a card) or the kind's currency; a card
		// of the top grade among the gacha cards is broadcast
		// reply: 0&gold&star&cards ('#' card records as LOGIN's) | 300, 301 (gold), 302 (stars), 303 (coupons)&message
		private string GachaOpen(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			int gachaId;
			Gacha gacha;
			if (account == null || !int.TryParse(Get(form, "gachaid"), out gachaId) || !Gachas.TryGetValue(gachaId, out gacha))
			{
				return Error(ERR_NO_GACHA, "No such gacha.");
			}
			int itemId;
			if (int.TryParse(Get(form, "itemid"), out itemId))
			{
				int count;
				account.Items.TryGetValue(itemId, out count);
				if (Tables.Int(Tables.Row("ItemTable", "id", itemId), "item_effect_1") != gacha.CouponEffect || count < gacha.Cards)
				{
					return Error(ERR_LACK_COUPON, "Not enough coupons.");
				}
				account.Items[itemId] = count - gacha.Cards;
			}
			else if (gacha.CouponEffect == 1012)
			{
				return Error(ERR_LACK_COUPON, "This gacha takes a coupon.");
			}
			else if (gacha.Kind == "N")
			{
				if (account.Gold < GachaPrice(gachaId))
				{
					return Error(ERR_LACK_GOLD, "Not enough gold.");
				}
				account.Gold -= GachaPrice(gachaId);
			}
			else
			{
				if (account.Star < gacha.Stars)
				{
					return Error(ERR_LACK_STAR, "Not enough stars.");
				}
				account.Star -= gacha.Stars;
			}

			int topGrade = Tables.Rows("CardTable").Where(r => Tables.Int(r, "Gacha_on_off") == 1).Max(r => Tables.Int(r, "grade_id"));
			List<string> cards = new List<string>();
			for (int i = 0; i < gacha.Cards; i++)
			{
				Card card = new Card();
				card.UniqueId = account.NextUniqueId();
				card.CardId = DrawCard(GradeRatios[gacha.Kind]);
				account.Cards.Add(card);
				cards.Add(CardRecord(card));
				if (Tables.Int(Tables.Row("CardTable", "id", card.CardId), "grade_id") == topGrade)
				{
					Store.Broadcasts.Add(new Broadcast { Type = Broadcast.GETCARD, Nickname = account.Nickname, TargetId = card.CardId });
				}
			}
			return OK + "&" + account.Gold + "&" + account.Star + "&" + string.Join("#", cards);
		}

		// A grade by the ratios among the grades that have gacha cards, then one of its cards.
		private int DrawCard(int[] ratios)
		{
			Dictionary<int, List<int>> byGrade = new Dictionary<int, List<int>>();
			int total = 0;
			foreach (Dictionary<string, string> row in Tables.Rows("CardTable"))
			{
				int grade = Tables.Int(row, "grade_id");
				if (Tables.Int(row, "Gacha_on_off") != 1 || grade >= ratios.Length || ratios[grade] == 0)
				{
					continue;
				}
				if (!byGrade.ContainsKey(grade))
				{
					byGrade[grade] = new List<int>();
					total += ratios[grade];
				}
				byGrade[grade].Add(Tables.Int(row, "id"));
			}
			int roll = GachaRandom.Next(total);
			foreach (KeyValuePair<int, List<int>> grade in byGrade)
			{
				roll -= ratios[grade.Key];
				if (roll < 0)
				{
					return grade.Value[GachaRandom.Next(grade.Value.Count)];
				}
			}
			return 0;
		}

		// ALBUM_LIST {action=albumlist, userid}
		// reply: 0&cards ('#' records, each cardId^highest inchant owned) | 101&message
		private string AlbumList(Dictionary<string, string> form)
		{
			Account account = User(form);
			SortedDictionary<int, int> owned = new SortedDictionary<int, int>();
			foreach (Card card in account.Cards)
			{
				int inchant;
				owned[card.CardId] = owned.TryGetValue(card.CardId, out inchant) ? Math.Max(inchant, card.Inchant) : card.Inchant;
			}
			List<string> records = new List<string>();
			foreach (KeyValuePair<int, int> card in owned)
			{
				records.Add(card.Key + "^" + card.Value);
			}
			return OK + "&" + string.Join("#", records);
		}
	}
}
