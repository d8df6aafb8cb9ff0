/*
 * Rebuilds the completed-quest rows. MakeSuccessQuest first destroys the rows held in
 * CUserData.questSuccessDic, then copies questTemplate once per listed quest id into questGrid.
 * Each new row is recorded in that dictionary, so the next call can remove it. CountLabelInit
 * fills the count label on its own.
 */
using UnityEngine;

/// <summary>
/// Builds the completed-quest panel's rows: one CGenerateSuccessQuest per id in
/// CUserData.questSuccessList, kept in questSuccessDic, and shows the completed count
/// (CGlobalvariable.SuccessQuest).
/// </summary>
public class CMakeSuccessQuest : MonoBehaviour
{
	public static CMakeSuccessQuest instance = null;

	public GameObject questTemplate;
	public UIGrid questGrid;
	public UILabel countLabel;

	/// 히든 퀘스트의 Get_quest_type
	private readonly int HIDDEN_QUEST_TYPE = 2;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	// 달성한 퀘스트 목록 생성
	public void MakeSuccessQuest()
	{
		foreach (CGenerateSuccessQuest quest in CUserData.Instance.questSuccessDic.Values)
		{
			if (quest != null)
			{
				DestroyObject(quest.gameObject);
			}
		}
		CUserData.Instance.questSuccessDic.Clear();

		foreach (int questId in CUserData.Instance.questSuccessList)
		{
			// Ids missing from questTable are skipped, and a repeated id yields one row only,
			// since Add would throw on a duplicate key.
			if (!CTables.questTable.ContainsKey(questId) || CUserData.Instance.questSuccessDic.ContainsKey(questId))
			{
				continue;
			}

			GameObject row = (GameObject)Instantiate(questTemplate);
			// The id is zero-padded to four digits, e.g. id 7 gives Quest0007.
			row.name = string.Format("Quest{0:D4}", questId);
			row.transform.parent = questGrid.transform;
			// Setting the parent keeps the world scale, so the local scale is reset to match the
			// grid.
			row.transform.localScale = Vector3.one;

			CGenerateSuccessQuest quest = row.GetComponent<CGenerateSuccessQuest>();
			if (CTables.questTable[questId].Get_quest_type == HIDDEN_QUEST_TYPE)
			{
				quest.GenerateSuccessQuest(questId, CGenerateSuccessQuest.Quest_Type.HIDDEN_QUEST);
			}
			else
			{
				quest.GenerateSuccessQuest(questId, CGenerateSuccessQuest.Quest_Type.NORMAL_QUEST);
			}
			CUserData.Instance.questSuccessDic.Add(questId, quest);
		}

		questGrid.Reposition();
	}

	public void CountLabelInit()
	{
		countLabel.text = CGlobalvariable.SuccessQuest.ToString();
	}
}
