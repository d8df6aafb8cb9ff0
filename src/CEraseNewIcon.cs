/*
 * Clears the new-card flag on every owned and friend card when this component is disabled, looking
 * each one up by uniqueID, and in MenuScene also switches off the enabled New sprite on each card
 * item listed in items.
 */
using UnityEngine;

/// <summary>
/// 카드뷰에 있는 New 이미지를 끈다.
/// </summary>
public class CEraseNewIcon : MonoBehaviour {
	public static bool isNewMenuErase = false;
	public CItemManager items;

	void OnDisable() {
		for(int i = 0 ; i < CUserData.Instance.listCardData.Count; i ++) {
			int uid = CUserData.Instance.listCardData[i].uniqueID;
			CUserData.Instance.aryCardData[uid].IsNew = false;
		}
		
		for(int i = 0 ; i < CUserData.Instance.listFriendCardData.Count ; i ++) {
			int uid = CUserData.Instance.listFriendCardData[i].uniqueID;
			CUserData.Instance.aryFriendCardData[uid].IsNew = false;
		}
		
		if(CGlobalvariable.currentSceneName.Equals("MenuScene")) {
			for(int i = 0 ; i < items.generateItems.Count ; i++) {
				if(items.generateItems[i].NewCard != null && items.generateItems[i].NewCard.enabled) {
					items.generateItems[i].NewCard.enabled = false;
				}	
			}
		}
	}
}
