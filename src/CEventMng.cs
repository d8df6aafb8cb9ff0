/*
 * Sends an event pre-registration code. CheckCodeAccept shows a popup if the input field is empty;
 * otherwise it packs the action, user id, phone number and typed code into one packet and sends
 * it.
 */
using UnityEngine;

public class CEventMng : MonoBehaviour 
{
	public UIInput	input;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	void CheckCodeAccept () 
	{
		if (input.text.Length == 0)
		{
			CImagePopup.ShowPopup("event_not_input_code", CImagePopup.POPUP_TYPE.CONFIRM);
			return;
		}
		
		CSendPacket.Instance.AddPacketDatas("action", "event_preregist");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas("phonenum", InAppManager.Instance.GetPhoneNumber());
		CSendPacket.Instance.AddPacketDatas("registcode", input.text);
		
		CSendPacket.Instance.SendMessage(PacketType.TYPE.EVENT_REGISTER_CODE, true);
		
	}
	void OnCloseClick () 
	{
		
	}
}
