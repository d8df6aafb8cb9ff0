using UnityEngine;

/// <summary>
/// The help pages. isVisible is on while they show, so the back and menu keys leave them alone.
/// </summary>
public class CHelpPageMng : MonoBehaviour
{
	public static bool isVisible = false;
}
