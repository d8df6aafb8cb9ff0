/*
 * Flashes a card white for a set time: ShowBlink arms a timer, and each frame Update toggles the
 * card's white blink every 0.05 seconds until the duration passes, then turns the blink off.
 */
using UnityEngine;

public class CBlinkCard : MonoBehaviour {
	
	private CGenerateCard generateCard;
	private bool isBlink = false;
	private bool isFlip = true;
	private float sumTime = 0f;
	private float durationTime = 0f;
	private float enableSumTime = 0f;
	
	void Start() {
		generateCard = GetComponent<CGenerateCard>();
	}
	
	void Update() {	
		if (!isBlink) {
			return;
		}
		
		sumTime += Time.deltaTime;
		
		if (sumTime >= durationTime) {
			isBlink = false;
			generateCard.SetWhiteBlink(false);
			return;
		}
		
		enableSumTime += Time.deltaTime;
		
		if (enableSumTime >= 0.05f) {
			isFlip = !isFlip;
			generateCard.SetWhiteBlink(isFlip);
			enableSumTime = 0;
		}
	}
	
	/// <summary>
	/// Restarts only the overall timer; enableSumTime and isFlip keep their leftover values, so the
	/// first toggle can come sooner than 0.05 seconds.
	/// </summary>
	public void ShowBlink(float duraTime) {
		sumTime = 0f;
		durationTime = duraTime;
		isBlink = true;
	}
}
