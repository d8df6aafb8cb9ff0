using UnityEngine;
using System;

/// <summary>
/// The card replies: stat points, stat reset and buff panel deletion.
/// </summary>
public partial class CRecvPacket
{
	// 0&card (27 '^' fields, as at login)
	private void CardStatDivisionProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		UpdateCardStat(ParseCard(split[1].Split('^')));
	}

	// 0&card (27 '^' fields, as at login)
	private void StatResetProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		CStatSetting.statCardData = UpdateCardStat(ParseCard(split[1].Split('^')));
		CStatReset statReset = FindObjectOfType(typeof(CStatReset)) as CStatReset;
		if (statReset != null)
		{
			statReset.OnStatResetCompleted();
		}
	}

	// 0
	private void DeleteBuffPanelProcess()
	{
		int recv = Convert.ToInt32(recvText.Split('&')[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
			return;
		}
		CDeleteBuffPanel.isSuccessDel = true;
	}

	/// The player's card of the record takes the record's stats and points; returns that card.
	private static CCardData UpdateCardStat(CCardData from)
	{
		CCardData card = CUserData.Instance.aryMyCardData.ContainsKey(from.uniqueID) ? CUserData.Instance.aryMyCardData[from.uniqueID] : CUserData.Instance.aryCardData[from.uniqueID];
		card.ATK = from.ATK;
		card.DEF = from.DEF;
		card.DEX = from.DEX;
		card.CON = from.CON;
		card.Hp = from.Hp;
		card.MaxHp = from.MaxHp;
		card.StatusPoint = from.StatusPoint;
		return card;
	}
}
