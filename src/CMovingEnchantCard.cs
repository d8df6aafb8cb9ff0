/*
 * Animates a card from a small start pose into its scene pose when isInsertCard is set, then plays
 * a put effect that shrinks and fades in. isRemoveCard plays the move in reverse and deactivates
 * the object. The two flags cancel each other and share sumTime, which grows 5 per second, so each
 * move takes about 0.2 s. Start records the scene pose, parks the card at the start pose and
 * deactivates it.
 */
using UnityEngine;

public class CMovingEnchantCard : MonoBehaviour {
	private UIPanelAlpha uiPanelAlpha;

	public UISprite PutCardEffect;
	public bool isInsertCard = false;
	public bool isRemoveCard = false;

	private bool isPutEffect = false;

	private float putSumTime = 0.0f;
	private float sumTime = 0.0f;
	private readonly int MOVE_DELTA = 5;

	private readonly Vector3 START_POS = new Vector3(-0.2f, -274.9f, -33.0f);
	private readonly Vector3 MIN_SIZE = new Vector3(0.31f, 0.31f, 1.0f);
	private readonly Vector3 PUT_SIZE_OFFSET = new Vector3(100f, 100f, 0f);

	private Vector3 originPos = Vector3.zero;
	private Vector3 originSize = Vector3.zero;
	private Vector3 putOriginSize = Vector3.zero;
	private Vector3 putMaxSize = Vector3.zero;

	private void Start () {
		uiPanelAlpha = GetComponent<UIPanelAlpha> ();

		originPos = transform.localPosition;
		transform.localPosition = START_POS;
		originSize = transform.localScale;
		transform.localScale = MIN_SIZE;
		putOriginSize = PutCardEffect.transform.localScale;
		putMaxSize = PutCardEffect.transform.localScale + PUT_SIZE_OFFSET;
		PutCardEffect.alpha = 0.0f;

		gameObject.SetActiveRecursively (false);
	}
	
	private void Update () {
		InsertCard ();
		RemoveCard ();
		PutEffectProcess ();
	}

	private void PutEffectProcess () {
		// While the enchant effect runs, the put effect fades out at 5 alpha per second.
		if (CSelectInchantCard.isEnchantEffect && PutCardEffect.alpha > 0.0f) {
			PutCardEffect.alpha -= Time.deltaTime * 5.0f;
		}

		if (!isPutEffect) {
			return;
		}

		// The scale lerp reaches putOriginSize when putSumTime is 0.5, but alpha keeps rising
		// until 1.0, where the effect stops.
		putSumTime += Time.deltaTime * CGlobalvariable.PUT_EFFECT_DURATION_TIME;
		PutCardEffect.transform.localScale =
			Vector3.Lerp (putMaxSize, putOriginSize, putSumTime * 2.0f);

		if (putSumTime <= 1.0f) {
			PutCardEffect.alpha = Mathf.Lerp (0.0f, 1.0f, putSumTime);
		} else {
			isPutEffect = false;
			putSumTime = 0.0f;
		}
	}

	private void InsertCard () {
		if (!isInsertCard) {
			return;
		}

		if (isRemoveCard) {
			isRemoveCard = false;
		}

		sumTime += Time.deltaTime * MOVE_DELTA;

		// The panel alpha follows sumTime, so the card fades in as it moves.
		uiPanelAlpha.alpha = sumTime;
		transform.localScale =
		Vector3.Lerp (MIN_SIZE, originSize, sumTime);
		transform.localPosition =
		Vector3.Lerp (START_POS, originPos, sumTime);
		if (transform.localPosition.Equals (originPos)) {
			sumTime = 0.0f;
			isInsertCard = false;
			isPutEffect = true;
		}
	}

	private void RemoveCard () {
		if (!isRemoveCard) {
			return;
		}

		if (isInsertCard) {
			isInsertCard = false;
		}

		sumTime += Time.deltaTime * MOVE_DELTA;
		// Removal fades the card and the put effect together, from 1 down to 0.
		uiPanelAlpha.alpha = PutCardEffect.alpha = 1.0f - sumTime;
		transform.localScale =
		Vector3.Lerp (originSize, MIN_SIZE, sumTime);
		transform.localPosition =
		Vector3.Lerp (originPos, START_POS, sumTime);
		if (transform.localPosition.Equals (START_POS)) {
			// Resets both timers so a later insert starts from zero.
			PutCardEffect.alpha =
			putSumTime =
			sumTime = 0.0f;
			isPutEffect = isRemoveCard = false;
			gameObject.SetActiveRecursively (false);
		}
	}

	/// <summary>
	/// Restores the start pose and deactivates the card without clearing the insert or remove flags
	/// or the timers.
	/// </summary>
	public void InitEnchantCard () {
		transform.localPosition = START_POS;
		transform.localScale = MIN_SIZE;
		gameObject.SetActiveRecursively (false);
	}
}
