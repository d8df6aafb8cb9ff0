/*
 * Drives one friend row in the friend lists. GenerateFreind fills the labels and the leader card
 * from a CFriendData, then ChangeButtonType picks the button sprites and click handlers for the
 * row's button type. A battle click opens a confirm popup, and Update polls every frame after
 * that: a confirm opens card selection and records this row in the static cardSelectFriend, and
 * once the selector reports isBattleStart the row sends the sparringstart packet. TimeCalculation,
 * which the list owner calls each second, turns the remaining copy time into label text and keeps
 * the copy tag sprite in step.
 */
using UnityEngine; 
using System.Collections.Generic; 
using System;
using System.Text;
 	
// PVP 친구 등록 기능을 담당합니다.
public class CGenerateFriend : MonoBehaviour
{	
	#region Variable

	public UILabel userNameLabel;
	public UILabel userLevelLabel;

	/// <summary>
	/// Resolved from userLeaderCardObject in GenerateFreind; it stays null while the row has no
	/// card object attached.
	/// </summary>
	private CGenerateCard userLeaderCard;
	public GameObject userLeaderCardObject;
	
	public UILabel userLastLoginTimeLabel;

	public UIImageButton imageButton;
	public UISprite CopySprite;

	public UIDraggablePanel ListPanel;

	// 전투 진입 시 사용할 패널
	public GameObject preBattlePanel;

	// 복제 제한 시간
	public UILabel CopyLimitTimeLabel;

	private UIEventListener detailEvent;
	private UIEventListener cardDetailEvent;
	
	////////////////////////////////////////////
	// PVP 용 필요 데이터
	
	private bool isBattleStart = false;
	private bool isCardSelect = false;
	/// <summary>
	/// Static and shared by every row, so only the row that confirmed the battle reacts when the
	/// shared card selector finishes.
	/// </summary>
	private static CGenerateFriend cardSelectFriend = null;

	// 친구 데이터 입니다
	public CFriendData friendData;

	/// <summary>
	/// Reused for the copy-time text and cleared before each new value is written.
	/// </summary>
	private StringBuilder builder = new StringBuilder(50);
	
	#endregion
	#region MonoBehaviour

	// Use this for initialization 	
	void Start ()
	{
	}

	void Update()
	{
		// Polling is needed because the popup and the card selector only report their results
		// through flags.
		StartSparingBattle();//--------------------------배틀 시작!
	} 
	#endregion

	#region Function

	private void StartSparingBattle()
	{
		/// 컨펌/캔슬클릭 확인
		if (isBattleStart && CImagePopup.isConfirmPress)
		{
			// Clearing the flag first makes the confirm count once; from here isCardSelect waits
			// for the selector to finish.
			isBattleStart = false;
			isCardSelect = true;
			cardSelectFriend = this;
			CSelectCard.instance.CardSelection( CSelectCard.Card_Selection.BATTLE_CARD_SELECTION );
		}
		else if (isBattleStart && CImagePopup.isVisible == false)
		{
			// The popup closed without a confirm, so the pending battle is dropped and a later
			// confirm on another popup is ignored.
			isBattleStart = false;
		}


		// 선택이 완료된 경우 다음 단계로 넘어갑니다.
		if (isCardSelect && cardSelectFriend == this && CSelectCard.instance.isBattleStart)
		{
			isCardSelect = false;
			
			// Resetting the selector's flag sends the packet once instead of on every frame.
			CSelectCard.instance.isBattleStart = false;
			
			// 적의 닉네임을 넘겨줍니다.
			CGlobalvariable.EnemyName = friendData.userName;

			CGlobalvariable.friendId = friendData.userId;

			// 패킷을 보내 사전준비 코스트를 보여줍니다.
			CSendPacket.Instance.AddPacketDatas( "action", "sparringstart" );
			CSendPacket.Instance.AddPacketDatas( "userid", CUserData.Instance.userId );
			CSendPacket.Instance.AddPacketDatas( "friendid", friendData.userId );
			// The combat menu panel type goes out as its integer value.
			CSendPacket.Instance.AddPacketDatas( "battleset", ((int)CCardCombatMenu.panelType).ToString() );
						
			// PVP 시작합시다! 
			CSendPacket.Instance.SendMessage( PacketType.TYPE.PVP_SPARING_START, true );
		}
	}
	
	// 친구 정보를 생성합니다.
	public void GenerateFreind ( CFriendData _friendData )
	{
		// The data is stored before the null check, so a row without a card object still keeps it.
		// AddCardObject later assigns the card object and calls this again to fill the labels.
		friendData = _friendData;
		if( userLeaderCardObject == null )
		{
			return;
		}

		userLeaderCard = userLeaderCardObject.GetComponent<CGenerateCard>();
		
		// 유저 닉네임 입니다.
		userNameLabel.text = _friendData.userName;
		
		// 유저  레벨 입니다.
		userLevelLabel.text = _friendData.userLv.ToString();

		// 마지막 로그인 시간 설정
		userLastLoginTimeLabel.text = BuildLastLoginTime(_friendData.userLastLoginTime);


		// 대표 카드 생성합니다.
		userLeaderCard.GenerateNonInvenCard( _friendData.userLeaderCard );
		
		// 버튼 타입을 지정해 줍니다 . (휴식 중, 전투 중 , healing liststring)
		ChangeButtonType( (int)_friendData.buttonType );

		detailEvent 		= gameObject.GetComponent<UIEventListener>();
		cardDetailEvent		= userLeaderCard.GetComponent<CGenerateCard>().GetComponent<UIEventListener>();

		// Non-healing rows open the detail view when the row or its card is clicked. Healing rows
		// run the heal instead.
		if (_friendData.buttonType != CGlobalvariable.FRIEND_BUTTON_TYPE.HEALING_BUTTON)
		{
			/// 텍스트 클릭하면 => CFriendDetail 호출
			detailEvent.onClick 		= new UIEventListener.VoidDelegate(OnClickDetail);
			cardDetailEvent.onClick		= new UIEventListener.VoidDelegate(OnClickDetail);
		}
		else
		{
			/// 셀프 치료 버튼 클릭하면 => 치료 처리
			detailEvent.onClick			= new UIEventListener.VoidDelegate(OnClickHealing);
			cardDetailEvent.onClick		= new UIEventListener.VoidDelegate(OnClickHealing);
		}
	}

	// 마지막 로그인 시간 만들기
	private string BuildLastLoginTime(string secondString)
	{
		if(secondString == string.Empty)
		{
			// Empty input shows zero days, hours and minutes.
			return string.Format(Localization.instance.Get("last_login_time"), 0, 0 , 0);
		}

		// Example: "90061" gives day 90061/86400 = 1, hour (90061%86400)/3600 = 3661/3600 = 1, and
		// minute (90061%3600)/60 = 61/60 = 1. A non-numeric string makes Convert.ToInt64 throw.
		long second = Convert.ToInt64(secondString);
		
		/// 하루 => 60 * 60 * 24 = 86,400 (24시간)
		int day = (int)(second / 86400);
		/// 한시간 => 60 * 60 = 3600
		int hour = (int)((second % 86400) / 3600);
		/// 일분 => 60
		int minute = (int)((second % 3600) / 60);

		// Any gap above 30 days is shown as the fixed text "+30".
		string tempDay = day > 30 ? "+30" : day.ToString();
		return string.Format(Localization.instance.Get("last_login_time"), tempDay, hour, minute);
	}
	
	////////////// 휴식 제한 시간 표시
	public void IsCopySpriteChange()
	{
		// The copy tag is shown only in the friend management scene under the FriendList parent;
		// everywhere else it is hidden.
		if( Application.loadedLevelName.Equals("FriendMngScnene") &&
			transform.parent.name.Equals("FriendList") )
		{
			// Comparing spriteName means the sprite is swapped only when the state flips between
			// copyable (time ≤ 0) and not copyable.
			if (friendData.CopyLimitTime <= 0 && CopySprite.spriteName != "copy_tag_possible")		// 복제 가능
			{
				CopySprite.enabled = false;
				CopySprite.spriteName = "copy_tag_possible";
				CopySprite.enabled = true;

			}
			else if (friendData.CopyLimitTime > 0 && CopySprite.spriteName != "copy_tag_finish")		// 복제 불가능
			{
				CopySprite.enabled = false;
				CopySprite.spriteName = "copy_tag_finish";
				CopySprite.enabled = true;
			}
		}
		else
		{
			CopySprite.enabled = false;
		}
	}
	
	// 버튼 타입을 변경합니다.
	// 버튼 타입 변경 시 이벤트도 같이 변경해줍니다.
	private void ChangeButtonType ( int friendbuttonType )
	{
		// When a battle or heal is unavailable, the forbid sprite is used for all three states.
		// The click handler is still attached, so a click shows the wait popup.
		switch(friendbuttonType)
		{
			// 버튼 없는 경우 (요청, 받은 요청 )
			case (int)CGlobalvariable.FRIEND_BUTTON_TYPE.NONE:
				imageButton.enabled = false;
				imageButton.normalSprite = "consent_btn_off";
				imageButton.hoverSprite = imageButton.pressedSprite = "consent_btn_on";
				// NONE rows (request lists) open the detail view through a listener on a child
				// object.
				imageButton.GetComponentInChildren<UIEventListener>().onClick = new UIEventListener.VoidDelegate(OnClickConsert);
				imageButton.enabled = true;
				IsCopySpriteChange();
				break;
				// 배틀 버튼 인 경우
			case (int)CGlobalvariable.FRIEND_BUTTON_TYPE.BATTLE_BUTTON:
				imageButton.enabled = false;
				if( friendData.IsBattle )
				{
					imageButton.normalSprite = "battlre_off";
					imageButton.hoverSprite = imageButton.pressedSprite = "battlre_on";
				}
				else
				{
					imageButton.normalSprite = imageButton.hoverSprite = imageButton.pressedSprite = "battlre_forbid";
				}
				imageButton.enabled = true;
				imageButton.GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate(OnClickBattle);
				IsCopySpriteChange();
				break;
				// 치료 버튼 인 경우
			case (int)CGlobalvariable.FRIEND_BUTTON_TYPE.HEALING_BUTTON:
				imageButton.enabled = false;
				if( friendData.IsHealing )
				{
					imageButton.normalSprite = "healing_off";
					imageButton.hoverSprite = imageButton.pressedSprite = "healing_on";
				}
				else
				{
					imageButton.normalSprite = imageButton.hoverSprite = imageButton.pressedSprite = "healing_forbid";
				}
				imageButton.enabled = true;
				imageButton.GetComponent<UIEventListener>().onClick = new UIEventListener.VoidDelegate(OnClickHealing);
				IsCopySpriteChange();
				break;
		}
	}


	void OnClickHealing ( GameObject go )
	{
		// Healing is sent by the friend's user id; an unavailable heal shows a confirm popup
		// instead, which is first moved in the pre-battle scene.
		if( friendData.IsHealing )
		{
			string friendID = friendData.userId;

			CHealingMng.instance.HealingFriend( friendID );
		}
		else
		{
			if( Application.loadedLevelName == "PreBattleScene" )
			{
				CImagePopup.instance.ChangeOverPosition();
			}
			CImagePopup.ShowPopup( "Healing_enough_time", CImagePopup.POPUP_TYPE.CONFIRM);
		}
	}

	public void TimeCalculation(int time)
	{
		if (time > 0)
		{
			friendData.CopyLimitTime = time;
			
			// Example: 5400 s is Days 0 and Hours 1, so the text is "1" plus the hour suffix and
			// the leftover minutes are dropped. 3599 s shows 59 minutes.
			TimeSpan newTime = TimeSpan.FromSeconds(time); 
			
			if (newTime.Days >= 1)
			{
				builder.Remove(0, builder.Length);
				
				builder.Append(newTime.Days);
				builder.Append(Localization.instance.Get("friend_limit_duple_day"));
			}
			else if (newTime.Hours >= 1)
			{
				builder.Remove(0, builder.Length);
				
				builder.Append(newTime.Hours);
				builder.Append(Localization.instance.Get("friend_limit_duple_hour"));
			}
			else if (newTime.Minutes >= 1)
			{
				builder.Remove(0, builder.Length);
				
				builder.Append(newTime.Minutes);
				builder.Append(Localization.instance.Get("friend_limit_duple_minute"));
			}
			else if (newTime.Minutes < 1 && newTime.Seconds > 1)
			{
				// Under a minute, with more than one second left, the "enough" text is shown with
				// no number.
				builder.Remove(0, builder.Length);
				builder.Append(Localization.instance.Get("friend_limit_duple_enough"));
			}

			CopyLimitTimeLabel.text = builder.ToString();

			if (CopyLimitTimeLabel.enabled == false)
			{
				CopyLimitTimeLabel.enabled = true;
			}
		}
		else
		{
			// The value is stored as given (zero or below), so IsCopySpriteChange reads the friend
			// as copyable and the time label is hidden.
			friendData.CopyLimitTime = time;
			CopyLimitTimeLabel.text = Localization.instance.Get("friend_limit_duple");
			
			CopyLimitTimeLabel.enabled = false;
			IsCopySpriteChange();
		}
	}

	void OnClickBattle ( GameObject go )
	{	
		if( friendData.IsBattle )
		{
			string msg = string.Format( Localization.instance.Get("pvp_battle_msg"), friendData.userName );
			
			CImagePopup.ShowPopup( msg, CImagePopup.POPUP_TYPE.CONFIRM_CANCEL );
			// Set after the popup opens; StartSparingBattle picks up the answer on later frames.
			isBattleStart = true;
		}
		else
		{
			CImagePopup.ShowPopup( "Battle_enough_time", CImagePopup.POPUP_TYPE.CONFIRM );
		}
	}

	void OnClickConsert ( GameObject go )
	{
		CFriendDetail.instance.ShowDetailFriendInfo( friendData );
	}
	
	void OnClickDetail ( GameObject go )
	{		
		CFriendDetail.instance.ShowDetailFriendInfo( friendData );
	}

	#endregion
}
