/*
 * Reads one card-grade row into integer fields and registers it in CTables.cardGradTables by id.
 * None of the columns is checked for "null", so every one must hold an integer. Otherwise
 * Convert.ToInt32 throws FormatException.
 */
using UnityEngine;


public class CCardGradTable : CTable
{
    public int id;
    public string Name;
    
    public int Min_Level;
    public int Max_level;
    public int Buff_amount;

    public int Mix_point;

    public int get_power;


    public int get_exp;


    public int price;

    public CCardGradTable()
    {
    }

    public override void InsertTableData(string xmlData)
    {
        base.InsertTableData(xmlData);

        id = System.Convert.ToInt32(variables["id"]);
        Name = System.Convert.ToString(variables["Name"]);
        Min_Level = System.Convert.ToInt32(variables["Min_Level"]);
        Max_level = System.Convert.ToInt32(variables["Max_level"]);
        Buff_amount = System.Convert.ToInt32(variables["Buff_amount"]);
        
        Mix_point = System.Convert.ToInt32(variables["Mix_point"]);

        get_power = System.Convert.ToInt32(variables["get_power"]);
        
        get_exp = System.Convert.ToInt32(variables["get_exp"]);
        

        price = System.Convert.ToInt32(variables["price"]);

        // The record is registered only after every column parses. A repeated id throws
        // ArgumentException.
        CTables.cardGradTables.Add(id, this);
        variables = null;
    }
}
