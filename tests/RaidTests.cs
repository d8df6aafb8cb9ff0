/*
 * Tests super boss raids end to end: a raid found by clearing a boss, a friend joining from the
 * dungeon list for a gold fee, a felled boss and its rank rewards, a raid past its time, and a
 * join refused for lack of gold. Setup mixes the UI with direct server calls: StartRaid creates
 * raids, raid fields are edited in place, and Handle sends raw requests such as endsuperboss.
 * Settle follows each click and fails only on exceptions thrown from the raid classes Ours lists.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

public class RaidTests
{
	const int DUNGEON = 1;
	/// <summary>
	/// Matches stack frames of the form "at Class." for the raid screens, their lists and the super
	/// boss packet reading.
	/// </summary>
	static readonly Regex Ours = new Regex(@"at (CAppearSuperboss|CSuperbossResult|CSboss\w+|CCreate(Damage|Reward)List|CRecvPacket\.(SuperBoss|Read))\.");

	/// <summary>
	/// Registers hero01 and settles on the menu, returning the server's account so tests can set
	/// gold and friends.
	/// </summary>
	static Account Menu(GameHost host)
	{
		host.Register("hero01", "pass1234", "Hero");
		GameHost.OnMenu();
		Settle();
		return host.Server.Store.Find("hero01");
	}

	static void Settle()
	{
		GameHost.Until(() => !CSendPacket.Instance.IsNetProcess);
		Engine.Run(1f);
		// The whole exception text, stack trace included, is searched, so unrelated engine
		// exceptions pass here.
		Assert.DoesNotContain(Engine.Exceptions, e => Ours.IsMatch(e.ToString()));
	}

	static void Load(string scene)
	{
		Application.LoadLevel(scene);
		// Waiting for the loaded level name before settling keeps Settle from running against the
		// previous scene.
		GameHost.Until(() => Application.loadedLevelName == scene);
		Settle();
	}

	static void Click(string name)
	{
		// Fails with the object's name when nothing by that name could be clicked, then settles.
		Assert.True(Player.Session.Click(name), name);
		Settle();
	}

	[Fact]
	public void AFoundRaidAppearsOnTheResultScreenAndStartsItsBattle()
	{
		using (GameHost host = new GameHost())
		{
			// ToBoss plays hero01 into the dungeon's boss battle, leaving the test to wait for its
			// result scene.
			Account hero = BattleTests.ToBoss(host, "hero01");
			// The boss clear's raid draw comes out under the dungeon's super boss ratio.
			host.Server.RaidRandom = new System.Random(14);
			GameHost.Until(() => Application.loadedLevelName == "ResultScene", 180f);
			// The seeded draw makes exactly one raid and one SUPERBOSS broadcast naming the hero
			// and the raid's boss.
			Raid raid = host.Server.Store.Raids.Single();
			Assert.True(CDungeonProcessData.Instance.DungeonSuperBossCheck);
			Broadcast found = host.Server.Store.Broadcasts.Single();
			Assert.Equal(new object[] { Broadcast.SUPERBOSS, hero.Nickname, raid.BossId }, new object[] { found.Type, found.Nickname, found.TargetId });
			Engine.Run(1f);
			Player.Session.Click("AllChestBtn");
			GameHost.Until(() => Player.Session.Find("CResultButton") != null, 30f);
			Player.Session.Click("CResultButton");
			Settle();
			// Leaving the result scene shows the raid's appearance screen, carrying the raid index
			// and the dungeon.
			Assert.True(CAppearSuperboss.isAppearSuperBoss);
			Assert.Equal(raid.Idx, CSuperbossResult.curSBossRaidIdx);
			Assert.Equal(DUNGEON, CSuperbossResult.selDungeonId);
			Assert.Equal("Fighter", CGlobalvariable.SBossFinderNickName);
			Click("SBAppearBtn");
			Assert.Equal(CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE, CGlobalvariable.battleType);
			// The raid battle's monster takes its maximum HP from the raid.
			Assert.Equal(raid.MaxHp, (int)CGlobalvariable.monster[0].monsterMaxHp);
			Assert.True(Player.Session.Click("StartSBattleBtn"));
			GameHost.Until(() => Application.loadedLevelName == "BattleScene");
			// The battle's result request records the hero's damage, and Hp drops by exactly that
			// amount.
			GameHost.Until(() => raid.Damage.ContainsKey("hero01"), 240f);
			Assert.Equal(raid.MaxHp - raid.Damage["hero01"], raid.Hp);
			Assert.Equal(hero.Nickname, CSuperbossResult.damageList.Single().nickName);
			Assert.Empty(Engine.Exceptions);
		}
	}

	// From the menu the dungeon list (its raid rows from the server), then the raid dungeon's row.
	static void DungeonList(GameHost host, Account account)
	{
		// CButtonLoad's dungeon handler loads the list, and Settle lets its raid rows arrive
		// before N_4999_B is clicked.
		Player.Session.Send("CButtonLoad", "OnDungeunClick");
		GameHost.Until(() => Application.loadedLevelName == "DungeonListScene");
		Settle();
		Click("N_4999_B");
	}

	[Fact]
	public void AFriendJoinsARaidFromTheDungeonListWithTheFee()
	{
		using (GameHost host = new GameHost())
		{
			Account finder = host.Server.NewAccount("finder01", "pass1234", "Finder");
			Raid raid = host.Server.StartRaid(finder, DUNGEON);
			// Damage and Hp are changed together so the raid shows 30 damage already dealt by the
			// finder.
			raid.Damage["finder01"] = 30;
			raid.Hp -= 30;
			Account hero = Menu(host);
			hero.Friends.Add("finder01");
			// Gold is set on the server and on both client fields so both sides see the same 300
			// before the fee.
			CUserData.Instance.gold = CUserData.Instance.preGold = hero.Gold = 300;
			DungeonList(host, hero);
			Click("SuperBossEnterBtn");
			CSbossInfo info = Object.FindObjectOfType<CSbossInfo>();
			Assert.Equal((raid.MaxHp - 30) + " / " + raid.MaxHp, info.SBossHpLabel.text);
			Assert.Equal("Finder", Player.Session.Find("_SBossDamageList/1").GetComponent<CSbossDLItem>().Nickname.text);
			Click("SBossAttackBtn");
			Player.Session.Click("LeftBtn");
			Assert.True(Player.Session.Click("BtnConfirm"));
			GameHost.Until(() => Application.loadedLevelName == "BattleScene");
			// Joining costs 100 gold, from 300 to 200.
			Assert.Equal(200, hero.Gold);
			Assert.Equal(CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE, CGlobalvariable.battleType);
			// The battle's monster starts at the raid's remaining HP, not its maximum.
			Assert.Equal(raid.MaxHp - 30, (int)CGlobalvariable.monster[0].monsterHp);
			Assert.Contains("hero01", raid.Players);
			GameHost.Until(() => raid.Damage.ContainsKey("hero01"), 240f);
			Settle();
			Assert.Equal(raid.Damage["hero01"], CGlobalvariable.sBossSumDamage);
			Assert.Equal(raid.MaxHp - 30 - raid.Damage["hero01"], raid.Hp);
			Assert.Equal(2, CSuperbossResult.damageList.Count);
			GameHost.Until(() => Player.Session.Find("createDamageList/2") != null, 30f);
			Assert.Equal("Finder", Player.Session.Find("createDamageList/2").GetComponent<CSbossDLItem>().Nickname.text);
			// After the hero's battle the hero's row is first and the finder's second, and the
			// hero's row shows the damage the server recorded.
			Assert.Equal(raid.Damage["hero01"] + "", Player.Session.Find("createDamageList/1").GetComponent<CSbossDLItem>().Damage.text);
			Assert.Equal("retreat_on", Object.FindObjectOfType<CSuperbossResult>().SBossBtn.normalSprite);
			// Retry opens the card selection, whose start pays the fee again and starts a new raid battle.
			CBattleMng battle = Object.FindObjectOfType<CBattleMng>();
			Assert.True(Player.Session.Click("RetryBtn"));
			Player.Session.Click("LeftBtn");
			Assert.True(Player.Session.Click("BtnConfirm"));
			// The wait is for a new CBattleMng instance because the retry stays in BattleScene;
			// the second fee takes gold to 100.
			GameHost.Until(() => Object.FindObjectOfType<CBattleMng>() != battle);
			Assert.Equal(100, hero.Gold);
			Assert.Equal(raid.Hp, (int)CGlobalvariable.monster[0].monsterHp);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void ABattleThatFellsTheBossShowsTheConfirmThenTheRewardsTakesTheResultAndReturnsToTheMenu()
	{
		using (GameHost host = new GameHost())
		{
			Account hero = Menu(host);
			Raid raid = host.Server.StartRaid(hero, DUNGEON);
			// With Hp at 1 any hit fells the boss, so the battle ends with a win.
			raid.Hp = 1;
			DungeonList(host, hero);
			Click("SuperBossEnterBtn");
			Click("SBossAttackBtn");
			Player.Session.Click("LeftBtn");
			Assert.True(Player.Session.Click("BtnConfirm"));
			GameHost.Until(() => Application.loadedLevelName == "BattleScene");
			GameHost.Until(() => Player.Session.Find("createDamageList/1") != null, 240f);
			Assert.Equal(0, raid.Hp);
			Assert.True(CGlobalvariable.isBattleWin);
			Assert.Equal(CGlobalvariable.sBossSumDamage + "", Player.Session.Find("createDamageList/1").GetComponent<CSbossDLItem>().Damage.text);
			CSuperbossResult result = Object.FindObjectOfType<CSuperbossResult>();
			// A felled boss shows the confirmation button instead of the retreat one.
			Assert.Equal("confirmation_on", result.SBossBtn.normalSprite);
			Click("SBossBtn");
			// The first-ranked row gets four reward boxes.
			Assert.Equal(4, result.SBossRewardList.transform.Find("1").GetComponent<CSbossRewardItem>().RewardBoxs.Count(box => box.enabled));
			Click("RewardBtn");
			// Taking the rewards closes the raid for the hero, mails one RAID_SUCCESS letter and
			// returns to the menu.
			Assert.Contains("hero01", raid.Closed);
			Assert.Single(hero.Mail, l => l.Type == Letter.RAID_SUCCESS);
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Assert.Empty(Engine.Exceptions);
		}
	}

	static string Handle(GameHost host, string action, string userId, Raid raid, int damage = 0)
	{
		// Builds a raw server request with the raid's index and a damage total, 0 by default, and
		// returns the reply text.
		return host.Server.Handle(new System.Collections.Generic.Dictionary<string, string> { { "action", action }, { "userid", userId },
			{ "sbossraididx", raid.Idx.ToString() }, { "totdamage", damage.ToString() } });
	}

	[Fact]
	public void ADefeatedRaidShowsTheDamageListAndTheRewardsByRankThenLeavesTheList()
	{
		using (GameHost host = new GameHost())
		{
			Account finder = host.Server.NewAccount("finder01", "pass1234", "Finder");
			Raid raid = host.Server.StartRaid(finder, DUNGEON);
			Account hero = Menu(host);
			hero.Friends.Add("finder01");
			raid.Players.Add("hero01");
			// The finder deals 40 and the hero deals all remaining Hp, so the raid is defeated
			// before the hero opens the list.
			Handle(host, "endsuperboss", "finder01", raid, 40);
			Handle(host, "endsuperboss", "hero01", raid, raid.Hp);
			DungeonList(host, hero);
			Assert.Equal(2, CSuperbossResult.damageList.Count);
			Assert.True(CGlobalvariable.isBattleWin);
			// The hero's MaxHp - 40 damage is larger, so the hero's row is first and the finder's
			// 40 is second.
			Assert.Equal(raid.MaxHp - 40 + "", Player.Session.Find("createDamageList/1").GetComponent<CSbossDLItem>().Damage.text);
			Assert.Equal("40", Player.Session.Find("createDamageList/2").GetComponent<CSbossDLItem>().Damage.text);
			Click("SBossBtn");
			CSbossRewardItem first = Player.Session.Find("CCreateRewardList/1").GetComponent<CSbossRewardItem>();
			Assert.Equal("Hero", first.Nickname.text);
			Assert.Equal(4, first.RewardBoxs.Count(box => box.enabled));
			Assert.Equal(3, Player.Session.Find("CCreateRewardList/2").GetComponent<CSbossRewardItem>().RewardBoxs.Count(box => box.enabled));
			Click("RewardBtn");
			Assert.False(CSuperbossResult.isSBpssResult);
			Assert.False(CUserData.Instance.superBossData.ContainsKey(DUNGEON));
			// Once the rewards are taken, the server sends no raid rows for the hero.
			Assert.Equal("", host.Server.RaidRows(hero));
			Letter won = hero.Mail.Single(l => l.Type == Letter.RAID_SUCCESS);
			Assert.Equal(4, won.Items.Count);
			Assert.Equal(3, finder.Mail.Single(l => l.Type == Letter.RAID_SUCCESS).Items.Count);
			// The finder also gets a separate reward for finding the raid.
			Assert.Single(finder.Mail, l => l.Type == Letter.RAID_FIND_REWARD);
		}
	}

	[Fact]
	public void ARaidPastItsTimeFailsWithANoticeAndLeavesTheListOnRetreat()
	{
		using (GameHost host = new GameHost())
		{
			Account hero = Menu(host);
			Raid raid = host.Server.StartRaid(hero, DUNGEON);
			Handle(host, "endsuperboss", "hero01", raid, 25);
			// Moving Ends one second into the past makes the raid fail the next time the list is
			// loaded.
			raid.Ends = System.DateTime.UtcNow.AddSeconds(-1);
			DungeonList(host, hero);
			Assert.False(CGlobalvariable.isBattleWin);
			Assert.Equal("25", Player.Session.Find("createDamageList/1").GetComponent<CSbossDLItem>().Damage.text);
			Click("SBossBtn");
			Assert.False(CUserData.Instance.superBossData.ContainsKey(DUNGEON));
			// Retreating removes the failed raid from the store and from the client's super boss
			// data.
			Assert.DoesNotContain(raid, host.Server.Store.Raids);
			// The failure letter's ExtendStr joins the boss name and the dungeon name with a
			// comma.
			Assert.Equal("Ancient Dragon,Forest of Beginnings", hero.Mail.Single(l => l.Type == Letter.RAID_FAIL).ExtendStr);
		}
	}

	[Fact]
	public void JoiningWithTooLittleGoldIsRefusedAndSendsNothing()
	{
		using (GameHost host = new GameHost())
		{
			Raid raid = host.Server.StartRaid(host.Server.NewAccount("finder01", "pass1234", "Finder"), DUNGEON);
			Account hero = Menu(host);
			hero.Friends.Add("finder01");
			// 50 gold is below the 100 per entry the join test charged.
			CUserData.Instance.gold = CUserData.Instance.preGold = hero.Gold = 50;
			DungeonList(host, hero);
			Click("SuperBossEnterBtn");
			Click("SBossAttackBtn");
			Player.Session.Click("LeftBtn");
			// The client refuses with the gold error popup before anything reaches the raid.
			Click("BtnConfirm");
			Assert.Equal(Localization.instance.Get("card_pull_gold_err"), CImagePopup.LabelPopupMsg.text);
			Assert.DoesNotContain("hero01", raid.Players);
			// A direct join request is refused with ERR_LACK_GOLD, and the gold is left at 50.
			Assert.StartsWith(Server.ERR_LACK_GOLD + "&", Handle(host, "joinsuperboss", "hero01", raid));
			Assert.Equal(50, hero.Gold);
		}
	}
}
