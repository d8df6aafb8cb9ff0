/*
 * Sets up and animates the enemy side of a battle. In PvP or sparring mode it keeps the pre-placed
 * enemy cards that have server data and builds their stats from that data plus panel and neighbour
 * buffs; in other modes it loads up to six monster prefabs from the tables, builds their stats,
 * instantiates them and drops them into place. Start picks one of these paths, and Update lands
 * the enemies one slot at a time once MyDeck reports its cards are placed, deciding the first
 * attacker on the way. While the monster-turn flag is set, Update also drives BattleCommon's
 * attack calls each frame. Live stats and cloned starting stats are kept in two dictionaries keyed
 * by slot index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CMonsterDeckMng : MonoBehaviour
{
	/// <summary>
	/// Nine grid slots valued 0 to 8. The int value serves both as an index into pvpCardData and as
	/// the buff index passed to GetBuffValue.
	/// </summary>
	enum POS_TYPE
	{
		TL = 0, TT = 1, TR = 2,
		ML = 3, MM = 4, MR = 5,
		BL = 6, BB = 7, BR = 8,		
	}

	/// <summary>
	/// Local height the WaveHp overlay reaches at zero HP; HpUvAnimation scales the overlay by the
	/// missing fraction of this.
	/// </summary>
	private readonly float Y_LENGTH = 400;
	private readonly float UV_X_SPEED = 0.2f;

	/// <summary>
	/// Uniform scale given to every instantiated monster.
	/// </summary>
	readonly int DEFAULT_MONSTER_SIZE = 10;

	/// <summary>
	/// Reused scale buffer; only its y component is rewritten per card in HpUvAnimation.
	/// </summary>
	private Vector3 CARD_SCALE = new Vector3(300, 400, 1);
	/// <summary>
	/// Shared UV rect for all WaveHp overlays; its x keeps advancing across frames to scroll the
	/// texture.
	/// </summary>
	private Rect uvRect = new Rect(0, 0, 0.1f, 1);
    private float tmpRectX;

	/// <summary>
	/// Six spawn positions at height 2.2, with the same x and z as MonsterOriginPos, so each
	/// monster drops straight down into its slot. Index matches the monsterObject slot.
	/// </summary>
	readonly Vector3[] MonsterTopPos = {new Vector3(-3.36f, 2.2f, 1.25f), new Vector3(-3.02f, 2.2f, 1.25f), new Vector3(-2.65f, 2.2f, 1.25f),
											new Vector3(-3.36f, 2.2f, 1.73f), new Vector3(-3.02f, 2.2f, 1.73f), new Vector3(-2.65f, 2.2f, 1.73f)};

	/// <summary>
	/// Same x and z as MonsterOriginPos, 0.1 higher.
	/// </summary>
	public readonly Vector3[] MonsterUpPos = {new Vector3(-3.36f, 0.2f, 1.25f), new Vector3(-3.02f, 0.2f, 1.25f), new Vector3(-2.65f, 0.2f, 1.25f),
											new Vector3(-3.36f, 0.2f, 1.73f), new Vector3(-3.02f, 0.2f, 1.73f), new Vector3(-2.65f, 0.2f, 1.73f)};

	/// <summary>
	/// Landing spot for each monster slot; InitMonsterPosition moves monsters here and places fog
	/// and summon circles relative to it.
	/// </summary>
	public readonly Vector3[] MonsterOriginPos = {new Vector3(-3.36f, 0.1f, 1.25f), new Vector3(-3.02f, 0.1f, 1.25f), new Vector3(-2.65f, 0.1f, 1.25f),
											new Vector3(-3.36f, 0.1f, 1.73f), new Vector3(-3.02f, 0.1f, 1.73f), new Vector3(-2.65f, 0.1f, 1.73f)};
	
	/// <summary>
	/// Initial values are overwritten by TrailPositionSetting with each EnemyPlaces position pushed
	/// 0.25 forward. readonly only fixes the array reference, so its elements can still be written.
	/// </summary>
	public readonly Vector3[] TRAIL_TARGET_POS = {new Vector3(-5.348f, 0.1f, -0.15f), new Vector3(-4.993f, 0.1f, -0.15f), new Vector3(-4.638f, 0.1f, -0.15f),
											  new Vector3(-5.348f, 0.1f, 0.3f), new Vector3(-4.993f, 0.1f, 0.3f), new Vector3(-4.638f, 0.1f, 0.3f),
											  new Vector3(-5.348f, 0.1f, 0.8f), new Vector3(-4.993f, 0.1f, 0.8f), new Vector3(-4.638f, 0.1f, 0.8f)};
	
	/// <summary>
	/// Slot i lines up with pvpCardData[i], POS_TYPE value i and the per-slot position arrays.
	/// </summary>
	public CGenerateCard[] EnemyCards;
	public CMyDeckMng MyDeck;
	public ShakeCamera shake3DCamera;

	public GameObject SummonCircle;
	public GameObject SummonFog;
	public GameObject NumberLabel;

	public CMonsterInterface MonsterInterface;
	public CBattleCommon BattleCommon;

	public GameObject[] MonsterPlaces;
	public GameObject[] EnemyPlaces;
	public GameObject[] MyPlaces;

	/// <summary>
	/// Indexed by monster slot 0 to 5. Empty slots have theirs destroyed in CreateMonster.
	/// </summary>
	public UITexture[] Shadows;
	public UITexture[] EnemyReadyCircles;
	
	/// <summary>
	/// Live stats keyed by slot. In monster modes its Count is the number of monsters
	/// InitMonsterPosition waits for before finishing.
	/// </summary>
	public Dictionary<int, CBattleStat> monsterBattleStat = new Dictionary<int, CBattleStat>();
	/// <summary>
	/// Clones of the starting stats, keyed the same way; its Count ends the card landing in
	/// InitMonsterDeckPosition.
	/// </summary>
	public Dictionary<int, CBattleStat> monOriginBattleStat = new Dictionary<int, CBattleStat>();

	/// <summary>
	/// Reused buffer for building resource paths.
	/// </summary>
	private StringBuilder builder = new StringBuilder(50);

	/// <summary>
	/// Holds prefab references after ResourceLoadGameObject, then CreateMonster swaps each non-null
	/// entry for its scene instance. A null entry means an empty slot.
	/// </summary>
	public GameObject[] monsterObject = new GameObject[6];
	
	bool isCreateMonster = false;
	bool isMonsterTurnAttack = false;
	bool isMonsterAttack = false;
	bool isInitMosterPos = false;
	/// <summary>
	/// How many enemies have already landed, so each landing's sound, shake and effects fire once
	/// rather than every frame.
	/// </summary>
	int preCompleteCnt = 0;

	/// <summary>
	/// Filled by InitEnemyCardDeck per card slot. The origin is the landing spot, the attack
	/// position is 0.2 higher and 0.3 forward of it, and the top position is where the card
	/// started.
	/// </summary>
	public Vector3[] cardOriginPos = new Vector3[10];
	public Vector3[] cardAttPos = new Vector3[10];	
	Vector3[] cardTopPos = new Vector3[10];
	
	/// <summary>
	/// Display names from the tables, assigned to the instances in CreateMonster.
	/// </summary>
	string[] monsterLvName = new string[6];
	
	/// <summary>
	/// WaveHp clones made in InitEnemyCardDeck, destroyed in OnDestroy.
	/// </summary>
	List<GameObject> RemoveObject = new List<GameObject>();

	/// <summary>
	/// Highest slot index that already has a summon circle; -1 means none yet.
	/// </summary>
	int summonCircleIdx = -1;

	/// <summary>
	/// In the editor, user data is initialised so the scene can run on its own. In monster modes
	/// the order matters: ResourceLoadGameObject fills monsterObject with prefabs and registers
	/// stats, and only then can CreateMonster instantiate them.
	/// </summary>
	void Start()
	{
		if( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			CUserData.Instance.Initialize();
		}
		
		TrailPositionSetting();
		
		if( CUtil.IsPvpOrSparingMode() )
		{
			InitEnemyCardDeck();
			CalulateEnemyBattleStatStat();
		}
		else
		{
			for(int i = 0; i < EnemyCards.Length; i++)
			{
				// Destruction is deferred to the end of the frame. Afterwards Unity's overloaded
				// == makes these entries compare equal to null.
				DestroyObject(EnemyCards[i].gameObject);
			}
			ResourceLoadGameObject();
			CreateMonster();
		}
	}
	
	/// <summary>
	/// Both init methods return at once until MyDeck has placed its cards and again after landing
	/// finishes, so they are cheap once done. The HP wave runs only in card mode because WaveHp
	/// belongs to the enemy cards.
	/// </summary>
	void Update()
	{
		if(CUtil.IsPvpOrSparingMode())
		{
			InitMonsterDeckPosition();
			HpUvAnimation();
		}
		else
		{
			InitMonsterPosition();			
		}

		CheckTrailPosition();

		MonsterTurnAttackProcess();
	}

	void CheckTrailPosition()
	{
		// Vector3.Equals compares components exactly. When slot 0 has moved at all, every trail
		// target on both sides is recomputed, but only slot 0 is checked.
		if( !TRAIL_TARGET_POS[0].Equals( EnemyPlaces[0].transform.position + Vector3.forward * 0.25f ) )
		{
			TrailPositionSetting();
		}
	}

	/// <summary>
	/// For each card with stats, the overlay is hidden at full HP or when HP truncates to 0 (so
	/// under 1 counts as dead). Otherwise it is scaled to the missing share. Example: HP 300 of
	/// 1200 gives ratio 0.25, scale y 400 - 100 = 300, uvRect.y 0.249 and height 0.7501.
	/// </summary>
	void HpUvAnimation()
	{
        // The offset is read once per frame and every card gets that value plus 0.002. Because the
        // result is written back into uvRect.x, the scroll advances 0.002 per frame whenever at
        // least one overlay is shown.
        tmpRectX = uvRect.x;

		for(int i = 0; i < EnemyCards.Length; i++)
		{
			if( EnemyCards[i] == null || !monsterBattleStat.ContainsKey(i) )
			{
				continue;
			}

			if(monsterBattleStat[i].HP == monsterBattleStat[i].MAXHP || (int)monsterBattleStat[i].HP == 0)
			{
				if( EnemyCards[i].WaveHp.enabled )
				{
					EnemyCards[i].WaveHp.enabled = false;
				}
				continue;
			}
            else
            {
                if( !EnemyCards[i].WaveHp.enabled )
                {
                    EnemyCards[i].WaveHp.enabled = true;
                }
            }

			float ratio = monsterBattleStat[i].HP / monsterBattleStat[i].MAXHP;
			float value = Y_LENGTH - ratio*Y_LENGTH;
               CARD_SCALE.y = value;
              EnemyCards[i].WaveHp.transform.localScale = CARD_SCALE;
               uvRect.y = ratio - 0.001f;
               uvRect.height = (1 - ratio) + 0.0001f;

               // The offset restarts at 0 once it passes 10000.
               if(tmpRectX > 10000)
               {
                   tmpRectX = 0;
               }
               uvRect.x = tmpRectX + 0.01f * UV_X_SPEED;
               EnemyCards[i].WaveHp.uvRect = uvRect;
		}
	}

	// 몬스터들의 위치를 가져온다.
	public Transform GetEnenmyTransform(int idx)
	{
		// In card mode this returns the card transform, or null for a destroyed card. Otherwise
		// indexes above 5 and empty monster slots give null; a negative index throws.
		if( CUtil.IsPvpOrSparingMode() )
		{
			if( EnemyCards[idx] == null )
			{
				return null;
			}

			return EnemyCards[idx].transform;
		}
		
		if(idx > 5)
		{
			return null;
		}
		else if( monsterObject[idx] == null)
		{
			return null;
		}

		return monsterObject[idx].transform;		
	}

	// 각 몬스터들 어택 프로세스 시작
	void MonsterTurnAttackProcess()
	{
		// Runs every frame while another caller keeps IsMonsterTurnAttack true. The attack is
		// calculated before it is carried out.
		if( !isMonsterTurnAttack )
		{
			return;
		}

		BattleCommon.CalculateAttackProcess();
		BattleCommon.AttackProcess();
	}

	/// <summary>
	/// Only the tracked WaveHp clones are destroyed here; the monsters and effects parented to this
	/// object go with it.
	/// </summary>
	void OnDestroy()
	{
		for(int i = 0, cnt = RemoveObject.Count; i < cnt; i++)
		{
			DestroyObject(RemoveObject[i]);
			RemoveObject[i] = null;
		}
	}

	/// <summary>
	/// Assumes EnemyPlaces has no more than nine entries and that MyDeck.TRAIL_TARGET_POS is at
	/// least as long as MyPlaces.
	/// </summary>
	void TrailPositionSetting()
	{
		for(int i = 0; i < EnemyPlaces.Length; i++)
		{
			TRAIL_TARGET_POS[i] = EnemyPlaces[i].transform.position + Vector3.forward * 0.25f;
		}

		for(int i = 0; i < MyPlaces.Length; i++)
		{
			MyDeck.TRAIL_TARGET_POS[i] = MyPlaces[i].transform.position + Vector3.forward * 0.25f;
		}
	}

	/// <summary>
	/// Uses the same 0.25 forward offset as the trail targets, but reads the place transform live.
	/// </summary>
	public Vector3 GetPlacePosition(bool isEnemy, int idx)
	{
		if(isEnemy)
		{
			return EnemyPlaces[idx].transform.position + Vector3.forward * 0.25f;
		}
		
		return MyPlaces[idx].transform.position + Vector3.forward * 0.25f;
	}
	#region # 몬스터 관련 스크립트
	void InitMonsterPosition()
	{
		// Waits for MyDeck to finish placing the player's cards, and stops after all monsters have
		// landed.
		if( isInitMosterPos || !MyDeck.IsInitCardPos )
		{
			return;
		}
		
		// Guarded so it runs only on the first call.
		CalculateFirstAttck();
		
		int cnt = 0;
		
		// Slots are visited in ascending order. Returning at the first monster not yet landed
		// means only that monster moves each frame, so monsters drop one after another. Example
		// with slots 0 and 2: slot 0 falls and fires its effects (cnt 1 > 0); on later frames slot
		// 2 falls, and its arrival makes cnt 2, which fires effects and matches the stat count.
		for( int i = 0; i < monsterObject.Length; i++ )
		{
			if( monsterObject[i] == null )
			{
				continue;
			}
			CreateSommonCircle(i);

			// Step size scales with frame time, so the drop speed is independent of frame rate.
			monsterObject[i].transform.localPosition = Vector3.MoveTowards(monsterObject[i].transform.localPosition, MonsterOriginPos[i], Time.deltaTime * CGlobalvariable.START_MOVING_SPEED);
			if(CGlobalvariable.isBattleTestMode)
			{
				monsterObject[i].transform.localPosition = MonsterOriginPos[i];
			}
			// The exact comparison works because MoveTowards returns the target itself once it is
			// within one step.
			if( monsterObject[i].transform.localPosition.Equals(MonsterOriginPos[i]))
			{
				cnt++;
				
				if( cnt > preCompleteCnt)
				{
					if( CGlobalvariable.BATTLE_SPEED < 5.0f )
					{
						CSoundManager.Instance.PlayOneShotClip("position", i);
					}
					GameObject clone = Instantiate(SummonFog) as GameObject;
					clone.transform.parent = gameObject.transform;
					clone.transform.localPosition = MonsterOriginPos[i] + Vector3.down * 0.1f;

					// Boss modes get a stronger shake setting; it is set back to 0.01 once every
					// monster has landed.
					if(CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE)
					{
						shake3DCamera.SetOption(0.05f, 10.0f);
					}
					else if(CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE)
					{
						shake3DCamera.SetOption(0.07f, 10.0f);
					}
					shake3DCamera.StartShake(0.2f);
					
					Shadows[i].gameObject.active = true;
					
					// The ready circle starts invisible and CRotateCircle fades it in.
					EnemyReadyCircles[i].alpha = 0.0f;
					EnemyReadyCircles[i].gameObject.active = true;
					EnemyReadyCircles[i].GetComponent<CRotateCircle>().isFadeIn = true;

					MonsterInterface.FadeOutLabel(i);

					preCompleteCnt = cnt;
				}
			}
			else
			{
				return;
			}
			
			if( cnt == monsterBattleStat.Count )
			{
				shake3DCamera.SetOption(0.01f, 10.0f);
				isInitMosterPos = true;
			}
		}	
	}

	/// <summary>
	/// Because slots are visited in ascending order, remembering the highest slot served keeps this
	/// to one circle per slot.
	/// </summary>
	void CreateSommonCircle(int idx)
	{
		// 소환 서클을 만든다.
		if(summonCircleIdx >= idx)
		{
			return;
		}

		summonCircleIdx = idx;
		GameObject clone = Instantiate(SummonCircle) as GameObject;
		clone.transform.parent = gameObject.transform;
		clone.transform.localPosition = MonsterOriginPos[idx] + Vector3.down * 0.05f;
	}

	/// <summary>
	/// Empty slots lose their shadow and ready circle. Filled slots get the prefab replaced by an
	/// instance that is turned half a turn about its up axis, parked at MonsterTopPos, scaled,
	/// named and given the shake and blink components.
	/// </summary>
	void CreateMonster()
	{
		for(int i = 0; i < monsterObject.Length; i++)
		{
			if( monsterObject[i] == null )
			{
				DestroyObject( Shadows[i].gameObject );
				DestroyObject( EnemyReadyCircles[i].gameObject );
				continue;
			}
			monsterObject[i] = Instantiate(monsterObject[i]) as GameObject;
			monsterObject[i].transform.parent = gameObject.transform;
			monsterObject[i].transform.RotateAroundLocal( Vector3.up, Mathf.PI );
			monsterObject[i].transform.localPosition = MonsterTopPos[i];
			monsterObject[i].transform.localScale = Vector3.one * DEFAULT_MONSTER_SIZE;
			monsterObject[i].name = monsterLvName[i];
			monsterObject[i].AddComponent<CShakeMonster>();
			monsterObject[i].AddComponent<CBlinkMonster>();
			
			// The shadow follows the monster as a child, centred under it.
			Shadows[i].transform.parent = monsterObject[i].transform;
			 Shadows[i].transform.localPosition = Vector3.zero;

			EnemyReadyCircles[i].transform.parent = monsterObject[i].transform;
			 Shadows[i].transform.localPosition = Vector3.zero;
			// Setting parent keeps world position, so the ready circle ends up as a sibling of the
			// enemy places rather than following the monster.
			EnemyReadyCircles[i].transform.parent = EnemyPlaces[0].transform.parent; 
		}

		isCreateMonster = true;
	}

	void ActivityMonsterPlaces()
	{
		// Outside PvP and sparring only six slots are used, so places 6 to 8 are hidden.
		if(CGlobalvariable.battleType != CGlobalvariable.BATTLE_TYPE.PVP_MODE && CGlobalvariable.battleType != CGlobalvariable.BATTLE_TYPE.SPARING_MODE)
		{
			EnemyPlaces[6].gameObject.active = false;
			EnemyPlaces[7].gameObject.active = false;
			EnemyPlaces[8].gameObject.active = false;
		}
	}

	bool isOnceCal = false;
	/// <summary>
	/// The sums of DEX on each side are compared. Monsters strike first only if their sum is
	/// strictly larger, so a tie favours the player. Example: player 30 + 25 = 55 and monsters 20 +
	/// 40 = 60 give the monsters the first attack. Exactly one side's flag ends up true.
	/// </summary>
	void CalculateFirstAttck()
	{
		if(isOnceCal)
		{
			return;
		}

		isOnceCal = true;
		
		/// 몬스터들의 덱스 평균이랑 나와 dex평균을 비교
		float myDex = 0;
		foreach(KeyValuePair<int, CBattleStat> tmp in MyDeck.myBattleStat)
		{
			myDex += tmp.Value.DEX;
		}
				
		float monDex = 0;
		foreach(KeyValuePair<int, CBattleStat> tmp in monsterBattleStat)
		{
			monDex += tmp.Value.DEX;
		}

		if( monDex > myDex )
		{
			isMonsterAttack = true;
			MyDeck.IsMyAttack = false;
		}
		else
		{
			isMonsterAttack = false;
			MyDeck.IsMyAttack = true;
		}
	}
	#endregion // 몬스터 관련 스크립트
	
	/// <summary>
	/// Next entry of CGlobalvariable.monster to read. Each GetNomalMonsterGameObject call advances
	/// it, so list order maps onto the chosen slots in ascending order.
	/// </summary>
	int monterIndex = 0;
	/// <summary>
	/// The monster count picks the slot layout; for example, four monsters fill slots 0, 1, 2 and 4
	/// with entries 0 to 3. Counts outside 1 to 6 load nothing. Boss modes fill the single slot
	/// given by CGlobalvariable, and the normal boss reads entry 0 through monterIndex.
	/// </summary>
	void ResourceLoadGameObject()
	{
		// 몬스터 로딩중
		if( CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.NORMAL_MODE )
		{
			switch(CGlobalvariable.monster.Count)
			{
				case 1: // 3
					monsterObject[1] = GetNomalMonsterGameObject(1);
					break;
				case 2: // 1 3
					monsterObject[0] = GetNomalMonsterGameObject(0);
					monsterObject[2] = GetNomalMonsterGameObject(2);
					break;
				case 3: // 1 2 3
					monsterObject[0] = GetNomalMonsterGameObject(0);
					monsterObject[1] = GetNomalMonsterGameObject(1);
					monsterObject[2] = GetNomalMonsterGameObject(2);
					break;
				case 4: // 1 2 3 5
					monsterObject[0] = GetNomalMonsterGameObject(0);
					monsterObject[1] = GetNomalMonsterGameObject(1);
					monsterObject[2] = GetNomalMonsterGameObject(2);
					monsterObject[4] = GetNomalMonsterGameObject(4);
					break;
				case 5: // 1 2 3 4 6
					monsterObject[0] = GetNomalMonsterGameObject(0);
					monsterObject[1] = GetNomalMonsterGameObject(1);
					monsterObject[2] = GetNomalMonsterGameObject(2);
					monsterObject[3] = GetNomalMonsterGameObject(3);
					monsterObject[5] = GetNomalMonsterGameObject(5);
					break;
				case 6: // 1 2 3 4 5 6
					monsterObject[0] = GetNomalMonsterGameObject(0);
					monsterObject[1] = GetNomalMonsterGameObject(1);
					monsterObject[2] = GetNomalMonsterGameObject(2);
					monsterObject[3] = GetNomalMonsterGameObject(3);
					monsterObject[4] = GetNomalMonsterGameObject(4);
					monsterObject[5] = GetNomalMonsterGameObject(5);
					break;
			}
		}
		else if( CGlobalvariable.battleType ==  CGlobalvariable.BATTLE_TYPE.BOSS_MODE )
		{
			monsterObject[CGlobalvariable.BOSS_TILE_POS] = GetNomalMonsterGameObject(CGlobalvariable.BOSS_TILE_POS);
		}
		else if( CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE )
		{
			monsterObject[CGlobalvariable.SUPERBOSS_TILE_POS] = GetSuperMonsterGameObject(CGlobalvariable.SUPERBOSS_TILE_POS);			
		}
	}


	
	/// <summary>
	/// Always reads monster entry 0. HP and max HP are taken from that entry as given, while the
	/// other stats grow by MOSTER_LEV_RISE per level above 1. For example, with a rise of 0.1 and
	/// level 5, rate is 0.4 and a base atk of 100 becomes 140. Dictionary.Add throws if the slot
	/// already has stats.
	/// </summary>
	GameObject GetSuperMonsterGameObject(int namaIdx )
	{
		int id = CGlobalvariable.monster[0].monsterId;
		int lv = CGlobalvariable.monster[0].monsterLv;
		
		Shadows[namaIdx].transform.localScale = CGlobalvariable.DEFAULT_SHADOW_SIZE * CTables.superBossTables[id].shadow_size;
		EnemyReadyCircles[namaIdx].transform.localScale = CGlobalvariable.DEFAULT_MON_CIRCLE_SIZE * CTables.superBossTables[id].shadow_size;

		float hp = CGlobalvariable.monster[0].monsterHp;
		float maxhp = CGlobalvariable.monster[0].monsterMaxHp;
		
		monsterLvName[namaIdx] = CTables.superBossTables[id].Name;
		float rate = ((CGlobalvariable.MOSTER_LEV_RISE) * (lv - 1));
		float atk  = CTables.superBossTables[id].atk + (CTables.superBossTables[id].atk * rate);
		float dps = CTables.superBossTables[id].dps + (CTables.superBossTables[id].dps * rate);
		float spd = CTables.superBossTables[id].spd + (CTables.superBossTables[id].spd * rate);
		float con = CTables.superBossTables[id].con + (CTables.superBossTables[id].con * rate);	
		
		int normalAttack = CTables.superBossTables[id].Normal_attack;
		float attack2Ratio = CTables.superBossTables[id].Attack2_ratio;
		float attack3Ratio = CTables.superBossTables[id].Attack3_ratio;
		int skill1 = CTables.superBossTables[id].Skill1;
		int skill2 = CTables.superBossTables[id].Skill2;
		int skill3 = CTables.superBossTables[id].Skill3;
		float skill1Ratio = CTables.superBossTables[id].Skill1_ratio;
		float skill2Ratio = CTables.superBossTables[id].Skill2_ratio;
		float skill3Ratio = CTables.superBossTables[id].Skill3_ratio;
    	
		CBattleStat battleStat = new CBattleStat(atk, dps, spd, hp, maxhp, con, normalAttack, attack2Ratio,
			attack3Ratio,skill1, skill2, skill3, skill1Ratio, skill2Ratio, skill3Ratio, (float)CGlobalvariable.CRITICAL_RATIO);
		
		battleStat.CardUniqueId = id;
		monsterBattleStat.Add(namaIdx, battleStat);
		CBattleStat originBattleStat = battleStat.Clone();
		monOriginBattleStat.Add(namaIdx, originBattleStat);
		
		battleStat = null;
		
		// The path repeats the resource number as both folder and asset name.
		builder.Remove(0, builder.Length);
		builder.Append("PacherData/Monster/");
		builder.Append( CTables.superBossTables[id].monster_resource_num );
		builder.Append("/");
		builder.Append( CTables.superBossTables[id].monster_resource_num );
		
		GameObject mon = CResLoader.Instance.ResourcesLoad( builder.ToString(), CResLoader.RES_LOAD_TYPE.SUPER_BOSS ) as GameObject;
		
		return mon;
	}
	
	

	/// <summary>
	/// Stats are scaled by level as in the super boss. HP is derived as con times the table
	/// multiplier and starts at maximum. In test mode dps and con are multiplied by 1000 before
	/// that, so HP grows by the same factor.
	/// </summary>
	GameObject GetNomalMonsterGameObject(int nameIdx)
	{
		int id = CGlobalvariable.monster[monterIndex].monsterId;
		int lv = CGlobalvariable.monster[monterIndex].monsterLv;
		Shadows[nameIdx].transform.localScale = CGlobalvariable.DEFAULT_SHADOW_SIZE * CTables.monsTertables[id].shadow_size;
		EnemyReadyCircles[nameIdx].transform.localScale = CGlobalvariable.DEFAULT_MON_CIRCLE_SIZE * CTables.monsTertables[id].shadow_size;
		monsterLvName[nameIdx] = CTables.monsTertables[id].Name;
		float rate = ((CGlobalvariable.MOSTER_LEV_RISE) * (lv - 1));
		float atk  = CTables.monsTertables[id].atk + (CTables.monsTertables[id].atk * rate);
		float dps =	CTables.monsTertables[id].dps + (CTables.monsTertables[id].dps * rate);
		float spd = CTables.monsTertables[id].spd + (CTables.monsTertables[id].spd * rate);
		float con = CTables.monsTertables[id].con + (CTables.monsTertables[id].con * rate);	
		if(CGlobalvariable.isBattleTestMode)
		{
			dps *= 1000;
			con *= 1000;
		}
		
		float hp = con * CTables.monsTertables[id].hp_convert_multiful;
			
		int normalAttack = CTables.monsTertables[id].Normal_attack;
		float attack2Ratio = CTables.monsTertables[id].Attack2_ratio;
		float attack3Ratio = CTables.monsTertables[id].Attack3_ratio;
		int skill1 = CTables.monsTertables[id].Skill1;
		int skill2 = CTables.monsTertables[id].Skill2;
		int skill3 = CTables.monsTertables[id].Skill3;
		float skill1Ratio = CTables.monsTertables[id].Skill1_ratio;
		float skill2Ratio = CTables.monsTertables[id].Skill2_ratio;
		float skill3Ratio = CTables.monsTertables[id].Skill3_ratio;
    	
		CBattleStat battleStat = new CBattleStat(atk, dps, spd, hp, hp, con, normalAttack, attack2Ratio, attack3Ratio,
			skill1, skill2, skill3, skill1Ratio, skill2Ratio, skill3Ratio, (float)CGlobalvariable.CRITICAL_RATIO);
		
		battleStat.CardUniqueId = id;

		monsterBattleStat.Add( nameIdx, battleStat);
		CBattleStat originBattleStat = battleStat.Clone();
		monOriginBattleStat.Add( nameIdx, originBattleStat);
		
		battleStat = null;
		
		builder.Remove(0, builder.Length);
		builder.Append("PacherData/Monster/");
		builder.Append( CTables.monsTertables[id].monster_resource_num );
		builder.Append("/");
		builder.Append( CTables.monsTertables[id].monster_resource_num );
		
		// Advanced before the load, so the next call reads the next monster entry even if this
		// load returns null.
		monterIndex++;
		GameObject mon = CResLoader.Instance.ResourcesLoad( builder.ToString(), CResLoader.RES_LOAD_TYPE.MONSTER ) as GameObject;
		
		return mon;
	}
	
	/// <summary>
	/// Sets whether the slot's ready circle fades in; a slot without a monster does nothing.
	/// </summary>
	public void CircleSpriteOnOff(int idx, bool isActivity)
	{
		if( monsterObject[idx] == null )
		{
			return;
		}
		
		EnemyReadyCircles[idx].GetComponent<CRotateCircle>().isFadeIn = isActivity;
	}
	
	/// <summary>
	/// Sets alpha on every skinned and plain mesh renderer under the monster. Reading .material
	/// gives each renderer its own material instance, so other monsters sharing the asset are
	/// unaffected.
	/// </summary>
	public void ChangeAlpha( int idx, float alpha )
	{
		if( monsterObject[idx] == null )
		{
			return;
		}
		
		SkinnedMeshRenderer[] sm = monsterObject[idx].GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer tmp in sm)
		{
			Color orColor = tmp.material.color;
			orColor.a = alpha;
			tmp.material.color = orColor;
		}	
		MeshRenderer[] m = monsterObject[idx].GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer tmp in m)
		{
			Color orColor = tmp.material.color;
			orColor.a = alpha;
			tmp.material.color = orColor;
		}
	} 


    //// 온라인
    void InitEnemyCardDeck()
    {
        // Assumes pvpCardData has at least as many entries as EnemyCards. A slot without data
        // loses its card; the others record their positions, build their card face and get a
        // WaveHp clone.
        for(int i = 0; i < EnemyCards.Length; i++)
        {
			if(CGlobalvariable.pvpCardData[i] == null) // 오브젝트 제거
			{
				GameObject removeObject = EnemyCards[i].gameObject;
				DestroyObject(removeObject);
				continue;
			}

			cardAttPos[i] = cardTopPos[i] = cardOriginPos[i] = EnemyCards[i].transform.localPosition;
			// The origin is set relative to this object. Example: with MyDeck at y 0 and this
			// object at y 1, the origin's local y is -0.9.
			cardOriginPos[i].y = 0.1f + MyDeck.transform.position.y - this.transform.position.y; // 내 카드와 같은 높이
			cardAttPos[i].y = 0.3f + MyDeck.transform.position.y - this.transform.position.y;
			cardAttPos[i].z += .3f;
			
            EnemyCards[i].GenerateNonInvenCard(CGlobalvariable.pvpCardData[i]);

            GameObject clone = Instantiate(EnemyCards[i].WaveHp.gameObject) as GameObject;
			clone.transform.transform.parent = EnemyCards[i].transform.GetChild(0).transform;
			// The clone goes under the card's first child, 420 units above the original overlay,
			// and is tracked for destruction in OnDestroy.
			clone.transform.localPosition = EnemyCards[i].WaveHp.transform.localPosition + Vector3.up * 420f;
			clone.transform.localScale = Vector3.one;
			clone.transform.localRotation = Quaternion.identity;
			RemoveObject.Add(clone);
        }
    }
	
	/// <summary>
	/// Per card slot with data, the shared buff totals are reset, the panel buff for that slot and
	/// the neighbours' card buffs are applied, and then the final stats are formed. Example: ATK
	/// 100, flat +10 and +20% give 100 + 10 + 20 = 130.
	/// </summary>
	void CalulateEnemyBattleStatStat()
	{
		float baseAtk = 0;
		float baseDef = 0;
		float baseDex = 0;
		float baseCon = 0;
		float baseHp = 0;
		            
		float atk = 0;
		            float maxHp = 0;
		int skill = 0;

		int normalAttack = 0;
		float attack2Ratio = 0;
		float attack3Ratio = 0;
		
		float skillRatio = 0;
		
		for(int i = 0; i < EnemyCards.Length; i++)
		{
			if(CGlobalvariable.pvpCardData[i] == null)
			{
				continue;
			}
            
			// The totals are fields shared with SetBuffVale, so they must be cleared before each
			// card or buffs would carry over.
			baseAtk = total_buff_value_ATK = total_buff_percent_ATK = 0;
			baseDef = total_buff_value_DEF = total_buff_percent_DEF = 0;
			baseDex = total_buff_value_DEX = total_buff_percent_DEX = 0;
			baseCon = total_buff_value_CON = total_buff_percent_CON = 0;
			baseHp = total_buff_value_HP = 0;
			
			atk = 0;
			maxHp = 0;
			skill = 0;
			
			normalAttack = 0;
			skillRatio = attack3Ratio = attack2Ratio = 0;
			
			int panelBuffId = CGlobalvariable.pvpPanelData.listPanelBuff[i];
			if(panelBuffId != 0)
			{
				SetBuffVale(panelBuffId);	
			}
			
			baseAtk = CGlobalvariable.pvpCardData[i].ATK;
			baseDef = CGlobalvariable.pvpCardData[i].DEF;
			baseDex = CGlobalvariable.pvpCardData[i].DEX;
			baseCon = CGlobalvariable.pvpCardData[i].CON;
			baseHp = CGlobalvariable.pvpCardData[i].Hp;
			// atk holds the card's current Hp here and is divided by MaxHp below, keeping the
			// card's remaining share of HP.
			atk = baseHp;
			maxHp = CGlobalvariable.pvpCardData[i].MaxHp;
			skill = CGlobalvariable.pvpCardData[i].skill;

			int cardId = CGlobalvariable.pvpCardData[i].cardID;
			skillRatio = CTables.cardtables[cardId].Skill_Cast_ratio;
			normalAttack = CTables.cardtables[cardId].Normal_attack;
			attack2Ratio = CTables.cardtables[cardId].Attack2_ratio;
			attack3Ratio = CTables.cardtables[cardId].Attack3_ratio;
			
			// For slot i, each call takes the card in the first slot and reads its buff entry at
			// the second index. That index is slot i's offset from the source card on the same
			// grid, with MM as the source itself: for slot 0, the card at TT sees slot 0 to its
			// left, so ML is read. Only slots touching i, including diagonals, are listed.
			switch(i)
			{
				case 0:
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TL);
					break;
				case 1:
					CalculateCardBuff(POS_TYPE.TL, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.TR, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.TL);
					break;
				case 2:
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.TT);
					break;
				case 3:
					CalculateCardBuff(POS_TYPE.TL, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.BL, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TL);
					break;
				case 4:
					CalculateCardBuff(POS_TYPE.TL, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.TR, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.BL, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.BR, POS_TYPE.TL);
					break;
				case 5:
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.TR, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.BR, POS_TYPE.TT);
					break;
				case 6:
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.ML);
					break;
				case 7:
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.BL, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.BR, POS_TYPE.ML);
					break;
				case 8:
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.MR);
					break;
			}
			
			float atkValue = baseAtk + total_buff_value_ATK + baseAtk * total_buff_percent_ATK * 0.01f; 
			float defValue = baseDef + total_buff_value_DEF + baseDef * total_buff_percent_DEF * 0.01f;
			float dexValue = baseDex + total_buff_value_DEX + baseDex * total_buff_percent_DEX * 0.01f;
			float conValue = baseCon + total_buff_value_CON + baseCon * total_buff_percent_CON * 0.01f;
			// Buffed CON is rounded before conversion to HP.
			float hpValue = Mathf.RoundToInt(conValue) * CGlobalvariable.HP_CON_FACTOR + total_buff_value_HP; 
			
			// Example: Hp 300 of MaxHp 600 gives rate 0.5, so a new maximum of 1000 starts at 500.
			float rate = (float)atk / (float)maxHp;
			
			CBattleStat battleStat = new CBattleStat(atkValue, defValue, dexValue, hpValue * rate, hpValue, conValue,
				normalAttack, attack2Ratio, attack3Ratio, skill, 0, 0, skillRatio, 0, 0, (float)CGlobalvariable.CRITICAL_RATIO);
			
			battleStat.CardId = CGlobalvariable.pvpCardData[i].cardID;
			battleStat.CardUniqueId = CGlobalvariable.pvpCardData[i].uniqueID;
			monsterBattleStat.Add(i, battleStat);
			CBattleStat originBattleStat = battleStat.Clone();
			monOriginBattleStat.Add(i, originBattleStat);
			
			battleStat = null;
		}
	}
	
	/// <summary>
	/// Does nothing when the source slot has no card or its buff entry is 0.
	/// </summary>
	void CalculateCardBuff(POS_TYPE panelType, POS_TYPE cardType)
	{
		int panelIdx = (int)panelType;
		int cardIdx = (int)cardType;
		
		int buffId = 0;
		
		if(CGlobalvariable.pvpCardData[panelIdx] == null)
		{
			return;

		}
		
		buffId = CGlobalvariable.pvpCardData[panelIdx].GetBuffValue(cardIdx);
		if( buffId == 0 )
		{
			return;
		}
		
		SetBuffVale(buffId);
	}
	
	/// <summary>
	/// Effect_value is truncated to an int. A positive value type marks a percent buff, otherwise a
	/// flat one. Types 1 to 4 add to ATK, DEF, DEX or CON; any other type is ignored.
	/// </summary>
	void SetBuffVale(int buffId)
	{
        int effctType = CTables.buffTables[buffId].Effect_type;
		int effectValue = (int)CTables.buffTables[buffId].Effect_value;
		bool isEffectPercent = CTables.buffTables[buffId].Effect_value_type > 0 ? true : false;
		
		if(isEffectPercent)
		{
			switch(effctType)
			{
				case 1: // atk
					total_buff_percent_ATK += effectValue;
					break;
				case 2: // def
                    total_buff_percent_DEF += effectValue;
                    break;
				case 3: // dex
                    total_buff_percent_DEX += effectValue;
                    break;
				case 4: // con
                    total_buff_percent_CON += effectValue;
                    break;
			}
		}
		else
		{
			switch(effctType)
			{
				case 1: // atk
					total_buff_value_ATK += effectValue;
					break;
				case 2: // def
                    total_buff_value_DEF += effectValue;
                    break;
				case 3: // dex
                    total_buff_value_DEX += effectValue;
                    break;
				case 4: // con
                    total_buff_value_CON += effectValue;
                    break;
			}
		}
	}

	/// <summary>
	/// Per-card buff totals accumulated by SetBuffVale and consumed in CalulateEnemyBattleStatStat.
	/// Percent totals are in whole percent and are scaled by 0.01 there.
	/// </summary>
	float total_buff_value_ATK = 0;
	float total_buff_value_DEF = 0;
	float total_buff_value_DEX = 0;
	float total_buff_value_CON = 0;
	float total_buff_value_HP = 0;
	
	float total_buff_percent_ATK = 0;
	float total_buff_percent_DEF = 0;
	float total_buff_percent_DEX = 0;
	float total_buff_percent_CON = 0;
	
	/// 각 몬스터 위치 시작
	void InitMonsterDeckPosition()
	{
		// Lands the enemy cards one at a time in the same way as InitMonsterPosition, with sound
		// and shake but no fog or circles. Cards destroyed for empty slots compare equal to null
		// and are skipped.
		if( isInitMosterPos || !MyDeck.IsInitCardPos )
		{
			return;
		}
		
		CalculateFirstAttck();
		
		int cnt = 0;
		
		for( int i = 0; i < EnemyCards.Length; i++ )
		{
			if( EnemyCards[i] == null )
			{
				continue;
			}

			EnemyCards[i].transform.localPosition = Vector3.MoveTowards(EnemyCards[i].transform.localPosition, 
				cardOriginPos[i], Time.deltaTime * CGlobalvariable.START_MOVING_SPEED);
			if(CGlobalvariable.isBattleTestMode)
			{
				EnemyCards[i].transform.localPosition = cardOriginPos[i];
			}
			if( EnemyCards[i].transform.localPosition.Equals(cardOriginPos[i]))
			{
				cnt++;
				
				if( cnt > preCompleteCnt)
				{
					if( CGlobalvariable.BATTLE_SPEED < 5.0f )
					{
						CSoundManager.Instance.PlayOneShotClip("position", i);
					}
					
					shake3DCamera.StartShake(0.2f);

					preCompleteCnt = cnt;
				}
			}
			else
			{
				return;
			}
			
			if( cnt == monOriginBattleStat.Count )
			{
				isInitMosterPos = true;
			}
		}	
	}

	/// <summary>
	/// Read-only outside this class; it turns true once every enemy has landed.
	/// </summary>
	public bool IsInitMosterPos
	{
		get{ return isInitMosterPos; }
	}
	
	public bool IsMonsterAttack
	{
		get{ return isMonsterAttack; }
		set{ isMonsterAttack = value; }
	}

	/// <summary>
	/// Set by other code to start or stop the per-frame attack processing in Update.
	/// </summary>
	public bool IsMonsterTurnAttack
	{
		get{ return isMonsterTurnAttack; }
		set{ isMonsterTurnAttack = value; }
	}

	public bool IsCreateMonster
	{
		get{ return isCreateMonster; }
		set{ isCreateMonster = value; }
	}
}
