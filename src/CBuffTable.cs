/*
 * Turns one '@'-delimited row into a buff record. The base class fills the column dictionary, and
 * each column is then converted to a typed field. The finished object is registered in
 * CTables.buffTables under its id, and the dictionary is dropped. No column is checked for "null",
 * so every one must hold a value.
 */
using UnityEngine;

public class CBuffTable : CTable
{
    public int id;
	public string Name;

	public bool buff_purpose_card;
	public bool buff_purpose_pannel;

	public int Effect_type;
	public float Effect_value;
	public int Effect_value_type;

    public CBuffTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        Name = System.Convert.ToString(variables["Name"]);
        // The integer column is read as a flag: any nonzero value such as "1" or "2" gives true,
        // and "0" gives false.
        buff_purpose_card = System.Convert.ToBoolean(System.Convert.ToInt32(variables["buff_purpose_card"]));
        buff_purpose_pannel = System.Convert.ToBoolean(System.Convert.ToInt32(variables["buff_purpose_pannel"]));
        Effect_type = System.Convert.ToInt32(variables["Effect_type"]);
        Effect_value = float.Parse((string)variables["Effect_value"], System.Globalization.CultureInfo.InvariantCulture);
        Effect_value_type = System.Convert.ToInt32(variables["Effect_value_type"]);

        CTables.buffTables.Add(id, this);
        variables = null;
    }
}
