/*
 * Bridges Unity and native iOS in-app purchase functions. Requests go out through the extern
 * functions, and a purchase result arrives in ResultBuyItem. ResultBuyItem forwards the receipt to
 * the game server as a PAYMENT_TEAR packet. A lazily created singleton also keeps the last log
 * text.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class iOSManager : MonoBehaviour
{
    static iOSManager _instance;
    public static iOSManager GetInstance()
    {
        // Unity's overloaded == treats a destroyed component as null, so in that case a new
        // GameObject and component are created too.
        if (_instance == null)
        {
            GameObject go = new GameObject("iOSManager");
            _instance = go.AddComponent<iOSManager>();
        }
        return _instance;
    }
	
    /// <summary>
    /// "__Internal" binds to functions linked statically into the app, as in iOS builds.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void iOSInAppInit();
	
    [DllImport("__Internal")]
    private static extern void iOSBuyItem(string strProductId);
	
    [DllImport("__Internal")]
    private static extern void iOSRestoreCompletedTransactions();
	
    string strLog = "Unity3D iOS In App Purchase Sample";
	
    public string strPostMsg = string.Empty;
	
    public void InAppInit()
    {
        iOSInAppInit();
    }
	
    public void BuyItem(string strProductId)
    {
        iOSBuyItem(strProductId);
    }

    public void ResultBuyItem(string strResult)
    {
        SetLog("ResultBuyItem " + strResult);

        Debug.Log("strResult = " + strResult);
		
        // Cleared first so that no fields left from an earlier packet are sent with this one.
        CSendPacket.Instance.packetDatas.Clear();
        CSendPacket.Instance.AddPacketDatas("action", "payresult_appstore");
        CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
        // The result string from the native side is passed unchanged as the receipt value.
        CSendPacket.Instance.AddPacketDatas("receipt", strResult);
        CSendPacket.Instance.SendMessage(PacketType.TYPE.PAYMENT_TEAR, true);
    }
	
    public void RestoreCompletedTransactions()
    {
        iOSRestoreCompletedTransactions();
    }
	
    public void ResultRestoreItem(string strRestoreItemId)
    {
        // A restore result is only recorded in the log text; nothing is sent to the server.
        SetLog("ResultRestoreItem " + strRestoreItemId);
    }
	
    public void SetLog(string _strLog)
    {
        strLog = _strLog;
    }
	
    public string GetLog()
    {
        return strLog;
    }
}
