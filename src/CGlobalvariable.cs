/*
 * Gathers game-wide state as static members: enums for battle modes, card grades, buffs, dungeon
 * objects, friends and items; small structs carrying broadcast messages, friend timers, monster
 * and raid data; readonly constants for timing, positions, scales and item ids; and mutable flags,
 * names and counters that scenes and systems read and write. Every field is static, so all callers
 * share one copy, and a value set in one scene is still there in the next. The super boss damage
 * total is the one value here kept as a key-and-value pair through CUtil.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;


[Serializable]
public class CGlobalvariable
{
	/// <summary>
	/// Seven bracketed hex colors, as many entries as BUFF_TYPE has members.
	/// </summary>
	public static readonly string[] buffLabelColors = {"[E01B1B]", "[F9F801]", "[2CA6FC]", "[5BFA30]", "[FE6201]", "[FD0C0C]", "[5CF4F6]"};
	public static readonly string goldRGB = "[FFFF00]";
	public static readonly string tearRGB = "[0088FF]";
	/// <summary>
	/// Values run from 0 to 4; battleType starts as NORMAL_MODE.
	/// </summary>
	public enum BATTLE_TYPE 
	{
		NORMAL_MODE = 0,
		BOSS_MODE,
		SUPER_BOSS_MODE,
		PVP_MODE,
		SPARING_MODE
	};
	/// <summary>
	/// Starts at 1, so LIMIT_GRADE is 7 and a default CARD_GRADE value of 0 names no member.
	/// </summary>
	public enum CARD_GRADE
	{
		NORMAL = 1,
		SUPER_NORMAL,
		ELITE,
		SUPER_ELITE,
		MASTER,
		SUPER_MASTER,
		LIMIT_GRADE
	};
	public enum INCHANT_LEVEL
	{
		NONE = 0,
		ONE,
		TWO,
		THREE
	};
	public enum SKILL_AREA
	{
		SINGlE_AREA = 0,
		ROW_AREA,
		COL_AREA,
		ALL_AREA
	};
	public enum DUNGEON_ENTER_TYPE
	{
		SUPER_BOSS_CONTACT = 0,
		SUPER_BOSS_SUCCESS,
		SUPER_BOSS_FAILED
	};

	/// <summary>
	/// Values run from 0 for TYPE_HP to 6 for TYPE_SKILL.
	/// </summary>
	public enum BUFF_TYPE
	{
		TYPE_HP = 0,
		TYPE_ATK,
		TYPE_DEF,
		TYPE_DEX,
		TYPE_CON,
		TYPE_CRI,
		TYPE_SKILL
	};
	public static readonly int SPEECH_RATIO = 10;

	// Root Directory Path
	public static string g_rootDirectory = string.Empty;
	public enum MESSAGE_TYPE
	{
		SUPERBOSS_TYPE = 1,
		GETCARD_TYPE,
		OTHER_MESSAGE
	}

	public struct BroadCasting
	{
		public MESSAGE_TYPE type;
		public string userID;
		public int targetID;
		public string Message;
	}
	/// <summary>
	/// Being a struct, a method called on a copy, such as a list element or a property result,
	/// changes only that copy.
	/// </summary>
	public struct FriendTime
	{
		public int StartTime;
		public int LimitTime;

		public void ChangeStartTime( int sTime )
		{
			StartTime = sTime;
		}

		/// <summary>
		/// Subtracts rather than assigns, unlike ChangeStartTime: LimitTime 600 after
		/// ChangeLimitTime(60) is 540.
		/// </summary>
		public void ChangeLimitTime( int lTime )
		{
			LimitTime -= lTime;
		}
	}
	/// <summary>
	/// Held by value in the monster list, so an element is changed by reading it, editing it and
	/// writing it back.
	/// </summary>
	public struct MonsterData
	{
		public int monsterLv;
		public int monsterId;
		public float monsterHp;
		public float monsterMaxHp;
		public float sBossRemainSec;
	}
	public struct SuperBossData
	{	
		public int raidIdx;
		public int limitTime;
		public DUNGEON_ENTER_TYPE type;
	}
	public static readonly string BUNDLE_FILE_EXTENTION = ".bundle";
	public static bool isNonEscape = false;
	public static string prevSceneName = string.Empty;
	public static string nextSceneName = string.Empty;
	public static bool isNewFriend = false;
	public static bool isQuestCheck = false;
	public enum FRIEND_BUTTON_TYPE
	{
		NONE = 0,
		HEALING_BUTTON,
		BATTLE_BUTTON
	}
	public enum FRIEND_POP_TYPE
	{
		DUNGEON_POP_TYPE = 0,
		SEARCH_POP_TYPE,
		FRIEND_LIST_POP_TYPE,
		REQUEST_POP_TYPE
	}
	public static bool isSkipMonster = false;
	public static bool isRecommendUser = false;
	public static bool isSuperCard = false;
	public static bool isBattleTestMode = false;
	public static bool isReleaseVersion = false;
	public static bool isEndBattle = false;
	public static string friendId = string.Empty;
	public static string currentSceneName = string.Empty;
	public static ulong pvpUniqueId = 0;
	public static string EnemyName = "Test";
	public static string DungeonName = "용암던전";

	public static readonly byte[] secretCode = { (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0 };

	public static CPanelData pvpPanelData;

	public static bool isTutorialUser = false;
	public static int tutorialStep = 0;

	public static DUNGEON_OBJ_TYPE dungoeon_Type = DUNGEON_OBJ_TYPE.NONE;

	public static BATTLE_TYPE battleType = BATTLE_TYPE.NORMAL_MODE;
	public enum LOCKON_TYPE
	{
		ENEMY_LOCK = 0,
		USER_LOCK,
		ENEMY_RANDOM,
		USER_RANDOM
	};

	public enum DUNGEON_OBJ_TYPE
	{
		NONE = 0,
		MONSTER,
		CLOSE_CHEST,
		SEARCH_FRIEND,
		CLOSE_RARE_CHEST,
		OPEN_MONSTER,
		OPEN_CHEST,
		OPEN_RARE_CHEST,
		BOSS_MONSTER
	};


	public static readonly int BOSS_TILE_POS = 4;
	public static readonly int SUPERBOSS_TILE_POS = 4;
	public static readonly int START_MOVING_SPEED = 5;
	public static readonly int HP_CON_FACTOR = 5;
	public static readonly int CRITICAL_RATIO = 5;
	public static readonly float MONSTER_SKILL_RATIO = 0.1f;

	public static readonly float MOSTER_LEV_RISE = 0.05f;

	public static readonly int HEALING_HP_TIME = 72;
	public static readonly int TIME_DEFAULT = 60;
	public static readonly int SUPER_BOSS_TIME = 3600;
	public static readonly int DAY_DEFAULT = 24;
	public static readonly float PUT_EFFECT_DURATION_TIME = 2.0f;

	public static readonly int MAX_ENCHANT_LEVEL = 3;


	/// <summary>
	/// Not readonly, unlike the constants around it, so any code can change the battle speed at
	/// runtime.
	/// </summary>
	public static float BATTLE_SPEED = 1.3f;
	public static float PRE_BATTLE_SPEED = 1.0f;

	public static readonly int HALF_WIDTH = 240;
	public static readonly string VERSION = "1.0.0";


	public static bool isBattleWin = false; //true : your team is win, false : your team lose
	

	/// <summary>
	/// Fixed Start//////////////////////////////
	/// </summary>
	public static readonly Vector3 DEFAULT_MON_CIRCLE_SIZE = new Vector3(0.3f, 0.3f, 1.0f);
	public static readonly Vector3 DEFAULT_SHADOW_SIZE = new Vector3(0.3f, 0.3f, 1.0f);
	public static readonly Vector3 LIMIT_TIME_POS = new Vector3(139.0f, 313.0f, -20.0f);
	
	public static readonly Vector3 IMG_POPUP_OVER_POS = new Vector3(0.0f, 88.0f, -450.0f);
	public static readonly Vector3 IMG_POPUP_POS = new Vector3(0.0f, 88.0f, -200.0f);
	public static readonly Vector3 LOADING_CIRCLE_POS = new Vector3(0.0f, -0.5f, -400.0f);
	public static readonly Vector3 ROT_TRIC_ORIGIN_SCALE = new Vector3(0.78f, 0.78f, 1.0f);
	public static readonly Vector3 ROT_TRIC_DOWN_SCALE = new Vector3(0.0f, 0.78f, 1.0f);
	public static readonly Vector3 RTRIC_MORIGIN_SCALE = new Vector3(0.5f, 0.5f, 1.0f);
	public static readonly Vector3 RTRIC_MDOWN_SCALE = new Vector3(0.0f, 0.5f, 1.0f);
	public static readonly Vector3 DUNGEON_DEFAULT_SHADOW_SIZE = new Vector3(150.0f, 150.0f, 1.0f);
	
	public static bool isSoundInitialize = false;

	public static readonly Vector3 EFF_SCALE = new Vector3(1.5f, 1.5f, 1.5f);

	/// <summary>
	/// Computed once from Screen.width when the class's static fields are initialized, so later
	/// resolution changes are not reflected; a 1280-pixel-wide screen gives 102.4. The three values
	/// below work the same way with Screen.height.
	/// </summary>
	public static readonly float WEB_WIDTH = Screen.width * 0.08f;

	public static readonly float WEB_HEIGHT = Screen.height * 0.2f;

	public static readonly float WEB_NOTICE_BOTTOM = Screen.height * 0.105f;

	public static readonly float WEB_NOTICE_TOP = Screen.height * 0.04f;

	/// <summary>
	/// 3 * 3600 gives 10800.
	/// </summary>
	public static readonly int HOUR_ENOGTH_THREE = 3 * 3600;

	public static readonly int HOUR_ENOGTH_ONE = 3600;

	public static readonly int NORAMAL_GACHA_ITEM = 1010;

	public static readonly int PREMIUM_GACHA_ITEM = 1011;

	public static readonly int HIDDEN_GACHA_ITEM = 1012;

	public static readonly int DUNGEON_ENTER_ITEM = 1020;

	/// <summary>
	/// Fixed End//////////////////////////////
	/// </summary>

	public static bool	isGachaRun = false;

	public static bool isFirstLogin = false;

	public static bool isStatResetState = false;


	public static bool isEventScene = false;
	
	public static bool isEventScene2 = false;

	/// <summary>
	/// Only the first two values are explicit and the rest count on from 2002, so DUNGEON_COUPON is
	/// 2003 and PVP_COUPON is 2006.
	/// </summary>
	public enum ITEM_ID
	{
		NOMAL_GACHA_COUPON = 2001,
		SPECIAL_GACHA_COUPON = 2002,
		DUNGEON_COUPON,
		POWER_BOOST,
		SSPECIAL_GACHA_COUPON,
		PVP_COUPON
	};

	
	public static readonly int MAX_INVEN_SIZE = 130;
	/// <summary>
	/// sbossDmgKey and _sBossSumDamage form a pair that sBossSumDamage reads and writes through
	/// CUtil; the key is public, so it should change only through that property to keep the pair
	/// matched.
	/// </summary>
	public static int sbossDmgKey = 0;
	static int _sBossSumDamage = 0;
	public static int sBossSumDamage
	{
		get { return CUtil.GetDecryptValue(sbossDmgKey, _sBossSumDamage); }
		set { _sBossSumDamage = CUtil.GetEncryptValue(ref sbossDmgKey, value); }
	}

	public static string SBossFinderNickName = string.Empty;

	//Mailbox open to KEY
	public static int mailBoxTabKind = 0;
	/// <summary>
	/// MAIL_BOX is 0 and ALARM_BOX is 1; mailBoxTabKind is a plain int, so comparing it with these
	/// values needs a cast.
	/// </summary>
	public enum MAILBOX_TAB_KIND { MAIL_BOX, ALARM_BOX }
	public static bool isPvpAlreadyBattle = false;

	// For Google Play
	public static string buildtype = "R";

	public static int maxSbossRewardCnt = 0;

	/// <summary>
	/// FOR PVP DATA
	/// </summary>
	public static List<MonsterData> monster = new List< MonsterData >(6);

	/// <summary>
	/// The 6 and 10 are initial capacities only; both lists start with no elements.
	/// </summary>
	public static List< CCardData > pvpCardData = new List< CCardData >(10);

	public static uint totalMailItem = 3;

	public static bool isBattleViewEnable = true;

	public static bool isLevelUpRewardPopup = false;

	public static bool isLevelUpCondition = false;

	public static bool isShowRecommandNickname = false;

	// for PVP
	public static int pvpleague = 0;
	public static int leagueranking = 0;
	public static int SuccessQuest = 0;
	public static string packageAllBuy = string.Empty;
	public static int roulettepoint = 0;
	public static string rouletteproduct = string.Empty;
	public static string rouletteproduct2 = string.Empty;
	public static int rouletteproduct3 = 0;
	public static string onedayroulette = string.Empty;
	public static bool rouletteGo = false;
	public static string battleChest = string.Empty;
}
