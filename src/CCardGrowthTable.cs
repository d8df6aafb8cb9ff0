/*
 * Turns one growth row into level, EXP and bonus_point and registers it in
 * CTables.cardGrowthTables under its level, so each level may appear only once.
 */
using System;
using UnityEngine;

public class CCardGrowthTable : CTable
{
	public int level;
	public int EXP;
	public int bonus_point;
	
    public CCardGrowthTable() { }

    public override void InsertTableData(string xmlData)
    {
        //초기화
        base.InsertTableData(xmlData);
		level = Convert.ToInt32(variables["level"]);
		EXP = Convert.ToInt32(variables["EXP"]);
		bonus_point = Convert.ToInt32(variables["bonus_point"]);
	
		CTables.cardGrowthTables.Add(level, this);

		variables = null;
    }	
}
