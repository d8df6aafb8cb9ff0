/*
 * Shared stat constants and static state: buff types in display order, labels in that same order,
 * a lock key, a card slot and a server flag.
 */
using UnityEngine;

public class CStatSetting : MonoBehaviour 
{
	// 나오는 순서 정렬
	public enum BUFF_TYPE
	{
		TYPE_HP = 0,		
		TYPE_ATK,
		TYPE_DEF,		
		TYPE_DEX,
		TYPE_CON,
		TYPE_CRI,
		TYPE_SKILL,	
	}

	// localization
	public static readonly string[] typeBuff = 
	{
		"HP\n",
		"ATK\n",
		"DEF\n",
		"DEX\n",
		"CON\n",
		"CRI\n",
		"SKILL\n",
	};	

	public static readonly string CARD_LOCK	= "card_b_lock";	

	public static CCardData statCardData = null;

	public static bool ServerComplete = false;
}
