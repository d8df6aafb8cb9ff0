using UnityEngine;
using System;

/// <summary>
/// The replies of the main menu and the configuration: greeting, leader card, slot purchase, deck
/// save, level-up reward, account link and logout.
/// </summary>
public partial class CRecvPacket
{
	// 0&profile
	private void RegProfileProcess()
	{
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		if (recv == 0)
		{
			CUserData.Instance.profile = split[1];
		}
		else
		{
			ErrorProcess(recv);
		}
	}

	// 0&leaderUniqueId
	private void SetLeaderProcess()
	{
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		if (recv == 0)
		{
			CUserData.Instance.readCardId = Convert.ToInt32(split[1]);
		}
		else
		{
			ErrorProcess(recv);
		}
	}

	// 0&newMaximum (of the slots CInvenExtend.invenType names)
	private void ExtendInvenProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		int max = Convert.ToInt32(split[1]);
		switch (CInvenExtend.invenType)
		{
			case CInvenExtend.INVEN_TYPE.CARD_EXTEND_TYPE:
				CUserData.Instance.maxCardCount = max;
				break;
			case CInvenExtend.INVEN_TYPE.PANEL_EXTEND_TYPE:
				CUserData.Instance.maxPannelCount = max;
				break;
			case CInvenExtend.INVEN_TYPE.FRIEND_EXTEND_TYPE:
				CUserData.Instance.friendCount = max;
				break;
			case CInvenExtend.INVEN_TYPE.FCARD_EXTEND_TYPE:
				CUserData.Instance.maxFriendCardCount = max;
				break;
		}
		CInvenExtend.isNetSuccess = true;
	}

	// 0: the decks are saved; the scene the player chose loads.
	private void ChangePanelProcess()
	{
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		if (recv == 0)
		{
			StartCoroutine(CUtil.AsyncLoadLevel(CGlobalvariable.nextSceneName));
		}
		else
		{
			ErrorProcess(recv);
		}
	}

	// 0&star: the level 15 reward credited
	private void LevelUpEventProcess()
	{
		string[] split = Fields();
		if (split != null)
		{
			CUserData.Instance.star = CUserData.Instance.preStar = Convert.ToInt32(split[1]);
		}
	}

	// 0&N&userid&password (the account now linked; another one is logged in) | 0&Y&platform&linked&current,
	// each record userId^level^nickname^gold^star^power^cardCount^maxCardCount^bestGrade^bestGradeCount
	private void TransferAccountProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		if (split[1] == "N")
		{
			if (split[2] != CUserData.Instance.userId)
			{
				CUserData.Instance.userId = split[2];
				CUserData.Instance.password = split[3];
				CPatcher.SendLogin();
			}
			return;
		}
		GlobalData.Instance.accountData = ParseAccount(split[3]);
		GlobalData.Instance.currentAccountData = ParseAccount(split[4]);
		if (split[2] == "facebook")
		{
			CConfigMng.instance.FacebookTransferSuccess();
		}
		else
		{
			CConfigMng.instance.GoogleSigninSuccess(GooglePlus.Instance.GoogleAccount);
		}
	}

	private static AccountData ParseAccount(string record)
	{
		string[] f = record.Split('^');
		AccountData data = new AccountData();
		data.IsAlreadyLogin = true;
		data.UserId = f[0];
		data.Level = Convert.ToInt32(f[1]);
		data.Nickname = f[2];
		data.Gold = Convert.ToInt32(f[3]);
		data.Tear = Convert.ToInt32(f[4]);
		data.Power = Convert.ToInt64(f[5]);
		data.CardCount = Convert.ToInt32(f[6]);
		data.CardDeckCount = Convert.ToInt32(f[7]);
		data.MaxGrade = f[8];
		data.BestCardCount = Convert.ToInt32(f[9]);
		return data;
	}

	// 0: the account is unlinked; the device forgets it and goes back to the login.
	private void WithdrawAccountProcess()
	{
		int recv = Convert.ToInt32(recvText.Split('&')[0]);
		if (recv == 0)
		{
			CConfigMng.instance.GoogleSignoutSuccess();
		}
		else
		{
			ErrorProcess(recv);
		}
	}
}
