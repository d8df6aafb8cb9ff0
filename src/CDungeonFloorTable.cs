/*
 * Reads one dungeon-floor row into a record. The row has an optional next-floor link and up to
 * three monster slots and two chest slots, each with id, level and ratio. It also has six
 * monster-count ratios and the spawn ratios for monster, chest or nothing. Nearly every column may
 * be "null", which stores 0, 0.0f or an empty string, so a floor with unused slots still parses.
 * The record goes into CTables.dungeonFloorTable, where CDungeonTable resolves its Floor1_id, so
 * floors must load before dungeons.
 */
using UnityEngine;

public class CDungeonFloorTable : CTable
{
    /// <summary>
    /// Kept as text but converted to an integer for the registry key, so it must still hold digits.
    /// For example, "12" is stored as the string "12" and registered under 12.
    /// </summary>
    public string id;
    public string Name;
    /// <summary>
    /// Left as text and not resolved to a record. "null" becomes string.Empty, so callers test for
    /// an empty string rather than null.
    /// </summary>
    public string Next_Floor_id;
    public int Monster1_id;
    public int Monster1_Lv;
    public float Monster1_Ratio;
    public int Monster2_id;
    public int Monster2_Lv;
    public float Monster2_Ratio;
    public int Monster3_id;
    public int Monster3_Lv;
    public float Monster3_Ratio;
    /// <summary>
    /// Six count ratios, Monster_count1_ratio through Monster_count6_ratio, each 0 when its column
    /// is "null".
    /// </summary>
    public float Monster_count1_ratio;
    public float Monster_count2_ratio;
    public float Monster_count3_ratio;
    public float Monster_count4_ratio;
    public float Monster_count5_ratio;
    public float Monster_count6_ratio;
    public int Chest1_id;
    public int Chest1_Lv;
    public float Chest1_Ratio;
    public int Chest2_id;
    public int Chest2_Lv;
    public float Chest2_Ratio;
    /// <summary>
    /// The three spawn ratios are stored independently. Nothing here checks their sum.
    /// </summary>
    public float Monster_spawn_ratio;
    public float Chest_spawn_ratio;
    public float None_spawn_ratio;

    public CDungeonFloorTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToString(variables["id"]);
        Name = System.Convert.ToString(variables["Name"]);
        Next_Floor_id = IsNullStringObject(variables["Next_Floor_id"]) ? string.Empty : System.Convert.ToString(variables["Next_Floor_id"]);
        Monster1_id = IsNullStringObject(variables["Monster1_id"]) ? 0 : System.Convert.ToInt32(variables["Monster1_id"]);
        Monster1_Lv = IsNullStringObject(variables["Monster1_Lv"]) ? 0 : System.Convert.ToInt32(variables["Monster1_Lv"]);
        // The (string) cast works because the base class stores every value as a string taken from
        // Split. "null" yields 0.0f before the parse is reached, and "0.25" parses to 0.25f with a
        // dot separator.
        Monster1_Ratio = IsNullStringObject(variables["Monster1_Ratio"]) ? 0.0f : float.Parse((string)variables["Monster1_Ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Monster2_id = IsNullStringObject(variables["Monster2_id"]) ? 0 : System.Convert.ToInt32(variables["Monster2_id"]);
        Monster2_Lv = IsNullStringObject(variables["Monster2_Lv"]) ? 0 : System.Convert.ToInt32(variables["Monster2_Lv"]);
        Monster2_Ratio = IsNullStringObject(variables["Monster2_Ratio"]) ? 0.0f : float.Parse((string)variables["Monster2_Ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Monster3_id = IsNullStringObject(variables["Monster3_id"]) ? 0 : System.Convert.ToInt32(variables["Monster3_id"]);
        Monster3_Lv = IsNullStringObject(variables["Monster3_Lv"]) ? 0 : System.Convert.ToInt32(variables["Monster3_Lv"]);
        Monster3_Ratio = IsNullStringObject(variables["Monster3_Ratio"]) ? 0.0f : float.Parse((string)variables["Monster3_Ratio"], System.Globalization.CultureInfo.InvariantCulture);
        // The int literal 0 is converted to 0.0f, the same default the other ratio columns use.
        Monster_count1_ratio = IsNullStringObject(variables["Monster_count1_ratio"]) ? 0 : float.Parse((string)variables["Monster_count1_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Monster_count2_ratio = IsNullStringObject(variables["Monster_count2_ratio"]) ? 0 : float.Parse((string)variables["Monster_count2_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Monster_count3_ratio = IsNullStringObject(variables["Monster_count3_ratio"]) ? 0 : float.Parse((string)variables["Monster_count3_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Monster_count4_ratio = IsNullStringObject(variables["Monster_count4_ratio"]) ? 0 : float.Parse((string)variables["Monster_count4_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Monster_count5_ratio = IsNullStringObject(variables["Monster_count5_ratio"]) ? 0 : float.Parse((string)variables["Monster_count5_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Monster_count6_ratio = IsNullStringObject(variables["Monster_count6_ratio"]) ? 0 : float.Parse((string)variables["Monster_count6_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Chest1_id = IsNullStringObject(variables["Chest1_id"]) ? 0 : System.Convert.ToInt32(variables["Chest1_id"]);
        Chest1_Lv = IsNullStringObject(variables["Chest1_Lv"]) ? 0 : System.Convert.ToInt32(variables["Chest1_Lv"]);
        Chest1_Ratio = IsNullStringObject(variables["Chest1_Ratio"]) ? 0.0f : float.Parse((string)variables["Chest1_Ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Chest2_id = IsNullStringObject(variables["Chest2_id"]) ? 0 : System.Convert.ToInt32(variables["Chest2_id"]);
        Chest2_Lv = IsNullStringObject(variables["Chest2_Lv"]) ? 0 : System.Convert.ToInt32(variables["Chest2_Lv"]);
        Chest2_Ratio = IsNullStringObject(variables["Chest2_Ratio"]) ? 0.0f : float.Parse((string)variables["Chest2_Ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Monster_spawn_ratio = IsNullStringObject(variables["Monster_spawn_ratio"]) ? 0.0f : float.Parse((string)variables["Monster_spawn_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Chest_spawn_ratio = IsNullStringObject(variables["Chest_spawn_ratio"]) ? 0.0f : float.Parse((string)variables["Chest_spawn_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        None_spawn_ratio = IsNullStringObject(variables["None_spawn_ratio"]) ? 0.0f : float.Parse((string)variables["None_spawn_ratio"], System.Globalization.CultureInfo.InvariantCulture);

		// A non-numeric id throws FormatException here, after every field is already set but
		// before the record is registered.
		CTables.dungeonFloorTable.Add(System.Convert.ToInt32(id), this);
        variables = null;
    }
}
