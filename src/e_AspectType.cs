/*
 * Enumerates an aspect axis: none, width or height, as 0 to 2.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public enum e_AspectType
{
	None = 0,
	Width = 1,
	Height = 2,
}
