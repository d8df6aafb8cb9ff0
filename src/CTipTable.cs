/*
 * Parses one tip row into an id and comment text and stores it in CTables.tipTables; XMLTipParsing
 * feeds it.
 */
using UnityEngine;
using System;

public class CTipTable : CTable
{
	//파라미터들
	public int id;
	public string Comment;

	//생성자
	public CTipTable() { }

	//초기화
	public override void InsertTableData(string xmlData)
	{
		//초기화
		base.InsertTableData(xmlData);

		id = Convert.ToInt32(variables["id"]);
		Comment = Convert.ToString(variables["Comment"]);

		CTables.tipTables.Add(id, this);

		variables = null;
	}
}
