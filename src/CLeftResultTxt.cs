/*
 * Each time the object is enabled, it slides right from x = -700 to x = -240 at 700 units per
 * second, keeping its y and z. OnDisable clears a flag so the next Update restarts the slide.
 */
using UnityEngine;

public class CLeftResultTxt : MonoBehaviour {
	private readonly int DELTA = 700;

	private Vector3 ORIGIN_POS = Vector3.zero;
	private Vector3 DEST_POS = Vector3.zero;

	private bool isRePosition = false;

	private void Start () {
		DEST_POS = ORIGIN_POS = transform.localPosition;

		ORIGIN_POS.x = -DELTA;
		DEST_POS.x = -240f;
	}

	private void OnDisable () {
		isRePosition = false;
	}
	
	private void Update () {
		if (!isRePosition) {
			if (transform.localPosition.Equals(DEST_POS)) {
				transform.localPosition = ORIGIN_POS;
			}
			isRePosition = true;
		}

		// The 460-unit run takes about 0.66 s, and the last step is clamped so it stops exactly at
		// DEST_POS.
		if (transform.localPosition.x < DEST_POS.x) {
			transform.localPosition += Vector3.right
				* Time.deltaTime * DELTA;
			if (transform.localPosition.x > DEST_POS.x) {
				transform.localPosition = DEST_POS;
			}
		}
	}
}
