/*
 * Shows a floating buff popup: ShowCardBuff sets the text and starts the animation, and Update
 * grows the label, fades it and then destroys the object.
 */
using UnityEngine;

public class CCardBuffObject : MonoBehaviour
{
    private readonly string[] BUFF_TYPE = { "HP", "ATK", "DEF", "DEX", "CON", "CRI", "SKILL" };
    Vector3 minLabelSize            = Vector3.zero;
    Vector3 maxLabelSize            = Vector3.zero;

    public UILabel uiLabel;
    public UITexture uiTexture;

    bool isShowLabel;
    float sumTime;
	
	void Update () {

        if ( !isShowLabel )
            return;

        sumTime += Time.deltaTime;

        // Lerp clamps its factor to 1, so the label reaches its full scale after 0.5 s.
        uiLabel.transform.localScale = Vector3.Lerp( minLabelSize, maxLabelSize, sumTime * 2.0f );

        // Before 2 s the texture fades in at 1 per second. After 2 s the alpha drops each frame by
        // (sumTime - 2) * 0.1, so the fade speeds up, and the texture copies the label's alpha.
        if ( sumTime > 2.0f )
        {
            uiTexture.alpha = uiLabel.alpha -= ( sumTime - 2.0f ) * 0.1f;
        }
        else
            uiTexture.alpha += Time.deltaTime;

        if ( uiLabel.alpha <= 0.0f )
        {
            DestroyObject( gameObject );
        }
	}

    public void ShowCardBuff( int buffIndex )
    {
        // The label's authored scale is kept as the growth target before the label is shrunk to
        // zero.
        maxLabelSize                = uiLabel.transform.localScale;
        uiLabel.transform.localScale = minLabelSize;
        int effectType              = CTables.buffTables[buffIndex].Effect_type;
        int effectVal               = ( int )CTables.buffTables[buffIndex].Effect_value;
        bool isRate                 = CTables.buffTables[buffIndex].Effect_value_type > 0 ? true : false;
        string buffString           = string.Empty;

        if ( isRate )
            buffString = string.Format( "{0}{1}+{2}%", CGlobalvariable.buffLabelColors[effectType], BUFF_TYPE[effectType], effectVal );
        else
            buffString = string.Format( "{0}{1}+{2:F1}", CGlobalvariable.buffLabelColors[effectType], BUFF_TYPE[effectType], CTables.buffTables[buffIndex].Effect_value );

        uiLabel.text = buffString;
        isShowLabel = true;
    }
}
