/*
 * Switches the battle camera between two preset positions and pitches and saves the choice in
 * PlayerPrefs under "CameraType". The saved type is applied on the first Update, and each click on
 * the button toggles it. The current position is also kept in a static field for other code to
 * read.
 */
using UnityEngine;

public class CCameraType : MonoBehaviour {
	
	public enum CAMERA_TYPE {
		A_TYPE,
		B_TYPE
	}
	
	public Camera Camera3D;
	public UIAnchor uiAnchor;
	public UISprite CameraType;
	
	public static readonly Vector3 A_TYPE_CAM_POS = new Vector3(-8.729935F, 796.795F, -854.5353F);
	public static readonly Vector3 B_TYPE_CAM_POS = new Vector3(-8.729935F, 600.6593F, -952.8535F);
	public static CAMERA_TYPE gCameraType = CAMERA_TYPE.A_TYPE;
	private bool isInit = false;
	private Vector3 tmpRotate = Vector3.zero;
	private static Vector3 curCamPos = Vector3.zero;
	
	/// <summary>
	/// Runs once; an empty saved string or "A_TYPE" selects A_TYPE, and any other saved value
	/// selects B_TYPE.
	/// </summary>
	private void InitCameraType() {
		if (isInit) {
			return;
		}
				
		isInit = true;
		
		string camType = PlayerPrefs.GetString("CameraType");
        
		if (camType.Equals(string.Empty) || camType.Equals(CAMERA_TYPE.A_TYPE.ToString())) {
			SetCameraType(CAMERA_TYPE.A_TYPE);
		} else {
			SetCameraType(CAMERA_TYPE.B_TYPE);
		}
	}
	
	void Update() {
		InitCameraType();
	}
	
	void OnClickCameraType(GameObject go) {
		switch (gCameraType) {
			case CAMERA_TYPE.A_TYPE:
				SetCameraType(CAMERA_TYPE.B_TYPE);
				break;
				
			case CAMERA_TYPE.B_TYPE:
				SetCameraType(CAMERA_TYPE.A_TYPE);
				break;
		}
	}
	
	/**
	 * 카메라 타입 세팅
	 */
	private void SetCameraType(CAMERA_TYPE cameraType) {
		PlayerPrefs.SetString("CameraType", cameraType.ToString());
		
		gCameraType = cameraType;
		tmpRotate = Camera3D.transform.eulerAngles;
		
		// A_TYPE places the camera at B_TYPE_CAM_POS with a 40 degree pitch, and B_TYPE places it
		// at A_TYPE_CAM_POS with a 50 degree pitch; only the x angle is set, so y and z keep the
		// camera's current rotation.
		switch (cameraType) {
			case CAMERA_TYPE.A_TYPE:
				tmpRotate.x = 40.0f;
				Vector3 camPos = B_TYPE_CAM_POS;
				Camera3D.transform.localPosition = camPos;
				curCamPos = camPos;
				CameraType.spriteName = "game_objectchange_off";
				break;

			case CAMERA_TYPE.B_TYPE:
				tmpRotate.x = 50.0f;
				camPos = A_TYPE_CAM_POS;
				Camera3D.transform.localPosition = camPos;
				curCamPos = camPos;
				CameraType.spriteName = "game_objectchange_on";
				break;
		}
		
		Camera3D.transform.eulerAngles = tmpRotate;
	}
	
	/// <summary>
	/// Static and shared by every instance; it stays Vector3.zero until SetCameraType has run once.
	/// </summary>
	public static Vector3 GetBattleCameraLocalPosition() {
		return curCamPos;
	}
}
