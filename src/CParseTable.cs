/*
 * Runs CUtil.ParseXMLData once, when this component's Awake fires.
 */
using UnityEngine;

public class CParseTable : MonoBehaviour
{
	void Awake()
	{
		CUtil.ParseXMLData();
	}
}
