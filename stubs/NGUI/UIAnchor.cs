// Stands in for NGUI's UIAnchor: keeps its offset, places nothing.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}
