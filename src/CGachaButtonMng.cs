using UnityEngine;

/// <summary>
/// The card gacha scene's button manager. A gacha button asks for its kind's gacha list; the reply
/// fills CPopUpCardPull.gachaIds, gachaPoint and ResultCode, and a zero ResultCode opens that
/// kind's draw popup (gold, or the one whose name holds "Rare" for stars).
/// </summary>
public class CGachaButtonMng : MonoBehaviour
{
	/// <summary>
	/// Status of the last gacha list reply: 0 once a list came back and its popup opened (Back and
	/// Escape then reload the gacha scene, which closes it); -1 when the scene starts.
	/// </summary>
	public static int ResultCode = -1;

	/// <summary>
	/// Set by CPopUpCardPull.Start; cleared when the scene starts again.
	/// </summary>
	public static bool isPopupGacha = false;

	public GameObject normalPopup;
	public GameObject rarePopup;

	private GameObject waitPopup;

	void Start()
	{
		isPopupGacha = false;
		ResultCode = -1;
	}

	void Update()
	{
		if (waitPopup == null || CSendPacket.Instance.IsNetProcess)
			return;

		if (ResultCode == 0)
		{
			waitPopup.SetActiveRecursively(true);
			// The tutorial's premium gacha step waits for its popup to open.
			if (CGlobalvariable.isTutorialUser && waitPopup == rarePopup)
				CTutorial.isOpenRareGacha = true;
		}
		waitPopup = null;
	}

	// 일반 뽑기 버튼
	void OnClickNormalGacha()
	{
		SendGachaList(normalPopup, "N");
	}

	// 프리미엄 뽑기 버튼
	void OnClickRareGacha()
	{
		SendGachaList(rarePopup, "P");
	}

	private void SendGachaList(GameObject popup, string gachaType)
	{
		if (isPopupGacha || waitPopup != null || CSendPacket.Instance.IsNetProcess)
			return;

		waitPopup = popup;
		CSendPacket.Instance.AddPacketDatas("action", "gachalist");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("gachatype", gachaType);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.GACHA_LIST, true);
	}
}
