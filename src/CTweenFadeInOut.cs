using UnityEngine;

/// <summary>
/// Fades the battle-start overlay back out, then tells the battle manager to start.
/// </summary>
public class CTweenFadeInOut : MonoBehaviour
{
	public CBattleMng BattleMng;
	TweenAlpha tweenAlpha;
	bool isReversePlay;

	// Use this for initialization
	void Start ()
	{
		tweenAlpha=GetComponent<TweenAlpha>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isReversePlay==true)
		{
			// Reverse play ends at alpha 0; only then does the battle start and the overlay hide.
			if(tweenAlpha.alpha<=0.0f)
			{
				BattleMng.IsBattleStart=true;
				gameObject.active=false;
			}
		}
	}

	/// <summary>
	/// Called when the forward tween finishes; replays it in reverse over 0.5 s.
	/// </summary>
	void OnFinishFightTween()
	{
		isReversePlay=true;

		tweenAlpha.duration=0.5f;
		tweenAlpha.Play(false);
	}
}
