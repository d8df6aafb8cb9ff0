/*
 * Builds the scrollable card or buff-panel inventory under this object and keeps it ordered by a
 * saved sort choice. Start restores the sort index from PlayerPrefs and snapshots the player's
 * card data. It then calls CreateCardScrollView, which runs CardSorting and CreateInventoryObject
 * in turn. CardSorting encodes each item as a fixed-width numeric key, sorts the keys and turns
 * them back into underscore-separated names. CreateInventoryObject creates one object per name
 * plus two blank objects at each end, and uses SetInvisibleCard to hide cards the current scene
 * does not allow to be picked. OnSelectionChange re-sorts and moves the existing objects into new
 * slots, while DelayCreateCardView destroys and rebuilds them.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;


public class CCreateInvenCardMag : MonoBehaviour
{
	/// <summary>
	/// Values are saved as ints in PlayerPrefs and index popupListItems, so the member order must
	/// match that array and the popup items added in Start.
	/// </summary>
	private enum SORT_TYPE
	{
		GRADE_HIGH,		// 0
		GRADE_LOW, 		// 1
		LEVEL, 			// 2
		HP, 			// 3
		ATK,			// 4
		DEF, 			// 5
		DEX,			// 6
		INCHANT,		// 7(인챈 수치.)
		GETDATE			// 8(카드 획득 날짜.(uniqueID기준))
	};
	
	public enum SORT_VALUE
	{
		TYPE,
		ID,
		UNIQUE_ID,
		INCHNAT_VALUE
	}
	
	private SORT_TYPE sortType;
	/// <summary>
	/// Card ID of the enchant-only card: it is never offered in the mix scene or as the first
	/// enchant pick, and owning one relaxes the enchant pair checks.
	/// </summary>
	public static readonly int ENCHANT_ONLY_CARDID = 9999;

	public GameObject 	InvenCard;					// 인벤토리 카드.
	public GameObject	CardTemplate;				// 카드.
	public GameObject	BuffPanelTemplate;			// 판 템플릿 프리팹
	public UISprite		OverCenterCard;
	public CSelectInchantCard 	selectInchantCard;	// 선택된 인챈 카드 정보.
	public CSelectMixCard		selectMixCard;		// 선택된 합성카드 정보.
	public UIPopupList	SortList;
	
	private CItemManager movingClip;
	private UITable 				uiTable;
	private UIDraggableCamera 		uiDraggableCamera;			// 인벤 배경
	/// <summary>
	/// Card type the live card data was last filled for; compared with CCardCombatMenu.cardType so
	/// the data is only swapped when the type really changes.
	/// </summary>
	private CCardCombatMenu.CARD_TYPE preCardType;

	private readonly Vector2 COMBAT_PANEL_BL_SIZE = new Vector3(0.36f, 0.31f, 1.0f);
	private readonly Vector2 COMBAT_CARD_BL_SIZE  = new Vector3(0.036f, 0.31f, 1.0f);
	private readonly Vector3 CARD_SCALE 		  = new Vector3(0.31f, 0.31f, 1.0f);		// 카드 사이즈.
	private readonly float 	 SORT_TEXT_SIZE 	  = 0.65f;								// 정렬 텍스트 사이즈.
	private readonly Vector3 SORT_LIST_SIZE    	  = new Vector3(1.2f,   1.4f, 1.0f);
	private readonly Vector3 SORT_LABEL_SIZE 	  = new Vector3(17.0f, 17.0f, 1.0f);
	
	/// <summary>
	/// The first two names go to the blanks before the cards, the last two to those after; each
	/// contains "BL", which is how later code tells blanks from card names.
	/// </summary>
	private string[] blankNames = {"0BL1", "0BL2", "BL1", "BL2"};
	
	private List<string> sortData 				= new List<string>();														// 정렬 데이타.
	private List<Vector3> sortPosition 			= new List<Vector3>();														// 정렬 위치.
	/// <summary>
	/// Numeric sort keys of up to 19 digits built by CardSorting, with the layout traced there.
	/// </summary>
	private List<UInt64> numberSortList 		= new List<UInt64>();														// 수치 값.
	/// <summary>
	/// Sorted item names in display order, each as prefix_cardID_uniqueID_enchant; card objects are
	/// named with these strings.
	/// </summary>
	private List<string> sortList				= new List<string>();														// 정렬 리스트.
	private StringBuilder builder				= new StringBuilder();														// 스트링 빌더.
	/// <summary>
	/// Must hold the same strings, in the same order, as the popup items added in Start, because
	/// OnSelectionChange maps a selected string back to its index here.
	/// </summary>
	private string[] popupListItems				= {"plist_grade_high", "plist_grade_low", "plist_level", "plist_HP", "plist_ATK", "plist_DEF", "plist_DEX", "plist_inchant", "plist_getdate" };
	
	public bool isHaveEnchantOnlyCard = false;
	
	
	/// <summary>
	/// curSelectItem is the sort index currently chosen and preSelectItem the one last applied, so
	/// picking the same sort again can be ignored.
	/// </summary>
	private int preSelectItem, curSelectItem;
	
	void Start()
	{
		// The sort choice is saved per user id, e.g. user 42 reads key "42_sort"; GetInt returns
		// 0, which is GRADE_HIGH, when nothing has been saved.
		string key = string.Format("{0}_sort", CUserData.Instance.userId);
		this.curSelectItem = PlayerPrefs.GetInt(key);
		this.preSelectItem = this.curSelectItem;
		this.sortType = (SORT_TYPE)curSelectItem;

		SortList = null;
		SortList = GameObject.Find("SortList").GetComponent<UIPopupList>();
		SortList.items.Clear();
		SortList.items.Add("plist_grade_high");
		SortList.items.Add("plist_grade_low");
		SortList.items.Add("plist_level");
		SortList.items.Add("plist_HP");
		SortList.items.Add("plist_ATK");
		SortList.items.Add("plist_DEF");
		SortList.items.Add("plist_DEX");
		SortList.items.Add("plist_inchant");
		SortList.items.Add("plist_getdate");
		SortList.transform.localScale = SORT_LIST_SIZE;
		SortList.textLabel.transform.localScale = SORT_LABEL_SIZE;
		SortList.textScale = SORT_TEXT_SIZE;
		SortList.selection = popupListItems[(int)sortType];
		SortList.textLabel.text = Localization.instance.Get(popupListItems[(int)sortType]);
		// Start resets the inventory to the card list rather than the buff-panel view.
		CCardCombatMenu.isPanelInven = false;
	
		uiDraggableCamera = GameObject.Find("SubCamera").GetComponent<UIDraggableCamera>();
		movingClip = this.GetComponent<CItemManager>();
		uiTable = this.GetComponent<UITable>();
		
		if(Application.loadedLevelName.Equals("CardCombatSetting")) {
			// On screens taller than 5/3 (height over width), the sort list moves up 80 units per
			// unit of excess ratio, e.g. a 1080x2160 portrait screen gives ratio 2.0, excess 0.333
			// and a shift of about 26.7.
			float baseRatio = 5.0f / 3.0f;
			float ratio = (float)Screen.height / (float)Screen.width;
			
			if(ratio > baseRatio) {
				float flushRatio = ratio - baseRatio;
				float adjustPosY = flushRatio * 80.0f;
				Vector3 modifyPos = SortList.gameObject.transform.localPosition;
				modifyPos.y += adjustPosY;
				SortList.gameObject.transform.localPosition = modifyPos;
			}
			
		}
		
	
		// The snapshot must come before the first build, because SetCombatCardTypeData refills the
		// live card data from these copies when the card type changes.
		this.SaveMyCardInfo();
		this.CreateCardScrollView();
	}
	
	/// <summary>
	/// In the four card scenes, copies the live card dictionary and list into the "my card" copies
	/// and records the card type they belong to, so later type switches can restore them.
	/// </summary>
	private void SaveMyCardInfo() {
		if(Application.loadedLevelName.Equals("CardCombatSetting") ||
		   Application.loadedLevelName.Equals("CardInventory") ||
		   Application.loadedLevelName.Equals("CardInchantScene") ||
		   Application.loadedLevelName.Equals("CardMixScene")) {
			this.preCardType = CCardCombatMenu.cardType;
			CUserData.Instance.aryMyCardData.Clear();
			CUserData.Instance.listMyCardData.Clear();
			foreach(KeyValuePair<int, CCardData> item in CUserData.Instance.aryCardData) {
				Debug.Log("MyCard key : " + item.Key + " / " + item.Value);
				CUserData.Instance.aryMyCardData.Add(item.Key, item.Value);
			}
			
			foreach(CCardData data in CUserData.Instance.listCardData) {
				CUserData.Instance.listMyCardData.Add(data);
			}
		}
	}
	
	/// <summary>
	/// Swaps the live aryCardData and listCardData between the player's and the friend's copies
	/// when the card type differs from preCardType; this happens only in the combat setting and
	/// inventory scenes, and only there is preCardType updated.
	/// </summary>
	private void SetCombatCardTypeData() {
		if(CCardCombatMenu.cardType == this.preCardType) {
			return;
		}
		
		if(Application.loadedLevelName.Equals("CardCombatSetting") ||
		   Application.loadedLevelName.Equals("CardInventory") ) {
			CUserData.Instance.aryCardData.Clear();
		    CUserData.Instance.listCardData.Clear();
		    if(CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.MY_CARD) {
				foreach(KeyValuePair<int, CCardData> item in CUserData.Instance.aryMyCardData) {
					CUserData.Instance.aryCardData.Add(item.Key, item.Value);
				}
				
				foreach(CCardData data in CUserData.Instance.listMyCardData) {
					CUserData.Instance.listCardData.Add(data);
				}
			} else {
				
				foreach(KeyValuePair<int, CCardData> item in CUserData.Instance.aryFriendCardData) {
					CUserData.Instance.aryCardData.Add(item.Key, item.Value);
				}
				
				foreach(CCardData data in CUserData.Instance.listFriendCardData) {
					CUserData.Instance.listCardData.Add(data);
				}
			}
		    this.preCardType = CCardCombatMenu.cardType;
		}
	}

	/// <summary>
	/// 패널(판) 뷰 생성
	/// </summary>
	public void CreatePanelView()
	{
		// Unlike CreateCardScrollView, this neither swaps card data nor returns early on an empty
		// card set.
		this.CardSorting();
		this.CreateInventoryObject();
	}

	/// <summary>
	/// 카드 뷰 생성.
	/// </summary>
	public void CreateCardScrollView()
	{
		this.SetCombatCardTypeData();
		
		// With no cards nothing is sorted or created, so no blank objects are made either.
		if(CUserData.Instance.aryCardData.Count <= 0) 
			return;

		// 카드 데이타 정렬.
		this.CardSorting();
		// 카드 인벤토리 생성.
		this.CreateInventoryObject();
	}

	/// <summary>
	/// 카드 리스트 정렬.
	/// </summary>
	private void CardSorting()
	{
		// Both lists are rebuilt on every call, and the enchant-only flag is recomputed from the
		// cards seen below.
		this.numberSortList.Clear();
		this.sortList.Clear();
		this.isHaveEnchantOnlyCard = false;
		
		string preFix 		= string.Empty;
		string cardID 		= string.Empty;
		string uniqueID 	= string.Empty;
		string inchantValue	= string.Empty;
		string numberString = string.Empty;
		int sortFilter		= 0;
		
		// 카드 정렬. // 일반 카드만..
		if(!CCardCombatMenu.isPanelInven) {
			// Takes the order from the list and reads each card from the dictionary by its
			// uniqueID, so every list entry needs a dictionary entry and both must hold the same
			// number of cards.
			for(int i=0; i < CUserData.Instance.aryCardData.Count ; i ++)
			{
				int unqID = CUserData.Instance.listCardData[i].uniqueID;
				CCardData item = CUserData.Instance.aryCardData[unqID];
				builder.Remove(0, builder.Length);
				
				switch(sortType)
				{
				case SORT_TYPE.GRADE_HIGH:		// ok
					sortFilter = item.grade;
					break;
				case SORT_TYPE.GRADE_LOW:		// ok
					// Inverts the grade so lower grades get larger values and come first after the
					// descending sort, e.g. grade 2 gives 10 and grade 9 gives 3.
					sortFilter = 12 - item.grade;
					break;
					
				case SORT_TYPE.LEVEL:			
					sortFilter = item.Level;
					break;
					
				case SORT_TYPE.HP:				// OK
					sortFilter = (int)item.Hp;
					break;
					
				case SORT_TYPE.ATK:
					sortFilter = item.ATK;
					break;

				case SORT_TYPE.DEF:
					sortFilter = item.DEF;
					break;

				case SORT_TYPE.DEX:
					sortFilter = item.DEX;
					break;

				case SORT_TYPE.INCHANT:
					sortFilter = item.Inchant;
					break;

				case SORT_TYPE.GETDATE:			// OK
					// uniqueID stands in for the acquisition date here, so newer cards sort first.
					// The filter field stays zero; the uniqueID field orders these cards below.
					sortFilter = 0;
					break;
				}

				// Key layout is "11" plus the four-digit filter (6 chars), cardID (4), uniqueID
				// (8), then the enchant; grade 5, cardID 123, uniqueID 4567, enchant 2 gives
				// 1100050123000045672. The leading "11" keeps the padded zeros when the string
				// becomes a number, so the fixed offsets used later still line up.
				preFix 		= string.Format("11{0:D4}", sortFilter);
				cardID 		= string.Format("{0:D4}",   item.cardID);
				uniqueID 	= string.Format("{0:D8}",   item.uniqueID);
				inchantValue = string.Format("{0}", item.Inchant);
				
				if(item.cardID == ENCHANT_ONLY_CARDID && !this.isHaveEnchantOnlyCard) {
					this.isHaveEnchantOnlyCard = true;
				}
				
				builder.Append(preFix);
				builder.Append(cardID);
				builder.Append(uniqueID);
				builder.Append(inchantValue);
				
				Debug.Log(preFix + ", " + cardID + ", " + uniqueID + ", " + inchantValue);
				// A 19-digit key fits in UInt64, whose maximum has 20 digits.
				this.numberSortList.Add(Convert.ToUInt64(builder.ToString()));
			}
			if(sortType == SORT_TYPE.GETDATE) {
				// For GETDATE only the eight uniqueID digits are compared; zero padding makes
				// string order match numeric order, e.g. "00004567" sorts before "00010000".
				this.numberSortList.Sort( (a, b) => a.ToString().Substring(10, 8).CompareTo(b.ToString().Substring(10, 8)) );
			} else {
				this.numberSortList.Sort();
			}
			// Reversing the ascending result puts the largest key first, so ties on the filter
			// fall to the higher cardID, then the higher uniqueID, then the higher enchant.
			this.numberSortList.Reverse();
		} else {
			// 패널(판) 정렬..
			foreach(KeyValuePair<int, CPanelData> item in CUserData.Instance.aryBuffPanelData) {
				this.builder.Remove(0, builder.Length);
				// Buff panels use the same 6/4/8/tail layout, but every field comes from the
				// dictionary key and the prefix starts with a single 1, e.g. key 7 gives
				// 1000070007000000077.
				preFix 		= string.Format("1{0:D5}", item.Key);
				cardID 		= string.Format("{0:D4}",   item.Key);
				uniqueID 	= string.Format("{0:D8}",   item.Key);
				inchantValue = string.Format("{0}", item.Key);
				
				this.builder.Append(preFix);
				this.builder.Append(cardID);
				this.builder.Append(uniqueID);
				this.builder.Append(inchantValue);
				this.numberSortList.Add(Convert.ToUInt64(builder.ToString()));
			}
			// Panels stay in ascending key order; unlike cards they are not reversed.
			this.numberSortList.Sort();
		}
		
		foreach(UInt64 number in this.numberSortList)
		{
			numberString = number.ToString();
			this.builder.Remove(0, builder.Length);
			// Splits each key back at the fixed offsets, e.g. 1100050123000045672 becomes
			// 110005_0123_00004567_2; only one character is read for the enchant.
			preFix 		= numberString.Substring(0, 6);
			cardID 		= numberString.Substring(6, 4);
			uniqueID	= numberString.Substring(10, 8);
			inchantValue= numberString.Substring(18, 1);
			
			// In this name the uniqueID occupies characters 12 to 19 and is the third field after
			// splitting on '_', which OnSelectionChange and ChangAttributeCenterCard rely on.
			this.builder.AppendFormat("{0}_{1}_{2}_{3}", preFix, cardID,uniqueID,inchantValue);
			this.sortList.Add(this.builder.ToString());
		}
	}

	/// <summary>
	/// 인벤토리 오브젝트 생성.
	/// </summary>
	void CreateInventoryObject()
	{
		// paint 끄기.
		this.uiTable.enabled = false;		
		int uid;
		
		int blIter = 0;
		// Runs sortList.Count + 4 times: i = -2 and -1 make the leading blanks and i = Count and
		// Count + 1 the trailing ones. Child indices 0 and 1 are therefore blanks and sortList[k]
		// becomes child k + 2. The UITable stays disabled until all children exist.
		for(int i = -2 ; i < sortList.Count + 2 ; i ++)
		{
			GameObject cardObj = null;
			
			if(!CCardCombatMenu.isPanelInven) {
			   cardObj = (GameObject)Instantiate(this.CardTemplate, Vector3.zero, Quaternion.identity);	
			} else {
				// 전투카드 세팅에서 일반 카드를 보여주는 것이 아니라 판을 보여줌.
				cardObj = (GameObject)Instantiate(this.BuffPanelTemplate, Vector3.zero, Quaternion.identity);
			}
			
			cardObj.transform.parent = transform;
			//리스트 앞뒤로 블랭크 오브젝트 생성.
			//이 오브젝트는 정렬 때 쓰이는 것이기 때문에 보이지 않음.
			if(i < 0 || i > sortList.Count - 1) {
				// Blanks get a view-specific size only in the combat setting scene; elsewhere they
				// take the card scale.
				if(Application.loadedLevelName.Equals("CardCombatSetting")) {
					if(CCardCombatMenu.isPanelInven) {
						cardObj.transform.localScale = COMBAT_PANEL_BL_SIZE;
					} else {
						cardObj.transform.localScale = COMBAT_CARD_BL_SIZE;
					}
				} else {
					cardObj.transform.localScale = CARD_SCALE;
				}
				
				cardObj.name = this.blankNames[blIter];
				// Blanks still need a uid for the scene checks below, so they borrow the first
				// sorted card's id, which requires sortList to hold at least one entry.
				uid = CUtil.GetCardUniqueID(sortList[0]);
				blIter ++;
			} else {
				cardObj.transform.localScale = CARD_SCALE;
				cardObj.name = sortList[i];							//정렬된 리스트 숫자를 카드 뷰에 대입
				uid = CUtil.GetCardUniqueID(sortList[i]);
			}
			
			CGenerateCard generateCard = cardObj.GetComponent<CGenerateCard>();
			//인챈트 씬 이라면.
			//인챈트 가능 카드이면.
			if(Application.loadedLevelName.Equals("CardInchantScene")) {
				generateCard.GenerateCard(uid, true, false);
				if(this.selectInchantCard.enchantType == CSelectInchantCard.ENCHANT_TYPE.NONE) {

					// With no target chosen yet, a card is hidden when it is at enchant 3, locked,
					// or the enchant-only card.
					if(CUserData.Instance.aryCardData[uid].Inchant == 3 || 
					   CUserData.Instance.aryCardData[uid].isLock || 
					   CUserData.Instance.aryCardData[uid].cardID == ENCHANT_ONLY_CARDID) {
						//선택카드는 인챈 불가.
						generateCard.SetInvisibleCard(true);
					} else {
						// Counts cards with the same cardID below enchant 3, this card included,
						// stopping at 2; e.g. two copies of cardID 123 at enchant 0 and 1 give 2,
						// so the card stays pickable.
						int sameCount = 0;
						foreach(KeyValuePair<int, CCardData> item in CUserData.Instance.aryCardData) {
							if(CUserData.Instance.aryCardData[uid].cardID == item.Value.cardID &&
							   item.Value.Inchant != 3) {
								sameCount ++;
								//같은 카드 수가 2개 이상이면 벗어난다.(2개만 가지면 됨.)
								if(sameCount > 1) {
									break;
								}
							}
						}
					
						// 인챈에 관계된 카드가 2개 이상일 때만.
						// 혹은 인챈 온리 카드가 소지했을 때
						if(sameCount > 1) {
							generateCard.SetInvisibleCard(false);
						} else if(this.isHaveEnchantOnlyCard) {
							generateCard.SetInvisibleCard(false);
						} else {
							generateCard.SetInvisibleCard(true);	
						}
					}
				} else if(this.selectInchantCard.enchantType == CSelectInchantCard.ENCHANT_TYPE.DEST_SEL) {
					string srcName 	= generateCard.Name.text;					// 인챈트 카드 이름.
					string destName = selectInchantCard.DestInchantCard.GetComponent<CGenerateCard>().Name.text;
					
					int cardId	= 0;
					bool isBattleCard = false;
					bool isEnchantOnlyCard = false;
					
					// Blanks keep cardId 0 and count as neither battle nor enchant-only cards; for
					// real cards cardId holds the uniqueID field of the name, which also keys
					// aryCardData.
					if(!cardObj.name.Contains("BL")) {
						cardId = Convert.ToInt32(cardObj.name.Split('_')[2]);
						isBattleCard = CUserData.Instance.aryCardData[cardId].IsBattleCard;
						isEnchantOnlyCard = CUtil.GetCardID(cardObj.name) == ENCHANT_ONLY_CARDID;
					}
					
					// A letter O in the enchant label is turned into the digit 0 so that
					// Convert.ToInt32 below can parse it.
					if(generateCard.InchanValue.text.Equals("O")) {
						generateCard.InchanValue.text = "0";
					}
				 	int genInchant      = Convert.ToInt32(generateCard.InchanValue.text);
					// Once a target is chosen the enchant-only card is always pickable; any other
					// card must share the target's name, not be a battle card, not be the target,
					// not be locked, not be the card being read, and not exceed the target's
					// enchant.
					int destInchantValue	= CUserData.Instance.aryCardData[this.selectInchantCard.selDestCardId].Inchant;
					// 선택 가능한 카드인가?
					if(!isEnchantOnlyCard &&
					   (!srcName.Equals(destName) || 
					   isBattleCard || 
					   cardId == this.selectInchantCard.selDestCardId ||	// 선택 카드와 같은 카드는 인챈 불가.
					   generateCard.Lock.enabled ||							// 카드 잠금일때 인챈 불가.
					   cardId == CUserData.Instance.readCardId ||			// 공부중인 카드는 인챈 불가.
					   genInchant > destInchantValue)) {					// 선택 대상보다 인챈 오버된 것처리 안됨.
						generateCard.SetInvisibleCard(true);
					} else {
						// 선택 가능한 카드라면.
						generateCard.SetInvisibleCard(false);
					}
				} else {
					// Any other enchant state hides every card.
					generateCard.SetInvisibleCard(true);
				}
				
				// Without an enchant-only card this runs after the checks above and can override
				// them: a card needs another sorted entry with the same cardID and enchant, or it
				// is flagged single and hidden, e.g. cardID 123 at enchant 1 whose only copy is at
				// enchant 0 counts 1.
				if(!this.isHaveEnchantOnlyCard) {
					int count = 0;
					for(int idx = 0 ; idx < this.sortList.Count ; idx ++) {
						if(CUserData.Instance.aryCardData[uid].cardID == CUtil.GetCardID(sortList[idx]) &&
						   CUserData.Instance.aryCardData[uid].Inchant == CUtil.GetCardInchantValue(sortList[idx])) {
							count ++;
						}
						
						if(count >= 2) {
							break;
						}
					}
					
					if(count < 2) {
						generateCard.IsSingleCard = true;
						generateCard.SetInvisibleCard(true);
					}
				}
			} 
			// 합성 씬이라면.
			else if(CGlobalvariable.currentSceneName.Equals("CardMixScene"))
			{
				generateCard.GenerateCard(uid, true, false);
				
				bool isSelectCard = false;
				// When selectMixCard is unassigned, no card counts as selected.
				if(selectMixCard != null) {
					// 선택된 카드 목록.
					for(int i2 = 0 ; i2 < this.selectMixCard.selectCardIds.Length ; i2 ++) {
						if(this.selectMixCard.selectCardIds[i2] == uid) {
							isSelectCard = true;
							break;
						}
					}
				}
				
				if(CUserData.Instance.readCardId == uid ||					// 공부중인 카드.									
					CUserData.Instance.aryCardData[uid].isLock ||			// 카드 잠금.
					CUserData.Instance.aryCardData[uid].IsBattleCard ||		// 배틀 카드 합성은 불가.
					isSelectCard ||											// 선택된 카드는 일반 카드로 나온다.
					CUserData.Instance.aryCardData[uid].cardID == ENCHANT_ONLY_CARDID) 
				{
					generateCard.SetInvisibleCard(true);
				} else {
					generateCard.SetInvisibleCard(false);
				}
			}
			// 전투카드 세팅 씬이라면.
			else if(Application.loadedLevelName.Equals("CardCombatSetting") && CCardCombatMenu.isPanelInven) {
				// In the combat setting panel view the objects come from BuffPanelTemplate and are
				// filled by CBuffPanelInven instead of CGenerateCard.
				CBuffPanelInven buffPanel = cardObj.GetComponent<CBuffPanelInven>();
				buffPanel.GenerateBuffPanel();
			} else {
				generateCard.GenerateCard(uid, true, false);
				generateCard.SetInvisibleCard(false);
			}
			// Every object, blanks included, drags the shared SubCamera; for tutorial users the
			// drag component is disabled.
			UIDragCamera drag = cardObj.GetComponent<UIDragCamera>();
			drag.draggableCamera = this.uiDraggableCamera;
			
			if(CGlobalvariable.isTutorialUser) {
				drag.enabled = false;
			}
		}
		
		this.uiTable.enabled = true;
	}
	
	// 카드 정렬 변경
	void OnSelectionChange(string item)
	{
		// Maps the chosen popup string back to its index; an unknown string leaves curSelectItem
		// as it was.
		for(int i = 0 ; i < this.popupListItems.Length ; i ++) {
			if(this.popupListItems[i].Equals(item)) {
				this.curSelectItem = i;
				break;
			}
		}

		// Choosing the current sort again does nothing. On first use preSelectItem holds the
		// saved sort choice.
		if(this.preSelectItem == this.curSelectItem) {
			return;
		}
		
		this.OverCenterCard.enabled = false;
		this.preSelectItem 	= this.curSelectItem;
		this.sortType 		= (SORT_TYPE)this.curSelectItem;
		string key = string.Format("{0}_sort", CUserData.Instance.userId);
		PlayerPrefs.SetInt(key, this.curSelectItem);
		
		// Only sortList is rebuilt; the existing children are then renamed and moved rather than
		// recreated, and their order under this transform stays the same.
		this.CardSorting();
		this.sortPosition.Clear();
		this.sortData.Clear();

		if(movingClip != null) {
			movingClip.generateItems.Clear();
		}
		
		// 모든 카드가 일렬로 나열됨. (위치변경 없음.)
		for(int i2 = 0 ; i2 < this.transform.childCount ; i2++ )
		{
			// sortData gets one entry per child in child order, so its indices are child indices:
			// blanks by name, cards by the eight uniqueID characters of their name.
			if(transform.GetChild(i2).name.Contains("BL")) {
				this.sortData.Add(transform.GetChild(i2).name);
			} else {
				this.sortData.Add(transform.GetChild(i2).name.Substring(12, 8));
			}
			this.sortPosition.Add(transform.GetChild(i2).localPosition);
		}
		
		// The slots are the children's current positions, ordered left to right by x.
		sortPosition.Sort( (a, b) => a.x.CompareTo(b.x) );
		
		// Slot k goes to whatever should be k-th: blanks keep their child index, so the leading
		// pair takes the two leftmost slots. For cards, sortList[k - 2] finds the child by
		// uniqueID, which is renamed, moved to slot k and added to generateItems. E.g.
		// 0BL1,0BL2,A,B,C,BL1,BL2 re-sorted to C,A,B puts C in slot 2, A in 3 and B in 4.
		// childCount must equal sortList.Count + 4.
		for(int sortIter = 0 ; sortIter < this.transform.childCount ; sortIter++) {
			// 블랭크 카드(빈칸)
			if(transform.GetChild(sortIter).name.Contains("BL")) {
				transform.GetChild(sortIter).localPosition = this.sortPosition[sortIter];
			} else {
				string id 	= this.sortList[sortIter - 2].Substring(12, 8);
				int nameIdx = this.sortData.IndexOf(id);
				movingClip.generateItems.Add(transform.GetChild(nameIdx).GetComponent<CGenerateCard>());
				transform.GetChild(nameIdx).name = this.sortList[sortIter - 2];
				transform.GetChild(nameIdx).localPosition = this.sortPosition[sortIter];
			}
		}
		
		if(Application.loadedLevelName.Equals("CardCombatSetting")) {
			this.SortList.textLabel.text = Localization.instance.Get (popupListItems[this.curSelectItem]);
			CCardCombatMenu.isChangePanel = true;
		}
		
		if(movingClip != null) {
			movingClip.initialize = false;
			movingClip.isSorting = true;
		}
	}
	
	// 지연 카드뷰 
	public IEnumerator DelayCreateCardView() {
		// Destroy only takes effect after the current frame's update, so childCount stays fixed
		// during this loop and every child is reached; the yield waits one frame for them to go.
		int idx = 0;
		while(idx < transform.childCount) {
			Destroy(transform.GetChild(idx).gameObject);
			idx ++;
		}
		yield return null;
		
		// The view is rebuilt only once every child is gone; otherwise nothing is recreated and
		// the loading circle stays open.
		if(transform.childCount == 0) {
			
			// The last chosen sort index is reapplied and saved before the rebuild, so
			// CreateCardScrollView sorts with it.
			this.sortType = (SORT_TYPE)this.curSelectItem;
			string sortKey = string.Format("{0}_sort", CUserData.Instance.userId);
			PlayerPrefs.SetInt(sortKey, this.curSelectItem);
			
			if(Application.loadedLevelName.Equals("CardCombatSetting")) {
				this.SortList.textLabel.text = Localization.instance.Get (popupListItems[this.curSelectItem]);
			}
			
			this.CreateCardScrollView();
			// The new children are laid out by the table right after creation.
			this.uiTable.Reposition();
			
			if(Application.loadedLevelName.Equals("CardCombatSetting")) {
				CCardCombatMenu.isChangePanel = true;	
			}
			
			this.movingClip.initialize = false;
			CLoadingCircle.Instance.CloseLoadingCircle();
		}
	}
	
	/// <summary>
	/// Regenerates only the card whose uniqueID matches CItemManager.centerCardId, leaving the
	/// other children as they are.
	/// </summary>
	public void ChangAttributeCenterCard() {
		for(int i = 0 ; i < this.transform.childCount ; i ++) {
			string instName = this.transform.GetChild(i).name;
			
			// 블랭크 카드일때는 생략..
			if(instName.Length < 12) {
				// Blank names are at most four characters, so any name shorter than 12 cannot be a
				// card name.
				continue;
			}
			
			// The third '_' field is the uniqueID, e.g. 110005_0123_00004567_2 gives 4567.
			int cardId = int.Parse(instName.Split('_')[2]);
			if(cardId == CItemManager.centerCardId) {
				CGenerateCard cardData = this.transform.GetChild(i).gameObject.GetComponent<CGenerateCard>();
				cardData.GenerateCard(cardId, true, false);
			}
		}
	}
}
