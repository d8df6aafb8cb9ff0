using UnityEngine;
using System;

/// <summary>
/// The tutorial part of CRecvPacket: the reply to the tutorial's clear.
/// </summary>
public partial class CRecvPacket
{
	// 0
	private void ClearTutorialProcess()
	{
		int recv = Convert.ToInt32(recvText.Split('&')[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
			return;
		}
		CGlobalvariable.isTutorialUser = false;
		StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
	}
}
