/*
 * Runs a card-mixing animation. The manager's own transform rotates about the forward axis at a
 * rate that grows with the cube of elapsed time. After DELAY_MOVE_TIME, five cards are pulled with
 * MoveTowards into a stack at the manager's position, and IsComplete then reports true. Start
 * records each card's and each blank card's start position and the stack targets. InvisibleObjects
 * starts a single run, FixedUpdate drives it, and InitRotatePosition restores cards, blanks,
 * button and targets for the next run. While the animation runs, the Origin transforms follow the
 * cards, and each blank card sits just below its card.
 */
using UnityEngine;

public class CRotateManager : MonoBehaviour 
{
    public GameObject FirstCard;
    public GameObject SecondCard;
    public GameObject ThirdCard;
    public GameObject FourCard;
    public GameObject FifCard;

    // 일정한 간격을 유지하면서 회전카드들이 움직여야함
    public Transform OriginFirstCard;
    public Transform OriginSecondCard;
    public Transform OriginThirdCard;
    public Transform OriginFourCard;
    public Transform OriginFifCard;

    public GameObject BtnMix;
    public UISprite[] MixBackground;

    bool isComplete = false;
    public bool IsComplete
    {
        get
        {
            return isComplete;
        }
    }

    bool isRotate = false;
    bool isStartRotate = false;

    float movingTime = 0.0f;

    /// <summary>
    /// World units per second for the pull-in. MoveTowards never overshoots, so cards stop exactly
    /// on their targets.
    /// </summary>
    readonly float MOVE_DELTA = 3.0f;

    readonly float DELAY_MOVE_TIME = 3.0f;

    Vector3[] originPosition = new Vector3[5];
    Vector3[] centerPosition = new Vector3[5];

    // Blank Card
    public UISprite[] BlankCard;
    Vector3[] blankOriginPos = new Vector3[5];

	// Use this for initialization
	void Start () 
    {
        // Position set
        SetOriginPosition();
	}

    /// <summary>
    /// Frame Rate : 0.02f
    /// </summary>
	void FixedUpdate () 
    {
        RotateAround();
	}

    float rotateDelta = 1.0f;
    Vector3 tmpPosition = Vector3.zero;
    /// <summary>
    /// Returns the world position recorded for card idx by SetOriginPosition; idx must be 0 to 4.
    /// </summary>
    public Vector3 GetCardLocalPosition(int idx)
    {
        return originPosition[idx];
    }

    /// <summary>
    /// 카드들 공전.
    /// </summary>
    float sumTime = 1.0f;
    /// <summary>
    /// sumTime starts at 1 rather than 0, so the cubic speed term is 1 on the first step instead of
    /// 0.
    /// </summary>
    public void RotateAround()
    {
        if (isRotate == false)
        {
            return;
        }

        sumTime += Time.fixedDeltaTime;

        // Inside FixedUpdate, deltaTime equals the fixed step. With 0.02 s, the angle per step
        // grows from 0.02×1 to 0.02×27 when sumTime reaches 3, which takes about 100 steps (2 s)
        // before the pull-in begins.
        float degree = (Time.deltaTime * (sumTime * sumTime * sumTime * rotateDelta));
        transform.RotateAround(Vector3.forward, degree);

        if (sumTime > DELAY_MOVE_TIME)
        {
            float delta = (Time.deltaTime * MOVE_DELTA);

            FirstCard.transform.position = Vector3.MoveTowards(FirstCard.transform.position, centerPosition[0], delta);
            SecondCard.transform.position = Vector3.MoveTowards(SecondCard.transform.position, centerPosition[1], delta);
            ThirdCard.transform.position = Vector3.MoveTowards(ThirdCard.transform.position, centerPosition[2], delta);
            FourCard.transform.position = Vector3.MoveTowards(FourCard.transform.position, centerPosition[3], delta);
            FifCard.transform.position = Vector3.MoveTowards(FifCard.transform.position, centerPosition[4], delta);

            // Completion is judged by the first card alone. On completion, all five cards and
            // their Origin transforms are snapped onto their targets and the rotation stops.
            if (Vector3.Distance(FirstCard.transform.position, centerPosition[0]) <= 0.02f)
            {
                isRotate = false;
                isComplete = true;

                FirstCard.transform.position = OriginFirstCard.position = centerPosition[0];
                SecondCard.transform.position = OriginSecondCard.position = centerPosition[1];
                ThirdCard.transform.position = OriginThirdCard.position = centerPosition[2];
                FourCard.transform.position = OriginFourCard.position = centerPosition[3];
                FifCard.transform.position = OriginFifCard.position = centerPosition[4];
            }
        }

        // MovingCard runs on every rotating step, both before and during the pull-in.
        MovingCard();
    }

    public void MovingCard()
    {
        movingTime += Time.fixedDeltaTime;

        // Origin transforms are copied from the cards once movingTime passes 0.005 s; with a 0.02
        // s step, that happens on every call.
        if(movingTime > 0.005f)
        {
            OriginFirstCard.position = FirstCard.transform.position;
            OriginSecondCard.position = SecondCard.transform.position;
            OriginThirdCard.position = ThirdCard.transform.position;
            OriginFourCard.position = FourCard.transform.position;
            OriginFifCard.position = FifCard.transform.position;

            movingTime = 0.0f;
        }

        // Each blank card is placed 0.03 units below its card at a fixed z of -0.02.
        tmpPosition = FirstCard.transform.position + (Vector3.down * 0.03f);
        tmpPosition.z = -0.02f;
        BlankCard[0].transform.position = tmpPosition;

        tmpPosition = SecondCard.transform.position + (Vector3.down * 0.03f);
        tmpPosition.z = -0.02f;
        BlankCard[1].transform.position = tmpPosition;

        tmpPosition = ThirdCard.transform.position + (Vector3.down * 0.03f);
        tmpPosition.z = -0.02f;
        BlankCard[2].transform.position = tmpPosition;

        tmpPosition = FourCard.transform.position + (Vector3.down * 0.03f);
        tmpPosition.z = -0.02f;
        BlankCard[3].transform.position = tmpPosition;

        tmpPosition = FifCard.transform.position + (Vector3.down * 0.03f);
        tmpPosition.z = -0.02f;
        BlankCard[4].transform.position = tmpPosition;
    }

    public void SetOriginPosition()
    {
        // 초기 카드 위치 값
        originPosition[0] = FirstCard.transform.position;
        originPosition[1] = SecondCard.transform.position;
        originPosition[2] = ThirdCard.transform.position;
        originPosition[3] = FourCard.transform.position;
        originPosition[4] = FifCard.transform.position;

        for(int i=0; i<centerPosition.Length; i++)
        {
            blankOriginPos[i] = BlankCard[i].transform.position;

            // Every target shares the manager's x and y but gets its own z, from -0.09 rising 0.01
            // per index up to -0.05, so the stacked cards keep a fixed depth order.
            centerPosition[i] = transform.position;
            centerPosition[i].z = -0.09f + (i * 0.01f);
        }
    }

    public void InvisibleObjects()
    {
        // isStartRotate lets only the first call start a run; InitRotatePosition clears it again.
        if (isStartRotate == false)
        {
            // Disabling the collider stops the mix button from receiving clicks while the cards
            // move.
            BtnMix.collider.enabled = false;

            for (int i = 0; i < MixBackground.Length; i++)
            {
                MixBackground[i].enabled = false;
            }

            isRotate = true;
            isStartRotate = true;
        }
    }

    public void InitRotatePosition()
    {
       // Rotate Cards 'Sum Time'
        sumTime = 1.0f;

        isComplete = false;
        isStartRotate = false;

        BtnMix.collider.enabled = true;

        for (int i = 0; i < MixBackground.Length; i++)
        {
            MixBackground[i].enabled = true;
        }

        FirstCard.transform.position = originPosition[0];
        SecondCard.transform.position = originPosition[1];
        ThirdCard.transform.position = originPosition[2];
        FourCard.transform.position = originPosition[3];
        FifCard.transform.position = originPosition[4];

        for (int i = 0; i < centerPosition.Length; i++)
        {
            BlankCard[i].transform.position = blankOriginPos[i];

            // Targets are rebuilt the same way SetOriginPosition builds them, from the manager's
            // current position.
            centerPosition[i] = transform.position;
            centerPosition[i].z = -0.09f + (i * 0.01f);
        }
    } 
}
