/*
 * Fills one battle-history row with the opponent's name, card, rank and battle time, plus a win or
 * lose sprite.
 */
using UnityEngine;

public class CPvpRecordItem : MonoBehaviour
{
    public UILabel Level;
    public UILabel NickName;
    public UILabel Rank;
    public UILabel RankOutline;
    public UILabel BattleTime;
    public UITexture UserImage;
    public UISprite Result;
    public CGenerateCard BReaderCard;

    private readonly Vector3 NONE_RANK_SIZE = new Vector3(16f, 16f, 1f);

    public void SetPvpRecordProperty(int level, string nickname, CCardData cardData, int rank, string battleTime, bool isWin)
    {
        Level.text = string.Empty;
        NickName.text = nickname;

        string rankTxt = rank.ToString();
        // A rank of -1 becomes "-", which has one character and so skips the resize below; 0
        // becomes the localized no-rank text at 16x16 scale.
        if (rank == -1)
        {
            rankTxt = "-";
        }

        // 다소 특이한 테이블 값 때문에 분기처리 사용
        if (rankTxt.Equals("0"))
        {
            rankTxt = Localization.instance.Get("pvp_nonexist_rank");
            RankOutline.transform.localScale = Rank.transform.localScale = NONE_RANK_SIZE;
        }

        Rank.text = RankOutline.text = rankTxt;

        BattleTime.text = battleTime;

        BReaderCard.GenerateNotExistCard(cardData);


        if (isWin)
        {
            Result.spriteName = "record_win";
        }
        else
        {
            Result.spriteName = "record_lose";
        }


        // rank 텍스트 사이즈 조정
        int resizeValue = Rank.text.Length - 4;
        // Ranks longer than four characters shrink the label's x scale by 2 per extra character.
        if(resizeValue > 0)
        {
            Vector3 size = Rank.transform.localScale;
            size.x -= 2 * resizeValue;
            RankOutline.transform.localScale = Rank.transform.localScale = size;
        }
    }
}
