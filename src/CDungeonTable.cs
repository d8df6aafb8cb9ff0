/*
 * Reads one dungeon row and links it to records loaded earlier. The first floor comes from
 * CTables.dungeonFloorTable, the boss from CTables.monsTertables and the super boss from
 * CTables.superBossTables. Those tables must be filled first, because an id missing from them
 * throws KeyNotFoundException. Quest ids stay plain integers, and the finished record goes into
 * CTables.dungeonTable.
 */
using UnityEngine;

public class CDungeonTable : CTable
{
    public int id;
    public string Name;
    public string concept;
    public int fee;
    public int continue_fee;
    public int Super_boss_fee;
    public int Coupon_id;
    public int Open_Lv;
    /// <summary>
    /// Null when the Floor1_id column holds "null", so callers must check before use; the same
    /// holds for the two boss references.
    /// </summary>
    public CDungeonFloorTable Floor1_id;
    public CMonsterTable Boss_monster_id;
    public int Boss_monster_Lv;
    public CSuperBossTable Super_boss_id;
    public float Super_boss_Ratio;
    public int quest1_id;
    public int quest2_id;
    public int quest3_id;
    public int quest4_id;
    public int reset_timer;
    public int Open_poriod;
    public float Open_value;
    public float Close_value;
	public int display_option;
    public string comment;

    public CDungeonTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        Name = System.Convert.ToString(variables["Name"]);
        concept = System.Convert.ToString(variables["concept"]);
        fee = System.Convert.ToInt32(variables["fee"]);
        continue_fee = System.Convert.ToInt32(variables["continue_fee"]);
        Super_boss_fee = System.Convert.ToInt32(variables["Super_boss_fee"]);
        // This is an optional column, and "null" stores 0. The fee columns around it and Open_Lv
        // have no such check and must be integers.
        Coupon_id = IsNullStringObject(variables["Coupon_id"]) ? 0 : System.Convert.ToInt32(variables["Coupon_id"]);
        Open_Lv = System.Convert.ToInt32(variables["Open_Lv"]);
        Floor1_id = IsNullStringObject(variables["Floor1_id"]) ? null : CTables.dungeonFloorTable[System.Convert.ToInt32(variables["Floor1_id"])];
        Boss_monster_id = IsNullStringObject(variables["Boss_monster_id"]) ? null : CTables.monsTertables[System.Convert.ToInt32(variables["Boss_monster_id"])];
        Boss_monster_Lv = System.Convert.ToInt32(variables["Boss_monster_Lv"]);
        Super_boss_id = IsNullStringObject(variables["Super_boss_id"]) ? null : CTables.superBossTables[System.Convert.ToInt32(variables["Super_boss_id"])];
        // Not gated, so Super_boss_Ratio must hold a number even when Super_boss_id is "null". For
        // example, "0.1" parses to 0.1f.
        Super_boss_Ratio = float.Parse((string)variables["Super_boss_Ratio"], System.Globalization.CultureInfo.InvariantCulture);
        // Four quest ids, each 0 on "null", with no lookup into a quest table.
        quest1_id = IsNullStringObject(variables["quest1_id"]) ? 0 : System.Convert.ToInt32(variables["quest1_id"]);
        quest2_id = IsNullStringObject(variables["quest2_id"]) ? 0 : System.Convert.ToInt32(variables["quest2_id"]);
        quest3_id = IsNullStringObject(variables["quest3_id"]) ? 0 : System.Convert.ToInt32(variables["quest3_id"]);
        quest4_id = IsNullStringObject(variables["quest4_id"]) ? 0 : System.Convert.ToInt32(variables["quest4_id"]);
        reset_timer = IsNullStringObject(variables["reset_timer"]) ? 0 : System.Convert.ToInt32(variables["reset_timer"]);
        Open_poriod = System.Convert.ToInt32(variables["Open_poriod"]);
        // These three fields are gated on their own columns; "null" leaves them 0, 0 and null.
        Open_value = IsNullStringObject(variables["Open_value"]) ? 0.0f : float.Parse((string)variables["Open_value"], System.Globalization.CultureInfo.InvariantCulture);
        Close_value = IsNullStringObject(variables["Close_value"]) ? 0.0f : float.Parse((string)variables["Close_value"], System.Globalization.CultureInfo.InvariantCulture);
		// display_option has no "null" check, so a "null" here throws FormatException.
		display_option =System.Convert.ToInt32(variables["display_option"]);
        // comment stays a null reference, not an empty string, when the column holds "null".
        comment = IsNullStringObject(variables["comment"]) ? null : System.Convert.ToString(variables["comment"]);

        CTables.dungeonTable.Add(id, this);
        variables = null;
    }
}
