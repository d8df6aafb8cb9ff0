using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The inventory scroller on "Items": keeps the items in display order, the centred card and its
/// neighbours, the picked card, and the drag state the deck editor reads. Item names are
/// "PPPPPP_CCCC_UUUUUUUU_E"; the blank spacers ("BL") are left out.
/// </summary>
public class CItemManager : MonoBehaviour
{
	public static int centerCardId = 0;				// 가운데 카드 uid.
	public static int centerCardIndex = 0;			// 가운데 카드 순서.
	public static int leftCardUniqueId = -1;		// 0보다 작으면 없음.
	public static int rightCardUniqueId = -1;
	public static int selCenterCardID = 0;			// 선택된 카드 uid (판 보기에서는 판 id), 0이면 없음.
	public static bool isReSort = false;
	public static bool onpressing = false;
	
	public List<CGenerateCard> generateItems = new List<CGenerateCard>();
	public bool initialize = false;
	public bool isSorting = false;
	
	// 드래그 (전투 카드 세팅)
	public int comSelecPos = -1;					// -1 인벤토리에서, 0~8 덱 슬롯에서.
	public Vector3 dragPosition = Vector3.zero;		// 이번 프레임 이동량 (받는 쪽이 0으로).
	public Vector3 selItemPosition = Vector3.zero;
	public bool isDraggingMode = false;
	public bool isCreateDragObj = false;
	public bool isReleaseInven = false;
	
	private List<GameObject> itemObjects = new List<GameObject>();
	private List<int> itemUids = new List<int>();
	private Vector2 pressDelta = Vector2.zero;
	private int dragUid = 0;
	
	private readonly float DRAG_START_DISTANCE = 30f;	// 카드를 들어올리는 드래그 거리.
	
	void Awake()
	{
		centerCardId = 0;
		centerCardIndex = 0;
		leftCardUniqueId = -1;
		rightCardUniqueId = -1;
		selCenterCardID = 0;
		isReSort = false;
		onpressing = false;
	}
	
	void Update()
	{
		if(!initialize)
			CollectItems();
		
		if(initialize)
			RefreshCenter();
	}
	
	/// <summary>
	/// Re-reads the items from the children, left to right, and hooks their touches.
	/// </summary>
	private void CollectItems()
	{
		List<Transform> children = new List<Transform>();
		for(int i = 0; i < transform.childCount; i++)
		{
			if(!transform.GetChild(i).name.Contains("BL"))
				children.Add(transform.GetChild(i));
		}
		// 같은 위치면 자식 순서 유지.
		List<Transform> ordered = new List<Transform>(children);
		ordered.Sort((a, b) => {
			int cmp = a.localPosition.x.CompareTo(b.localPosition.x);
			return cmp != 0 ? cmp : children.IndexOf(a).CompareTo(children.IndexOf(b));
		});
		
		generateItems.Clear();
		itemObjects.Clear();
		itemUids.Clear();
		foreach(Transform child in ordered)
		{
			generateItems.Add(child.GetComponent<CGenerateCard>());
			itemObjects.Add(child.gameObject);
			itemUids.Add(CUtil.GetCardUniqueID(child.name));
			
			UIEventListener listener = UIEventListener.Get(child.gameObject);
			listener.onClick -= OnClickItem;
			listener.onClick += OnClickItem;
			listener.onPress -= OnPress;
			listener.onPress += OnPress;
			listener.onDrag -= OnDrag;
			listener.onDrag += OnDrag;
		}
		
		if(itemObjects.Count == 0)
			return;
		
		initialize = true;
		if(isSorting)
		{
			isSorting = false;
			isReSort = true;
		}
	}
	
	private void RefreshCenter()
	{
		if(itemUids.Count == 0)
		{
			centerCardId = 0;
			leftCardUniqueId = rightCardUniqueId = -1;
			return;
		}
		centerCardIndex = Mathf.Clamp(centerCardIndex, 0, itemUids.Count - 1);
		centerCardId = itemUids[centerCardIndex];
		leftCardUniqueId = centerCardIndex > 0 ? itemUids[centerCardIndex - 1] : -1;
		rightCardUniqueId = centerCardIndex < itemUids.Count - 1 ? itemUids[centerCardIndex + 1] : -1;
	}
	
	private int IndexOfUid(int uid)
	{
		return itemUids.IndexOf(uid);
	}
	
	/// <summary>
	/// A tap brings the item to the centre and picks it, unless it is greyed out; a tap on the
	/// centred friend card offers to return it.
	/// </summary>
	void OnClickItem(GameObject go)
	{
		int idx = itemObjects.IndexOf(go);
		if(idx < 0)
			return;
		
		if(idx == centerCardIndex && CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.FRIENT_CARD && CDeleteFriendCard.instance != null)
			CDeleteFriendCard.instance.DeleteFriendCard(itemUids[idx]);
		centerCardIndex = idx;
		RefreshCenter();
		
		if(generateItems[idx] != null && generateItems[idx].isInvisible)
			return;
		
		selCenterCardID = itemUids[idx];
		selItemPosition = go.transform.position;
	}
	
	/// <summary>
	/// Touch on an inventory item or a deck card (named "slot_cardId_uid").
	/// </summary>
	public void OnPress(GameObject go, bool isPressed)
	{
		if(isPressed)
		{
			onpressing = true;
			pressDelta = Vector2.zero;
			dragPosition = Vector3.zero;
			selItemPosition = go.transform.position;
			
			comSelecPos = -1;
			if(go.transform.parent != transform)
			{
				int slot;
				string[] parts = go.name.Split('_');
				if(parts.Length == 3 && int.TryParse(parts[0], out slot) && slot >= 0 && slot < CCardPanelData.MAX_CARD)
					comSelecPos = slot;
			}
			return;
		}
		
		onpressing = false;
		if(!isDraggingMode)
			return;
		
		isDraggingMode = false;
		if(selCenterCardID == dragUid)
		{
			// 덱 편집이 아직 카드를 잡지 않았다.
			selCenterCardID = 0;
			isCreateDragObj = false;
		}
		else
		{
			isReleaseInven = true;
		}
	}
	
	/// <summary>
	/// In the deck editor an upward drag lifts an inventory card, any drag lifts a deck card;
	/// after that the movement collects in dragPosition.
	/// </summary>
	public void OnDrag(GameObject go, Vector2 delta)
	{
		if(!onpressing)
			return;
		
		if(isDraggingMode)
		{
			dragPosition += new Vector3(delta.x, delta.y, 0f);
			return;
		}
		
		pressDelta += delta;
		if(!Application.loadedLevelName.Equals("CardCombatSetting") || CCardCombatMenu.isPanelInven)
			return;
		
		bool isLift;
		if(comSelecPos >= 0)
			isLift = pressDelta.magnitude > DRAG_START_DISTANCE;
		else
			isLift = pressDelta.y > DRAG_START_DISTANCE && pressDelta.y > Mathf.Abs(pressDelta.x);
		if(!isLift)
			return;
		
		if(comSelecPos < 0)
		{
			CGenerateCard card = go.GetComponent<CGenerateCard>();
			if(card != null && card.isInvisible)
				return;
		}
		
		dragUid = CUtil.GetCardUniqueID(go.name);
		selCenterCardID = dragUid;
		isDraggingMode = true;
		isCreateDragObj = true;
		dragPosition = Vector3.zero;
	}
	
	//==========================
	// 전투 카드 세팅: 덱에 있는 카드는 회색.
	//==========================
	public void SetCombatAllVisible()
	{
		foreach(CGenerateCard item in generateItems)
		{
			if(item != null)
				item.SetInvisibleCard(false);
		}
	}
	
	public void SetCombatVisible(int uid, bool isInDeck)
	{
		int idx = IndexOfUid(uid);
		if(idx >= 0 && generateItems[idx] != null)
			generateItems[idx].SetInvisibleCard(isInDeck);
	}
	
	public void InitCombatInvenVisible()
	{
		SetCombatAllVisible();
		CCardPanelData deck = CCardCombatMenu.GetListCardPanel();
		for(int i = 0; i < CCardPanelData.MAX_CARD; i++)
		{
			int uid = deck.GetCardData(i);
			if(uid != 0)
				SetCombatVisible(uid, true);
		}
	}
	
	/// <summary>
	/// The deck changed: grey out the cards of the deck now shown.
	/// </summary>
	public void ChangePanelInvenVisible()
	{
		InitCombatInvenVisible();
	}
	
	/// <summary>
	/// In the buff-panel view, centres the panel the current deck uses.
	/// </summary>
	public void ChangePanelToBuff()
	{
		int idx = IndexOfUid(CCardCombatMenu.GetBuffPanelIdx(CCardCombatMenu.panelType));
		if(idx < 0)
			return;
		centerCardIndex = idx;
		RefreshCenter();
	}
	
	/// <summary>
	/// After an enchant: nothing picked, items read again.
	/// </summary>
	public void InitInchantGenerateItem()
	{
		selCenterCardID = 0;
		onpressing = false;
		initialize = false;
	}
	
	/// <summary>
	/// After a mix: nothing picked, items read again.
	/// </summary>
	public void InitMixGenerateitem()
	{
		selCenterCardID = 0;
		onpressing = false;
		initialize = false;
	}
	
	/// <summary>
	/// Rebuilds the item of card uid from its data, keeping its grey state; the item name takes the
	/// new enchant value.
	/// </summary>
	public void RefreshScrollviewItems(int uid)
	{
		int idx = IndexOfUid(uid);
		if(idx < 0 || generateItems[idx] == null || !CUserData.Instance.aryCardData.ContainsKey(uid))
			return;
		
		CGenerateCard item = generateItems[idx];
		bool wasInvisible = item.isInvisible;
		item.GenerateCard(uid, true, false);
		item.SetInvisibleCard(wasInvisible);
		
		string[] parts = itemObjects[idx].name.Split('_');
		if(parts.Length == 4)
		{
			parts[3] = CUserData.Instance.aryCardData[uid].Inchant.ToString();
			itemObjects[idx].name = string.Join("_", parts);
		}
	}
}
