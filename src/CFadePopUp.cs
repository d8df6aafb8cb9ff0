/// <summary>
/// Makes a popup's first child sprite and label pulse, fading alpha down to zero and back up to one
/// over and over at Fade_Speed alpha units per second. OnEnable finds both components and makes
/// them fully visible. Update runs the cycle only while both are enabled, and FadeCheck picks the
/// direction. OnDisable restores full alpha.
/// </summary>
public class CFadePopUp : UnityEngine.MonoBehaviour {
    private UISprite uiSprite;
    private UILabel uiLabel;
    private float alpha;
    private bool FadeCheck;
    public float Fade_Speed = 1f;

    void OnEnable() {
        uiSprite = GetComponentInChildren<UISprite>();
        uiLabel = GetComponentInChildren<UILabel>();
        uiSprite.alpha = 1f;
        uiLabel.alpha = 1f;
    }

    private void Update() {
        if (uiSprite.enabled && uiLabel.enabled) {
            // With Fade_Speed 1, one full cycle takes about two seconds, one down and one up. Both
            // values move by the same step and are clamped together, so the label follows the
            // sprite exactly.
            if (uiSprite.alpha <= 1f && !FadeCheck) {
                uiSprite.alpha -= UnityEngine.Time.deltaTime * Fade_Speed;
                uiLabel.alpha -= UnityEngine.Time.deltaTime * Fade_Speed;
                if (uiSprite.alpha <= 0f) {
                    uiSprite.alpha = 0;
                    uiLabel.alpha = 0;
                    FadeCheck = true;
                }
            }
            else if(FadeCheck) {
                uiSprite.alpha += UnityEngine.Time.deltaTime * Fade_Speed;
                uiLabel.alpha += UnityEngine.Time.deltaTime * Fade_Speed;
                if (uiSprite.alpha >= 1f) {
                    uiSprite.alpha = 1f;
                    uiLabel.alpha = 1f;
                    FadeCheck = false;
                }
            }

        }
    }

    private void OnDisable() {
        // The null checks cover a popup whose children have no sprite or no label.
        if (uiSprite != null) {
            uiSprite.alpha = 1;
        }
        if(uiLabel !=null)
            uiLabel.alpha = 1;
    }
}
