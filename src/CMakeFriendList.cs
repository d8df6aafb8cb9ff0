using UnityEngine; 
using System.Collections; 
using System.Text;
using System.Collections.Generic; 
	
// 친구 리스트 생성
public class CMakeFriendList : MonoBehaviour
{
	public static CMakeFriendList instance;

	#region Variable

	public GameObject 	friendTemplate;
	public GameObject 	friendCard;
	public UIDraggablePanel draggablePannel;
	
	public UILabel FriendCountLabel;
	public UILabel FriendZeroLabel;
	
	private UIGrid		uiGrid;
	
	// 친구 데이터 수신이 끝나고 이곳에서 처리할 때까지 다른 데서 이곳을 처리하는 것을 막는 변수
	private bool		isCreateFriend;

	// 친구 리스트 갱신을 해야하는지의 유무
	public bool			isFriendRefresh;

	/// 현재 카드 숫자를 세어준당
	private int			curCardCount;

	// 패스타임 : 휴식중인 친구 카드의 남은 시간을 계산해주는데 쓰임
	private float passTime;

	private StringBuilder builder = new StringBuilder(50);
	#endregion
	#region Variable Property

	// 현재 친구 숫자
	public int currFriendCount = 999;
	// 최대 친구 숫자
	public int maxFriendCount = 999;
	
	// 원래 친구목록 위치 값
	private readonly Vector4 ORIGIN_VEC4 = new Vector4 (0f, 55f, 430f, 575f);
	/// <summary>
	/// Only x and y are set, so z is zero; this is the reset position of the scroll panel.
	/// </summary>
	private readonly Vector4 ORIGIN_VEC3 = new Vector4 (0f, 0f, 0f);
	#endregion
	#region MonoBehaviour

	// Use this for initialization
	void Start ()
	{
		instance = this;
		uiGrid = GetComponent<UIGrid>();
		StartCoroutine( MakeFriendList() );
	}
	
	private void OnDestroy()
	{
		instance = null;
	}

	// Update is called once per frame
	void Update ()
	{
		GetChild ();
		ActivityProcess();
		RefreshFriendList();

		// 휴식 제한 시간을 계산해 줍니다.
		FriendLimitTimeCalculation();
	}

	// 휴식 제한 시간 계산
	private void FriendLimitTimeCalculation()
	{
		if (gameObject.transform.childCount == 0 ||
			isCreateFriend ||
			CSendPacket.Instance.IsNetProcess )
		{
			return;
		}
		
		passTime += Time.deltaTime;
		
		// 1 초 단위로 계산해준다
		if( passTime >= 1.0f )
		{
			// The time passed is taken away as whole seconds, so a tick of 1.02 s counts as 1 and
			// the fraction is dropped when passTime is reset.
			foreach( CGenerateFriend friend in CUserData.Instance.aryfriendList)
			{
				if (friend.friendData == null)
				{
					continue;
				}

				if ( friend.friendData.CopyLimitTime > 0 )
				{
					// A cooldown can drop below zero here; TimeCalculation handles values at or
					// below zero as expired.
					friend.friendData.CopyLimitTime -= (int)passTime;
					friend.TimeCalculation(friend.friendData.CopyLimitTime);
					
				}
				else
				{
					friend.TimeCalculation(friend.friendData.CopyLimitTime);
				}
			}

			passTime = 0;
		}
	}

	// 친구 리스트를 갱신합니다.
	private void RefreshFriendList()
	{
		if( isFriendRefresh == false )
		{
			return;
		}
		
		Debug.Log("eeeeeeeeeeeeeeeeeeee");
		
		// 친구 카드를 파괴하고 다시 생성합니다.
		StartCoroutine( MakeFriendList() );
		
		isFriendRefresh = false;
	}
	#endregion

	#region Function
	
	// 친구 리스트 만들기
	public IEnumerator  MakeFriendList()
	{
		// Set for the whole rebuild, so the per-frame updates leave the half-built list alone.
		isCreateFriend = true;
		
		CLoadingCircle.Instance.ShowLoadingCircle();
		
		// Cleared before the rows are destroyed, so the per-frame code never reaches destroyed
		// objects through this list.
		CUserData.Instance.aryfriendList.Clear();
		
		// 먼저 다 지우고 시작합니다.
		int i = 0;
		while( i < transform.childCount )
		{
			Destroy (transform.GetChild (i).gameObject); 
			
			++i;
		}
		// Destroy only takes effect at the end of the frame, so waiting one frame is needed before
		// childCount can reach zero.
		yield return null;
		
		// If any child is still there after the wait, nothing is rebuilt and isCreateFriend and
		// the loading circle stay on.
		if( gameObject.transform.childCount == 0)
		{
			uiGrid.enabled = false;
			
			int initCount = 6;	///<-- 클라이언트에서 초기에 생성할 카드 수
			
			foreach( CFriendData friendData in CUserData.Instance.friendListData )
			{
				AddFriendCard (friendData);
				
				// 보여주는 카드 갯수가 클라이언트 리스트 수 보다 적을 시 카드객체 만듬
				if (--initCount >= 0)
				{
					AddCardObject(friendData);
				}
			}

			// 드래그 패널 위치 초기화
			transform.parent.transform.localPosition = ORIGIN_VEC3;
			transform.parent.GetComponent<UIPanel>().clipRange = ORIGIN_VEC4;
			
			uiGrid.sorted = true;
			uiGrid.Reposition();
			uiGrid.repositionNow = true;
			
			uiGrid.enabled = true;
			
			CLoadingCircle.Instance.CloseLoadingCircle();
			
			isCreateFriend = false;
		}
	}
	
	// 차일더 찾기
	public void GetChild()
	{
		// Runs every frame but only does work when the friend count or the maximum has changed.
		// The starting values of 999 make it run on the first pass.
		if ((currFriendCount == CUserData.Instance.aryfriendList.Count
			&& maxFriendCount == CUserData.Instance.friendCount)
			|| isCreateFriend)
		{
			return;
		}

		// 친구가 없을 때
		if( CUserData.Instance.aryfriendList.Count == 0 )
		{
			FriendZeroLabel.enabled = true;
			FriendZeroLabel.text = Localization.instance.Get( "frined_not_count" );
		}
		else if ( CUserData.Instance.aryfriendList.Count < 4 )
		{
			FriendZeroLabel.enabled = false;
			// With fewer than 4 friends the list fits on screen, so dragging is turned off.
			for (int i = 0; i < (int)CUserData.Instance.aryfriendList.Count; i++)
			{	
				CUserData.Instance.aryfriendList[i].GetComponent <UIDragPanelContents>().enabled = false;
			}
		}
		else
		{
			FriendZeroLabel.enabled = false;
			for (int i = 0; i < (int)CUserData.Instance.aryfriendList.Count; i++)
			{	
				CUserData.Instance.aryfriendList[i].GetComponent <UIDragPanelContents>().enabled = true;
			}
		}

		// 친구 수 최신화
		maxFriendCount = CUserData.Instance.friendCount;
		currFriendCount = CUserData.Instance.aryfriendList.Count;

		builder.Remove(0, builder.Length);
		builder.Append (currFriendCount);
		builder.Append (" / ");
		builder.Append (CUserData.Instance.friendCount);
		
		FriendCountLabel.text = builder.ToString();
	}

	// 비활성화 처리 / 리스트 상황에 따라 카드 오브젝트 생성 및 삭제
	private void ActivityProcess()
	{
		if (gameObject.transform.childCount == 0 ||
			isCreateFriend ||
			CSendPacket.Instance.IsNetProcess )
		{
			return;
		}
		
		foreach (CGenerateFriend friend in CUserData.Instance.aryfriendList)
		{
			float currVec3Y = friend.gameObject.transform.localPosition.y + draggablePannel.transform.localPosition.y;
			
			// Rows whose offset inside the panel is outside -800 to 400 are turned off and lose
			// their card object, so only rows near the view keep a card.
			if(currVec3Y > 400.0f || currVec3Y < -800.0f)
			{
				// 활성화 된 것 => 바깥에 있을 경우
				// 1) 비활성화 처리하고
				// 2) 카드 하위 오브젝트 삭제해준다
				if (friend.gameObject.active)
				{
					friend.gameObject.SetActiveRecursively(false);

					DeleteCardObject(friend.gameObject.GetComponent<CGenerateFriend>());
				}
			}
			else
			{
				// 활성화 된 것이 아닌것일 경우
				// 1) 하위 오브젝트 생성
				// 2) 활성화 처리
				if ( friend.gameObject.active == false )
				{
					// The card is attached before the row is turned on, so it is turned on
					// together with the rest of the row.
					AddCardObject(friend.friendData);

					friend.gameObject.SetActiveRecursively(true);
				}
			}
		}
	}
	
	// 요청 친구카드 하나를 생성합니다.
	private void AddFriendCard( CFriendData friendData )
	{
		GameObject friend = (GameObject)Instantiate (friendTemplate);
		friend.transform.parent = transform;
		friend.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1f);
		
		// 이름도 강제로 바꿔줌
		friend.name = string.Format("{0:D3}_{1}_{2}", curCardCount, friendData.userId, friendData.userName);
		
		// 버튼타입 설정
		friendData.buttonType = CGlobalvariable.FRIEND_BUTTON_TYPE.BATTLE_BUTTON ;

		/// 친구팝업 타입 = 친구 리스트 팝업
		friendData.FriendPopType = CGlobalvariable.FRIEND_POP_TYPE.FRIEND_LIST_POP_TYPE;
		
		friend.transform.localScale = Vector3.one;
		friend.GetComponent<CGenerateFriend>().GenerateFreind( friendData );
		friend.GetComponent<UIDragPanelContents>().draggablePanel = draggablePannel;
		
		// The per-second cooldown timer and the search duplicate check go through this list, so
		// every row must be added here.
		CUserData.Instance.aryfriendList.Add(friend.GetComponent<CGenerateFriend>());

		curCardCount++;
	}
	
	/// 카드 오브젝트 붙이기
	public void AddCardObject(CFriendData friendData)
	{
		// 친구 정보 찾아오기
		CGenerateFriend friend = FindFriendObjectWithFriendData(friendData);

		if( CUtil.FindChild (friend.gameObject, "CardObject")!= null )
		{
			return;
		}
		
		GameObject card = (GameObject)Instantiate (friendCard);
		card.transform.parent = friend.gameObject.transform;
		card.transform.localPosition = CUtil.FindChild(friend.gameObject, "BG").transform.localPosition;
		card.transform.localScale = Vector3.one;
		card.name = "CardObject";

        GameObject cardTemplate = CUtil.FindChild(card, "CardTemplate");
        if (cardTemplate != null)
        {
            friend.userLeaderCardObject = cardTemplate;
        }
		friend.GetComponent<CGenerateFriend>().GenerateFreind(friendData);
	}
	
	/// 카드 오브젝트 삭제
	public void DeleteCardObject( CGenerateFriend friend )
	{		
		GameObject card = CUtil.FindChild(friend.gameObject, "CardObject" );

		if( card != null  )
		{
			card.transform.parent = null;
			DestroyImmediate( card );
			card = null;
		}
	}
	
	/// 이미 생성한 친구카드 111 데이터 => 같게 들어있는 친구카드 오브젝트 찾아서 반환해주기
	private CGenerateFriend FindFriendObjectWithFriendData( CFriendData friendData )
	{
		string userID = friendData.userId;
		
		return CUtil.FindChild( gameObject, userID, '_', 1 ).GetComponent<CGenerateFriend>();
	}
	#endregion
}
