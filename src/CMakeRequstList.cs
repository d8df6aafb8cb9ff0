using UnityEngine; 
	
// 요청 / 받은 요청 친구 리스트 만듭니다
public class CMakeRequstList : MonoBehaviour
{
	#region Variable

	public GameObject 	FriendTemplate;
	public UIDraggablePanel draggablePannel;
	
	private UIGrid		uiGrid;
	#endregion
	#region MonoBehaviour

	// Use this for initialization
	void Start ()
	{
	}
	
	void OnEnable()
	{
		uiGrid = GetComponent<UIGrid>();
		
		// Old rows are cleared now; the FRIEND_REQUEST_LIST reply rebuilds the list.
		ChildDestory ();
		
		CSendPacket.Instance.AddPacketDatas( "action", "friendrequestlist" );
		CSendPacket.Instance.AddPacketDatas( "userid", CUserData.Instance.userId );
		CSendPacket.Instance.SendMessage( PacketType.TYPE.FRIEND_REQUEST_LIST, true );
	}
	void OnDisable()
	{
		ChildDestory ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	#endregion
	#region Function
	
	// 요청 친구 들의 리스트를 만듭니다.
	public void MakeFriendList()
	{
		uiGrid.enabled = false;
		
		for (int i = 0; i <  CUserData.Instance.requestFriendData.Count; i++ )
		{
			GameObject friend;
			friend = (GameObject)Instantiate (FriendTemplate);
			friend.transform.parent = transform;
			friend.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1f);
			// Request rows use the NONE type, so the button opens the detail popup instead of a
			// battle.
			CUserData.Instance.requestFriendData[i].buttonType = CGlobalvariable.FRIEND_BUTTON_TYPE.NONE;

			/// 친구팝업 타입 = 요청&받은요청 리스트 팝업 / 휴식시간은 숨겨준다
			CUserData.Instance.requestFriendData[i].FriendPopType = CGlobalvariable.FRIEND_POP_TYPE.REQUEST_POP_TYPE;
			
			friend.transform.localScale = Vector3.one;
			friend.GetComponent<CGenerateFriend>().GenerateFreind( CUserData.Instance.requestFriendData[i] );
			friend.GetComponent<UIDragPanelContents>().draggablePanel = draggablePannel;

			CUtil.FindChild (friend, "LastLoginTimeLabel").SetActiveRecursively(false);
		}
		
		uiGrid.enabled = true;
		
		uiGrid.Reposition();
		uiGrid.repositionNow = true;
		
		GetChild ();
	}
	
	private void GetChild()
	{
		// With one row or none, dragging is turned off because there is nothing to scroll.
		if (transform.GetChildCount() < 2)
		{
			for (int i = 0; i < transform.GetChildCount(); i++)
			{	
				transform.GetChild(i).GetComponent <UIDragPanelContents>().enabled = false;
			}
		}
	}
	
	// 차일드 오브젝트를 지웁니다.
	private void ChildDestory()
	{
		for (int i = 0; i < transform.GetChildCount(); i++)
		{	
			Destroy( transform.GetChild(i).gameObject );
		}
	}
	
	
	#endregion
}
