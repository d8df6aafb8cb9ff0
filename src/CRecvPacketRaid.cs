using UnityEngine;
using System;

/// <summary>
/// The super boss raid part of CRecvPacket: discovery, the boss's info, joining, the damage report
/// and the result. Damage lists are '#' rows of ranking^picUrl^level^nickname^damage; a raid state
/// is CGlobalvariable.DUNGEON_ENTER_TYPE (0 playing, 1 success, 2 failed).
/// </summary>
public partial class CRecvPacket
{
	// 0&raidIdx&finderNickname; the raid is in the dungeon just played, whose fee a retry pays
	private void SuperBossDetectProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CSuperbossResult.curSBossRaidIdx = Convert.ToInt32(split[1]);
		CSuperbossResult.selDungeonId = CUserData.Instance.dungeonSelectNum;
		CGlobalvariable.SBossFinderNickName = split[2];
		CAppearSuperboss.isAppearSuperBoss = true;
	}

	// 0&bossId&hp&maxHp&remainSeconds&damageList
	private void SuperBossInfoProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		ReadSuperBoss(split, 1);
		ReadDamageList(split[5]);
		CSuperbossResult.isShowSBPlaying = true;
	}

	// 0&gold&bossId&hp&maxHp&remainSeconds
	private void SuperBossJoinProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CUserData.Instance.gold = CUserData.Instance.preGold = Convert.ToInt32(split[1]);
		ReadSuperBoss(split, 2);
		CSelectCard.isSeverSBConnect = true;
	}

	// 0&state&rewardedRanks&damageList
	private void SuperBossBattleEndProcess()
	{
		CBattleMng.isSendResultPacket = false;
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CGlobalvariable.DUNGEON_ENTER_TYPE state = (CGlobalvariable.DUNGEON_ENTER_TYPE)Convert.ToInt32(split[1]);
		CGlobalvariable.maxSbossRewardCnt = Convert.ToInt32(split[2]);
		ReadDamageList(split[3]);
		CGlobalvariable.isBattleWin = state == CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_SUCCESS;
		CSuperbossResult.isShowSBSuccess = state == CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_SUCCESS;
		CSuperbossResult.isShowSBFail = state == CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_FAILED;
	}

	// 0: the raid leaves the dungeon list
	private void SuperBossResultProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		foreach (int key in new System.Collections.Generic.List<int>(CUserData.Instance.superBossData.Keys))
		{
			if (CUserData.Instance.superBossData[key].raidIdx != CSuperbossResult.curSBossRaidIdx)
				continue;
			if (CUserData.Instance.DungeonDataDic.ContainsKey(key))
				CUserData.Instance.DungeonDataDic[key].RemoveSuperBossData(key);
			else
				CUserData.Instance.superBossData.Remove(key);
		}
		CSuperbossResult.isSBpssResult = false;
		// A raid won in battle leaves for the menu, as the damage list's retreat there does.
		if (Application.loadedLevelName.Equals("BattleScene"))
			StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
	}

	/// <summary>
	/// The raid rows of a dungeon list ('#' rows of dungeonId^raidIdx^remainSeconds^state) into
	/// CUserData.superBossData, for the DUNGEON_LIST reply.
	/// </summary>
	public void ReadRaidRows(string field)
	{
		CUserData.Instance.superBossData.Clear();
		foreach (string row in field.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] f = row.Split('^');
			CGlobalvariable.SuperBossData data = new CGlobalvariable.SuperBossData();
			data.raidIdx = Convert.ToInt32(f[1]);
			data.limitTime = Convert.ToInt32(f[2]);
			data.type = (CGlobalvariable.DUNGEON_ENTER_TYPE)Convert.ToInt32(f[3]);
			CUserData.Instance.superBossData[Convert.ToInt32(f[0])] = data;
		}
	}

	// bossId&hp&maxHp&remainSeconds from split[first]: the boss as monster[0]
	private void ReadSuperBoss(string[] split, int first)
	{
		CGlobalvariable.MonsterData boss = new CGlobalvariable.MonsterData();
		boss.monsterLv = 1;
		boss.monsterId = Convert.ToInt32(split[first]);
		boss.monsterHp = Convert.ToSingle(split[first + 1]);
		boss.monsterMaxHp = Convert.ToSingle(split[first + 2]);
		boss.sBossRemainSec = Convert.ToSingle(split[first + 3]);
		CGlobalvariable.monster.Clear();
		CGlobalvariable.monster.Add(boss);
	}

	private void ReadDamageList(string field)
	{
		CSuperbossResult.damageList.Clear();
		foreach (string row in field.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] f = row.Split('^');
			CSuperbossResult.damageList.Add(new CDamageInfo(Convert.ToInt32(f[0]), f[1], Convert.ToInt32(f[2]), f[3], Convert.ToInt32(f[4])));
		}
	}
}
