/*
 * Drives the HP gauges, name labels and name backgrounds shown for each monster in battle. Update
 * does nothing until the monster deck reports its monsters created. ApplyParentTransform then runs
 * once to hide every widget and place it, either at fixed screen positions for the boss slot of a
 * boss battle or attached above each monster's model. A slot is shown only after FadeOutLabel
 * flags it in isFadeInLabel. Before the battle starts, flagged labels and gauges fade in each
 * frame, and once it starts the labels fade out.
 */
using UnityEngine;

public class CMonsterInterface : MonoBehaviour {

	public UISlider[] MonsterHp;
	public UIFilledSprite[] HpGageForeSprites;
	public UISprite[] HpGageBackSprites;
	public UILabel[] MonsterName;
	public UISprite[] MonsterNameBg;
	public CMonsterDeckMng MonsterDeck;
	public CBattleMng BattleMng;
    public UISprite BossTypeSprite;
	
	UIPanel uiPanel;
	
	/// <summary>
	/// Added to the height found by GetHpBarPosition; in the normal layout the y part is then
	/// scaled by 0.01 together with that height.
	/// </summary>
	readonly Vector3 HPBAR_OFFSET = new Vector3(0f, 2f, 0.02f);
	readonly Vector3 SUPER_MON_NAME_POS = new Vector3( 0f, 376f, -260f);
	readonly Vector3 SUPER_MON_NAMEBG = new Vector3(0f, 376f, -258f);
	readonly Vector3 SUPER_MON_HP_POS = new Vector3( 5, 134f, -43f );
	readonly Vector3 BOSS_MON_HP_POS = new Vector3(5f, 134f, -43f);
	readonly Vector3 SUPER_MON_HP_SCALE = new Vector3( 0.9f, 1f, 1f );
	readonly Vector3 BOSS_MON_HP_SCALE = new Vector3(0.7f, 1f, 1f);

    readonly Vector3 DUMMY_SCALE = new Vector3(0.000125f, 0.000125f, 0.00025f);
    readonly Vector3 DUMMY_POSITION = new Vector3(-0.025f, 0.01f, 0.35f);
    bool isSetParent = false;
    /// <summary>
    /// One flag per slot, set by FadeOutLabel; the fade routines loop over all six entries but
    /// touch a slot's widgets only when its flag is set.
    /// </summary>
    bool[] isFadeInLabel = new bool[6];
    /// <summary>
    /// Set by FadeInHpGage once a flagged gauge is fully opaque; until then test mode keeps calling
    /// the fade routines from BattleTestCreateHp.
    /// </summary>
    bool isTestOnce = false;
    /// <summary>
    /// Limits FadeInHpGage to a single dummy gauge copy across all slots.
    /// </summary>
    bool isCreateDummy = false;

    void Start()
	{
		uiPanel = GetComponent<UIPanel>();
		uiPanel.clipping = UIDrawCall.Clipping.HardClip;
	}
	
	void Update()
	{
        // Nothing is placed before the deck has spawned its monsters, because ApplyParentTransform
        // reads their objects and renderer bounds.
        if (MonsterDeck.IsCreateMonster == false) return;
        BattleTestCreateHp();
        ApplyParentTransform();

        if (BattleMng.IsBattleStart == true)
        {
            FadeOutLabelProcess();
        }
		else
		{
            FadeInHpGage();
			FadeInLabelProcess();
        }
	}

    /// <summary>
    /// In test mode only, this runs label fade-in, label fade-out and gauge fade-in in the same
    /// frame, every frame until isTestOnce is set.
    /// </summary>
    void BattleTestCreateHp()
    {
        if (CGlobalvariable.isBattleTestMode == false) return;
        if (isTestOnce == false)
        {
            FadeInLabelProcess();
            FadeOutLabelProcess();
            FadeInHpGage();
        }
    }

    /// <summary>
    /// Takes the highest bounds centre among the skinned meshes, then raises it to any child
    /// transform with positive world y above that. x and z stay 0 and HPBAR_OFFSET is added. A mesh
    /// centre at 1.2 and a highest bone at 1.8 give (0, 3.8, 0.02); with nothing above 0 the result
    /// is (0, 2, 0.02).
    /// </summary>
    Vector3 GetHpBarPosition(GameObject go )
    {
        Vector3 returnValue = Vector3.zero;
        float maxY = 0f;
        SkinnedMeshRenderer[] mr = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer mrs in mr)
        {
            if (maxY < mrs.bounds.center.y) maxY = mrs.bounds.center.y;
        }
        
        Transform[] ts = go.GetComponentsInChildren<Transform>();
        foreach(Transform t in ts)
        {
            if ((t.position.y) <= 0 ) continue;

            if (t.position.y > maxY)
            {
                maxY = t.position.y;
            }
        }

        returnValue.y = maxY;
        returnValue += HPBAR_OFFSET;
        return returnValue;
    }
	
	// 몬스터 HP바 캐릭터들에 Parent 설정
	void ApplyParentTransform()
	{
        // Runs once: isSetParent is set at the end, so later frames skip the setup.
        if (isSetParent)  return;

        for (int i = 0; i < MonsterDeck.monsterObject.Length; i++)
        {
            // Every slot starts hidden, including empty ones; FadeOutLabel and FadeInHpGage show
            // them later.
            MonsterHp[i].gameObject.SetActiveRecursively(false);
            MonsterName[i].gameObject.active = false;
            MonsterNameBg[i].gameObject.active = false;

            if (MonsterDeck.monsterObject[i] == null) continue;

            Vector3 monsterHeadPos = GetHpBarPosition(MonsterDeck.monsterObject[i]);

            // Each space in the monster object's name becomes a line break, so multi-word names
            // stack as lines.
            string strTile = MonsterDeck.monsterObject[i].name;
            strTile = strTile.Replace(" ", "\n");
			
			// The boss slot of a boss or super boss battle gets a fixed layout instead of
			// following its monster.
			if( CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE 
			&& 	i == CGlobalvariable.SUPERBOSS_TILE_POS
			||
			CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE
			&& 	i == CGlobalvariable.SUPERBOSS_TILE_POS)
			{
				if( CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE )
				{
					MonsterHp[i].gameObject.transform.localScale = BOSS_MON_HP_SCALE;
					MonsterHp[i].gameObject.transform.localPosition = BOSS_MON_HP_POS;

                    HpGageForeSprites[i].spriteName = "boss_gauge";
                    HpGageBackSprites[i].spriteName = "boss_gauge_fram";

                    HpGageForeSprites[i].MakePixelPerfect();
                    HpGageBackSprites[i].MakePixelPerfect();

					// The race for the type icon is read from the first monster entry, not from
					// slot i.
					string bossTypeName = string.Format("type_{0}", CTables.monsTertables[ CGlobalvariable.monster[0].monsterId ].race);
					BossTypeSprite.spriteName = bossTypeName;
					BossTypeSprite.transform.localPosition = BOSS_MON_HP_POS + (Vector3.left * 153);
				}
				else
				{
					MonsterHp[i].gameObject.transform.localScale = SUPER_MON_HP_SCALE;
					MonsterHp[i].gameObject.transform.localPosition = SUPER_MON_HP_POS;

                    HpGageForeSprites[i].spriteName = "boss_gauge";
                    HpGageBackSprites[i].spriteName = "boss_gauge_fram";

                    HpGageForeSprites[i].MakePixelPerfect();
                    HpGageBackSprites[i].MakePixelPerfect();

					string bossTypeName = string.Format("type_{0}", CTables.superBossTables[ CGlobalvariable.monster[ 0 ].monsterId ].race );
					BossTypeSprite.spriteName = bossTypeName;
					BossTypeSprite.transform.localPosition = SUPER_MON_HP_POS + (Vector3.left * 187);
					MonsterHp[i].sliderValue = CGlobalvariable.monster[0].monsterHp / CGlobalvariable.monster[0].monsterMaxHp ;
                }
				MonsterName[i].gameObject.transform.localPosition = SUPER_MON_NAME_POS;
                MonsterNameBg[i].gameObject.transform.localPosition = SUPER_MON_NAMEBG;
				MonsterName[i].text = strTile;				
			}
			else
			{
            	MonsterNameBg[i].gameObject.transform.parent = MonsterDeck.monsterObject[i].transform;  // hp바가 몬스터 앞으로 나와야해서 Parent 를 몬스터 오브젝트로 지정
            	Transform myTransform = MonsterDeck.monsterObject[i].transform;
            	MonsterHp[i].gameObject.transform.parent = myTransform;
            	MonsterName[i].gameObject.transform.parent = myTransform;

            	// The world height, offset included, is scaled by 0.01 before it becomes the local
            	// position under the monster; 3.8 becomes 0.038.
            	monsterHeadPos.y *= 0.01f;

            	MonsterHp[i].gameObject.transform.localPosition = monsterHeadPos;
            	// The name and its background get different z offsets (0.02 and 0.019) from the
            	// same point, so they never share a depth.
            	MonsterName[i].gameObject.transform.localPosition = monsterHeadPos + Vector3.forward * 0.02f;
            	MonsterNameBg[i].gameObject.transform.localPosition = monsterHeadPos + Vector3.forward * 0.019f;
            	MonsterName[i].text = strTile;            	
			}

            // Sizes the name background to the text block, reusing monsterHeadPos as the scale.
            // Width is the label's x scale times the longest line, and height is its y scale times
            // the line count. "Fire Dragon" gives two lines of at most 6 characters, so the scale
            // is (6·sx, 2·sy, 1).
            var iCntTile = 0;
            var CntTile = strTile.Split("\n"[0]).Length;

            string[] tileArray = strTile.Split("\n"[0]);
            for (var j = 0; j < tileArray.Length; j++)
            {
                if (iCntTile < tileArray[j].Length) iCntTile = tileArray[j].Length;
            }

            monsterHeadPos.x = MonsterName[i].gameObject.transform.localScale.x * iCntTile;

            if (CntTile > 0)
            {
                monsterHeadPos.y = MonsterName[i].gameObject.transform.localScale.y * CntTile;
            }
            else
            {
                monsterHeadPos.y = MonsterName[i].gameObject.transform.localScale.y;
            }
            monsterHeadPos.z = 1f;
            MonsterNameBg[i].gameObject.transform.localScale = monsterHeadPos;
        }
		uiPanel.enabled = false;
		uiPanel.enabled = true;
		
		isSetParent = true;
	}
	
	/// <summary>
	/// Shows a slot's name and background and flags the slot for the fade routines and
	/// FadeInHpGage; index must be below 6.
	/// </summary>
	public void FadeOutLabel( int index )
	{
		MonsterName[ index ].gameObject.active = true;
		MonsterNameBg[ index ].gameObject.active = true;
		isFadeInLabel[ index ] = true;
	}
	
	void FadeInLabelProcess()
	{
		for( int i=0; i< isFadeInLabel.Length ; ++i )
		{
			if( isFadeInLabel[ i ] == false ) continue;
			if( MonsterName[ i ].alpha < 1f)
			{
				// Alpha rises by 3 per second, so a label goes from 0 to full in about a third of
				// a second.
				MonsterName[ i ].alpha += Time.deltaTime * 3f;
				MonsterNameBg[ i ].alpha += Time.deltaTime * 3f;
			}
		}
	}
	
	void FadeOutLabelProcess()
	{
		for( int i=0; i< isFadeInLabel.Length ; ++i )
		{
			if( isFadeInLabel[ i ] == false ) continue;
			if( MonsterName[ i ].alpha > 0f)
			{
				// The background copies the name's alpha each frame, so both fade out together.
				MonsterNameBg[ i ].alpha = MonsterName[ i ].alpha -= Time.deltaTime * 3f;
			}
		}	
	}
	
	
	void FadeInHpGage()
	{
		for( int i=0; i< isFadeInLabel.Length ; ++i )
		{
            if( isFadeInLabel[ i ] == false ) continue;
            // Activation happens only on the first pass for a slot; later passes only raise alpha.
            if (MonsterHp[i].gameObject.active == false)
            {
                MonsterHp[i].gameObject.SetActiveRecursively(true);
                if (CGlobalvariable.battleType != CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE &&
                    CGlobalvariable.battleType != CGlobalvariable.BATTLE_TYPE.BOSS_MODE)
                {
                    // The HP object's name must contain an underscore; the part after the first
                    // one picks slots 04 to 06 for the dummy copy.
                    string[] tFileName = MonsterHp[i].gameObject.name.Split('_');
                    bool cond2 = tFileName[1].Equals("04") || tFileName[1].Equals("05") || tFileName[1].Equals("06");
                    if (isCreateDummy == false && cond2)
                    {
                        // The copy is positioned under the HP bar's parent and then moved up one
                        // level, and Unity keeps its world placement across that reparenting.
                        // CMonsterStatus.Start returns early for an object named dummyHp.
                        GameObject dummyObject = (GameObject)Instantiate(MonsterHp[i].gameObject);
                        dummyObject.transform.parent = MonsterHp[i].gameObject.transform.parent;
                        dummyObject.transform.localPosition = DUMMY_POSITION;
                        dummyObject.transform.localScale = DUMMY_SCALE;
                        dummyObject.transform.name = "dummyHp";
                        dummyObject.transform.parent = MonsterHp[i].gameObject.transform.parent.parent;

                        isCreateDummy = true;
                    }
                }
                else
                {
                    BossTypeSprite.gameObject.active = true;
                }
            }
            // The back and fore sprites share one alpha that rises by 1 per second; a slot that is
            // already opaque sets isTestOnce.
            if (HpGageBackSprites[i].alpha < 1f)
            {
                HpGageBackSprites[i].alpha = HpGageForeSprites[i].alpha += Time.deltaTime;       
            }
            else
            {
                isTestOnce = true;
            }
        }
	}
	
}
