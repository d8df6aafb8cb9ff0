using UnityEngine;
using System;

/// <summary>
/// The PvP part of CRecvPacket: entering the colosseum, its lists (fighters, rankings, record), and the start and
/// result of a PvP or sparring battle. A list reply lets the colosseum build its panel again (isSendPvpPacket).
/// Each row begins with a card record as LOGIN has it (27 '^' fields), then the row's own fields.
/// </summary>
public partial class CRecvPacket
{
	private const int CARD_FIELDS = 27;
	private const int ERR_PVP_IN_BATTLE = 132;

	// 0&league&matches&wins&losses&ranking&points&remainSeconds&gold&star&level
	private void PvpEnterProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CUserData user = CUserData.Instance;
		CGlobalvariable.pvpleague = Convert.ToInt32(split[1]);
		CPvpRecordInfo.match = Convert.ToInt32(split[2]);
		CPvpRecordInfo.matchWin = Convert.ToInt32(split[3]);
		CPvpRecordInfo.matchLose = Convert.ToInt32(split[4]);
		CPvpRecordInfo.matchRanking = Convert.ToInt32(split[5]);
		CPvpRecordInfo.matchSumPotin = Convert.ToInt32(split[6]);
		CPvpMenu.remainTime = Convert.ToSingle(split[7]);
		user.gold = user.preGold = Convert.ToInt32(split[8]);
		user.star = user.preStar = Convert.ToInt32(split[9]);
		user.userLv = user.preLevel = Convert.ToInt32(split[10]);
		StartCoroutine(CUtil.AsyncLoadLevel("ColosseumScene"));
	}

	// 0&fighters; '#' each card^userid^nickname^level^ranking^battleEnable
	private void PvpFightersProcess()
	{
		PvpListProcess(delegate(CCardData card, string[] f)
		{
			return new CPvPInfo(Convert.ToInt32(f[2]), f[0], f[1], Convert.ToInt32(f[3]), Convert.ToInt32(f[4]), card,
				0, 0, 0, 0, 0, 0, string.Empty, false);
		}, 1);
	}

	// 0&found(Y|N)&rows; '#' each card^userid^nickname^level^rank^winRate^points^seasonPoints^wins^losses.
	// N answers a request for the player's own ranking when it has none.
	private void PvpRankingProcess()
	{
		string[] split = recvText.Split('&');
		if (split.Length > 1 && split[0] == "0" && split[1] == "N")
		{
			CPvpMenu.isNonExistMyRanking = true;
			CPvpMenu.isSendPvpPacket = false;
			return;
		}
		PvpListProcess(delegate(CCardData card, string[] f)
		{
			int[] v = Array.ConvertAll(f, delegate(string x) { int n; Int32.TryParse(x, out n); return n; });
			return new CPvPInfo(v[2], f[0], f[1], 0, 0, card, v[3], v[5], v[6], v[7], v[8], v[4], string.Empty, false);
		}, 2);
	}

	// 0&rows; '#' each card^userid^nickname^level^ranking^time^win(1|0)
	private void PvpRecordProcess()
	{
		PvpListProcess(delegate(CCardData card, string[] f)
		{
			return new CPvPInfo(Convert.ToInt32(f[2]), f[0], f[1], 0, 0, card, Convert.ToInt32(f[3]), 0, 0, 0, 0, 0, f[4],
				f[5] == "1");
		}, 1);
	}

	// Fills pvpInfoList from the rows field, keyed by the row's place; f holds the fields after the card.
	private void PvpListProcess(Func<CCardData, string[], CPvPInfo> row, int rowsField)
	{
		CPvpMenu.isSendPvpPacket = false;
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CPvpMenu.pvpInfoList.Clear();
		foreach (string record in Records(split[rowsField], '#'))
		{
			string[] fields = record.Split('^');
			CCardData card = ParseCard(fields);
			string[] rest = new string[fields.Length - CARD_FIELDS];
			Array.Copy(fields, CARD_FIELDS, rest, 0, rest.Length);
			CPvpMenu.pvpInfoList.Add(CPvpMenu.pvpInfoList.Count, row(card, rest));
		}
	}

	// PVP_START, PVP_PAYSTAR, PVP_SPARING_START: 0&serial&coupons&star&panel&deck; panel 9 '^' buffs; deck '#' 9 slots,
	// each "0" or a card record. 132: the fighter is in a battle; its popup's confirm enters the colosseum again.
	private void PvpStartProcess()
	{
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		if (recv != 0)
		{
			CGlobalvariable.isPvpAlreadyBattle = recv == ERR_PVP_IN_BATTLE;
			ErrorProcess(recv);
			return;
		}

		CUserData user = CUserData.Instance;
		CGlobalvariable.pvpUniqueId = Convert.ToUInt64(split[1]);
		user.ItemDic[2006] = Convert.ToInt32(split[2]);
		user.star = user.preStar = Convert.ToInt32(split[3]);
		int[] buff = Array.ConvertAll(split[4].Split('^'), Convert.ToInt32);
		CGlobalvariable.pvpPanelData = new CPanelData(buff[0], buff[1], buff[2], buff[3], buff[4], buff[5], buff[6], buff[7], buff[8]);
		CGlobalvariable.pvpCardData.Clear();
		foreach (string slot in split[5].Split('#'))
		{
			CGlobalvariable.pvpCardData.Add(slot == "0" ? null : ParseCard(slot.Split('^')));
		}
		CGlobalvariable.battleType = curType == PacketType.TYPE.PVP_SPARING_START ? CGlobalvariable.BATTLE_TYPE.SPARING_MODE : CGlobalvariable.BATTLE_TYPE.PVP_MODE;
		CGlobalvariable.isPvpAlreadyBattle = false;
		StartCoroutine(CUtil.AsyncLoadLevel("BattleScene"));
	}

	// PvP: 0&matches&wins&losses&ranking&points; sparring: 0
	private void PvpResultProcess()
	{
		CBattleMng.isSendResultPacket = false;
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		if (split.Length > 5)
		{
			CPvpRecordInfo.match = Convert.ToInt32(split[1]);
			CPvpRecordInfo.matchWin = Convert.ToInt32(split[2]);
			CPvpRecordInfo.matchLose = Convert.ToInt32(split[3]);
			CPvpRecordInfo.matchRanking = Convert.ToInt32(split[4]);
			CPvpRecordInfo.matchSumPotin = Convert.ToInt32(split[5]);
		}
	}
}
