/*
 * Reads a gacha row's id and gold value, both required integers, and registers it in
 * CTables.cardNormalGachaTables by id.
 */
using UnityEngine;

public class CCardNormalGachaTable : CTable
{
    public int id;
    public int gold;

    public CCardNormalGachaTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        gold = System.Convert.ToInt32(variables["gold"]);

        CTables.cardNormalGachaTables.Add(id, this);
        variables = null;
    }
}
