/*
 * Checks the quest list, the completed-quest panel on the menu, the roulette's free, paid and
 * ticket spins, and the dungeon list's quest markers through a GameHost running server and client
 * together. Menu registers an account, waits for the menu and returns the account the server
 * holds, so a test can change it or read it after acting in the UI. Spin expects the roulette
 * scene and does one spin from start to close.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests
{
	static GameServer.Account Menu(GameHost host, string id)
	{
		// The nickname is "N" plus the id, which the roulette test later finds on the shop page.
		host.Register(id, "pass1234", "N" + id);
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		GameHost.OnMenu();
		return host.Server.Store.Find(id);
	}

	static void Spin()
	{
		GameHost.Until(() => Application.loadedLevelName == "RouletteScene");
		Player.Session.Click("StartBtn");
		// The Roulettepanel object appears once the spin result is shown, and only then can
		// CloseBtn be clicked.
		GameHost.Until(() => Player.Session.Find("Roulettepanel") != null);
		Player.Session.Click("CloseBtn");
	}

	[Fact]
	public void QuestListStartsTheQuestsTheLevelMeetsAndLoadsQuestScene()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Menu(host, "quest01");
			Player.Session.Click("questIcon");
			GameHost.Until(() => Application.loadedLevelName == "QuestScene");

			// A new account's level starts quests 1, 3 and 4; opening the list clears QuestNew.
			Assert.Equal(new[] { 1, 3, 4 }, account.Quests.Keys);
			Assert.False(account.QuestNew);
			Assert.False(CGlobalvariable.isQuestCheck);
			Assert.Equal(0, CGlobalvariable.SuccessQuest);
		}
	}

	[Fact]
	public void QuestCompletedByPlayingIsClaimedFromTheMenuPanel()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Menu(host, "quest02");
			Player.Session.Click("Roulett");
			// One roulette spin completes quests 3 and 4, so the quest scene then counts 2
			// successes.
			Spin();
			Player.Session.Click("ReturnBtn");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Player.Session.Click("questIcon");
			GameHost.Until(() => Application.loadedLevelName == "QuestScene");
			Assert.Equal(2, CGlobalvariable.SuccessQuest);

			// The way back through the menu bar is the menu's own.
			Application.LoadLevel("MenuScene");
			Player.Session.Send("CNewCardMng", "OnClickOtherMenu");
			GameHost.Until(() => CNewCardMng.instance.SussesQuestIcon.normalSprite == "m_complatequest_off");
			Player.Session.Click("SussesQuestIcon");
			Assert.True(CSuccessQuestMng.instance.isVisable);

			// Quest 4 is hidden: clicking it opens a popup showing its name and does not claim it.
			Player.Session.Click("Quest0004/uiEvenetListener");
			Assert.True(CHiddendQuestPopUp.instance.isVisible);
			Assert.Equal("Fortune Smiles", CHiddendQuestPopUp.instance.nameLabel.text);
			Player.Session.Click("CHiddendQuestPopUp/CloseButton");
			Assert.False(CHiddendQuestPopUp.instance.isVisible);

			Player.Session.Click("Quest0003/uiEvenetListener");
			Assert.Contains("Try the roulette once.", CSuccessQuestPopUp.instance.commentLabel.text);
			// Clicking the popup claims quest 3: it leaves the client dictionary and the panel,
			// the count drops to 1, and the server mails one item.
			Player.Session.Click("CSuccessQuestPopUp");
			GameHost.Until(() => !CSuccessQuestPopUp.instance.isVisible);
			Assert.False(CUserData.Instance.questSuccessDic.ContainsKey(3));
			Assert.Null(Player.Session.Find("Quest0003"));
			Assert.Equal(1, CGlobalvariable.SuccessQuest);
			Assert.Contains(3, account.QuestsClaimed);
			GameServer.Letter reward = account.Mail.Single(l => l.Type == GameServer.Letter.QUEST_REWARD);
			Assert.Equal("3", reward.ExtendStr);
			Assert.Equal(new List<string> { "2006" }, reward.Items);

			Player.Session.Click("CSuccessQuestMng");
			GameHost.Until(() => !CSuccessQuestMng.instance.isVisable);
			// Closing the panel leaves only the unclaimed quest 4 in the success list.
			Assert.Equal(new List<int> { 4 }, CUserData.Instance.questSuccessList);
		}
	}

	[Fact]
	public void RouletteSpinsFreeOnceThenForStarsThenSendsToTheShop()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Menu(host, "roul01");
			account.Star = 150;
			// Restarting the host makes the client load the new 150 stars before the roulette is
			// opened.
			host.Start();
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			GameHost.OnMenu();
			Player.Session.Click("Roulett");
			GameHost.Until(() => Application.loadedLevelName == "RouletteScene");
			Assert.Equal("N", CGlobalvariable.onedayroulette);
			Spin();
			// The first spin of the day is free, so Star only gains the prize's star amount at
			// index 1 of its RoulettePrizes row.
			Assert.Equal(150 + GameServer.Server.RoulettePrizes[CGlobalvariable.rouletteproduct][1], account.Star);

			int stars = account.Star;
			Player.Session.Click("StartBtn");
			// The second spin asks to pay; confirming costs 100 stars, and the client's star, gold
			// and prize item counts must match the server's.
			Assert.Equal(Localization.instance.Get("roulette_error_203"), CImagePopup.LabelPopupMsg.text);
			Player.Session.Click("BtnConfirm");
			GameHost.Until(() => Player.Session.Find("Roulettepanel") != null);
			int[] prize = GameServer.Server.RoulettePrizes[CGlobalvariable.rouletteproduct];
			Assert.Equal(stars - 100 + prize[1], account.Star);
			Assert.Equal(account.Star, CUserData.Instance.preStar);
			Assert.Equal(account.Gold, CUserData.Instance.gold);
			// Index 2 of a prize row is an item id, and 0 means the prize has no item.
			if (prize[2] != 0)
			{
				Assert.Equal(account.Items[prize[2]], CUserData.Instance.ItemDic[prize[2]]);
			}
			Player.Session.Click("CloseBtn");

			// The third spin lacks stars: the refusal popup's confirm opens the shop page, which
			// lists the nickname and the current star balance, and no stars are taken.
			Player.Session.Click("StartBtn");
			Player.Session.Click("BtnConfirm");
			Assert.Equal(Localization.instance.Get("lackofstar"), CImagePopup.LabelPopupMsg.text);
			Player.Session.Click("BtnConfirm");
			Assert.True(WebMediator.IsVisible());
			Assert.Contains("Nroul01: " + account.Star + " stars", WebMediator.Page.Lines);
			Assert.Equal(stars - 100 + prize[1], account.Star);
			GameHost.ClosePages();
			Player.Session.Click("ReturnBtn");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		}
	}

	[Fact]
	public void TheDungeonListMarksTheDungeonAStartedQuestNeedsUntilItIsDone()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Menu(host, "quest04");
			Player.Session.Send("CButtonLoad", "OnDungeunClick");
			GameHost.Until(() => Application.loadedLevelName == "DungeonListScene");
			Assert.True(CUserData.Instance.DungeonDataDic[1].QuestSprite.enabled);
			// Ending dungeon 1 as a quest event is sent straight to the server; reloading the
			// dungeon list should then clear its marker.
			host.Server.QuestEvent(account, GameServer.Server.QUEST_END_DUNGEON, 1);
			Application.LoadLevel("MenuScene");
			Player.Session.Send("CButtonLoad", "OnDungeunClick");
			// The list is reopened from the menu, so the wait also covers its request before the
			// marker is read.
			GameHost.Until(() => Application.loadedLevelName == "DungeonListScene" && !CSendPacket.Instance.IsNetProcess);
			Engine.Run(0.5f);
			Assert.False(CUserData.Instance.DungeonDataDic[1].QuestSprite.enabled);
		}
	}

	[Fact]
	public void AfterTheDailySpinATicketPaysASpinAndWithoutOneTheSpinIsRefused()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Menu(host, "roul02");
			// One roulette point serves as a ticket for the spin after the free daily one.
			account.RoulettePoints = 1;
			Player.Session.Click("rouletteButton");
			Spin();
			int stars = account.Star;
			Spin();
			// The ticket is spent instead of stars, so Star only gains the prize.
			Assert.Equal(0, account.RoulettePoints);
			Assert.Equal(stars + GameServer.Server.RoulettePrizes[CGlobalvariable.rouletteproduct][1], account.Star);

			Player.Session.Click("StartBtn");
			// With no ticket left, the next spin asks to pay with the same popup as the star
			// payment.
			Assert.Equal(Localization.instance.Get("roulette_error_203"), CImagePopup.LabelPopupMsg.text);
		}
	}
}
