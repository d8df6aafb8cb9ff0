/*
 * Runs the player's side of a card battle on a 3x3 panel of nine slots. Start shows two black
 * cover sprites and removes cards for empty or unused slots. It then records home and attack
 * positions and builds a CBattleStat for each used slot from card data, slot buffs and neighbours'
 * position buffs. Update slides the covers apart, and nothing else runs until that finishes. After
 * that it brings cards home one at a time, runs BattleCommon's attack steps while IsMyTurnAttack
 * is set, and sizes each card's HP wave from its HP ratio.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMyDeckMng : MonoBehaviour {

	public UISprite BlackLeftBg;
	public UISprite BlackRightBg;
	
	public GameObject bind2;
	public GameObject weakness2;
	public GameObject wind2;

	/// <summary>
	/// This becomes true once the left cover has passed x -500. Until then Update stops after
	/// StartOpenBattle.
	/// </summary>
	private	bool isOpenBlackBg = false;
 	private float startDelayTime	= 0f;
	private float delayLimiteTime	= 0.5f;
	
	/// <summary>
	/// Indexed by slot, matching POS_TYPE. Its length must not exceed nine, the size of
	/// curPanelCards. Destroyed entries compare equal to null in Unity, and the Update loops skip
	/// them.
	/// </summary>
	public CGenerateCard[] MyCards;
	
	public ShakeCamera shake3DCamera;
	/// <summary>
	/// Attack positions sit this far back on z from the card's home position.
	/// </summary>
	public readonly float BACK_MOVING_OFFSET = 0.5f;

	public CMonsterDeckMng MonsterDeck;

	public CBattleCommon BattleCommon;
	
	//--------------------
	// buff variation
	//--------------------
	private int curBuffPanelIndex;
	/// <summary>
	/// Index into aryPanelData, taken from CCardCombatMenu.panelType.
	/// </summary>
	private int curPanelType;
	
	//--------------------
	// attack value
	//--------------------
	private float total_buff_value_ATK;
	/// <summary>
	/// These are scratch totals for the slot being built. CalulateMyBattleStatStat zeroes them for
	/// each slot, and SetBuffVale adds into them.
	/// </summary>
	private float total_buff_value_DEF;
	private float total_buff_value_DEX;
	private float total_buff_value_CON;
	private float total_buff_value_HP;
	
	/// <summary>
	/// These hold whole percentages. The stat formula multiplies them by 0.01.
	/// </summary>
	private float total_buff_percent_ATK;
	private float total_buff_percent_DEF;
	private float total_buff_percent_DEX;
	private float total_buff_percent_CON;

	//--------------------
	// init position
	//--------------------
	private float tmpRectX;
	
	/// <summary>
	/// Set once every slot in myBattleStat has reached its home position.
	/// </summary>
	private bool isInitCardPos = false;
	
	/// <summary>
	/// Full height of the HP wave mask. That height means zero HP.
	/// </summary>
	private readonly float Y_LENGTH	= 400;
	private readonly float UV_X_SPEED	= 0.2f;
	
	private float delaySumTime = 0f;
	
	/// <summary>
	/// Counts the cards already announced with sound and shake, so each arrival plays them once.
	/// </summary>
	private int preCompleteCnt = 0;
	
	//-------------------------
	// my attack try
	//-------------------------
	private bool isMyAttack			= false;
	private bool isMyTurnAttack		= false;
	
	//--------------------
	// for skill
	//--------------------
	public Vector3[] TRAIL_TARGET_POS = new Vector3[] {
		new Vector3(-5.348f,0.2f,-0.8f),
		new Vector3(-4.993f,0.2f,-0.8f),
		new Vector3(-4.638f,0.2f,-0.8f),
		new Vector3(-5.348f,0.2f,-1.25f),
		new Vector3(-4.993f,0.2f,-1.25f),
		new Vector3(-4.638f,0.2f,-1.25f),
		new Vector3(-5.348f,0.2f,-1.7f),
		new Vector3(-4.993f,0.2f,-1.7f),
		new Vector3(-4.638f,0.2f,-1.7f)
	};
	
	/// <summary>
	/// Slots in row-major order: top, middle and bottom rows, each left, centre and right. Each
	/// value equals the slot index.
	/// </summary>
	private enum POS_TYPE {
		TL	= 0,
		TT	= 1,
		TR	= 2,
		ML	= 3,
		MM	= 4,
		MR	= 5,
		BL	= 6,
		BB	= 7,
		BR	= 8
	}
	
	/// <summary>
	/// Card data for each slot. A value of 0 marks an empty slot.
	/// </summary>
	private int[] curPanelCards = new int[9];
	
	/// <summary>
	/// Slot indices taking part in this battle.
	/// </summary>
	private List<int> usingCardIndex = new List<int>();
	
	/// <summary>
	/// Keyed by slot index. Holds the live stats built with buffs.
	/// </summary>
	public Dictionary<int, CBattleStat> myBattleStat	= new Dictionary<int, CBattleStat>();
	
	/// <summary>
	/// Copies of the live stats as first built, held apart from later changes.
	/// </summary>
	public Dictionary<int, CBattleStat> myOriginBattleStat	= new Dictionary<int, CBattleStat>();
	/// <summary>
	/// These two are keyed by card id, not slot. Add throws if the same id appears in two slots.
	/// </summary>
	public Dictionary<int, float>		myCardOringHp		= new Dictionary<int, float>();
	public Dictionary<int, float>		myCardOriginMaxHp	= new Dictionary<int, float>();
	
	/// <summary>
	/// Home position has y 0.1. Attack position has y 0.3 and is BACK_MOVING_OFFSET further back on
	/// z.
	/// </summary>
	public Vector3[] cardOriginPos	= new Vector3[10];
	public Vector3[] cardAttPos		= new Vector3[10];
	private Vector3[] cardTopPos	= new Vector3[10];
	
	/// <summary>
	/// A reused scale vector. Only y changes, per card, in HpUvAnimation.
	/// </summary>
	private Vector3 CARD_SCALE	= new Vector3(300,400,1);
	/// <summary>
	/// A window 0.1 wide on the wave texture. x scrolls, while y and height follow HP.
	/// </summary>
	private Rect uvRect = new Rect(0,0,0.1f,1);

	// Use this for initialization
	private void Start () {
		// The deck must be built before stats, because stats read usingCardIndex and
		// curBuffPanelIndex set there.
		BlackLeftBg.gameObject.active	= true;
		BlackRightBg.gameObject.active	= true;
		
		InitMyCardDeck();
		
		CalulateMyBattleStatStat();
	}
	
	// Update is called once per frame
	private void Update () {
		
		StartOpenBattle();
		if(!isOpenBlackBg) {
			return;
		}
		
		InitCardPosition();
		
		MyTurnAttackProcess();
		
		HpUvAnimation();
		
	}
	
	private void StartOpenBattle() {
		
		// While bind2, weakness2 and wind2 are all assigned, this returns at once, so
		// isOpenBlackBg stays false and the rest of Update never runs.
		if(bind2 != null && weakness2 != null && wind2 != null) {
			return;
		}
		
		// deltaTime is divided by BATTLE_SPEED. With speed 2, the 0.5 wait takes one real second.
		if(startDelayTime < delayLimiteTime) {
			startDelayTime += Time.deltaTime / CGlobalvariable.BATTLE_SPEED;
			return;
		}
		
		if(isOpenBlackBg) {
			return;
		}
		
		// Each cover moves 600 units per second divided by BATTLE_SPEED. When the left one passes
		// x -500, its root object and all children are deactivated.
		BlackLeftBg.transform.localPosition		+= Vector3.left * Time.deltaTime * 600 / CGlobalvariable.BATTLE_SPEED;
		BlackRightBg.transform.localPosition	+= Vector3.right * Time.deltaTime * 600 / CGlobalvariable.BATTLE_SPEED;
		
		if(BlackLeftBg.transform.localPosition.x < -500f) {
			BlackLeftBg.transform.root.gameObject.SetActiveRecursively(false);
			isOpenBlackBg	= true;
		}
	}
	
	private void MyTurnAttackProcess() {
		
		// This runs every frame while the flag is set. Whoever sets IsMyTurnAttack must also clear
		// it.
		if(!isMyTurnAttack) {
			return;
		}
		
		BattleCommon.CalculateAttackProcess();
		BattleCommon.AttackProcess();
		
	}
	
	
	private void InitCardPosition() {
		
		if(isInitCardPos) {
			return;
		}
		
		delaySumTime += Time.deltaTime;
		// The one-second wait uses raw deltaTime and is not scaled by battle speed.
		if(delaySumTime < 1.0f) {
			return;
		}
		
		int inc = 0;
		
		for(int i=0; i<MyCards.Length; i++) {
			if(MyCards[i] == null) {
				continue;
			}
			
			MyCards[i].transform.localPosition = Vector3.MoveTowards(
				MyCards[i].transform.localPosition, cardOriginPos[i], Time.deltaTime * CGlobalvariable.START_MOVING_SPEED
			);

			// Test mode puts each card home at once.
			if(CGlobalvariable.isBattleTestMode) {
				MyCards[i].transform.localPosition = cardOriginPos[i];
			}
			
			// inc counts, in slot order, the cards already at home this frame.
			if(MyCards[i].transform.localPosition.Equals(cardOriginPos[i])) {
				
				inc++;
				// Example: slots 0 and 1 are home and slot 2 arrives. inc reaches 3 while
				// preCompleteCnt is 2, so the shake plays once and preCompleteCnt becomes 3.
				if(inc > preCompleteCnt) {
					// The position sound is skipped at BATTLE_SPEED 5 and above.
					if(CGlobalvariable.BATTLE_SPEED < 5) {
						CSoundManager.Instance.PlayOneShotClip("position", i);
					}
					shake3DCamera.StartShake(0.2f);
					preCompleteCnt = inc;
				}
				
			} else {
				// Stopping at the first card not yet home means only that card moves each frame,
				// so cards land one by one in slot order.
				return;
			}
			// Completion compares against the number of built stats, since skipped null slots are
			// not counted.
			if(inc == myBattleStat.Count) {
				isInitCardPos	= true;
			}
		}
	}
	
	private void HpUvAnimation() {
		
		// The offset is read once per frame, so every card gets the same x. That x grows by 0.002
		// per frame and wraps to 0 above 10000.
		tmpRectX = uvRect.x;

		for(int i=0; i<MyCards.Length; i++) {
			if(MyCards[i] == null || !myBattleStat.ContainsKey(i)) {
				continue;
			}
			
			// A wave at full height means the previous frame set zero HP. The wave is then
			// switched off, the card is made invisible, and the card is skipped from then on.
			float tmpScaleY	= MyCards[i].WaveHp.transform.localScale.y;
			
			//---------------------------
			// case of the invisible object
			//---------------------------
			if(tmpScaleY == Y_LENGTH) {

				if(MyCards[i].WaveHp.enabled) {
					MyCards[i].WaveHp.enabled = false;

					if(!MyCards[i].isInvisible) {
						MyCards[i].SetInvisibleCard(true);
					}
				}
				continue;
			} else {
				if(!MyCards[i].WaveHp.enabled) {
					MyCards[i].WaveHp.enabled = true;
				}
			}
			// Example: HP 300 of MAXHP 400 gives ratio 0.75, scale y 100, uv y 0.749 and height
			// 0.2501.
			float percentHP	= (myBattleStat[i].HP / myBattleStat[i].MAXHP);
			float curScale	= Y_LENGTH - (percentHP * Y_LENGTH);
			
			CARD_SCALE.y	= curScale;
			MyCards[i].WaveHp.transform.localScale	= CARD_SCALE;
			
			uvRect.y 		= percentHP - 0.001f;
			uvRect.height	= 1 - percentHP + 0.0001f;
			if(tmpRectX > 10000) {
				tmpRectX = 0;
			}
			uvRect.x		= tmpRectX + 0.01f * UV_X_SPEED;
			
			MyCards[i].WaveHp.uvRect = uvRect;
			
		}
		
	}
	
	
	private void InitMyCardDeck() {
		
		usingCardIndex.Clear();
		
		curPanelType = (int)CCardCombatMenu.panelType;
		// PVP and sparring take slots marked as the player's on the panel. Other modes use the
		// saved card selection.
		if(CUtil.IsPvpOrSparingMode()) {
			for(int i=0; i<MyCards.Length; i++) {
				bool isUsed =  CUserData.Instance.aryPanelData[curPanelType].IsMyCard(i);
				if(isUsed) {
					usingCardIndex.Add(i);
				}
			}
		} else {
			usingCardIndex		= CUserData.Instance.SelectCardPosition;
		}
		
		for(int i=0; i<MyCards.Length; i++) {
			curPanelCards[i]	= CUserData.Instance.aryPanelData[curPanelType].GetCardData(i);
			// Slots that are empty or not in use lose their card object.
			if(curPanelCards[i] == 0 || !usingCardIndex.Contains(i)) {
				GameObject go = MyCards[i].gameObject;
				GameObject.DestroyObject(go);
				go	= null;					
				continue;
			}
			
			// All three positions start from the scene position before home and attack heights are
			// set.
			cardAttPos[i] = cardTopPos[i] = cardOriginPos[i]	= MyCards[i].transform.localPosition;
			
			cardOriginPos[i].y = 0.1f;
			
			cardAttPos[i].y	= 0.3f;
			cardAttPos[i].z	-= BACK_MOVING_OFFSET;
			
			MyCards[i].GenerateCard(curPanelCards[i], false, false);
			
			//----------------------------
			// case of the not selected my card, must be disappear
			//----------------------------
			if(CUtil.IsPvpOrSparingMode()) {
				MyCards[i].SetInvisibleCard(false);
			}
			
		}
		
		//--------------------------------
		// buff info
		//--------------------------------
		curBuffPanelIndex	= CUserData.Instance.GetCurPanelBuffIdx(curPanelType);
		
	}
	
	
	/// <summary>
	/// Builds one CBattleStat per used slot. Each stat is the card's base stats plus flat and
	/// percent buffs from the slot's own buff and from neighbouring cards' position buffs.
	/// </summary>
	private void CalulateMyBattleStatStat() {

		float cardATK	= 0;
		float cardDEF	= 0;
		float cardDEX	= 0;
		float cardCON	= 0;
		float cardHP	= 0;
		float curHP, maxHP = 0;
		
		int normalAttack = 0;
		float attack2_ratio = 0;
		float attack3_ratio = 0;
		int skill		= 0;
		float skillRatio		= 0;
		
		myCardOringHp.Clear();
		myCardOriginMaxHp.Clear();

		for (int i = 0; i < MyCards.Length; i++)
		{			
			
			// Everything is reset per slot so buffs from one card never carry into the next.
			attack2_ratio = attack3_ratio = skillRatio = 0;
			
			cardATK = total_buff_value_ATK = total_buff_percent_ATK = 0;
			cardDEF = total_buff_value_DEF = total_buff_percent_DEF = 0;
			cardDEX = total_buff_value_DEX = total_buff_percent_DEX = 0;
			cardCON = total_buff_value_CON = total_buff_percent_CON = 0;
			cardHP	= total_buff_value_HP = 0;
			curHP = maxHP = 0;
			
			skill	= 0;

			// This is the slot's own buff from the buff panel, read even for empty slots. 0 means
			// none.
			int curBuff			= CUserData.Instance.aryBuffPanelData[curBuffPanelIndex].listPanelBuff[i];
			string cardInfo		= CUserData.Instance.aryPanelData[curPanelType].GetCardStringData(i);
			
			// "0" marks an empty slot. Otherwise the part after the first underscore is the card
			// id, so "M_12" gives 12. A string containing M reads the player's own card data, and
			// F reads friend card data.
			if(!cardInfo.Equals("0") && usingCardIndex.Contains(i))	{
				int card_id			= System.Convert.ToInt32(cardInfo.Split('_')[1]);
				
				if(cardInfo.Contains("M"))	{
					if(curBuff != 0) {
						SetBuffVale(curBuff);
					}
					
					cardATK		= CUserData.Instance.aryCardData[card_id].ATK;
					cardDEF		= CUserData.Instance.aryCardData[card_id].DEF;
					cardDEX		= CUserData.Instance.aryCardData[card_id].DEX;
					cardCON		= CUserData.Instance.aryCardData[card_id].CON;
					cardHP		= CUserData.Instance.aryCardData[card_id].Hp;
					
					myCardOringHp.Add(card_id, cardHP);
					
					curHP		= cardHP;
					maxHP		= CUserData.Instance.aryCardData[card_id].MaxHp;
					
					myCardOriginMaxHp.Add(card_id, maxHP);
					
					skill 		= CUserData.Instance.aryCardData[card_id].skill;

					int table_id	= CUserData.Instance.aryCardData[card_id].cardID;
					

					// cast ratio
					skillRatio			= CTables.cardtables[table_id].Skill_Cast_ratio;
					
					normalAttack		= CTables.cardtables[table_id].Normal_attack;
					
					attack2_ratio		= CTables.cardtables[table_id].Attack2_ratio;
					attack3_ratio		= CTables.cardtables[table_id].Attack3_ratio;

					
				} else if(cardInfo.Contains("F")) {
					if(curBuff != 0) {
						SetBuffVale(curBuff);
					}
					
					cardATK 	= CUserData.Instance.aryFriendCardData[card_id].ATK;
					cardDEF 	= CUserData.Instance.aryFriendCardData[card_id].DEF;
					cardDEX 	= CUserData.Instance.aryFriendCardData[card_id].DEX;
					cardCON 	= CUserData.Instance.aryFriendCardData[card_id].CON;
					cardHP		= CUserData.Instance.aryFriendCardData[card_id].Hp;
					
					myCardOringHp.Add(card_id, cardHP);
					
					curHP		= cardHP;
					maxHP		= CUserData.Instance.aryFriendCardData[card_id].MaxHp;
					
					myCardOriginMaxHp.Add(card_id, maxHP);
					
					skill 		= CUserData.Instance.aryFriendCardData[card_id].skill;

					int table_id	= CUserData.Instance.aryFriendCardData[card_id].cardID;
					
					normalAttack	= CTables.cardtables[table_id].Normal_attack;

					// cast ratio
					skillRatio		= CTables.cardtables[table_id].Skill_Cast_ratio;
					
					attack2_ratio		= CTables.cardtables[table_id].Attack2_ratio;
					attack3_ratio		= CTables.cardtables[table_id].Attack3_ratio;
					
				}
				
				//--------------------------
				// calulate the buff
				//--------------------------
				switch(i) {
				// Each neighbour, diagonals included, is passed with the direction from it back to
				// this slot, written as a cell around MM. Example: for TL, the card in TT sits one
				// column right, so the direction back is one column left, ML.
				case (int)POS_TYPE.TL:
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TL);
					break;

				case (int)POS_TYPE.TT:
					CalculateCardBuff(POS_TYPE.TL, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.TR, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.TL);
					break;
					
				case (int)POS_TYPE.TR:
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.TT);
					break;
					
				case (int)POS_TYPE.ML:
					CalculateCardBuff(POS_TYPE.TL, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.BL, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TL);
					break;
					
				case (int)POS_TYPE.MM:
					CalculateCardBuff(POS_TYPE.TL, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.TR, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.ML);
					CalculateCardBuff(POS_TYPE.BL, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TT);
					CalculateCardBuff(POS_TYPE.BR, POS_TYPE.TL);
					break;
					
				case (int)POS_TYPE.MR:
					CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.TR, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TR);
					CalculateCardBuff(POS_TYPE.BR, POS_TYPE.TT);
					break;
					
				case (int)POS_TYPE.BL:
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.ML);
					break;
					
				case (int)POS_TYPE.BB:
					CalculateCardBuff(POS_TYPE.ML, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.BL);
					CalculateCardBuff(POS_TYPE.BL, POS_TYPE.MR);
					CalculateCardBuff(POS_TYPE.BR, POS_TYPE.ML);
					break;
					
				case (int)POS_TYPE.BR:
					CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BR);
					CalculateCardBuff(POS_TYPE.MR, POS_TYPE.BB);
					CalculateCardBuff(POS_TYPE.BB, POS_TYPE.MR);
					break;
				}
				
				// Example: base ATK 100, flat buff +10 and percent buff 20 give 100 + 10 + 20 =
				// 130.
				float att = cardATK + total_buff_value_ATK + cardATK * total_buff_percent_ATK * 0.01f;
				float def = cardDEF + total_buff_value_DEF + cardDEF * total_buff_percent_DEF * 0.01f;
				float dex = cardDEX + total_buff_value_DEX + cardDEX * total_buff_percent_DEX * 0.01f;
				float con = cardCON + total_buff_value_CON + cardCON * total_buff_percent_CON * 0.01f;
				
				// con is rounded before scaling, so 12.6 counts as 13 times HP_CON_FACTOR.
				float max_hp = (Mathf.RoundToInt(con) * CGlobalvariable.HP_CON_FACTOR) + total_buff_value_HP;
				
				// The stored HP ratio is kept. A card at 50 of 100 with a new max of 260 starts at
				// 130.
				float percent = curHP / maxHP;
				
				//-------------------
				// for the CGlobalvariable super card
				//-------------------
				if(CGlobalvariable.isSuperCard) {
					// CON is not multiplied, but max HP is, and that carries into current HP.
					att		*= 100;
					def		*= 100;
					dex		*= 100;
					max_hp	*= 100;
				}
				
				CBattleStat tmpStat = new CBattleStat(
					att, def, dex, max_hp * percent, max_hp,
					con, normalAttack, attack2_ratio, attack3_ratio, skill, 0, 0,
					skillRatio, 0, 0, CGlobalvariable.CRITICAL_RATIO
				);
				
				// PVP and sparring always start at full HP.
				if(CUtil.IsPvpOrSparingMode()) {
					tmpStat.HP	= tmpStat.MAXHP;
				}
				tmpStat.CardUniqueId = card_id;
				myBattleStat.Add(i, tmpStat);
				
				// The clone keeps the starting stats while the live entry changes in battle.
				CBattleStat tmpOriStat	= tmpStat.Clone();
				myOriginBattleStat.Add(i, tmpOriStat);
				
				tmpStat			= null;
			}
		}
	}

	/// <summary>
	/// Reads the card in the neighbour slot from CCardCombatMenu's panel and asks it for its buff
	/// toward cardType. A buff id of 0 means no buff.
	/// </summary>
	private void CalculateCardBuff(POS_TYPE panelType, POS_TYPE cardType) {

		int panel	= (int)panelType;
		int card	= (int)cardType;
		
		int card_pos_buff	= 0;
		
		//--------------------
		// 가운데 지표를 기준으로한 포지션 버프
		//--------------------
		string cardInfoPos	= CCardCombatMenu.GetListCardPanel().GetCardStringData(panel);
		
		if(cardInfoPos.Equals("0")) {
			return;
		}
		
		int card_pos_id			= System.Convert.ToInt32(cardInfoPos.Split('_')[1]);
		
		if(cardInfoPos.Contains("M"))	{
			card_pos_buff	= CUserData.Instance.aryCardData[card_pos_id].GetBuffValue(card);
		} else if(cardInfoPos.Contains("F")) {
			// Friend cards give no position buffs in PVP or sparring.
			if(CUtil.IsPvpOrSparingMode()) {
				card_pos_buff	= 0;
			} else {
				card_pos_buff	= CUserData.Instance.aryFriendCardData[card_pos_id].GetBuffValue(card);
			}
		}
		
		if(card_pos_buff == 0) {
			return;
		}
		
		SetBuffVale(card_pos_buff);
		
	}
	
	/// <summary>
	/// Looks up the buff and adds its value to one of eight totals. Effect types 1 to 4 are ATK,
	/// DEF, DEX and CON, and other types add nothing. The value is truncated to an integer.
	/// Example: type 1, percent, value 15 adds 15 to total_buff_percent_ATK, which is +15% ATK.
	/// </summary>
	private void SetBuffVale(int buffId) {
		int effectType	= CTables.buffTables[buffId].Effect_type;
		int effectValue	= (int)CTables.buffTables[buffId].Effect_value;
		// Any positive value type counts as a percent buff, and zero or less counts as flat.
		bool isPercent	= CTables.buffTables[buffId].Effect_value_type > 0 ? true : false;
		
		if(isPercent) {
			switch(effectType)
			{
			case 1:
				total_buff_percent_ATK	+= effectValue;
				break;
			case 2:
				total_buff_percent_DEF	+= effectValue;
				break;
			case 3:
				total_buff_percent_DEX	+= effectValue;
				break;
			case 4:
				total_buff_percent_CON	+= effectValue;
				break;
			}
			
		} else {
			switch(effectType)
			{
			case 1:
				total_buff_value_ATK	+= effectValue;
				break;
			case 2:
				total_buff_value_DEF	+= effectValue;
				break;
			case 3:
				total_buff_value_DEX	+= effectValue;
				break;
			case 4:
				total_buff_value_CON	+= effectValue;
				break;
			}
		}	
	}
	
	
	/// <summary>
	/// Read-only here. It turns true only inside InitCardPosition.
	/// </summary>
	public bool IsInitCardPos {
		get {
			return isInitCardPos;
		}
	}
	
	public bool IsMyAttack {
		get {
			return isMyAttack;
		}
		set {
			isMyAttack	= value;
		}
	}
	
	/// <summary>
	/// While true, Update runs BattleCommon's attack calculation and processing each frame.
	/// </summary>
	public bool IsMyTurnAttack {
		get {
			return isMyTurnAttack;
		}
		set {
			isMyTurnAttack	= value;
		}
	}
	

}
