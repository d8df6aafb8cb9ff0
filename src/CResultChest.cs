/*
 * Builds and runs the reward list on the dungeon result screen. At Start it merges the boss
 * rewards into the dungeon reward totals held by CDungeonProcessData. It then creates one child
 * under the UIGrid for each reward card, each buff panel, each positive gold, star, exp or power
 * amount, and each quest item. Clicking a child, or the collect-all coroutine, starts that child's
 * TweenScale, which shrinks it to zero. The matching finish handler then destroys the child,
 * updates labels or spawns effects, and asks the grid to lay out again. Update polls the child
 * count and shows the button once no rewards remain. Every object spawned here is recorded in the
 * static ResultRewardList so that ButtonClick can destroy them before it resets the dungeon state.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class CResultChest : MonoBehaviour
{
	/// <summary>
	/// The card template.
	/// </summary>
	public GameObject cardTemplate;
	
	/// <summary>
	/// The result panel.
	/// </summary>
	public GameObject ResultPanel;
	
	/// <summary>
	/// The panel template.
	/// </summary>
	public GameObject panelTemplate;
	
	/// <summary>
	/// The result temp.
	/// </summary>
	public GameObject resultTemp;
	
	/// <summary>
	/// The ui grid.
	/// </summary>
	private UIGrid uiGrid;
	
	/// <summary>
	/// The button.
	/// </summary>
	public GameObject Button;
	
	/// <summary>
	/// The tween alpha.
	/// </summary>
	private TweenAlpha tweenAlpha;
	
	/// <summary>
	/// The box collider.
	/// </summary>
	private BoxCollider boxCollider;
	
	/// <summary>
	/// The star label.
	/// </summary>
	public GameObject StarLabel;
	
	/// <summary>
	/// The gold label.
	/// </summary>
	public GameObject GoldLabel;
	
	/// <summary>
	/// The power get eff.
	/// </summary>
	public GameObject powerGetEff;
	
	/// <summary>
	/// The exp get eff.
	/// </summary>
	public GameObject ExpGetEff;
	
	/// <summary>
	/// The levelup display.
	/// </summary>
	public GameObject LevelupDisplay;
	
	/// <summary>
	/// The get item eff.
	/// </summary>
	public GameObject GetItemEff;
	
	/// <summary>
	/// The result success.
	/// </summary>
	public static bool ResultSuccces = false;

	/// <summary>
	/// The isDivisionEXP.
	/// </summary>
	public static bool isDivisionEXP = false;

	/// <summary>
	/// The result text panel.
	/// </summary>
	public GameObject ResultTextPanel;

	/// <summary>
	/// The is all click.
	/// </summary>
	private bool isAllClick = false;

	/// <summary>
	/// The is tutorial check.
	/// </summary>
	private bool isTutoCheck = false;
	
	/// <summary>
	/// The result reward list.
	/// </summary>
	public static List<GameObject> ResultRewardList = new List<GameObject>();

	/// <summary>
	/// The myCard unique Id.
	/// </summary>
	private List<int> myCardUniqueId = new List<int>(50);
	
	/// <summary>
	/// The C lip RANGE.
	/// </summary>
	private readonly Vector4 CLIP_RANGE = new Vector4(-50, -198, 360, 197);
	
	#region UNITY_METHODS

	/// <summary>
	/// Awakes the view.
	/// </summary>
	private void Awake() 
	{
		// The list is static, so it keeps its entries when a scene is reloaded. Clearing it here
		// drops references left over from an earlier result screen before any new object is
		// recorded.
		ResultRewardList.Clear();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		uiGrid = GetComponent<UIGrid>();

		ResultRewardList.Clear();

		tweenAlpha = Button.GetComponentInChildren<TweenAlpha>(); 
		// The button stays hidden until GetChild finds that the grid has no children left.
		Button.SetActiveRecursively(false);

		// BossResultAdd must run before ResultRewardChest, because ResultRewardChest reads the
		// reward totals and lists that BossResultAdd has just merged. In the other order the boss
		// rewards would get no items.
		BossResultAdd();
		ResultRewardChest();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// This runs every frame. Start runs before the first Update, so the reward children
		// already exist by then. If there are no cards, no panels, no positive amounts and no
		// quest items, the end-of-results UI appears on the first frame.
		GetChild();
	}
	
	#endregion
	
	#region PRIVATE_METHODS

	/// <summary>
	/// Results the reward chest.
	/// </summary>
	private void ResultRewardChest()
	{
		// DestroyObject is deferred to the end of the frame, so childCount does not shrink during
		// this loop and index i stays valid for every child that was already under the grid.
		for(int i = 0; i < transform.childCount; i++)
		{
			DestroyObject(transform.GetChild(i).gameObject);
		}
		
		for(int i = 0; i < CDungeonProcessData.Instance.DungeonRewardCard.Count; i++)
		{
			// One card object is made for each entry in DungeonRewardCard, which includes the boss
			// cards merged in by BossResultAdd.
			GameObject go = (GameObject)Instantiate(cardTemplate);
			go.transform.parent = transform;
			go.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
			go.transform.localPosition = transform.localPosition;
			go.GetComponentInChildren<CGenerateCard>().GenerateNonInvenCard(CDungeonProcessData.Instance.DungeonRewardCard[i]);					
			go.AddComponent<UIDragPanelContents>();
			go.AddComponent<TweenScale>();

			// The tween stays disabled until the card is clicked. Its start scale of 0.4 matches
			// the scale OnClick sets, so the shrink starts without a jump. Its end scale of zero
			// is the value OnFinished checks before destroying the card.
			go.GetComponentInChildren<TweenScale>().enabled = false;
			go.GetComponentInChildren<TweenScale>().duration = 0.5f;
			go.GetComponentInChildren<TweenScale>().onFinished = OnFinished;
			go.GetComponentInChildren<TweenScale>().from = new Vector3(0.4f, 0.4f, 0.4f);
			go.GetComponentInChildren<TweenScale>().to = Vector3.zero;
			
			
			// No UIEventListener is added to cards, so the card template must already carry one
			// somewhere in its hierarchy. The resultTemp items further down have one added.
			go.GetComponentInChildren<UIEventListener>().onClick = OnClick;
			// Linking the item to the draggable panel lets a drag that starts on a reward scroll
			// the whole list.
			go.GetComponentInChildren<UIDragPanelContents>().draggablePanel = ResultPanel.GetComponentInChildren<UIDraggablePanel>();
			ResultRewardList.Add(go);
		}

		for(int i = 0; i < CDungeonProcessData.Instance.DungeonRewardPanel.Count; i++)
		{
			GameObject go = (GameObject)Instantiate(panelTemplate);
			go.transform.parent = transform;
			go.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
			// A z one unit lower than the grid's puts each buff panel in front of the other
			// rewards.
			go.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 1);
			// The panel is built from its index in DungeonRewardPanel, not from the entry itself.
			go.GetComponentInChildren<CBuffPanelInven>().NoneGenerateBuffPanel(i);
			go.AddComponent<UIDragPanelContents>();
			go.AddComponent<TweenScale>();

			go.GetComponentInChildren<TweenScale>().enabled = false;
			go.GetComponentInChildren<TweenScale>().duration = 0.5f;
			go.GetComponentInChildren<TweenScale>().onFinished = OnFinished;
			go.GetComponentInChildren<TweenScale>().from = new Vector3(0.4f, 0.4f, 0.4f);
			go.GetComponentInChildren<TweenScale>().to = Vector3.zero;
			
			go.GetComponentInChildren<UIEventListener>().onClick = OnClick;
			go.GetComponentInChildren<UIDragPanelContents>().draggablePanel = ResultPanel.GetComponentInChildren<UIDraggablePanel>();
			ResultRewardList.Add(go);
		}

		// An item is created only for a positive amount, so zero or negative totals produce
		// nothing.
		if(CDungeonProcessData.Instance.DungeonRewardGold > 0)
		{
			GameObject go2 = (GameObject)Instantiate(resultTemp);
			go2.transform.parent = transform;
			go2.transform.localScale = Vector3.one;
			go2.transform.localPosition = transform.localPosition;
			// The first argument differs from branch to branch: this one passes 0, star passes 1,
			// exp 2, power 3 and quest items 5. The second argument is 0 for every branch except
			// quest items, which pass the item key.
			go2.GetComponentInChildren<CRewardCreate>().ResultReward(0,0,CDungeonProcessData.Instance.DungeonRewardGold);
			go2.AddComponent<UIDragPanelContents>();
			go2.AddComponent<TweenScale>();

			go2.GetComponentInChildren<TweenScale>().enabled = false;
			go2.GetComponentInChildren<TweenScale>().duration = 0.5f;
			go2.GetComponentInChildren<TweenScale>().onFinished = OnFinishedGold;
			// The start scale of 1.3 matches the scale OnClickGold sets before it enables the
			// tween.
			go2.GetComponentInChildren<TweenScale>().from = new Vector3(1.3f, 1.3f, 1.3f);
			go2.GetComponentInChildren<TweenScale>().to = Vector3.zero;

			// GetComponentInChildren checks the object itself first, so the next line finds the
			// listener added here.
			go2.AddComponent<UIEventListener>();
			go2.GetComponentInChildren<UIEventListener>().onClick = this.OnClickGold;
			go2.GetComponentInChildren<UIDragPanelContents>().draggablePanel = ResultPanel.GetComponentInChildren<UIDraggablePanel>();
			ResultRewardList.Add(go2);
		}
		
		if(CDungeonProcessData.Instance.DungeonRewardStar > 0)
		{
			GameObject go2 = (GameObject)Instantiate(resultTemp);
			go2.transform.parent = transform;
			go2.transform.localScale = Vector3.one;
			go2.transform.localPosition = transform.localPosition;
			go2.GetComponentInChildren<CRewardCreate>().ResultReward(1,0,CDungeonProcessData.Instance.DungeonRewardStar);
			go2.AddComponent<UIDragPanelContents>();
			go2.AddComponent<TweenScale>();

			go2.GetComponentInChildren<TweenScale>().enabled = false;
			go2.GetComponentInChildren<TweenScale>().duration = 0.5f;
			go2.GetComponentInChildren<TweenScale>().onFinished = OnFinishedStar;
			go2.GetComponentInChildren<TweenScale>().from = new Vector3(1.3f, 1.3f, 1.3f);
			go2.GetComponentInChildren<TweenScale>().to = Vector3.zero;

			go2.AddComponent<UIEventListener>();
			go2.GetComponentInChildren<UIEventListener>().onClick = this.OnClickStar;
			go2.GetComponentInChildren<UIDragPanelContents>().draggablePanel = ResultPanel.GetComponentInChildren<UIDraggablePanel>();
			ResultRewardList.Add(go2);
		}
		
		// Exp uses OnClickObject, which moves no label, and OnFinishedExp, which shares the exp
		// out among the battle cards.
		if(CDungeonProcessData.Instance.DungeonRewardCardEXP > 0)
		{
			GameObject go2 = (GameObject)Instantiate(resultTemp);
			go2.transform.parent = transform;
			go2.transform.localScale = Vector3.one;
			go2.transform.localPosition = transform.localPosition;
			go2.GetComponentInChildren<CRewardCreate>().ResultReward(2,0,CDungeonProcessData.Instance.DungeonRewardCardEXP);
			go2.AddComponent<UIDragPanelContents>();
			go2.AddComponent<TweenScale>();

			go2.GetComponentInChildren<TweenScale>().enabled = false;
			go2.GetComponentInChildren<TweenScale>().duration = 0.5f;
			go2.GetComponentInChildren<TweenScale>().onFinished = OnFinishedExp;
			go2.GetComponentInChildren<TweenScale>().from = new Vector3(1.3f, 1.3f, 1.3f);
			go2.GetComponentInChildren<TweenScale>().to = Vector3.zero;

			go2.AddComponent<UIEventListener>();
			go2.GetComponentInChildren<UIEventListener>().onClick = OnClickObject;
			go2.GetComponentInChildren<UIDragPanelContents>().draggablePanel = ResultPanel.GetComponentInChildren<UIDraggablePanel>();
			ResultRewardList.Add(go2);
		}
		
		if(CDungeonProcessData.Instance.DungeonRewardPowrer > 0)
		{
			GameObject go2 = (GameObject)Instantiate(resultTemp);
			go2.transform.parent = transform;
			go2.transform.localScale = Vector3.one;
			go2.transform.localPosition = transform.localPosition;
			go2.GetComponentInChildren<CRewardCreate>().ResultReward(3,0,CDungeonProcessData.Instance.DungeonRewardPowrer);
			// The power amount is written to CUserData as soon as the item is created, before the
			// player clicks anything.
			CUserData.Instance.increasePower = CDungeonProcessData.Instance.DungeonRewardPowrer;
			go2.AddComponent<UIDragPanelContents>();
			go2.AddComponent<TweenScale>();

			go2.GetComponentInChildren<TweenScale>().enabled = false;
			go2.GetComponentInChildren<TweenScale>().duration = 0.5f;
			go2.GetComponentInChildren<TweenScale>().onFinished = OnFinishedPower;
			go2.GetComponentInChildren<TweenScale>().from = Vector3.one;
			go2.GetComponentInChildren<TweenScale>().to = Vector3.zero;

			go2.AddComponent<UIEventListener>();
			go2.GetComponentInChildren<UIEventListener>().onClick = OnClickObject;
			go2.GetComponentInChildren<UIDragPanelContents>().draggablePanel = ResultPanel.GetComponentInChildren<UIDraggablePanel>();
			ResultRewardList.Add(go2);
		}
		
		// One item is made for each QuestItemDic entry, passing the key and the value. Its finish
		// handler is OnFinishedGold, so collecting a quest item also refreshes the gold label.
		foreach(KeyValuePair<int,int> pair in CUserData.Instance.QuestItemDic)
		{
			GameObject go2 = (GameObject)Instantiate(resultTemp);
			go2.transform.parent = transform;
			go2.transform.localScale = Vector3.one;
			go2.transform.localPosition = transform.localPosition;
			
			go2.GetComponentInChildren<CRewardCreate>().ResultReward(5, pair.Key, pair.Value);
			go2.AddComponent<UIDragPanelContents>();
			go2.AddComponent<TweenScale>();
			
			go2.GetComponentInChildren<TweenScale>().enabled = false;
			go2.GetComponentInChildren<TweenScale>().duration = 0.5f;
			go2.GetComponentInChildren<TweenScale>().onFinished = OnFinishedGold;
			go2.GetComponentInChildren<TweenScale>().from = new Vector3(1.3f, 1.3f, 1.3f);
			go2.GetComponentInChildren<TweenScale>().to = Vector3.zero;
			
			go2.AddComponent<UIEventListener>();
			go2.GetComponentInChildren<UIEventListener>().onClick = this.OnClick;
			go2.GetComponentInChildren<UIDragPanelContents>().draggablePanel = ResultPanel.GetComponentInChildren<UIDraggablePanel>();
			ResultRewardList.Add(go2);
		}
		
		// Reposition lays the grid out immediately. repositionNow asks for another layout on the
		// grid's next update, after the deferred destruction of the old children has taken effect.
		uiGrid.Reposition();
		uiGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Bosses the result add.
	/// </summary>
	private void BossResultAdd()
	{
		// Boss card entries with cardID 0 and panel entries with panelLevel 0 are skipped and
		// never become reward items.
		for(int i = 0; i < CDungeonProcessData.Instance.DungeonBossRewardCard.Count; i++)
		{
			if(CDungeonProcessData.Instance.DungeonBossRewardCard[i].cardID != 0)
			{
				CDungeonProcessData.Instance.DungeonRewardCard.Add(CDungeonProcessData.Instance.DungeonBossRewardCard[i]);
			}
		}
		
		for(int i = 0; i < CDungeonProcessData.Instance.DungeonBossRewardPanel.Count;  i++)
		{
			if(CDungeonProcessData.Instance.DungeonBossRewardPanel[i].panelLevel != 0)
			{	
				CDungeonProcessData.Instance.DungeonRewardPanel.Add(CDungeonProcessData.Instance.DungeonBossRewardPanel[i]);
			}
		}
		
		// Boss totals are added to the dungeon totals; for example, gold 120 plus boss gold 30
		// gives 150. The boss values are zeroed right after, so running this again cannot count
		// them twice.
		CDungeonProcessData.Instance.DungeonRewardGold += CDungeonProcessData.Instance.DungeonBossRewardGold;
		CDungeonProcessData.Instance.DungeonRewardStar += CDungeonProcessData.Instance.DungeonBossRewardStar;
		CDungeonProcessData.Instance.DungeonRewardCardEXP += CDungeonProcessData.Instance.DungeonBossCardExp;
		CDungeonProcessData.Instance.DungeonRewardPowrer += CDungeonProcessData.Instance.DungeonBossPower;

		CDungeonProcessData.Instance.DungeonBossCardExp = 0;
		CDungeonProcessData.Instance.DungeonBossPower = 0;
		CDungeonProcessData.Instance.DungeonBossRewardCard.Clear();
		CDungeonProcessData.Instance.DungeonBossRewardPanel.Clear();
		CDungeonProcessData.Instance.DungeonBossRewardGold = 0;
		CDungeonProcessData.Instance.DungeonBossRewardStar = 0;
	}
	
	/// <summary>
	/// Ons the click all chest.
	/// </summary>
	private void OnClickAllChest()
	{
		// isAllClick is never reset in this class. After the first call, this method and every
		// single-item click handler return immediately.
		if(isAllClick)
			return;
	
		// Dragging is disabled and the panel is moved back to the origin with CLIP_RANGE restored,
		// so the items collected one by one stay in a fixed place. Retargeting an active
		// SpringPanel to zero stops it from pulling the panel elsewhere.
		ResultPanel.GetComponent<UIDraggablePanel>().enabled = false;
		ResultPanel.transform.localPosition = Vector3.zero;
		ResultPanel.GetComponent<UIPanel>().clipRange = CLIP_RANGE;

		if(ResultPanel.GetComponent<SpringPanel>() != null)
		{
			ResultPanel.GetComponent<SpringPanel>().target = Vector3.zero;
		}

		isAllClick = true;
		StartCoroutine(ClickEvent());
	}
	
	/// <summary>
	/// Clicks the event.
	/// </summary>
	/// <returns>The event.</returns>
	private IEnumerator ClickEvent()
	{
		// Each pass always takes child 0. The wait is the tween duration plus 0.25, which is 0.75
		// s against the 0.2 s delay plus 0.5 s shrink, so OnFinished has destroyed that child
		// before the next pass starts. The count is taken up front, and the loop stops early once
		// no children remain.
		int objCount = transform.childCount;
		for(int i = 0; i < objCount; i++)
		{
			if(transform.childCount == 0)
				break;
			
			GameObject Eff = (GameObject)Instantiate(GetItemEff);
			CSoundManager.Instance.PlayOneShot("ResultClick");

			Eff.transform.position = transform.GetChild(0).transform.position;
			transform.GetChild(0).GetComponentInChildren<TweenScale>().delay = 0.2f;
			transform.GetChild(0).GetComponentInChildren<TweenScale>().enabled = true;

			ResultRewardList.Add(Eff);
			yield return new WaitForSeconds((transform.GetChild(0).GetComponentInChildren<TweenScale>().duration)+0.25f);
		}
	}
	
	/// <summary>
	/// Ons the click.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	private void OnClick(GameObject go)
	{
		// Single clicks are ignored while the collect-all coroutine is running.
		if(isAllClick)
			return;
		
		GameObject Eff = (GameObject)Instantiate(GetItemEff);
		CSoundManager.Instance.Play("ResultClick");
		Eff.transform.position = go.transform.position;
		
		// The scale is set to the tween's start value. The collider is then turned off so a second
		// click cannot restart the tween or spawn another effect.
		go.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		go.GetComponentInChildren<TweenScale>().delay = 0.2f;
		go.GetComponentInChildren<TweenScale>().enabled = true;

		go.GetComponent<BoxCollider>().enabled = false;

		ResultRewardList.Add(Eff);
	}
	
	/// <summary>
	/// Ons the click object.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	private void OnClickObject(GameObject go)
	{
		if(isAllClick)
			return;
		
		GameObject Eff = (GameObject)Instantiate(GetItemEff);
		CSoundManager.Instance.Play("ResultClick");
		Eff.transform.position = go.transform.position;
		
		// resultTemp items sit at scale 1.3 while shrinking, not 0.4 like cards and panels.
		go.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		go.GetComponentInChildren<TweenScale>().delay = 0.2f;
		go.GetComponentInChildren<TweenScale>().enabled = true;
		
		go.GetComponent<BoxCollider>().enabled = false;
		
		ResultRewardList.Add(Eff);
	}
	
	/// <summary>
	/// Ons the click gold.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	private void OnClickGold(GameObject go)
	{
		if(isAllClick)
			return;
		
		GameObject Eff = (GameObject)Instantiate(GetItemEff);
		
		CSoundManager.Instance.Play("ResultClick");
		Eff.transform.position = go.transform.position;

		go.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		// Unlike OnClick, this handler sets no delay. It also starts the gold label's position and
		// scale tweens, which OnFinishedGold later reverses.
		go.GetComponentInChildren<TweenScale>().enabled = true;

		GoldLabel.GetComponentInChildren<TweenPosition>().enabled = true;		
		GoldLabel.GetComponentInChildren<TweenScale>().enabled = true;
		
		go.GetComponent<BoxCollider>().enabled = false;
		
		ResultRewardList.Add(Eff);
	}
	
	/// <summary>
	/// Ons the click star.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	private void OnClickStar(GameObject go)
	{
		if(isAllClick)
			return;
		
		GameObject Eff = (GameObject)Instantiate(GetItemEff);
		
		CSoundManager.Instance.Play("ResultClick");
		Eff.transform.position = go.transform.position;
		go.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		
		go.GetComponentInChildren<TweenScale>().enabled = true;

		StarLabel.GetComponentInChildren<TweenPosition>().enabled = true;		
		StarLabel.GetComponentInChildren<TweenScale>().enabled = true;
		
		go.GetComponent<BoxCollider>().enabled = false;
		
		ResultRewardList.Add(Eff);
	}
	
	/// <summary>
	/// Ons the finished.
	/// </summary>
	/// <param name='tween'>
	/// Tween.
	/// </param>
	private void OnFinished(UITweener tween)
	{
		// The object is destroyed only once its scale has reached zero. Unity's Vector3 equality
		// is approximate, so a tween ending very close to zero also passes this check.
		if(tween.gameObject.transform.localScale == Vector3.zero)
		{
			DestroyObject(tween.gameObject);
			// Asking the grid to reposition closes the gap left by the destroyed item.
			uiGrid.repositionNow = true;
		}
	}
	
	/// <summary>
	/// Ons the finished gold.
	/// </summary>
	/// <param name='tween'>
	/// Tween.
	/// </param>
	private void OnFinishedGold(UITweener tween)
	{
		if(tween.gameObject.transform.localScale == Vector3.zero)
		{
			DestroyObject(tween.gameObject);
			uiGrid.repositionNow = true;
			
			// preGold is set to the current gold, so the label moves from the value
			// CResultLabelInit showed at start to the total after the reward.
			CUserData.Instance.preGold = CUserData.Instance.gold;

			GoldLabel.GetComponentInChildren<UILabel>().text = CUserData.Instance.preGold.ToString();
						
			GoldLabel.GetComponentInChildren<TweenPosition>().enabled = false;
			// The scale tween is played backwards. The position tween is stopped and reset, and
			// the label is placed at the tween's end position, which leaves it steady for the next
			// gold or quest-item collection.
			GoldLabel.GetComponentInChildren<TweenScale>().Play(false);
			GoldLabel.GetComponentInChildren<TweenPosition>().Reset();
			GoldLabel.transform.localPosition = GoldLabel.GetComponentInChildren<TweenPosition>().to;
		}
	}
	
	/// <summary>
	/// Ons the finished star.
	/// </summary>
	/// <param name='tween'>
	/// Tween.
	/// </param>
	private void OnFinishedStar(UITweener tween)
	{
		if(tween.gameObject.transform.localScale == Vector3.zero)
		{
			DestroyObject(tween.gameObject);	
			uiGrid.repositionNow = true;

			CUserData.Instance.preStar = CUserData.Instance.star;

			StarLabel.GetComponentInChildren<UILabel>().text = CUserData.Instance.preStar.ToString();

			StarLabel.GetComponentInChildren<TweenPosition>().enabled = false;
			StarLabel.GetComponentInChildren<TweenScale>().Play(false);
			StarLabel.GetComponentInChildren<TweenPosition>().Reset();
			StarLabel.transform.localPosition = StarLabel.GetComponentInChildren<TweenPosition>().to;
		}
	}
	
	/// <summary>
	/// Ons the finished power.
	/// </summary>
	/// <param name='tween'>
	/// Tween.
	/// </param>
	private void OnFinishedPower(UITweener tween)
	{
		if(tween.gameObject.transform.localScale == Vector3.zero)
		{
			DestroyObject(tween.gameObject);
			uiGrid.repositionNow = true;
			
			// The power effect keeps the position stored in its prefab; it is not placed at the
			// collected item.
			GameObject Eff = (GameObject)Instantiate(powerGetEff);
			ResultRewardList.Add(Eff);
		}
	}
	
	/// <summary>
	/// Ons the finished exp.
	/// </summary>
	/// <param name='tween'>
	/// Tween.
	/// </param>
	private void OnFinishedExp(UITweener tween)
	{
		if(tween.gameObject.transform.localScale == Vector3.zero)
		{
			DestroyObject(tween.gameObject);
			uiGrid.repositionNow = true;

			// The list is rebuilt each time and keeps only the battle card ids that still exist in
			// aryCardData.
			myCardUniqueId.Clear();
			for(int i = 0; i < CResultCard.instance.uniqueId.Count; i++)
			{
				if(CUserData.Instance.aryCardData.ContainsKey(CResultCard.instance.uniqueId[i]))
				{
					myCardUniqueId.Add(CResultCard.instance.uniqueId[i]);
				}
			}
			
			// The experience is shared equally among the owned cards, with integer division, so
			// 100 over 3 cards gives 33 each. An empty list gives no share.
			float exp = myCardUniqueId.Count > 0 ? CDungeonProcessData.Instance.DungeonRewardCardEXP / myCardUniqueId.Count : 0;	
			for(int i = 0; i < myCardUniqueId.Count; i++)
			{
				GameObject Eff = (GameObject)Instantiate(ExpGetEff);
				// exp holds an integer result, so this cast loses nothing.
				Eff.GetComponentInChildren<CGetGrowthCard>().increaseExp = (int)exp;
				// Each effect is placed on the battle card object that receives the share.
				Eff.transform.position = CResultCard.instance.BattleCardsDic[myCardUniqueId[i]].transform.position;
				ResultRewardList.Add(Eff);
								
				int pointCard = 0;
				
				pointCard = CUserData.Instance.aryCardData[myCardUniqueId[i]].StatusPoint;
				
				if(pointCard != 0)
				{
					// The index is passed, not the id, so LevelDisplay looks up myCardUniqueId
					// when it runs two seconds later.
					StartCoroutine(LevelDisplay(i));
				}
			}		
		}
	}
	
	/// <summary>
	/// Ons the level display.
	/// </summary>
	/// <returns>The display.</returns>
	/// <param name="id">Identifier.</param>
	private IEnumerator LevelDisplay(int id)
	{
		yield return new WaitForSeconds(2.0f);
		// ButtonClick may have loaded another scene during the wait, so the level-up display is
		// added only while ResultScene is still loaded and the card object has not been destroyed.
		// It is then parented to the card with an x offset of 7.
		if(Application.loadedLevelName.Equals("ResultScene"))
		{
			if(CResultCard.instance.BattleCardsDic[myCardUniqueId[id]] != null)
			{
				GameObject level_go = (GameObject)Instantiate(LevelupDisplay);
				
				level_go.transform.parent = CResultCard.instance.BattleCardsDic[myCardUniqueId[id]].transform;
				level_go.transform.localPosition = new Vector3(7,0,0);
				ResultRewardList.Add(level_go);	
			}
		}
	}
	#endregion
	
	#region PUBLIC_METHOD

	/// <summary>
	/// Gets the child.
	/// </summary>
	private void GetChild()
	{
        // Nothing below runs while any reward remains under the grid. Once the grid is empty, the
        // steps below repeat every frame, and isTutoCheck makes the tutorial flag be set only
        // once.
        if(transform.GetChildCount() != 0)
            return;
		
		if(CGlobalvariable.isTutorialUser && !isTutoCheck)
		{
			CTutorial.isCloseView = true;
			isTutoCheck = true;
		}

		ResultTextPanel.SetActiveRecursively(false);		
	
		Button.SetActiveRecursively(true);
		tweenAlpha.Play(true);

		// Other classes can read this static flag to learn that every reward has been collected.
		ResultSuccces = true;
	}

	private void DestoryResultRewar()
	{
		// Each entry that is not null is destroyed at once and its slot set to null. Unity's null
		// check also skips objects that were already destroyed, such as collected items. The list
		// keeps its length until Awake or Start clears it.
		int listCount = ResultRewardList.Count;
		if(listCount > 0)
		{		
			for(int i=0;i<listCount;i++)
			{
				if(ResultRewardList[i] != null)
				{
					DestroyImmediate(ResultRewardList[i]);
					ResultRewardList[i] = null;

				}
			}
		}



		
	}
	
	/// <summary>
	/// Buttons the click.
	/// </summary>
	private void ButtonClick()
	{
		// The spawned objects are destroyed first. The dungeon collections, storages and reward
		// totals are cleared next, and the next scene or server request is chosen last.
		DestoryResultRewar();
		
		CSoundManager.Instance.Stop("Clear_BGM");

		CUserData.Instance.QuestItemDic.Clear();
		CDungeonProcessData.Instance.DungeonPanelDic.Clear();
		CDungeonProcessData.Instance.DungeonCardDic.Clear();
		CDungeonProcessData.Instance.DungeonFloorStar.Clear();
		CDungeonProcessData.Instance.DungeonFloorGold.Clear();
		CDungeonProcessData.Instance.DungeonFloorTypeDic.Clear();
		CDungeonProcessData.Instance.DungeonProcessList.Clear();
		CDungeonProcessData.Instance.DungeonFloorExp.Clear();
		CDungeonProcessData.Instance.DungeonObjDic.Clear();
		CDungeonProcessData.Instance.DungeonFloorPower.Clear();
		CDungeonProcessData.Instance.DungeonRewardCard.Clear();
		CDungeonProcessData.Instance.DungeonRewardPanel.Clear();
		
		CDungeonProcessData.Instance.FloorPanelStorage.Clear();
	    CDungeonProcessData.Instance.FloorCardStorage.Clear();
		
		CDungeonProcessData.Instance.FloorGoldStorage = 0;
		CDungeonProcessData.Instance.FloorStarStorage = 0;
		CDungeonProcessData.Instance.FloorPowerStorage = 0;	
		CDungeonProcessData.Instance.FloorExpStorage = 0;
		
		CDungeonProcessData.Instance.DungeonRewardGold = 0;
		CDungeonProcessData.Instance.DungeonRewardStar = 0;
		CDungeonProcessData.Instance.DungeonRewardCardEXP = 0;
		CDungeonProcessData.Instance.DungeonRewardPowrer = 0;
		
		CGlobalvariable.isBattleWin = false;
		CDungeonProcessData.Instance.DungeonBossCheck = false;
		CDungeonProcessData.Instance.isDungeonPlay = false;
		CDungeonProcessData.Instance.isContinueBosss = false;
		CDungeonProcessData.Instance.PlayerPositionX = -221;
		CDungeonProcessData.Instance.isOnceBGM = false;
		
		CProgressDungeon.ObjectIdx = 0;
		isDivisionEXP = false;

		// All nine slots of the current panel type are scanned. A card id of 0 means the slot is
		// empty. A card listed in aryFriendCardTime with LimitTime at or below zero is left out.
		// The positions of every other card are appended to SelectCardPosition.
		for(int i = 0; i < 9; i++)
		{
			int cardId = CUserData.Instance.aryPanelData[(int)CCardCombatMenu.panelType].GetCardData(i);
			if(cardId != 0)
			{
				if(CUserData.Instance.aryFriendCardTime.ContainsKey(cardId))
				{
					if(CUserData.Instance.aryFriendCardTime[cardId].LimitTime <= 0)
						continue;
				}
				CUserData.Instance.SelectCardPosition.Add(i);
			}
		}

		// PVP and sparing battles turn the super boss check off, so they always take the first
		// branch below.
		if(CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.PVP_MODE || CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SPARING_MODE)
			CDungeonProcessData.Instance.DungeonSuperBossCheck = false;
		
		// The first branch runs when no super boss is pending, for tutorial users, or when
		// isSuperBoss is set. It restores card HP, restarts the BGM and clears isSuperBoss. PVP
		// then sends a pvpenter request; every other mode loads MenuScene. The else branch sends
		// an entersuperboss request instead of changing scene.
		if(!CDungeonProcessData.Instance.DungeonSuperBossCheck ||  CGlobalvariable.isTutorialUser || CDungeonProcessData.Instance.isSuperBoss )
		{	
			CDungeonProcessData.Instance.CardHPInit();
			CCommonSoundManager.Instance.Play("BGM");
			CDungeonProcessData.Instance.isSuperBoss = false;
			
			if(CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.PVP_MODE )
			{
				CSendPacket.Instance.AddPacketDatas("action", "pvpenter");
				CSendPacket.Instance.AddPacketDatas("pvpleague", CGlobalvariable.pvpleague.ToString());
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
				CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_ENTER, true);
			}
			else
			{	
				// Tutorial users have their step set before MenuScene starts loading.
				if(CGlobalvariable.isTutorialUser)
					CTutorial.tutorialStep = CTutorial.TUTORIAL_STEP.STEP_9;
				
				StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
			}
		}
		else
		{
			CSendPacket.Instance.AddPacketDatas("action", "entersuperboss");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);

			// The D4 format pads the number to four digits, so 7 becomes "0007", while 12345 stays
			// "12345".
			string dungeonId = string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum);
			CSendPacket.Instance.AddPacketDatas("dungeonid", dungeonId);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_DETECT, true);
			// The check is cleared here so that the next call to ButtonClick takes the first
			// branch.
			CDungeonProcessData.Instance.DungeonSuperBossCheck = false;
		}
	}
	#endregion
}
