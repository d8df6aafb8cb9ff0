/*
 * Reads one skill row, resolves its effect through CTables.effectTables and registers the record
 * in CTables.skillTables. Effects must be loaded first.
 */
using UnityEngine;

public class CSkillTable : CTable
{
    public int id;
    public string name;
    public CEffectTable Skill_effect;
    public int Lockon_type;
    public int Skill_area;
    public int Casting_resource_num;
    public int trace_resource_num;
    public string hit_resource_name;
    public int Predator_race;
    public float Race_Multiple;
    public string comment;

    public CSkillTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        name = System.Convert.ToString(variables["Name"]);
        // No "null" check: Skill_effect_id must hold an id present in effectTables, or the lookup
        // throws. Every loaded skill therefore has a non-null effect.
        Skill_effect = CTables.effectTables[System.Convert.ToInt32(variables["Skill_effect_id"])];
        Lockon_type = System.Convert.ToInt32(variables["Lockon_type"]);
        Skill_area = System.Convert.ToInt32(variables["Skill_area"]);
        // comment and hit_resource_name are read without a "null" check, so "null" is stored as
        // that text.
        comment = System.Convert.ToString(variables["comment"]);
        Casting_resource_num = IsNullStringObject(variables["Casting_resource_num"]) ? 0 : System.Convert.ToInt32(variables["Casting_resource_num"]);
        trace_resource_num = IsNullStringObject(variables["trace_resource_num"]) ? 0 : System.Convert.ToInt32(variables["trace_resource_num"]);
        Predator_race = System.Convert.ToInt32(variables["Predator_race"]);
        // A "null" multiplier defaults to 1.0f rather than the 0 the other optional numbers use.
        Race_Multiple = IsNullStringObject(variables["Race_Multiple"]) ? 1.0f : float.Parse((string)variables["Race_Multiple"], System.Globalization.CultureInfo.InvariantCulture);
        hit_resource_name = System.Convert.ToString(variables["hit_resource_name"]);

        CTables.skillTables.Add(id, this);
        variables = null;
    }
}
