using UnityEngine;

/// <summary>
/// The friend's detail popup: name, level and leader card of one CFriendData, and the buttons its
/// FriendPopType offers: a found player or a player met in a dungeon can be asked (FRIEND_ADD), a
/// received request accepted or refused (FRIEND_ACCEPT / FRIEND_REFUSE), a friend deleted
/// (FRIEND_DELETE), copied (CActivityCard) or challenged to sparring. The replies refresh the lists.
/// </summary>
public class CFriendDetail : MonoBehaviour
{
	public static CFriendDetail instance = null;

	public UILabel userNameLabel;
	public UILabel userLevelLabel;
	public CGenerateCard leaderCard;

	public GameObject RequestButton;
	public GameObject AcceptButton;
	public GameObject RefuseButton;
	public GameObject DeleteButton;
	public UIImageButton CopyButton;
	public GameObject BattleButton;
	public GameObject CloseButton;

	public bool isShowPopUp = false;
	public CFriendData currFriendData = null;

	void Awake()
	{
		instance = this;

		UIEventListener.Get(RequestButton).onClick = OnClickRequest;
		UIEventListener.Get(AcceptButton).onClick = OnClickAccept;
		UIEventListener.Get(RefuseButton).onClick = OnClickRefuse;
		UIEventListener.Get(DeleteButton).onClick = OnClickDelete;
		UIEventListener.Get(CopyButton.gameObject).onClick = OnClickCopy;
		UIEventListener.Get(BattleButton).onClick = OnClickBattle;
		UIEventListener.Get(CloseButton).onClick = OnClickClose;

		gameObject.SetActiveRecursively(false);
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void ShowDetailFriendInfo(CFriendData friendData)
	{
		currFriendData = friendData;
		isShowPopUp = true;
		gameObject.SetActiveRecursively(true);

		userNameLabel.text = friendData.userName;
		userLevelLabel.text = friendData.userLv.ToString();
		leaderCard.GenerateNonInvenCard(friendData.userLeaderCard);

		bool isSearch = friendData.FriendPopType == CGlobalvariable.FRIEND_POP_TYPE.SEARCH_POP_TYPE;
		bool isDungeon = friendData.FriendPopType == CGlobalvariable.FRIEND_POP_TYPE.DUNGEON_POP_TYPE;
		bool isRequest = friendData.FriendPopType == CGlobalvariable.FRIEND_POP_TYPE.REQUEST_POP_TYPE;
		bool isFriend = friendData.FriendPopType == CGlobalvariable.FRIEND_POP_TYPE.FRIEND_LIST_POP_TYPE;

		// 던전에서 만난 유저는 아직 친구가 아닐 때만 요청할 수 있다
		RequestButton.SetActiveRecursively(isSearch || (isDungeon && !IsMyFriend(friendData.userId)));
		AcceptButton.SetActiveRecursively(isRequest);
		RefuseButton.SetActiveRecursively(isRequest);
		DeleteButton.SetActiveRecursively(isFriend);
		CopyButton.gameObject.SetActiveRecursively(isFriend || isDungeon);
		BattleButton.SetActiveRecursively(isFriend);

		CopyCardButtonSprite();
	}

	/// <summary>
	/// Shows whether the leader card can be copied now: CopyLimitTime is the cool-down in seconds.
	/// </summary>
	public void CopyCardButtonSprite()
	{
		if (currFriendData == null)
		{
			return;
		}

		CopyButton.enabled = false;
		if (currFriendData.CopyLimitTime <= 0)
		{
			CopyButton.normalSprite = "copy_off";
			CopyButton.hoverSprite = CopyButton.pressedSprite = "copy_on";
		}
		else
		{
			CopyButton.normalSprite = CopyButton.hoverSprite = CopyButton.pressedSprite = "copy_forbid";
		}
		CopyButton.enabled = true;
	}

	private bool IsMyFriend(string userId)
	{
		foreach (CFriendData friendData in CUserData.Instance.friendListData)
		{
			if (friendData.userId == userId)
			{
				return true;
			}
		}
		return false;
	}

	private void SendFriendPacket(string action, PacketType.TYPE type)
	{
		CSendPacket.Instance.AddPacketDatas("action", action);
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("friendid", currFriendData.userId);
		CSendPacket.Instance.SendMessage(type, true);

		ClosePopUp();
	}

	// 친구 요청
	private void OnClickRequest(GameObject go)
	{
		SendFriendPacket("addfriend", PacketType.TYPE.FRIEND_ADD);
	}

	// 친구 수락
	private void OnClickAccept(GameObject go)
	{
		SendFriendPacket("acceptfriend", PacketType.TYPE.FRIEND_ACCEPT);
	}

	// 친구 거절
	private void OnClickRefuse(GameObject go)
	{
		SendFriendPacket("refusefriend", PacketType.TYPE.FRIEND_REFUSE);
	}

	// 친구 삭제
	private void OnClickDelete(GameObject go)
	{
		SendFriendPacket("delfriend", PacketType.TYPE.FRIEND_DELETE);
	}

	// 대표 카드 복제 (CActivityCard가 FRIEND_CARD_COPY를 보낸다)
	private void OnClickCopy(GameObject go)
	{
		if (currFriendData.CopyLimitTime > 0)
		{
			return;
		}
		CActivityCard.instance.DuplicationPopUp(currFriendData);
	}

	// 친선전: 친구 목록의 줄이 확인 팝업, 카드 선택, PVP_SPARING_START 를 이어간다
	private void OnClickBattle(GameObject go)
	{
		foreach (CGenerateFriend friend in CUserData.Instance.aryfriendList)
		{
			if (friend != null && friend.friendData != null && friend.friendData.userId == currFriendData.userId)
			{
				ClosePopUp();
				friend.SendMessage("OnClickBattle", friend.gameObject);
				return;
			}
		}
	}

	private void OnClickClose(GameObject go)
	{
		ClosePopUp();
	}

	private void ClosePopUp()
	{
		isShowPopUp = false;
		gameObject.SetActiveRecursively(false);
	}
}
