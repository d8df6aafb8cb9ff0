/*
 * Handles the quest replies and the roulette replies. QuestListProcess reuses QuestStateProcess
 * and loads the quest scene only when the status is 0. Roulette entry stores the player's points
 * before loading its scene. A spin stores its prize, points, gold, star and item counts, then
 * raises rouletteGo.
 */
using UnityEngine;
using System;

/// <summary>
/// The quest and roulette replies of CRecvPacket.
/// </summary>
public partial class CRecvPacket
{
	// 0&newQuest(Y|N)&completedIds('^')
	private void QuestListProcess()
	{
		// The scene loads only after the quest state is stored.
		if (QuestStateProcess())
		{
			StartCoroutine(CUtil.AsyncLoadLevel("QuestScene"));
		}
	}

	// 0&newQuest(Y|N)&completedIds('^')
	private bool QuestStateProcess()
	{
		// Returns false after showing the error so that QuestListProcess knows not to load the
		// scene.
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
			return false;
		}
		CGlobalvariable.isQuestCheck = split[1] == "Y";
		CUserData.Instance.questSuccessList.Clear();
		foreach (string id in Records(split[2], '^'))
		{
			CUserData.Instance.questSuccessList.Add(Convert.ToInt32(id));
		}
		// For example, completed ids "3^7^12" give a count of 3, and an empty field gives 0.
		CGlobalvariable.SuccessQuest = CUserData.Instance.questSuccessList.Count;
		return true;
	}

	// 0: the reward is in the mail box
	private void QuestSuccessProcess()
	{
		int recv = Convert.ToInt32(recvText.Split('&')[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
		}
	}

	// 0&roulettePoints&dailySpinUsed(Y|N)
	private void RouletteEnterProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		CGlobalvariable.roulettepoint = Convert.ToInt32(split[1]);
		// Kept as the raw "Y" or "N" string.
		CGlobalvariable.onedayroulette = split[2];
		StartCoroutine(CUtil.AsyncLoadLevel("RouletteScene"));
	}

	// 0&prizeCode&roulettePoints&dailySpinUsed(Y|N)&gold&star&items('#' itemId^count)
	private void RouletteStartProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		CGlobalvariable.rouletteproduct = split[1];
		CGlobalvariable.roulettepoint = Convert.ToInt32(split[2]);
		CGlobalvariable.onedayroulette = split[3];
		CUserData.Instance.gold = CUserData.Instance.preGold = Convert.ToInt32(split[4]);
		CUserData.Instance.star = CUserData.Instance.preStar = Convert.ToInt32(split[5]);
		SetItems(split[6]);
		CGlobalvariable.rouletteGo = true;
	}

	/// <summary>
	/// Updates or adds counts without clearing first, so items missing from the field keep their
	/// old counts.
	/// </summary>
	private static void SetItems(string field)
	{
		foreach (string record in Records(field, '#'))
		{
			string[] fields = record.Split('^');
			CUserData.Instance.ItemDic[Convert.ToInt32(fields[0])] = Convert.ToInt32(fields[1]);
		}
	}
}
