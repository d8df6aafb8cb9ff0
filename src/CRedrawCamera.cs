/*
 * Turns the first Camera on this object or its children off and back on at Start.
 */
using UnityEngine;

public class CRedrawCamera : MonoBehaviour {
    private void Start() {
        Camera orthCamera = this.GetComponentInChildren<Camera>();
        orthCamera.enabled = false;
        orthCamera.enabled = true;
    }
}
