/*
 * Fills one row of the previous PvP ranking. Numbers go into plain labels, the rank pair gets a
 * fallback text for rank 0, rates of 100 or more get a narrower label, and the background marks
 * the player's own row by nickname.
 */
using UnityEngine;

public class CPvpPreRankingItem : MonoBehaviour
{
    public UILabel Level;
    public UILabel NickName;
    public UILabel Rank;
    public UILabel RankOutline;
    public UILabel RateLabel;
    public UILabel Point;
    public UILabel Totalpoint;
    public UILabel Win;
    public UILabel Lose;
    public UITexture UserImage;
    public UISprite PvpItemBg;
    public CGenerateCard BReaderCard;

    private readonly Vector3 RATE_NORMAL_SIZE = new Vector3(30f, 40f, 1f);
    private readonly Vector3 RATE_MAX_SIZE = new Vector3(22f, 40f, 1f);
    private readonly Vector3 NONE_RANK_SIZE = new Vector3(16f, 16f, 1f);

    public void SetPvpItemProperty(int level, string nickname, CCardData cardData, int rank, int rate, int point, int totalpoint, int win, int lose)
    {
        Level.text = string.Empty;
        NickName.text = nickname;
        RateLabel.text = rate.ToString();
        Point.text = point.ToString();
        Totalpoint.text = totalpoint.ToString();
        Win.text = win.ToString();
        Lose.text = lose.ToString();

        string rankTxt = rank.ToString();
        
        // 랭크 문구 추가, 0일 경우는 랭킹 정보 없음.
        if (rankTxt.Equals("0"))
        {
            // Rank 0 means no ranking data, so the localized text is shown at the small 16x16
            // scale on both rank labels.
            rankTxt = Localization.instance.Get("pvp_nonexist_rank");
            RankOutline.transform.localScale = Rank.transform.localScale = NONE_RANK_SIZE;
        }

        Rank.text = RankOutline.text = rankTxt;

        BReaderCard.GenerateNotExistCard(cardData);

        
        // Rates of 100 or more get an x scale of 22 instead of 30 so the extra digit fits.
        if (rate >= 100)
        {
            RateLabel.transform.localScale = RATE_MAX_SIZE;
        }
        else
        {
            RateLabel.transform.localScale = RATE_NORMAL_SIZE;
        }

        
        // 플레이어와 상대방에 대한 아이템 배경 설정 분기 처리
        if (nickname.Equals(CUserData.Instance.nickname))
        {
            PvpItemBg.spriteName = "expression box";
        }
        else
        {
            PvpItemBg.spriteName = "friend box";
        }
        
        // rank 텍스트 사이즈 조정
        int resizeValue = Rank.text.Length - 4;
        // Each character past four shrinks x by 2 from the label's current scale: rank 123456 has
        // 6 characters, so resizeValue is 2 and x drops by 4.
        if(resizeValue > 0)
        {
            Vector3 size = Rank.transform.localScale;
            size.x -= 2 * resizeValue;
            RankOutline.transform.localScale = Rank.transform.localScale = size;
        }
    }
}
