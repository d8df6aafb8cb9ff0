/// <summary>
/// Fills a UI grid with every reward gathered so far in the dungeon, each time this object is
/// enabled. OnEnable destroys the previous entries, then ResultRewardGiveUpChest reads
/// CDungeonProcessData. It instantiates one card per reward card and one panel per reward panel. It
/// adds one result entry for each of gold, stars, card experience and power whose total is above
/// zero. Each entry gets a UIDragPanelContents pointing at the give-up panel's UIDraggablePanel so
/// the list scrolls, and the grid is laid out at the end.
/// </summary>
public class CDungeonGiveUpChest : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject cardTemplate;
    public UnityEngine.GameObject panelTemplate;
    public UnityEngine.GameObject resultTemp;
    public UnityEngine.GameObject DungeonGiveUpPanel;
    private UIGrid uiGrid; 

    void OnEnable() {
        uiGrid = GetComponent<UIGrid>();

        // This removes entries from the previous enable so rewards are not listed twice. Unity
        // defers destruction to the end of the frame, so childCount does not shrink during the
        // loop and every child is visited.
        for (int i = 0; i < transform.childCount; i++)
            UnityEngine.Object.DestroyObject(transform.GetChild(i).gameObject);

        ResultRewardGiveUpChest();
    }
    private void Update() {

    }

    private void ResultRewardGiveUpChest() {
        // The card count follows DungeonRewardCard, so an empty list adds no cards.
        for (int i = 0; i < CDungeonProcessData.Instance.DungeonRewardCard.Count; i++) {
            UnityEngine.GameObject Card = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(cardTemplate);
            Card.transform.parent = transform;
            Card.transform.localScale = new UnityEngine.Vector3(0.35f, 0.35f, 0.35f);
            // Cards sit one unit in front of this object's local z, while the result entries below
            // use no offset.
            Card.transform.localPosition = new UnityEngine.Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 1);
            // Each card is built from the DungeonRewardCard entry at the same position.
            Card.GetComponentInChildren<CGenerateCard>().GenerateNonInvenCard(CDungeonProcessData.Instance.DungeonRewardCard[i]);
            // Adding UIDragPanelContents and pointing it at the give-up panel's UIDraggablePanel
            // lets a drag on the entry scroll the list. The same pair of steps is repeated for
            // every entry kind below.
            Card.AddComponent<UIDragPanelContents>();
            Card.GetComponentInChildren<UIDragPanelContents>().draggablePanel = DungeonGiveUpPanel.GetComponentInChildren<UIDraggablePanel>();
        }

        for (int i = 0; i < CDungeonProcessData.Instance.DungeonRewardPanel.Count; i++) {
            UnityEngine.GameObject Panel = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(panelTemplate);
            Panel.transform.parent = transform;
            Panel.transform.localScale = new UnityEngine.Vector3(0.3f, 0.3f, 0.3f);
            Panel.transform.localPosition = new UnityEngine.Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 1);
            // Only the list index i is passed to NoneGenerateBuffPanel, not the DungeonRewardPanel
            // entry itself.
            Panel.GetComponentInChildren<CBuffPanelInven>().NoneGenerateBuffPanel(i);
            Panel.AddComponent<UIDragPanelContents>();
            Panel.GetComponentInChildren<UIDragPanelContents>().draggablePanel = DungeonGiveUpPanel.GetComponentInChildren<UIDraggablePanel>();
        }

        // Each total reuses resultTemp, and the first ResultReward argument picks the kind: 0
        // gold, 1 stars, 2 card experience, 3 power. These match the first four REWARD_TYPE
        // values. A total of zero or less adds no entry.
        if (CDungeonProcessData.Instance.DungeonRewardGold > 0) {
            UnityEngine.GameObject result1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(resultTemp);
            result1.transform.parent = transform;
            result1.transform.localScale = UnityEngine.Vector3.one;
            // Result entries keep unit scale, while cards are shrunk to 0.35 and panels to 0.3.
            result1.transform.localPosition = transform.localPosition;
            result1.GetComponentInChildren<CRewardCreate>().ResultReward(0, 0, CDungeonProcessData.Instance.DungeonRewardGold);
            result1.AddComponent<UIDragPanelContents>();
            result1.GetComponentInChildren<UIDragPanelContents>().draggablePanel = DungeonGiveUpPanel.GetComponentInChildren<UIDraggablePanel>();
        }

        if (CDungeonProcessData.Instance.DungeonRewardStar > 0) {
            UnityEngine.GameObject result2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(resultTemp);
            result2.transform.parent = transform;
            result2.transform.localScale = UnityEngine.Vector3.one;
            result2.transform.localPosition = transform.localPosition;
            result2.GetComponentInChildren<CRewardCreate>().ResultReward(1, 0, CDungeonProcessData.Instance.DungeonRewardStar);
            result2.AddComponent<UIDragPanelContents>();
            result2.GetComponentInChildren<UIDragPanelContents>().draggablePanel = DungeonGiveUpPanel.GetComponentInChildren<UIDraggablePanel>();
        }

        if (CDungeonProcessData.Instance.DungeonRewardCardEXP > 0) {
            UnityEngine.GameObject result3 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(resultTemp);
            result3.transform.parent = transform;
            result3.transform.localScale = UnityEngine.Vector3.one;
            result3.transform.localPosition = transform.localPosition;
            result3.GetComponentInChildren<CRewardCreate>().ResultReward(2, 0, CDungeonProcessData.Instance.DungeonRewardCardEXP);
            result3.AddComponent<UIDragPanelContents>();
            result3.GetComponentInChildren<UIDragPanelContents>().draggablePanel = DungeonGiveUpPanel.GetComponentInChildren<UIDraggablePanel>();
        }

        if (CDungeonProcessData.Instance.DungeonRewardPowrer > 0) {
            UnityEngine.GameObject result4 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(resultTemp);
            result4.transform.parent = transform;
            result4.transform.localScale = UnityEngine.Vector3.one;
            result4.transform.localPosition = transform.localPosition;
            result4.GetComponentInChildren<CRewardCreate>().ResultReward(3, 0, CDungeonProcessData.Instance.DungeonRewardPowrer);
            result4.AddComponent<UIDragPanelContents>();
            result4.GetComponentInChildren<UIDragPanelContents>().draggablePanel = DungeonGiveUpPanel.GetComponentInChildren<UIDraggablePanel>();
        }

        // Reposition lays out the children now, and repositionNow asks the grid to lay them out
        // again on its next update.
        uiGrid.Reposition();
        uiGrid.repositionNow = true;
    }
}
