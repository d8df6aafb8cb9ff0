/*
 * Fades the object's material out once it stops moving. Every 0.1 seconds it compares the local
 * position with the previous sample. On the first unchanged sample it starts lowering alpha by one
 * per second.
 */
using UnityEngine;

public class CDontMoveMinusAlpha : MonoBehaviour {

	private float sumTime = 0;
	
	private bool isMinusAlpha = false;
	
	private Vector3 prePosition		= Vector3.zero;
	private Color tmpColor			= Color.white;
	
	// Update is called once per frame
	private void Update () {
		if(!isMinusAlpha) {
			sumTime		+= Time.deltaTime;
			if(sumTime > 0.1f) {
				
				if(prePosition.Equals(transform.localPosition)) {
					isMinusAlpha = true;
				}
				prePosition	= transform.localPosition;
				sumTime	= 0;
			}
		} else {
			tmpColor.a	-= Time.deltaTime;
			transform.renderer.material.color = tmpColor;
		}
	}
}
