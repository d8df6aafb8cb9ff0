/*
 * Blinks a monster by toggling each of its child SkinnedMeshRenderers on and off every 0.04
 * seconds for the duration given to ShowBlink, then leaves all of them enabled.
 */
using UnityEngine;

public class CBlinkMonster : MonoBehaviour {
		
	private SkinnedMeshRenderer[] skinnedMeshRenderer;
	private float durationTime = 0f;
	private float sumTime = 0f;
	private float enableSumTime = 0f;
	private bool isBlink = false;
	
	void Update() {
		if (!isBlink) {
			return;
		}
		
		sumTime += Time.deltaTime;
		
		if (sumTime >= durationTime) {
			// When time runs out, every renderer is forced back on, so the model never stays
			// hidden wherever the toggling stopped.
			for (int i = 0; i < skinnedMeshRenderer.Length; ++i) {
				skinnedMeshRenderer[i].enabled = true;		
			}
			
			isBlink = false;
			return;
		}
		
		enableSumTime += Time.deltaTime;
		
		if (enableSumTime >= 0.04f) {
			enableSumTime = 0;
			for (int i = 0; i < skinnedMeshRenderer.Length; ++i) {
				skinnedMeshRenderer[i].enabled = !skinnedMeshRenderer[i].enabled;		
			}
		}
	}
	
	public void ShowBlink(float duraTime) {
		sumTime = 0f;
		durationTime = duraTime;
		isBlink = true;
		
		// Renderers are looked up on the first call and cached, so children added later are not
		// blinked; Update only touches the array after ShowBlink has set isBlink and filled it.
		if (skinnedMeshRenderer == null) {
			skinnedMeshRenderer = GetComponentsInChildren<SkinnedMeshRenderer>();
		}
	}
}
