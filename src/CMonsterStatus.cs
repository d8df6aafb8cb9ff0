/*
 * Shows up to three buff or debuff icons, with turn counters, beside a monster's HP bar.
 * PushMonsterStatusIcon adds an entry to buffList, sorts the list by expiry turn with the latest
 * first, and redraws the first three entries into slots 0 to 2. PopMonsterStatusIcon drops entries
 * that expire on the current turn, hides slots left empty and redraws the rest. Each redrawn icon
 * pops in at triple size, and Update shrinks it back, runs the slide animation and refreshes the
 * counters. Start places the slots once, except on the dummy HP copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMonsterStatus : MonoBehaviour {

	public UISprite[] Statuses;
	public UILabel[] StatusCnt;

	/// <summary>
	/// Slots run from 0 to 2; entries past the third stay in buffList but are not shown.
	/// </summary>
	const int STATUS_INDEX_END = 2;
	const int STATUS_INDEX_START = 0;

	readonly float STRETCH_VALUE = 3f;
	/// <summary>
	/// World offsets of the three slots from this object's position, 0.06 apart on x.
	/// </summary>
	readonly Vector3[] ICON_OFFSET = { new Vector3(-0.06f, 0.02f, 0f), new Vector3(0, 0.02f, 0f), new Vector3(0.06f, 0.02f, 0f) };
	Vector3[] iconPos = { new Vector3(-0.06f, 0.02f, 0f), new Vector3(0, 0.02f, 0f), new Vector3(0.06f, 0.02f, 0f) };
	
	/// <summary>
	/// Read from slot 0 in Start and used as the resting scale of every slot.
	/// </summary>
	Vector3 originScale = Vector3.zero;
	
	bool[] isScaleEff = new bool[3];
	float[] sumTimes = new float[3];
	
	bool[] isMovingLeft = new bool[3];
	float[] moveSumTimes = new float[3];

	/// <summary>
	/// Turns left for each slot when PushMonsterStatusIcon last filled it; StatusRemainNumber uses
	/// this to pick the counter bracket.
	/// </summary>
	int[] BuffCnt = new int[3];

	void Start()
	{
        // On the copy that CMonsterInterface names dummyHp, icons stay unplaced and originScale
        // stays zero.
        if (name.Equals("dummyHp")) return;
        for (int i = 0; i < Statuses.Length; i++)
        {
            // Icons and counters are placed in world space first, counters 0.1 higher. Icons then
            // become children of this object in boss modes, or siblings under its parent
            // otherwise.
            iconPos[i] = ICON_OFFSET[i] + transform.position;

            Statuses[i].transform.position = iconPos[i];
            StatusCnt[i].transform.position = iconPos[i] + (Vector3.up * 0.1f);
            if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE ||
                CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE)
            {
                Statuses[i].transform.parent = this.transform;
                StatusCnt[i].transform.parent = this.transform;
            }
            else
            {				
                Statuses[i].transform.parent = this.transform.parent;
                StatusCnt[i].transform.parent = this.transform.parent;
            }		
        }
		
		originScale = Statuses[0].transform.localScale;
	}
	
	void Update()
	{
		ScaleProcess();
		MovingLeftProcess();
        StatusRemainNumber();
	}

	List<CBuffStatusIcon> buffList = new List<CBuffStatusIcon>();
	List<CBuffStatusIcon> removeList = new List<CBuffStatusIcon>();

    void StatusRemainNumber()
    {
        if (buffList.Count <= 0) return;

        for (int i = 0; i < buffList.Count; i++)
        {
            if (i >= STATUS_INDEX_END + 1) continue;
			// Counters are hidden while the parent is above 0.4 in local y, and shown again
			// otherwise.
			if( transform.parent.localPosition.y > 0.4f ){
				if( StatusCnt[i].enabled == true )
					StatusCnt[ i ].enabled = false;
				continue;
			}
			else
			{
				if( StatusCnt[i].enabled == false )
					StatusCnt[ i ].enabled = true;				
			}

            // remainTurn is the turn on which the entry expires, so subtracting the current turn
            // gives the turns left.
            int buffCount = buffList[i].remainTurn - CBattleCommon.totalTurnCnt;

            // The counter shows about half the turns left, rounded up, with a floor of 1. It is
            // capped by BuffCnt's bracket: 10–11 caps at 5, 8–9 at 4, 6–7 at 3, 4–5 at 2, and
            // anything else shows 1. With BuffCnt 10 and 6 turns left the counter shows 3; with
            // BuffCnt 8 and 4 left it shows 2.
            if (BuffCnt[i] == 11 || BuffCnt[i] == 10)
            {
                if (buffCount >= 9)
                {
                    StatusCnt[i].text = "5";
                }
                else if (buffCount >= 7)
                {
                    StatusCnt[i].text = "4";
                }
                else if (buffCount >= 5)
                {
                    StatusCnt[i].text = "3";
                }
                else if (buffCount >= 3)
                {
                    StatusCnt[i].text = "2";
                }
                else
                {
                    StatusCnt[i].text = "1";
                }
            }
            else if (BuffCnt[i] == 9 || BuffCnt[i] == 8)
            {
                if (buffCount >= 7)
                {
                    StatusCnt[i].text = "4";
                }
                else if (buffCount >= 5)
                {
                    StatusCnt[i].text = "3";
                }
                else if (buffCount >= 3)
                {
                    StatusCnt[i].text = "2";
                }
                else
                {
                    StatusCnt[i].text = "1";
                }
            }
            else if (BuffCnt[i] == 7 || BuffCnt[i] == 6)
            {
                if (buffCount >= 5)
                {
                    StatusCnt[i].text = "3";
                }
                else if (buffCount >= 3)
                {
                    StatusCnt[i].text = "2";
                }
                else
                {
                    StatusCnt[i].text = "1";
                }
            }
            else if (BuffCnt[i] == 5 || BuffCnt[i] == 4)
            {
                if (buffCount >= 3)
                {
                    StatusCnt[i].text = "2";
                }
                else
                {
                    StatusCnt[i].text = "1";
                }
            }
            else
            {
                StatusCnt[i].text = "1";
            }
        }
    }
	
	public void PushMonsterStatusIcon( CBattleMng.EFFECT_TYPE effectType, float effValue )
	{
        // CON, and any effect type not listed, keeps this initial name.
        string iconType = string.Empty;

		switch (effectType)
		{
		case CBattleMng.EFFECT_TYPE.ATT:
			if (effValue > 0)
			{
				iconType = "strength";	//ATK
			}
			else
			{
				iconType = "weakness";	//ATK
			}
			break;
		case CBattleMng.EFFECT_TYPE.DEF:
			if (effValue > 0)
			{
				iconType = "shied";	//Defense
			}
			else
			{
				iconType = "cavse";	//Defense
			}
			break;
		case CBattleMng.EFFECT_TYPE.DEX:
			if (effValue > 0)
			{
				iconType = "huste";	//Dexterity
			}
			else
			{
				iconType = "bind";	//Dexterity
			}
			break;
		case CBattleMng.EFFECT_TYPE.CON:

			break;
		case CBattleMng.EFFECT_TYPE.SKILL_CHANCE:
			if (effValue > 0)
			{
				iconType = "sharpen";	//SkillChance
			}
			else
			{
				iconType = "brake";	//SkillChance
			}
			break;
		// CRI_CHANCE and HEAL reuse the SKILL_CHANCE icons.
		case CBattleMng.EFFECT_TYPE.CRI_CHANCE:
			if (effValue > 0)
			{
				iconType = "sharpen";	//SkillChance
			}
			else
			{
				iconType = "brake";	//SkillChance
			}
			break;
		case CBattleMng.EFFECT_TYPE.HEAL:
			if (effValue > 0)
			{
				iconType = "sharpen";	//SkillChance
			}
			else
			{
				iconType = "brake";	//SkillChance
			}
			break;
		case CBattleMng.EFFECT_TYPE.TURN_SKIP:
            iconType = "sleep";
			break;
        }

		var buff = new CBuffStatusIcon();
		// The new entry takes its expiry turn from CBattleCommon.remainBuffCnt at the time of the
		// call.
		buff.remainTurn = CBattleCommon.remainBuffCnt;
		buff.spriteName = iconType;
		buffList.Add(buff);
        
		// Descending sort by expiry, so slot 0 shows the longest-lasting entry; expiries 12, 15
		// and 9 fill the slots as 15, 12, 9.
		buffList.Sort((CBuffStatusIcon c1, CBuffStatusIcon c2) => c2.remainTurn.CompareTo(c1.remainTurn));
		
		// Every shown slot is refilled and pops in again, not just the new one. Slots 1 and 2 get
		// half the turns left as text, which StatusRemainNumber replaces on the next frame.
		for (int i = 0; i < buffList.Count; i++)
		{
			if (i == STATUS_INDEX_START)
			{
				BuffCnt[0] = buffList[i].remainTurn - CBattleCommon.totalTurnCnt;
                Statuses[0].spriteName = buffList[i].spriteName;
				ScaleUpOrigin( 0 );
			}
			else if (i == (STATUS_INDEX_START + 1))
			{
				BuffCnt[1] = buffList[i].remainTurn - CBattleCommon.totalTurnCnt;
				Statuses[1].spriteName = buffList[i].spriteName;
				StatusCnt[1].text = ((buffList[i].remainTurn - CBattleCommon.totalTurnCnt)/2).ToString();
				ScaleUpOrigin( 1 );
			}
			else if (i == (STATUS_INDEX_START + 2))
			{
				BuffCnt[2] = buffList[i].remainTurn - CBattleCommon.totalTurnCnt;
				Statuses[2].spriteName = buffList[i].spriteName;
				StatusCnt[2].text = ((buffList[i].remainTurn - CBattleCommon.totalTurnCnt)/2).ToString();
				ScaleUpOrigin( 2 );
			}
		}
	}
	
	
	public void PopMonsterStatusIcon()
	{
		// Only entries whose expiry equals the current turn are removed.
		removeList.Clear();
		
		for (int i = 0; i < buffList.Count; ++i)
		{
			if (buffList[i].remainTurn == (CBattleCommon.totalTurnCnt ))
			{
				removeList.Add(buffList[i]);
			}
		}

		if (removeList.Count==0)
		{
			return;
		}


        foreach (CBuffStatusIcon status in removeList )
		{
			buffList.Remove(status);
		}

		// Hides the slots beyond the new count; with three or more entries left, no slot is
		// hidden.
		switch (buffList.Count)
		{
		case 0:
			for( int i=0 ; i<3 ; ++i )
			{
				if( Statuses[i] != null )
					Statuses[i].gameObject.active = false;
				if( StatusCnt[i] != null )
					StatusCnt[i].gameObject.active = false;
			}
			break;
		case 1:
			for( int i=1 ; i<3 ; ++i )
			{
				if( Statuses[i] != null )
					Statuses[i].gameObject.active = false;
				if( StatusCnt[i] != null )
					StatusCnt[i].gameObject.active = false;
			}
			break;
		case 2:
			if( Statuses[2] != null )
				Statuses[2].gameObject.active = false;
			if( StatusCnt[2] != null )
				StatusCnt[2].gameObject.active = false;
			break;
		}
		
		// Only sprite names are redrawn here; BuffCnt keeps the values from the last push.
		for (int i = 0; i < buffList.Count; i++)
		{
			if (i == STATUS_INDEX_START)
			{
				if( Statuses[0] != null )
					Statuses[0].spriteName = buffList[i].spriteName;
				
				ScaleUpOrigin( 0 );
			}
			else if (i == (STATUS_INDEX_START + 1))
			{
				if( Statuses[1] != null )
					Statuses[1].spriteName = buffList[i].spriteName;
				
				ScaleUpOrigin( 1 );
			}
			else if (i == (STATUS_INDEX_START + 2))
			{
				if( Statuses[2] != null )
					Statuses[2].spriteName = buffList[i].spriteName;
				
				ScaleUpOrigin( 2 );
			}
		}
	}
	
	/// <summary>
	/// Shows the slot and its counter, snaps the icon to its offset at three times originScale with
	/// full alpha, and starts the shrink that ScaleProcess runs.
	/// </summary>
	void ScaleUpOrigin( int targetIndex )
	{
		if( Statuses[ targetIndex ] != null )
		{
			if( Statuses[ targetIndex ].gameObject.active == false )
			{
				Statuses[ targetIndex ].gameObject.active = true;
			}
			if( StatusCnt[ targetIndex ].gameObject.active == false )
			{
				StatusCnt[ targetIndex ].gameObject.active = true;
			}
			
			sumTimes[ targetIndex ] = 0f;
			isScaleEff[ targetIndex ] = true;
			Statuses[ targetIndex ].alpha = 1f;

			Statuses[ targetIndex ].gameObject.transform.position = ICON_OFFSET[ targetIndex ] + transform.position;
			Statuses[ targetIndex ].gameObject.transform.localScale = originScale * STRETCH_VALUE;
		}
	}

	void ScaleProcess()
	{
		for( int i=0; i< isScaleEff.Length ; ++i )
		{
			if( isScaleEff[ i ] )
			{
				// The lerp factor is the seconds since the pop began, applied to the current scale
				// each frame. After one second it reaches 1, Lerp returns originScale exactly, and
				// the exact Equals check ends the effect.
				sumTimes[i] += Time.deltaTime;
				Statuses[i].gameObject.transform.localScale = 
					Vector3.Lerp (Statuses[i].gameObject.transform.localScale, originScale, sumTimes[i]);
				
				if( Statuses[i].gameObject.transform.localScale.Equals( originScale ))
				{
					isScaleEff[ i ] = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Puts the icon at the next slot's offset and starts a slide back to its own; curIndex must be
	/// 0 or 1.
	/// </summary>
	void MovingLeftPostion(int curIndex)
	{
		isMovingLeft[ curIndex ] = true;
		moveSumTimes[ curIndex ] = 0f;
		Statuses[ curIndex ].gameObject.transform.position = ICON_OFFSET[ curIndex + 1] + transform.position;
	}
	
	void MovingLeftProcess()
	{
		// isScaleEff has the same three entries as isMovingLeft, so this loop covers every slot.
		for( int i=0; i< isScaleEff.Length ; ++i )
		{
			if( isMovingLeft[ i ] )
			{
				moveSumTimes[i] += Time.deltaTime;
				// Slides with the same scheme as ScaleProcess and ends within a second, when the
				// position equals the slot's offset.
				Statuses[i].gameObject.transform.position = 
					Vector3.Lerp (Statuses[i].gameObject.transform.position,
				              ICON_OFFSET[i] + transform.position, moveSumTimes[i]);
				
				if( Statuses[i].gameObject.transform.position.Equals( 
					(ICON_OFFSET[i] + transform.position)))
				{
					isMovingLeft[ i ] = false;
				}
			}
		}
	}
}
