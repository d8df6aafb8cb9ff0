/*
 * Keeps the inventory index and sort panel hidden while the dark background is active and shows
 * them again when it is gone. The chosen sort entry is saved when the panel hides and written back
 * to its label, localized, when it reappears.
 */
using UnityEngine;

public class CUnableObject : MonoBehaviour {
	
	public GameObject BlackBg;
	public GameObject CardInvenIndex;
	public GameObject PanelSortList;
	
	/// <summary>
	/// Holds the popup list's selection key; until the first hide it is empty.
	/// </summary>
	private string sortListTxt = string.Empty;
	
	void Update () {
		
		if (!BlackBg.active)
		{
			if (!CardInvenIndex.active)
				CardInvenIndex.active = true;
			
			if (!PanelSortList.active)
			{
				PanelSortList.SetActiveRecursively(true);
				PanelSortList.GetComponentInChildren<UIPopupList>().textLabel.text = Localization.instance.Get(sortListTxt);
			}
			
		}
		else
		{
			if (CardInvenIndex.active)
				CardInvenIndex.active = false;
			if (PanelSortList.active)
			{
				sortListTxt = PanelSortList.GetComponentInChildren<UIPopupList>().selection;
				PanelSortList.SetActiveRecursively(false);
			}
		}
	}
}
