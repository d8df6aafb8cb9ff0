/*
 * Gives a quest's progress as 0 for not cleared and 1 for cleared.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public enum e_QuestProgressType
{
	no_clear = 0,
	clear = 1,
}
