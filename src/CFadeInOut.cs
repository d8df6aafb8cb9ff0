/*
 * Fades the material's _TintColor alpha after a one-second wait and destroys the root object once
 * the alpha drops below 0.
 */
using UnityEngine;

public class CFadeInOut : MonoBehaviour
{
    private readonly float WAIT_TIME = 1.0f;
    private readonly float MINUS_ALPHA_DELTA = 0.005f;

    private float sumTime = 0;

    Color tmpColor = Color.white;
    bool isOriginColor = false;

    void Update()
    {
        FadeOut();
    }

    void FadeOut()
    {
        if (isOriginColor == false)
        {
            // The tint is read once, on the first frame, and after that only the local copy is
            // changed.
            tmpColor = renderer.material.GetColor("_TintColor");
            isOriginColor = true;
        }

        sumTime += Time.deltaTime;

        if (sumTime > WAIT_TIME)
        {
            // The step grows with time: at 2 seconds each frame subtracts 0.005, at 3 seconds
            // 0.01, so the fade speeds up.
            tmpColor.a -= (sumTime- WAIT_TIME) * MINUS_ALPHA_DELTA;
            if (tmpColor.a < 0)
            {
                Destroy(transform.root.gameObject);
                return;
            }
            
            renderer.material.SetColor("_TintColor", tmpColor);
        }
    }
}
