using UnityEngine;
using System;

/// <summary>
/// The card work replies: mix, enchant and sale.
/// </summary>
public partial class CRecvPacket
{
	// 0&gold&card (the new card, 27 '^' fields as at login)
	private void CardMixProcess()
	{
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		CSelectMixCard.isCheckMixBtn = false;
		if (recv != 0)
		{
			ErrorProcess(recv);
			return;
		}
		CUserData user = CUserData.Instance;
		user.gold = user.preGold = Convert.ToInt32(split[1]);
		CCardData card = PutCards(split[2])[0];
		card.IsNew = true;
		user.lastInsertUniqueId = card.uniqueID;
		CSelectMixCard.isMixEffect = true;
	}

	// 0&Y|N (success)&gold&materialSerial&card (the target, 27 '^' fields as at login)
	private void CardEnchantProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		CUserData user = CUserData.Instance;
		user.gold = user.preGold = Convert.ToInt32(split[2]);
		user.RemoveCard(Convert.ToInt32(split[3]));
		CCardData from = ParseCard(split[4].Split('^'));
		UpdateCardStat(from).Inchant = from.Inchant;
		CSelectInchantCard.isSuccessEnchant = split[1] == "Y";
		CSelectInchantCard.isRecvEnchantPacket = true;
	}

	// 0&gold
	private void SellCardProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		CUserData.Instance.gold = CUserData.Instance.preGold = Convert.ToInt32(split[1]);
	}
}
