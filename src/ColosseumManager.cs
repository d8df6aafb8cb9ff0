using UnityEngine;

public class ColosseumManager : MonoBehaviour {


	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}



	/// <summary>
	/// Refresh button. It needs a CPvpMenu on the parent object.
	/// </summary>
	void OnClickRefresh(GameObject go){
		transform.parent.GetComponent<CPvpMenu>().CreatePvpFighterPanel(false);
	}
}
