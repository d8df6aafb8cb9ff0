/*
 * Runs the popup that copies a friend's leader card. It shows the card with a hidden duplicate
 * stacked on it. On confirmation it sends a copy request, then plays a shake, a sprite animation
 * and an effect, and finally slides the original left and the copy right while the copy fades in.
 * Update drives three flag-gated animations that share the card transforms, the cached alpha
 * arrays and the mutable gravity base positions. The calls run in order: DuplicationPopUp,
 * IdentifyButtonClick, the CardCopySuccess polling, then SpriteAnimationSequence, which hands off
 * to MoveToScale by setting isMoveScale. Start must run first because it fills the alpha arrays
 * and the static instance.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class CActivityCard : MonoBehaviour
{
	/// <summary>
	/// Static handle set in Start and cleared in OnDestroy; it is null until this object has
	/// started.
	/// </summary>
	public static CActivityCard instance;
	
	/// <summary>
	/// currCard stays as the original; duplicationCard is built from the same data and is the only
	/// card whose widgets are cached and faded.
	/// </summary>
	public CGenerateCard currCard;
	public CGenerateCard duplicationCard;
	
	public UISpriteAnimation currSpriteAni;
	public UISpriteAnimation dupleSpriteAni;
	
	public UIImageButton CloseButton;
	public UIImageButton IdenfityButton;
	public UIImageButton CancleButton;
	
	public GameObject DupleEff;
	
	/// <summary>
	/// These public flags switch the three Update animations on. Within this class isDuplication is
	/// only ever cleared, never set.
	/// </summary>
	public bool isMoveScale;
	public bool isDuplication;
	public bool isGravity;
	
	/// <summary>
	/// isSpriteAni keeps SpriteAnimationSequence looping; isSpriteAniEnd lets the copy effect start
	/// only once per copy.
	/// </summary>
	private bool isSpriteAni;
	private bool isSpriteAniEnd;
	
	/// <summary>
	/// moveScaleTime rises 0.5 per second, so each of its two phases takes one second;
	/// gravityScaleTime rises 40 per second.
	/// </summary>
	private float moveScaleTime;
	private float gravityScaleTime;
	private float moveScaleTimeSe;
	private float alphaTime;
	private float alphaValue;
	
	/// <summary>
	/// Positions captured on each phase-one frame of MoveToScale; the last capture becomes the
	/// start point of phase two.
	/// </summary>
	private Vector3 currPositon;
	private Vector3 dupleCurrPositon;
	private Vector3 Ani_currPositon;
	private Vector3 Ani_dupleCurrPositon;
	
	/// <summary>
	/// Written into the card data as its unique id when CardCopySuccess commits the copy, using
	/// whatever value this field holds at that moment.
	/// </summary>
	public int uniqueCardid;
	
	private float distance;
	
	private string friendId;
	
	private bool serverComplete;
	
	private CCardData cardData;
	private CFriendData friendData;
	
	private UISprite[] uiSprite;
	private UITexture[] uiTexture;
	private UILabel[] uiLabel;
	
	/// <summary>
	/// These are rates, not durations: each is multiplied by Time.deltaTime, so 0.5 reaches a
	/// progress of 1 after two seconds.
	/// </summary>
	private readonly float MOVE_CARD_TIME = 0.5f;
	private readonly float MOVE_TIME = 0.5f;
	
	/// <summary>
	/// Both cards start stacked at x 0 and end at x -100 (original) and x 105 (copy). The animation
	/// sprites share those x values with their own y and z, so they travel with the cards.
	/// </summary>
	private readonly Vector3 START_POSITOIN 			= new Vector3 (0, -100, -20);
	private readonly Vector3 ANI_START_POSITOIN 		= new Vector3 (0, -2, -30);
	private readonly Vector3 END_POSITOIN 				= new Vector3 (-100, -100, -20);
	private readonly Vector3 ANI_END_POSITOIN 			= new Vector3 (-100, -2, -30);
	private readonly Vector3 DUPLICATION_END_POSITOIN 	= new Vector3 (105, -100, -20);
	private readonly Vector3 DUPLE_ANI_END_POSITOIN 	= new Vector3 (105, -2, -30);
	private readonly Vector3 END_SCALE 					= new Vector3 (0.6f, 0.6f, 1);
	
	/// <summary>
	/// Not readonly because their x is overwritten while the cards move and while shaking, and
	/// reset to 0 when the move ends. The y values set the shake's vertical swing: -88.5 to -100
	/// for cards, 7.5 to -2 for the animation sprites.
	/// </summary>
	private Vector3 GRAVITY_POSITOIN 				= new Vector3 (0, -100, -20);
	private Vector3 START_GRAVITY_POSITOIN 		= new Vector3 (0, -88.5f, -20);
	
	private Vector3 DUPLE_GRAVITY_POSITOIN 		= new Vector3 (0, -100, -20);
	private Vector3 DUPLE_START_GRAVITY_POSITOIN 	= new Vector3 (0, -88.5f, -20);
	
	
	private Vector3 ANI_GRAVITY_POSITOIN 			= new Vector3 (0, -2, -30);
	private Vector3 ANI_START_GRAVITY_POSITOIN 	= new Vector3 (0, 7.5f, -30);
	
	private Vector3 DUPLE_ANI_GRAVITY_POSITOIN 		= new Vector3 (0, -2, -30);
	private Vector3 DUPLE_ANI_START_GRAVITY_POSITOIN 	= new Vector3 (0, 7.5f, -30);
	
	/// <summary>
	/// Reused for every copy request and emptied before each card string is built.
	/// </summary>
	private StringBuilder builder = new StringBuilder(50);
	
	void Start ()
	{
		// Only the duplicate's widgets are cached, so every alpha loop below fades the copy and
		// leaves the original opaque.
		uiSprite = duplicationCard.gameObject.GetComponentsInChildren<UISprite>();
		uiTexture = duplicationCard.gameObject.GetComponentsInChildren<UITexture>();
		uiLabel = duplicationCard.gameObject.GetComponentsInChildren<UILabel>();
		
		transform.localPosition = new Vector3 (0, 0, -200);
		
		// The handle is registered before the popup hides itself, so other code can reach it while
		// it stays invisible until DuplicationPopUp.
		instance = this;
		
		gameObject.SetActiveRecursively(false);
	}
	
	void OnDestroy ()
	{
		instance = null;
	}
	
	/// <summary>
	/// Each call returns at once unless its flag is set. All three write card transforms, so when
	/// several run in one frame, GravityCard, called last, sets the final positions.
	/// </summary>
	void Update ()
	{
		MoveToScale();
		DuplicationAlpha();
		GravityCard();
	}
	
	/// <summary>
	/// Resets the popup for one friend. Both cards are generated from the friend's leader card,
	/// stacked at START_POSITOIN, and the copy's widgets are set to alpha 0 so only the original
	/// shows. The confirm and cancel buttons fade in with colliders on, while the close button and
	/// both sprite animations stay hidden.
	/// </summary>
	public void DuplicationPopUp(CFriendData _friendData)
	{
		gameObject.SetActiveRecursively(true);
		
		friendData = _friendData;
		friendId = friendData.userId;
		cardData = friendData.userLeaderCard;
		
		// Stops any shake left over from a previous copy.
		isGravity = false;

		currSpriteAni.Reset ();
		dupleSpriteAni.Reset ();		
		
		currSpriteAni.GetComponentInChildren<TweenAlpha>().Reset ();
		dupleSpriteAni.GetComponentInChildren<TweenAlpha>().Reset ();
		
		currSpriteAni.gameObject.SetActiveRecursively(false);
		dupleSpriteAni.gameObject.SetActiveRecursively(false);
		
		CloseButton.GetComponentInChildren<TweenAlpha>().Reset ();
		CloseButton.GetComponentInChildren<BoxCollider>().enabled = false;
		
		CloseButton.gameObject.SetActiveRecursively(false);
		
		IdenfityButton.gameObject.SetActiveRecursively(true);
		CancleButton.gameObject.SetActiveRecursively(true);
		
		IdenfityButton.GetComponentInChildren<BoxCollider>().enabled = true;
		CancleButton.GetComponentInChildren<BoxCollider>().enabled = true;
		
		IdenfityButton.GetComponentInChildren<TweenAlpha>().Play (true);
		CancleButton.GetComponentInChildren<TweenAlpha>().Play (true);
		
		currCard.GenerateNonInvenCard(cardData);
		duplicationCard.GenerateNonInvenCard(cardData);
		
		currCard.transform.localScale = END_SCALE;
		currCard.transform.localPosition = START_POSITOIN;
		currSpriteAni.transform.localPosition = ANI_START_POSITOIN;
		
		duplicationCard.transform.localScale = END_SCALE;
		duplicationCard.transform.localPosition = START_POSITOIN;
		dupleSpriteAni.transform.localPosition = ANI_START_POSITOIN;
		
		for (int ii = 0; ii < uiSprite.Length; ii++)
		{
			uiSprite[ii].alpha = 0;
		}

		for (int ii = 0; ii < uiTexture.Length; ii++)
		{
			uiTexture[ii].alpha = 0;
		}

		for (int ii = 0; ii < uiLabel.Length; ii++)
		{
			uiLabel[ii].alpha = 0;
		}
	}

	/// <summary>
	/// Polls once per frame while isSpriteAni is set. On the first pass both animation objects are
	/// inactive, so it starts the shake and turns both sprite animations on with their fade tweens
	/// off. At frame 5 it starts the effect once. At frame 6 it waits 1.5 seconds, then hands off
	/// to MoveToScale and ends the loop.
	/// </summary>
	private IEnumerator SpriteAnimationSequence()
	{
		CSoundManager.Instance.Play("Card_Copy");
		
		while(isSpriteAni)
		{
			if(!currSpriteAni.gameObject.active && !dupleSpriteAni.gameObject.active)
			{
				isGravity = true;
				
				currSpriteAni.gameObject.SetActiveRecursively(true);
				currSpriteAni.GetComponentInChildren<TweenAlpha>().enabled = false;
				currSpriteAni.enabled = true;

				dupleSpriteAni.gameObject.SetActiveRecursively(true);
				dupleSpriteAni.GetComponentInChildren<TweenAlpha>().enabled = false;
				dupleSpriteAni.enabled = true;
			}
			
			if(currSpriteAni.currentFrame == 5 && isSpriteAniEnd)
			{
				StartCoroutine ("DurationTime");
				// Cleared right away, so staying on frame 5 for several frames still spawns only
				// one effect.
				isSpriteAniEnd = false;
			}
			
			if(currSpriteAni.currentFrame == 6)
			{
				yield return new WaitForSeconds (1.5f);
				
				isMoveScale = true;
				isSpriteAni = false;	
			}		
			
			yield return null;
		}
	}

	/// <summary>
	/// Spawns the copy effect and stops the shake 1.25 seconds before the effect's curve duration
	/// ends; a duration of 3 seconds stops it after 1.75 seconds.
	/// </summary>
	private IEnumerator DurationTime()
	{
		GameObject go = (GameObject)Instantiate (DupleEff);
		yield return new WaitForSeconds (go.GetComponentInChildren<NcCurveAnimation>().m_fDurationTime - 1.25f);
		
		isGravity = false;
	}

	/// <summary>
	/// Moves both cards apart while the copy fades in. Up to a progress of 0.5 it lerps from the
	/// start points with the gentle EaseIn. From 0.5 to 1 it lerps from the positions reached by
	/// then with the steeper EaseInTwo. Past 1 it runs once to swap the confirm and cancel buttons
	/// for the close button and restart the sprite fades.
	/// </summary>
	private void MoveToScale()
	{
		if (!isMoveScale)
			return;
		
		moveScaleTime += Time.deltaTime * MOVE_CARD_TIME;

		if (moveScaleTime <= 0.5f)
		{
			currCard.transform.localPosition = Vector3.Lerp (START_POSITOIN, END_POSITOIN, EaseIn (moveScaleTime));
			currSpriteAni.transform.localPosition = Vector3.Lerp (ANI_START_POSITOIN, ANI_END_POSITOIN, EaseIn (moveScaleTime));
			
			duplicationCard.transform.localPosition = Vector3.Lerp (START_POSITOIN, DUPLICATION_END_POSITOIN, EaseIn (moveScaleTime));
			dupleSpriteAni.transform.localPosition = Vector3.Lerp (ANI_START_POSITOIN, DUPLE_ANI_END_POSITOIN, EaseIn (moveScaleTime));
			
			// Copy alpha follows EaseInNormal of the same progress: about 0.04 at 0, 0.30 at 0.5
			// and 1 at 1.
			alphaValue = Mathf.Lerp (0,1, EaseInNormal(moveScaleTime));
			
			for (int ii = 0; ii <= uiSprite.Length - 1; ii++)
			{
				uiSprite[ii].alpha = alphaValue;
			}
			
			for (int ii = 0; ii <= uiTexture.Length - 1; ii++)
			{
				uiTexture[ii].alpha = alphaValue;
			}
			
			for (int ii = 0; ii <= uiLabel.Length - 1; ii++)
			{				
				uiLabel[ii].alpha = alphaValue;
			}
			
			// Saved on every frame so the last phase-one frame leaves phase two its start points.
			currPositon = currCard.transform.localPosition;
			dupleCurrPositon = duplicationCard.transform.localPosition;
			
			Ani_currPositon = currSpriteAni.transform.localPosition;
			Ani_dupleCurrPositon = dupleSpriteAni.transform.localPosition;
			
			// Keeps the shake centred on the moving cards by giving each gravity base the card's
			// current x.
			START_GRAVITY_POSITOIN.x = currCard.transform.localPosition.x;
			GRAVITY_POSITOIN.x = currCard.transform.localPosition.x;
			
			DUPLE_START_GRAVITY_POSITOIN.x = duplicationCard.transform.localPosition.x;
			DUPLE_GRAVITY_POSITOIN.x = duplicationCard.transform.localPosition.x;			
			
			ANI_START_GRAVITY_POSITOIN.x = currSpriteAni.transform.localPosition.x;
			ANI_GRAVITY_POSITOIN.x = currSpriteAni.transform.localPosition.x;
			
			DUPLE_ANI_START_GRAVITY_POSITOIN.x = dupleSpriteAni.transform.localPosition.x;
			DUPLE_ANI_GRAVITY_POSITOIN.x = dupleSpriteAni.transform.localPosition.x;
		}
		else if (moveScaleTime <= 1)
		{
			// Offset by 0.3 so phase two starts partway up EaseInTwo: at progress 0.5 it is fed
			// 0.8, which gives about 0.05 instead of nearly 0.
			moveScaleTimeSe = moveScaleTime + 0.3f;
			
			currCard.transform.localPosition = Vector3.Lerp (currPositon, END_POSITOIN, EaseInTwo (moveScaleTimeSe));			
			currSpriteAni.transform.localPosition = Vector3.Lerp (Ani_currPositon, ANI_END_POSITOIN, EaseInTwo (moveScaleTimeSe));

			duplicationCard.transform.localPosition = Vector3.Lerp (dupleCurrPositon, DUPLICATION_END_POSITOIN, EaseInTwo (moveScaleTimeSe));			
			dupleSpriteAni.transform.localPosition = Vector3.Lerp (Ani_dupleCurrPositon, DUPLE_ANI_END_POSITOIN, EaseInTwo (moveScaleTimeSe));
			
			alphaValue = Mathf.Lerp (0,1, EaseInNormal(moveScaleTime));
			
			for (int ii = 0; ii <= uiSprite.Length - 1; ii++)
			{
				uiSprite[ii].alpha = alphaValue;
			}
			
			for (int ii = 0; ii <= uiTexture.Length - 1; ii++)
			{
				uiTexture[ii].alpha = alphaValue;
			}
			
			for (int ii = 0; ii <= uiLabel.Length - 1; ii++)
			{				
				uiLabel[ii].alpha = alphaValue;
			}
		}
		else
		{
			isMoveScale = false;
			
			IdenfityButton.GetComponentInChildren<TweenAlpha>().Play(false);
			CancleButton.GetComponentInChildren<TweenAlpha>().Play(false);
			
			CloseButton.gameObject.SetActiveRecursively(true);
			CloseButton.GetComponentInChildren<TweenAlpha>().Play (true);
			CloseButton.GetComponentInChildren<BoxCollider>().enabled = true;
		
			// Shake bases return to x 0 so the next copy shakes around the centre again.
			START_GRAVITY_POSITOIN.x = 0;
			GRAVITY_POSITOIN.x = 0;
			
			DUPLE_START_GRAVITY_POSITOIN.x = 0;
			DUPLE_GRAVITY_POSITOIN.x = 0;
			
			ANI_START_GRAVITY_POSITOIN.x = 0;
			ANI_GRAVITY_POSITOIN.x = 0;
			
			DUPLE_ANI_GRAVITY_POSITOIN.x = 0;
			DUPLE_ANI_START_GRAVITY_POSITOIN.x = 0;
			
			CancleButton.GetComponentInChildren<TweenAlpha>().Reset ();
			
			// The fade tweens were disabled in SpriteAnimationSequence; here they are re-enabled
			// and played with callbacks that restart each animation once it has faded out.
			currSpriteAni.GetComponentInChildren<TweenAlpha>().enabled = true;
			currSpriteAni.GetComponentInChildren<TweenAlpha>().Play (true);
			currSpriteAni.GetComponentInChildren<TweenAlpha>().onFinished = OnFinished;
			
			dupleSpriteAni.GetComponentInChildren<TweenAlpha>().enabled = true;
			dupleSpriteAni.GetComponentInChildren<TweenAlpha>().Play (true);
			dupleSpriteAni.GetComponentInChildren<TweenAlpha>().onFinished = OnDupleFinished;
			
			IdenfityButton.GetComponentInChildren<TweenAlpha>().Reset ();

			// Reset so the next copy starts phase one from 0.
			moveScaleTime = 0;
		}
	}
	
	/// <summary>
	/// Fades the copy from 0 to 1 linearly over two seconds while sliding it from the original's
	/// end point to its own, then clears its flag and timers.
	/// </summary>
	private void DuplicationAlpha()
	{
		if (!isDuplication)
			return;
		
		alphaTime += Time.deltaTime * MOVE_TIME;
		
		if (alphaTime <= 1)
		{
			alphaValue = Mathf.Lerp (0,1, alphaTime);
			
			for (int ii = 0; ii <= uiSprite.Length - 1; ii++)
			{
				uiSprite[ii].alpha = alphaValue;
			}
			
			for (int ii = 0; ii <= uiTexture.Length - 1; ii++)
			{
				uiTexture[ii].alpha = alphaValue;
			}
			
			for (int ii = 0; ii <= uiLabel.Length - 1; ii++)
			{
				uiLabel[ii].alpha = alphaValue;
			}
			
			duplicationCard.transform.localPosition = Vector3.Lerp (END_POSITOIN, DUPLICATION_END_POSITOIN, EaseIn (alphaTime));
		}
		else
		{
			isDuplication = false;
			
			alphaValue = 0;
			alphaTime = 0;
		}
	}
	
	/// <summary>
	/// Shakes the cards. Progress rises 40 per second, so each half-swing lasts about 1/40 s. The
	/// first half moves from the upper base toward the lower one with a fresh random x between -2
	/// and 2 on every frame, and the second half moves back. The next frame only resets the
	/// counter, so the cycle repeats while isGravity stays set.
	/// </summary>
	private void GravityCard()
	{
		if (!isGravity)
			return;
		
		gravityScaleTime += Time.deltaTime * 40;
		
		if (gravityScaleTime <= 1)
		{
			distance = UnityEngine.Random.Range (-2f, 2f);
			GRAVITY_POSITOIN.x = distance;
			DUPLE_GRAVITY_POSITOIN.x = distance;
			
			ANI_GRAVITY_POSITOIN.x = distance;
			DUPLE_ANI_GRAVITY_POSITOIN.x = distance;
			
			currCard.transform.localPosition = Vector3.Lerp (START_GRAVITY_POSITOIN, GRAVITY_POSITOIN, gravityScaleTime);
			currSpriteAni.transform.localPosition = Vector3.Lerp (ANI_START_GRAVITY_POSITOIN, ANI_GRAVITY_POSITOIN, gravityScaleTime);
			
			duplicationCard.transform.localPosition = Vector3.Lerp (DUPLE_START_GRAVITY_POSITOIN, DUPLE_GRAVITY_POSITOIN, gravityScaleTime);
			dupleSpriteAni.transform.localPosition = Vector3.Lerp (DUPLE_ANI_START_GRAVITY_POSITOIN,DUPLE_ANI_GRAVITY_POSITOIN, gravityScaleTime);
		}
		else if (gravityScaleTime <= 2)
		{
			distance = UnityEngine.Random.Range (-2f, 2f);
			START_GRAVITY_POSITOIN.x = distance;
			DUPLE_START_GRAVITY_POSITOIN.x = distance;
			
			ANI_START_GRAVITY_POSITOIN.x = distance;
			DUPLE_ANI_GRAVITY_POSITOIN.x = distance;
			
			currCard.transform.localPosition = Vector3.Lerp (GRAVITY_POSITOIN, START_GRAVITY_POSITOIN, gravityScaleTime - 1);
			currSpriteAni.transform.localPosition = Vector3.Lerp (ANI_GRAVITY_POSITOIN, ANI_START_GRAVITY_POSITOIN, gravityScaleTime - 1);
			
			duplicationCard.transform.localPosition = Vector3.Lerp (DUPLE_GRAVITY_POSITOIN, DUPLE_START_GRAVITY_POSITOIN, gravityScaleTime- 1);
			dupleSpriteAni.transform.localPosition = Vector3.Lerp (DUPLE_ANI_GRAVITY_POSITOIN, DUPLE_ANI_START_GRAVITY_POSITOIN, gravityScaleTime- 1);
		}
		else
		{
			gravityScaleTime = 0;
		}
	}
	
	/// <summary>
	/// Computes 1 - sin(0.12π(1 - t)) and raises it to the 8th power. It gives about 0.025 at t 0,
	/// 0.19 at t 0.5 and 1 at t 1, so phase one covers only a small part of the distance.
	/// </summary>
	private float EaseIn(float val) 
	{
		val = 1 - Mathf.Sin((Mathf.PI * 0.12f) * (1 - val));
		val = val * val * val * val * val * val * val * val; 
		return val;
	}	
	
	/// <summary>
	/// The same shape with a quarter sine: 0 at t 0, about 0.05 at t 0.8 and 1 at t 1.
	/// </summary>
	private float EaseInTwo(float val) 
	{
		val = 1 - Mathf.Sin((Mathf.PI / 2) * (1 - val));
		val = val * val * val * val * val * val * val * val; 
		return val;
	}	
	
	/// <summary>
	/// Squared rather than raised to the 8th, giving the softer rise used for alpha.
	/// </summary>
	private float EaseInNormal(float val) 
	{
		val = 1 - Mathf.Sin((Mathf.PI * 0.3f) * (1 - val));
		val = val * val; 
		return val;
	}
	
	/// <summary>
	/// With s = sin(tπ/2) it returns 1 - (1 - s)², mapping 0 to 0 and 1 to 1.
	/// </summary>
	private float EaseOut(float val) 
	{
		val = Mathf.Sin(val * (Mathf.PI / 2));
		val = 1 - val;
		val = 1 - (val * val);
		return val;
	}
	/// <summary>
	/// Subtracts a sine ripple, then mirrors a quadratic around 0.5, so 0 maps to 0, 0.5 to 0.5 and
	/// 1 to 1.
	/// </summary>
	private float EaseInOut(float val) 
	{
		val -= Mathf.Sin(val * Mathf.PI * 2) / (Mathf.PI * 2);
		val = val * 2 - 1;
		float sign = Mathf.Sign(val);
		val = 1 - Mathf.Abs(val);
		val = 1 - (val * val);
		val = sign * val  * 0.5f + 0.5f;
		return val;
	}
	private float BounceIn(float val) 
	{
		val = BounceLogic(val);
		return val;
	}
	/// <summary>
	/// Mirrors BounceLogic: t 0 gives 1 - BounceLogic(1) = 0, and t 1 gives 1.
	/// </summary>
	private float BounceOut(float val) 
	{
		val = 1 - BounceLogic(1 - val);
		return val;
	}
	/// <summary>
	/// Four parabola segments split at about 4/11, 8/11 and 10/11. The later segments dip only to
	/// 0.75, 0.9375 and 0.984375 at their middles, and the last reaches 1 at t 1.
	/// </summary>
	private float BounceLogic(float val) 
	{
		if (val < 0.363636f)
		{
			val = 7.5685f * val * val;
		}
		else if (val < 0.727272f)
		{
			float a = 7.5625f;
			float b = val - 0.545454f;
			val = b;
			val = a * b * val + 0.75f;
		}
		else if (val < 0.90909f)
		{
			float c = 7.5625f;
			float d = val - 0.818181f;
			val = d;
			val = c * d * val + 0.9375f;
		}
		else
		{
			float g = 7.5625f;
			float i = val - 0.9545454f;
			val = i;
			val = g * i * val + 0.984375f;
		}
		return val;
	}

	/// <summary>
	/// Hides the whole popup; the next DuplicationPopUp rebuilds all of its state.
	/// </summary>
	private void CloseDuplicationPopUp()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// If the friend-card list has room, sends the copy request and starts CardCopySuccess to wait
	/// for the reply. Otherwise it opens the friend-card inventory extension and sends nothing.
	/// </summary>
	private void IdentifyButtonClick()
	{		
		if (CUserData.Instance.aryFriendCardData.Count < CUserData.Instance.maxFriendCardCount)
		{
			CSendPacket.Instance.AddPacketDatas("action", "copycard");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.AddPacketDatas("friendid", friendId);
			
			builder.Remove(0, builder.Length); //문자열 초기화
			
			// The fields are comma separated in this order: id and skill zero-padded to four
			// digits, grade, nine buff values, then ATK, DEF, DEX, CON, MaxLevel, Inchant and
			// MaxHp. Card id 12 with skill 7 starts "0012,grade,0007,". cardData.buff must hold at
			// least nine entries.
			builder.AppendFormat("{0:D4}", cardData.cardID);
			builder.Append(",");
			builder.Append(cardData.grade);
			builder.Append(",");
			builder.AppendFormat("{0:D4}", cardData.skill);
			builder.Append(",");
			for (int ii = 0; ii < 9; ii++)
			{
				builder.Append(cardData.buff[ii]);
				builder.Append(",");
			}
			builder.Append(cardData.ATK);
			builder.Append(",");
			builder.Append(cardData.DEF);
			builder.Append(",");
			builder.Append(cardData.DEX);
			builder.Append(",");
			builder.Append(cardData.CON);
			builder.Append(",");
			builder.Append(cardData.MaxLevel);
			builder.Append(",");
			builder.Append(cardData.Inchant);
			builder.Append(",");
			builder.Append(cardData.MaxHp);
			
			CSendPacket.Instance.AddPacketDatas("carddata", builder.ToString());
			
			CSendPacket.Instance.SendMessage(PacketType.TYPE.FRIEND_CARD_COPY, true);
			
			// Set before the coroutine starts because it is the coroutine's loop condition.
			serverComplete = true;
			StartCoroutine ("CardCopySuccess");
		}
		else
		{
			CImagePopup.instance.ChangeOverPosition ();
			CInvenExtend.instance.InvenExtendProcess (CInvenExtend.INVEN_TYPE.FCARD_EXTEND_TYPE);
		}
	}
	
	/// <summary>
	/// Waits each frame until the loading circle is gone. If an image popup is showing at that
	/// point, it stops and calls ChangeOverPosition without committing the copy. If none is
	/// showing, it commits: it stores the card as new under uniqueCardid, locks both buttons, sets
	/// the friend's copy limit and starts the animation sequence.
	/// </summary>
	private IEnumerator CardCopySuccess()
	{
		while (serverComplete)
		{
			if (!CLoadingCircle.Instance.IsShowCircle() && CImagePopup.isVisible)
			{
				serverComplete = false;
				
				CImagePopup.instance.ChangeOverPosition ();
			}

			
			// Both checks run in the same frame; this one reads CImagePopup.isVisible again after
			// ChangeOverPosition.
			if (!CLoadingCircle.Instance.IsShowCircle() && !CImagePopup.isVisible)
			{
				serverComplete = false;
				
				cardData.uniqueID = uniqueCardid;
				cardData.IsNew = true;
				CUserData.Instance.AddFriendCard(1, cardData);
				
				isSpriteAni = true;
				isSpriteAniEnd = true;

				IdenfityButton.GetComponentInChildren<BoxCollider>().enabled = false;
				CancleButton.GetComponentInChildren<BoxCollider>().enabled = false;
				
				// In PreBattleScene the detail view's current friend gets the limit of 24 * 3600 =
				// 86400. Elsewhere every friend in the list with the same user name gets it, and
				// the button sprite is refreshed for each match.
				if (Application.loadedLevelName == "PreBattleScene")
				{
					CFriendDetail.instance.currFriendData.CopyLimitTime = 24 * 3600;
					CFriendDetail.instance.CopyCardButtonSprite ();
				}
				else
				{
					foreach (CGenerateFriend _friendData in CUserData.Instance.aryfriendList)
					{
						if (_friendData.friendData.userName == friendData.userName)
						{
							_friendData.friendData.CopyLimitTime = 24 * 3600;
							CFriendDetail.instance.CopyCardButtonSprite ();
						}
					}
				}
			
				StartCoroutine ("SpriteAnimationSequence");
			}
			
			yield return null;
		}
	}
	
	private void CancleButtonClick()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Tween callback registered in MoveToScale. Once the sprite has faded to alpha 0, it resets
	/// the animation and its tween, toggles the object off and on, and removes itself so it runs
	/// only once.
	/// </summary>
	private void OnFinished (UITweener tween)
	{
		if (currSpriteAni.GetComponentInChildren<UISprite>().alpha == 0)
		{
			currSpriteAni.Reset ();
			currSpriteAni.GetComponentInChildren<TweenAlpha>().Reset();
			currSpriteAni.gameObject.SetActiveRecursively(false);
			currSpriteAni.gameObject.SetActiveRecursively(true);
			currSpriteAni.GetComponentInChildren<TweenAlpha>().onFinished = null;
			currSpriteAni.enabled = true;
		}
	}	
	
	/// <summary>
	/// Does the same for the copy's animation sprite.
	/// </summary>
	private void OnDupleFinished (UITweener tween)
	{
		if (dupleSpriteAni.GetComponentInChildren<UISprite>().alpha == 0)
		{
			dupleSpriteAni.Reset ();
			dupleSpriteAni.GetComponentInChildren<TweenAlpha>().Reset();
			dupleSpriteAni.gameObject.SetActiveRecursively(false);
			dupleSpriteAni.gameObject.SetActiveRecursively(true);
			dupleSpriteAni.GetComponentInChildren<TweenAlpha>().onFinished = null;
			dupleSpriteAni.enabled = true;
		}
	}
}
