/*
 * Parses one player level row and registers it in CTables.userGrowthtables keyed by Lv, so each
 * level can appear only once.
 */
using System;
using UnityEngine;

public class CUserGrowthTable : CTable
{
	public int Lv;
	public double Need_Power;
	public int Max_Card_count;
	public int Max_Fcard_count;
	public int Max_Pannel_count;
	public int Friend_count;
	public int Max_sell_card_count;
	public int Lv_UP_Bonus;

    public CUserGrowthTable(){}

    public override void InsertTableData(string xmlData)
    {
        //초기화
        base.InsertTableData(xmlData);

        Lv = Convert.ToInt32(variables["Lv"]);
		// Need_Power is a double parsed from the value's text with the current culture, unlike the
		// invariant-culture float columns in the card and monster tables.
		Need_Power = System.Double.Parse(variables["Need_Power"].ToString());
		Max_Card_count = Convert.ToInt32(variables["Max_Card_count"]);
		Max_Fcard_count = Convert.ToInt32(variables["Max_Fcard_count"]);
		Max_Pannel_count = Convert.ToInt32(variables["Max_Pannel_count"]);
		Friend_count = Convert.ToInt32(variables["Friend_count"]);
		Max_sell_card_count = Convert.ToInt32(variables["Max_sell_card_count"]);
		Lv_UP_Bonus = Convert.ToInt32(variables["Lv_UP_Bonus"]);		

		CTables.userGrowthtables.Add(Lv, this);

		variables = null;
    }
}
