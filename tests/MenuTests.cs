/*
 * Drives the main menu and the screens reached from it against the GameHost server, checking after
 * each action both what the client shows and what the server's account has stored. ToMenu
 * registers a player and closes the menu's web pages. Navigate opens the menu bar and follows a
 * button to its scene. FindItem finds a card's row in the leader list. Several tests change the
 * stored account and call host.Start so the next login loads the change. The sign-in tests set
 * environment variables and clear them again before they end.
 */
using UnityEngine;
using Xunit;
using Session = Player.Session;

public class MenuTests
{
	// A new player on the menu, the notice and attendance pages closed.
	static void ToMenu(GameHost host, string id)
	{
		host.Register(id, "pass1234", "Hero");
		GameHost.OnMenu();
	}

	static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	static void Navigate(string button, string scene)
	{
		Session.Click("CMenuBotton");
		Engine.Run(0.5f);
		// Click reports whether the button was found, so a missing button fails here instead of at
		// the scene wait.
		Assert.True(Session.Click(button));
		GameHost.Until(() => Application.loadedLevelName == scene);
		Engine.Run(0.5f);
	}

	[Fact]
	public void MenuShowsThePlayerTheLeaderAndTheBroadcasts()
	{
		using (GameHost host = new GameHost())
		{
			// The broadcast is stored before registration, so the first menu loads it.
			host.Server.Store.Broadcasts.Add(new GameServer.Broadcast { Type = 3, Nickname = "Other", Message = "A raid opens tonight" });
			host.Register("menu01", "pass1234", "Hero");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Engine.Run(0.2f);

			CButtonLoad menu = Find<CButtonLoad>();
			int leader = host.Server.Store.Find("menu01").LeaderCard;
			Assert.Equal(leader, CUserData.Instance.readCardId);
			// The leader's unique id maps to a card id through aryCardData, and the card table
			// gives its name.
			Assert.Equal(CTables.cardtables[CUserData.Instance.aryCardData[leader].cardID].Name, menu.generateCard.Name.text);
			// A new player's power label reads "0".
			Assert.Equal("0", menu.currPowerLabel.text);
			Assert.Contains("A raid opens tonight", Session.LabelTexts());
			GameHost.OnMenu();
			// Nine seconds let the menu's timed parts run, so any exception they throw is caught
			// by the next check.
			Engine.Run(9f);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void MenuBarButtonsReachTheirScenesAndAChangedDeckIsSavedFirst()
	{
		using (GameHost host = new GameHost())
		{
			ToMenu(host, "menu02");
			Navigate("MngBtn", "CardInventory");
			Navigate("ConfigBtn", "ConfigScene");
			// Escape leaves the config scene for the menu.
			Session.Key("Escape");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Engine.Run(0.5f);
			Navigate("SettingBtn", "CardCombatSetting");

			// Two own cards in each deck, as placed by hand, then back to the menu.
			int[] uids = { CUserData.Instance.listMyCardData[0].uniqueID, CUserData.Instance.listMyCardData[1].uniqueID };
			// Decks 1 and 2 get the same two cards in slots 0 and 1.
			for (int deck = 1; deck < 3; deck++)
			{
				CUserData.Instance.aryPanelData[deck].SetCardData(CCardCombatMenu.CARD_TYPE.MY_CARD, 0, uids[0]);
				CUserData.Instance.aryPanelData[deck].SetCardData(CCardCombatMenu.CARD_TYPE.MY_CARD, 1, uids[1]);
			}
			Navigate("MenuBtn", "MenuScene");
			// The deck is saved when the menu is left: slot 1 of deck 2 is stored as "M_" followed
			// by the card's unique id.
			Assert.Equal("M_" + uids[1], host.Server.Store.Find("menu02").Decks[2][1]);

			Session.Click("CMenuBotton");
			Session.Click("AlbumBtn");
			// Both scene names are set by the click, before the album scene has loaded.
			Assert.Equal("MenuScene", CGlobalvariable.prevSceneName);
			Assert.Equal("CardAlbumScene", CGlobalvariable.nextSceneName);
		}
	}

	[Fact]
	public void GreetingIsStoredAndShownBack()
	{
		using (GameHost host = new GameHost())
		{
			ToMenu(host, "menu03");
			Session.Click("labelPanel");
			Session.Input("changeMsg", "Hello");
			Session.Click("identifyBtn");
			Engine.Run(2f);

			Assert.Equal("Hello", host.Server.Store.Find("menu03").Profile);
			Assert.Equal("Hello", Find<CProfilePopup>().greatingMsg.text);
			// Confirming the greeting closes the profile panel.
			Assert.Null(Session.Find("PanelProfile"));

			Session.Click("labelPanel");
			Session.Input("changeMsg", "Hi there!");
			Session.Click("identifyBtn");
			// The second greeting is refused with the profile_other_text message, and the server
			// keeps "Hello".
			Assert.Equal(Localization.instance.Get("profile_other_text"), CImagePopup.LabelPopupMsg.text);
			Assert.Equal("Hello", host.Server.Store.Find("menu03").Profile);
		}
	}

	[Fact]
	public void LeaderCardChosenInTheListBecomesTheMenusCard()
	{
		using (GameHost host = new GameHost())
		{
			ToMenu(host, "menu04");
			Session.Click("BtnLeaderCard");
			Engine.Run(0.5f);
			CCardData card = CUserData.Instance.listMyCardData[1];
			// FindItem returns an empty name when no row matches, and the click then fails.
			Assert.True(Session.Click(FindItem(card.uniqueID)));
			Session.Click("idenfityBtn");
			Engine.Run(1f);

			Assert.Equal(card.uniqueID, host.Server.Store.Find("menu04").LeaderCard);
			Assert.Equal(card.uniqueID, CUserData.Instance.readCardId);
			Assert.Equal(CTables.cardtables[card.cardID].Name, Find<CButtonLoad>().generateCard.Name.text);
			Assert.False(CLeaderCard.isVisible);
		}
	}

	static string FindItem(int uid)
	{
		Transform items = GameObject.Find("Items").transform;
		for (int i = 0; i < items.childCount; i++)
		{
			// Rows whose names contain "BL" are skipped; the unique id of each other row is read
			// from its name.
			if (!items.GetChild(i).name.Contains("BL") && CUtil.GetCardUniqueID(items.GetChild(i).name) == uid)
			{
				return items.GetChild(i).name;
			}
		}
		return string.Empty;
	}

	[Fact]
	public void LevelUpPopupShowsTheNewMaximaAgainstTheOldAndLevel15CreditsTheReward()
	{
		using (GameHost host = new GameHost())
		{
			ToMenu(host, "menu05");
			Assert.False(CUserLVUpPopup.instance.isVisable);

			// Levels gained since: the server's account is at level 15 with that level's maxima.
			GameServer.Account account = host.Server.Store.Find("menu05");
			account.Level = 15;
			// The maxima come from row 15 of the growth table, as they would after real level-ups.
			account.MaxCardCount = CTables.userGrowthtables[15].Max_Card_count;
			account.FriendCount = CTables.userGrowthtables[15].Friend_count;
			host.Start();
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			// Web pages may open during this wait, so they are closed inside the condition until
			// the popup shows.
			GameHost.Until(() =>
			{
				if (WebMediator.IsVisible())
				{
					WebMediator.PostMessage("/close");
				}
				return CUserLVUpPopup.instance != null && CUserLVUpPopup.instance.isVisable;
			});

			CUserLVUpPopup popup = CUserLVUpPopup.instance;
			Assert.Equal("Level 1", popup.prevUserLvLabel.text);
			Assert.Equal("Level 15", popup.userLvLabel.text);
			// The card maximum is shown at level 1 before and at level 15 after.
			Assert.Equal(CTables.userGrowthtables[1].Max_Card_count.ToString(), popup.preCardCountLabel.text);
			Assert.Equal(CTables.userGrowthtables[15].Max_Card_count.ToString(), popup.currCardCountLabel.text);
			Assert.Equal(15, CUserData.Instance.preLevel);

			// The reward: the level's bonus in stars, shown at once.
			int stars = account.Star + CTables.userGrowthtables[15].Lv_UP_Bonus;
			Session.Click("CUserLVUpPopup");
			// Waits on the server's flag, since the reward is credited there.
			GameHost.Until(() => account.LevelUpEventDone);
			Assert.False(popup.isVisable);
			Engine.Run(1f);
			Assert.Equal(stars, account.Star);
			Assert.Equal(stars, CUserData.Instance.preStar);
		}
	}

	[Fact]
	public void SlotPurchaseRaisesTheMaximumForStarsAndTooFewStarsOpensTheMiniShop()
	{
		using (GameHost host = new GameHost())
		{
			ToMenu(host, "menu06");
			GameServer.Account account = host.Server.Store.Find("menu06");
			int max = account.MaxCardCount;
			// The slot price in stars comes from the price table.
			int price = CTables.priceEtcTable["Card_inventory_up"].Tear_Sale;
			Session.Click("BtnLeaderCard");
			Session.Click("CInvenExtend");
			Session.Click("BtnConfirm");
			Engine.Run(1f);

			// Each purchase adds 5 slots, on the server and in the client.
			Assert.Equal(max + 5, account.MaxCardCount);
			Assert.Equal(max + 5, CUserData.Instance.maxCardCount);
			Assert.Equal(account.Star, CUserData.Instance.star);
			Assert.Equal(string.Format(Localization.instance.Get("extend_success"), max, max + 5), CImagePopup.LabelPopupMsg.text);
			// After one purchase fewer stars remain than the price, so the second attempt below
			// must fail.
			Assert.True(account.Star < price);

			Session.Click("BtnConfirm");
			Session.Click("CInvenExtend");
			Session.Click("BtnConfirm");
			Assert.Equal(Localization.instance.Get("lackofstar"), CImagePopup.LabelPopupMsg.text);
			Session.Click("BtnConfirm");
			Assert.Contains("minishop", WebMediator.Url);
			// The refused purchase leaves the maximum unchanged.
			Assert.Equal(max + 5, account.MaxCardCount);
		}
	}

	[Fact]
	public void SoundSwitchIsKeptAndAppliedAtTheNextStart()
	{
		using (GameHost host = new GameHost())
		{
			ToMenu(host, "menu07");
			Navigate("ConfigBtn", "ConfigScene");
			Session.Click("BgmOff");
			// The switch is stored as the string "False" under the BGM key.
			Assert.Equal("False", PlayerPrefs.GetString("BGM"));

			// Forcing the flag on shows that the restart reads the stored setting rather than
			// keeping the old value.
			CSoundManager.isBGMPlay = true;
			host.Start();
			Assert.False(CSoundManager.isBGMPlay);
			// The flag is static, so it is turned on again for later tests.
			CSoundManager.isBGMPlay = true;
		}
	}

	[Fact]
	public void AccountLinkLetsThePlayerKeepTheLinkedAccountsData()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account other = host.Server.NewAccount("other08", "pw08", "Linked");
			other.FacebookId = "fb08";
			// The sign-in returns this id, which links the stored account "other08".
			System.Environment.SetEnvironmentVariable("GAME_SIGNIN_ID", "fb08");
			ToMenu(host, "menu08");
			Navigate("ConfigBtn", "ConfigScene");
			Session.Click("facebookLoginButton");
			Engine.Run(1f);

			Assert.Equal("Linked", GlobalData.Instance.accountData.Nickname);
			// Both accounts are offered: the linked one and this device's.
			Assert.Equal("Hero", GlobalData.Instance.currentAccountData.Nickname);
			Assert.True(CConfigMng.instance.accountDataPanel.activeSelf);

			// This checkbox keeps the linked account's data.
			Session.Click("accountDataCheckbox");
			Session.Click("AccountDataPanelOkBtn");
			Session.Click("AccountDataConfirmPanelOkBtn");
			GameHost.Until(() => CUserData.Instance.nickname == "Linked" && Application.loadedLevelName == "MenuScene");
			// The client switches to the linked account, and the old account loses its Facebook
			// id.
			Assert.Equal("other08", PlayerPrefs.GetString("userid"));
			Assert.Equal(string.Empty, host.Server.Store.Find("menu08").FacebookId);
			// Logs out and clears the variable so later tests don't sign in as this account.
			FB.Logout();
			System.Environment.SetEnvironmentVariable("GAME_SIGNIN_ID", null);
		}
	}

	[Fact]
	public void GoogleLinkCanKeepThisDevicesData()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account other = host.Server.NewAccount("other11", "pw11", "Linked");
			other.GoogleId = "g11@example";
			System.Environment.SetEnvironmentVariable("GAME_SIGNIN_EMAIL", "g11@example");
			ToMenu(host, "menu11");
			Navigate("ConfigBtn", "ConfigScene");
			Session.Click("googlePlusSigninButton");
			Engine.Run(1f);
			Assert.True(CConfigMng.instance.accountDataPanel.activeSelf);
			Assert.Equal("Linked", GlobalData.Instance.accountData.Nickname);

			// This checkbox keeps this device's data, so the Google id moves to menu11 and the
			// other account loses it.
			Session.Click("currentAccountDataCheckbox");
			Session.Click("AccountDataPanelOkBtn");
			Session.Click("AccountDataConfirmPanelOkBtn");
			Engine.Run(1f);
			Assert.Equal("g11@example", host.Server.Store.Find("menu11").GoogleId);
			Assert.Equal(string.Empty, other.GoogleId);
			Assert.Equal("menu11", CUserData.Instance.userId);
			GooglePlus.Instance.GooglePlusLogout();
			System.Environment.SetEnvironmentVariable("GAME_SIGNIN_EMAIL", null);
		}
	}

	[Fact]
	public void LogoutUnlinksAndGoesBackToTheLoginWithoutTheSavedAccount()
	{
		using (GameHost host = new GameHost())
		{
			ToMenu(host, "menu09");
			Navigate("ConfigBtn", "ConfigScene");
			// With no GAME_SIGNIN_EMAIL set, the sign-in uses "localplayer@localhost".
			Session.Click("googlePlusSigninButton");
			Engine.Run(1f);
			Assert.Equal("localplayer@localhost", host.Server.Store.Find("menu09").GoogleId);
			Session.Click("googlePlusSignoutButton");
			Assert.Equal(Localization.instance.Get("config_logout"), CImagePopup.LabelPopupMsg.text);
			Session.Click("BtnConfirm");
			// Confirming the logout loads the login scene, deletes the saved userid and unlinks
			// the account on the server.
			GameHost.Until(() => Application.loadedLevelName == "LoginScene");

			Assert.False(PlayerPrefs.HasKey("userid"));
			Assert.Equal(string.Empty, host.Server.Store.Find("menu09").GoogleId);
		}
	}

	[Fact]
	public void EventCodeIsTakenOnceByAnAccount()
	{
		using (GameHost host = new GameHost())
		{
			// The server accepts this code.
			host.Server.Store.EventCode = "SPRING";
			ToMenu(host, "menu12");
			Navigate("ConfigBtn", "ConfigScene");
			Session.Input("input", "SPRING");
			Session.Click("CodeAcceptBtn");
			Engine.Run(0.5f);
			Assert.Equal(Localization.instance.Get("event_code_accept"), CImagePopup.LabelPopupMsg.text);
			Assert.True(host.Server.Store.Find("menu12").EventCodeTaken);

			Session.Click("BtnConfirm");
			Session.Click("CodeAcceptBtn");
			Engine.Run(0.5f);
			// Entering the same code a second time is refused with this message.
			Assert.Equal("You have already entered this code.", CImagePopup.LabelPopupMsg.text);
		}
	}

	[Fact]
	public void BackTwiceOnTheMenuQuits()
	{
		using (GameHost host = new GameHost())
		{
			ToMenu(host, "menu10");
			// Four seconds let the menu settle before the keys are pressed.
			Engine.Run(4f);
			Session.Key("Escape");
			// The first Escape does not quit; only the second one does.
			Assert.False(Application.isQuitting);
			Session.Key("Escape");
			Assert.True(Application.isQuitting);
		}
	}
}
