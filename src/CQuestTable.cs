/*
 * Reads one quest row and stores it in CTables.questTable by id. The row has two start conditions,
 * an end condition with id, value and ratio, replay flags, open and close values, and rewards. The
 * rewards are a drop record, three item records with counts, and a power amount. Drop and item ids
 * are resolved through CTables.dropTable and CTables.itemsTables, so both must be filled before
 * quests load. Most optional columns turn "null" into 0, false, null or an empty string.
 */
using UnityEngine;

public class CQuestTable : CTable
{
    public int id;
    public string name;
    /// <summary>
    /// Only the first start condition and its value are required. The second pair falls back to 0.
    /// </summary>
    public int Start_condition1;
    public int Start_condition1_value;
    public int Start_condition2;
    public int Start_condition2_value;
    public int Get_quest_type;
    public int End_condition;
    public int End_condition_id;
    public int End_condition_value;
    public float End_condition_ratio;
    public bool Replay;
    public bool replay_delay;
    public int open_date;
    public int Close_date;
    public CDropTable Drop_id;
    public CItemTable Quest_reward_item1_id;
    public int item1_count;
    public CItemTable Quest_reward_item2_id;
    public int item2_count;
    public CItemTable Quest_reward_item3_id;
    public int item3_count;
    public int get_power;
    public int Enter_dungeon_id;
    public string comment_index;
    public string comment;

    public CQuestTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        name = System.Convert.ToString(variables["name"]);
        Start_condition1 = System.Convert.ToInt32(variables["Start_condition1"]);
        Start_condition1_value = System.Convert.ToInt32(variables["Start_condition1_value"]);
        Start_condition2 = IsNullStringObject(variables["Start_condition2"]) ? 0 : System.Convert.ToInt32(variables["Start_condition2"]);
        Start_condition2_value = IsNullStringObject(variables["Start_condition2_value"]) ? 0 : System.Convert.ToInt32(variables["Start_condition2_value"]);
        // Several column names differ in case from their fields, such as "get_quest_type",
        // "end_condition" and "drop_id". The dictionary's default comparer is case-sensitive, so
        // the row must use exactly these spellings.
        Get_quest_type = System.Convert.ToInt32(variables["get_quest_type"]);
        End_condition = IsNullStringObject(variables["end_condition"]) ? 0 : System.Convert.ToInt32(variables["end_condition"]);
        End_condition_id = IsNullStringObject(variables["end_condition_id"]) ? 0 : System.Convert.ToInt32(variables["end_condition_id"]);
        End_condition_value = IsNullStringObject(variables["end_condition_value"]) ? 0 : System.Convert.ToInt32(variables["end_condition_value"]);
        End_condition_ratio = IsNullStringObject(variables["end_condition_ratio"]) ? 0.0f : float.Parse((string)variables["end_condition_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        // Nonzero means true, so "1" sets Replay and "null" gives false.
        Replay = IsNullStringObject(variables["replay"]) ? false : System.Convert.ToBoolean(System.Convert.ToInt32(variables["replay"]));
        replay_delay = IsNullStringObject(variables["replay_delay"]) ? false : System.Convert.ToBoolean(System.Convert.ToInt32(variables["replay_delay"]));
        // Stored as plain integers and not interpreted here. "null" gives 0.
        open_date = IsNullStringObject(variables["open_date"]) ? 0 : System.Convert.ToInt32(variables["open_date"]);
        Close_date = IsNullStringObject(variables["Close_date"]) ? 0 : System.Convert.ToInt32(variables["Close_date"]);
        // "null" leaves these references null. Other values must already exist in the target
        // dictionary, or the indexer throws KeyNotFoundException.
        Drop_id = IsNullStringObject(variables["drop_id"]) ? null : CTables.dropTable[System.Convert.ToInt32(variables["drop_id"])];
        Quest_reward_item1_id = IsNullStringObject(variables["Quest_reward_item1_id"]) ? null : CTables.itemsTables[System.Convert.ToInt32(variables["Quest_reward_item1_id"])];
        item1_count = IsNullStringObject(variables["item1_count"]) ? 0 : System.Convert.ToInt32(variables["item1_count"]);
        Quest_reward_item2_id = IsNullStringObject(variables["Quest_reward_item2_id"]) ? null : CTables.itemsTables[System.Convert.ToInt32(variables["Quest_reward_item2_id"])];
        item2_count = IsNullStringObject(variables["item2_count"]) ? 0 : System.Convert.ToInt32(variables["item2_count"]);
        Quest_reward_item3_id = IsNullStringObject(variables["Quest_reward_item3_id"]) ? null : CTables.itemsTables[System.Convert.ToInt32(variables["Quest_reward_item3_id"])];
        item3_count = IsNullStringObject(variables["item3_count"]) ? 0 : System.Convert.ToInt32(variables["item3_count"]);
        get_power = IsNullStringObject(variables["get_power"]) ? 0 : System.Convert.ToInt32(variables["get_power"]);
        Enter_dungeon_id = IsNullStringObject(variables["Enter_dungeon_id"]) ? 0 : System.Convert.ToInt32(variables["Enter_dungeon_id"]);
        // comment_index has no "null" check and keeps "null" as text, whereas comment turns "null"
        // into string.Empty.
        comment_index = System.Convert.ToString(variables["comment_index"]);
        comment = IsNullStringObject(variables["comment"]) ? string.Empty : System.Convert.ToString(variables["comment"]);

        CTables.questTable.Add(id, this);
        variables = null;
    }
}
