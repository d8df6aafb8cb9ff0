/*
 * Picks the exit button's sprites on start: the c_ variants in PvP or sparring mode and the plain
 * ones otherwise, toggling the button off and on around the change.
 */
using UnityEngine;

public class CResultButton : MonoBehaviour 
{
	private UIImageButton ResultBtn;

	void Start () 
	{
		ResultBtn = GetComponent<UIImageButton>();
		if (CUtil.IsPvpOrSparingMode())
		{
			ResultBtn.enabled = false;
			ResultBtn.normalSprite = "c_return_exit_off";
			ResultBtn.hoverSprite = ResultBtn.pressedSprite = "c_return_exit_on";
			ResultBtn.enabled = true;
		}
		else
		{
			ResultBtn.enabled = false;
			ResultBtn.normalSprite = "return_exit_off";
			ResultBtn.hoverSprite = ResultBtn.pressedSprite = "return_exit_on";
			ResultBtn.enabled = true;
		}
	}
	
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
