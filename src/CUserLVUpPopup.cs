/*
 * Shows a level-up popup that compares the player's previous and current level, card, panel,
 * friend and friend-card limits, then moves the current values into the stored "previous" fields.
 * On its first call, ShowUserLvUpPopup restores earlier "previous" values from PlayerPrefs keys
 * made of the userId plus a suffix, if the UserLv key exists. UserLvInfoSet writes those keys, and
 * UserLvInfoDel removes them. All of these methods build keys in one shared StringBuilder, so the
 * order of calls decides which key the builder holds. Closing fades the popup out, and OnFinish
 * hides it and may send a level-up event packet.
 */
using UnityEngine;
using System.Text;

public class CUserLVUpPopup : MonoBehaviour
{
	/**
	* 레벨업시 마스터 등급이 올라가는 유저에 대한 이벤트
	*
	*/
	public static string	LvEventLimitData	= "";	
	public static string	LvEventUrl			= "";

	/// 싱글톤 인스턴스
	public static CUserLVUpPopup instance = null;

	/// 이미지 TweenAlpha 클래스
	private TweenAlpha tweenAlpha;

	// 이미지 TweenScale 클래스
	private TweenScale tweenScale;


	/// 문자열을 추가하기위한 변수
	private StringBuilder builder = new StringBuilder(20);

	/// 이미지 등장 위치
	private static readonly Vector3 IMG_POPUP_POS = new Vector3( 0, 0, -200 );

	/// 이전 레벨
	public UILabel prevUserLvLabel;

	/// 현재 레벨
	public UILabel userLvLabel;

	/// 이전 카드 수
	public UILabel preCardCountLabel;

	/// 현재 카드 수
	public UILabel currCardCountLabel;	
	
	/// 이전 판넬 수
	public UILabel preMaxPannelLabel;

	/// 현재 판넬 수
	public UILabel currMaxPannelLabel;
	
	/// 이전 친구수
	public UILabel preFriendCountLabel;

	/// 현재 친구수
	public UILabel currFriendCountLabel;
	
	/// 이전 친구카드 수
	public UILabel preFMaxCardLabel;

	/// 현재 친구카드 수
	public UILabel currFMaxCardLabel;

	/// 표시될 파티클
	public GameObject lvUpParticle;

	/// 버튼 이펙트
	public GameObject btnEff;

	/// 레벨업시 화면이 움직임
	public ShakeCamera shakeCamera;

	/// 이미지 + 텍스트 표시 되는 여부
	public bool isVisable;


	// 기본 패킷 출력여부
	private bool check_input_info = false;

	// 레벨업 보상여부
	private bool check_Lvup_info = false;

	/**
	* 스타트
	* 
	*/
	void Awake()
	{
		// The instance is assigned before the object is deactivated, so other scripts can still
		// reach the popup while it is hidden.
		instance = this;
		transform.localPosition = IMG_POPUP_POS;
		tweenAlpha = gameObject.GetComponent<TweenAlpha>();
		tweenScale = gameObject.GetComponent<TweenScale>();
		// The tween components are cached above while the object is still active, then the popup
		// starts hidden.
		NGUITools.SetActiveSelf( gameObject, false );
	}

	/**
	* 레벨업 팝업을 보여줌
	*/
	public void ShowUserLvUpPopup()
	{
		// Set true up front and cleared in the else branch only when the level has not risen.
		isVisable = true;	

		/// 최초 한번만 실행
		if( check_input_info != true )
		{
			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "UserLv" );

			// UserLvInfoGet reads builder.ToString() without rebuilding it first, so the builder
			// must still hold "<userId>UserLv" when it is called.
			if( PlayerPrefs.HasKey( builder.ToString() ) == true )
			{
				UserLvInfoGet();
			}

			// The restore from PlayerPrefs runs at most once for the lifetime of this component.
			check_input_info = true;
		}

		// The popup shows only when userLv is strictly greater than preLevel; an equal or lower
		// value hides nothing and shows nothing.
		if( CUserData.Instance.userLv > CUserData.Instance.preLevel )
		{
			//유저데이타 팝업 exp
			CGlobalvariable.isLevelUpCondition = true;
			NGUITools.SetActive( instance.gameObject, true );
			CSoundManager.Instance.PlayOneShot("LevelUp");

			/// 초기화
			check_Lvup_info = false;

			tweenAlpha.Play( true );
			tweenScale.Play( true );
			GameObject upEffect = (GameObject)Instantiate( lvUpParticle, transform.position, Quaternion.identity );
			// The particle is parented to the popup, so it is hidden along with it.
			upEffect.transform.parent = transform;
			shakeCamera.StartShake( 0.5f );

			int currMaxCount = 0;
			int currMaxFCount= 0;
			int currfriendCount = 0;
			int currMaxpanelCount= 0;

			// Each userLv value is how far the user's current limit exceeds the growth-table base
			// for the current level; both userLv and preLevel must be valid table indices.
			int userLvCard = CUserData.Instance.maxCardCount - CTables.userGrowthtables[CUserData.Instance.userLv].Max_Card_count;
			int userLvFriend = CUserData.Instance.maxFriendCardCount - CTables.userGrowthtables[CUserData.Instance.userLv].Max_Fcard_count;
			int userLvFriendCount = CUserData.Instance.friendCount - CTables.userGrowthtables[CUserData.Instance.userLv].Friend_count;
			int userLvPannel = CUserData.Instance.maxPannelCount - CTables.userGrowthtables[CUserData.Instance.userLv].Max_Pannel_count;					

			// The growth in that excess since the previous level is found by subtracting the
			// excess at preLevel. Example: bases 50 at preLevel and 55 at userLv, with limits 60
			// before and 67 now, give excesses of 12 and 10, so currMaxCount = 2.
			currMaxCount = userLvCard - (CUserData.Instance.preMaxCardCount - CTables.userGrowthtables[CUserData.Instance.preLevel].Max_Card_count);
			currMaxFCount = userLvFriend - (CUserData.Instance.preMaxFCardCount - CTables.userGrowthtables[CUserData.Instance.preLevel].Max_Fcard_count);
			currfriendCount = userLvFriendCount - (CUserData.Instance.preFriendCount - CTables.userGrowthtables[CUserData.Instance.preLevel].Friend_count);
			currMaxpanelCount = userLvPannel - (CUserData.Instance.preMaxPannelCount - CTables.userGrowthtables[CUserData.Instance.preLevel].Max_Pannel_count);			

			// 이전 레벨 표시
			builder.Remove( 0, builder.Length );
			builder.Append("Level ");
			builder.Append(CUserData.Instance.preLevel);
			prevUserLvLabel.text = builder.ToString();
			
			// 현재 레벨 표시
			builder.Remove( 0, builder.Length );
			builder.Append("Level ");
			builder.Append(CUserData.Instance.userLv);
			userLvLabel.color = Color.magenta;
			// The new level label is tinted magenta, while the previous-level label keeps its own
			// color.
			userLvLabel.text = builder.ToString();				
				

			// 유저가 1업하기전 총 카드 수량
			preCardCountLabel.text = (CUserData.Instance.preMaxCardCount + currMaxCount).ToString();

			// 유저가 1업 한 총 카드 수
			currCardCountLabel.text = CUserData.Instance.maxCardCount.ToString();
			
			
			// 유저가 현재의 발행장수를 나타냄
			currMaxPannelLabel.text = CUserData.Instance.maxPannelCount.ToString();
			
			// 유저가 1업하기전 슬롯수를 나타냄
			preMaxPannelLabel.text = (CUserData.Instance.preMaxPannelCount + currMaxpanelCount).ToString();			
			
			// 친구수
			currFriendCountLabel.text = CUserData.Instance.friendCount.ToString();
			
			// 1업하기 전 친구수
			preFriendCountLabel.text = (CUserData.Instance.preFriendCount + currfriendCount).ToString();
			
			// 유저가 1업 한 친구카드 수
			currFMaxCardLabel.text = CUserData.Instance.maxFriendCardCount.ToString();
			
			// 유저가 1업하기전 최대 친구카드 수
			preFMaxCardLabel.text = (CUserData.Instance.preMaxFCardCount + currMaxFCount).ToString();

			/// 유저의 레벨정보를 갱신
			UserConnectInfo();
		} else 
		{
			isVisable = false;
		}
	}

	/// <summary>
	/// Users the connect info.
	/// 유저의 레벨정보를 갱신
	/// </summary>
	public void UserConnectInfo()
	{
		// Later comparisons start from the values as they are now. The gold and star level-up
		// amounts are zeroed here as well.
		CUserData.Instance.preLevel = CUserData.Instance.userLv;
		CUserData.Instance.preMaxCardCount = CUserData.Instance.maxCardCount;
		CUserData.Instance.preMaxPannelCount = CUserData.Instance.maxPannelCount;
		CUserData.Instance.preFriendCount = CUserData.Instance.friendCount;
		CUserData.Instance.preMaxFCardCount = CUserData.Instance.maxFriendCardCount;
		CUserData.Instance.preGold = CUserData.Instance.gold;
		CUserData.Instance.preStar = CUserData.Instance.star;
		CUserData.Instance.levelUpGold = 0;
		CUserData.Instance.levelUpStar = 0;
	}


	/// <summary>
	/// 유저의 레벨 정보를 저장함.
	/// </summary>
	public void UserLvInfoSet()
	{
		// Writes at most once until ShowUserLvUpPopup shows another level-up and resets the flag.
		if( check_Lvup_info == false )
		{
			// All seven keys are deleted first, including levelUpGold and levelUpStar, which this
			// method does not write back.
			UserLvInfoDel();
			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "UserLv" );
			PlayerPrefs.SetInt( builder.ToString(), CUserData.Instance.preLevel );

			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "MaxPannelCnt" );
			PlayerPrefs.SetInt( builder.ToString(), CUserData.Instance.preMaxPannelCount );

			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "MaxCardCnt" );
			PlayerPrefs.SetInt( builder.ToString(), CUserData.Instance.preMaxCardCount );

			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "MaxFriendCnt" );
			PlayerPrefs.SetInt( builder.ToString(), CUserData.Instance.preFriendCount );

			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "MaxFCardCnt" );
			PlayerPrefs.SetInt( builder.ToString(), CUserData.Instance.preMaxFCardCount );

			check_Lvup_info = true;
		}
	}

	/// <summary>
	/// Users lv info del.
	/// 유저의 레벨업 정보 삭제
	/// </summary>
	public void UserLvInfoDel()
	{
		builder.Remove( 0, builder.Length );
		builder.Append( CUserData.Instance.userId );
		builder.Append( "UserLv" );

		if( PlayerPrefs.HasKey( builder.ToString() ) == true )
		{
			PlayerPrefs.DeleteKey( builder.ToString() );
		}

		builder.Remove( 0, builder.Length );
		builder.Append( CUserData.Instance.userId );
		builder.Append( "MaxPannelCnt" );

		if( PlayerPrefs.HasKey( builder.ToString() ) == true )
		{
			PlayerPrefs.DeleteKey( builder.ToString() );
		}

		builder.Remove( 0, builder.Length );
		builder.Append( CUserData.Instance.userId );
		builder.Append( "MaxCardCnt" );

		if( PlayerPrefs.HasKey( builder.ToString() ) == true )
		{
			PlayerPrefs.DeleteKey( builder.ToString() );
		}

		builder.Remove( 0, builder.Length );
		builder.Append( CUserData.Instance.userId );
		builder.Append( "MaxFriendCnt" );

		if( PlayerPrefs.HasKey( builder.ToString() ) == true )
		{
			PlayerPrefs.DeleteKey( builder.ToString() );
		}

		builder.Remove( 0, builder.Length );
		builder.Append( CUserData.Instance.userId );
		builder.Append( "MaxFCardCnt" );

		if( PlayerPrefs.HasKey( builder.ToString() ) == true )
		{
			PlayerPrefs.DeleteKey( builder.ToString() );
		}	
		
		builder.Remove( 0, builder.Length );
		builder.Append( CUserData.Instance.userId );
		builder.Append( "levelUpGold" );
		
		if( PlayerPrefs.HasKey( builder.ToString() ) == true )
		{
			PlayerPrefs.DeleteKey( builder.ToString() );
		}	
		
		builder.Remove( 0, builder.Length );
		builder.Append( CUserData.Instance.userId );
		builder.Append( "levelUpStar" );
		
		if( PlayerPrefs.HasKey( builder.ToString() ) == true )
		{
			PlayerPrefs.DeleteKey( builder.ToString() );
		}
	}

	/// <summary>
	/// Users lv info get.
	/// 유저의 레벨업 정보
	/// </summary>
	public void UserLvInfoGet()
	{
		// The key read here is whatever the builder held on entry. The stored values replace the
		// pre-fields only when the saved level is lower than userLv; otherwise nothing changes.
		if( CUserData.Instance.userLv > PlayerPrefs.GetInt( builder.ToString() ) )
		{
			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "UserLv" );
			CUserData.Instance.preLevel = PlayerPrefs.GetInt( builder.ToString() );

			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "MaxPannelCnt" );
			CUserData.Instance.preMaxPannelCount = PlayerPrefs.GetInt( builder.ToString() );

			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "MaxCardCnt" );
			CUserData.Instance.preMaxCardCount = PlayerPrefs.GetInt( builder.ToString() );

			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "MaxFriendCnt" );
			CUserData.Instance.preFriendCount = PlayerPrefs.GetInt( builder.ToString() );

			builder.Remove( 0, builder.Length );
			builder.Append( CUserData.Instance.userId );
			builder.Append( "MaxFCardCnt" );
			CUserData.Instance.preMaxFCardCount = PlayerPrefs.GetInt( builder.ToString() );
		}
	}

	/// <summary>
	/// 버튼이 눌렸을때
	/// </summary>
	void OnClick()
	{
		// Fade and scale play in reverse together, and OnFinish handles the end of the fade.
		tweenAlpha.onFinished += OnFinish;
		tweenAlpha.Play( false );
		tweenScale.Play( false );	
	}

	/// <summary>
	/// 이미지가 비활성화 되었을때
	/// </summary>
	/// <param name="tween">Tween.</param>
	private void OnFinish( UITweener tween )
	{
		// The same tween reports finishing in both directions, so alpha 0 marks the end of the
		// fade-out rather than the fade-in.
		if( tweenAlpha.alpha == 0 )
		{
			isVisable = false;
			NGUITools.SetActive( instance.gameObject, false );

			// The event packet is sent only when both global flags are set and the level is
			// exactly 15. Clearing the flags first keeps a later close from sending it again.
			if(CGlobalvariable.isLevelUpCondition == true && CGlobalvariable.isLevelUpRewardPopup == true &&  
				CUserData.Instance.userLv == 15)
			{
				CGlobalvariable.isLevelUpCondition = false;
				CGlobalvariable.isLevelUpRewardPopup = false;
				
				// Packet fields are added before SendMessage.
				CSendPacket.Instance.AddPacketDatas( "action", "levelupevent" );
				CSendPacket.Instance.AddPacketDatas( "userid", CUserData.Instance.userId );
				CSendPacket.Instance.SendMessage( PacketType.TYPE.LEVELUP_EVENT, true );
			}
		}
	}
}
