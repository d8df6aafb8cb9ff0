/*
 * Fills four battle HUD labels from user data on the first Update, then rewrites the gold and star
 * labels every frame. The dungeon label shows the dungeon name in normal battles, or a coloured
 * "nickname VS enemy" line tagged PVP or SPARING.
 */
using UnityEngine;

public class CBattleTxtInfo : MonoBehaviour {

	public UILabel TxtGold;
	public UILabel TxtLevel;
	public UILabel TxtStar;
	public UILabel TxtDungeon;
	
	private	bool isInit = false;
	private void Start() {
		
	}

	private void Update () {
		// isInit makes this block run on the first frame only.
		if(!isInit) {
			TxtGold.text	= CUserData.Instance.preGold.ToString();
			TxtLevel.text	= string.Format("Lv.{0}", CUserData.Instance.preLevel);
			TxtStar.text	= CUserData.Instance.preStar.ToString();
			
			if(!CUtil.IsPvpOrSparingMode()) {
				TxtDungeon.text	= CGlobalvariable.DungeonName;
			} else {
				if(CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.PVP_MODE) {
					// The bracketed hex codes are NGUI colour tags: white for the tag, grey for
					// the names and red for VS.
					TxtDungeon.text = string.Format("[FFFFFF][PVP] [aaaaaa]{0} [FF0000]VS [aaaaaa]{1}"
													, CUserData.Instance.nickname
  													, CGlobalvariable.EnemyName
					);
				} else {
					TxtDungeon.text = string.Format("[FFFFFF][SPARING] [aaaaaa]{0} [FF0000]VS [aaaaaa]{1}"
													, CUserData.Instance.nickname
  													, CGlobalvariable.EnemyName
					);
				}
			}
			isInit	= true;
		}
		
		if(!TxtGold.text.Equals( CUserData.Instance.preGold)) {
			TxtGold.text	= CUserData.Instance.preGold.ToString();
		}
		
		if(!TxtStar.text.Equals(CUserData.Instance.preStar)) {
			TxtStar.text	= CUserData.Instance.preStar.ToString();
		}
	}
}
