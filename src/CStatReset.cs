/*
 * Shows or hides a stat-reset button and two pulsing guide lines for the card at the centre of a
 * card list, and sends the reset request when the button is clicked. Each frame it first tracks
 * the centre card id, then decides visibility. Everything hides when the backface button is
 * inactive or isn't showing one of two back sprites, when an inventory card is scaled up, or when
 * the card is the enchant-only card or at level 1 or below. Otherwise the button appears unless a
 * reset is already marked done. OnStatResetCompleted sets that global mark, hides the controls and
 * updates the stat icon of the matching list item.
 */
using UnityEngine;

public class CStatReset : MonoBehaviour {

    public UISprite BuffGuidLine;
    public UISprite BuffGuidLine2;

    public UIImageButton BtnStatReset;
    public UIImageButton BtnBackface;
    public CItemManager Items;

    private readonly float FADE_INOUT_SPEED = 1.5f;
    private float sumAlpha = 0.0f;

    private int curCenterId = -1;

    private BoxCollider BtnStatResetCollider;

    // Use this for initialization
    void Start()
    {
        BtnStatResetCollider = BtnStatReset.GetComponent<BoxCollider>();
    }

    // Update is called once per frame
    void Update ()
    {
        CheckChangeCenterCard();
        FadeInOutBuffLine();
	}
    
    private void CheckChangeCenterCard()
    {
        // Id tracking runs only while the backface button shows one of the two back sprites;
        // otherwise curCenterId keeps its last value.
        if (!BtnBackface.target.spriteName.Equals("cardlist_bt_c_back2_off") &&
            !BtnBackface.target.spriteName.Equals("cardlist_bt_c_back2_on"))
        {
            return;
        }

        if (curCenterId != CItemManager.centerCardId)
        {
            curCenterId = CItemManager.centerCardId;

            if(CUserData.Instance.aryFriendCardData.ContainsKey(curCenterId))
            {
                // An id found in the friend card data is replaced by 0, so later aryCardData
                // lookups and the reset request use 0 instead. The next frame sees a mismatch
                // again and repeats the replacement.
                curCenterId = 0;
            }
        }
    }

    private void FadeInOutBuffLine()
    {
        // An inactive backface hides everything and resets the pulse so it restarts from alpha 0.
        if(BtnBackface.gameObject.active == false)
        {
            if(BuffGuidLine.gameObject.active ||
               BtnStatReset.gameObject.active)
            {
                BtnStatReset.gameObject.SetActiveRecursively(false);
                BtnStatResetCollider.enabled = false;

                BuffGuidLine.gameObject.active = false;
                BuffGuidLine2.gameObject.active = false;

                sumAlpha = 0.0f;
            }

            return;
        }
            

        if (BtnBackface.target.spriteName.Equals("cardlist_bt_c_back2_off") ||
           BtnBackface.target.spriteName.Equals("cardlist_bt_c_back2_on"))
        {
            // 카드리스트에서 카드 선택해서 위로 올라가 있을 경우 스텟 리셋 버튼 비활성화.
            if (CChangeInvenCard.isScaleUpInvenCard)
            {
                if (BtnStatReset.gameObject.active)
                {
                    BtnStatReset.gameObject.SetActiveRecursively(false);

                    BuffGuidLine.gameObject.active = false;
                    BuffGuidLine2.gameObject.active = false;
                    BtnStatResetCollider.enabled = false;
                }
            }

      
            // The button is offered only for a card that is not the enchant-only card and whose
            // level is above 1.
            if (CUserData.Instance.aryCardData[curCenterId].cardID != CCreateInvenCardMag.ENCHANT_ONLY_CARDID
                && CUserData.Instance.aryCardData[curCenterId].Level > 1)
            {
                // isStatResetState blocks showing the button again after a completed reset; this
                // class sets the flag but never clears it.
                if (CGlobalvariable.isStatResetState == false && BtnStatReset.gameObject.active == false
                    && !CChangeInvenCard.isScaleUpInvenCard)
                {
                    BtnStatReset.gameObject.SetActiveRecursively(true);

                    BuffGuidLine.gameObject.active = true;
                    BuffGuidLine2.gameObject.active = true;
                    BtnStatResetCollider.enabled = true;
                }
            }
            else
            {
                if (BtnStatReset.gameObject.active)
                {
                    BtnStatReset.gameObject.SetActiveRecursively(false);

                    BuffGuidLine.gameObject.active = false;
                    BuffGuidLine2.gameObject.active = false;
                    BtnStatResetCollider.enabled = false;
                }
            }

            sumAlpha += Time.deltaTime * FADE_INOUT_SPEED;
            // The pulse alpha is |sin(sumAlpha)|, with sumAlpha rising 1.5 per second, so it
            // repeats every π/1.5 ≈ 2.1 s; after 1 s, alpha is |sin 1.5| ≈ 0.997.
            BuffGuidLine.alpha = Mathf.Abs(Mathf.Sin(sumAlpha));
            BuffGuidLine2.alpha = Mathf.Abs(Mathf.Sin(sumAlpha));
        }
        else
        {
            // Leaving the back sprites hides the controls and resets the pulse, the same as an
            // inactive backface does.
            if (BuffGuidLine.gameObject.active || 
                BtnStatReset.gameObject.active)
            {
                BtnStatReset.gameObject.SetActiveRecursively(false);
                BtnStatResetCollider.enabled = false;

                BuffGuidLine.gameObject.active = false;
                BuffGuidLine2.gameObject.active = false;

                sumAlpha = 0.0f;
            }
        }
    }

    void OnClickStatReset()
    {
        // Packet fields are queued with AddPacketDatas before SendMessage sends them as a
        // STAT_RESET packet, with the centre card id as cardserial.
        CSendPacket.Instance.AddPacketDatas("action", "statreset");
        CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
        CSendPacket.Instance.AddPacketDatas("cardserial", curCenterId.ToString());
        CSendPacket.Instance.SendMessage(PacketType.TYPE.STAT_RESET, true);
    }

    public void OnStatResetCompleted()
    {
        Debug.Log("OnStatResetSuccessed()");

        // Setting the global mark keeps FadeInOutBuffLine from showing the button again.
        CGlobalvariable.isStatResetState = true;

        BtnStatReset.gameObject.SetActiveRecursively(false);
        BtnStatResetCollider.enabled = false;

        BuffGuidLine.gameObject.active = false;
        BuffGuidLine2.gameObject.active = false;

        if (CStatSetting.statCardData == null)
        {
            return;
        }

        for (int i = 0; i < Items.generateItems.Count; i++)
        {
            // The stat card's unique id is zero-padded to eight digits (for example, 1234 becomes
            // "00001234") to match the third underscore-separated part of each item's object name.
            string uid = string.Format("{0:D8}",
                CStatSetting.statCardData.uniqueID);
           
            // 스텟 변경된 카드 이미지를 나타특 아이콘을 On시킨다.
            string cardUid = null;
            // Split('_')[2] requires each item name to have at least three underscore-separated
            // parts.
            cardUid = Items.generateItems[i].transform.gameObject.name.Split('_')[2];

            if (uid == cardUid)
            {
                // A StatusPoint of 1 or more turns the matching item's status icon on, both on the
                // icon object and through CGenerateCard; otherwise both are turned off.
                if (CStatSetting.statCardData.StatusPoint >= 1)
                {
                    Debug.Log(Items.generateItems[i].transform.gameObject.name);
                    Items.generateItems[i].StatusIcon.gameObject.SetActiveRecursively(true);
                    Items.generateItems[i].gameObject.GetComponentInChildren<CGenerateCard>().SetStatusICon(true);
                }
                else
                {
                    Items.generateItems[i].StatusIcon.gameObject.SetActiveRecursively(false);
                    Items.generateItems[i].gameObject.GetComponentInChildren<CGenerateCard>().SetStatusICon(false);
                }
            }
        }
    }

}
