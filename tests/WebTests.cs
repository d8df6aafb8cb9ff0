using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WebTests
{
	// A new process: the menu's once-a-run pages are due again and no page shows.
	static GameServer.Account Menu(GameHost host, string id)
	{
		host.Register(id, "pass1234", "N" + id);
		GameHost.Until(() => Application.loadedLevelName == "MenuScene" && WebMediator.IsVisible());
		return host.Server.Store.Find(id);
	}

	static void Restart(GameHost host)
	{
		host.Start();
		GameHost.Until(() => Application.loadedLevelName == "MenuScene" && WebMediator.IsVisible());
	}

	// The player touches the page's link; the next page, if any, opens.
	static void Touch(string link, bool nextPage = false)
	{
		Assert.True(Player.Session.Click(link));
		Engine.Run(1f);
		Assert.Equal(nextPage, WebMediator.IsVisible());
	}

	[Fact]
	public void MenuShowsTheNoticeThenTheDaysAttendanceWhichMailsItsReward()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Menu(host, "web01");
			Assert.Equal(CPatcher.noticeUrl, WebMediator.Url);
			Assert.True(CLoadingCircle.Instance.IsShowCircle());

			Touch("Close", true);
			Assert.Equal(CPatcher.attendUrl + "?userid=web01", WebMediator.Url);
			Assert.Equal(1, account.AttendDays);
			Assert.Contains(account.Mail, m => m.Type == GameServer.Letter.DAY_REWARD);
			Player.Session.Click("Receive");
			Assert.Equal((uint)account.Mail.Count, CGlobalvariable.totalMailItem);

			Touch("Close");
			Assert.False(CLoadingCircle.Instance.IsShowCircle());
		}
	}

	[Fact]
	public void AttendanceShowsOnlyAtTheFirstLoginOfTheDay()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Menu(host, "web02");
			Touch("Close", true);
			Touch("Close");

			Restart(host);
			Touch("Close");
			Assert.Equal(1, account.AttendDays);

			account.LastLogin = DateTime.Now.AddDays(-1);
			account.AttendDay = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
			Restart(host);
			Touch("Close", true);
			Assert.Equal(2, account.AttendDays);
		}
	}

	[Fact]
	public void ReviewIsAskedOnceAtLevelFiveAndSentWhenConfirmed()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Menu(host, "web03");
			account.Level = 5;
			Restart(host);
			Touch("Close");
			GameHost.Until(() => CImagePopup.isVisible);
			Assert.Equal(Localization.instance.Get("review_message"), CImagePopup.LabelPopupMsg.text);
			Assert.Equal(5, PlayerPrefs.GetInt("web03_ReviewCheck"));

			Player.Session.Click("BtnConfirm");
			GameHost.Until(() => account.Reviewed);

			Restart(host);
			Touch("Close");
			Assert.False(CImagePopup.isVisible);
		}
	}

	[Fact]
	public void EventNoticesShowOneAfterAnotherAndOneHiddenTodayIsSkipped()
	{
		using (GameHost host = new GameHost())
		{
			host.Server.Store.Events.Add(new KeyValuePair<string, string>("webA", "Spring"));
			host.Server.Store.Events.Add(new KeyValuePair<string, string>("webB", "Summer"));
			host.Register("web04", "pass1234", "Nweb04");
			GameHost.Until(() => CRecvPacket.Instance.m_isWebView);
			WebViewObject view = UnityEngine.Object.FindObjectOfType<WebViewObject>();
			Assert.EndsWith("event?id=webA", view.url);
			Assert.Contains("Spring", view.page.Lines);

			Player.Session.Click("Checkbox");
			Player.Session.Click("Next");
			Assert.EndsWith("event?id=webB", view.url);
			Assert.Equal("LoginScene", Application.loadedLevelName);
			Player.Session.Click("Next");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), PlayerPrefs.GetString("webA"));

			host.Start();
			GameHost.Until(() => CRecvPacket.Instance.m_isWebView);
			Assert.Equal(string.Empty, CRecvPacket.Instance.m_EventList[0].eventID);
			Assert.EndsWith("event?id=webB", UnityEngine.Object.FindObjectOfType<WebViewObject>().url);
		}
	}

	[Fact]
	public void PageLinksOpenTheirUrlSendTheLeagueAndLoadTheirScene()
	{
		using (GameHost host = new GameHost())
		{
			Menu(host, "web05");
			CColosseum.pvpleague = 0;
			Player.Session.Click("Homepage");
			Assert.Equal(CPatcher.noticeUrl, Application.lastOpenedURL);
			Player.Session.Click("Event");
			GameHost.Until(() => Application.loadedLevelName == "EventScene");
			Assert.True(CGlobalvariable.isEventScene);
			Assert.Equal("MenuScene", CGlobalvariable.prevSceneName);

			Player.Session.Click("Colosseum");
			Assert.Equal(2, CColosseum.pvpleague);
			GameHost.Until(() => Application.loadedLevelName == "ColosseumScene");
			Touch("Close");
		}
	}

	[Fact]
	public void ShopOpensWithTheEncodedIdAndAPurchaseIsNeverCredited()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Menu(host, "web06");
			Touch("Close", true);
			Touch("Close");
			int stars = account.Star;

			Player.Session.Click("itemshopButton");
			Assert.Equal(CPatcher.shopUrl + "?userid=" + Cryption.EncryptString("web06") + "&market=" + Cryption.EncryptString("google"), WebMediator.Url);
			Assert.Contains("Nweb06: " + stars + " stars", WebMediator.Page.Lines);
			// A buy counts half a second after the page has loaded; the phone's billing takes it and pays nothing.
			AndroidJavaObject.Calls.Clear();
			Player.Session.Click("Buy");
			Assert.Empty(AndroidJavaObject.Calls);
			Engine.Run(1f);
			Player.Session.Click("Buy");
			Engine.Run(1f);
			Player.Session.Click("BuyPackage");
			Assert.Equal(new[] { "purchaseLogin(1, 0, )", "purchaseLoginPackage(2, 0, 1)" }, AndroidJavaObject.Calls);
			iOSManager.GetInstance().ResultBuyItem("receipt");
			GameHost.Until(() => CImagePopup.isVisible);

			Assert.Equal("The purchase is not paid.", CImagePopup.LabelPopupMsg.text);
			Assert.Equal(stars, account.Star);
			Assert.Equal(stars, CUserData.Instance.star);
			Touch("Close");
		}
	}
}
