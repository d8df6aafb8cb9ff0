/*
 * Plays the card gacha end to end through the game client against the GameHost server, and after
 * each draw checks both the client's user data and the server's stored account. OpenGacha edits
 * the stored account, logs in again so the client loads that edit, and opens a gacha popup. Draw
 * clicks a pull button, answers any confirm popups and waits for the reveal. AssertNewCards
 * matches the drawn unique ids in CPopUpCardPull.gachaUniqueId against both sides. The gacha
 * statics outlive a test, so Dispose resets them after each one.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GachaTests : IDisposable
{
	// The gacha statics as a new process has them, for the tests that follow.
	public void Dispose()
	{
		// OpenGacha waits for this flag to turn true, so a true left over from an earlier test
		// would end that wait before the new popup opens.
		CGachaButtonMng.isPopupGacha = false;
		// Tests read ResultCode after a gacha button is pressed; the reset keeps an earlier test's
		// code from being read in its place.
		CGachaButtonMng.ResultCode = -1;
	}

	// A registered player, the account changed on the server, logged in again and in the gacha scene with a popup open.
	static GameServer.Account OpenGacha(GameHost host, string id, bool rare, Action<GameServer.Account> change)
	{
		host.Register(id, "pass1234", id);
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		// The stored account is live: changes made to it here reach the server at once, but the
		// client sees them only after the new login that host.Start begins.
		GameServer.Account account = host.Server.Store.Find(id);
		change(account);
		host.Start();
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		GameHost.OnMenu();
		// Calls the menu handler directly instead of clicking a button.
		Player.Session.Send("CButtonLoad", "OnCardPullClick");
		GameHost.Until(() => Application.loadedLevelName == "CardGachaScene");
		// The panel this opens must be the one Popup(rare) names, or Draw and Pull find nothing.
		Player.Session.Click(rare ? "RareGachaBtn" : "NormalGachaBtn");
		GameHost.Until(() => CGachaButtonMng.isPopupGacha);
		// 0 means the server accepted the gacha list request;
		// ARefusedGachaListLeavesThePopupClosed covers a refused one.
		Assert.Equal(0, CGachaButtonMng.ResultCode);
		return account;
	}

	static string Popup(bool rare)
	{
		return rare ? "PanelPopupRarePull" : "PanelPopupPull";
	}

	// Draws and waits until the reveal has shown the first card.
	static CGenerateCard Draw(bool rare, string pullButton, params string[] popupButtons)
	{
		Player.Session.Click(pullButton);
		foreach (string button in popupButtons)
		{
			// Each popup button is pressed only after a popup is visible, in the order given;
			// coupon draws pass "BtnConfirm" here.
			GameHost.Until(() => CImagePopup.isVisible);
			Player.Session.Click(button);
		}
		CGenerateCard card = GameObject.Find(Popup(rare)).GetComponent<CPopUpCardPull>().gachaCard;
		// The reveal counts as started only once ids have arrived, the card is active and it shows
		// the first new id, so a card left from an earlier draw in the same popup doesn't satisfy
		// the wait.
		GameHost.Until(() => CPopUpCardPull.gachaUniqueId.Count > 0 && card.gameObject.activeSelf && card.uniqueID == CPopUpCardPull.gachaUniqueId[0]);
		return card;
	}

	static void AssertNewCards(GameServer.Account account, int count)
	{
		// The list holds only the latest draw: it reads 1 after a single draw and then 10 after a
		// ten-card draw.
		Assert.Equal(count, CPopUpCardPull.gachaUniqueId.Count);
		foreach (int uid in CPopUpCardPull.gachaUniqueId)
		{
			Assert.True(CUserData.Instance.aryCardData[uid].IsNew);
			// Each card must exist on the server with both the same unique id and the same card
			// id.
			Assert.Contains(account.Cards, c => c.UniqueId == uid && c.CardId == CUserData.Instance.aryCardData[uid].cardID);
		}
	}

	[Fact]
	public void GoldDrawsGiveOneAndTenNewCards()
	{
		using (GameHost host = new GameHost())
		{
			// With the coupon item 2001 at 0, the normal draws are paid in gold.
			GameServer.Account account = OpenGacha(host, "gacha01", false, a => { a.Gold = 2000; a.Items[2001] = 0; });

			CGenerateCard shown = Draw(false, "CardPullBtn");
			Assert.True(shown.NewCard.enabled);
			AssertNewCards(account, 1);
			// 2000 gold minus 100 for one card leaves 1900.
			Assert.Equal(1900, CUserData.Instance.preGold);
			Assert.Equal(1900, account.Gold);

			// The ten-card draw waits until the first reveal has finished and its Back button is
			// showing.
			GameHost.Until(() => GameObject.Find("PanelPopupPull").GetComponent<CPopUpCardPull>().BackBtn.activeSelf);
			Draw(false, "ManyCardPullBtn");
			AssertNewCards(account, 10);
			// 1900 minus 1000 for ten cards leaves 900.
			Assert.Equal(900, account.Gold);
			Assert.Equal(900, CUserData.Instance.preGold);
			// 3 starting cards, plus 1, plus 10, gives 14.
			Assert.Equal(14, account.Cards.Count);
			Assert.Equal(14, CUserData.Instance.listCardData.Count);
			// The broadcasts must match the account's cards with card id 5 one to one and in
			// order, with no broadcast for any other card.
			Assert.Equal(account.Cards.Where(c => c.CardId == 5).Select(c => c.CardId), host.Server.Store.Broadcasts.Select(b => b.TargetId));

			// Back in the menu, the new-card badge lights.
			GameHost.Until(() => GameObject.Find("PanelPopupPull").GetComponent<CPopUpCardPull>().BackBtn.activeSelf, 600f);
			// Back closes the popup, which clears isPopupGacha.
			Player.Session.Click("BackBtn");
			GameHost.Until(() => !CGachaButtonMng.isPopupGacha);
			Player.Session.Send("CMenuBotton", "MoveToMenu");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Assert.NotNull(Player.Session.Find("OtherMenuMng"));
			Player.Session.Send("CNewCardMng", "OnClickOtherMenu");
			Engine.Run(1f);
			// After the other-menu handler runs, the badge button shows its off sprite.
			Assert.Equal("m_newcard_off", CNewCardMng.instance.NewCardBtn.normalSprite);
		}
	}

	static CPopUpCardPull Pull(bool rare)
	{
		// Looked up on every call, so it reads whatever panel exists at that moment.
		return GameObject.Find(Popup(rare)).GetComponent<CPopUpCardPull>();
	}

	[Fact]
	public void PremiumDrawPaysStars()
	{
		using (GameHost host = new GameHost())
		{
			// The draw gives Dragon Lord, of the gacha cards' top grade.
			host.Server.GachaRandom = new System.Random(0);
			// The default account pays in stars; its gold stays at 1000.
			GameServer.Account account = OpenGacha(host, "gacha02", true, a => { });
			// One premium card costs 5 Tear and ten cost 45.
			Assert.Equal("5 Tear", Pull(true).oneBtnLabel.text);
			Assert.Equal("45 Tear", Pull(true).manyBtnLabel.text);

			Draw(true, "CardPullBtn");
			AssertNewCards(account, 1);
			// The account is left with 5 stars after a 5-star draw, so it started with 10.
			Assert.Equal(5, account.Star);
			Assert.Equal(5, CUserData.Instance.preStar);
			Assert.Equal(1000, account.Gold);

			// The next login's menu runs the banner.
			host.Start();
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			// A short run lets the banner label appear.
			Engine.Run(0.2f);
			Assert.Contains("gacha02 got the [00DFFF]([FF9600]E[00DFFF]) card Dragon Lord!", Player.Session.LabelTexts());
		}
	}

	[Fact]
	public void CouponDrawsTakeOneCouponPerCard()
	{
		using (GameHost host = new GameHost())
		{
			// 11 coupons cover one single draw and one ten-card draw.
			GameServer.Account account = OpenGacha(host, "gacha03", false, a => a.Items[2001] = 11);

			Draw(false, "CardPullBtn", "BtnConfirm");
			AssertNewCards(account, 1);
			// 11 minus 1 leaves 10.
			Assert.Equal(10, account.Items[2001]);
			GameHost.Until(() => Pull(false).BackBtn.activeSelf);
			// The client's coupon count is checked only after the reveal has ended.
			Assert.Equal(10, CUserData.Instance.ItemDic[2001]);

			Draw(false, "ManyCardPullBtn", "BtnConfirm");
			AssertNewCards(account, 10);
			// 10 minus 10 leaves 0; the gold is not touched.
			Assert.Equal(0, account.Items[2001]);
			GameHost.Until(() => Pull(false).BackBtn.activeSelf, 600f);
			Assert.Equal(0, CUserData.Instance.ItemDic[2001]);
			Assert.Equal(1000, account.Gold);
		}
	}

	[Fact]
	public void TooLittleGoldIsRefusedByClientAndServer()
	{
		using (GameHost host = new GameHost())
		{
			// 50 gold is below the 100-gold price.
			GameServer.Account account = OpenGacha(host, "gacha04", false, a => { a.Gold = 50; a.Items[2001] = 0; });

			Player.Session.Click("CardPullBtn");
			// The client refuses the draw itself and shows the error popup.
			Assert.Equal(Localization.instance.Get("card_pull_gold_err"), CImagePopup.LabelPopupMsg.text);
			Engine.Run(2f);
			// After two seconds no draw has arrived.
			Assert.Empty(CPopUpCardPull.gachaUniqueId);

			// Sends the open request straight to the server, so the server's own gold check is
			// tested apart from the client's.
			var form = new System.Collections.Generic.Dictionary<string, string> { { "action", "gachaopen" }, { "userid", "gacha04" }, { "gachaid", "1" } };
			// The reply begins with the error code followed by '&'.
			Assert.StartsWith(GameServer.Server.ERR_LACK_GOLD + "&", host.Server.Handle(form));
			Assert.Equal(50, account.Gold);
			// Nothing is taken: the gold stays at 50 and the account still holds its 3 starting
			// cards.
			Assert.Equal(3, account.Cards.Count);
		}
	}

	[Fact]
	public void TooFewStarsOpenTheMiniShopUnpaid()
	{
		using (GameHost host = new GameHost())
		{
			// 4 stars is one below the 5-Tear price.
			GameServer.Account account = OpenGacha(host, "gacha05", true, a => a.Star = 4);

			Player.Session.Click("CardPullBtn");
			Assert.Equal(Localization.instance.Get("lackofstar"), CImagePopup.LabelPopupMsg.text);
			// Confirming the shortage opens the mini shop in the web view; no draw is made.
			Player.Session.Click("BtnConfirm");
			Assert.True(WebMediator.IsVisible());
			Assert.StartsWith(CPatcher.miniShopUrl, WebMediator.Url);
			Assert.Equal(4, account.Star);
			Assert.Equal(3, account.Cards.Count);
			WebMediator.Hide();
		}
	}

	[Fact]
	public void AFullInventoryOffersTheExtension()
	{
		using (GameHost host = new GameHost())
		{
			// A maximum of 3 equals the 3 starting cards, so no card can be added.
			GameServer.Account account = OpenGacha(host, "gacha06", false, a => { a.MaxCardCount = 3; a.Items[2001] = 0; });

			Player.Session.Click("CardPullBtn");
			// Only the start of the message is matched.
			Assert.StartsWith(Localization.instance.Get("card_inventory_max_err"), CImagePopup.LabelPopupMsg.text);
			Engine.Run(2f);
			Assert.Empty(CPopUpCardPull.gachaUniqueId);
			Assert.Equal(3, account.Cards.Count);
		}
	}

	[Fact]
	public void ARefusedGachaListLeavesThePopupClosed()
	{
		using (GameHost host = new GameHost())
		{
			host.Register("gacha07", "pass1234", "gacha07");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			GameHost.OnMenu();
			Player.Session.Send("CButtonLoad", "OnCardPullClick");
			GameHost.Until(() => Application.loadedLevelName == "CardGachaScene");
			// The account is removed after the gacha scene has loaded, so the server rejects the
			// gacha list request that the button sends.
			host.Server.Store.Accounts.Remove("gacha07");

			Player.Session.Click("NormalGachaBtn");
			GameHost.Until(() => CImagePopup.isVisible);
			Engine.Run(1f);
			// The server's error code reaches ResultCode, and no pull panel is created.
			Assert.Equal(GameServer.Server.ERR_NO_GACHA, CGachaButtonMng.ResultCode);
			Assert.False(CGachaButtonMng.isPopupGacha);
			Assert.Null(Player.Session.Find("PanelPopupPull"));
		}
	}

	[Fact]
	public void AlbumCountsRowsAndCards()
	{
		using (GameHost host = new GameHost())
		{
			host.Register("album01", "pass1234", "album01");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			GameHost.OnMenu();
			// The menu bar must be opened before AlbumBtn can be clicked.
			Player.Session.Click("CMenuBotton");
			Player.Session.Click("AlbumBtn");
			GameHost.Until(() => Application.loadedLevelName == "CardAlbumScene");
			Engine.Run(0.5f);
			CAlbumButtonMng album = UnityEngine.Object.FindObjectOfType<CAlbumButtonMng>();

			// Cards 1-3 at enchant 0 complete the first album (1, 2) but not the second (3, 4 at enchant 1).
			Assert.Equal(" 001 / 002 ", album.uiLabel.text);
			Assert.Equal("Wise Ones", album.albumList.transform.GetChild(0).name);
			Player.Session.Click("CompleteBtn");
			// The count is unchanged by the Complete tab; only the list shown changes.
			Assert.Equal(" 001 / 002 ", album.uiLabel.text);
			Assert.Equal("Village Guards", album.CompltealbumList.transform.GetChild(0).name);
			Player.Session.Click("AllAlbumBtn");
			// The all-albums tab counts cards over every album: 3 of 20.
			Assert.Equal(" 003 / 020 ", album.uiLabel.text);
			Assert.Equal(3, CUserData.Instance.WholeAlbumDic.Count);
		}
	}
}
