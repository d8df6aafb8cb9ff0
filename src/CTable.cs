/*
 * Base class for every table row. InsertTableData splits an '@'-delimited string into column name
 * and value pairs held in variables. Subclasses read those pairs, then set variables to null, so
 * each instance is filled once.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTable
{
    protected Dictionary<string, object> variables = new Dictionary<string, object>(10);

    public CTable()
    {
    }

    public virtual void InsertTableData(string xmlData)
    {
        string[] temptable = xmlData.ToString().Split('@');

        // Items alternate between name and value. For example, "id@3@Name@Fire@" splits to id, 3,
        // Name, Fire, "", and the loop bound Length - 1 skips the trailing empty item.
        for (int i = 0; i < temptable.Length - 1; i += 2)
        {
            // A repeated column name is logged first, and Add then throws ArgumentException.
            if (variables.ContainsKey(temptable[i]))
            {
                Debug.Log("------- table key : " + temptable[i]);
            }
            variables.Add(temptable[i], temptable[i + 1]);
        }
    }

    public virtual bool IsNullStringObject(object obj)
    {
        // Only the exact, case-sensitive text "null" counts. "NULL" and an empty cell do not.
        if (obj.ToString().Equals("null"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
