/*
 * Reads one PvP reward row and registers it in CTables.pvpRewardTables. The row holds a condition
 * code with its value as raw text, gold and tear amounts, an optional card id and panel grade, and
 * three optional item id and count pairs. Item ids stay plain integers rather than CItemTable
 * references, so this table does not depend on the item table being loaded.
 */
using UnityEngine;

public class CPVPReward : CTable
{
    public int id;
    public string Name;
    public int Condition;
    public string Condition_Value;
    public int Gold;
    public int Tear;
    public int card_id;
    public int Pannel_grade;
    public int item1_id;
    public int item1_count;
    public int item2_id;
    public int item2_count;
    public int item3_id;
    public int item3_count;
    public string comment;

    public CPVPReward()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        Name = System.Convert.ToString(variables["Name"]);

        Condition = System.Convert.ToInt32(variables["Condition"]);
        // Kept as the raw string, with no parsing, so its content can be read according to
        // Condition elsewhere.
        Condition_Value = variables["Condition_Value"].ToString();

        // Gold and Tear are required integers. The card, panel and item columns after them accept
        // "null" as 0.
        Gold     = System.Convert.ToInt32(variables["Gold"]);
        Tear     = System.Convert.ToInt32(variables["Tear"]);
        card_id  = IsNullStringObject(variables["card_id"])  ? 0 : System.Convert.ToInt32(variables["card_id"]);
        Pannel_grade = IsNullStringObject(variables["Pannel_grade"])  ? 0 : System.Convert.ToInt32(variables["Pannel_grade"]);

        item1_id    = IsNullStringObject(variables["item1_id"])    ? 0 : System.Convert.ToInt32(variables["item1_id"]);
        item1_count = IsNullStringObject(variables["item1_count"]) ? 0 : System.Convert.ToInt32(variables["item1_count"]);
        item2_id    = IsNullStringObject(variables["item2_id"])    ? 0 : System.Convert.ToInt32(variables["item2_id"]);
        item2_count = IsNullStringObject(variables["item2_count"]) ? 0 : System.Convert.ToInt32(variables["item2_count"]);
        item3_id    = IsNullStringObject(variables["item3_id"])    ? 0 : System.Convert.ToInt32(variables["item3_id"]);
        item3_count = IsNullStringObject(variables["item3_count"]) ? 0 : System.Convert.ToInt32(variables["item3_count"]);

        // No "null" check here: a column holding "null" stores the four-letter text "null", not a
        // null reference.
        comment = System.Convert.ToString(variables["comment"]);

        CTables.pvpRewardTables.Add(id, this);
        variables = null;
    }
}
