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
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		CUserData.Instance.gold = Convert.ToInt32(split[1]);
		CUserData.Instance.star = Convert.ToInt32(split[2]);
		CItemSelectButton.isSuccessItemPacket = true;
	}
}
