// Stands in for NGUI's UISpriteAnimation: counts its frames at its frame rate while enabled.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	// The atlas that would list the frames is not here; this count stands for it.
	const int FRAME_COUNT = 8;

	public int framesPerSecond = 30;
	public bool loop = true;

	int mIndex;
	float mDelta;

	public int currentFrame
	{
		get { return mIndex; }
	}

	void Update()
	{
		if (framesPerSecond <= 0)
		{
			return;
		}
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		if (mDelta < rate)
		{
			return;
		}
		mDelta -= rate;
		if (mIndex + 1 < FRAME_COUNT)
		{
			mIndex++;
		}
		else if (loop)
		{
			mIndex = 0;
		}
		else
		{
			enabled = false;
		}
	}

	public void Reset()
	{
		mIndex = 0;
		mDelta = 0f;
	}
}
