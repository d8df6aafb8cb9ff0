/*
 * Drives the battle item-use flow for one selection panel. ShowButton reveals the target buttons a
 * skill can hit. UsingUserItem checks the cost, marks the target grid and applies effect values,
 * then sends a use-item packet; for tutorial and test runs it marks success at once. Each frame,
 * Update polls: after success, ShowUserItem charges the cost and queues the targets,
 * CheckUsingItemProcess launches one trail at a time, and CheckTraceDefeat shows hit labels and
 * frees the slot. The static usingItemCnt and isSuccessItemPacket are shared by every instance, so
 * a panel compares its name with useObjectName to claim the result.
 */
using System;
using UnityEngine;

public class CItemSelectButton : MonoBehaviour
{
	/// <summary>
	/// Number of queued item trails not yet finished, summed across all panels. It rises per queued
	/// target in ShowUserItem and falls when a trail completes or an unlaunched slot is discarded.
	/// </summary>
	public static int usingItemCnt = 0;
	public CBattleCommon BattleCommon;
	public CUserItem UserItem;
	public CMyDeckMng MyDeckMng;
	public CMonsterDeckMng MonsterDeckMng;
	public UISprite NonSelected;
	public CDefeatMng DefeatMng;
	public UISprite AllSelectBtn;
	public UIImageButton UsingItemBtn;
	
	public UIEventListener[] uiEventListener;
	private int selSkillId = 0;
	private int selTarget = 0;
	private int itemRealNumber = 0;
	private bool isActionItem = false;
	private bool isChoiceObject = false;
	private bool isLackofMoney = false;
	private bool isLackofTear = false;
	private float delayProcess = 0.0f;
	
	/// <summary>
	/// Nine-cell target grid: a targeted cell holds its own index, others hold -1.
	/// </summary>
	private int[] itemTargetIdx = new int[9]{-1, -1, -1, -1, -1, -1, -1, -1, -1};
	/// <summary>
	/// Up to three queued target indices, -1 meaning empty; each slot position pairs with
	/// trailObject and isDefeatProcess.
	/// </summary>
	private int[] realTargetIdx = new int[3]{-1, -1, -1};
	/// <summary>
	/// Per-slot flag set once the matching trail is far enough along that its hit must be shown.
	/// </summary>
	private bool[] isDefeatProcess = new bool[3];
	private string useObjectName = string.Empty;
	private CGlobalvariable.SKILL_AREA itemSkillArea;
	private GameObject[] trailObject = new GameObject[3];

	/// <summary>
	/// Set on a successful use-item response, or directly for tutorial and test runs; only the
	/// panel whose name matches useObjectName consumes it.
	/// </summary>
	public static bool isSuccessItemPacket = false;
	private bool isCancelItem = false;
	private CBattleMng.EFFECT_TYPE battleEffType;
	private int effectId;
	private float effectValue = 0f;
	private bool isEffectPercent = false;
	
	private readonly float DELAY_PRECESS_LIMIT = 1.0f;

	public enum BUTTON_POS
	{
		ENEMY_POS = 0,
		MY_POS = 1,
	}
	
	// Use this for initialization
	void Start()
	{
		// Reset the shared counter so a fresh scene starts with no queued trails.
		usingItemCnt = 0;
		DisappearButton();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Packet results are handled first so targets queued by ShowUserItem can launch this same
		// frame. Completion is checked before launching, so the next queued trail starts as soon
		// as the previous slot is released.
		CheckLoakofMoneyPopup();
		CheckRecvItemUsePacket();
		CheckTraceDefeat();
		CheckUsingItemProcess();
		
		// A cancel requested through IsCancelItem is applied on the next frame, restoring time
		// scale and hiding the item UI.
		if(isCancelItem == true)
		{
			ResumeIngame();
			isCancelItem = false;
		}
	}
	
	private void CheckUsingItemProcess()
	{
		// Only one trail is in flight at a time; isActionItem stays true until CheckTraceDefeat
		// releases the slot.
		if(isActionItem == true) return;
		
		// Picks the lowest slot with a target but no trail yet; itemRealNumber records it so
		// ShowEffectLabel labels that target.
		for(int idx=0; idx<realTargetIdx.Length; idx++)
		{
			if(realTargetIdx[idx] >= 0 && trailObject[idx] == null)
			{
				isActionItem = true;
				itemRealNumber = idx;
				UsingItemProcess(idx, realTargetIdx[idx]);
				return;
			}
		}
	}
	
	private void UsingItemProcess(int itemCnt, int targetIdx)
	{
		// The grid is cleared and only this target marked, so the hit effect covers just this
		// trail's target. Example: with a column hit marking 0, 3 and 6, slot 1 launches with only
		// cell 3 marked.
		InitTargetIndex();
		itemTargetIdx[targetIdx] = targetIdx;
		// The trail resource comes from the skill's trace_resource_num; trailObject is passed by
		// ref so the call can store the spawned trail in this slot.
		BattleCommon.CreateTrailEffect((CBattleCommon.AFTER_EFFECT_TYPE)CTables.skillTables[selSkillId].trace_resource_num, ref trailObject[itemCnt], targetIdx);
	}
	
	private void CheckTraceDefeat()
	{
		for(int idx=0; idx<trailObject.Length; idx++)
		{
			// A trail counts as arrived once its CBezier SumTime reaches 0.9. The flag then stays
			// set until the slot is released.
			if(trailObject[idx] != null && trailObject[idx].GetComponent<CBezier>() != null && trailObject[idx].GetComponent<CBezier>().SumTime >= 0.9f)
			{
				isDefeatProcess[idx] = true;
			}
			
			if(isDefeatProcess[idx] == true)
			{
				if(battleEffType == CBattleMng.EFFECT_TYPE.DAMAGE)
				{
					// For the airboom hit, the label is shown on the first frame and the slot is
					// held until delayProcess passes DELAY_PRECESS_LIMIT. ResumeIngame sets
					// Time.timeScale to BATTLE_SPEED, and deltaTime is scaled by it. Dividing by
					// BATTLE_SPEED therefore makes the hold about one real second at any battle
					// speed.
					if(CTables.skillTables[selSkillId].hit_resource_name.Equals("airboom"))
					{
						if(delayProcess == 0.0f)
						{
							delayProcess += Time.deltaTime / CGlobalvariable.BATTLE_SPEED;
							ShowEffectLabel();
						}
						else
						{
							delayProcess += Time.deltaTime / CGlobalvariable.BATTLE_SPEED;
							if(delayProcess > DELAY_PRECESS_LIMIT)
							{
								isActionItem = false;
								realTargetIdx[idx] = -1;
								usingItemCnt --;
								isDefeatProcess[idx] = false;
								trailObject[idx] = null;
								delayProcess = 0.0f;
							}
						}
					}
					else
					{
						// Other damage hits show the label and free the slot in the same frame.
						ShowEffectLabel();
						isActionItem = false;
						realTargetIdx[idx] = -1;
						usingItemCnt --;
						isDefeatProcess[idx] = false;
						trailObject[idx] = null;
					}
				}
				else
				{
					// Non-damage effects show a particle and a buff label for each non-negative
					// entry of itemBuffIdx. A negative effectValue is shown as a debuff.
					for(int i=0; i<UserItem.itemBuffIdx.Length; i++)
					{
						if(UserItem.itemBuffIdx[i] > -1)
						{
							bool isBuff = true;
							if(effectValue < 0)
								isBuff = false;
							
							BattleCommon.CreateSkillPaticleEffect(CGlobalvariable.SKILL_AREA.SINGlE_AREA, i, CTables.skillTables[selSkillId].hit_resource_name, battleEffType, isBuff);
							DefeatMng.ShowSingleBuffLable(i, battleEffType, effectValue, isEffectPercent);
						}
					}
					
					isActionItem = false;
					realTargetIdx[idx] = -1;
					usingItemCnt --;
					isDefeatProcess[idx] = false;
					trailObject[idx] = null;
					
					// Cleared here because ShowEffectLabel, which clears it on the damage path, is
					// not called for buffs.
					isChoiceObject = false;
				}
			}
		}
	}
	
	private void CheckLoakofMoneyPopup()
	{
		// Runs after the popup from CheckHaveMoney closes. isLackofTear marks the star popup,
		// whose confirm opens the mini shop in a web view.
		if(isLackofMoney == true && CImagePopup.isVisible == false)
		{
			if(CImagePopup.isConfirmPress == true)
			{
				if(isLackofTear == true)
				{
					// The user id and market name are encrypted with Cryption before going into
					// the query string.
					string url = string.Format(CPatcher.miniShopUrl + "?userid={0}&market={1}", Cryption.EncryptString(CUserData.Instance.userId), Cryption.EncryptString(InAppManager.Instance.GetMarketName()));
					WebMediator.LoadUrl(url);
					WebMediator.SetMargin((int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT, (int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT);
					WebMediator.Show();
					
					isLackofTear = false;
				}
					
				isLackofMoney = false;
			}
			else
			{
				// A declined popup clears both flags so the next attempt starts fresh.
				isLackofMoney = false;
				isLackofTear = false;
			}
		}
	}
	
	private void CheckRecvItemUsePacket()
	{
		// Only the panel whose name UsingUserItem stored in useObjectName handles the shared
		// success flag.
		if(base.name.Equals(useObjectName) == false || base.name.Equals(string.Empty)) return;
		
		// Also waits until CSendPacket has finished its network work.
		if(isSuccessItemPacket == true && CSendPacket.Instance.IsNetProcess == false)
		{
			if(CGlobalvariable.isTutorialUser == false)
			{
				// Deducts the gold price if there is one, otherwise the star price, from the local
				// balances. Tutorial users pay nothing.
				if(UserItem.PayGold > 0)
				{
					CUserData.Instance.preGold -= UserItem.PayGold;
				}
				else
				{
					CUserData.Instance.preStar -= UserItem.PayStar;
				}
			}

			UserItem.UsingItemBtn.normalSprite = "game_item_on";
			UserItem.UsingItemBtn.hoverSprite = "game_item_on";
			UserItem.UsingItemBtn.pressedSprite = "game_item_on";
			UserItem.UsingItemBtn.target.spriteName = "game_item_on";

			ShowUserItem();
			
			// Clearing both stops the cost being charged again on the next frame.
			useObjectName = string.Empty;
			isSuccessItemPacket = false;
		}
	}
	
	public void ShowButton(BUTTON_POS buttonPos, int skillId)
	{
		itemSkillArea = (CGlobalvariable.SKILL_AREA)CTables.skillTables[skillId].Skill_area;
		
		if(buttonPos == BUTTON_POS.ENEMY_POS)
		{
			if(itemSkillArea == CGlobalvariable.SKILL_AREA.ALL_AREA)
			{
				AllSelectBtn.gameObject.active = true;
			}
			else
			{
				// PvP and sparring read enemy cards, other modes read monster objects. In both,
				// only occupied positions with HP above zero get a button.
				if(CUtil.IsPvpOrSparingMode())
				{
					for(int i=0; i<MonsterDeckMng.EnemyCards.Length; i++)
					{
						if(MonsterDeckMng.GetEnenmyTransform(i) != null)
						{
							if(MonsterDeckMng.monsterBattleStat[i].HP > 0)
							{
								uiEventListener[i].gameObject.active = true;
							}
						}
					}
				}
				else
				{
					for(int i=0; i<MonsterDeckMng.monsterObject.Length; i++)
					{
						if(MonsterDeckMng.GetEnenmyTransform(i) != null)
						{
							if(MonsterDeckMng.monsterBattleStat[i].HP > 0)
							{
								uiEventListener[i].gameObject.active = true;
							}
						}
					}
				}
			}	
		}
		else if(buttonPos == BUTTON_POS.MY_POS)
		{
			if(itemSkillArea == CGlobalvariable.SKILL_AREA.ALL_AREA)
			{
				AllSelectBtn.gameObject.active = true;
			}
			else
			{
				// Effect data is read here so damage-type items only offer allies that are alive
				// and below max HP.
				effectId = CTables.skillTables[skillId].Skill_effect.id;
				effectValue = (float)CTables.effectTables[effectId].Effect_value;
				battleEffType = (CBattleMng.EFFECT_TYPE)CTables.effectTables[effectId].Effect_type;
                
				for(int i=0; i<MyDeckMng.MyCards.Length; i++)
				{
					if(battleEffType == CBattleMng.EFFECT_TYPE.DAMAGE)
					{
						if(MyDeckMng.MyCards[i] != null && MyDeckMng.myBattleStat[i].HP > 0 && MyDeckMng.myBattleStat[i].HP != MyDeckMng.myBattleStat[i].MAXHP)
						{
							uiEventListener[i].gameObject.active = true;
						}
					}
					else
					{
						if(MyDeckMng.MyCards[i] != null && MyDeckMng.myBattleStat[i].HP > 0)
						{
							uiEventListener[i].gameObject.active = true;
						}
					}
				}
			}	
		}
		
		// UsingUserItem later reads the skill's effect and area from this id.
		selSkillId = skillId;
		
		if(NonSelected.gameObject.active == false)
		{
			NonSelected.gameObject.active = true;
		}
	}
	
	public void DisappearButton()
	{
		// Drops any pending shared success so it is not consumed after the panel closes.
		isSuccessItemPacket = false;
		
		UserItem.SkillExplainBg.transform.parent.gameObject.SetActiveRecursively(false);
		for(int i=0; i<uiEventListener.Length; i++)
		{
			if(uiEventListener[i].name.Equals("NonSelected") == false)
			{
				uiEventListener[i].gameObject.active = false;
			}
		}
	}
	
	public void ResumeIngame()
	{
		// Moves the item panel off screen, clears the item click state and restores the battle
		// time scale.
		UserItem.transform.localPosition = UserItem.ITEM_INVISIBLE_POSITION;
		NonSelected.gameObject.active = false;
		UserItem.IsClickItem = false;
		UserItem.InitItemButtonImage();
		Time.timeScale = CGlobalvariable.BATTLE_SPEED;
	}
	
	public void UsingUserItem(int selPos)
	{
		// Taps are ignored while a popup or web view is shown. isChoiceObject blocks another
		// choice until the current hit is shown.
		if(CImagePopup.isVisible == true || WebMediator.IsVisible() == true) return;
		
		if(isChoiceObject == true) return;
		
		isChoiceObject = true;
		
		// CheckHaveMoney has already opened the popup; isLackofMoney makes Update react when it
		// closes.
		if(CGlobalvariable.isTutorialUser == false && CheckHaveMoney() == false)
		{
			isChoiceObject = false;
			isLackofMoney = true;
			return;
		}
		
		UserItem.SetInvisibleIcon();
		
		effectId = CTables.skillTables[selSkillId].Skill_effect.id;
		effectValue = (float)CTables.effectTables[effectId].Effect_value;
		battleEffType = (CBattleMng.EFFECT_TYPE)CTables.effectTables[effectId].Effect_type;

		// Order matters. Effect data must be loaded before CalculateItemTarget, which drops dead
		// allies only for damage types. Targets must be marked before CalcuateEffectValue applies
		// values.
		InitTargetIndex();
		InitDefeatHpValue();
		
		selTarget = selPos;
		CalculateItemTarget(selTarget);
		CalcuateEffectValue();
		
		// Tutorial and test modes skip the server and set success directly, so
		// CheckRecvItemUsePacket proceeds on the next frame.
		if(CGlobalvariable.isTutorialUser == false && CGlobalvariable.isBattleTestMode == false)
		{
			isSuccessItemPacket = false;
			CSendPacket.Instance.AddPacketDatas("action", "useitem");
	        CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
	        CSendPacket.Instance.AddPacketDatas("itemid", UserItem.SelectItemId.ToString());
	        CSendPacket.Instance.SendMessage(PacketType.TYPE.USE_ITEM, true);
		}
		else
		{
			isSuccessItemPacket = true;
		}
		
		useObjectName = base.name;
	}
	
	private void ShowUserItem()
	{
		// realTargetIdx is indexed by a local slot counter, so an item can queue at most three
		// trails.
		for(int i=0; i<realTargetIdx.Length; i++)
		{
			// Slots queued but never launched are subtracted from the shared counter before the
			// queue is rebuilt.
			if(realTargetIdx[i] >= 0 && trailObject[i] == null) usingItemCnt --;
		}
		isDefeatProcess[0] = isDefeatProcess[1] = isDefeatProcess[2] = false;
		realTargetIdx[0] = realTargetIdx[1] = realTargetIdx[2] = -1;
		int slot = 0;
		
		// All-area and non-damage items queue a single entry with index 4. Damage items queue each
		// marked cell in grid order.
		if(itemSkillArea == CGlobalvariable.SKILL_AREA.ALL_AREA || battleEffType != CBattleMng.EFFECT_TYPE.DAMAGE)
		{
			realTargetIdx[slot++] = 4;
			usingItemCnt ++;
		}
		else
		{
			for(int idx=0; idx<itemTargetIdx.Length; idx++)
			{
				if(itemTargetIdx[idx] >= 0)
				{
					realTargetIdx[slot++] = idx;
					usingItemCnt ++;
				}
			}
		}
		
		UserItem.IsUsingItem = true;
		ResumeIngame();
	}
	
	private bool CheckHaveMoney()
	{
		// Gold is checked first, so an item short on both shows only the gold popup. Only a star
		// shortage sets isLackofTear and offers cancel.
		if(CUserData.Instance.preGold < UserItem.PayGold)
		{
			CImagePopup.ShowPopup("card_pull_gold_err", CImagePopup.POPUP_TYPE.CONFIRM);
			return false;
		}
		else if(CUserData.Instance.preStar < UserItem.PayStar)
		{
			isLackofTear = true;
			CImagePopup.ShowPopup("lackofstar", CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
			return false;
		}
	
		return true;
	}
	
	private void ShowEffectLabel()
	{
		isChoiceObject = false;
		
		CGlobalvariable.SKILL_AREA skillArea;
		
		if(itemSkillArea == CGlobalvariable.SKILL_AREA.ALL_AREA)
		{
			skillArea = CGlobalvariable.SKILL_AREA.ALL_AREA;
		}
		else
		{
			skillArea = CGlobalvariable.SKILL_AREA.SINGlE_AREA;
		}

		// The panel name selects the side: EnemySelected shows damage labels, any other name shows
		// HP-plus labels.
		if(base.name.Equals("EnemySelected"))
		{
			BattleCommon.CreatePaticleEffect(skillArea, itemTargetIdx, CTables.skillTables[selSkillId].hit_resource_name, (CBattleMng.EFFECT_TYPE)CTables.skillTables[selSkillId].Skill_effect.Effect_type, false, true);
			
			if(skillArea == CGlobalvariable.SKILL_AREA.ALL_AREA)
			{
				DefeatMng.ShowDamageLabel(true);
			}
			else
			{
				DefeatMng.ShowSingleDamageLabel(realTargetIdx[itemRealNumber], true);
			}
		}
		else
		{
			BattleCommon.CreatePaticleEffect(skillArea, itemTargetIdx, CTables.skillTables[selSkillId].hit_resource_name, (CBattleMng.EFFECT_TYPE)CTables.skillTables[selSkillId].Skill_effect.Effect_type, true, true);
			
			if(skillArea == CGlobalvariable.SKILL_AREA.ALL_AREA)
			{
				DefeatMng.ShowHpPlusLabel(true);
			}
			else
			{
				DefeatMng.ShowSingleHpPlusLabel(realTargetIdx[itemRealNumber], true);
			}
		}
	}
	
	private void CalcuateEffectValue()
	{
		// Only marked cells that hold a card on this panel's side receive values.
		for(int idx=0; idx<itemTargetIdx.Length; idx++)
		{
			if(CheckTargetObject(idx) == false) continue;
			
			if(battleEffType == CBattleMng.EFFECT_TYPE.DAMAGE) 
			{
				// Damage-type items also add HEAL_ITEM_REMAIN_CNT to the heal property's remaining
				// turns.
				UserItem.healProperty[UserItem.currentHealType, idx].remainTurn += CBattleCommon.HEAL_ITEM_REMAIN_CNT;
				HpStatProcess(idx, effectId, effectValue);
			}
			else
			{
				BuffOrDebuffValueProcess(idx, effectId);
			}
		}
	}
	
	private void BuffOrDebuffValueProcess(int idx, int effectId) 
	{
		bool isBuff = false;
		isEffectPercent = false;
		
		if(CTables.effectTables[effectId].Effect_value_type2 == 0)
		{
			isEffectPercent = false;
		}
		else
		{
			isEffectPercent = true;
		}
		
		// This local is what gets passed on; the effectValue field keeps the value UsingUserItem
		// loaded.
		float effectValue = (float)CTables.effectTables[effectId].Effect_value;
		
		// Buff or debuff follows side and turn. On my attack turn, enemy targets get a debuff and
		// allies a buff; on the other turn this flips.
		if(base.name.Equals("EnemySelected"))
		{
			if(MyDeckMng.IsMyTurnAttack)
			{
				isBuff = false;
			}
			else
			{
				isBuff = true;
			}
		}
		else
		{
			if(MyDeckMng.IsMyTurnAttack)
			{
				isBuff = true;
			}
			else
			{
				isBuff = false;
			}
		}
		
		BattleCommon.InsertBuffOrDebuffValue(isBuff, idx, effectValue, isEffectPercent, true, effectId);
	}
	
	private void HpStatProcess(int idx, int effectId, float effectValue)
	{	
		bool isPercent = false;
		if(CTables.effectTables[effectId].Effect_value_type2 != 0)
		{
			isPercent = true;
		}
		
		if(base.name.Equals("EnemySelected"))
		{
			float value = 0;
			if(isPercent == true)
			{
                // Percent damage is MAXHP × |value| / 100, plus one, then truncated. Example:
                // MAXHP 250 and value -10 give 25 + 1 = 26 in itemDefeat.
                value = MonsterDeckMng.monsterBattleStat[idx].MAXHP * Mathf.Abs(effectValue) * 0.01f;
				value++;
			}
			else
			{
				value = Mathf.Abs(effectValue);
			}
			
			UserItem.itemDefeat[idx] = (int)value;
		}
		else
		{
			float value = 0;
			if(isPercent == true)
			{
                // An ally percent value uses its absolute size with no extra point; a flat value
                // keeps its sign. Example: MAXHP 300 and 20 give 60.
                value = MyDeckMng.myBattleStat[idx].MAXHP * Mathf.Abs(effectValue) * 0.01f;
			}
			else
			{
				value = effectValue;
			}

			UserItem.healProperty[UserItem.currentHealType, idx].hpValue += value;
			UserItem.itemHpPlus[idx] = (int)value;
		}
	}
	
	private bool CheckTargetObject(int idx)
	{
		// Skips unmarked cells and empty card positions; a panel with any other name passes once
		// the cell is marked.
		if(itemTargetIdx[idx] < 0) return false;
		
		if(base.name.Equals("MyCardSelected"))
		{
			if(MyDeckMng.MyCards[idx] == null) return false;
		}
		else if(base.name.Equals("EnemySelected"))
		{
			if(CUtil.IsPvpOrSparingMode())
			{
				if(MonsterDeckMng.EnemyCards[idx] == null) return false;
			}
			else
			{
				if(MonsterDeckMng.monsterObject[idx] == null) return false;
			}
		}
		
		return true;
	}
	
	private void CalculateItemTarget(int selPos)
	{
		CGlobalvariable.SKILL_AREA skillArea;
		
		// A visible all-select button forces all-area targeting whatever the skill's own area.
		if(AllSelectBtn.gameObject.active)
		{
			skillArea = CGlobalvariable.SKILL_AREA.ALL_AREA;
		}
		else
		{
			skillArea = (CGlobalvariable.SKILL_AREA)CTables.skillTables[selSkillId].Skill_area;
		}
		
		switch(skillArea)
		{
			case CGlobalvariable.SKILL_AREA.SINGlE_AREA:
				itemTargetIdx[selPos] = selPos;
				break;
			case CGlobalvariable.SKILL_AREA.ROW_AREA:
				// Rows are cells 0-2, 3-5 and 6-8. Example: selPos 4 marks 3, 4 and 5.
				if(selPos < 3)
				{
					itemTargetIdx[0] = 0;
					itemTargetIdx[1] = 1;
					itemTargetIdx[2] = 2;
				}
				else if(selPos < 6)
				{
					itemTargetIdx[3] = 3;
					itemTargetIdx[4] = 4;
					itemTargetIdx[5] = 5;
				}
				else
				{
					itemTargetIdx[6] = 6;
					itemTargetIdx[7] = 7;
					itemTargetIdx[8] = 8;
				}
				break;
			case CGlobalvariable.SKILL_AREA.COL_AREA :
				// Columns are {0,3,6}, {1,4,7} and {2,5,8}. Outside PvP and sparring, enemy cells
				// 6-8 are never marked. Example: selPos 7 then marks only 1 and 4.
				if(base.name.Equals("EnemySelected"))
				{
					if(CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.PVP_MODE || CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SPARING_MODE)
					{
						if(selPos == 0 || selPos == 3 || selPos == 6)
						{
							itemTargetIdx[0] = 0;
							itemTargetIdx[3] = 3;
							itemTargetIdx[6] = 6;
						}
						else if(selPos == 1 || selPos == 4 || selPos == 7)
						{
							itemTargetIdx[1] = 1;
							itemTargetIdx[4] = 4;
							itemTargetIdx[7] = 7;
						}
						else
						{
							itemTargetIdx[2] = 2;
							itemTargetIdx[5] = 5;
							itemTargetIdx[8] = 8;
						}
					}
					else
					{
						if(selPos == 0 || selPos == 3 || selPos == 6)
						{
							itemTargetIdx[0] = 0;
							itemTargetIdx[3] = 3;
						}
						else if(selPos == 1 || selPos == 4 || selPos == 7)
						{
							itemTargetIdx[1] = 1;
							itemTargetIdx[4] = 4;
						}
						else
						{
							itemTargetIdx[2] = 2;
							itemTargetIdx[5] = 5;
						}
					}
					
				}
				else
				{
					if(selPos == 0 || selPos == 3 || selPos == 6)
					{
						itemTargetIdx[0] = 0;
						itemTargetIdx[3] = 3;
						itemTargetIdx[6] = 6;
					}
					else if(selPos == 1 || selPos == 4 || selPos == 7)
					{
						itemTargetIdx[1] = 1;
						itemTargetIdx[4] = 4;
						itemTargetIdx[7] = 7;
					}
					else
					{
						itemTargetIdx[2] = 2;
						itemTargetIdx[5] = 5;
						itemTargetIdx[8] = 8;
					}
				}
				break;
			case CGlobalvariable.SKILL_AREA.ALL_AREA :
				for(int i=0; i<itemTargetIdx.Length; i++)
				{
					if(base.name.Equals("EnemySelected"))
					{
						if(CGlobalvariable.battleType != CGlobalvariable.BATTLE_TYPE.PVP_MODE && CGlobalvariable.battleType != CGlobalvariable.BATTLE_TYPE.SPARING_MODE)
						{
							if(i==6 || i==7 || i==8)
							{
								continue;
							}
							else
							{
								itemTargetIdx[i] = i;
							}
						}
						else
						{
							itemTargetIdx[i] = i;
						}
					}
					else
					{
						itemTargetIdx[i] = i;
					}
				}
				break;
		}
		
		// For allies, cards with HP at or below zero are unmarked when the effect is damage type.
		// ContainsKey skips positions without a stat entry.
		if(base.name.Equals("EnemySelected") == false)
		{
			for(int idx=0; idx<itemTargetIdx.Length; idx++)
			{
                if (itemTargetIdx[idx] < 0) continue;

                if (MyDeckMng.myBattleStat.ContainsKey(idx) && battleEffType == CBattleMng.EFFECT_TYPE.DAMAGE && MyDeckMng.myBattleStat[idx].HP <= 0)
                {
    				itemTargetIdx[idx] = -1;
                }
			}
		}
	}
	
	private void InitDefeatHpValue()
	{
		// Clears per-target results from the previous item. The loop length comes from itemDefeat,
		// so the other three arrays must be at least that long.
		for(int idx=0; idx<UserItem.itemDefeat.Length; idx++)
		{
			UserItem.itemDefeat[idx] = 0;
			UserItem.itemHpPlus[idx] = 0;
			UserItem.itemBuffIdx[idx] = -1;
			DefeatMng.buffTargetIdx[idx] = -1;
		}
	}
	
	private void InitTargetIndex()
	{
		for(int idx=0; idx<itemTargetIdx.Length; idx++)
		{
			itemTargetIdx[idx] = -1;
		}
	}
	
	/// <summary>
	/// Outside code sets this to request a cancel; Update applies it on its next frame and clears
	/// it.
	/// </summary>
	public bool IsCancelItem
	{
		set
		{
			this.isCancelItem = value;
		}
		
		get 
		{
			return isCancelItem;
		}
	}
}
