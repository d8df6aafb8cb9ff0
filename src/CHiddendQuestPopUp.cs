using UnityEngine;

/// <summary>
/// The popup a completed hidden quest's row opens: the quest's name and comment from the
/// QuestTable, closed by its button. The class name is spelled as the callers spell it.
/// </summary>
public class CHiddendQuestPopUp : MonoBehaviour
{
	public static CHiddendQuestPopUp instance = null;

	public UILabel nameLabel;
	public UILabel commentLabel;
	public GameObject CloseButton;

	public bool isVisible = false;

	void Awake()
	{
		instance = this;
		UIEventListener.Get(CloseButton).onClick = OnClickClose;
		gameObject.SetActiveRecursively(false);
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void HiddenQuestShowPopUp(int questId)
	{
		isVisible = true;
		gameObject.SetActiveRecursively(true);

		nameLabel.text = CTables.questTable[questId].name;
		commentLabel.text = CTables.questTable[questId].comment;
	}

	private void OnClickClose(GameObject go)
	{
		isVisible = false;
		gameObject.SetActiveRecursively(false);
	}
}
