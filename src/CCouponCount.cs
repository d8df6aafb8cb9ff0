/*
 * Places the label and fills in the coupon text based on the loaded scene's name. Each scene uses
 * its own localization key and its own item count from CUserData.ItemDic.
 */
using UnityEngine;

public class CCouponCount : MonoBehaviour {

	private UILabel uiLabel;

	/// <summary>
	/// The two positions differ only in depth (-6 against 0).
	/// </summary>
	private readonly Vector3 DUNGEON_POS_VEC3 = new Vector3(215f, 320f, -6f);
	private readonly Vector3 COLOSEUM_POS_VEC3 = new Vector3(215f, 320f, 0f);

	// Use this for initialization
	void Start () {
		uiLabel = GetComponent<UILabel>();

		// In any other scene the label keeps the position and text it had in the scene.
		if(Application.loadedLevelName.Equals("DungeonListScene")) {
			transform.localPosition = DUNGEON_POS_VEC3;
			string text = string.Format(Localization.instance.Get("dungeon_coupon_message"), CUserData.Instance.ItemDic[2003]);
			uiLabel.text = text;
		} else if(Application.loadedLevelName.Equals("ColosseumScene")) {
			transform.localPosition = COLOSEUM_POS_VEC3;
			string text = string.Format(Localization.instance.Get("colosseum_coupon_message"), CUserData.Instance.ItemDic[2006]);
			uiLabel.text = text;
		}
	}

}
