/*
 * Lists three server targets as integer values 0 to 2.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public enum E_AccessServer
{
	Local = 0,
	Stable = 1,
	Live = 2,
}
