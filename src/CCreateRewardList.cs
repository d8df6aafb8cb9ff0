/*
 * Builds the super-boss reward ranking from CSuperbossResult.damageList, one instantiated row per
 * entry, followed by a grid reposition. Besides the list rows, it fills MyRewardItem with the
 * local player's entry and FinderRewardItem with the entry whose nickname matches the boss finder.
 * While the list has more than 10 entries, Update hides rows more than 500 units from the panel's
 * offset.
 */
using UnityEngine;

public class CCreateRewardList : MonoBehaviour {
    public GameObject RewardItem;
    public CSbossRewardItem MyRewardItem;
    public CSbossRewardItem FinderRewardItem;
    public UIGrid uiGrid;

    void Start() {
    }
    void Update() {
        this.CheckUnActive();
    }

    private void CheckUnActive() {
        if (CSuperbossResult.damageList.Count <= 10) return; // 리스트의 개수가 적을 경우 수행할 필요가 없음

        for (int i = 0; i < this.transform.childCount; i++) {
            // Uses the same culling rule as the damage list, measuring the panel y against each
            // child's absolute y.
            float localPos = this.transform.localPosition.y - Mathf.Abs(this.transform.GetChild(i).localPosition.y);
            if (localPos > 500 || localPos < -500) {
                if (this.transform.GetChild(i).gameObject.active) this.transform.GetChild(i).gameObject.active = false;
            } else {
                if (!this.transform.GetChild(i).gameObject.active) this.transform.GetChild(i).gameObject.active = true;
            }
        }
    }

    public void CreateRewardItems() {
        foreach (CDamageInfo damageInfo in CSuperbossResult.damageList) {
            GameObject goItem = (GameObject)Instantiate(RewardItem);
            goItem.transform.parent = this.transform;
            goItem.transform.localScale = Vector3.one;
            goItem.transform.localPosition = Vector3.one;
            goItem.name = damageInfo.ranking.ToString();
            // List rows always get false for the finder flag.
            goItem.GetComponent<CSbossRewardItem>().SetLabelProperty(damageInfo.level, damageInfo.nickName, damageInfo.ranking, false);

            if (damageInfo.nickName.Equals(CUserData.Instance.nickname) && this.MyRewardItem != null) {
                // MyRewardItem gets true only when the local player is also the boss finder.
                bool isFinder = CGlobalvariable.SBossFinderNickName.Equals(CUserData.Instance.nickname);
                this.MyRewardItem.SetLabelProperty(damageInfo.level, damageInfo.nickName, damageInfo.ranking, isFinder);
            }

            // The finder's own row is shown with the flag false, even when the finder is the local
            // player.
            if (damageInfo.nickName.Equals(CGlobalvariable.SBossFinderNickName) && this.FinderRewardItem != null) {
                this.FinderRewardItem.SetLabelProperty(damageInfo.level, damageInfo.nickName, damageInfo.ranking, false);
            }
        }

		// 4명 미만일 경우 드래그 잠금
		if (this.gameObject.name.Equals("_SBossDamageList") && Application.loadedLevelName.Equals("DungeonListScene")) {
			// Dragging is locked only for that object name in DungeonListScene with fewer than 4
			// entries.
			if (CSuperbossResult.damageList.Count < 4) this.GetComponent<UIDraggablePanel>().enabled = false;
		}

        this.uiGrid.Reposition();
    }
}
