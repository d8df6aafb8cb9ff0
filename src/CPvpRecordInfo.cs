/*
 * Copies the static PvP record counters into their labels every frame, so other code only has to
 * set the statics. The ranking goes into MatchWinPercent and is shown as "-" when it is -1.
 */
using UnityEngine;

public class CPvpRecordInfo : MonoBehaviour {
	
	public UILabel MatchLabel;
	public static int match = 0;
	
	
	public UILabel MatchLoseLabel; 
	public static int matchLose = 0;
	
	
	public UILabel MatchWinLabel;
	public static int matchWin = 0;
	
	
	
	public UILabel MatchWinPercent;
	public static int matchRanking = 0;
	
	
	public UILabel MtchSumPotin;
	public static int matchSumPotin = 0;//pvp 점수
	
	
	public UILabel UserNick;

	// Update is called once per frame
	void Update () {
		
		MatchLabel.text = match.ToString();
		MatchLoseLabel.text = matchLose.ToString();
		MatchWinLabel.text = matchWin.ToString();
		MtchSumPotin.text = matchSumPotin.ToString();
		
		if(matchRanking==-1){
			MatchWinPercent.text="-";
		}else{
			MatchWinPercent.text=string.Format("{0}",matchRanking);
		}
		
		UserNick.text = CUserData.Instance.nickname;
	}
}
