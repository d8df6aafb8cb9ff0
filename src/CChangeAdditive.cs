/*
 * Tints this object's renderer material through its "_TintColor" shader property.
 */
using UnityEngine;

public class CChangeAdditive : MonoBehaviour {
	public void ChangeColor(Color color) {
		renderer.material.SetColor("_TintColor", color);
	}
}
