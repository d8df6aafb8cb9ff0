// Stands in for NGUI's UIPanel and UIDrawCall: keep clipping values, draw nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange = Vector4.zero;

	public Transform cachedTransform
	{
		get { return transform; }
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}
