/*
 * Builds a scrollable list of battle cards from the current panel's nine card slots, with one card
 * object for each distinct card id, and registers each in the shared dungeon battle-card
 * dictionary under that id. Clicking a listed card opens an info panel: it clears the
 * CProgressDungeon player-start and card-click flags, plays alpha and scale tweens forward and
 * shows the card through generateCard. Clicking the dark background or the detail card plays the
 * tweens backward. OnFinish, fired when the alpha tween ends, shows the rotate and healing buttons
 * once the panel is fully visible, or hides it and restores the flags once it is fully faded.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMakeBattleCard : MonoBehaviour {
	
	public GameObject cardTemplate;
	/// <summary>
	/// Distinct card ids in first-seen slot order; each one becomes one list entry and one
	/// dictionary key.
	/// </summary>
	List<int> uniqueId = new List<int>();
	
	public GameObject cardListPanel;
	
	public GameObject CardInfoPanel;
	public CGenerateCard generateCard;
		
	public GameObject BlackBg;
	public GameObject MonsterUI;
	
	public TweenAlpha tweenAlpha;
	public TweenScale tweenScale;
	
	public GameObject rotateBtn;
	public GameObject healingBtn;
		
	/// <summary>
	/// Counts the nonzero slots read in CreateBattleCardList.
	/// </summary>
	int index = 0;
	UIGrid uiGrid;
	float time = 0;
	float cameraPosTemp;
	/// <summary>
	/// Panel type captured once in Start; CreateBattleCardList reads this panel's slots from user
	/// data.
	/// </summary>
	int curPanelType;
	UIImageButton uibutton;
	
	CGenerateCard[] generateCards;
	
	public Vector3 cardScale = new Vector3(0.3f, 0.3f, 0.3f);

	void Start () {
		uiGrid = GetComponent<UIGrid>();
		
		curPanelType = (int)CCardCombatMenu.panelType;
		
		uibutton = rotateBtn.GetComponent<UIImageButton>();
		
		// Runs after the grid, panel type and button component are cached, since building the list
		// and later clicks use them.
		CreateBattleCardList();
	}
	
	void Update () {
	
	}
	
	/// <summary>
	/// 리스트 cardId 중복체크.
	/// </summary>
	/// <returns><c>true</c>, if key was contained, <c>false</c> otherwise.</returns>
	/// <param name="idx">Index.</param>
	/// <param name="list">List.</param>
	bool ContainKey(int idx, List<int> list)
	{
		// Linear scan that returns true at the first equal value and false for an empty list.
		for (int i = 0; i < list.Count; i++)
		{
			if (idx == list[i])
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Creates the battle card list.
	/// </summary>
	void CreateBattleCardList()
	{
		List<int> cardDataTemp = new List<int>();
		// Cleared first so the dictionary holds only the cards built below.
		CDungeonProcessData.Instance.BattleCardsDic.Clear();
		
		// Slots 0 to 8 are read and a card id of 0 marks an empty slot; for example, slots
		// [5,0,5,7,0,...] give cardDataTemp [5,5,7].
		for (int i = 0; i < 9; i++)
		{
			if (CUserData.Instance.aryPanelData[curPanelType].GetCardData(i) != 0)
			{
				cardDataTemp.Add(CUserData.Instance.aryPanelData[curPanelType].GetCardData(i));
				index++;
			}
		}
		
		for (int i = 0; i < cardDataTemp.Count; i++)
		{
			// Repeated ids are dropped here, so [5,5,7] yields uniqueId [5,7] and two card
			// objects, which keeps the dictionary keys distinct.
			if (!ContainKey(cardDataTemp[i], uniqueId))
			{
				uniqueId.Add(cardDataTemp[i]);
			}
		}
		
		for (int i = 0; i < uniqueId.Count; i++)
		{
			GameObject temp = (GameObject)Instantiate(cardTemplate);
			temp.transform.parent = transform;
			temp.transform.localScale = cardScale;
			temp.transform.localPosition = transform.localPosition;
			temp.GetComponentInChildren<CGenerateCard>().GenerateCard(uniqueId[i], false, false);
			// The drag component is linked to the list's draggable panel so dragging over a card
			// scrolls the list.
			temp.AddComponent<UIDragPanelContents>();
			
			temp.GetComponentInChildren<UIDragPanelContents>().draggablePanel = cardListPanel.GetComponentInChildren<UIDraggablePanel>();
			
			temp.GetComponentInChildren<UIEventListener>().onClick += OnClickCard;
			
			CDungeonProcessData.Instance.BattleCardsDic.Add(uniqueId[i], temp.GetComponentInChildren<CGenerateCard>());
		}
		
		// Lays out the new children once all of them are parented.
		uiGrid.Reposition();
	}
	
	/// <summary>
	/// 배틀카드 리스트에 카드를 클릭시 정보를 보여주는 동시에,
	/// 치유카드 이고, 몬스터의 Status가 아무것도 없는 상태에서 카드를 클릭시
	/// 치유 팝업창을 추가로 생성해준다.
	/// </summary>
	/// <param name="go">Go.</param>
	void OnClickCard(GameObject go)
	{
		// Healing-card path, taken only while no popup, object creation or friend check is active;
		// besides opening the panel it asks CHealingMng for the healing popup. The following
		// block's condition also holds then, so that block runs as well.
		if (go.GetComponent<CGenerateCard>().HealingIcon.enabled == true
			&& !CProgressDungeon.isPopupCeck && !CProgressDungeon.ObjectCreating && !CProgressDungeon.isFriendCheck)
		{
			CardInfoPanel.SetActiveRecursively(true);
			
			// A detail card left showing its back is rotated to the front before new data is
			// shown.
			if(generateCard.CardBackface.active == true)
				generateCard.OriginRotateCard();
			
			// The buttons stay hidden until OnFinish sees the panel fully opaque.
			rotateBtn.SetActiveRecursively(false);
			healingBtn.SetActiveRecursively(false);
			
			// Both flags stay cleared while the panel is open; OnFinish sets them again after
			// closing.
			CProgressDungeon.Player_Start = false;
			CProgressDungeon.isCardClick = false;
			
			tweenAlpha = CardInfoPanel.GetComponentInChildren<TweenAlpha>();
			tweenScale = CardInfoPanel.GetComponentInChildren<TweenScale>();
	
			// Play(true) runs the tweens forward to open the panel, while Play(false) in
			// OnClickBlackBG reverses them.
			tweenAlpha.Play(true);
			tweenScale.Play(true);
	
			tweenAlpha.onFinished += OnFinish;
	
			// The detail card is built from the clicked card's uniqueID.
			generateCard.GenerateCard(go.GetComponentInChildren<CGenerateCard>().uniqueID, false, true);

			generateCard.gameObject.GetComponentInChildren<UIEventListener>().onClick += OnClickBlackBG;
			
			// The rotate button gets one sprite pair when the card front is hidden and another
			// when it shows, and the names are set while the button is disabled.
			if(generateCard.CardForeface.active == false)
			{
				uibutton.enabled = false;
				uibutton.normalSprite = "cardlist_bt_c_back2_off";
				uibutton.hoverSprite = uibutton.pressedSprite = "cardlist_bt_c_back2_on";
				uibutton.enabled = true;
			}
			else
			{
				uibutton.enabled = false;
				uibutton.normalSprite = "cardlist_bt_c_back_off";
				uibutton.hoverSprite = uibutton.pressedSprite = "cardlist_bt_c_back_on";
				uibutton.enabled = true;
			}
			
			MonsterUI.SetActiveRecursively(false);
			// Both the dark background and the detail card route clicks to OnClickBlackBG to close
			// the panel.
			BlackBg.GetComponentInChildren<UIEventListener>().onClick += OnClickBlackBG;
			
			CHealingMng.instance.HealingPopUp();
		}
		
		// Ordinary path for any card while no popup, object creation or friend check is active.
		if (!CProgressDungeon.isPopupCeck && !CProgressDungeon.ObjectCreating && !CProgressDungeon.isFriendCheck)
		{
			CardInfoPanel.SetActiveRecursively(true);
			
			if(generateCard.CardBackface.active == true)
				generateCard.OriginRotateCard();
			
			rotateBtn.SetActiveRecursively(false);
			healingBtn.SetActiveRecursively(false);
			
			CProgressDungeon.Player_Start = false;
			CProgressDungeon.isCardClick = false;
			
			tweenAlpha = CardInfoPanel.GetComponentInChildren<TweenAlpha>();
			tweenScale = CardInfoPanel.GetComponentInChildren<TweenScale>();
	
			tweenAlpha.Play(true);
			tweenScale.Play(true);
	
			tweenAlpha.onFinished += OnFinish;
	
			generateCard.GenerateCard(go.GetComponentInChildren<CGenerateCard>().uniqueID, false, true);

			generateCard.gameObject.GetComponentInChildren<UIEventListener>().onClick += OnClickBlackBG;
			
			if(generateCard.CardForeface.active == false)
			{
				uibutton.enabled = false;
				uibutton.normalSprite = "cardlist_bt_c_back2_off";
				uibutton.hoverSprite = uibutton.pressedSprite = "cardlist_bt_c_back2_on";
				uibutton.enabled = true;
			}
			else
			{
				uibutton.enabled = false;
				uibutton.normalSprite = "cardlist_bt_c_back_off";
				uibutton.hoverSprite = uibutton.pressedSprite = "cardlist_bt_c_back_on";
				uibutton.enabled = true;
			}
			
			MonsterUI.SetActiveRecursively(false);
			BlackBg.GetComponentInChildren<UIEventListener>().onClick += OnClickBlackBG;
		}
	}
	
	/// <summary>
	/// 카드정보 창 클릭시에 CardInfoPanel을 false처리해줌.
	/// </summary>
	/// <param name="go">Go.</param>
	void OnClickBlackBG(GameObject go)
	{
		// While an image popup is visible, clicks leave the panel open.
		if(CImagePopup.isVisible == true)
		{
			return;
		}
		
		tweenAlpha = CardInfoPanel.GetComponentInChildren<TweenAlpha>();
		tweenScale = CardInfoPanel.GetComponentInChildren<TweenScale>();
		
		rotateBtn.SetActiveRecursively(false);
		healingBtn.SetActiveRecursively(false);
		
		// Reversing the tweens fades and shrinks the panel; OnFinish hides it once alpha reaches
		// 0.
		tweenAlpha.Play(false);
		tweenScale.Play(false);
	
		MonsterUI.SetActiveRecursively(true);
		CardInfoPanel.GetComponentInChildren<TweenAlpha>().onFinished += OnFinish;
	}
	
	/// <summary>
	/// 카드정보창을 true/false 시켜줌.
	/// </summary>
	/// <param name="tween">Tween.</param>
	void OnFinish(UITweener tween)
	{
		// Exact checks against the tween end values: alpha 1 means opening finished and alpha 0
		// means closing finished, and any other value does nothing.
		if(tweenAlpha.alpha == 1)
		{
			rotateBtn.SetActiveRecursively(true);
			healingBtn.SetActiveRecursively(true);
		}
		
		if(tweenAlpha.alpha == 0)
		{
			CardInfoPanel.SetActiveRecursively(false);
			
			CProgressDungeon.isCardClick = true;
			// Card clicks are re-enabled either way, but player progress resumes only when the
			// game is not paused.
			if (!CProgressDungeon.isPause)
			{
				CProgressDungeon.Player_Start = true;
			}
		}
	}
}
