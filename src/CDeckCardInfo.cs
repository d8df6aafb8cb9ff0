/*
 * Drives an in-battle deck info panel for either the player's deck or the enemy's, depending on
 * whether the object is named "MyCardInfo". Start disables both info buttons when battle view is
 * off, rebuilds the selected card positions in PvP or sparring, and then InitCardData builds a
 * hidden card UI for each used slot. Clicking the button toggles the panel, pausing game time
 * while it is open and filling the HP sliders from the deck manager's battle stats. While the
 * panel is open, Update animates a wave overlay sized to each card's missing HP. On the player's
 * panel, holding a stat button shows that stat for each card.
 */
using UnityEngine;
using System.Collections.Generic;

public class CDeckCardInfo : MonoBehaviour {
	public UIImageButton BtnInfo;
	public UIImageButton EnemyBtnInfo;
	public GameObject DeckInfo;
	public UILabel UserName;
	public CGenerateCard[] generateCards;
	public CBattleCommon BattleCommon;
	public CStatLabelMng CardInfoLabels;
	public UIEventListener[] StatusButtons;
	public CBuffPanelControl BuffPanels;
	public GameObject DeckMng;
	
	private CMonsterDeckMng MonsterDeckMng;
	private CMyDeckMng MyDeckMng;
	private bool isMyDeck;
	private float tmpRectX;
	
	/// <summary>
	/// Scale reused for every wave overlay; only y changes, from 0 at full HP up to Y_LENGTH at
	/// zero HP.
	/// </summary>
	private Vector3 CARD_SCALE = new Vector3(300, 400, 1f);
	/// <summary>
	/// UV window into the wave texture; x scrolls to animate the wave, while y and height crop the
	/// texture to the missing-HP part.
	/// </summary>
	private Rect uvRect = new Rect(0f, 0f, 0.1f, 1f);
	private readonly float Y_LENGTH = 400;
	private readonly float UV_X_SPEED = 0.2f;
	/// <summary>
	/// Static, so every instance shares one open flag; InitCardData resets it to false.
	/// </summary>
	public static bool isOpenInfo = false;
	
	void Start() {
		// When battle view is off, both info buttons swap to their disabled sprite and are
		// disabled, which makes OnClickDeckCardInfo ignore their clicks.
		if (!CGlobalvariable.isBattleViewEnable) {
			if (BtnInfo.GetComponentInChildren<UISprite>().spriteName == "game_mycard_off") {
				BtnInfo.GetComponentInChildren<UISprite>().spriteName = "game_mycard_d";
			} else if (BtnInfo.GetComponentInChildren<UISprite>().spriteName == "opponent_deck_on") {
				BtnInfo.GetComponentInChildren<UISprite>().spriteName = "opponent_deck_d";
			}
			
			BtnInfo.enabled = false;;	
		
			if (EnemyBtnInfo.GetComponentInChildren<UISprite>().spriteName == "game_mycard_off") {
				EnemyBtnInfo.GetComponentInChildren<UISprite>().spriteName = "game_mycard_d";
			} else if (EnemyBtnInfo.GetComponentInChildren<UISprite>().spriteName == "opponent_deck_on") {
				EnemyBtnInfo.GetComponentInChildren<UISprite>().spriteName = "opponent_deck_d";
			}
			EnemyBtnInfo.enabled = false;;	
		}
		
		// In PvP or sparring, SelectCardPosition is rebuilt from the combat card panel and keeps
		// only the slots whose card id is in the user's own card data.
		if (CUtil.IsPvpOrSparingMode()) {
			CUserData.Instance.SelectCardPosition.Clear();
			
			for (int pos = 0; pos < CCardPanelData.MAX_CARD; ++pos) {
				int cardUniqueId = CCardCombatMenu.GetListCardPanel().GetCardData(pos);
				
				if (CUserData.Instance.aryCardData.ContainsKey(cardUniqueId)) {
					CUserData.Instance.SelectCardPosition.Add(pos);
				}
			}
		}
		
		InitCardData();
	}
	
	void Update() {
		if (isOpenInfo) {
			HpUvAnimation();
		}
	}
	
	/// <summary>
	/// Attached only on the player's panel. Pressing a stat button shows that stat for each card,
	/// and pressing the buff button clears the labels and shows the buff panel. Releasing any
	/// button hides the buffs and clears the labels.
	/// </summary>
	void OnPressStatus(GameObject go, bool isPress) {
		if (isPress) {
			switch (go.name) {
				case "BtnAtk":	
					CardInfoLabels.ShowDeckInfoStat(CStatLabelMng.STAT_LABEL.ATK);
					break;
					
				case "BtnDef":
					CardInfoLabels.ShowDeckInfoStat(CStatLabelMng.STAT_LABEL.DEF);
					break;
					
				case "BtnDex":
					CardInfoLabels.ShowDeckInfoStat(CStatLabelMng.STAT_LABEL.DEX);
					break;
					
				case "BtnCon":
					CardInfoLabels.ShowDeckInfoStat(CStatLabelMng.STAT_LABEL.CON);
					break;

				case "BtnHp":
					CardInfoLabels.ShowDeckInfoStat(CStatLabelMng.STAT_LABEL.HP);
					break;
					
				case "BtnZBuff":
					CardInfoLabels.InitStatLabels();
					BuffPanels.IsShowBuffState = true;
					BuffPanels.gameObject.SetActiveRecursively(true);
					break;
			}
		} else {
			BuffPanels.IsShowBuffState = false;
			CardInfoLabels.InitStatLabels();
		}
	}
	
	/// <summary>
	/// Ignores clicks from a disabled button, clicks after the battle is won or lost, and clicks
	/// while the shared flag is set but this panel is inactive, because the flag is static and
	/// another instance may have set it.
	/// </summary>
	void OnClickDeckCardInfo(GameObject go) {		
		if (go.GetComponent<UIImageButton>().enabled == false) {
			return;
		}
		
		if (BattleCommon.IsLose || BattleCommon.IsWinner) {
			return;
		}
		
		if (isOpenInfo && !DeckInfo.gameObject.active) {
			return;
		}
		
		isOpenInfo = !isOpenInfo;
		
		if (isOpenInfo) {
			// Opening freezes game time. Closing restores BATTLE_SPEED, unless the item window is
			// open, in which case time stays paused.
			Time.timeScale = 0;
			// Moves the enemy button's target behind while the panel is open and back in front
			// when it closes.
			EnemyBtnInfo.target.depth = -1;
		} else {
			EnemyBtnInfo.target.depth = 1;
			
			if (BuffPanels != null) {
				BuffPanels.IsShowBuffState = false;	
			}
			
			if (!CUserItem.isOpenItems) {
				Time.timeScale = CGlobalvariable.BATTLE_SPEED;
			}
		}
		
		if (isOpenInfo) {
			if (!isMyDeck) {
				foreach (KeyValuePair<int, CBattleStat> item in MonsterDeckMng.monsterBattleStat) {
					// The slider shows HP as a fraction of max HP, so 30 of 120 gives 0.25; cards
					// at zero HP are made invisible.
					generateCards[item.Key].SliderHp.sliderValue = item.Value.HP / item.Value.MAXHP;
					
					if (item.Value.HP == 0) {
						generateCards[item.Key].SetInvisibleCard(true);
					}
				}
			} else {
				foreach (KeyValuePair<int, CBattleStat> item in MyDeckMng.myBattleStat) {
					generateCards[item.Key].SliderHp.sliderValue = item.Value.HP / item.Value.MAXHP;
					
					if (item.Value.HP == 0) {
						generateCards[item.Key].SetInvisibleCard(true);
					}
				}	
			}
		}
		
		// Shows or hides the panel and all of its children to match the new state.
		DeckInfo.SetActiveRecursively(isOpenInfo);
	}
	
	/// <summary>
	/// Runs every frame while the panel is open. Cards at full HP, at zero HP, or with no stats
	/// entry have their wave hidden. A damaged card's wave is scaled to the missing-HP height and
	/// its texture cropped to match; for example, 60 of 100 HP gives value 0.6, scale y 160, uv y
	/// 0.599 and height 0.4001.
	/// </summary>
	private void HpUvAnimation() {
		tmpRectX = uvRect.x;
		
		for (int i = 0; i < generateCards.Length; ++i) {
			if (!isMyDeck) {
				if (generateCards[i] == null) {
					continue;
				}
				
				if (!MonsterDeckMng.monsterBattleStat.ContainsKey(i)) {
					continue;
				}

				if (MonsterDeckMng.monsterBattleStat[i].HP == MonsterDeckMng.monsterBattleStat[i].MAXHP ||
				    (int)MonsterDeckMng.monsterBattleStat[i].HP == 0) {
					if(generateCards[i].WaveHp.enabled) {
						generateCards[i].WaveHp.enabled = false;
					}
					continue;
				}
			} else {
				if (generateCards[i] == null) {
					continue;
				}
				
				if (!MyDeckMng.myBattleStat.ContainsKey(i)) {
					continue;
				}

				if (MyDeckMng.myBattleStat[i].HP == MyDeckMng.myBattleStat[i].MAXHP ||
				    (int)MyDeckMng.myBattleStat[i].HP == 0) {
					if(generateCards[i].WaveHp.enabled) {
						generateCards[i].WaveHp.enabled = false;
					}
					continue;
				}
			}
			
			if (!generateCards[i].WaveHp.enabled) {
				generateCards[i].WaveHp.enabled = true;
			}
			
			float value = 0;
			if (!isMyDeck) {
				value = MonsterDeckMng.monsterBattleStat[i].HP / MonsterDeckMng.monsterBattleStat[i].MAXHP;
			} else {
				value = MyDeckMng.myBattleStat[i].HP / MyDeckMng.myBattleStat[i].MAXHP;
			}
			
			float scale = (Y_LENGTH - (value * Y_LENGTH));
			CARD_SCALE.y = scale;
			generateCards[i].WaveHp.transform.localScale = CARD_SCALE;
			
			uvRect.y = value - 0.001f;
			uvRect.height = 1f - value + 0.0001f;
			
			// Every card gets the same x, tmpRectX plus 0.0032, which is captured before the loop,
			// so the wave scrolls by 0.0032 once per frame and not once per card.
			uvRect.x = tmpRectX + 0.016f * UV_X_SPEED;
			generateCards[i].WaveHp.uvRect = uvRect;
		}
	}
	
	/**
	 * 카드 ui generate
	 */
	private void InitCardData() {
		// The object's name picks the side: "MyCardInfo" uses CMyDeckMng and hooks up the stat
		// buttons, and any other name uses CMonsterDeckMng.
		if (transform.name.Equals("MyCardInfo")) {
			for (int index = 0; index < StatusButtons.Length; ++index) {
				StatusButtons[index].onPress += OnPressStatus;
			}

			MyDeckMng = DeckMng.GetComponent<CMyDeckMng>();
			isMyDeck = true;
		} else {
			MonsterDeckMng = DeckMng.GetComponent<CMonsterDeckMng>();
			isMyDeck = false;
		}
		
		isOpenInfo = false;
		
		if (!isMyDeck) {
			UserName.text = string.Format("{0}{1}",
				CGlobalvariable.EnemyName,
				Localization.instance.Get("pvp_enemy_name"));
			
			BtnInfo.gameObject.SetActiveRecursively(CUtil.IsPvpOrSparingMode());
			
			// Enemy slots that have card data get a card UI that stays hidden until the panel
			// opens, and null slots have their card object destroyed; generateCards needs an entry
			// for every pvpCardData index.
			for (int cardIndex = 0; cardIndex < CGlobalvariable.pvpCardData.Count; ++cardIndex) {
				if (CGlobalvariable.pvpCardData[cardIndex] != null) {
					generateCards[cardIndex].GenerateNonInvenCard(CGlobalvariable.pvpCardData[cardIndex]);
					generateCards[cardIndex].gameObject.SetActiveRecursively(false);
				} else {
					DestroyObject(generateCards[cardIndex].gameObject);
				}
			}
		} else {
			UserName.text = Localization.instance.Get("battle_mydeck_info");
			
			// A player slot gets a card only if it has a nonzero id, is listed in
			// SelectCardPosition, and, in PvP or sparring, belongs to the user's own cards;
			// otherwise the slot's object is destroyed.
			for (int pos = 0; pos < CCardPanelData.MAX_CARD; ++pos) {
				int cardUniqueId = CCardCombatMenu.GetListCardPanel().GetCardData(pos);
				
				bool isPvpMyData = false;
				
				if (CUtil.IsPvpOrSparingMode()) {
					if (!CUserData.Instance.aryCardData.ContainsKey(cardUniqueId)) {
						isPvpMyData = true;
					}
				}
				
				if (cardUniqueId != 0 && !isPvpMyData) {
					if (CUserData.Instance.SelectCardPosition.Contains(pos)) {
						CCardData cardData = null;
						
						// Falls back to friend card data when the id is not one of the user's own,
						// so outside PvP a selected id missing from aryCardData must be present in
						// aryFriendCardData.
						if (CUserData.Instance.aryCardData.ContainsKey(cardUniqueId)) {
							cardData = CUserData.Instance.aryCardData[cardUniqueId];
						} else {
							cardData = CUserData.Instance.aryFriendCardData[cardUniqueId];
						}
						generateCards[pos].GenerateNonInvenCard(cardData);
						generateCards[pos].gameObject.SetActiveRecursively(false);
					} else {
						DestroyObject(generateCards[pos].gameObject);
					}
				} else {
					DestroyObject(generateCards[pos].gameObject);
				}
			}
		}
	}
}
