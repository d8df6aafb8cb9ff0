using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The battle result part of CRecvPacket: the dungeon boss clear, which credits the dungeon's
/// rewards and opens the result screen, and the credit of a run that the leave reply carries too.
/// </summary>
public partial class CRecvPacket
{
	// 0&credit (see ReadCredit)&superBoss(Y|N)
	private void BossClearProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		ReadCredit(split);
		CDungeonProcessData.Instance.DungeonSuperBossCheck = split[12] == "Y";
		StartCoroutine(CUtil.AsyncLoadLevel("ResultScene"));
	}

	// Fields 1-11 of a run's end: gold&star&level&power&needPower&maxCardCount&maxFriendCardCount&maxPanelCount&friendCount
	// &cards&panels; cards '#' the cards given exp and the new ones, as at login; panels '#' the new buff panels, as at login.
	// A level gained is shown by the menu's level-up popup. The new cards and panels are marked as new.
	private void ReadCredit(string[] split)
	{
		CUserData user = CUserData.Instance;
		user.gold = Convert.ToInt32(split[1]);
		user.star = Convert.ToInt32(split[2]);
		user.preLevel = user.userLv;
		user.userLv = Convert.ToInt32(split[3]);
		CButtonLoad.CheckQuestPopUp |= user.userLv > user.preLevel;
		long power = Convert.ToInt64(split[4]);
		user.increasePower = (int)(power - user.currentPower);
		user.currentPower = power;
		user.needPower = Convert.ToInt64(split[5]);
		user.maxCardCount = Convert.ToInt32(split[6]);
		user.maxFriendCardCount = Convert.ToInt32(split[7]);
		user.maxPannelCount = Convert.ToInt32(split[8]);
		user.friendCount = Convert.ToInt32(split[9]);
		HashSet<int> held = new HashSet<int>(user.aryCardData.Keys);
		foreach (CCardData card in PutCards(split[10]))
		{
			card.IsNew = !held.Contains(card.uniqueID);
		}
		foreach (CPanelData panel in PutPanels(split[11]))
		{
			panel.IsNewPanel = true;
		}
	}
}
