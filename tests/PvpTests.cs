/*
 * Drives the colosseum screens end to end through a GameHost that runs the server and the client
 * together. Each test seeds accounts in host.Server.Store, clicks scene objects by name through
 * Player.Session, then checks labels, static client fields and the server's account state. Enter
 * builds the shared starting point: a rival and the player, with an optional hook that edits the
 * player's account before the colosseum loads. Settle follows every click, and Battle and PlayOut
 * chain card selection, the battle and the result scene in the order the scenes expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class PvpTests
{
	// A rival in the store, then a new player on the menu who enters the colosseum.
	static Account Enter(GameHost host, Action<Account> before = null)
	{
		// The rival is created before the player registers, so the first fighter list has someone
		// in it; the hook runs after registration but before CColosseum is clicked, so the
		// colosseum's first load reads the edited values.
		host.Server.NewAccount("rival01", "pass1234", "Rival");
		host.Register("hero01", "pass1234", "Hero");
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		Account account = host.Server.Store.Find("hero01");
		if (before != null)
		{
			before(account);
		}
		// This click bypasses the Click helper because the scene change is awaited on the next
		// line instead of settled in place.
		Player.Session.Click("CColosseum");
		GameHost.Until(() => Application.loadedLevelName == "ColosseumScene");
		// Lets the colosseum's opening requests finish before any test reads its labels.
		Settle();
		return account;
	}

	/// <summary>
	/// Waits until no packet is in flight, then runs the engine for one second so the replies reach
	/// the UI.
	/// </summary>
	static void Settle()
	{
		GameHost.Until(() => !CSendPacket.Instance.IsNetProcess);
		Engine.Run(1f);
		// Only exceptions whose stack trace mentions Pvp fail here; PlayOut checks for any
		// exception at all.
		Assert.DoesNotContain(Engine.Exceptions, e => e.StackTrace != null && e.StackTrace.Contains("Pvp"));
	}

	static void Click(string name)
	{
		// A false return means no object by that name could be clicked; the name is passed as the
		// failure message.
		Assert.True(Player.Session.Click(name), name);
		Settle();
	}

	static string Text(string name)
	{
		return Player.Session.Find(name).GetComponent<UILabel>().text;
	}

	// Picks the first fighter and starts with the deck the card selection shows.
	static void Battle()
	{
		// The first row's button opens the card selection; a popup in between (the coupon
		// confirmation) is confirmed first.
		Click("0/PvpBattleBtn");
		if (CImagePopup.isVisible)
		{
			Click("BtnConfirm");
		}
		// LeftBtn starts the battle with the shown deck; the wait is for BattleScene rather than
		// Settle because the scene changes.
		Player.Session.Click("LeftBtn");
		GameHost.Until(() => Application.loadedLevelName == "BattleScene");
	}

	[Fact]
	public void EnteringShowsTheRecordAndTheCooldown()
	{
		using (GameHost host = new GameHost())
		{
			// The record and cooldown are written to the store before entering, so the labels
			// below come from the colosseum's own request.
			Enter(host, a =>
			{
				a.Pvp.Wins = 3;
				a.Pvp.Losses = 1;
				a.Pvp.Point = 34;
				a.PvpFreeAt = DateTime.UtcNow.AddSeconds(600);
			});
			// 3 wins plus 1 loss gives the 4 matches shown.
			Assert.Equal("4", Text("MatchLabel"));
			Assert.Equal("3", Text("MatchWinLabel"));
			Assert.Equal("1", Text("MatchLoseLabel"));
			Assert.Equal("1", Text("MatchWinPercent"));
			Assert.Equal("34", Text("MtchSumPotin"));
			// The cooldown was set 600 seconds ahead, and the time spent entering only lowers it,
			// hence the 590 to 600 range and the 00:09: prefix.
			Assert.InRange(CPvpMenu.remainTime, 590f, 600f);
			Assert.StartsWith("00:09:", Text("RemainTime"));
			Assert.Equal(2, CGlobalvariable.pvpleague);
		}
	}

	[Fact]
	public void TheFighterListShowsTheLeagueAndRefreshes()
	{
		using (GameHost host = new GameHost())
		{
			Enter(host);
			Click("PvPModeBtn");
			Assert.Equal("Rival", CPvpMenu.pvpInfoList[0].nickName);
			Assert.Equal("Rival", Text("0/NickName"));
			Assert.Equal("Rank -", Text("0/Ranking"));
			Assert.Equal("Ready to battle", Text("0/BattleEnable"));
			Assert.Equal("silver_on", Player.Session.Find("PvpSilverBtn").GetComponent<UIImageButton>().normalSprite);

			// Marking the rival as fighting after the list has loaded means only the silver tab's
			// new request below sees it.
			host.Server.Store.Find("rival01").PvpCurrent = new PvpBattle();
			Click("PvpGoldBtn");
			Assert.Empty(CPvpMenu.pvpInfoList);
			Click("PvpSilverBtn");
			Assert.Equal("In battle", Text("0/BattleEnable"));
			Assert.False(Player.Session.Find("0/PvpBattleBtn").GetComponent<UIImageButton>().enabled);

			// The edited name survives RefreshBtn, so refresh redraws from CPvpMenu.pvpInfoList
			// instead of replacing it.
			CPvpMenu.pvpInfoList[0].nickName = "Kept";
			Click("RefreshBtn");
			Assert.Equal("Kept", Text("0/NickName"));
		}
	}

	[Fact]
	public void AFreeBattlePlaysTheRivalsDeckAndStartsTheCooldown()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host);
			Account rival = host.Server.Store.Find("rival01");
			Click("PvPModeBtn");
			Battle();

			Assert.Equal(CGlobalvariable.BATTLE_TYPE.PVP_MODE, CGlobalvariable.battleType);
			Assert.Equal(account.PvpCurrent.Serial, CGlobalvariable.pvpUniqueId);
			Assert.Equal("rival01", account.PvpCurrent.FighterId);
			Assert.Equal("Rival", CGlobalvariable.EnemyName);
			// The enemy deck always has 9 slots; empty slots are null, and the non-null ones
			// follow the rival's card order.
			Assert.Equal(9, CGlobalvariable.pvpCardData.Count);
			Assert.Equal(rival.Cards.Select(c => c.UniqueId), CGlobalvariable.pvpCardData.Where(c => c != null).Select(c => c.uniqueID));
			// A free battle moves PvpFreeAt to about PVP_COOLDOWN seconds ahead; the 60-second
			// slack covers the time the battle start took.
			Assert.InRange((account.PvpFreeAt - DateTime.UtcNow).TotalSeconds, Server.PVP_COOLDOWN - 60, Server.PVP_COOLDOWN);
		}
	}

	[Fact]
	public void ABattleWithinTheCooldownSpendsACoupon()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host, a =>
			{
				a.PvpFreeAt = DateTime.UtcNow.AddSeconds(600);
				a.Items[Server.PVP_COUPON] = 1;
			});
			CUserData.Instance.ItemDic[Server.PVP_COUPON] = 1;
			int star = account.Star;
			Click("PvPModeBtn");
			Battle();

			Assert.Equal(0, account.Items[Server.PVP_COUPON]);
			Assert.Equal(0, CUserData.Instance.ItemDic[Server.PVP_COUPON]);
			// An unchanged Star count shows the coupon paid for the entry instead of stars.
			Assert.Equal(star, account.Star);
			Assert.NotNull(account.PvpCurrent);
		}
	}

	[Fact]
	public void ABattleWithinTheCooldownWithoutACouponIsRefused()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host, a => a.PvpFreeAt = DateTime.UtcNow.AddSeconds(600));
			Click("PvPModeBtn");
			Click("0/PvpBattleBtn");
			// Without a coupon the client refuses before the card selection opens.
			Assert.Equal("You have no PvP coupons.", CImagePopup.LabelPopupMsg.text);
			Assert.False(CSelectCard.instance.isVisible);

			account.Star = Server.PVP_STAR_PRICE - 1;
			// The server is asked directly to start a paid battle with no item while one star
			// short; it must answer ERR_PVP_NO_STAR and change nothing.
			string reply = host.Server.Handle(new Dictionary<string, string> { { "action", "pvppaystart" }, { "userid", "hero01" },
				{ "fighterid", "rival01" }, { "itemid", "" } });
			Assert.StartsWith(Server.ERR_PVP_NO_STAR + "&", reply);
			Assert.Equal(Server.PVP_STAR_PRICE - 1, account.Star);
			Assert.Null(account.PvpCurrent);
			// A plain pvpstart during the cooldown is refused with ERR_PVP_COOLDOWN; replies start
			// with the error code followed by "&".
			Assert.StartsWith(Server.ERR_PVP_COOLDOWN + "&", host.Server.Handle(new Dictionary<string, string> { { "action", "pvpstart" },
				{ "userid", "hero01" }, { "fighterid", "rival01" } }));
		}
	}

	[Fact]
	public void AFighterAlreadyInBattleSendsThePlayerBackToTheColosseum()
	{
		using (GameHost host = new GameHost())
		{
			Enter(host);
			Click("PvPModeBtn");
			// The rival starts fighting after the list was fetched, so its row still offers a
			// battle, and the start request then fails.
			host.Server.Store.Find("rival01").PvpCurrent = new PvpBattle();
			Click("0/PvpBattleBtn");
			Player.Session.Click("LeftBtn");
			Settle();
			Assert.True(CGlobalvariable.isPvpAlreadyBattle);
			Assert.Equal("This fighter is in a battle now.", CImagePopup.LabelPopupMsg.text);

			// Confirming clears the flag, keeps the player in the colosseum and leaves the fighter
			// list empty.
			Click("BtnConfirm");
			Assert.False(CGlobalvariable.isPvpAlreadyBattle);
			Assert.Equal("ColosseumScene", Application.loadedLevelName);
			Assert.Empty(CPvpMenu.pvpInfoList);
		}
	}

	// The player's cards outfight a new player's, so the battle's draws cannot turn it.
	static void Strong()
	{
		// Only the client's copy of the player's cards is changed, so the server-side deck is
		// untouched.
		foreach (CCardData card in CUserData.Instance.aryCardData.Values)
		{
			card.ATK = card.DEF = card.CON = 5000;
		}
	}

	// The battle plays itself out: CBattleMng sends the result, then ResultScene; its button leaves it.
	static void PlayOut(string back)
	{
		// The battle runs by itself for up to 200 seconds; by the time the result scene shows,
		// isSendResultPacket must be false.
		GameHost.Until(() => Application.loadedLevelName == "ResultScene", 200f);
		Assert.False(CBattleMng.isSendResultPacket);
		Engine.Run(1f);
		// CResultButton leaves the result scene for the scene named by back: the colosseum for
		// PvP, the menu for sparring.
		Player.Session.Click("CResultButton");
		GameHost.Until(() => Application.loadedLevelName == back, 30f);
		Settle();
		// Any engine exception fails here, which is stricter than Settle's Pvp filter.
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AWonBattleCountsForBothSidesMailsTheJoinRewardAndReturnsToTheColosseum()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host, a => a.Pvp.Wins = 4);
			Account rival = host.Server.Store.Find("rival01");
			// The rival's deck panel gives each slot an ATK +5 buff.
			rival.Panels[rival.DeckPanels[0]] = Enumerable.Repeat(1, 9).ToArray();
			int mails = account.Mail.Count;
			Strong();
			Click("PvPModeBtn");
			Battle();
			// Earlier exceptions are cleared so that PlayOut's final check covers only the battle
			// onward.
			Engine.Exceptions.Clear();
			CMonsterDeckMng enemy = UnityEngine.Object.FindObjectOfType<CMonsterDeckMng>();
			GameHost.Until(() => enemy.monsterBattleStat.Count > 0);
			Assert.Equal(rival.Cards.Select(c => c.UniqueId), enemy.monsterBattleStat.Values.Select(m => m.CardUniqueId));
			// Each enemy slot's ATK is the card's own ATK plus the panel's +5.
			Assert.All(enemy.monOriginBattleStat, m => Assert.Equal(CGlobalvariable.pvpCardData[m.Key].ATK + 5, m.Value.ATK));
			PlayOut("ColosseumScene");

			Assert.Equal(5, account.Pvp.Wins);
			// Strong makes the player win by destroying every rival card.
			Assert.Equal(rival.Cards.Select(c => c.UniqueId).OrderBy(i => i), CBattleMng.DestroyECardList.OrderBy(i => i));
			// Points are one win bonus plus one kill bonus per destroyed rival card, added to the
			// seeded 0.
			Assert.Equal(Server.PVP_WIN_POINT + rival.Cards.Count * Server.PVP_KILL_POINT, account.Pvp.Point);
			Assert.Equal("5", Text("MatchWinLabel"));
			Assert.Equal(account.Pvp.Point.ToString(), Text("MtchSumPotin"));
			Assert.Null(account.PvpCurrent);
			Assert.Equal(1, rival.Pvp.Losses);
			Assert.False(rival.PvpRecords.Single().Win);
			Letter reward = account.Mail.Last();
			Assert.Equal(mails + 1, account.Mail.Count);
			Assert.Equal(Letter.PVP_CHAMGA_REWARD, reward.Type);
			// The join reward's ExtendStr is the new win count, 5 after the seeded 4.
			Assert.Equal("5", reward.ExtendStr);
			Assert.Equal("500", reward.Items[0]);
		}
	}

	[Fact]
	public void AStrongerRivalWinsAndTheLossEarnsNoWinPoints()
	{
		using (GameHost host = new GameHost())
		{
			// The rival's stats are raised on the server through the hook, so the deck the battle
			// loads beats the player's.
			Account account = Enter(host, a => host.Server.Store.Find("rival01").Cards.ForEach(c => c.Stat = new[] { 5000, 5000, 0, 5000 }));
			Click("PvPModeBtn");
			Battle();
			PlayOut("ColosseumScene");

			Assert.Equal(1, account.Pvp.Losses);
			// A loss adds no win bonus; only the rival cards the player destroyed earn kill
			// points.
			Assert.Equal(CBattleMng.DestroyECardList.Count * Server.PVP_KILL_POINT, account.Pvp.Point);
			Assert.Equal(1, host.Server.Store.Find("rival01").Pvp.Wins);
			Assert.Equal("1", Text("MatchLoseLabel"));
		}
	}

	[Fact]
	public void SparringFromTheFriendListPlaysTheFriendsDeckAndAWinMailsTheReward()
	{
		using (GameHost host = new GameHost())
		{
			// The friendship is added on both accounts so the rival appears in the player's friend
			// list.
			host.Server.NewAccount("rival01", "pass1234", "Rival").Friends.Add("hero01");
			host.Register("hero01", "pass1234", "Hero");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Account account = host.Server.Store.Find("hero01");
			account.Friends.Add("rival01");
			Strong();
			FriendTests.OpenFriends();
			// The only friend entry's button opens the sparring confirm; LeftBtn then starts the
			// battle as in Battle.
			UICamera.Click(Assert.Single(CUserData.Instance.aryfriendList).imageButton.gameObject);
			Click("BtnConfirm");
			Player.Session.Click("LeftBtn");
			GameHost.Until(() => Application.loadedLevelName == "BattleScene");
			Assert.Equal("Rival", CGlobalvariable.EnemyName);
			Assert.Equal(CGlobalvariable.BATTLE_TYPE.SPARING_MODE, CGlobalvariable.battleType);
			Assert.Equal(host.Server.Store.Find("rival01").Cards.Count, CGlobalvariable.pvpCardData.Count(c => c != null));

			GameHost.Until(() => Application.loadedLevelName == "ResultScene", 200f);
			PlayOut("MenuScene");
			// The sparring reward's ExtendStr is the friend's nickname.
			Assert.Equal("Rival", Assert.Single(account.Mail, m => m.Type == Letter.SPARING_REWARD).ExtendStr);
			// Wins stays 0, so sparring does not count toward the PvP record.
			Assert.Equal(0, account.Pvp.Wins);
		}
	}

	[Fact]
	public void TheRankingTabsOrderTheLeagueByTheirPoints()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host, a =>
			{
				// The two standings order differently on each tab: Today 5 against 3, Point 20
				// against 30, Yesterday 1 against 9.
				a.Pvp = new PvpStanding { Today = 5, Yesterday = 1, Point = 20, Wins = 2, Losses = 2 };
				host.Server.Store.Find("rival01").Pvp = new PvpStanding { Today = 3, Yesterday = 9, Point = 30, Wins = 3 };
			});
			Click("RankingviewBtn");
			Assert.Equal(new[] { "Hero", "Rival" }, CPvpMenu.pvpInfoList.Values.Select(i => i.nickName));
			// The rate is 2 wins out of 4 matches, so 50; the Point column on this tab shows
			// Today's value.
			Assert.Equal("50", Text("0/RateLabel"));
			Assert.Equal("5", Text("0/Point"));
			Assert.Equal("expression box", Player.Session.Find("0/PvpItemBg").GetComponent<UISprite>().spriteName);
			Click("RankingAccrueBtn");
			Assert.Equal(new[] { "Rival", "Hero" }, CPvpMenu.pvpInfoList.Values.Select(i => i.nickName));
			Click("RankingYesterdayBtn");
			Assert.Equal(new[] { 9, 1 }, CPvpMenu.pvpInfoList.Values.Select(i => i.point));
			Click("MyRankingBtn");
			// My ranking keeps both rows, with the player's row second at rank 2.
			Assert.Equal(2, CPvpMenu.pvpInfoList.Count);
			Assert.Equal("2", Text("1/Rank"));
		}
	}

	[Fact]
	public void WithoutARankingMyRankingKeepsTheList()
	{
		using (GameHost host = new GameHost())
		{
			// Only the rival has a win, so the player has no ranking and my ranking leaves the
			// rival's list in place.
			Enter(host, a => host.Server.Store.Find("rival01").Pvp.Wins = 1);
			Click("RankingviewBtn");
			Click("MyRankingBtn");
			Assert.False(CPvpMenu.isNonExistMyRanking);
			Assert.Equal("Rival", Text("0/NickName"));
			Assert.Single(CPvpMenu.pvpInfoList);
		}
	}

	[Fact]
	public void TheSeasonEndKeepsThePreviousRankingAndMailsTheRankReward()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host, a =>
			{
				a.Pvp.Wins = 1;
				a.Pvp.Point = 10;
			});
			// EndPvpSeason is called straight on the server; the previous-ranking tab then shows
			// the ended season with the player at rank 1.
			host.Server.EndPvpSeason();
			Click("PreRankingviewBtn");
			Assert.Equal("Hero", Text("0/NickName"));
			Assert.Equal("1", Text("0/Rank"));
			Assert.Equal(0, account.Pvp.Wins);
			Letter reward = account.Mail.Last();
			Assert.Equal(Letter.PVP_RANK_REWARD, reward.Type);
			Assert.Equal("1", reward.ExtendStr);
			// The rank reward matches the first row of the silver reward table checked in the last
			// test.
			Assert.Equal("2500", reward.Items[0]);
		}
	}

	[Fact]
	public void TheRecordListsTheBattlesFought()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host);
			// The record is added straight to the account, with league 2 and a fixed time, so the
			// row's text can be checked exactly.
			account.PvpRecords.Add(new PvpBattle { FighterId = "rival01", League = 2, Win = true, Time = new DateTime(2026, 1, 2, 3, 4, 0) });
			Click("RecordViewBtn");
			Assert.Equal("Rival", Text("0/NickName"));
			// The battle time is shown as year-month-day and 24-hour hour:minute.
			Assert.Equal("2026-01-02 03:04", Text("0/BattleTime"));
			Assert.Equal("record_win", Player.Session.Find("0/Result").GetComponent<UISprite>().spriteName);
			Click("RecordGoldBtn");
			Assert.Empty(CPvpMenu.pvpInfoList);
		}
	}

	[Fact]
	public void TheRewardTabsShowTheTableRowsAndTheCloseLeaves()
	{
		using (GameHost host = new GameHost())
		{
			Enter(host);
			Click("RewardViewBtn");
			Click("BtnWinRateReward");
			Assert.Equal("1th place or above", Text("RewardItem0/TxtStandard"));
			Click("BtnWinRateSilverReward");
			Assert.StartsWith("[FFFFFF]1. 2500[FFD339]Gold", Text("RewardItem0/TxtDetailLeftReward"));
			// The reward panel's alpha is 1 while it shows, and RewardBtn hides it by setting
			// alpha to 0.
			Assert.Equal(1f, Player.Session.Find("ColRewardAlpha").GetComponent<UIPanelAlpha>().alpha);
			Click("RewardBtn");
			Assert.Equal(0f, Player.Session.Find("ColRewardAlpha").GetComponent<UIPanelAlpha>().alpha);

			Click("CloseCollMenuBtn");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		}
	}
}
