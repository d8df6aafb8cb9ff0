/*
 * Fakes a card flip by squeezing the card's x scale to 0 and back. At zero width it swaps the
 * blank face according to isPicture, so each isRotate request does one flip. isInActivity instead
 * collapses the card, resets it to its blank face and pushes it back to z 100.
 */
using UnityEngine;

public class CTrickRotate : MonoBehaviour
{
	public bool isRotate = false;
	public bool isInActivity = false;
	public GameObject BlankCard;
	public GameObject CardForeface;
	public UITexture texPicture;
	
	private bool isPicture = false; // 0 : Blank, 1: Picture
	private bool isScaleUp = false; // 0 : Scale Down, 1: Scale Up
	
	/// <summary>
	/// Scale units per second: from a scale of 1, each half of the flip takes about 0.1 s.
	/// </summary>
	private int trickRotDelta = 10;
	
	private Vector3 originScale = Vector3.zero;
	private Vector3 minScale = Vector3.zero;
	
	private void Start()
	{
		minScale = originScale = transform.localScale;
		minScale.x = 0;
	}
	
	private void Update()
	{
		TrickRotateProcess();
		InActivityTrickRotate();
	}
	
	public void InitRotate()
	{
		BlankCard.active = true;
		isPicture = false;
	}
	
	private void TrickRotateProcess(){
		if (!isRotate)	return;

		if (!isScaleUp)
		{
			transform.localScale = Vector3.MoveTowards(transform.localScale, minScale, Time.deltaTime * trickRotDelta);
			
			// Exact equality works because MoveTowards returns the target itself once it is within
			// one step.
			if (transform.localScale.Equals(minScale))
			{
				// If the picture was showing, the blank goes back on, and the other way round;
				// isPicture is flipped only when the card is full width again.
				BlankCard.active = isPicture;
				isScaleUp = true;
			}
		}
		else
		{
			transform.localScale = Vector3.MoveTowards(transform.localScale, originScale, Time.deltaTime * trickRotDelta);
			
			if (transform.localScale.Equals(originScale))
			{
				isScaleUp = false;
				isRotate = false;
				isPicture = !isPicture;
			}
		}
	}
	
	private void InActivityTrickRotate()
	{
		if (!isInActivity)		return;
		
		transform.localScale = Vector3.MoveTowards(transform.localScale, minScale, Time.deltaTime * trickRotDelta);
		
		if (transform.localScale.Equals(minScale))
		{
			transform.localScale = originScale;
			BlankCard.active = true;
			isPicture = false;
			isInActivity = false;
			Vector3 tmpPos = transform.localPosition;
			tmpPos.z = 100;
			transform.localPosition = tmpPos;
		}
	}
}
