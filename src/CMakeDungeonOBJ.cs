/*
 * Shows one dungeon map object as a sprite. ObjectSpriteChange turns a type code into a sprite
 * name from objectSpriteName, or hides the sprite, and records the object's local x position and
 * type in public fields; Awake must run first because it caches the UISprite.
 */
using UnityEngine;

public class CMakeDungeonOBJ : MonoBehaviour {
	
	private UISprite uiSprite;
	public bool  openObject = false;
	public float objectPositionX = 0.0f;
	public int   objectType = 0;
	
	/// <summary>
	/// Indexed by type code; 5 to 7 are the opened forms of battle, gift and better gift, and 8 is
	/// the boss sprite.
	/// </summary>
	private readonly string[] objectSpriteName = new string[]{ "choice_battle_off", "choice_battle_off", "choice_gift_off", "choice_battle_off", "choice_bettergift_off", "choice_battle_on", "choice_gift_on", "choice_bettergift_on", "choice_progress_boss"};
	
	// Use this for initialization
	void Awake () 
	{
		uiSprite = GetComponent<UISprite>();
		objectPositionX = transform.localPosition.x;
	}
	
	public void ObjectSpriteChange(int type)
	{
		switch(type)
		{
		// Types 0 and 3 disable the sprite instead of renaming it; the other cases never re-enable
		// it.
		case 0:
			uiSprite.enabled = false;
			objectPositionX = transform.localPosition.x;
			objectType = type;
			break;
		case 1:
			uiSprite.spriteName = objectSpriteName[1];
			objectPositionX = transform.localPosition.x;
			objectType = type;
			break;
		case 2:
			uiSprite.spriteName = objectSpriteName[2];
			objectPositionX = transform.localPosition.x;
			objectType = type;
			break;
		case 3:
			uiSprite.enabled = false;
			objectPositionX = transform.localPosition.x;
			objectType = type;
			break;
		case 4:
			uiSprite.spriteName = objectSpriteName[4];
			objectPositionX = transform.localPosition.x;
			objectType = type;
			break;
		case 5: //open battle
			uiSprite.spriteName = objectSpriteName[5];
			objectPositionX = transform.localPosition.x;
			objectType = type;
			break;
		case 6: //open gift
			uiSprite.spriteName = objectSpriteName[6];
			objectPositionX = transform.localPosition.x;
			objectType = type;
			break;
		case 7: //open better gift
			uiSprite.spriteName = objectSpriteName[7];
			objectPositionX = transform.localPosition.x;
			objectType = type;
			break;
		// Type 8 sets the boss sprite and position but leaves objectType unchanged.
		case 8:
			uiSprite.spriteName = objectSpriteName[8];
			objectPositionX = transform.localPosition.x;
			break;
		// Values outside 0 to 8 change nothing.
		default :
			break;
		}
	}
}
