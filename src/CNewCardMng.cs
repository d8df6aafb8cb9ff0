/*
 * Fades a menu panel in and out and, once it is fully shown, refreshes the new-card, quest,
 * completed-quest and mail icons from global user state. isFade starts a fade and isOtherVisible
 * picks its direction: false fades in and true fades out, at 4.5 alpha per second, so a full fade
 * takes about 0.22 s. ButtonEnableCheck runs each frame before the fade step and changes the
 * visibility flags only when alpha sits exactly at 1 or 0, which the clamps in Update set at the
 * end of a fade.
 */
using UnityEngine;
using System.Collections.Generic;

public class CNewCardMng : MonoBehaviour {

	[HideInInspector] public static CNewCardMng instance;

	public UIImageButton NewCardBtn;
	public UIImageButton SussesQuestIcon;
	public UIImageButton questIcon;
	public UIImageButton mailIcon;
	public UIPanelAlpha panelAlpha;

	/// <summary>
	/// Set once per fade-in so the icon refresh in ButtonEnableCheck runs once, not on every frame
	/// that alpha stays at 1.
	/// </summary>
	public bool isVisible = false;
	public bool isOtherVisible = false;

	public bool isFade = false;
	
	// Use this for initialization
	void Start ()
	{
		panelAlpha = GetComponent<UIPanelAlpha>();
		instance = this;
		panelAlpha.alpha = 0;
	} 

	void OnDestroy()
	{
		instance = null;
	}

	void Update ()
	{
		ButtonEnableCheck();

		// Escape only closes the menu: it starts a fade when the panel is open, and tutorial users
		// cannot close it this way.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(isOtherVisible == true)
			{
				if(CGlobalvariable.isTutorialUser) return;

				isFade = true;
			}
		}

		if(!isFade) return;
		
		// Fade-out step; overshooting below 0 is clamped to exactly 0 and ends the fade, so
		// ButtonEnableCheck can clear the visibility flags.
		if(isOtherVisible == true && panelAlpha.alpha > 0)
		{
			panelAlpha.alpha -= Time.deltaTime * 4.5f;
			if(panelAlpha.alpha < 0)
			{
				isFade = false;
				panelAlpha.alpha = 0;
			}
		}

		if(isOtherVisible == false && panelAlpha.alpha < 1)
		{
			panelAlpha.alpha += Time.deltaTime * 4.5f;
			if(panelAlpha.alpha > 1)
			{
				isFade = false;
				panelAlpha.alpha = 1;
			}
		}
	}

    public void NewCardCheck()
    {

        // The loop leaves the active look if any card is new, since it breaks on the first one,
        // and the dimmed look otherwise; with no cards at all the sprites keep their previous
        // state.
        NewCardBtn.enabled = false;

        foreach (KeyValuePair<int, CCardData> card in CUserData.Instance.aryCardData)
        {
            if (card.Value.IsNew.Equals(true))
            {
                NewCardBtn.collider.enabled = true;
                NewCardBtn.GetComponentInChildren<CIconFadeInOut>().enabled = true;
                NewCardBtn.normalSprite = "m_newcard_off";
                NewCardBtn.hoverSprite = NewCardBtn.pressedSprite = "m_newcard_on";
                break;
            }
            else
            {
                NewCardBtn.collider.enabled = false;
                NewCardBtn.GetComponentInChildren<CIconFadeInOut>().enabled = false;
                NewCardBtn.GetComponentInChildren<UISprite>().alpha = 1;
                NewCardBtn.normalSprite = NewCardBtn.hoverSprite = NewCardBtn.pressedSprite = "m_newcard_d";
            }
        }

        NewCardBtn.enabled = true;
    }
	
	public void QuestSussesIcon()
	{
		SussesQuestIcon.enabled = questIcon.enabled = false;
	
		// Zero completed quests dims the icon and disables its collider so it cannot be clicked;
		// any other count makes it clickable and turns its fade effect on.
		if(CGlobalvariable.SuccessQuest == 0) 
		{
			SussesQuestIcon.collider.enabled = false;	
			SussesQuestIcon.GetComponentInChildren<CIconFadeInOut>().enabled = false;
			SussesQuestIcon.GetComponentInChildren<UISprite>().alpha = 1;
			SussesQuestIcon.normalSprite =
				SussesQuestIcon.hoverSprite = SussesQuestIcon.pressedSprite = "m_complatequest_d";
		}
		else
		{	
			SussesQuestIcon.collider.enabled = true;
			SussesQuestIcon.GetComponentInChildren<CIconFadeInOut>().enabled = true;
			SussesQuestIcon.normalSprite ="m_complatequest_off";
			SussesQuestIcon.hoverSprite = SussesQuestIcon.pressedSprite = "m_complatequest_on";	
		}

		if(CGlobalvariable.isQuestCheck) 
		{
			questIcon.collider.enabled = true;
			questIcon.GetComponentInChildren<CIconFadeInOut>().enabled = true;
			questIcon.normalSprite = "m_newquest_off";
			questIcon.hoverSprite = questIcon.pressedSprite = "m_newquest_on";	
		}
		else
		{
			questIcon.collider.enabled = false;
			questIcon.normalSprite = 
				questIcon.hoverSprite = questIcon.pressedSprite = "m_newquest_d";
			questIcon.GetComponentInChildren<CIconFadeInOut>().enabled = false;
			questIcon.GetComponentInChildren<UISprite>().alpha = 1;	
		}
		SussesQuestIcon.enabled = questIcon.enabled = true;	
		
		// The mail icon only toggles its fade effect, leaving collider and sprite names as they
		// are; alpha is reset to 1 so a stopped fade does not leave it dimmed.
		if(CGlobalvariable.totalMailItem > 0)
			mailIcon.GetComponentInChildren<CIconFadeInOut>().enabled = true;
		else
		{
			mailIcon.GetComponentInChildren<CIconFadeInOut>().enabled = false;
			mailIcon.GetComponentInChildren<UISprite>().alpha = 1;	
		}
	}
	
	private void OnClickQuestIcon()
	{
		if(CGlobalvariable.isTutorialUser) return;
		
		// If the menu is open, it starts fading out before the completed-quest panel is shown.
		if(isOtherVisible == true)
			isFade = true;
			
		CSuccessQuestMng.instance.ShowSuccessPanel();
	}
	
	void ButtonEnableCheck()
	{
		if((panelAlpha.alpha == 1) && isVisible == false)
		{
			NewCardCheck();
			QuestSussesIcon();
			
			isOtherVisible = true;
			isVisible = true;
		}
		else if(panelAlpha.alpha == 0)
		{
			isVisible = false;
			isOtherVisible = false;			
		}
	}
	
	
	public void OnClickOtherMenu()
	{
		if(CGlobalvariable.isTutorialUser)
		{
			if(CTutorial.isOpenOtherMenu == false)
				CTutorial.isOpenOtherMenu = true;
		}

		// No direction is given here: the fade opens the menu when isOtherVisible is false and
		// closes it when true.
		isFade = true;
	}
}
