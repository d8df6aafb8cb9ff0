/*
 * Animates a card sliding from a fixed start position into its scene-placed position and back out
 * again, driven by two public flags that other code sets. Start records the placed position, parks
 * the card at START_POS and deactivates the object, so setting isInsert has to go with
 * reactivating it. Each frame runs the insert, remove and put-effect steps in that order. Insert
 * and remove both advance the same sumTime, so the timer would be advanced twice per frame if both
 * flags were set. When insertion lands it starts the put effect, which shrinks and fades in a
 * sprite; removal, or the mix flag on CSelectMixCard, fades that sprite out.
 */
using UnityEngine;

public class CMovingMixCard : MonoBehaviour 
{
    public bool isInsert;
    public bool isRemove;

    // Effect : Put Card
    public UISprite PutCardEffect; 

    UIPanelAlpha uiPanelAlpha;

    /// <summary>
    /// Multiplies deltaTime, so sumTime goes from 0 to 1 in about 0.2 s (1 / 5).
    /// </summary>
    readonly int MOVE_DELTA = 5;
    readonly Vector3 START_POS = new Vector3(-0.20f, -274.9f, -33f);
    readonly Vector3 ORIGIN_SIZE = new Vector3(0.32f, 0.32f, 1.0f);
    readonly Vector3 SCALE_UP_SIZE = new Vector3(0.8f, 0.8f, 1.0f);
    readonly Vector3 SCALE_UP_OFFSET = new Vector3(100.0f, 100.0f, 0);

    Vector3 originPutSize = Vector3.zero;
    Vector3 scaleUpPutSize = Vector3.zero;
    Vector3 originPos = Vector3.zero;

    bool isPutEffect = false;
    float putSumTime = 0.0f;

    float sumTime = 0.0f;
	// Use this for initialization
    void Start()
    {
        uiPanelAlpha = GetComponent<UIPanelAlpha>();
        originPos = transform.localPosition;

        transform.localPosition = START_POS;

        // Put Card
        originPutSize = PutCardEffect.transform.localScale;
        // The put effect starts 100 units larger on x and y than its placed scale and shrinks back
        // to it.
        scaleUpPutSize = originPutSize + SCALE_UP_OFFSET;

        gameObject.SetActiveRecursively(false);
        PutCardEffect.alpha = 0.0f;
    }

	// Update is called once per frame
	void Update () 
    {
        InsertCard();
        RemoveCard();
        PutEffectProcess();
        FadeOutPutEffect();
	}

    private void PutEffectProcess()
    {
        if(isPutEffect == false)
        {
            return;
        }

        putSumTime += (Time.deltaTime * CGlobalvariable.PUT_EFFECT_DURATION_TIME);

        // putSumTime * 2 finishes the shrink at putSumTime 0.5 while alpha keeps rising until 1.
        // Lerp clamps t, so the scale stays at originPutSize afterwards.
        PutCardEffect.transform.localScale = Vector3.Lerp(scaleUpPutSize, originPutSize, putSumTime * 2);

        if (putSumTime <= 1.0f)
        {
            PutCardEffect.alpha = Mathf.Lerp(0.0f, 1.0f, putSumTime);
        }
        else
        {
            isPutEffect = false;
            putSumTime = 0.0f;
        }
    }

    private void InsertCard()
    {
        if(isInsert == false)
        {
            return;
        }

        sumTime += (Time.deltaTime * MOVE_DELTA);

        if(sumTime <= 0.5f)
        {
            // The scale bounces: it grows to SCALE_UP_SIZE over the first half and returns to
            // ORIGIN_SIZE over the second half. For example, sumTime 0.75 gives t 0.5, which is
            // halfway back down.
            transform.localScale = Vector3.Lerp(ORIGIN_SIZE, SCALE_UP_SIZE, sumTime * 2);
        }
        else
        {
            transform.localScale = Vector3.Lerp(SCALE_UP_SIZE, ORIGIN_SIZE, (sumTime - 0.5f) * 2);
        }
        
        uiPanelAlpha.alpha = sumTime;
        transform.localPosition = Vector3.Lerp(START_POS, originPos, sumTime);

        if (transform.localPosition.Equals(originPos))
        {
            // Resets the shared timer so that a later removal starts from zero.
            sumTime = 0.0f;
            isInsert = false;

            // Put Effect : Show
            isPutEffect = true;
        }
    }

    private void RemoveCard()
    {
        if(isRemove == false)
        {
            return;
        }

        sumTime += Time.deltaTime * MOVE_DELTA;

        if (sumTime <= 0.5f)
        {
            transform.localScale = Vector3.Lerp(ORIGIN_SIZE, SCALE_UP_SIZE, sumTime);
        }
        else
        {
            transform.localScale = Vector3.Lerp(SCALE_UP_SIZE, ORIGIN_SIZE, sumTime);
        }
        
        // The sprite and the panel alpha both fall as 1 - sumTime, but only while the sprite is
        // still visible.
        if (PutCardEffect.alpha > 0.0f)
        {
            PutCardEffect.alpha = uiPanelAlpha.alpha = (1.0f - sumTime);
        }

        // 응원카드를 제거할때.
        if (CSelectMixCard.isMixEffect)
        {
            // With the mix effect flag set, the card jumps straight to START_POS, so the check
            // below ends removal on this same frame.
            transform.localPosition = START_POS;
        }
        else
        {
            transform.localPosition = Vector3.Lerp(originPos, START_POS, sumTime);   
        }

        if(transform.localPosition.Equals(START_POS))
        {
            // Ending removal returns the object to the hidden state Start left it in, including
            // clearing the put-effect timer and flag.
            gameObject.SetActiveRecursively(false);
            isRemove = false;
            sumTime = 0.0f;

            PutCardEffect.alpha = 0.0f;
            isPutEffect = false;
            putSumTime = 0.0f;
        }
    }

    /// <summary>
    /// 응원 성공 : Put Effect 없앤다.
    /// </summary>
    private void FadeOutPutEffect()
    {
        if(CSelectMixCard.isMixEffect == false)
        {
            return;
        }

        if(PutCardEffect.alpha > 0.0f)
        {
            PutCardEffect.alpha -= Time.deltaTime * MOVE_DELTA;
        }
    }
}
