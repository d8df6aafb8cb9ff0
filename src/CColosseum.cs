/*
 * Sends a pvpenter request with the user id and a league. A user above level 15 gets league 1 and
 * one at level 15 or below gets league 2, stored in static pvpleague.
 */
using UnityEngine;

public class CColosseum : MonoBehaviour
{
	public static int pvpleague = 0;

	private void OnClickColosseumBtn(GameObject go)
	{
		CSendPacket.Instance.AddPacketDatas("action", "pvpenter");
		if (CUserData.Instance.userLv > 15)
		{
			CColosseum.pvpleague = 1;
		}
		else
		{
			CColosseum.pvpleague = 2;
		}
		CSendPacket.Instance.AddPacketDatas("pvpleague", CColosseum.pvpleague.ToString());
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		CSendPacket.Instance.SendMessage(PacketType.TYPE.PVP_ENTER, true);
	}
}
