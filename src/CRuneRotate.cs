using UnityEngine;

public class CRuneRotate : MonoBehaviour {
    private float angle = 0f;
    public float rotateSpeed = 0f;
	// Use this for initialization

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Counts the angle down, so the rune turns clockwise for a positive rotateSpeed.
        angle -= Time.deltaTime * rotateSpeed;

        // Wraps the angle to keep the float small; -360 and 0 give the same rotation, so the reset
        // does not show.
        if (angle < -360f) angle = 0f;

        transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
	}
}
