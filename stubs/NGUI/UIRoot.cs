// Stands in for NGUI's UIRoot: keeps the height the screen is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
