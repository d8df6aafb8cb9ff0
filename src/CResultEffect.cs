using UnityEngine;

/// <summary>
/// C result effect.
/// </summary>
public class CResultEffect : MonoBehaviour 
{

	/// <summary>
	/// The angle.
	/// </summary>
	private float angle = 0;
	
	/// <summary>
	/// The rotate speed.
	/// </summary>
	public float rotateSpeed = 0;
	
	/// <summary>
	/// The is rotate.
	/// </summary>
	public bool isRotate = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		RotateObject();
		
	}
	
	/// <summary>
	/// Rotates the object.
	/// </summary>
	public void RotateObject()
	{
		if(isRotate){
			// Rotates one full negative turn, then stops and resets the angle to 0.
			angle -= Time.deltaTime * rotateSpeed;
			
			if(angle < -360){
				isRotate = false;
				angle = 0;
			}
			
			transform.localRotation = Quaternion.AngleAxis(angle, Vector3.right);
		}
	}
	
}
