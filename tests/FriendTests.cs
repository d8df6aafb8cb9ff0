using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests run one at a time because GameHost's assembly attribute turns off parallel runs. This
/// matters because the client's state lives in static singletons that GameHost clears between
/// starts.
/// </summary>
public class FriendTests
{
	// Two players on one server: "Alice" (alice01, made on the server) and "Bobby" (bobby01, registered through the game).
	static GameHost TwoPlayers()
	{
		GameHost host = new GameHost();
		host.Server.NewAccount("alice01", "pass1234", "Alice");
		host.Register("bobby01", "pass1234", "Bobby");
		// Register ends on the menu, so bobby01 is the signed-in player from here on.
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		return host;
	}

	/// <summary>
	/// Writes both sides of the friendship straight into the store. The client only sees it once a
	/// list is fetched again.
	/// </summary>
	static void MakeFriends(GameHost host, string a, string b)
	{
		host.Server.Store.Find(a).Friends.Add(b);
		host.Server.Store.Find(b).Friends.Add(a);
	}

	// The menu's friend button, as CPopMenu.OnClick knows it by name: FRIEND_LIST, whose reply loads FriendMngScnene.
	internal static void OpenFriends()
	{
		// A bare object made only to be handed to OnClick. It stands in no scene.
		GameObject button = new GameObject("FriendBtn");
		button.AddComponent<UIImageButton>().normalSprite = "m_friend supervision_off";
		GameHost.Until(() => CPopMenu.Instance != null);
		CPopMenu.Instance.EnablePopMenu();
		CPopMenu.Instance.SendMessage("OnClick", button);
		// Waits until no packet is in flight and the loading circle is gone, so the list has been
		// built from the reply before anything is asserted.
		GameHost.Until(() => Application.loadedLevelName == "FriendMngScnene" && CMakeFriendList.instance != null
			&& !CSendPacket.Instance.IsNetProcess && !CLoadingCircle.Instance.IsShowCircle());
		Settle();
	}

	[Fact]
	public void FriendListShowsEachFriendAndTheCountAgainstTheMaximum()
	{
		using (GameHost host = TwoPlayers())
		{
			MakeFriends(host, "alice01", "bobby01");
			OpenFriends();

			// The store has only been changed since the game started, so Alice's level is still 1.
			CFriendData alice = Assert.Single(CUserData.Instance.friendListData);
			Assert.Equal("Alice", alice.userName);
			Assert.Equal(1, alice.userLv);
			Assert.NotNull(alice.userLeaderCard);
			Assert.Equal(host.Server.Store.Find("bobby01").FriendCount, CUserData.Instance.friendCount);
			CGenerateFriend row = Assert.Single(CUserData.Instance.aryfriendList);
			Assert.Equal("Alice", row.userNameLabel.text);
			// Alice was only just made on the server, so her last login is under an hour ago.
			Assert.StartsWith("Last login 0d 0h", row.userLastLoginTimeLabel.text);
			// One friend shown against bobby01's maximum, which is read from the same store as the
			// client's friendCount.
			Assert.Equal("1 / " + CUserData.Instance.friendCount, CMakeFriendList.instance.FriendCountLabel.text);
		}
	}

	// The friend code's classes: other areas' components in these scenes are not checked here.
	static readonly string[] Mine = { "Friend", "Requst", "Healing", "CActivityCard", "CFridCardTimeMng", "CRecvPacket" };

	static void Settle()
	{
		// Half a second of game time after the network is idle lets the reply's follow-up work
		// run. Only then are the logged exceptions checked against Mine.
		GameHost.Until(() => !CSendPacket.Instance.IsNetProcess);
		Engine.Run(0.5f);
		Assert.DoesNotContain(Engine.Exceptions, e => Mine.Any(m => e.ToString().Contains(m)));
	}

	static GameObject RequestRow()
	{
		CMakeRequstList list = (CMakeRequstList)Object.FindObjectOfType(typeof(CMakeRequstList));
		// Returns null when the request list has no row, and also when it has more than one.
		return list.transform.childCount == 1 ? list.transform.GetChild(0).gameObject : null;
	}

	// A new start of the game signed in as another account, as its saved id would have it.
	static void SignIn(GameHost host, string userId)
	{
		PlayerPrefs.SetString("userid", userId);
		PlayerPrefs.SetString("password", "pass1234");
		PlayerPrefs.Save();
		// Restarts with the saved id and password, so the login uses that account instead of
		// registering.
		host.Start();
		GameHost.Until(() => Application.loadedLevelName == "MenuScene" && CUserData.Instance.userId == userId);
	}

	[Fact]
	public void SearchedPlayerIsAskedAndSeesTheRequestOnTheTab()
	{
		using (GameHost host = TwoPlayers())
		{
			OpenFriends();
			Player.Session.Input("friendInput", "Alice");
			Player.Session.Click("FindBtn");
			GameHost.Until(() => CFriendDetail.instance.isShowPopUp);

			Assert.Equal("Alice", CFriendDetail.instance.currFriendData.userName);
			Assert.Equal(CGlobalvariable.FRIEND_POP_TYPE.SEARCH_POP_TYPE, CFriendDetail.instance.currFriendData.FriendPopType);
			Player.Session.Click("RequestButton");
			Settle();
			// The request is kept on the sender's account and lists the receiver. Alice sees it
			// only after signing in as herself.
			Assert.Equal(new[] { "alice01" }, host.Server.Store.Find("bobby01").FriendRequests);
			Assert.False(CImagePopup.isVisible);

			SignIn(host, "alice01");
			OpenFriends();
			Assert.Equal("Bobby", Assert.Single(CUserData.Instance.requestFriendData).userName);
			Assert.Equal("Bobby", RequestRow().GetComponent<CGenerateFriend>().userNameLabel.text);
		}
	}

	/// <summary>
	/// Five refused searches: the searcher's own name, a name too short ("Al"), a name too long
	/// ("Alexander"), an existing friend, and an unknown name. The unknown name shows a fixed
	/// message with no localization key.
	/// </summary>
	[Theory]
	[InlineData("Bobby", "find_error_mine_nickname")]
	[InlineData("Al", "find_err_nick_length")]
	[InlineData("Alexander", "find_err_nick_length")]
	[InlineData("Alice", "find_have_friend")]
	[InlineData("Nobody", null)]
	public void SearchRefusesOwnNameShortNamesFriendsAndUnknownPlayers(string nickname, string key)
	{
		using (GameHost host = TwoPlayers())
		{
			MakeFriends(host, "alice01", "bobby01");
			OpenFriends();
			Player.Session.Input("friendInput", nickname);
			Player.Session.Click("FindBtn");
			Settle();

			Assert.True(CImagePopup.isVisible);
			Assert.Equal(key == null ? "No player has this nickname." : Localization.instance.Get(key), CImagePopup.LabelPopupMsg.text);
			Assert.False(CFriendDetail.instance.isShowPopUp);
			// A refused search must leave no found player behind for the detail popup.
			Assert.Null(CUserData.Instance.FindFriendData);
		}
	}

	[Fact]
	public void AcceptingARequestMakesBothFriends()
	{
		using (GameHost host = TwoPlayers())
		{
			// alice01 asked bobby01, so bobby01, the signed-in player, sees her row on his request
			// tab.
			host.Server.Store.Find("alice01").FriendRequests.Add("bobby01");
			OpenFriends();
			UICamera.Click(RequestRow());
			Assert.Equal(CGlobalvariable.FRIEND_POP_TYPE.REQUEST_POP_TYPE, CFriendDetail.instance.currFriendData.FriendPopType);
			Player.Session.Click("AcceptButton");
			Settle();

			Assert.Equal(new[] { "alice01" }, host.Server.Store.Find("bobby01").Friends);
			Assert.Equal(new[] { "bobby01" }, host.Server.Store.Find("alice01").Friends);
			Assert.Empty(host.Server.Store.Find("alice01").FriendRequests);
			Assert.Equal("Alice", Assert.Single(CUserData.Instance.aryfriendList).friendData.userName);
			Assert.Empty(CUserData.Instance.requestFriendData);
			// RequestRow is null once the list has no rows left.
			Assert.Null(RequestRow());
		}
	}

	[Fact]
	public void RefusingARequestLeavesNoFriendship()
	{
		using (GameHost host = TwoPlayers())
		{
			host.Server.Store.Find("alice01").FriendRequests.Add("bobby01");
			OpenFriends();
			UICamera.Click(RequestRow());
			Player.Session.Click("RefuseButton");
			Settle();

			Assert.Empty(host.Server.Store.Find("alice01").FriendRequests);
			Assert.Empty(host.Server.Store.Find("bobby01").Friends);
			Assert.Empty(CUserData.Instance.requestFriendData);
			Assert.Empty(CUserData.Instance.aryfriendList);
		}
	}

	[Fact]
	public void DeletingAFriendRemovesItFromBothLists()
	{
		using (GameHost host = TwoPlayers())
		{
			MakeFriends(host, "alice01", "bobby01");
			OpenFriends();
			Player.Session.Click("000_alice01_Alice");
			Assert.Equal(CGlobalvariable.FRIEND_POP_TYPE.FRIEND_LIST_POP_TYPE, CFriendDetail.instance.currFriendData.FriendPopType);
			Player.Session.Click("DeleteButton");
			Settle();

			Assert.Empty(host.Server.Store.Find("bobby01").Friends);
			Assert.Empty(host.Server.Store.Find("alice01").Friends);
			Assert.Empty(CUserData.Instance.aryfriendList);
			// With no friends left, the list shows the zero-friends label instead of rows.
			Assert.Equal(Localization.instance.Get("frined_not_count"), CMakeFriendList.instance.FriendZeroLabel.text);
		}
	}

	[Fact]
	public void FriendHealsTheCardsOnceUntilTheCoolDownIsOver()
	{
		using (GameHost host = new GameHost())
		{
			// On the walk with wounded cards, a wounded card touched opens the list of the friends who can heal.
			BattleTests.ToBattle(host, "bobby01", true, DungeonTests.CHEST_FLOORS, "PreBattleScene");
			host.Server.NewAccount("alice01", "pass1234", "Alice");
			// The friendship is written after the battle setup. It is fetched only when the
			// wounded card is touched.
			MakeFriends(host, "alice01", "bobby01");
			GameHost.Until(() => CProgressDungeon.Player_Start, 30f);
			Assert.True(Player.Session.Click("CMakeBattleCard/cardTemplate(Clone)"));
			Settle();
			Assert.True(CUserData.Instance.friendListData[0].IsHealing);
			CGenerateFriend row = Object.FindObjectOfType<CHealingFriendList>().GetComponentInChildren<CGenerateFriend>();
			Assert.Equal("Alice", row.userNameLabel.text);

			Player.Session.Click(row.name);
			Settle();
			// After one heal every card is back to full, and the server records the heal time
			// against alice01.
			Assert.All(CUserData.Instance.aryCardData.Values, c => Assert.Equal(c.MaxHp, c.Hp));
			Assert.True(host.Server.Store.Find("bobby01").HealTimes.ContainsKey("alice01"));

			CHealingMng.instance.HealingPopUp();
			Settle();
			row = Object.FindObjectOfType<CHealingFriendList>().GetComponentInChildren<CGenerateFriend>();
			Assert.False(row.friendData.IsHealing);
			Player.Session.Click(row.name);
			Assert.Equal(Localization.instance.Get("Healing_enough_time"), CImagePopup.LabelPopupMsg.text);
			// The server also refuses a direct healfriend call while the cool-down runs, so the
			// limit does not rest on the client alone.
			Assert.StartsWith("110&", host.Server.Handle(new System.Collections.Generic.Dictionary<string, string>
				{ { "action", "healfriend" }, { "userid", "bobby01" }, { "friendid", "alice01" } }));
		}
	}

	[Fact]
	public void CopiedLeaderCardJoinsTheFriendCardsAndTheCoolDownCounts()
	{
		using (GameHost host = TwoPlayers())
		{
			MakeFriends(host, "alice01", "bobby01");
			OpenFriends();
			Player.Session.Click("000_alice01_Alice");
			Player.Session.Click("CopyButton");
			Player.Session.Click("IdenfityButton");
			GameHost.Until(() => CUserData.Instance.aryFriendCardData.Count == 1);
			Settle();

			// The copied card is stored on the server and keyed on the client by the same unique
			// id.
			GameServer.FriendCard stored = Assert.Single(host.Server.Store.Find("bobby01").FriendCards);
			int uid = CUserData.Instance.aryFriendCardData.Keys.First();
			Assert.Equal(stored.Card.UniqueId, uid);
			Assert.Equal(24 * 3600, CUserData.Instance.aryFriendCardTime[uid].LimitTime);
			Assert.Equal("copy_forbid", CFriendDetail.instance.CopyButton.normalSprite);
			Engine.Run(2f);
			// Two seconds of game time later, the friend's copy cool-down must have started
			// counting down from 86400.
			Assert.InRange(CUserData.Instance.aryfriendList[0].friendData.CopyLimitTime, 1, 24 * 3600 - 1);
		}
	}

	[Fact]
	public void ReturningAFriendCardEarlyCostsStarsAndIsFreeOnceItsTimeIsOver()
	{
		using (GameHost host = TwoPlayers())
		{
			host.Server.NewAccount("carol01", "pass1234", "Carol");
			foreach (string friend in new[] { "alice01", "carol01" })
			{
				host.Server.Handle(new System.Collections.Generic.Dictionary<string, string>
					{ { "action", "copycard" }, { "userid", "bobby01" }, { "friendid", friend } });
			}
			GameServer.Account bobby = host.Server.Store.Find("bobby01");
			GameServer.FriendCard early = bobby.FriendCards[0], over = bobby.FriendCards[1];
			// Moving the start back 60 s leaves at most 86400 - 60 = 86340 s, as the assertion
			// below checks.
			early.StartTime -= 60;
			// A limit of 0 with the end set to now makes this card's time already over before the
			// game starts.
			over.LimitTime = 0;
			over.Ends = System.DateTime.Now;
			host.Start();
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Engine.Run(1.5f);
			Assert.InRange(CUserData.Instance.aryFriendCardTime[early.Card.UniqueId].LimitTime, 1, 24 * 3600 - 60);

			GameObject button = new GameObject("MngBtn");
			button.AddComponent<UIImageButton>().normalSprite = "m_card supervision_off";
			CPopMenu.Instance.EnablePopMenu();
			CPopMenu.Instance.SendMessage("OnClick", button);
			GameHost.Until(() => Application.loadedLevelName == "CardInventory" && CDeleteFriendCard.instance != null);
			Settle();
			int stars = bobby.Star;
			int price = CTables.priceEtcTable["F_Card_Delete"].Tear_Sale;

			// The friend tab: a touch centres a card, a touch on the centred card offers its return.
			Player.Session.Click("FriendCardBtn");
			Settle();
			string card = Object.FindObjectOfType<CItemManager>().generateItems.Select(item => item.name)
				.Single(name => CUtil.GetCardUniqueID(name) == early.Card.UniqueId);
			Assert.NotEqual(early.Card.UniqueId, CItemManager.centerCardId);
			Player.Session.Click(card);
			// The first touch only centres the card, so no popup shows yet.
			Assert.False(CImagePopup.isVisible);
			Player.Session.Click(card);
			Player.Session.Click("BtnConfirm");
			Settle();
			// The early return cost the table's price, on both the server and the client.
			Assert.Equal(stars - price, bobby.Star);
			Assert.Equal(stars - price, CUserData.Instance.star);
			Assert.False(CUserData.Instance.aryFriendCardData.ContainsKey(early.Card.UniqueId));

			// Returning the expired card shows the time-over message instead of a price.
			CDeleteFriendCard.instance.DeleteFriendCard(over.Card.UniqueId);
			Assert.Equal(Localization.instance.Get("frined_card_time_over"), CImagePopup.LabelPopupMsg.text);
			Player.Session.Click("BtnConfirm");
			Settle();
			// Star count unchanged, so returning the expired card was free.
			Assert.Equal(stars - price, bobby.Star);
			Assert.Empty(bobby.FriendCards);
			Assert.Empty(CUserData.Instance.aryFriendCardData);
			Assert.Equal(Localization.instance.Get("frined_card_enough"), CImagePopup.LabelPopupMsg.text);
		}
	}

	[Fact]
	public void AFriendCardCopiedBeforeMidnightKeepsCountingDownAfterIt()
	{
		using (GameHost host = TwoPlayers())
		{
			host.Server.Handle(new System.Collections.Generic.Dictionary<string, string>
				{ { "action", "copycard" }, { "userid", "bobby01" }, { "friendid", "alice01" } });
			GameServer.FriendCard card = host.Server.Store.Find("bobby01").FriendCards[0];
			// Copied yesterday, a minute later in the day than now: a minute is left.
			card.StartTime = ((int)System.DateTime.Now.TimeOfDay.TotalSeconds + 60) % (24 * 3600);
			host.Start();
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Engine.Run(1.5f);
			Assert.InRange(CUserData.Instance.aryFriendCardTime[card.Card.UniqueId].LimitTime, 1, 60);
		}
	}

	[Fact]
	public void ReturningWithTooFewStarsSendsNothing()
	{
		using (GameHost host = TwoPlayers())
		{
			host.Server.Handle(new System.Collections.Generic.Dictionary<string, string>
				{ { "action", "copycard" }, { "userid", "bobby01" }, { "friendid", "alice01" } });
			// Zero stars is below any positive return price.
			host.Server.Store.Find("bobby01").Star = 0;
			host.Start();
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			Settle();
			int uid = CUserData.Instance.aryFriendCardData.Keys.Single();

			CDeleteFriendCard.instance.DeleteFriendCard(uid);
			Player.Session.Click("BtnConfirm");
			Settle();
			Assert.Equal(Localization.instance.Get("lackofstar"), CImagePopup.LabelPopupMsg.text);
			Assert.Single(host.Server.Store.Find("bobby01").FriendCards);
			// A refused return leaves the card on both the server and the client.
			Assert.True(CUserData.Instance.aryFriendCardData.ContainsKey(uid));
		}
	}
}
