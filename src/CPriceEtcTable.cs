/*
 * Parses one price row whose gold and tear prices and sales fall back to 0 when IsNullStringObject
 * is true, and registers it in CTables.priceEtcTable under its name column rather than its id.
 */
using System;
using UnityEngine;


public class CPriceEtcTable : CTable
{
	public int id;
	public string name;

	public int Gold_Price;
	public int Gold_Sale;
	
	public int Tear_Price;
	public int Tear_Sale;

	public string Comment;

    public CPriceEtcTable() { }

    public override void InsertTableData(string xmlData)
    {
        //초기화
        base.InsertTableData(xmlData);

        id = Convert.ToInt32(variables["id"]);
        name = Convert.ToString(variables["name"]);		

		Gold_Price = !IsNullStringObject(variables["Gold_Price"]) ? Convert.ToInt32(variables["Gold_Price"]) : 0;
		Gold_Sale = !IsNullStringObject(variables["Gold_Sale"]) ? Convert.ToInt32(variables["Gold_Sale"]) : 0;

		Tear_Price = !IsNullStringObject(variables["Tear_Price"]) ? Convert.ToInt32(variables["Tear_Price"]) : 0;
		Tear_Sale = !IsNullStringObject(variables["Tear_Sale"]) ? Convert.ToInt32(variables["Tear_Sale"]) : 0;
		Comment = Convert.ToString(variables["Comment"]);		

		// Keyed by name, so lookups use the name string, and two rows sharing a name make Add
		// throw even when their ids differ.
		CTables.priceEtcTable.Add(name, this);

		variables = null;
    }
}
