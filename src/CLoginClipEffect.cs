/*
 * Widens a panel's clipping at 400 units per second until it reaches 480, about 1.2 seconds, and
 * copies the same clip to the two continue-button panels. Input stays blocked by a collider from
 * Start until that width is reached.
 */
using UnityEngine;

public class CLoginClipEffect : MonoBehaviour {

	private UIPanel panel;
	/// <summary>
	/// This starts at zero, so the clip's other components are set to 0, and the width grows from 0
	/// rather than from the panel's own value.
	/// </summary>
	private Vector4 clipSize = Vector4.zero;

	public UIPanel BtnContinueOn;
	public UIPanel BtncontinueOff;
	public GameObject RefuseInputCollider;
	
	public static bool isReadLogin = false;
	
	// Use this for initialization
	void Start () {
		RefuseInputCollider.active = true;
		panel = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update () {
		if (panel.clipRange.z < 480f)
		{
			clipSize.z += Time.deltaTime*400;
			panel.clipRange = clipSize;
			
			BtnContinueOn.clipRange = clipSize;
			BtncontinueOff.clipRange = clipSize;
		}
		else
		{
			// The flag is static and never reset here, so the collider is released only once
			// across all instances.
			if (!isReadLogin)
			{
				isReadLogin = true;
				RefuseInputCollider.active = false;
			}
		}
	}
}
