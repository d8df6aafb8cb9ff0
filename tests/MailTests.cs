/*
 * Exercises the mail box against the GameHost server, where registering a player leaves a welcome
 * mail. Tests add further mail to the stored account with AddMail before Open, so the list the
 * client fetches includes it. Rows reads the ids of the rows shown, in their order. Settle waits
 * until no request is pending, then fails on any exception whose text mentions Mail. Each test
 * checks the shown rows, the client's totals and the server's mail list.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class MailTests
{
	// A new player on the menu, with the welcome mail in the store.
	static Account Enter(GameHost host)
	{
		host.Register("mailer01", "pass1234", "Mailer");
		// Waiting for the mail popup instance as well as the scene makes sure the mail UI exists
		// before Open clicks the icon.
		GameHost.Until(() => Application.loadedLevelName == "MenuScene" && CMailPopup.instance != null);
		return host.Server.Store.Find("mailer01");
	}

	static void Settle()
	{
		GameHost.Until(() => !CSendPacket.Instance.IsNetProcess);
		Engine.Run(1f);
		// Only exceptions that mention Mail fail the test here.
		Assert.DoesNotContain(Engine.Exceptions, e => e.ToString().Contains("Mail"));
	}

	static void Open()
	{
		Player.Session.Click("CMailBoxIcon");
		Settle();
	}

	// Opens the mail of that id in the mail popup.
	static void Read(ulong id)
	{
		Player.Session.Click(id + "/boxCollider");
		Engine.Run(0.5f);
	}

	static ulong[] Rows()
	{
		// Tests compare these keys in order, so the row order must match the order of the server's
		// list.
		return CMailBoxIcon.dicItemObject.Keys.ToArray();
	}

	static string Text(string name)
	{
		return Player.Session.Find(name).GetComponent<UILabel>().text;
	}

	[Fact]
	public void OpeningTheMailBoxShowsARowForEachMail()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host);
			// Add returns the letter, so a reward can be chained onto it.
			Letter quest = account.AddMail(Letter.QUEST_REWARD, "1").Add(Letter.GOLD, 100);
			Open();

			// The welcome mail comes first, then the quest mail.
			Assert.Equal(new ulong[] { account.Mail[0].Id, quest.Id }, Rows());
			Assert.Equal(2u, CGlobalvariable.totalMailItem);
			Assert.Equal("2 / 50", Text("mailBoxcapaLabel"));
			Assert.Equal(Localization.instance.Get("mailbox_msg_event"), Text(account.Mail[0].Id + "/MailItemLabel"));
			// The quest mail's text "1" selects row 1 of the quest table.
			Assert.Contains(CTables.questTable[1].name, Text(quest.Id + "/MailItemLabel"));
		}
	}

	[Fact]
	public void ReadingANoticeRemovesIt()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host);
			ulong notice = account.AddMail(Letter.NOTICE, "Server news").Id;
			Open();
			Read(notice);
			Assert.Equal("Server news", Text("ReceiptMsg"));

			// Closing a notice after reading it deletes it on both sides.
			Player.Session.Click("CenterCloseBtn");
			Settle();
			Assert.Null(Player.Session.Find("CMailPopup"));
			Assert.DoesNotContain(notice, Rows());
			Assert.Single(Rows());
			Assert.Single(account.Mail);
		}
	}

	[Fact]
	public void ClaimingTheWelcomeRewardCreditsItAndEmptiesTheList()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host);
			CUserData user = CUserData.Instance;
			// Values taken before the claim, for comparing with those after it.
			int gold = user.gold, star = user.star, cards = user.aryCardData.Count, coupons = user.ItemDic[Server.WELCOME_ITEM];
			Open();
			Read(account.Mail[0].Id);
			Assert.Contains("500 [FFD339]Gold", Text("ReceiptDataTxt"));

			Player.Session.Click("LeftReceiptBtn");
			Settle();
			// Each welcome reward is credited: gold, tears, one coupon and one card.
			Assert.Equal(gold + Server.WELCOME_GOLD, user.gold);
			Assert.Equal(star + Server.WELCOME_TEAR, user.star);
			Assert.Equal(coupons + 1, user.ItemDic[Server.WELCOME_ITEM]);
			Assert.Equal(cards + 1, user.aryCardData.Count);
			Assert.Equal(Server.WELCOME_CARD, user.listMyCardData.Last().cardID);
			Assert.Equal(account.Gold, user.gold);
			Assert.Equal(cards + 1, account.Cards.Count);

			Assert.Empty(account.Mail);
			Assert.Empty(Rows());
			Assert.Equal(0u, CGlobalvariable.totalMailItem);
			Assert.False(CImagePopup.isVisible);
			Assert.Null(Player.Session.Find("CMailPopup"));
		}
	}

	[Fact]
	public void DeletingAMailDropsItUnclaimed()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host);
			int gold = account.Gold;
			Open();
			Read(account.Mail[0].Id);
			Player.Session.Click("DeleteBtn");
			Assert.True(CImagePopup.isVisible);
			Player.Session.Click("BtnConfirm");
			Settle();

			Assert.Empty(account.Mail);
			Assert.Empty(Rows());
			// Deleting does not credit the reward.
			Assert.Equal(gold, account.Gold);
			Assert.Equal(gold, CUserData.Instance.gold);
		}
	}

	[Fact]
	public void AChestMailIsClaimedOnlyOnceOpened()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host);
			int gold = account.Gold;
			ulong chest = account.AddMail(Letter.TREASURE_CHEST, "A gift").Add(Letter.GOLD, 300).Id;
			Open();
			// A delete that was cancelled stays cancelled when the next popup is confirmed.
			Read(account.Mail[0].Id);
			Player.Session.Click("DeleteBtn");
			Player.Session.Click("BtnCancel");
			Player.Session.Click("RightCloseBtn");
			Engine.Run(1f);
			Read(chest);
			// Claiming a chest that is still closed only shows a popup; after confirming, both
			// mails remain.
			Player.Session.Click("LeftReceiptBtn");
			Assert.True(CImagePopup.isVisible);
			Player.Session.Click("BtnConfirm");
			Engine.Run(0.5f);
			Assert.Equal(2, account.Mail.Count);

			// Opening the box records the open state in PlayerPrefs under the chest's id; only
			// after that does the claim credit the 300 gold.
			Player.Session.Click("DiscoveryBox");
			Engine.Run(3f);
			Assert.Equal("Open", PlayerPrefs.GetString("sboss_open_mailIdx_" + chest));
			Player.Session.Click("LeftReceiptBtn");
			Settle();
			Assert.Equal(gold + 300, CUserData.Instance.gold);
			Assert.Equal(gold + 300, account.Gold);
			Assert.DoesNotContain(chest, Rows());
		}
	}

	[Fact]
	public void TheNoticesTabListsTheSuperBossNoticesAndDeletesThemAll()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host);
			// The comma-separated parts fill the notice text: "Hero,Dragon" becomes "Hero found
			// Dragon!".
			ulong find = account.AddMail(Letter.RAID_FIND, "Hero,Dragon").Id;
			ulong fail = account.AddMail(Letter.RAID_FAIL, "Dragon,Lair").Id;
			Open();
			// Raid notices are not on the main tab, so only the welcome mail is listed there.
			Assert.Single(Rows());

			Player.Session.Click("alarmListBtn");
			Settle();
			Assert.Equal(new ulong[] { find, fail }, Rows());
			Assert.Equal((int)CGlobalvariable.MAILBOX_TAB_KIND.ALARM_BOX, CGlobalvariable.mailBoxTabKind);
			Read(find);
			Assert.Equal("Hero found Dragon!", Text("ReceiptMsg"));
			Player.Session.Click("CenterCloseBtn");
			Settle();
			// Reading a notice removes it from the list.
			Assert.Equal(new ulong[] { fail }, Rows());

			Player.Session.Click("deleteAllAlarmsBtn");
			Settle();
			Assert.Empty(Rows());
			Assert.Empty(CMailBoxIcon.dicMailList);
			// Deleting all alarms leaves the welcome mail on the server and in the total.
			Assert.Single(account.Mail);
			Assert.Equal(1u, CGlobalvariable.totalMailItem);
		}
	}

	[Fact]
	public void AClaimOfAMailAlreadyGoneCreditsNothingAndShowsTheEmptyList()
	{
		using (GameHost host = new GameHost())
		{
			Account account = Enter(host);
			string id = account.Mail[0].Id.ToString();
			Open();
			Read(account.Mail[0].Id);
			// The server claims the mail first, so the client's claim targets a mail that no
			// longer exists.
			host.Server.Handle(new Dictionary<string, string> { { "action", "getmboxitem" }, { "userid", "mailer01" }, { "msgidx", id } });
			int gold = account.Gold;

			Player.Session.Click("LeftReceiptBtn");
			Settle();
			Assert.Equal(gold, account.Gold);
			Assert.Equal(gold, CUserData.Instance.gold);
			Assert.Empty(Rows());
			Assert.False(CImagePopup.isVisible);
		}
	}

	[Fact]
	public void AnErrorReplyShowsItsMessageAndReleasesThePopup()
	{
		using (GameHost host = new GameHost())
		{
			Enter(host);
			CMailPopup.isRecvMailItem = true;
			// Feeds a reply straight into the receiver: the code, '&', then the message that the
			// popup shows.
			CRecvPacket.Instance.recvText = "101&No account has this id.";
			CRecvPacket.Instance.curType = PacketType.TYPE.MAILBOX_GET_ITEM;
			CRecvPacket.Instance.RecvProcess();
			Assert.False(CMailPopup.isRecvMailItem);
			Assert.Equal("No account has this id.", CImagePopup.LabelPopupMsg.text);
		}
	}
}
