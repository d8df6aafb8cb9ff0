// Test helper: the server stand-in on a free loopback port and a fresh start of the game against it.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameHost : IDisposable
{
	public readonly GameServer.Server Server = new GameServer.Server();
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public GameHost()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		Environment.SetEnvironmentVariable("GAME_LOG", "0");
		// The areas' tests register plain players; a tutorial test turns the tutorial on for its server.
		Server.NewAccountTutorial = false;
		Server.Start(0);
	}

	/// A new start of the game, as a new process would have it: no objects, no singletons, the same data folder.
	public void Start()
	{
		Clear();
		Player.Session.Start(Server.Url);
	}

	/// Runs frames until the condition holds; fails the test after the given game time.
	public static void Until(Func<bool> condition, float seconds = 20f)
	{
		Assert.True(Engine.RunUntil(condition, seconds), "timed out");
	}

	/// On the menu, its web pages (notice, attendance) closed as their close link does.
	public static void OnMenu()
	{
		Until(() => Application.loadedLevelName == "MenuScene");
		ClosePages();
	}

	public static void ClosePages()
	{
		Engine.Run(1f);
		for (int i = 0; i < 5 && WebMediator.IsVisible(); i++)
		{
			WebMediator.PostMessage("/close");
			Engine.Run(1f);
		}
	}

	/// The first start of a new player: terms, register, then MenuScene.
	public void Register(string id, string password, string nickname)
	{
		Start();
		Until(() => CProvisionProcess.instance != null);
		Engine.Run(2f);
		Player.Session.Click("BtnContinueOn");
		Player.Session.Click("uiEventListener_0");
		Player.Session.Click("uiEventListener_1");
		Player.Session.Click("imageButton");
		Until(() => CRigisterProcess.instance.PanelRigister.gameObject.activeSelf);
		Player.Session.Input("InputId", id);
		Player.Session.Input("InputPassword", password);
		Player.Session.Input("InputPasswordconfirm", password);
		Player.Session.Input("InputNickName", nickname);
		Player.Session.Click("BtnJoin");
	}

	static void Clear()
	{
		Engine.Reset();
		// Each test's draws repeat, whatever ran before it.
		UnityEngine.Random.seed = 1;
		// The once-a-run flags that the jobs' tests meet, and the web view, as a new start has them.
		CButtonLoad.CheckOnceWebNotice = true;
		CButtonLoad.CheckOnceWebAttend = true;
		CWebPollMsgProcess.isClickCloseBtn = false;
		CGlobalvariable.isEventScene = false;
		CGlobalvariable.isNonEscape = false;
		CTutorial.selCardCnt = 0;
		WebMediator.Hide();
		foreach (Type type in typeof(CUserData).Assembly.GetTypes())
		{
			FieldInfo field = type.GetField("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
			if (field != null && !field.IsInitOnly && !field.IsLiteral && field.FieldType == type)
			{
				field.SetValue(null, null);
			}
		}
	}

	public void Dispose()
	{
		Clear();
		Server.Stop();
		try
		{
			Directory.Delete(DataPath, true);
		}
		catch (IOException)
		{
		}
	}
}
