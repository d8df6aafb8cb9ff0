/*
 * Fills the super boss reward panel from CSuperbossResult.damageList. Ranks 1 to 3 fill label
 * slots 0 to 2. The entry whose nickname matches the local user also fills the last slot and
 * lights chest icons that get fewer as rank grows.
 */
using UnityEngine;

public class CSbossReward : MonoBehaviour {
	private enum REWARD_SEQUENCE
	{
		RANK_ONE = 1,
		RANK_TWO,
		RANK_THREE,
		MY_RANK
	}
	
	public UISprite [] 	MyChestBoxs;
	public UILabel [] 	Levels;
	public UILabel [] 	Nicknames;
	public UILabel		MyRankingLabel;
	public UISprite		MyRankingSprite;
	
	
	private readonly int 		MAX_CHEST_BOX	= 4;
	
	public void SetRewardPanelProperty()
	{
		
		foreach(CDamageInfo info in CSuperbossResult.damageList)
		{
			if( info.ranking == 1 || info.ranking == 2 || info.ranking == 3 )
			{
				int index = info.ranking-1;
				Levels[index].text = info.level.ToString();
				Nicknames[index].text = info.nickName;
			}
				
			
			if( info.nickName.Equals(CUserData.Instance.nickname ))
			{
				// Boxes = 5 - rank, so rank 1 gives four and rank 3 gives two. Rank 4 or worse is
				// clamped to one box, with the rank shown as text instead of a sprite.
				int boxCnt = MAX_CHEST_BOX - info.ranking+1;
				if( boxCnt <= 1 )
				{
					boxCnt = 1;
					MyRankingSprite.enabled = false;
						MyRankingLabel.text = info.ranking.ToString();					
				}
				else
				{
						MyRankingLabel.text =  string.Empty ;
					MyRankingSprite.spriteName = string.Format("ranking_{0}", info.ranking);
					MyRankingSprite.enabled = true;
					MyRankingSprite.MakePixelPerfect();
				}
					
				
				
				for( int i = 0; i < MAX_CHEST_BOX ; ++ i )
				{
					if( i < boxCnt )
						MyChestBoxs[i].enabled = true;
					else
						MyChestBoxs[i].enabled = false;
				}
				
				Nicknames[Nicknames.Length-1].text = info.nickName;
				Levels[Levels.Length-1].text = info.level.ToString();
			}
		}
	}
}
