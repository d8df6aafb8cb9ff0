using System;
using UnityEngine;
using System.Collections;

public class DebugManager : SingleObject<DebugManager>
{
	#region " DebugEvent "
	public bool m_TutorialSkipFlag = false;
	public bool m_CacheClearFlag = false;
	public bool m_MonsterBookFree = false;
	public bool m_TutorialQuestWriter = false;
	public bool m_UseLocalDatabase = false;
	public static bool M_DeckFlag = false;
	#endregion
	
	#region " Sprite Testing "
	public int m_IconTestSheet = 1;
	public static GameObject spriteFont;
	public static GameObject parent;
	public static int user_id;
	public int m_DebugQuestProgress = 0;
	public bool m_DebugResourceView = false;
	
	public static int g_cost = 999;
	
	public static bool g_CheckLog = false;
	public static bool g_RaidBossStatus = true;
	#endregion
	
	#region " Device Processor "
	public static bool isIPhone5
		{
		get
		{
			bool a_Check = false;
			
			return a_Check;
		}
	}
	
	private void Awake()
	{
		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			m_DebugQuestProgress = 0;
			break;
		}
	}
    
	private void Start()
	{
		m_UseLocalDatabase = false;
		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer: //iOS
		case RuntimePlatform.Android: //Android
			G_SetDebugLog("persistentDataPath: " + Application.persistentDataPath);
			break;
		}
        
        if(isDebugMode == true)
		{
			g_CheckLog = true;
		}
	}
	public void m_ResetDebugCacheClear()
		{
		if(m_CacheClearFlag == true)
			{
			#if UNITY_EDITOR
			CCacheManager.Instance.DeleteCacheData();
			#endif
			}
		}
	#endregion
	
	#region " Engine Processer "
	public static bool isDebugMode
	{
		get
		{
			switch(Application.platform)
			{
			case RuntimePlatform.IPhonePlayer: //iOS
			case RuntimePlatform.Android: //Android
				if(Debug.isDebugBuild == true)
				{
					return true;
				}
				break;
			default:
				return true;
			}
			return false;
		}
	}
	
	public static void G_SetDebugError(object str)
	{
		if(isDebugMode == false) { return; }
		Debug.LogError(str);
	}
	

	public static bool G_DeckFlag
	{
		get
		{
			return M_DeckFlag;
		}
	}
	public static void G_DebugLogTestIphone(string log)
	{
	}
	
	public static void G_SetDebugWarning(object str)
	{	
		if(g_CheckLog == false) { return; }
		if(isDebugMode == false) { return; }
		Debug.LogWarning(str);
	}
	
	public static void G_SetDebugLog(object str)
	{
		if(g_CheckLog == false) { return; }
		if(isDebugMode == false) { return; }
		Debug.Log(str);
	}
	
	public static void G_SetDebugLog(object str, UnityEngine.Object context)
	{
		if(g_CheckLog == false) { return; }
		if(isDebugMode == false) { return; }
		Debug.Log(str, context);
	}
	
	public static void G_SetDebugText(Rect rect, string str)
	{
		if(g_CheckLog == false) { return; }
		GUI.Label(rect, str);
	}
	#endregion
	
	#region " 레벨 이동시 메모리 정리 "
	private void ReceiveMemoryWarning(string _object)
	{
		Debug.Log("Unity - ReceiveMemoryWarning");
		
		StartCoroutine(ReleaseMemory());
	}
	
	private IEnumerator ReleaseMemory()
	{
		AsyncOperation a_AsyncOperation = Resources.UnloadUnusedAssets();
		
		Debug.Log("ResourceClearStart");
		yield return a_AsyncOperation;
		Debug.Log("ResourceClearEnd");
		
		System.GC.Collect();
		Debug.Log("Collect");
	}
	#endregion
}
