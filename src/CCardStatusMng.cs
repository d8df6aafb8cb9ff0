/*
 * Drives a popup for spending a card's unspent stat points across ATK, DEF, DEX and CON, with HP
 * shown as CON times five. ContatctCardData loads a card into a snapshot (the pre_ values and
 * status_Point) and a working copy (the curr_ values). Single clicks, held-button repeats from
 * Update, the preset auto-distribution and InitPoint all change that working copy. After each
 * change the plus and minus button sprites are recomputed by comparing the working copy with the
 * snapshot. OnIdenfityClick sends the working values to the server, and the CardStatServerWait
 * coroutine then rebuilds the card views and hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class CCardStatusMng : MonoBehaviour {
	/// <summary>
	/// Preset names shown in the popup list; an index here selects the matching row of
	/// DIVISON_POINT and is the value saved in PlayerPrefs, with index 0 meaning no preset.
	/// </summary>
	public readonly string[] POPUP_LIST_NAME = { "none", "plist_ATK_type", "plist_DEF_type", "plist_DEX_type", "plist_CON_type" };
	/// <summary>
	/// Points added per auto-distribution block, in ATK, DEF, DEX, CON order. Row 0 is all zeros;
	/// every other row sums to 5, giving 2 to its preset's stat and 1 to each of the others, which
	/// is why auto-distribution spends points five at a time.
	/// </summary>
	public readonly int[][] DIVISON_POINT = { new int[4], new int[] { 2, 1, 1, 1 }, new int[] { 1, 2, 1, 1 }, new int[] { 1, 1, 2, 1 }, new int[] { 1, 1, 1, 2 } };

	private enum BTN_TYPE {
		ATK_MINUS,
		ATK_PLUS,

		DEF_MINUS,
		DEF_PLUS,

		DEX_MINUS,
		DEX_PLUS,

		CON_MINUS,
		CON_PLUS
	}

	private BTN_TYPE btnType;

	/// <summary>
	/// Button object names in BTN_TYPE order; StatusDivision finds a pressed object's name here and
	/// casts its index straight to BTN_TYPE, so both lists must be reordered together.
	/// </summary>
	public readonly string[] BTN_NAME = { "ATK_M_Btn", "ATK_P_Btn", "DEF_M_Btn", "DEF_P_Btn", "DEX_M_Btn", "DEX_P_Btn", "CON_M_Btn", "CON_P_Btn" };

	public UILabel	ATK_Label;
	public UILabel	DEF_Label;
	public UILabel	DEX_Label;
	public UILabel	CON_Label;
	public UILabel	HP_Label;

	public UILabel	Point_Label;

	public bool	isVisable;
	
	public UIPopupList popupList;

	//deck
	public CGenerateCard generateCard;
	public GameObject CardDic;
	/// <summary>
	/// Filled from CardDic's children after the server reply, to find the list entry that shows the
	/// same card.
	/// </summary>
	CGenerateCard[] generateCards;

	public UIImageButton ATK_P_BTN, ATK_M_BTN;
	public UIImageButton DEF_P_BTN, DEF_M_BTN;
	public UIImageButton DEX_P_BTN, DEX_M_BTN;
	public UIImageButton CON_P_BTN, CON_M_BTN;

	public UIImageButton BackFaceBtn;

	/// <summary>
	/// True while CardStatServerWait is waiting for the stat request; the coroutine clears it when
	/// it runs its refresh.
	/// </summary>
	bool				serverCheck;

	//property
	int					uniqueId;

	//status
	int					pre_ATK, pre_DEF, pre_DEX, pre_CON;
	int					curr_ATK, curr_DEF, curr_DEX, curr_CON;
	/// <summary>
	/// status_Point is the card's unspent points at load and curr_status_Point is what remains
	/// after working changes; every manual step moves exactly one point between the pool and one
	/// curr_ stat.
	/// </summary>
	int					status_Point, curr_status_Point;

	/// <summary>
	/// Reused to build the PlayerPrefs key made of the user id, an underscore and the card's unique
	/// id, which remembers the card's chosen preset.
	/// </summary>
	private StringBuilder builder = new StringBuilder( 50 ); 

	GameObject currGameObj;

	/// <summary>
	/// Hold-to-repeat state: OnPressed sets the flag and OnClickStatusPoint advances the timer each
	/// frame.
	/// </summary>
	private bool isPressed;
	private float pressedTime;
	/// <summary>
	/// Name of the preset last chosen in the popup list, stored by AutoDivisionStat.
	/// </summary>
	private string selectItem;

	// static member
	public static CCardStatusMng instance;

	//eventlistener
	UIEventListener[] uiEventListener;

	// Use this for initialization
	void Start () {
		instance = null;
		// Points the static accessor at the first component of this type found in the scene.
		instance = FindObjectOfType(typeof(CCardStatusMng)) as CCardStatusMng;
		popupList = transform.FindChild("Popup List").GetComponent<UIPopupList>();

		uiEventListener = GetComponentsInChildren<UIEventListener>();

		// Every child UIEventListener sends presses to the hold-repeat logic and clicks to a
		// single step; StatusDivision later tells the buttons apart by GameObject name.
		for(int i = 0; i < uiEventListener.Length; i++) {
			uiEventListener[i].onPress += OnPressed;
			uiEventListener[i].onClick += OnClick;
		}

		// Moves the panel to local x = 0 and z = -40 if it was left offset, keeping y.
		if(gameObject.transform.localPosition.x != 0) {
			Vector3 _position = gameObject.transform.localPosition;
			_position.x = 0;
			_position.z = -40;
			gameObject.transform.localPosition = _position;
		}

		// The panel starts hidden.
		gameObject.SetActiveRecursively(false);
	}

	void Update() {
		// Runs every frame so that a held button keeps stepping.
		OnClickStatusPoint(currGameObj);
	}

	// setvalue
	public void ContatctCardData( int _uniqueId ) {
		// 튜토리얼 불사르네 미리 이놈을 체크해 놓음
		if( CGlobalvariable.isTutorialUser ) {
			CTutorial.isOpenStat = true;
		}

		// Entry point for showing a card: records which card is open, restores its saved preset,
		// snapshots its stats and refreshes labels and buttons.
		isVisable	= true;
		uniqueId	= _uniqueId;

		CCommonSoundManager.Instance.PlayOneShot( "ShowPopup" );

		builder.Remove( 0, builder.Length );
		builder.Append( CUserData.Instance.userId );
		builder.Append( "_" );
		builder.Append( uniqueId );

		// A saved preset index for this user and card selects that popup entry; otherwise the
		// no-preset entry is shown.
		if( PlayerPrefs.HasKey( builder.ToString() ) )
			popupList.selection = POPUP_LIST_NAME[PlayerPrefs.GetInt( builder.ToString() )];
		else
			popupList.selection = POPUP_LIST_NAME[0];
		
		// Stats are read from aryCardData, or from aryFriendCardData for a friend's card.
		CCardData cardData = CUserData.Instance.aryCardData.ContainsKey( uniqueId ) ?
			CUserData.Instance.aryCardData[uniqueId] : CUserData.Instance.aryFriendCardData[uniqueId];
		// Snapshot and working copy start equal, so nothing can be undone until points are spent.
		curr_ATK = pre_ATK = cardData.ATK;
		curr_DEF = pre_DEF = cardData.DEF;
		curr_DEX = pre_DEX = cardData.DEX;
		curr_CON = pre_CON = cardData.CON;
		curr_status_Point = status_Point = cardData.StatusPoint;

		// With working values equal to the snapshot, CalculationMinusStatus returns false, greying
		// every minus button and giving the plus buttons their normal sprites.
		CalculationMinusStatus( pre_ATK, curr_ATK, status_Point, curr_status_Point, ATK_P_BTN, ATK_M_BTN );
		CalculationMinusStatus( pre_DEF, curr_DEF, status_Point, curr_status_Point, DEF_P_BTN, DEF_M_BTN );
		CalculationMinusStatus( pre_CON, curr_CON, status_Point, curr_status_Point, CON_P_BTN, CON_M_BTN );
		CalculationMinusStatus( pre_DEX, curr_DEX, status_Point, curr_status_Point, DEX_P_BTN, DEX_M_BTN );

		// Reads the same dictionary chosen above; HP is CON times five, e.g. CON 8 shows HP 40.
		if(CUserData.Instance.aryCardData.ContainsKey(uniqueId)) {
			ATK_Label.text = CUserData.Instance.aryCardData[uniqueId].ATK.ToString();
			DEF_Label.text = CUserData.Instance.aryCardData[uniqueId].DEF.ToString();
			DEX_Label.text = CUserData.Instance.aryCardData[uniqueId].DEX.ToString();
			CON_Label.text = CUserData.Instance.aryCardData[uniqueId].CON.ToString();
			HP_Label.text = ( CUserData.Instance.aryCardData[uniqueId].CON * 5 ).ToString();

			Point_Label.text = CUserData.Instance.aryCardData[uniqueId].StatusPoint.ToString();
		} else {
			ATK_Label.text = CUserData.Instance.aryFriendCardData[uniqueId].ATK.ToString();
			DEF_Label.text = CUserData.Instance.aryFriendCardData[uniqueId].DEF.ToString();
			DEX_Label.text = CUserData.Instance.aryFriendCardData[uniqueId].DEX.ToString();
			CON_Label.text = CUserData.Instance.aryFriendCardData[uniqueId].CON.ToString();
			HP_Label.text = ( CUserData.Instance.aryFriendCardData[uniqueId].CON * 5 ).ToString();
			Point_Label.text = CUserData.Instance.aryFriendCardData[uniqueId].StatusPoint.ToString();
		}

	}

	/// <summary>
	/// Records which object is held down; releasing clears it, which stops the repeat in
	/// OnClickStatusPoint.
	/// </summary>
	void OnPressed( GameObject go, bool _isPressed ) {
		if( _isPressed == true ) {
			currGameObj = go;
			isPressed = true;
		} else {
			currGameObj = null;
			isPressed = false;
		}
	}

	void OnClick( GameObject go ) {
		// A click applies one step at once and restarts the hold timer, so a repeat does not
		// follow straight after it.
		pressedTime = 0.0f;
		StatusDivision( go );
	}

	void OnClickStatusPoint( GameObject go ) {
		if( isPressed == false )
			return;

		// Adds up frame time while a button is held and applies one step each time the total
		// reaches 0.2 s, then starts again from zero; at 60 fps that is about one step every 12
		// frames.
		pressedTime += Time.deltaTime;

		if( pressedTime >= 0.2f ) {
			pressedTime = 0.0f;
			StatusDivision( go );
		}
	}

	void StatusDivision( GameObject go ) {
		// Maps the pressed object's name to a button type, then performs one plus or minus step on
		// that stat.
		for( int i = 0; i < BTN_NAME.Length; i++ ) {
			if( go.name.Equals( BTN_NAME[i] ) ) {
				btnType = (BTN_TYPE)i;
				break;
			}
		}
		
		// Each case first checks with the current values, then applies the one-point change and
		// updates labels. It then calls the same check again only to repaint that stat's buttons
		// for the new values, and finally updates the other buttons.
		switch(btnType) {
		case BTN_TYPE.ATK_MINUS:
			if( CalculationMinusStatus( pre_ATK, curr_ATK, status_Point, curr_status_Point, ATK_P_BTN, ATK_M_BTN ) ) {
				CCommonSoundManager.Instance.PlayOneShot("statClick");
				// A minus step returns one point to the pool.
				curr_status_Point += 1;
				curr_ATK -= 1;
				ATK_Label.text = curr_ATK.ToString();
				Point_Label.text = curr_status_Point.ToString();
				CalculationMinusStatus( pre_ATK, curr_ATK, status_Point, curr_status_Point, ATK_P_BTN, ATK_M_BTN );
				// After a minus step the pool is at least one, so this restores all four plus
				// buttons.
				MinusBtnVisable( curr_status_Point, ATK_P_BTN, DEF_P_BTN, DEX_P_BTN, CON_P_BTN, ATK_M_BTN, curr_ATK, pre_ATK );
			}
			break;
		case BTN_TYPE.ATK_PLUS:
			if( CalculationPlusStatus( pre_ATK, curr_ATK, status_Point, curr_status_Point, ATK_P_BTN, ATK_M_BTN ) ) {
				CCommonSoundManager.Instance.PlayOneShot("statClick");
				curr_status_Point -= 1;
				curr_ATK += 1;
				ATK_Label.text = curr_ATK.ToString();
				Point_Label.text = curr_status_Point.ToString();
				CalculationPlusStatus( pre_ATK, curr_ATK, status_Point, curr_status_Point, ATK_P_BTN, ATK_M_BTN );
				// After a plus step, if the pool reached zero, every plus button is greyed.
				PlusBtnVisable( curr_status_Point, ATK_P_BTN, DEF_P_BTN, DEX_P_BTN, CON_P_BTN );
			}
			break;

		case BTN_TYPE.DEF_MINUS:
			if( CalculationMinusStatus( pre_DEF, curr_DEF, status_Point, curr_status_Point, DEF_P_BTN, DEF_M_BTN ) ) {
				CCommonSoundManager.Instance.PlayOneShot("statClick");
				curr_status_Point += 1;
				curr_DEF -= 1;
				DEF_Label.text = curr_DEF.ToString();
				Point_Label.text = curr_status_Point.ToString();
				CalculationMinusStatus( pre_DEF, curr_DEF, status_Point, curr_status_Point, DEF_P_BTN, DEF_M_BTN );
				MinusBtnVisable( curr_status_Point, ATK_P_BTN, DEF_P_BTN, DEX_P_BTN, CON_P_BTN, DEF_M_BTN, curr_DEF, pre_DEF );
			}
			break;
		case BTN_TYPE.DEF_PLUS:
			if( CalculationPlusStatus( pre_DEF, curr_DEF, status_Point, curr_status_Point, DEF_P_BTN, DEF_M_BTN ) ) {
				CCommonSoundManager.Instance.PlayOneShot("statClick");
				curr_status_Point -= 1;
				curr_DEF += 1;
				DEF_Label.text = curr_DEF.ToString();
				Point_Label.text = curr_status_Point.ToString();
				CalculationPlusStatus( pre_DEF, curr_DEF, status_Point, curr_status_Point, DEF_P_BTN, DEF_M_BTN );
				PlusBtnVisable( curr_status_Point, ATK_P_BTN, DEF_P_BTN, DEX_P_BTN, CON_P_BTN );
			}
			break;

		case BTN_TYPE.DEX_MINUS:
			if( CalculationMinusStatus( pre_DEX, curr_DEX, status_Point, curr_status_Point, DEX_P_BTN, DEX_M_BTN ) ) {
				CCommonSoundManager.Instance.PlayOneShot("statClick");
				curr_status_Point += 1;
				curr_DEX -= 1;
				DEX_Label.text = curr_DEX.ToString();
				Point_Label.text = curr_status_Point.ToString();
				CalculationMinusStatus( pre_DEX, curr_DEX, status_Point, curr_status_Point, DEX_P_BTN, DEX_M_BTN );
				MinusBtnVisable( curr_status_Point, ATK_P_BTN, DEF_P_BTN, DEX_P_BTN, CON_P_BTN, DEX_M_BTN, curr_DEX, pre_DEX );
			}
			break;
		case BTN_TYPE.DEX_PLUS:
			if( CalculationPlusStatus( pre_DEX, curr_DEX, status_Point, curr_status_Point, DEX_P_BTN, DEX_M_BTN ) ) {
				CCommonSoundManager.Instance.PlayOneShot("statClick");
				curr_status_Point -= 1;
				curr_DEX += 1;
				DEX_Label.text = curr_DEX.ToString();
				Point_Label.text = curr_status_Point.ToString();
				CalculationPlusStatus( pre_DEX, curr_DEX, status_Point, curr_status_Point, DEX_P_BTN, DEX_M_BTN );
				PlusBtnVisable( curr_status_Point, ATK_P_BTN, DEF_P_BTN, DEX_P_BTN, CON_P_BTN );
			}
			break;

		case BTN_TYPE.CON_MINUS:
			if( CalculationMinusStatus( pre_CON, curr_CON, status_Point, curr_status_Point, CON_P_BTN, CON_M_BTN ) ) {
				CCommonSoundManager.Instance.PlayOneShot("statClick");
				curr_status_Point += 1;
				curr_CON -= 1;
				CON_Label.text = curr_CON.ToString();
				Point_Label.text = curr_status_Point.ToString();
				// CON steps also refresh HP, which is derived from CON.
				HP_Label.text = ( curr_CON * 5 ).ToString();
				CalculationMinusStatus( pre_CON, curr_CON, status_Point, curr_status_Point, CON_P_BTN, CON_M_BTN );
				MinusBtnVisable( curr_status_Point, ATK_P_BTN, DEF_P_BTN, DEX_P_BTN, CON_P_BTN, CON_M_BTN, curr_CON, pre_CON );
			}
			break;
		case BTN_TYPE.CON_PLUS:
			if( CalculationPlusStatus( pre_CON, curr_CON, status_Point, curr_status_Point, CON_P_BTN, CON_M_BTN ) ) {
				CCommonSoundManager.Instance.PlayOneShot("statClick");
				curr_CON += 1;
				curr_status_Point -= 1;
				CON_Label.text = curr_CON.ToString();
				Point_Label.text = curr_status_Point.ToString();
				HP_Label.text = ( curr_CON * 5 ).ToString();
				CalculationPlusStatus( pre_CON, curr_CON, status_Point, curr_status_Point, CON_P_BTN, CON_M_BTN );
				PlusBtnVisable( curr_status_Point, ATK_P_BTN, DEF_P_BTN, DEX_P_BTN, CON_P_BTN );
			}
			break;
		}
	}

	/// <summary>
	/// Allows a plus step unless the stat is below its snapshot or no points remain. Example: pre
	/// 10, curr 10, 3 points left gives true and normal sprites on both buttons; with 0 points left
	/// it gives false and a greyed plus button.
	/// </summary>
	bool CalculationPlusStatus( int preValue, int currValue, int preStatus, int currStatus, UIImageButton plusBtn, UIImageButton minusBtn ) {
		if( currValue < preValue || currStatus == 0 ) {
			ButtonVisable( 1, plusBtn, minusBtn );
			return false;
		} else {
			ButtonVisable( 2, plusBtn, minusBtn );
			return true;
		}
	}

	/// <summary>
	/// Allows a minus step only when this stat differs from its snapshot and the pool differs from
	/// its starting size. Example: pre 10, curr 12, 5 of 7 points left gives true; curr 10 gives
	/// false and greys the minus button.
	/// </summary>
	bool CalculationMinusStatus( int preValue, int currValue, int preStatus, int currStatus, UIImageButton plusBtn, UIImageButton minusBtn ) {
		if( preValue == currValue || currStatus == preStatus ) {
			ButtonVisable( 0, plusBtn, minusBtn );
			return false;
		} else {
			ButtonVisable( 2, plusBtn, minusBtn );
			return true;
		}
	}

	/// <summary>
	/// Mode 0 greys the minus button, mode 1 greys the plus button, and any other value shows both
	/// normally; the components are disabled while their sprite names change and enabled again
	/// afterwards.
	/// </summary>
	void ButtonVisable( int isVisable, UIImageButton plusBtn, UIImageButton minusBtn ) {
		if( isVisable == 0 ) {
			minusBtn.enabled = plusBtn.enabled = false;
			minusBtn.normalSprite = minusBtn.hoverSprite = minusBtn.pressedSprite = "point_bt_m_dis";
			plusBtn.normalSprite = "point_bt_p_off";
			plusBtn.pressedSprite = plusBtn.hoverSprite = "point_bt_p_on";
			minusBtn.enabled = plusBtn.enabled = true;
		} else if( isVisable == 1 ) {
			minusBtn.enabled = plusBtn.enabled = false;
			plusBtn.normalSprite = plusBtn.hoverSprite = plusBtn.pressedSprite = "point_bt_p_dis";
			minusBtn.normalSprite = "point_bt_m_off";
			minusBtn.pressedSprite = minusBtn.hoverSprite = "point_bt_m_on";
			minusBtn.enabled = plusBtn.enabled = true;
		} else {
			minusBtn.enabled = plusBtn.enabled = false;
			plusBtn.normalSprite = "point_bt_p_off";
			plusBtn.pressedSprite = plusBtn.hoverSprite = "point_bt_p_on";
			minusBtn.normalSprite = "point_bt_m_off";
			minusBtn.pressedSprite = minusBtn.hoverSprite = "point_bt_m_on";
			minusBtn.enabled = plusBtn.enabled = true;
		}
	}
	
	/// <summary>
	/// Acts only when the pool is empty, greying all four plus buttons; otherwise it leaves them
	/// unchanged.
	/// </summary>
	void PlusBtnVisable( int currStatus, UIImageButton atkBtn, UIImageButton defBtn, UIImageButton dexBtn, UIImageButton conBtn ) {		
		if( currStatus == 0 ) {
			atkBtn.enabled = defBtn.enabled = dexBtn.enabled = conBtn.enabled = false;
			atkBtn.normalSprite = atkBtn.hoverSprite = atkBtn.pressedSprite = defBtn.normalSprite = defBtn.hoverSprite = defBtn.pressedSprite = dexBtn.normalSprite = dexBtn.hoverSprite = dexBtn.pressedSprite = conBtn.normalSprite = conBtn.hoverSprite = conBtn.pressedSprite = "point_bt_p_dis";
			atkBtn.enabled = defBtn.enabled = dexBtn.enabled = conBtn.enabled = true;
		}
	}

	/// <summary>
	/// When points remain, restores normal sprites on all four plus buttons; separately, greys the
	/// given minus button if its stat is below the snapshot.
	/// </summary>
	void MinusBtnVisable( int currStatus, UIImageButton atkBtn, UIImageButton defBtn, UIImageButton dexBtn, UIImageButton conBtn, UIImageButton currMBtn, int currValue, int preValue ) {
		if( currStatus != 0 ) {
			atkBtn.enabled = defBtn.enabled = dexBtn.enabled = conBtn.enabled = false;
			atkBtn.normalSprite = dexBtn.normalSprite = defBtn.normalSprite = conBtn.normalSprite = "point_bt_p_off";
			atkBtn.hoverSprite = atkBtn.pressedSprite = defBtn.hoverSprite = defBtn.pressedSprite = dexBtn.hoverSprite = dexBtn.pressedSprite = conBtn.hoverSprite = conBtn.pressedSprite = "point_bt_p_on";
			atkBtn.enabled = defBtn.enabled = dexBtn.enabled = conBtn.enabled = true;
		} 

		if( currValue < preValue ) {
			currMBtn.enabled = false;
			currMBtn.normalSprite = currMBtn.hoverSprite = currMBtn.pressedSprite = "point_bt_m_dis";
			currMBtn.enabled = true;
		}
	}

	void CancleClick() {
		// Close handler; tutorial users cannot close the panel this way.
		if( CGlobalvariable.isTutorialUser ) {
			return;
		}

		isVisable = false;
		gameObject.SetActiveRecursively(false);
	}

	void OnIdenfityClick() {
		// Confirm handler; tutorial users must first spend every point.
		if( CGlobalvariable.isTutorialUser && curr_status_Point != 0 ) {
			return;
		}

		// When any point was spent, sends the card serial and all four working stats as a
		// setcardpoint request and waits for the reply; with nothing spent it only shows an error
		// popup.
		if( status_Point != curr_status_Point ) {
			CSendPacket.Instance.packetDatas.Clear();
			CSendPacket.Instance.AddPacketDatas( "action", "setcardpoint" );
			CSendPacket.Instance.AddPacketDatas( "userid", CUserData.Instance.userId );
			CSendPacket.Instance.AddPacketDatas( "cardserial", uniqueId.ToString() );
			CSendPacket.Instance.AddPacketDatas( "cardatk", curr_ATK.ToString() );
			CSendPacket.Instance.AddPacketDatas( "carddef", curr_DEF.ToString() );
			CSendPacket.Instance.AddPacketDatas( "cardspd", curr_DEX.ToString() );
			CSendPacket.Instance.AddPacketDatas( "cardcon", curr_CON.ToString() );
			CSendPacket.Instance.SendMessage( PacketType.TYPE.CARD_STAT_DIVISION, true );

			// Set before the coroutine starts, because its loop runs only while this is true.
			serverCheck = true;
			StartCoroutine( "CardStatServerWait" );
		} else {
			CImagePopup.ShowPopup( "status_point_change_err", CImagePopup.POPUP_TYPE.CONFIRM );
		}
	}

	/// <summary>
	/// Sets the back-face button's current and state sprites from generateCard.IsRotateForeFace;
	/// does nothing when no button is assigned.
	/// </summary>
	void BackfaceBtnSprite() {
		if(BackFaceBtn == null)
			return;
		
		if(generateCard.IsRotateForeFace) {
			BackFaceBtn.target.spriteName = "cardlist_bt_c_back2_on";
			
			BackFaceBtn.normalSprite = "cardlist_bt_c_back2_off";
			BackFaceBtn.hoverSprite = BackFaceBtn.pressedSprite = "cardlist_bt_c_back2_on";
		} else {
			BackFaceBtn.target.spriteName = "cardlist_bt_c_back_on";
			
			BackFaceBtn.normalSprite = "cardlist_bt_c_back_off";
			BackFaceBtn.hoverSprite = BackFaceBtn.pressedSprite = "cardlist_bt_c_back_on";
		}
	}
	
	/// <summary>
	/// Polls once per frame until the loading circle and any image popup are gone, then refreshes
	/// once and clears serverCheck so the loop ends.
	/// </summary>
	IEnumerator CardStatServerWait() {
		while( serverCheck ) {
			if( !CLoadingCircle.Instance.IsShowCircle() && !CImagePopup.isVisible ) {
				serverCheck = false;
				
				// deck
				if(generateCard != null) {
					// Resets the detail card's rotation before rebuilding it, and syncs the
					// back-face button to that state.
					generateCard.OriginRotateCard();
					
					//backface
					BackfaceBtnSprite();
					
					generateCard.GenerateCard(uniqueId, false, true);
				}
				
				// Rebuilds only the first card under CardDic whose uniqueID matches, using
				// different flags from the detail card.
				generateCards = CardDic.GetComponentsInChildren<CGenerateCard>();
				
				for(int i=0; i<generateCards.Length; i++) {
					if(generateCards[i].uniqueID == uniqueId) {
						generateCards[i].GenerateCard(uniqueId, false, false);
						break;
					}
				}
				
				// Hides the panel once both views are refreshed.
				gameObject.SetActiveRecursively(false);
				isVisable = false;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Read-only view of the points left in the working copy.
	/// </summary>
	public int Curr_status_Point { get { return curr_status_Point; } }

	#region automatic divison stat
	/// <summary>
	/// Popup list callback that stores the chosen preset name.
	/// </summary>
	void AutoDivisionStat( string item ){
		selectItem = item;
	}

	/// <summary>
	/// Spends points in blocks of five using the chosen preset's DIVISON_POINT row. Example: 12
	/// points with plist_DEF_type makes two blocks, so ATK, DEX and CON each gain 2, DEF gains 4,
	/// and 2 points remain.
	/// </summary>
	void OnClickAutoDivision() {
		// With no preset chosen, or fewer than five points, it only shows a popup.
		if( selectItem.Equals(POPUP_LIST_NAME[0]) ) {
			CImagePopup.ShowPopup( "plist_not_choice", CImagePopup.POPUP_TYPE.CONFIRM );
			return;
		}
		
		if( curr_status_Point < 5 ) {
			CImagePopup.ShowPopup( "status_enough_err", CImagePopup.POPUP_TYPE.CONFIRM );
			return;
		}
		
		int count = curr_status_Point / 5;
		
		for( int _count = 0; _count < count; _count++ ) {
			// Each block needs a full five points.
			if( curr_status_Point < 5 ) {
				return;
			}
			
			int _index = 0;
			int findIndex = 0;
			
			// Finds the preset's index and saves it under the user-and-card key, so reopening this
			// card preselects the same preset.
			for( int i = 0; i < POPUP_LIST_NAME.Length; i++ ) {
				if( selectItem.Equals(POPUP_LIST_NAME[i]) ) {
					findIndex = i; 
					
					builder.Remove( 0, builder.Length );
					builder.Append( CUserData.Instance.userId );
					builder.Append( "_" );
					builder.Append( uniqueId );
					
					PlayerPrefs.SetInt( builder.ToString(), findIndex );
				}
			}
			
			// Applies the row in ATK, DEF, DEX, CON order; each block moves exactly five points
			// from the pool into the stats.
			curr_status_Point -= DIVISON_POINT[findIndex][_index];
			curr_ATK += DIVISON_POINT[findIndex][_index];
			_index += 1;
			
			curr_status_Point -= DIVISON_POINT[findIndex][_index];
			curr_DEF += DIVISON_POINT[findIndex][_index];
			_index += 1;
			
			curr_status_Point -= DIVISON_POINT[findIndex][_index];
			curr_DEX += DIVISON_POINT[findIndex][_index];
			_index += 1;
			
			curr_status_Point -= DIVISON_POINT[findIndex][_index];
			curr_CON += DIVISON_POINT[findIndex][_index];
			_index += 1;
		}
		
		ATK_Label.text = curr_ATK.ToString();
		DEF_Label.text = curr_DEF.ToString();
		CON_Label.text = curr_CON.ToString();
		DEX_Label.text = curr_DEX.ToString();
		HP_Label.text = ( curr_CON * 5 ).ToString();
		Point_Label.text = curr_status_Point.ToString();

		// Repaints the plus and minus sprites for each stat from the new values; the return values
		// are ignored.
		CalculationPlusStatus(pre_ATK, curr_ATK, status_Point, curr_status_Point, ATK_P_BTN, ATK_M_BTN);
		CalculationPlusStatus(pre_DEF, curr_DEF, status_Point, curr_status_Point, DEF_P_BTN, DEF_M_BTN);
		CalculationPlusStatus(pre_CON, curr_CON, status_Point, curr_status_Point, CON_P_BTN, CON_M_BTN);
		CalculationPlusStatus(pre_DEX, curr_DEX, status_Point, curr_status_Point, DEX_P_BTN, DEX_M_BTN);
	}
	
	void InitPoint() {		
		// Throws away all working changes by copying the snapshot back and refreshing labels; as
		// when loading, the minus checks grey every minus button.
		curr_status_Point = status_Point;
		
		curr_ATK = pre_ATK;
		curr_CON = pre_CON;
		curr_DEF = pre_DEF;
		curr_DEX = pre_DEX;
		
		ATK_Label.text = curr_ATK.ToString();
		DEF_Label.text = curr_DEF.ToString();
		CON_Label.text = curr_CON.ToString();
		DEX_Label.text = curr_DEX.ToString();
		HP_Label.text = ( curr_CON * 5 ).ToString();
		Point_Label.text = curr_status_Point.ToString();

		CalculationMinusStatus(pre_ATK, curr_ATK, status_Point, curr_status_Point, ATK_P_BTN, ATK_M_BTN);
		CalculationMinusStatus(pre_DEF, curr_DEF, status_Point, curr_status_Point, DEF_P_BTN, DEF_M_BTN);
		CalculationMinusStatus(pre_CON, curr_CON, status_Point, curr_status_Point, CON_P_BTN, CON_M_BTN);
		CalculationMinusStatus(pre_DEX, curr_DEX, status_Point, curr_status_Point, DEX_P_BTN, DEX_M_BTN);
	}
	#endregion
}
