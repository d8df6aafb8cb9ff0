/*
 * Reads one enchant row's four integer columns and stores the object in CTables.cardInchantTables
 * keyed by id; a repeated id makes Dictionary.Add throw.
 */
using System;
using UnityEngine;

public class CCardInchantTable : CTable
{
	public int id;
	public int Grade_id;
	public int Enchant_level;
	public int Level_price;
	
    public CCardInchantTable() { }

    public override void InsertTableData(string xmlData)
	{
		//초기화
		base.InsertTableData(xmlData);

		id = Convert.ToInt32(variables["id"]);
		Grade_id = Convert.ToInt32(variables["Grade_id"]);
		Enchant_level = Convert.ToInt32(variables["Enchant_level"]);
		Level_price = Convert.ToInt32(variables["Level_price"]);

		CTables.cardInchantTables.Add(id, this);

		variables = null;
    }
}
