/*
 * Builds one card definition from a parsed row: integer stats and switches, optional skill and
 * quest ids, story text, attack ratios, speech lines and resource strings. After the base call
 * each column is read from variables, the object is stored in CTables.cardtables under its id, and
 * variables is dropped. Integer columns go through Convert.ToInt32, which throws FormatException
 * on non-numeric text; only Skill_id and Quest_id are checked with IsNullStringObject first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CCardTable : CTable
{
	public int id;
	public string Name;
	public int grade_id;
	public int atk;
	public int dps;
	public int spd;
	public int con;
	public int Skill_id;
	public int mix_on_off;
	public int Gacha_on_off;
	public int Treasure_on_off;
	public int Hunting_on_off;
	public int Superboss_on_off;
	public int Deal_on_off;
	public int Quest_id;
	public string Start_story;
	/// <summary>
	/// Created with the object so InsertTableData can append to it; holds each '/'-separated part
	/// of the End_story column.
	/// </summary>
	public List<string> End_story = new List<string> ();
	public string Final_story;
	public string Card_History;
	public int Normal_attack;
	public float Attack2_ratio;
	public float Attack3_ratio;
	public float Skill_Cast_ratio;
	public string Speech1;
	public string Speech2;
	public string Speech3;
	// 이미지번호0 이미지번호1 이미지번호2 이미지번호3
	public string card_resource_num0;
    public string card_resource_num1;
    public string card_resource_num2;
    public string card_resource_num3;

    public CCardTable() { }

    public override void InsertTableData(string xmlData)
    {
        //초기화
        base.InsertTableData(xmlData);
				
		id = Convert.ToInt32(variables["id"]);
		Name = Convert.ToString(variables["Name"]);		
		grade_id = Convert.ToInt32(variables["grade_id"]);		
		atk = Convert.ToInt32(variables["atk"]);		
		dps = Convert.ToInt32(variables["dps"]);		
		spd = Convert.ToInt32(variables["spd"]);		
		con = Convert.ToInt32(variables["con"]);		
		// When IsNullStringObject is true for the cell, the card gets skill 0 and no conversion is
		// attempted.
		Skill_id = !IsNullStringObject(variables["Skill_id"]) ? Convert.ToInt32(variables["Skill_id"]) : 0;
		mix_on_off = Convert.ToInt32(variables["mix_on_off"]);
		Gacha_on_off = Convert.ToInt32(variables["Gacha_on_off"]);
		Treasure_on_off = Convert.ToInt32(variables["Treasure_on_off"]);
		Hunting_on_off = Convert.ToInt32(variables["Hunting_on_off"]);
		Superboss_on_off = Convert.ToInt32(variables["Superboss_on_off"]);
		Deal_on_off = Convert.ToInt32(variables["Deal_on_off"]);
		Quest_id = !IsNullStringObject(variables["Quest_id"]) ? Convert.ToInt32(variables["Quest_id"]) : 0;
		Start_story = Convert.ToString(variables["Start_story"]);
		// Split keeps empty parts: "a/b" gives two entries, "a//b" gives three with an empty
		// middle one, and an empty column gives one empty entry.
		string[] temp = Convert.ToString(variables["End_story"]).Split ('/');
		for(int i = 0; i < temp.Length; ++i)
		{
			End_story.Add(temp[i]);
		}
		Final_story = Convert.ToString(variables["Final_story"]);
		Card_History = Convert.ToString(variables["Card_History"]);

		Normal_attack = Convert.ToInt32(variables["Normal_attack"]);		
		// The ratio columns must be numeric; they are parsed with the invariant culture.
		Attack2_ratio = float.Parse((string)variables["Attack2_ratio"], System.Globalization.CultureInfo.InvariantCulture);
		Attack3_ratio = float.Parse((string)variables["Attack3_ratio"], System.Globalization.CultureInfo.InvariantCulture);
		Skill_Cast_ratio = float.Parse((string)variables["Skill_Cast_ratio"], System.Globalization.CultureInfo.InvariantCulture);

        Speech1 = Convert.ToString(variables["Speech1"]);		
		Speech2 = Convert.ToString(variables["Speech2"]);		
		Speech3 = Convert.ToString(variables["Speech3"]);

        card_resource_num0 = Convert.ToString(variables["card_resource_num0"]);
        card_resource_num1 = Convert.ToString(variables["card_resource_num1"]);
        card_resource_num2 = Convert.ToString(variables["card_resource_num2"]);
        card_resource_num3 = Convert.ToString(variables["card_resource_num3"]);		
		
		// Registered before variables is cleared; a second row with the same id makes
		// Dictionary.Add throw.
		CTables.cardtables.Add(id, this);
		
		variables = null;
    }
}
