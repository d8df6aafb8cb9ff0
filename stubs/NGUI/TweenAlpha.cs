// Stands in for NGUI's TweenAlpha: moves the alpha of the object's panel alpha or widget from one value to another.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;

	public float alpha
	{
		get
		{
			UIPanelAlpha panel = GetComponent<UIPanelAlpha>();
			if (panel != null)
			{
				return panel.alpha;
			}
			UIWidget widget = GetComponentInChildren<UIWidget>();
			return widget != null ? widget.alpha : mAlpha;
		}
		set
		{
			mAlpha = value;
			UIPanelAlpha panel = GetComponent<UIPanelAlpha>();
			if (panel != null)
			{
				panel.alpha = value;
				return;
			}
			UIWidget widget = GetComponentInChildren<UIWidget>();
			if (widget != null)
			{
				widget.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}
}
