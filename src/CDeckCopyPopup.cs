/*
 * Drives a three-button deck picker popup and records the pick in selectedDeck. ShowDeckCopyPopup
 * resets every button to its off sprite and disables the button matching
 * CCardCombatMenu.panelType. Each click handler then turns its own button on and turns off any
 * other button that is on. Button state lives only in the sprite names, so the handlers compare
 * normalSprite strings to tell disabled, on and off apart. ShowDeckCopyPopup must run each time
 * the popup opens, so that the disabled button and selectedDeck = 0 are in place before any click.
 */
using UnityEngine;
using JsonFx.Json;

public class CDeckCopyPopup : MonoBehaviour {
	
	public UIImageButton Deck01;
	public UIImageButton Deck02;
	public UIImageButton Deck03;
	
	/// <summary>
	/// 0 means nothing picked, 1 to 3 name the button picked; only ShowDeckCopyPopup resets it to
	/// 0.
	/// </summary>
	public int selectedDeck;
	
	public void ShowDeckCopyPopup()
	{
		// Everything is reset to off first, so a selection or disabled button left from the
		// previous opening does not carry over.
		selectedDeck = 0;
		Deck01.normalSprite = Deck01.hoverSprite = Deck01.pressedSprite = "deck_pop_bt_1_off";
		Deck01.target.spriteName = "deck_pop_bt_1_off";
		Deck02.normalSprite = Deck02.hoverSprite = Deck02.pressedSprite = "deck_pop_bt_2_off";
		Deck02.target.spriteName = "deck_pop_bt_2_off";
		Deck03.normalSprite = Deck03.hoverSprite = Deck03.pressedSprite = "deck_pop_bt_3_off";
		Deck03.target.spriteName = "deck_pop_bt_3_off";
		
		// Example: with panelType SECOND_TYPE, Deck02 gets the _dis sprite, and OnClickSecondDeck
		// then returns at once, so that deck cannot be picked.
		if( CCardCombatMenu.panelType == CCardCombatMenu.PANEL_TYPE.FIRST_TYPE)
		{
			Deck01.normalSprite = Deck01.hoverSprite = Deck01.pressedSprite = "deck_pop_bt_1_dis";
			Deck01.target.spriteName = "deck_pop_bt_1_dis";
		}
		else if( CCardCombatMenu.panelType == CCardCombatMenu.PANEL_TYPE.SECOND_TYPE)
		{
			Deck02.normalSprite = Deck02.hoverSprite = Deck02.pressedSprite = "deck_pop_bt_2_dis";
			Deck02.target.spriteName = "deck_pop_bt_2_dis";

		}
		else if( CCardCombatMenu.panelType == CCardCombatMenu.PANEL_TYPE.THIRD_TYPE)
		{
			Deck03.normalSprite = Deck03.hoverSprite = Deck03.pressedSprite = "deck_pop_bt_3_dis";
			Deck03.target.spriteName = "deck_pop_bt_3_dis";
		}
		
		// NGUI's MakePixelPerfect resizes each sprite to the native size of the sprite name just
		// set.
		Deck01.target.MakePixelPerfect();
		Deck02.target.MakePixelPerfect();
		Deck03.target.MakePixelPerfect();
	}
	
	private void OnClickCancelDeckCopy(GameObject go)
	{
		// Only hides the popup; selectedDeck keeps its value until the next ShowDeckCopyPopup.
		gameObject.SetActiveRecursively(false);
	}
	
	private void OnClickFirstDeck(GameObject go)
	{
		// A disabled button ignores clicks and leaves selectedDeck and the other buttons
		// unchanged.
		if(Deck01.normalSprite.Equals("deck_pop_bt_1_dis"))
			return;
		
		Deck01.normalSprite = Deck01.hoverSprite = Deck01.pressedSprite = "deck_pop_bt_1_on";
		Deck01.target.spriteName = "deck_pop_bt_1_on";
		Deck01.target.MakePixelPerfect();
		
		selectedDeck = 1;
		// Only a button that is currently on is switched off, so the disabled button keeps its
		// _dis sprite.
		if(Deck02.normalSprite.Equals("deck_pop_bt_2_on"))
		{
			Deck02.normalSprite = Deck02.hoverSprite = Deck02.pressedSprite = "deck_pop_bt_2_off";
			Deck02.target.spriteName = "deck_pop_bt_2_off";
		}
		
		if(Deck03.normalSprite.Equals("deck_pop_bt_3_on"))
		{
			Deck03.normalSprite = Deck03.hoverSprite = Deck03.pressedSprite = "deck_pop_bt_3_off";
			Deck03.target.spriteName = "deck_pop_bt_3_off";
		}
	}
	
	private void OnClickSecondDeck(GameObject go)
	{
		if(Deck02.normalSprite.Equals("deck_pop_bt_2_dis"))
			return;
		
		Deck02.normalSprite = Deck02.hoverSprite = Deck02.pressedSprite = "deck_pop_bt_2_on";
		Deck02.target.spriteName = "deck_pop_bt_2_on";
		Deck02.target.MakePixelPerfect();
		selectedDeck = 2;
		
		if(Deck01.normalSprite.Equals("deck_pop_bt_1_on"))
		{
			Deck01.normalSprite = Deck01.hoverSprite = Deck01.pressedSprite = "deck_pop_bt_1_off";
			Deck01.target.spriteName = "deck_pop_bt_1_off";
		}
		
		if(Deck03.normalSprite.Equals("deck_pop_bt_3_on"))
		{
			Deck03.normalSprite = Deck03.hoverSprite = Deck03.pressedSprite = "deck_pop_bt_3_off";
			Deck03.target.spriteName = "deck_pop_bt_3_off";
		}
	}
	
	private void OnClickThirdDeck(GameObject go)
	{
		if(Deck03.normalSprite.Equals("deck_pop_bt_3_dis"))
			return;
		
		Deck03.normalSprite = Deck03.hoverSprite = Deck03.pressedSprite = "deck_pop_bt_3_on";
		Deck03.target.spriteName = "deck_pop_bt_3_on";
		Deck03.target.MakePixelPerfect();
		selectedDeck = 3;
		
		if(Deck01.normalSprite.Equals("deck_pop_bt_1_on"))
		{
			Deck01.normalSprite = Deck01.hoverSprite = Deck01.pressedSprite = "deck_pop_bt_1_off";
			Deck01.target.spriteName = "deck_pop_bt_1_off";
		}
		
		if(Deck02.normalSprite.Equals("deck_pop_bt_2_on"))
		{
			Deck02.normalSprite = Deck02.hoverSprite = Deck02.pressedSprite = "deck_pop_bt_2_off";
			Deck02.target.spriteName = "deck_pop_bt_2_off";
		}
	}
}
