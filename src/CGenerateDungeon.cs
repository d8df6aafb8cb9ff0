/*
 * Fills one dungeon list entry and handles clicks on it. GenerateDungeon sets the name, background
 * and super boss mark from CTables and CUserData. TimeCalculation and TimeBarUpdate turn a
 * remaining time into the label and the bar, and RemoveSuperBossData restores the normal look. A
 * click opens the CDungeonSelect popup or a confirm popup, or sends a super boss end packet.
 * Update then polls EnterDungeonCheck and SelectDungeonKind, which read the popups' flags and lead
 * into card selection or a super boss info request.
 */
using UnityEngine;

public class CGenerateDungeon : MonoBehaviour {

    public UILabel Dungeon_name = null;

    public UILabel LimitTime = null;

    public UISlider TimeBar = null;

    public UISprite QuestSprite = null;

    public UITexture DungeonBackTexture = null;

    public UILabel dungeon_time_info;

    public UILabel event_limit_time;

    public UISprite new_Dungeon;
    
    public UISprite ready_Dungeon;

    public UITexture SuperBoss_Sprite;

    public int dungeon_id;

    /// <summary>
    /// Set when DungeonClick opens the confirm popup; EnterDungeonCheck clears it once that popup
    /// is confirmed or closed.
    /// </summary>
    bool popupCheck = false;

    /// <summary>
    /// Set when DungeonClick opens the CDungeonSelect popup; SelectDungeonKind clears it when a
    /// choice is made or the popup hides.
    /// </summary>
    bool selectPopCheck = false;

	private readonly Color32 NORMAL_DUNGEON = new Color32(92, 255, 36, 255);

	private readonly Color32 SUPER_BOSS_DUNGEON = new Color32(255, 76, 0, 255);

	private readonly Color32 NORMAL_DUNGEON_TEXT_COLOR = new Color32(255, 0, 0, 255);

    /// <summary>
    /// Scratch fields shared by the time methods and overwritten on each call, so they hold only
    /// the last result.
    /// </summary>
    int _minute; int _second; int _hour; int _day; int _month;

	// Update is called once per frame
	void Update () {
        // Both checks return at once unless their flag is set, so they do nothing until a click
        // opens a popup.
        EnterDungeonCheck();

        SelectDungeonKind();
	}

    public void GenerateDungeon(int id)
    {
        // An id missing from the dungeon table shows an error popup and leaves the entry and
        // dungeon_id unchanged.
        if (!CTables.dungeonTable.ContainsKey(id))
        {
            CImagePopup.ShowPopup("dungeon_key_error", CImagePopup.POPUP_TYPE.CONFIRM);
            return;
        }

        dungeon_id = id;

        // A dungeon with a super boss record picks its mark texture and bar colour by state; a
        // type not listed in the switch changes nothing.
        if (CUserData.Instance.superBossData.ContainsKey(id))
        {
            switch (CUserData.Instance.superBossData[id].type)
            {
                // Contact state uses the super boss mark, white time text and the super boss bar
                // colour, with the mark fading in and out.
                case CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_CONTACT:
                    {
                        string temp = "Dungeun/SuperBoss_Mark";
                        SuperBoss_Sprite.mainTexture = Resources.Load(temp, typeof(Texture)) as Texture;

                        LimitTime.color = Color.white;

                        TimeBar.foreground.GetComponent<UISprite>().color = SUPER_BOSS_DUNGEON;

                        SuperBoss_Sprite.GetComponent<CIconFadeInOut>().enabled = true;

                    }
                    break;
                // Failed and success states show their own mark but keep the normal bar and text
                // colours.
                case CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_FAILED:
                    {
                        string temp = "Dungeun/Raid_Fail_Mark";

                        SuperBoss_Sprite.mainTexture = Resources.Load(temp, typeof(Texture)) as Texture;

                        TimeBar.foreground.GetComponent<UISprite>().color = NORMAL_DUNGEON;
                        LimitTime.color = NORMAL_DUNGEON_TEXT_COLOR;

                        SuperBoss_Sprite.GetComponent<CIconFadeInOut>().enabled = true;

                    }
                    break;
                case CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_SUCCESS:
                    {
                        string temp = "Dungeun/Raid_Success_Mark";

                        SuperBoss_Sprite.mainTexture = Resources.Load(temp, typeof(Texture)) as Texture;

                        TimeBar.foreground.GetComponent<UISprite>().color = NORMAL_DUNGEON;
                        LimitTime.color = NORMAL_DUNGEON_TEXT_COLOR;

                        SuperBoss_Sprite.GetComponent<CIconFadeInOut>().enabled = true;

                    }
                    break;
            }
        }
        else
        {
            // Without a super boss record the mark is hidden and its fade stopped.
            SuperBoss_Sprite.GetComponent<CIconFadeInOut>().enabled = false;

            SuperBoss_Sprite.enabled = false;

            TimeBar.foreground.GetComponent<UISprite>().color = NORMAL_DUNGEON;
            LimitTime.color = NORMAL_DUNGEON_TEXT_COLOR;


        }

        Dungeon_name.transform.localScale = new Vector3(23, 23, 1); //기본 사이즈 임시 대처법
        Dungeon_name.text = CTables.dungeonTable[id].Name;

        string temp_path = null;
        // Ids of 1000 and above share one event background. Lower ids load a background named
        // after the table's concept value, e.g. a concept of 2 gives PacherData/Dungeun/2.
        if (id >= 1000)
        {
            temp_path = string.Format("PacherData/Dungeun/{0}","event");
        }
        else
        {
            temp_path = string.Format("PacherData/Dungeun/{0}", CTables.dungeonTable[id].concept);
        }

        DungeonBackTexture.mainTexture = CResLoader.Instance.ResourcesLoad(temp_path, CResLoader.RES_LOAD_TYPE.DUNGEUN) as Texture;
    }

    public void TimeCalculation(int time)
    {
        // Splits time by TIME_DEFAULT twice. The remainder of the first division is the second
        // field, and its quotient is split again into hour and minute. Hours are not wrapped, and
        // D2 only pads to at least two digits, so a large hour count prints wider.
        _minute = time / CGlobalvariable.TIME_DEFAULT;
        _second = time % CGlobalvariable.TIME_DEFAULT;

        _hour = _minute / CGlobalvariable.TIME_DEFAULT;
        _minute = _minute % CGlobalvariable.TIME_DEFAULT;


        LimitTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _hour, _minute, _second);
    }

    /// <summary>
    /// Same split as TimeCalculation, but it returns the text instead of setting LimitTime;
    /// DungeonClick uses it for the CDungeonSelect popup.
    /// </summary>
    public string ReturnTimeCalculation(int time)
    {
        _minute = time / CGlobalvariable.TIME_DEFAULT;
        _second = time % CGlobalvariable.TIME_DEFAULT;

        _hour = _minute / CGlobalvariable.TIME_DEFAULT;
        _minute = _minute % CGlobalvariable.TIME_DEFAULT;

        return string.Format("{0:D2}:{1:D2}:{2:D2}", _hour, _minute, _second);
    }

    public void TimeBarUpdate(int time)
    {
        // When dungeon_id is not in the table, for instance before a successful GenerateDungeon,
        // the error popup shows instead.
        if (CTables.dungeonTable.ContainsKey(dungeon_id))
        {
            if (CUserData.Instance.superBossData.ContainsKey(dungeon_id))
            {
                if (CUserData.Instance.superBossData[dungeon_id].type == CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_CONTACT)
                {
                    // In contact state the bar shows the super boss record's own limitTime against
                    // SUPER_BOSS_TIME, and the time argument is ignored.
                    TimeBar.sliderValue = (float)CUserData.Instance.superBossData[dungeon_id].limitTime / (float)CGlobalvariable.SUPER_BOSS_TIME;
                }
                else if (CTables.dungeonTable[dungeon_id].reset_timer > 0)
                {
                    // The bar fills as time runs down. With reset_timer 100 and time 25, |0.25 -
                    // 1| gives 0.75, and time 0 gives a full bar.
                    TimeBar.sliderValue = Mathf.Abs(((float)time / (float)CTables.dungeonTable[dungeon_id].reset_timer) - 1);
                }
                else if (CTables.dungeonTable[dungeon_id].reset_timer < 0)
                {
                    // A negative reset_timer hides the time label, info text and bar. A
                    // reset_timer of 0 matches no branch and leaves the bar as it was.
                    LimitTime.gameObject.SetActive(false);
                    dungeon_time_info.gameObject.SetActive(false);
                    TimeBar.gameObject.SetActive(false);
                }
            }
            else if (CTables.dungeonTable[dungeon_id].reset_timer > 0)
            {
                // Same fill rule for dungeons with no super boss record.
                TimeBar.sliderValue = Mathf.Abs(((float)time / (float)CTables.dungeonTable[dungeon_id].reset_timer) - 1);
            }
            else if (CTables.dungeonTable[dungeon_id].reset_timer < 0)
            {
                LimitTime.gameObject.SetActive(false);
                dungeon_time_info.gameObject.SetActive(false);
                TimeBar.gameObject.SetActive(false);
            }
        }
        else
        {
            CImagePopup.ShowPopup("dungeon_key_error", CImagePopup.POPUP_TYPE.CONFIRM);
        }
    }

    public void EventTimeCalculation(int time) 
    {
        
        // TimeSpan splits the seconds into calendar parts, so Hours stays below 24 and Minutes
        // below 60.
        System.TimeSpan x = System.TimeSpan.FromSeconds(time);

        _minute = x.Minutes;
        _hour = x.Hours;

        _minute = x.Minutes;

        _day = x.Days;
        _hour = x.Hours;

        // Only the largest non-zero unit is shown. For example, 90000 seconds is 1 day and 1 hour
        // and prints 01 plus the day text, while anything under 60 seconds prints the enough text
        // alone.
        if (_day >= 1)
        {
            event_limit_time.text = string.Format("{0:D2}{1}", _day, Localization.instance.Get("friend_limit_time_day"));
        }
        else if (_hour >= 1)
        {
            event_limit_time.text = string.Format("{0:D2}{1}", _hour, Localization.instance.Get("friend_limit_time_hour"));
        }
        else if (_minute >= 1)
        {
            event_limit_time.text = string.Format("{0:D2}{1}", _minute, Localization.instance.Get("friend_limit_time_minute"));
        }
        else
        { 
            event_limit_time.text = Localization.instance.Get("friend_limit_time_enough");
        }
    }
    void DungeonClick()
    {
        // The id goes to CSuperbossResult before any branch, so it is set even when the click only
        // opens a popup.
        CSuperbossResult.selDungeonId = dungeon_id;

        if (CUserData.Instance.superBossData.ContainsKey(dungeon_id))
        {
            CSuperbossResult.curSBossRaidIdx = CUserData.Instance.superBossData[dungeon_id].raidIdx;

            // Contact state opens the fight-or-enter popup, passing this dungeon's limit_time
            // formatted by ReturnTimeCalculation.
            if (CUserData.Instance.superBossData[dungeon_id].type  == CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_CONTACT)
            {
                selectPopCheck = true;

                foreach (CDungeonData data in CUserData.Instance.DungeonDataList)
                {
                    if (dungeon_id == data.id)
                    {
                        CDungeonSelect.instance.ShowPoup(dungeon_id,ReturnTimeCalculation(data.limit_time));
                        break;
                    }
                }
            }
            else if (CUserData.Instance.superBossData[dungeon_id].type == CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_SUCCESS)
            {
                // Success and failed states both end the raid on the server with a total damage of
                // 0, sending the same fields in both branches.
                CSendPacket.Instance.AddPacketDatas("action", "endsuperboss");
                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId.ToString());
                CSendPacket.Instance.AddPacketDatas("sbossraididx", CUserData.Instance.superBossData[dungeon_id].raidIdx.ToString());
                CSendPacket.Instance.AddPacketDatas("totdamage", "0");
                CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_BATTLE_END, true);

            }
            else if (CUserData.Instance.superBossData[dungeon_id].type == CGlobalvariable.DUNGEON_ENTER_TYPE.SUPER_BOSS_FAILED)
            {
                CSendPacket.Instance.AddPacketDatas("action", "endsuperboss");
                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId.ToString());
                CSendPacket.Instance.AddPacketDatas("sbossraididx", CUserData.Instance.superBossData[dungeon_id].raidIdx.ToString());
                CSendPacket.Instance.AddPacketDatas("totdamage", "0");
                CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_BATTLE_END, true);

            }
        }
        else
        {
            // A popup already on screen blocks a second one, so a click during another popup does
            // nothing.
            if (CImagePopup.isVisible)
                return;

            // The localized message is a format string that takes the dungeon name as its first
            // argument.
            string tempStr = string.Format(Localization.instance.Get("enter_dungeon_check_message"), Dungeon_name.text);

            CImagePopup.ShowPopup(tempStr, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);

            popupCheck = true;
        }
    }

    void SelectDungeonKind()
    {
        if (!selectPopCheck)
            return;

        // A super boss choice requests that raid's info from the server. Entering the dungeon
        // records the id and starts normal card selection, the same path the confirm popup takes.
        if (CDungeonSelect.instance.isSuperBossEnter)
        {
            selectPopCheck = false;

            CSendPacket.Instance.AddPacketDatas("action", "superbossinfo");
            CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId.ToString());
            CSendPacket.Instance.AddPacketDatas("sbossraididx", CUserData.Instance.superBossData[dungeon_id].raidIdx.ToString());
            CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_INFO, true);
            
        }
        else if (CDungeonSelect.instance.isDungeonEnter)
        {

            selectPopCheck = false;

            CUserData.Instance.dungeonSelectNum = dungeon_id;
            CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.NORMAL_CARD_SELECTION);
        }
        else 
        {
            // Neither flag set while the popup is no longer visible means it was cancelled, so
            // polling stops.
            if (!CDungeonSelect.instance.isVisable)
                selectPopCheck = false;
        }

    }

    void EnterDungeonCheck()
    {
        if (!popupCheck)
            return;

        // A confirm records the dungeon and starts card selection, and a tutorial user also gets
        // the next tutorial message.
        if (CImagePopup.isConfirmPress && popupCheck)
        {
            popupCheck = false;

            CUserData.Instance.dungeonSelectNum = dungeon_id;
            CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.NORMAL_CARD_SELECTION);

            if (CGlobalvariable.isTutorialUser)
            {
                CTutorialType.tutorialMsg = CTutorialType.TUTORIAL_MSG.MSG_01900;
            }
        }
        else if (!CImagePopup.isVisible && popupCheck)
        {
            // Closing the popup without confirming ends the wait.
            popupCheck = false;
        }
    }

    public void RemoveSuperBossData(int key)
    {
        // The normal mark, colours and remaining-time text are restored first, whatever happens to
        // the entry afterwards.
        SuperBoss_Sprite.GetComponent<CIconFadeInOut>().enabled = false;

        SuperBoss_Sprite.enabled = false;

        TimeBar.foreground.GetComponent<UISprite>().color = NORMAL_DUNGEON;
        LimitTime.color = NORMAL_DUNGEON_TEXT_COLOR;

        dungeon_time_info.text = Localization.instance.Get("nomal_dungeon_remain_time");

        CDungeonData tempDungeonData = null;
        for (int i = 0; i < CUserData.Instance.DungeonDataList.Count; i++)
        {
            if (CUserData.Instance.DungeonDataList[i].id == key)
            {
                tempDungeonData = CUserData.Instance.DungeonDataList[i];

                break;
            }
        }

        // Only in DungeonListScene does a dungeon with an own count of 0 lose its list entry. Its
        // object is destroyed, it leaves DungeonDataDic and DungeonDataList, and the grid is
        // repositioned.
        if (Application.loadedLevelName.Equals("DungeonListScene"))
        {
            if (tempDungeonData.DungeonOwn == 0)
            {
                Destroy(CUserData.Instance.DungeonDataDic[key].gameObject);
                CUserData.Instance.DungeonDataDic.Remove(key);
                UIGrid grid = transform.parent.GetComponent<UIGrid>();
                grid.repositionNow = true;
                grid.Reposition();

                CUserData.Instance.DungeonDataList.Remove(tempDungeonData);
            }
        }

        // The super boss record is removed in every case, so later TimeBarUpdate and DungeonClick
        // calls take the normal-dungeon branches.
        CUserData.Instance.superBossData.Remove(key);
    }
}
