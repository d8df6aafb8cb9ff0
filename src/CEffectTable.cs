/*
 * Reads one effect row into numeric fields and registers it in CTables.effectTables. CSkillTable
 * looks up its Skill_effect there, so effects must load before skills.
 */
using UnityEngine;

public class CEffectTable : CTable
{
    public int id;
    /// <summary>
    /// Filled from the "Name" column. Several fields here read columns whose names differ from the
    /// field name, such as Effect_dura_type from "Effect_duration_type" and Effect_hit_res_num from
    /// "Effect_hit_resource_num".
    /// </summary>
    public string name;
    public int Effect_type;
    public float Effect_value;
    public int Effect_value_type1;
    public int Effect_value_type2;
    public int Effect_dura_type;
    public int Effect_dura_time;
    public int Effect_hit_res_num;

    public CEffectTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        name = System.Convert.ToString(variables["Name"]);
        Effect_type = System.Convert.ToInt32(variables["Effect_type"]);
        // Parses the text with the invariant culture, so a decimal such as "1.5" is read with a dot
        // separator.
        Effect_value = IsNullStringObject(variables["Effect_value"]) ? 0.0f : float.Parse(variables["Effect_value"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
        Effect_value_type1 = IsNullStringObject(variables["Effect_value_type1"]) ? 0 : System.Convert.ToInt32(variables["Effect_value_type1"]);
        Effect_value_type2 = IsNullStringObject(variables["Effect_value_type2"]) ? 0 : System.Convert.ToInt32(variables["Effect_value_type2"]);
        // A required column with no "null" check. The duration time and hit-resource number below
        // it fall back to 0 on "null".
        Effect_dura_type = System.Convert.ToInt32(variables["Effect_duration_type"]);
        Effect_dura_time = IsNullStringObject(variables["Effect_duration_time"]) ? 0 : System.Convert.ToInt32(variables["Effect_duration_time"]);
        Effect_hit_res_num = IsNullStringObject(variables["Effect_hit_resource_num"]) ? 0 : System.Convert.ToInt32(variables["Effect_hit_resource_num"]);
        
        CTables.effectTables.Add(id, this);
        variables = null;
    }
}
