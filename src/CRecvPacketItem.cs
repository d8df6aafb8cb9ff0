using UnityEngine;
using System;

/// <summary>
/// The battle item part of CRecvPacket: the item used in a battle.
/// </summary>
public partial class CRecvPacket
{
	// 0&gold&star
	private void UseItemProcess()
	{
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
			return;
		}
		CUserData.Instance.gold = Convert.ToInt32(split[1]);
		CUserData.Instance.star = Convert.ToInt32(split[2]);
		CItemSelectButton.isSuccessItemPacket = true;
	}
}
