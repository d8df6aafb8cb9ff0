/*
 * Drives the detail card for the centred inventory card. When CItemManager.centerCardId changes,
 * it regenerates the card, sets the quest label and resets the back-face button sprites. It also
 * plays a squash-and-restore scale animation that can swap the front and back faces at the
 * midpoint. Click handlers enlarge the card over a black background, close that view, or open the
 * stat screen. The static isScaleUpInvenCard flag publishes the enlarged state, and while enlarged
 * the animation squashes to zero width and returns to full size.
 */
using UnityEngine;

public class CChangeInvenCard : MonoBehaviour
{
    public UILabel LabelCardQuest;

    private CGenerateCard generateCard;
    public UISprite CardBlackBg;
    public GameObject CardForeface;
    public GameObject CradBackface;
    public UIImageButton BtnBackface;
    private int currentCardId;
    /// <summary>
    /// Scale units per second used by MoveTowards in both animation halves.
    /// </summary>
    private int trickRotDelta = 10;
    private bool isChangeScale;
    private bool isScaleUp;
    private float delayTime = 0f;

    private Vector3 oringPos = Vector3.zero;
    private Vector3 originScale = Vector3.zero;
    private Vector3 scaleUpPos = Vector3.zero;
    private Vector3 destDownScale = Vector3.zero;
    private Vector3 destOriginScale = Vector3.zero;

    private Vector3 cardScaleUp = Vector3.one;
    /// <summary>
    /// Zero x scale, used as the squash target while enlarged.
    /// </summary>
    private Vector3 cardScaledown = new Vector3(0, 1, 1);
    /// <summary>
    /// Static so other scripts can read it; Start clears it.
    /// </summary>
    public static bool isScaleUpInvenCard = false;
    private bool isOnceCheck =false;
    /// <summary>
    /// Remembers which face was hidden at the squash point so the second half reactivates that same
    /// face.
    /// </summary>
    private bool isPreForeFaceActive = false;
    private bool isActivityCheck = false;

    void Start()
    {
        CLoadingCircle.Instance.CloseLoadingCircle();
        isScaleUpInvenCard = false;
        generateCard = GetComponent<CGenerateCard>();
        CardBlackBg.gameObject.active = false;
        // The card is parked 1000 units to the right until the first id change moves it to
        // oringPos or scaleUpPos; oringPos keeps the unshifted position.
        oringPos = transform.localPosition;
        oringPos.x += 1000f;
        transform.localPosition = oringPos;
        oringPos.x -= 1000f;
        // Enlarged position: 50 units below the origin, centred at x 0.
        scaleUpPos = oringPos;
        scaleUpPos.y -= 50f;
        scaleUpPos.x = 0;
        originScale = transform.localScale;
        destDownScale = CGlobalvariable.ROT_TRIC_DOWN_SCALE;
        destOriginScale = CGlobalvariable.ROT_TRIC_ORIGIN_SCALE;
    }
    void Update()
    {
        // Handled only when no animation runs. delayTime accumulates across frames, so at least
        // 0.1 s passes before a pending change is applied.
        if (currentCardId != CItemManager.centerCardId && !isChangeScale)
        {
            delayTime += Time.deltaTime;
            if (delayTime < 0.1f) return;
            else delayTime = 0f;
            // The flip sound is skipped on the first change, which is the initial load.
            if (isOnceCheck)
            {
                CCommonSoundManager.Instance.PlayOneShot("Card_Flip");
            }
            else if (!isOnceCheck)
            {
                isOnceCheck = true;
            }

            // Resets the button to its back-off sprites unless its target currently shows the
            // back-on sprite.
            if (BtnBackface != null && !BtnBackface.target.spriteName.Equals("cardlist_bt_c_back_on"))
            {
                BtnBackface.target.spriteName = "cardlist_bt_c_back_off";
                BtnBackface.normalSprite = "cardlist_bt_c_back_off";
                BtnBackface.hoverSprite = BtnBackface.pressedSprite = "cardlist_bt_c_back_on";
            }
            // currentCardId still holds the previous id here. It defaults to 0, so the first
            // change never animates and only clears isReSort.
            if (currentCardId != 0)
            {
                isChangeScale = true;
                generateCard.OriginRotateCard();
            }
            else //// 대표 카드일때에는 애니메이션을 할 필요가 없다. 앞뒤 바꾸기를 2011.05.16
            {
                CItemManager.isReSort = false;
            }
            if (transform.localScale.Equals(Vector3.one))
            {
                transform.localPosition = scaleUpPos;
            }
            else
            {
                transform.localPosition = oringPos;
            }

            // The label shows the start story until isCompleteHQ is set, then the final story.
            CCardData cardData = CUserData.Instance.aryCardData[CItemManager.centerCardId];
            if (!cardData.isCompleteHQ) LabelCardQuest.text = CTables.cardtables[cardData.cardID].Start_story;
            else LabelCardQuest.text = CTables.cardtables[cardData.cardID].Final_story;

            generateCard.GenerateCard(CItemManager.centerCardId, false, true);
            generateCard.SetInvisibleCard(false);

            // Recorded last so this block runs once per change.
            currentCardId = CItemManager.centerCardId;
        }
        CardChangeScaleEffect();
    }
    private void CardChangeScaleEffect()
    {
        if (!isChangeScale) return;
        if (!isScaleUp)
        {
            // First half: shrink toward destDownScale. Vector3.Equals compares exactly, which
            // works because MoveTowards lands on the target itself.
            transform.localScale = Vector3.MoveTowards(transform.localScale, destDownScale, Time.deltaTime * trickRotDelta);
            if (transform.localScale.Equals(destDownScale))
            {
                // Only when isReSort is set is the visible face hidden at the squash point.
                if (CItemManager.isReSort)
                {
                    if (CardForeface.active)
                    {
                        CardForeface.active = false;
                        isPreForeFaceActive = true;
                    }
                    else if (CradBackface.active)
                    {
                        CradBackface.active = false;
                        isPreForeFaceActive = false;
                    }
                }
                isScaleUp = true;
            }
            return;
        }
        else
        {
            // isActivityCheck restores the hidden face once, on the first frame of the second
            // half.
            if (!isActivityCheck && CItemManager.isReSort)
            {
                if (isPreForeFaceActive)
                {
                    CardForeface.active = true;
                }
                else
                    CradBackface.active = true;
                isActivityCheck = true;
            }
            transform.localScale = Vector3.MoveTowards(transform.localScale, destOriginScale, Time.deltaTime * trickRotDelta);
            if (transform.localScale.Equals(destOriginScale))
            {
                if (generateCard.cardID != CCreateInvenCardMag.ENCHANT_ONLY_CARDID)  //// 인챈트 카드는 넣어주지 않도록 변경 2011.05.19
                {
                    generateCard.RefreshStars();

                    // Disabling and re-enabling Name and Level in the same frame runs their
                    // OnDisable and OnEnable.
                    generateCard.Name.enabled = false;
                    generateCard.Name.enabled = true;
                    generateCard.Level.enabled = false;
                    generateCard.Level.enabled = true;
                }
                // Clearing these flags ends the animation and lets Update accept the next id
                // change.
                CItemManager.isReSort = false;
                isScaleUp = false;
                isChangeScale = false;
                isActivityCheck = false;
            }
            return;
        }
    }

    /// <summary>
    /// Enlarges only from a non-unit scale, so clicking an already enlarged card does nothing.
    /// </summary>
    private void OnClickCard(GameObject go)
    {
        if (!go.transform.localScale.Equals(Vector3.one))
        {
            CardBlackBg.gameObject.active = true;
            transform.localPosition = scaleUpPos;
            go.transform.localScale = Vector3.one;
            destDownScale = cardScaledown;
            destOriginScale = cardScaleUp;
            isScaleUpInvenCard = true;
        }
    }
    private void OnClickStat()
    {
        // Opens the stat screen only when the centred card has status points; otherwise it shows
        // the stat_enough_point confirm popup.
        if (CUserData.Instance.aryCardData[CItemManager.centerCardId].StatusPoint != 0)
        {
            CCardStatusMng.instance.gameObject.SetActiveRecursively(true);
            CCardStatusMng.instance.ContatctCardData(CItemManager.centerCardId);
        }
        else
        {
            CImagePopup.ShowPopup("stat_enough_point", CImagePopup.POPUP_TYPE.CONFIRM);
        }
    }
    /// <summary>
    /// Restores the position, scale and default animation targets saved in Start, undoing
    /// OnClickCard and clearing the shared flag.
    /// </summary>
    private void OnClickBlackBg(GameObject go)
    {
        CardBlackBg.gameObject.active = false;
        transform.localPosition = oringPos;
        transform.localScale = originScale;
        destDownScale = CGlobalvariable.ROT_TRIC_DOWN_SCALE;
        destOriginScale = CGlobalvariable.ROT_TRIC_ORIGIN_SCALE;
        isScaleUpInvenCard = false;
    }
}
