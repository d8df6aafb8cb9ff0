/*
 * Puts the scene into normal card selection on Start; Update does nothing.
 */
using UnityEngine;

public class CSelectSceneMng : MonoBehaviour 
{
	void Start() 
	{		
		CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.NORMAL_CARD_SELECTION);
	}
	
	void Update() 
	{		
	}
}
