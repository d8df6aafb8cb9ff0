/*
 * Builds the super-boss damage ranking from CSuperbossResult.damageList. CreateDLItems
 * instantiates one row per entry under this transform, fills it, mirrors the local player's entry
 * into MyDLItem and then repositions the grid. While the list has more than 10 entries, Update
 * deactivates rows far from the panel's current offset.
 */
using UnityEngine;

public class CCreateDamageList : MonoBehaviour {
    public GameObject DLItem;
    public CSbossDLItem MyDLItem;
    public UIGrid uiGrid;

    void Start() {
    }
    void Update() {
        this.CheckUnActive();
    }

    private void CheckUnActive() {
        if (CSuperbossResult.damageList.Count <= 10) return; // 리스트의 개수가 적을 경우 수행할 필요가 없음

        for (int i = 0; i < this.transform.childCount; i++) {
            // The offset is the panel y minus the child's absolute y. For example, a panel at 100
            // and a row at -700 give -600, which is outside ±500, so that row is hidden until it
            // scrolls back in range.
            float localPos = this.transform.localPosition.y - Mathf.Abs(this.transform.GetChild(i).localPosition.y);
            if (localPos > 500 || localPos < -500) {
                if (this.transform.GetChild(i).gameObject.active) this.transform.GetChild(i).gameObject.active = false;
            } else {
                if (!this.transform.GetChild(i).gameObject.active) this.transform.GetChild(i).gameObject.active = true;
            }
        }
    }

    public void CreateDLItems() {
        foreach (CDamageInfo damageInfo in CSuperbossResult.damageList) {
            GameObject goItem = (GameObject)Instantiate(DLItem);
            goItem.transform.parent = this.transform;
            goItem.transform.localScale = Vector3.one;
            // This is only a starting position; uiGrid.Reposition at the end lays the rows out.
            goItem.transform.localPosition = Vector3.one;
            goItem.name = damageInfo.ranking.ToString();
            goItem.GetComponent<CSbossDLItem>().SetLabelProperty(damageInfo.level, damageInfo.nickName, damageInfo.ranking, damageInfo.damage);

            // Matches by nickname. If several entries match, the last one wins.
            if (damageInfo.nickName.Equals(CUserData.Instance.nickname) && this.MyDLItem != null) {
                this.MyDLItem.SetLabelProperty(damageInfo.level, damageInfo.nickName, damageInfo.ranking, damageInfo.damage);
            }
        }

		// 4명 미만일 경우 드래그 잠금
		if (this.gameObject.name.Equals("_SBossDamageList") && Application.loadedLevelName.Equals("DungeonListScene")) {
			// Dragging is locked only for this object name in DungeonListScene, and only when
			// there are fewer than 4 entries.
			if (CSuperbossResult.damageList.Count < 4) this.GetComponent<UIDraggablePanel>().enabled = false;
		}

        this.uiGrid.Reposition();
    }
}
