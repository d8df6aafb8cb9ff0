/*
 * Builds the rest-state friend rows when enabled and destroys them when disabled. Each entry of
 * CUserData.Instance.friendListData gets a row from friendTemplate, forced to the healing button
 * type, and only the first six also get a card object attached. Rows are found again by the user
 * id placed in their name. With one row or none, dragging is switched off.
 */
using UnityEngine; 

/*!
 * \class CHealigFriendList
 * \brief 사전준비 - 휴식중인 친구 목록
 */
public class CHealingFriendList : MonoBehaviour
{
	#region Variable

	public GameObject 	friendTemplate;
	public GameObject 	friendCard;
	public UIDraggablePanel draggablePannel;

	private UIGrid		uiGrid;
	
	/// 현재 카드 숫자를 세어준당
	private int			curCardCount;

	#endregion
	#region MonoBehaviour

	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable()
	{
		uiGrid = GetComponent<UIGrid>();
		
		MakeFriendList();
	}
	void OnDisable()
	{
		// Destroy takes effect at the end of the frame, so the child indices stay valid during the
		// loop.
		for (int i = 0; i < transform.GetChildCount(); i++)
		{	
			Object.DestroyObject(transform.GetChild(i).gameObject);
		}
	}
		
	// Update is called once per frame
	void Update ()
	{
	}

	#endregion
	#region Function

	// 요청 친구 들의 리스트를 만듭니다.
	private void MakeFriendList()
	{
		uiGrid.enabled = false;
		
		// With no list, the grid stays disabled and nothing is built.
		if (CUserData.Instance.friendListData == null)
		{
			return;
		}

		/// 리스트에 6개까지만 프레임에 올림
		int _maxFriendListCount	= 6; 

		foreach( CFriendData friendData in CUserData.Instance.friendListData )
		{
			AddFriendCard (friendData);
			
			// The counter starts at 6, so the first six friends reach 5 down to 0 and get a card
			// object. The seventh reaches -1 and gets only the row.
			if (--_maxFriendListCount >= 0)
			{
				AddCardObject(friendData);
			}
		}
		
		uiGrid.enabled = true;
		
		// The grid sorts by name, and the zero-padded counter keeps rows in build order: "002"
		// sorts before "010".
		uiGrid.sorted = true;
		uiGrid.Reposition();
		uiGrid.repositionNow = true;
		
		GetChild ();
	}
	
	private void GetChild()
	{
		if (transform.GetChildCount() <= 1 )
		{
			for (int i = 0; i < transform.GetChildCount(); i++)
			{	
				transform.GetChild(i).GetComponent <UIDragPanelContents>().enabled = false;
			}
		}
	}
	
	// 요청 친구카드 하나를 생성합니다.
	private void AddFriendCard( CFriendData friendData )
	{
		GameObject friend;
		friend = (GameObject)Instantiate (friendTemplate);
		friend.transform.parent = transform;
		friend.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1f);
		
		friend.transform.GetComponent<CGenerateFriend>().userLastLoginTimeLabel.enabled = false;

		// 이름도 강제로 바꿔줌
		if (friendData.IsHealing)
		{
			// Example: count 7 and id "u42" give "007_u42_<name>_0". The suffix is 0 for friends
			// who can heal now and 1 for the others. The id is the second part when the name is
			// split on '_', which matches the '_' and 1 passed to the lookup.
			friend.name = string.Format("{0:D3}_{1}_{2}_0", curCardCount, friendData.userId, friendData.userName);
		}
		else
		{
			friend.name = string.Format("{0:D3}_{1}_{2}_1", curCardCount, friendData.userId, friendData.userName);
		}
		
		// 버튼타입 설정
		friendData.buttonType = CGlobalvariable.FRIEND_BUTTON_TYPE.HEALING_BUTTON ;

		friend.transform.localScale = Vector3.one;
		friend.GetComponent<CGenerateFriend>().GenerateFreind( friendData );
		friend.GetComponent<UIDragPanelContents>().draggablePanel = draggablePannel;
		
		curCardCount++;
	}
	
	/// 카드 오브젝트 붙이기
	public void AddCardObject(CFriendData friendData)
	{
		// 친구 정보 찾아오기
		CGenerateFriend friend = FindFriendObjectWithFriendData(friendData);

		// A row that already has a card object is left as it is, so calling this twice adds no
		// duplicate.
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
            // The row's leader card object changes only when the prefab contains a CardTemplate.
            friend.userLeaderCardObject = cardTemplate;
        }

        // Runs again so the leader card and labels are filled now that a card object exists.
        friend.GetComponent<CGenerateFriend>().GenerateFreind(friendData);
	}
	
	/// 카드 오브젝트 삭제
	public void DeleteCardObject( CGenerateFriend friend )
	{
		GameObject card = CUtil.FindChild(friend.gameObject, "CardObject" );

		if( card != null  )
		{
			// Detaching and destroying at once means a following FindChild for "CardObject" no
			// longer finds it.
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
