// Stands in for NGUI's UIPopupList: keeps its items and the selected one, and reports a new selection.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlike NGUI's, a click opens no item list here; only setting selection changes it.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public UILabel textLabel;
	public float textScale;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	public bool isLocalized;

	string mSelected;

	public string selection
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value)
			{
				return;
			}
			mSelected = value;
			if (textLabel != null)
			{
				textLabel.text = isLocalized ? Localization.instance.Get(value) : value;
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, mSelected, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mSelected) && items.Count > 0)
		{
			selection = items[0];
		}
	}
}
