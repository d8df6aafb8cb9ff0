// Stands in for NGUI's UIPanelAlpha: one alpha passed on to every widget under the object.
using UnityEngine;

public class UIPanelAlpha : MonoBehaviour
{
	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set
		{
			// As NGUI keeps it: the value as set until its next Update clamps it, passed on clamped.
			mAlpha = value;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				w.alpha = Mathf.Clamp01(mAlpha);
			}
		}
	}

	void Update()
	{
		mAlpha = Mathf.Clamp01(mAlpha);
	}
}
