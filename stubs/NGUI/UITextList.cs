// Stands in for NGUI's UITextList: keeps the lines added and shows them on its label.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;

	List<string> lines = new List<string>();

	public void Add(string text)
	{
		lines.Add(text);
		Show();
	}

	public void Clear()
	{
		lines.Clear();
		Show();
	}

	void Show()
	{
		if (textLabel == null)
		{
			textLabel = GetComponentInChildren<UILabel>();
		}
		if (textLabel != null)
		{
			textLabel.text = string.Join("\n", lines);
		}
	}
}
