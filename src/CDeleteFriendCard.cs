/*
 * Runs the removal of a rented friend card as a chain of popups and a server request spread over
 * several frames. The public DeleteFriendCard(int) checks the card's remaining time and opens a
 * confirm popup. Update then polls three steps in order. CheckDeleteFriendCard waits for the popup
 * to close and either asks the player to buy more stars or sends the delete packet.
 * TearChargeWebView opens the shop web view if the player accepts. The parameterless
 * DeleteFriendCard runs once the static isNetSuccess flag is true: it removes the card locally,
 * charges the price unless the rental had expired, and refreshes the inventory view 0.3 s later.
 */
using UnityEngine;

public class CDeleteFriendCard : MonoBehaviour 
{
	/// <summary>
	/// Set in Start, so it points at the most recently started component.
	/// </summary>
	public static CDeleteFriendCard instance = null;
    
	private CCreateInvenCardMag createInven;
    private CCardControl cardControl;

    private bool isCombatscene;
	/// <summary>
	/// Set whenever a delete popup is opened; CheckDeleteFriendCard acts on it once, after that
	/// popup closes.
	/// </summary>
	private bool isDeleteFrinedCared;
	/// <summary>
	/// True when the rental time had already run out; such a deletion skips both the star check and
	/// the charge.
	/// </summary>
	private bool isOverTime;
	/// <summary>
	/// Set after the "lackofstar" popup is shown; TearChargeWebView then waits for the player's
	/// answer.
	/// </summary>
	private bool isEnoughTear;
	
	private int uniqueId;
	
	/// <summary>
	/// This class never sets it to true, only clears it after the local removal has run.
	/// </summary>
	public static bool isNetSuccess;
	
	// Use this for initialization
	void Start () 
	{
		instance = this;
		
		isCombatscene = Application.loadedLevelName.Equals("CardCombatSetting") ? true : false;
		
		// Outside MenuScene the inventory view is looked up. In MenuScene createInven stays unset,
		// and CheckFriendInvenCard uses it.
		if (Application.loadedLevelName.Equals("MenuScene") == false)
		{
			createInven = GameObject.Find("Items").GetComponent<CCreateInvenCardMag>();
		}
		
		if (isCombatscene)
		{
			cardControl = GameObject.Find("_CardControl").GetComponent<CCardControl>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The confirm check runs before the web-view check in each frame, and the local removal
		// runs only after the network flag is set.
		CheckDeleteFriendCard();
		TearChargeWebView();
		DeleteFriendCard();
	}
	
	public void DeleteFriendCard(int uniqueID)
	{
		// An id that is not a known friend card is ignored without any popup.
		if (CUserData.Instance.aryFriendCardData.ContainsKey(uniqueID) == false) { return; }
		uniqueId = uniqueID;
		
		// Time left makes the deletion cost the F_Card_Delete Tear_Sale price, which is formatted
		// into the popup text.
		if (CUserData.Instance.aryFriendCardTime[uniqueID].LimitTime > 0)
		{
			isDeleteFrinedCared = true;
			isOverTime = false;
			
			string str = string.Format(Localization.instance.Get ("frined_card_time_enough"), CTables.priceEtcTable["F_Card_Delete"].Tear_Sale);
				
			CImagePopup.ShowPopup(str, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
		}
		else
		{
			// An expired card gets a confirm-only popup and is deleted for free.
			isDeleteFrinedCared = true;
			isOverTime = true;
			
			CImagePopup.ShowPopup("frined_card_time_over", CImagePopup.POPUP_TYPE.CONFIRM);
		}
	}
	
	private void TearChargeWebView()
	{
		if (isEnoughTear == false) { return; }
		
		// On confirm, the mini-shop opens with the encrypted user id and market name. If the popup
		// closes without confirm, the flag is simply cleared.
		if (isEnoughTear && CImagePopup.isConfirmPress)
		{
			string str	= string.Format(CPatcher.miniShopUrl + "?userid={0}&market={1}", Cryption.EncryptString(CUserData.Instance.userId), Cryption.EncryptString(InAppManager.Instance.GetMarketName()));
			WebMediator.LoadUrl(str);
			WebMediator.SetMargin((int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT, (int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT);
			WebMediator.Show();	
			isEnoughTear = false;
		}
		else if (isEnoughTear && CImagePopup.isVisible == false)
		{
			isEnoughTear = false;		
		}
	}	
	
	private void CheckDeleteFriendCard()
	{
		if (isDeleteFrinedCared == false) { return; }
		
		// Waits until the popup has closed. Whatever the answer, the flag is cleared, so each
		// request is handled once.
		if (isDeleteFrinedCared && CImagePopup.isVisible == false)
		{
			if (CImagePopup.isConfirmPress)
			{
				// Example: price 10, preStar 7, time still left: the "lackofstar" popup opens and
				// no packet is sent. An expired card skips this comparison.
				if (CUserData.Instance.preStar < CTables.priceEtcTable["F_Card_Delete"].Tear_Sale && isOverTime == false)
				{
					isEnoughTear = true;
					
					CImagePopup.ShowPopup("lackofstar", CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
				}
				else
				{
					// Clears the earlier fields so that only this request's data is sent.
					CSendPacket.Instance.packetDatas.Clear();		
					CSendPacket.Instance.AddPacketDatas("action", "delrentcard");
					CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
					CSendPacket.Instance.AddPacketDatas("cardserial", uniqueId.ToString());
					CSendPacket.Instance.SendMessage(PacketType.TYPE.DELETE_FRIEND_CARD, true);	
				}
				
			}
			
			isDeleteFrinedCared = false;
		}
	}
	
	private void DeleteFriendCard()
	{
		if (isNetSuccess == false) { return; }

		if (isCombatscene)
		{
			cardControl.FriendCardDeckDelete(uniqueId);
		}
		else
		{
			//카드 삭제
			for (int k = 0; k < 3; k++)
			{
				for (int i = 0; i < 9; i++)
				{
					if (uniqueId == CUserData.Instance.aryPanelData[k].GetCardData(i))
					{
						CCardCombatMenu.SetCardPanel(k, i, 0);
					}
				}
			}
		}
		
		CUserData.Instance.RemoveCard(uniqueId);
		CUserData.Instance.RemoveFriendCard(uniqueId);
		
		// Charges only a card that still had time, then copies preStar into star so both match.
		if (isOverTime == false)
		{
			CUserData.Instance.preStar -= CTables.priceEtcTable["F_Card_Delete"].Tear_Sale;
			CUserData.Instance.star = CUserData.Instance.preStar;
		}
		// Cleared so the removal runs only once per server success.
		isNetSuccess = false;
		
		// The inventory check and refresh run 0.3 s later rather than in this frame.
		Invoke("CheckFriendInvenCard", 0.3f);
	}
	
	private void CheckFriendInvenCard()
	{
		// When no friend cards remain, shows a notice and switches the menu back to MY_CARD. In
		// every case, the card view is then rebuilt.
		if (CUserData.Instance.aryFriendCardData.Count == 0)
		{
			CImagePopup.ShowPopup("frined_card_enough", CImagePopup.POPUP_TYPE.CONFIRM);			
			
			CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
		}
		StartCoroutine(createInven.DelayCreateCardView());
	}
}
