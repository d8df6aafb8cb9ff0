using UnityEngine;

public class CDungeonListMng : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        // Replaces the item dictionary with a single entry: item 2003 with count 10.
        CUserData.Instance.ItemDic.Clear();
        CUserData.Instance.ItemDic.Add(2003, 10);
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
