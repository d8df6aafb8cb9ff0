// Stands in for NGUI's TweenColor: moves the colour of the object's widget from one value to another.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color mColor = Color.white;

	public Color color
	{
		get
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			return widget != null ? widget.color : mColor;
		}
		set
		{
			mColor = value;
			UIWidget widget = GetComponentInChildren<UIWidget>();
			if (widget != null)
			{
				widget.color = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}
}
