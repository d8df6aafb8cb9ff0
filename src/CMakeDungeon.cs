/*
 * Builds the dungeon list from CUserData.Instance.DungeonDataList, one DungeonBase instance per
 * entry, and keeps CUserData.Instance.DungeonDataDic mapping each dungeon id to its
 * CGenerateDungeon view. About once a second, Update counts down each dungeon's limit_time and
 * Event_limit_time and each super boss limitTime, pushes the values into the views and swaps the
 * ready/progress icon. A timed event dungeon whose event time runs out is destroyed and removed
 * from both collections. OnApplicationPause subtracts the seconds spent in the background from the
 * same counters. Three tab handlers rename every item so that UIGrid's name sort puts normal,
 * event or super boss dungeons first, then reset the scroll panel.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CMakeDungeon : MonoBehaviour
{
	/// <summary>
	/// Prefab instantiated once per dungeon entry in CreateDungeon; its children must include a
	/// CGenerateDungeon and a UIDragPanelContents.
	/// </summary>
	public GameObject DungeonBase;
	/// <summary>
	/// Scroll view that holds the list. Its UIDraggablePanel is linked into each item, and every
	/// tab switch resets its position, clip range and SpringPanel target.
	/// </summary>
	public GameObject DungeonListPanel;
    /// <summary>
    /// Full-screen blocker. For non-tutorial users it is shown for 1.2 seconds after Start, then
    /// TouchEnable hides it.
    /// </summary>
    public GameObject touchBlock;
    private UIPanel uiPanel;
    private UICamera uiCamera;
   
    public UIImageButton EventDungeonBtn;
	public UIImageButton NormalBtn;
	public UIImageButton superBossBtn;

	/// <summary>
	/// Grid on this object that lays out the dungeon items. When sorted is set, it orders them by
	/// GameObject name, and the tab handlers depend on that.
	/// </summary>
	private UIGrid          uiGrid;

	/// <summary>
	/// Seconds built up since the last countdown tick in Update.
	/// </summary>
	private float           time = 0.0f;
	/// <summary>
	/// Dungeon ids are subtracted from this value so that higher ids get smaller numbers and sort
	/// earlier. For example, id 12 gives 4988 and id 10 gives 4990.
	/// </summary>
	private readonly int    DUNGEON_NUM = 5000;
	/// <summary>
	/// This value, together with the clip rectangle and the spring target below, is restored on
	/// every tab switch, which returns the list to its starting scroll state.
	/// </summary>
	private readonly Vector3    DUNGEON_ORIGIN_VEC3 = new Vector3(0.0f, 0.0f, -5.0f);
	private readonly Vector4    DUNGEON_ORIGIN_VEC4 = new Vector4(0.0f, -15.0f, 473.0f, 605.0f);
	private readonly int        DUNGEON_SPRING_VALUE = -30;
	

	private float cameraPosTemp = 0.0f;
	/// <summary>
	/// Set from outside before this screen starts. Start then opens the normal card selection once
	/// and clears the flag.
	/// </summary>
	public static bool isShorcut = false;
	/// <summary>
	/// Smallest id among non-event dungeons with time left, as found by CheckedDungeon; 99999 means
	/// there is none.
	/// </summary>
	private int currDungeonId = 99999;
    /// <summary>
    /// Whole seconds spent in the background, computed on resume.
    /// </summary>
    private int timePause = 0;
    DateTime pauseTime;
    DateTime resumeTime;

	/// <summary>
	/// Active tab flags. Each tab handler sets its own flag, clears the other two, and returns
	/// early if its own flag is already set.
	/// </summary>
	private bool isNormal = false;
	private bool isEventClick = false;
	private bool isSuper = false;

	// Use this for initialization
	void Start()
	{
		uiGrid	= this.GetComponent<UIGrid>();
        //.................튜토리얼 셋팅..................//
        if (CGlobalvariable.isTutorialUser)
        {
             // Tutorial users get no blocker at all.
             touchBlock.SetActiveRecursively(false);
        }
        else
        {
            // Everyone else cannot touch the list for 1.2 seconds, after which the invoked
            // TouchEnable hides the blocker.
            touchBlock.SetActiveRecursively(true);
            Invoke("TouchEnable", 1.2f);
        }
        //.................튜토리얼 셋팅..................//

		CreateDungeon();

		// CreateDungeon has already run, so the list exists before the shortcut opens card
		// selection. Clearing the flag makes the shortcut fire only for this entry.
		if(isShorcut)
		{
			CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.NORMAL_CARD_SELECTION);
			isShorcut = false;
		}

		// Runs after CreateDungeon because it reads the freshly filled DungeonDataDic.
		EnableDrag();
	}

    /// <summary>
    /// Unity calls this with true when the app goes to the background and with false when it
    /// returns. The timestamp taken on true is what the resume branch measures against.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        //앱 포그라운드 처리 들어갔을 때
        if(!pauseStatus)
        {
            resumeTime = DateTime.Now;
            
            // Elapsed wall-clock time while paused. If the app resumes without a pause ever being
            // recorded, pauseTime is still default(DateTime), so no time is counted.
            TimeSpan elapsedTime = (pauseTime == default(DateTime)) ? TimeSpan.Zero : resumeTime - pauseTime;

            // Fractional seconds are dropped, so 90.7 seconds away becomes 90.
            timePause = (int)elapsedTime.TotalSeconds;
            for (int j = 0; j < CUserData.Instance.DungeonDataList.Count; j++)
            {
                // Super boss countdown. A limitTime of 0 stays 0; otherwise it drops by the
                // elapsed seconds. If it goes negative, it is clamped to 0 and the view's bar and
                // label are refreshed.
                if (CUserData.Instance.superBossData.ContainsKey(CUserData.Instance.DungeonDataList[j].id))
                {
                    CGlobalvariable.SuperBossData temp = CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[j].id];
                    if (temp.limitTime != 0)
                    {
                        temp.limitTime = CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[j].id].limitTime - timePause;
                    }
                    if (temp.limitTime < 0)
                    {
                        temp.limitTime = 0;
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[j].id].TimeBarUpdate(temp.limitTime);
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[j].id].TimeCalculation(temp.limitTime);
                    }
                    // The modified copy is written back under the same id.
                    CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[j].id] = temp;
                }

                // Event timer: while running, it is reduced, clamped at 0, and pushed to the
                // view's event label.
                if (CUserData.Instance.DungeonDataList[j].Event_limit_time > 0)
                {
                    CUserData.Instance.DungeonDataList[j].Event_limit_time -= timePause;
                    if (CUserData.Instance.DungeonDataList[j].Event_limit_time < 0)
                    {
                        CUserData.Instance.DungeonDataList[j].Event_limit_time = 0;
                    }
                    if (CUserData.Instance.DungeonDataDic.ContainsKey(CUserData.Instance.DungeonDataList[j].id))
                    {
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[j].id].EventTimeCalculation(CUserData.Instance.DungeonDataList[j].Event_limit_time);
                    }
                }
                // Dungeon timer. For example, 60 seconds left and 90 seconds away gives -30, which
                // is clamped to 0 and the view is refreshed. If time still remains, the next
                // Update tick refreshes the view.
                if (CUserData.Instance.DungeonDataList[j].limit_time > 0)
                {
                    CUserData.Instance.DungeonDataList[j].limit_time -= timePause;
                    if (CUserData.Instance.DungeonDataList[j].limit_time < 0)
                    {
                        CUserData.Instance.DungeonDataList[j].limit_time = 0;
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[j].id].TimeBarUpdate(CUserData.Instance.DungeonDataList[j].limit_time);
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[j].id].TimeCalculation(CUserData.Instance.DungeonDataList[j].limit_time);
                    }
                }
            }
        }
        //앱 백그라운드 처리 들어갔을 때.
        else if (pauseStatus)
        {
            pauseTime = DateTime.Now;
        }

    }
	/// <summary>
	/// With fewer than 5 items the list does not need scrolling, so dragging is turned off on each
	/// item; with 5 or more nothing changes. It expects the first entries of DungeonDataList to be
	/// the ids held in DungeonDataDic.
	/// </summary>
	private void EnableDrag()
	{
		if(CUserData.Instance.DungeonDataDic.Count < 5)
		{
			for(int i = 0;i < CUserData.Instance.DungeonDataDic.Count;i ++)
			{
				CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].gameObject.GetComponentInChildren<UIDragPanelContents>().enabled = false;
			}
		}
	}

    void TouchEnable()
    {
        touchBlock.SetActiveRecursively(false);
    }
   
	// Update is called once per frame
	void Update()
	{
		// A tick fires once more than a second has built up. Each counter drops by the whole
		// seconds in time (1.02 s subtracts 1), and the leftover fraction is discarded when time
		// is reset.
		time += Time.deltaTime;

		if(time > 1.0f)
		{
			for(int i = 0;i < CUserData.Instance.DungeonDataList.Count;i ++)
			{   
                //슈퍼보스 시간감소 & 데이터 리로드 
                if (CUserData.Instance.superBossData.ContainsKey(CUserData.Instance.DungeonDataList[i].id))
                {
                    // A super boss of type 0 counts down its own limitTime. The bar and label are
                    // refreshed every tick and the ready icon is hidden.
                    if ((int)CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[i].id].type == 0)
                    {
                        CGlobalvariable.SuperBossData temp = CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[i].id];
                        if (temp.limitTime != 0)
                        {
                            temp.limitTime = CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[i].id].limitTime - (int)time;
                        }							
                        CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[i].id] = temp;
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].TimeBarUpdate(CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[i].id].limitTime);
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].TimeCalculation(CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[i].id].limitTime);
                        if(CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.enabled)
							CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.enabled = false;
                    }


                    //슈퍼보스 던젼 기존 일반 처리
                    if (CUserData.Instance.DungeonDataList[i].limit_time > 0)
                    {
                        // A boss dungeon's own limit_time also runs down. It drives the view only
                        // when the boss type is not 0.
                        CUserData.Instance.DungeonDataList[i].limit_time -= (int)time;
                        if ((int)CUserData.Instance.superBossData[CUserData.Instance.DungeonDataList[i].id].type != 0
                            && CUserData.Instance.DungeonDataDic.ContainsKey(CUserData.Instance.DungeonDataList[i].id))
                        {
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].TimeCalculation(CUserData.Instance.DungeonDataList[i].limit_time);
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].TimeBarUpdate(CUserData.Instance.DungeonDataList[i].limit_time);
							if(CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.enabled)
								CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.enabled = false;
                        }
                    }

                }//1. 이벤트 던젼이면서 남은 시간이 있을 때 
                else if (CUserData.Instance.DungeonDataList[i].IsEventDungeon && CUserData.Instance.DungeonDataList[i].limit_time > 0)
                {
                    // Event dungeon with time left: it counts down and shows the progress icon.
                    // The spriteName check makes the icon swap, fade stop and alpha reset happen
                    // once rather than on every tick.
                    CUserData.Instance.DungeonDataList[i].limit_time -= (int)time ;

                    if (CUserData.Instance.DungeonDataDic.ContainsKey(CUserData.Instance.DungeonDataList[i].id))
                    {
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].TimeCalculation(CUserData.Instance.DungeonDataList[i].limit_time);
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].TimeBarUpdate(CUserData.Instance.DungeonDataList[i].limit_time);
                        if (CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.spriteName != "dungeon_select_progress")
                        {
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.spriteName = "dungeon_select_progress";
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.GetComponent<CIconFadeInOut>().enabled = false;
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.alpha = 1.0f;
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.MakePixelPerfect();
                        }
                    }
                }
                //2. 일반 던젼이면서 남은 시간이 있을 때 
                else if (CUserData.Instance.DungeonDataList[i].limit_time > 0)
                {
                    // Same handling for a non-event dungeon with time left.
                    CUserData.Instance.DungeonDataList[i].limit_time -= (int)time ;
                    if(CUserData.Instance.DungeonDataDic.ContainsKey(CUserData.Instance.DungeonDataList[i].id))
                    {   
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].TimeCalculation(CUserData.Instance.DungeonDataList[i].limit_time);
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].TimeBarUpdate(CUserData.Instance.DungeonDataList[i].limit_time);                  
                        if (CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.spriteName != "dungeon_select_progress")
                        {
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.spriteName = "dungeon_select_progress";
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.GetComponent<CIconFadeInOut>().enabled = false;
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.alpha = 1.0f;
                            CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.MakePixelPerfect();
                        }
                    }    
                }
                //3. 남은시간이 0인 던젼일 때 
                else if(CUserData.Instance.DungeonDataList[i].limit_time == 0)
                {
                    // Time is up: switch to the fading ready icon. The spriteName check makes this
                    // happen only once.
                    if (CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.spriteName != "dungeon_select_ready")
                    {
                        CUserData.Instance.DungeonDataList[i].limit_time = 0;
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.GetComponent<CIconFadeInOut>().enabled = true;
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.spriteName = "dungeon_select_ready";
                        CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].ready_Dungeon.MakePixelPerfect();
                    }
                }

             	// The event timer runs independently of the branch above. When event time reaches
             	// exactly 0 on a dungeon with a nonzero openType, the dungeon is removed.
             	if(CUserData.Instance.DungeonDataList[i].Event_limit_time > 0)
				{
					CUserData.Instance.DungeonDataList[i].Event_limit_time -= (int)time ;
					if(CUserData.Instance.DungeonDataDic.ContainsKey(CUserData.Instance.DungeonDataList[i].id))
					{
						CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].EventTimeCalculation(CUserData.Instance.DungeonDataList[i].Event_limit_time);
					}
				}
				else if(CUserData.Instance.DungeonDataList[i].Event_limit_time == 0 && CUserData.Instance.DungeonDataList[i].openType != 0)
				{
                    //삭제하면서 UIGrid 체크 다시 한다. 원본 소스가 이렇게 쓰고 있음. 
					uiGrid.enabled = false;
					// The view object, its DungeonDataDic entry and its DungeonDataList entry are
					// all removed. The grid is then laid out again and drag is re-evaluated,
					// because the item count changed.
					GameObject.DestroyObject(CUserData.Instance.DungeonDataDic[CUserData.Instance.DungeonDataList[i].id].gameObject);
					CUserData.Instance.DungeonDataDic.Remove(CUserData.Instance.DungeonDataList[i].id);
					CUserData.Instance.DungeonDataList.Remove(CUserData.Instance.DungeonDataList[i]);		
					uiGrid.enabled = true;
					uiGrid.repositionNow = true;
					uiGrid.Reposition();
					this.EnableDrag();
                    
                }
			} // for end.

			// Reset after all dungeons are processed, so the next tick waits for another full
			// second.
			time = 0.0f;
		}
	}

	/// <summary>
	/// Scans every dungeon. For example, non-event dungeons 7 and 3 with time left give 3.
	/// </summary>
	private void CheckedDungeon()
	{
		currDungeonId = 99999;
		foreach(var curValue in CUserData.Instance.DungeonDataList)
		{
			if(curValue.limit_time > 0 && !curValue.IsEventDungeon)
			{
				if(currDungeonId > curValue.id)
					currDungeonId = curValue.id;
			}
		}
	}
	

	/// <summary>
	/// Rebuilds all views from scratch: the dictionary is cleared and each DungeonDataList entry
	/// gets a new DungeonBase instance. Dictionary.Add throws if two entries share an id.
	/// </summary>
	private void CreateDungeon()
	{   
        CUserData.Instance.DungeonDataDic.Clear();

        for (int i = 0; i < CUserData.Instance.DungeonDataList.Count; i++)
        {
            GameObject go = (GameObject)Instantiate(DungeonBase);
            go.transform.parent = this.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = this.transform.localPosition;
            CGenerateDungeon gdungeon = go.GetComponent<CGenerateDungeon>();
            gdungeon.GenerateDungeon(CUserData.Instance.DungeonDataList[i].id);
            // The bar starts from the stored limit_time. Update later refreshes super boss bars of
            // type 0 from limitTime.
            gdungeon.TimeBarUpdate(CUserData.Instance.DungeonDataList[i].limit_time);
            if (CUserData.Instance.superBossData.ContainsKey(CUserData.Instance.DungeonDataList[i].id))
            {
                gdungeon.dungeon_time_info.text.Remove(0);
                // The label text depends only on whether the id has super boss data.
                gdungeon.dungeon_time_info.text = Localization.instance.Get("super_dungeon_remain_time");
            }
            else
            {
                gdungeon.dungeon_time_info.text.Remove(0);
                gdungeon.dungeon_time_info.text = Localization.instance.Get("nomal_dungeon_remain_time");
            }

            if (CUserData.Instance.DungeonDataList[i].IsEventDungeon)
            {
                // The enabled state of event_limit_time is also what the tab handlers read to mark
                // an item as an event dungeon in its name.
                gdungeon.event_limit_time.enabled = true;                
            }
            else
            {
                gdungeon.event_limit_time.enabled = false;
            }

            if (CUserData.Instance.DungeonDataList[i].IsNewDungeon)
            {
                //new 세팅
                gdungeon.new_Dungeon.enabled = true;

                //특별 이벤트 던전이라면 new는 필요없다.
                if (CUserData.Instance.DungeonDataList[i].IsEventDungeon)
                {
                    // Event dungeons never show the new marker, even when they are flagged new.
                    gdungeon.new_Dungeon.enabled = false;
                }
            }
            else
            {
                // new 비세팅
                gdungeon.new_Dungeon.enabled = false;
            }

            // 퀘스트창 must clear , about to expire 던전에 준필요한 표시 스프라이트로 변경. 
            if (CUserData.Instance.DungeonDataList[i].IsQuestCheck)
            {
                gdungeon.QuestSprite.enabled = true;
            }
            else
            {
                gdungeon.QuestSprite.enabled = false;
            }
            // Links the item to the list's draggable panel, so dragging an item scrolls the list.
            go.GetComponentInChildren<UIDragPanelContents>().draggablePanel = DungeonListPanel.GetComponentInChildren<UIDraggablePanel>();

            CUserData.Instance.DungeonDataDic.Add(CUserData.Instance.DungeonDataList[i].id, gdungeon);
			

        }

		 // The screen opens on the event tab, which also sorts the items. For tutorial users that
		 // handler returns at once, so no sort names are set.
		 this.EventDungeonClick();
	}
	
	
	
	private void NormalDungeonClick()
	{
		if(isNormal)
			return;

		if(CGlobalvariable.isTutorialUser)
			return;

		isNormal = true;
		isSuper = isEventClick = false;
		
        uiGrid.enabled = true;
        string normal = string.Empty;
        string type = string.Empty;

        foreach (KeyValuePair<int, CGenerateDungeon> item in CUserData.Instance.DungeonDataDic)
		{

            // Names take the form prefix_number_type. For example, non-event id 10 without boss
            // data becomes D_4990_N and event id 12 becomes E_4988_N. The name sort puts D items
            // before E items, and higher ids first within each group.
            type = CUserData.Instance.superBossData.ContainsKey(item.Key) ? "B" : "N";

            if (item.Value.event_limit_time.enabled) 
			{
				normal = "E";
			}
			else
			{
				normal = "D";
			}
            item.Value.name = string.Format("{0}_{1:D4}_{2}", normal, (DUNGEON_NUM - item.Value.dungeon_id), type);
		}

		uiGrid.enabled = true;
		uiGrid.sorted = true;
		uiGrid.Reposition();
		
		// The buttons are disabled while their sprite names change and then enabled again, so each
		// button shows its new sprites. Only the active tab keeps its on sprite as the normal
		// state.
		NormalBtn.enabled = EventDungeonBtn.enabled = superBossBtn.enabled = false;
        NormalBtn.hoverSprite = NormalBtn.pressedSprite = NormalBtn.normalSprite = "dungeon_tap_normal_on";

		EventDungeonBtn.hoverSprite = EventDungeonBtn.pressedSprite = "dungeon_tap_event_on";
		EventDungeonBtn.normalSprite = "dungeon_tap_event_off";

		superBossBtn.hoverSprite = superBossBtn.pressedSprite = "dungeon_tap_superboss_on";
		superBossBtn.normalSprite = "dungeon_tap_superboss_off";

		NormalBtn.enabled = EventDungeonBtn.enabled = superBossBtn.enabled = true;
		
		// Restores the scroll state, so the reordered list is shown from its starting position.
		this.DungeonListPanel.transform.localPosition = DUNGEON_ORIGIN_VEC3;
		this.DungeonListPanel.GetComponent<UIPanel>().clipRange = DUNGEON_ORIGIN_VEC4;
		if(DungeonListPanel.GetComponent<SpringPanel>() != null)
			DungeonListPanel.GetComponent<SpringPanel>().target.y = DUNGEON_SPRING_VALUE;
	}
	
	/// <summary>
	/// Default tab, also called at the end of CreateDungeon.
	/// </summary>
	private void EventDungeonClick()
	{
		if(isEventClick)
			return;

		if(CGlobalvariable.isTutorialUser)
			return;

		isEventClick = true;
		isSuper = isNormal = false;

		uiGrid.enabled = true;
		
		string normal = string.Empty;
        string type = string.Empty;

        foreach (KeyValuePair<int, CGenerateDungeon> item in CUserData.Instance.DungeonDataDic)
		{

            type = CUserData.Instance.superBossData.ContainsKey(item.Key) ? "B" : "N";

            if (item.Value.event_limit_time.enabled)
            {
				normal = "E";
			}
			else
            {
				// Here non-event items get N instead of D, so event items sort first. For example,
				// E_4988_N comes before N_4990_N.
				normal = "N";
			}

            item.Value.name = string.Format("{0}_{1:D4}_{2}", normal, (DUNGEON_NUM - item.Value.dungeon_id), type);
 
		}

		uiGrid.enabled = true;
		uiGrid.sorted = true;
		uiGrid.Reposition();
		NormalBtn.enabled = EventDungeonBtn.enabled = superBossBtn.enabled = false;
		
		NormalBtn.hoverSprite = NormalBtn.pressedSprite = "dungeon_tap_normal_on";
		NormalBtn.normalSprite = "dungeon_tap_normal_off";

		EventDungeonBtn.hoverSprite = EventDungeonBtn.pressedSprite = EventDungeonBtn.normalSprite = "dungeon_tap_event_on";

		superBossBtn.hoverSprite = superBossBtn.pressedSprite = "dungeon_tap_superboss_on";
		superBossBtn.normalSprite = "dungeon_tap_superboss_off";

		NormalBtn.enabled = EventDungeonBtn.enabled = superBossBtn.enabled = true;
		
		
		this.DungeonListPanel.transform.localPosition = DUNGEON_ORIGIN_VEC3;
		this.DungeonListPanel.GetComponent<UIPanel>().clipRange = DUNGEON_ORIGIN_VEC4;
		if(DungeonListPanel.GetComponent<SpringPanel>() != null)
			DungeonListPanel.GetComponent<SpringPanel>().target.y = DUNGEON_SPRING_VALUE;

	}
	
	private void SuperBossDungeonClick()
	{
		if(CGlobalvariable.isTutorialUser)
			return;

		// This check runs before the active-tab test, so the popup appears on every click while no
		// super boss data exists.
		if(CUserData.Instance.superBossData.Count == 0)
		{
			CImagePopup.ShowPopup("superboss_not_dungeon", CImagePopup.POPUP_TYPE.CONFIRM);
			return;
		}

		if(isSuper)
			return;

		
		isSuper = true;
		isNormal = isEventClick = false;

		uiGrid.enabled = true;
		string normal = string.Empty;
        string type = string.Empty;
        foreach (KeyValuePair<int, CGenerateDungeon> item in CUserData.Instance.DungeonDataDic)
        {
            type = CUserData.Instance.superBossData.ContainsKey(item.Key) ? "B" : "N";

            if (item.Value.event_limit_time.enabled)
            {
				normal = "E";
			}
			else
            {
				normal = "N";
			}

            // The type letter leads the name, so items with super boss data (B) sort before the
            // rest. For example, B_E_4988 comes before N_N_4990. Within a type, event items come
            // first, then higher ids.
            item.Value.name = string.Format("{0}_{1}_{2:D4}", type, normal, (DUNGEON_NUM - item.Value.dungeon_id));
		}

		uiGrid.enabled = true;
		uiGrid.sorted = true;
		uiGrid.Reposition();

		NormalBtn.enabled = EventDungeonBtn.enabled = superBossBtn.enabled = false;
		
		NormalBtn.hoverSprite = NormalBtn.pressedSprite = "dungeon_tap_normal_on";
		NormalBtn.normalSprite = "dungeon_tap_normal_off";

		EventDungeonBtn.hoverSprite = EventDungeonBtn.pressedSprite = "dungeon_tap_event_on";
		EventDungeonBtn.normalSprite = "dungeon_tap_event_off";

		superBossBtn.hoverSprite = superBossBtn.pressedSprite = superBossBtn.normalSprite = "dungeon_tap_superboss_on";

		NormalBtn.enabled = EventDungeonBtn.enabled = superBossBtn.enabled = true;
		
		this.DungeonListPanel.transform.localPosition = DUNGEON_ORIGIN_VEC3;
		this.DungeonListPanel.GetComponent<UIPanel>().clipRange = DUNGEON_ORIGIN_VEC4;
		if(DungeonListPanel.GetComponent<SpringPanel>() != null)
			DungeonListPanel.GetComponent<SpringPanel>().target.y = DUNGEON_SPRING_VALUE;

	
	}
}
