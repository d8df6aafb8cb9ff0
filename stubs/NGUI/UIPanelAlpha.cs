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
			mAlpha = Mathf.Clamp01(value);
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				w.alpha = mAlpha;
			}
		}
	}
}
