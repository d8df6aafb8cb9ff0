using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The friend replies: the lists, the search, the requests, healing, and the copied friend cards.
/// </summary>
public partial class CRecvPacket
{
	// 0&maxFriends&friends: then FriendMngScnene
	private void FriendListProcess()
	{
		if (FriendListRecv())
		{
			StartCoroutine(CUtil.AsyncLoadLevel("FriendMngScnene"));
		}
	}

	// 0&maxFriends&friends, each friend as ParseFriend reads it
	private void FriendHealListProcess()
	{
		FriendListRecv();
	}

	// 0&requests ('#' between friend records)
	private void FriendRequestListProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		CUserData.Instance.requestFriendData = ParseFriends(split[1]);
		CMakeRequstList requstList = (CMakeRequstList)FindObjectOfType(typeof(CMakeRequstList));
		if (requstList != null)
		{
			requstList.MakeFriendList();
		}
	}

	// 0&friendRecord | error: no player found
	private void FindFriendProcess()
	{
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		CUserData.Instance.FindFriendData = null;
		CSearchFriend.isEndSearch = false;
		if (recv != 0)
		{
			ErrorProcess(recv);
			return;
		}
		CUserData.Instance.FindFriendData = ParseFriend(split[1]);
	}

	// 0: a request sent, or a received one refused; 0&maxFriends&friends: one accepted or a friend deleted
	private void FriendChangeProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		if (split.Length > 1 && FriendListRecv() && CMakeFriendList.instance != null)
		{
			CMakeFriendList.instance.isFriendRefresh = true;
		}
		if (curType == PacketType.TYPE.FRIEND_ACCEPT || curType == PacketType.TYPE.FRIEND_REFUSE)
		{
			CMakeRequstList requstList = (CMakeRequstList)FindObjectOfType(typeof(CMakeRequstList));
			if (requstList != null)
			{
				requstList.gameObject.SetActiveRecursively(false);
				requstList.gameObject.SetActiveRecursively(true);
			}
		}
	}

	// 0: the friend healed the cards sent
	private void FriendHealingProcess()
	{
		int recv = Convert.ToInt32(recvText.Split('&')[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
		}
	}

	// 0&uniqueId of the copied card
	private void FriendCardCopyProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}
		CActivityCard.instance.uniqueCardid = Convert.ToInt32(split[1]);
	}

	// 0: the friend card is returned
	private void DeleteFriendCardProcess()
	{
		int recv = Convert.ToInt32(recvText.Split('&')[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
			return;
		}
		CDeleteFriendCard.isNetSuccess = true;
	}

	private bool FriendListRecv()
	{
		string[] split = recvText.Split('&');
		int recv = Convert.ToInt32(split[0]);
		if (recv != 0)
		{
			ErrorProcess(recv);
			return false;
		}
		CUserData.Instance.friendCount = Convert.ToInt32(split[1]);
		CUserData.Instance.friendListData = ParseFriends(split[2]);
		return true;
	}

	private static List<CFriendData> ParseFriends(string field)
	{
		List<CFriendData> friends = new List<CFriendData>();
		foreach (string record in Records(field, '#'))
		{
			friends.Add(ParseFriend(record));
		}
		return friends;
	}

	// card (27 '^' fields as ParseCard reads them)^userId^nickname^level^lastLoginSeconds^battle(Y|N)^healing(Y|N)^copyLimitSeconds
	private static CFriendData ParseFriend(string record)
	{
		string[] f = record.Split('^');
		CFriendData friend = new CFriendData(f[27], f[28], Convert.ToInt32(f[29]), string.Empty, f[30], string.Empty, ParseCard(f));
		friend.IsBattle = f[31] == "Y";
		friend.IsHealing = f[32] == "Y";
		friend.CopyLimitTime = Convert.ToInt32(f[33]);
		return friend;
	}
}
