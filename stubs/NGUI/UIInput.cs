// Stands in for NGUI's UIInput: its text and its label's text are kept the same.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	string mText = "";

	public string text
	{
		get
		{
			FindLabel();
			return label != null ? label.text : mText;
		}
		set
		{
			mText = value ?? "";
			FindLabel();
			if (label != null)
			{
				label.text = mText;
			}
		}
	}

	void FindLabel()
	{
		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
	}
}
