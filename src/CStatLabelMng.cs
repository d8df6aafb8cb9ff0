/*
 * Shows one chosen stat for each of the player's cards as labels that fade in, indexed by card
 * slot. InitStatLabels clears and hides all labels and records the start time. ShowDeckInfoStat
 * fills the labels for occupied slots, and Update raises their alpha over real time.
 */
using UnityEngine;

public class CStatLabelMng : MonoBehaviour {
	public enum STAT_LABEL {
		ATK,
		DEF,
		DEX,
		CON,
		HP
	}
	
	public CMyDeckMng MyDeckMng;
	public UILabel[] StatLabels;
	public UISprite[] StatBgs;

	private float sTime;
	
	void Start () {
		InitStatLabels();
	}

	void Update () {
		for (int i = 0; i < StatLabels.Length; ++i) {
			if (StatBgs[i].enabled && StatLabels[i].alpha < 1.0f) {
				UILabel stat = StatLabels[i];
				
				// Real time keeps the fade running while the open info panel holds timeScale at 0;
				// alpha goes from 0 to 1 in 0.2 seconds and stops being set once the label reaches
				// 1.
				float alpha = (Time.realtimeSinceStartup - sTime) * 5;
				StatBgs[i].alpha = alpha;
				stat.alpha = alpha;
			}
		}
	}
	
	/// <summary>
	/// Each occupied slot needs entries in myBattleStat, StatLabels and StatBgs. Stats are
	/// truncated to integers, and HP shows as current over max, for example "45/" and "120" with a
	/// blank line between them.
	/// </summary>
	public void ShowDeckInfoStat(STAT_LABEL statLabel) {
		InitStatLabels();
			
		for (int i = 0; i < MyDeckMng.MyCards.Length; ++i) {
			if (MyDeckMng.MyCards[i] != null) {
				switch (statLabel) {
					case STAT_LABEL.ATK:
						StatBgs[i].enabled = true;
						StatLabels[i].text = ((int)MyDeckMng.myBattleStat[i].ATK).ToString();
						break;
		
					case STAT_LABEL.DEF:
						StatBgs[i].enabled = true;
						StatLabels[i].text = ((int)MyDeckMng.myBattleStat[i].DEF).ToString();
						break;
					
					case STAT_LABEL.DEX:
						StatBgs[i].enabled = true;
						StatLabels[i].text = ((int)MyDeckMng.myBattleStat[i].DEX).ToString();
						break;
					
					case STAT_LABEL.CON:
						StatBgs[i].enabled = true;
						StatLabels[i].text = ((int)MyDeckMng.myBattleStat[i].CON).ToString();
						break;
						
					case STAT_LABEL.HP:
						StatBgs[i].enabled = true;
						string hp = string.Format("{0}/\n\n{1}",
							(int)MyDeckMng.myBattleStat[i].HP,
							(int)MyDeckMng.myBattleStat[i].MAXHP);
						
						StatLabels[i].text = hp;
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Clears every label and hides its background; StatBgs must be at least as long as StatLabels.
	/// The reset start time restarts the fade-in for the next stat shown.
	/// </summary>
	public void InitStatLabels() {
		for (int i = 0; i < StatLabels.Length; ++i) {
			StatLabels[i].text = string.Empty;
			StatBgs[i].enabled = false;
			StatLabels[i].alpha = 0f;
			StatBgs[i].alpha = 0f;
		}
		
		sTime = Time.realtimeSinceStartup;
	}
}
