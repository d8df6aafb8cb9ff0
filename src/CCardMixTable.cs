/*
 * Parses one mix row into an id, a minimum and maximum mix point and a price multiple, then
 * registers it in CTables.cardMixtables under id, where a duplicate id throws.
 */
using System;
using UnityEngine;
public class CCardMixTable : CTable
{
	public int id;

	public int Min_Mix_point;
	public int Max_Mix_point;
	public int Mix_price_multiple;

    public CCardMixTable() { }

    public override void InsertTableData(string xmlData)
    {
        //초기화
        base.InsertTableData(xmlData);

		id = Convert.ToInt32(variables["id"]);
		Min_Mix_point = Convert.ToInt32(variables["Min_Mix_point"]);
		Max_Mix_point = Convert.ToInt32(variables["Max_Mix_point"]);
		Mix_price_multiple = Convert.ToInt32(variables["Mix_price_multiple"]);

		CTables.cardMixtables.Add(id, this);

		variables = null;
    }
}
