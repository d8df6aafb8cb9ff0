/*
 * Shows the dungeon header labels: floor name, user level, gold and stars, plus the current and
 * next floor. Start registers the static instance and fills both label sets. Both fill methods are
 * public, so they can be called again through instance to refresh the labels.
 */
using UnityEngine;
using System;

public class DDungeonLabel : MonoBehaviour {

    public UILabel dungeon_Name = null;

    public UILabel dungeon_LV = null;

    public UILabel dungeon_Gold = null;

    public UILabel dungeon_Star = null;

    public UILabel curr_floor = null;

    public UILabel next_floor = null;

    private string tmp;

    private string temp;

    public static DDungeonLabel instance;
    // Use this for initialization
    void Start()
    {
        instance = this;
        InitLabel();
        InitFloorLabel();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        instance = null;
    }

    public void InitLabel()
    {
        dungeon_Name.text = CTables.dungeonFloorTable[Convert.ToInt32(CUserData.Instance.dungeonSelectFloor)].Name;

        dungeon_LV.text = CUserData.Instance.userLv.ToString();

        dungeon_Gold.text = CUserData.Instance.preGold.ToString();

        dungeon_Star.text = CUserData.Instance.preStar.ToString();
    }

    public void InitFloorLabel()
    {
        curr_floor.text = CDungeonProcessData.Instance.currFloor.ToString() + "F";

        // The last floor index is MaxFloorLength - 1. With 5 floors, floor 4 shows Boss as next
        // and floor 3 shows 4F.
        if (CDungeonProcessData.Instance.currFloor == (CDungeonProcessData.Instance.MaxFloorLength - 1))
        {
            next_floor.text = "Boss";
        }
        else
        {
            next_floor.text = (CDungeonProcessData.Instance.currFloor + 1).ToString() + "F";
        }
        
    }
}
