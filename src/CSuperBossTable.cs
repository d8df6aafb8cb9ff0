/*
 * Parses one super boss row into stats, three optional skills with ratios, attack ratios, speech
 * text, an optional drop id and display values, then stores it in CTables.superBossTables under
 * id. Only the skill ids and drop_id fall back to 0; every other integer column goes straight
 * through Convert.ToInt32 and each ratio through float.Parse.
 */
using UnityEngine;
using System;
using System.Globalization;

public class CSuperBossTable : CTable
{
    public int id;
	public string Name;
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
	public int drop_id;
	public int hp_convert_multiful;
	public string monster_resource_num;
	public float shadow_size;

	public CSuperBossTable(){}

    public override void InsertTableData(string xmlData)
    {
        //초기화
        base.InsertTableData(xmlData);

        id = Convert.ToInt32(variables["id"]);
		Name = Convert.ToString(variables["Name"]);		
		race = Convert.ToInt32(variables["race"]);		
		atk = Convert.ToInt32(variables["atk"]);		
		dps = Convert.ToInt32(variables["dps"]);		
		spd = Convert.ToInt32(variables["spd"]);		
		con = Convert.ToInt32(variables["con"]);
		Normal_attack = Convert.ToInt32(variables["Normal_attack"]);		
		// An IsNullStringObject cell makes Skill1 0, yet Skill1_ratio below is parsed regardless
		// and must still be numeric text.
		Skill1 = !IsNullStringObject(variables["Skill1"]) ? Convert.ToInt32(variables["Skill1"]) : 0;
		// float.Parse uses the invariant culture, so "0.5" reads the same on every device.
		Skill1_ratio = float.Parse((string)variables["Skill1_ratio"], CultureInfo.InvariantCulture);
		Skill2 = !IsNullStringObject(variables["Skill2"]) ? Convert.ToInt32(variables["Skill2"]) : 0;
		Skill2_ratio = float.Parse((string)variables["Skill2_ratio"], CultureInfo.InvariantCulture);
		Skill3 = !IsNullStringObject(variables["Skill3"]) ? Convert.ToInt32(variables["Skill3"]) : 0;
		Skill3_ratio = float.Parse((string)variables["Skill3_ratio"], CultureInfo.InvariantCulture);
		Attack2_ratio = float.Parse((string)variables["Attack2_ratio"], CultureInfo.InvariantCulture);
		Attack3_ratio = float.Parse((string)variables["Attack3_ratio"], CultureInfo.InvariantCulture);
		// Speech columns are not guarded here, unlike in CMonsterTable; their raw value goes
		// through Convert.ToString.
		Speech1 = Convert.ToString(variables["Speech1"]);		
		Speech2 = Convert.ToString(variables["Speech2"]);		
		Speech3 = Convert.ToString(variables["Speech3"]);		
		// drop_id is 0 when IsNullStringObject is true for its cell.
		drop_id = !IsNullStringObject(variables["drop_id"]) ? Convert.ToInt32(variables["drop_id"]) : 0;
		hp_convert_multiful = Convert.ToInt32(variables["hp_convert_multiful"]);		
		monster_resource_num = Convert.ToString(variables["monster_resource_num"]);		
		shadow_size = float.Parse((string)variables["shadow_size"], CultureInfo.InvariantCulture);

		// A second row with the same id makes Dictionary.Add throw.
		CTables.superBossTables.Add(id, this);

		variables = null;
    }
}
