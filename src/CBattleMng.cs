/*
 * Runs the battle scene from placement to exit, one step per frame. Update waits for monster
 * positions and tutorial gates, then drives the 3-2-1 countdown, fades the placement panel in and
 * out, and hands the attack turn between MyDeck and MonsterDeck. Once BattleCommon reports a win
 * or loss, EndgameProcess sends the super boss or PvP/sparring result packet and then advances the
 * RESULT_STATE machine that shows the title, chest and exit button. The exit button or a later
 * countdown calls EndBattleSceneProcess, which loads the next scene or hands over to
 * SuperBossResult. Static flags persist between scenes and are reset in Start.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using JsonFx.Json;

public class CBattleMng : MonoBehaviour {

    /// <summary>
    /// These are seconds of scaled time waited in RESULT_END and DELAY_TIME. The packet senders
    /// lower them to 0.5 and 0 after a send.
    /// </summary>
    private float resultWaitTime = 1.5f;
    private float waitTimeLimit = 2f;
    //사용중인 아이템들의 효과처리
    public enum EFFECT_TYPE { HP, ATT, DEF, DEX, CON, CRI_CHANCE, SKILL_CHANCE, EXP, POWER, GOLD, TURN_SKIP, HEAL, DAMAGE };
    public enum EFFECT_DURATION_TYPE { RETURN, INSTANCE, ETERNAL, INPUT };
    public static bool isShowSuperboss = false;    //전투씬에서 슈퍼보스 나왔는지 체크(이미 초기화된 33트리프트는 나가는 시점에 아차경 슈퍼보스 타입으로 표기된 상태라 다시 체크)
    public static bool isSendResultPacket = false;          //전투결과 보냈는지?
    /// <summary>
    /// Enemy card ids joined into the killcardid field of the PvP or sparring result; the list is
    /// cleared in Start.
    /// </summary>
    public static List<int> DestroyECardList = new List<int>(10);          //kill한 적 카드

    private bool isTutoOnceCheck;
    public int pvpleague;
    public UISprite ResultBox;
    public GameObject ResultState;//승패시 활성 BG
    public UISprite ResultBg;
    public UISprite ResultTitle;
    public UIImageButton BtnResultBattle;
    public GameObject Rewards;
    public UILabel RewardLabel;
    public Camera ItemViewCamera;

    //슈퍼보스 스페셜 연출 컨트롤러
    public CSuperbossResult SuperBossResult;

    #region 결과화면연출프로세스

    private bool isResumeDungeon = false;
    /// <summary>
    /// Shared by every IsWaitTime call and reset to zero whenever a wait completes, so each result
    /// state starts its wait from zero.
    /// </summary>
    private float delayTime = 0f;
    private bool isSBossRecvData = false;
    private bool isPvpRecvData = false;
    /// <summary>
    /// Starts at DELAY_TIME and only moves forward; RESULT_NONE is the final state.
    /// </summary>
    private RESULT_STATE resultState = RESULT_STATE.DELAY_TIME;
    private bool sbossResultCheck = false;
    /// <summary>
    /// Accumulates roughly real seconds for both packet senders, which each hold until it reaches
    /// 1.
    /// </summary>
    private float resultDelayTime = 0;
    private bool isSBossResultSound = false;
    private enum RESULT_STATE { DELAY_TIME, RESULT_TXT_CAL, SHOW_BOX, SHOW_REWARD, RESULT_END, RESULT_NONE };
    /// <summary>
    /// Reused to build the comma-separated killcardid list.
    /// </summary>
    private StringBuilder builder = new StringBuilder(50);

    #endregion

    #region 스타트전 기본 3d셋팅

    public Camera camera3D;
    public CBattleCommon BattleCommon;                          //데미지 계산결과
    public CMonsterDeckMng MonsterDeck;
    public CMyDeckMng MyDeck;
    public UIPanelAlpha CompleteBatch;                          //전투준비완료 배치창
    public UISprite FightImage;                                 //싸움 스프라이트
    public GameObject FightEffect;                              //싸움시작 이펙트
    public CUserItem UserItem;                                  //아이템
    public UILabel CountLabel;                                  //3,2,1 카운트
    /// <summary>
    /// GetUniqueId fills this list in slot order. tempCardOwn holds "M" or "F" at the same index as
    /// each id.
    /// </summary>
    private List<int> tempUniqueId = new List<int>(50);      //내 유니크아이디를 담기위한임시리스트 0번부터 40번까지넣은다음
    private List<string> tempCardOwn = new List<string>(50);   //내 유니크아이디를 담기위한임시리스트 0번부터 40번까지넣은다음
    public UISlider CameraSlider;                               //카메라 줌인아웃 슬라이드
    public UIButtonMessage BtnEnemyInfo;                        //적정보상세버튼("입장 클릭")
    public CUserStartBuff UserStartBuff;                        //버프아이템. FF작업하면서 진짜 많이 바뀐 녀석.....메뉴설정은 UserItem안에 잇음.

    private bool isCompleteCompare = false;

    private bool isClickStartBtn = false;
    private bool isBattleStart = false;
    private bool isAutoStart = false;
    /// <summary>
    /// The countdown digit grows across this scale range during each second, from normal size to
    /// 100 times.
    /// </summary>
    private readonly Vector3 MIM_COUNT_LABEL_SIZE = new Vector3(1f, 1f, 1f);
    private readonly Vector3 MAX_COUNT_LABEL_SIZE = new Vector3(100f, 100f, 1f);
    private readonly int MAX_LABEL_COUNT = 3;
    /// <summary>
    /// -1 while no countdown is armed. AutoStartingCount resets it to MAX_LABEL_COUNT and counts it
    /// down to 0.
    /// </summary>
    private int LabelCount = -1;
    private float sCountTime;
    private bool isShowStartBtn = false;

    /// <summary>
    /// Twelve tint colours indexed in the order of the inline labels; index 0 is black.
    /// </summary>
    public static readonly Color[] CAST_COLOR = new Color[]{
        /*공용*/new Color((float)0.0f, (float)0.0f, (float)0.0f),
        /*수인족*/new Color((float)0.8352941f, (float)0.32941177f, (float)0.09019608f),
        /*불사*/new Color((float)0.40784314f, (float)0.39215687f, (float)0.92941177f),
        /*어둠*/new Color((float)0.7372549f, (float)0.14117648f, (float)0.2f),
        /*정령*/new Color((float)0.3372549f, (float)0.44705883f, (float)0.8509804f),
        /*악마*/new Color((float)0.54509807f, (float)0.27450982f, (float)0.1764706f),
        /*보보잉*/new Color((float)0.73333335f, (float)0.89411765f, (float)0.6509804f),
        /*키다리*/new Color((float)0.49803922f, (float)0.84313726f, (float)0.91764706f),
        /*인간*/new Color((float)0.4f, (float)1.0f, (float)0.4f),
        /*악룡*/new Color((float)0.74509805f, (float)0.4f, (float)0.90588236f),    
        /*드워프*/new Color((float)1.0f, (float)1.0f, (float)0.0f),
        /*유베르더나라형*/new Color((float)0.627451f, (float)0.627451f, (float)0.627451f)
    };

    #endregion

    /// <summary>
    /// Static fields outlive the scene, so each battle clears the previous battle's result flags,
    /// kill list and counters here. timeScale becomes BATTLE_SPEED, which the packet timers divide
    /// back out.
    /// </summary>
    void Start() {
        isShowSuperboss = false;
        isSendResultPacket = false;
        CGlobalvariable.isEndBattle = false;
        DestroyECardList.Clear();
        CGlobalvariable.isNonEscape = false;
        CCommonSoundManager.Instance.Stop("BGM");
        Time.timeScale = CGlobalvariable.BATTLE_SPEED;
        if(CountLabel.gameObject.active) {
            CountLabel.gameObject.active = false;
        }
        CGlobalvariable.isBattleWin = false;
        CGlobalvariable.sBossSumDamage = 0;     //백그라운드로 종료할 시, totalhp가 남았었던 오류 방어
        CBattleCommon.totalTurnCnt = 0;
        CBattleCommon.remainBuffCnt = 0;
    }

    /// <summary>
    /// Order matters. The countdown runs before DisappearStartButton, so a count reaching zero
    /// starts the fade-out on the same frame. The turn hand-off also runs before EndgameProcess.
    /// </summary>
    void Update() {

        //3d초기화
        if (!MonsterDeck.IsInitMosterPos) {
            return;
        }

        //튜토리얼중이면 진행이 멈추도록 잡아뜯어놓은곳
        if (CGlobalvariable.isTutorialUser) {
            // isShowView is raised only on the first frame of a tutorial battle.
            if (!this.isTutoOnceCheck) {
                CTutorial.isShowView = true;
                this.isTutoOnceCheck = true;
            }
            // In tutorial step 5 before MSG_03000, and in step 7 before MSG_04500, the whole frame
            // stops, freezing the countdown, turns and results.
            if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_03000 && CTutorial.tutorialStep == CTutorial.TUTORIAL_STEP.STEP_5) {
                return;
            }

            if (CTutorialType.tutorialMsg < CTutorialType.TUTORIAL_MSG.MSG_04500 && CTutorial.tutorialStep == CTutorial.TUTORIAL_STEP.STEP_7) {
                return;
            }
        }

        //시작3,2,1를 안쓰고있는 곳에서 슈퍼보스가 나왔을 경우 레이블을없앰
        CheckAutoCountLable();

        AutoStartingCount();
        ShowBattleStartButton();  //배치끝나고 전투 시작하겠냐는 버튼 보여줌                                                            
        DisappearStartButton();
        CheckBattAttackCompare();


        EndgameProcess();
    }

    #region 전투종료처리
    /// <summary>
    /// 전투종료시 결과및 보상화면 보여줌
    /// </summary>
    private void EndgameProcess() {

        // Runs only once BattleCommon has a winner or a loser. Each gate below returns early while
        // a packet is still waiting out its delay.
        if (!BattleCommon.IsLose && !BattleCommon.IsWinner) {
            return;
        }

        //슈퍼보스인 경우 결과를 초기에 보내주고 최종결과에 따른 처리가 필요한 상황이 나올 수 있으므로 초기화
        if (!CheckSuperBossSendPacket()) {
            return;
        }

        if (!CheckPvpSendPacket()) {
            return;
        }

        // Once a result packet has been sent, this flag is true and every frame stops here. The
        // result states below advance only while it is false.
        if (isSendResultPacket) {
            return;
        }
        // The super boss correction must run before the state machine so that DELAY_TIME reads the
        // corrected flags.
        CheckSuperBossRealResult();
        ResultMngProcess();
    }

    /// <summary>
    /// 결과매니져 작동
    /// </summary>
    private void ResultMngProcess() {

        // Advances at most one state per frame, and a waiting state holds while IsWaitTime returns
        // true. A normal win goes DELAY_TIME (2 s), RESULT_TXT_CAL, SHOW_BOX (0.5 s), SHOW_REWARD
        // (0.5 s), RESULT_END (1.5 s), then RESULT_NONE. A loss or a super boss win goes straight
        // from RESULT_TXT_CAL to RESULT_END.
        switch (this.resultState) {
            //[1]
            case RESULT_STATE.DELAY_TIME:
                if (IsWaitTime(waitTimeLimit)) {
                    break;
                }

                // Either the global win flag or BattleCommon's flag counts as a win. Both flags
                // are then made mutually exclusive.
                if (CGlobalvariable.isBattleWin || BattleCommon.IsWinner) {
                    BattleCommon.IsWinner = true;
                    BattleCommon.IsLose = false;

                } else {
                    BattleCommon.IsWinner = false;
                    BattleCommon.IsLose = true;
                }

                if(BattleCommon.IsLose) {
                    camera3D.GetComponent<GrayscaleEffect>().enabled = true;    //이미지 효과로 켜줌
                }

                // Card HP is written back into user data once, on this transition.
                ReCalculateCardHp();

                this.resultState = RESULT_STATE.RESULT_TXT_CAL;
                break;
            //[2]
            case RESULT_STATE.RESULT_TXT_CAL:
                //승패정보 텍스트값 보여줌 EXP,GOLD, 보상상자여부 결정
                SetResultText();
                if (BattleCommon.IsWinner) {

                    CGlobalvariable.isBattleWin = true;
                    if (CGlobalvariable.battleType != CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE) {
                        this.resultState = RESULT_STATE.SHOW_BOX;
                    } else {
                        this.resultState = RESULT_STATE.RESULT_END;
                    }

                } else {

                    CGlobalvariable.isBattleWin = false;
                    this.resultState = RESULT_STATE.RESULT_END;

                }

                break;
            //[3]
            case RESULT_STATE.SHOW_BOX:
                if (IsWaitTime(0.5f)) {
                    break;
                }
                CSoundManager.Instance.PlayOneShot("open_box");//상자 여는 소리 000002
                ResultBox.gameObject.active = true;
                this.resultState = RESULT_STATE.SHOW_REWARD;
                break;
            //[4]
            case RESULT_STATE.SHOW_REWARD:
                if (IsWaitTime(0.5f)) {
                    break;
                }

                ResultBox.spriteName = "discovery_pop_box_open";
                RewardLabel.text = CGlobalvariable.battleChest;

                this.Rewards.SetActiveRecursively(true);

                this.resultState = RESULT_STATE.RESULT_END;
                break;
            //[5]
            case RESULT_STATE.RESULT_END:
                if (IsWaitTime(resultWaitTime)) {
                    break;
                }

                if (!this.BtnResultBattle.gameObject.active) {
                    this.BtnResultBattle.gameObject.SetActiveRecursively(true);
                }


                // Re-arms the 3-2-1 countdown. Outside test mode the placement panel is already at
                // zero alpha, so when the count ends AutoStartingCount calls EndBattleSceneProcess
                // and the result screen closes after about three seconds.
                if (!isAutoStart) {
                    isAutoStart = true;
                }

                this.resultState = RESULT_STATE.RESULT_NONE;
                break;
            //[6]
            case RESULT_STATE.RESULT_NONE:
                break;
        }
    }

    /// <summary>
    /// 슈퍼보스가 백그라운드로 갔을 경우 바로 이겼다라고 판단해버린 경우가 있어서 체크최종 승패를 다시 체크해줌
    /// </summary>
    private void CheckSuperBossRealResult() {

        // Runs once per super boss battle and overwrites BattleCommon's flags with
        // CGlobalvariable.isBattleWin.
        if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE && !this.sbossResultCheck) {
            if (CGlobalvariable.isBattleWin) {
                BattleCommon.IsWinner = true;
                BattleCommon.IsLose = false;
            } else {
                BattleCommon.IsWinner = false;
                BattleCommon.IsLose = true;
            }
            this.sbossResultCheck = true;
        }

    }

    /// <summary>
    /// 슈퍼보스인 경우 누적데미지 보내줌
    /// 대기시간을 1초 줌
    /// </summary>
    private bool CheckSuperBossSendPacket() {
        // Returns false to hold EndgameProcess during the one-second delay, and true for other
        // battle types and after the send. The win or lose sound and the BGM stop happen once, on
        // the first held frame.
        if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE && !this.isSBossRecvData) {
            if (!isSBossResultSound) {
                if (BattleCommon.IsWinner) {
                    CSoundManager.Instance.PlayOneShot("win");
                } else {
                    CSoundManager.Instance.PlayOneShot("lose");
                }
                CSoundManager.Instance.Stop("battle_BGM");
                isSBossResultSound = true;
            }


            // Time.deltaTime is scaled by timeScale, so dividing by BATTLE_SPEED gives real
            // seconds when the two match. At BATTLE_SPEED 2, a 1/60 s frame adds (1/30)/2 = 1/60.
            this.resultDelayTime += Time.deltaTime / CGlobalvariable.BATTLE_SPEED;
            if (this.resultDelayTime < 1f) {
                return false;
            }

            CSendPacket.Instance.AddPacketDatas("action", "endsuperboss");
            CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId.ToString());
            CSendPacket.Instance.AddPacketDatas("sbossraididx", CSuperbossResult.curSBossRaidIdx.ToString());
            CSendPacket.Instance.AddPacketDatas("totdamage", CGlobalvariable.sBossSumDamage.ToString());
            CSendPacket.Instance.SendMessage(PacketType.TYPE.SUPERBOSS_BATTLE_END, true);

            this.isSBossRecvData = true;
            
            isSendResultPacket = true;  //슈퍼보스도 결과 보냈음

            //대기시간을 줌..
            waitTimeLimit = 0f;
            // Together with waitTimeLimit above, DELAY_TIME no longer waits and RESULT_END waits
            // 0.5 s instead of 1.5 s.
            resultWaitTime = 0.5f;
            return true;
        }
        return true;
    }

    /// <summary>
    /// pvp나 비무모드인 경우 결과보내줌..
    /// </summary>
    private bool CheckPvpSendPacket() {

        // Uses the same delay-then-send pattern for PvP and sparring. PVP_MODE sends the league
        // and match serial; other modes here send the friend id. Both report W or L under the
        // pvpresult key.
        if (CUtil.IsPvpOrSparingMode()) {
            if (!this.isPvpRecvData) {

                this.resultDelayTime += Time.deltaTime / CGlobalvariable.BATTLE_SPEED;
                if (this.resultDelayTime < 1f) {
                    return false;
                }

                if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.PVP_MODE) {
                    CSendPacket.Instance.AddPacketDatas("action", "pvpresult");
                    CSendPacket.Instance.AddPacketDatas("pvpleague", CGlobalvariable.pvpleague.ToString());
                    CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                    CSendPacket.Instance.AddPacketDatas("pvpserial", CGlobalvariable.pvpUniqueId.ToString());
                    
                    if (BattleCommon.IsWinner) {
                        CSendPacket.Instance.AddPacketDatas("pvpresult", "W");
                    } else {
                        CSendPacket.Instance.AddPacketDatas("pvpresult", "L");
                    }
                } else {
                    CSendPacket.Instance.AddPacketDatas("action", "sparringresult");
                    CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                    CSendPacket.Instance.AddPacketDatas("friendid", CGlobalvariable.friendId);
                    
                    if (BattleCommon.IsWinner) {
                        CSendPacket.Instance.AddPacketDatas("pvpresult", "W");
                    } else {
                        CSendPacket.Instance.AddPacketDatas("pvpresult", "L");
                    }
                }
                // Ids [12, 7] become "12,7" once the trailing comma is removed; an empty list
                // sends "0".
                this.builder.Remove(0, builder.Length);
                if (DestroyECardList.Count > 0) {
                    foreach (int cardid in DestroyECardList) {
                        builder.Append(cardid);
                        builder.Append(",");
                    }
                    builder.Remove(this.builder.Length - 1, 1);
                } else {
                    builder.Append("0");
                }
                CSendPacket.Instance.AddPacketDatas("killcardid", builder.ToString());
                CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_RESULT, true);

                this.isPvpRecvData = true;

                isSendResultPacket = true;
                //대기시간을 줌
                waitTimeLimit = 0f;
            }
        }
        return true;
    }

    /// <summary>
    /// 원하는 대기시간을 주는 펑션
    /// </summary>
    private bool IsWaitTime(float limitTime) {

        // Returns true while still waiting. It uses scaled deltaTime, so waits shrink at higher
        // BATTLE_SPEED and stall while timeScale is 0. With limitTime 0, the first call already
        // returns false.
        this.delayTime += Time.deltaTime;
        if (this.delayTime < limitTime) {
            return true;
        }
        this.delayTime = 0f;
        return false;

    }

    /// <summary>
    /// 전투후 카드체력 재계산
    /// 슈퍼보스,pvp,및 비무는 새로 계산 슈퍼보스는 보스체력을 빼는게 아니기때문에 새로통합
    /// </summary>
    private void ReCalculateCardHp() {
        // In PvP, sparring, super boss and boss battles, each card in myCardOriginMaxHp has its Hp
        // reset to the stored original max. A key found in aryCardData is treated as an own card;
        // any other key is read from aryFriendCardData.
        if (CUtil.IsPvpOrSparingMode() || CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE || CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE) {

            foreach (KeyValuePair<int, float> pair in MyDeck.myCardOriginMaxHp) {
                if (CUserData.Instance.aryCardData.ContainsKey(pair.Key)) {
                    CUserData.Instance.aryCardData[pair.Key].Hp = pair.Value;
                    continue;
                }

                CUserData.Instance.aryFriendCardData[pair.Key].Hp = pair.Value;
            }
        }
        else {
            // Other modes keep battle damage. A card with battle HP 0 gets Hp 0 and an unchanged
            // MaxHp. Otherwise Hp becomes the original max times HP / MAXHP, and MaxHp is set to
            // the original max as an int, so a card ending at full battle HP returns to full
            // original HP.
            foreach (KeyValuePair<int, CBattleStat> pair in MyDeck.myBattleStat) {

                int keyUniqueId = pair.Value.CardUniqueId;

                //hp계산에서 0으로 나온경우
                if (pair.Value.HP == 0) {
                    if (CUserData.Instance.aryCardData.ContainsKey(keyUniqueId)) {
                        CUserData.Instance.aryCardData[keyUniqueId].Hp = 0f;
                    } else {
                        CUserData.Instance.aryFriendCardData[keyUniqueId].Hp = 0f;
                    }

                    continue;
                }
                if (CUserData.Instance.aryCardData.ContainsKey(keyUniqueId)) {
                    float MaxHpRate = pair.Value.HP / pair.Value.MAXHP;
                    CUserData.Instance.aryCardData[keyUniqueId].Hp = MyDeck.myCardOriginMaxHp[keyUniqueId] * MaxHpRate;
                    CUserData.Instance.aryCardData[keyUniqueId].MaxHp = (int)MyDeck.myCardOriginMaxHp[keyUniqueId];
                } else {
                    float MaxHpRate = pair.Value.HP / pair.Value.MAXHP;
                    CUserData.Instance.aryFriendCardData[keyUniqueId].Hp = MyDeck.myCardOriginMaxHp[keyUniqueId] * MaxHpRate;
                    CUserData.Instance.aryFriendCardData[keyUniqueId].MaxHp = (int)MyDeck.myCardOriginMaxHp[keyUniqueId];
                }
            }
        }
    }

    /// <summary>
    /// 승패여부에 따른 결과값 ui갱신및 보상셋팅
    /// </summary>
    private void SetResultText() {

        // The button sprite names chosen here also act as state. EndBattleSceneProcess reads them
        // back: "close_*" marks a super boss clear and "fight_close_*" sends the player to
        // ResultScene.
        switch (CGlobalvariable.battleType) {
            case CGlobalvariable.BATTLE_TYPE.NORMAL_MODE:

                if (BattleCommon.IsWinner) {//승리
                    CSoundManager.Instance.PlayOneShot("win");//승리소리 000001    
                    ResultTitle.spriteName = "win_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "continue_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "continue_on";
                } else {//패배
                    CSoundManager.Instance.PlayOneShot("lose");//패배소리 000001    
                    ResultTitle.spriteName = "loss_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "retreat_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "retreat_on";
                }
                break;
            case CGlobalvariable.BATTLE_TYPE.BOSS_MODE:
                if (BattleCommon.IsWinner) {//승리
                    CSoundManager.Instance.PlayOneShot("win");//승리소리 000001    
                    ResultTitle.spriteName = "win_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "close_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "close_on";
                    //보스던젼 클리어..
                } else {//패배
                    CSoundManager.Instance.PlayOneShot("lose");//패배소리 000001    
                    ResultTitle.spriteName = "loss_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "retreat_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "retreat_on";
                }
                break;
            // No sound is played here, because CheckSuperBossSendPacket already played the win or
            // lose sound.
            case CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE:
                if (BattleCommon.IsWinner) {//승리
                    ResultTitle.spriteName = "win_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "close_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "close_on";
                } else {//패배
                    ResultTitle.spriteName = "loss_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "retreat_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "retreat_on";
                }

                break;
            case CGlobalvariable.BATTLE_TYPE.PVP_MODE:

                if (BattleCommon.IsWinner) {//승리
                    CSoundManager.Instance.PlayOneShot("win");//승리소리 000001    
                    ResultTitle.spriteName = "win_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "fight_close_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "fight_close_on";
                } else {//패배
                    CSoundManager.Instance.PlayOneShot("lose");//패배소리 000001    
                    ResultTitle.spriteName = "loss_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "fight_close_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "fight_close_on";
                }
                break;
            case CGlobalvariable.BATTLE_TYPE.SPARING_MODE:

                if (BattleCommon.IsWinner) {//승리
                    CSoundManager.Instance.PlayOneShot("win");//승리소리 000001    
                    ResultTitle.spriteName = "win_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "fight_close_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "fight_close_on";
                } else {//패배
                    CSoundManager.Instance.PlayOneShot("lose");//패배소리 000001    
                    ResultTitle.spriteName = "loss_title";
                    ResultTitle.MakePixelPerfect();
                    BtnResultBattle.normalSprite = BtnResultBattle.target.spriteName = "fight_close_off";
                    BtnResultBattle.hoverSprite = BtnResultBattle.pressedSprite = "fight_close_on";
                }
                break;
        }

        // For a battle type not listed above, the sprites stay as they were, but the BGM stop and
        // panel activation still run.
        CSoundManager.Instance.Stop("battle_BGM");
        this.BtnResultBattle.gameObject.SetActiveRecursively(true);
        //승패시 활성
        this.ResultState.SetActiveRecursively(true);
    }

    //다음버튼
    /// <summary>
    /// click event - 다음버튼클릭시 던전맵으로
    /// </summary>
    private void OnClickNextBtn(GameObject go) {
        // The clicked object is not used; every click goes through the one-shot guard in
        // EndBattleSceneProcess.
        EndBattleSceneProcess();
    }


    /// <summary>
    /// 원래 씬으로 리턴
    /// </summary>
    private void EndBattleSceneProcess() {
        // Runs only once, so repeated clicks or a countdown ending after a click do nothing once
        // the exit has begun.
        if(this.isResumeDungeon) {
            return;
        }
        this.isResumeDungeon = true;
        this.isAutoStart = false;
        if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.NORMAL_MODE || CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE) {

            // A boss win sends BOSS_CLEAR and loads no scene here. dungeonid is zero-padded to
            // four digits, so dungeon 7 is sent as "0007".
            if (BattleCommon.IsWinner && CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.BOSS_MODE) {
                CSendPacket.Instance.packetDatas.Clear();
                CSendPacket.Instance.AddPacketDatas("action", "clearboss");
                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                CSendPacket.Instance.AddPacketDatas("dungeonid", string.Format("{0:D4}", CUserData.Instance.dungeonSelectNum));
                CSendPacket.Instance.AddPacketDatas("bossmonid", CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Boss_monster_id.id.ToString());
                CSendPacket.Instance.SendMessage(PacketType.TYPE.BOSS_CLEAR, true);
            }

            else {
                StartCoroutine(CUtil.AsyncLoadLevel("PreBattleScene"));
            }

        }
        else if (CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SUPER_BOSS_MODE) {
            // Super boss battles stay in this scene. The result UI and item camera are hidden, and
            // SuperBossResult shows the friend damage list with the clear flag taken from the
            // button sprite.
            ResultBg.gameObject.active = false;
            BtnResultBattle.gameObject.SetActiveRecursively(false);
            ResultTitle.gameObject.active = false;
            ItemViewCamera.enabled = false;
            //임시로 win_title이미지가 아닌 close off 인 것으로 미루어보아 보스를 화면내에 땡그랗게 만들었을 때 클리어로 간주. 어쩔 수 없음.
            if (this.BtnResultBattle.target.spriteName.Equals("close_off") || this.BtnResultBattle.target.spriteName.Equals("close_on")) {
                CSoundManager.Instance.Play("clear_BGM");
                //본인슈퍼보스 에서 보스킬
                SuperBossResult.ShowFriendDamageList(true);
            }
            else {
                CSoundManager.Instance.Play("Lose_BGM");
                //슈퍼보스에서 보스죽지않음
                SuperBossResult.ShowFriendDamageList(false);
            }

        } else {
            // This branch covers PvP, sparring and any other type. Those two modes get a
            // fight_close sprite from SetResultText, so they load ResultScene once it has run.
            if (this.BtnResultBattle.target.spriteName.Equals("fight_close_off") || this.BtnResultBattle.target.spriteName.Equals("fight_close_on")) {
                StartCoroutine(CUtil.AsyncLoadLevel("ResultScene"));
            } else {
                StartCoroutine(CUtil.AsyncLoadLevel("PreBattleScene"));
            }

        }
    }

    /// <summary>
    /// 현재 테이블에있는 상태의 모든 유니크id를 가져온다
    /// </summary>
    private void GetUniqueId(int type) {
        // Scans the nine slots of the given panel type in order and skips empty slots (id 0).
        // Entries are appended without clearing the lists, so each call adds to the earlier
        // contents.
        int index = 0;
        for (int i = 0; i < 9; i++) {
            int card = CUserData.Instance.aryPanelData[type].GetCardData(i);
            string cardStr = CUserData.Instance.aryPanelData[type].GetCardStringData(i);

            if (card == 0)
                continue;

            tempUniqueId.Add(card);
            tempCardOwn.Add(cardStr.Contains("M") ? "M" : "F");

            index++;
        }

    }

    #endregion

    public bool IsBattleStart {
        get {
            return this.isBattleStart;
        }
        set {
            this.isBattleStart = value;
        }
    }


    public bool IsCompleteCompare {
        get {
            return this.isCompleteCompare;
        }
        set {
            this.isCompleteCompare = value;
        }
    }


    private void CheckBattAttackCompare() {

        // Works only after the battle has started and the start buff has ended, and not while an
        // item is in use or time is paused.
        if (!this.isBattleStart || !this.UserStartBuff.IsEndStartBuff) {
            return;
        }

        if (CItemSelectButton.usingItemCnt > 0 || Time.timeScale == 0) {
            return;
        }

        // A pending own attack wins over a pending monster attack. The chosen side gets its turn
        // flag, and all other flags are cleared.
        if (this.MyDeck.IsMyAttack) {
            this.MyDeck.IsMyAttack = false;
            this.MyDeck.IsMyTurnAttack = true;
            this.MonsterDeck.IsMonsterAttack = false;
            this.MonsterDeck.IsMonsterTurnAttack = false;

        } else if (this.MonsterDeck.IsMonsterAttack) {

            // Only the monster-turn branch ends item use.
            this.UserItem.IsUsingItem = false; //공격을 마지막에 할 시에만 아이템 호출을 종료.

            this.MyDeck.IsMyAttack = false;
            this.MyDeck.IsMyTurnAttack = false;
            this.MonsterDeck.IsMonsterAttack = false;
            this.MonsterDeck.IsMonsterTurnAttack = true;
        }

        // Set on every frame that passes the gates above, even when neither side had a pending
        // attack.
        this.isCompleteCompare = true;
    }

    /// <summary>
    /// 전투배치완료를 표시해주는 애니메이션을 보여줌
    /// </summary>
    private void ShowBattleStartButton() {
        // Fades the placement panel in at 2 alpha per second, about half a second from 0. Once
        // alpha passes 1 it arms the countdown, and this method stops running.
        if (this.isShowStartBtn) {
            return;
        }
        // Test mode jumps to full alpha, so the increment below pushes it past 1 whenever
        // deltaTime is above zero.
        if (CGlobalvariable.isBattleTestMode) {
            this.CompleteBatch.alpha = 1f;
        }
        this.CompleteBatch.alpha += Time.deltaTime * 2f;
        if (this.CompleteBatch.alpha > 1f) {
            this.isShowStartBtn = true;
            this.isAutoStart = true;
        }
    }

    private void DisappearStartButton() {

        // In test mode the battle starts at once: the fight image shows, isBattleStart is set and
        // the panel is cleared, bypassing the click and the countdown.
        if (CGlobalvariable.isBattleTestMode && this.CompleteBatch.alpha != 0) {
            this.FightImage.gameObject.active = true;
            this.isBattleStart = true;
            this.CompleteBatch.alpha = 0;
        }


        if (!isClickStartBtn) {
            return;
        }

        // After a click or a finished countdown, fades the panel out at 2 alpha per second. At
        // zero it re-enables the camera slider and the enemy info button and, in a tutorial, flags
        // the battle start.
        this.CompleteBatch.alpha -= Time.deltaTime * 2f;
        if (this.CompleteBatch.alpha < 0) {
            this.isClickStartBtn = false;
            this.CompleteBatch.alpha = 0f;

            CameraSlider.enabled = true;
            this.BtnEnemyInfo.enabled = true;

            if (CGlobalvariable.isTutorialUser) {
                CTutorial.isStartBattle = true;
            }
        }
    }

    /// <summary>
    /// 시작됬을경우에 슈퍼보스라벨 해제처리
    /// </summary>
    private void CheckAutoCountLable() {
        // When a super boss has appeared, hides the countdown once so the label does not sit over
        // that screen.
        if (isShowSuperboss && CountLabel.gameObject.active) {
            CountLabel.gameObject.active = false;
            isShowSuperboss = false;
        }
    }

    private void AutoStartingCount() {
        // Counts 3, 2, 1 in real seconds while isAutoStart is set. While it is not set, holds
        // LabelCount at 3 with the label hidden.
        if (CGlobalvariable.isBattleTestMode) {
            return;
        }
        if (!isAutoStart) {
            if (LabelCount != MAX_LABEL_COUNT) {
                LabelCount = MAX_LABEL_COUNT;
                this.CountLabel.text = LabelCount.ToString();
                this.CountLabel.gameObject.active = false;
            }

            return;
        } else {
            // The first armed frame shows the label and starts the real-time clock used below.
            if (!CountLabel.gameObject.active) {
                sCountTime = Time.realtimeSinceStartup;
                CountLabel.gameObject.active = true;
            }
        }

        if (Time.timeScale == 0)
            return;

        // Within each second the digit fades from alpha 1 and grows from 1 to 100 times scale; at
        // one second it steps down and restarts. If armed at t, it shows 3 until t+1, 2 until t+2
        // and 1 until t+3, then LabelCount reaches 0.
        float sTime = Time.realtimeSinceStartup - sCountTime;
        if (sTime >= 1f) {
            LabelCount -= 1;
            CountLabel.alpha = 1f;
            sCountTime = Time.realtimeSinceStartup;
            CountLabel.transform.localScale = MIM_COUNT_LABEL_SIZE;
        } else {
            CountLabel.alpha = 1f - sTime;
            CountLabel.transform.localScale = Vector3.Lerp(MIM_COUNT_LABEL_SIZE, MAX_COUNT_LABEL_SIZE, sTime);
            return;
        }



        if (LabelCount > 0) {
            this.CountLabel.text = LabelCount.ToString();
            return;
        }

        // If the placement panel is still visible at zero, this does what the start button does.
        // If the panel is already at zero, as on the result screen, it exits the battle scene.
        if (this.CompleteBatch.alpha > 0) {
            this.isClickStartBtn = true;
            FightImage.gameObject.active = true;
            Instantiate(FightEffect);
            CSoundManager.Instance.Stop("battle_BGM_ready");//전투시작, 전투 BGM          
            CSoundManager.Instance.Play("battle_BGM"); //전투BGM
            //외부에서 슈퍼보스 진입했을 때 게임스타트 정지(슈퍼보스가 나오면 배치창을 넘어선 화면이 내려옴)
            //게임스타트 버튼이 없는 경우도 전투가 시작해야됨(강제전투시작,튜토리얼마지막 등)
        } else {
            //게임스타트 버튼이 존재하지 않으면 튜토리얼 마지막창임
            EndBattleSceneProcess();
        }

        // Disarms the countdown and sets LabelCount to -1, so the next disarmed frame resets it to
        // 3 and hides the label.
        isAutoStart = false;
        LabelCount = -1;
    }

    private void OnClickStartBattle(GameObject go) {
        // Ignored while a start is already fading out. Otherwise it cancels the countdown, hides
        // its label and plays the same start effects and music as a countdown reaching zero.
        if (this.isClickStartBtn) {
            return;
        }
        LabelCount = -1;
        this.isAutoStart = false;
        this.isClickStartBtn = true;
        FightImage.gameObject.active = true;
        Instantiate(this.FightEffect);
        CountLabel.gameObject.active = false;
        CSoundManager.Instance.Stop("battle_BGM_ready");
        CSoundManager.Instance.Play("battle_BGM"); //전투BGM

    }
}
