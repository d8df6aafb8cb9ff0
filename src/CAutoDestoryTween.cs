/*
 * Fades the object out after its TweenAlpha finishes at full opacity, optionally applying
 * durationTime to the fade-out, then destroys the object once it finishes at zero alpha.
 */
using UnityEngine;

public class CAutoDestoryTween : MonoBehaviour {

    public bool onDurationTime = false;
    public float durationTime = 1f;
    TweenAlpha tweenAlpha;

    void Start()
    {
        tweenAlpha = GetComponent<TweenAlpha>();
        tweenAlpha.onFinished += OnFinish;
    }

    void OnFinish(UITweener tween)
    {
        if(tweenAlpha.alpha == 1f)
        {
            if(onDurationTime)
                tweenAlpha.duration = durationTime;

            tweenAlpha.Play(false);
        }
        else if(tweenAlpha.alpha == 0f)
        {
            Destroy(this.gameObject);
        }
    }
}
