using UnityEngine;

public class CGenerateSuccessQuest : MonoBehaviour {
	
	public enum Quest_Type{
		NORMAL_QUEST,
		HIDDEN_QUEST
	};
	
	public UILabel quset_Succes_Name;
	public UIEventListener uiEvenetListener;
	
	public int questId;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// 달성한 퀘스트 생성
	public void GenerateSuccessQuest(int id, Quest_Type qt){
		
		// A Quest_Type outside both cases leaves the label, id and click handler unchanged.
		switch(qt){
		case Quest_Type.NORMAL_QUEST:
			questId = id;
			// questTable must hold id, or this lookup fails before the handler is set.
			quset_Succes_Name.text = CTables.questTable[id].name;
			uiEvenetListener.onClick = OnClickNormalQuest;
			break;
		case Quest_Type.HIDDEN_QUEST:
			questId = id;
			quset_Succes_Name.text = CTables.questTable[id].name;
			uiEvenetListener.onClick = OnClickHiddenQuest;
			break;
		}
	}
	
	
	// 히든 퀘스트를 눌렀을때
	private void OnClickHiddenQuest(GameObject go){
		// Uses the questId stored at generation time, not anything from go.
		CHiddendQuestPopUp.instance.HiddenQuestShowPopUp(questId);
	}
	
	
	// 일반 퀘스트를 눌렀을때
	private void OnClickNormalQuest(GameObject go){
		CSuccessQuestPopUp.instance.ShowSuccessQuest(questId);
	}
}
