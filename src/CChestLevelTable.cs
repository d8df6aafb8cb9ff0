/*
 * Reads one chest-level row into integer and string fields and registers it in
 * CTables.chestLevelTables by id.
 */
using UnityEngine;

public class CChestLevelTable : CTable
{
    public int id;
    public string name;
    public int grade;
    public int Chest_lv;
    public int drop_id;

    public CChestLevelTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        name = System.Convert.ToString(variables["name"]);
        grade = System.Convert.ToInt32(variables["grade"]);
        Chest_lv = System.Convert.ToInt32(variables["Chest_lv"]);
        // Unlike the columns above, drop_id may be "null", which stores 0. The id is kept as a
        // number and is not resolved to a CDropTable.
        drop_id = IsNullStringObject(variables["drop_id"]) ? 0 : System.Convert.ToInt32(variables["drop_id"]);

        CTables.chestLevelTables.Add(id, this);
        variables = null;
    }
}
