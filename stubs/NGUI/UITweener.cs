// Stands in for NGUI's UITweener: the base of the tweens; moves a factor from 0 to 1 (or back) over its duration, then reports the end.
using UnityEngine;

/// <summary>
/// Moves a factor by elapsed time over duration after delay, passes it clamped to OnUpdate, and at
/// a bound stops and notifies.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public float duration = 1f;
	public float delay;
	public bool ignoreTimeScale = true;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted;
	float mStartTime;
	float mLastRealtime;
	float mFactor;
	float mDirection = 1f;

	public float factor
	{
		get { return mFactor; }
	}

	protected virtual void OnEnable()
	{
		mLastRealtime = Time.realtimeSinceStartup;
		// The delay counts from when the tween is enabled, as NGUI's start time does.
		mStarted = true;
		mStartTime = (ignoreTimeScale ? mLastRealtime : Time.time) + delay;
	}

	protected virtual void Update()
	{
		float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		float delta = ignoreTimeScale ? now - mLastRealtime : Time.deltaTime;
		mLastRealtime = Time.realtimeSinceStartup;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = now + delay;
		}
		if (now < mStartTime)
		{
			return;
		}
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		// Always stops here; NGUI's tweens may also loop or ping-pong.
		if (mFactor > 1f || mFactor < 0f || duration <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (onFinished != null)
			{
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void Toggle()
	{
		mDirection = -mDirection;
		enabled = true;
	}

	public void Reset()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
