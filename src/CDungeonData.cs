/*
 * Holds one dungeon's values for the user. The constructor fills the id, timers, coupon id and own
 * count, while the event, new and quest flags start false and are set later through their
 * properties. The private parameterless constructor stops instances being made without these
 * values.
 */
using UnityEngine;

public class CDungeonData
{

    public int id; // 던전고유번호

    public int limit_time; // 제한시간

    public int openType; // 던전 오픈 타입

    private bool isEventDungeon;

    public int Event_limit_time; // 이벤트 던전 제한 시간

    private bool isNewDungeon; // 신규 던전 체크

    private bool isQuestCheck;

    public int couponId;

    /// <summary>
    /// CDungeonSelect.ShowPoup blocks entry for a non-event dungeon when this is 0, and
    /// RemoveSuperBossData drops the list entry when it is 0.
    /// </summary>
    public int DungeonOwn;

    public bool IsEventDungeon
    {
        get { return isEventDungeon; }
        set { isEventDungeon = value; }
    }

    public bool IsNewDungeon
    {
        get { return isNewDungeon; }
        set { isNewDungeon = value; }
    }

    public bool IsQuestCheck
    {
        get { return isQuestCheck; }
        set { isQuestCheck = value; }
    }

    private CDungeonData()
    {
        //호출하지 말라는 의미의 private
    }

    public CDungeonData(int _id, int _limit_time, int _openType, int _Event_limit_time, int _couponId, int dunOwnNum)
    {
        id = _id;
        limit_time = _limit_time;
        openType = _openType;
        Event_limit_time = _Event_limit_time;
        couponId = _couponId;
        DungeonOwn = dunOwnNum;
    }
}
