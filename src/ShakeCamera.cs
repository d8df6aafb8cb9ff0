/*
 * Shakes the 3D camera in the battle scene, or this object's UI anchor offset in any other scene;
 * Awake makes that choice once from the loaded scene name. StartShake records the start time and
 * duration and raises the shake flag. Each FixedUpdate then applies a sine offset whose amplitude
 * falls linearly to zero. When time runs out or StopCameraShake has been called, it restores the
 * resting position and clears the flag.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour {

	Vector3 offset = Vector3.zero;

	float Decaytime;
	float amp = 0.01f;                 // shake amount
	float freq = 10.0f;                // shake frequency
	Vector3 position;

	float startTime;
	
	float phase;
	bool shake;

	UIAnchor uiAnchor;

	Vector2 originPos = Vector2.zero;

	bool isBattleScene;
	public Camera Main3DCamera;

	private bool isStopCameraShake = false;


	// Use this for initialization

	private void Awake(){

		uiAnchor = GetComponent<UIAnchor>();
		originPos = uiAnchor.relativeOffset;

		isBattleScene = Application.loadedLevelName.Equals("BattleScene");



}
	public void StartShake(float decay){
		
		startTime = Time.time;
		// Decaytime is decay plus the gap between fixed time and frame time, because elapsed is
		// later measured against Time.fixedTime.
		Decaytime = decay+Time.fixedTime - startTime;
		
		position = uiAnchor.relativeOffset;
		shake = true;
		
		
	}

	// Update is called once per frame
	void Update () {
		

		
	}
	
	public void FixedUpdate (){
		
		if(isBattleScene){

			if (shake) 
			{       
				CameraBattleShake();
			}
		
		}else {
			
			if (shake) 
			{       
				CameraShake();
			}
			
			}
		
	}
	public void SetOption(float _amp, float _freq){
		amp = _amp;
		freq = _freq;
	}
	
	void CameraBattleShake(){

		
		
		float elapsed = Time.fixedTime - startTime ;
		
		
		if (elapsed < Decaytime && !isStopCameraShake)
		{
			
			
			Vector3 newPosition = Main3DCamera.transform.localPosition;
			// Removing last tick's offset before adding the new one keeps the displacement from
			// piling up. Example: amp 0.01, freq 10, Decaytime 1 and elapsed 0.025 give sin(pi/2)
			// = 1 and an offset of 0.01 * 0.975 = 0.00975, which the 300 scale turns into a move
			// of 2.925 units.
			newPosition-=offset*300;
			
			
			offset.x = Mathf.Sin(2.0f * Mathf.PI * (elapsed * freq) + phase) * amp*(Decaytime-elapsed)/Decaytime;
			offset.y = Mathf.Sin(2.0f * Mathf.PI * (elapsed * freq) + phase) * amp*(Decaytime-elapsed)/Decaytime;
			
			newPosition+=offset*300;
			
			Main3DCamera.transform.localPosition = newPosition;
			
		} else {
			shake = false;
			Main3DCamera.transform.localPosition = CCameraType.GetBattleCameraLocalPosition();
			offset = Vector3.zero;
		}
		
	}
	public void CameraShake(){
		

		
		
		float elapsed = Time.fixedTime - startTime ;
		
		if (elapsed < Decaytime && !isStopCameraShake) 
		{

			Vector3 newPosition = uiAnchor.relativeOffset;
			newPosition-=offset;

			
			offset.x = Mathf.Sin(2.0f * Mathf.PI * (elapsed * freq) + phase) * amp*(Decaytime-elapsed)/Decaytime;
			offset.y = Mathf.Sin(2.0f * Mathf.PI * (elapsed * freq) + phase) * amp*(Decaytime-elapsed)/Decaytime;
			newPosition+=offset;
			
			uiAnchor.relativeOffset = newPosition;
			
			
		} else {
			// Puts the object back where it was when StartShake ran, and puts the anchor back at
			// its value from Awake.
			shake = false;

			this.gameObject.transform.localPosition = position;
			uiAnchor.relativeOffset = originPos;

			offset = Vector3.zero;
		}
		
	}
	
	public void StopCameraShake(){
		
		isStopCameraShake=true;
	}
}
