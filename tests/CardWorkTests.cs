/*
 * Runs the card mix, enchant and sale screens end to end against the host's server, and checks
 * both the client cache (CUserData) and the server account after each step. NewPlayer registers a
 * player, adds three spare cards on the server, applies an optional change, starts the client
 * again and walks from the menu through the card inventory into the wanted scene. Each test then
 * clicks objects by name, waits on simulated time with GameHost.Until or Engine.Run, and compares
 * results. Error cases go through AssertPopup, which also closes the popup.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CardWorkTests
{
	// A new player with three more cards (5: card 1, 6: card 2 at enchant 1, 7: card 1), none in a deck, changed as given,
	// in the named scene;
	// the statics a fresh start has.
	static GameServer.Account NewPlayer(GameHost host, string id, string button, string scene, System.Action<GameServer.Account> change = null)
	{
		// These flags are static and outlive a test in the same process; clearing them first keeps
		// an effect left running by an earlier test from carrying into this one.
		CSelectInchantCard.isEnchantEffect = CSelectMixCard.isMixEffect = CSelectMixCard.isCheckMixBtn = false;
		host.Register(id, "pass1234", "Hero");
		// Waits for the menu so the registration has finished before the account is looked up and
		// edited.
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		GameServer.Account account = host.Server.Store.Find(id);
		for (int i = 0; i < 3; i++)
		{
			// i % 2 alternates the two kinds: i = 0, 1, 2 gives card ids 1, 2, 1 with enchant
			// levels 0, 1, 0.
			account.Cards.Add(new GameServer.Card { UniqueId = account.NextUniqueId(), CardId = 1 + i % 2, Inchant = i % 2 });
		}
		if (change != null)
		{
			change(account);
		}
		// Started after the edits so that what the client loads includes the added cards and any
		// change.
		host.Start();
		GameHost.OnMenu();
		Player.Session.Send("CButtonLoad", "OnCardManagerClick");
		GameHost.Until(() => Application.loadedLevelName == "CardInventory");
		Engine.Run(1f);
		Player.Session.Click(button);
		GameHost.Until(() => Application.loadedLevelName == scene);
		Engine.Run(1f);
		return account;
	}

	static void AssertPopup(string key)
	{
		// Checks that the popup shows the localized text for the key, then closes it with
		// BtnConfirm so the next click reaches the screen beneath.
		Assert.True(CImagePopup.isVisible);
		Assert.Equal(Localization.instance.Get(key), CImagePopup.LabelPopupMsg.text);
		Player.Session.Click("BtnConfirm");
	}

	[Fact]
	public void MixUsesTheMaterialsAndTheGoldForANewCard()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = NewPlayer(host, "mix01", "BtnMix", "CardMixScene");
			CSelectMixCard mix = (CSelectMixCard)UnityEngine.Object.FindObjectOfType(typeof(CSelectMixCard));
			// Selects card 5 alone; a single material gives the morecard popup.
			Player.Session.Click("110001_0001_00000005_0");
			Player.Session.Click("BtnMix");
			AssertPopup("mix_error_morecard");

			Player.Session.Click("110001_0002_00000006_1");
			// With card 6 added, the price for the two materials shows 200.
			Assert.Equal("200", mix.MixGold.text);
			Player.Session.Click("BtnMix");
			GameHost.Until(() => mix.mixEffect == CSelectMixCard.MIX_EFFECT.RESULT_CARD);
			// The client keeps the new card's unique id here, and the checks below expect it in
			// both lists in place of the used cards 5 and 6.
			int made = CUserData.Instance.lastInsertUniqueId;
			Assert.Equal(new[] { 1, 2, 3, 7, made }, CUserData.Instance.aryCardData.Keys.ToArray());
			Assert.Equal(new[] { 1, 2, 3, 7, made }, account.Cards.Select(c => c.UniqueId).ToArray());
			// The 200 price leaves 800, so the player started with 1000.
			Assert.Equal(800, CUserData.Instance.preGold);
			Assert.Equal(800, account.Gold);
			Assert.Equal(made, mix.ResultGenerateCard.uniqueID);

			// Confirming the result ends the effect and clears the static flags that NewPlayer
			// also resets.
			Player.Session.Click("MixConfirmButton");
			GameHost.Until(() => mix.mixEffect == CSelectMixCard.MIX_EFFECT.NONE);
			Assert.False(CSelectMixCard.isMixEffect || CSelectMixCard.isCheckMixBtn);
		}
	}

	[Fact]
	public void MixPriceFollowsTheBandOfTheMixPoints()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = NewPlayer(host, "mix02", "BtnMix", "CardMixScene", a =>
			{
				a.Cards.ForEach(c => c.CardId = 3);
				// Set one below the three-card price of 900 checked below.
				a.Gold = 899;
			});
			// Grade 2 cards (2 points each): up to 4 points cost 100 a point, from 5 points 150 a point.
			CSelectMixCard mix = (CSelectMixCard)UnityEngine.Object.FindObjectOfType(typeof(CSelectMixCard));
			Player.Session.Click("110002_0003_00000005_0");
			Player.Session.Click("110002_0003_00000006_1");
			// Two cards give 2 + 2 = 4 points, inside the lower band: 4 × 100 = 400.
			Assert.Equal("400", mix.MixGold.text);
			Player.Session.Click("110002_0003_00000007_0");
			// A third card makes 6 points, so every point is charged at 150: 6 × 150 = 900, not 4
			// × 100 + 2 × 150 = 700.
			Assert.Equal("900", mix.MixGold.text);

			Player.Session.Click("BtnMix");
			AssertPopup("card_pull_gold_err");
			// 899 is below 900, so the mix is refused and all three starting and three added cards
			// remain.
			Assert.Equal(6, account.Cards.Count);
		}
	}

	[Fact]
	public void EnchantRaisesTheTargetAndUsesUpTheMaterial()
	{
		using (GameHost host = new GameHost())
		{
			host.Server.EnchantSuccessRate = 1;
			GameServer.Account account = NewPlayer(host, "enchant01", "BtnInchant", "CardInchantScene");
			CSelectInchantCard enchant = (CSelectInchantCard)UnityEngine.Object.FindObjectOfType(typeof(CSelectInchantCard));
			Player.Session.Click("BtnInchant");
			// With no target chosen yet, the enchant button gives enchant_err1.
			AssertPopup("enchant_err1");

			CCardData target = CUserData.Instance.aryCardData[5];
			int atk = target.ATK;
			Player.Session.Click("110001_0001_00000005_0");
			// Card 5 is at enchant 0 and its price row is 1, which the table formula (grade - 1) ×
			// 100 + enchant + 1 gives for grade 1.
			Assert.Equal(CTables.cardInchantTables[1].Level_price.ToString(), enchant.EnchantGold.text);
			Player.Session.Click("110001_0001_00000007_0");
			Player.Session.Click("BtnInchant");
			GameHost.Until(() => enchant.EnchantSuccessPopup.isVisible, 10f);
			// ATK grows by a tenth under integer division, e.g. 25 becomes 25 + 2 = 27, and the
			// enchant level goes from 0 to 1.
			Assert.Equal(new[] { 1, atk + atk / 10 }, new[] { target.Inchant, target.ATK });
			Assert.Equal(target.ATK.ToString(), enchant.EnchantSuccessPopup.newLabel[0].text);
			Assert.False(CUserData.Instance.aryCardData.ContainsKey(7));
			// The 1000 starting gold less the level-1 price leaves 900.
			Assert.Equal(900, CUserData.Instance.preGold);
			Assert.Equal(new[] { 1, 900 }, new[] { account.Cards.Find(c => c.UniqueId == 5).Inchant, account.Gold });
			Assert.Null(account.Cards.Find(c => c.UniqueId == 7));
		}
	}

	[Fact]
	public void AFailedEnchantStillUsesUpTheMaterial()
	{
		using (GameHost host = new GameHost())
		{
			host.Server.EnchantSuccessRate = 0;
			GameServer.Account account = NewPlayer(host, "enchant02", "BtnInchant", "CardInchantScene");
			Player.Session.Click("110001_0001_00000005_0");
			Player.Session.Click("110001_0001_00000007_0");
			Player.Session.Click("BtnInchant");
			GameHost.Until(() => CSelectInchantCard.isEnchantEffect);
			Assert.False(CSelectInchantCard.isSuccessEnchant);
			Assert.Equal(0, CUserData.Instance.aryCardData[5].Inchant);
			Assert.False(CUserData.Instance.aryCardData.ContainsKey(7));
			// The enchant level stays 0, yet the same 900 gold remains as after a success, and the
			// six cards drop to five without card 7.
			Assert.Equal(new[] { 0, 900, 5 }, new[] { account.Cards.Find(c => c.UniqueId == 5).Inchant, account.Gold, account.Cards.Count });

			// The result stays until a touch of the screen, then the screen is reset for the next enchant.
			Engine.Run(5f);
			Assert.True(CSelectInchantCard.isEnchantEffect);
			Player.Session.Click("BlackBg");
			Engine.Run(0.5f);
			Assert.False(CSelectInchantCard.isEnchantEffect);
		}
	}

	[Fact]
	public void SaleOffersFreeCardsAndPaysTheirEnchantedPrice()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = NewPlayer(host, "sell01", "BtnSell", "CardSellScene");
			CSellCardMng sell = CSellCardMng.instance;
			// Only the three added cards are offered; cards 1 to 3 fill the first deck, as the
			// M_1,M_2,M_3 deck in DeckTests shows.
			Assert.Equal(new[] { 5, 6, 7 }, sell.SellCardObj.Keys.ToArray());
			Player.Session.Click("BtnSellCard");
			AssertPopup("sell_card_err_msg");

			Player.Session.Click("000_0005");
			Player.Session.Click("001_0006");
			// Card 5 at enchant 0 sells for 100, and card 6 at enchant 1 sells for 100 × 2 = 200.
			Assert.Equal(100 + 100 * 2, sell.sellPrice);
			Player.Session.Click("BtnSellCard");
			Player.Session.Click("BtnConfirm");
			GameHost.Until(() => sell.SellCardObj.Count == 1);
			// 1000 + 300 = 1300, on the client and on the server.
			Assert.Equal(1300, CUserData.Instance.preGold);
			Assert.Equal(1300, account.Gold);
			Assert.Equal(new[] { 1, 2, 3, 7 }, account.Cards.Select(c => c.UniqueId).ToArray());
			// Selling card 2, which a deck uses, straight through the server gets the same 110
			// reply as the refused panel delete in DeckTests.
			Assert.StartsWith("110&", host.Server.Handle(new System.Collections.Generic.Dictionary<string, string> { { "action", "sellcard" }, { "userid", "sell01" }, { "sellcards", "2" } }));
		}
	}
}
