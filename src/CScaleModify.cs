/*
 * Animates a UISprite status slot between three fixed local positions. Public calls set flags, and
 * Update advances them each frame. StartScaleDownToOrigin enlarges the sprite and makes it
 * transparent, then Update shrinks it to rest scale while fading it in. DisappearSprite fades it
 * out, deactivates it and resets it to its own slot. MovingDownLine(int) slides it down one line.
 */
using UnityEngine;

public class CScaleModify : MonoBehaviour {

	readonly int MINUS_AlPAH_DELTA = 5;

	readonly Vector3[] STAUS_LINES = 
	{
		new Vector3(-155, 5, 5),
		new Vector3(-155, 85, 5),
		new Vector3(-155, 165, 5)
	};
	readonly Vector3 ORIGIN_SCALE = new Vector3(100, 91, 1);

	UISprite		uiSprite;
	Vector3			targetScale = Vector3.zero;
	float			stretchValue = 1.0f;
	float			scaleUpSpeed = 500.0f;
	bool			isScaleDownOrigin = false;
	bool			isDisappear = false;
	bool			isDownLine = false;
	float			movingSpeed = 200.0f;
	int				destIndex;
	int				positionIndex;

	void Start ()
	{
		uiSprite = GetComponent<UISprite>();

		// Any other name leaves positionIndex at 0.
		if( name.Equals("Status_01") )
		{
			positionIndex = 0;
		}
		else if( name.Equals("Status_02") )
		{
			positionIndex = 1;
		}
		else if( name.Equals("Status_03") )
		{
			positionIndex = 2;
		}
	}



	// Update is called once per frame
	void Update () 
	{
		ScaleDownToOriginProcess();
		DisappearProcess();
		MovingDownLine();
	}

	void MovingDownLine()
	{
		if( !isDownLine )
		{
			return;
		}

		uiSprite.transform.localPosition = Vector3.MoveTowards(uiSprite.transform.localPosition, STAUS_LINES[destIndex], Time.deltaTime * movingSpeed);
		
		// Exact equality is reached because MoveTowards returns the target once it is within the
		// step distance.
		if( uiSprite.transform.localPosition.Equals( STAUS_LINES[destIndex] ) )
		{
			isDownLine = false;
		}
	}

	void DisappearProcess()
	{
		if( !isDisappear )
		{
			return;
		}


		uiSprite.alpha -= Time.deltaTime * MINUS_AlPAH_DELTA;

		if( uiSprite.alpha <= 0 )
		{
			// The number after the underscore picks the slot: "Status_02" gives 2, which is slot
			// index 1.
			int index = int.Parse(name.Split('_')[1]);
			uiSprite.gameObject.active = false;
			uiSprite.transform.localPosition = STAUS_LINES[index - 1];
			uiSprite.alpha = 1.0f;
			isDisappear = false;
		}
	}

	void ScaleDownToOriginProcess()
	{
		if( !isScaleDownOrigin )
		{
			return;
		}

		uiSprite.transform.localPosition = STAUS_LINES[positionIndex];
		uiSprite.alpha += Time.deltaTime * MINUS_AlPAH_DELTA;
		uiSprite.transform.localScale = Vector3.MoveTowards(uiSprite.transform.localScale, ORIGIN_SCALE, Time.deltaTime * scaleUpSpeed);

		if( uiSprite.transform.localScale.Equals(ORIGIN_SCALE) )
		{
			isScaleDownOrigin = false;
		}
	}

	public void StartScaleDownToOrigin()
	{
		if( !gameObject.active )
		{
			gameObject.active = true;
		}

		if( uiSprite == null )
		{
			uiSprite = GetComponent<UISprite>();
		}

		// With stretchValue 1, this is (200, 182, 2), twice the rest scale.
		targetScale = ORIGIN_SCALE + ORIGIN_SCALE * stretchValue;
		uiSprite.transform.localScale = targetScale;
		uiSprite.alpha = 0;
		isScaleDownOrigin = true;
	}

	public void DisappearSprite( int disPos )
	{
		isDisappear	= true;
		transform.localPosition = STAUS_LINES[ disPos ];
	}

	public void MovingDownLine( int destIdx )
	{
		if( !gameObject.active )
		{
			return;
		}

		// The sprite starts on the line one above its destination, so destIdx must be 0 or 1.
		transform.localPosition = STAUS_LINES[ destIdx+1 ];
		destIndex = destIdx;
		isDownLine = true;
	}
}
