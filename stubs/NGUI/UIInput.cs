// Stands in for NGUI's UIInput: its text, shown by its label, which shows the label's first text (the hint) while the text is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	string mText = "";
	string mDefaultText;

	public string text
	{
		get
		{
			FindLabel();
			return mText;
		}
		set
		{
			mText = value ?? "";
			FindLabel();
			if (label != null)
			{
				label.text = mText == "" ? mDefaultText : mText;
			}
		}
	}

	void FindLabel()
	{
		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
		if (mDefaultText == null && label != null)
		{
			mDefaultText = label.text;
		}
	}
}
