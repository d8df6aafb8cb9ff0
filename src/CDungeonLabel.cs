/// <summary>
/// Fills the dungeon screen's header labels: dungeon name, player level, gold and star counts, and
/// the current and next floor. Start registers this component as the static instance, which
/// OnDestroy clears, and fills both groups once. InitLabel and InitFloorLabel are public so other
/// code can refresh them later through the instance.
/// </summary>
public class CDungeonLabel : UnityEngine.MonoBehaviour {
    public static CDungeonLabel instance;
    public UILabel dungeon_Name;

    public UILabel dungeon_LV;

    public UILabel dungeon_Gold;

    public UILabel dungeon_Star;

    public UILabel curr_floor;

    public UILabel next_floor;

    private string tmp;
    private string temp;
    
    private void Start() {
        instance = this;
        InitLabel();
        InitFloorLabel();
    }

    private void OnDestroy() {
        instance = null;
    }

    private void Update () {

    }

    public void InitLabel() {
        // The name comes from the floor table, looked up by dungeonSelectFloor converted to int,
        // not from the dungeon table.
        dungeon_Name.text = CTables.dungeonFloorTable[System.Convert.ToInt32(CUserData.Instance.dungeonSelectFloor)].Name;
        dungeon_LV.text = string.Format("Lv. {0}", CUserData.Instance.userLv.ToString());
        dungeon_Gold.text = CUserData.Instance.preGold.ToString();
        dungeon_Star.text = CUserData.Instance.preStar.ToString();
    }

    public void InitFloorLabel() {
        curr_floor.text = CDungeonProcessData.Instance.currFloor.ToString() + "F";

        // On the last floor, currFloor equals MaxFloorLength - 1 and the next floor shows as the
        // boss. With MaxFloorLength 5, floor 4 shows 4F and Boss. When continuing to a boss, the
        // current label steps back one, so floor 3 shows 2F and Boss.
        if (CDungeonProcessData.Instance.currFloor == CDungeonProcessData.Instance.MaxFloorLength -1) {
            next_floor.text = "Boss";
        }
        else {
            if (CDungeonProcessData.Instance.isContinueBosss) {
                next_floor.text = "Boss";
                curr_floor.text = (CDungeonProcessData.Instance.currFloor -1).ToString() + "F";
            }
            else
                next_floor.text = (CDungeonProcessData.Instance.currFloor +1).ToString() + "F";
        }
    }
}
