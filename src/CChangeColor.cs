/*
 * Passes one color to every CChangeAdditive found on this object and its children, so they are
 * tinted together.
 */
using UnityEngine;

public class CChangeColor : MonoBehaviour {
	public void ChangeColor(Color color) {
		CChangeAdditive[] changeAddi = GetComponentsInChildren<CChangeAdditive>();
		for (int i = 0; i < changeAddi.Length; i++) {
			changeAddi[i].ChangeColor(color);
		}
	}
}
