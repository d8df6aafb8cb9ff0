/*
 * Scrolls the credits texture upward, then jumps it back down and repeats. It stops moving while
 * isDrag is true.
 */
using UnityEngine;

public class CCreaditText : MonoBehaviour {
	private UITexture	uiLabel;
	private UIEventListener eventListener;
	
	public  bool		isDrag = false;
	
	private readonly 	Vector3 ORGIN_VEC = new Vector3(0f, 1800f, 0f);
	private readonly 	Vector3 CURR_VEC = new Vector3(0f, -1500f, 0f);
	
	void  Start () {
		// Start places the grandparent object and then deactivates it, so the credits stay hidden
		// until something activates them.
		transform.parent.parent.transform.localPosition = new Vector3 (0, 0, -40f);
		uiLabel = GetComponentInChildren<UITexture>();
		transform.parent.parent.gameObject.SetActiveRecursively(false);
	}
	
	void OnEnable () {
	}
	
	void  Update () {
		if (isDrag)
			return;
		
		if (!uiLabel.transform.localPosition.Equals(ORGIN_VEC)) {
				// Moves at 20 units per second. Going from y -1500 to 1800 is 3300 units, about
				// 165 seconds per loop. MoveTowards lands exactly on the target, so the Equals
				// check then triggers the reset.
				uiLabel.transform.localPosition = Vector3.MoveTowards (uiLabel.transform.localPosition, ORGIN_VEC, Time.deltaTime * 20);
		}
		else {
			uiLabel.transform.localPosition = CURR_VEC;
		}
	}
}
