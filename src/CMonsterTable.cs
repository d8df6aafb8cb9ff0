/*
 * Parses one monster row into stats, up to three skills with their ratios, extra attack ratios,
 * optional speech lines, rewards and display values, and registers it in CTables.monsTertables
 * under id. Integer columns use Convert.ToInt32, while float columns are cast to string and parsed
 * with the invariant culture, so the decimal separator is always '.'.
 */
using UnityEngine;
using System;

public class CMonsterTable : CTable
{
    public int id;
	public string Name;
	public int grade;
	public int Type;
	public int race;
	public int atk;
	public int dps;
	public int spd;
	public int con;
	public int Normal_attack;
	public int Skill1;
	public float Skill1_ratio;
	public int Skill2;
	public float Skill2_ratio;
	public int Skill3;
	public float Skill3_ratio;
	public float Attack2_ratio;
	public float Attack3_ratio;
	public string Speech1;
	public string Speech2;
	public string Speech3;
	public int Get_EXP;
	public int Get_Power;
	public int hp_convert_multiful;
	public string monster_resource_num;
	public float shadow_size;

	public CMonsterTable(){}

    public override void InsertTableData(string xmlData)
    {
        //초기화
        base.InsertTableData(xmlData);

        id = Convert.ToInt32(variables["id"]);
		Name = Convert.ToString(variables["Name"]);		
		grade = Convert.ToInt32(variables["grade"]);		
		Type = Convert.ToInt32(variables["Type"]);
		race = Convert.ToInt32(variables["race"]);

		atk = Convert.ToInt32(variables["atk"]);
		dps = Convert.ToInt32(variables["dps"]);
		spd = Convert.ToInt32(variables["spd"]);
		con = Convert.ToInt32(variables["con"]);

		Normal_attack = Convert.ToInt32(variables["Normal_attack"]);		
		// An IsNullStringObject cell gives skill 0, but its ratio on the next line is still
		// parsed, so the ratio cell must hold numeric text even for a monster without that skill.
		Skill1 = !IsNullStringObject(variables["Skill1"]) ? Convert.ToInt32(variables["Skill1"]) : 0;
		// The (string) cast requires the stored value to be a string object; any other type throws
		// InvalidCastException before parsing.
		Skill1_ratio = float.Parse((string)variables["Skill1_ratio"], System.Globalization.CultureInfo.InvariantCulture);
		Skill2 = !IsNullStringObject(variables["Skill2"]) ? Convert.ToInt32(variables["Skill2"]) : 0;
		Skill2_ratio = float.Parse((string)variables["Skill2_ratio"], System.Globalization.CultureInfo.InvariantCulture);
		Skill3 = !IsNullStringObject(variables["Skill3"]) ? Convert.ToInt32(variables["Skill3"]) : 0;
		Skill3_ratio = float.Parse((string)variables["Skill3_ratio"], System.Globalization.CultureInfo.InvariantCulture);
		Attack2_ratio = float.Parse((string)variables["Attack2_ratio"], System.Globalization.CultureInfo.InvariantCulture);
		Attack3_ratio = float.Parse((string)variables["Attack3_ratio"], System.Globalization.CultureInfo.InvariantCulture);
		// Speech cells for which IsNullStringObject is true become string.Empty, so these fields
		// are never null from such cells.
		Speech1 = !IsNullStringObject(variables["Speech1"]) ? Convert.ToString(variables["Speech1"]) : string.Empty;
		Speech2 = !IsNullStringObject(variables["Speech2"]) ? Convert.ToString(variables["Speech2"]) : string.Empty;
		Speech3 = !IsNullStringObject(variables["Speech3"]) ? Convert.ToString(variables["Speech3"]) : string.Empty;		

		Get_EXP = Convert.ToInt32(variables["Get_EXP"]);		
		Get_Power = Convert.ToInt32(variables["Get_Power"]);		
		hp_convert_multiful = Convert.ToInt32(variables["hp_convert_multiful"]);		
		monster_resource_num = Convert.ToString(variables["monster_resource_num"]);	
		shadow_size = float.Parse((string)variables["shadow_size"], System.Globalization.CultureInfo.InvariantCulture);

		// Added only after every field is set; a duplicate id throws and leaves this row out.
		CTables.monsTertables.Add(id, this);

		variables = null;
    }
}
