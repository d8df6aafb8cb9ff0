using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

public class RaidTests
{
	const int DUNGEON = 1;
	static readonly Regex Ours = new Regex(@"at (CAppearSuperboss|CSuperbossResult|CSboss\w+|CCreate(Damage|Reward)List|CRecvPacket\.(SuperBoss|Read))\.");

	static Account Menu(GameHost host, string id = "hero01", string nickname = "Hero")
	{
		host.Register(id, "pass1234", nickname);
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		// The player closes the web pages the menu opens.
		Engine.Run(1f);
		while (WebMediator.IsVisible())
		{
			WebMediator.PostMessage("/close");
			Engine.Run(1f);
		}
		Settle();
		return host.Server.Store.Find(id);
	}

	static void Settle()
	{
		GameHost.Until(() => !CSendPacket.Instance.IsNetProcess);
		Engine.Run(1f);
		Assert.DoesNotContain(Engine.Exceptions, e => Ours.IsMatch(e.ToString()));
	}

	static void Load(string scene)
	{
		Application.LoadLevel(scene);
		GameHost.Until(() => Application.loadedLevelName == scene);
		Settle();
	}

	static void Click(string name)
	{
		Assert.True(Player.Session.Click(name), name);
		Settle();
	}

	[Fact]
	public void AFoundRaidAppearsOnTheResultScreenAndStartsItsBattle()
	{
		using (GameHost host = new GameHost())
		{
			Raid raid = host.Server.StartRaid(Menu(host), DUNGEON);
			// As the dungeon's boss battle leaves them, its entry having drawn the raid.
			CUserData.Instance.dungeonSelectNum = DUNGEON;
			CGlobalvariable.battleType = CGlobalvariable.BATTLE_TYPE.BOSS_MODE;
			CDungeonProcessData.Instance.DungeonSuperBossCheck = true;
			Load("ResultScene");
			Player.Session.Send("CResultChest", "ButtonClick");
			Settle();
			Assert.True(CAppearSuperboss.isAppearSuperBoss);
			Assert.Equal(raid.Idx, CSuperbossResult.curSBossRaidIdx);
			Assert.Equal("Hero", CGlobalvariable.SBossFinderNickName);
			Click("SBAppearBtn");
			Assert.Equal(CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE, CGlobalvariable.battleType);
			Assert.Equal(raid.MaxHp, (int)CGlobalvariable.monster[0].monsterMaxHp);
			Assert.True(Player.Session.Click("StartSBattleBtn"));
			GameHost.Until(() => Application.loadedLevelName == "BattleScene");
		}
	}

	// The dungeon list as DUNGEON_LIST would leave it (the dungeon owned, the raid rows the server lists) with the dungeon's
	// row as CMakeDungeon makes it, then the row's click.
	static void DungeonList(GameHost host, Account account)
	{
		CUserData.Instance.DungeonDataList.Clear();
		CUserData.Instance.DungeonDataList.Add(new CDungeonData(DUNGEON, 0, 0, 0, 0, 1));
		CRecvPacket.Instance.ReadRaidRows(host.Server.RaidRows(account));
		Load("DungeonListScene");
		CGenerateDungeon row = Engine.AddSceneObject("DungeonRow", typeof(CGenerateDungeon)).GetComponent<CGenerateDungeon>();
		row.transform.parent = Object.FindObjectOfType<CMakeDungeon>().transform;
		row.TimeBar.foreground = row.TimeBar.transform;
		row.GenerateDungeon(DUNGEON);
		CUserData.Instance.DungeonDataDic[DUNGEON] = row;
		row.SendMessage("DungeonClick");
		Settle();
	}

	[Fact]
	public void AFriendJoinsARaidFromTheDungeonListWithTheFee()
	{
		using (GameHost host = new GameHost())
		{
			Account finder = host.Server.NewAccount("finder01", "pass1234", "Finder");
			Raid raid = host.Server.StartRaid(finder, DUNGEON);
			raid.Damage["finder01"] = 30;
			raid.Hp -= 30;
			Account hero = Menu(host);
			hero.Friends.Add("finder01");
			CUserData.Instance.gold = CUserData.Instance.preGold = hero.Gold = 300;
			DungeonList(host, hero);
			Player.Session.Send("CDungeonSelect", "OnSuperBossClick");
			Settle();
			CSbossInfo info = Object.FindObjectOfType<CSbossInfo>();
			Assert.Equal((raid.MaxHp - 30) + " / " + raid.MaxHp, info.SBossHpLabel.text);
			Assert.Equal("Finder", Player.Session.Find("_SBossDamageList/1").GetComponent<CSbossDLItem>().Nickname.text);
			Click("SBossAttackBtn");
			Player.Session.Send("CSelectCard", "OnClickDungeonStart");
			Assert.True(Player.Session.Click("BtnConfirm"));
			GameHost.Until(() => Application.loadedLevelName == "BattleScene");
			Assert.Equal(200, hero.Gold);
			Assert.Equal(CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE, CGlobalvariable.battleType);
			Assert.Equal(raid.MaxHp - 30, (int)CGlobalvariable.monster[0].monsterHp);
			Assert.Contains("hero01", raid.Players);
		}
	}
}
