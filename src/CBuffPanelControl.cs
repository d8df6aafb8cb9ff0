/*
 * Shows the buff labels for each of the nine deck grid positions, fades a dark overlay in and out,
 * and auto-scrolls columns that hold many labels. Each frame Update runs ChangeDeckProcess, which
 * resets the fade timer when the combat menu switches deck panels outside battle. It then runs
 * PanelBuffProcess, which either tears the labels down or builds them once through ShowBuffList.
 * ShowBuffList takes buff ids from GetUserBuffList, which combines the deck panel's own buff with
 * buffs that neighbouring cards give through GetCardBuff, and turns each id into text with
 * GetBuffString. In battle the IsShowBuffState property decides visibility; elsewhere a touch held
 * on the buff button does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CBuffPanelControl : MonoBehaviour {

    public GameObject[]             Tables;
    public UIDraggablePanel[]       uiDragPanels;
    public GameObject               BuffLabel;
    public UISprite                 BlackOver;
    public UITexture                BlackOverCombat;
    public UIImageButton            MBtnBuff;

    /// <summary>
    /// Local scale given to each label after it is parented to a table.
    /// </summary>
    private readonly Vector3        LABEL_SIZE              = new Vector3( 20.0f, 20.0f, 1.0f );
    /// <summary>
    /// Seconds accumulated while the non-battle logic runs; -1 marks the hidden state, and a deck
    /// change resets it to FADE_PANEL_OFFSET_TIME.
    /// </summary>
    private float                   sumFadeTime             = -1.0f;
    public readonly float           FADE_PANEL_OFFSET_TIME  = 4.0f;
    /// <summary>
    /// Overlay alpha change per second, so fading between 0 and the 0.8 cap takes 0.4 s.
    /// </summary>
    private readonly float          BLACK_BG_ALPHA_DELTA    = 2.0f;
    /// <summary>
    /// Number of grid positions; the scroll loop indexes Tables and uiDragPanels from 0 to 8, so
    /// both need at least this many entries.
    /// </summary>
    private readonly int            MAX_PANEL_CNT           = 9;
    /// <summary>
    /// Display names indexed by a buff table Effect_type, so that value must lie in 0 to 6.
    /// </summary>
    public static readonly string[] BUFF_TYPE = { "HP", "ATK", "DEF", "DEX", "CON", "CRI", "SKILL" };
    /// <summary>
    /// Extra text labels per grid position, one list for each of the nine POS_TYPE values; empty
    /// strings are skipped when drawing.
    /// </summary>
    public List<string>[]           userBuffList = new List<string>[(int)POS_TYPE.BR + 1];
    /// <summary>
    /// UITable components in the same order as Tables; the size argument only sets the starting
    /// capacity.
    /// </summary>
    private List<UITable>           uiTables = new List<UITable>( ( int )POS_TYPE.BR + 2 );
    /// <summary>
    /// Buff ids per grid position from the last GetUserBuffList call, keyed 0 to 8.
    /// </summary>
    private Dictionary<int, List<int>> buffSets = new Dictionary<int, List<int>>();
    /// <summary>
    /// Current overlay alpha, kept in a static so it can be read without a reference to this
    /// component.
    /// </summary>
    public static float             gBlackOverAlpha = 0.0f;
    public static bool              isShowBuffPanel = false;
    /// <summary>
    /// True once labels are built for the current showing; it is cleared whenever they are
    /// destroyed, so the next showing rebuilds them.
    /// </summary>
    private bool                    isShowBuffList; 
    private float                   sumDragTime;
    /// <summary>
    /// realtimeSinceStartup at the start of the current scroll cycle.
    /// </summary>
    private float                   startDragTime;

    private bool                    isShowBuffState;
    private bool                    isBattleScene;
    /// <summary>
    /// Set after the battle-scene teardown so that teardown runs once per hide; cleared when the
    /// panel shows again.
    /// </summary>
    private bool                    isActiveCheck;
    private CMyDeckMng              MyDeckMng;
    private CCardCombatMenu.PANEL_TYPE prePanelType;

    /// <summary>
    /// Grid positions, top row first, each row going left, middle, right. GetUserBuffList also uses
    /// these values as directions relative to MM.
    /// </summary>
    private enum POS_TYPE {
        TL, TT, TR,
        ML, MM, MR,
        BL, BB, BR
    }

    /// <summary>
    /// Each scene zeroes the overlay belonging to the other mode. Outside battle the state is
    /// always on, and a touch on the buff button decides visibility instead.
    /// </summary>
    void Start() 
	{
        for ( int i = 0; i < userBuffList.Length; ++i )
            userBuffList[i] = new List<string>();

        // Each Tables entry needs a UITable component, since OnEnable and DestoryBuff use uiTables
        // by the same index.
        for ( int i = 0; i < Tables.Length; ++i )
            uiTables.Add( Tables[i].GetComponent<UITable>() );

        isBattleScene = Application.loadedLevelName.Equals( "BattleScene" );

        if ( !isBattleScene )
        {
            prePanelType            = CCardCombatMenu.panelType;
            BlackOverCombat.alpha   = 0.0f;
            isShowBuffState         = true;
        }
        else
        {
            // MyDeck's card slots are checked later in ShowBuffList to skip empty positions.
            MyDeckMng               = GameObject.Find( "MyDeck" ).GetComponent<CMyDeckMng>();
            BlackOver.alpha         = 0.0f;
        }
    }

    /// <summary>
    /// Re-applies padding and asks each table to lay out again whenever the object is enabled. On
    /// the first enable this runs before Start, while uiTables is still empty, so it does nothing
    /// then.
    /// </summary>
    void OnEnable() 
	{
        for ( int i = 0; i < uiTables.Count; ++i )
        {
            uiTables[i].padding.x                           = 0.0f;
            uiTables[i].padding.y                           = 2.0f;
            uiTables[i].repositionNow                       = true;
        }
    }

    void Update() 
	{
        // The hide path leaves the root active while its children are switched off, so this check
        // stays true and the logic keeps running.
        if ( gameObject.active )
        {
            ChangeDeckProcess();
            PanelBuffProcess();
        }
    }

    private void ChangeDeckProcess()
    {
        // When the combat menu switches to another deck panel, the timer is reset and the new type
        // is remembered, so this fires once per change.
        if ( !isBattleScene && prePanelType != CCardCombatMenu.panelType )
        {
            sumFadeTime = FADE_PANEL_OFFSET_TIME;
            prePanelType = CCardCombatMenu.panelType;
        }
    }

    private bool IsOverBuffButton()
    {
        // Tutorial users never count as touching the button.
        if (CGlobalvariable.isTutorialUser == true)
        {
            return false;
        }

        // Any single touch whose ray hits the button's collider is enough; with no touches the
        // result is false.
        for ( int i = 0; i < Input.touchCount; ++i )
        {
            Ray ray = Camera.mainCamera.ScreenPointToRay( Input.touches[i].position );
            RaycastHit hit;

            if ( MBtnBuff.collider.Raycast( ray, out hit, Mathf.Infinity ) )
                return true;
        }

        return false;
    }

    /// <summary>
    /// Shows or hides the labels and animates the overlay and scrolling for one frame. Hiding
    /// destroys every label, so each new showing rebuilds them from current data.
    /// </summary>
    void PanelBuffProcess()
    {
        if ( isBattleScene )
        {
            if ( !isShowBuffState )
            {
                // isActiveCheck blocks repeats of this teardown until a later showing clears it.
                if ( !isActiveCheck )
                {
                    sumDragTime             = 0.0f;
                    // BlackOver stays at 0.8 while the panel is hidden in battle.
                    BlackOver.alpha         = 0.8f;
                    isShowBuffPanel         = false;
                    isShowBuffList          = false;
                    DestoryBuff();
                    // Deactivating recursively and then reactivating only the root switches every
                    // child off but keeps this component's Update running.
                    gameObject.SetActiveRecursively( false );
                    gameObject.active       = true;
                    isActiveCheck           = true;
                }
                return;
            }
        }
        else
        {
            sumFadeTime += Time.deltaTime;
            // Outside battle the panel shows only while a touch is over the buff button; otherwise
            // the overlay fades out at 2 per second, for example from 0.8 to 0 in 0.4 s.
            if ( !IsOverBuffButton() )
            {
                BlackOverCombat.alpha -= Time.deltaTime * BLACK_BG_ALPHA_DELTA;
                gBlackOverAlpha = BlackOverCombat.alpha;

                // When the alpha reaches zero it is clamped to exactly 0, timers and flags reset,
                // and the labels are destroyed as in the battle path.
                if ( BlackOverCombat.alpha <= 0.0f )
                {
                    sumFadeTime             = -1.0f;
                    sumDragTime             = 0.0f;
                    float alpha = 0.0f;
                    BlackOverCombat.alpha   = alpha;
                    gBlackOverAlpha         = alpha;
                    isShowBuffPanel         = false;
                    isShowBuffList          = false;
                    DestoryBuff();
                    gameObject.SetActiveRecursively(false);
                    gameObject.active       = true;
                    isActiveCheck           = true;
                }
                return;
            }
        }

        if ( isActiveCheck )
        {
            isActiveCheck = false;
        }

        // Labels are built once per showing; the hierarchy is activated first so the tables and
        // their children are active again.
        if ( !isShowBuffList )
        {
            gameObject.SetActiveRecursively( true );
            ShowBuffList();
            isShowBuffList = true;
        }

        if ( !isBattleScene )
        {
            // Fades in at the same rate and is capped at 0.8, so holding the button for 0.4 s
            // reaches full darkness from 0.
            BlackOverCombat.alpha += Time.deltaTime * BLACK_BG_ALPHA_DELTA;
            if ( BlackOverCombat.alpha > 0.8f )
                BlackOverCombat.alpha = 0.8f;
            gBlackOverAlpha = BlackOverCombat.alpha;
        }

        // Columns holding more than four labels bounce their scroll. A sumDragTime from 0 to 1
        // drags forward, from 1 to 2 it drags back, and at 2 the cycle restarts. sumDragTime is
        // real seconds times 0.4, so a cycle lasts 5 s. For example, 1.25 s in gives 0.5, and 3 s
        // in gives 1.2 and a drag of 0.8.
        for ( int i = 0; i < MAX_PANEL_CNT; ++i )
        {
            if ( Tables[i].transform.GetChildCount() > 4 )
            {
                if ( sumDragTime < 1.0f )
                {
                    uiDragPanels[i].SetDragAmount( 0.0f, sumDragTime, false );
                }
                else if ( sumDragTime < 2.0f )
                {
                    uiDragPanels[i].SetDragAmount( 0.0f, 2.0f - sumDragTime, false );
                }
                else
                {
                    // Restarting the cycle here brings the next computed sumDragTime back to about
                    // 0.
                    startDragTime = Time.realtimeSinceStartup;
                }
            }
            // realtimeSinceStartup ignores Time.timeScale, so the scroll keeps moving when game
            // time is scaled.
            sumDragTime = ( Time.realtimeSinceStartup - startDragTime ) * 0.4f;
        }
    }

    /// <summary>
    /// Destroys every label under every table and asks each table to lay out again; it returns
    /// early when the first table reference is missing.
    /// </summary>
    private void DestoryBuff()
    {
        if(Tables[0] == null)
        {
            return;
        }

        for ( int i = 0; i < this.Tables.Length; ++i )
        {
            // Destroy is deferred until the end of the frame, so childCount does not shrink while
            // this loop walks the children by index.
            for ( int j = 0; j < Tables[i].transform.childCount; ++j )
            {
                DestroyObject( Tables[i].transform.GetChild( j ).gameObject );
            }
            uiTables[i].repositionNow = true;
        }
    }

    /// <summary>
    /// Returns the buff id that the card at panelType gives in direction cardType. It returns 0 for
    /// an empty slot, for an ID that is neither an own nor a friend card, and for friend cards in
    /// PvP or sparring.
    /// </summary>
    private int GetCardBuff( POS_TYPE panelType, POS_TYPE cardType )
    {
        int valPanelType        = ( int )panelType;
        int valCardType         = ( int )cardType;
        string cardUniqueID     = CCardCombatMenu.GetListCardPanel().GetCardStringData( valPanelType );
        // The card panel reports "0" for an empty slot.
        if ( cardUniqueID.Equals( "0" ) )
        {
            return 0;
        }
        // The number after the first underscore is the index into the card data arrays; an ID
        // without an underscore or with a non-numeric part throws here.
        int cardUniqueIDVal     = Convert.ToInt32( cardUniqueID.Split( '_' )[1] );

        if ( cardUniqueID.Contains( "M") )
        {
            // Own cards come from aryCardData in battle and from aryMyCardData elsewhere, both
            // indexed by that number.
            if ( isBattleScene )
                return CUserData.Instance.aryCardData[cardUniqueIDVal].GetBuffValue( valCardType );
            else
                return CUserData.Instance.aryMyCardData[cardUniqueIDVal].GetBuffValue( valCardType );
        }
        else if ( cardUniqueID.Contains( "F" ) )
        {
			// 친구싸움이거나 PVP, 승급전일 때 친구의 버프 정보를 제한함.
            if(CUtil.IsPvpOrSparingMode() == true)
            {
                return 0;
            }

            return CUserData.Instance.aryFriendCardData[cardUniqueIDVal].GetBuffValue( valCardType );
        }
		
		return 0;
    }
    
    /// <summary>
    /// Each call adds new label objects without removing old ones, so the tables must already be
    /// empty. PanelBuffProcess ensures this by destroying the labels on every hide.
    /// </summary>
    private void ShowBuffList()
    {
        buffSets.Clear();
        buffSets = GetUserBuffList();

        for ( int i = 0; i < buffSets.Count; ++i )
        {
            // In battle, a position without a card in MyDeck gets no labels at all, neither the
            // panel's own buff nor extra text.
            if ( isBattleScene && MyDeckMng.MyCards[i] == null )
                continue;

            foreach ( int buffIdx in buffSets[i] )
            {
                // 0 means no buff, whether it comes from the panel or from a neighbour.
                if ( buffIdx == 0 )
                    continue;

                GameObject labelObj         = ( GameObject )Instantiate( BuffLabel );
                labelObj.transform.parent   = Tables[i].transform;

                labelObj.transform.localScale       = LABEL_SIZE;
                labelObj.transform.localPosition    = Tables[i].transform.localPosition;
                labelObj.GetComponent<UILabel>().text = GetBuffString( buffIdx );
            }

            if ( userBuffList[i].Count <= 0 )
                continue;

            for ( int j=0; j<userBuffList[i].Count; ++j )
            {
				if( userBuffList[i][j].Equals( string.Empty ) )
					continue;

				GameObject labelObj = (GameObject)Instantiate( BuffLabel );
				labelObj.transform.parent = Tables[i].transform;

				labelObj.transform.localScale = this.LABEL_SIZE;
				labelObj.transform.localPosition = Tables[i].transform.localPosition;
				labelObj.GetComponent<UILabel>().text = userBuffList[i][j];
			}
		}
		
        // The tables lay out their new children on their next reposition pass.
        for ( int i = 0; i < Tables.Length; ++i )
            uiTables[i].repositionNow = true;
    }

    /// <summary>
    /// Maps each grid position from 0 to 8 to a list. The list starts with the current deck panel's
    /// own buff at that position, followed by the buffs the neighbouring cards direct at it. Each
    /// GetCardBuff call names a neighbour's position and the direction from that neighbour back to
    /// position i, expressed as that POS_TYPE's offset from MM.
    /// </summary>
    public Dictionary<int, List<int>> GetUserBuffList()
    {
        Dictionary<int, List<int>> buffSetList = new Dictionary<int, List<int>>();

        for ( int i = 0; i < MAX_PANEL_CNT; ++i )
        {
            List<int> buffList              = new List<int>();
            // The panel index depends only on the combat menu's current panel type, so every
            // iteration reads the same deck panel.
            int panelID = CCardCombatMenu.GetBuffPanelIdx( CCardCombatMenu.panelType );
            int panelBuffListData           = CUserData.Instance.aryBuffPanelData[ panelID ].listPanelBuff[i];      

            buffList.Add( panelBuffListData );
            
			switch ( i )
            {
                // For TL, TT points left (ML), ML points up (TT) and MM points up-left (TL).
                // Corners get three neighbours, edges five and the centre eight.
                case 0 :
                    buffList.Add( GetCardBuff( POS_TYPE.TT, POS_TYPE.ML ) );
                    buffList.Add( GetCardBuff( POS_TYPE.ML, POS_TYPE.TT ) );
                    buffList.Add( GetCardBuff( POS_TYPE.MM, POS_TYPE.TL ) );
                    break;
				case 1 :
					buffList.Add( GetCardBuff( POS_TYPE.TL, POS_TYPE.MR ) );
					buffList.Add( GetCardBuff( POS_TYPE.TR, POS_TYPE.ML ) );
					buffList.Add( GetCardBuff( POS_TYPE.ML, POS_TYPE.TR ) );
					buffList.Add( GetCardBuff( POS_TYPE.MM, POS_TYPE.TT ) );
					buffList.Add( GetCardBuff( POS_TYPE.MR, POS_TYPE.TL ) );
					break;
				case 2 :
					buffList.Add( GetCardBuff( POS_TYPE.TT, POS_TYPE.MR ) );
					buffList.Add( GetCardBuff( POS_TYPE.MM, POS_TYPE.TR ) );
					buffList.Add( GetCardBuff( POS_TYPE.MR, POS_TYPE.TT ) );
					break;
				case 3 :
					buffList.Add( GetCardBuff( POS_TYPE.TL, POS_TYPE.BB ) );
					buffList.Add( GetCardBuff( POS_TYPE.TT, POS_TYPE.BL ) );
					buffList.Add( GetCardBuff( POS_TYPE.MM, POS_TYPE.ML ) );
					buffList.Add( GetCardBuff( POS_TYPE.BL, POS_TYPE.TT ) );
					buffList.Add( GetCardBuff( POS_TYPE.BB, POS_TYPE.TL ) );
					break;
				// The centre collects from all eight neighbours, each using the direction opposite
				// to its own position.
				case 4 :
					buffList.Add( GetCardBuff( POS_TYPE.TL, POS_TYPE.BR ) );
					buffList.Add( GetCardBuff( POS_TYPE.TT, POS_TYPE.BB ) );
					buffList.Add( GetCardBuff( POS_TYPE.TR, POS_TYPE.BL ) );
					buffList.Add( GetCardBuff( POS_TYPE.ML, POS_TYPE.MR ) );
					buffList.Add( GetCardBuff( POS_TYPE.MR, POS_TYPE.ML ) );
					buffList.Add( GetCardBuff( POS_TYPE.BL, POS_TYPE.TR ) );
					buffList.Add( GetCardBuff( POS_TYPE.BB, POS_TYPE.TT ) );
					buffList.Add( GetCardBuff( POS_TYPE.BR, POS_TYPE.TL ) );
					break;
				case 5 :
					buffList.Add( GetCardBuff( POS_TYPE.TT, POS_TYPE.BR ) );
					buffList.Add( GetCardBuff( POS_TYPE.TR, POS_TYPE.BB ) );
					buffList.Add( GetCardBuff( POS_TYPE.MM, POS_TYPE.MR ) );
					buffList.Add( GetCardBuff( POS_TYPE.BB, POS_TYPE.TR ) );
					buffList.Add( GetCardBuff( POS_TYPE.BR, POS_TYPE.TT ) );
					break;
				case 6 :
					buffList.Add( GetCardBuff( POS_TYPE.ML, POS_TYPE.BB ) );
					buffList.Add( GetCardBuff( POS_TYPE.MM, POS_TYPE.BL ) );
					buffList.Add( GetCardBuff( POS_TYPE.BB, POS_TYPE.ML ) );
					break;
				case 7 :
					buffList.Add( GetCardBuff( POS_TYPE.ML, POS_TYPE.BR ) );
					buffList.Add( GetCardBuff( POS_TYPE.MM, POS_TYPE.BB ) );
					buffList.Add( GetCardBuff( POS_TYPE.MR, POS_TYPE.BL ) );
					buffList.Add( GetCardBuff( POS_TYPE.BL, POS_TYPE.MR ) );
					buffList.Add( GetCardBuff( POS_TYPE.BR, POS_TYPE.ML ) );
					break;
				case 8 :
					buffList.Add( GetCardBuff( POS_TYPE.MM, POS_TYPE.BR ) );
					buffList.Add( GetCardBuff( POS_TYPE.MR, POS_TYPE.BB ) );
					buffList.Add( GetCardBuff( POS_TYPE.BB, POS_TYPE.MR ) );
					break;
            }

            buffSetList.Add( i, buffList );
            buffList = null;
        }

        return buffSetList;
    }
    
    /// <summary>
    /// Builds text from the colour entry for the Effect_type, the stat name and the value, with
    /// Effect_value truncated to int first. For example, a rate buff of 12.7 on type 1 reads
    /// ATK+12%, and a flat one reads ATK+12.0, because only the integer part reaches the F1 format.
    /// </summary>
    public string GetBuffString( int buffId )
    {
        int effectType          = CTables.buffTables[buffId].Effect_type;
        int effectVal           = ( int )CTables.buffTables[buffId].Effect_value;
        // Any positive Effect_value_type means a percentage.
        bool isRate             = CTables.buffTables[buffId].Effect_value_type > 0 ? true : false;
        string buffString       = string.Empty;

        if ( isRate )
            buffString = string.Format( "{0}{1}+{2}%", CGlobalvariable.buffLabelColors[effectType], BUFF_TYPE[effectType], effectVal );
        else
            buffString = string.Format( "{0}{1}+{2:F1}", CGlobalvariable.buffLabelColors[effectType], BUFF_TYPE[effectType], effectVal );

        return buffString;
    }

    /// <summary>
    /// Setting it to true also restarts the scroll cycle, so columns scroll again from a drag of 0.
    /// </summary>
    public bool IsShowBuffState
    {
        get { return isShowBuffState; }
        set 
        { 
            isShowBuffState = value;

            if ( isShowBuffState )
                startDragTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Reset to FADE_PANEL_OFFSET_TIME on a deck change and to -1 when the panel hides outside
    /// battle; it grows by frame time while the non-battle logic runs.
    /// </summary>
    public float SumFadeTime
    {
        get { return sumFadeTime; }
        set { sumFadeTime = value; }
    }
}
