/*
 * Shows floating battle numbers for up to nine slots per side and applies the matching HP changes.
 * Each Show method instantiates the NumberLabel prefab under HpLabelSet, places it at a player or
 * enemy slot through BattleCameraCtl, picks a CNumberLabel type and text, and triggers blink or
 * shake effects. Values come either from BattleCommon's per-slot results or from UserItem's
 * arrays, chosen by isUserItem. RecoveryHpProcess and DefeatHpProcess write the shared HP in
 * BattleCommon and mirror it into the deck managers' stats. MyDeckMng.IsMyTurnAttack decides which
 * side is hit.
 */
using UnityEngine;
using System.Collections;

public class CDefeatMng : MonoBehaviour {
	/// <summary>
	/// Source of item-driven values. Its itemHpPlus and itemDefeat arrays are indexed by slot and
	/// read only when a caller passes isUserItem as true.
	/// </summary>
	public CUserItem		    UserItem;
	
	public CBattleCommon		BattleCommon;
	public CMyDeckMng		    MyDeckMng;
	public CMonsterDeckMng		MonsterDeckMng;
	// 데미지 숫자 표시
	public GameObject		    NumberLabel;
	
	/// <summary>
	/// Parent transform for every instantiated number label.
	/// </summary>
	public Transform		    HpLabelSet;
	
	/// <summary>
	/// Slot count used by the all-slot loops; it matches the length of buffTargetIdx.
	/// </summary>
	private readonly int        MAX_CNT = 9;
	
	// Hp Label Size
	private readonly Vector3	FONT_SIZE = new Vector3 (1f, 1f, 1f);
	
	// Monster Status
	public CMonsterStatus[]		MonsterStatus;
	
	public CBuffPanelControl	BuffPanels;
	public CBattleCameraControl	BattleCameraCtl;

	/// <summary>
	/// Fallback position per slot for ShowSingleBuffLable, read only when
	/// BattleCommon.GetBuffTargetPos is negative. A value of -1 means none. A value at or above
	/// BattleCommon.TARGET_SEP means enemy slot (value minus TARGET_SEP).
	/// </summary>
	public int[]				buffTargetIdx = new int[] {-1, -1, -1, -1, -1, -1, -1, -1, -1};
	public void ShowSingleBuffLable(int targetIdx, CBattleMng.EFFECT_TYPE effetType, float effValue, bool isPercentage) {
		// Nothing is shown when neither source gives a position. If either one is non-negative, a
		// label is created.
		if (BattleCommon.GetBuffTargetPos(targetIdx) < 0 && buffTargetIdx [targetIdx] < 0) {
			return;
		}
		
		// Truncated toward zero for icons and text, so 12.7 becomes 12 and -3.9 becomes -3.
		// Non-PvP monster status icons still receive the raw float.
		int damageValue = (int)effValue;
		bool isAvoid = BattleCommon.IsAvoided(targetIdx);
		string strEffFormat = string.Empty;
		string strEffType = string.Empty;
		string strEffPercent = string.Empty;
		
		GameObject uiObj = null;
		
		uiObj = (GameObject)Instantiate (NumberLabel);
		uiObj.transform.parent = HpLabelSet;
		uiObj.transform.localScale = FONT_SIZE;
		
		// Enemy side: the label goes to the enemy slot decoded from the position, but the status
		// icon is pushed to targetIdx itself. In PvP or sparring the icon goes on a MonsterDeckMng
		// enemy card, otherwise on a MonsterStatus entry. Evaded targets get no icon.
		if( BattleCommon.GetBuffTargetPos( targetIdx ) >= BattleCommon.TARGET_SEP )
		{
			int index = BattleCommon.GetBuffTargetPos( targetIdx ) - BattleCommon.TARGET_SEP;
			uiObj.transform.localPosition = BattleCameraCtl.GetEnemySelect (index);
			
			if( CUtil.IsPvpOrSparingMode () ) {
				if( isAvoid == false ) {
					MonsterDeckMng.EnemyCards[targetIdx].PushStatusIcon( effetType, damageValue );
				}
			} else {
				if( isAvoid == false ) {
					MonsterStatus[ targetIdx ].PushMonsterStatusIcon( effetType, effValue );
				}
			}
		}
		else if( buffTargetIdx [targetIdx] >= BattleCommon.TARGET_SEP ) {
			int index = buffTargetIdx [targetIdx] - BattleCommon.TARGET_SEP;
			uiObj.transform.localPosition = BattleCameraCtl.GetEnemySelect (index);
			
			if( CUtil.IsPvpOrSparingMode () ) {
				if( isAvoid == false ) {
					MonsterDeckMng.EnemyCards[targetIdx].PushStatusIcon( effetType, damageValue );
				}
			} else {
				if( isAvoid == false ) {
					MonsterStatus[ targetIdx ].PushMonsterStatusIcon( effetType, effValue );
				}
			}
		}
		else {
			// Player side, placed at targetIdx. An evaded card still gets the icon while
			// CBattleCommon.tearSkill is set.
			uiObj.transform.localPosition = BattleCameraCtl.GetMySelect(targetIdx);
			
			if( isAvoid == false ) {
				MyDeckMng.MyCards[targetIdx].PushStatusIcon( effetType, damageValue );
			}
			else if( CBattleCommon.tearSkill == true ){
				MyDeckMng.MyCards[targetIdx].PushStatusIcon( effetType, damageValue );
			}
		}

		// Localized stat name for the label. Effect types not listed leave it empty.
		switch (effetType) 
		{
		case CBattleMng.EFFECT_TYPE.ATT:
			strEffType = Localization.instance.Get("Atk_Name");
			break;
		case CBattleMng.EFFECT_TYPE.DEF:
			strEffType = Localization.instance.Get ("Def_Name");
			break;
		case CBattleMng.EFFECT_TYPE.DEX:
			strEffType = Localization.instance.Get ("Dex_Name");
			break;
		case CBattleMng.EFFECT_TYPE.CON:
			strEffType = Localization.instance.Get ("Con_Name");
			break;
		case CBattleMng.EFFECT_TYPE.SKILL_CHANCE:
			strEffType = Localization.instance.Get ("Skill_Name");
			break;
		case CBattleMng.EFFECT_TYPE.HEAL:
			strEffType = Localization.instance.Get ("Cri_Name");
			break;
		case CBattleMng.EFFECT_TYPE.CRI_CHANCE:
			strEffType = Localization.instance.Get ("Cri_Name");
			break;
		case CBattleMng.EFFECT_TYPE.TURN_SKIP:
			strEffType = Localization.instance.Get("Zzz..");
			break;
		}
		
		if (isPercentage) {
			strEffPercent = "%";
		}
		
		// Positive values show as a buff unless the target evaded without tearSkill. The text is
		// "name,amount,suffix": ATT with value 12 and isPercentage gives the ATT name, 12 and %
		// joined by commas.
		if (effValue > 0) 
		{
			strEffFormat = string.Format ("{0},{1},{2}", strEffType, Mathf.Abs (damageValue), strEffPercent);

			if( isAvoid == false || CBattleCommon.tearSkill == true )
			{	
				uiObj.GetComponent<CNumberLabel> ().SetNumberData (CNumberLabel.NUMBER_TYPE.BUFF, strEffFormat);
			}
			else {
				uiObj.GetComponent<CNumberLabel> ().SetNumberData (CNumberLabel.NUMBER_TYPE.EVADE, "Evade!");
		
			}
		} 
		else 
		{
			if( isAvoid == false ) {
				if( effetType != CBattleMng.EFFECT_TYPE.TURN_SKIP ) {
					strEffFormat = string.Format ("{0},{1},{2}", strEffType, Mathf.Abs (damageValue), strEffPercent);
					uiObj.GetComponent<CNumberLabel> ().SetNumberData (CNumberLabel.NUMBER_TYPE.DEBUFF, strEffFormat);
				} else {
					strEffFormat = string.Format ("{0}", strEffType);
					uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.SLEEP, strEffFormat);
				}
			} else {
				uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.EVADE, "Evade!");
			}
		}
		
		StartCoroutine (DelayInsertNull (uiObj));
	}

	private IEnumerator DelayInsertNull(GameObject obj)
	{
		yield return new WaitForSeconds(1.0f);
		
		if( obj != null )
		{
			obj = null;
		}
	}

	/// <summary>
	/// Applies one effect to every slot whose BattleCommon buff position is non-negative, with the
	/// same enemy/player placement as ShowSingleBuffLable but without the fallback table. Player
	/// cards receive the icon with no evade check, and every label is BUFF or DEBUFF by the sign of
	/// effValue.
	/// </summary>
	public void ShowBuffLable(CBattleMng.EFFECT_TYPE effetType, float effValue, bool isPercentage) 
	{
		for (int i=0; i<MAX_CNT; i++) 
		{
			if ( BattleCommon.GetBuffTargetPos(i) < 0 ) {
				continue;
			}
			
			int damageValue = (int)effValue;
			string strEffFormat = string.Empty;
			string strEffType = string.Empty;
			string strEffPercent = string.Empty;
		
			GameObject uiObj = null;
			
			uiObj = (GameObject)Instantiate (NumberLabel);
			uiObj.transform.parent = HpLabelSet;
			uiObj.transform.localScale = FONT_SIZE;
		
			if( BattleCommon.GetBuffTargetPos( i ) >= BattleCommon.TARGET_SEP )
			{
				int index = BattleCommon.GetBuffTargetPos( i ) - BattleCommon.TARGET_SEP;
				uiObj.transform.localPosition = BattleCameraCtl.GetEnemySelect (index);
				
				if( CUtil.IsPvpOrSparingMode () ) {
					if( BattleCommon.IsAvoided(i) == false ) {
						MonsterDeckMng.EnemyCards[i].PushStatusIcon( effetType, damageValue );
					}
				} else {
					if( BattleCommon.IsAvoided(i) == false ) {
						MonsterStatus[ i ].PushMonsterStatusIcon( effetType, effValue );
					}
				}
			}
			else {
				uiObj.transform.localPosition = BattleCameraCtl.GetMySelect(i);
				
				MyDeckMng.MyCards[i].PushStatusIcon( effetType, damageValue );
			}
			
			switch (effetType) 
			{
			case CBattleMng.EFFECT_TYPE.ATT:
				strEffType = Localization.instance.Get("Atk_Name");
				break;
			case CBattleMng.EFFECT_TYPE.DEF:
				strEffType = Localization.instance.Get ("Def_Name");
				break;
			case CBattleMng.EFFECT_TYPE.DEX:
				strEffType = Localization.instance.Get ("Dex_Name");
				break;
			case CBattleMng.EFFECT_TYPE.CON:
				strEffType = Localization.instance.Get ("Con_Name");
				break;
			case CBattleMng.EFFECT_TYPE.SKILL_CHANCE:
				strEffType = Localization.instance.Get ("Skill_Name");
				break;
			case CBattleMng.EFFECT_TYPE.CRI_CHANCE:
				strEffType = Localization.instance.Get ("Cri_Name");
				break;
			}
			
			if (isPercentage) {
				strEffPercent = "%";
			}
			
			// An effValue of 0 is shown as a DEBUFF of 0.
			if (effValue > 0) 
			{
				strEffFormat = string.Format ("{0},{1},{2}", strEffType, Mathf.Abs (damageValue), strEffPercent);
				uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.BUFF, strEffFormat);
			} 
			else 
			{
				strEffFormat = string.Format ("{0},{1},{2}", strEffType, Mathf.Abs (damageValue), strEffPercent);
				uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.DEBUFF, strEffFormat);
			}
			
			StartCoroutine (DelayInsertNull (uiObj));
		}
	}
	
	/// <summary>
	/// Shows and applies heals for every slot with a non-zero amount. BattleCommon heals also need
	/// a commonBattleStat entry and a non-zero CBattleCommon.hpPlusValue entry. Item heals need
	/// only a non-zero itemHpPlus entry. Labels sit on the player side during the player's attack
	/// turn and on the enemy side otherwise.
	/// </summary>
	public void ShowHpPlusLabel( bool isUserItem ) 
	{
		for (int i=0; i<MAX_CNT; i++) 
		{
			if( !isUserItem ) {
				if ( BattleCommon.GetHpPlusValue(i) == 0 || BattleCommon.commonBattleStat.ContainsKey (i) == false
				    || CBattleCommon.hpPlusValue[i] == 0f ) {
					continue;
				}
			}
			else {
				if( UserItem.itemHpPlus[i] == 0 ) {
					continue;
				}
			}
			
			GameObject uiObj = null;
			
			uiObj = (GameObject)Instantiate (NumberLabel);
			uiObj.transform.parent = HpLabelSet;
			uiObj.transform.localScale = FONT_SIZE;
			
			if (MyDeckMng.IsMyTurnAttack) {
				uiObj.transform.localPosition = BattleCameraCtl.GetMySelect(i);
			}else{
				uiObj.transform.localPosition = BattleCameraCtl.GetEnemySelect(i);
			}
			
			int hpValue = 0;
					
			if( !isUserItem )
			{
				hpValue = (int)BattleCommon.GetHpPlusValue( i );
			}
			else {
				hpValue = UserItem.itemHpPlus[i];
			}
					
			// HP is applied before the label text is set, so the stats already hold the healed
			// value when the number appears.
			RecoveryHpProcess ( i, hpValue );
			
			uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.RECOVERY, hpValue.ToString());
			
			StartCoroutine (DelayInsertNull (uiObj));
		}
	}
	
	/// <summary>
	/// Single-slot form of ShowHpPlusLabel. It does not check CBattleCommon.hpPlusValue, and item
	/// heals are always placed on the player side.
	/// </summary>
	public void ShowSingleHpPlusLabel(int idx, bool isUserItem )
	{
		if( !isUserItem ) {
			if ( BattleCommon.GetHpPlusValue(idx) == 0 || BattleCommon.commonBattleStat.ContainsKey (idx) == false ) {
				return;
			}
		}
		else {
			if( UserItem.itemHpPlus[idx] == 0 ) {
				return;
			}
		}
		
		GameObject uiObj = null;
		
		uiObj = (GameObject)Instantiate (NumberLabel);
		uiObj.transform.parent = HpLabelSet;
		uiObj.transform.localScale = FONT_SIZE;
		
		if (MyDeckMng.IsMyTurnAttack || isUserItem) {
			uiObj.transform.localPosition = BattleCameraCtl.GetMySelect(idx);
		}else{
			uiObj.transform.localPosition = BattleCameraCtl.GetEnemySelect(idx);
		}
		
		int hpValue = 0;
		
		if( !isUserItem )
		{
			hpValue = (int)BattleCommon.GetHpPlusValue( idx );
		}
		else {
			hpValue = UserItem.itemHpPlus[idx];
		}
		
		RecoveryHpProcess ( idx, hpValue );
		
		uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.RECOVERY, hpValue.ToString());
		
		StartCoroutine (DelayInsertNull (uiObj));
	}
	
	/// <summary>
	/// Applies damage or evasion to every slot that has a result and a living target. Targets are
	/// enemy slots during the player's attack turn and player slots otherwise; enemyBattleStat
	/// holds the target side's HP either way.
	/// </summary>
	public void ShowDamageLabel( bool isUserItem ) 
	{
		for (int i=0; i<MAX_CNT; i++) 
		{
			if( !isUserItem ) {
				if ( BattleCommon.GetDefeatAvoid(i) == false && BattleCommon.GetDefeatDamage(i) == 0 ) {
					continue;
				}
			}
			else {
				if( UserItem.itemDefeat[i] == 0 ) {
					continue;
				}
			}
			
			// A missing target or one already at 0 HP gets no label, so finished slots are not hit
			// again.
			if( BattleCommon.enemyBattleStat.ContainsKey( i ) == false || BattleCommon.enemyBattleStat[i].HP == 0f ) {
				continue;
			}
			
			GameObject uiObj = null;
			
			uiObj = (GameObject)Instantiate (NumberLabel);
			uiObj.transform.parent = HpLabelSet;
			uiObj.transform.localScale = FONT_SIZE;

			if (MyDeckMng.IsMyTurnAttack) {
				uiObj.transform.localPosition = BattleCameraCtl.GetEnemySelect(i);
			}else{
				uiObj.transform.localPosition = BattleCameraCtl.GetMySelect(i);
			}

			// Evasion comes only from BattleCommon. It shows Evade! and shakes the target without
			// changing HP.
			if (BattleCommon.GetDefeatAvoid(i) == true && !isUserItem) {
				uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.EVADE, "Evade!");
				
				if (MyDeckMng.IsMyTurnAttack) {
					if( CUtil.IsPvpOrSparingMode () ) {
						MonsterDeckMng.EnemyCards[i].GetComponent<CShakeMonster> ().StartShake(0.5f, 50f, 0.008f);
					}else{
						MonsterDeckMng.monsterObject [i].GetComponent<CShakeMonster> ().StartShake (0.5f, 50f, 0.008f);
					}
				}else{
					MyDeckMng.MyCards[i].GetComponent<CShakeMonster>().StartShake(0.5f, 50f, 0.008f);
				}
			}
			else if( ( BattleCommon.GetDefeatDamage(i) > 0 && !isUserItem )
			        || ( UserItem.itemDefeat[i] > 0 && isUserItem ) )
			{
				int damageValue = 0;
				
				if( !isUserItem )
				{
					damageValue = (int)BattleCommon.GetDefeatDamage(i);
				}
				else {
					damageValue = UserItem.itemDefeat[i];
				}
				
				DefeatHpProcess ( i, damageValue );
				
				if( BattleCommon.GetDefeatCritical(i) == true && !isUserItem )
				{
					uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.C_DMG, damageValue.ToString());	
					if( MyDeckMng.IsMyTurnAttack ) {
						if( CUtil.IsPvpOrSparingMode () ) {
							MonsterDeckMng.EnemyCards[i].GetComponent<CBlinkCard>().ShowBlink(0.5f);
							MonsterDeckMng.EnemyCards[i].GetComponent<CShakeMonster> ().StartShake(0.5f, 50f, 0.008f);
						}
						else {
							MonsterDeckMng.monsterObject [i].GetComponent<CBlinkMonster> ().ShowBlink (0.5f);
							MonsterDeckMng.monsterObject [i].GetComponent<CShakeMonster> ().StartShake (0.5f, 70f, 0.02f);
						}
					}else{
						MyDeckMng.MyCards[i].GetComponent<CBlinkCard>().ShowBlink(0.5f);
						MyDeckMng.MyCards[i].GetComponent<CShakeMonster>().StartShake(0.5f, 50f, 0.008f);
					}
				}
				else {
					uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.N_DMG, damageValue.ToString());	
					
					if( MyDeckMng.IsMyTurnAttack ) {
						if( CUtil.IsPvpOrSparingMode () ) {
							MonsterDeckMng.EnemyCards[i].GetComponent<CBlinkCard>().ShowBlink(0.5f);
							MonsterDeckMng.EnemyCards[i].GetComponent<CShakeMonster> ().StartShake(0.5f, 50f, 0.008f);
						}
						else {
							MonsterDeckMng.monsterObject [i].GetComponent<CBlinkMonster> ().ShowBlink (0.5f);
							MonsterDeckMng.monsterObject [i].GetComponent<CShakeMonster> ().StartShake (0.5f, 70f, 0.015f);
						}
					}else{
						MyDeckMng.MyCards[i].GetComponent<CBlinkCard>().ShowBlink(0.5f);
						MyDeckMng.MyCards[i].GetComponent<CShakeMonster>().StartShake(0.5f, 50f, 0.008f);
					}
				}
			}
			StartCoroutine (DelayInsertNull (uiObj));
		}
	}
	
	/// <summary>
	/// Single-slot form of ShowDamageLabel with the same filters. Here the evade block and the
	/// damage block are separate checks, and a non-PvP monster critical shakes at 50 with 0.02.
	/// </summary>
	public void ShowSingleDamageLabel(int idx, bool isUserItem )
	{
		if( !isUserItem ) {
			if ( BattleCommon.GetDefeatAvoid(idx) == false && BattleCommon.GetDefeatDamage(idx) == 0 ) {
				return;
			}
		}
		else {
			if( UserItem.itemDefeat[idx] == 0 ) {
				return;
			}
		}
		
		if( BattleCommon.enemyBattleStat.ContainsKey( idx ) == false || BattleCommon.enemyBattleStat[idx].HP == 0f ) {
			return;
		}
		
		GameObject uiObj = null;
		
		uiObj = (GameObject)Instantiate (NumberLabel);
		uiObj.transform.parent = HpLabelSet;
		uiObj.transform.localScale = FONT_SIZE;
		
		if (MyDeckMng.IsMyTurnAttack) {
			uiObj.transform.localPosition = BattleCameraCtl.GetEnemySelect(idx);
		}else{
			uiObj.transform.localPosition = BattleCameraCtl.GetMySelect(idx);
		}
		
		if (BattleCommon.GetDefeatAvoid(idx) == true && !isUserItem) {
			uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.EVADE, "Evade!");
			if (MyDeckMng.IsMyTurnAttack) {
				if( CUtil.IsPvpOrSparingMode () ) {
					MonsterDeckMng.EnemyCards[idx].GetComponent<CShakeMonster>().StartShake( 0.5f, 50f, 0.008f );
				}
				else {
					MonsterDeckMng.monsterObject [idx].GetComponent<CShakeMonster> ().StartShake (0.5f, 50f, 0.008f);
				}
			}else{
				MyDeckMng.MyCards[idx].GetComponent<CShakeMonster>().StartShake(0.5f, 50f, 0.008f);
			}
		}
		
		if( (BattleCommon.GetDefeatDamage (idx) > 0 && !isUserItem)
		   || (UserItem.itemDefeat[idx] > 0 && isUserItem ) )
		{
			int damageValue = 0;
			
			if( !isUserItem )
			{
				damageValue = (int)BattleCommon.GetDefeatDamage(idx);
			}
			else {
				damageValue = UserItem.itemDefeat[idx];
			}
			
			DefeatHpProcess ( idx, damageValue );
			
			if( BattleCommon.GetDefeatCritical(idx) == true && !isUserItem )
			{
				uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.C_DMG, damageValue.ToString());	
				if( MyDeckMng.IsMyTurnAttack ) {
					if( CUtil.IsPvpOrSparingMode () ) {
						MonsterDeckMng.EnemyCards[idx].GetComponent<CBlinkCard>().ShowBlink(0.5f);
						MonsterDeckMng.EnemyCards[idx].GetComponent<CShakeMonster> ().StartShake(0.5f, 50f, 0.008f);
					}
					else {
						MonsterDeckMng.monsterObject [idx].GetComponent<CBlinkMonster> ().ShowBlink (0.5f);
						MonsterDeckMng.monsterObject [idx].GetComponent<CShakeMonster> ().StartShake (0.5f, 50f, 0.02f);
					}
				}else{
					MyDeckMng.MyCards[idx].GetComponent<CBlinkCard>().ShowBlink(0.5f);
					MyDeckMng.MyCards[idx].GetComponent<CShakeMonster>().StartShake(0.5f, 50f, 0.008f);
				}
			}
			else {
				uiObj.GetComponent<CNumberLabel>().SetNumberData(CNumberLabel.NUMBER_TYPE.N_DMG, damageValue.ToString());	
				
				if( MyDeckMng.IsMyTurnAttack ) {
					if( CUtil.IsPvpOrSparingMode () ) {
						MonsterDeckMng.EnemyCards[idx].GetComponent<CBlinkCard>().ShowBlink(0.5f);
						MonsterDeckMng.EnemyCards[idx].GetComponent<CShakeMonster> ().StartShake(0.5f, 50f, 0.008f);
					}
					else {
						MonsterDeckMng.monsterObject [idx].GetComponent<CBlinkMonster> ().ShowBlink (0.5f);
						MonsterDeckMng.monsterObject [idx].GetComponent<CShakeMonster> ().StartShake (0.5f, 70f, 0.015f);
					}
				}else{
					MyDeckMng.MyCards[idx].GetComponent<CBlinkCard>().ShowBlink(0.5f);
					MyDeckMng.MyCards[idx].GetComponent<CShakeMonster>().StartShake(0.5f, 50f, 0.008f);
				}
			}
		}
		StartCoroutine (DelayInsertNull (uiObj));
	}
	
	/// <summary>
	/// Adds hpValue to the slot's commonBattleStat and mirrors it into the acting side's deck stat,
	/// scaled by the ratio of the two MAXHP values. On the player's attack turn, a card at exactly
	/// 0 HP is first made visible and its attack state is reset, so the heal revives it.
	/// </summary>
	private void RecoveryHpProcess( int idx, int hpValue )
	{
		if (MyDeckMng.IsMyTurnAttack && BattleCommon.commonBattleStat [idx].HP == 0) {
			MyDeckMng.MyCards [idx].SetInvisibleCard (false);
			BattleCommon.InitAttackComplete (idx);
		}
		
		BattleCommon.commonBattleStat [idx].HP += hpValue;
		
		if (MyDeckMng.IsMyTurnAttack) {
			// If the deck MAXHP is 1000 and the common MAXHP is 500, the ratio is 2, so a common
			// HP of 300 becomes a deck HP of 600.
			float hpRatio = MyDeckMng.myBattleStat [idx].MAXHP / BattleCommon.commonBattleStat [idx].MAXHP;
			MyDeckMng.myBattleStat [idx].HP = BattleCommon.commonBattleStat [idx].HP * hpRatio;
			// Overheal is clamped after the mirror, which resets both stats to their MAXHP.
			if( BattleCommon.commonBattleStat [idx].HP >= BattleCommon.commonBattleStat [idx].MAXHP ) {
				BattleCommon.commonBattleStat [idx].HP = BattleCommon.commonBattleStat [idx].MAXHP;
				MyDeckMng.myBattleStat [idx].HP = MyDeckMng.myBattleStat [idx].MAXHP;
			}
		}
		else {
			float hpRatio = MonsterDeckMng.monsterBattleStat [idx].MAXHP / BattleCommon.commonBattleStat [idx].MAXHP;
			MonsterDeckMng.monsterBattleStat [idx].HP = BattleCommon.commonBattleStat [idx].HP * hpRatio;
			if( BattleCommon.commonBattleStat [idx].HP >= BattleCommon.commonBattleStat [idx].MAXHP ) {
				BattleCommon.commonBattleStat [idx].HP = BattleCommon.commonBattleStat [idx].MAXHP;
				MonsterDeckMng.monsterBattleStat [idx].HP = MonsterDeckMng.monsterBattleStat [idx].MAXHP;
			}

		}
	}

	/// <summary>
	/// Subtracts damage from the slot's enemyBattleStat and mirrors it, scaled by the MAXHP ratio,
	/// into the monster deck stat on the player's attack turn or into the player's deck stat
	/// otherwise. At 0 or below both are clamped to 0, and the player card is hidden one frame
	/// later. In PvP or sparring, a defeated enemy card's unique id is queued in
	/// CBattleMng.DestroyECardList and that card is also hidden a frame later.
	/// </summary>
	private void DefeatHpProcess( int idx, int damage )
	{
		BattleCommon.enemyBattleStat [idx].HP -= damage;
		
		if (MyDeckMng.IsMyTurnAttack) {
			if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE) {
				// Raw damage is summed before clamping, so overkill counts in full: 80 damage on
				// 30 HP adds 80.
				CGlobalvariable.sBossSumDamage += damage;
			}
			
			float hpRatio = MonsterDeckMng.monsterBattleStat [idx].MAXHP / BattleCommon.enemyBattleStat [idx].MAXHP;
			MonsterDeckMng.monsterBattleStat [idx].HP = BattleCommon.enemyBattleStat [idx].HP * hpRatio;
			if (BattleCommon.enemyBattleStat [idx].HP <= 0) {
				BattleCommon.enemyBattleStat [idx].HP = 0;
				MonsterDeckMng.monsterBattleStat [idx].HP = 0;
				
				if( CUtil.IsPvpOrSparingMode () ) {
					CBattleMng.DestroyECardList.Add( MonsterDeckMng.monsterBattleStat[idx].CardUniqueId );
					StartCoroutine (DelayEnemyPictureRefresh(idx));
				}
			}
		} else {
			float hpRatio = MyDeckMng.myBattleStat [idx].MAXHP / BattleCommon.enemyBattleStat [idx].MAXHP;
			MyDeckMng.myBattleStat [idx].HP = BattleCommon.enemyBattleStat [idx].HP * hpRatio;
			// The int cast means any HP above 0 but below 1 truncates to 0 and counts as defeated.
			if ((int)BattleCommon.enemyBattleStat [idx].HP <= 0) {
				BattleCommon.enemyBattleStat [idx].HP = 0;
				MyDeckMng.myBattleStat [idx].HP = 0;
				
				StartCoroutine (DelayUserPictureRefresh(idx));
				
			}
		}
	}
	
	/// <summary>
	/// Waits one frame, then hides the defeated player card.
	/// </summary>
	IEnumerator DelayUserPictureRefresh( int idx ) {
		yield return null;
		
		MyDeckMng.MyCards [idx].SetInvisibleCard (true);
	}
	
	/// <summary>
	/// Waits one frame, then hides the defeated enemy card.
	/// </summary>
	IEnumerator DelayEnemyPictureRefresh( int idx ) {
		yield return null;
		
		MonsterDeckMng.EnemyCards [idx].SetInvisibleCard (true);
	}
}
