/*
 * Stores a dungeon list entry. The public constructor fixes the id, limit time, stars needed to
 * enter and event limit time, while the super boss, event and new flags start false and are set
 * through properties afterwards.
 */
using UnityEngine;

public class CDungeonLIstData {

    public int id; // 던전고유번호

    private bool isAppearSupuerBoss; // 슈퍼보스 등장

    public int limit_time; // 제한시간

    public int consumeStar; // 던전 입장 가능한 별

    private bool isEventDungeon; // 이벤트 던전 

    public int Event_limit_time; // 이벤트 던전 제한 시간

    private bool isNewDungeon;

    public bool IsAppearSuperBoss
    {
        get { return isAppearSupuerBoss; }
        set { isAppearSupuerBoss = value; }
    }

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
    
    private CDungeonLIstData()
    {
        //호출하지 말라는 의미의 private
    }

    /// <summary>
    /// The parameterless constructor is private, so this is the only way to build an entry.
    /// </summary>
    public CDungeonLIstData(int _id, int _limit_time, int _consumeStar, int _Event_limit_time)
    {
        id = _id;
        limit_time = _limit_time;
        consumeStar = _consumeStar;

        Event_limit_time = _Event_limit_time;
    }
}
