using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class CSellCardMng : MonoBehaviour 
{
	public UILabel sellPriceLabel;				// 누적 판매금액
	public UILabel NotSellLabel;				// 판매카드 없음 Label
	public UILabel SellLabel;					// 개수 Label
	
	public static CSellCardMng instance;
	public int sellPrice = 0;					// 판매가격 누적 가격
 	
	//3열 정렬
	public UIGrid uiGrid;
 	private int sellCount = 0;					// 판매 카드 개수
	
	public GameObject SellListPanel;
	public CSellCardCreate SellList;
	
	// 서버 체크
	private bool CheckServer = false;
	private bool isSellProcess = false;
	private bool isSellConfirm = false;

	// 판매 UniqueID
	public List<int>						SellUniqueIDStorage = new List<int>();	//판매 카드 UniqueID 추가 삭제 시키는 List
	public Dictionary<int,CGenerateSellCard>	SellCardObj = new Dictionary<int, CGenerateSellCard>();

	// 최대 판매 개수 
	private int MaxSellCount = 999;

	// 문자열 조합 빌더
	private StringBuilder builder = new StringBuilder(50);

	// setting UIPanel pos value
	private readonly Vector4 ORIGIN_VEC4 = new Vector4(0, 35, 420, 530);
	/// <summary>
	/// Holds only x, y and z; the fourth component is 0, and it is assigned to a Vector3 position.
	/// </summary>
	private readonly Vector4 ORIGIN_VEC3 = new Vector4(0, 0, -1);

	// Use this for initialization
	void Start () 
	{
		// Other components reach this manager through the static instance, so it is set before the
		// list build starts.
		instance = this;		
		sellPrice = 0; 			//가격 초기화 
		sellPriceLabel.text = sellPrice.ToString();
		
		StartCoroutine(SellList.SellCardListCreate());
	}
	// 씬 종료시 인스턴스 해지
	void OnDestroy(){		instance = null;	}
	
	// Update is called once per frame
	void Update () 
	{
		// 리스트 처리 
		ActivityProcess();

		// 판매 리스트 카운트
		SellListCount();

		// 판매 진행 처리 
		SellProcess();
	}	
	
	//=====================
	// 판매 리스트 카운트
	//=====================
	private void SellListCount()
	{
		// Only refreshes the labels when the selected count or the total count has changed; the
		// starting value 999 makes the first call refresh.
		if(MaxSellCount == SellCardObj.Count && sellCount == SellUniqueIDStorage.Count)
			return;

		// 카드 리스트를 전부 생성 완료 했을때만 갯수를 계산한다
		if(SellList.isCardCreate)
			return;		
		
		//-------------------------
		// 판매 가능한 카드가 없다면 
		//-------------------------
		if(SellCardObj.Count == 0)
		{
			NotSellLabel.enabled = true;
			NotSellLabel.text = Localization.instance.Get("sell_not_count");
		}
		else
		{
			NotSellLabel.enabled = false;
		}

		//------------------------
		// 판매리스트 인원 수 ex) 1/100
		//------------------------			
		SellLabel.text = string.Format("{0}  /  {1}", SellUniqueIDStorage.Count, SellCardObj.Count);

		sellCount = SellUniqueIDStorage.Count;
		MaxSellCount = SellCardObj.Count;
	}

	//=============================
	// 카드판매시 누적금액 계산
	//=============================
	public void SellCardCalculation(int price)
	{
		sellPrice += price;
		sellPriceLabel.text = sellPrice.ToString();
	}
	
	//=======================
	// 판매 버튼
	//=======================
	void CardSellClick()
	{
		if(SellUniqueIDStorage.Count > 0)
		{
			// The message format expects the card count first and the total price second.
			var message = String.Format(Localization.instance.Get("sell_card_message"), SellUniqueIDStorage.Count, sellPrice);
			
			isSellConfirm = true;
			// 이미지 팝업 : 팔겠습니까?
			CImagePopup.ShowPopup(message, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
		}
		else
		{
			CImagePopup.ShowPopup("sell_card_err_msg", CImagePopup.POPUP_TYPE.CONFIRM);
		}
	}
	
	//=========================
	// 판매 서버 통신
	//=========================
	private void SellProcess()
	{
		// Waits until the confirm popup has closed before reading which button was pressed.
		if(!isSellConfirm)
			return;
		
		//팔겠습니까 이미지 팝업 완료
		if(!CImagePopup.isVisible)
		{				
			// 팔겠습니까 서버 처리 
			if(CImagePopup.isConfirmPress)
			{
				CSendPacket.Instance.packetDatas.Clear();
				CSendPacket.Instance.AddPacketDatas("action", "sellcard");
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);

				// Empties the reused builder so ids from an earlier sale are not sent again.
				builder.Remove(0, builder.Length);

				// Sends the ids separated by commas, with no trailing comma, e.g. "12,57,90".
				for(int i=0 ; i<SellUniqueIDStorage.Count ; ++i)
				{
					builder.Append(SellUniqueIDStorage[i]);
					if (i!=SellUniqueIDStorage.Count-1) 
						builder.Append(",");
				}
				
				CSendPacket.Instance.AddPacketDatas("sellcards", builder.ToString());
				CSendPacket.Instance.SendMessage(PacketType.TYPE.SELL_CARD, true);

				// 서버 통신 체크 
				CheckServer = true;
				
				// 판매 처리 
				isSellProcess = true;										
				
				StartCoroutine("SellCardSeverComplete");
			}			
			
			// 완료
			isSellConfirm = false;
		}		
	}	
	
	// 판매 서버 통신 끝	
	private IEnumerator SellCardSeverComplete()
	{
		// 서버 체크
		while(CheckServer)
		{
			// Treats the request as finished once the loading circle and any result popup have
			// both closed.
			if(!CLoadingCircle.Instance.IsShowCircle() && !CImagePopup.isVisible)
			{
				CheckServer = false;

				// 판매한 카드 삭제 처리
				for(int i = 0 ; i < SellUniqueIDStorage.Count ; ++i)				
				{
					// Removes each sold card from the user data before the storage that lists them
					// is cleared.
					CUserData.Instance.RemoveCard(SellUniqueIDStorage[i]);
					SellCardObj.Remove(SellUniqueIDStorage[i]);
				}
								
                // 판매 완료간 사운드 출력, 카드가 떨어지는 타이밍 필요
                CSoundManager.Instance.PlayOneShot("cardSell");

				// 판매가격 가격 초기화
				sellPrice = 0;
				sellPriceLabel.text = sellPrice.ToString();
				
				SellUniqueIDStorage.Clear();
				// Empties the whole dictionary, because the rebuild below registers every
				// remaining card again.
				SellCardObj.Clear();
				
				// 리스트 리 생성 
				StartCoroutine(SellList.SellCardListCreate());
				
				SellListPanel.transform.localPosition = ORIGIN_VEC3;
				SellListPanel.GetComponent<UIPanel>().clipRange = ORIGIN_VEC4;
				
				isSellProcess = false;
			}		
			yield return null;
		}

	}
	
	//=========================
	// 판매 성공 이미지 팝업 확인 버튼 클릭시 메뉴 씬 이동
	//=========================
	private void SellSuccessReturnMain()
	{
		// 이미지 팝업 
		if(!CImagePopup.isVisible && isSellProcess)
		{
			if(CImagePopup.isConfirmPress)
			{
				// 메뉴 씬 이동 
				StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
			}
			
			isSellProcess = false;
		}		
	}	
	
	//=========================
	// 판매 카드 전부 비활성화 처리 
	//=========================
	private void AllCancleClick()
	{
		foreach(KeyValuePair<int, CGenerateSellCard> kvp in SellCardObj)
		{
			if(kvp.Value.CheckSell)
			{
 				kvp.Value.SellCheckDisable(true);
			}
		}		
	}

	void ActivityProcess()
	{
		// 리스트 생성이 완료 되었다면
		if(this.transform.childCount == 0 || isSellProcess || SellList.isCardCreate)
			return;

		// 리스트 내 판매카드 생성 및 활성화 처리 
		foreach(KeyValuePair<int, CGenerateSellCard> kvp in SellCardObj)
		{
			// 위치값 유효성 체크 부분
			float pos = kvp.Value.gameObject.transform.localPosition.y + SellListPanel.transform.localPosition.y;			

			// Rows outside -700 to 620 in panel space lose their card object to save memory, and
			// rows back inside get it rebuilt.
			if(pos > 620 || pos < -700)
			{
				if(kvp.Value.gameObject.active)
				{
					kvp.Value.gameObject.SetActiveRecursively(false);
				
					// 카드 오브젝트 제거
					SellList.DeleteCardObject(kvp.Key);
				}
			}
			else
			{
				if(!kvp.Value.gameObject.active)
				{			
					// 카드 오브젝트 추가
					SellList.AddCardObject(kvp.Key, false);

					kvp.Value.gameObject.SetActiveRecursively(true);

					kvp.Value.BackfaceRefresh();
					
					//Storge 에 들어있지 않다면 처리 
					if(!SellUniqueIDStorage.Contains(kvp.Key))						
						kvp.Value.SellCheckDisable(false);	
				}
			}
		}
	}
}
