/*
 * Battle tests that drive a GameHost client through the menu, dungeon list and card picks into a
 * battle with ToBattle or ToBoss. Some tests then let the game run until a scene change and
 * compare the outcome with the server's account and CUserData. Others set CBattleCommon's stats
 * and private fields by reflection and call one rule method directly. Server draws are pinned by
 * replacing DungeonRandom and RaidRandom with seeded System.Random instances, and battle draws by
 * seeding UnityEngine.Random. The tests that let the game run end by asserting that
 * Engine.Exceptions is empty, and the last test talks to a bare GameServer.Server with no client.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// A new player at the dungeon's first monster (floor draw 2: a chest then a monster), in BattleScene; wounded cards
	// have 1 HP and 1 ATK.
	internal static GameServer.Account ToBattle(GameHost host, string id, bool wounded = false, int seed = 2, string scene = "BattleScene")
	{
		// These are static, so they keep their values between tests in one process; they are
		// cleared before a new run starts.
		CProgressDungeon.ObjectIdx = 0;
		CProgressDungeon.isPopupCeck = CProgressDungeon.isPause = CProgressDungeon.isContinueDungeon = false;
		CGlobalvariable.isBattleWin = false;
		host.Register(id, "pass1234", "Fighter");
		GameHost.OnMenu();
		Player.Session.Send("CButtonLoad", "OnDungeunClick");
		GameHost.Until(() => Application.loadedLevelName == "DungeonListScene");
		Player.Session.Send("N_4999_N", "DungeonClick");
		Player.Session.Click("BtnConfirm");
		Player.Session.Click("M_1_1");
		Player.Session.Click("M_2_2");
		// The wounding is applied after the card picks but before LeftBtn, so the lowered values
		// are in place before the battle is entered.
		foreach (CCardData card in wounded ? CUserData.Instance.aryCardData.Values.ToArray() : new CCardData[0])
		{
			card.Hp = 1;
			card.ATK = 1;
		}
		// Seeding DungeonRandom right before LeftBtn fixes the floors the walk meets, so a given
		// seed gives the same first encounter run after run.
		host.Server.DungeonRandom = new System.Random(seed);
		Player.Session.Click("LeftBtn");
		GameHost.Until(() => Application.loadedLevelName == "PreBattleScene", 30f);
		// The scene argument lets ToBoss stop at PreBattleScene instead of waiting for a battle.
		GameHost.Until(() => Application.loadedLevelName == scene, 80f);
		// Exceptions raised while getting here are dropped, so each test's final Assert.Empty
		// covers only what happens afterwards.
		Engine.Exceptions.Clear();
		return host.Server.Store.Find(id);
	}

	// A new player at the dungeon's boss (floor draws of chests only), the boss battle started with the first two cards.
	internal static GameServer.Account ToBoss(GameHost host, string id)
	{
		GameServer.Account account = ToBattle(host, id, false, DungeonTests.CHEST_FLOORS, "PreBattleScene");
		GameHost.Until(() => CProgressDungeon.Player_Start, 30f);
		// This polls until the server account's dungeon is at its boss and the card selection is
		// visible.
		GameHost.Until(() => account.Dungeon.Boss && CSelectCard.instance.isVisible, 240f);
		Player.Session.Click("M_1_1");
		Player.Session.Click("M_2_2");
		Player.Session.Click("CenterBtn");
		GameHost.Until(() => Application.loadedLevelName == "BattleScene", 60f);
		// This confirms that the battle entered is a boss battle, not an ordinary one.
		Assert.Equal(CGlobalvariable.BATTLE_TYPE.BOSS_MODE, CGlobalvariable.battleType);
		Engine.Exceptions.Clear();
		return account;
	}

	[Fact]
	public void ABattleAgainstTheFirstMonsterIsWonAndTheWalkGoesOn()
	{
		using (GameHost host = new GameHost())
		{
			ToBattle(host, "bat01");
			CMyDeckMng deck = Object.FindObjectOfType<CMyDeckMng>();
			CMonsterDeckMng monsters = deck.GetComponent<CMonsterDeckMng>();
			// Reaching PreBattleScene again means the battle has ended.
			GameHost.Until(() => Application.loadedLevelName == "PreBattleScene", 120f);

			Assert.True(CGlobalvariable.isBattleWin);
			Assert.All(monsters.monsterBattleStat.Values, m => Assert.Equal(0f, m.HP));
			Assert.Contains(deck.myBattleStat.Values, c => c.HP > 0);
			foreach (CBattleStat card in deck.myBattleStat.Values)
			{
				CCardData data = CUserData.Instance.aryCardData[card.CardUniqueId];
				// Stored card HP is the battle HP scaled back to the card's own maximum. For
				// example, 40 of 80 battle HP with MaxHp 50 must read 25, checked to 3 decimal
				// places.
				Assert.Equal(card.HP * data.MaxHp / card.MAXHP, data.Hp, 3);
			}
			// The test also waits for Player_Start before checking exceptions, so errors on the
			// way back into the walk are caught too.
			GameHost.Until(() => CProgressDungeon.Player_Start, 30f);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void WoundedCardsLoseTheBattleAndTheWalkOffersGiveUpOrContinue()
	{
		using (GameHost host = new GameHost())
		{
			// With wounded set, every card enters with 1 HP and 1 ATK.
			ToBattle(host, "bat02", true);
			CMyDeckMng deck = Object.FindObjectOfType<CMyDeckMng>();
			GameHost.Until(() => Application.loadedLevelName == "PreBattleScene", 120f);

			Assert.False(CGlobalvariable.isBattleWin);
			Assert.All(deck.myBattleStat.Values, c => Assert.Equal(0f, c.HP));
			// Both the battle stats and the stored card data must be at 0 HP, so the loss has to
			// be written back to CUserData.
			Assert.All(deck.myBattleStat.Values, c => Assert.Equal(0f, CUserData.Instance.aryCardData[c.CardUniqueId].Hp));
			GameHost.Until(() => Player.Session.Find("FailPanel") != null);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void TheBossWonSendsTheClearAndTheResultSceneOpensItsChests()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = ToBoss(host, "bat03");
			// The raid draw comes out past the dungeon's super boss ratio: no super boss is found here.
			host.Server.RaidRandom = new System.Random(0);
			// One power short of level 2, and a level 2 panel in the first chest.
			account.Power = host.Server.PowerAtLevel(2) - 1;
			// The first cleared floor's reward is overwritten with a level-2 panel layout and the
			// account's first card id, so the run hands out values the test chose.
			account.Dungeon.Cleared[0].PanelLevel = 2;
			account.Dungeon.Cleared[0].Panel = new[] { 0, 1, 0, 0, 0, 0, 3, 0, 0 };
			account.Dungeon.Cleared[0].CardId = account.Cards[0].CardId;
			// These are copied before the clear because Dungeon is null afterwards and the cards,
			// panels and gold change.
			int gold = account.Gold, level = account.Level;
			var held = account.Cards.Select(c => c.UniqueId).ToList();
			var panels = account.Panels.Keys.ToList();
			var rewards = account.Dungeon.Cleared.Concat(new[] { account.Dungeon.BossReward }).ToList();
			GameHost.Until(() => Application.loadedLevelName == "ResultScene", 180f);

			Assert.Null(account.Dungeon);
			// Gold rises by exactly the summed gold of every cleared floor plus the boss reward.
			Assert.Equal(gold + rewards.Sum(s => s.Gold), account.Gold);
			Assert.Equal(account.Gold, CUserData.Instance.gold);
			Assert.Equal(account.Level, CUserData.Instance.userLv);
			Assert.Equal(level, CUserData.Instance.preLevel);
			Assert.NotEmpty(account.DungeonCards);
			// Each card that went into the dungeon must show the server's exp in the client data.
			Assert.All(account.DungeonCards, id => Assert.Equal(account.Cards.First(c => c.UniqueId == id).Exp, CUserData.Instance.aryCardData[id].Exp));
			// Sequence equality, so both client card collections must list the server's cards in
			// the same order.
			Assert.Equal(account.Cards.Select(c => c.UniqueId), CUserData.Instance.listMyCardData.Select(c => c.uniqueID));
			Assert.Equal(account.Cards.Select(c => c.UniqueId), CUserData.Instance.aryCardData.Keys);
			// Panels are compared as "key:values" strings, so keys and slot contents must match
			// entry by entry and in order.
			Assert.Equal(account.Panels.Select(p => p.Key + ":" + string.Join(",", p.Value)),
				CUserData.Instance.aryBuffPanelData.Select(p => p.Key + ":" + string.Join(",", p.Value.listPanelBuff)));
			// The run's new card and panel are marked as new; a card that only gained exp is not.
			Assert.All(CUserData.Instance.aryBuffPanelData, p => Assert.Equal(!panels.Contains(p.Key), p.Value.IsNewPanel));
			// At least one card must be new, so the per-card check below cannot pass on an empty
			// set of new cards.
			Assert.Contains(CUserData.Instance.aryCardData.Values, c => c.IsNew);
			Assert.All(CUserData.Instance.aryCardData.Values, c => Assert.Equal(!held.Contains(c.uniqueID), c.IsNew));
			// The engine is advanced before the chest container is inspected.
			Engine.Run(1f);
			Transform chests = Object.FindObjectOfType<CResultChest>().transform;
			Assert.NotEqual(0, chests.childCount);
			Assert.NotNull(chests.GetComponentInChildren<CBuffPanelInven>());
			Player.Session.Click("AllChestBtn");
			GameHost.Until(() => Player.Session.Find("CResultButton") != null, 30f);
			// After all chests are open, the result's previous gold and star equal the account's
			// final values.
			Assert.Equal(account.Gold, CUserData.Instance.preGold);
			Assert.Equal(account.Star, CUserData.Instance.preStar);
			Player.Session.Click("CResultButton");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene", 30f);
			// The level gained: the popup shows the growth table's maxima of levels 1 and 2.
			GameHost.Until(() => CUserLVUpPopup.instance != null && CUserLVUpPopup.instance.isVisable);
			CUserLVUpPopup popup = CUserLVUpPopup.instance;
			// Labels are read as previous then current pairs: level, card count, friend count and
			// a third maximum.
			Assert.Equal(new[] { "Level 1", "Level 2", "30", "35", "10", "11", "5", "6" }, new[] { popup.prevUserLvLabel, popup.userLvLabel,
				popup.preCardCountLabel, popup.currCardCountLabel, popup.preFriendCountLabel, popup.currFriendCountLabel, popup.preFMaxCardLabel,
				popup.currFMaxCardLabel }.Select(l => l.text));
			Assert.Empty(Engine.Exceptions);
		}
	}

	// Once the chests are open, a card of the result's list opens the card view with that card; its buttons show once it has
	// faded in, the flip turns its card, the stat button opens the status popup, where a point spent on ATK is confirmed to the
	// server; BlackBg closes the view.
	[Fact]
	public void AResultCardOpensItsViewWhichTurnsAndCloses()
	{
		using (GameHost host = new GameHost())
		{
			ToBoss(host, "bat06");
			// The raid draw is seeded the same way as in the boss clear test.
			host.Server.RaidRandom = new System.Random(0);
			GameHost.Until(() => Application.loadedLevelName == "ResultScene", 180f);
			Engine.Run(1f);
			Player.Session.Click("AllChestBtn");
			GameHost.Until(() => Player.Session.Find("CResultButton") != null, 30f);
			CResultCard result = CResultCard.instance;
			// The card's id is read before the click, so the view can be checked to show that same
			// card.
			int id = Player.Session.Find("cardTemplate(Clone)").GetComponentInChildren<CGenerateCard>().uniqueID;
			Player.Session.Click("cardTemplate(Clone)");
			Assert.True(result.CardInfoPanel.activeSelf);
			Assert.Equal(id, result.generateCard.uniqueID);
			// The buttons appear only after the fade-in, so the test polls for up to 5 seconds
			// instead of asserting at once.
			GameHost.Until(() => result.Flip_Button.gameObject.activeInHierarchy, 5f);
			Assert.True(result.healingBtn.activeInHierarchy && result.StatPointBtn.activeInHierarchy);
			Player.Session.Click("Flip_Button");
			Assert.True(result.generateCard.CardBackface.activeSelf);
			// ATK and unspent points are taken before the popup opens, to compare after the
			// confirm.
			int atk = CUserData.Instance.aryCardData[id].ATK, points = CUserData.Instance.aryCardData[id].StatusPoint;
			Player.Session.Click("StatPointBtn");
			Assert.True(CCardStatusMng.instance.isVisable);
			Player.Session.Click("ATK_P_Btn");
			Player.Session.Click("BtnIdentify");
			GameHost.Until(() => !CCardStatusMng.instance.isVisable, 10f);
			// One point is moved: ATK rises by one and unspent points fall by one, read from
			// client data after the popup has closed.
			Assert.Equal(atk + 1, CUserData.Instance.aryCardData[id].ATK);
			Assert.Equal(points - 1, CUserData.Instance.aryCardData[id].StatusPoint);
			// Reopened, the popup holds no copy of the card; its auto build answers as CardInventory's does.
			Player.Session.Click("StatPointBtn");
			Assert.Null(CCardStatusMng.instance.GetComponentInChildren<CGenerateCard>());
			Player.Session.Input("Popup List", "plist_ATK_type");
			Player.Session.Click("BtnAutoDivision");
			// The message shown must be the localized status_enough_err text.
			Assert.Equal(Localization.instance.Get("status_enough_err"), CImagePopup.LabelPopupMsg.text);
			// This closes the message, then the status popup, then the card view, in that order.
			Player.Session.Click("BtnConfirm");
			Player.Session.Click("BtnStatCancel");
			Player.Session.Click("BlackBg");
			GameHost.Until(() => !result.CardInfoPanel.activeSelf, 5f);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void TheSpeedButtonCyclesItsGearsAndTheBattleRunsFaster()
	{
		using (GameHost host = new GameHost())
		{
			ToBattle(host, "bat04");
			UISprite gear = Object.FindObjectOfType<CSpeedUp>().GearSprite;
			// Four clicks go through 2, 5, 10 and back to 1.3. Each gear must be both the current
			// Time.timeScale and the stored BattleSpeed preference.
			foreach (float speed in new[] { 2f, 5f, 10f, 1.3f })
			{
				Player.Session.Click("SpeedUpBtn");
				Assert.Equal(speed, Time.timeScale);
				Assert.Equal(speed, PlayerPrefs.GetFloat("BattleSpeed"));
			}
			Assert.Equal("choice_bt_1speed", gear.spriteName);
			Player.Session.Click("SpeedUpBtn");
			Player.Session.Click("SpeedUpBtn");
			// Two more clicks leave the speed at 5, not the maximum, and the battle is then played
			// to a win at that speed.
			Assert.True(CSpeedUp.isMaxSpeed == false && CGlobalvariable.BATTLE_SPEED == 5f);
			GameHost.Until(() => Application.loadedLevelName == "PreBattleScene", 120f);
			Assert.True(CGlobalvariable.isBattleWin);
			Assert.Empty(Engine.Exceptions);
			// BATTLE_SPEED is static, so it is set back to 1.3 for any test that runs later in the
			// same process.
			CGlobalvariable.BATTLE_SPEED = 1.3f;
		}
	}

	// The battle's own damage and dodge rules on a battle's CBattleCommon, attacker 0 against target 0, with a seeded Random.
	static object Call(CBattleCommon c, string method, params object[] args)
	{
		// Both public and non-public instance methods are searched, so private rule methods can be
		// invoked.
		return typeof(CBattleCommon).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(c, args);
	}

	static void Set(CBattleCommon c, string field, object value)
	{
		// The named field must be a non-public instance field, since only those flags are
		// searched.
		typeof(CBattleCommon).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(c, value);
	}

	static CBattleStat Stat(float atk, float def, float dex, float critical)
	{
		// The four arguments fill the first three constructor slots and the last one; every other
		// slot is a fixed value.
		return new CBattleStat(atk, def, dex, 100, 100, 10, 1, 0, 0, 0, 0, 0, 0, 0, 0, critical);
	}

	[Fact]
	public void DamageCriticalsAndDodgesFollowTheStats()
	{
		using (GameHost host = new GameHost())
		{
			ToBattle(host, "bat05");
			CBattleCommon c = Object.FindObjectOfType<CBattleCommon>();
			// The seed makes the critical rolls and dodges below repeat on every run.
			Random.seed = 7;
			Set(c, "isNormalAttack", true);
			Set(c, "lockonType", CGlobalvariable.LOCKON_TYPE.ENEMY_LOCK);
			// An all-zero targetIndex points every slot at target 0, matching attacker 0 set just
			// below.
			Set(c, "targetIndex", new int[9]);
			Set(c, "attackIndex", 0);
			bool[] critical = (bool[])typeof(CBattleCommon).GetField("isDefeatCritical", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(c);
			c.enemyBattleStat[0] = Stat(10, 40, 0, 0);

			c.commonBattleStat[0] = Stat(100, 0, 10, -1);
			for (int i = 0; i < 50; i++)
			{
				// The flag is cleared before each call, so a true afterwards can only come from
				// that call.
				critical[0] = false;
				float damage = (float)Call(c, "DamageAndCriCalculate", 0);
				// A normal hit must land in 68 to 92 (80 ± 15%). A critical must land in 72.25 to
				// 132.25 (100 with two ±15% factors).
				Assert.InRange(damage, critical[0] ? 100 * 0.85f * 0.85f : 80 * 0.85f, critical[0] ? 100 * 1.15f * 1.15f : 80 * 1.15f);
			}
			c.commonBattleStat[0] = Stat(100, 0, 10, 100);
			critical[0] = false;
			Assert.InRange((float)Call(c, "DamageAndCriCalculate", 0), 100 * 0.85f * 0.85f, 100 * 1.15f * 1.15f);
			// With the critical stat at 100, this single call must be a critical.
			Assert.True(critical[0]);

			// Against 0 dex, none of 50 tries may dodge. Against dex 1000, 110 to 170 of 200 tries
			// (55% to 85%) must dodge.
			Assert.Equal(0, Enumerable.Range(0, 50).Count(i => (bool)Call(c, "AvoidCalculate", 0)));
			c.enemyBattleStat[0] = Stat(10, 40, 1000, 0);
			int dodges = Enumerable.Range(0, 200).Count(i => (bool)Call(c, "AvoidCalculate", 0));
			Assert.InRange(dodges, 110, 170);
			// avoid is static, so it is reset before the next test runs in the same process.
			CBattleCommon.avoid = false;
		}
	}

	[Fact]
	public void ASideWhoseLivingCardsAllSleepEndsItsTurn()
	{
		using (GameHost host = new GameHost())
		{
			ToBattle(host, "bat06");
			CBattleCommon c = Object.FindObjectOfType<CBattleCommon>();
			CMyDeckMng deck = Object.FindObjectOfType<CMyDeckMng>();
			deck.IsMyTurnAttack = true;
			c.commonBattleStat.Clear();
			c.commonBattleStat[0] = Stat(10, 10, 10, 0);
			c.commonBattleStat[1] = Stat(10, 10, 10, 0);
			c.myTurnSkip.Clear();
			// It is the player's turn with two cards in commonBattleStat, and only card 0 is
			// listed in myTurnSkip.
			c.myTurnSkip[0] = new GameObject("Sleep0");

			// With one of two cards skipping, the turn goes on.
			Assert.False((bool)Call(c, "IsEndTurn"));
			c.myTurnSkip[1] = new GameObject("Sleep1");
			// With both cards skipping, the turn ends and the monsters' attack flag is set.
			Assert.True((bool)Call(c, "IsEndTurn"));
			Assert.True(deck.GetComponent<CMonsterDeckMng>().IsMonsterAttack);
		}
	}

	[Fact]
	public void ADebuffOnAMonsterWearsOffOnItsLastTurn()
	{
		using (GameHost host = new GameHost())
		{
			ToBattle(host, "bat07");
			CBattleCommon c = Object.FindObjectOfType<CBattleCommon>();
			Object.FindObjectOfType<CMyDeckMng>().IsMyTurnAttack = true;
			CBattleStat monster = c.enemyBattleStat[0] = Stat(20, 10, 10, 0);
			CBattleStat debuff = Stat(-5, 0, 0, 0);
			monster.AddBuffData(debuff);
			c.BuffStat.Add(debuff);
			// The removal record expires two turns on from turnCount and points at the debuff just
			// added, the last entry of BuffStat.
			c.removeBuffs.Add(new CRemoveBuff { remainTurn = c.turnCount + 2, removeBuffIndex = c.BuffStat.Count - 1 });

			// After one call the debuff still holds (20 − 5 = 15 ATK). After a second call, ATK is
			// back to 20.
			Call(c, "RemoveBuffOrDebuff");
			Assert.Equal(15f, monster.ATK);
			Call(c, "RemoveBuffOrDebuff");
			Assert.Equal(20f, monster.ATK);
		}
	}

	[Fact]
	public void AClearBeforeTheBossIsRefusedAndCreditsNothing()
	{
		// This uses a bare server with no client, calling Handle with form dictionaries.
		GameServer.Server server = new GameServer.Server();
		GameServer.Account account = server.NewAccount("rule09", "p", "Rules");
		var form = new System.Collections.Generic.Dictionary<string, string> { { "userid", "rule09" }, { "dungeonid", "0001" } };
		form["action"] = "enterfloor_pre";
		server.Handle(form);
		form["action"] = "enterfloor";
		// After the pre-enter and enter actions, the account has a dungeon in progress, which the
		// NotNull below confirms.
		server.Handle(form);
		int gold = account.Gold;
		form["action"] = "clearboss";

		// The reply must start with "100&", gold must be unchanged and the dungeon must stay open.
		Assert.StartsWith("100&", server.Handle(form));
		Assert.Equal(gold, account.Gold);
		Assert.NotNull(account.Dungeon);
	}
}
