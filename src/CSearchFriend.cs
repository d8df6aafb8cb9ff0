/*
 * Checks a nickname typed into friendInput and, if it passes, sends a FIND_FRIEND request and
 * polls for the result in a coroutine. The checks run in order: already a friend, own nickname,
 * empty input, then a weighted length. When the loading circle and popups are gone and isEndSearch
 * is false again, a found user opens in CFriendDetail and the search panel tweens shut,
 * deactivating itself at the closed position.
 */
using UnityEngine;
using System.Collections; 

// 친구 검색
public class CSearchFriend : MonoBehaviour
{
	#region public

	/// <summary>
	/// This is a weighted length window: ASCII letters and digits count 1, and every other
	/// character counts 2.
	/// </summary>
	private const int MIN_NICK_LENGTH = 4;
	private const int MAX_NICK_LENGTH = 8;

	public static		bool 		isEndSearch = false;

	// 닉네임 입력하는 곳
	public 	UIInput 	friendInput;

	private bool 		SearchSucces;

	#endregion
	#region MonoBehaviour
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update ()
	{
	}

	#endregion
	#region Function

	/// 검색창 닫기
	private void CloseBtnClick()
	{
		GetComponentInChildren<TweenPosition>().Play(false);
		GetComponentInChildren<TweenPosition>().onFinished += OnFinished;
	}

	// 친구 검색 시작 ! 
	private void FindBtnClick()
	{	
		// Example: "ab12" weighs 4 and is sent. "abc" weighs 3 and is rejected. Five
		// non-alphanumeric characters weigh 10 and are rejected.
		int regexCount = 0;
		
		for (int i = 0; i < friendInput.text.Length; i++)
		{
			string nicknameSubString = friendInput.text.Substring( i , 1 ); 
			
			if( !IsRegexEnglishNumber(nicknameSubString) )		// 영어 숫자
			{
				regexCount++;
			}
			else												// 한글
			{
				regexCount+=2;
			}
		}
		
		foreach ( CGenerateFriend item in CUserData.Instance.aryfriendList )
		{
			// Only an exact match with an existing friend's name stops the search.
			if (friendInput.text == item.friendData.userName)
			{
				CImagePopup.ShowPopup( "find_have_friend",  CImagePopup.POPUP_TYPE.CONFIRM );
				
				return ;
			}
		}
		
		if (friendInput.text == CUserData.Instance.nickname)
		{
			CImagePopup.ShowPopup( "find_error_mine_nickname",  CImagePopup.POPUP_TYPE.CONFIRM );
		}
		else if (string.IsNullOrEmpty(friendInput.text ))
		{
			CImagePopup.ShowPopup( "find_err_nick_length",  CImagePopup.POPUP_TYPE.CONFIRM );
		}
		else if (regexCount >= MIN_NICK_LENGTH && regexCount <= MAX_NICK_LENGTH)
		{	
			CSendPacket.Instance.AddPacketDatas( "action", "findid" );
			CSendPacket.Instance.AddPacketDatas( "userid", 			CUserData.Instance.userId );
			CSendPacket.Instance.AddPacketDatas( "friendid",		friendInput.text );	

			CSendPacket.Instance.SendMessage( PacketType.TYPE.FIND_FRIEND, true );
			SearchSucces = true;
			// This class only sets the static flag. The coroutine waits for it to turn false again
			// before reading the result.
			isEndSearch = true;
			StartCoroutine ("FindFriendSucces");
		}
		else
		{
			CImagePopup.ShowPopup( "find_err_nick_length",  CImagePopup.POPUP_TYPE.CONFIRM );
		}
	}

	// 창 닫힌 후 비활성화 처리함
	private void OnFinished (UITweener tween)
	{
		// Only the closed end of the tween lies at or below -220, so playing the tween forward
		// never deactivates the panel.
		if (tween.transform.localPosition.y <= -220f)
		{
			// 오브젝트 비활성화
			gameObject.SetActiveRecursively(false);
		}
	}
	
	// 해당 닉네임을 가진 유저가 있는지 검색합니다
	private IEnumerator FindFriendSucces()
	{
		while ( SearchSucces )
		{	
			if (CLoadingCircle.Instance.IsShowCircle() == false && 
				CImagePopup.isVisible == false && isEndSearch == false)
			{
				// After one pass of the check the loop ends, even when FindFriendData is null and
				// nothing is shown.
				SearchSucces = false;
				if( CUserData.Instance.FindFriendData != null )
				{
					CUserData.Instance.FindFriendData.FriendPopType = CGlobalvariable.FRIEND_POP_TYPE.SEARCH_POP_TYPE;

					CFriendDetail.instance.ShowDetailFriendInfo( CUserData.Instance.FindFriendData );
					
					// 친구 검색 닉네임 창 닫아주기
					friendInput.text = string.Empty;

					GetComponentInChildren<TweenPosition>().Play(false);
					GetComponentInChildren<TweenPosition>().onFinished += OnFinished;


				}
			}
			yield return null;
		}
	}
	
	private bool IsRegexEnglishNumber(string input)
	{
		string Pattern= @"^[a-zA-Z0-9]*$";
		
		// Returns true when the input holds any character outside ASCII letters and digits; an
		// empty string matches the pattern and gives false.
		return (!(System.Text.RegularExpressions.Regex.IsMatch(input, Pattern)));
	}

	#endregion
}
