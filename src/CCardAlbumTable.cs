/*
 * Builds one card-album record from a row. Up to six collected-card slots go into a dictionary of
 * card id to count. Drop and item ids are resolved to objects already stored in CTables. The drop
 * and item tables must be loaded before this one, or those lookups throw KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CCardAlbumTable : CTable
{
    public int id;
    public string Name;
    /// <summary>
    /// Maps each collected card id to the count read from its "_inchant" column; only slots with a
    /// nonzero id are kept.
    /// </summary>
    public Dictionary<int, int> Collect_Card_List = new Dictionary<int, int>();
    public CDropTable Collect_drop_id;
    public CItemTable Collect_item1_id;
    public int item1_count;
    public CItemTable Collect_item2_id;
    public int item2_count;
    public CItemTable Collect_item3_id;
    public int item3_count;
    public string comment;

    /// <summary>
    /// Reused for every generated column name; it is emptied with Remove before each new name is
    /// appended.
    /// </summary>
    private StringBuilder builder = new StringBuilder(50);

    public CCardAlbumTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        Collect_Card_List.Clear();

        id = System.Convert.ToInt32(variables["id"]);
        Name = System.Convert.ToString(variables["Name"]);

        int card_id = 0;
        int card_count = 0;
        // Slots 1 to 6 map to column pairs such as "Collect_card3_id" and "Collect_card3_inchant".
        // A "null" in either column reads as 0.
        for (int i = 1; i <= 6; i++)
        {
            builder.Remove(0, builder.Length);
            builder.Append("Collect_card");
            builder.Append(i);
            builder.Append("_id");
            card_id = IsNullStringObject(variables[builder.ToString()]) ? 0 : System.Convert.ToInt32(variables[builder.ToString()]);


            builder.Remove(0, builder.Length);
            builder.Append("Collect_card");
            builder.Append(i);
            builder.Append("_inchant");
            card_count = IsNullStringObject(variables[builder.ToString()]) ? 0 : System.Convert.ToInt32(variables[builder.ToString()]);

            // A slot whose id is "null" or 0 is skipped. Two slots with the same card id make Add
            // throw ArgumentException.
            if(card_id != 0)
            {
                Collect_Card_List.Add(card_id, card_count);
            }

            card_id = 0;
            card_count = 0;
        }

        // "null" leaves the reference null. Any other value must be a key already present in the
        // target dictionary, or the indexer throws.
        Collect_drop_id = IsNullStringObject(variables["Collect_drop_id"]) ? null : CTables.dropTable[System.Convert.ToInt32(variables["Collect_drop_id"])];
        Collect_item1_id = IsNullStringObject(variables["Collect_item1_id"]) ? null : CTables.itemsTables[System.Convert.ToInt32(variables["Collect_item1_id"])];
        item1_count = IsNullStringObject(variables["item1_count"]) ? 0 : System.Convert.ToInt32(variables["item1_count"]);
        Collect_item2_id = IsNullStringObject(variables["Collect_item2_id"]) ? null : CTables.itemsTables[System.Convert.ToInt32(variables["Collect_item2_id"])];
        item2_count = IsNullStringObject(variables["item2_count"]) ? 0 : System.Convert.ToInt32(variables["item2_count"]);
        Collect_item3_id = IsNullStringObject(variables["Collect_item3_id"]) ? null : CTables.itemsTables[System.Convert.ToInt32(variables["Collect_item3_id"])];
        item3_count = IsNullStringObject(variables["item3_count"]) ? 0 : System.Convert.ToInt32(variables["item3_count"]);
        comment = IsNullStringObject(variables["comment"]) ? null : System.Convert.ToString(variables["comment"]);

        // A repeated album id makes Add throw, and variables is then left set.
        CTables.cardAlbumTables.Add(id, this);
        variables = null;
    }
}
