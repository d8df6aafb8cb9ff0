using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// The other areas' tests register plain players; a tutorial test turns the tutorial on for its server.
	[ModuleInitializer]
	internal static void PlainPlayers()
	{
		System.Environment.SetEnvironmentVariable("GAME_TUTORIAL", "0");
	}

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
			Assert.Equal(Msg("00000"), Shown());
			for (int i = 0; i < 3; i++)
			{
				Player.Session.Click("LabelBg");
			}
			Assert.Equal(Msg("00300"), Shown());
			Player.Session.Click("LabelBg");
			Assert.Null(Shown());
			Player.Session.Send("CMenuBotton", "OnClickMenu");
			Assert.Equal(Msg("00400"), Shown());
			Player.Session.Click("LabelBg");
			Player.Session.Click("SettingBtn");
			GameHost.Until(() => Application.loadedLevelName == "CardCombatSetting");
			Engine.Run(1f);
			Assert.Equal(CTutorial.TUTORIAL_STEP.STEP_1, CTutorial.tutorialStep);
			Assert.Equal(Msg("00500"), Shown());
			Assert.DoesNotContain(Engine.Exceptions, e => e.ToString().Contains("Tutorial"));
		}
	}
}
