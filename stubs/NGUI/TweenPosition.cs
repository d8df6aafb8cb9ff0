// Stands in for NGUI's TweenPosition: moves the local position from one value to another.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		position = Vector3.Lerp(from, to, factor);
	}
}
