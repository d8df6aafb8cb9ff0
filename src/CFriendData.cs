/*
 * Holds one friend's profile (id, name, level, last login, greeting, leader card) along with popup
 * and button state. A lazily created shared instance is reached through Instance, using the
 * private constructor. The public constructor builds separate per-friend objects that leave that
 * shared instance unchanged.
 */
using UnityEngine;

public class CFriendData
{
	private CFriendData()
	{
	}
	
	private static CFriendData instance = null;
	
	/// <summary>
	/// Creates the shared object on first access and returns the same object afterwards.
	/// </summary>
	public static CFriendData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CFriendData();
			}
			else
			{
				return instance;
			}
			
			return instance;
		}
	}

	public string 	userId;
	public string 	userName;
	public int 		userLv;
	public string 	userLastLoginDate;
	public string 	userLastLoginTime;
	public string 	greatingMessage;
	
	public CCardData userLeaderCard;
	
	/// <summary>
	/// Starts as the request popup type until set otherwise.
	/// </summary>
	private CGlobalvariable.FRIEND_POP_TYPE friendPopType = CGlobalvariable.FRIEND_POP_TYPE.REQUEST_POP_TYPE;
	public CGlobalvariable.FRIEND_POP_TYPE FriendPopType
	{
		get{return friendPopType;}
		set{friendPopType = value;}
	}
	
	private CGlobalvariable.FRIEND_BUTTON_TYPE friendButtonType;
	
	public CGlobalvariable.FRIEND_BUTTON_TYPE buttonType
	{
		get	{ return friendButtonType; }
		set	{ friendButtonType = value; }		
	}

	private bool isHealing;
	public bool IsHealing
	{
		get	{ return isHealing; }
		set	{ isHealing = value; }
	}
	
	private bool isBattle;
	public bool IsBattle
	{
		get	{ return isBattle; }
		set	{ isBattle = value; }
	}
	
	private int copyLimitTime;
	public int CopyLimitTime
	{
		get{return copyLimitTime;}
		set{copyLimitTime = value;}
	}

	/// <summary>
	/// Sets only the profile fields. Popup type keeps its default, and button type, flags and
	/// CopyLimitTime start at their type defaults.
	/// </summary>
	public CFriendData(string _userId, string _userName, int _userLv, string _userLastLoginDate, string _userLastLoginTime, string _greatingMessage, CCardData _userLeaderCard)
	{
		userId				= _userId;
		userName			= _userName;
		userLv				= _userLv;
		userLastLoginDate	= _userLastLoginDate;
		userLastLoginTime	= _userLastLoginTime;
		greatingMessage		= _greatingMessage;
		
		userLeaderCard		= _userLeaderCard;
	}

	public void Initialize()
	{
	}
}
