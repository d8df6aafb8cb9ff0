/*
 * Shows one PvP opponent row and starts a match against that opponent. SetPvpItemProperty fills
 * the labels and decides whether the battle button can be used. OnClickBattleBtn either asks
 * through a confirm popup to spend item 2006 or opens card selection directly, and it sets
 * isBattleStart. While isBattleStart is set, Update polls the popup and CSelectCard flags every
 * frame. Once card selection reports a battle start, Update sends a pvppaystart or pvpstart packet
 * carrying the opponent id kept in enemyId.
 */
using UnityEngine;

public class CPvpItem : MonoBehaviour
{
    public UILabel Level;
    public UILabel NickName;
    public UILabel Ranking;
    public UILabel BattleEnable;

    private int pvpleague = 0;
    public UITexture UserImage;
    public CGenerateCard BReaderCard;
    public UIImageButton PvpBattleBtn;

    /// <summary>
    /// Opponent id stored by SetPvpItemProperty and sent as fighterid when the start packet goes
    /// out.
    /// </summary>
    private string enemyId;
    
    private bool isBattleStart;
    /// <summary>
    /// isCashStart marks the coupon-confirm path and stays true until Update sees the popup's
    /// confirm, which holds back the packet send until then.
    /// </summary>
    private bool isCashStart;
    private bool isUsedCoupon;
    /// <summary>
    /// Static, so every row shares it; it is cleared on each click and on a cancelled popup, and
    /// set only when a paid start is sent with the coupon.
    /// </summary>
    public static bool isUsingPvpCoupon = false;
    private string itemId; //pvp아이템 2006 
    
    void Start()
    {
        UIPanel target = transform.GetComponent<UIPanel>();
        Destroy(target);
    }


    public void SetPvpItemProperty(int level, string id, string nickname, int ranking, int battleEnable, CCardData cardData)
    {
        enemyId = id;
        Level.text = string.Empty;
        NickName.text = nickname;
        BReaderCard.GenerateNotExistCard(cardData);

        // A ranking of -1 is shown as "-" inside the ranking format.
        if (ranking == -1)
            Ranking.text = string.Format(Localization.instance.Get("pvp_ranking_format"), "-");
        else
            Ranking.text = string.Format(Localization.instance.Get("pvp_ranking_format"), ranking.ToString());
        
        // 전투 가능 여부
        if (battleEnable == 0)
            BattleEnable.text = string.Format(Localization.instance.Get("pvp_battle_state_yes"));
        else if (battleEnable == 1)
            BattleEnable.text = string.Format(Localization.instance.Get("pvp_battle_state_ing"));
        else if (battleEnable == 2)
            BattleEnable.text = string.Format(Localization.instance.Get("pvp_battle_state_no"));
        
        // Only state 0 enables the button; states 1 and 2 and any other value disable it with the
        // "pvp_battle_d" sprite, and any other value leaves the state label unchanged.
        if (battleEnable == 0)
        {
            PvpBattleBtn.GetComponentInChildren<UISprite>().spriteName = "pvp_battle_off";
            PvpBattleBtn.enabled = true;
        }
        else
        {
            PvpBattleBtn.GetComponentInChildren<UISprite>().spriteName = "pvp_battle_d";
            PvpBattleBtn.enabled = false;
        }

        // pvp리그에 참가하지 않았지만 A,B 리스트에 잡혀 있기 때문에 검증해줘야 한다.
        if (CUserData.Instance.userLv > 15 && CGlobalvariable.pvpleague == 2)
        {
            // For users above level 15 while CGlobalvariable.pvpleague is 2, the row is forced to
            // the disabled look and the "no" state text, whatever battleEnable was.
            PvpBattleBtn.GetComponentInChildren<UISprite>().spriteName = "pvp_battle_d";
            PvpBattleBtn.enabled = false;

            BattleEnable.text = BattleEnable.text = string.Format(Localization.instance.Get("pvp_battle_state_no"));
        }
    }


    void Update()
    {
        // Nothing is polled until a click has set isBattleStart.
        if (!isBattleStart)
            return;

        // The coupon popup closed without a confirm: the coupon flags are cleared, but isCashStart
        // and isBattleStart stay set, so later frames wait for the close-panel branch below.
        if (isCashStart && !CImagePopup.isConfirmPress && !CImagePopup.isVisible && isUsedCoupon)
        {
            isUsedCoupon = false;
            isUsingPvpCoupon = false;
            return;
        }

        // Card selection opens only on confirm, and clearing isCashStart lets the send branch run
        // once selection reports a battle start.
        if (isCashStart && CImagePopup.isConfirmPress)
        {
            //해당팝업의 확인버튼을 누르면 배틀시작.
            CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.BATTLE_CARD_SELECTION);
            isCashStart = false;
        }

        if (!isCashStart && CSelectCard.instance.isBattleStart)
        {
            // Both start flags are consumed here, so one packet is sent per click.
            CSelectCard.instance.isBattleStart = false;
            isBattleStart = false;

            // 캐쉬검사
            if (CPvpMenu.remainTime > 0)
            {
                // remainTime is read again here, so its value at send time picks the paid or
                // normal packet.
                CGlobalvariable.EnemyName = NickName.text;

                CSendPacket.Instance.AddPacketDatas("action", "pvppaystart");
                CSendPacket.Instance.AddPacketDatas("pvpleague", CGlobalvariable.pvpleague.ToString());
                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                CSendPacket.Instance.AddPacketDatas("fighterid", enemyId);
                CSendPacket.Instance.AddPacketDatas("battleset", ((int)CCardCombatMenu.panelType).ToString());
                // With the coupon, the item id is "2006" as set on click; otherwise an empty item
                // id is sent.
                if (isUsedCoupon)
                {
                    isUsingPvpCoupon = true;
                    CSendPacket.Instance.AddPacketDatas("itemid", itemId);
                }
                else
                {
                    CSendPacket.Instance.AddPacketDatas("itemid", string.Empty);
                }
                CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_PAYSTAR, true);
            }
            // 일반
            else
            {
                CGlobalvariable.EnemyName = NickName.text;

                CSendPacket.Instance.AddPacketDatas("action", "pvpstart");
                CSendPacket.Instance.AddPacketDatas("pvpleague", CGlobalvariable.pvpleague.ToString());
                CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
                CSendPacket.Instance.AddPacketDatas("fighterid", enemyId);
                CSendPacket.Instance.AddPacketDatas("battleset", ((int)CCardCombatMenu.panelType).ToString());
                // itemId is whatever the click left: empty unless the coupon path was taken.
                CSendPacket.Instance.AddPacketDatas("itemid", itemId);
                CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_START, true);
            }
        }
        else if (isBattleStart && !CImagePopup.isVisible && CSelectCard.instance.isClosePanel)
        {
            // Card selection closed without a start and no popup is showing, so the row stops
            // polling.
            CSelectCard.instance.isClosePanel = false;
            isBattleStart = false;
        }
    }


    private void OnClickBattleBtn(GameObject go)
    {
        // Clicks are ignored while the button is disabled or while the parent panel's UIPanelAlpha
        // is still below 1.
        if (!PvpBattleBtn.enabled) return;

        if (this.transform.parent.GetComponent<UIPanelAlpha>().alpha < 1.0f)
            return;

        // 초기화
        itemId = string.Empty;
        isUsedCoupon = false;
        isUsingPvpCoupon = false;
        if (CPvpMenu.remainTime > 0)
        {
            // 캐쉬수량
            int totalCash = CUserData.Instance.ItemDic.ContainsKey(2006) ? CUserData.Instance.ItemDic[2006] : 0;
            // Item 2006 count is read from ItemDic and is 0 when the key is absent; any positive
            // count takes the confirm popup path.
            if (totalCash > 0)
            {
                itemId = 2006.ToString();

                isCashStart = true;
                isUsedCoupon = true;

                string useItemCountToString = string.Format(Localization.instance.Get("using_pvp_coupon"),
                    CTables.itemsTables[2006].name, totalCash);

                CImagePopup.ShowPopup(useItemCountToString, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
            }
            else
            {
                // Without the coupon, only an error popup is shown and isCashStart stays false.
                CImagePopup.ShowPopup("pvp_error_131", CImagePopup.POPUP_TYPE.CONFIRM);
            }

        }
        else
        {
            // NOTE : 필요없는 부분이나
            // 캐시사용 여부를 선택하는 분기를 탈 경우
            // 해당 부분이 외부 터치에 의해 처리되는 부분이 중복되서 실행된다.
            // 따라서 CSelectCard.instance.CardSelection을 호출하여 외부 터치를 막아준다. 
            isCashStart = false;
            CSelectCard.instance.CardSelection(CSelectCard.Card_Selection.BATTLE_CARD_SELECTION);
        }
        // Set on every path that passes the two guards above, which starts the polling in Update.
        isBattleStart = true;
    }
}
