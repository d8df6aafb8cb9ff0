/*
 * Once per frame, shows, hides and pulses a buff-reset button and its two guide-line sprites for
 * the card centred in the list. Update first refreshes curCenterId from CItemManager.centerCardId,
 * then FadeInOutBuffLine decides visibility. That decision uses whether the back-face button is
 * active and showing a back sprite, the static CChangeInvenCard.isScaleUpInvenCard flag, and the
 * centred card's buff count. Start must run first because it caches the button's BoxCollider,
 * which every show or hide toggles.
 */
using UnityEngine;

public class CBuffReset : MonoBehaviour
{
    public UISprite BuffGuidLine;
    public UISprite BuffGuidLine2;
    public UIImageButton BtnBuffReset;
    public UIImageButton BtnBackface;
    /// <summary>
    /// Phase of the guide-line pulse, reset to 0 whenever the lines are hidden so the next pulse
    /// starts from transparent.
    /// </summary>
    private float sumAlpha = 0f;
    private BoxCollider BtnBuffResetCollider;
    /// <summary>
    /// Phase added per second; |sin| repeats every pi, so one fade in and out takes about pi / 1.5
    /// ≈ 2.1 s.
    /// </summary>
    private readonly float FADE_INOUT_SPEED = 1.5f;
    /// <summary>
    /// Starts at -1 so the first check differs from centerCardId unless that is also -1.
    /// </summary>
    private int curCenterId = -1;

    void Start()
    {
        BtnBuffResetCollider = BtnBuffReset.GetComponent<BoxCollider>();
    }
    void Update()
    {
        CheckChangeCenterCard();
        FadeInOutBuffLine();
    }
    private void CheckChangeCenterCard()
    {
        if (BtnBackface == null) return;//  뒷면으로 표시되어 있지 않지?.. 그냥 return
        // curCenterId is refreshed only while a back sprite is shown; otherwise it keeps the last
        // id.
        if (!BtnBackface.target.spriteName.Equals("cardlist_bt_c_back2_off") && //// 리스트에서 표시되는 카드의 정보변경 체
            !BtnBackface.target.spriteName.Equals("cardlist_bt_c_back2_on")) return;
        if (curCenterId != CItemManager.centerCardId)
        {
            curCenterId = CItemManager.centerCardId;
			// 대표 인벤토리 아이디가 카드 우정 데이터에 있음? .. 그렇다면 대표는 내꺼 인벤 0번 이다?
            if (CUserData.Instance.aryFriendCardData.ContainsKey(curCenterId)) curCenterId = 0;
        }
    }
    private void FadeInOutBuffLine()
    {
        if (BtnBackface == null) return;
        // With the back-face button inactive, everything is hidden and the pulse reset; the inner
        // check does this only once rather than every frame.
        if (!BtnBackface.gameObject.active)
        {
            if (BuffGuidLine.gameObject.active || BtnBuffReset.gameObject.active)
            {
                BtnBuffReset.gameObject.SetActiveRecursively(false);
                BtnBuffResetCollider.enabled = false;
                BuffGuidLine.gameObject.active = false;
                BuffGuidLine2.gameObject.active = false;
                sumAlpha = 0f;
            }
            return;
        }
        if (BtnBackface.target.spriteName.Equals("cardlist_bt_c_back2_off") || //// 뒷면으로 표시되고 있음
            BtnBackface.target.spriteName.Equals("cardlist_bt_c_back2_on"))
        {
            if (CChangeInvenCard.isScaleUpInvenCard) //// 늘어나는 애니메이션이 돌아가고 있으면..
            {
                if (BtnBuffReset.gameObject.active) // 버튼이 떠 있으면 꺼버림
                {
                    BtnBuffReset.gameObject.SetActiveRecursively(false);
                    BuffGuidLine.gameObject.active = false;
                    BuffGuidLine2.gameObject.active = false;
                    BtnBuffResetCollider.enabled = false;
                }
            }
            else if (CUserData.Instance.aryCardData.ContainsKey(curCenterId))
            {
                // Button shows only for a card with at least one buff that is not the enchant-only
                // card. If curCenterId is missing from aryCardData, visibility is left unchanged.
                if (CUserData.Instance.aryCardData[curCenterId].GetExistBuffCount() > 0 &&
                    CUserData.Instance.aryCardData[curCenterId].cardID != CCreateInvenCardMag.ENCHANT_ONLY_CARDID)
                {
                    if (!BtnBuffReset.gameObject.active)
                    {
                        BtnBuffReset.gameObject.SetActiveRecursively(true);
                        BuffGuidLine.gameObject.active = true;
                        BuffGuidLine2.gameObject.active = true;
                        BtnBuffResetCollider.enabled = true;
                    }
                }
                else //// 속성 인챈트  카드는 리셋..
                {
                    if (BtnBuffReset.gameObject.active)
                    {
                        BtnBuffReset.gameObject.SetActiveRecursively(false);
                        BuffGuidLine.gameObject.active = false;
                        BuffGuidLine2.gameObject.active = false;
                        BtnBuffResetCollider.enabled = false;
                    }
                }
            }
            // The pulse runs whenever a back sprite shows, even with the button hidden; after 1 s
            // sumAlpha is 1.5 and alpha is |sin 1.5| ≈ 0.997.
            sumAlpha += Time.deltaTime * FADE_INOUT_SPEED;
            BuffGuidLine.alpha = Mathf.Abs(Mathf.Sin(sumAlpha));
            BuffGuidLine2.alpha = Mathf.Abs(Mathf.Sin(sumAlpha));
        }
        else
        {
            // Front face shown: hide and reset exactly as in the inactive case.
            if (BuffGuidLine.gameObject.active || BtnBuffReset.gameObject.active)
            {
                BtnBuffReset.gameObject.SetActiveRecursively(false);
                BtnBuffResetCollider.enabled = false;
                BuffGuidLine.gameObject.active = false;
                BuffGuidLine2.gameObject.active = false;
                sumAlpha = 0f;
            }
        }
    }
}
