/*
 * Parses the single starting-player row: starting level, gold, star count, up to nine starting
 * cards, a panel, four item id and count pairs, and inventory and friend limits. It is registered
 * in CTables.usertables under the fixed key "usertable" rather than a column value.
 */
using System;
using UnityEngine;

public class CUserTable : CTable
{
	public int Start_lv;	
	public int Start_Gold;	
	public int Start_Star;
	public int Start_Card1_id;
	
	public int Start_Card2_id;
	public int Start_Card3_id;
	public int Start_Card4_id;
	public int Start_Card5_id;
	public int Start_Card6_id;
	public int Start_Card7_id;
	public int Start_Card8_id;
	public int Start_Card9_id;
	
	public int Start_Pannel_id;	
	
	public int Start_item1_id;	
	public int Start_item1_Count;	
	public int Start_item2_id;	
	public int Start_item2_Count;	
	public int Start_item3_id;	
	public int Start_item3_Count;	
	public int Start_item4_id;	
	public int Start_item4_Count;	
	
	public int Card_inv_count;	
	public int Pannel_inv_count;	
	public int Fcard_inv_count;	
	public int Friend_count;	
	public int Max_sell_card_count;	

    public CUserTable(){}

    public override void InsertTableData(string xmlData)
    {
        //초기화
        base.InsertTableData(xmlData);

        Start_lv = Convert.ToInt32(variables["Start_lv"]);
        Start_Gold = Convert.ToInt32(variables["Start_Gold"]);
        Start_Star = Convert.ToInt32(variables["Start_Star"]);
        // Card slots 1 and 2 are converted directly, so their cells must hold numbers; slots 3 to
        // 9 go through IsNullStringObject and store 0 instead.
        Start_Card1_id = Convert.ToInt32(variables["Start_Card1_id"]);
        Start_Card2_id = Convert.ToInt32(variables["Start_Card2_id"]);

        // A cell for which IsNullStringObject is true yields 0, so the row may list fewer than
        // nine starting cards.
        Start_Card3_id = !IsNullStringObject(variables["Start_Card3_id"]) ? Convert.ToInt32(variables["Start_Card3_id"]) : 0;
        Start_Card4_id = !IsNullStringObject(variables["Start_Card4_id"]) ? Convert.ToInt32(variables["Start_Card4_id"]) : 0;
        Start_Card5_id = !IsNullStringObject(variables["Start_Card5_id"]) ? Convert.ToInt32(variables["Start_Card5_id"]) : 0;
        Start_Card6_id = !IsNullStringObject(variables["Start_Card6_id"]) ? Convert.ToInt32(variables["Start_Card6_id"]) : 0;
        Start_Card7_id = !IsNullStringObject(variables["Start_Card7_id"]) ? Convert.ToInt32(variables["Start_Card7_id"]) : 0;
        Start_Card8_id = !IsNullStringObject(variables["Start_Card8_id"]) ? Convert.ToInt32(variables["Start_Card8_id"]) : 0;
        Start_Card9_id = !IsNullStringObject(variables["Start_Card9_id"]) ? Convert.ToInt32(variables["Start_Card9_id"]) : 0;

        Start_Pannel_id = Convert.ToInt32(variables["Start_Pannel_id"]);
		
		// Unlike the later card slots, all four item id and count pairs are converted directly; a
		// non-numeric cell makes Convert.ToInt32 throw FormatException.
		Start_item1_id = Convert.ToInt32(variables["Start_item1_id"]);
		Start_item1_Count = Convert.ToInt32(variables["Start_item1_Count"]);
		Start_item2_id = Convert.ToInt32(variables["Start_item2_id"]);
		Start_item2_Count = Convert.ToInt32(variables["Start_item2_Count"]);
		Start_item3_id = Convert.ToInt32(variables["Start_item3_id"]);
		Start_item3_Count = Convert.ToInt32(variables["Start_item3_Count"]);
		Start_item4_id = Convert.ToInt32(variables["Start_item4_id"]);
		Start_item4_Count = Convert.ToInt32(variables["Start_item4_Count"]);
		
		// Fcard_inv_count is read before Pannel_inv_count, the reverse of declaration order; each
		// goes to its own field, so the order has no effect.
		Card_inv_count = Convert.ToInt32(variables["Card_inv_count"]);
		Fcard_inv_count = Convert.ToInt32(variables["Fcard_inv_count"]);
		Pannel_inv_count = Convert.ToInt32(variables["Pannel_inv_count"]);
        Friend_count = Convert.ToInt32(variables["Friend_count"]);        
		Max_sell_card_count = Convert.ToInt32(variables["Max_sell_card_count"]);

		// The constant key means a second row in the file makes Dictionary.Add throw, so the user
		// table may contain at most one data row.
		CTables.usertables.Add("usertable" , this);

        variables = null;
    }
}
