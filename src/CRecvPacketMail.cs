using UnityEngine;
using System;

/// <summary>
/// The mail part of CRecvPacket: the mail box and super boss notice lists, and the replies to
/// reading, claiming and deleting a mail.
/// </summary>
public partial class CRecvPacket
{
	// 0&mailCount&mails; mails '#', each msgIdx^msgType^extendStr, then ^itemType^item per item
	private void MailListProcess()
	{
		MailListProcess(CGlobalvariable.MAILBOX_TAB_KIND.MAIL_BOX);
	}

	// as MAILBOX_LIST
	private void NoticeListProcess()
	{
		MailListProcess(CGlobalvariable.MAILBOX_TAB_KIND.ALARM_BOX);
	}

	// The list shown is the tab the mail popup refreshes after a claim or delete.
	private void MailListProcess(CGlobalvariable.MAILBOX_TAB_KIND tab)
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CGlobalvariable.mailBoxTabKind = (int)tab;
		CGlobalvariable.totalMailItem = Convert.ToUInt32(split[1]);
		CMailBoxIcon.dicMailList.Clear();
		foreach (string record in Records(split[2], '#'))
		{
			string[] fields = record.Split('^');
			CMailData mail = new CMailData();
			mail.msgType = Convert.ToInt32(fields[1]);
			mail.extendStr = fields[2];
			for (int i = 3; i + 1 < fields.Length; i += 2)
			{
				mail.msgItemType.Add(Convert.ToInt32(fields[i]));
				mail.item.Add(fields[i + 1]);
			}
			CMailBoxIcon.dicMailList.Add(Convert.ToUInt64(fields[0]), mail);
		}

		// An open mail box builds its rows again; one opening builds them itself.
		CCreateMailItem mailList = (CCreateMailItem)FindObjectOfType(typeof(CCreateMailItem));
		if (mailList != null && !mailList.IsCloseMailBox)
		{
			CMailPopup.instance.IsRefreshList = true;
		}
	}

	// 0&mailCount
	private void DeleteNoticeListProcess()
	{
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CGlobalvariable.totalMailItem = Convert.ToUInt32(split[1]);
		CMailBoxIcon.dicMailList.Clear();
		CMailPopup.instance.IsDeleteAllItemCheck = true;
		CMailPopup.instance.IsRefreshList = true;
	}

	// 0&mailCount
	private void MailRemoveProcess()
	{
		CMailPopup.isRecvMailItem = false;
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CGlobalvariable.totalMailItem = Convert.ToUInt32(split[1]);
	}

	// 0&mailCount&gold&star&items&cards; items '#', each itemId^count (the new count); cards '#',
	// each a card record as LOGIN has it
	private void MailGetItemProcess()
	{
		CMailPopup.isRecvMailItem = false;
		string[] split = Fields();
		if (split == null)
		{
			return;
		}

		CUserData user = CUserData.Instance;
		CGlobalvariable.totalMailItem = Convert.ToUInt32(split[1]);
		user.gold = user.preGold = Convert.ToInt32(split[2]);
		user.star = user.preStar = Convert.ToInt32(split[3]);
		foreach (string record in Records(split[4], '#'))
		{
			string[] fields = record.Split('^');
			user.ItemDic[Convert.ToInt32(fields[0])] = Convert.ToInt32(fields[1]);
		}
		PutCards(split[5]);
	}
}
