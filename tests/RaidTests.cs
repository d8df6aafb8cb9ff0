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
			CUserData.Instance.dungeonSelectNum = DUNGEON;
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
}
