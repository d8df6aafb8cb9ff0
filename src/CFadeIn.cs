/*
 * Fades a sprite in from transparent whenever Space is pressed, raising its alpha each frame until
 * it reaches one.
 */
using UnityEngine;

public class CFadeIn : MonoBehaviour {

	private UISprite sprite;
	private bool isFadeIn = false;
	private float sFadeTime = 0.0f;



	// Use this for initialization
	void Start () {
		sprite = GetComponent<UISprite>();


	}


	
	// Update is called once per frame
	void Update () {
		//按下空格键
		if(Input.GetKeyDown(KeyCode.Space))
		{
			sprite.alpha = 0.0f;
			isFadeIn = true;
			sFadeTime = Time.realtimeSinceStartup;
		}


		if(isFadeIn)
		{
			float _tval = Time.realtimeSinceStartup - sFadeTime;
			// Each frame adds half the squared seconds since the press, such as 0.125 at 0.5 s, so
			// the steps grow larger as time passes.
			sprite.alpha +=  (_tval * _tval) *0.5f;
			
			if(sprite.alpha >= 1.0f)
			{
				isFadeIn = false;
				
			}
		}

	}

}
