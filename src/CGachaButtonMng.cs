using UnityEngine;
using System.Collections;

/// <summary>
/// The card gacha scene's button manager. At the scene's start it asks for the gacha list, whose
/// reply fills CPopUpCardPull.gachaIds and gachaPoint. The two draw popups (gold, and the one
/// whose name holds "Rare" for stars) read those lists in their Start, so they are held back until
/// a button opens one; each button asks for its own kind's list first.
/// </summary>
public class CGachaButtonMng : MonoBehaviour
{
	/// <summary>
	/// 0 while a draw popup is open (Back and Escape then reload the gacha scene, which closes it);
	/// -1 otherwise.
	/// </summary>
	public static int ResultCode = -1;

	/// <summary>
	/// Set by CPopUpCardPull.Start; cleared when the scene starts again.
	/// </summary>
	public static bool isPopupGacha = false;

	private CPopUpCardPull normalPopup;
	private CPopUpCardPull rarePopup;

	private CPopUpCardPull waitPopup;

	void Awake()
	{
		foreach (CPopUpCardPull popup in FindObjectsOfType<CPopUpCardPull>())
		{
			if (popup.name.Contains("Rare"))
			{
				rarePopup = popup;
			}
			else
			{
				normalPopup = popup;
			}
			// Disabled so that its Start waits until the popup is opened.
			popup.enabled = false;
		}
	}

	void Start()
	{
		isPopupGacha = false;
		ResultCode = -1;

		HidePopup(normalPopup);
		HidePopup(rarePopup);

		SendGachaList("N");
	}

	private void HidePopup(CPopUpCardPull popup)
	{
		if (popup == null)
		{
			return;
		}
		popup.gameObject.SetActiveRecursively(false);
		popup.enabled = true;
	}

	private void SendGachaList(string gachaType)
	{
		CSendPacket.Instance.AddPacketDatas("action", "gachalist");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("gachatype", gachaType);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.GACHA_LIST, true);
	}

	// 일반 뽑기 버튼
	private void OnClickNormalGacha()
	{
		OpenPopup(normalPopup, "N");
	}

	// 프리미엄 뽑기 버튼
	private void OnClickRareGacha()
	{
		OpenPopup(rarePopup, "P");
	}

	private void OpenPopup(CPopUpCardPull popup, string gachaType)
	{
		if (popup == null || isPopupGacha || waitPopup != null || CSendPacket.Instance.IsNetProcess)
		{
			return;
		}

		waitPopup = popup;
		SendGachaList(gachaType);
		StartCoroutine("ShowPopupAfterList");
	}

	/// <summary>
	/// Opens the waiting popup once the list has arrived; an error popup or a short list leaves it
	/// closed.
	/// </summary>
	private IEnumerator ShowPopupAfterList()
	{
		while (CSendPacket.Instance.IsNetProcess)
		{
			yield return null;
		}

		if (!CImagePopup.isVisible && CPopUpCardPull.gachaIds.Count >= 2 && CPopUpCardPull.gachaPoint.Count >= 2)
		{
			ResultCode = 0;
			waitPopup.gameObject.SetActiveRecursively(true);
		}
		waitPopup = null;
	}
}
