/*
 * Runs a card mixing screen with five slots and a staged mix animation. Each frame, Update first
 * checks whether a mix has started, then takes the card the inventory list handed over through the
 * static CItemManager.selCenterCardID, then advances the animation stage. Each selected card goes
 * into the first free slot, and the gold price is recalculated from the grade mix points of every
 * filled slot. The mix button sends the chosen card ids to the server. Once the static isMixEffect
 * flag is set, the stages run ROTATE, PARTICLE, APPEAR_CARD, RESULT_CARD and back to NONE, and the
 * last step resets all slot state for the next mix.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class CSelectMixCard : MonoBehaviour
{
	/// <summary>
	/// Stages of the mix animation. CheckMixEffect advances them once per frame, and NONE means no
	/// mix is in progress.
	/// </summary>
	public enum MIX_EFFECT
	{
		NONE = 0,		
		ROTATE,
		PARTICLE,
		APPEAR_CARD,
		RESULT_CARD,
	}
	
	/// <summary>
	/// Slot indices 0 to 4. They index selectCardIds, isOpenCard, OriginCardPos and mixCardNames in
	/// the same order.
	/// </summary>
	private enum OPEN_POS{
		FIRST_CARD = 0,
		SECOND_CARD,
		THIRD_CARD,
		FORTH_CARD,
		FIFTH_CARD,
	}
		
	public MIX_EFFECT mixEffect; 
	private OPEN_POS openPos;
	
	public CItemManager Items;
	public CRotateManager RotateMag;
	public UILabel MixGold;
	public CCreateInvenCardMag createInvenCardMag;
	public UIPanel ItemsPanel;
	public UISprite OverCenterCard;
	public CGenerateCard ResultGenerateCard;
	public GameObject ResultCard;
	public GameObject ResultCardForeFace;
	public GameObject ResultCardBackFace;
	public UISprite LightSprite;
	
	private CGenerateCard firstGenerateCard;	
	private CGenerateCard secondGenerateCard;	
	private CGenerateCard thirdGenerateCard;	
	private CGenerateCard forthGenerateCard;	
	private CGenerateCard fifthGenerateCard;
	
	private CMovingMixCard firstMovingMixCard;
	private CMovingMixCard secondMovingMixCard;
	private CMovingMixCard thirdMovingMixCard;
	private CMovingMixCard forthMovingMixCard;
	private CMovingMixCard fifthMovingMixCard;
	
	public GameObject _FirstMixCard;
	public GameObject _SecondMixCard;	
	public GameObject _ThirdMixCard;
	public GameObject _FourthMixCard;
	public GameObject _FifthMixCard;
	
	public GameObject MixEffect_01;
	
	public GameObject MixRareEffect_00;
	public GameObject MixRareEffect_01;
	public GameObject MixRareEffect_02;
	public GameObject MixRareEffect_03;
	
	public UISprite BlackBg;
	
	public TweenAlpha BlinkSprite;
	
	public UIImageButton MixConfirmButton;
	
	public ShakeCamera Anchor_01;
	public ShakeCamera Anchor_02;
	
	public GameObject UserGrowthDisplay;
	
	/// <summary>
	/// Number of filled slots, kept in step with isOpenCard by InsertSelectCard and
	/// RemoveSelectCard and compared with TOTAL_CARD_CNT.
	/// </summary>
	private int openCardCount;
	
	private readonly Vector3 RESULT_CARD_POSITION = new Vector3(0, 0, -100);
	private readonly int TOTAL_CARD_CNT = 5;
	
	/// <summary>
	/// Unique card id held in each slot, with 0 meaning the slot is empty.
	/// </summary>
	public int[] selectCardIds = new int[5];
	private bool[] isOpenCard = new bool[5];
	/// <summary>
	/// OnClickCard compares these with the clicked object's name to find its slot index, so the
	/// order must match the slot order.
	/// </summary>
	private string[] mixCardNames = new string[]{"_FirstMixCard", "_SecondMixCard", "_ThirdMixCard", "_FourthMixCard", "_FifthMixCard"};
	private Vector3[] OriginCardPos = new Vector3[5];
	
	private Vector3 RotateMagPos = Vector3.zero;
	private Vector3 ResultCardPos = Vector3.zero;
	
	/// <summary>
	/// Price of the current selection, recalculated on every insert and remove and compared with
	/// CUserData.Instance.preGold before sending.
	/// </summary>
	private int mixGold;
	
	/// <summary>
	/// Set by the confirm button, which starts the fade-out in ResultProcess.
	/// </summary>
	private bool isEndMixEffect;
	private bool isLackofMixGold;
	/// <summary>
	/// Makes CheckStartMixEffect run only once per mix. ResultProcess clears it.
	/// </summary>
	private bool isOnceMix;
	/// <summary>
	/// Makes the reset block in ResultProcess run only on the first frame of the fade-out.
	/// </summary>
	private bool isResultCode;
	
	private float movingDelta;
	
	/// <summary>
	/// Static, so it can be set from outside this component. While it is true, card selection, slot
	/// clicks and the mix button are all ignored.
	/// </summary>
	public static bool isMixEffect = false;
	/// <summary>
	/// Lets the result card be built only once per APPEAR_CARD stage.
	/// </summary>
	private bool isCreateResultCard;
	/// <summary>
	/// Set when the particle effect is done: at once for normal grades, or after about 2 seconds
	/// for rare ones. It lets APPEAR_CARD fade the light and move on.
	/// </summary>
	private bool isCompleteEffect;
	
	private readonly float FINISH_EFFECT_LIMIT_TIME = 1.5f;
	
	/// <summary>
	/// Set once the mix request is sent, so later presses are ignored while it stays true.
	/// </summary>
	public static bool isCheckMixBtn;
	
	/// <summary>
	/// Reused to build the packet keys cardserial1, cardserial2 and so on without a new string per
	/// key.
	/// </summary>
	private StringBuilder builder = new StringBuilder();
	
	/// <summary>
	/// Caches the slot components and records each slot's start position so InitCardPosition can
	/// restore it. The result card and the confirm button both feed OnClickResult, which tells them
	/// apart by object name.
	/// </summary>
	void Start()
	{		
		firstGenerateCard = _FirstMixCard.GetComponent<CGenerateCard>();
		secondGenerateCard = _SecondMixCard.GetComponent<CGenerateCard>();
		thirdGenerateCard = _ThirdMixCard.GetComponent<CGenerateCard>();
		forthGenerateCard = _FourthMixCard.GetComponent<CGenerateCard>();
		fifthGenerateCard = _FifthMixCard.GetComponent<CGenerateCard>();
		
		firstMovingMixCard = _FirstMixCard.GetComponent<CMovingMixCard>();
		secondMovingMixCard = _SecondMixCard.GetComponent<CMovingMixCard>();
		thirdMovingMixCard = _ThirdMixCard.GetComponent<CMovingMixCard>();
		forthMovingMixCard = _FourthMixCard.GetComponent<CMovingMixCard>();
		fifthMovingMixCard = _FifthMixCard.GetComponent<CMovingMixCard>();
		
		OriginCardPos[0] = firstGenerateCard.transform.localPosition;
		OriginCardPos[1] = secondGenerateCard.transform.localPosition;
		OriginCardPos[2] = thirdGenerateCard.transform.localPosition;
		OriginCardPos[3] = forthGenerateCard.transform.localPosition;
		OriginCardPos[4] = fifthGenerateCard.transform.localPosition;
		
		MixConfirmButton.gameObject.SetActiveRecursively(false);

		RotateMagPos = RotateMag.transform.localPosition;
		
		RotateMagPos.x = RotateMagPos.z = 0;
		
		ResultCardPos = RESULT_CARD_POSITION;
		
		BlinkSprite.gameObject.active = false;
		
		ResultCardForeFace.SetActiveRecursively(false);
		ResultCardBackFace.SetActiveRecursively(false);
		
		ResultCard.active = false;
		
		ResultCard.GetComponent<UIEventListener>().onClick += OnClickResult;
		MixConfirmButton.GetComponent<UIEventListener>().onClick += OnClickResult;
		
		MixGold.text = "0";
	}

	/// <summary>
	/// Skips the whole frame while the loading circle is shown. Because the start check runs first,
	/// a mix that starts this frame already enters the ROTATE stage in the same frame.
	/// </summary>
	void Update()
	{
		if (CLoadingCircle.Instance.IsShowCircle ()) {
			return;
		}
		
		CheckStartMixEffect();
		CheckSelectCardId();
		CheckMixEffect();
	}
	
	private void CheckMoney()
	{
		if(isLackofMixGold && !CImagePopup.isVisible){
			if(CImagePopup.isConfirmPress){
				string url = string.Format(CPatcher.miniShopUrl+"?userid={0}&market={1}", Cryption.EncryptString(CUserData.Instance.userId), Cryption.EncryptString(InAppManager.Instance.GetMarketName()) );
				WebMediator.LoadUrl(url);
				WebMediator.SetMargin((int)CGlobalvariable.WEB_WIDTH,(int)CGlobalvariable.WEB_HEIGHT,(int)CGlobalvariable.WEB_WIDTH,(int)CGlobalvariable.WEB_HEIGHT);
				WebMediator.Show ();
				isLackofMixGold = false;
				CImagePopup.isConfirmPress = false;
			}else{
				isLackofMixGold = false;
				CImagePopup.isConfirmPress = false;
			}
		}
	}
	
	/// <summary>
	/// Removes the material cards from the user's data and zeroes their slot ids. isOpenCard stays
	/// set, so InitCardRotate can later send the slot cards out.
	/// </summary>
	private void CheckStartMixEffect()
	{
		if(isMixEffect && !isOnceMix)
		{
			CSoundManager.Instance.PlayOneShot("Card_Shuffle_00");
			
			MixGold.text = string.Empty;
			
			mixEffect = MIX_EFFECT.ROTATE;
				
			for(int i=0; i<selectCardIds.Length; i++){
				if(selectCardIds[i] != 0){
					CUserData.Instance.RemoveCard(selectCardIds[i]);
					selectCardIds[i] = 0;
				}
			}
			
			isOnceMix = true;
		}
	}
	
	private void CheckMixEffect()
	{	
		switch (mixEffect) {
		case MIX_EFFECT.NONE:
			return;
		case MIX_EFFECT.ROTATE:
			RotateMag.InvisibleObjects();
			ApplyCardPosition();
			break;
		case MIX_EFFECT.PARTICLE:
			ShowMixPaticleEffect();
			break;
		case MIX_EFFECT.APPEAR_CARD:
			ApperaCardProcess();
			break;
		case MIX_EFFECT.RESULT_CARD:
			ResultProcess();
			break;
		}
	}
	
	/// <summary>
	/// Makes the result card bob: movingDelta grows by 5 radians per second and the offset is
	/// sin(delta)*10, one cycle about every 1.26 s. After confirm, the background fades at 2 alpha
	/// per second, about 0.5 s from full.
	/// </summary>
	private void ResultProcess()
	{
		movingDelta += Time.deltaTime * 5.0f;
		ResultCard.transform.localPosition = ResultCardPos + Vector3.up * Mathf.Sin(movingDelta) * 10.0f;
		
		if (isEndMixEffect) {
			
			// Clamped to exactly 0 so the equality test below can succeed.
			BlackBg.alpha -= Time.deltaTime * 2.0f;
			if(BlackBg.alpha < 0)
				BlackBg.alpha = 0;
			
			// One-time reset: clearing isMixEffect and isOnceMix lets the next mix start, and the
			// inventory view is rebuilt without the used cards.
			if (!isResultCode) {
				
				BlackBg.GetComponent<Collider>().enabled = false;
				
			    ResultCardForeFace.SetActiveRecursively(false);
			    ResultCardBackFace.SetActiveRecursively(false);
			         
			    ResultCard.active = false;
			    RotateMag.InitRotatePosition();
				InitCardPosition();
				
				mixGold = 0;
				MixGold.text = mixGold.ToString();
				
				isMixEffect = false;
				isResultCode = true;
				
				movingDelta = 0;
				isOnceMix = false;
				
				StartCoroutine(createInvenCardMag.DelayCreateCardView());
			}
			
			// Restores the background and light alphas so the next APPEAR_CARD starts from full
			// values, then returns to idle.
			if(BlackBg.alpha == 0){
				
				if (BlackBg.enabled) {
					BlackBg.enabled = false;
				}
				
				BlackBg.alpha = 1;
				
				LightSprite.alpha = 1;
				
				isResultCode = false;
					
				isEndMixEffect = false;
						
				mixEffect = MIX_EFFECT.NONE;
						
				Items.InitMixGenerateitem();
			}
		}
	}
	
	/// <summary>
	/// Empties every open slot, tells its moving card to animate out, and sets the filled count to
	/// 0.
	/// </summary>
	private void InitCardRotate()
	{
		openCardCount = 0;
				
		for(int i=0; i<isOpenCard.Length; i++)
		{
		    if (isOpenCard[i]) {
				isOpenCard[i] = false;
						
				selectCardIds[i] = 0;
						
				switch ((OPEN_POS)i) {
		        case OPEN_POS.FIRST_CARD:
					firstMovingMixCard.isRemove = true;
		        	break;
		        case OPEN_POS.SECOND_CARD:
					secondMovingMixCard.isRemove = true;
		        	break;
		        case OPEN_POS.THIRD_CARD:
					thirdMovingMixCard.isRemove = true;
		        	break;
		        case OPEN_POS.FORTH_CARD:
					forthMovingMixCard.isRemove = true;
		        	break;
		 	   case OPEN_POS.FIFTH_CARD:
					fifthMovingMixCard.isRemove = true;
		        	break;
				}
			}			
		}
	}
	
	private void InitCardPosition()
	{
		_FirstMixCard.transform.localPosition = OriginCardPos[0];
		_SecondMixCard.transform.localPosition = OriginCardPos[1];
		_ThirdMixCard.transform.localPosition = OriginCardPos[2];
		_FourthMixCard.transform.localPosition = OriginCardPos[3];
		_FifthMixCard.transform.localPosition = OriginCardPos[4];
	}
	
	/// <summary>
	/// Fades the black background in at 1 alpha per second. Its collider is turned on the first
	/// time, and the result card is shown and built from CUserData.Instance.lastInsertUniqueId.
	/// </summary>
	private void ApperaCardProcess()
	{
		if (!BlackBg.enabled) {
			BlackBg.enabled = true;
		}
		
		BlackBg.alpha += Time.deltaTime;
		
		if(BlackBg.alpha > 1){
			BlackBg.alpha = 1;
		}
		
		if(!isCreateResultCard){
			BlackBg.GetComponent<Collider>().enabled = true;
			if(!ResultCard.active){
				ResultCard.active = true;
				ResultCardForeFace.SetActiveRecursively(true);
			}
			ResultCard.transform.localPosition = RESULT_CARD_POSITION;
			ResultGenerateCard.GenerateCard(CUserData.Instance.lastInsertUniqueId, false, true);
			isCreateResultCard = true;
		}
		
		// The light fades at 1 alpha per second after the effect completes. When it drops below 0,
		// the growth display and confirm button appear and the stage moves on.
		if(isCompleteEffect){
			LightSprite.alpha -= Time.deltaTime;
			if(LightSprite.alpha < 0){
				Instantiate(UserGrowthDisplay);
				MixConfirmButton.gameObject.SetActiveRecursively(true);
				isCreateResultCard = false;
				isCompleteEffect = false;
				mixEffect = MIX_EFFECT.RESULT_CARD;
			}
		}
	}
	
	/// <summary>
	/// Runs for one frame, since it always ends on APPEAR_CARD. It needs lastInsertUniqueId to
	/// exist in aryCardData. Grade below 3 plays the normal effect, removed after 2 s; otherwise
	/// the rare sequence sets isCompleteEffect when it ends.
	/// </summary>
	private void ShowMixPaticleEffect()
	{
		if(CUserData.Instance.aryCardData[CUserData.Instance.lastInsertUniqueId].grade < 3)
		{
			CSoundManager.Instance.PlayOneShot("Card_Shuffle_01");
			
			GameObject go = (GameObject)Instantiate (MixEffect_01); 
			StartCoroutine(DelayDestory(go));
			
			InitCardRotate();
		
			mixEffect = MIX_EFFECT.APPEAR_CARD;
		
			isCompleteEffect = true;
		}
		else
		{
			CSoundManager.Instance.PlayOneShot("GachaRareAniSnd");
			StartCoroutine(ShowRareEffect());
		}
		
		InitCardRotate();
		
		mixEffect = MIX_EFFECT.APPEAR_CARD;
	}
	
	/// <summary>
	/// Plays three bursts 0.5 s, 0.5 s and 1.0 s apart, each with the base effect plus a different
	/// one and a restarted blink. After 2 s it destroys all six objects and reports completion. The
	/// camera shake lasts 1.5 s.
	/// </summary>
	private IEnumerator ShowRareEffect()
	{	
		Anchor_01.StartShake(1.5f);
		Anchor_02.StartShake(1.5f);
		
		BlinkSprite.gameObject.active = true;
		BlinkSprite.Play(true);
		
		GameObject go0 = (GameObject)Instantiate(MixRareEffect_00);
		GameObject go1 = (GameObject)Instantiate(MixRareEffect_01);
		
		yield return new WaitForSeconds(0.5f);
		
		BlinkSprite.Reset();
		BlinkSprite.Play(true);
		
		GameObject go2 = (GameObject)Instantiate(MixRareEffect_00);
		GameObject go3 = (GameObject)Instantiate(MixRareEffect_02);
		
		yield return new WaitForSeconds(0.5f);
		
		BlinkSprite.Reset();
		BlinkSprite.Play(true);
		
		GameObject go4 = (GameObject)Instantiate(MixRareEffect_00);
		GameObject go5 = (GameObject)Instantiate(MixRareEffect_03);
		
		yield return new WaitForSeconds(1.0f); 
		
		DestroyObject(go0);
		DestroyObject(go1);
		DestroyObject(go2);
		DestroyObject(go3);
		DestroyObject(go4);
		DestroyObject(go5);
		
		isCompleteEffect = true;
	}
	
	/// <summary>
	/// Waits FINISH_EFFECT_LIMIT_TIME + 0.5, which is 2.0 seconds.
	/// </summary>
	private IEnumerator DelayDestory(GameObject go){
		yield return new WaitForSeconds(FINISH_EFFECT_LIMIT_TIME+0.5f); 
		DestroyObject(go);
	}
	
	/// <summary>
	/// Leaves ROTATE once the rotate manager reports it is complete.
	/// </summary>
	private void ApplyCardPosition()
	{
		if (RotateMag.IsComplete && mixEffect == MIX_EFFECT.ROTATE) {
			mixEffect = MIX_EFFECT.PARTICLE;
		}
	}
		
	/// <summary>
	/// Takes the static card selection. A pending re-sort resets the result card's rotation and
	/// skips this frame. While pressing, the selection is kept for a later frame. An enchant-only
	/// card is never cleared here, so it is checked again each frame.
	/// </summary>
	private void CheckSelectCardId()
	{
		if(CItemManager.isReSort)
		{
			CItemManager.isReSort = false;
			
			ResultGenerateCard.OriginRotateCard();
			
			return;
		}
		
		if(CItemManager.selCenterCardID == 0){
			return;
		}
		
		if(isMixEffect){
			return;
		}
		
		if(CItemManager.onpressing){
			return;
		}
		
		if(CUserData.Instance.aryCardData.ContainsKey(CItemManager.selCenterCardID)){
			if(CUserData.Instance.aryCardData[CItemManager.selCenterCardID].cardID == CCreateInvenCardMag.ENCHANT_ONLY_CARDID){
				return;
			}
		}
		
		// With all five slots full, or with a card already in a slot, the selection is dropped.
		if (openCardCount >= TOTAL_CARD_CNT) {
			if(CItemManager.selCenterCardID != 0){
				CItemManager.selCenterCardID = 0;
			}
			return;
		}
		
		foreach (int id in selectCardIds) {
			if (id == CItemManager.selCenterCardID) {
				CItemManager.selCenterCardID = 0;
				return;
			}
		}
		
		CSoundManager.Instance.PlayOneShot("Card_Flip");
		
		InsertSelectCard(GetOpenPosition());
			
		CItemManager.selCenterCardID = 0;
	}
	
	/// <summary>
	/// Returns the first free slot and marks it open. For example, with slots 0 and 2 open it
	/// returns SECOND_CARD. If no slot is free, it returns the previous openPos; the caller only
	/// calls it while openCardCount is below 5.
	/// </summary>
	private OPEN_POS GetOpenPosition()
	{
		for(int i=0; i<isOpenCard.Length; i++)
		{
		    if (!isOpenCard[i]) {
		        openPos = (OPEN_POS)i;
				isOpenCard[i] = true;
		        break;
		    }
		}
		
		return openPos;
	}
	
	/// <summary>
	/// Puts the selected id into the slot and finds the inventory item whose name parses to it. If
	/// no item matches, the checks and price update are skipped and the slot is still filled.
	/// </summary>
	private void InsertSelectCard(OPEN_POS openPos)
	{
		openCardCount++;
		
		selectCardIds[(int)openPos] = CItemManager.selCenterCardID;
		
		for(int i=0; i<Items.generateItems.Count; i++) {
			
			int cardId = CUtil.GetCardUniqueID(Items.generateItems[i].name);
			
			if (cardId == selectCardIds[(int)openPos]) {
				
				int totalMixPoint = 0;
				
				for(int j=0; j<selectCardIds.Length; j++){
					// Checks run over every filled slot. On a friend card or a cardID from 5000 to
					// 5999, only this new slot is rolled back (count, id and open flag) and it
					// returns before the slot is shown.
					if(selectCardIds[j] != 0){
						
						// 친구카드 합성 불가
						if(CUserData.Instance.aryFriendCardData.ContainsKey(CUserData.Instance.aryCardData[selectCardIds[j]].uniqueID)){
							openCardCount--;
							selectCardIds[(int)openPos] = 0;
							isOpenCard[(int)openPos] = false;
							CImagePopup.ShowPopup("mix_error_friend_card", CImagePopup.POPUP_TYPE.CONFIRM);
							return;
						}
						
						int card_id = CUserData.Instance.aryCardData[selectCardIds[j]].cardID;
						if(card_id >= 5000 &&
							card_id < 6000){
							openCardCount--;
							selectCardIds[(int)openPos] = 0;
							isOpenCard[(int)openPos] = false;
							CImagePopup.ShowPopup("mix_error_sm_card", CImagePopup.POPUP_TYPE.CONFIRM);
							return;
						}
						
						int gradeId = CUserData.Instance.aryCardData[selectCardIds[j]].grade;
						totalMixPoint += CTables.cardGradTables[gradeId].Mix_point;
					}
				}
				
				// Takes the first tier, in the order the keys are enumerated, whose Max_Mix_point
				// is at least the total, so tiers must be listed in ascending order. For example,
				// a total of 12 with tiers of max 10 and then max 20 at multiple 100 gives 1200.
				// If no tier matches, mixGold keeps its old value.
				foreach(int key in CTables.cardMixtables.Keys){
					if(totalMixPoint <= CTables.cardMixtables[key].Max_Mix_point){
						mixGold = totalMixPoint * CTables.cardMixtables[key].Mix_price_multiple;
						MixGold.text = mixGold.ToString();
						break;
					}
				}
				
				// Hides the card in the inventory list while it sits in a slot.
				Items.generateItems[i].SetInvisibleCard(true);
				break;
			}
		}
		
		// Shows the slot object, starts its move-in animation, and draws the selected card face.
		switch (openPos) {
        case OPEN_POS.FIRST_CARD:
			_FirstMixCard.SetActiveRecursively(true);
			firstMovingMixCard.isInsert = true;
			firstGenerateCard.GenerateCard(CItemManager.selCenterCardID, false, false);
        	break;
        case OPEN_POS.SECOND_CARD:
			_SecondMixCard.SetActiveRecursively(true);
			secondMovingMixCard.isInsert = true;
			secondGenerateCard.GenerateCard(CItemManager.selCenterCardID, false, false);
        	break;
        case OPEN_POS.THIRD_CARD:
			_ThirdMixCard.SetActiveRecursively(true);
			thirdMovingMixCard.isInsert = true;
			thirdGenerateCard.GenerateCard(CItemManager.selCenterCardID, false, false);
        	break;
        case OPEN_POS.FORTH_CARD:
			_FourthMixCard.SetActiveRecursively(true);
			forthMovingMixCard.isInsert = true;
			forthGenerateCard.GenerateCard(CItemManager.selCenterCardID, false, false);
        	break;
        case OPEN_POS.FIFTH_CARD:
			_FifthMixCard.SetActiveRecursively(true);
			fifthMovingMixCard.isInsert = true;
			fifthGenerateCard.GenerateCard(CItemManager.selCenterCardID, false, false);
        	break;
		}
	}
	
	/// <summary>
	/// The reverse of InsertSelectCard: it frees the slot, reprices the remaining cards (an empty
	/// selection totals 0 points) and starts the slot's move-out animation.
	/// </summary>
	private void RemoveSelectCard(OPEN_POS openPos)
	{
		openCardCount--;
		selectCardIds[(int)openPos] = 0;
		
		int totalMixPoint = 0;
				
		for(int j=0; j<selectCardIds.Length; j++){
			if(selectCardIds[j] != 0){
				int gradeId = CUserData.Instance.aryCardData[selectCardIds[j]].grade;
				totalMixPoint += CTables.cardGradTables[gradeId].Mix_point;
			}
		}
				
		foreach(int key in CTables.cardMixtables.Keys){
			if(totalMixPoint <= CTables.cardMixtables[key].Max_Mix_point){
				mixGold = totalMixPoint * CTables.cardMixtables[key].Mix_price_multiple;
				MixGold.text = mixGold.ToString();
				break;
			}
		}
		
		selectCardIds[(int)openPos] = 0;
		isOpenCard[(int)openPos] = false;
		
		switch (openPos) {
        case OPEN_POS.FIRST_CARD:
			firstMovingMixCard.isRemove = true;
        	break;
        case OPEN_POS.SECOND_CARD:
			secondMovingMixCard.isRemove = true;
        	break;
        case OPEN_POS.THIRD_CARD:
			thirdMovingMixCard.isRemove = true;
        	break;
        case OPEN_POS.FORTH_CARD:
			forthMovingMixCard.isRemove = true;
        	break;
        case OPEN_POS.FIFTH_CARD:
			fifthMovingMixCard.isRemove = true;
        	break;
		}
	}
	
	private bool IsRotateCard()
	{
		return false;
	}
	
	/// <summary>
	/// Maps the clicked slot object to its index by name. A card is removed only if its slot is
	/// open and its inventory item is found, and that item becomes visible again.
	/// </summary>
	private void OnClickCard(GameObject go)
	{
		if (openCardCount <= 0) {
			return;
		}
		
		if (isMixEffect) {
			return;
		}
		
		for (int i = 0; i < mixCardNames.Length; i++) {

			if (mixCardNames[i].Equals(go.name)) {
			
				if (isOpenCard[i]) {

					for (int j = 0; j < Items.generateItems.Count; j++) {
					
						int cardId = CUtil.GetCardUniqueID(Items.generateItems[j].name);
					
					    if (cardId == selectCardIds[i]) {
					        Items.generateItems[j].SetInvisibleCard(false);
							RemoveSelectCard((OPEN_POS)i);
							CSoundManager.Instance.PlayOneShot("Card_Flip");
							return;
					    }
					}
				}			
			}
		}
	}

	/// <summary>
	/// Needs at least two cards and enough gold. Keys are numbered by filled slots in order,
	/// skipping empty ones: cards in slots 0 and 2 are sent as cardserial1 and cardserial2.
	/// </summary>
	private void OnClickMixBtn(GameObject go)
	{
		if(isMixEffect || isCheckMixBtn){
			return;
		}
		
		if (openCardCount < 2) {
			CImagePopup.ShowPopup(Localization.instance.Get("mix_error_morecard"), CImagePopup.POPUP_TYPE.CONFIRM);
			return;
		}
		
		if(CUserData.Instance.preGold < mixGold){
			CImagePopup.ShowPopup(Localization.instance.Get("card_pull_gold_err"), CImagePopup.POPUP_TYPE.CONFIRM);
			return;
		}

		isCheckMixBtn = true; 
		
		// 합성 재료 카드 데이터 서버 통신 (단일 통신)
		CSendPacket.Instance.AddPacketDatas("action", "cardcombination");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		
		int count = 0;
		foreach(int cardId in selectCardIds){
			if(cardId != 0){
				builder.Remove(0, builder.Length);
				builder.Append("cardserial");
				++count;
				builder.Append(count);
				
				CSendPacket.Instance.AddPacketDatas( builder.ToString(), cardId.ToString());
			}
		}
		
		CSendPacket.Instance.SendMessage(PacketType.TYPE.CARD_MIX, true);
	}
	
	/// <summary>
	/// Acts only in the RESULT_CARD stage. Clicking the result card flips it, and the confirm
	/// button starts the fade-out in ResultProcess.
	/// </summary>
	private void OnClickResult(GameObject go)
	{
		if (mixEffect != MIX_EFFECT.RESULT_CARD) {
			return;
		}
		
		if (go.name.Equals("_ResultCard")) {
			ResultGenerateCard.RotateCard();
		}
		
		if (go.name.Equals("MixConfirmButton")) {
			isEndMixEffect = true;
			MixConfirmButton.gameObject.SetActiveRecursively(false);
		}
	}
	
}
