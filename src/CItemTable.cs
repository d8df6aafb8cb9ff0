/*
 * Parses one item row: id, name and item_type are converted directly, while skill, both effects
 * and both prices fall back to 0 when IsNullStringObject is true for their cell. The finished row
 * goes into CTables.itemsTables keyed by id.
 */
using UnityEngine;
using System;

public class CItemTable : CTable
{
    public int id;
	public string name;
	public int item_type;
	public int skill;
	public int item_effect_1;
	public int item_effect_2;
	public int item_pay_gold;
	public int item_pay_star;

    public CItemTable(){}

    public override void InsertTableData(string xmlData)
    {
        //초기화
        base.InsertTableData(xmlData);

        id = Convert.ToInt32(variables["id"]);
		name = Convert.ToString(variables["name"]);
		item_type = Convert.ToInt32(variables["item_type"]);
        // Each guarded column is converted only when IsNullStringObject is false, so an item with
        // no skill, effect or price stores 0 there instead of failing.
        skill = !IsNullStringObject(variables["skill"]) ? Convert.ToInt32(variables["skill"]) : 0;
        item_effect_1 = !IsNullStringObject(variables["item_effect_1"]) ? Convert.ToInt32(variables["item_effect_1"]) : 0;
		item_effect_2 = !IsNullStringObject(variables["item_effect_2"]) ? Convert.ToInt32(variables["item_effect_2"]) : 0;

        item_pay_gold = !IsNullStringObject(variables["item_pay_gold"]) ? Convert.ToInt32(variables["item_pay_gold"]) : 0;
        item_pay_star = !IsNullStringObject(variables["item_pay_star"]) ? Convert.ToInt32(variables["item_pay_star"]) : 0;

        CTables.itemsTables.Add(id, this);

        variables = null;
    }
}
