/*
 * Drives a deck-building screen where cards sit on a 3x3 grid of slots for each of three panel
 * types, and keeps the GameObjects in panelCards in step with the slot data held by
 * CCardCombatMenu. On its first frame, Update starts InitCardPanel to rebuild the card objects.
 * After that, each frame runs auto deployment, panel-change tracking, the drag-and-drop state
 * machine and the combat-power overlay. The state machine moves from SELECT_CARD (CheckSelectCard
 * picks up an inventory or deck card) to CHOICE_CARD (DraggingObject follows the finger and finds
 * a target slot), then to MOVING_CARD once CheckReleaseInven accepts the drop; ChoiceMovingCard
 * commits the drop and ShowPutEffect returns to SELECT_CARD. Placed cards send buffs to
 * neighbouring slots through a 3x3 direction pattern, which both the buff preview and the
 * combat-power totals read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CCardControl : MonoBehaviour 
{
	/// <summary>
	/// SetBuffVale matches these ordinals against a buff table's Effect_type; only ATK, DEF, DEX
	/// and CON have a case there.
	/// </summary>
	enum BUFF_TYPE { BUFF_HP = 0, BUFF_ATK, BUFF_DEF, BUFF_DEX, BUFF_CON }
	/// <summary>
	/// Local position that a replaced card slides toward before it is destroyed.
	/// </summary>
	readonly Vector3 START_POS					= new Vector3(-0.2f, -274.9f, -45.0f);
	/// <summary>
	/// Scale given to every card object on the grid and to newly created drag objects.
	/// </summary>
	readonly Vector3 MIN_CARD_SIZE                   	= new Vector3(0.28f, 0.28f, 1.0f);  
	/// <summary>
	/// End size of the put-effect sprite; ShowPutEffect shrinks the sprite from PUT_MAX_SIZE down
	/// to this.
	/// </summary>
	readonly Vector3 PUT_ORIGIN_SIZE					= new Vector3(90f, 120f, 1f);
	readonly Vector3 PUT_MAX_SIZE						= new Vector3(200f, 230f, 1f);
	/// <summary>
	/// Loop bounds for three panel types of nine slots. Because nine is below ten, the key
	/// panelType * 10 + slot never collides; for example, type 2, slot 4 is key 24.
	/// </summary>
	readonly int MAX_PANEL_TYPE         				= 3;
	readonly int MAX_CARD_PANEL                   		= 9;                           	
    /// <summary>
    /// Speed factor for sumTime: the displaced-card slide takes about 1/5 s, and the put effect,
    /// which doubles the rate, about 1/10 s.
    /// </summary>
    readonly int MOVE_DELTA               				= 5;  
	/// <summary>
	/// Maximum distance in the 480x800 drag space between the dragged card's marker point and a
	/// slot centre for that slot to become the drop target.
	/// </summary>
	readonly float INSERT_DISTANCE = 65f;
	/// <summary>
	/// Slot centres under ParentTransform, in row-major order from top-left to bottom-right, so
	/// indices 0..8 match POS_TYPE TL..BR.
	/// </summary>
	static public readonly Vector3 [] PANEL_POSITION = 
	{
		new Vector3(-96.5f, 140.5f, -40.0f),
		new Vector3(7.1f, 140.5f, -40.0f),
		new Vector3(112.0f, 140.5f, -40.0f), 
		new Vector3(-96.5f, 18.5f, -40.0f),
		new Vector3(7.1f, 18.5f, -40.0f),
		new Vector3(112.0f, 18.5f, -40.0f), 
		new Vector3(-96.5f, -104f, -40.0f),
		new Vector3(7.1f, -104f, -40.0f),
		new Vector3(112.0f, -104f, -40.0f)
	};
	/// <summary>
	/// The same nine slots in the drag space used while a card follows the finger; callers add
	/// SubCamera's local x before comparing or placing.
	/// </summary>
	static public readonly Vector3 [] DRAG_PANEL_POSITION = 
	{
		new Vector3(-76, -784, -40.0f),
		new Vector3(28, -784, -40f),
		new Vector3(134, -784, -40f), 
		new Vector3(-76f, -906f, -40.0f),
		new Vector3(28f, -906f, -40.0f),
		new Vector3(134, -906, -40.0f), 
		new Vector3(-76f, -1032f, -40.0f),
		new Vector3(28f, -1032f, -40.0f),
		new Vector3(134f, -1032f, -40.0f)
	};

    /// <summary>
    /// Selects which sort key SetSortingList builds: the first line ranks by DEF, and the second
    /// line ranks by ATK and skips card IDs already chosen.
    /// </summary>
    private enum AUTO_DEPLOY_STATE
    {
        FIRST_LINE = 0,
        SECOND_LINE,
    }

    /// <summary>
    /// Drag-and-drop phases walked by CardMovingProcedure; CARD_MODIFY has no branch there.
    /// </summary>
    enum CARD_CHOICE_STATE
	{
		SELECT_CARD = 0,
		CHOICE_CARD,
		MOVING_CARD,
		CARD_MODIFY,
	}	
	
	
	//--[ Buff Pos
	enum POS_TYPE{
		/// <summary>
		/// Grid positions by slot index. A card's buff array uses the same indices as directions
		/// from that card, with MM as the card itself.
		/// </summary>
		TL = 0,
		TT,
		TR,
		ML,
		MM,
		MR,
		BL,
		BB,
		BR,
	}

	/// <summary>
	/// Raised while a drop is being committed and animated, and cleared when the put effect
	/// finishes; it is static so other classes can read it.
	/// </summary>
	static public bool isChoiceProcess = false;
	/// <summary>
	/// Set outside this class to request one auto deployment; AutoDeployCard clears it on the next
	/// Update.
	/// </summary>
	static public bool isAutoDeployCard	= false;
	CARD_CHOICE_STATE cardChoiceState;
	/// <summary>
	/// Card objects on the grid for all three panel types, keyed by panelType * 10 + slot.
	/// </summary>
	Dictionary<int, GameObject> panelCards = new Dictionary<int, GameObject>(10);
	/// <summary>
	/// Scratch map from target slot to buff ID, used for the last placed card's preview.
	/// </summary>
	Dictionary<int, int> buffList = new Dictionary<int, int>(10);
	/// <summary>
	/// Copy of the player's own cards sorted by cardID; resultLineList holds indices into it.
	/// </summary>
	List<CCardData> myCardList = new List<CCardData>();
	/// <summary>
	/// Buff markers spawned by ShowCardbuffEffect; they are destroyed and cleared before the next
	/// preview.
	/// </summary>
	List<GameObject> cardBuffObjects = new List<GameObject>();

	/// <summary>
	/// Unique ID of a card pushed back to the source slot by a swap, or -1 when no card was pushed.
	/// ShowPutEffect animates the source slot only when this is positive.
	/// </summary>
	int selDecDragIndex = 0;
	/// <summary>
	/// Buff panel index last seen for the current panel type; CheckChangePanel compares against it
	/// each frame.
	/// </summary>
	int curPanelIndex 	= 0;
	/// <summary>
	/// Unique ID of the card being dragged, taken from CItemManager.selCenterCardID.
	/// </summary>
	int selInvenCardIndex;
	/// <summary>
	/// Progress from 0 to 1, shared by the slide in ChoiceMovingCard and by ShowPutEffect; each
	/// resets it to 0 when it ends.
	/// </summary>
	float sumTime;
	/// <summary>
	/// False while ChoiceMovingCard still has to commit the drop, and true while it animates the
	/// displaced card.
	/// </summary>
	bool isCreateCard = false;
	bool isPutEffect = false;
	/// <summary>
	/// Card being replaced by an inventory card; it slides to START_POS and is then destroyed.
	/// </summary>
	GameObject removeTmpObject;
	public GameObject ExistTimeLabel;

	public CItemManager	Items			= null;
	public Transform [] ParentTransform;
	public GameObject CardTemplate;
    public CCardPutEffect[]  CardPutEffects;
	public GameObject DontUsedInterface;


    public GameObject CardBuffObject;
	public UISprite BlackBg;
	public GameObject SubCamera;
	public CBuffPanelControl BuffPanelControl;
    
    public UIImageButton RemoveBtn;
	public UIImageButton RotateBtn;
	public CDragCardBuff DragCardBuff;

    //--[ Auto Deplot
    GameObject decMoveObject;
    /// <summary>
    /// Makes the next InitCardPanel show the own-card put effect on every filled slot;
    /// InitCardPanel clears it at the end.
    /// </summary>
    bool isAutoDeployPut = false;
	public UIDraggablePanel dragableDeckPanel;

	//list of auto deploy
	bool isPreCardInven = false;
	/// <summary>
	/// Defers starting InitCardPanel until the first Update.
	/// </summary>
	bool isInitialize = false;
	/// <summary>
	/// Sort keys built by SetSortingList for one line.
	/// </summary>
	List<string> sortLineList = new List<string>(10);
	List<string> resultStrList = new List<string>(10);
	/// <summary>
	/// Indices into myCardList of the chosen cards, first line then second line. The list is not
	/// cleared between the two SetSortingList calls, so the second line can skip card IDs the first
	/// line already used.
	/// </summary>
	List<int> resultLineList = new List<int>(10);
	/// <summary>
	/// One sort key per buff panel, used to pick the panel with the most buffs.
	/// </summary>
	List<string> panelBuff = new List<string>();
	CCardCombatMenu.PANEL_TYPE prePanelType; 
	
	#region Tutorial
	/// <summary>
	/// Drag objects created for inventory cards; only the last entry is used.
	/// </summary>
	List<GameObject> DragObjs		= new List<GameObject>();
	/// <summary>
	/// Slot under the dragged card, or -1 when no slot is within INSERT_DISTANCE.
	/// </summary>
	int destMovingIndex				= 0;
	/// <summary>
	/// Set on every release so that CardMovingProcedure waits 0.2 s before CheckSelectCard may pick
	/// up another card.
	/// </summary>
	bool isDelaySelectCard			= false;
	float sumDelaySelCard			= 0f;
	
	Vector3 tmpPosition 			= Vector3.zero;
	Vector3 destPosition			= Vector3.zero;
	#endregion


    public CDeckCopyPopup DeckCopyPopup;

    //--[ Card Power
    public UIImageButton TBtnCombatPower;
	public UITexture CombatPower;
	public UILabel[] PowerLabels;
    public UIPanelAlpha CombatPowerAlpha;
    /// <summary>
    /// Flat buff totals, filled by SetBuffVale during CalulateAllCardStat.
    /// </summary>
    float	total_buff_value_ATK = 0f;
	float	total_buff_value_DEF = 0f;
	float	total_buff_value_DEX = 0f;
	float	total_buff_value_CON = 0f;
	float	total_buff_value_HP	 = 0f;
	/// <summary>
	/// Percent buff totals; a value of 10 means +10 % of the summed base stat.
	/// </summary>
	float	total_buff_percent_ATK = 0f;
	float	total_buff_percent_DEF = 0f;
	float	total_buff_percent_DEX = 0f;
	float 	total_buff_percent_CON = 0f;
    

    //--[ Copy Deck
    bool isDeckInitPopup = false;

	/// <summary>
	/// Only in the editor, user data is initialised here, before any Start runs.
	/// </summary>
	void Awake()
	{
		if( Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor )
		{
			CUserData.Instance.Initialize();
		}	
	}

	/// <summary>
	/// Resets the static flags and records the current panel type and buff panel index as the
	/// baseline for CheckChangePanel. The input blocker and the combat-power overlay start hidden.
	/// </summary>
	void Start()
	{
		isChoiceProcess = false;
		isAutoDeployCard = false;
		prePanelType = CCardCombatMenu.panelType;
        DontUsedInterface.active = false;
        CombatPowerAlpha.alpha = 0f;
		curPanelIndex = CCardCombatMenu.GetBuffPanelIdx(CCardCombatMenu.panelType);
        
		
	}
	/// <summary>
	/// Rebuilds every card object for all three panel types from the slot data. It first waits, one
	/// frame at a time, until the item manager has generated items and the first item is non-null;
	/// the null check is skipped while the panel inventory is open.
	/// </summary>
	IEnumerator InitCardPanel()
	{
		while( Items.generateItems.Count == 0 || (Items.generateItems[0] == null && !CCardCombatMenu.isPanelInven) ){ 			
			yield return null;	
		}	
		
		// Destroying while enumerating works because the dictionary itself is cleared only after
		// the loop.
		foreach( KeyValuePair<int, GameObject> kvp in panelCards )
		{
			DestroyObject(panelCards[kvp.Key]);
		}
	
		// Combat visibility is reset around the rebuild and recomputed by InitCombatInvenVisible
		// at the end.
		if( !CCardCombatMenu.isPanelInven )
			Items.SetCombatAllVisible();
		panelCards.Clear();	
		int idx = 0;
		
		for( int panelType = 0; panelType < MAX_PANEL_TYPE; panelType++  )
		{
			for( idx = 0; idx < MAX_CARD_PANEL; idx++ )
			{
				int uniqueId = CCardCombatMenu.GetListCardPanel((CCardCombatMenu.PANEL_TYPE)panelType).GetCardData(idx);
				int cardId = 0;
				// A zero unique ID marks an empty slot. Friend cards are looked up first; an ID
				// found in neither dictionary makes the second indexer throw.
				if( uniqueId != 0 )
				{
					if( CUserData.Instance.aryFriendCardData.ContainsKey(uniqueId) )
						cardId = CUserData.Instance.aryFriendCardData[uniqueId].cardID;
					else
						cardId = CUserData.Instance.aryMyCardData[uniqueId].cardID;
					
          			GameObject go = (GameObject)Instantiate(CardTemplate);
					
					// For example, panel type 1, slot 3 gives key 13.
					int key = (panelType * 10) + idx;
					panelCards[key] = go;
					
					// Hides the card back so the generated face is visible.
					if( go.transform.GetChild(0).name.Equals("CardBackface") )
           				go.transform.GetChild(0).gameObject.SetActiveRecursively(false);					
					
					go.transform.parent = ParentTransform[panelType];
					
					go.transform.localScale = MIN_CARD_SIZE;
					go.transform.localPosition = PANEL_POSITION[idx];
					// Names follow the pattern slot_cardID_uniqueID, for example 4_120_5531.
					go.name = string.Format( "{0}_{1}_{2}", idx, cardId, uniqueId );
					
					go.GetComponent<CGenerateCard>().GenerateCard( uniqueId, false, true );
					
					//--[ Card Event
					go.GetComponent<UIEventListener>().onPress = Items.OnPress;
					go.GetComponent<UIEventListener>().onDrag = Items.OnDrag;
			
					// Replaces camera dragging with panel-content dragging on the card object.
					if( go.GetComponent<UIDraggableCamera>() != null )
						Destroy(go.GetComponent<UIDraggableCamera>());
					go.AddComponent<UIDragPanelContents>();
					
					// Slot string data containing M marks the player's own card; every other
					// filled slot shows the friend effect.
					bool isMyCard = CCardCombatMenu.GetListCardPanel((CCardCombatMenu.PANEL_TYPE)panelType).GetCardStringData(idx).Contains("M");

					if( isMyCard || isAutoDeployPut )
					{
						CardPutEffects[panelType].CardPutEffect[idx].gameObject.active = true;
						CardPutEffects[panelType].CardFPutEffect[idx].gameObject.active = false;
					}
					else
					{
						CardPutEffects[panelType].CardPutEffect[idx].gameObject.active = false;
						CardPutEffects[panelType].CardFPutEffect[idx].gameObject.active = true;
					}
				}
				else
				{
					CardPutEffects[panelType].CardFPutEffect[idx].gameObject.active = false;
					CardPutEffects[panelType].CardPutEffect[idx].gameObject.active = false;					
				}
			}
		}
		// Cleared here so that only the rebuild right after an auto deployment forces own-card
		// effects.
		isAutoDeployPut = false;
		if( !CCardCombatMenu.isPanelInven )
			Items.InitCombatInvenVisible();
	}

	void Update () 
	{
		// The rebuild coroutine is started here once; later rebuilds come from AutoDeployCard.
		if( !isInitialize )
		{
			StartCoroutine( InitCardPanel() );
			isInitialize = true;
		}
		
		// Per-frame work. Steps after AutoDeployCard already see any slot data it rewrote in the
		// same frame.
		AutoDeployCard();
		CheckChangePanel();
		CardMovingProcedure();
		CombatPowerProcess();
        CheckDeckInitPopup();
	}

    private void CheckDeckInitPopup()
    {
        // Waits for the reset popup to close. A confirm clears the current deck and hides effects
        // on the emptied slots; a cancel only drops the flag.
        if (isDeckInitPopup && !CImagePopup.isVisible)
        {
            if (CImagePopup.isConfirmPress)
            {
                    InitCardDeck();
					CheckPutEffect();
            }

            isDeckInitPopup = false;
        }
    }


	
	/// <summary>
	/// Removes a friend card from every deck, then hides the put effects of all empty slots on all
	/// three panel types.
	/// </summary>
	public void FriendCardDeckDelete(int uniqueID)
	{
		DeleteCardDeck(uniqueID);
		CheckAllPutEffect();
	}
	
	void AutoDeployCard()
	{
		// Runs once per request, because the flag is cleared before deploying.
		if( !isAutoDeployCard )
			return;
		
		isAutoDeployPut = true;
		isAutoDeployCard = false;
		
		// Slot data is rewritten first; the coroutine then rebuilds the objects from it.
		CardDeployPanel(GetMyListType());
		StartCoroutine( InitCardPanel() );
	}
	/// <summary>
	/// Resets the auto-deploy scratch lists, copies the player's cards into myCardList sorted by
	/// cardID, and returns the number of distinct card IDs. For example, IDs 5, 3, 5, 7 sort to 3,
	/// 5, 5, 7 and give 3.
	/// </summary>
	int GetMyListType()
	{
		//--[ 초기화
		myCardList.Clear();
		sortLineList.Clear();
		resultStrList.Clear();
		resultLineList.Clear();
		panelBuff.Clear();
		//--[ 초기화
		
		int myListType 	= 0;
		int preCardId	= 0;
		foreach( CCardData card in CUserData.Instance.listMyCardData )
		{
			myCardList.Add(card);
		}
		// Sorting by cardID groups equal IDs, so counting the changes between neighbours counts
		// distinct IDs.
		myCardList.Sort((CCardData c1, CCardData c2)=>{
			return c1.cardID.CompareTo(c2.cardID);			
		});
	
		foreach( CCardData cd in myCardList )
		{
			if( preCardId != cd.cardID )
			{
				myListType++;
				preCardId = cd.cardID;
			}
		}
		
		return myListType;
	}
	
	/// <summary>
	/// Chooses up to six own cards and a buff panel for an automatic deck, then writes them into
	/// the slots.
	/// </summary>
	void CardDeployPanel( int myCardTypeCnt )
	{
		int myCardCnt 	= myCardTypeCnt;
		if( myCardCnt > MAX_CARD_PANEL )
			myCardCnt = MAX_CARD_PANEL;
		
		// The distinct-ID count is split into a first line of up to three and a second line of up
		// to three. For example, 4 gives 3 and 1, 8 gives 3 and 3, and 2 gives 2 and -1;
		// SetSortingList ignores counts of zero or less.
		int firstLineCardCnt = myCardCnt < 3 ? myCardCnt : 3;
		SetSortingList( firstLineCardCnt, AUTO_DEPLOY_STATE.FIRST_LINE );
		int secondCardLineCnt = myCardCnt < 6 ? myCardCnt - 3 : 3;
		SetSortingList( secondCardLineCnt, AUTO_DEPLOY_STATE.SECOND_LINE );

        //--[ Buff Pos Panel Index
        foreach (KeyValuePair<int, CPanelData> kvp in CUserData.Instance.aryBuffPanelData)
        {
            // Counts the nonzero buffs on this panel and splits them by ID range: below 100, 100
            // to 199, and 200 to 499. IDs of 500 and above count only toward the total.
            int buffCnt = 0;

			//--[포지션
			int posBuffCnt 	= 0;
			//--[강화
			int enhceBuffCnt = 0;
			//--[각성
			int awakeBuffCnt = 0;
			//--[만남
			int metBuffCnt	= 0; 
			
            for( int i=0; i<CUserData.Instance.aryBuffPanelData[kvp.Key].listPanelBuff.Count; i++ ){
				if( CUserData.Instance.aryBuffPanelData[kvp.Key].listPanelBuff[i] != 0 ){
                	buffCnt++;
					
					if( CUserData.Instance.aryBuffPanelData[kvp.Key].listPanelBuff[i] < 100 )
						posBuffCnt++;
					else if( CUserData.Instance.aryBuffPanelData[kvp.Key].listPanelBuff[i] < 200 )
						enhceBuffCnt++;
					else if( CUserData.Instance.aryBuffPanelData[kvp.Key].listPanelBuff[i] < 500 )
						metBuffCnt++;
				}
			}
            // Fixed-width fields make string order match numeric order. For example, 3 buffs with
            // 2 below 100 and 1 in the 100 to 199 range on panel 4 give 00030002000100000000_004.
            panelBuff.Add(string.Format("{0:D4}{1:D4}{2:D4}{3:D4}{4:D4}_{5:D3}", buffCnt, posBuffCnt, enhceBuffCnt, awakeBuffCnt, metBuffCnt, kvp.Key));
        }
        // Descending order puts the panel with the most buffs first; ties are broken by the counts
        // in key order and then by the larger panel key. An empty buff panel table makes
        // panelBuff[0] throw.
        panelBuff.Sort();
        panelBuff.Reverse();
		int panelIndex = System.Convert.ToInt32( panelBuff[0].Split('_')[1] );
		CCardCombatMenu.SetBuffPanelIdx(panelIndex);

        // All nine own-card slots are cleared before placement, so cards that were not chosen
        // leave the deck.
        for (int i = 0; i < MAX_CARD_PANEL; i++)
            CCardCombatMenu.SetMyCardPanel(i, 0);
        

			// Chosen cards go to slots by count: 2 uses slots 0 and 2, 3 fills the top row, 4 adds
			// slot 4, 5 uses the top row plus slots 3 and 5, and 6 fills the top two rows. A count
			// with no case places nothing.
			switch( resultLineList.Count )
			{
			case 2:
				CCardCombatMenu.SetMyCardPanel( 0, myCardList[resultLineList[0]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 2, myCardList[resultLineList[1]].uniqueID );
				break;
			case 3:
				CCardCombatMenu.SetMyCardPanel( 0, myCardList[resultLineList[0]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 1, myCardList[resultLineList[1]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 2, myCardList[resultLineList[2]].uniqueID );
				break;
			case 4:
				CCardCombatMenu.SetMyCardPanel( 0, myCardList[resultLineList[0]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 1, myCardList[resultLineList[1]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 2, myCardList[resultLineList[2]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 4, myCardList[resultLineList[3]].uniqueID );
				break;
			case 5:
				CCardCombatMenu.SetMyCardPanel( 0, myCardList[resultLineList[0]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 1, myCardList[resultLineList[1]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 2, myCardList[resultLineList[2]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 3, myCardList[resultLineList[3]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 5, myCardList[resultLineList[4]].uniqueID );
				break;
			case 6:
				CCardCombatMenu.SetMyCardPanel( 0, myCardList[resultLineList[0]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 1, myCardList[resultLineList[1]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 2, myCardList[resultLineList[2]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 3, myCardList[resultLineList[3]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 4, myCardList[resultLineList[4]].uniqueID );
				CCardCombatMenu.SetMyCardPanel( 5, myCardList[resultLineList[5]].uniqueID );
				break;
		}
	}
	/// <summary>
	/// Picks the best maxCount cards for one line, keeping one per card ID, and appends their
	/// myCardList indices to resultLineList in descending order of the line's main stat.
	/// </summary>
	void SetSortingList( int maxCount, AUTO_DEPLOY_STATE autoState )
	{
		if( maxCount <= 0 )
			return;
		
		sortLineList.Clear();
		resultStrList.Clear();
		bool isDup = false;
		
		int listIndex = 0;
		foreach( CCardData cd in myCardList )
		{
			switch( autoState )
			{
				case AUTO_DEPLOY_STATE.FIRST_LINE:
					//--[ Defense -> CardId -> Hp -> Dex -> Atk -> Index
					sortLineList.Add(string.Format("{0:D5}_{1:D5}_{2:D5}{3:D5}{4:D5}_{5:D3}", cd.DEF, cd.cardID, (int)cd.Hp, cd.DEX, cd.ATK, listIndex)); 
					break;
				case AUTO_DEPLOY_STATE.SECOND_LINE:
					isDup = false;
					// The second line skips any card ID already chosen for the first line.
					for( int i = 0; i < resultLineList.Count; i++ )
					{
						if( myCardList[resultLineList[i]].cardID == cd.cardID )
						{
							isDup = true;
							break;
						}
					}
					if( !isDup )
						sortLineList.Add(string.Format("{0:D5}_{1:D5}_{2:D5}{3:D5}{4:D5}_{5:D3}", cd.ATK, cd.cardID, cd.DEX, (int)cd.Hp, cd.DEF, listIndex)); 
					break;
			}
			listIndex++;
		}		
		listIndex = 0;
		// After a descending sort, the first key seen for each card ID belongs to that ID's best
		// card, so the loop keeps only first occurrences.
		sortLineList.Sort();
		sortLineList.Reverse();
		foreach( string str in sortLineList )
		{
			string cardId = str.Split('_')[1];

			bool isDuplicate = false;
			foreach( string str2 in resultStrList )
			{
				string sc = str2.Split('_')[1];
				if( cardId.Equals(sc) )
				{
					isDuplicate = true;
					break;
				}
			}
			if( !isDuplicate )
			{
				resultStrList.Add(str);
				// listIndex now counts accepted keys and stops the loop at maxCount.
				listIndex++;
				
				if( maxCount == listIndex )
					break;
			}			
		}
		for( int i = 0; i < resultStrList.Count; i++ )
		{
			// Removing seven characters from position 5 drops the _cardID_ part, so the example
			// becomes 00120008000003000060_002 and the re-sort orders the chosen cards by stats
			// alone.
			resultStrList[i] = resultStrList[i].Remove(5, 7);
		}
		resultStrList.Sort();
		resultStrList.Reverse();
		for( int i = 0; i < resultStrList.Count; i++ )
		{
			// After that removal, the text after the single underscore is the myCardList index.
			int num = System.Convert.ToInt32(resultStrList[i].Split('_')[1]);
			
			resultLineList.Add(num);
		}
	}
	
	/// <summary>
	/// Tracks changes of the panel type or of its buff panel index. Outside the panel inventory, a
	/// change refreshes the combat inventory's visibility. While the inventory is open, a change
	/// only updates the tracked values, and an unchanged state returns at once.
	/// </summary>
	void CheckChangePanel()
	{
		if( CCardCombatMenu.isPanelInven )
		{
			if( curPanelIndex != CCardCombatMenu.GetBuffPanelIdx(CCardCombatMenu.panelType) ||  prePanelType != CCardCombatMenu.panelType )
			{
				if( !isPreCardInven )
					isPreCardInven = true;
			}
			else
				return;
		}
		
		if( curPanelIndex != CCardCombatMenu.GetBuffPanelIdx(CCardCombatMenu.panelType) ||  prePanelType != CCardCombatMenu.panelType || isPreCardInven ) 
		{
			curPanelIndex = CCardCombatMenu.GetBuffPanelIdx(CCardCombatMenu.panelType);
			prePanelType = CCardCombatMenu.panelType; 
			if( isPreCardInven )
				isPreCardInven = false;
			if( !CCardCombatMenu.isPanelInven )
				Items.ChangePanelInvenVisible();
		}
	}

	void ShowPutEffect()
	{
		if( !isPutEffect )
			return;
		
		// sumTime grows at ten per second here, so the sprite shrinks from PUT_MAX_SIZE to
		// PUT_ORIGIN_SIZE and fades in over about 0.1 s, or six frames at 60 fps.
		sumTime += (Time.deltaTime * MOVE_DELTA) * 2;

		int panelIdx = (int)CCardCombatMenu.panelType;
		// Friend cards use the F sprite and own cards the plain one; the other sprite is hidden.
		if( CUserData.Instance.aryFriendCardData.ContainsKey(selInvenCardIndex) )
		{
			CardPutEffects[panelIdx].CardFPutEffect[destMovingIndex].gameObject.active = true;
			CardPutEffects[panelIdx].CardPutEffect[destMovingIndex].gameObject.active = false;
			CardPutEffects[panelIdx].CardFPutEffect[destMovingIndex].transform.localScale = Vector3.Lerp( PUT_MAX_SIZE, PUT_ORIGIN_SIZE, sumTime );
			CardPutEffects[panelIdx].CardFPutEffect[destMovingIndex].alpha = sumTime;
		}
		else
		{
			CardPutEffects[panelIdx].CardPutEffect[destMovingIndex].gameObject.active = true;
			CardPutEffects[panelIdx].CardFPutEffect[destMovingIndex].gameObject.active = false;			
			CardPutEffects[panelIdx].CardPutEffect[destMovingIndex].transform.localScale = Vector3.Lerp( PUT_MAX_SIZE, PUT_ORIGIN_SIZE, sumTime );			
			CardPutEffects[panelIdx].CardPutEffect[destMovingIndex].alpha = sumTime;

		}
		// When a deck card was swapped, the card pushed back to the source slot gets the same
		// effect there, with the variant picked from selDecDragIndex.
		if( Items.comSelecPos >= 0 )
		{
		if( destMovingIndex !=  Items.comSelecPos && selDecDragIndex > 0 )
		{
			if( CUserData.Instance.aryFriendCardData.ContainsKey(selDecDragIndex) )	
			{
				CardPutEffects[panelIdx].CardFPutEffect[Items.comSelecPos].gameObject.active = true;
				CardPutEffects[panelIdx].CardPutEffect[Items.comSelecPos].gameObject.active = false;
				CardPutEffects[panelIdx].CardFPutEffect[Items.comSelecPos].transform.localScale = Vector3.Lerp( PUT_MAX_SIZE, PUT_ORIGIN_SIZE, sumTime );
				CardPutEffects[panelIdx].CardFPutEffect[Items.comSelecPos].alpha = sumTime;				
			}
			else
			{
				CardPutEffects[panelIdx].CardPutEffect[Items.comSelecPos].gameObject.active = true;
				CardPutEffects[panelIdx].CardFPutEffect[Items.comSelecPos].gameObject.active = false;	

				CardPutEffects[panelIdx].CardPutEffect[Items.comSelecPos].transform.localScale = Vector3.Lerp( PUT_MAX_SIZE, PUT_ORIGIN_SIZE, sumTime );
				CardPutEffects[panelIdx].CardPutEffect[Items.comSelecPos].alpha = sumTime;
			}
		}	
		}
			
		// The end of the effect returns the state machine to SELECT_CARD and unblocks the
		// interface.
		if( sumTime >= 1f )
		{
			sumTime = 0f;
			isPutEffect = false;
			cardChoiceState = CARD_CHOICE_STATE.SELECT_CARD;
			DontUsedInterface.active = false;
			isChoiceProcess = false;
		}
	}

    /// <summary>
    /// Tutorial users never see the overlay. Only touches are tested, each by a raycast from the
    /// main camera against the button's collider.
    /// </summary>
    private bool IsPressCombatPowerBtn()
    {
        if (CGlobalvariable.isTutorialUser)
            return false;

		for (int i=0; i<Input.touchCount; ++i) 
		{
			Ray ray = Camera.mainCamera.ScreenPointToRay(Input.touches[i].position);
			RaycastHit hit;
           	
			if ( TBtnCombatPower.collider.Raycast (ray, out hit, float.PositiveInfinity))
			{
				return true;
			}
		}
        
        return false;
    }

    /// <summary>
    /// The overlay is visible only while the button is held.
    /// </summary>
    private void CombatPowerProcess()
    {
        if (IsPressCombatPowerBtn())
            ShowCombatPower();
        else
            DisappearCombatPower();
    }

    private void ShowCombatPower()
    {
        // Stats are recomputed only when a fade-in starts from fully hidden, so they stay fixed
        // while the button is held. The fade rises at three per second, about a third of a second
        // in all.
        if (CombatPowerAlpha.alpha == 0f)
            CalulateAllCardStat();

        if (CombatPowerAlpha.alpha < 1f)
            CombatPowerAlpha.alpha += Time.deltaTime * 3;
    }

    private void DisappearCombatPower()
    {
        if (CombatPowerAlpha.alpha > 0f)
        {
            CombatPowerAlpha.alpha -= Time.deltaTime * 3;
            // Clamped so that the next press sees exactly zero and recomputes.
            if (CombatPowerAlpha.alpha < 0f)
                CombatPowerAlpha.alpha = 0f;
        }
    }
    
    /// <summary>
    /// Sums the base stats of all cards in the current deck, adds slot buffs and neighbour buffs,
    /// and writes the five totals to PowerLabels.
    /// </summary>
    private void CalulateAllCardStat()
    {

		float		total_atk		= 0f;
        float		total_def		= 0f;
        float		total_dex		= 0f;
        float		total_con		= 0f;
        float		total_hp		= 0f;

		// The buff totals are fields because SetBuffVale adds to them; they are reset here on each
		// run.
		total_buff_value_ATK 		= 0f;
		total_buff_value_DEF 		= 0f;
		total_buff_value_DEX 		= 0f;
		total_buff_value_CON 		= 0f;
		total_buff_value_HP			= 0f;

		total_buff_percent_ATK 		= 0f;
		total_buff_percent_DEF 		= 0f;
		total_buff_percent_DEX 		= 0f;
		total_buff_percent_CON 		= 0f;
        
        for (int panelCenter = 0; panelCenter < MAX_CARD_PANEL; ++panelCenter)
        {
            // Buff that the current buff panel assigns to this slot.
            int BuffType = CUserData.Instance.aryBuffPanelData[CCardCombatMenu.GetBuffPanelIdx(CCardCombatMenu.panelType)].listPanelBuff[panelCenter];
            
            string cardData = CCardCombatMenu.GetListCardPanel().GetCardStringData(panelCenter);
            
            // Empty slots add nothing, and neighbours' buffs toward an empty slot are skipped as
            // well.
            if (cardData.Equals("0"))
                continue;
            
            // The second underscore field is used as the key into the card dictionaries, that is,
            // a unique card ID.
            int cardId = System.Convert.ToInt32( cardData.Split('_')[1] );
                        
            if (cardData.Contains("M"))
                {
					// The slot buff applies only when a card sits on the slot.
					if( BuffType != 0 )
						SetBuffVale(BuffType);
					total_atk	+= (float)CUserData.Instance.aryMyCardData[cardId].ATK;
                    total_def	+= (float)CUserData.Instance.aryMyCardData[cardId].DEF;
                    total_dex	+= (float)CUserData.Instance.aryMyCardData[cardId].DEX;
                    total_con	+= (float)CUserData.Instance.aryMyCardData[cardId].CON;
                    total_hp	+= (float)CUserData.Instance.aryMyCardData[cardId].Hp;
                }
            else if (cardData.Contains("F"))
                {
					if( BuffType != 0 )
						SetBuffVale(BuffType);
					total_atk	+= (float)CUserData.Instance.aryFriendCardData[cardId].ATK;
                    total_def	+= (float)CUserData.Instance.aryFriendCardData[cardId].DEF;
                    total_dex	+= (float)CUserData.Instance.aryFriendCardData[cardId].DEX;
                    total_con	+= (float)CUserData.Instance.aryFriendCardData[cardId].CON;
                    total_hp	+= (float)CUserData.Instance.aryFriendCardData[cardId].Hp;
                }

            // For each neighbour of this slot, CalculateCardBuff reads that neighbour's buff in
            // the direction pointing back here. For slot 0, the card at TT (slot 1) contributes
            // its ML buff because slot 0 lies to its left, and the card at MM contributes its TL
            // buff.
            switch (panelCenter)
            {
                case 0:

                    CalculateCardBuff(POS_TYPE.TT, POS_TYPE.ML);
                    CalculateCardBuff(POS_TYPE.ML, POS_TYPE.TT);
                    CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TL);
					break;

				case 1:
				
					CalculateCardBuff(POS_TYPE.TL, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.TR, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.TL);
					break;

				case 2:
				
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.TT);
					break;
				
				case 3:
				
					CalculateCardBuff(POS_TYPE.TL, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.BL, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TL);
					break;
				
				case 4:
				
					CalculateCardBuff(POS_TYPE.TL, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.TR, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.BL, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.BR, POS_TYPE.TL);
					break;
				
				case 5:
				
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.TR, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.BR, POS_TYPE.TT);
					break;

				case 6:
				
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.ML);
					break;

				case 7:
				
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.BL, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.BR, POS_TYPE.ML);		
					break;

				case 8:
				
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.MR);
					break;


            }
            
        }

		// Percent buffs scale only the base sum; for example, ATK 200 with flat +30 and +10 %
		// gives 200 + 30 + 20 = 250.
		float	real_atk		= total_atk + total_buff_value_ATK + ( (total_atk) * total_buff_percent_ATK * 0.01f );
        float	real_def		= total_def + total_buff_value_DEF + ( (total_def) * total_buff_percent_DEF * 0.01f );
        float	real_dex		= total_dex + total_buff_value_DEX + ( (total_dex) * total_buff_percent_DEX * 0.01f );
        float	real_con		= total_con + total_buff_value_CON + ( (total_con) * total_buff_percent_CON * 0.01f );
        // HP comes from the rounded CON times CGlobalvariable.HP_CON_FACTOR plus flat HP buffs,
        // not from the summed card HP.
        float	real_hp			= (Mathf.RoundToInt(real_con) * CGlobalvariable.HP_CON_FACTOR) + total_buff_value_HP;

		PowerLabels[0].text	= Mathf.RoundToInt(real_atk).ToString();
		PowerLabels[1].text	= Mathf.RoundToInt(real_def).ToString();
		PowerLabels[2].text	= Mathf.RoundToInt(real_dex).ToString();
		PowerLabels[3].text	= Mathf.RoundToInt(real_con).ToString();
		PowerLabels[4].text	= Mathf.RoundToInt(real_hp).ToString();
      
        
    }
    

	/// <summary>
	/// Adds the buff that the card in slot panelType sends in direction cardType; an empty slot or
	/// a zero buff adds nothing.
	/// </summary>
	void CalculateCardBuff( POS_TYPE panelType, POS_TYPE cardType )
	{
		int panelCard 	= (int)panelType;
		int buffCard 	= (int)cardType;
		int buffNum		= 0;
		
		string cardData = CCardCombatMenu.GetListCardPanel().GetCardStringData(panelCard);
		if( cardData.Equals("0") )
			return;
		
		int cardId = System.Convert.ToInt32( cardData.Split('_')[1] );
		
		if( cardData.Contains("M") )
			buffNum = CUserData.Instance.aryMyCardData[cardId].GetBuffValue(buffCard);
		else if( cardData.Contains("F") )
			buffNum = CUserData.Instance.aryFriendCardData[cardId].GetBuffValue(buffCard);	
		
		if( buffNum == 0 )
			return;
		SetBuffVale( buffNum );
	}

    /// <summary>
    /// Looks up a buff and adds its value to the percent totals when Effect_value_type is positive,
    /// otherwise to the flat totals. Effect_value is truncated to int, and effect types other than
    /// ATK, DEF, DEX and CON change nothing.
    /// </summary>
    private void SetBuffVale(int buffId)
    {
		int effectType	= CTables.buffTables[buffId].Effect_type;
        int effectValue	= (int)CTables.buffTables[buffId].Effect_value;
        bool isPercent = (CTables.buffTables[buffId].Effect_value_type > 0) ? true : false;
		
		if( isPercent )
		{
        switch (effectType)
        {
            case (int)BUFF_TYPE.BUFF_ATK:
                    total_buff_percent_ATK += (float)effectValue;		
                break;

            case (int)BUFF_TYPE.BUFF_DEF:
                    total_buff_percent_DEF += (float)effectValue;		
                break;

            case (int)BUFF_TYPE.BUFF_DEX:
                    total_buff_percent_DEX += (float)effectValue;		
                break;

            case (int)BUFF_TYPE.BUFF_CON:
                    total_buff_percent_CON += (float)effectValue;		
                break;
        }
		}
		else
		{
			switch (effectType)
			{
				case (int)BUFF_TYPE.BUFF_ATK:
						total_buff_value_ATK += (float)effectValue;		
					break;
					
				case (int)BUFF_TYPE.BUFF_DEF:
						total_buff_value_DEF += (float)effectValue;		
					break;
					
				case (int)BUFF_TYPE.BUFF_DEX:
						total_buff_value_DEX += (float)effectValue;		
					break;
					
				case (int)BUFF_TYPE.BUFF_CON:
						total_buff_value_CON += (float)effectValue;		
					break;
			}			
		}
		
    }

	void CardMovingProcedure()
	{
		// Release handling runs first, so a drop changes the state before this frame's branch is
		// chosen.
		CheckReleaseInven();
	
		switch( cardChoiceState )
		{
			case CARD_CHOICE_STATE.SELECT_CARD:
			// After a release, new selections wait until more than 0.2 s have passed.
			if( isDelaySelectCard )
			{
				sumDelaySelCard += Time.deltaTime;
				if( sumDelaySelCard > 0.2f )
				{
					isDelaySelectCard = false;
					sumDelaySelCard = 0f;
				}
			}
			else
				CheckSelectCard();
				break;
			
			case CARD_CHOICE_STATE.CHOICE_CARD:
				DraggingObject();	
				break;
			
			case CARD_CHOICE_STATE.MOVING_CARD:
				
				// ChoiceMovingCard and then ShowPutEffect run each frame; ChoiceMovingCard returns
				// at once while the put effect is playing.
				if( !isChoiceProcess )
					isChoiceProcess = true;
				ChoiceMovingCard();
				ShowPutEffect();
				break;
		}
	}
	
	/// <summary>
	/// Hides both put-effect sprites on every empty slot of all three panel types; filled slots are
	/// left as they are.
	/// </summary>
	void CheckAllPutEffect()
	{
		for( int type = 0; type < MAX_PANEL_TYPE; type++ )
		{
			for( int i = 0; i < CCardPanelData.MAX_CARD; i++ )
			{
				int cardId = CCardCombatMenu.GetListCardPanel((CCardCombatMenu.PANEL_TYPE)type).GetCardData(i);
				if( cardId == 0 )
				{
					if( CardPutEffects[type].CardFPutEffect[i].gameObject.active )
						CardPutEffects[type].CardFPutEffect[i].gameObject.active = false;
					if( CardPutEffects[type].CardPutEffect[i].gameObject.active )
						CardPutEffects[type].CardPutEffect[i].gameObject.active = false;
				}
			}
		}
	}
	/// <summary>
	/// Same as CheckAllPutEffect, for the current panel type only.
	/// </summary>
	void CheckPutEffect()
	{
		int panelType = (int)CCardCombatMenu.panelType;
		for( int i = 0; i < CCardPanelData.MAX_CARD; i++ )
		{
			int cardId = CCardCombatMenu.GetListCardPanel().GetCardData(i);
			if( cardId == 0 )
			{
				if( CardPutEffects[panelType].CardFPutEffect[i].gameObject.active )
					CardPutEffects[panelType].CardFPutEffect[i].gameObject.active = false;
				if( CardPutEffects[panelType].CardPutEffect[i].gameObject.active )
					CardPutEffects[panelType].CardPutEffect[i].gameObject.active = false;
			}
		}
	}
	

    
    /// <summary>
    /// Commits a drop in two phases. The first call moves or creates the card object, updates
    /// panelCards and the slot data, and arms the put effect. Later calls slide any displaced card,
    /// then start ShowPutEffect and the buff preview.
    /// </summary>
    void ChoiceMovingCard()
		{
			if( isPutEffect )
				return;
			
			if( !isCreateCard )
			{
				CSoundManager.Instance.PlayOneShot("Card_Flip");
				bool isMyCard = false;
				int panelType = (int)CCardCombatMenu.panelType;
				int setPos = destMovingIndex + panelType * 10;
				int setComPos = Items.comSelecPos + panelType * 10;
				int cardId = 0;
				if( CUserData.Instance.aryFriendCardData.ContainsKey(selInvenCardIndex) )
							cardId = CUserData.Instance.aryFriendCardData[selInvenCardIndex].cardID;
				else
				{
					cardId = CUserData.Instance.aryMyCardData[selInvenCardIndex].cardID;
					isMyCard = true;
				}
				// A negative comSelecPos means the card comes from the inventory rather than from
				// another slot.
				if( Items.comSelecPos < 0 )	//--[ 신규 카드
				{
						DragObjs[DragObjs.Count-1].transform.parent = ParentTransform[panelType];
						DragObjs[DragObjs.Count-1].transform.localPosition = PANEL_POSITION[destMovingIndex];
						DragObjs[DragObjs.Count-1].name = string.Format( "{0}_{1}_{2}", destMovingIndex, cardId,  selInvenCardIndex);
						DragObjs[DragObjs.Count-1].AddComponent<UIDragPanelContents>();
						// Toggling the whole hierarchy off and on re-enables every child before
						// GenerateCard redraws the card.
						DragObjs[DragObjs.Count-1].gameObject.SetActiveRecursively(false);
						DragObjs[DragObjs.Count-1].gameObject.SetActiveRecursively(true);
						DragObjs[DragObjs.Count-1].GetComponent<CGenerateCard>().GenerateCard( selInvenCardIndex, false, true );
	
					// An occupied target keeps its old object in removeTmpObject for the
					// slide-out. Its card is cleared from the slot and from combat visibility
					// before the new card is set.
					if( CCardCombatMenu.GetListCardPanel().GetCardStringData(destMovingIndex).Equals("0") )
						panelCards.Add( setPos, DragObjs[DragObjs.Count-1] );
					else
					{
						removeTmpObject = null;
						removeTmpObject = panelCards[setPos];
						panelCards[setPos] = DragObjs[DragObjs.Count-1] ;
						int comId = CCardCombatMenu.GetListCardPanel().GetCardData(destMovingIndex);
						CCardCombatMenu.SetCardPanel(destMovingIndex, 0);
						Items.SetCombatVisible( comId, false );
					}
					CCardCombatMenu.SetCardPanel(destMovingIndex, selInvenCardIndex);
					Items.SetCombatVisible( CCardCombatMenu.GetListCardPanel().GetCardData(destMovingIndex), true );
				}
				else if( Items.comSelecPos >= 0 )
				{
					// Dropping on an empty slot or back on the source slot is a plain move. On the
					// same slot, the source is cleared first and then set again, so the card
					// stays.
					if( CCardCombatMenu.GetListCardPanel().GetCardStringData(destMovingIndex).Equals("0") || destMovingIndex == Items.comSelecPos )
					{
						panelCards[setComPos].transform.parent = ParentTransform[panelType];
						panelCards[setComPos].transform.localPosition = PANEL_POSITION[destMovingIndex];
						
						panelCards[setComPos].name = string.Format( "{0}_{1}_{2}", destMovingIndex, cardId, selInvenCardIndex );
						panelCards[setComPos].gameObject.SetActiveRecursively(false);
						panelCards[setComPos].gameObject.SetActiveRecursively(true);
						
						panelCards[setComPos].GetComponent<CGenerateCard>().GenerateCard( selInvenCardIndex, false, true );
						
						panelCards[setPos] = panelCards[setComPos];
						
						// The old key is removed only for a real move, because for the same slot
						// both keys are equal.
						if( destMovingIndex != Items.comSelecPos )
							panelCards.Remove(setComPos);
						CCardCombatMenu.SetCardPanel(Items.comSelecPos, 0);
						CCardCombatMenu.SetCardPanel(destMovingIndex, selInvenCardIndex);
					}
					else
					{
						panelCards[setComPos].transform.parent = ParentTransform[panelType];
						panelCards[setComPos].transform.localPosition = PANEL_POSITION[destMovingIndex];
						
						panelCards[setComPos].name = string.Format( "{0}_{1}_{2}", destMovingIndex, cardId, selInvenCardIndex );
						panelCards[setComPos].gameObject.SetActiveRecursively(false);
						panelCards[setComPos].gameObject.SetActiveRecursively(true);
						
						panelCards[setComPos].GetComponent<CGenerateCard>().GenerateCard( selInvenCardIndex, false, true );
						
						// Dropping on another filled slot swaps the cards: the occupant becomes
						// decMoveObject and its ID is written to the source slot. Until the slide
						// ends, the source key still points at the dragged object.
						int moveCardId = panelCards[setPos].GetComponent<CGenerateCard>().uniqueID;
						decMoveObject = null;
						decMoveObject = panelCards[setPos];
						panelCards[setPos] = panelCards[setComPos];
						CCardCombatMenu.SetCardPanel(Items.comSelecPos, moveCardId);
						CCardCombatMenu.SetCardPanel(destMovingIndex, selInvenCardIndex);
					}
				}


				if( isMyCard )
				{
					// The put effect is armed at alpha 0 so that ShowPutEffect fades it in.
					CardPutEffects[panelType].CardPutEffect[destMovingIndex].alpha = 0f;
					CardPutEffects[panelType].CardPutEffect[destMovingIndex].gameObject.active = true;
					CardPutEffects[panelType].CardFPutEffect[destMovingIndex].gameObject.active = false;
				}
				else
				{
					CardPutEffects[panelType].CardFPutEffect[destMovingIndex].alpha = 0f;
					CardPutEffects[panelType].CardPutEffect[destMovingIndex].gameObject.active = false;
					CardPutEffects[panelType].CardFPutEffect[destMovingIndex].gameObject.active = true;
				}

				isCreateCard = true;
				
			}
			else
			{
				// The slide runs at five per second, about 0.2 s.
				sumTime += Time.deltaTime * MOVE_DELTA;
				
				bool isMove = false;
				if( removeTmpObject != null )
				{
					// The replaced card slides from the target slot toward START_POS.
					removeTmpObject.transform.localPosition = Vector3.Lerp( PANEL_POSITION[destMovingIndex], START_POS, sumTime );
					// The move ends once sumTime reaches 1, where Lerp clamps at START_POS. The
					// displaced card keeps moving until that frame.
					isMove = sumTime >= 1f;
					if( isMove )
					{
						DestroyObject( removeTmpObject );
						removeTmpObject = null;
						int panelType = (int)CCardCombatMenu.panelType;
						int setPos = destMovingIndex + panelType * 10;
						// Reasserted after destruction so the slot key points at the new card.
						panelCards[setPos] = DragObjs[DragObjs.Count-1];
					}
				}
				else if( decMoveObject != null )
				{
					// The swapped card slides from the target slot back to the source slot.
					decMoveObject.transform.localPosition = Vector3.Lerp( PANEL_POSITION[destMovingIndex], PANEL_POSITION[Items.comSelecPos], sumTime );
					isMove = sumTime >= 1f;
					if( isMove )
					{
						int panelType = (int)CCardCombatMenu.panelType;
						int setComPos = Items.comSelecPos + panelType * 10;
						panelCards[setComPos] = decMoveObject;
						decMoveObject = null;
						// Records the pushed-back card for ShowPutEffect's source-slot effect.
						selDecDragIndex = panelCards[setComPos].GetComponent<CGenerateCard>().uniqueID;
					}
				}
				else
				{
					isMove = true;
					// With nothing to slide, the put effect starts at once and skips the source
					// slot.
					selDecDragIndex = -1;
				}
				if( isMove )
				{
                    sumTime = 0f;
                    isPutEffect = true;
					isCreateCard = false;
					// The buff preview is shown unless the card went back to its own slot.
					if( destMovingIndex != Items.comSelecPos )
						ShowCardbuffEffect( selInvenCardIndex, destMovingIndex );
				}
			}
	
		}
	/// <summary>
	/// Handles the item manager's release signal once. A drop while the possible-area marker is
	/// active moves to MOVING_CARD. Any other release discards the drag: a new card's drag object
	/// is destroyed, and a deck card is destroyed and cleared from its slot.
	/// </summary>
	void CheckReleaseInven()
	{
		if( Items.isReleaseInven )
		{
			Items.isReleaseInven = false;
            DontUsedInterface.active = false;
            // Turning the hierarchy off and the root back on hides the buff tooltip's children
            // while keeping its root active.
            DragCardBuff.gameObject.SetActiveRecursively(false);
            DragCardBuff.gameObject.active = true;
            DragCardBuff.IsShow = false;
			dragableDeckPanel.enabled = true;
			Items.dragPosition = Vector3.zero;
			if( DragCardBuff.PossibleArea.gameObject.active )
			{
				Items.isCreateDragObj = false;
			    DragCardBuff.PossibleArea.gameObject.active = false;
				 cardChoiceState = CARD_CHOICE_STATE.MOVING_CARD;
				//--[ Tutorial
				if( CGlobalvariable.isTutorialUser )
				{
					// Tutorial steps advance by one on a valid drop.
					if( CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00800 )
					{
						CTutorialType.tutorialMsg++;
						DragCardBuff.CloseTutorialPossible();
					}
					else if( CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00900 )
					{
						CTutorialType.tutorialMsg++;	
					}
				}
			}
			else
			{
				if( Items.isCreateDragObj )
				{
					if( Items.comSelecPos < 0 )
					{
						// The drag object is checked before destroying, since it may already be
						// gone.
						if( DragObjs.Count > 0 && DragObjs[DragObjs.Count - 1] != null )
							DestroyObject(DragObjs[DragObjs.Count - 1]);
					}
					else
					{
						int panelType = (int)CCardCombatMenu.panelType;
						int idx = Items.comSelecPos + panelType * 10;
						// The ID is read before the slot is cleared so that its combat visibility
						// can be reset.
						int id = CCardCombatMenu.GetListCardPanel().GetCardData(Items.comSelecPos);
						if( panelCards[idx] != null )
						{
							CSoundManager.Instance.PlayOneShot("Card_Flip");
							DestroyObject(panelCards[idx]);
							panelCards.Remove(idx);
						}
						CCardCombatMenu.SetCardPanel(Items.comSelecPos, 0);
						Items.SetCombatVisible( id, false );
					}
					Items.isCreateDragObj = false;
				}
				DragCardBuff.ImpossibleArea.gameObject.active = false;
				cardChoiceState = CARD_CHOICE_STATE.SELECT_CARD;
				// An invalid drop at step MSG_00800 sets the tutorial back to MSG_00700.
				if( CGlobalvariable.isTutorialUser )
					if( CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00800 )
					{
						CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_00700;
						DragCardBuff.CloseTutorialPossible();
					}
			}
			// Every release starts the 0.2 s delay before the next selection.
			isDelaySelectCard = true;
			
		}
	}
	void CheckSelectCard()
	{
		// Starts a drag only when no resort, open panel inventory, empty selection or pending
		// network request blocks it. A pending resort flag is consumed here.
		if( CItemManager.isReSort || CCardCombatMenu.isPanelInven || CItemManager.selCenterCardID == 0  || CSendPacket.Instance.IsNetProcess )
		{
			if( CItemManager.isReSort )
				CItemManager.isReSort = false;
			return;
		}
		if( !Items.isDraggingMode || !Items.isCreateDragObj )
			return;
		
		selInvenCardIndex = CItemManager.selCenterCardID;
		//--[ 변이체 주머니!!!
		if( CUserData.Instance.aryMyCardData.ContainsKey(selInvenCardIndex) && CUserData.Instance.aryMyCardData[selInvenCardIndex].cardID == CCreateInvenCardMag.ENCHANT_ONLY_CARDID )
			return;
		
		// Deck scrolling is disabled and the input blocker is shown for the whole drag.
		dragableDeckPanel.enabled = false;
		
		DontUsedInterface.active = true;
		//--[ Select Card
		CItemManager.selCenterCardID = 0;
		if( Items.comSelecPos < 0 )		//--[ 비어있는 자리에 카드 선택 생성
		{
			GameObject cardObj = (GameObject)Instantiate(CardTemplate);
			DragObjs.Add( cardObj );
			DragObjs[DragObjs.Count - 1].transform.GetChild(0).gameObject.SetActiveRecursively(false);	
			
			DragObjs[DragObjs.Count - 1].transform.parent = this.gameObject.transform;
			
			DragObjs[DragObjs.Count - 1].transform.localScale = MIN_CARD_SIZE;
			
			// The new drag card starts at the inventory item's world position, with fixed y and z.
			Vector3 tmpPos = Items.selItemPosition;
			tmpPos.z = -0.1f;
			tmpPos.y = -3.35f;
			
			DragObjs[DragObjs.Count - 1].transform.position = tmpPos;
			DragObjs[DragObjs.Count - 1].name = string.Format( "DragObject_{0}",  selInvenCardIndex);
			DragObjs[DragObjs.Count - 1].GetComponent<CGenerateCard>().GenerateCard( selInvenCardIndex, false, true );
			
			DragObjs[DragObjs.Count - 1].GetComponent<UIEventListener>().onPress = Items.OnPress;
			DragObjs[DragObjs.Count - 1].GetComponent<UIEventListener>().onDrag = Items.OnDrag;
			
			if( CGlobalvariable.isTutorialUser )
			{
				if( CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00700 )
				{
					CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_00800;
					DragCardBuff.ShowTutorialPossible( 0, PANEL_POSITION[0] );
				}
			}
			
		}
		else
		{
			int panelType = (int)CCardCombatMenu.panelType;	
			
			
			int setPos = Items.comSelecPos + panelType * 10;
			
			
			panelCards[setPos].transform.parent = this.gameObject.transform;
			// A deck card is lifted into this object's space at its drag-space slot, shifted by
			// the camera's x and then 30 units left and down.
			Vector3 orgPos = DRAG_PANEL_POSITION[Items.comSelecPos];
			orgPos.x = orgPos.x + SubCamera.transform.localPosition.x - 30;
			orgPos.y = orgPos.y - 30;
			panelCards[setPos].transform.localPosition = orgPos;
			
			panelCards[setPos].gameObject.SetActiveRecursively(false);
			panelCards[setPos].gameObject.SetActiveRecursively(true);
			
			panelCards[setPos].GetComponent<CGenerateCard>().GenerateCard( selInvenCardIndex, false, true );	
			CardPutEffects[panelType].CardFPutEffect[Items.comSelecPos].gameObject.active = false;
			CardPutEffects[panelType].CardPutEffect[Items.comSelecPos].gameObject.active = false;
			
		}
		cardChoiceState = CARD_CHOICE_STATE.CHOICE_CARD;
		
	}
	
	
	void DraggingObject()
	{
		// Converts this frame's drag delta from screen pixels to a 480x800 virtual screen; for
		// example, 10 px on a 960 px wide screen moves 5 units.
		tmpPosition.x = 480f / Screen.width * Items.dragPosition.x;
		tmpPosition.y = 800f / Screen.height * Items.dragPosition.y;
		tmpPosition.z = 0f;
		
		if( Items.comSelecPos < 0 )
		{
			DragObjs[DragObjs.Count - 1].transform.localPosition += tmpPosition;
			tmpPosition = DragObjs[DragObjs.Count - 1].transform.localPosition;
			// The buff tooltip sits 45 units above the card, and that point is also what slots are
			// measured against.
			tmpPosition.y += 45f;
			DragCardBuff.transform.localPosition = tmpPosition;
		}
		else
		{
			int panelType = (int)CCardCombatMenu.panelType;	
			int setPos = Items.comSelecPos + panelType * 10;
			
			panelCards[setPos].transform.localPosition += tmpPosition; 
			tmpPosition = panelCards[setPos].transform.localPosition;
			tmpPosition.y += 45f;
			DragCardBuff.transform.localPosition = tmpPosition;
		}
		// Tooltip content is refreshed only on frames with movement.
		if( Items.dragPosition.x != 0 || Items.dragPosition.y != 0 )
		{
			DragCardBuff.ShowDragCardBuff( selInvenCardIndex );
		}
		destMovingIndex = -1;
		// The first slot within INSERT_DISTANCE wins, with slot centres shifted by the camera x
		// minus 20. During the tutorial, step MSG_00800 accepts only slot 0 and MSG_00900 any slot
		// but 0; a rejected slot still ends the search with no target.
		for( int i = 0; i < DRAG_PANEL_POSITION.Length; i++ )
		{
			destPosition = DRAG_PANEL_POSITION[i];
			destPosition.x = destPosition.x + SubCamera.transform.localPosition.x - 20;
			
			float dis = Vector3.Distance( tmpPosition, destPosition );
			
			if( dis < INSERT_DISTANCE )
			{
				if( CGlobalvariable.isTutorialUser )
				{
					if( CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00800 && i == 0 )
					{
						DragCardBuff.ShowDragTargetPossible( Items.comSelecPos, i, PANEL_POSITION[i] );
						destMovingIndex = i;
					}
					else if( CTutorialType.tutorialMsg == CTutorialType.TUTORIAL_MSG.MSG_00900 && i != 0 )
					{
						DragCardBuff.ShowDragTargetPossible( Items.comSelecPos, i, PANEL_POSITION[i] );
						destMovingIndex = i;
					}
				}
				else
				{
					DragCardBuff.ShowDragTargetPossible( Items.comSelecPos, i, PANEL_POSITION[i] );
					destMovingIndex = i;
				}
				break;
			}
		}
		
		if( destMovingIndex < 0 )
		{
			DragCardBuff.PossibleArea.gameObject.active = false;
		}
		
		// The delta is zeroed so it is not applied again next frame.
		Items.dragPosition = Vector3.zero;
	}

	/// <summary>
	/// Shows where a placed card's buffs land: each neighbour slot of targetCenterPos gets the
	/// card's buff for the direction from the card to that slot. For example, a card on slot 0
	/// sends buff[5] (MR) to slot 1 and buff[8] (BR) to slot 4.
	/// </summary>
	void ShowCardbuffEffect( int selUniqueCardId, int targetCenterPos)
	{
		buffList.Clear();
		CCardData cd = null;
		// Friend cards are looked up first, as elsewhere in this class.
		if( CUserData.Instance.aryFriendCardData.ContainsKey(selUniqueCardId) )
		{
			cd = CUserData.Instance.aryFriendCardData[selUniqueCardId];
		}
		else
		{
			cd = CUserData.Instance.aryMyCardData[selUniqueCardId];
		}
		
		//--[ Key값이 위치, 버프는 버프의 인덱스	
		switch(targetCenterPos)
		{
			case 0:						//--[ 중앙 좌측 상단에 둠
				buffList.Add( 1, cd.buff[5] );
				buffList.Add( 3, cd.buff[7] );
				buffList.Add( 4, cd.buff[8] );
			break;
			case 1:						//--[ 중앙 중단에 둠
				buffList.Add( 0, cd.buff[3] );
				buffList.Add( 2, cd.buff[5] );
				buffList.Add( 3, cd.buff[6] );
				buffList.Add( 4, cd.buff[7] );
				buffList.Add( 5, cd.buff[8] );
			break;
			case 2:							//--[ 중앙 중단 가장 우측에 둠 
				buffList.Add( 1, cd.buff[3] );
				buffList.Add( 4, cd.buff[6] );
				buffList.Add( 5, cd.buff[7] );
			break;
			
			case 3:							//--[ 중앙 좌측에 둠 
				buffList.Add( 0, cd.buff[1] );
				buffList.Add( 1, cd.buff[2] );
				buffList.Add( 4, cd.buff[5] );
				buffList.Add( 6, cd.buff[7] );
				buffList.Add( 7, cd.buff[8] );
			break;
			
			case 4:
				buffList.Add( 0, cd.buff[0] );
				buffList.Add( 1, cd.buff[1] );
				buffList.Add( 2, cd.buff[2] );
				buffList.Add( 3, cd.buff[3] );
				buffList.Add( 5, cd.buff[5] );
				buffList.Add( 6, cd.buff[6] );
				buffList.Add( 7, cd.buff[7] );
				buffList.Add( 8, cd.buff[8] );
			break;
			
			case 5:	
				buffList.Add( 1, cd.buff[0] );
				buffList.Add( 2, cd.buff[1] );
				buffList.Add( 4, cd.buff[3] );
				buffList.Add( 7, cd.buff[6] );
				buffList.Add( 8, cd.buff[7] );
			break;
			
			case 6:
				buffList.Add( 3, cd.buff[1] );
				buffList.Add( 4, cd.buff[2] );
				buffList.Add( 7, cd.buff[5] );
			break;
			
			case 7:
				buffList.Add( 3, cd.buff[0] );
				buffList.Add( 4, cd.buff[1] );
				buffList.Add( 5, cd.buff[2] );
				buffList.Add( 6, cd.buff[3] );
				buffList.Add( 8, cd.buff[5] );
			break;
			
			case 8:
				buffList.Add( 4, cd.buff[0] );
				buffList.Add( 5, cd.buff[1] );
				buffList.Add( 7, cd.buff[3] );
			break;
		}
		
		// Previous preview markers are removed first.
		for( int i = 0; i < cardBuffObjects.Count; i++ )
		{
			if( cardBuffObjects[i] != null )
				DestroyObject( cardBuffObjects[i] );
		}
		cardBuffObjects.Clear();
		
		foreach( KeyValuePair<int, int> kvp in buffList )
		{
			// Zero means no buff in that direction, so no marker is made.
			if( kvp.Value == 0 )
				continue;
			
			GameObject go = (GameObject)Instantiate(CardBuffObject);
			cardBuffObjects.Add(go);
			int panelType = (int)CCardCombatMenu.panelType;	
			
			go.transform.parent = ParentTransform[panelType];
			go.transform.localScale = Vector3.one;
			// The marker sits 45 units above the slot centre.
			go.transform.localPosition = PANEL_POSITION[kvp.Key] + (Vector3.up * 45f);
			
			go.GetComponent<CCardBuffObject>().ShowCardBuff( kvp.Value );
		}
	}
	
	/// <summary>
	/// 덱 복제
	/// </summary>
	/// <param name="go"></param>
	void OnClickDeckCopy( GameObject go )
	{
		// Blocked for tutorial users, while the panel inventory is open, and during a resort, a
		// network request or a drag.
		if( CGlobalvariable.isTutorialUser )
			return;
		
		if( CCardCombatMenu.isPanelInven )
			return;
		
		if( CItemManager.isReSort || CSendPacket.Instance.IsNetProcess || Items.isDraggingMode || Items.isCreateDragObj )
		return;
		
		DeckCopyPopup.gameObject.SetActiveRecursively(true);
		DeckCopyPopup.ShowDeckCopyPopup();
	}
	
	void OnClickCopyConfirm( GameObject go1 )
	{
		// selectedDeck 0 means no deck is chosen; any other value is the source panel type plus
		// one.
		if( DeckCopyPopup.selectedDeck == 0 )
		{
			if( !CImagePopup.isVisible )
				CImagePopup.ShowPopup("dont_selectd_deck_duplicate", CImagePopup.POPUP_TYPE.CONFIRM );
		}
		else
		{
			// The current deck is cleared first, then takes the source deck's buff panel index and
			// its cards.
			InitCardDeck();
			int panelType = (int)CCardCombatMenu.panelType;	
			int childType = DeckCopyPopup.selectedDeck - 1;
			int bufIdx	= CCardCombatMenu.GetBuffPanelIdx((CCardCombatMenu.PANEL_TYPE)childType);
			CCardCombatMenu.SetBuffPanelIdx( bufIdx );
			DupliateDeck( childType, panelType );

			DeckCopyPopup.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Copies every filled slot of panel type sourceIndex with SetCardPanel and builds new card
	/// objects under destIndex. Each slot's put effect is set from the source slot's M marker, and
	/// both decks then refer to the same unique IDs.
	/// </summary>
	void DupliateDeck( int sourceIndex, int destIndex )
	{
		// Combat visibility is reset before the copy and recomputed after it, as in InitCardPanel.
		Items.SetCombatAllVisible();
		for( int setIndex = 0; setIndex < MAX_CARD_PANEL; setIndex++ )
		{
			int cardId = CCardCombatMenu.GetListCardPanel( (CCardCombatMenu.PANEL_TYPE)sourceIndex ).GetCardData(setIndex);
			int cardNum = 0;
			if( cardId != 0 )
			{
				CCardCombatMenu.SetCardPanel(setIndex, cardId);
				if( CUserData.Instance.aryFriendCardData.ContainsKey(cardId) )
					cardNum = CUserData.Instance.aryFriendCardData[cardId].cardID;
				else
					cardNum = CUserData.Instance.aryMyCardData[cardId].cardID;
				
				GameObject go = (GameObject)Instantiate(CardTemplate);
				
				int key = destIndex * 10 + setIndex;
				panelCards[key] = go;
				
				if( go.transform.GetChild(0).name.Equals("CardBackface") )
					go.transform.GetChild(0).gameObject.SetActiveRecursively(false);					
				
				go.transform.parent = ParentTransform[destIndex];
				
				go.transform.localScale = MIN_CARD_SIZE;
				go.transform.localPosition = PANEL_POSITION[setIndex];
				go.name = string.Format( "{0}_{1}_{2}", setIndex, cardNum, cardId );
				
				go.GetComponent<CGenerateCard>().GenerateCard( cardId, false, true );
				
				//--[ Card Event
				go.GetComponent<UIEventListener>().onPress = Items.OnPress;
				go.GetComponent<UIEventListener>().onDrag = Items.OnDrag;
				
				if( go.GetComponent<UIDraggableCamera>() != null )
					Destroy(go.GetComponent<UIDraggableCamera>());
				go.AddComponent<UIDragPanelContents>();
				
				bool isMyCard = (CCardCombatMenu.GetListCardPanel((CCardCombatMenu.PANEL_TYPE)sourceIndex).GetCardStringData(setIndex).Contains("M") ? true : false);
				
				if( isMyCard )
				{
					CardPutEffects[destIndex].CardPutEffect[setIndex].gameObject.active = true;
					CardPutEffects[destIndex].CardFPutEffect[setIndex].gameObject.active = false;
				}
				else
				{
					CardPutEffects[destIndex].CardPutEffect[setIndex].gameObject.active = false;
					CardPutEffects[destIndex].CardFPutEffect[setIndex].gameObject.active = true;
				}
			}
			else
			{
				CardPutEffects[destIndex].CardFPutEffect[setIndex].gameObject.active = false;
				CardPutEffects[destIndex].CardPutEffect[setIndex].gameObject.active = false;					
			}
		}
		Items.InitCombatInvenVisible();
	}

    /// <summary>
    /// 덱 초기화.
    /// </summary>
    /// <param name="go"></param>
    void OnClickDeckInitialize( GameObject go )
    {
        // Only opens a confirm/cancel popup; CheckDeckInitPopup does the reset after the popup
        // closes.
        if (CGlobalvariable.isTutorialUser)
            return;

        if (CItemManager.isReSort || CCardCombatMenu.isPanelInven || CSendPacket.Instance.IsNetProcess || Items.isDraggingMode || Items.isCreateDragObj)
            return;

        isDeckInitPopup = true;
        CImagePopup.ShowPopup("deck_init_msg_popup", CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
    }

    /// <summary>
    /// 덱 초기화.
    /// </summary>
    void InitCardDeck()
    {
        // Restarts BuffPanelControl's fade, then empties every filled slot of the current panel
        // type, destroying the slot's object and hiding the card in the combat inventory.
        BuffPanelControl.SumFadeTime = BuffPanelControl.FADE_PANEL_OFFSET_TIME;
        int panelType = (int)CCardCombatMenu.panelType;

        for (int i = 0; i < CCardPanelData.MAX_CARD; i++)
        {
            int id = CCardCombatMenu.GetListCardPanel().GetCardData(i);

            if (id != 0)
            {
                int idx = i + panelType * 10;

                DestroyObject(panelCards[idx]);
                panelCards.Remove(idx);
                Items.SetCombatVisible(id, false);
                CCardCombatMenu.SetCardPanel(i, 0);
            }
        }
    }
	/// <summary>
	/// Removes uniqueID from every slot of all three panel types, reading the slot data from
	/// CUserData.Instance.aryPanelData.
	/// </summary>
	void DeleteCardDeck( int uniqueID )
	{
		BuffPanelControl.SumFadeTime = BuffPanelControl.FADE_PANEL_OFFSET_TIME;
		for( int panelIndex = 0; panelIndex < 3; panelIndex++ )
		{
			for( int i = 0; i < CCardPanelData.MAX_CARD; i++ )
			{
				if( uniqueID == CUserData.Instance.aryPanelData[panelIndex].GetCardData(i) )
				{
					int idx = i + panelIndex * 10;
					
					DestroyObject(panelCards[idx]);
					panelCards.Remove(idx);
					Items.SetCombatVisible(uniqueID, false);
					CCardCombatMenu.SetCardPanel(panelIndex, i, 0);
				}
			}
		}
	}	
}
