/*
 * Four seconds after Start, plays the attached TweenAlpha in reverse to fade the object.
 */
using UnityEngine;

public class CUseLimitation : MonoBehaviour 
{
 	private TweenAlpha tweenAlpha;
	
	// Use this for initialization
	void Start () 
	{
		tweenAlpha = GetComponent<TweenAlpha>();
		
		Invoke("FadeOutUseLimitaion", 4f);
	}
	
	private void FadeOutUseLimitaion()
	{
		tweenAlpha.Play(false);
	}
}
