/*
 * Pulses a widget's alpha while the widget is enabled. It fades down to 0, back up to 1, holds at
 * full for just over a second, then repeats. With Fade_Speed 1 one cycle takes about three
 * seconds.
 */
using UnityEngine;

public class CIconFadeInOut : MonoBehaviour {

    UIWidget uiTexture;

    float alpha;

    bool FadeCheck;

    float CheckTime;

    public float Fade_Speed = 1f;
	// Use this for initialization
	void Start () {
        uiTexture = GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
    void Update()
    {
        if (uiTexture.enabled)
        {
            if (uiTexture.alpha <= 1f && !FadeCheck)
            {
                uiTexture.alpha -= Time.deltaTime * Fade_Speed;

                if (uiTexture.alpha <= 0f)
                {
                    uiTexture.alpha = 0f;

                    FadeCheck = true;
                }
            }
            else if(FadeCheck)
            {
                uiTexture.alpha += Time.deltaTime * Fade_Speed;

                if (uiTexture.alpha >= 1f)
                {
                    uiTexture.alpha = 1f;
                    // CheckTime grows only while alpha is clamped at 1, so the hold starts once
                    // the fade-in ends.
                    CheckTime += Time.deltaTime;
                }

                if (CheckTime > 1f)
                {
                    FadeCheck = false;
                    CheckTime = 0f;
                }
            }
        }

    }
}
