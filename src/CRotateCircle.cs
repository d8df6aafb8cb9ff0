/*
 * Spins this object around its local up axis by a fixed amount each frame, in a direction set by
 * isRight. It also fades an attached UITexture in or out at 2 alpha per second, clamped to 0..1.
 */
using UnityEngine;

public class CRotateCircle : MonoBehaviour {
	public bool isRight = false;
	private UITexture uiTexture;

    public bool isFadeIn = true;

	void Start () {
        uiTexture = this.GetComponent<UITexture>();
	}

    void Update() {
        if(!isRight) {
            // The step is not scaled by deltaTime, so the spin speed follows the frame rate.
            this.transform.RotateAroundLocal(Vector3.up, -0.02f);
        } else {
            this.transform.RotateAroundLocal(Vector3.up, 0.02f);
        }

        if(uiTexture != null) {
            if (isFadeIn) {
                if (uiTexture.alpha < 1) {
                    uiTexture.alpha += Time.deltaTime * 2;
                    if (uiTexture.alpha > 1) uiTexture.alpha = 1;
                }
            } else {
                if (uiTexture.alpha > 0) {
                    uiTexture.alpha -= Time.deltaTime * 2;
                    if (uiTexture.alpha < 0) uiTexture.alpha = 0;
                }
            }
        }
    }
}
