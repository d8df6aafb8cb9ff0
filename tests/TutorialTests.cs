using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// A new player in the tutorial, touched through the opening story's eleven messages (the goddess fades out after the
	// last, then the title shows), on the menu at its first message, as a new process starts it.
	static GameServer.Account Enter(GameHost host, string id)
	{
		host.Server.NewAccountTutorial = true;
		CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.NONE;
		CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_00000;
		CProgressDungeon.ObjectIdx = 0;
		CProgressDungeon.isPopupCeck = CProgressDungeon.isPause = CProgressDungeon.isContinueDungeon = false;
		CGlobalvariable.isBattleWin = false;
		WebMediator.Hide();
		host.Register(id, "pass1234", id);
		GameHost.Until(() => Application.loadedLevelName == "OpenningScene");
		Engine.Run(0.5f);
		for (int i = 0; i < 11; i++)
		{
			Assert.Equal(Localization.instance.Get(string.Format("tutorial_openning_{0:D2}", i)), Player.Session.Find("SpeechLabel").GetComponent<UILabel>().text);
			Player.Session.Click("SpeechLabel");
		}
		Assert.Null(Player.Session.Find("SpeechBlackBox"));
		GameHost.Until(() => Player.Session.Find("TitleAnimation") != null);
		Assert.Equal("OpenningScene", Application.loadedLevelName);
		GameHost.Until(() => Application.loadedLevelName == "MenuScene" && CPopMenu.Instance != null);
		Settle();
		return host.Server.Store.Find(id);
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

	static void Step(CTutorial.TUTORIAL_STEP step, string key)
	{
		Assert.Equal(step, CTutorial.tutorialStep);
		Assert.Equal(Msg(key), Shown());
	}

	static void Next(int clicks)
	{
		for (int i = 0; i < clicks; i++)
		{
			Player.Session.Click("LabelBg");
		}
	}

	static void ToScene(string button, string scene)
	{
		Player.Session.Click(button);
		GameHost.Until(() => Application.loadedLevelName == scene);
		Settle();
	}

	// The whole tutorial of a new player: the menu (its pop menu keeps to the asked button), the deck (a drop off the
	// asked slot is refused), the way back to the menu, which saves the deck, the dungeon list and its team pick, the walk
	// up to the tutorial floor's monsters, the battle held at its messages and paused at each kill, the boss pick, the boss
	// battle, the result's chests, then (the level-ups gave two stat points) the card manager opened only once asked, the
	// points spent in the stat window (confirmed only once all are spent), the other menu, the mail claim, the premium
	// draw and the end button; the clear is stored and the next login starts without the tutorial.
	[Fact]
	public void ANewPlayerFollowsEveryStepToTheClear()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = Enter(host, "tuto01");
			Assert.True(CGlobalvariable.isTutorialUser);
			Assert.True(account.IsTutorial);
			Step(CTutorial.TUTORIAL_STEP.NONE, "00000");
			Next(4);
			Assert.Null(Shown());
			Player.Session.Click("CMenuBotton");
			Assert.Equal(Msg("00400"), Shown());
			Next(1);
			Player.Session.Click("AlbumBtn");
			Settle();
			Assert.Equal("MenuScene", Application.loadedLevelName);
			ToScene("SettingBtn", "CardCombatSetting");
			Step(CTutorial.TUTORIAL_STEP.STEP_1, "00500");
			Assert.Equal(0, CUserData.Instance.aryPanelData[0].GetCardData(0));
			Assert.False(GameObject.Find("PanelSortList").GetComponentInChildren<BoxCollider>().enabled);
			Next(3);
			DeckTests.Drag(account.Cards[0].UniqueId, 3);
			Assert.Equal(CTutorialType.TUTORIAL_MSG.MSG_00700, CTutorialType.tutorialMsg);
			Assert.Equal(0, CUserData.Instance.aryPanelData[0].GetCardData(3));
			DeckTests.Drag(account.Cards[0].UniqueId, 0);
			Assert.Equal(Msg("00900"), Shown());
			Next(1);
			DeckTests.Drag(account.Cards[1].UniqueId, 1);
			Assert.Equal(Msg("01000"), Shown());
			Next(4);
			Player.Session.Click("CMenuBotton");
			Engine.Run(0.5f);
			Assert.Equal(Msg("01400"), Shown());
			ToScene("MenuBtn", "MenuScene");
			Assert.Equal("M_1,M_2,0,0,0,0,0,0,0", string.Join(",", account.Decks[0]));
			Step(CTutorial.TUTORIAL_STEP.STEP_2, "01500");
			Next(2);
			ToScene("BtnDungeun", "DungeonListScene");
			Step(CTutorial.TUTORIAL_STEP.STEP_3, "01700");
			Assert.NotNull(Player.Session.Find("Anchor/CTutorial"));
			Next(2);
			Player.Session.Click("DungeonBase(Clone)");
			Player.Session.Click("BtnConfirm");
			Engine.Run(0.5f);
			Assert.Equal(Msg("01900"), Shown());
			Assert.Null(Player.Session.Find("Anchor/CTutorial"));
			Next(5);
			Player.Session.Click("M_1_1");
			Player.Session.Click("M_2_2");
			Engine.Run(0.5f);
			Assert.Equal(Msg("02201"), Shown());
			Next(3);
			host.Server.DungeonRandom = new System.Random(2);
			Player.Session.Click("LeftBtn");
			GameHost.Until(() => Application.loadedLevelName == "PreBattleScene");
			Settle();
			Step(CTutorial.TUTORIAL_STEP.STEP_4, "02400");
			Assert.False(CProgressDungeon.Player_Start);
			Next(3);
			GameHost.Until(() => Application.loadedLevelName == "BattleScene", 60f);
			Engine.Run(2f);
			Step(CTutorial.TUTORIAL_STEP.STEP_5, "02700");
			Next(2);
			Engine.Run(30f);
			Assert.All(Object.FindObjectOfType<CMonsterDeckMng>().monsterBattleStat.Values, m => Assert.Equal(m.MAXHP, m.HP));
			Next(1);
			Assert.Null(Shown());
			GameHost.Until(() => Shown() == Msg("03000"), 120f);
			Assert.Equal(0f, Time.timeScale);
			Next(2);
			GameHost.Until(() => Shown() == Msg("03200"), 120f);
			Assert.Equal(0f, Time.timeScale);
			Next(2);
			Assert.Equal(CTutorial.TUTORIAL_STEP.STEP_6, CTutorial.tutorialStep);
			GameHost.Until(() => Application.loadedLevelName == "PreBattleScene", 120f);
			Assert.True(CGlobalvariable.isBattleWin);
			GameHost.Until(() => CProgressDungeon.Player_Start, 30f);
			Assert.Null(Shown());
			GameHost.Until(() => Shown() == Msg("03400"), 240f);
			Assert.True(account.Dungeon.Boss);
			Next(3);
			Assert.True(CSelectCard.instance.isVisible);
			Next(3);
			Assert.Equal(Msg("04000"), Shown());
			Next(1);
			Player.Session.Click("M_1_1");
			Player.Session.Click("M_2_2");
			Engine.Run(0.5f);
			Assert.Equal(Msg("04100"), Shown());
			Next(1);
			Player.Session.Click("CenterBtn");
			GameHost.Until(() => Application.loadedLevelName == "BattleScene", 60f);
			Engine.Run(2f);
			Step(CTutorial.TUTORIAL_STEP.STEP_7, "04200");
			Next(3);
			GameHost.Until(() => Shown() == Msg("04500"), 180f);
			Assert.Equal(0f, Time.timeScale);
			Next(3);
			GameHost.Until(() => Application.loadedLevelName == "ResultScene", 180f);
			Assert.Null(account.Dungeon);
			Engine.Run(1f);
			Step(CTutorial.TUTORIAL_STEP.STEP_8, "04800");
			Next(3);
			Assert.Null(Shown());
			Player.Session.Click("AllChestBtn");
			GameHost.Until(() => Player.Session.Find("CResultButton") != null, 30f);
			Player.Session.Click("CResultButton");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene", 30f);
			Settle();
			Step(CTutorial.TUTORIAL_STEP.STEP_9, "05100");
			Player.Session.Click("BtnCardManager");
			Settle();
			Assert.Equal("MenuScene", Application.loadedLevelName);
			Next(3);
			ToScene("BtnCardManager", "CardInventory");
			Step(CTutorial.TUTORIAL_STEP.STEP_10, "05400");
			Assert.False(GameObject.Find("PanelSortList").GetComponentInChildren<BoxCollider>().enabled);
			Next(4);
			Player.Session.Click("110001_0001_00000001_0");
			Engine.Run(0.5f);
			Player.Session.Click("BtnStat");
			Engine.Run(0.5f);
			Assert.Equal(Msg("05800"), Shown());
			Next(7);
			Player.Session.Click("BtnIdentify");
			Engine.Run(0.5f);
			Assert.True(CCardStatusMng.instance.isVisable);
			Player.Session.Click("ATK_P_Btn");
			Player.Session.Click("BtnIdentify");
			Assert.True(CCardStatusMng.instance.isVisable);
			Player.Session.Click("ATK_P_Btn");
			Player.Session.Click("BtnIdentify");
			Settle();
			Assert.Equal(new[] { 2, 0, 0, 0 }, account.Cards[0].Stat);
			Assert.Equal(Msg("06500"), Shown());
			Next(2);
			Player.Session.Click("CMenuBotton");
			ToScene("MenuBtn", "MenuScene");
			Step(CTutorial.TUTORIAL_STEP.STEP_11, "06700");
			Next(2);
			Player.Session.Click("_OtherPanel");
			Player.Session.Click("CMailBoxIcon");
			Settle();
			Assert.Equal(Msg("06900"), Shown());
			Next(2);
			Player.Session.Click(CMailBoxIcon.dicMailList.Keys.First() + "/boxCollider");
			Engine.Run(0.5f);
			Player.Session.Click("LeftReceiptBtn");
			Settle();
			Assert.Equal(0u, CGlobalvariable.totalMailItem);
			Assert.Empty(account.Mail);
			Assert.Equal(Msg("07100"), Shown());
			Next(2);
			Player.Session.Click("mailListCloseBtn");
			Engine.Run(1f);
			Assert.Equal(Msg("07300"), Shown());
			Next(2);
			ToScene("BtnCardPull", "CardGachaScene");
			Step(CTutorial.TUTORIAL_STEP.STEP_12, "07500");
			Next(4);
			Player.Session.Click("RareGachaBtn");
			Settle();
			Assert.Equal(Msg("07900"), Shown());
			Next(2);
			Player.Session.Click("CardPullBtn");
			GameHost.Until(() => Shown() == Msg("08100"), 60f);
			Next(2);
			Player.Session.Click("gachaCard");
			Assert.Equal(Msg("08300"), Shown());
			Next(2);
			Player.Session.Click("BackBtn");
			GameHost.Until(() => Application.loadedLevelName == "CardGachaScene" && !CGachaButtonMng.isPopupGacha);
			Settle();
			Assert.Equal(Msg("08500"), Shown());
			Next(1);
			Player.Session.Click("CMenuBotton");
			ToScene("MenuBtn", "MenuScene");
			Step(CTutorial.TUTORIAL_STEP.STEP_13, "08600");
			Next(4);
			Assert.True(Player.Session.Click("EndTutorialBtn"));
			GameHost.Until(() => !CGlobalvariable.isTutorialUser && Player.Session.Find("CTutorial") == null);
			Assert.Equal("MenuScene", Application.loadedLevelName);
			Assert.False(account.IsTutorial);
			host.Start();
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Engine.Run(0.5f);
			Assert.False(CGlobalvariable.isTutorialUser);
			Assert.Null(Player.Session.Find("CTutorial"));
			Assert.DoesNotContain(Engine.Exceptions, e => e.ToString().Contains("Tutorial"));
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
