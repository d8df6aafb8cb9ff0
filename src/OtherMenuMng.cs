/*
 * Shows its GameObject when any card is new, mail exists, a quest is completed or isQuestCheck is
 * set, and hides it otherwise; EnabledButton runs at Start and can be called again through the
 * static instance.
 */
using UnityEngine;

public class OtherMenuMng : MonoBehaviour {

	[HideInInspector] public static OtherMenuMng instance;
	
	private bool isNewCard = false;
	
	// Use this for initialization
	void Start ()
	{
		instance = this;

		EnabledButton();
	}

	void OnDestroy()
	{
		instance = null;
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void EnabledButton()
	{
		foreach(System.Collections.Generic.KeyValuePair<int, CCardData> card in CUserData.Instance.aryCardData)
		{
			if(card.Value.IsNew.Equals(true))
			{
				isNewCard = true;
				break;
			}
			else 
			{
				isNewCard = false;
			}
		}
		
		if(isNewCard || CGlobalvariable.totalMailItem >= 1 ||
		CGlobalvariable.SuccessQuest >= 1 || CGlobalvariable.isQuestCheck)
			gameObject.SetActiveRecursively(true);
		else
			gameObject.SetActiveRecursively(false);
	}
}
