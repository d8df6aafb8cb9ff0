// Stands in for the game server's web pages (notice, attendance, shop, mini-shop, event notices), the event code, the review and
// the App Store payment. A page is plain text; a line "[Name] /path?key=value" is a link that posts its message to the game.
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	public partial class Server
	{
		public const int ATTEND_GOLD = 100;
		public const int ERR_UNPAID = 110;
		public const int ERR_EVENT_CODE = 111;

		private void AddWebActions()
		{
			actions["clearreview"] = ClearReview;
			actions["payresult_appstore"] = PayResult;
			actions["event_preregist"] = EventCode;
			webPages["notice"] = NoticePage;
			webPages["attend"] = AttendPage;
			webPages["shop"] = ShopPage;
			webPages["minishop"] = ShopPage;
			webPages["event"] = EventPage;
		}

		private string NoticePage(Dictionary<string, string> query)
		{
			return "Notice\nWelcome.\n[Gacha] /gacha\n[Enchant] /inchant\n[Mix] /mix\n[Inventory] /cardinven\n[Dungeons] /dungeon\n"
				+ "[Colosseum] /pvp\n[Event] /event\n[Event2] /event2\n[Homepage] /url?urlDetail=" + System.Uri.EscapeDataString(Url + "notice")
				+ "\n[Close] /close";
		}

		// attend?userid: the first visit of the day records the day and mails its gold; the page tells the mail count.
		private string AttendPage(Dictionary<string, string> query)
		{
			Account account = Store.Find(Get(query, "userid"));
			if (account == null)
			{
				return "Attendance\nNo account has this id.\n[Close] /close";
			}
			string today = System.DateTime.Now.ToString("yyyyMMdd");
			if (account.AttendDay != today)
			{
				account.AttendDay = today;
				account.AttendDays++;
				account.AddMail(Letter.DAY_REWARD, "Attendance").Add(Letter.GOLD, ATTEND_GOLD);
			}
			return "Attendance\nDay " + account.AttendDays + ": your reward is in the mailbox.\n[Receive] /dailyreward?mailbox="
				+ account.Mail.Count + "\n[Close] /close";
		}

		// shop|minishop?userid&market, both encoded as Cryption does (base64); the roulette sends minishop?userid plain and
		// no market. Nothing is paid here.
		private string ShopPage(Dictionary<string, string> query)
		{
			bool encoded = query.ContainsKey("market");
			Account account = Store.Find(encoded ? Decode(Get(query, "userid")) : Get(query, "userid"));
			if (account == null)
			{
				return "Shop\nNo account has this id.\n[Close] /close";
			}
			return "Shop" + (encoded ? " (" + Decode(Get(query, "market")) + ")" : "") + "\n" + account.Nickname + ": " + account.Star
				+ " stars\n[Buy] /shop?pid=1\n[BuyPackage] /shop_package?pid=2&packagecode=1\n[Close] /close";
		}

		// event?id: the event notice's page; its close moves on to the next notice.
		private string EventPage(Dictionary<string, string> query)
		{
			foreach (KeyValuePair<string, string> notice in Store.Events)
			{
				if (notice.Key == Get(query, "id"))
				{
					return "Event " + notice.Key + "\n" + notice.Value + "\n[Next] /close";
				}
			}
			return "Event\nThis event is over.\n[Next] /close";
		}

		// The event notices as LOGIN carries them: '#' between notices, each eventID^viewUrl.
		private string EventRecords()
		{
			List<string> records = new List<string>();
			foreach (KeyValuePair<string, string> notice in Store.Events)
			{
				records.Add(notice.Key + "^" + Url + "event?id=" + System.Uri.EscapeDataString(notice.Key));
			}
			return string.Join("#", records);
		}

		// EVENT_REGISTER_CODE {action=event_preregist, userid, phonenum, registcode}: the store's event code, once per account.
		// reply: 0 | 111&message (another code, or this account's second try). No reward is sent.
		private string EventCode(Dictionary<string, string> form)
		{
			Account account = User(form);
			if (Store.EventCode == string.Empty || Get(form, "registcode") != Store.EventCode)
			{
				return Error(ERR_EVENT_CODE, "This code is not valid.");
			}
			if (account.EventCodeTaken)
			{
				return Error(ERR_EVENT_CODE, "You have already entered this code.");
			}
			account.EventCodeTaken = true;
			return OK.ToString();
		}

		// CHECK_REVIEW {action=clearreview, userid}
		// reply: 0 | 101&message (no such id)
		private string ClearReview(Dictionary<string, string> form)
		{
			Account account = User(form);
			account.Reviewed = true;
			return OK.ToString();
		}

		// PAYMENT_TEAR {action=payresult_appstore, userid, receipt}
		// reply: 110&message: no receipt is ever paid here, so nothing is credited.
		private string PayResult(Dictionary<string, string> form)
		{
			return Error(ERR_UNPAID, "The purchase is not paid.");
		}

		private static string Decode(string text)
		{
			try
			{
				return Encoding.UTF8.GetString(System.Convert.FromBase64String(text.Replace(' ', '+')));
			}
			catch (System.FormatException)
			{
				return string.Empty;
			}
		}
	}
}
