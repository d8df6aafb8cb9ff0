/*
 * Scales an object from its starting scale times minValue toward its starting scale times
 * maxValue, at a constant rate per second.
 */
using UnityEngine;

public class CSM_scaleThis : MonoBehaviour
{
	public float minValue;

	public float maxValue;

	public float timeValue = 1f;

	private Vector3 DestScale = Vector3.zero;

	private void Start()
	{
		// The target is taken from the original scale, so it must be read before the next line
		// shrinks it.
		DestScale = transform.localScale * maxValue;
		transform.localScale = transform.localScale * minValue;
	}

	private void Update()
	{
		// The step is Euclidean distance, so a unit scale with min 0.5, max 2 and rate 1 travels
		// about 2.6 and takes about 2.6 seconds.
		transform.localScale = Vector3.MoveTowards(transform.localScale, DestScale, Time.deltaTime * timeValue);
	}
}
