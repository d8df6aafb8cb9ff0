/*
 * Turns one drop row into a record and registers it in CTables.dropTable. The record holds gold
 * and star ranges, per-category ratios, card-grade ratios, up to three specified card ids and ten
 * panel-level ratios. Card-album and quest rows look records up in that dictionary by id, so this
 * table must be loaded before them. The values are stored as read: nothing here checks that ratios
 * sum to any total or that a minimum is not above its maximum.
 */
using UnityEngine;

public class CDropTable : CTable
{
    public int id;
    public string name;
    /// <summary>
    /// Per-category ratios kept as floats exactly as parsed. A value such as "0.35" becomes 0.35f,
    /// and no scaling is applied.
    /// </summary>
    public float Gold_ratio;
    public float star_ratio;
    public float card_ratio;
    public float Pannel_ratio;
    /// <summary>
    /// Range bounds kept as two separate integers. This code does not compare min with max.
    /// </summary>
    public int min_gold_drop;
    public int max_gold_drop;
    public int min_star_drop;
    public int max_star_drop;
    /// <summary>
    /// One ratio per card-grade code. The letter codes are used as they stand in the column names.
    /// </summary>
    public float N_card_ratio;
    public float SN_card_ratio;
    public float E_card_ratio;
    public float SE_card_ratio;
    public float M_card_ratio;
    public float SM_card_ratio;
    public float Specified_card_ratio;
    /// <summary>
    /// Plain card ids, 0 when the column holds "null". No lookup against a card table is done here,
    /// so an unknown id is not caught at load time.
    /// </summary>
    public int Specified_card_id1;
    public int Specified_card_id2;
    public int Specified_card_id3;
    /// <summary>
    /// Ten panel ratios, Lv0 through Lv9, each read from the column whose name matches the field.
    /// </summary>
    public float Lv0_pannel_ratio;
    public float Lv1_pannel_ratio;
    public float Lv2_pannel_ratio;
    public float Lv3_pannel_ratio;
    public float Lv4_pannel_ratio;
    public float Lv5_pannel_ratio;
    public float Lv6_pannel_ratio;
    public float Lv7_pannel_ratio;
    public float Lv8_pannel_ratio;
    public float Lv9_pannel_ratio;

    public CDropTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        name = System.Convert.ToString(variables["name"]);
        // Convert.ToSingle reads the string with the invariant culture and throws on "null", so
        // every ratio column must hold a number.
        Gold_ratio = System.Convert.ToSingle(variables["Gold_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        star_ratio = System.Convert.ToSingle(variables["star_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        card_ratio = System.Convert.ToSingle(variables["card_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Pannel_ratio = System.Convert.ToSingle(variables["Pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        // The integer columns are read with Convert.ToInt32. Like the ratios, they throw on
        // "null", and they also throw on a decimal value such as "1.5".
        min_gold_drop = System.Convert.ToInt32(variables["min_gold_drop"]);
        max_gold_drop = System.Convert.ToInt32(variables["max_gold_drop"]);
        min_star_drop = System.Convert.ToInt32(variables["min_star_drop"]);
        max_star_drop = System.Convert.ToInt32(variables["max_star_drop"]);
        N_card_ratio = System.Convert.ToSingle(variables["N_card_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        SN_card_ratio = System.Convert.ToSingle(variables["SN_card_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        E_card_ratio = System.Convert.ToSingle(variables["E_card_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        SE_card_ratio = System.Convert.ToSingle(variables["SE_card_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        M_card_ratio = System.Convert.ToSingle(variables["M_card_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        SM_card_ratio = System.Convert.ToSingle(variables["SM_card_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Specified_card_ratio = System.Convert.ToSingle(variables["Specified_card_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        // Only these three id columns accept "null", which stores 0. Every other column in this
        // row must hold a value.
        Specified_card_id1 = IsNullStringObject(variables["Specified_card_id1"]) ? 0 : System.Convert.ToInt32(variables["Specified_card_id1"]);
        Specified_card_id2 = IsNullStringObject(variables["Specified_card_id2"]) ? 0 : System.Convert.ToInt32(variables["Specified_card_id2"]);
        Specified_card_id3 = IsNullStringObject(variables["Specified_card_id3"]) ? 0 : System.Convert.ToInt32(variables["Specified_card_id3"]);
        Lv0_pannel_ratio = System.Convert.ToSingle(variables["Lv0_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Lv1_pannel_ratio = System.Convert.ToSingle(variables["Lv1_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Lv2_pannel_ratio = System.Convert.ToSingle(variables["Lv2_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Lv3_pannel_ratio = System.Convert.ToSingle(variables["Lv3_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Lv4_pannel_ratio = System.Convert.ToSingle(variables["Lv4_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Lv5_pannel_ratio = System.Convert.ToSingle(variables["Lv5_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Lv6_pannel_ratio = System.Convert.ToSingle(variables["Lv6_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Lv7_pannel_ratio = System.Convert.ToSingle(variables["Lv7_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Lv8_pannel_ratio = System.Convert.ToSingle(variables["Lv8_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);
        Lv9_pannel_ratio = System.Convert.ToSingle(variables["Lv9_pannel_ratio"], System.Globalization.CultureInfo.InvariantCulture);

        // Registration comes last, so a row that fails to parse is never added. A repeated id
        // throws ArgumentException and leaves variables set.
        CTables.dropTable.Add(id, this);
        variables = null;
    }
}
