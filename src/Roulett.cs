/*
 * While roulette points remain or onedayroulette is "N", pulses the child sprite: alpha falls to 0
 * and rises back to 1 at fadeTime per second, so fadeTime 1 gives a two-second cycle. Otherwise
 * sprite name and alpha stay unchanged.
 */
using UnityEngine;

public class Roulett : MonoBehaviour {


	[HideInInspector] private UISprite uiSprite;
	private bool FadeCheck = false;
	public int fadeTime = 1;
	
	// Use this for initialization

	void Start () 
	{
	
	}

	void Awake()
	{
		uiSprite = GetComponentInChildren<UISprite>();
	}

	// Update is called once per frame
	void Update () 
	{
		if(CGlobalvariable.roulettepoint > 0 || CGlobalvariable.onedayroulette == "N")
		{
			uiSprite.spriteName = "Roulette_butt_on";
			
			if(uiSprite.enabled)
			{
				
				if(uiSprite.alpha <= 1 && FadeCheck == false)
				{
					uiSprite.alpha -= Time.deltaTime * fadeTime;
					if(uiSprite.alpha <= 0)
					{
						uiSprite.alpha = 0;
						FadeCheck = true;
					}
				}
				else if(FadeCheck == true)
				{
					uiSprite.alpha += Time.deltaTime * fadeTime;
					if(uiSprite.alpha >= 1)
					{
						uiSprite.alpha = 1;
						FadeCheck = false;
					}
				}
			}
		}
	}
}
