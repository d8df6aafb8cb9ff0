/*
 * Turns a draggable NGUI panel into a three-deck carousel. Panels holds the deck objects in left,
 * centre, right order. A drag that ends more than SEP_WIDTH from the last snap point moves the
 * target one slot sideways and rotates that order. Every frame, Update reacts to outside changes
 * of CCardCombatMenu.panelType, slides the panel toward its target and blocks input with DontInput
 * while the panel is off a multiple of PANEL_WIDTH. When the slide arrives, the centre panel's
 * name sets panelType and InitPanelPosition re-lays the panels around zero. It also syncs
 * CUserData.CurDecIndex and, in inventory mode, the item manager's buff panel.
 */
using UnityEngine;

public class CDragDeck : MonoBehaviour {
	
	public readonly Vector3[] COMBAT_PANEL_POSITION = new Vector3[]
	{
		new Vector3(-480, 70, 0),
		new Vector3(0, 70, 0),
		new Vector3(480, 70, 0)
	};
	
	private readonly Vector3[] MENU_PANEL_POSITION = new Vector3[]
	{
		new Vector3(-480, -131, 0),
		new Vector3(0, -131, 0),
		new Vector3(480, -131, 0)
	};
	
	public GameObject[] DeckPanels;
	
	public GameObject DontInput;
	
	private readonly int PANEL_WIDTH = 480;
	private readonly int SEP_WIDTH = 150;
	
	private GameObject[] Panels = new GameObject[3];
	private Vector3[] destPosition = new Vector3[3];
	
	private UIDraggablePanel draggablePanel;
	
	private CCardCombatMenu.PANEL_TYPE curPanelType;
	
	private Vector3 curDragPosition = Vector3.zero;
	
	private CItemManager ItemsMng;
	
	private bool isFinishDrag = false;

	public static bool isDragChangeDeck = false;
	
	private void Start()
	{
		// ItemsMng is looked up only in this scene; elsewhere it stays null and InitPanelPosition
		// skips the buff sync.
		if(Application.loadedLevelName.Equals("CardCombatSetting"))
		{
			ItemsMng = GameObject.Find("Items").GetComponent<CItemManager>();
		}

		// These scenes use the lower y = -131 row; every other scene uses y = 70.
		if (Application.loadedLevelName.Equals("BattleScene") || Application.loadedLevelName.Equals("DungeonListScene") || Application.loadedLevelName.Equals("ColosseumScene") || Application.loadedLevelName.Equals("PreBattleScene") || Application.loadedLevelName.Equals("FriendMngScnene") )
		{
			for(int i=0; i<destPosition.Length; i++)
			{
				destPosition[i] = MENU_PANEL_POSITION[i];
			}
		}
		else
		{
			for(int i=0; i<destPosition.Length; i++)
			{
				destPosition[i] = COMBAT_PANEL_POSITION[i];
			}
		}


		draggablePanel = GetComponent<UIDraggablePanel>();
		draggablePanel.onDragFinished = OnDragFinish;

		// Tutorial users cannot drag, and Update disables the panel again if something re-enables
		// it.
		if (CGlobalvariable.isTutorialUser)
		{
			draggablePanel.enabled = false;
		}

		// The static flag is cleared at startup so a value left from an earlier scene does not
		// force a CPanelBuffDraw redraw.
		isDragChangeDeck = false;

		InitPanelPosition();
	}
	
	private void InitPanelPosition()
	{
		curPanelType = CCardCombatMenu.panelType;
		
		// In each case the deck for panelType goes to Panels[1], the centre slot, and the other
		// two wrap around it in cyclic order. DeckPanels must therefore be ordered first, second,
		// third.
		switch(curPanelType)
		{
		case CCardCombatMenu.PANEL_TYPE.FIRST_TYPE:
			Panels[0] = DeckPanels[2];
			Panels[1] = DeckPanels[0];
			Panels[2] = DeckPanels[1];
			break;
		case CCardCombatMenu.PANEL_TYPE.SECOND_TYPE:
			Panels[0] = DeckPanels[0];
			Panels[1] = DeckPanels[1];
			Panels[2] = DeckPanels[2];
			break;
		case CCardCombatMenu.PANEL_TYPE.THIRD_TYPE:
			Panels[0] = DeckPanels[1];
			Panels[1] = DeckPanels[2];
			Panels[2] = DeckPanels[0];
			break;
		}
		
		for(int i=0; i<destPosition.Length; i++)
		{
			Panels[i].transform.localPosition = destPosition[i];
		}
		
		// In inventory mode the item manager switches to buffs and selCenterCardID points at this
		// deck's buff panel. isDragChangeDeck then tells CPanelBuffDraw to redraw.
		if(CCardCombatMenu.isPanelInven && ItemsMng != null)
		{
			ItemsMng.ChangePanelToBuff();
			CItemManager.selCenterCardID = CCardCombatMenu.GetBuffPanelIdx(CCardCombatMenu.panelType);
			isDragChangeDeck = true;
		}
		CUserData.Instance.CurDecIndex = (int)CCardCombatMenu.panelType;
		
		// Resetting the parent to zero right after re-laying the children avoids a visible jump.
		// After a left snap the parent sits at x = -480 and the new centre panel at +480, so it is
		// already at 0 on screen.
		draggablePanel.transform.localPosition = curDragPosition = Vector3.zero;
	}
	
	private void Update()
	{
		if(CGlobalvariable.isTutorialUser && draggablePanel.enabled)
		{
			draggablePanel.enabled = false;
		}

		CheckChangePanelType();
		MagneticPanelMoving();
		
		DontInputProcess();
	}
	
	private void DontInputProcess()
	{
		if(DontInput == null)
			return;
		
		// Example: x = -240 gives a nonzero remainder, so input is blocked; at x = -480 or 0 it is
		// unblocked.
		if(draggablePanel.transform.localPosition.x%PANEL_WIDTH != 0)
		{
			if(!DontInput.active)
			{
				DontInput.SetActiveRecursively(true);
			}
			return;
		}
		
		if(DontInput.active)
		{
			DontInput.SetActiveRecursively(false);
		}
	}
	
	private void CheckChangePanelType()
	{
		if(CCardCombatMenu.panelType != curPanelType)
		{
			InitPanelPosition();
		}
	}
	
	private void MagneticPanelMoving()
	{
		if(!isFinishDrag)
			return;
		
		// The panel does not slide while draggablePanel.MPressed is true.
		if(draggablePanel.MPressed)
			return;
		
		// MoveTowards moves at most 30 units per frame, so one 480-unit step takes 16 frames. It
		// lands exactly on the target, which lets the exact Equals test below succeed.
		draggablePanel.transform.localPosition = Vector3.MoveTowards(draggablePanel.transform.localPosition, curDragPosition, 30.0f);
		
		Vector3 currPos = draggablePanel.transform.localPosition;
		if(currPos.Equals(curDragPosition))
		{
			// The centre panel's GameObject name picks the new type; a name outside these cases
			// leaves panelType as it was.
			switch(Panels[1].name)
			{
			case "__FirstDeckPanel":
				CCardCombatMenu.panelType = CCardCombatMenu.PANEL_TYPE.FIRST_TYPE;
				curPanelType = CCardCombatMenu.PANEL_TYPE.FIRST_TYPE;
				break;
			case "__SecondDeckPanel":
				CCardCombatMenu.panelType = CCardCombatMenu.PANEL_TYPE.SECOND_TYPE;
				curPanelType = CCardCombatMenu.PANEL_TYPE.SECOND_TYPE;
				break;
			case "__ThirdDeckPanel":
				CCardCombatMenu.panelType = CCardCombatMenu.PANEL_TYPE.THIRD_TYPE;
				curPanelType = CCardCombatMenu.PANEL_TYPE.THIRD_TYPE;
				break;
			}

			InitPanelPosition();
			isFinishDrag = false;
		}
	}
	
	private void OnDragFinish()
	{
		// How far the drag moved from the last snap point.
		float delta = (draggablePanel.transform.localPosition.x - curDragPosition.x);
		
		// Example: dragging from 0 to x = -200 gives delta -200 < -150, so the target becomes
		// (-480, 0, 0) and the right panel rotates to the centre. A drag within ±150 keeps the
		// target and the order, and the panel springs back.
		if(delta < -SEP_WIDTH)
		{
			curDragPosition += destPosition[0];
			curDragPosition.y = 0;
			
			GameObject obj = Panels[0];
			Panels[0] = Panels[1];
			Panels[1] = Panels[2];
			Panels[2] = obj;
		}
		else if(delta > SEP_WIDTH)
		{
			curDragPosition += destPosition[2];
			curDragPosition.y = 0;
			
			GameObject obj = Panels[2];
			Panels[2] = Panels[1];
			Panels[1] = Panels[0];
			Panels[0] = obj;
		}
		
		// Set in every case, so MagneticPanelMoving runs for a spring-back as well as for a snap.
		isFinishDrag = true;
	}

	private enum MOVE_TYPE
	{
		RIGHT_MOVE,
		LEFT_MOVE,
		HOLD_MOVE
	}
}
