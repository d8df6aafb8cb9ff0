/*
 * Fades the label in when the scene is BattleScene, starting transparent and adding four alpha per
 * second (opaque in about a quarter second); in any other scene it copies
 * CBuffPanelControl.gBlackOverAlpha every frame.
 */
using UnityEngine;

public class CBuffLabelFadeIn : MonoBehaviour 
{
    private UILabel label;

    private bool isBattleScene;

	// Use this for initialization
	void Start () 
    {
        isBattleScene = Application.loadedLevelName.Equals("BattleScene");
        label = GetComponent<UILabel>();
	
        if (isBattleScene)
        {
            label.alpha = 0f;
        }
        else
        {
            label.alpha = 1f;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (isBattleScene)
        {
            if (label.alpha < 1f)
            {
                label.alpha += Time.deltaTime * 4;
            }
        }
        else
        {
            label.alpha = CBuffPanelControl.gBlackOverAlpha;
        }
	}
}
