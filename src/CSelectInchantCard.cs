/*
 * Runs the card-enchant screen, where the player places a destination card and then a material
 * card from the inventory list, confirms, and watches an animated success or failure sequence.
 * Update works as a state machine. A pending result flag takes priority. While isEnchantEffect is
 * set, the effect phases run in order: MOVING_CARD, SCREEN_EFFECT, RESULT_SCREEN, INIT_ENCHANT.
 * Otherwise the selection state advances NONE → DEST_SEL → MAT_SEL from the id that CItemManager
 * publishes in selCenterCardID, and clicking a placed card steps it back. The static flags are how
 * a send in StartShowEchantEffect becomes a result read in Update.
 */
using UnityEngine;
using System;
using System.Collections;

public class CSelectInchantCard : MonoBehaviour
{
	/// <summary>
	/// Animation phases; each phase handler sets the next one, so the order here matches the order
	/// they play.
	/// </summary>
	private enum ENCHANT_EFFECT { MOVING_CARD, SCREEN_EFFECT, RESULT_SCREEN, INIT_ENCHANT }
	public enum ENCHANT_TYPE { NONE, DEST_SEL, MAT_SEL }
	private enum ENCHANT_RESULT { SUCCESS, BIG_FAIL }
	private enum CARD_STAT { ATK, DEF, DEX, CON }
	
	public ENCHANT_TYPE enchantType = ENCHANT_TYPE.NONE;
	private ENCHANT_EFFECT enchantEffect = ENCHANT_EFFECT.MOVING_CARD;
	private ENCHANT_RESULT enchantResult = ENCHANT_RESULT.SUCCESS;
	
	public CCreateInvenCardMag createInvenCardMag;
	public CItemManager	Items;

	public GameObject DestInchantCard;
	public GameObject MatInchantCard;
	
	public GameObject DestBlankCard;
	public GameObject MatBlankCard;
	
	public UISprite MatArrowEmpty;
	public UISprite MatArrowFill;
		
	public UILabel EnchantGold;
	
	public UIImageButton  BtnInchant;
	
	public UISprite LightAnimationSprite;
	
	public UISprite BlackBg;
	public UISprite Center_ResultTxt;
	
	public GameObject EnchantSuccessEff;
	public GameObject EnchantBigFialEff;
	
	public CSuccessPopup EnchantSuccessPopup;
	public UISprite FailBroken; 
	
	public GameObject UserGrowthDisplay;
	
	
	private CMovingEnchantCard DestMovingECard;
	private CMovingEnchantCard MatMovingECard;
	
	private CGenerateCard destGenerateCard;
	private CGenerateCard matGenerateCard;
	
	/// <summary>
	/// Last id taken from CItemManager.selCenterCardID; CheckEnchantProcess ignores a pending id
	/// equal to it, so the same card is not placed twice in a row.
	/// </summary>
	public static int selectCardId = 0;
	public int selDestCardId = 0;
	public int selMatCardId = 0;
	
	private int enchantGold = 0;
	
	/// <summary>
	/// Seconds used three ways: the success popup delay, the minimum wait before a failure can be
	/// dismissed, and how long particle effects live.
	/// </summary>
	private readonly float EFFECT_TIME = 2.0f;
	
	/// <summary>
	/// Both arrays are indexed by CARD_STAT; preCardStat is captured before the request and
	/// newCardStat after the result, so the popup can show before and after values.
	/// </summary>
	private int[] preCardStat = new int[4];
	private int[] newCardStat = new int[4];
	
	private Vector3 OriginDestPos = Vector3.zero;
	private Vector3 OriginMatPos = Vector3.zero;
	
	private Vector3 OriginDestScale = Vector3.zero;
	private Vector3 OriginMatScale = Vector3.zero;
	/// <summary>
	/// Set in Start to (0,0,-100); the destination card is snapped here when the result screen
	/// appears.
	/// </summary>
	private Vector3 DestChangePos = Vector3.zero;
	
	private Vector3 MatArrowFillOriginPos = Vector3.zero;
	
	private Vector3 tmpBlackBgPos = Vector3.zero;
	private Vector3 tmpMatPos = Vector3.zero;
	
	/// <summary>
	/// Per-second rates: MOVING_DELTA is the destination card's slide speed in x, DISTANCE_DELTA
	/// shrinks the spiral radius, and ROTATE_DELTA is the spiral's angular speed in radians.
	/// </summary>
	private readonly int MOVING_DELTA = 100;
	private readonly int DISTANCE_DELTA = 100;
	private readonly int ROTATE_DELTA = 20;
	
	public static bool isEnchantEffect = false;
	/// <summary>
	/// Blocks the enchant button from the start of a request until 1.5 s after EnchantInitialize,
	/// so a result cannot be triggered twice.
	/// </summary>
	private bool isDelayClickEvent = false;
	private TweenAlpha TAResultCenterTxt;
	private TweenAlpha TABlackBg;
	
	/// <summary>
	/// Passed to Instantiate without a parent, so these are world-space positions.
	/// </summary>
	private Vector3 PATICLE_SUC_EFF_POS = new Vector3(0.0f, 0.4f, -1.0f);
	private Vector3 PATICLE_FAIL_EFF_POS = new Vector3(0.0f, 0.1f, -1.0f);
	
	private Vector3 leftDestMatArrowPos = Vector3.zero;
	private Vector3 rightDestMatArrowPos = Vector3.zero;
	
	private TrailRenderer trailRenderer;
	
	/// <summary>
	/// Set true when an enchant starts and false in Start and EnchantInitialize.
	/// </summary>
	public static bool isUnvisibleCenterInfo = false;
	
	public static bool isRecvEnchantPacket = false;
	public static bool isSuccessEnchant = false;
	
	private bool isLackofEnchantGold = false;
	
	/// <summary>
	/// Caches the cards' starting transforms so EnchantInitialize can restore them after each
	/// animation.
	/// </summary>
	private void Start()
	{
		isUnvisibleCenterInfo = false;
		OriginDestPos = DestInchantCard.transform.localPosition;
		OriginMatPos = MatInchantCard.transform.localPosition;
		DestChangePos = Vector3.zero;
		DestChangePos.z = -100;
		MatArrowFillOriginPos = MatArrowFill.transform.localPosition;
		OriginDestScale = DestInchantCard.transform.localScale;
		OriginMatScale = MatInchantCard.transform.localScale;
		
		destGenerateCard = DestInchantCard.GetComponent<CGenerateCard>();
		matGenerateCard = MatInchantCard.GetComponent<CGenerateCard>();
		
		DestMovingECard = DestInchantCard.GetComponent<CMovingEnchantCard>();
		MatMovingECard = MatInchantCard.GetComponent<CMovingEnchantCard>();
		
		MatBlankCard.active = false;
		
		trailRenderer = MatInchantCard.GetComponent<TrailRenderer>();
		
		BtnInchant.GetComponent<UIEventListener>().onClick += OnClickEnchantButton;
		
		EnchantGold.text = "0";
		
		isEnchantEffect = false;
		LightAnimationSprite.enabled = false;
		FailBroken.enabled = false;
		MatArrowFill.enabled = false;
		NGUITools.SetActive(BlackBg.gameObject, false);
		NGUITools.SetActive(Center_ResultTxt.gameObject, false);
		TAResultCenterTxt = Center_ResultTxt.GetComponent<TweenAlpha>();
		TABlackBg = BlackBg.gameObject.GetComponent<TweenAlpha>();
	}
	
	/// <summary>
	/// A received result wins over everything else that frame. Selection and gold polling are
	/// skipped for as long as an animation is running.
	/// </summary>
	private void Update()
	{
		if (isRecvEnchantPacket)
		{
			RecvEnchantPacketProcess();
			return;
		}
		
		EnChantEffectProcess();
		
		if (isEnchantEffect){
			return;
		}
		
		// 카드 등록하는 구간
		CheckEnchantProcess();
		
		// EnchantGold값 나타내기
		CheckEnchantGold();
	}
	
	
	/// <summary>
	/// Only acts once the popup has closed. If it was confirmed, it opens the in-app web view with
	/// the encrypted user id and market name. Either way it clears both flags so it fires once.
	/// </summary>
	private void CheckMoney(){
		if(isLackofEnchantGold == true){
			if(CImagePopup.isVisible == false){
				if(CImagePopup.isConfirmPress == true){
					string url = string.Format (CPatcher.miniShopUrl + "?userid={0}&market={1}",
										Cryption.EncryptString(CUserData.Instance.userId), Cryption.EncryptString(InAppManager.Instance.GetMarketName()));
					WebMediator.LoadUrl(url);
					WebMediator.SetMargin((int)CGlobalvariable.WEB_WIDTH,(int)CGlobalvariable.WEB_HEIGHT,(int)CGlobalvariable.WEB_WIDTH,(int)CGlobalvariable.WEB_HEIGHT);
					WebMediator.Show();
					isLackofEnchantGold = false;
					CImagePopup.isConfirmPress = false;
				}
				else{
					isLackofEnchantGold = false;
					CImagePopup.isConfirmPress = false;
				}
			}
		}
	}
	
	private void EnChantEffectProcess()
	{
		if (isEnchantEffect == false) return;

		switch (enchantEffect)
		{
		case ENCHANT_EFFECT.MOVING_CARD:
			EnchantEffectMovingCard();
			break;
			
		case ENCHANT_EFFECT.SCREEN_EFFECT:
			EnchantScreenEffect();
			break;
			
		case ENCHANT_EFFECT.RESULT_SCREEN:
			EnchantResultProcess();
			break;
			
		case ENCHANT_EFFECT.INIT_ENCHANT:
			EnchantInitialize();
			break;
		}
	}
	
	
	/// <summary>
	/// Returns every frame while the success popup is visible, so the reset waits until the player
	/// closes it; the failure path never shows the popup and resets at once.
	/// </summary>
	private void EnchantInitialize(){
		if(EnchantSuccessPopup.isVisible){
			return;
		}
		if(!BtnInchant.gameObject.active){
			BtnInchant.gameObject.SetActiveRecursively(true);
		}
		
		DestMovingECard.isRemoveCard = true;
		MatMovingECard.isRemoveCard = true;
		
		DestMovingECard.InitEnchantCard();
		MatMovingECard.InitEnchantCard();
		
		// Rebuilds the inventory card view, which may have changed after the consumed material
		// card.
		StartCoroutine(createInvenCardMag.DelayCreateCardView());
		
		enchantGold = 0;
		
		LightAnimationSprite.enabled = false;
		LightAnimationSprite.alpha = 1.0f;
		FailBroken.enabled = false;
		
		isEnchantEffect = false;
		
		selectCardId = selMatCardId = selDestCardId = 0;
		MatBlankCard.active = false;
		
		DestInchantCard.transform.localPosition = OriginDestPos;
		MatInchantCard.transform.localPosition = OriginMatPos;
		
		DestInchantCard.transform.localScale = OriginDestScale;
		MatInchantCard.transform.localScale = OriginMatScale;
		
		TAResultCenterTxt.Play(false);
		TABlackBg.Play(false);
		
		trailRenderer.enabled = false;
		
		DestBlankCard.active = true;
				
		enchantType = ENCHANT_TYPE.NONE;
		enchantEffect = ENCHANT_EFFECT.MOVING_CARD;
		
		isUnvisibleCenterInfo = false;
		Items.InitInchantGenerateItem();
		// Invoke looks up the method by name, so renaming DelayClickEventOn breaks the re-enable
		// silently.
		Invoke("DelayClickEventOn", 1.5f);
	}
	
	private void DelayClickEventOn(){
		isDelayClickEvent = false;
	}
	
	/// <summary>
	/// Alpha is compared with exactly 0, so only a fully finished fade-out deactivates the object.
	/// </summary>
	private void OnFinishTweenAlpha(TweenAlpha tween)
	{
		if (tween.alpha == 0.0f) { tween.gameObject.active = false; }
	}
	
	private void EnchantResultProcess()
	{
		switch (enchantResult)
		{
		case ENCHANT_RESULT.SUCCESS:
			ResultSuccessProcess();
			break;
		
		case ENCHANT_RESULT.BIG_FAIL:
			ResultFailProcess();
			break;
		}
	}
	private float delayPopupTime = 0;
	
	/// <summary>
	/// The light sprite fades at 0.5 per second, so from alpha 1 it takes 2 s to vanish. The popup
	/// opens after EFFECT_TIME or on the first touch or click, whichever comes first.
	/// </summary>
	private void ResultSuccessProcess()
	{
		if (LightAnimationSprite.alpha > 0.0f) // 0 ~ 1 값
			LightAnimationSprite.alpha -= (Time.deltaTime * 0.5f);
		else // < 0 일때
			LightAnimationSprite.enabled = false;
		
		
		delayPopupTime += Time.deltaTime;
		
		if(delayPopupTime > ( EFFECT_TIME ) || Input.touchCount > 0 || Input.GetMouseButtonDown(0))
		{
			
			CSoundManager.Instance.PlayOneShot("Card_result");
			EnchantSuccessPopup.ShowSuccessPopup(preCardStat[(int)CARD_STAT.ATK],
												 preCardStat[(int)CARD_STAT.DEF],
												 preCardStat[(int)CARD_STAT.DEX],
												 preCardStat[(int)CARD_STAT.CON],
												 newCardStat[(int)CARD_STAT.ATK],
												 newCardStat[(int)CARD_STAT.DEF],
												 newCardStat[(int)CARD_STAT.DEX],
												 newCardStat[(int)CARD_STAT.CON],
												 CUserData.Instance.aryCardData[this.selDestCardId].Inchant);
			delayPopupTime = 0f;
			enchantEffect = ENCHANT_EFFECT.INIT_ENCHANT;
		}

	}
	
	/// <summary>
	/// Unlike success, failure needs both the full EFFECT_TIME and a tap; a tap earlier than 2 s is
	/// ignored.
	/// </summary>
	private void ResultFailProcess()
	{
		delayPopupTime += Time.deltaTime;
		
		if (delayPopupTime > EFFECT_TIME )
		{
			if(Input.touchCount > 0 || Input.GetMouseButtonDown(0)){
				delayPopupTime = 0;
				enchantEffect = ENCHANT_EFFECT.INIT_ENCHANT;
				tmpBlackBgPos = BlackBg.transform.localPosition;
				// Moves the dark background to z -230 for the reset phase; EnchantScreenEffect
				// sets it back to -67.
				tmpBlackBgPos.z = -230;
				BlackBg.transform.localPosition = tmpBlackBgPos;
			}				
		}
	}
	
	
	
	/// <summary>
	/// Waits while the loading circle is shown, so the animation starts only after the request
	/// finishes.
	/// </summary>
	private void EnchantEffectMovingCard()
	{
		if (CLoadingCircle.Instance.IsShowCircle() == true)			return;
		
		// MatArrowFill is still enabled from MAT_SEL on the first frame, so this block runs once
		// as setup: it hides the arrow and the button and starts the spiral at radius 200.
		if (MatArrowFill.enabled) {
			MatArrowFill.enabled = false;
			if(BtnInchant.gameObject.active){
				BtnInchant.gameObject.SetActiveRecursively(false);
			}
			
			distance = 200.0f;
			tmpMatPos = MatInchantCard.transform.localPosition;
		}
		
		// Slides right at 100 per second until x passes 0, stopping just past the center.
		if (DestInchantCard.transform.localPosition.x <= 0.0f)
			DestInchantCard.transform.localPosition += Vector3.right * Time.deltaTime * MOVING_DELTA;
		
		// The radius falls 100/s and the angle grows 20 rad/s, so going from 200 to -20 takes 2.2
		// s. x = r·cos θ and y = 160 − r·sin θ spiral the card in around (0,160), and that end
		// condition also moves to the next phase.
		if (distance > -20.0f)
		{
			distance -= Time.deltaTime * DISTANCE_DELTA;
			rotAround += Time.deltaTime * ROTATE_DELTA;
		
			tmpMatPos.x = distance * Mathf.Cos(rotAround);
			tmpMatPos.y = -1.0f * distance * Mathf.Sin(rotAround) + 160;
			MatInchantCard.transform.localPosition = tmpMatPos;
		}
		else enchantEffect = ENCHANT_EFFECT.SCREEN_EFFECT;
		
		// Shrinks by 0.4 per second; from scale 1 it reaches 0 in about 2.5 s, so it may still be
		// visible when the spiral ends at 2.2 s.
		if (MatInchantCard.transform.localScale.x > 0.0f)
			MatInchantCard.transform.localScale -= Vector3.one * Time.deltaTime * 0.4f;
	}
	
	/// <summary>
	/// Runs for a single frame. It plays the result effect, places the destination card in the
	/// center, fades in the dark background and the result text, then hands over to RESULT_SCREEN.
	/// </summary>
	private void EnchantScreenEffect()
	{
		switch (enchantResult)
		{
		case ENCHANT_RESULT.SUCCESS:
			EnchantSuccessEffect();
			break;
			
		case ENCHANT_RESULT.BIG_FAIL:
			EnchantBigFailEffect();
			break;
		}
		
		DestInchantCard.transform.localPosition = DestChangePos;
		DestInchantCard.transform.localScale = Vector3.one;
		
		tmpBlackBgPos = BlackBg.transform.localPosition;
		tmpBlackBgPos.z = -67;
		BlackBg.transform.localPosition = tmpBlackBgPos;
		NGUITools.SetActive(BlackBg.gameObject, true);
		NGUITools.SetActive(Center_ResultTxt.gameObject, true);
		
		TAResultCenterTxt.gameObject.active = true;
		TAResultCenterTxt.Play(true);
		TABlackBg.Play(true);
		
		enchantEffect = ENCHANT_EFFECT.RESULT_SCREEN;
	}
	
	private void EnchantSuccessEffect()
	{
		if (!LightAnimationSprite.enabled)
			LightAnimationSprite.enabled = true;
		
		// Refreshes the destination card's icon and its list entry from the updated card data.
		destGenerateCard.ChangeAttIcon(selDestCardId);
		Items.RefreshScrollviewItems(selDestCardId);
		Center_ResultTxt.spriteName = "card_success";
		
		CSoundManager.Instance.PlayOneShot("Success");
		
		GameObject go = (GameObject)Instantiate(EnchantSuccessEff, PATICLE_SUC_EFF_POS, Quaternion.identity);
		StartCoroutine(DelayDestory(go));
	}
	
	private void EnchantBigFailEffect()
	{
		FailBroken.spriteName = "card_bigfail_eff";
		FailBroken.enabled = true;
		Center_ResultTxt.spriteName = "card_fail";
		
		CSoundManager.Instance.PlayOneShot("faield");
		
		GameObject go = (GameObject)Instantiate(EnchantBigFialEff, PATICLE_FAIL_EFF_POS, Quaternion.identity);
		StartCoroutine(DelayDestory(go));
	}
	
	/// <summary>
	/// Spawns the growth display only when the particle's lifetime ends, then removes the particle.
	/// </summary>
	private IEnumerator DelayDestory(GameObject go)
	{
		yield return new WaitForSeconds (EFFECT_TIME);
		
		Instantiate(UserGrowthDisplay);
		
		DestroyObject(go);
	}
	
	/// <summary>
	/// Writes the label only when the value changes. The current text is parsed with
	/// Convert.ToInt32, so it must always hold a number, which is why Start sets it to "0".
	/// </summary>
	private void CheckEnchantGold()
	{
		if (enchantGold != Convert.ToInt32(EnchantGold.text))
			EnchantGold.text = enchantGold.ToString();
	}
	
	
	private void CheckEnchantProcess()
	{
		if (MatArrowFill.enabled)
		{
			// |sin(3t)| swings the arrow between 30 units left and right of its origin, one sweep
			// every π/3 ≈ 1.05 s.
			MatArrowFill.transform.localPosition = Vector3.Lerp(leftDestMatArrowPos, rightDestMatArrowPos, Mathf.Abs(Mathf.Sin(Time.time * 3.0f)));
		}
		
		// Nothing to do if no card is pending, the pending one is already placed, or the list is
		// still being pressed.
		if (CItemManager.selCenterCardID == 0 || selectCardId == CItemManager.selCenterCardID || CItemManager.onpressing)
			return;
			
		selectCardId = CItemManager.selCenterCardID;
		// Taking the id clears it, so each selection is handled once; in MAT_SEL it is taken and
		// then ignored.
		CItemManager.selCenterCardID = 0;
		
		
		switch (enchantType)
		{
		case ENCHANT_TYPE.NONE:			
			destGenerateCard.GenerateCard(selectCardId, false, false);
			
			DestMovingECard.gameObject.SetActiveRecursively(true);
			DestMovingECard.isInsertCard = true;
			
			MatBlankCard.active = true;
			
			CSoundManager.Instance.PlayOneShot("Card_Flip");
			
			selDestCardId = selectCardId;
			enchantType = ENCHANT_TYPE.DEST_SEL;
			
			SettingtInvisibleCard();
			
			tmpMatPos = MatInchantCard.transform.localPosition;
			tmpMatPos.z = -48;
			MatInchantCard.transform.localPosition = tmpMatPos;
			
			CCardData destCard = CUserData.Instance.aryCardData[selDestCardId];
			// Row in the enchant table by grade and next level: grade 2 at enchant 3 gives
			// (2−1)·100 + 3 + 1 = 104.
			int destCardIndex = (destCard.grade - 1) * 100 + destCard.Inchant + 1;
			enchantGold = CTables.cardInchantTables[destCardIndex].Level_price;
			
			MatArrowEmpty.enabled = true;
			MatArrowFill.enabled = false;
			
			break;
			
		case ENCHANT_TYPE.DEST_SEL:			
			MatMovingECard.gameObject.SetActiveRecursively(true);
			matGenerateCard.GenerateCard(selectCardId, false, false);
			MatMovingECard.isInsertCard = true;
			
			CSoundManager.Instance.PlayOneShot("Card_Flip");
			
			selMatCardId = selectCardId;
			
			// Once the material is placed, every list card is hidden, so the only way to change it
			// is to click the placed card.
			SettingAllInvisibleCard();
			
			enchantType = ENCHANT_TYPE.MAT_SEL;
			
			MatArrowEmpty.enabled = false;
			MatArrowFill.enabled = true;
			leftDestMatArrowPos = MatArrowFillOriginPos - Vector3.right * 30;
			rightDestMatArrowPos = MatArrowFillOriginPos + Vector3.right * 30;
			
			break;
			
		case ENCHANT_TYPE.MAT_SEL:
			break;
		}		
	}
	
	public void SettingAllInvisibleCard()
	{
		for (int i=0; i<Items.generateItems.Count; i++){
			if(!Items.generateItems[i].isInvisible){
				Items.generateItems[i].SetInvisibleCard(true);
			}
		}
	}
	
	/// <summary>
	/// Filters the list to valid materials. A card stays visible only if it has the same name and
	/// the same enchant level as the destination, and it must not be locked, be the read card, be a
	/// battle card, be a single card or be the destination itself. Cards with ENCHANT_ONLY_CARDID
	/// are always visible. The third '_' token of the item name is read as the card's array index.
	/// </summary>
	public void SettingtInvisibleCard()
	{
		for(int i=0; i<Items.generateItems.Count; i++)
		{
			int arrayNo = Convert.ToInt32(Items.generateItems[i].name.Split('_')[2]);
			int inchantVal = Convert.ToInt32(Items.generateItems[i].InchanValue.text);
			int destInchantVal = CUserData.Instance.aryCardData[selDestCardId].Inchant;
			int cardId = CUtil.GetCardID(Items.generateItems[i].name);
			if(cardId != CCreateInvenCardMag.ENCHANT_ONLY_CARDID){
				if (!Items.generateItems[i].Name.text.Equals(destGenerateCard.Name.text) 
				    || Items.generateItems[i].Lock.enabled
				    || Items.generateItems[i].uniqueID == CUserData.Instance.readCardId
				    || CUserData.Instance.aryCardData[Items.generateItems[i].uniqueID].IsBattleCard
				    || Items.generateItems[i].IsSingleCard
				    || arrayNo == selDestCardId
				    || inchantVal != destInchantVal)				{
					Items.generateItems[i].SetInvisibleCard(true);
					continue;
				} 
			}
			Items.generateItems[i].SetInvisibleCard(false);
		}
	}
	
	
	/// <summary>
	/// Clicking the placed destination card in any selected state clears both slots. Clicking the
	/// material only in MAT_SEL steps back to DEST_SEL and reapplies the filter.
	/// </summary>
	private void OnClickCard(GameObject go)
	{
		if (isEnchantEffect)			return;
		
		if (go.name.Equals("_DestInchantCard") && enchantType != ENCHANT_TYPE.NONE)
		{
			DestMovingECard.isRemoveCard = true;
			MatMovingECard.isRemoveCard = true;
			MatBlankCard.active = false;
			Items.InitInchantGenerateItem();
			enchantGold = 0;
			selectCardId = 0;
			enchantType = ENCHANT_TYPE.NONE;
			
			CSoundManager.Instance.PlayOneShot("Card_Flip");
		}
		else if (go.name.Equals("_MatInchantCard") && enchantType == ENCHANT_TYPE.MAT_SEL)
		{
			MatMovingECard.isRemoveCard = true;
			SettingtInvisibleCard();
			
			MatArrowEmpty.enabled = true;
			MatArrowFill.enabled = false;
			selectCardId = 0;
			enchantType = ENCHANT_TYPE.DEST_SEL;
			
			CSoundManager.Instance.PlayOneShot("Card_Flip");
		}
	}
	
	private void OnClickEnchantButton(GameObject go)
	{
		// Button presses are dropped during the animation and during the post-reset cooldown.
		if (isEnchantEffect || isDelayClickEvent)		return;

		if (enchantType != ENCHANT_TYPE.MAT_SEL)
		{
			CImagePopup.ShowPopup("enchant_err1", CImagePopup.POPUP_TYPE.CONFIRM);				
			return;
		}
		
		// A cost of 0 skips the gold check.
		if (enchantGold != 0 && enchantGold > CUserData.Instance.preGold)
		{
			CImagePopup.ShowPopup("card_pull_gold_err", CImagePopup.POPUP_TYPE.CONFIRM);
			return;
		}

		StartShowEchantEffect();
	}
	
	/// <summary>
	/// Captures the old stats before the request so the popup can compare them. In battle test mode
	/// the network is skipped and success is forced, which drives the same Update path as a real
	/// result.
	/// </summary>
	private void StartShowEchantEffect()
	{
		isDelayClickEvent = true;
		isUnvisibleCenterInfo = true;
		preCardStat[(int)CARD_STAT.ATK] = CUserData.Instance.aryCardData[selDestCardId].ATK;
		preCardStat[(int)CARD_STAT.DEF] = CUserData.Instance.aryCardData[selDestCardId].DEF;
		preCardStat[(int)CARD_STAT.DEX] = CUserData.Instance.aryCardData[selDestCardId].DEX;
		preCardStat[(int)CARD_STAT.CON] = CUserData.Instance.aryCardData[selDestCardId].CON;
		if(CGlobalvariable.isBattleTestMode){
			isRecvEnchantPacket = true;
			isSuccessEnchant = true;
		}
		else{
			CSendPacket.Instance.AddPacketDatas("action", "cardenchant");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.AddPacketDatas("mainserial", selDestCardId.ToString());
			CSendPacket.Instance.AddPacketDatas("subserial", selMatCardId.ToString());
			CSendPacket.Instance.SendMessage(PacketType.TYPE.CARD_ENCHANT, true);
		}
	}
	
	/// <summary>
	/// Requires aryCardData to already hold the post-enchant stats, since the new values are read
	/// from it here. Setting isEnchantEffect starts the MOVING_CARD phase on the next frame, and
	/// the trail is turned on for the spiral.
	/// </summary>
	private void RecvEnchantPacketProcess()
	{
		if (!isSuccessEnchant)
		{
			enchantResult = ENCHANT_RESULT.BIG_FAIL;
		}
		else
		{
			newCardStat[(int)CARD_STAT.ATK] = CUserData.Instance.aryCardData[selDestCardId].ATK;
			newCardStat[(int)CARD_STAT.DEF] = CUserData.Instance.aryCardData[selDestCardId].DEF;
			newCardStat[(int)CARD_STAT.DEX] = CUserData.Instance.aryCardData[selDestCardId].DEX;
			newCardStat[(int)CARD_STAT.CON] = CUserData.Instance.aryCardData[selDestCardId].CON;
			
			enchantResult = ENCHANT_RESULT.SUCCESS;
		}
		
		CSoundManager.Instance.PlayOneShot("Card_Spin");
		isEnchantEffect = true;
		isRecvEnchantPacket = false;
		
		MatBlankCard.active = false;
		DestBlankCard.active = false;
		
		trailRenderer.enabled = true;
	}
	
	/// <summary>
	/// Spiral radius and angle of the material card; reset only in the first-frame setup of
	/// EnchantEffectMovingCard.
	/// </summary>
	private float distance = 0;
	private float rotAround = 0;
}
