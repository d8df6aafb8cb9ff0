/*
 * On start, picks the result music and title. In PvP or sparring mode, a win plays Clear_BGM and
 * shows "win_title", and a loss plays Lose_BGM and shows "lose_title". Any other mode plays only
 * Clear_BGM and leaves the sprite unchanged.
 */
using UnityEngine;

public class CResultTitle : MonoBehaviour 
{
	private UISprite ResultTitle;

	void Start () 
	{
        if (CUtil.IsPvpOrSparingMode() == true)
        {
            ResultTitle = gameObject.GetComponent<UISprite>();
            if (CGlobalvariable.isBattleWin == true)
            {
                CSoundManager.Instance.Play ("Clear_BGM");
                ResultTitle.spriteName = "win_title";
            }
            else
            {
                CSoundManager.Instance.Play ("Lose_BGM");
                ResultTitle.spriteName = "lose_title";
            }
        }
        else
        {
            CSoundManager.Instance.Play ("Clear_BGM");
        }
	}
}
