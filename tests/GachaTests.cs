using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GachaTests
{
	// A registered player, the account changed on the server, logged in again and in the gacha scene with a popup open.
	static GameServer.Account OpenGacha(GameHost host, string id, bool rare, Action<GameServer.Account> change)
	{
		host.Register(id, "pass1234", id);
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		GameServer.Account account = host.Server.Store.Find(id);
		change(account);
		host.Start();
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		ClosePages();
		Player.Session.Send("CButtonLoad", "OnCardPullClick");
		GameHost.Until(() => Application.loadedLevelName == "CardGachaScene");
		Player.Session.Send("CGachaButtonMng", rare ? "OnClickRareGacha" : "OnClickNormalGacha");
		GameHost.Until(() => CGachaButtonMng.isPopupGacha);
		Assert.Equal(0, CGachaButtonMng.ResultCode);
		return account;
	}

	// The menu's web pages (notice, attendance) closed as their close button does.
	static void ClosePages()
	{
		Engine.Run(1f);
		while (WebMediator.IsVisible())
		{
			WebMediator.PostMessage("/close");
			Engine.Run(1f);
		}
	}

	static string Popup(bool rare)
	{
		return rare ? "PanelPopupRarePull" : "PanelPopupPull";
	}

	// Draws and waits until the reveal has shown the first card.
	static CGenerateCard Draw(bool rare, string method, params string[] popupButtons)
	{
		Player.Session.Send(Popup(rare), method);
		foreach (string button in popupButtons)
		{
			GameHost.Until(() => CImagePopup.isVisible);
			Player.Session.Click(button);
		}
		CGenerateCard card = GameObject.Find(Popup(rare)).GetComponent<CPopUpCardPull>().gachaCard;
		GameHost.Until(() => CPopUpCardPull.gachaUniqueId.Count > 0 && card.gameObject.activeSelf && card.uniqueID == CPopUpCardPull.gachaUniqueId[0]);
		return card;
	}

	static void AssertNewCards(GameServer.Account account, int count)
	{
		Assert.Equal(count, CPopUpCardPull.gachaUniqueId.Count);
		foreach (int uid in CPopUpCardPull.gachaUniqueId)
		{
			Assert.True(CUserData.Instance.aryCardData[uid].IsNew);
			Assert.Contains(account.Cards, c => c.UniqueId == uid && c.CardId == CUserData.Instance.aryCardData[uid].cardID);
		}
	}

	[Fact]
	public void GoldDrawsGiveOneAndTenNewCards()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = OpenGacha(host, "gacha01", false, a => { a.Gold = 2000; a.Items[2001] = 0; });

			CGenerateCard shown = Draw(false, "OnCardPullClick");
			Assert.True(shown.NewCard.enabled);
			AssertNewCards(account, 1);
			Assert.Equal(1900, CUserData.Instance.preGold);
			Assert.Equal(1900, account.Gold);

			GameHost.Until(() => GameObject.Find("PanelPopupPull").GetComponent<CPopUpCardPull>().BackBtn.activeSelf);
			Draw(false, "OnManyCardPullClick");
			AssertNewCards(account, 10);
			Assert.Equal(900, account.Gold);
			Assert.Equal(900, CUserData.Instance.preGold);
			Assert.Equal(14, account.Cards.Count);
			Assert.Equal(14, CUserData.Instance.listCardData.Count);

			// Back in the menu, the new-card badge lights.
			GameHost.Until(() => GameObject.Find("PanelPopupPull").GetComponent<CPopUpCardPull>().BackBtn.activeSelf, 600f);
			Player.Session.Send("PanelPopupPull", "OnCloseClick");
			GameHost.Until(() => !CGachaButtonMng.isPopupGacha);
			Player.Session.Send("CMenuBotton", "MoveToMenu");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Assert.NotNull(Player.Session.Find("OtherMenuMng"));
			Player.Session.Send("CNewCardMng", "OnClickOtherMenu");
			Engine.Run(1f);
			Assert.Equal("m_newcard_off", CNewCardMng.instance.NewCardBtn.normalSprite);
		}
	}
}
