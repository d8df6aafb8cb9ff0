/*
 * Pulses a coupon badge: while its sprite is enabled, the sprite and label alpha fall to 0 and
 * rise back to 1, over and over.
 */
using UnityEngine;

public class CFadeCouponIcon : MonoBehaviour 
{
    private UISprite uiSprite;
    private UILabel uiLabel;
    /// <summary>
    /// Speed multiplier; at 1 each fade takes about one second.
    /// </summary>
    public int fadeTime = 1;

    /// <summary>
    /// True while fading in, false while fading out.
    /// </summary>
    bool FadeCheck = false;

	void Awake () 
    {
        uiSprite = GetComponentInChildren<UISprite>();
        uiLabel = GetComponentInChildren<UILabel>();
	}
    
	void Update () 
    {
        if (uiSprite.enabled)
        {
            // The sprite's alpha decides when to turn around; the label only follows it.
            if (uiSprite.alpha <= 1f && FadeCheck == false)
            {
                uiSprite.alpha -= Time.deltaTime * fadeTime;
                uiLabel.alpha -= Time.deltaTime * fadeTime;

                if (uiSprite.alpha <= 0f)
                {
                    uiSprite.alpha = 0f;
                    uiLabel.alpha = 0f;
                    FadeCheck = true;
                }
            }
            else if (FadeCheck == true)
            {
                uiSprite.alpha += Time.deltaTime * fadeTime;
                uiLabel.alpha += Time.deltaTime * fadeTime;

                if (uiSprite.alpha >= 1)
                {
                    uiSprite.alpha = 1;
                    uiLabel.alpha = 1;
                    FadeCheck = false;
                }
            }
        }
	}
}
