/*
 * Fills one damage-ranking row with level, nickname, rank and damage, and gives the local player's
 * row a distinct background.
 */
using UnityEngine;

public class CSbossDLItem : MonoBehaviour {
    public UILabel Level;
    public UILabel Nickname;
    public UILabel Ranking;
    public UISprite RankingSprite;
    public UILabel Damage;
    public UISprite ItemBg;
    public UITexture UserImage;

    private readonly int MAX_SPRITE_RANKING = 4;

    public void SetLabelProperty(int lev, string nickName, int rank, int damage) {
		if (Application.loadedLevelName.Equals("DungeonListScene")) {
			// 슈퍼보스 추가 컨텐츠 윈도우에서는 Item의 bg를 앞으로 당긴다.
			Vector3 tempVec3 = this.ItemBg.transform.localPosition;
			// In DungeonListScene the background is moved to z -50.
			tempVec3.z = -50.0f;
			this.ItemBg.transform.localPosition = tempVec3;
		}

		this.Level.text = lev.ToString();
        this.Nickname.text = nickName;
        // Ranks below 4 show sprite "ranking_<rank>" with blank text; for example, rank 2 shows
        // "ranking_2" and rank 4 shows the text "4".
        if (rank < this.MAX_SPRITE_RANKING) {
            this.RankingSprite.spriteName = string.Format("ranking_{0}", rank);
            this.RankingSprite.enabled = true;
            this.RankingSprite.MakePixelPerfect();
            this.Ranking.text = string.Empty;
        } else {
            this.Ranking.text = rank.ToString();
            this.RankingSprite.enabled = false;
        }
        this.Damage.text = damage.ToString();

        // The background sprite is only ever changed to the highlight, never reset.
        if (nickName.Equals(CUserData.Instance.nickname)) {
            this.ItemBg.spriteName = "user ranking box";
        }
    }
}
