/*
 * Runs one side's attacks in a 3x3 card battle as a per-frame state machine.
 * CalculateAttackProcess picks the next attacker by DEX, rolls skill or normal attack, chooses
 * target slots and precomputes damage, heals, dodges, crits and stat changes into per-slot arrays.
 * AttackProcess then steps attackOrder each frame through the move, skill display, cast, trail and
 * hit stages, spawning effects and calling CDefeatMng for labels. commonBattleStat holds the
 * attacking side and enemyBattleStat the other, refilled when each turn starts. Buff expiries and
 * sleep wake-ups are stored as turnCount values and undone when turnCount reaches them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


 public partial class CBattleCommon : MonoBehaviour
{
#region LocalDefine

    /// <summary>
    /// Stages held in attackOrder and dispatched by AttackProcess. A normal attack runs MOVING_POS,
    /// MOVING_ATTACK, DELAY_DEFEAT, SHOW_DEFEAT_EFFECT; a skill runs SKILL_DIRECTION, MOVING_POS,
    /// SHOW_CASTING, SHOW_DEFEAT_EFFECT. SHOW_TRAIl has no case in AttackProcess, so setting it
    /// would leave the attack idle.
    /// </summary>
    public enum ATTACK_ORDER { MOVING_POS, MOVING_ATTACK, SHOW_CASTING, SHOW_TRAIl, SKILL_DIRECTION, DELAY_DEFEAT, SHOW_DEFEAT_EFFECT };
    /// <summary>
    /// Cast from the skill table's trace_resource_num in CalculateEffectTarget, so the member order
    /// has to match that column's numbers. CreateTrailEffect switches on it to pick the prefab and
    /// flight path, and uses its numeric value as the sound clip name.
    /// </summary>
    public enum AFTER_EFFECT_TYPE { NONE, FIREBALL, ICEBALL, IRON_BLADE, FIRE_WALL, ICE_WAVE, FIRE_ARROW, PIERCING, WIND_CUTTER, RAINBOW_BALL };

    /// <summary>
    /// Offset added to a slot index in buffTargetIdx when the stat change goes to the side that
    /// isMyBuffOrDebuff marks false, so slot 3 is stored as 13 and both sides fit in one int array.
    /// </summary>
    public readonly int TARGET_SEP = 10;
    /// <summary>
    /// Compared with an effect's Effect_dura_type for item buffs in InsertBuffOrDebuffValue; a
    /// match gives the buff INCREASE_BUFF_TURN as its duration and sets tearSkill.
    /// </summary>
    readonly int INCREASE_BUFF_TIME = 4;
    /// <summary>
    /// Distance per second for Vector3.MoveTowards when a card or monster rises to its attack spot
    /// in MovingPosition and when it returns home in AttackResultProcess.
    /// </summary>
    readonly float MOVING_UP_SPEED = 3.0f;
    /// <summary>
    /// Seconds DealyResultProcess waits before SHOW_DEFEAT_EFFECT. DelayTimeNormalAttack multiplies
    /// it by BATTLE_SPEED, so at speed 2 the pause before each lunge is 0.6 s.
    /// </summary>
    readonly float DELAY_NORMAL_ATT_TIME = 0.3f;
    /// <summary>
    /// Pause after a turn change, measured in unscaled seconds by IsChangeDelayTime so that
    /// speeding up timeScale does not shorten it.
    /// </summary>
    readonly float DELAY_TIME_LIMIT = 0.25f;
    /// <summary>
    /// Seconds spent in SHOW_CASTING before the first trail spawns. sumCastingDelayTime is only
    /// reset when the skill has no targets left, so later targets of the same skill get their
    /// trails without waiting again.
    /// </summary>
    readonly float DESTROY_CASTING_EFF_TIME = 0.5f;
    /// <summary>
    /// Added to the attacking user card's world position to place the cast effect; the PvP enemy
    /// offset below uses a negative z instead, and PvE monsters get no offset.
    /// </summary>
    readonly Vector3 CASTING_OFFSET = new Vector3( 0.0f , 0.1f , 0.1f );
    readonly Vector3 PVP_ENEMY_CASTING_OFFSET = new Vector3( 0.0f , 0.1f , -0.3f );
    /// <summary>
    /// Copied into nomalAttOffset for normal attacks, raising the attack spot used in
    /// MovingPosition by 0.2 in y; skills keep a zero offset.
    /// </summary>
    readonly Vector3 NOMAL_ATT_OFFSET = new Vector3( 0.0f , 0.2f , 0.0f );
    /// <summary>
    /// Sentinel target index passed to RegisterSleepOrDestroyEffect for whole-area effects, so it
    /// never matches a grid slot 0 to 8.
    /// </summary>
    readonly int WHOLE_ATTACK = 999;
  
#endregion

#region Public Variables

    /// <summary>
    /// Used only when CGlobalvariable.isBattleTestMode is set: CalculateEffectTarget then replaces
    /// the rolled skill with SKILLNUMBER and the normal flag with ISNORMAL.
    /// </summary>
    public int SKILLNUMBER;
    public bool ISNORMAL;

    //battle manager
    public CBattleMng BattleMng;
    
    //내 카드.
    public CMyDeckMng MyDeckMng;
   
    //몬스터 카드.
    public CMonsterDeckMng MonsterDeckMng;

    /// <summary>
    /// Trail prefabs picked by CreateTrailEffect per AFTER_EFFECT_TYPE. At max speed NoneTrail is
    /// instantiated first for every type, so the typed prefab is skipped but that type's flight
    /// path is still set up.
    /// </summary>
    public GameObject NoneTrail;
    public GameObject FireEffect;
    public GameObject IceEffect;
    public GameObject IronBlade;
    public GameObject FireWall;
    public GameObject IceWave;
    public GameObject FireArrow;
    public GameObject Pearcing;
    public GameObject WindCutter;
    public GameObject RainbowBall;

    //Bezier COurves
    public GameObject BezierCurves;
    /// <summary>
    /// Prefab instantiated by CreateCastEffect above the attacker when a skill begins; only one
    /// live copy is kept, in castObject.
    /// </summary>
    public GameObject CastObject;

    /// <summary>
    /// Shaken briefly each time an attacker arrives back at its home position in
    /// AttackResultProcess.
    /// </summary>
    public ShakeCamera shake3DCamera;

    /// <summary>
    /// Holds healProperty, a 3 by 9 grid of heal-over-time entries read by the heal step at the
    /// start of the user's turn, and itemBuffIdx, written when an item applies a buff.
    /// </summary>
    public CUserItem UserItem;
    /// <summary>
    /// userBuffList holds one list of label strings per user slot; InsertBuffOrDebuffValue appends
    /// to it and RemoveBuffOrDebuff blanks the entry when the buff expires.
    /// </summary>
    public CBuffPanelControl BuffPanels;

#endregion

#region Private Variables

    /// <summary>
    /// The live cast effect. CreateCastEffect destroys any previous one before making a new one,
    /// and CreateTrailRenderer destroys it when the first trail spawns.
    /// </summary>
    GameObject castObject;
   
    //각 무규의 공격의 완료유무.
    bool[] isAttackCompletes = new bool[9];
    /// <summary>
    /// isAttackCompletes (above) marks slots that have acted or cannot act this turn; the turn ends
    /// when its count reaches the attacker count. The crit and dodge flags here are per target
    /// slot, cleared before each attack and read through GetDefeatCritical, GetDefeatAvoid and
    /// IsAvoided.
    /// </summary>
    bool[] isDefeatCritical = new bool[9];  //Critical 유무 판단.
    bool[] isDefeatAvoid = new bool[9];     //Dodge 유무 판단.

    /***********************************************************
    * 버프 카드 리발을 용이하게 하기 위해 어떤 카드에 어떤 버프 걸린 카드 인덱스를 저장함
    * -1 : 해당 없음
    * 0 ~ 8 : 상대편 
    * 10 ~ 18 : 아군
    * ***********************************************************/
    float[] defeatDamage = new float[9];
    /// <summary>
    /// Filled by GetTargetPos: entry i equals i when slot i is a target of the current attack and
    /// -1 otherwise. ShowHealEffect reuses the array for the user's turn-start heal before the next
    /// attack recomputes it.
    /// </summary>
    int[] targetIndex = new int[9];
    /// <summary>
    /// Reset to all -1 before each attack; InsertBuffOrDebuffValue writes the slot, or slot plus
    /// TARGET_SEP, for each slot that got a stat change.
    /// </summary>
    int[] buffTargetIdx = { -1, -1, -1, -1, -1, -1, -1, -1, -1 };

    /// <summary>
    /// Gate between the two entry points: CalculateAttackProcess returns early while it is true,
    /// and AttackProcess does nothing while it is false. The final step of each attack, or an abort
    /// when the attacker is missing, clears it.
    /// </summary>
    bool isPlayingAttack = false;
    /// <summary>
    /// isAddtionAtt marks that the current attacker's extra-hit rolls are done; additionalAttCnt is
    /// how many more hits it still has. While the count is above zero the same attacker keeps going
    /// and the turn cannot end.
    /// </summary>
    bool isAddtionAtt;
    int additionalAttCnt;
    /// <summary>
    /// Slot of the current attacker: the key into commonBattleStat and the index into the attacking
    /// side's card or monster arrays.
    /// </summary>
    int attackIndex = 0;
    /// <summary>
    /// True when the effect table's Effect_value_type1 is nonzero; HpStatProcess then scales the
    /// rolled damage by effectValue percent.
    /// </summary>
    bool isAttackDamageUp;
    bool isEffectPercent;
    /// <summary>
    /// Effect_value of the current skill's effect, multiplied by Race_Multiple when
    /// AdditiveRaceAttace finds a race match.
    /// </summary>
    float effectValue;
    /// <summary>
    /// Set by CalculateEffectTables for effects that do not scale damage, have a value of zero or
    /// more and are not TURN_SKIP. Such effects land on the attacker's own side, and an HP effect
    /// of this kind is a heal.
    /// </summary>
    bool isBuffEffect;
    bool isNormalAttack;
    int effectId;
    /// <summary>
    /// Casting_resource_num of the skill, used as the index into CBattleMng.CAST_COLOR for the
    /// skill name label.
    /// </summary>
    int effectColor;
    /// <summary>
    /// hit_resource_name of the skill: the prefab name under Resources/BattleEffect for hit
    /// effects, also passed as a sound clip name.
    /// </summary>
    string skillEffectName = string.Empty;
    string skillShowName = string.Empty;
    /// <summary>
    /// Set when a turn changes; IsChangeDelayTime then holds CalculateAttackProcess until
    /// sumDelayTime passes DELAY_TIME_LIMIT.
    /// </summary>
    bool isDelayTime = false;
    float sumDelayTime = 0.0f;

    //턴이 종료되었는가?
    bool isEndTurn;
    //한편이 승리했는가?
    bool isWinner;
    //한편이 졌는가?
    bool isLose;
    //전투 프로세스가 완료 되었는가?
    bool isEndProcess;

    //종족 상성의 적중유무
    bool isAdditiveAtt;
    /// <summary>
    /// Damage or effect multiplier from a race match; reset to 1 before each attack and set to
    /// Race_Multiple only when AdditiveRaceAttace finds a match.
    /// </summary>
    float additiveMulVal;

    /// <summary>
    /// Time spent in SHOW_CASTING, compared with DESTROY_CASTING_EFF_TIME.
    /// </summary>
    float sumCastingDelayTime;
    /// <summary>
    /// Accumulator for IsWaitTime; MovingPosition resets it to zero when the attacker arrives so
    /// the next attack waits its full 0.2 s again.
    /// </summary>
    float delayTime;
    Vector3 cardDestPosition = Vector3.zero;
    #endregion

    #region Public Interface 

    /// <summary>
    /// Public so other components can read or set the stage; AttackProcess reads it each frame.
    /// </summary>
    public ATTACK_ORDER attackOrder = ATTACK_ORDER.MOVING_POS;
    
    CBattleMng.EFFECT_TYPE battleEffType;
    CGlobalvariable.SKILL_AREA skillArea;
    CGlobalvariable.LOCKON_TYPE lockonType;
    /// <summary>
    /// Per-slot stats of the side that attacks this turn, filled by SetOriginStatData;
    /// enemyBattleStat below holds the other side. Because the roles swap each turn, code that must
    /// reach the user's stats picks one or the other by MyDeckMng.IsMyTurnAttack.
    /// </summary>
    public Dictionary<int, CBattleStat> commonBattleStat = new Dictionary<int, CBattleStat>();
    public Dictionary<int, CBattleStat> enemyBattleStat = new Dictionary<int, CBattleStat>();
    /// <summary>
    /// Every stat change ever inserted. Each InsertBuffOrDebuffValue call appends one entry and
    /// increments buffStatSerial once, so the serial stored in a CRemoveBuff equals the list
    /// position of its entry, which RemoveBuffOrDebuff looks up on expiry.
    /// </summary>
    public List<CBattleStat> BuffStat = new List<CBattleStat>();
    public int buffStatSerial = 0;

    #endregion

    /***************************************************** 
     * Turns Limit Variables
    *****************************************************/
    public static int remainBuffCnt = 0;
    /// <summary>
    /// Mirror of turnCount kept in a static so it can be read without an instance.
    /// </summary>
    public static int totalTurnCnt = 0;
    /// <summary>
    /// Raised by RemoveBuffOrDebuff each time BattleDataSetting runs, which is once at the start of
    /// each side's turn. Buff expiries and sleep wake-ups are stored as values of this counter.
    /// </summary>
    public int turnCount = 0;
    /// <summary>
    /// Set when an item buff uses the longer INCREASE_BUFF_TURN duration; while set,
    /// InsertBuffOrDebuffValue applies the stat even to a slot that dodged. IsEndTurn clears it on
    /// each check.
    /// </summary>
    public static bool tearSkill = false;

    /// <summary>
    /// Pending expirations. Entries stay in the list; RemoveBuffOrDebuff acts on an entry only in
    /// the turn where its remainTurn equals turnCount, so each entry fires once.
    /// </summary>
    public List<CRemoveBuff> removeBuffs = new List<CRemoveBuff>(100);
    /// <summary>
    /// Duration used for item buffs whose dura type matches INCREASE_BUFF_TIME: with 4, the expiry
    /// is turnCount + 3 + 2 * 4, eleven turn changes later.
    /// </summary>
    public static readonly int INCREASE_BUFF_TURN = 4;

    /***************************************************** 
     * Sleep Skill Variables
    *****************************************************/
    public Dictionary<int, GameObject> myTurnSkip = new Dictionary<int, GameObject>();
    /// <summary>
    /// Slot to sleep marker object. myTurnSkip (above) holds user slots. Slots listed here are
    /// marked done in CalculateAttackIndex and counted in IsEndTurn, and ChangeAttackTurn destroys
    /// the marker and removes the key when the wake turn in removeEnemySkips or removeUserSkips
    /// equals turnCount.
    /// </summary>
    public Dictionary<int, GameObject> enemyTurnSkip = new Dictionary<int, GameObject>();
    /// <summary>
    /// Slot to the turnCount at which that slot wakes. A second sleep keeps the later of the two
    /// wake turns.
    /// </summary>
    Dictionary<int, int> removeEnemySkips = new Dictionary<int, int>();
    Dictionary<int, int> removeUserSkips = new Dictionary<int, int>();


    /***************************************************** 
     * Item Use
    *****************************************************/
    public static readonly int HEAL_ITEM_REMAIN_CNT = 5;
    /// <summary>
    /// Heal amount per slot for the current attack or turn-start heal, zeroed before each attack
    /// and read through GetHpPlusValue.
    /// </summary>
    public static float[] hpPlusValue = new float[9];

    /// <summary>
    /// Extra offset on the attack spot: NOMAL_ATT_OFFSET for normal attacks, zero for skills.
    /// </summary>
    Vector3 nomalAttOffset = Vector3.zero;
    /// <summary>
    /// Makes BattleDataSetting run once per turn; ChangeAttackTurn clears it.
    /// </summary>
    bool isSetBattleData = false;
    List<int> removeUserBuffList = new List<int>();

    float delayResultTime = 0.0f;
    #region recently used

    /// <summary>
    /// Cycles 0, 1, 2 so consecutive plain normal hits play attack1, attack2, attack3 in turn;
    /// dodges and crits play their own sounds and do not advance it.
    /// </summary>
    int nomalSoundIdx = 0;
    #endregion

   #region MonoMethod

    /// <summary>
    /// Runs once per turn on the first CalculateAttackProcess call after the delay checks.
    /// SetOriginStatData has to run first because RemoveBuffOrDebuff picks the dictionary holding
    /// the user's stats by which side attacks.
    /// </summary>
    void BattleDataSetting()
    {
        if (isSetBattleData) return;

        SetOriginStatData();
        RemoveBuffOrDebuff();
        isSetBattleData = true;
    }

    /// <summary>
    /// Advances turnCount, then finds every CRemoveBuff whose remainTurn equals the new count. For
    /// each, it pops the status icon on the affected card or monster, blanks the user's buff label,
    /// and hands the stored BuffStat entry to RemoveBuffData on that slot. Example: a buff inserted
    /// at turnCount 5 by an attacker with nInchant 1 expires at 5 + 3 + 2 = 10.
    /// </summary>
    void RemoveBuffOrDebuff()
    {
        turnCount++;
        totalTurnCnt = turnCount;
        removeUserBuffList.Clear();
        for (int i = 0; i < removeBuffs.Count; i++)
        {
            if (removeBuffs[i].remainTurn == turnCount)
            {
                if (removeBuffs[i].isUserBuff)
                {
                    MyDeckMng.MyCards[removeBuffs[i].removeCardbuffIdx].PopStatusIcon();

                    // The label is overwritten with an empty string rather than removed, so the
                    // list positions stored in other entries' removeUserBuffIdx stay valid.
                    if (BuffPanels.userBuffList[removeBuffs[i].removeCardbuffIdx].Count > 0 
                        && removeBuffs[i].removeUserBuffIdx >= 0)
                    {
                        BuffPanels.userBuffList[removeBuffs[i].removeCardbuffIdx][removeBuffs[i].removeUserBuffIdx] = string.Empty;
                    }

                    // User stats live in commonBattleStat on the user's turn and in
                    // enemyBattleStat on the other side's turn, so the branch follows the current
                    // attacker.
                    if (MyDeckMng.IsMyTurnAttack)
                    {
                        commonBattleStat[removeBuffs[i].removeCardbuffIdx].RemoveBuffData(BuffStat[removeBuffs[i].removeBuffIndex]);
                    }
                    else
                    {
                        enemyBattleStat[removeBuffs[i].removeCardbuffIdx].RemoveBuffData(BuffStat[removeBuffs[i].removeBuffIndex]);
                    }
                }
                else
                {
                    // In PvP or sparring the other side is a card deck with its own icons;
                    // otherwise the monster status display comes from CDefeatMng.
                    if (CUtil.IsPvpOrSparingMode())
                    {
                        MonsterDeckMng.EnemyCards[removeBuffs[i].removeCardbuffIdx].PopStatusIcon();
                    }
                    else
                    {
                        GetComponent<CDefeatMng>().MonsterStatus[removeBuffs[i].removeCardbuffIdx].PopMonsterStatusIcon();
                    }

                    if (MyDeckMng.IsMyTurnAttack)
                    {
                        enemyBattleStat[removeBuffs[i].removeCardbuffIdx].RemoveBuffData(BuffStat[removeBuffs[i].removeBuffIndex]);
                    }
                    else
                    {
                        commonBattleStat[removeBuffs[i].removeCardbuffIdx].RemoveBuffData(BuffStat[removeBuffs[i].removeBuffIndex]);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Rebuilds both dictionaries from the deck managers' stat maps, with the attacking side in
    /// commonBattleStat. It clears them first, so it can be called again mid-turn, as
    /// CalculateHealTurn does.
    /// </summary>
    void SetOriginStatData()
    {
        commonBattleStat.Clear();
        enemyBattleStat.Clear();

        if (MyDeckMng.IsMyTurnAttack)
        {
            foreach (KeyValuePair<int, CBattleStat> pair in MyDeckMng.myBattleStat)
            {
                commonBattleStat.Add(pair.Key, pair.Value);
            }

            foreach (KeyValuePair<int, CBattleStat> pair in MonsterDeckMng.monsterBattleStat)
            {
                enemyBattleStat.Add(pair.Key, pair.Value);
            }
        }
        else
        {
            foreach (KeyValuePair<int, CBattleStat> pair in MonsterDeckMng.monsterBattleStat)
            {
                commonBattleStat.Add(pair.Key, pair.Value);
            }

            foreach (KeyValuePair<int, CBattleStat> pair in MyDeckMng.myBattleStat)
            {
                enemyBattleStat.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// While isDelayTime is set, adds real elapsed time and returns true until DELAY_TIME_LIMIT is
    /// passed; the frame that passes it clears the flag and returns false.
    /// </summary>
    bool IsChangeDelayTime()
    {
        if( isDelayTime )
        {
             // Dividing by timeScale turns scaled frame time into real time: at timeScale 2 a
             // 0.033 s frame adds 0.0165. At timeScale 0 nothing is added, so a paused game holds
             // the delay.
             if(Time.timeScale != 0 )
                sumDelayTime += Time.deltaTime / Time.timeScale;
          

            if( sumDelayTime > DELAY_TIME_LIMIT )
            {
                sumDelayTime = 0f;
                isDelayTime = false;
            }
        }
       
        return isDelayTime;
    }
   
    /// <summary>
    /// Called repeatedly; most calls return at one of the gates until a new attack can start. When
    /// all gates pass it chooses attacker, hit count, targets and values, then sets isPlayingAttack
    /// so AttackProcess takes over.
    /// </summary>
    public void CalculateAttackProcess()
    {
        // Nothing starts after the battle ends, while an item is being used, or while the previous
        // attack is still playing.
        if (IsEndGame() || CItemSelectButton.usingItemCnt != 0 || isPlayingAttack) return;
        
        BattleDataSetting();

        // IsEndTurn is only reached once the turn-change delay is over, because it clears the
        // static flags and can itself change the turn.
        if( IsChangeDelayTime() || IsEndTurn()) return;

        // After a turn change the next attack waits until BattleMng reports IsCompleteCompare.
        if (isEndTurn && !BattleMng.IsCompleteCompare) return;
        
        // At the start of the user's turn this shows pending heal-over-time effects; the return
        // below holds attacks until the heal display ends.
        HealTurnProcess();
        if (isShowHealEffect) return;
       
        // Order matters: CalculateReAttack reads the attacker chosen here, CalculateEffectTarget
        // resets the per-slot arrays and fills targetIndex, and CalcuateEffectValue then computes
        // values for those targets.
        CalculateAttackIndex();
        CalculateReAttack();
        CalculateEffectTarget();
        
        CalcuateEffectValue();
        CalculateSpeechBubble();
        isPlayingAttack = true;
        // The turn-change flag is cleared only once an attack actually starts, so the heal step
        // and the IsCompleteCompare wait apply to the first attack of the new turn.
        isEndTurn = false;
        BattleMng.IsCompleteCompare = false;
    }


    /// <summary>
    /// Clears the static dodge and skill flags, then decides whether the attacking side is
    /// finished. The turn ends when no extra hits are pending and either every slot is marked done
    /// or the sleeping slots are at least as many as the living attackers; example: 3 living cards
    /// and 3 sleep entries end the turn at once.
    /// </summary>
    bool IsEndTurn()
    {
        avoid = false;
        skillAttack = false;
        tearSkill = false;

        bool isEndTurn = false;

        int count = 0;
        if (MyDeckMng.IsMyTurnAttack)
        {
            foreach (KeyValuePair<int, CBattleStat> pair in commonBattleStat)
            {
                if (pair.Value.HP > 0)
                    count++;
            }

            // A nonzero count is required so that a side with no living cards and no sleepers does
            // not end the turn here; the completion count below handles it.
            if (myTurnSkip.Count != 0 && myTurnSkip.Count >= count)
            {
                isEndTurn = true;
            }
        }
        else
        {
            foreach (KeyValuePair<int, CBattleStat> pair in commonBattleStat)
            {
                if (pair.Value.HP > 0)
                    count++;
            }

            if (enemyTurnSkip.Count != 0 && enemyTurnSkip.Count >= count)
            {
                isEndTurn = true;
            }
        }

        // Pending extra hits keep the turn open even if every slot is already marked done, because
        // the attacker was marked when first chosen.
        if (additionalAttCnt == 0)
        {
            if (GetAttackCnt() == commonBattleStat.Count || isEndTurn)
            {
                ChangeAttackTurn();
                isDelayTime = true;
                // The field, unlike the local above, tells the next CalculateAttackProcess that a
                // turn has just changed, which triggers the IsCompleteCompare wait and the heal
                // step.
                this.isEndTurn = true;
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Per-frame step of the playing attack, paused while an item is in use.
    /// </summary>
    public void AttackProcess()
    {
        if (CItemSelectButton.usingItemCnt != 0) return;
        if (!isPlayingAttack) return;

        switch (attackOrder)
        {
            case ATTACK_ORDER.SKILL_DIRECTION:
                SkillDirectionProcess();
                break;
            case ATTACK_ORDER.MOVING_POS:
                MovingPosition();
                break;
            case ATTACK_ORDER.MOVING_ATTACK:
                MovingAttack();
                break;
            case ATTACK_ORDER.SHOW_CASTING:
                DelayCreatTrailRenderer();
                break;
            case ATTACK_ORDER.DELAY_DEFEAT:
                DealyResultProcess();
                break;
            case ATTACK_ORDER.SHOW_DEFEAT_EFFECT:
                AttackResultProcess();
                break;
        }   
    }

    /// <summary>
    /// Waits DELAY_NORMAL_ATT_TIME of scaled time after a normal attack's last hit before the
    /// return step.
    /// </summary>
    void DealyResultProcess()
    {
        delayResultTime += Time.deltaTime;
        if( delayResultTime > DELAY_NORMAL_ATT_TIME )
        {
            delayResultTime = 0.0f;
            attackOrder = ATTACK_ORDER.SHOW_DEFEAT_EFFECT;
        }
    }

    /// <summary>
    /// Final step. With extra hits pending it only clears isPlayingAttack, leaving the attacker at
    /// its attack spot so CalculateAttackProcess starts the next hit from there. Otherwise it moves
    /// the attacker home, and on arrival hides its highlight, shakes the camera and ends playback.
    /// </summary>
    void AttackResultProcess()
    {
        if (additionalAttCnt > 0)
        {
            isPlayingAttack = false;
            return;
        }
        
        if (MyDeckMng.IsMyTurnAttack)
        {
            MyDeckMng.MyCards[attackIndex].transform.localPosition =
                Vector3.MoveTowards(MyDeckMng.MyCards[attackIndex].transform.localPosition, MyDeckMng.cardOriginPos[attackIndex], Time.deltaTime * MOVING_UP_SPEED);

            // Exact equality works because MoveTowards returns the target itself once the
            // remaining distance fits within one step.
            if (MyDeckMng.MyCards[attackIndex].transform.localPosition.Equals(MyDeckMng.cardOriginPos[attackIndex]))
            {
                MyDeckMng.MyCards[attackIndex].GetComponent<CGenerateCard>().SetGreenOutLineVisible(false);
                MyDeckMng.MyCards[attackIndex].GetComponent<CGenerateCard>().Name.enabled = false;
                MyDeckMng.MyCards[attackIndex].GetComponent<CGenerateCard>().Name.enabled = true;
               

                shake3DCamera.SetOption(0.01f, 10);
                shake3DCamera.StartShake(0.2f);
                isPlayingAttack = false;
                
                // The return sound plays only while BATTLE_SPEED is below 5.
                if (CGlobalvariable.BATTLE_SPEED < 5)
                {
                    CSoundManager.Instance.PlayOneShotClip("position", attackIndex);
                }
            }
        }
        else 
        {
            if (CUtil.IsPvpOrSparingMode())
            {
                MonsterDeckMng.GetEnenmyTransform(attackIndex).localPosition =
                    Vector3.MoveTowards(MonsterDeckMng.EnemyCards[attackIndex].transform.localPosition, MonsterDeckMng.cardOriginPos[attackIndex], Time.deltaTime * MOVING_UP_SPEED);

                if (MonsterDeckMng.GetEnenmyTransform(attackIndex).localPosition.Equals(MonsterDeckMng.cardOriginPos[attackIndex]))
                {
                    MonsterDeckMng.EnemyCards[attackIndex].GetComponent<CGenerateCard>().SetGreenOutLineVisible(false);
                   
                    shake3DCamera.SetOption(0.01f, 10);
                    shake3DCamera.StartShake(0.2f);
                    isPlayingAttack = false;
                    
                    if (CGlobalvariable.BATTLE_SPEED < 5)
                    {
                        CSoundManager.Instance.PlayOneShotClip("position", attackIndex);
                    }
                }
            }
            else
            {
                MonsterDeckMng.monsterObject[attackIndex].transform.localPosition =
                    Vector3.MoveTowards(MonsterDeckMng.monsterObject[attackIndex].transform.localPosition, MonsterDeckMng.MonsterOriginPos[attackIndex], Time.deltaTime * MOVING_UP_SPEED);

                if (MonsterDeckMng.monsterObject[attackIndex].transform.localPosition.Equals(MonsterDeckMng.MonsterOriginPos[attackIndex]))
                {
                    MonsterDeckMng.CircleSpriteOnOff(attackIndex, false);
                   
                    shake3DCamera.SetOption(0.01f, 10);
                    shake3DCamera.StartShake(0.2f);
                    isPlayingAttack = false;
                    
                    if (CGlobalvariable.BATTLE_SPEED < 5)
                    {
                        CSoundManager.Instance.PlayOneShotClip("position", attackIndex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays one normal-attack hit on a target slot. The visual is skipped at max speed, while the
    /// sound always plays: evade if the slot dodged, critical if it was a crit, otherwise attack1
    /// to attack3 in rotation.
    /// </summary>
    public void CreateNomalAttParticle(int targetIdx, string skillEffName)
    {
        string tmpPath = string.Format("BattleEffect/{0}", skillEffName);

        // The hit prefab is loaded by name from Resources/BattleEffect and handed to the 0.5 s
        // plus 0.5 s destroy coroutine.
        if (!CSpeedUp.isMaxSpeed)
        {
            GameObject tmpObj = (GameObject)Instantiate(Resources.Load(tmpPath, typeof(GameObject)));
            tmpObj.transform.localPosition = GetTargetPosition(targetIdx, false);
            StartCoroutine( DelayDestroyEffect(tmpObj));
        }
        
        //Defeat 유무 판별.
        if (GetDefeatAvoid(targetIdx))
        {
            CSoundManager.Instance.PlayOneShotClip("evade", targetIdx);
        }
        else if (GetDefeatCritical(targetIdx))
        {
            CSoundManager.Instance.PlayOneShotClip("critical", targetIdx);
        }
        else
        {
            switch (nomalSoundIdx)
            {
                case 0:
                    CSoundManager.Instance.PlayOneShotClip("attack1", targetIdx);
                    ++nomalSoundIdx;
                    break;
                case 1:
                    CSoundManager.Instance.PlayOneShotClip("attack2", targetIdx);
                    ++nomalSoundIdx;
                    break;
                case 2:
                    CSoundManager.Instance.PlayOneShotClip("attack3", targetIdx);
                    nomalSoundIdx = 0;
                    break;
            }
        }
    }
    
    /// <summary>
    /// Spawns one hit effect. At max speed, an empty GameObject takes the prefab's place so that
    /// the turn-skip bookkeeping in RegisterSleepOrDestroyEffect still gets an object.
    /// </summary>
    public void CreateSkillPaticleEffect(CGlobalvariable.SKILL_AREA skill_Area, int targetIdx, string skillEffName, CBattleMng.EFFECT_TYPE battleEffType, bool isbuffEff)
    {
        if( isWinner || isLose ) return;

        switch (skill_Area)
        {
            case CGlobalvariable.SKILL_AREA.SINGlE_AREA:
            case CGlobalvariable.SKILL_AREA.ROW_AREA:
            case CGlobalvariable.SKILL_AREA.COL_AREA:
                string tmpPath = string.Format("BattleEffect/{0}", skillEffName);
                GameObject tmpObj = null;
                if (CSpeedUp.isMaxSpeed)
                {
                    tmpObj = new GameObject();
                }
                else
                {
                    tmpObj = (GameObject)Instantiate(Resources.Load(tmpPath, typeof(GameObject)));
                }
                tmpObj.transform.localPosition = GetTargetPosition(targetIdx, isbuffEff);
                RegisterSleepOrDestroyEffect(tmpObj, targetIdx, battleEffType);
                break;

            case CGlobalvariable.SKILL_AREA.ALL_AREA:
                string tmpPath2 = string.Format("BattleEffect/{0}", skillEffName);
                GameObject tmpObj2 = null;
                if (CSpeedUp.isMaxSpeed)
                {
                    tmpObj2 = new GameObject();
                }
                else
                {
                    tmpObj2 = (GameObject)Instantiate(Resources.Load(tmpPath2, typeof(GameObject)));
                }
                // Whole-area effects spawn once at slot 4, the middle of the 3 by 3 grid, and
                // register under WHOLE_ATTACK.
                tmpObj2.transform.localPosition = GetTargetPosition(4, isbuffEff);
                RegisterSleepOrDestroyEffect(tmpObj2, WHOLE_ATTACK, battleEffType);
                break;
        }

        // During piercing hits IsPearcingProcess plays its own explosion sound, so the per-hit
        // clip is skipped.
        if (!isPearcingAttack)
        {
            CSoundManager.Instance.PlayOneShotClip(skillEffName, targetIdx);
        }
    }

    /// <summary>
    /// Spawns hit effects for a whole target array: one effect per slot whose entry is 0 or more,
    /// placed at that slot, or one centred effect for ALL_AREA. Each spawned object goes through
    /// RegisterSleepOrDestroyEffect, and a sound is played per slot with the slot index.
    /// </summary>
    public void CreatePaticleEffect(CGlobalvariable.SKILL_AREA skill_Area, int[] targetIdx, string skillEffName, CBattleMng.EFFECT_TYPE battleEffType, bool isbuffEff, bool isUserSkill)
    {
        if(isWinner || isLose) return;

        if (isNormalAttack && !isUserSkill)
        {
            switch (skill_Area)
            {
                case CGlobalvariable.SKILL_AREA.SINGlE_AREA:
                case CGlobalvariable.SKILL_AREA.ROW_AREA:
                case CGlobalvariable.SKILL_AREA.COL_AREA:
                    for (int i = 0; i < targetIdx.Length; ++i)
                    {
                        // Slots that GetTargetPos left at -1 are not targets.
                        if (targetIdx[i] < 0) continue;

                        string tmpPath = string.Format("BattleEffect/{0}", skillEffName);
                        CSoundManager.Instance.PlayOneShotClip(skillEffName, i);
                        GameObject tmpObj = null;
                        if (CSpeedUp.isMaxSpeed)
                        {
                            tmpObj = new GameObject();
                        }
                        else
                        {
                            tmpObj = (GameObject)Instantiate(Resources.Load(tmpPath, typeof(GameObject)));
                        }
                        tmpObj.transform.localPosition = GetTargetPosition(i, isbuffEff);
                        RegisterSleepOrDestroyEffect(tmpObj, targetIdx[i], battleEffType);
                    }
                    break;

                case CGlobalvariable.SKILL_AREA.ALL_AREA:
                    string tmpPath2 = string.Format("BattleEffect/{0}", skillEffName);
                    CSoundManager.Instance.PlayOneShotClip(skillEffName, 4);
                    GameObject tmpObj2 = null;
                    if (CSpeedUp.isMaxSpeed)
                    {
                        tmpObj2 = new GameObject();
                    }
                    else
                    {
                        tmpObj2 = (GameObject)Instantiate(Resources.Load(tmpPath2, typeof(GameObject)));
                    }
                    tmpObj2.transform.localPosition = GetTargetPosition(4, isbuffEff);
                    RegisterSleepOrDestroyEffect(tmpObj2, WHOLE_ATTACK, battleEffType);
                    break;
            }

        }
        else
        {
            switch (skill_Area)
            {
                case CGlobalvariable.SKILL_AREA.SINGlE_AREA:
                case CGlobalvariable.SKILL_AREA.ROW_AREA:
                case CGlobalvariable.SKILL_AREA.COL_AREA:
                    for (int i = 0; i < targetIdx.Length; ++i)
                    {
                        if (targetIdx[i] < 0) continue;

                        string tmpPath = string.Format("BattleEffect/{0}", skillEffName);
                        CSoundManager.Instance.PlayOneShotClip(skillEffName, i);
                        GameObject tmpObj = null;
                        if (CSpeedUp.isMaxSpeed)
                        {
                            tmpObj = new GameObject();
                        }
                        else
                        {
                            tmpObj = (GameObject)Instantiate(Resources.Load(tmpPath, typeof(GameObject)));
                        }
                        tmpObj.transform.localPosition = GetTargetPosition(i, isbuffEff);
                        RegisterSleepOrDestroyEffect(tmpObj, targetIdx[i], battleEffType);
                    }
                    break;

                case CGlobalvariable.SKILL_AREA.ALL_AREA:
                    string tmpPath2 = string.Format("BattleEffect/{0}", skillEffName);
                    CSoundManager.Instance.PlayOneShotClip(skillEffName, 4);
                    GameObject tmpObj2 = null;
                    if (CSpeedUp.isMaxSpeed)
                    {
                        tmpObj2 = new GameObject();
                    }
                    else
                    {
                        tmpObj2 = (GameObject)Instantiate(Resources.Load(tmpPath2, typeof(GameObject)));
                    }
                    tmpObj2.transform.localPosition = GetTargetPosition(4, isbuffEff);
                    RegisterSleepOrDestroyEffect(tmpObj2, WHOLE_ATTACK, battleEffType);
                    break;
            }
        }
    }

    /// <summary>
    /// Registers a turn skip on the target when there was no dodge and the effect is TURN_SKIP.
    /// The effect object then stays alive as the sleep marker until the target wakes. Any other
    /// effect is left alone, unless the attack was dodged.
    /// </summary>
    void RegisterSleepOrDestroyEffect(GameObject eff, int targetIndex, CBattleMng.EFFECT_TYPE battleEffType)
    {
        // The first branch runs when nobody dodged this attack, or when a sleep effect hits a slot
        // that did not dodge itself; the bounds check keeps WHOLE_ATTACK from indexing
        // isDefeatAvoid.
        if( !avoid || (battleEffType == CBattleMng.EFFECT_TYPE.TURN_SKIP && targetIndex >= 0 && targetIndex < isDefeatAvoid.Length && !isDefeatAvoid[targetIndex]) )
        {
            if (battleEffType == CBattleMng.EFFECT_TYPE.TURN_SKIP )
            {
                // A key missing from enemyBattleStat, which includes WHOLE_ATTACK, gets no sleep
                // entry and the effect is destroyed after the delay.
                if (!enemyBattleStat.ContainsKey(targetIndex))
                {
                    StartCoroutine(DelayDestroyEffect(eff));
                    return;
                }
            
                if (MyDeckMng.IsMyTurnAttack)
                {
                    if (MonsterDeckMng.GetEnenmyTransform(targetIndex) == null)
                    {
                        StartCoroutine(DelayDestroyEffect(eff));
                    }
                    else
                    {
                        // Wake turn is two turn changes ahead plus two per nInchant level of the
                        // attacker: at turnCount 4 with nInchant 1 it is 8.
                        int tmpTurn = turnCount + 2 + (2 * MyDeckMng.MyCards[attackIndex].nInchant);
                        if (removeEnemySkips.ContainsKey(targetIndex))
                        {
                            // Keeps the later wake turn when a slot is put to sleep again, so a
                            // weaker second sleep cannot shorten the first.
                            if (removeEnemySkips[targetIndex] < tmpTurn)
                            {
                                removeEnemySkips[targetIndex] = tmpTurn;
                            }
                        }
                        else
                        {
                            removeEnemySkips.Add(targetIndex, tmpTurn);
                        }
                    
                        // Only one marker object per slot is kept; a second one is destroyed at
                        // once while its wake turn is still merged above.
                        if (!enemyTurnSkip.ContainsKey(targetIndex))
                        {
                            enemyTurnSkip.Add(targetIndex, eff);
                        }
                        else
                        {
                            DestroyImmediate(eff);
                            eff = null;
                        }
                    }
                    
                }
                else
                {
                    int tmpTurn = 0;
                    if (CUtil.IsPvpOrSparingMode())
                    {
                        tmpTurn = turnCount + 2 + (2 * MonsterDeckMng.EnemyCards[attackIndex].nInchant);
                    }
                    else
                    {
                        // Outside PvP the attacking monsters have no nInchant value, so their
                        // sleep always lasts two turn changes.
                        tmpTurn = turnCount + 2;
                    }

                    if (removeUserSkips.ContainsKey(targetIndex))
                    {
                        if (removeUserSkips[targetIndex] < tmpTurn)
                        {
                            removeUserSkips[targetIndex] = tmpTurn;
                        }
                    }
                    else
                    {
                        removeUserSkips.Add(targetIndex, tmpTurn);
                    }

                    if (!myTurnSkip.ContainsKey(targetIndex))
                    {
                        myTurnSkip.Add(targetIndex, eff);
                    }
                    else
                    {
                        DestroyImmediate(eff);
                        eff = null;
                    }
                    
                }
            }
        }
        else
        {
            // Objects whose name contains airboom keep emitting for 1.5 s instead of 0.5 s before
            // the fade.
            if( eff.name.Contains("airboom") )
                 StartCoroutine(DelayDestroyEffect(eff, 1.5f));
            else
                StartCoroutine(DelayDestroyEffect(eff));
        }
    }
        
    /// <summary>
    /// Waits the given time, switches off emission on every legacy ParticleEmitter in the object,
    /// waits one more second so live particles can finish, then destroys the object.
    /// </summary>
    IEnumerator DelayDestroyEffect(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        if (go != null)
        {
            var emitter = go.GetComponentsInChildren<ParticleEmitter>();
            for (var idx = 0; idx < emitter.Length; idx++)
                emitter[idx].emit = false;
        }
        yield return new WaitForSeconds(1.0f);
        DestroyImmediate(go);
        go = null;
    }

    /// <summary>
    /// Same as the overload above with 0.5 s before emission stops and 0.5 s after.
    /// </summary>
    IEnumerator DelayDestroyEffect(GameObject go)
    {
        yield return new WaitForSeconds(0.5f);
        if (go != null)
        {
            var emitter = go.GetComponentsInChildren<ParticleEmitter>();
            for (var idx = 0; idx < emitter.Length; idx++)
                emitter[idx].emit = false;
        }
        yield return new WaitForSeconds(0.5f);
        DestroyImmediate(go);
        go = null;
    }

#endregion

#region AttackMethod

    /// <summary>
    /// Runs in SHOW_CASTING: once DESTROY_CASTING_EFF_TIME has built up, CreateTrailRenderer runs
    /// every frame until the skill's targets are done.
    /// </summary>
    void DelayCreatTrailRenderer()
    {
        sumCastingDelayTime += Time.deltaTime;

        if (sumCastingDelayTime >= DESTROY_CASTING_EFF_TIME)
        {
            CreateTrailRenderer();
        }
    }

    /// <summary>
    /// Adds this frame's time to delayTime and returns true while it is still under limitTime;
    /// callers reset delayTime themselves.
    /// </summary>
    bool IsWaitTime(float limitTime)
    {
        delayTime += Time.deltaTime;
        if (delayTime < limitTime) return true;

        return false;
    }

    /// <summary>
    /// First movement stage for both attack kinds: waits 0.2 s, moves the attacker to its attack
    /// spot, then switches to SHOW_CASTING with a cast effect for skills or to MOVING_ATTACK for
    /// normal attacks.
    /// </summary>
    void MovingPosition()
    {
        // completeIdx is the target cursor shared with the hit stages; starting at 0 lets them
        // scan every slot from the first.
        if (completeIdx != 0)
        {
            completeIdx = 0;
        }

        // While waiting, the attacker stays where it is.
        if (IsWaitTime(0.2f)) return;

        if (MyDeckMng.IsMyTurnAttack)
        {
            // Skills are pushed back in z by BACK_MOVING_OFFSET, which matches the pose
            // ActivityObject stores as fromPosition for the skill display.
            cardDestPosition = MyDeckMng.cardAttPos[attackIndex] + nomalAttOffset;
            if (!isNormalAttack)
            {
                cardDestPosition.z += MyDeckMng.BACK_MOVING_OFFSET;
            }

            MyDeckMng.MyCards[attackIndex].transform.localPosition =
                Vector3.MoveTowards(MyDeckMng.MyCards[attackIndex].transform.localPosition, cardDestPosition, Time.deltaTime * MOVING_UP_SPEED);

            if (MyDeckMng.MyCards[attackIndex].transform.localPosition.Equals(cardDestPosition))
            {
                if (!isNormalAttack)
                {
                    CreateCastEffect();
                    attackOrder = ATTACK_ORDER.SHOW_CASTING;
                }
                else
                {
                    attackOrder = ATTACK_ORDER.MOVING_ATTACK;
                }
                delayTime = 0.0f;
            }
        }
        else
        {
            // If the attacking enemy slot has no object, playback stops; the attacker was already
            // marked done, so the next call picks another one.
            if (MonsterDeckMng.GetEnenmyTransform(attackIndex) == null)
            {
                isPlayingAttack = false;
                return;
            }

            if (!CUtil.IsPvpOrSparingMode())
            {
                MonsterDeckMng.monsterObject[attackIndex].transform.localPosition =
                    Vector3.MoveTowards(MonsterDeckMng.monsterObject[attackIndex].transform.localPosition, MonsterDeckMng.MonsterUpPos[attackIndex] + nomalAttOffset, Time.deltaTime * MOVING_UP_SPEED);

                if (MonsterDeckMng.monsterObject[attackIndex].transform.localPosition.Equals(MonsterDeckMng.MonsterUpPos[attackIndex] + nomalAttOffset))
                {
                    if (!isNormalAttack)
                    {
                        CreateCastEffect();
                        attackOrder = ATTACK_ORDER.SHOW_CASTING;
                    }
                    else
                    {
                        attackOrder = ATTACK_ORDER.MOVING_ATTACK;
                    }
                    delayTime = 0.0f;
                }
            }
            else
            {
                MonsterDeckMng.EnemyCards[attackIndex].transform.localPosition =
                    Vector3.MoveTowards(MonsterDeckMng.EnemyCards[attackIndex].transform.localPosition, MonsterDeckMng.cardAttPos[attackIndex] + nomalAttOffset, Time.deltaTime * MOVING_UP_SPEED);

                if (MonsterDeckMng.EnemyCards[attackIndex].transform.localPosition.Equals(MonsterDeckMng.cardAttPos[attackIndex] + nomalAttOffset))
                {
                    if (!isNormalAttack)
                    {
                        CreateCastEffect();
                        attackOrder = ATTACK_ORDER.SHOW_CASTING;
                    }
                    else
                    {
                        attackOrder = ATTACK_ORDER.MOVING_ATTACK;
                    }
                    delayTime = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// Plays the cast sound and places a fresh cast effect over the attacker, using an offset for
    /// user cards and PvP enemy cards and none for PvE monsters. At max speed an empty GameObject
    /// is created instead of the prefab, so the positioning and delayed destroy below still have an
    /// object.
    /// </summary>
    void CreateCastEffect()
    {
        // Only one cast effect exists at a time; a leftover one is destroyed first.
        if (castObject != null)
        {
            DestroyImmediate(castObject);
            castObject = null;
        }

        CSoundManager.Instance.PlayOneShotClip("cast", attackIndex);

        if (CSpeedUp.isMaxSpeed)
        {
            castObject = new GameObject();
        }
        else
        {
            castObject = (GameObject)Instantiate(CastObject);
        }

        if (MyDeckMng.IsMyTurnAttack)
        {
            castObject.transform.position = MyDeckMng.MyCards[attackIndex].transform.position + CASTING_OFFSET;
        }
        else if (CUtil.IsPvpOrSparingMode())
        {
            castObject.transform.position = MonsterDeckMng.EnemyCards[attackIndex].transform.position + PVP_ENEMY_CASTING_OFFSET;
        }
        else
        {
            castObject.transform.position = MonsterDeckMng.monsterObject[attackIndex].transform.position;
        }

        StartCoroutine(DelayDestroyEffect(castObject));
    }

    /// <summary>
    /// Ends the current side's turn. It restores the highlight on the side that just attacked,
    /// wakes sleepers on the other side whose wake turn equals turnCount, hands the turn over
    /// through the deck managers' flags, and resets all per-turn attack state so the next side
    /// starts from a clean MOVING_POS.
    /// </summary>
    void ChangeAttackTurn()
    {
        if (MyDeckMng.IsMyTurnAttack)
        {
            for (int i = 0; i < MyDeckMng.MyCards.Length; ++i)
            {
                if (MyDeckMng.MyCards[i] != null)
                {
                    MyDeckMng.MyCards[i].GetComponent<CGenerateCard>().SetGreenOutLineVisible(true);
                }
            }

            for (int i = 0; i < MonsterDeckMng.EnemyCards.Length; ++i)
            {
                // Only the side about to attack is checked for wake-ups, so a sleeper wakes just
                // before its own side's turn.
                if (MonsterDeckMng.GetEnenmyTransform(i) != null && removeEnemySkips.ContainsKey(i) && removeEnemySkips[i] == turnCount)
                {
                    DestroyImmediate(enemyTurnSkip[i]);
                    enemyTurnSkip[i] = null;
                    enemyTurnSkip.Remove(i);
                }
            }

            MonsterDeckMng.IsMonsterAttack = true;
        }
        else
        {
            for (int i = 0; i < MonsterDeckMng.EnemyCards.Length; ++i)
            {
                if (MonsterDeckMng.GetEnenmyTransform(i) != null)
                {
                    if (!CUtil.IsPvpOrSparingMode())
                    {
                        MonsterDeckMng.CircleSpriteOnOff(i, true);
                    }
                    else
                    {
                        MonsterDeckMng.EnemyCards[i].GetComponent<CGenerateCard>().SetGreenOutLineVisible(true);
                    }
                }
            }

            for (int i = 0; i < MyDeckMng.MyCards.Length; ++i)
            {
                if (MyDeckMng.MyCards[i] != null && removeUserSkips.ContainsKey(i) && removeUserSkips[i] == turnCount)
                {
                    DestroyImmediate(myTurnSkip[i]);
                    myTurnSkip[i] = null;
                    myTurnSkip.Remove(i);
                }
            }

            MyDeckMng.IsMyAttack = true;
            MonsterDeckMng.IsMonsterTurnAttack = false;
        }

        // Clearing the done flags lets every slot of the next side act; isSetBattleData is cleared
        // so BattleDataSetting runs again.
        for (int i = 0; i < isAttackCompletes.Length; ++i)
        {
            isAttackCompletes[i] = false;
        }

        additionalAttCnt = 0;
        attackIndex = 0;
        isSetBattleData = false;
        isAddtionAtt = false;
        isPlayingAttack = false;
        attackOrder = ATTACK_ORDER.MOVING_POS;
    }

    /// <summary>
    /// Prepares one attack: clears the per-slot result arrays and flags, picks a skill or normal
    /// attack, reads its effect from the tables, selects targets and applies any race bonus. It
    /// also sets the first stage, SKILL_DIRECTION for skills and MOVING_POS for normal attacks.
    /// </summary>
    void CalculateEffectTarget()
    {
        nomalAttOffset = Vector3.zero;
        InitBuffTargetIndex();
        InitHpPlusValue();
        InitDefeatAvoid();
        InitDefeatCritical();
        InitDefeatDamage();
        isAdditiveAtt = false;
        additiveMulVal = 1.0f;
        isBuffEffect = false;
        isNormalAttack = false;
        isAttackDamageUp = false;
        isEffectPercent = false;
        effectValue = 0.0f;
        battleEffType = CBattleMng.EFFECT_TYPE.HP;

        int skillId = 0;
        // One roll is tested against cumulative bands. With ratios 0.1, 0.2 and 0.3 the bands are
        // up to 0.1 for skill 1, up to 0.3 for skill 2 and up to 0.6 for skill 3; any higher roll
        // gives the normal attack. Slots with skill id 0 are skipped without shifting the other
        // bands.
        float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);

        float skillRatio1 = commonBattleStat[attackIndex].SkillRatio_01;
        if (skillRatio1 < 0) skillRatio1 = 0;

        // Each cumulative bound is clamped at zero, so negative ratios from debuffs cannot open a
        // band.
        float skillRatio2 = commonBattleStat[attackIndex].SkillRatio_01 + commonBattleStat[attackIndex].SkillRatio_02;
        if (skillRatio2 < 0) skillRatio2 = 0;

        float skillRatio3 = commonBattleStat[attackIndex].SkillRatio_01 + commonBattleStat[attackIndex].SkillRatio_02 + commonBattleStat[attackIndex].SkillRatio_03;
        if (skillRatio3 < 0) skillRatio3 = 0;

        if (CUtil.IsPvpOrSparingMode() || MyDeckMng.IsMyTurnAttack)
        {
            if (commonBattleStat[attackIndex].SkillId_01 > 0 && randomValue <= skillRatio1)
            {
                skillId = commonBattleStat[attackIndex].SkillId_01;
            }
            else if (commonBattleStat[attackIndex].SkillId_02 > 0 && randomValue <= skillRatio2)
            {
                skillId = commonBattleStat[attackIndex].SkillId_02;
            }
            else if (commonBattleStat[attackIndex].SkillId_03 > 0 && randomValue <= skillRatio3)
            {
                skillId = commonBattleStat[attackIndex].SkillId_03;
            }
            else
            {
                nomalAttOffset = NOMAL_ATT_OFFSET;
                isNormalAttack = true;
                skillId = commonBattleStat[attackIndex].NomalAttId;
            }
        }
        else
        {
            // PvE monsters first need a second roll under MONSTER_SKILL_RATIO and a positive ratio
            // total before the band test runs; otherwise they use the normal attack.
            float monsterSkillRatio = CGlobalvariable.MONSTER_SKILL_RATIO;
            float monsterRandomValue = UnityEngine.Random.Range(0.0f, 1.0f);
            float totalRatio = skillRatio1 + skillRatio2 + skillRatio3;

            // If this gate passes but the roll lands beyond every band, the normal attack is
            // used.
            if (totalRatio > 0 && monsterRandomValue <= monsterSkillRatio)
            {
                if (commonBattleStat[attackIndex].SkillId_01 > 0 && randomValue <= skillRatio1)
                {
                    skillId = commonBattleStat[attackIndex].SkillId_01;
                }
                else if (commonBattleStat[attackIndex].SkillId_02 > 0 && randomValue <= skillRatio2)
                {
                    skillId = commonBattleStat[attackIndex].SkillId_02;
                }
                else if (commonBattleStat[attackIndex].SkillId_03 > 0 && randomValue <= skillRatio3)
                {
                    skillId = commonBattleStat[attackIndex].SkillId_03;
                }
                else
                {
                    nomalAttOffset = NOMAL_ATT_OFFSET;
                    isNormalAttack = true;
                    skillId = commonBattleStat[attackIndex].NomalAttId;
                }
            }
            else
            {
                nomalAttOffset = NOMAL_ATT_OFFSET;
                isNormalAttack = true;
                skillId = commonBattleStat[attackIndex].NomalAttId;
            }
        }

        // Test mode overrides the roll but keeps the offset consistent with the forced attack
        // kind.
        if (CGlobalvariable.isBattleTestMode)
        {
            skillId = SKILLNUMBER;
            isNormalAttack = ISNORMAL;
            nomalAttOffset = ISNORMAL ? NOMAL_ATT_OFFSET : Vector3.zero;
        }

        // Skills begin with the skill name display; normal attacks go straight to moving.
        if (!isNormalAttack)
        {
            attackOrder = ATTACK_ORDER.SKILL_DIRECTION;
            CSoundManager.Instance.PlayOneShotClip("item_ready", 1);
        }
        else
        {
            attackOrder = ATTACK_ORDER.MOVING_POS;
        }

        // skillId indexes the skill table for the effect id, cast colour, hit prefab name, display
        // name and trail type.
        effectId = CTables.skillTables[skillId].Skill_effect.id;
        effectColor = CTables.skillTables[skillId].Casting_resource_num;
        skillEffectName = CTables.skillTables[skillId].hit_resource_name;
        skillShowName = CTables.skillTables[skillId].name;
        afterEffType = (AFTER_EFFECT_TYPE)CTables.skillTables[skillId].trace_resource_num;

        // Must run before GetTargetPos, which reads isBuffEffect and battleEffType to decide which
        // side and which slots are targets.
        CalculateEffectTables(effectId);

        lockonType = (CGlobalvariable.LOCKON_TYPE)CTables.skillTables[skillId].Lockon_type;
        skillArea = (CGlobalvariable.SKILL_AREA)CTables.skillTables[skillId].Skill_area;

        // Normal attacks use the fixed front-first rules; skills are passed as random, which
        // GetTargetPos treats differently per area.
        if (isNormalAttack)
        {
            targetIndex = GetTargetPos(false, skillArea);
        }
        else
        {
            targetIndex = GetTargetPos(true, skillArea);
        }

        // Runs after CalculateEffectTables so the race multiplier scales the table value rather
        // than being overwritten by it.
        AdditiveRaceAttace(skillId);
    }

    //종족 상성 공격 판단.
    void AdditiveRaceAttace(int attIndex)
    {
        // Only user skills count. targetRace comes from the first monster's table row in boss and
        // super boss modes and stays 0 elsewhere, and a skill's Predator_race of 0 never matches.
        // On a match effectValue is multiplied: 120 with Race_Multiple 1.5 becomes 180, and
        // ShowSpecialHit shows its banner.
        if (isNormalAttack || !MyDeckMng.IsMyTurnAttack) return;

        int predatorRace = CTables.skillTables[attIndex].Predator_race;
        int targetRace = 0;

        if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE)
        {
            targetRace = CTables.monsTertables[CGlobalvariable.monster[0].monsterId].race;
        }
        else if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE)
        {
            targetRace = CTables.superBossTables[CGlobalvariable.monster[0].monsterId].race;
        }

        isAdditiveAtt = MyDeckMng.IsMyTurnAttack
            && !isNormalAttack
            && predatorRace != 0
            && predatorRace == targetRace
            && (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE
                || CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE);

        if (isAdditiveAtt)
        {
            additiveMulVal = CTables.skillTables[attIndex].Race_Multiple;
            effectValue *= additiveMulVal;
        }
    }

    /// <summary>
    /// For a new attacker, starts the hit count at 1 and adds one for each of the Att02_Ratio and
    /// Att03_Ratio rolls that succeed, then marks the rolls done. Every call, including later hits
    /// of the same attacker, takes one off for the hit about to play. Example: both rolls succeed,
    /// so 3 becomes 2 left after the first hit.
    /// </summary>
    void CalculateReAttack()
    {
        if (!isAddtionAtt)
        {
            additionalAttCnt++;

            if (UnityEngine.Random.Range(0.0f, 1.0f) < commonBattleStat[attackIndex].Att02_Ratio)
            {
                additionalAttCnt++;
            }

            if (UnityEngine.Random.Range(0.0f, 1.0f) < commonBattleStat[attackIndex].Att03_Ratio)
            {
                additionalAttCnt++;
            }

            isAddtionAtt = true;
        }

        // When this reaches 0 the current hit is the attacker's last, which lets
        // AttackResultProcess send it home and IsEndTurn consider ending the turn.
        additionalAttCnt--;
    }

    /// <summary>
    /// Keeps the current attacker while extra hits remain. Otherwise it marks dead and sleeping
    /// slots as done and picks the highest-DEX slot that is still alive and not done, marking it
    /// done at once so it is not picked twice.
    /// </summary>
    void CalculateAttackIndex()
    {
        if (additionalAttCnt == 0)
        {
            isAddtionAtt = false;
        }

        if (isAddtionAtt) return;

        // Only an HP of exactly 0 counts as dead here.
        foreach (KeyValuePair<int, CBattleStat> pair in commonBattleStat)
        {
            if (pair.Value.HP == 0 && !isAttackCompletes[pair.Key])
            {
                isAttackCompletes[pair.Key] = true;
            }

            if (MyDeckMng.IsMyTurnAttack)
            {
                if (myTurnSkip.ContainsKey(pair.Key))
                {
                    isAttackCompletes[pair.Key] = true;
                }
            }
            else if (enemyTurnSkip.ContainsKey(pair.Key))
            {
                isAttackCompletes[pair.Key] = true;
            }
        }

        //민첩이 높은 순서로 공격.
        List<KeyValuePair<int, CBattleStat>> sortedStats = commonBattleStat.ToList();
        // Comparing the second pair with the first gives descending order, so DEX 30 is tried
        // before DEX 20; List.Sort is not stable, so equal DEX may come out in any order.
        sortedStats.Sort((firstPair, nextPair) => nextPair.Value.DEX.CompareTo(firstPair.Value.DEX));

        foreach (KeyValuePair<int, CBattleStat> pair in sortedStats)
        {
            if (!isAttackCompletes[pair.Key] && pair.Value.HP != 0)
            {
                isAttackCompletes[pair.Key] = true;
                attackIndex = pair.Key;
                break;
            }
        }
    }

    /// <summary>
    /// Reads the effect value and type and the two flags for damage scaling and percent values.
    /// isBuffEffect, reset to false beforehand, is set only for non-damage effects with a value of
    /// zero or more that are not TURN_SKIP; a value of -20 leaves it false and the effect targets
    /// the other side.
    /// </summary>
    void CalculateEffectTables(int effecId)
    {
        effectValue = CTables.effectTables[effecId].Effect_value;
        battleEffType = (CBattleMng.EFFECT_TYPE)CTables.effectTables[effecId].Effect_type;

        isAttackDamageUp = CTables.effectTables[effecId].Effect_value_type1 != 0;
        isEffectPercent = CTables.effectTables[effecId].Effect_value_type2 != 0;

        if (isAttackDamageUp || effectValue < 0) return;

        isBuffEffect = battleEffType != CBattleMng.EFFECT_TYPE.TURN_SKIP;
    }

    /// <summary>
    /// Counts true entries across all nine slots, including empty ones marked by InitAttackComplete
    /// or dead slots.
    /// </summary>
    int GetAttackCnt()
    {
        int count = 0;
        foreach (bool isComplete in isAttackCompletes)
        {
            if (isComplete) count++;
        }

        return count;
    }

    /// <summary>
    /// Any of the three end flags stops further attacks; on the first such call it also cancels
    /// item use and sets the global end flag.
    /// </summary>
    bool IsEndGame()
    {
        if (isWinner || isLose || isEndProcess)
        {
            if (CItemSelectButton.usingItemCnt > 0)
            {
                CItemSelectButton.usingItemCnt = 0;
            }

            if (!CGlobalvariable.isEndBattle)
            {
                CGlobalvariable.isEndBattle = true;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Both cases go through GetPlacePosition with IsMyTurnAttack for hits and its negation for
    /// buffs, so a hit and a buff on the same slot index resolve to opposite sides of the board.
    /// </summary>
    Vector3 GetTargetPosition(int idx, bool isBuffEff)
    {
        Vector3 targetPos = Vector3.zero;

        if (isBuffEff)
        {
            targetPos = MonsterDeckMng.GetPlacePosition(!MyDeckMng.IsMyTurnAttack, idx);
        }
        else
        {
            targetPos = MonsterDeckMng.GetPlacePosition(MyDeckMng.IsMyTurnAttack, idx);
        }

        return targetPos;
    }

    /// <summary>
    /// Picks TRAIL_TARGET_POS from the attacking side's deck manager for a slot.
    /// </summary>
    Vector3 GetFromPosition(int idx)
    {
        Vector3 fromPos = Vector3.zero;

        if (MyDeckMng.IsMyTurnAttack)
        {
            fromPos = MyDeckMng.TRAIL_TARGET_POS[idx];
        }
        else
        {
            fromPos = MonsterDeckMng.TRAIL_TARGET_POS[idx];
        }

        return fromPos;
    }

    /// <summary>
    /// These initialisers are called together from CalculateEffectTarget so each attack starts with
    /// no dodges, crits, damage, heals or buff targets recorded.
    /// </summary>
    void InitDefeatAvoid()
    {
        for (int i = 0; i < isDefeatAvoid.Length; ++i)
            isDefeatAvoid[i] = false;
    }

    void InitDefeatCritical()
    {
        for (int i = 0; i < isDefeatCritical.Length; ++i)
            isDefeatCritical[i] = false;
    }

    void InitDefeatDamage()
    {
        for (int i = 0; i < defeatDamage.Length; ++i)
            defeatDamage[i] = 0.0f;
    }

    void InitHpPlusValue()
    {
        for (int i = 0; i < hpPlusValue.Length; ++i)
            hpPlusValue[i] = 0.0f;
    }

    void InitBuffTargetIndex()
    {
        for (int i = 0; i < buffTargetIdx.Length; ++i)
            buffTargetIdx[i] = -1;
    }

    /// <summary>
    /// These getters and setters index nine-entry arrays, so a slot outside 0 to 8 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public bool GetDefeatCritical(int idx)
    {
        return isDefeatCritical[idx];
    }

    public bool GetDefeatAvoid(int idx)
    {
        return isDefeatAvoid[idx];
    }

    /// <summary>
    /// True when the slot dodged the current attack. The slot flags stay set until the next attack
    /// is chosen, while the static avoid flag is cleared when an attack ends, so an item used in
    /// between reads no dodge.
    /// </summary>
    public bool IsAvoided(int idx)
    {
        return avoid && isDefeatAvoid[idx];
    }

    public float GetDefeatDamage(int idx)
    {
        return defeatDamage[idx];
    }

    public float GetHpPlusValue(int idx)
    {
        return hpPlusValue[idx];
    }

    public int GetBuffTargetPos(int idx)
    {
        return buffTargetIdx[idx];
    }

    public void SetDefeatAvoid(int idx, bool isAvoid)
    {
        isDefeatAvoid[idx] = isAvoid;
    }

    public void SetDefeatCritical(int idx, bool isCritical)
    {
        isDefeatCritical[idx] = isCritical;
    }

    public void SetDefeatDamage(int idx, float damage)
    {
        defeatDamage[idx] = damage;
    }

    public void SetHpPlusValue(int idx, float hpValue)
    {
        hpPlusValue[idx] = hpValue;
    }

    /// <summary>
    /// Lets a slot act again this turn, unless it is asleep on the attacking side, in which case it
    /// stays done.
    /// </summary>
    public void InitAttackComplete(int idx)
    {
        if (MyDeckMng.IsMyTurnAttack)
        { 
            if( myTurnSkip.ContainsKey(idx) )
                return;
        }
        else
        {
            if( enemyTurnSkip.ContainsKey(idx))
                return;
        }

        isAttackCompletes[idx] = false;
    }

#endregion

#region Get & Set
    
    public bool IsAdditiveAtt
    {
        get
        {
            return isAdditiveAtt;
        }
        set
        {
            isAdditiveAtt = value;
        }
    }

    public float AdditiveMulVal
    {
        get
        {
            return additiveMulVal;
        }
        set
        {
            additiveMulVal = value;
        }
    }

    /// <summary>
    /// Together with IsWinner and IsLose, setting this makes IsEndGame stop all further attacks.
    /// </summary>
    public bool IsEndProcess
    {
        get
        {
            return isEndProcess;
        }
        set
        {
            isEndProcess = value;
        }
    }

    //winner 반환/설정.
    public bool IsWinner
    {
        get
        {
            return isWinner;
        }
        set
        {
            isWinner = value;
        }
    }
  
    public int EffectId
    {
        get
        {
            return effectId;
        }
    }

    //lose 반환/설정.
    public bool IsLose
    {
        get
        {
            return isLose;
        }
        set
        {
            isLose = value;
        }
    }

#endregion

#region Item Process

    /// <summary>
    /// Seconds the turn-start heal display holds the attack loop.
    /// </summary>
    readonly float DEALY_HEAL_TIME = 1.5f;
    /// <summary>
    /// While true, CalculateAttackProcess returns right after HealTurnProcess.
    /// </summary>
    bool isShowHealEffect;
    /// <summary>
    /// Makes the scan for pending heals run once per turn start; InitHealValue clears it when the
    /// display ends.
    /// </summary>
    bool isCheckHealEffect;
    bool isEndHealEffect;
    float sumDelayHeal;
    /// <summary>
    /// Per-slot total of all pending heal entries for the current turn start.
    /// </summary>
    float[] sumHpValue = new float[9];

    /// <summary>
    /// Runs only when the user's turn has just begun, because isEndTurn is set by the turn change
    /// and cleared when the first attack starts.
    /// </summary>
    void HealTurnProcess()
    {
        if (!MyDeckMng.IsMyTurnAttack) return;
        if (!isEndTurn) return;

        CalculateHealTurn();
        InitHealValue();
    }


    /// <summary>
    /// Refreshes the stat dictionaries, then looks through UserItem.healProperty and stops at the
    /// first point where the running total of remainTurn is above zero, showing the heal effect
    /// once.
    /// </summary>
    void CalculateHealTurn()
    {
        if (!isCheckHealEffect)
        {
            SetOriginStatData();
            int remainTurn = 0;
            isShowHealEffect = false;

            // Three item rows by nine slots.
            for (int i = 0; i < 3; ++i)
            {
                for (int j = 0; j < 9; ++j)
                {
                    remainTurn += UserItem.healProperty[i, j].remainTurn;
                    if (remainTurn > 0)
                    {
                        ShowHealEffect();
                        isShowHealEffect = true;
                        break;
                    }
                }

                if (isShowHealEffect) break;
            }

            isCheckHealEffect = true;
        }
    }

    /// <summary>
    /// With a heal showing, counts 1.5 s before clearing the flags; with none, clears them in the
    /// same frame so the first attack can start at once. Either way isEndHealEffect is set.
    /// </summary>
    void InitHealValue()
    {
        if (isShowHealEffect)
        {
            sumDelayHeal += Time.deltaTime;
            if (sumDelayHeal > DEALY_HEAL_TIME)
            {
                sumDelayHeal = 0.0f;
                isShowHealEffect = false;
                isCheckHealEffect = false;
                isEndHealEffect = true;
            }
        }
        else
        {
            isShowHealEffect = false;
            isCheckHealEffect = false;
            isEndHealEffect = true;
        }
    }
    
    /// <summary>
    /// Sums hpValue over the three rows for each slot with turns left, spawns a heal effect on each
    /// living user card and records its amount in hpPlusValue, shows the labels, then ages the
    /// entries.
    /// </summary>
    void ShowHealEffect()
    {
        for (int i = 0; i < sumHpValue.Length; ++i)
            sumHpValue[i] = 0.0f;

        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < 9; ++j)
            {
                if (UserItem.healProperty[i, j].remainTurn > 0)
                {
                    sumHpValue[j] += UserItem.healProperty[i, j].hpValue;
                }
            }
        }

        // Only cards that exist and have HP above 0 are healed; other slots are marked -1 in
        // targetIndex.
        for (int i = 0; i < targetIndex.Length; ++i)
        {
            if (MyDeckMng.MyCards[i] != null && MyDeckMng.myBattleStat[i].HP != 0.0f)
            {
                targetIndex[i] = i;
                hpPlusValue[i] = sumHpValue[i];
                CreateSkillPaticleEffect(CGlobalvariable.SKILL_AREA.SINGlE_AREA, targetIndex[i], "healer2", CBattleMng.EFFECT_TYPE.HP, true);
            }
            else
            {
                targetIndex[i] = -1;
            }
        }

        GetComponent<CDefeatMng>().ShowHpPlusLabel(false);

        // Each entry with an amount loses a turn, and one that drops below 2 is cleared. Example:
        // an entry set to 3 heals at 3, becomes 2, heals again, then becomes 1 and is cleared, so
        // it heals twice.
        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < 9; ++j)
            {
                if (UserItem.healProperty[i, j].hpValue > 0.0f)
                {
                    UserItem.healProperty[i, j].remainTurn--;

                    if (UserItem.healProperty[i, j].remainTurn < 2)
                    {
                        UserItem.healProperty[i, j].remainTurn = 0;
                        UserItem.healProperty[i, j].hpValue = 0.0f;
                    }
                }
            }
        }
    }
#endregion
}

#region CreatEffectObject, CreateEffect

public partial class CBattleCommon : MonoBehaviour
{    
    public bool IsEndHealEffect
    {
        get
        {
            return isEndHealEffect;
        }
        set
        {
            isEndHealEffect = value;
        }
    }
}
#endregion

#region NormalAttack

public partial class CBattleCommon : MonoBehaviour
{
    /// <summary>
    /// Multiplier on frame time for the lunge's Lerp parameter: at 7 the move out takes about 1/7
    /// s, and the return the same.
    /// </summary>
    readonly int NORMAL_ATT_CARD_SPEED = 7;
    readonly int NORMAL_ATT_MON_SPEED = 7;

    //Moving Attack.
    int completeIdx = 0;
    /// <summary>
    /// isMovingTarget and isMovingOrigin are the out and back halves of one lunge; isGetAttTarget
    /// marks that a target was chosen; isDelayNAttack marks that the pre-lunge pause is over.
    /// </summary>
    bool isMovingTarget = false;
    bool isMovingOrigin = false;
    bool isGetAttTarget = false;
    bool isDelayNAttack = false;
    /// <summary>
    /// World position of the attacker captured before each lunge; the return half lerps back to it.
    /// </summary>
    Vector3 MovingAttOriginPos = Vector3.zero;
    int attSpeed;
    /// <summary>
    /// How close the enemy attacker must get to register the hit: 0.4 for PvP cards, 0.01 for PvE
    /// monsters. User cards use a fixed 0.1.
    /// </summary>
    float enemyAttDistance;
    float sumNTime = 0.0f;
    float delayNTime = 0.0f;
   
    /***************************************************** 
    * PUBLIC : 게임시스템 연출 공격처리.
    *****************************************************/
    void MovingAttack()
    {
        // A target is set up once per lunge: after each return isGetAttTarget is false, so the
        // next frame scans from completeIdx for the next living target. With no target left the
        // attack moves on to DELAY_DEFEAT.
        if (!isGetAttTarget)
        {
            isDelayNAttack = false;

            if (GetNormalTargetIdx() < 0)
            {
                attackOrder = ATTACK_ORDER.DELAY_DEFEAT;
                return;
            }

            // Distance and speed are chosen per lunge from the mode and the attacking side.
            if (CUtil.IsPvpOrSparingMode())
            {
				enemyAttDistance = 0.4f;
            }
			else
			{
				enemyAttDistance = 0.01f;
			}

            if (MyDeckMng.IsMyTurnAttack)
            {
                attSpeed = NORMAL_ATT_CARD_SPEED;
            }
            else
            {
                if (CUtil.IsPvpOrSparingMode())
                {
                    attSpeed = NORMAL_ATT_CARD_SPEED;
                }
                else
                {
                    attSpeed = NORMAL_ATT_MON_SPEED;
                }
            }
            
            CalculateNormalAttackSequence();
            delayNTime = 0.0f;
        }

        // The lunge is held until DelayTimeNormalAttack reports the pause is over.
        DelayTimeNormalAttack();

        if (isDelayNAttack)
        {
            if (MyDeckMng.IsMyTurnAttack)
            {
                UserNormalAttack();
            }
            else
            {
                EnemyNormalAttack();
            }
        }
    }

    /// <summary>
    /// Counts DELAY_NORMAL_ATT_TIME times BATTLE_SPEED, then sets isDelayNAttack, which stays set
    /// until the next target setup clears it.
    /// </summary>
    void DelayTimeNormalAttack()
    {
        if (isDelayNAttack) return;
        delayNTime += Time.deltaTime;
        if (delayNTime > DELAY_NORMAL_ATT_TIME * CGlobalvariable.BATTLE_SPEED)
        {
            delayNTime = 0.0f;
            isDelayNAttack = true;
        }
    }

    /***************************************************** 
    * 몬스터 또는 자신의 카드 현재 위치 파악.
    *****************************************************/
    void CalculateNormalAttackSequence()
    {
        // Captures where the attacker stands now, which is its raised attack spot, so each lunge
        // returns there.
        if (MyDeckMng.IsMyTurnAttack)
        {
            MovingAttOriginPos = MyDeckMng.MyCards[attackIndex].transform.position;
        }
        else
        {
            MovingAttOriginPos = MonsterDeckMng.GetEnenmyTransform(attackIndex).position;
        }
        // The target is the first living selected slot from the cursor onward.
        completeIdx = GetNormalTargetIdx();
        isMovingTarget = true;
        isGetAttTarget = true;
    }

    /// <summary>
    /// Moves a user card from its origin to the target slot with Lerp driven by sumNTime, which
    /// grows by frame time times attSpeed. On contact it plays the hit and damage label, then lerps
    /// back and advances completeIdx so the next scan starts after this slot.
    /// </summary>
    void UserNormalAttack()
    {
        if (isMovingTarget)
        {
            sumNTime += Time.deltaTime * attSpeed;
            // Lerp clamps its parameter at 1, so once sumNTime passes 1 the card sits on the
            // target, within the 0.1 test below.
            MyDeckMng.MyCards[attackIndex].transform.position = Vector3.Lerp(MovingAttOriginPos, GetTargetPosition(completeIdx, false), sumNTime);

            if (Vector3.Distance(MyDeckMng.MyCards[attackIndex].transform.position, GetTargetPosition(completeIdx, false)) <= 0.1f)
            {
                CreateNomalAttParticle(completeIdx, skillEffectName);
                GetComponent<CDefeatMng>().ShowSingleDamageLabel(completeIdx, false);
                isMovingTarget = false;
                isMovingOrigin = true;
                sumNTime = 0.0f;
            }
        }
        else if(isMovingOrigin)
        {
            sumNTime += Time.deltaTime * attSpeed;
            MyDeckMng.MyCards[attackIndex].transform.position = Vector3.Lerp(GetTargetPosition(completeIdx, false), MovingAttOriginPos, sumNTime);

            // Arrival back is checked within 0.01 because the return lerp clamps exactly at the
            // origin.
            if (Vector3.Distance(MyDeckMng.MyCards[attackIndex].transform.position, MovingAttOriginPos) <= 0.01f)
            {
                sumNTime = 0.0f;
                isMovingOrigin = false;
                isGetAttTarget = false;
                // Moving the cursor past this slot makes GetNormalTargetIdx look for the next
                // target.
                completeIdx++;
            }
        }
    }

    /// <summary>
    /// Same lunge as UserNormalAttack for the enemy side, using enemyAttDistance for contact.
    /// </summary>
    void EnemyNormalAttack()
    {
        if (isMovingTarget)
        {
            sumNTime += Time.deltaTime * attSpeed;
            MonsterDeckMng.GetEnenmyTransform(attackIndex).position = Vector3.Lerp(MovingAttOriginPos, GetTargetPosition(completeIdx, false), sumNTime);
            // PvE monster shadows move to the moving render queue during the lunge and back to the
            // origin queue on return.
            if (!CUtil.IsPvpOrSparingMode() && MonsterDeckMng.Shadows[attackIndex].material.renderQueue != CRenderQueue.Instance.MONSTER_MOVING_SHADOW_QUEUE)
                MonsterDeckMng.Shadows[attackIndex].material.renderQueue = CRenderQueue.Instance.MONSTER_MOVING_SHADOW_QUEUE;

            // The hit triggers once within enemyAttDistance of the target slot.
            if (Vector3.Distance(MonsterDeckMng.GetEnenmyTransform(attackIndex).position, GetTargetPosition(completeIdx, false)) <= enemyAttDistance)
            {
                CreateNomalAttParticle(completeIdx, skillEffectName);
                GetComponent<CDefeatMng>().ShowSingleDamageLabel(completeIdx, false);
                sumNTime = 0.0f;
                isMovingTarget = false;
                isMovingOrigin = true;
            }
        }
        else if (isMovingOrigin)
        {
            sumNTime += Time.deltaTime * attSpeed;
            MonsterDeckMng.GetEnenmyTransform(attackIndex).position = Vector3.Lerp(GetTargetPosition(completeIdx, false), MovingAttOriginPos, sumNTime);
            if (Vector3.Distance(MonsterDeckMng.GetEnenmyTransform(attackIndex).position, MovingAttOriginPos) <= 0.01f)
            {
                if (!CUtil.IsPvpOrSparingMode() && MonsterDeckMng.Shadows[attackIndex].material.renderQueue != CRenderQueue.Instance.MONSTER_ORIGIN_SHADOW_QUEUE)
                    MonsterDeckMng.Shadows[attackIndex].material.renderQueue = CRenderQueue.Instance.MONSTER_ORIGIN_SHADOW_QUEUE;
                sumNTime = 0.0f;
                isMovingOrigin = false;
                isGetAttTarget = false;
                completeIdx++;
            }
        }
    }


    /// <summary>
    /// Returns the first slot from the cursor that was selected and has an enemyBattleStat entry
    /// with HP above 0. Example: targets 1 and 4 with slot 1 dead returns 4. With none left it
    /// resets the cursor to 0 and returns -1.
    /// </summary>
    int GetNormalTargetIdx()
    {
        for (int i = completeIdx; i < targetIndex.Length; ++i)
        {
            if( targetIndex[i] >= 0 )
            {
                if (enemyBattleStat.ContainsKey(i))
                {
                    if (enemyBattleStat[i].HP > 0)
                        return i;
                }
            }
        }

        completeIdx = 0;
        return -1;
    }

    /// <summary>
    /// Highest selected slot, or -1 when none is selected.
    /// </summary>
    int GetLastTargetIndex()
    {
        for (int i = targetIndex.Length - 1; i >= 0; --i)
        {
            if (targetIndex[i] >= 0) return i;
        }

        return -1;
    }
}
#endregion

#region SkillAttack

public partial class CBattleCommon : MonoBehaviour
{ 
    //promote skill delay setting.
    readonly float DELAY_DIRECTION_TIME = 1.5f;
    /// <summary>
    /// Multiplier on frame time for the skill display's Lerp parameter: at 3 the move to or from
    /// the display pose takes about 1/3 s.
    /// </summary>
    readonly float CARD_MOVING_SPEED = 3.0f;

    // skill top label direction.
    readonly Vector3 BOT_START_FROM = new Vector3(1000.0f, 50.0f, -30.0f);
    /// <summary>
    /// The user's skill name label tweens in from x 1000 and out toward x -1000 at y 50; the enemy
    /// label mirrors this at y 130.
    /// </summary>
    readonly Vector3 BOT_END_FROM = new Vector3(-1000.0f, 50.0f, -30.0f);

    readonly Vector3 TOP_START_FROM = new Vector3(-1000.0f, 130.0f, -30.0f);
    readonly Vector3 TOP_END_FROM = new Vector3(1000.0f, 130.0f, -30.0f);

    //Skill Direction.
    public UITexture BottomBlack;
    public UILabel BottomSkillName;
    public UITexture TopBlack;
    public UILabel TopSkillName;
    /// <summary>
    /// Display poses for the attacker during the skill name: MyDestRotPos with the B_TYPE camera
    /// and MyBDestRotPos otherwise, ECardDestRotPos for PvP enemy cards and MonsterDestRotPos for
    /// PvE monsters.
    /// </summary>
    public Transform MyDestRotPos;
    public Transform MonsterDestRotPos;
    public Transform ECardDestRotPos;
    public Transform MyBDestRotPos;

    /// <summary>
    /// The enemy display pose chosen by ActivityObject for the current mode.
    /// </summary>
    Transform MonsterTmpPosRot;
    /// <summary>
    /// Makes ActivityObject run once per skill; cleared when the attacker finishes moving back.
    /// </summary>
    bool isCheckOnce = false;
    /// <summary>
    /// Set by UnActivityObject when the name's display time is over; OnFinishSkill needs it before
    /// starting the move back.
    /// </summary>
    bool isDisappear = false;
    bool isMovingDest = false;
    bool isMovingFrom = false;
    float sumSkillDelay = 0.0f;
    float movingTime = 0.0f;
    /// <summary>
    /// Pose the attacker returns to after the display, and the start of the outward lerp.
    /// </summary>
    Vector3 fromPosition = Vector3.zero;
    Quaternion fromRotation = Quaternion.identity;
    Vector3 destPos = Vector3.zero;
    Quaternion destRot = Quaternion.identity;

    //SpeechBubble Setting.
    readonly Vector3 MY_SPEECH_OFFSET = new Vector3(0.0f, 0.2f, 0.25f);
    readonly Vector3 EN_CARD_SPEECH_OFFSET = new Vector3(0.0f, 0.2f, -0.25f);
    readonly Vector3 EN_SPEECH_OFFSET = new Vector3(0.0f, 0.12f, 0.0f);
    readonly Vector3 EN_SUPERBOSS_OFFSET = new Vector3(0.0f, 0.5f, 0.0f);

    /// <summary>
    /// Prefab for the random speech bubbles shown when an attack starts.
    /// </summary>
    public GameObject SpeechBubble;
    /// <summary>
    /// Live bubble per slot for each side; a slot's old bubble is destroyed before a new one is
    /// added.
    /// </summary>
    Dictionary<int, GameObject> mySpeechList = new Dictionary<int, GameObject>(10);
    Dictionary<int, GameObject> enemySpeechList = new Dictionary<int, GameObject>(10);

    /// <summary>
    /// Runs every frame in SKILL_DIRECTION. ActivityObject stores the start pose and shows the dark
    /// backdrop, the mover for the attacking side lerps to the display pose and shows the name,
    /// UnActivityObject tweens the name out after DELAY_DIRECTION_TIME, OnFinishSkill starts the
    /// move back, and the mover then switches to MOVING_POS.
    /// </summary>
    void SkillDirectionProcess()
    {
        ActivityObject();
        UnActivityObject();
        MyCardMoving();
        MonsterMoving();
    }

    /// <summary>
    /// Enemy side of the display: moves the attacker to MonsterTmpPosRot, shows the top name label
    /// on arrival, and on the way back restores it and hands over to MOVING_POS.
    /// </summary>
    void MonsterMoving()
    {
        if (MyDeckMng.IsMyTurnAttack) return;

        if (isMovingDest)
        {
            movingTime += Time.deltaTime * CARD_MOVING_SPEED;
            // Exact equality holds once movingTime reaches 1, because Lerp clamps its parameter.
            if (!MonsterDeckMng.GetEnenmyTransform(attackIndex).localPosition.Equals(MonsterTmpPosRot.localPosition))
            {
                if (CUtil.IsPvpOrSparingMode())
                {
                    // PvP enemy cards hide their three status icons while on display and show them
                    // again on the way back.
                    if (MonsterDeckMng.EnemyCards[attackIndex].Status_01.enabled == true)
                    {
                        MonsterDeckMng.EnemyCards[attackIndex].Status_01.enabled = false;
                        MonsterDeckMng.EnemyCards[attackIndex].Status_02.enabled = false;
                        MonsterDeckMng.EnemyCards[attackIndex].Status_03.enabled = false;
                    }
                }
                else
                {
                    if (MonsterDeckMng.Shadows[attackIndex].material.renderQueue != CRenderQueue.Instance.MONSTER_MOVING_SHADOW_QUEUE)
                        MonsterDeckMng.Shadows[attackIndex].material.renderQueue = CRenderQueue.Instance.MONSTER_MOVING_SHADOW_QUEUE;
                }

                

                MonsterDeckMng.GetEnenmyTransform(attackIndex).localPosition = Vector3.Lerp(fromPosition, MonsterTmpPosRot.localPosition, movingTime);
                MonsterDeckMng.GetEnenmyTransform(attackIndex).localRotation = Quaternion.Lerp(fromRotation, MonsterTmpPosRot.localRotation, movingTime);
            }
            else
            {
                // The tween start is reset to the entry side before playing, since
                // UnActivityObject changes it to the exit side.
                TopSkillName.GetComponent<TweenPosition>().from = TOP_START_FROM;
                TopSkillName.gameObject.active = true;
                TopSkillName.color = CBattleMng.CAST_COLOR[effectColor];
                TopSkillName.text = skillShowName;
                TopSkillName.GetComponent<TweenPosition>().Play(true);
                movingTime = 0.0f;
                isMovingDest = false;
                CSoundManager.Instance.PlayOneShotClip("item_name", 1);
            }
        }

        // Set by OnFinishSkill once the name has left.
        if (isMovingFrom)
        {
            movingTime += Time.deltaTime * CARD_MOVING_SPEED;
            if (!MonsterDeckMng.GetEnenmyTransform(attackIndex).localPosition.Equals(fromPosition))
            {
                if (CUtil.IsPvpOrSparingMode())
                {
                    if (MonsterDeckMng.EnemyCards[attackIndex].Status_01.enabled == false)
                    {
                        MonsterDeckMng.EnemyCards[attackIndex].Status_01.enabled = true;
                        MonsterDeckMng.EnemyCards[attackIndex].Status_02.enabled = true;
                        MonsterDeckMng.EnemyCards[attackIndex].Status_03.enabled = true;
                    }
                }


                MonsterDeckMng.GetEnenmyTransform(attackIndex).localPosition = Vector3.Lerp(MonsterTmpPosRot.localPosition, fromPosition, movingTime);
                MonsterDeckMng.GetEnenmyTransform(attackIndex).localRotation = Quaternion.Lerp(MonsterTmpPosRot.localRotation, fromRotation, movingTime);
            }
            else
            {
                // On return, a PvE monster's shadow goes back to the origin render queue before
                // the next stage.
                if (!CUtil.IsPvpOrSparingMode() && MonsterDeckMng.Shadows[attackIndex].material.renderQueue != CRenderQueue.Instance.MONSTER_ORIGIN_SHADOW_QUEUE)
                    MonsterDeckMng.Shadows[attackIndex].material.renderQueue = CRenderQueue.Instance.MONSTER_ORIGIN_SHADOW_QUEUE;
                sumSkillDelay = 0.0f;
                movingTime = 0.0f;
                isMovingFrom = false;
                isCheckOnce = false;
                TopBlack.gameObject.active = false;
                attackOrder = ATTACK_ORDER.MOVING_POS;
            }
        }
    }

    /// <summary>
    /// User side of the display: lerps the card to the pose for the current camera type, shows the
    /// bottom name label, holds the card on the pose, then lerps it back and switches to
    /// MOVING_POS.
    /// </summary>
    void MyCardMoving()
    {
        if (!MyDeckMng.IsMyTurnAttack) return;

        if (isMovingDest)
        {
            movingTime += Time.deltaTime * CARD_MOVING_SPEED;
            // The pose is read each frame, so a camera type change during the move redirects the
            // card.
            if (CCameraType.gCameraType == CCameraType.CAMERA_TYPE.B_TYPE)
            {
                destPos = MyDestRotPos.localPosition;
                destRot = MyDestRotPos.localRotation;
            }
            else
            {
                destPos = MyBDestRotPos.localPosition;
                destRot = MyBDestRotPos.localRotation;
            }

            if (!MyDeckMng.MyCards[attackIndex].transform.localPosition.Equals(destPos))
            {
                MyDeckMng.MyCards[attackIndex].transform.localPosition = Vector3.Lerp(fromPosition, destPos, movingTime);
                MyDeckMng.MyCards[attackIndex].transform.localRotation = Quaternion.Lerp(fromRotation, destRot, movingTime);
            }
            else
            {
                BottomSkillName.GetComponent<TweenPosition>().from = BOT_START_FROM;
                BottomSkillName.gameObject.active = true;
                BottomSkillName.color = CBattleMng.CAST_COLOR[effectColor];
                BottomSkillName.text = skillShowName;
                BottomSkillName.GetComponent<TweenPosition>().Play(true);
                movingTime = 0.0f;
                isMovingDest = false;
                CSoundManager.Instance.PlayOneShotClip("item_name", 1);
            }
        }

        // Between arrival and the start of the return, the card is pinned to the display pose each
        // frame.
        if (!isMovingDest && !isMovingFrom)
        {
            if (CCameraType.gCameraType == CCameraType.CAMERA_TYPE.B_TYPE)
            {
                destPos = MyDestRotPos.localPosition;
                destRot = MyDestRotPos.localRotation;
            }
            else
            {
                destPos = MyBDestRotPos.localPosition;
                destRot = MyBDestRotPos.localRotation;
            }

            if (!MyDeckMng.MyCards[attackIndex].transform.localPosition.Equals(destPos)) MyDeckMng.MyCards[attackIndex].transform.localPosition = destPos;
            if (!MyDeckMng.MyCards[attackIndex].transform.localRotation.Equals(destRot)) MyDeckMng.MyCards[attackIndex].transform.localRotation = destRot;
        }

        // The return lerp starts from MyDestRotPos and ends at fromPosition.
        if (isMovingFrom)
        {
            movingTime += Time.deltaTime * CARD_MOVING_SPEED;
            if (!MyDeckMng.MyCards[attackIndex].transform.localPosition.Equals(fromPosition))
            {
                MyDeckMng.MyCards[attackIndex].transform.localPosition = Vector3.Lerp(MyDestRotPos.localPosition, fromPosition, movingTime);
                MyDeckMng.MyCards[attackIndex].transform.localRotation = Quaternion.Lerp(MyDestRotPos.localRotation, fromRotation, movingTime);
            }
            else
            {
                sumSkillDelay = 0.0f;
                movingTime = 0.0f;
                isMovingFrom = false;
                isCheckOnce = false;
                BottomBlack.gameObject.active = false;
                attackOrder = ATTACK_ORDER.MOVING_POS;
            }
        }
    }

    /// <summary>
    /// Runs once per skill. It picks the enemy display pose for the mode, shows and fades in the
    /// backdrop for the attacking side, stores the start pose and starts the outward move. A
    /// missing attacker stops playback and clears isCheckOnce so the next skill runs this again.
    /// </summary>
    void ActivityObject()
    {
        if (isCheckOnce) return;

        isCheckOnce = true;

        // PvP enemies are cards and use the card pose; PvE monsters use the monster pose.
        if (CUtil.IsPvpOrSparingMode())
        {
            MonsterTmpPosRot = ECardDestRotPos;
        }
        else
        {
            MonsterTmpPosRot = MonsterDestRotPos;
        }

        if (MyDeckMng.IsMyTurnAttack)
        {
            if (MyDeckMng.MyCards[attackIndex] == null)
            {
                isCheckOnce = false;
                isPlayingAttack = false;
                return;
            }

            BottomBlack.gameObject.active = true;
            BottomBlack.GetComponent<TweenAlpha>().Play(true);

            // The stored start is the pushed-back attack spot that MovingPosition also uses for
            // skills, so the card returns to the spot it then moves toward.
            fromPosition = MyDeckMng.cardAttPos[attackIndex];
            fromPosition.z += MyDeckMng.BACK_MOVING_OFFSET;
            fromRotation = MyDeckMng.MyCards[attackIndex].transform.localRotation;
        }
        else
        {
            if (MonsterDeckMng.GetEnenmyTransform(attackIndex) == null)
            {
                isCheckOnce = false;
                isPlayingAttack = false;
                return;
            }

            TopBlack.gameObject.active = true;
            TopBlack.GetComponent<TweenAlpha>().Play(true);

            if (CUtil.IsPvpOrSparingMode())
            {
                fromPosition = MonsterDeckMng.cardAttPos[attackIndex];
                fromRotation = MonsterDeckMng.GetEnenmyTransform(attackIndex).localRotation;
            }
            else
            {
                fromPosition = MonsterDeckMng.MonsterUpPos[attackIndex];
                fromRotation = MonsterDeckMng.GetEnenmyTransform(attackIndex).localRotation;
            }
        }
        movingTime = 0.0f;
        isMovingDest = true;
    }

    /// <summary>
    /// Counts time from the skill display's start; once DELAY_DIRECTION_TIME is reached it points
    /// the name tween at the exit side and plays it backwards, and sets isDisappear.
    /// </summary>
    void UnActivityObject()
    {
        if (sumSkillDelay < DELAY_DIRECTION_TIME )
        {
            sumSkillDelay += Time.deltaTime;
            if( sumSkillDelay >= DELAY_DIRECTION_TIME )
            {
                if (MyDeckMng.IsMyTurnAttack)
                {
                    BottomSkillName.GetComponent<TweenPosition>().from = BOT_END_FROM;
                    BottomSkillName.GetComponent<TweenPosition>().Play(false);
                }
                else
                {
                    TopSkillName.GetComponent<TweenPosition>().from = TOP_END_FROM;
                    TopSkillName.GetComponent<TweenPosition>().Play(false);
                }
                movingTime = 0.0f;
                isDisappear = true;
            }
        }
    }

    /// <summary>
    /// Does nothing until UnActivityObject has set isDisappear. After that, the first call starts
    /// the move back, fades out the backdrop, hides the name and clears the flag so it runs once
    /// per skill.
    /// </summary>
    void OnFinishSkill(UITweener tween)
    {
        if (isDisappear)
        {
            if (MyDeckMng.IsMyTurnAttack)
            {
                isMovingFrom = true;
                BottomBlack.GetComponent<TweenAlpha>().Play(false);
                BottomSkillName.gameObject.active = false;
            }
            else
            {
                isMovingFrom = true;
                TopBlack.GetComponent<TweenAlpha>().Play(false);
                TopSkillName.gameObject.active = false;
            }
            CSoundManager.Instance.PlayOneShotClip("item_ready", 1);
            isDisappear = false;
        }
    }

    IEnumerator DelaySpeechObj(GameObject obj)
    {
        yield return new WaitForSeconds(1.0f);
        obj = null;
    }

    /// <summary>
    /// Runs each of the three passes when an attack starts; the PvP and PvE enemy passes return
    /// early in the other mode, so at most one of them adds bubbles.
    /// </summary>
    void CalculateSpeechBubble()
    {
        MyDeckSpeechProcess();
        EnemyDeckSpeechProcess();
        EnemyPvpDeckSpeechProcess();
    }

    /// <summary>
    /// For each living PvP enemy card except the one attacking now, rolls for a bubble and shows
    /// one of the card's three speech lines above it.
    /// </summary>
    void EnemyPvpDeckSpeechProcess()
    {
        if (!CUtil.IsPvpOrSparingMode()) return;

        for (int i = 0; i < MonsterDeckMng.EnemyCards.Length; ++i)
        {
            if (MonsterDeckMng.EnemyCards[i] == null
             || (MyDeckMng.IsMyTurnAttack == false && i == attackIndex)
             || MonsterDeckMng.monsterBattleStat[i].HP == 0.0f)
            {
                continue;
            }

            // Random.Range with ints excludes the upper bound, so the roll is 0 to 99 and skips
            // when above SPEECH_RATIO: a ratio of 30 lets 31 rolls in 100 through.
            if (UnityEngine.Random.Range(0, 100) > CGlobalvariable.SPEECH_RATIO) continue;

            // A slot has at most one bubble; an older one is destroyed first.
            if (enemySpeechList.ContainsKey(i))
            {
                GameObject.DestroyObject(enemySpeechList[i]);
                enemySpeechList.Remove(i);
            }

            string speechSentense = string.Empty;

            // The line comes from the card table by the stat's CardId; Random.Range(0, 3) yields
            // 0, 1 or 2, one per speech column.
            int cardUniqueId = MonsterDeckMng.monsterBattleStat[i].CardId;
            int speechRan = UnityEngine.Random.Range(0, 3);
            switch (speechRan)
            {
                case 0:
                    speechSentense = CTables.cardtables[cardUniqueId].Speech1;
                    break;
                case 1:
                    speechSentense = CTables.cardtables[cardUniqueId].Speech2;
                    break;
                case 2:
                    speechSentense = CTables.cardtables[cardUniqueId].Speech3;
                    break;
            }

            GameObject speechObj = (GameObject)Instantiate(SpeechBubble);
            speechObj.transform.position = MonsterDeckMng.EnemyCards[i].transform.position + EN_CARD_SPEECH_OFFSET;
            speechObj.transform.parent = MonsterDeckMng.EnemyCards[i].transform;
            speechObj.GetComponent<CSpeech>().SetText(speechSentense);
            enemySpeechList.Add(i, speechObj);

            
            //Go 끊김 문제 해결
            StartCoroutine(DelaySpeechObj(speechObj));
           
        }
    }

    /// <summary>
    /// PvE counterpart: the line comes from the super boss table in super boss mode and from the
    /// monster table otherwise, keyed by CardUniqueId, and the bubble sits above the monster's
    /// status display from CDefeatMng.
    /// </summary>
    void EnemyDeckSpeechProcess()
    {
        if (CUtil.IsPvpOrSparingMode()) return;

        for (int i = 0; i < MonsterDeckMng.monsterObject.Length; ++i)
        {
            if (MonsterDeckMng.monsterObject[i] == null
             || (MyDeckMng.IsMyTurnAttack == false && i == attackIndex)
             || MonsterDeckMng.monsterBattleStat[i].HP == 0.0f)
            {
                continue;
            }

            if (UnityEngine.Random.Range(0, 100) > CGlobalvariable.SPEECH_RATIO) continue;

            if (enemySpeechList.ContainsKey(i))
            {
                GameObject.DestroyObject(enemySpeechList[i]);
                enemySpeechList.Remove(i);
            }

            string speechSentense = string.Empty;

            // CardUniqueId here, not CardId as for PvP cards, keys the table lookups.
            int cardUniqueId = MonsterDeckMng.monsterBattleStat[i].CardUniqueId;
            int speechRan = UnityEngine.Random.Range(0, 3);

            if( CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE )
            {
                switch (speechRan)
                {
                    case 0:
                        speechSentense = CTables.superBossTables[cardUniqueId].Speech1;
                        break;
                    case 1:
                        speechSentense = CTables.superBossTables[cardUniqueId].Speech2;
                        break;
                    case 2:
                        speechSentense = CTables.superBossTables[cardUniqueId].Speech3;
                        break;
                }
            }
            else
            {
                switch (speechRan)
                {
                    case 0:
                        speechSentense = CTables.monsTertables[cardUniqueId].Speech1;
                        break;
                    case 1:
                        speechSentense = CTables.monsTertables[cardUniqueId].Speech2;
                        break;
                    case 2:
                        speechSentense = CTables.monsTertables[cardUniqueId].Speech3;
                        break;
                }
            }
            
            Transform monsterNameT = GetComponent<CDefeatMng>().MonsterStatus[i].transform;
            GameObject speechObj = (GameObject)Instantiate(SpeechBubble);
            // Boss and super boss modes raise the bubble by an extra 0.5 in y.
            if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE || CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE)
            {
                speechObj.transform.position = monsterNameT.position + EN_SPEECH_OFFSET + EN_SUPERBOSS_OFFSET;
            }
            else
            {
                speechObj.transform.position = monsterNameT.position + EN_SPEECH_OFFSET;
            }
            speechObj.transform.parent = monsterNameT;
            speechObj.GetComponent<CSpeech>().SetText(speechSentense);
            enemySpeechList.Add(i, speechObj);

            //Go 끊김 문제 해결
            StartCoroutine(DelaySpeechObj(speechObj));

        }
    }

    /// <summary>
    /// User pass: skips empty, invisible, dead and currently attacking cards, then shows a random
    /// line from the card table above each card that passes the roll.
    /// </summary>
    void MyDeckSpeechProcess()
    {
        for (int i = 0; i < MyDeckMng.MyCards.Length; ++i)
        {
            if (MyDeckMng.MyCards[i] == null
             || MyDeckMng.MyCards[i].isInvisible
             || (MyDeckMng.IsMyTurnAttack && i == attackIndex)
             || MyDeckMng.myBattleStat[i].HP == 0.0f)
            {
                continue;
            }

            if (UnityEngine.Random.Range(0, 100) > CGlobalvariable.SPEECH_RATIO) continue;

            if (mySpeechList.ContainsKey(i))
            {
                GameObject.DestroyObject(mySpeechList[i]);
                mySpeechList.Remove(i);
            }

            string speechSentense = string.Empty;

            int cardUniqueId = MyDeckMng.MyCards[i].uniqueID;
            int cardId = 0;

            // The card's table id comes from the user's own card data, else from friend card data,
            // so every shown card must be in one of the two.
            if (CUserData.Instance.aryCardData.ContainsKey(cardUniqueId))
            {
                cardId = CUserData.Instance.aryCardData[cardUniqueId].cardID;
            }
            else
            {
                cardId = CUserData.Instance.aryFriendCardData[cardUniqueId].cardID;
            }

            int speechRan = UnityEngine.Random.Range(0, 3);
            switch (speechRan)
            {
                case 0:
                    speechSentense = CTables.cardtables[cardId].Speech1;
                    break;
                case 1:
                    speechSentense = CTables.cardtables[cardId].Speech2;
                    break;
                case 2:
                    speechSentense = CTables.cardtables[cardId].Speech3;
                    break;
            }


            GameObject speechObj = (GameObject)Instantiate(SpeechBubble);
            speechObj.transform.position = MyDeckMng.MyCards[i].transform.position + MY_SPEECH_OFFSET;
            speechObj.transform.parent = MyDeckMng.MyCards[i].transform;
            speechObj.GetComponent<CSpeech>().SetText(speechSentense);
            mySpeechList.Add(i, speechObj);

            //Go 끊김 문제 해결
            StartCoroutine(DelaySpeechObj(speechObj));
        }
    }
}

#endregion

#region Skill Attack

public partial class CBattleCommon : MonoBehaviour
{
    /// <summary>
    /// Set for each skill from the table's trace type; selects the trail in CreateTrailEffect and
    /// turns on the piercing path in IsPearcingProcess.
    /// </summary>
    AFTER_EFFECT_TYPE afterEffType = AFTER_EFFECT_TYPE.FIREBALL;
    /// <summary>
    /// Candidate slots for the current target pick, rebuilt by each GetTargetPos call; a random
    /// single-target skill picks from it.
    /// </summary>
    List<int> listDefeat = new List<int>();

    /***************************************************** 
    * 기술의 Effect타입에 맞게 가져옴.
    * Input isRandom - 스킬 공격의 타겟이 랜덤인지.
    * Input skillArea - 스킬 관계이랴.
    * return 각카드의 타겟 인덱스.
    * isRandom true : 시스템 결정 스킬, false : 내가 결정 타입의 스킬.
    *****************************************************/
    int[] GetTargetPos(bool isRandom, CGlobalvariable.SKILL_AREA skillArea)
    {
        // Normal attacks always use the fixed rules, whatever the caller passed.
        if ( isNormalAttack )
        {
            isRandom = false;
        }

        listDefeat.Clear();

        // isDefeatCards starts as the candidate set and is narrowed to the final targets;
        // returnIndex turns it into the slot array.
        bool[] isDefeatCards = new bool[9] { false, false, false, false, false, false, false, false, false };
        int[] returnIndex = { -1, -1, -1, -1, -1, -1, -1, -1, -1 };

        // True selects the slots of MonsterDeckMng, false those of MyDeckMng. Buffs go to the
        // attacker's own side, enemy lock types to the other side, and any other lock type to the
        // attacker's own side.
        bool isTargetEnemy = false;

        //1. 힐 타입인지, 아닌지 판별.
        bool isHeal = false;
        // Heals are the only case where user cards at 0 HP stay candidates.
        if (battleEffType == CBattleMng.EFFECT_TYPE.HP && isBuffEffect)
        {
            isHeal = true;
        }

        //2. 공격대상 카드 판별.
        if (isBuffEffect)
        {
            if (MyDeckMng.IsMyTurnAttack)
            {
                isTargetEnemy = false;
            }
            else
            {
                isTargetEnemy = true;
            }
        }
        else if (lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_LOCK ||
                 lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_RANDOM)
        {
            if (MyDeckMng.IsMyTurnAttack)
            {
                isTargetEnemy = true;
            }
            else
            {
                isTargetEnemy = false;
            }
        }
        else
        {
            if (MyDeckMng.IsMyTurnAttack)
            {
                isTargetEnemy = false;
            }
            else
            {
                isTargetEnemy = true;
            }
        }

        //몬스터 -> 몬스터  ||  몬스터 -> 유저  || 자신에게 스킬
        if (isTargetEnemy)
        {
            // Outside PvP the loop stops at the number of monster objects, which may be fewer than
            // the card array.
            for (int i = 0; i < MonsterDeckMng.EnemyCards.Length; ++i)
            {
                if( !CUtil.IsPvpOrSparingMode() && i >= MonsterDeckMng.monsterObject.Length)
                {
                    continue;
                }
                
                if (MonsterDeckMng.GetEnenmyTransform(i) != null && MonsterDeckMng.monsterBattleStat[i].HP != 0.0f)
                {
                    isDefeatCards[i] = true;
                    listDefeat.Add(i);
                }
            }
        }
        else //유저 -> 몬스터 || 유저 -> 유저
        {
            // User slots need a card object, and unless the effect is a heal, HP above 0.
            for (int i = 0; i < MyDeckMng.MyCards.Length; ++i)
            {
                if (MyDeckMng.MyCards[i] != null)
                {
                    if (isHeal || MyDeckMng.myBattleStat[i].HP != 0.0f)
                    {
                        isDefeatCards[i] = true;
                        listDefeat.Add(i);
                    }
                }
            }
        }

        //타겟 선정.
        bool isCheckForw1 = isDefeatCards[0] || isDefeatCards[1] || isDefeatCards[2];
        // Slots are laid out row by row, slot = row * 3 + column: row flags cover 0 to 2, 3 to 5
        // and 6 to 8, column flags cover 0, 3, 6 and 1, 4, 7 and 2, 5, 8.
        bool isCheckForw2 = isDefeatCards[3] || isDefeatCards[4] || isDefeatCards[5];
        bool isCheckForw3 = isDefeatCards[6] || isDefeatCards[7] || isDefeatCards[8];
        bool isCheckCol1 = isDefeatCards[0] || isDefeatCards[3] || isDefeatCards[6];
        bool isCheckCol2 = isDefeatCards[1] || isDefeatCards[4] || isDefeatCards[7];
        bool isCheckCol3 = isDefeatCards[2] || isDefeatCards[5] || isDefeatCards[8];
       
        // Normal attacks hit the front-most occupied row: one slot of it for SINGlE_AREA, the
        // whole row for ROW_AREA, or one random occupied column for COL_AREA.
        if (isNormalAttack)
        {
            switch (skillArea)
            {
                case CGlobalvariable.SKILL_AREA.SINGlE_AREA:
                    int indexValue = 0;
                    if (isCheckForw1)
                    {
                        indexValue = 0;

                        isDefeatCards[3] = false;
                        isDefeatCards[4] = false;
                        isDefeatCards[5] = false;
                        isDefeatCards[6] = false;
                        isDefeatCards[7] = false;
                        isDefeatCards[8] = false;
                    }
                    else if (isCheckForw2)
                    {
                        indexValue = 3;

                        isDefeatCards[6] = false;
                        isDefeatCards[7] = false;
                        isDefeatCards[8] = false;
                    }
                    else
                    {
                        indexValue = 6;
                    }

                    // Keeps one of the occupied slots in the chosen row. Random.Range with ints
                    // excludes the upper bound, so Range(indexValue, indexValue + 3) picks offset
                    // 0, 1 or 2. Example: row 0 empty, slots 3 and 5 alive gives indexValue 3 and
                    // clears 3 or 5 at random.
                    if (isDefeatCards[indexValue] && isDefeatCards[indexValue+1] && isDefeatCards[indexValue+2])
                    {
                        isDefeatCards[indexValue] = false;
                        isDefeatCards[indexValue + 1] = false;
                        isDefeatCards[indexValue + 2] = false;

                        isDefeatCards[UnityEngine.Random.Range(indexValue, indexValue + 3)] = true;
                    }
                    else if (isDefeatCards[indexValue] && isDefeatCards[indexValue+1])
                    {
                        // With two occupied slots, clearing one at random leaves the other.
                        isDefeatCards[UnityEngine.Random.Range(indexValue, indexValue + 2)] = false;
                    }
                    else if (isDefeatCards[indexValue] && isDefeatCards[indexValue+2])
                    {
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            isDefeatCards[indexValue] = false;
                        }
                        else
                        {
                            isDefeatCards[indexValue + 2] = false;
                        }
                    }
                    else if (isDefeatCards[indexValue + 1] && isDefeatCards[indexValue+2])
                    {
                        isDefeatCards[UnityEngine.Random.Range(indexValue+1, indexValue + 3)] = false;
                    }
                    break;

                // The first occupied row in the order front, middle, back is kept and the other
                // two are cleared.
                case CGlobalvariable.SKILL_AREA.ROW_AREA:
                    if (isCheckForw1)
                    {
                        isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                        isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                    }
                    else if (isCheckForw2)
                    {
                        isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                        isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                    }
                    else if (isCheckForw3)
                    {
                        isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                        isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                    }
                    break;

                case CGlobalvariable.SKILL_AREA.COL_AREA:
                    int indexValue3 = 0;
                    // A random column among the occupied ones is kept with all its rows.
                    if (isCheckCol1 && isCheckCol2 && isCheckCol3)
                    {
                        indexValue3 = UnityEngine.Random.Range(0, 3);
                    }
                    else if (isCheckCol1 && isCheckCol2)
                    {
                        indexValue3 = UnityEngine.Random.Range(0, 2);
                    }
                    else if (isCheckCol1 && isCheckCol3)
                    {
                        indexValue3 = 0;
                        if (UnityEngine.Random.Range(0, 2) != 0)
                        {
                            indexValue3 = 2;
                        }
                    }
                    else if (isCheckCol2 && isCheckCol3)
                    {
                        indexValue3 = UnityEngine.Random.Range(1, 3);
                    }
                    else if (isCheckCol1)
                    {
                        indexValue3 = 0;
                    }
                    else if (isCheckCol2)
                    {
                        indexValue3 = 1;
                    }
                    else if (isCheckCol3)
                    {
                        indexValue3 = 2;
                    }

                    switch (indexValue3)
                    {
                        case 0:
                            isDefeatCards[1] = isDefeatCards[4] = isDefeatCards[7] = false;
                            isDefeatCards[2] = isDefeatCards[5] = isDefeatCards[8] = false;
                            break;
                        case 1:
                            isDefeatCards[0] = isDefeatCards[3] = isDefeatCards[6] = false;
                            isDefeatCards[2] = isDefeatCards[5] = isDefeatCards[8] = false;
                            break;
                        case 2:
                            isDefeatCards[0] = isDefeatCards[3] = isDefeatCards[6] = false;
                            isDefeatCards[1] = isDefeatCards[4] = isDefeatCards[7] = false;
                            break;
                    }
                    break;
            }
        }
        else // 일반 공격이 아닌 스킬 공격.
        {
            // Non-random skills pick like normal attacks for one slot, but choose randomly among
            // occupied rows or columns, and ALL_AREA keeps every candidate.
            if (!isRandom)
            {
                switch (skillArea)
                {
                    case CGlobalvariable.SKILL_AREA.SINGlE_AREA:
                        int indexValue = 0;
                        if (isCheckForw1)
                        {
                            indexValue = 0;

                            isDefeatCards[3] = false;
                            isDefeatCards[4] = false;
                            isDefeatCards[5] = false;
                            isDefeatCards[6] = false;
                            isDefeatCards[7] = false;
                            isDefeatCards[8] = false;
                        }
                        else if (isCheckForw2)
                        {
                            indexValue = 3;

                            isDefeatCards[6] = false;
                            isDefeatCards[7] = false;
                            isDefeatCards[8] = false;
                        }
                        else
                        {
                            indexValue = 6;
                        }

                        if (isDefeatCards[indexValue] && isDefeatCards[indexValue + 1] && isDefeatCards[indexValue + 2])
                        {
                            isDefeatCards[indexValue] = false;
                            isDefeatCards[indexValue + 1] = false;
                            isDefeatCards[indexValue + 2] = false;

                            isDefeatCards[UnityEngine.Random.Range(indexValue, indexValue + 3)] = true;
                        }
                        else if (isDefeatCards[indexValue] && isDefeatCards[indexValue + 1])
                        {
                            isDefeatCards[UnityEngine.Random.Range(indexValue, indexValue + 2)] = false;
                        }
                        else if (isDefeatCards[indexValue] && isDefeatCards[indexValue + 2])
                        {
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                isDefeatCards[indexValue] = false;
                            }
                            else
                            {
                                isDefeatCards[indexValue + 2] = false;
                            }
                        }
                        else if (isDefeatCards[indexValue + 1] && isDefeatCards[indexValue + 2])
                        {
                            isDefeatCards[UnityEngine.Random.Range(indexValue + 1, indexValue + 3)] = false;
                        }
                        break;

                    case CGlobalvariable.SKILL_AREA.ROW_AREA:
                        // With a single occupied row none of these branches runs, and the other
                        // rows were never candidates, so that row stays whole.
                        if (isCheckForw1 && isCheckForw2 && isCheckForw3)
                        {
                            int resultN = UnityEngine.Random.Range(0, 3);

                            switch (resultN)
                            {
                                case 0:
                                    isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                                    isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                                    break;
                                case 1:
                                    isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                                    isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                                    break;
                                case 2:
                                    isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                                    isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                                    break;
                            }
                        }
                        else if (isCheckForw1 && isCheckForw2)
                        {
                            int resultN = UnityEngine.Random.Range(0, 2);
                            switch (resultN)
                            {
                                case 0:
                                    isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                                    isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                                    break;
                                case 1:
                                    isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                                    isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                                    break;
                            }
                        }
                        else if (isCheckForw1 && isCheckForw3)
                        {
                            int resultN = UnityEngine.Random.Range(0, 2);

                            switch (resultN)
                            {
                                case 0:
                                    isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                                    isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                                    break;
                                case 1:
                                    isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                                    isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                                    break;
                            }
                        }
                        else if (isCheckForw2 && isCheckForw3)
                        {
                            int resultN = UnityEngine.Random.Range(0, 2);
                            switch (resultN)
                            {
                                case 0:
                                    isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                                    isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                                    break;
                                case 1:
                                    isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                                    isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                                    break;
                            }
                        }
                        break;

                    case CGlobalvariable.SKILL_AREA.COL_AREA:
                        int indexValue3 = 0;
                        if (isCheckCol1 && isCheckCol2 && isCheckCol3)
                        {
                            indexValue3 = UnityEngine.Random.Range(0, 3);
                        }
                        else if (isCheckCol1 && isCheckCol2)
                        {
                            indexValue3 = UnityEngine.Random.Range(0, 2);
                        }
                        else if (isCheckCol1 && isCheckCol3)
                        {
                            indexValue3 = 0;
                            if (UnityEngine.Random.value < 0.5f)
                            {
                                indexValue3 = 2;
                            }
                        }
                        else if (isCheckCol2 && isCheckCol3)
                        {
                            indexValue3 = 1;
                            if (UnityEngine.Random.value < 0.5f)
                            {
                                indexValue3 = 2;
                            }
                        }

                        switch (indexValue3)
                        {
                            case 0:
                                isDefeatCards[1] = isDefeatCards[4] = isDefeatCards[7] = false;
                                isDefeatCards[2] = isDefeatCards[5] = isDefeatCards[8] = false;
                                break;
                            case 1:
                                isDefeatCards[0] = isDefeatCards[3] = isDefeatCards[6] = false;
                                isDefeatCards[2] = isDefeatCards[5] = isDefeatCards[8] = false;
                                break;
                            case 2:
                                isDefeatCards[0] = isDefeatCards[3] = isDefeatCards[6] = false;
                                isDefeatCards[1] = isDefeatCards[4] = isDefeatCards[7] = false;
                                break;
                        }
                        break;

                    // All candidates stay selected.
                    case CGlobalvariable.SKILL_AREA.ALL_AREA:
                        break;
                }
            }
            else
            {
                // Random skills set whole rows or columns true, including empty or dead slots in
                // them; CheckTargetObject later drops slots without an object when values are
                // computed.
                switch (skillArea)
                {
                    case CGlobalvariable.SKILL_AREA.SINGlE_AREA:
                        for (int i = 0; i < isDefeatCards.Length; ++i)
                        {
                            isDefeatCards[i] = false;
                        }

                        // A uniform pick over the candidate list, so each living candidate has the
                        // same chance wherever it stands.
                        int indexValue = UnityEngine.Random.Range(0, listDefeat.Count);
                        isDefeatCards[listDefeat[indexValue]] = true;

                        break;

                    case CGlobalvariable.SKILL_AREA.ROW_AREA:
                        // Random among occupied rows; the chosen row is then set true in full.
                        int indexValue2 = 0;
                        if (isCheckForw1 && isCheckForw2 && isCheckForw3)
                        {
                            indexValue2 = UnityEngine.Random.Range(0, 3);
                        }
                        else if (isCheckForw1 && isCheckForw2)
                        {
                            indexValue2 = UnityEngine.Random.Range(0, 2);
                        }
                        else if (isCheckForw1 && isCheckForw3)
                        {
                            indexValue2 = 0;
                            if (UnityEngine.Random.Range(0, 2) != 0)
                            {
                                indexValue2 = 2;
                            }
                        }
                        else if (isCheckForw2 && isCheckForw3)
                        {
                            indexValue2 = UnityEngine.Random.Range(1, 3);
                        }
                        else if (isCheckForw1)
                        {
                            indexValue2 = 0;
                        }
                        else if (isCheckForw2)
                        {
                            indexValue2 = 1;
                        }
                        else if (isCheckForw3)
                        {
                            indexValue2 = 2;
                        }

                        switch (indexValue2)
                        {
                            case 0:
                                isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = true;
                                isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                                isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                                break;
                            case 1:
                                isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                                isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = true;
                                isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                                break;
                            case 2:
                                isDefeatCards[0] = isDefeatCards[1] = isDefeatCards[2] = false;
                                isDefeatCards[3] = isDefeatCards[4] = isDefeatCards[5] = false;
                                isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = true;
                                break;
                            default:
                                break;

                        }

                        break;

                    case CGlobalvariable.SKILL_AREA.COL_AREA:
                        int indexValue3 = 0;
                        if (isCheckCol1 && isCheckCol2 && isCheckCol3)
                        {
                            indexValue3 = UnityEngine.Random.Range(0, 3);
                        }
                        else if (isCheckCol1 && isCheckCol2)
                        {
                            indexValue3 = UnityEngine.Random.Range(0, 2);
                        }
                        else if (isCheckCol1 && isCheckCol3)
                        {
                            indexValue3 = UnityEngine.Random.Range(0, 2);
                            if (indexValue3 != 0)
                            {
                                indexValue3 = 2;
                            }
                        }
                        else if (isCheckCol2 && isCheckCol3)
                        {
                            indexValue3 = UnityEngine.Random.Range(1, 3);
                        }
                        else if (isCheckCol1)
                        {
                            indexValue3 = 0;
                        }
                        else if (isCheckCol2)
                        {
                            indexValue3 = 1;
                        }
                        else if (isCheckCol3)
                        {
                            indexValue3 = 2;
                        }

                        switch (indexValue3)
                        {
                            case 0:
                                isDefeatCards[0] = isDefeatCards[3] = isDefeatCards[6] = true;
                                isDefeatCards[1] = isDefeatCards[4] = isDefeatCards[7] = false;
                                isDefeatCards[2] = isDefeatCards[5] = isDefeatCards[8] = false;
                                break;
                            case 1:
                                isDefeatCards[0] = isDefeatCards[3] = isDefeatCards[6] = false;
                                isDefeatCards[1] = isDefeatCards[4] = isDefeatCards[7] = true;
                                isDefeatCards[2] = isDefeatCards[5] = isDefeatCards[8] = false;
                                break;
                            case 2:
                                isDefeatCards[0] = isDefeatCards[3] = isDefeatCards[6] = false;
                                isDefeatCards[1] = isDefeatCards[4] = isDefeatCards[7] = false;
                                isDefeatCards[2] = isDefeatCards[5] = isDefeatCards[8] = true;
                                break;
                        }

                        // For a random column aimed at PvE monsters, the back row 6 to 8 is
                        // dropped.
                        if (isTargetEnemy && !CUtil.IsPvpOrSparingMode())
                        {
                            isDefeatCards[6] = isDefeatCards[7] = isDefeatCards[8] = false;
                        }

                        break;

                    case CGlobalvariable.SKILL_AREA.ALL_AREA:
                        break;
                }
            }
        }
  
        //최종적으로 인덱스를 돌려주기전에, 카드를 sort하고 일반 공격과 다른점으로 상대카드에 대한 순서가 고려되지 않았음.
        for (int i = 0; i < isDefeatCards.Length; ++i)
        {
            // The result has i at each selected slot i and -1 elsewhere, which is the form
            // targetIndex holds.
            if (isDefeatCards[i]) returnIndex[i] = i;
        }

        return returnIndex;
    }
    
    /// <summary>
    /// Runs every frame in SHOW_CASTING once the cast delay is over. For each target it spawns one
    /// trail, then lets DefeatProcess land the hit after the trail's flight time. When no target is
    /// left, or a whole-area or piercing skill has played, it resets the flags and moves to
    /// SHOW_DEFEAT_EFFECT.
    /// </summary>
    void CreateTrailRenderer()
    {
        if (!isGetAttTarget)
        {
            // A whole-area skill plays once from slot 4 and a piercing skill covers its targets in
            // IsPearcingProcess, so both end after one trail.
            if (GetSkillTargetIdx() < 0 || isAllArea || isPearcing )
            {
                isPearcing = false;
                isAllArea = false;
                sumCastingDelayTime = 0.0f;
                attackOrder = ATTACK_ORDER.SHOW_DEFEAT_EFFECT;
                return;
            }
        }

        // The target is fixed once per trail, while isGetAttTarget stays true.
        CalculateSkillAttackSequence();

        // isCreateTrail makes the trail spawn once per target; DefeatProcess then runs every frame
        // until the hit lands.
        if (isCreateTrail)
        {
            if (trailObject != null)
            {
                DestroyImmediate(trailObject);
                trailObject = null;
            }
           
           CreateTrailEffect(afterEffType, ref trailObject, completeIdx);


            //after trailObject damage particle create
            DestroyObject(castObject);
            castObject = null;
            isCreateTrail = false;
            isCheckDefeat = true; 
        }

        DefeatProcess();
    }
    
    /***************************************************** 
      * 1.타겟이 수가 여러명일 경우, 순차적으로 다른 타겟 지점에 생성하는지,
      * 2.속도를 어느 상황에 얼마나 빠르게 처리할지
      *****************************************************/
    public void CreateTrailEffect(AFTER_EFFECT_TYPE afterEffType, ref GameObject tmpObject, int targetIdx)
    {
        // Sets the start point for the attacking side, plays the trail sound named by the type's
        // number, spawns the trail and configures its CBezier path. The object is parented under
        // BezierCurves.
        if (MyDeckMng.IsMyTurnAttack)
        {
            skillAttStartPos = USER_START_POS;
        }
        else
        {
            skillAttStartPos = ENEMY_START_POS;
        }


        // The clip name is the enum's number as text, so FIREBALL plays clip 1.
        CSoundManager.Instance.PlayOneShotClip( ((int)afterEffType).ToString() , 1);
       
        // At max speed NoneTrail is spawned before the switch; the null checks then skip the typed
        // prefab, but the type's path setup below still runs on it.
        if (CSpeedUp.isMaxSpeed)
        { 
            tmpObject = (GameObject)Instantiate(NoneTrail);
        }
        

        switch (afterEffType)
        {
            case AFTER_EFFECT_TYPE.NONE:
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(NoneTrail);
                }
                DontMovingEffectProcess(tmpObject, targetIdx);
                break;

            case AFTER_EFFECT_TYPE.FIREBALL:
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(FireEffect);
                }
                ThrowingEffectProcess(tmpObject, targetIdx, true );
                break;

            case AFTER_EFFECT_TYPE.ICEBALL:
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(IceEffect);
                }
			    ThrowingEffectProcess(tmpObject, targetIdx, true );
                break;

            case AFTER_EFFECT_TYPE.RAINBOW_BALL:
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(RainbowBall);
                }
                ThrowingEffectProcess(tmpObject, targetIdx, true);
                break;
                
            
            case AFTER_EFFECT_TYPE.FIRE_ARROW:
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(FireArrow);
                }
                ThrowingEffectProcess(tmpObject, targetIdx, true);
                break;
                
            case AFTER_EFFECT_TYPE.IRON_BLADE:
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(IronBlade);
                }
                WindEffectProcess(tmpObject, targetIdx, true);
                break;

            case AFTER_EFFECT_TYPE.WIND_CUTTER:
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(WindCutter);
                }
                WindEffectProcess(tmpObject, targetIdx, true);
                break;

            case AFTER_EFFECT_TYPE.FIRE_WALL:
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(FireWall);
                }
                WallEffectProcess(tmpObject, targetIdx, true);
                break;

            case AFTER_EFFECT_TYPE.ICE_WAVE:
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(IceWave);
                }
                WallEffectProcess(tmpObject, targetIdx, true);   
                break;
               
            case AFTER_EFFECT_TYPE.PIERCING:
                isPearcing = true;
                if (tmpObject == null)
                {
                    tmpObject = (GameObject)Instantiate(Pearcing);
                }
                PearcingEffectProcess(tmpObject, targetIdx, true);
                break;
        }
       
        // Runs after the switch for every type, since each case leaves tmpObject non-null.
        tmpObject.transform.parent = BezierCurves.transform;
    }

    /// <summary>
    /// Places all four control points on the target so the trail stays in place; the hit lands
    /// after 1 s.
    /// </summary>
    void DontMovingEffectProcess(  GameObject tmpObject, int targetIdx)
    {
        CBezier bz = tmpObject.GetComponent<CBezier>();

        Vector3 Pt0, Pt3;
        Vector3 LineTarget = GetTargetPosition(targetIdx, false);
        tmpObject.transform.position = LineTarget;

        Pt0 = LineTarget;

        Pt3 = Pt0;

        bz.Pt_0 = Pt0;
        bz.Pt_1 = Vector3.Lerp(Pt0, Pt3, 0.3f);
        bz.Pt_2 = Vector3.Lerp(Pt0, Pt3, 0.6f);
        bz.Pt_3 = Pt3;
        bz.IsRenderTrail = true;
        bz.Accel =  1f;
        defeatLimitTime = 1f;
    }

    /// <summary>
    /// Sweeping path: starts at a fixed height and depth per side, pins the two middle control
    /// points at x -6 and -4 so the trail crosses sideways, and lands the hit after 1.2 s.
    /// isImmDestory sets the CBezier flag of the same name.
    /// </summary>
    void WallEffectProcess( GameObject tmpObject, int targetIdx, bool isImmDestory)
    {
        CBezier bz = tmpObject.GetComponent<CBezier>();

        if (isImmDestory)
            bz.isImmediateDestory = true;

        // This changes the skillAttStartPos field itself; CreateTrailEffect resets it at the start
        // of the next trail.
        if (MyDeckMng.IsMyTurnAttack)
        {
            skillAttStartPos.y = 0.5f;
            skillAttStartPos.z = -2.5f;
        }
        else
        {
            skillAttStartPos.y = 0.5f;
            skillAttStartPos.z = 0.5f;
        }
        
        Vector3 Pt0 , Pt3;
        Pt0 = skillAttStartPos;
        tmpObject.transform.position = Pt0;

        Pt3 = GetTargetPosition(targetIdx, false);

        bz.Pt_0 = Pt0;
        bz.Pt_1 = Vector3.Lerp(Pt0, Pt3, 0.3f);
        bz.Pt_1.y += 0.1f;
        // The middle points' x is set outright, not offset, so every wall or wave takes the same
        // sideways path whatever the target column.
        bz.Pt_1.x = -6.0f;
        bz.Pt_2 = Vector3.Lerp(Pt0, Pt3, 0.5f);
        bz.Pt_2.y += 0.2f;
        bz.Pt_2.x = -4.0f;
        bz.Pt_3 = Pt3;
        bz.IsRenderTrail = true;
        bz.Accel = 0.8f;
        defeatLimitTime = 1.2f;
    }

    /// <summary>
    /// Same start as the wall path, but the middle points are shifted 2 left and 2 right of the
    /// straight line, bending the path into an S, and the hit lands after 1 s.
    /// </summary>
    void WindEffectProcess(GameObject tmpObject, int targetIdx, bool isImmDestory)
    {
        CBezier bz = tmpObject.GetComponent<CBezier>();

        if (isImmDestory)
            bz.isImmediateDestory = true;

        if (MyDeckMng.IsMyTurnAttack)
        {
            skillAttStartPos.y = 0.5f;
            skillAttStartPos.z = -2.5f;
        }
        else
        {
            skillAttStartPos.y = 0.5f;
            skillAttStartPos.z = 0.5f;
        }

        Vector3 Pt0, Pt3;
        Pt0 = skillAttStartPos;
        tmpObject.transform.position = Pt0;

        Pt3 = GetTargetPosition(targetIdx, false);

        bz.Pt_0 = Pt0;
        bz.Pt_1 = Vector3.Lerp(Pt0, Pt3, 0.3f);
        bz.Pt_1.y += 0.1f;
        // The opposite shifts on the two middle points give the S-shaped bend.
        bz.Pt_1.x -= 2f;
        bz.Pt_2 = Vector3.Lerp(Pt0, Pt3, 0.6f);
        bz.Pt_2.y += 0.2f;
        bz.Pt_2.x += 2f;
        bz.Pt_3 = Pt3;
        bz.IsRenderTrail = true;
        bz.Accel = 1f;
        defeatLimitTime = 1f;
    }

    //targetIdx가지 날라가고 damage 수치
    void ThrowingEffectProcess( GameObject tmpObject, int targetIdx, bool isRender )
    {
        // Arcing throw from skillAttStartPos: the end is lifted 0.2 and pulled 0.1 in z, and the
        // middle points rise by 0.3 and 0.5 above the straight line, so the projectile arcs over.
        // The hit lands after 0.5 s.
        CBezier bz = tmpObject.GetComponent<CBezier>();

        Vector3 Pt0, Pt3 ;
        Pt0 = skillAttStartPos;
        tmpObject.transform.position = Pt0;

        Pt3 = GetTargetPosition(targetIdx, false);
        // The end point is offset so the projectile meets the card a little above its placement
        // point.
        Pt3.z -= 0.1f;
        Pt3.y += 0.2f;
      
      
        bz.Pt_0 = Pt0;
        bz.Pt_1 = Vector3.Lerp(Pt0, Pt3, 0.3f);
        bz.Pt_1.y += 0.3f;
        bz.Pt_2 = Vector3.Lerp(Pt0, Pt3, 0.6f);
        bz.Pt_2.y += 0.5f;
        bz.Pt_3 = Pt3;
        bz.IsRenderTrail = true;
        bz.Accel = 2f;
        defeatLimitTime = 0.5f;
    }
    
    /// <summary>
    /// Straight piercing path: starts from one of three lanes chosen by the target's column, passes
    /// through the target and continues the same distance beyond it. Example: start z -3.4 and
    /// target z -1.0 give an end at z 1.4.
    /// </summary>
    void PearcingEffectProcess(GameObject tmpObject, int targetIdx, bool isRender)
    {
        CBezier bz = tmpObject.GetComponent<CBezier>();

        Vector3 tmp = Vector3.zero; 

        // targetIdx % 3 is the column, so slots 1, 4 and 7 share the middle lane.
        if (targetIdx % 3 == 0)
            tmp = USER_PEARCING_POS[0];
        else if (targetIdx % 3 == 1)
            tmp = USER_PEARCING_POS[1];
        else
            tmp = USER_PEARCING_POS[2];

        // On the enemy's turn the lane's z is mirrored so the shot comes from the other side of
        // the board.
        if (!MyDeckMng.IsMyTurnAttack)
        {
            tmp.z *= -1;
            
        }

        Vector3 Pt0, Pt3;
        Pt0 = tmp;
        tmpObject.transform.position = Pt0;

        Pt0 = tmp;
        Pt3 = GetTargetPosition(targetIdx, false);

        Pt0 = tmp;
        Pt0.y = Pt3.y;
        // End = target + (target - start), the start mirrored through the target, with start
        // height matched to the target's so the line is level.
        Pt3 = Pt3 + Pt3 - Pt0;

        bz.Pt_0 = Pt0;
        bz.Pt_1 = Vector3.Lerp(Pt0, Pt3, 0.3f);
        bz.Pt_2 = Vector3.Lerp(Pt0, Pt3, 0.6f);
        bz.Pt_3 = Pt3;
        bz.IsRenderTrail = true;
        bz.Accel = 2f;
        defeatLimitTime = 0.5f;

        if (!isRender)
        {
            bz.Accel = 200;
        }
    }

}
#endregion

#region Defeat Process

public partial class CBattleCommon : MonoBehaviour
{
    /// <summary>
    /// Trail start point, set per side in CreateTrailEffect and adjusted by the wall and wind
    /// paths.
    /// </summary>
    Vector3 skillAttStartPos = Vector3.zero;
    readonly Vector3 USER_START_POS = new Vector3(-5.02f, 1.9f, -3.4f);
    readonly Vector3 ENEMY_START_POS = new Vector3(-5.02f, 1.5f, -0.43f);

    
    /// <summary>
    /// Piercing start lanes for columns 0, 1 and 2 at the user's side; the enemy side mirrors z.
    /// </summary>
    readonly Vector3[] USER_PEARCING_POS = { new Vector3(-5.37f, 1.0f, -3.4f), 
                                             new Vector3(-5.02f, 1.0f, -3.4f), 
	                                         new Vector3(-4.66f, 1.0f, -3.4f) };

    /// <summary>
    /// Set when a skill target is chosen and cleared once its trail spawns.
    /// </summary>
    bool isCreateTrail;
    /// <summary>
    /// Turns on DefeatProcess after a trail spawns; cleared when the hit lands.
    /// </summary>
    bool isCheckDefeat;
    
    /// <summary>
    /// Set after a whole-area hit so CreateTrailRenderer ends the skill on its next frame.
    /// </summary>
    bool isAllArea = false;
    bool isPearcing;
    GameObject trailObject;

    /// <summary>
    /// Time since the trail spawned, compared with defeatLimitTime; IsPearcingProcess uses it for
    /// its own hit ticks.
    /// </summary>
    float defeatSumTime = 0.0f;
    /// <summary>
    /// Flight time of the current trail before the hit, set by the path setup: 1 for stationary and
    /// wind, 1.2 for walls, 0.5 for throws and piercing.
    /// </summary>
    float defeatLimitTime = 0.0f;


    /// <summary>
    /// Next selected slot from the cursor for skills. A negative cursor returns -1, which
    /// IsPearcingProcess uses to stop; whole-area skills always return 4, the centre slot; with
    /// none left the cursor resets to 0 and -1 is returned.
    /// </summary>
    int GetSkillTargetIdx()
    {
        if (completeIdx < 0) return -1;

        // Whole-area skills are drawn once at the centre, whatever targetIndex holds.
        if (skillArea == CGlobalvariable.SKILL_AREA.ALL_AREA) return 4;

        for (int i = completeIdx; i < targetIndex.Length; ++i)
        {
            if (targetIndex[i] >= 0 )
            {
                return i;
            }
        }

        completeIdx = 0;
        return -1;
    }

    /// <summary>
    /// Fixes the target once per trail and asks for a trail to be spawned.
    /// </summary>
    void CalculateSkillAttackSequence()
    {
        if (!isGetAttTarget)
        {
            completeIdx = GetSkillTargetIdx();
            isGetAttTarget = true;
            isCreateTrail = true;
        }
    }

    /// <summary>
    /// Which of the three piercing ticks, at 0.3, 0.4 and 0.5 s, have already fired.
    /// </summary>
    bool[] isPearcingCheck = new bool[3];
    /// <summary>
    /// True while piercing ticks are landing, so CreateSkillPaticleEffect skips its per-hit sound.
    /// </summary>
    bool isPearcingAttack = false;

    /// <summary>
    /// After the trail's flight time, removes the trail and lands the hit: effect, damage, heal or
    /// buff labels for one slot, or the whole-area versions. It then advances the cursor and clears
    /// the target so CreateTrailRenderer moves to the next target. Piercing skills are handled
    /// entirely by IsPearcingProcess.
    /// </summary>
    void DefeatProcess()
    {
        if (!isCheckDefeat) return;
        
        if (IsPearcingProcess()) return;

        defeatSumTime += Time.deltaTime;

        if( defeatSumTime >= defeatLimitTime )
        {
            defeatSumTime = 0.0f;
            //Trail 이펙트 삭제.
            if (trailObject != null)
            {
                DestroyObject(trailObject);
                trailObject = null;
            }

            ShowSpecialHit();

            // For a whole-area HP effect one centred effect and all labels are shown at once;
            // other effect types spawn one effect per selected slot plus a shared buff label.
            if (skillArea == CGlobalvariable.SKILL_AREA.ALL_AREA)
            {
                if (battleEffType == CBattleMng.EFFECT_TYPE.HP)
                {
                    CreateSkillPaticleEffect(skillArea, completeIdx, skillEffectName, battleEffType, isBuffEffect);

                    if (isBuffEffect)
                    {
                        GetComponent<CDefeatMng>().ShowHpPlusLabel(false);
                    }
                    else
                    {
                        GetComponent<CDefeatMng>().ShowDamageLabel(false);
                    }
                }
                else
                {
                    for (int i = 0; i < targetIndex.Length; ++i)
                    {
                        if (targetIndex[i] > -1)
                            CreateSkillPaticleEffect(CGlobalvariable.SKILL_AREA.SINGlE_AREA, targetIndex[i], skillEffectName, battleEffType, isBuffEffect);
                    }

                    // The buff label gets the effect value times the race multiplier and the
                    // percent flag.
                    GetComponent<CDefeatMng>().ShowBuffLable(battleEffType, effectValue * additiveMulVal, isEffectPercent);
                    if (battleEffType == CBattleMng.EFFECT_TYPE.HEAL)
                    {
                        if (isBuffEffect)
                        {
                            GetComponent<CDefeatMng>().ShowHpPlusLabel(false);
                        }
                        else
                        {
                            GetComponent<CDefeatMng>().ShowDamageLabel(false);
                        }
                    }
                }

                isAllArea = true;
            }
            else
            {

                // Single, row and column skills land on the current slot only; the other slots of
                // a row or column get their own trails in turn.
                CreateSkillPaticleEffect(skillArea, completeIdx, skillEffectName, battleEffType, isBuffEffect);

                if (battleEffType == CBattleMng.EFFECT_TYPE.HP)
                {
                    if (isBuffEffect)
                    {
                        GetComponent<CDefeatMng>().ShowSingleHpPlusLabel(completeIdx, false);
                    }
                    else
                    {
                        GetComponent<CDefeatMng>().ShowSingleDamageLabel(completeIdx, false);
                    }
                }
                else
                {
                    GetComponent<CDefeatMng>().ShowSingleBuffLable(completeIdx, battleEffType, effectValue, isEffectPercent);
                    if (battleEffType == CBattleMng.EFFECT_TYPE.HEAL)
                    {
                        if (isBuffEffect)
                        {
                            GetComponent<CDefeatMng>().ShowSingleHpPlusLabel(completeIdx, false);
                        }
                        else
                        {
                            GetComponent<CDefeatMng>().ShowSingleDamageLabel(completeIdx, false);
                        }
                    }
                }
            }

            // Advancing the cursor and clearing these flags hands control back to
            // CreateTrailRenderer for the next slot.
            completeIdx++;
            isGetAttTarget = false;
            isCheckDefeat = false;
        }
    }

    /// <summary>
    /// Returns false for anything but a piercing trail. For piercing it lands up to three hits at
    /// 0.3, 0.4 and 0.5 s, each on the cursor's slot before moving the cursor on, and returns true
    /// so DefeatProcess's normal hit path never runs. Example: targets 1, 4, 7 in PvP are hit one
    /// per tick, after which the cursor becomes -1.
    /// </summary>
    bool IsPearcingProcess()
    {
        if (afterEffType != AFTER_EFFECT_TYPE.PIERCING) return false;

        // Adds the fixed time step once per call rather than the frame's real duration: at 0.02
        // the first tick comes on the fifteenth call.
        defeatSumTime += Time.fixedDeltaTime;
      
        // Each tick fires on the first call past its time whose flag is still clear; the inner
        // tests then handle the latest time reached.
        if ((defeatSumTime >= 0.5f && !isPearcingCheck[2]) ||
            (defeatSumTime >= 0.4f && !isPearcingCheck[1]) ||
            (defeatSumTime >= 0.3f && !isPearcingCheck[0]))
        {
            if (completeIdx >= 0)
            {
                isPearcingAttack = true;
                CreateSkillPaticleEffect(skillArea, completeIdx, skillEffectName, battleEffType, isBuffEffect);
                GetComponent<CDefeatMng>().ShowSingleDamageLabel(completeIdx, false);
            }
               
            // The cursor moves on even when it was already negative, which the check below and
            // GetSkillTargetIdx turn back into -1.
            completeIdx++;

            //30 인경우로 판단하여 인덱스로 처리
            if (MyDeckMng.IsMyTurnAttack && !CUtil.IsPvpOrSparingMode() && completeIdx > 5)
                completeIdx = -1;
            
            // From here a negative cursor means no targets are left and later ticks land nothing.
            completeIdx = GetSkillTargetIdx();

            // The 0.5 s tick ends the piercing: flags reset, the timer is cleared and
            // DefeatProcess is disabled, so CreateTrailRenderer ends the skill next frame.
            if (defeatSumTime >= 0.5f)
            {
                defeatSumTime = 0.0f;
                isGetAttTarget = false;
                isCheckDefeat = false;
                 
                isPearcingCheck[0] = false;
                isPearcingCheck[1] = false;
                isPearcingCheck[2] = false;

                isPearcingAttack = false;
            }
            else if (defeatSumTime >= 0.4f)
            {
                isPearcingCheck[1] = true;
            }
            else
            {
                // Only the first tick shows the race-bonus banner and plays the explosion sound.
                ShowSpecialHit();
                isPearcingCheck[0] = true;
                CSoundManager.Instance.PlayOneShotClip("PearcingExplosion", completeIdx);
            }
        }

        // Always true for piercing, so DefeatProcess returns here.
        return true;
    }

    public TweenAlpha SpecialHitAlpha;
    public TweenScale SpecialHitScale;

    /// <summary>
    /// Shown only when AdditiveRaceAttace found a race match. Both tweens are reset and played
    /// forward, and the alpha tween is played backwards after 0.6 s through Invoke, which calls
    /// DisableSpecialHit by its name.
    /// </summary>
    void ShowSpecialHit()
    {
        if (!isAdditiveAtt) return;
        
        SpecialHitAlpha.gameObject.active = true;
        SpecialHitAlpha.Reset();
        SpecialHitScale.Reset();
        SpecialHitAlpha.Play(true);
        SpecialHitScale.Play(true);
        Invoke("DisableSpecialHit", 0.6f);
    }

    void DisableSpecialHit()
    {
        SpecialHitAlpha.Play(false);
    }

}
#endregion

#region CalculateSkill

public partial class CBattleCommon
{
   
    /***************************************************** 
    * 공격의 타입에 맞게 수치를 변경.
    *****************************************************/
    void CalcuateEffectValue()
    {
        // For each slot that CheckTargetObject accepts, routes the attack by effect type: HP
        // effects compute damage or heal, HEAL effects record a buff entry and then an HP result,
        // and every other type records a buff or debuff. skillAttack is cleared first and set
        // again by the buff path.
        skillAttack = false;
        
        for (int i = 0; i < targetIndex.Length; ++i)
        {
            if (!CheckTargetObject(i)) continue;

            // HEAL runs both steps so the slot gets an entry with an expiry as well as a heal
            // amount.
            switch (battleEffType)
            {
                case CBattleMng.EFFECT_TYPE.HP:
                    HpStatProcess(i);
                    break;

                case CBattleMng.EFFECT_TYPE.HEAL:
                    BuffOrDebuffValueProcess(i);
                    HpStatProcess(i);
                    break;

                default:
                    BuffOrDebuffValueProcess(i);
                    break;
            }
        }
    }

    /// <summary>
    /// Rolls the dodge for the slot, decides whether the change lands on the user's side, and
    /// records it through InsertBuffOrDebuffValue with the current effect's value and id.
    /// </summary>
    void BuffOrDebuffValueProcess(int idx)
    {
        skillAttack = true;

        // The roll only records flags here; InsertBuffOrDebuffValue reads them through IsAvoided.
        AvoidCalculate(idx);

        bool bMyBuffOrDebuff = false;
       
        // True means the user's side: TURN_SKIP and enemy lock types land on the side not
        // attacking, and any other lock type lands on the attacker's side.
        if (battleEffType == CBattleMng.EFFECT_TYPE.TURN_SKIP)
        {
            if (MyDeckMng.IsMyTurnAttack)
            {
                bMyBuffOrDebuff = false;
            }
            else
            {
                bMyBuffOrDebuff = true;
            }
        }
        else if (lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_LOCK ||
                 lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_RANDOM)
        {
            if (MyDeckMng.IsMyTurnAttack)
            {
                bMyBuffOrDebuff = false;
            }
            else
            {
                bMyBuffOrDebuff = true;
            }
        }
        else
        {
            if (MyDeckMng.IsMyTurnAttack)
            {
                bMyBuffOrDebuff = true;
            }
            else
            {
                bMyBuffOrDebuff = false;
            }
        }
       
        // isUserItem is false because this is a card or monster skill, not an item.
        InsertBuffOrDebuffValue(bMyBuffOrDebuff, idx, effectValue, isEffectPercent, false, effectId);
    }

    // 스킬, 아이템 사용시 버프, 디버프를 삽입함.(변경)
    public void InsertBuffOrDebuffValue(bool isMyBuffOrDebuff, int idx, float fEffectValue, bool isEffectPercent, bool isUserItem, int effectId )
    {
        // 버프 또는 디버프 값.
        float ATK = 0;
        // Only the field matching the effect type is filled; the rest stay 0, so adding
        // newStatInfo to a slot changes one stat.
        float SkillRatio_01 = 0;
        float SkillRatio_02 = 0;
        float SkillRatio_03 = 0;
        float CriticalRatio = 0.0f;
        float DEF = 0.0f;
        float DEX = 0.0f;
        float CON = 0.0f;

        // Duration level: the attacker's nInchant for skills on the user's turn and for PvP
        // enemies, INCREASE_BUFF_TURN for matching item effects, otherwise 0. The expiry below is
        // turnCount + 3 + 2 * remainTurn; at turnCount 6 with nInchant 2 that is 13.
        int remainTurn = 0;
        if (MyDeckMng.IsMyTurnAttack)
        {
            if( !isUserItem )
                remainTurn = MyDeckMng.MyCards[attackIndex].nInchant;
            else
            {
                // Only the item path can set the static tearSkill.
                if( CTables.effectTables[effectId].Effect_dura_type == INCREASE_BUFF_TIME )
                {
                    remainTurn = INCREASE_BUFF_TURN;
                    CBattleCommon.tearSkill = true;
                }
            }
        }
        else
        {
            if (CUtil.IsPvpOrSparingMode())
            {
                remainTurn = MonsterDeckMng.EnemyCards[attackIndex].nInchant;
            }
        }
        

        // A fresh stat object is recorded even when nothing is filled in, so every call produces
        // one BuffStat entry and one expiry.
        CBattleStat newStatInfo = new CBattleStat();
        CBattleMng.EFFECT_TYPE effectType = (CBattleMng.EFFECT_TYPE)CTables.effectTables[effectId].Effect_type;

        // The stat value is filled only when the slot did not dodge this attack, or when tearSkill
        // forces it; a dodged slot gets an all-zero entry.
        if (!IsAvoided(idx) || CBattleCommon.tearSkill )
        {
            switch (effectType)
            {
                case CBattleMng.EFFECT_TYPE.ATT:
                    // Percent values are taken from the slot's original stat on the affected side:
                    // original ATK 200 with -15 gives -30. Flat values are used as they are.
                    if (isEffectPercent)
                    {
                        if (isMyBuffOrDebuff)
                        {
                            ATK = MyDeckMng.myOriginBattleStat[idx].ATK * fEffectValue * 0.01f;
                        }
                        else
                        {
                            ATK = MonsterDeckMng.monOriginBattleStat[idx].ATK * fEffectValue * 0.01f;
                        }
                    }
                    else
                    {
                        ATK = fEffectValue;
                    }
                    newStatInfo.ATK = ATK;
                    break;

                case CBattleMng.EFFECT_TYPE.HEAL:
                    if (isEffectPercent)
                    {
                        HpStatProcess(idx);
                    }
                    else
                    {
                        HpStatProcess(idx);
                    }
                    break;

                case CBattleMng.EFFECT_TYPE.DEF:
                    if (isEffectPercent)
                    {
                        if (isMyBuffOrDebuff)
                        {
                            DEF = MyDeckMng.myOriginBattleStat[idx].DEF * fEffectValue * 0.01f;
                        }
                        else
                        {
                            DEF = MonsterDeckMng.monOriginBattleStat[idx].DEF * fEffectValue * 0.01f;
                        }
                    }
                    else
                    {
                        DEF = fEffectValue;
                    }
                    newStatInfo.DEF = DEF;
                    break;

                case CBattleMng.EFFECT_TYPE.DEX:
                    if (isEffectPercent)
                    {
                        if (isMyBuffOrDebuff)
                        {
                            DEX = MyDeckMng.myOriginBattleStat[idx].DEX * fEffectValue * 0.01f;
                        }
                        else
                        {
                            DEX = MonsterDeckMng.monOriginBattleStat[idx].DEX * fEffectValue * 0.01f;
                        }
                    }
                    else
                    {
                        DEX = fEffectValue;
                    }
                    newStatInfo.DEX = DEX;
                    break;

                // SKILL_CHANCE changes all three skill ratios by the same percent or flat value.
                case CBattleMng.EFFECT_TYPE.SKILL_CHANCE:
                    if (isEffectPercent)
                    {
                        if (isMyBuffOrDebuff)
                        {
                            SkillRatio_01 = MyDeckMng.myOriginBattleStat[idx].SkillRatio_01 * fEffectValue * 0.01f;
                            SkillRatio_02 = MyDeckMng.myOriginBattleStat[idx].SkillRatio_02 * fEffectValue * 0.01f;
                            SkillRatio_03 = MyDeckMng.myOriginBattleStat[idx].SkillRatio_03 * fEffectValue * 0.01f;
                        }
                        else
                        {
                            SkillRatio_01 = MonsterDeckMng.monOriginBattleStat[idx].SkillRatio_01 * fEffectValue * 0.01f;
                            SkillRatio_02 = MonsterDeckMng.monOriginBattleStat[idx].SkillRatio_02 * fEffectValue * 0.01f;
                            SkillRatio_03 = MonsterDeckMng.monOriginBattleStat[idx].SkillRatio_03 * fEffectValue * 0.01f;
                        }
                    }
                    else
                    {
                        SkillRatio_01 = fEffectValue;
                        SkillRatio_02 = fEffectValue;
                        SkillRatio_03 = fEffectValue;
                    }

                    newStatInfo.SkillRatio_01 = SkillRatio_01;
                    newStatInfo.SkillRatio_02 = SkillRatio_02;
                    newStatInfo.SkillRatio_03 = SkillRatio_03;
                    break;

                case CBattleMng.EFFECT_TYPE.CRI_CHANCE:
                    if (isEffectPercent)
                    {
                        if (isMyBuffOrDebuff)
                        {
                            CriticalRatio = MyDeckMng.myOriginBattleStat[idx].CriticalRatio * fEffectValue * 0.01f;
                        }
                        else
                        {
                            CriticalRatio = MonsterDeckMng.monOriginBattleStat[idx].CriticalRatio * fEffectValue * 0.01f;
                        }
                    }
                    else
                    {
                        CriticalRatio = fEffectValue;
                    }
                    newStatInfo.CriticalRatio = CriticalRatio;
                    break;

                case CBattleMng.EFFECT_TYPE.CON:
                    if (isEffectPercent)
                    {
                        if (isMyBuffOrDebuff)
                        {
                            CON = MyDeckMng.myOriginBattleStat[idx].CON * fEffectValue * 0.01f;
                        }
                        else
                        {
                            CON = MonsterDeckMng.monOriginBattleStat[idx].CON * fEffectValue * 0.01f;
                        }
                    }
                    else
                    {
                        CON = fEffectValue;
                    }
                    newStatInfo.CON = CON;
                    break;
            }
        }
       
        // User-side entries get a buff label and an index into buffTargetIdx equal to the slot;
        // other-side entries get no label and the slot plus TARGET_SEP.
        if (isMyBuffOrDebuff)
        {
            BuffStat.Add(newStatInfo);

            CRemoveBuff rmBuff = new CRemoveBuff();
            rmBuff.isUserBuff = true;
            // Three turn changes plus two per duration level; with remainTurn 0 a buff lasts until
            // turnCount + 3.
            rmBuff.remainTurn = turnCount + 3 + (2 * remainTurn);
            rmBuff.removeCardbuffIdx = idx;
            rmBuff.removeBuffIndex = buffStatSerial;

            // Static copy of the latest expiry turn set, whichever side it belongs to.
            remainBuffCnt = rmBuff.remainTurn;

            //SLEEP 제외한 처리.
            if (effectType != CBattleMng.EFFECT_TYPE.TURN_SKIP)
            {
                // TURN_SKIP changes add no label. The label's list position is stored so
                // RemoveBuffOrDebuff can blank exactly this label later.
                string buffStrings = GetBuffString((int)effectValue, effectType, isEffectPercent);
                BuffPanels.userBuffList[idx].Add(buffStrings);
                int buffLabelIdx = BuffPanels.userBuffList[idx].Count - 1;
                rmBuff.removeUserBuffIdx = buffLabelIdx;
            }
         
            removeBuffs.Add(rmBuff);

            // User stats are in commonBattleStat on the user's turn and in enemyBattleStat
            // otherwise.
            if (MyDeckMng.IsMyTurnAttack)
            {
                commonBattleStat[idx].AddBuffData(newStatInfo);
            }
            else
            {
                enemyBattleStat[idx].AddBuffData(newStatInfo);
            }

            // Item buffs also record the slot in UserItem.itemBuffIdx.
            if( !isUserItem )
                buffTargetIdx[idx] = idx;
            else
            {
                buffTargetIdx[idx] = idx;
                UserItem.itemBuffIdx[idx] = idx;
            }
        }
        else
        {
            // Other-side entries get an expiry too, with isUserBuff false so RemoveBuffOrDebuff
            // pops the monster or enemy card icon.
            BuffStat.Add(newStatInfo);

            CRemoveBuff rmBuff = new CRemoveBuff();
            rmBuff.isUserBuff = false;
            rmBuff.remainTurn = turnCount + 3 + (2 * remainTurn);
            rmBuff.removeCardbuffIdx = idx;
            rmBuff.removeBuffIndex = buffStatSerial;

            remainBuffCnt = rmBuff.remainTurn;

            removeBuffs.Add(rmBuff);

            if (MyDeckMng.IsMyTurnAttack)
            {
                enemyBattleStat[idx].AddBuffData(newStatInfo);
            }
            else
            {
                commonBattleStat[idx].AddBuffData(newStatInfo);
            }

            // For items the marker goes into CDefeatMng's buffTargetIdx and UserItem.itemBuffIdx
            // instead of this class's array.
            if( !isUserItem)
            {
                buffTargetIdx[idx] = idx + TARGET_SEP;
            }
            else
            {
                GetComponent<CDefeatMng>().buffTargetIdx[idx] = idx + TARGET_SEP;
                UserItem.itemBuffIdx[idx] = idx + TARGET_SEP;
            }
        }
        // Increments once per call, keeping the serial equal to BuffStat's next position.
        buffStatSerial++;
        newStatInfo = null;
    }

    /// <summary>
    /// Builds a buff label as colour prefix, type name, sign and absolute value, taking the colour
    /// and name by a type number from 1 to 6, or 0 for types not listed. Example: a percent ATK
    /// change of -15 gives buffLabelColors[1], BUFF_TYPE[1], -, 15 and a % sign.
    /// </summary>
    string GetBuffString(int effectValue, CBattleMng.EFFECT_TYPE effectType, bool isPercent)
    {
        string culcat = "-";
        int buffType = 0;

        switch (effectType)
        {
            case CBattleMng.EFFECT_TYPE.ATT:
                buffType = 1;
                break;
            case CBattleMng.EFFECT_TYPE.DEF:
                buffType = 2;
                break;
            case CBattleMng.EFFECT_TYPE.DEX:
                buffType = 3;
                break;
            case CBattleMng.EFFECT_TYPE.CON:
                buffType = 4;
                break;
            case CBattleMng.EFFECT_TYPE.CRI_CHANCE:
                buffType = 5;
                break;
            case CBattleMng.EFFECT_TYPE.SKILL_CHANCE:
                buffType = 6;
                break;
        }

        // Only values above 0 get a plus; 0 keeps the minus sign.
        if (effectValue > 0)
        {
            culcat = "+";
        }

        string returnValue = string.Empty;

        // Percent values end with %, flat values are formatted with one decimal, so 15 shows as
        // 15.0.
        if (isPercent)
        {
            returnValue = string.Format("{0}{1}{2}{3}%", CGlobalvariable.buffLabelColors[buffType], CBuffPanelControl.BUFF_TYPE[buffType], culcat, Mathf.Abs(effectValue));
        }
        else
        {
            returnValue = string.Format("{0}{1}{2}{3:F1}", CGlobalvariable.buffLabelColors[buffType], CBuffPanelControl.BUFF_TYPE[buffType], culcat, Mathf.Abs(effectValue));
        }

        return returnValue;
    }

    /***************************************************** 
     * 타겟 몬스터가 있는지 검사.
     * return true 타겟이 있을때, false 타겟이 없을때
    *****************************************************/
    bool CheckTargetObject(int idx)
    {
        // A slot must have been selected and must still have an object on the side the lock type
        // points at.
        if (targetIndex[idx] < 0) return false;

        // Enemy lock types look at the side not attacking; any other lock type looks at the
        // attacker's own side.
        if (MyDeckMng.IsMyTurnAttack)
        {
            if (lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_LOCK ||
                lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_RANDOM)
            {
                if (MonsterDeckMng.GetEnenmyTransform(idx) == null)
                    return false;
            }
            else
            {
                if (MyDeckMng.MyCards[idx] == null) return false;
            }
        }
        else
        {
            if (lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_LOCK ||
                lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_RANDOM)
            {
                if (MyDeckMng.MyCards[idx] == null)
                    return false;
            }
            else
            {
                if (MonsterDeckMng.GetEnenmyTransform(idx) == null) return false;
            }
        }

        return true;
    }

    // 최대 체력 건들지는 않음(소모체력 포함)
    void HpStatProcess(int idx)
    {
        // Computes the HP result for one slot: damage scaled by effect percent, flat or
        // max-HP-based damage, or a heal. A dodge returns before anything is recorded, leaving
        // only the dodge flag.
        int remainTurn = 0;

        // The dodge roll comes first so a dodged slot gets neither damage nor crit.
        if (AvoidCalculate(idx)) return;
        // 기본 크리티컬  데미지 계산.
        float Value = DamageAndCriCalculate(idx);

        // damage 일 때
        if (isAttackDamageUp)
        {
            // effectValue is a percent of the rolled damage with a floor of 1: a roll of 80 with
            // 150 gives 120, and a roll of 0.5 with 100 still deals 1.
            Value *= (effectValue / 100.0f);

            if (Value < 1.0f)
            {
                Value = 1.0f;
            }

            SetDefeatDamage(idx, Value);
        }
        // damage 가 아닌 heal 
        else
        {
            // Without damage scaling and not a buff, the table value alone sets damage: percent of
            // the target's MAXHP or the flat value, at least 1. Example: MAXHP 500 with -10
            // percent deals 50.
            if (!isBuffEffect)
            {
                if (isEffectPercent)
                {
                    // Mathf.Abs makes the sign of the table value irrelevant here, since the value
                    // is recorded as damage.
                    Value = enemyBattleStat[idx].MAXHP * Mathf.Abs(effectValue) * 0.01f;
                }
                else
                {
                    Value = Mathf.Abs(effectValue);
                }

                if (Value < 1.0f)
                {
                    Value = 1.0f;
                }

                SetDefeatDamage(idx, Value);
            }
            else
            {
                // Heals use the attacker's nInchant as a multiplier level; PvE monsters stay at 0.
                if (MyDeckMng.IsMyTurnAttack)
                {
                    remainTurn = MyDeckMng.MyCards[attackIndex].nInchant;
                }
                else
                {
                    if (CUtil.IsPvpOrSparingMode())
                    {
                        remainTurn = MonsterDeckMng.EnemyCards[attackIndex].nInchant;
                    }
                }
               
                float healHp = 0.0f;
                
                // 현재 계산 상태(체력 많이 남음)를 기준으로 회복하도록 설정
                // 원래 아래 조건문으로 처리되는게 빠르겠지만, 계산식 변경 없이 처리해보고자 구분
                if (commonBattleStat[idx].HP < 1.0f)
                {
                    // A slot below 1 HP in commonBattleStat gets no heal recorded.
                    return;
                }

                // Percent heals multiply by level plus one for levels 0 to 3: MAXHP 400 at 5
                // percent with level 2 heals 400 * 0.05 * 3 = 60. Any other level leaves healHp at
                // 0, which the floor below lifts to 0.1.
                if (isEffectPercent)
                {
                    if (remainTurn == 0)
                    {
                        healHp = commonBattleStat[idx].MAXHP * Mathf.Abs(effectValue) * 0.01f * 1.0f;
                    }
                    else if (remainTurn == 1)
                    {
                        healHp = commonBattleStat[idx].MAXHP * Mathf.Abs(effectValue) * 0.01f * 2.0f;
                    }
                    else if (remainTurn == 2)
                    {
                        healHp = commonBattleStat[idx].MAXHP * Mathf.Abs(effectValue) * 0.01f * 3.0f;
                    }
                    else if (remainTurn == 3)
                    {
                        healHp = commonBattleStat[idx].MAXHP * Mathf.Abs(effectValue) * 0.01f * 4.0f;
                    }
                }
                else
                {
                    healHp = Mathf.Abs(effectValue);
                }

                // Any heal that gets this far records at least 0.1.
                if (healHp <= 0.0f)
                {
                    healHp = 0.1f;
                }

                SetHpPlusValue(idx, healHp);
            }
        }
    }

    // 기본 데미지 계산. 
    float DamageAndCriCalculate(int idx)
    {
        // Starts from the attacker's ATK, floored at 0. Only normal attacks roll for a critical;
        // skills use ATK times a 0.85 to 1.15 factor.
        bool criticalAttack = false;
        float result = 0.0f;

        float attackPoint = commonBattleStat[attackIndex].ATK;
        if (attackPoint < 0) attackPoint = 0;
                
        // 스킬 공격은 무조건 일반 크리티컬
        if (isNormalAttack)
        {
            // The crit roll is an int from 0 to 99 compared with less-or-equal, so CriticalRatio
            // 10 gives 11 chances in 100; a negative ratio is floored to 0, which still passes on
            // a roll of 0.
            float attackCriPoint = commonBattleStat[attackIndex].CriticalRatio;
            if (attackCriPoint < 0) attackCriPoint = 0;
           
            // 크리티컬 체크.
            if (UnityEngine.Random.Range(0, 100) <= attackCriPoint)
            {
                criticalAttack = true;
            }


            // 일반 크리티컬
            if (!criticalAttack)
            {
                // targetIndex[idx] equals idx for selected slots, so this reads the target slot's
                // DEF, floored at 0.
                float enemyDefensePoint = enemyBattleStat[targetIndex[idx]].DEF;
                if (enemyDefensePoint < 0) enemyDefensePoint = 0;

                // Half the target's DEF is removed before the random factor: ATK 100 against DEF
                // 40 gives 80, then 68 to 92. DEF above twice ATK gives a negative result.
                result = (attackPoint - (enemyDefensePoint / 2.0f)) * UnityEngine.Random.Range(0.85f, 1.15f);
            }
            else
            {
                // A critical ignores DEF, and a second factor is applied below, so the result
                // spans about 0.72 to 1.32 times ATK.
                result = (attackPoint) * UnityEngine.Random.Range(0.85f, 1.15f);
            }
        }
        else
        {
            // Skill damage ignores DEF here; effectValue scales it later in HpStatProcess.
            result = attackPoint * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        

        // A crit is recorded for the slot so the hit sound and labels can show it.
        if (criticalAttack)
        {
            this.SetDefeatCritical(idx, true);
            result *= UnityEngine.Random.Range(0.85f, 1.15f);
        }

        return result;
    }

    // 몬스터가 안보지 이는 효과 
    public static bool avoid = false;
    public static bool avoid2 = false;
    public static bool avoid3 = false;

    public static int avoidnum = 0;

    /// <summary>
    /// Set when a buff or debuff is processed for an attack; cleared by IsEndTurn and at the start
    /// of CalcuateEffectValue.
    /// </summary>
    public static bool skillAttack = false; 

    public float originalEffectValue;

    /// <summary>
    /// Rolls whether the target slot dodges, for enemy lock types only; other lock types never
    /// dodge. The chance is the target's DEX over the attacker's DEX times 10 percent, capped at
    /// 70. On a dodge it sets the slot flag and the static avoid flag and returns true.
    /// </summary>
    public bool AvoidCalculate(int idx)
    {
        float evaValue = 0.0f;
        // Skills aimed at the attacker's own side skip the roll.
        if (lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_LOCK
            || lockonType == CGlobalvariable.LOCKON_TYPE.ENEMY_RANDOM)
        {
            float enemyEvasionRate = enemyBattleStat[targetIndex[idx]].DEX;
            if (enemyEvasionRate < 0) enemyEvasionRate = 0;

            float myHitRate = commonBattleStat[attackIndex].DEX;
            if (myHitRate < 0) myHitRate = 0;

            // Example: target DEX 30 against attacker DEX 60 gives 5 percent. An attacker DEX of 0
            // gives infinity, which the cap turns into 70; both at 0 give NaN, which fails both
            // comparisons, so no dodge.
            evaValue = (enemyEvasionRate / myHitRate) * 0.1f * 100;

            // The cap keeps at least a 30 percent chance to connect.
            if (evaValue > 70) evaValue = 70;

            // A float roll from 0 to 100 tested with less-or-equal, so a chance of 5 dodges on
            // rolls up to 5.
            if (UnityEngine.Random.Range(0f, 100f) <= evaValue)
            {
                this.SetDefeatAvoid(idx, true);
                // This static flag stays set until IsEndTurn clears it, and
                // RegisterSleepOrDestroyEffect also reads it.
                avoid = true;
                return true;
            }
        }

        return false;
    }
}
#endregion
