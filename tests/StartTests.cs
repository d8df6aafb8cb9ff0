using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewPlayerRegistersAndReachesTheMenu()
	{
		using (GameHost host = new GameHost())
		{
			host.Register("tester01", "pass1234", "Hero");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");

			Assert.Equal("Hero", CUserData.Instance.nickname);
			GameServer.Account account = host.Server.Store.Find("tester01");
			Assert.Equal(account.Gold, CUserData.Instance.gold);
			Assert.Equal(account.Level, CUserData.Instance.userLv);
			Assert.Equal(CTables.usertables["usertable"].Start_Gold, CUserData.Instance.gold);
		}
	}

	[Fact]
	public void SecondStartLogsTheSavedAccountIn()
	{
		using (GameHost host = new GameHost())
		{
			host.Register("tester02", "pass1234", "Second");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");

			host.Start();
			Assert.Equal("LoginScene", Application.loadedLevelName);
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Assert.Equal("Second", CUserData.Instance.nickname);
		}
	}

	[Fact]
	public void RegisterChecksTheFormBeforeSendingAndShowsTheServersRefusal()
	{
		using (GameHost host = new GameHost())
		{
			var form = new System.Collections.Generic.Dictionary<string, string>
			{
				{ "action", "regist" }, { "userid", "other01" }, { "password", "pass1234" }, { "nickname", "Taken" },
			};
			host.Server.Handle(form);

			host.Register("tester03", "pass1234", "");
			Engine.Run(1f);
			Assert.True(CImagePopup.isVisible);
			Assert.Equal("Your nickname needs 4 to 8 letters or digits.", CImagePopup.LabelPopupMsg.text);
			Assert.Null(host.Server.Store.Find("tester03"));

			Player.Session.Click("BtnConfirm");
			Assert.False(CImagePopup.isVisible);
			Player.Session.Input("InputNickName", "Taken");
			Player.Session.Click("BtnJoin");
			GameHost.Until(() => CImagePopup.isVisible);
			Assert.Contains("nickname", CImagePopup.LabelPopupMsg.text);
			Assert.Equal("LoginScene", Application.loadedLevelName);
			Assert.Null(host.Server.Store.Find("tester03"));

			// The referrer must be a player's nickname; a referred player sees the invite once, after the day's pages.
			Player.Session.Click("BtnConfirm");
			Player.Session.Input("InputNickName", "Newbie");
			Player.Session.Input("InputRecommandNickname", "Nobody");
			Player.Session.Click("BtnJoin");
			GameHost.Until(() => CImagePopup.isVisible);
			Assert.Contains("referrer", CImagePopup.LabelPopupMsg.text);
			Assert.Null(host.Server.Store.Find("tester03"));
			Player.Session.Click("BtnConfirm");
			Player.Session.Input("InputRecommandNickname", "Taken");
			Player.Session.Click("BtnJoin");
			GameHost.OnMenu();
			GameHost.Until(() => CImagePopup.isVisible);
			Assert.Equal(Localization.instance.Get("event_recommand_message"), CImagePopup.LabelPopupMsg.text);
			Player.Session.Click("BtnConfirm");
			Assert.Equal("Taken", host.Server.Store.Find("tester03").Recommander);
			host.Start();
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Assert.False(CGlobalvariable.isRecommendUser);
		}
	}

	[Fact]
	public void RepliesWithAnErrorStatusOrTooFewFieldsShowThePopup()
	{
		using (GameHost host = new GameHost())
		{
			host.Start();
			CRecvPacket.Instance.recvText = "102&wrong password";
			CRecvPacket.Instance.curType = PacketType.TYPE.LOGIN;
			CRecvPacket.Instance.RecvProcess();
			Assert.True(CImagePopup.isVisible);
			Assert.Equal("wrong password", CImagePopup.LabelPopupMsg.text);

			CRecvPacket.Instance.recvText = "0";
			CRecvPacket.Instance.RecvProcess();
			Assert.Equal(Localization.instance.Get("server_decrypt_fail"), CImagePopup.LabelPopupMsg.text);
			Assert.Equal("LoginScene", Application.loadedLevelName);
		}
	}
}
