/*
 * Configures one row of the super boss reward list, and its layout depends on the GameObject's
 * name: "MyRewardItem" is the local user's own row, "FinderRewardItem" a fixed two-box row, and
 * any other name a plain ranking row. SetLabelProperty fills level and nickname and shows ranks
 * below four as a sprite, higher ranks as text. It enables reward box sprites by rank, switching
 * the user's row between a four-box and a six-box layout when isMyFinder adds two bonus boxes.
 */
using UnityEngine;

public class CSbossRewardItem : MonoBehaviour 
{
	private static readonly Vector3 [] FOUR_BOX_POSITON	= new Vector3[]{ new Vector3(34.57204f,-182f), new Vector3(74.99082f,-182f),
																			new Vector3(115.5219f,-182f) , new Vector3(156.1705f,-182f) };
	private static readonly Vector3 [] SIX_BOX_POSITON	= new Vector3[]{ new Vector3(26f,-182f), new Vector3(54f,-182f),
																			new Vector3(82f,-182f) , new Vector3(110f,-182f) ,
																			new Vector3(138f,-182f) , new Vector3(166f,-182f)  };
	private readonly Vector3 	FOUR_MAX_BOX_SIZE 	= new Vector3( 40f,45f,1f );
	private readonly Vector3 	SIX_MAX_BOX_SIZE 	= new Vector3( 35f,40f,1f );
	
	private readonly Vector3 	NOT_REWARD_TXT_POS	= new Vector3( 94.5f , -180f , 0f );
	
	private readonly int  MAX_SPRITE_RANKING	= 4;
	
    public UILabel		Level;
    public UILabel		Nickname;
    public UILabel		Ranking;
	public UILabel		NotRewardTxt;
	
    public UISprite		RankingSprite;
    public UISprite		ItemBg;
    public UISprite[]	RewardBoxs;
	
	
	public void SetLabelProperty( int lev	, string nickName 	, int rank , bool isMyFinder )
	{
		
		
		// In DungeonListScene only the z of the background's local position changes, to 10.
		if( Application.loadedLevelName.Equals("DungeonListScene"))
		{
			Vector3 scale = ItemBg.transform.localPosition;
			scale.z = 10f;
			ItemBg.transform.localPosition = scale;
		}
		
		// All boxes start hidden; the rank rules below switch on only the ones to show.
		for( int i = 0; i < RewardBoxs.Length ; ++ i )
			RewardBoxs[i].enabled = false;
		
		// The six-box branch walks every entry of RewardBoxs against a six-entry position table,
		// so the array must hold no more than six; the other branches index boxes 0 to 3.
		if( gameObject.name.Equals("MyRewardItem") && !isMyFinder )
		{
			for( int i = 0; i < 4 ; ++ i )
			{
				RewardBoxs[i].transform.localPosition = FOUR_BOX_POSITON[i];
				RewardBoxs[i].transform.localScale = FOUR_MAX_BOX_SIZE;
			}
		}
		else if( gameObject.name.Equals("MyRewardItem") && isMyFinder )
		{
			for( int i = 0; i < RewardBoxs.Length ; ++  i)
			{
				RewardBoxs[i].transform.localPosition = SIX_BOX_POSITON[i];
				RewardBoxs[i].transform.localScale = SIX_MAX_BOX_SIZE;		
			}
		}
			
		
		Level.text	 = lev.ToString();
		Nickname.text = nickName;
		
		if( !gameObject.name.Equals("FinderRewardItem") )
		{
			if(rank < MAX_SPRITE_RANKING )
			{
				RankingSprite.spriteName = string.Format("ranking_{0}" , rank);
				RankingSprite.enabled = true;
				RankingSprite.MakePixelPerfect( );
				Ranking.text  = string.Empty ;
			}
			else
			{
				Ranking.text  = rank.ToString();
				RankingSprite.enabled = false;
			}
		}
		
		
		if( rank <= CGlobalvariable.maxSbossRewardCnt )
		{
			
			if( rank < MAX_SPRITE_RANKING )
			{
				// Enables boxes 0 through 4 - rank: rank 1 shows four and rank 3 shows two, the
				// same count CSbossReward gives.
				for( int i = 0; i <= MAX_SPRITE_RANKING - rank;	++ i )
					RewardBoxs[i].enabled = true;
				
				if( gameObject.name.Equals("MyRewardItem") && isMyFinder)
				{
					// With isMyFinder the next two hidden boxes also turn on, so rank 1 reaches
					// six.
					int t = 0;
					for( int i = 0; i < RewardBoxs.Length ; ++ i )
					{
						if( !RewardBoxs[i].enabled)
						{
							RewardBoxs[i].enabled = true;
							++ t;
							if(  t == 2 )
								break;
						}
					}
				}
			}
			else
			{
				RewardBoxs[0].enabled = true;
			}
			
			if( NotRewardTxt != null)
				NotRewardTxt.text = string.Empty ;
		}
		else if( gameObject.name.Equals("MyRewardItem") && isMyFinder )
		{
			// Outside the reward ranks the finder still earns two boxes, placed in the four-box
			// positions.
			RewardBoxs[0].enabled = RewardBoxs[1].enabled = true;
			RewardBoxs[2].enabled = RewardBoxs[3].enabled = false;
				
			
			for( int i = 0; i < 4 ; ++ i )
			{
				RewardBoxs[i].transform.localPosition = FOUR_BOX_POSITON[i];
				RewardBoxs[i].transform.localScale = FOUR_MAX_BOX_SIZE;
			}
				
			if( NotRewardTxt != null)
				NotRewardTxt.text = string.Empty ;
		}
		else
		{
			// Only rows that have a NotRewardTxt label hide boxes 0 to 3 and move that label into
			// place.
			if( NotRewardTxt != null)
			{
				RewardBoxs[0].enabled = false;
				RewardBoxs[1].enabled = 
					RewardBoxs[2].enabled = 
					RewardBoxs[3].enabled = false;	
				NotRewardTxt.transform.localPosition = NOT_REWARD_TXT_POS;
			}
				
		}
		
		// The finder row always ends with exactly two boxes, overriding whatever the rank rules
		// set above.
		if( gameObject.name.Equals("FinderRewardItem") )
		{
			RewardBoxs[0].enabled = RewardBoxs[1].enabled = true;
			RewardBoxs[2].enabled = RewardBoxs[3].enabled = false;	
		}
		
		
		// Plain ranking rows that belong to the local user get the reward_my background.
		if( nickName.Equals(CUserData.Instance.nickname  ) &&
			!gameObject.name.Equals("FinderRewardItem")&&
			!gameObject.name.Equals( "MyRewardItem"))
			ItemBg.spriteName = "reward_my";
	}
}
