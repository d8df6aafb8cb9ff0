/*
 * Carries one unit's battle numbers: attack, defense, dex, con, HP, max HP and critical ratio,
 * plus normal attack and skill ids and ratios. Those seven stats are stored as field-and-key pairs
 * through CUtil in the properties, while ids and ratios stay plain fields. Buffs are applied as
 * deltas: a second CBattleStat holding only the bonus amounts goes to AddBuffData, and later the
 * same one goes to RemoveBuffData. Clone copies stored values together with their keys.
 */
using UnityEngine;

/*
 *  모든 전투에서 관련된 스텟 전투시 트리거 관련 
 *  유닛 카드 정보 
 */
public class CBattleStat {
    
	/// <summary>
	/// Each key pairs with the stat field of the same name: the setter passes it by ref to
	/// CUtil.GetEncryptValue and the getter hands it back to CUtil.GetDecryptValue, so a field and
	/// its key must be copied or changed together.
	/// </summary>
	int atkKey;
	
	int	defKey;
	
	int dexKey;
	
	int conKey;

	int hpKey;

	int maxhpKey;

	int ciriKey;

	float atk;
		
	float def; 
	
	float dex;

	float hp;

	float maxhp;

	float con;

	int nomalAttId; // normal attack skill id 
	
	float att02_Ratio;  // normal attack 2 skill attack ratio
	
	float att03_Ratio;  // normal attack 3 skill attack ratio
	
	int skillId_01;
	
	int skillId_02;
	
	int skillId_03;
	
	float skillRatio_01;
	
	float skillRatio_02;
	
	float skillRatio_03; 

	float criticalRatio;
	
	int cardId;
	
	int cardUniqueId;
	
	int buffIndex;


	public CBattleStat() {        
    }
 
    /// <summary>
    /// Writes the arguments straight into the fields, bypassing the property setters, so the keys
    /// keep their defaults; cardId, cardUniqueId and buffIndex are not parameters and are set
    /// separately through their properties.
    /// </summary>
    public CBattleStat(float _ATK, float _DEF, float _DEX, float _HP, float _MAXHP, float _CON, int _nomalAttId,
		float _att02_Ratio, float _att03_Ratio, int _skillId_01, int _skillId_02, int _skillId_03, float _skillRatio_01, 
		float _skillRatio_02, float _skillRatio_03, float _critical ) {       
		 
		atk = _ATK;
		def = _DEF;
		dex = _DEX;
		hp = _HP;
		maxhp = _MAXHP;
		con = _CON;
		nomalAttId = _nomalAttId;	// skill_DB_id
		att02_Ratio = _att02_Ratio;
		att03_Ratio = _att03_Ratio;
		skillId_01 = _skillId_01;
		skillId_02 = _skillId_02;
		skillId_03 = _skillId_03;
		skillRatio_01 = _skillRatio_01;
		skillRatio_02 = _skillRatio_02;
		skillRatio_03 = _skillRatio_03;
		criticalRatio = _critical;         
    }
	
	/// <summary>
	/// Passes the stored values to the constructor as they are, then copies each key, so every
	/// field travels with its key and the clone's properties read back the same numbers as this
	/// instance.
	/// </summary>
	public CBattleStat Clone()
	{
		CBattleStat cloneStat =
			new CBattleStat(
						atk, def, dex, hp, maxhp, con, nomalAttId,
						att02_Ratio, att03_Ratio, skillId_01, skillId_02, skillId_03,
		    			skillRatio_01, skillRatio_02, skillRatio_03, criticalRatio );
		cloneStat.cardUniqueId = cardUniqueId;
		cloneStat.buffIndex = buffIndex;
		cloneStat.atkKey = atkKey;
		cloneStat.defKey = defKey;
		cloneStat.dexKey = dexKey;
		cloneStat.conKey = conKey;
		cloneStat.hpKey = hpKey;
		cloneStat.maxhpKey = maxhpKey;
		cloneStat.ciriKey = ciriKey;
		
		return cloneStat;
	}
	
	public void RemoveBuffData( CBattleStat battleStat )
	{
		ATK -= battleStat.ATK;
		DEF -= battleStat.DEF;
		DEX -= battleStat.DEX;
		CON -= battleStat.CON;
		
		skillRatio_01 -= battleStat.SkillRatio_01;
		skillRatio_02 -= battleStat.SkillRatio_02;
		skillRatio_03 -= battleStat.SkillRatio_03;
		
		CriticalRatio -= battleStat.CriticalRatio;
	}
	
	/// <summary>
	/// The main stats go through their properties while the skill ratios change in plain fields; HP
	/// and MAXHP are untouched. Example: a buff whose ATK was set to 20.9 reads back as 20, so ATK
	/// 100 becomes 120, and RemoveBuffData with the same buff returns it to 100.
	/// </summary>
	public void AddBuffData( CBattleStat battleStat )
	{
		ATK += battleStat.ATK;
		DEF += battleStat.DEF;
		DEX += battleStat.DEX;
		CON += battleStat.CON;
		
		skillRatio_01 += battleStat.SkillRatio_01;
		skillRatio_02 += battleStat.SkillRatio_02;
		skillRatio_03 += battleStat.SkillRatio_03;
		
		CriticalRatio += battleStat.CriticalRatio;
	}
	
	/// <summary>
	/// Both accessors cast to int, so fractions are dropped: setting 7.9 stores 7 and setting -7.9
	/// stores -7. DEF, DEX, CON, HP, MAXHP and CriticalRatio follow the same rule.
	/// </summary>
	public float ATK {
		get { return CUtil.GetDecryptValue(atkKey, (int)atk); }
		set { atk = CUtil.GetEncryptValue(ref atkKey, (int)value); }
	}
	
	public float DEF {
		get { return CUtil.GetDecryptValue(defKey, (int)def); }
		set { def = CUtil.GetEncryptValue(ref defKey, (int)value); }
	}

	public float DEX {
		get { return CUtil.GetDecryptValue(dexKey, (int)dex); }
		set { dex = CUtil.GetEncryptValue(ref dexKey, (int)value); }
	}

	public float CON {
		get { return CUtil.GetDecryptValue(conKey, (int)con); }
		set { con = CUtil.GetEncryptValue(ref conKey, (int)value); }
	}
	
	public float HP {
		get { return CUtil.GetDecryptValue(hpKey, (int)hp); }
		set { hp = CUtil.GetEncryptValue(ref hpKey, (int)value); }
	}
	
	public float MAXHP {
		get { return CUtil.GetDecryptValue(maxhpKey, (int)maxhp); }
		set { maxhp = CUtil.GetEncryptValue(ref maxhpKey, (int)value); }
	}
	
	public float CriticalRatio {
		get { return CUtil.GetDecryptValue(ciriKey, (int)criticalRatio); }
		set { criticalRatio = CUtil.GetEncryptValue(ref ciriKey, (int)value); }
	}
	
	public int BuffIndex {
        get { return buffIndex; }
        set { buffIndex = value; }
    }
	
	public int CardUniqueId {
        get { return cardUniqueId; }
        set { cardUniqueId = value; }
    }
    
    // skill Members
    public int SkillId_01 {
        get { return skillId_01; }
        set { skillId_01 = value; }
    }

    public int SkillId_02 {
        get { return skillId_02; }
        set { skillId_02 = value; }
    }

    public int SkillId_03 {
        get { return skillId_03; }
        set { skillId_03 = value; }
    }

    /// <summary>
    /// Plain float, so fractions survive here, unlike the main stats that pass through an int cast.
    /// </summary>
    public float SkillRatio_01 {
        get { return skillRatio_01; }
        set { skillRatio_01 = value; }
    }

    public float SkillRatio_02 {
        get { return skillRatio_02; }
        set { skillRatio_02 = value; }
    }

    public float SkillRatio_03 {
        get { return skillRatio_03; }
        set { skillRatio_03 = value; }
    }

    public int CardId {
        get { return cardId; }
        set { cardId = value; }
    }
    
    // card  Attack Members
    public int NomalAttId
	{
		// Read-only from outside: only the constructor sets it and InitMember clears it, as with
		// the two attack ratios below.
		get { return nomalAttId; }
	}
	
	public float Att02_Ratio
	{
		get { return att02_Ratio; }
	}
	
	public float Att03_Ratio
	{
		get { return att03_Ratio; }
	}
	
	/// <summary>
	/// Zeroes the listed fields directly without going through CUtil; the key fields, con,
	/// criticalRatio, cardId and buffIndex keep their current values.
	/// </summary>
	public void InitMember() {
		atk = 0;
        def = 0;
        dex = 0;
        hp = 0;
        maxhp = 0;
        nomalAttId = 0;
        att02_Ratio = 0;
        att03_Ratio = 0;
        skillId_01 = 0;
        skillId_02 = 0;
        skillId_03 = 0;
        skillRatio_01 = 0;
        skillRatio_02 = 0;
        skillRatio_03 = 0;
        cardUniqueId = 0;;
	}

	/// <summary>
	/// Logs the raw fields rather than the property values, so a stat set through its property
	/// appears in its stored form, not as the getter would return it.
	/// </summary>
	public void ToMemberString() {
		Debug.Log( "atk = " + atk );
		Debug.Log( "def = " + def );
		Debug.Log( "dex = " + dex );
		Debug.Log( "hp = " + hp );
		Debug.Log( "maxhp = " + maxhp );
		Debug.Log( "nomalAttId = " + nomalAttId );
		Debug.Log( "att02_Ratio = " + att02_Ratio );
		Debug.Log( "att03_Ratio = " + att03_Ratio );
		Debug.Log( "skillId_01 = " + skillId_01 );
		Debug.Log( "skillId_02 = " + skillId_02 );
		Debug.Log( "skillId_03 = " + skillId_03 );
		Debug.Log( "skillRatio_01 = " + skillRatio_01 );
		Debug.Log( "skillRatio_02 = " + skillRatio_02 );
		Debug.Log( "skillRatio_03 = " + skillRatio_03 );
		Debug.Log( "criticalRatio = " + criticalRatio );
	}
}
