using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Healing by a friend. HealingPopUp asks for the friends who can heal now (FRIEND_HEALLIST, whose
/// reply fills CUserData.friendListData with IsHealing) and then opens the healing list
/// (CHealingFriendList builds its rows on enable). HealingFriend sends FRIEND_HEALING with the
/// player's wounded own and friend cards; once the reply has come without an error, those cards
/// are back at full HP and that friend waits out the cool-down.
/// </summary>
public class CHealingMng : MonoBehaviour
{
	public static CHealingMng instance = null;

	public GameObject CloseButton;

	private CHealingFriendList healingFriendList;

	private List<int> healCards = new List<int>();
	private string healFriendId;

	private StringBuilder builder = new StringBuilder(50);

	void Awake()
	{
		instance = this;
		UIEventListener.Get(CloseButton).onClick = OnClickClose;
	}

	void Start()
	{
		healingFriendList = FindObjectOfType<CHealingFriendList>();
		ShowList(false);
	}

	void OnDestroy()
	{
		instance = null;
	}

	private void ShowList(bool show)
	{
		if (healingFriendList != null)
		{
			healingFriendList.gameObject.SetActiveRecursively(show);
		}
		CloseButton.SetActiveRecursively(show);
	}

	// 치료해 줄 수 있는 친구 목록 요청
	public void HealingPopUp()
	{
		if (CSendPacket.Instance.IsNetProcess)
		{
			return;
		}

		CSendPacket.Instance.AddPacketDatas("action", "healfriendlist");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.FRIEND_HEALLIST, true);

		StartCoroutine("HealListComplete");
	}

	private IEnumerator HealListComplete()
	{
		while (CSendPacket.Instance.IsNetProcess)
		{
			yield return null;
		}

		if (!CImagePopup.isVisible)
		{
			ShowList(false);
			ShowList(true);
		}
	}

	// 친구에게 치료 요청: 체력이 닳은 내 카드 전부
	public void HealingFriend(string friendId)
	{
		if (CSendPacket.Instance.IsNetProcess)
		{
			return;
		}

		healFriendId = friendId;
		healCards.Clear();
		builder.Remove(0, builder.Length);
		foreach (CCardData card in WoundedCards())
		{
			if (builder.Length > 0)
			{
				builder.Append(",");
			}
			builder.Append(card.uniqueID);
			healCards.Add(card.uniqueID);
		}

		CSendPacket.Instance.AddPacketDatas("action", "healfriend");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("friendid", friendId);
		CSendPacket.Instance.AddPacketDatas("healcards", builder.ToString());
		CSendPacket.Instance.SendMessage(PacketType.TYPE.FRIEND_HEALING, true);

		StartCoroutine("HealingComplete");
	}

	private IEnumerator HealingComplete()
	{
		while (CSendPacket.Instance.IsNetProcess)
		{
			yield return null;
		}

		if (CImagePopup.isVisible)
		{
			yield break;
		}

		foreach (CCardData cardData in WoundedCards())
		{
			int uniqueId = cardData.uniqueID;
			if (!healCards.Contains(uniqueId))
			{
				continue;
			}
			cardData.Hp = cardData.MaxHp;

			if (CDungeonProcessData.Instance.BattleCardsDic.ContainsKey(uniqueId))
			{
				CGenerateCard card = CDungeonProcessData.Instance.BattleCardsDic[uniqueId];
				card.SliderHp.sliderValue = 1f;
				card.HealingIcon.enabled = false;
			}
		}

		foreach (CFriendData friendData in CUserData.Instance.friendListData)
		{
			if (friendData.userId == healFriendId)
			{
				friendData.IsHealing = false;
			}
		}

		ShowList(false);
	}

	private List<CCardData> WoundedCards()
	{
		List<CCardData> cards = new List<CCardData>();
		foreach (Dictionary<int, CCardData> dic in new Dictionary<int, CCardData>[] { CUserData.Instance.aryCardData, CUserData.Instance.aryFriendCardData })
		{
			foreach (CCardData card in dic.Values)
			{
				if (card.Hp < card.MaxHp && !cards.Contains(card))
				{
					cards.Add(card);
				}
			}
		}
		return cards;
	}

	private void OnClickClose(GameObject go)
	{
		ShowList(false);
	}
}
