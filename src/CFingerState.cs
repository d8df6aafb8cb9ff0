/*
 * Shows or hides the Finger sprite every frame, using objects looked up by name once in Start.
 * Finger is hidden while the inventory panel is open or the OverCenterCard sprite is disabled.
 * Otherwise it follows the visibility of the generated item whose unique ID matches
 * CItemManager.centerCardId.
 */
using UnityEngine;

public class CFingerState : MonoBehaviour 
{
    private CItemManager Items;
    private UISprite OverCenterCard;
    private UISprite Finger;

    void Start()
    {
        Items = GameObject.Find("Items").GetComponent<CItemManager>();
        OverCenterCard = GameObject.Find("OverCenterCard").GetComponent<UISprite>();
        Finger = GameObject.Find("Finger").GetComponent<UISprite>();
    }


    void Update()
    {
        CheckFingerState();
    }

    //클릭시 가운데 카드
    private void CheckFingerState()
    {
        // The inventory panel takes priority, and Finger is switched off every frame while it is
        // open.
        if (CCardCombatMenu.isPanelInven)
        {
            Finger.gameObject.active = false;
            return;
        }
        else
        {
            // The active flag is written only when it changes.
            if (!OverCenterCard.enabled)
            {
                if (Finger.gameObject.active)
                {
                    Finger.gameObject.active = false;
                }
                return;
            }
            for (int i=0; i<Items.generateItems.Count; i++)
            {
                // A null entry ends the check for this frame, leaving Finger as it was.
                if (Items.generateItems[i] == null) return;
                int id = CUtil.GetCardUniqueID(Items.generateItems[i].name);

                // Only the first matching item decides; if none match, Finger keeps its current
                // state.
                if (CItemManager.centerCardId == id)
                {
                    if (Items.generateItems[i].isInvisible && Finger.gameObject.active)
                    {
                        Finger.gameObject.active = false;
                    }
                    else if (!Items.generateItems[i].isInvisible && !Finger.gameObject.active)
                    {
                        Finger.gameObject.active = true;
                    }
                    break;
                }

            }
        }
    }
}
