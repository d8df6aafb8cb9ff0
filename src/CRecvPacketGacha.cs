/*
 * Reads the gacha and album replies, each split on '&' with result 0 meaning success. The list
 * reply stores its code in CGachaButtonMng.ResultCode even on error; the open and album replies
 * stop when Fields() returns null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The replies of the card gacha and the card album.
/// </summary>
public partial class CRecvPacket
{
	// 0&gachaId1^gachaId2[^hiddenCouponGachaId]&price1^price2
	private void GachaListProcess()
	{
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		if (recv == 0)
		{
			CPopUpCardPull.gachaIds.Clear();
			CPopUpCardPull.gachaIds.AddRange(split[1].Split('^'));
			CPopUpCardPull.gachaPoint.Clear();
			// A price that is not numeric makes Convert.ToInt32 throw FormatException.
			CPopUpCardPull.gachaPoint.AddRange(Array.ConvertAll(split[2].Split('^'), Convert.ToInt32));
		}
		else
		{
			ErrorProcess(recv);
		}
		CGachaButtonMng.ResultCode = recv;
	}

	// 0&gold&star&cards ('#' card records as LOGIN has them)
	private void GachaOpenProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CUserData user = CUserData.Instance;
		user.gold = user.preGold = Convert.ToInt32(split[1]);
		user.star = user.preStar = Convert.ToInt32(split[2]);
		foreach (CCardData card in PutCards(split[3]))
		{
			// Every card of the reply is marked new and its uid added to gachaUniqueId, which this
			// method never clears.
			card.IsNew = true;
			CPopUpCardPull.gachaUniqueId.Add(card.uniqueID);
		}
	}

	// 0&cards ('#' records, each cardId^highest inchant owned)
	private void AlbumListProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CUserData.Instance.WholeAlbumDic.Clear();
		foreach (string record in Records(split[1], '#'))
		{
			string[] fields = record.Split('^');
			// The indexer lets a repeated cardId overwrite the earlier value instead of throwing.
			CUserData.Instance.WholeAlbumDic[Convert.ToInt32(fields[0])] = Convert.ToInt32(fields[1]);
		}
		StartCoroutine(CUtil.AsyncLoadLevel("CardAlbumScene"));
	}
}
