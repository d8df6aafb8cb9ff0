// Stands in for NGUI's UILabel: keeps the text and its settings.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public bool password;
	public int lineWidth;
}
