using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds one row per sellable card, but only the first rows get a full card object; the rest are
/// filled in later as they scroll into view.
/// </summary>
public class CSellCardCreate : MonoBehaviour 
{
	public GameObject SellListObj;		// 카드판매 리스트 Object 		
	public GameObject SellListCard;		// 카드판매 리스트 카드 

	// 3열 정렬
	private UIGrid uiGrid;
	
	// 리스트 카드 생성관련 변수 
	public GameObject sellListPanel;
	public bool isCardCreate = false;	
	private int curCardCount = 0;			
	private Vector3 originPanelPos = new Vector3(0, 0, -1);
	private Vector4 originClipPos = new Vector4(0, 35, 420, 530);
	

	private List<int> listCardKey = new List<int>();
	
	// Use this for initialization
	void Start () 
	{		
		uiGrid = GetComponent<UIGrid>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Pulls the list back to its starting position and clip area once it has been scrolled
		// past -700.
		if(sellListPanel.transform.localPosition.y < -700.0f)
		{
			sellListPanel.transform.localPosition = originPanelPos;
			sellListPanel.GetComponent<UIPanel>().clipRange = originClipPos;
		}
	}
	
	//======================
	// 판매 리스트
	//======================
	public IEnumerator SellCardListCreate()
	{	
		// While this flag is set, the manager skips counting and visibility work on the half-built
		// list.
		isCardCreate = true;
		
		// 로딩 서클 
		CLoadingCircle.Instance.ShowLoadingCircle();
		
		// 기존 리스트 삭제
		for(int i = 0 ; i < transform.childCount ; ++i)
			Destroy(transform.GetChild(i).gameObject);		
		
		// Waits one frame because Destroy only removes the old children at the end of the frame;
		// the childCount check below depends on this.
		yield return null;
		
		//----------------
		// 리스트 카드 생성 
		//----------------
		if(this.transform.childCount == 0)
		{
			int initCount = 2;	// 초기에 바로 생성할 카드 개수 
			uiGrid.enabled = false;	// 카드 생성중에는  UIGrid 컴포넌트 비활성화
			sellListPanel.SetActiveRecursively(false);
			curCardCount = 0;
			listCardKey.Clear();
			
			foreach(KeyValuePair<int, CCardData> kvp in CUserData.Instance.aryCardData)
			{
				// Locked cards, battle cards and the card matching readCardId are never offered
				// for sale.
				if(!kvp.Value.isLock && !kvp.Value.IsBattleCard && kvp.Value.uniqueID != CUserData.Instance.readCardId)							
				{
					AddSellCard(kvp.Key);

					// 처음 두 개에만 카드 생성 
					if(--initCount >= 0)
						AddCardObject(kvp.Key, true);					
					
					// 50개 단위로 넘어갈때마다 한프레임 쉰다 
					if(curCardCount % 50 == 0)
						yield return new WaitForEndOfFrame();
				}
			}
			
			// 카드 생성 완료후 그리드 컴포넌트를 활성화 시켜서 Grid 정렬 시킨다
			uiGrid.Reposition();
			uiGrid.repositionNow = true;
			// The grid stays disabled while rows are being added and is repositioned only once,
			// after the last row.
			uiGrid.enabled = true;
			sellListPanel.SetActiveRecursively(true);
			
			// 로딩 서클 종료
			CLoadingCircle.Instance.CloseLoadingCircle();
			
			isCardCreate = false;			
		}
	}

	// 카드 리스트 오브젝트 추가
	private void AddSellCard(int key)
	{
		// 리스트 생성		
		GameObject sellObject = (GameObject)Instantiate(SellListObj);
		sellObject.transform.parent = this.transform;
		sellObject.transform.localPosition = this.transform.localPosition;
		sellObject.transform.localScale = Vector3.one;
		// The zero-padded count at the front keeps the rows in the order they were created, e.g.
		// "007_0123".
		sellObject.name = string.Format("{0:D3}_{1:D4}",curCardCount, key);

		CSellCardMng.instance.SellCardObj.Add(key, sellObject.GetComponent<CGenerateSellCard>());
		
		listCardKey.Add(key);
		curCardCount++;
	}
	
	// 카드 오브젝트 추가	
	public void AddCardObject(int key, bool init)
	{
		CGenerateSellCard generateSellCard = CSellCardMng.instance.SellCardObj[key];
		
		// 이미 생성이 완료된 카드라면 아무것도 하지 않는다
		if(CUtil.FindChild(generateSellCard.gameObject, "CardObject") != null)
			return;
		
		// 카드 생성
		GameObject cardObject = (GameObject)Instantiate(SellListCard);
		cardObject.transform.parent = generateSellCard.gameObject.transform;
		cardObject.transform.localPosition = CUtil.FindChild(generateSellCard.gameObject, "BG").transform.localPosition;
		cardObject.transform.localScale = Vector3.one;
		cardObject.name = "CardObject";			
		
		// CGenerateSellCard 레퍼런스 담기 
		GameObject cardTemplate = CUtil.FindChild(cardObject, "CardTemplate");
		if(cardTemplate != null)
		{
			generateSellCard.generateCardObject = cardTemplate;
			Debug.Log("key cardTemplete : " + key);
		}
		
		// key : 카드데이터 uniqueID 
		generateSellCard.GetComponent<CGenerateSellCard>().GenerateSellList(key, init);

		Debug.Log("AddCardObject : " + key);
	}
	
	// 카드 오브젝트 제거
	public void DeleteCardObject(int key)
	{		
		CGenerateSellCard generateSellCard = CSellCardMng.instance.SellCardObj[key];
		
		GameObject removeCardObject = CUtil.FindChild(generateSellCard.gameObject, "CardObject");		
				
		if(removeCardObject != null)
		{			
			removeCardObject.transform.parent = null;
			// The object is detached and destroyed immediately so a FindChild for "CardObject" in
			// the same frame no longer sees it.
			DestroyImmediate(removeCardObject);
			removeCardObject = null;
		}

		Debug.Log("DeleteCardObject : " + key);
	}	
	
	// 선택한 인덱스의 카드 key 값을 반환한다 
	public int GetCardKey(int index)	{		return listCardKey[index];	}
	
	// 선택한 key 값의 index를 반환한다
	public int GetCardIndex(int key)
	{
		for(int i=0 ; i<listCardKey.Count ; ++i)
			if(listCardKey[i] == key)
				return i;
		
		// Returns -1 when the key is not found.
		return -1;
	}
	
	// 세팅된 카드의 총 갯수 반환
	public int GetCurCardCount()	{		return curCardCount;	}
}
