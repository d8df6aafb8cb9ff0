using UnityEngine;

/// <summary>
/// The speech bubble a card shows in battle; SetText puts the sentence on its label.
/// </summary>
public class CSpeech : MonoBehaviour
{
	public UILabel label;

	public void SetText(string text)
	{
		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
		if (label != null)
		{
			label.text = text;
		}
	}
}
