/*
 * Shows the distinct cards placed in the current combat panel's slots as a scrollable grid on the
 * result screen, and opens an enlarged card view when one is tapped. Start records the panel type,
 * builds the grid and turns dragging off when there are at most 6 children. Each created card
 * object is also added to CResultChest.ResultRewardList for the reward animation. The info panel
 * opens and closes by playing its TweenAlpha and TweenScale forward or backward. OnFinish then
 * shows the action buttons or hides the panel, depending on the final alpha.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Timers;

public class CResultCard : MonoBehaviour 
{
	public GameObject cardTemplate;
	public GameObject CardPannel;

	public Vector3 cardScale = new Vector3(0.3f, 0.3f, 0.3f);
    public GameObject CardInfoPanel;
    public CGenerateCard generateCard;

    /// <summary>
    /// Card view for each unique card id, filled by CreateBattleCardList.
    /// </summary>
    public Dictionary<int, CGenerateCard> BattleCardsDic = new Dictionary<int, CGenerateCard>(50);
    /// <summary>
    /// Distinct card ids, in slot order.
    /// </summary>
    public List<int> uniqueId = new List<int>();
    public GameObject rotateBtn;
    public GameObject healingBtn;
    public GameObject StatPointBtn;
    private TweenAlpha tweenAlpha;
    private TweenScale tweenScale;
    public UnityEngine.GameObject BlackBg;
    public UIImageButton Flip_Button;
    private int curPanelType;
    /// <summary>
    /// Set in Start and cleared in OnDestroy.
    /// </summary>
    public static CResultCard instance;
	public GameObject statusMng;


	public UILabel starLabel;

    UIGrid uiGrid;
    /// <summary>
    /// Counts the non-empty slots seen by CreateBattleCardList.
    /// </summary>
    private int index = 0;

	void Awake()
	{

	}

	void Start () 
	{

		instance = this;

		uiGrid = this.GetComponent<UIGrid>();  
		// Read before CreateBattleCardList, which uses it to pick the panel's slot data.
		curPanelType = (int)CCardCombatMenu.panelType;
		CreateBattleCardList();
		//카드 갯수가 6개 이상 되지 않을 때 드래그 표시하지 않음
		if (this.transform.GetChildCount() <= 6)
		{
			for (int i = 0; i < uniqueId.Count; i++)
			{
				BattleCardsDic[uniqueId[i]].GetComponentInChildren<UIDragPanelContents>().enabled = false;

			}
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// Linear membership test. For example, 7 in [5, 7] returns true on the second element.
	/// </summary>
	private bool ContainKey(int idx, List<int> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (idx == list[i])
			{
				return true;
			}
		}

		return false;
	}

	private void CreateBattleCardList()
	{
		List<int> templat = new List<int>();
		int upCombatTypeCnt = 0;
        // This clears a separate dictionary on CDungeonProcessData, not this component's
        // BattleCardsDic.
        CDungeonProcessData.Instance.BattleCardsDic.Clear();

		// Reads the 9 slots of the current panel, where 0 marks an empty slot, then keeps the
		// first occurrence of each id. For example, slots 5, 0, 5, 7 give templat 5, 5, 7 and
		// uniqueId 5, 7, so one card object is made per id.
		for (int i = 0; i < 9; i++)
		{
			if (CUserData.Instance.aryPanelData[curPanelType].GetCardData(i) != 0)
			{
				upCombatTypeCnt += 1;
				templat.Add(CUserData.Instance.aryPanelData[curPanelType].GetCardData(i));
                index += 1;
			}
		}

		for (int i = 0; i < templat.Count; i++)
		{
			if (!ContainKey(templat[i], uniqueId))
			{
				uniqueId.Add(templat[i]);
			}
		}

		for (int i = 0; i < uniqueId.Count; i++)
		{
			GameObject go = (GameObject)Instantiate(cardTemplate);
			
			go.transform.parent = this.transform;
			
			go.transform.localScale = cardScale;
			go.transform.localPosition = this.transform.localPosition;

			go.GetComponentInChildren<CGenerateCard>().GenerateCard(uniqueId[i], false, false);
			go.GetComponentInChildren<CGenerateCard>().SetStatusICon(false);
			// The added drag component is linked to CardPannel's draggable panel, so dragging a
			// card scrolls the grid.
			go.AddComponent<UIDragPanelContents>();
            go.GetComponentInChildren<UIDragPanelContents>().draggablePanel = CardPannel.GetComponentInChildren<UIDraggablePanel>();
            BattleCardsDic.Add(uniqueId[i], go.GetComponentInChildren<CGenerateCard>());
			//보상창 애니메이션을 위해 리스트에 올림.
			CResultChest.ResultRewardList.Add(BattleCardsDic[uniqueId[i]].gameObject);
			CResultChest.ResultRewardList.Add(go);
		}
		// Lays out all created cards at once.
		uiGrid.Reposition();
	}

    void OnClickCard(GameObject go)
    {


        // Taps are ignored until CResultChest reports ResultSuccces.
        if (CResultChest.ResultSuccces)
        {
            CardInfoPanel.SetActiveRecursively(true);
            
            // A card left showing its back is turned to the front before the new card is loaded.
            if (generateCard.CardBackface.active)
            {
                generateCard.OriginRotateCard();
            }

            // The action buttons stay hidden while the panel fades in; OnFinish shows them.
            rotateBtn.SetActiveRecursively(false);
            healingBtn.SetActiveRecursively(false);
            StatPointBtn.SetActiveRecursively(false);
            tweenAlpha = CardInfoPanel.GetComponentInChildren<TweenAlpha>();
            tweenScale = CardInfoPanel.GetComponentInChildren<TweenScale>();
            tweenAlpha.Play(true);
            tweenScale.Play(true);
            tweenAlpha.onFinished += OnFinish;
            // Loads the tapped card's uniqueID into the shared generateCard view.
            generateCard.GenerateCard(go.GetComponentInChildren<CGenerateCard>().uniqueID, false, true);
            generateCard.gameObject.GetComponentInChildren<UIEventListener>().onClick += OnClickBlackBG;
            BlackBg.GetComponentInChildren<UIEventListener>().onClick += OnClickBlackBG;
        }


    }

    void OnClickBlackBG(GameObject go)
    {
		tweenAlpha = CardInfoPanel.GetComponentInChildren<TweenAlpha>();
		tweenScale = CardInfoPanel.GetComponentInChildren<TweenScale>();
		rotateBtn.SetActiveRecursively(false);
		healingBtn.SetActiveRecursively(false);
		StatPointBtn.SetActiveRecursively(false);
        tweenAlpha.Play(false);
        tweenScale.Play(false);
        CardInfoPanel.GetComponentInChildren<TweenAlpha>().onFinished += OnFinish;
    }
    /// <summary>
    /// Runs when the alpha tween ends. Alpha 1 means the panel finished opening, so the buttons
    /// appear; alpha 0 means it finished closing, so the panel is deactivated.
    /// </summary>
    void OnFinish(UITweener tween)
    {
        if (tweenAlpha.alpha == 1)
        {
            rotateBtn.SetActiveRecursively(true);
            healingBtn.SetActiveRecursively(true);
			StatPointBtn.SetActiveRecursively(true);
        }
        if (tweenAlpha.alpha == 0)
        {
            CardInfoPanel.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// After rotating, the button shows the back2 sprites when the front face is active and the
    /// back sprites otherwise.
    /// </summary>
    private void OnClickCardFlip()
    {
        generateCard.RotateCard();
        if (generateCard.CardForeface.active)
        {
            Flip_Button.enabled = false;
            Flip_Button.normalSprite = "cardlist_bt_c_back2_off";
            Flip_Button.hoverSprite = Flip_Button.pressedSprite = "cardlist_bt_c_back2_on";
            Flip_Button.enabled = true;
        }

        else
        {
            Flip_Button.enabled = false;
            Flip_Button.normalSprite = "cardlist_bt_c_back_off";
            Flip_Button.hoverSprite = Flip_Button.pressedSprite = "cardlist_bt_c_back_on";
            Flip_Button.enabled = true;
        }

    }

    void OnHealingClick()
    {
        CHealingMng.instance.HealingPopUp();    
    }

	void OnClickStat()
	{
		// Opens the status screen only when the shown card has unspent status points. With 0
		// points, a confirm popup is shown instead.
		if(CUserData.Instance.aryCardData[generateCard.uniqueID].StatusPoint != 0)
		{
			statusMng.gameObject.SetActiveRecursively(true);
			CCardStatusMng.instance.ContatctCardData(generateCard.uniqueID);
		}
		else
		{
			CImagePopup.ShowPopup("stat_enough_point", CImagePopup.POPUP_TYPE.CONFIRM);
		}
	}
}
