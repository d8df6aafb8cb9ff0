/*
 * Plays dungeon 1 from the list through floors, chests, a friend contact, battles, giving up,
 * re-entry and continuing after a loss, with the server's floor draws fixed by seeding its
 * DungeonRandom. ToDungeonList clears the walk's statics, registers the player and opens the list;
 * PickAndStart confirms the dungeon, picks cards, seeds the server and presses start, and Enter
 * waits for PreBattleScene. Walk reads the client's walk state, which is compared with the
 * server's account.Dungeon and its Slots, Cleared and FloorId. GiveUp, Leave, EnterAgain and
 * LoseTheBattle are steps shared by several tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DungeonTests
{
	// Floor draws of the server stand-in (one player, dungeon 1): 115090 gives two floors of chests and empty slots (the
	// first floor's chests hold gold, stars, a card and a buff panel), 2 a chest then a monster, 8 (with a second player) a
	// friend contact first.
	internal const int CHEST_FLOORS = 115090, CHEST_THEN_MONSTER = 2, FRIEND_FIRST = 8;

	// A new player at the menu, its web pages closed, then the dungeon list.
	static GameServer.Account ToDungeonList(GameHost host, string id)
	{
		// The walk's statics as a new process has them.
		CProgressDungeon.ObjectIdx = 0;
		CProgressDungeon.isPopupCeck = CProgressDungeon.isPause = CProgressDungeon.isContinueDungeon = false;
		CGlobalvariable.isBattleWin = false;
		host.Register(id, "pass1234", "Walker");
		GameHost.OnMenu();
		Player.Session.Send("CButtonLoad", "OnDungeunClick");
		GameHost.Until(() => Application.loadedLevelName == "DungeonListScene");
		return host.Server.Store.Find(id);
	}

	// Dungeon 1 confirmed, the given cards of the first deck picked, then the start button.
	static void PickAndStart(GameHost host, int seed, params string[] cards)
	{
		// N_4999_N is the row object of dungeon 1, as the list test shows.
		Player.Session.Send("N_4999_N", "DungeonClick");
		Player.Session.Click("BtnConfirm");
		foreach (string card in cards)
		{
			Player.Session.Click(card);
		}
		// Seeded just before start so that the floor drawn for the entry comes from this seed.
		host.Server.DungeonRandom = new System.Random(seed);
		Player.Session.Click("LeftBtn");
	}

	static void Enter(GameHost host, int seed)
	{
		// Cards 1 and 2 of the first deck, which become positions 0 and 1.
		PickAndStart(host, seed, "M_1_1", "M_2_2");
		GameHost.Until(() => Application.loadedLevelName == "PreBattleScene");
	}

	/// <summary>
	/// Short name for the client's walk state.
	/// </summary>
	static CDungeonProcessData Walk
	{
		get { return CDungeonProcessData.Instance; }
	}

	[Fact]
	public void TheListShowsTheOpenDungeonsAndItsTabs()
	{
		using (GameHost host = new GameHost())
		{
			ToDungeonList(host, "dun01");
			Engine.Run(1f);

			// A new player has only dungeon 1 open.
			Assert.Equal(new[] { 1 }, CUserData.Instance.DungeonDataList.Select(d => d.id));
			CGenerateDungeon row = Player.Session.Find("N_4999_N").GetComponent<CGenerateDungeon>();
			Assert.Equal("Forest of Beginnings", row.Dungeon_name.text);
			Assert.Same(row, CUserData.Instance.DungeonDataDic[1]);
			Assert.Equal("dungeon_select_ready", row.ready_Dungeon.spriteName);

			Player.Session.Click("NormalBtn");
			Assert.Equal("dungeon_tap_normal_on", ((CMakeDungeon)Object.FindObjectOfType(typeof(CMakeDungeon))).NormalBtn.normalSprite);
			Player.Session.Click("superBossBtn");
			// The super boss tab is refused with a popup.
			Assert.Equal(Localization.instance.Get("superboss_not_dungeon"), CImagePopup.LabelPopupMsg.text);
			Player.Session.Click("BtnConfirm");
			// Escape goes back to the menu.
			Player.Session.Key("Escape");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		}
	}

	[Fact]
	public void PickingATeamEntersTheFirstFloor()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = ToDungeonList(host, "dun02");
			Enter(host, CHEST_FLOORS);

			Assert.Equal(new[] { 0, 1 }, CUserData.Instance.SelectCardPosition);
			// 101 is the first floor of dungeon 1; of three floors, the boss test reaches 103.
			Assert.Equal(101, account.Dungeon.FloorId);
			Assert.Equal(3, Walk.MaxFloorLength);
			Assert.Equal(1, Walk.currFloor);
			// The client's slot types follow the server's in order.
			Assert.Equal(account.Dungeon.Slots.Select(s => s.Type), Walk.DungeonProcessList);
			GameHost.Until(() => CProgressDungeon.Player_Start);
			Assert.Equal("Forest Path 1F", CDungeonLabel.instance.dungeon_Name.text);
			Assert.Equal(account.Star.ToString(), CDungeonLabel.instance.dungeon_Star.text);
			Player.Session.Click("PauseButton");
			Assert.False(CProgressDungeon.Player_Start);
			// The fast button resumes the walk at double speed.
			Player.Session.Click("FastButton");
			Assert.True(CProgressDungeon.Player_Start);
			Assert.Equal(2f, CGlobalvariable.PRE_BATTLE_SPEED);
			// The speed is static, so it is restored for later tests.
			CGlobalvariable.PRE_BATTLE_SPEED = 1f;
		}
	}

	[Fact]
	public void ATeamPickClosedAndOpenedAgainCountsFromNone()
	{
		using (GameHost host = new GameHost())
		{
			ToDungeonList(host, "dun11");
			Player.Session.Send("N_4999_N", "DungeonClick");
			Player.Session.Click("BtnConfirm");
			Player.Session.Click("M_1_1");
			Player.Session.Click("M_2_2");
			// RightBtn closes the pick without starting.
			Player.Session.Click("RightBtn");
			GameHost.Until(() => !CSelectCard.instance.isVisible);
			Player.Session.Send("N_4999_N", "DungeonClick");
			Player.Session.Click("BtnConfirm");

			// Reopening starts the count from none, out of three.
			Assert.Equal("0 / 3", CSelectCard.instance.MyCardLabel.text);
			Player.Session.Click("M_1_1");
			Player.Session.Click("M_2_2");
			Assert.Equal("2 / 3", CSelectCard.instance.MyCardLabel.text);
			Player.Session.Click("LeftBtn");
			GameHost.Until(() => Application.loadedLevelName == "PreBattleScene");
		}
	}

	[Fact]
	public void ChestsCreditTheirRewardsAndAClearedFloorLeadsToTheNext()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = ToDungeonList(host, "dun03");
			Enter(host, CHEST_FLOORS);
			var first = account.Dungeon.Slots.ToList();
			// A touched card's view stops the walk; closed, it lets the walk go on.
			GameHost.Until(() => CProgressDungeon.Player_Start);
			Player.Session.Click("CMakeBattleCard/cardTemplate(Clone)");
			Assert.False(CProgressDungeon.isCardClick);
			Player.Session.Click("BlackBg");
			// Waits up to 120 seconds for the first floor to be cleared.
			GameHost.Until(() => Walk.currFloor == 2, 120f);

			Assert.Equal(first.Sum(s => s.Gold), Walk.DungeonRewardGold);
			Assert.Equal(first.Sum(s => s.Star), Walk.DungeonRewardStar);
			Assert.Equal(first.Where(s => s.CardId != 0).Select(s => s.CardId), Walk.DungeonRewardCard.Select(c => c.cardID));
			// Each reward card is level 1 with HP of its table con × 5.
			Assert.All(Walk.DungeonRewardCard, c => Assert.Equal((1, CTables.cardtables[c.cardID].con * 5), (c.Level, (int)c.Hp)));
			Assert.Equal(first, account.Dungeon.Cleared);
			// The next floor, 102, is now selected on both sides.
			Assert.Equal("102", CUserData.Instance.dungeonSelectFloor);
			Assert.Equal(102, account.Dungeon.FloorId);
		}
	}

	[Fact]
	public void ClearingTheLastFloorMeetsTheBossAndItsTeamPick()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = ToDungeonList(host, "dun04");
			Enter(host, CHEST_FLOORS);
			// The boss floor's team pick can take up to 240 seconds to come.
			GameHost.Until(() => CSelectCard.instance.isVisible, 240f);

			Assert.True(Walk.DungeonBossCheck);
			Assert.True(account.Dungeon.Boss);
			Assert.Equal("103", CUserData.Instance.dungeonSelectFloor);
			Assert.Equal(account.Dungeon.BossReward.Exp, Walk.DungeonBossCardExp);
			Assert.Equal("ment_2", CSelectCard.instance.MentSprite.spriteName);
		}
	}

	[Fact]
	public void AFriendContactOpensTheFriendsCard()
	{
		using (GameHost host = new GameHost())
		{
			// A second account makes the friend contact of seed 8 possible.
			host.Server.NewAccount("pal01", "pass1234", "Pal");
			ToDungeonList(host, "dun05");
			Enter(host, FRIEND_FIRST);
			GameHost.Until(() => CFriendDetail.instance != null && CFriendDetail.instance.isShowPopUp, 30f);

			Assert.Equal("Pal", CFriendDetail.instance.userNameLabel.text);
			// The friend's leader card is card 1.
			Assert.Equal(1, CFriendDetail.instance.currFriendData.userLeaderCard.cardID);
			Player.Session.Click("CloseButton");
			GameHost.Until(() => CProgressDungeon.Player_Start);
		}
	}

	[Fact]
	public void AMonsterStartsTheBattleWithTheFloorsMonsters()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = ToDungeonList(host, "dun06");
			Enter(host, CHEST_THEN_MONSTER);
			GameHost.Until(() => Application.loadedLevelName == "BattleScene", 60f);

			Assert.Equal(CGlobalvariable.BATTLE_TYPE.NORMAL_MODE, CGlobalvariable.battleType);
			// Slot 1 lists its monsters separated by '#', and each monster id is the first '^'
			// part; the battle gets them in that order.
			Assert.Equal(account.Dungeon.Slots[1].Ids.Split('#').Select(m => int.Parse(m.Split('^')[0])), CGlobalvariable.monster.Select(m => m.monsterId));
		}
	}

	// Give up on the second floor: the give-up list shows.
	static Transform GiveUp()
	{
		// Waits until the second floor has started walking, so that the first floor's rewards are
		// in.
		GameHost.Until(() => Walk.currFloor == 2 && CProgressDungeon.Player_Start, 120f);
		Player.Session.Click("GiveUpBtn");
		Assert.True(Player.Session.Find("GiveUpPanel") != null);
		return Object.FindObjectOfType<CDungeonGiveUpChest>().transform;
	}

	// Leave the give-up list for the menu.
	static void Leave()
	{
		Player.Session.Click("LeaveBtn");
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		Engine.Run(0.5f);
	}

	// Dungeon 1 entered again from the menu, the team picked before kept: the entry popup says expected, and its confirm enters.
	// With cards given, the first popup is cancelled and those cards are clicked before the start.
	static void EnterAgain(GameHost host, string expected, params string[] cards)
	{
		Player.Session.Send("CButtonLoad", "OnDungeunClick");
		GameHost.Until(() => Application.loadedLevelName == "DungeonListScene");
		// Always seeded with the chest floors, whatever the team.
		PickAndStart(host, CHEST_FLOORS);
		if (cards.Length > 0)
		{
			// The first popup is cancelled so that the team can be changed before a second start.
			Player.Session.Click("BtnCancel");
			foreach (string card in cards)
			{
				Player.Session.Click(card);
			}
			Player.Session.Click("LeftBtn");
		}
		Assert.Equal(expected, CImagePopup.LabelPopupMsg.text);
		Player.Session.Click("BtnConfirm");
		GameHost.Until(() => Application.loadedLevelName == "PreBattleScene");
	}

	[Fact]
	public void LeavingReturnsToTheMenuWithTheClearedFloorsRewardsAndASecondEntryTakesTheCouponThenTheFee()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = ToDungeonList(host, "dun07");
			int gold = account.Gold, cards = account.Cards.Count;
			Enter(host, CHEST_FLOORS);
			// The rewards so far: the card, the buff panel, the gold and the stars.
			Transform list = GiveUp();
			var cleared = account.Dungeon.Cleared.ToList();
			Assert.Equal(4, list.childCount);
			// The buff panel's labels include a line with a '+' bonus.
			Assert.Contains(list.GetComponentInChildren<CBuffPanelInven>().uiLabels, l => l.text.Contains("\n+"));
			Assert.Empty(Engine.Exceptions);
			Leave();

			Assert.Null(account.Dungeon);
			// Leaving credits the cleared floor's gold and cards to the server account.
			Assert.Equal(gold + cleared.Sum(s => s.Gold), account.Gold);
			Assert.Equal(cards + cleared.Count(s => s.CardId != 0), account.Cards.Count);
			Assert.Equal(0, Walk.DungeonRewardGold);
			// The menu shows the server's gold.
			Assert.Equal(account.Gold.ToString(), Object.FindObjectOfType<CLabelInit>().goldPoint.text);
			Assert.Equal(account.Cards.Select(c => c.UniqueId), CUserData.Instance.listMyCardData.Select(c => c.uniqueID));

			// Within the reset time: the coupon is offered and taken, then, with none left, the fee in stars.
			EnterAgain(host, string.Format(Localization.instance.Get("item_dungeon_coupon_message"), "Dungeon Coupon", 1), "M_2_2", "M_3_3");
			Assert.Equal(0, account.Items[2003]);
			// The kept team was positions 0 and 1; clicking card 2 drops position 1 and clicking
			// card 3 adds position 2, so the team becomes 0 and 2.
			Assert.Equal(new[] { 0, 2 }, CUserData.Instance.SelectCardPosition);
			GiveUp();
			Leave();
			int stars = account.Star;
			EnterAgain(host, string.Format(Localization.instance.Get("dungeon_error_406"), "Forest of Beginnings", 1));
			// The entry fee in stars is taken.
			Assert.Equal(stars - CTables.dungeonTable[1].fee, account.Star);
		}
	}

	// The battle's loss, as BattleScene ends it: back to the walk, not won.
	static void LoseTheBattle()
	{
		GameHost.Until(() => Application.loadedLevelName == "BattleScene", 60f);
		// Stands for a lost battle, as BattleScene would leave it, without fighting.
		CGlobalvariable.isBattleWin = false;
		Application.LoadLevel("PreBattleScene");
		GameHost.Until(() => Player.Session.Find("FailPanel") != null);
	}

	[Fact]
	public void ContinuingAfterALossTakesStarsAndRollsTheFloorsRewardsBack()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = ToDungeonList(host, "dun08");
			Enter(host, CHEST_THEN_MONSTER);
			int stars = account.Star;
			LoseTheBattle();
			// Only the chest in slot 0 was opened before the monster.
			Assert.Equal(account.Dungeon.Slots[0].Gold, Walk.DungeonRewardGold);
			Assert.NotEqual(0, Walk.DungeonRewardGold);

			Player.Session.Click("ContinueBtn");
			GameHost.Until(() => CProgressDungeon.Player_Start, 30f);

			// The continue fee in stars is taken, and the cache matches the server.
			Assert.Equal(stars - CTables.dungeonTable[1].continue_fee, account.Star);
			Assert.Equal(account.Star, CUserData.Instance.preStar);
			// Continuing rolls back the floor's rewards to zero and restarts at floor 101.
			Assert.Equal(0, Walk.DungeonRewardGold);
			Assert.Equal(1, Walk.currFloor);
			Assert.Equal("101", CUserData.Instance.dungeonSelectFloor);
			// The client's first five entries match the server's types once any 4 is read as 2.
			Assert.Equal(account.Dungeon.Slots.Select(s => s.Type), Walk.DungeonProcessList.Take(5).Select(t => t == 4 ? 2 : t));
		}
	}

	[Fact]
	public void ContinuingWithTooFewStarsShowsLackOfStarAndSendsNothing()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = ToDungeonList(host, "dun09");
			// Set on the server only, after the client has loaded.
			account.Star = 0;
			Enter(host, CHEST_THEN_MONSTER);
			LoseTheBattle();
			var slots = account.Dungeon.Slots.ToList();

			Player.Session.Click("ContinueBtn");
			Assert.Equal(Localization.instance.Get("lackofstar"), CImagePopup.LabelPopupMsg.text);
			Engine.Run(1f);
			Assert.Equal(0, account.Star);
			// The stars and the floor's slots are unchanged on the server.
			Assert.Equal(slots, account.Dungeon.Slots);
		}
	}

	[Fact]
	public void EnteringWithFewerThanTwoOwnCardsShowsThePopupAndSendsNothing()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = ToDungeonList(host, "dun10");
			PickAndStart(host, CHEST_FLOORS, "M_1_1");
			Engine.Run(1f);

			// A single own card gives dungeon_card_enough, and no dungeon is opened.
			Assert.Equal(Localization.instance.Get("dungeon_card_enough"), CImagePopup.LabelPopupMsg.text);
			Assert.Null(account.Dungeon);
			Assert.Equal("DungeonListScene", Application.loadedLevelName);
		}
	}

	[Fact]
	public void ContinuingAtTheBossGivesTheBossRewardsBackWithoutAFloor()
	{
		using (GameHost host = new GameHost())
		{
			host.Start();
			GameServer.Account account = host.Server.NewAccount("rule02", "p", "Boss");
			// The account is made directly on the server and walked by raw requests, with no
			// screens.
			var form = new System.Collections.Generic.Dictionary<string, string> { { "userid", "rule02" }, { "dungeonid", "0001" } };
			// Enter floor 1 and clear two floors, which reaches the boss.
			foreach (string action in new[] { "enterfloor_pre", "enterfloor", "clearfloor_pre", "clearfloor_pre" })
			{
				form["action"] = action;
				CRecvPacket.Instance.recvText = host.Server.Handle(form);
			}
			Assert.True(account.Dungeon.Boss);
			form["action"] = "continuefloor";
			CRecvPacket.Instance.recvText = host.Server.Handle(form);
			CRecvPacket.Instance.curType = PacketType.TYPE.DUNGEON_CONTINUE;
			// Only the continue reply is processed, as a DUNGEON_CONTINUE packet.
			CRecvPacket.Instance.RecvProcess();

			Assert.StartsWith("403&", CRecvPacket.Instance.recvText);
			Assert.True(Walk.DungeonBossCheck);
			// The boss's power comes back from the reply, and the stars match the server with no
			// popup shown.
			Assert.Equal(account.Star, CUserData.Instance.preStar);
			Assert.Equal(account.Dungeon.BossReward.Power, Walk.DungeonBossPower);
			Assert.False(CImagePopup.isVisible);
		}
	}
}
