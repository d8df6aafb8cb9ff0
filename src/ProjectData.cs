/*
 * Holds game-wide constants and static flags, plus a singleton component that survives scene loads
 * and applies m_TargetFrameRate as Application.targetFrameRate when it wakes. The base layout size
 * is 640x960, with a 640x1136 variant, and ResolutionSwitch reads these sizes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ProjectData : SingleObject<ProjectData>
{
	#region " 상수 선언 "
	public const int g_MyPageBannerMax = 3;
	public const int MONSTER_BOOK_PER_PAGE = 100;
	
	public const int g_BoxListItemWidth = 5;
	public const int G_SellSelectMax = 10;
	
	public const int g_QuestTypeMax = 3;
	public const int g_QuestAreaMax = 7;
	
	public const int g_RarityMax = 8;
	
	public const int g_TutorialQuest = 3;
	public const int g_MonsterParamMax = 6;
	public const int g_TutorialQuestMax = 3;
	public const int g_RaidFriendMax = 4;
	public const int g_RaidFriendPoint = 10;
	public const int g_PlayerLocation = 13;
	public const int g_FriendOrganization = 5;
	
	public const int g_formation_max = 3;
	public const int g_deck_max = 3;
	public const int g_location_max = 6;
	
	public const float  m_ScreenWidth	= 640f;
	public const float  m_ScreenHeight	= 960f;
	
	public const float  m_ScreenWidth_I5	= 640f;
	public const float  m_ScreenHeight_I5	= 1136f;
	
	public const int m_PlayerCosTaktLevel = 1;
	
	/// <summary>
	/// 128 * 1024 * 1024 = 134,217,728 bytes; the L suffixes make the product a long from the first
	/// factor.
	/// </summary>
	public const long m_CacheMaxBytes = 128L * 1024L * 1024L;
	
	public const int m_RareMaxCount = 8;
	
	public const int g_model_mesh_count = 2;
	
    public const string g_MonsterResource = "MON";
    
    /// <summary>
    /// Index 0 is String.Empty, so that entry adds no suffix, while index 3 yields "_C"; the 11
    /// entries cover indices 0 to 10.
    /// </summary>
    public static List<string> g_EvolutionResource = new List<string>(new string[] {String.Empty, "_A", "_B", "_C", "_D", "_E", "_F", "_G", "_H", "_I", "_J"});
    
    public const int g_StrongMaterialMax = 6;
    
    public const int g_OverListItemBox = 15;
	
	public const int g_SendMailStringMax = 250;
	
	public static List<int> g_DefaultQuestList = new List<int>(new int[]{1,2,3});
	public static List<int> g_NormalQuestList = new List<int>(new int[]{4});
	
	public const int g_CheckSellRarity = 3;
	
	public const int PLAYER_MONSTER_ID = 0;
	
	public static bool isWebViewShow = false;
	
	// 오프라인에서 게스트로그인을 했는 지 체크
	public static bool onGuestLogin = false;
	
	// 친구에게 선물 플래그 체크
	public static bool isFriendPresent = true;
	
	public const int CHANGE_DATETIME = 4;
	
	public static bool g_iOSPosition
		{
		get
			{
			return false;
			}
		}
	
	public static bool g_CheckiOS5s
		{
		get
			{
			// True only on the iPhone player with Screen.height strictly between 1100 and 1150:
			// 1136 passes, while 1100, 960 or any other platform gives false.
			if((Application.platform == RuntimePlatform.IPhonePlayer) && ((Screen.height > 1100) && (Screen.height < 1150)))
				{
				return true;
				}
			
			return false;
			}
		}
	
	public const int g_MonsterIconSheetCount = 24;
	public const int g_GetPresentMax = 20;
	#endregion
	
	#region " 변수 선언 "
	public Texture[] loadingTip_Textures;
	public Shader loadingTipShader;
	#endregion
	
	#region " 변수 접근 기능 "
	public int m_TargetFrameRate = 30;
	#endregion

	#region " 기본 Loop "
	private void m_SetFrameRate()
		{
		Application.targetFrameRate = m_TargetFrameRate;
		}
	
	/// <summary>
	/// The frame rate is applied only here, so a later change to m_TargetFrameRate has no effect
	/// until m_SetFrameRate runs again.
	/// </summary>
	private void Awake()
        {
		DontDestroyOnLoad(gameObject);
		m_SetFrameRate();
		}
	#endregion
	}
