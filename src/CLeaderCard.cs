/*
 * Lets the player choose a new leader card from the inventory view. OnClickOk rejects an
 * enchant-only card or an unchanged choice; otherwise it sets readCardId, sends a setleader
 * request and starts SetLeaderCardChange. That coroutine waits for the loading circle and popups
 * to clear, then refreshes the scroll items, the attribute icon and the menu card, and closes the
 * panel. The static isVisible flag tracks whether the panel is open, and the menu buttons stay
 * hidden while it is.
 */
using UnityEngine;
using System.Collections;

public class CLeaderCard : MonoBehaviour
{
	public GameObject Black_BG;
    public CGenerateCard generateCard;
    public GameObject panelLeaderCard;
    public CGenerateCard invenGenerateCard;
    public GameObject cardBackface;
    public CItemManager items;
    public GameObject prefapEff;
    public GameObject idenfityBtn;//확인버튼
    public GameObject cancleBtn;
	public GameObject CardBlackBg;
	public GameObject MenuButton;

	/// <summary>
	/// Leader before the change, kept so its scroll item can be refreshed afterwards.
	/// </summary>
	private int preReadCardId;
    private readonly Vector3 BUTTON_SIZE = new Vector3(100f, 200f, 0f);

    /// <summary>
    /// Keeps SetLeaderCardChange polling; set true again before each request.
    /// </summary>
    private bool checkStart = true;
    public static bool isVisible = false;
    
    void OnEnable()
    {
        // On opening, the inventory card's rotation is reset and the dark backdrop and menu
        // buttons are hidden.
        invenGenerateCard.OriginRotateCard();
		CardBlackBg.active = false;
		MenuButton.SetActiveRecursively(false);
		isVisible = true;
    }
	
	void Update()
	{
		// Escape closes the panel unless the card status window is open.
		if (Input.GetKeyDown(KeyCode.Escape) && !CCardStatusMng.instance.isVisable)
		{
            MenuButton.SetActiveRecursively(true);
			isVisible = false;
			gameObject.SetActiveRecursively(false);
		}
	}
    //readcard 현재 리더카드
    //centercardid 현재 싱크가높은카드
    //리더카드 변경시 packet->response 패킷보내고 -> 성공하면 - >modifiy Local Data ->readCard를 변경카드로 할당 -> 스크롤뷰 초기화
    void OnClickOk()
    {
        // centerCardId is the card now at the middle of the scroll view; the enchant-only card
        // cannot become leader.
        if (CUserData.Instance.aryCardData[CItemManager.centerCardId].cardID == CCreateInvenCardMag.ENCHANT_ONLY_CARDID)
        {
            CImagePopup.ShowPopup("readcard_error_enchantcard", CImagePopup.POPUP_TYPE.CONFIRM);
            return;
        }
        //show effect & send packet
        if (CUserData.Instance.readCardId != CItemManager.centerCardId)
        {
            ShowButtonEffect(idenfityBtn, BUTTON_SIZE);
            checkStart = true;

            // readCardId changes locally before any reply arrives; the previous id is saved for
            // the scroll refresh.
            preReadCardId = CUserData.Instance.readCardId;

            //this is current show card id
            CUserData.Instance.readCardId = CItemManager.centerCardId;
            CSendPacket.Instance.AddPacketDatas("action", "setleader");
            CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
            CSendPacket.Instance.AddPacketDatas("cardserial", CUserData.Instance.readCardId.ToString());
            CSendPacket.Instance.SendMessage(PacketType.TYPE.SET_LEADER, true);

            StartCoroutine(SetLeaderCardChange());
        }
        else
        {
            CImagePopup.ShowPopup("err_leadercard_same", CImagePopup.POPUP_TYPE.CONFIRM);
        }
    }

    //모든내용이 완료됬다면 카드오브젝트의 아이디 와 카드정보를 바꿔줌+info
    IEnumerator SetLeaderCardChange()
    {
        while (checkStart)
        {
            // Waits until the request's loading circle is gone and no popup is showing before
            // applying the change.
            if (CLoadingCircle.Instance.IsShowCircle() != true && !CImagePopup.isVisible)
            {
                //서버에서 바꿔주면서 카드데이터가 바꼈으니 위에 aryCardData에서 가져온것 활용해도됨

                if (CItemManager.centerCardId != 0)
                {
                    CUserData.Instance.readCardId = CItemManager.centerCardId;

                    //스크롤뷰를 초기화합니다. (이전 카드, 현재카드)
                    items.RefreshScrollviewItems(preReadCardId);
                    items.RefreshScrollviewItems(CUserData.Instance.readCardId);
                    //속성변경.
                    invenGenerateCard.ChangeAttIcon(CUserData.Instance.readCardId);

                    //깜박거림 방지
                    generateCard.Picture.enabled = false;
                    //카드교체
                    generateCard.GenerateCard(CUserData.Instance.readCardId, false, true);
                    //깜박거림 방지
                    generateCard.Picture.enabled = true;

                    MenuButton.SetActiveRecursively(true);
                    isVisible = false;
                }

                // Clearing checkStart ends the loop after this frame.
                panelLeaderCard.gameObject.SetActiveRecursively(false);
                checkStart = false;
            }

            yield return null;
        }
    }

    void ShowButtonEffect(GameObject target, Vector3 localScale)
    {
        var pos = target.transform.position;
        // The effect is placed 0.1 lower on z than the button before being parented to it.
        pos.z -= 0.1f;
        GameObject tmp = (GameObject)Instantiate(prefapEff, pos, Quaternion.identity);
        tmp.transform.parent = target.transform;
        tmp.transform.localScale = localScale;
    }

    //카드 상세창닫기
    void OnClickCancle()
    {
        // Closes without sending any request and restores the menu buttons.
        ShowButtonEffect(cancleBtn, BUTTON_SIZE);

        panelLeaderCard.gameObject.SetActiveRecursively(false);
        
        MenuButton.SetActiveRecursively(true);
		isVisible = false;
    }
}
