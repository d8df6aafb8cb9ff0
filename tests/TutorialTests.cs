using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// A new player in the tutorial, on the menu at its first message, as a new process starts it.
	static void Enter(GameHost host, string id)
	{
		host.Server.NewAccountTutorial = true;
		CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.NONE;
		CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_00000;
		WebMediator.Hide();
		host.Register(id, "pass1234", id);
		GameHost.Until(() => Application.loadedLevelName == "MenuScene" && CPopMenu.Instance != null);
		Settle();
	}

	static void Settle()
	{
		GameHost.Until(() => !CSendPacket.Instance.IsNetProcess && !CLoadingCircle.Instance.IsShowCircle());
		Engine.Run(1f);
	}

	static string Shown()
	{
		return Player.Session.Find("TutorialMsg")?.GetComponent<UILabel>().text;
	}

	static string Msg(string key)
	{
		return Localization.instance.Get("tutorial_MSG_" + key);
	}

	[Fact]
	public void ANewPlayerIsLedFromTheMenuToTheDeckSetting()
	{
		using (GameHost host = new GameHost())
		{
			Enter(host, "tuto01");
			Assert.True(CGlobalvariable.isTutorialUser);
			Assert.True(host.Server.Store.Find("tuto01").IsTutorial);
			Assert.Equal(Msg("00000"), Shown());
			Next(3);
			Assert.Equal(Msg("00300"), Shown());
			Next(1);
			Assert.Null(Shown());
			Player.Session.Send("CMenuBotton", "OnClickMenu");
			Assert.Equal(Msg("00400"), Shown());
			Next(1);
			Player.Session.Click("AlbumBtn");
			Settle();
			Assert.Equal("MenuScene", Application.loadedLevelName);
			Player.Session.Click("SettingBtn");
			GameHost.Until(() => Application.loadedLevelName == "CardCombatSetting");
			Engine.Run(1f);
			Assert.Equal(CTutorial.TUTORIAL_STEP.STEP_1, CTutorial.tutorialStep);
			Assert.Equal(Msg("00500"), Shown());
			Assert.Equal(0, CUserData.Instance.aryPanelData[0].GetCardData(0));
			Next(2);
			Assert.Equal(Msg("00700"), Shown());
			Assert.DoesNotContain(Engine.Exceptions, e => e.ToString().Contains("Tutorial"));
		}
	}

	static void Next(int clicks)
	{
		for (int i = 0; i < clicks; i++)
		{
			Player.Session.Click("LabelBg");
		}
	}

	// From the menu's other-menu step (as the card inventory's menu button leaves it) through the mail claim and
	// the premium draw to the end button; the clear is stored and the next login starts without the tutorial.
	[Fact]
	public void TheMailAndGachaStepsLeadToTheEndAndTheClear()
	{
		using (GameHost host = new GameHost())
		{
			Enter(host, "tuto02");
			CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.STEP_11;
			CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_06600;
			Application.LoadLevel("MenuScene");
			Settle();
			Assert.Equal(Msg("06700"), Shown());
			Next(2);
			Player.Session.Send("CNewCardMng", "OnClickOtherMenu");
			Player.Session.Click("CMailBoxIcon");
			Settle();
			Assert.Equal(Msg("06900"), Shown());
			Next(2);
			Player.Session.Click(CMailBoxIcon.dicMailList.Keys.First() + "/boxCollider");
			Engine.Run(0.5f);
			Player.Session.Click("LeftReceiptBtn");
			Settle();
			Assert.Equal(0u, CGlobalvariable.totalMailItem);
			Assert.Empty(host.Server.Store.Find("tuto02").Mail);
			Assert.Equal(Msg("07100"), Shown());
			Next(2);
			Player.Session.Click("mailListCloseBtn");
			Engine.Run(1f);
			Assert.Equal(Msg("07300"), Shown());
			Next(2);
			Player.Session.Send("CButtonLoad", "OnCardPullClick");
			GameHost.Until(() => Application.loadedLevelName == "CardGachaScene");
			Settle();
			Assert.Equal(CTutorial.TUTORIAL_STEP.STEP_12, CTutorial.tutorialStep);
			Assert.Equal(Msg("07500"), Shown());
			Next(4);
			Player.Session.Send("CGachaButtonMng", "OnClickRareGacha");
			Settle();
			Assert.Equal(Msg("07900"), Shown());
			Next(2);
			Player.Session.Send("PanelPopupRarePull", "OnCardPullClick");
			GameHost.Until(() => Shown() == Msg("08100"), 60f);
			Next(2);
			Player.Session.Send("PanelPopupRarePull", "OnCardClick");
			Assert.Equal(Msg("08300"), Shown());
			Next(2);
			Player.Session.Send("PanelPopupRarePull", "OnRareCloseClick");
			GameHost.Until(() => Application.loadedLevelName == "CardGachaScene" && !CGachaButtonMng.isPopupGacha);
			Settle();
			Assert.Equal(Msg("08500"), Shown());
			Next(1);
			Player.Session.Send("CMenuBotton", "OnClickMenu");
			Player.Session.Click("MenuBtn");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Settle();
			Assert.Equal(CTutorial.TUTORIAL_STEP.STEP_13, CTutorial.tutorialStep);
			Assert.Equal(Msg("08600"), Shown());
			Next(4);
			Assert.True(Player.Session.Click("EndTutorialBtn"));
			GameHost.Until(() => !CGlobalvariable.isTutorialUser && Player.Session.Find("CTutorial") == null);
			Assert.Equal("MenuScene", Application.loadedLevelName);
			Assert.False(host.Server.Store.Find("tuto02").IsTutorial);
			host.Start();
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Engine.Run(0.5f);
			Assert.False(CGlobalvariable.isTutorialUser);
			Assert.Null(Player.Session.Find("CTutorial"));
			Assert.DoesNotContain(Engine.Exceptions, e => e.ToString().Contains("Tutorial"));
		}
	}

	// From the menu's card step (as the battle result leaves it): the card manager opens only once its message asks,
	// and the inventory carries the tutorial on.
	[Fact]
	public void TheCardStepOpensTheInventoryOnlyWhenAsked()
	{
		using (GameHost host = new GameHost())
		{
			Enter(host, "tuto03");
			CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.STEP_9;
			Application.LoadLevel("MenuScene");
			Settle();
			Assert.Equal(Msg("05100"), Shown());
			Player.Session.Send("CButtonLoad", "OnCardManagerClick");
			Settle();
			Assert.Equal("MenuScene", Application.loadedLevelName);
			Next(3);
			Player.Session.Send("CButtonLoad", "OnCardManagerClick");
			GameHost.Until(() => Application.loadedLevelName == "CardInventory");
			Settle();
			Assert.Equal(CTutorial.TUTORIAL_STEP.STEP_10, CTutorial.tutorialStep);
			Assert.Equal(Msg("05400"), Shown());
			Assert.False(GameObject.Find("PanelSortList").GetComponentInChildren<BoxCollider>().enabled);
		}
	}

	// A clear the server refuses shows its message and leaves the player in the tutorial.
	[Fact]
	public void ARefusedClearKeepsTheTutorial()
	{
		using (GameHost host = new GameHost())
		{
			Enter(host, "tuto04");
			CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.STEP_13;
			Application.LoadLevel("MenuScene");
			Settle();
			Next(4);
			host.Server.Store.Accounts.Remove("tuto04");
			Assert.True(Player.Session.Click("EndTutorialBtn"));
			Settle();
			Assert.Equal("No account has this id.", CImagePopup.LabelPopupMsg.text);
			Assert.True(CGlobalvariable.isTutorialUser);
			Assert.NotNull(Player.Session.Find("CTutorial"));
		}
	}
}
