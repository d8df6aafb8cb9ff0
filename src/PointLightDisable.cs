/*
 * Destroys its own GameObject as soon as the component awakes.
 */
using UnityEngine;

public class PointLightDisable : MonoBehaviour {

	void Awake () {
		Destroy (gameObject);
	}
}
