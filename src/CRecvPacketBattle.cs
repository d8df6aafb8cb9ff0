using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The battle result part of CRecvPacket: the dungeon boss clear, which credits the dungeon's
/// rewards and opens the result screen.
/// </summary>
public partial class CRecvPacket
{
	// 0&gold&star&level&power&needPower&superBoss(Y|N)&cards ('#' card records)
	private void BossClearProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CUserData user = CUserData.Instance;
		user.gold = Convert.ToInt32(split[1]);
		user.star = Convert.ToInt32(split[2]);
		user.preLevel = user.userLv;
		user.userLv = Convert.ToInt32(split[3]);
		long power = Convert.ToInt64(split[4]);
		user.increasePower = (int)(power - user.currentPower);
		user.currentPower = power;
		user.needPower = Convert.ToInt64(split[5]);
		CDungeonProcessData.Instance.DungeonSuperBossCheck = split[6] == "Y";
		foreach (string record in Records(split[7], '#'))
		{
			CCardData card = ParseCard(record.Split('^'));
			user.listCardData[user.listCardData.IndexOf(user.aryCardData[card.uniqueID])] = card;
			user.listMyCardData[user.listMyCardData.IndexOf(user.aryMyCardData[card.uniqueID])] = card;
			user.aryCardData[card.uniqueID] = user.aryMyCardData[card.uniqueID] = card;
		}
		StartCoroutine(CUtil.AsyncLoadLevel("ResultScene"));
	}
}
