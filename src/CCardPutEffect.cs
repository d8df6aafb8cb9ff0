/*
 * Unity component exposing two UITexture arrays, CardPutEffect and CardFPutEffect, for inspector
 * assignment, plus two public show methods.
 */
using UnityEngine;

public class CCardPutEffect : MonoBehaviour {

	public UITexture[] CardPutEffect;
	public UITexture[] CardFPutEffect;
	
	public void ShowMyCardPutEffect()
	{
	}

	public void ShowFriendCardPutEffect()
	{
	}
}
