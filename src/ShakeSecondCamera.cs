/*
 * Runs the same decaying sine shake as the main camera script, for a second camera. In the battle
 * scene it moves a 3D camera's local position, with offsets scaled by 800. In other scenes it
 * moves this object's UI anchor. Elapsed time is divided by Time.timeScale in battle and by
 * CGlobalvariable.BATTLE_SPEED elsewhere, so a faster game speed makes the shake span more fixed
 * time.
 */
using UnityEngine;

public class ShakeSecondCamera : MonoBehaviour {
	//SecondCamera
	
	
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
		
		
		
		// Example: with timeScale 2, 1.0 s of fixed time gives an elapsed of 0.5, so the shake
		// lasts twice as much fixed time as its Decaytime.
		float elapsed = (Time.fixedTime - startTime)/Time.timeScale ;
		
		
		if (elapsed < Decaytime && !isStopCameraShake)
		{
			
			
			Vector3 newPosition = Main3DCamera.transform.localPosition;
			// Uses the same remove-then-add step as the main script. The 800 scale turns an amp of
			// 0.01 into up to 8 units of camera movement near the start.
			newPosition-=offset*800;
			
			
			offset.x = Mathf.Sin(2.0f * Mathf.PI * (elapsed * freq) + phase) * amp*(Decaytime-elapsed)/Decaytime;
			offset.y = Mathf.Sin(2.0f * Mathf.PI * (elapsed * freq) + phase) * amp*(Decaytime-elapsed)/Decaytime;
			
			newPosition+=offset*800;
			
			Main3DCamera.transform.localPosition = newPosition;
			
		} else {
			shake = false;
			Main3DCamera.transform.localPosition = CCameraType.GetBattleCameraLocalPosition();
			offset = Vector3.zero;
		}
		
	}
	public void CameraShake(){
		
		
		
		
		// Dividing by the battle speed stretches the UI shake the same way that timeScale
		// stretches the battle shake.
		float elapsed = (Time.fixedTime - startTime)/(CGlobalvariable.BATTLE_SPEED);
		
		if (elapsed < Decaytime && !isStopCameraShake) 
		{
			
			Vector3 newPosition = uiAnchor.relativeOffset;
			newPosition-=offset;
			
			
			offset.x = Mathf.Sin(2.0f * Mathf.PI * (elapsed * freq) + phase) * amp*(Decaytime-elapsed)/Decaytime;
			offset.y = Mathf.Sin(2.0f * Mathf.PI * (elapsed * freq) + phase) * amp*(Decaytime-elapsed)/Decaytime;
			newPosition+=offset;
			
			uiAnchor.relativeOffset = newPosition;
			
			
		} else {
			// Clearing the stop flag here lets a later StartShake run its full length in this
			// mode.
			isStopCameraShake=false;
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
