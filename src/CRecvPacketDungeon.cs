using UnityEngine;
using System;

/// <summary>
/// The dungeon replies of CRecvPacket: the dungeon list, the entry, the floor clear and the leave. The
/// floor records themselves are read by DungeonContinueFloor, the leave by DungeonLeaveProcess.
/// </summary>
public partial class CRecvPacket
{
	// 0&dungeons&superBosses; dungeons '#', each id^limitTime^openType^eventLimitTime^couponId^own^event(0|1)^new(0|1)^quest(0|1);
	// superBosses as ReadRaidRows reads them
	private void DungeonListProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CUserData user = CUserData.Instance;
		user.DungeonDataList.Clear();
		foreach (string record in Records(split[1], '#'))
		{
			int[] v = Array.ConvertAll(record.Split('^'), Convert.ToInt32);
			CDungeonData dungeon = new CDungeonData(v[0], v[1], v[2], v[3], v[4], v[5]);
			dungeon.IsEventDungeon = v[6] != 0;
			dungeon.IsNewDungeon = v[7] != 0;
			dungeon.IsQuestCheck = v[8] != 0;
			user.DungeonDataList.Add(dungeon);
		}

		ReadRaidRows(split[2]);

		StartCoroutine(CUtil.AsyncLoadLevel("DungeonListScene"));
	}

	// 0&star: the entry is paid; the first floor is asked for.
	private void DungeonEnterPreProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CUserData.Instance.star = CUserData.Instance.preStar = Convert.ToInt32(split[1]);
		CSendPacket.Instance.AddPacketDatas("action", "enterfloor");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("dungeonid", string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum));
		CSendPacket.Instance.AddPacketDatas("floorid", CUserData.Instance.dungeonSelectFloor);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.DUNGEON_ENTER_FLOOR, true);
	}

	// The floor record, as DungeonContinueFloor reads it; success lets CSelectCard load the walk.
	private void DungeonEnterProcess()
	{
		DungeonContinueFloor();
		if (recvText.Split('&')[0] == "0")
		{
			CSelectCard.isServerConnect = true;
		}
	}

	// 0&credit (as ReadCredit reads it): the run's rewards reach the player's data and the labels, then
	// DungeonLeaveProcess returns to the menu.
	private void DungeonLeaveCreditProcess()
	{
		string[] split = recvText.Split('&');
		if (split[0] == "0")
		{
			ReadCredit(split);
			CUserData.Instance.preGold = CUserData.Instance.gold;
			CUserData.Instance.preStar = CUserData.Instance.star;
		}
		DungeonLeaveProcess();
	}
}
