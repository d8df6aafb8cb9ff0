// Stands in for the game server's mail actions: the mail box, the super boss notices, reading, claiming and deleting a mail.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		public const int WELCOME_GOLD = 500;
		public const int WELCOME_TEAR = 5;
		public const int WELCOME_CARD = 4;
		public const int WELCOME_ITEM = 2001;

		private void AddMailActions()
		{
			actions["mboxlist"] = MailList;
			actions["superbossnotilist"] = NoticeList;
			actions["deletesuperbossnotilist"] = DeleteNotices;
			actions["checkmsg"] = DeleteMail;
			actions["getmboxitem"] = ClaimMail;
			actions["deletemboxitem"] = DeleteMail;
		}

		// The reward a new account finds in its mail box.
		public void AddWelcomeMail(Account account)
		{
			account.AddMail(Letter.EVENT_REWARD, "Welcome").Add(Letter.GOLD, WELCOME_GOLD).Add(Letter.TEAR, WELCOME_TEAR)
				.Add(Letter.CARD, WELCOME_CARD).Add(Letter.TABLE_ITEM, WELCOME_ITEM);
		}

		// MAILBOX_LIST {action=mboxlist, userid}
		// reply: 0&mailCount&mails; mailCount counts both tabs; mails '#', each msgIdx^msgType^extendStr, then ^itemType^item per item
		private string MailList(Dictionary<string, string> form)
		{
			return ListOf(form, false);
		}

		// SUPERBOSS_NOTI_LIST {action=superbossnotilist, userid}
		// reply: as MAILBOX_LIST, with the super boss notices
		private string NoticeList(Dictionary<string, string> form)
		{
			return ListOf(form, true);
		}

		private string ListOf(Dictionary<string, string> form, bool notices)
		{
			Account account = User(form);
			List<string> mails = new List<string>();
			foreach (Letter letter in account.Mail)
			{
				if (letter.IsNotice != notices)
				{
					continue;
				}
				string record = letter.Id + "^" + letter.Type + "^" + letter.ExtendStr;
				for (int i = 0; i < letter.Items.Count; i++)
				{
					record += "^" + letter.ItemTypes[i] + "^" + letter.Items[i];
				}
				mails.Add(record);
			}
			return OK + "&" + account.Mail.Count + "&" + string.Join("#", mails);
		}

		// DELETE_SUPERBOSS_NOTI_LIST {action=deletesuperbossnotilist, userid}
		// reply: 0&mailCount
		private string DeleteNotices(Dictionary<string, string> form)
		{
			Account account = User(form);
			account.Mail.RemoveAll(letter => letter.IsNotice);
			return OK + "&" + account.Mail.Count;
		}

		// MAILBOX_DELETE_ITEM {action=deletemboxitem, userid, msgidx, itemtype}; MAILBOX_CHECK_MSG {action=checkmsg, userid, msgidx}:
		// a notice once read is gone too
		// reply: 0&mailCount
		private string DeleteMail(Dictionary<string, string> form)
		{
			Account account = User(form);
			account.Mail.RemoveAll(letter => letter.Id.ToString() == Get(form, "msgidx"));
			return OK + "&" + account.Mail.Count;
		}

		// MAILBOX_GET_ITEM {action=getmboxitem, userid, msgidx, itemtype}: the mail's items are credited and the mail is gone;
		// a mail already gone credits nothing.
		// reply: 0&mailCount&gold&star&items&cards; items '#', each itemId^count (the new count); cards '#', each a card record
		private string ClaimMail(Dictionary<string, string> form)
		{
			Account account = User(form);
			Letter letter = account.Mail.Find(l => l.Id.ToString() == Get(form, "msgidx"));
			SortedDictionary<int, int> items = new SortedDictionary<int, int>();
			List<string> cards = new List<string>();
			if (letter != null)
			{
				account.Mail.Remove(letter);
				for (int i = 0; i < letter.Items.Count; i++)
				{
					int value = int.Parse(letter.Items[i]);
					switch (letter.ItemTypes[i])
					{
						case Letter.GOLD:
							account.Gold += value;
							break;
						case Letter.TEAR:
							account.Star += value;
							break;
						case Letter.CARD:
							Card card = new Card();
							card.UniqueId = account.NextUniqueId();
							card.CardId = value;
							account.Cards.Add(card);
							cards.Add(CardRecord(card));
							break;
						case Letter.TABLE_ITEM:
							int count;
							account.Items.TryGetValue(value, out count);
							account.Items[value] = items[value] = count + 1;
							break;
					}
				}
			}
			List<string> itemRecords = new List<string>();
			foreach (KeyValuePair<int, int> item in items)
			{
				itemRecords.Add(item.Key + "^" + item.Value);
			}
			return string.Join("&", new string[] { OK.ToString(), account.Mail.Count.ToString(), account.Gold.ToString(),
				account.Star.ToString(), string.Join("#", itemRecords), string.Join("#", cards) });
		}
	}
}
