using System.Linq;
using UnityEngine;
using Xunit;

public class FriendTests
{
	// Two players on one server: "Alice" (alice01, made on the server) and "Bobby" (bobby01, registered through the game).
	static GameHost TwoPlayers()
	{
		GameHost host = new GameHost();
		host.Server.NewAccount("alice01", "pass1234", "Alice");
		host.Register("bobby01", "pass1234", "Bobby");
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		return host;
	}

	static void MakeFriends(GameHost host, string a, string b)
	{
		host.Server.Store.Find(a).Friends.Add(b);
		host.Server.Store.Find(b).Friends.Add(a);
	}

	// The menu's friend button, as CPopMenu.OnClick knows it by name: FRIEND_LIST, whose reply loads FriendMngScnene.
	static void OpenFriends()
	{
		GameObject button = new GameObject("FriendBtn");
		button.AddComponent<UIImageButton>().normalSprite = "m_friend supervision_off";
		CPopMenu.Instance.EnablePopMenu();
		CPopMenu.Instance.SendMessage("OnClick", button);
		GameHost.Until(() => Application.loadedLevelName == "FriendMngScnene" && CMakeFriendList.instance != null
			&& !CSendPacket.Instance.IsNetProcess && !CLoadingCircle.Instance.IsShowCircle());
		Engine.Run(0.5f);
	}

	[Fact]
	public void FriendListShowsEachFriendAndTheCountAgainstTheMaximum()
	{
		using (GameHost host = TwoPlayers())
		{
			MakeFriends(host, "alice01", "bobby01");
			OpenFriends();

			CFriendData alice = Assert.Single(CUserData.Instance.friendListData);
			Assert.Equal("Alice", alice.userName);
			Assert.Equal(1, alice.userLv);
			Assert.NotNull(alice.userLeaderCard);
			Assert.Equal(host.Server.Store.Find("bobby01").FriendCount, CUserData.Instance.friendCount);
			CGenerateFriend row = Assert.Single(CUserData.Instance.aryfriendList);
			Assert.Equal("Alice", row.userNameLabel.text);
			Assert.StartsWith("Last login 0d 0h", row.userLastLoginTimeLabel.text);
			Assert.Equal("1 / " + CUserData.Instance.friendCount, CMakeFriendList.instance.FriendCountLabel.text);
		}
	}
}
