using UnityEngine;

public class CRoulette : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnRouletteClick(GameObject go)
	{
		// Set before the request so the roulette screen returns to the menu.
		CGlobalvariable.prevSceneName = "MenuScene";
		
		CSendPacket.Instance.AddPacketDatas( "action", "getroulettepoint");
		CSendPacket.Instance.AddPacketDatas( "userid", CUserData.Instance.userId);
		
		// Both fields above must be added before this send.
		CSendPacket.Instance.SendMessage( PacketType.TYPE.ROULETTE_ENTER, true );
	}
}
