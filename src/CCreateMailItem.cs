/*
 * Builds, shows and tears down the scrolling list of mail rows inside the mailbox panel.
 * CreateMailItems clones the mailItem template once per entry in the shared
 * CMailBoxIcon.dicMailList. It stacks the clones downward, records each in
 * CMailBoxIcon.dicItemObject under the same key, and starts a fade-in. Each frame, Update runs the
 * fade, switches off rows far from the view, re-stacks rows when the child count changes, and
 * rebuilds the list when CMailPopup flags a refresh. Setting IsCloseMailBox starts a fade-out that
 * ends by destroying the rows and deactivating the parent object.
 */
using UnityEngine;

public class CCreateMailItem : MonoBehaviour {
	
	public CMailItem 		mailItem;
	private UIPanelAlpha 	panelAlpha;
	
	// 메일아이템의 첫번째 위치
	private readonly Vector3 FIRST_ITEM_POS 			= new Vector3(201, -474, 0);
	private readonly Vector3 MAILBOX_PANEL_POS 			= new Vector3(-197f, 445f, -10f);
	/// <summary>
	/// Vertical step between rows; row i sits at FIRST_ITEM_POS.y + i * -95, so the fourth row (i =
	/// 3) lands at y = -759.
	/// </summary>
	private readonly int	 Y_OFFSET					= -95;
	
	private GameObject 	nonClickArea2;
	
	private bool		isOpenMailBox  = false;
	private bool		isCloseMailBox = false;
	
	/// <summary>
	/// Child count seen at the last layout; RepositionItem compares it with the current count to
	/// notice removed rows.
	/// </summary>
	private int			listCnt;
	
	public void CreateMailItems() {
		
		if(GetComponent<SpringPanel>() != null) {
			
			GetComponent<SpringPanel>().enabled = false;
		}
		
		// 메일창 위치 초기화
		transform.localPosition = MAILBOX_PANEL_POS;
		Vector4 clipRange 		= GetComponent<UIPanel>().clipRange;
		clipRange.x 			= 197;
		clipRange.y 			= -387;
		clipRange.z 			= 440;
		clipRange.w 			= 554;
		GetComponent<UIPanel>().clipRange = clipRange;
		
		// 배경 측정이 불가능하기 때문에 UIPanelAlpha를 사용하면 해결책을 찾지 못해 기타 UIPanel의 뎁스를 이용하여 처리한것임.
		if(nonClickArea2 == null) {
			
			nonClickArea2 				= GameObject.Find("NonClickArea_01");
			Vector3 backgroundPosition 	= nonClickArea2.transform.localPosition;
			backgroundPosition.y 		= 380;
			nonClickArea2.transform.localPosition = backgroundPosition;
			
			Vector3 backgroundScale 	= nonClickArea2.transform.localScale;
			backgroundScale.x 			= 500;
			backgroundScale.y 			= 100;
			nonClickArea2.transform.localScale = backgroundScale;
		}
	
		// 메일의 전체 아이템을 담을 오브젝트를 생성하고 딕셔너리에 저장해둔다.
		CMailBoxIcon.dicItemObject.Clear();
		int i = 0;
		foreach(var item in CMailBoxIcon.dicMailList) {
			
			GameObject	mailItem 	= (GameObject)GameObject.Instantiate(this.mailItem.gameObject);
						mailItem.transform.parent = transform;
	
			// 추가되는 만큼 다음 아이템의 위치를 계산해준다.
			Vector3 	nextPos 	= Vector3.zero;
						nextPos.y 	+= i * Y_OFFSET;
						i++;
						
			mailItem.transform.localPosition = FIRST_ITEM_POS + nextPos;
			mailItem.transform.localScale 	 = Vector3.one;
			
			mailItem.name = item.Key.ToString();
			mailItem.GetComponent<CMailItem>().SetMailListData(CMailBoxIcon.dicMailList[item.Key]);
			CMailBoxIcon.dicItemObject.Add(item.Key, mailItem);
		}
		listCnt 					= CMailBoxIcon.dicItemObject.Count;
		// 메일창 투명도 조절 잠시 넣었음.
		panelAlpha					= null;
		// A fresh UIPanelAlpha starts at 0 and isOpenMailBox lets MailItemAlphaProcess raise it to
		// 1; the close path destroys this component, so each open adds a new one.
		panelAlpha 					= gameObject.AddComponent<UIPanelAlpha>();
		panelAlpha.alpha			= 0;
		
		isOpenMailBox		= true;
	}
	
	// 메일의 전체 아이템을 삭제시킨다
	private void DestoryMailItems() {
		
		if(transform.childCount == 0) {
			
			return;
		}
		// Only direct children are destroyed; Unity destroys them at the end of the frame, so
		// childCount does not shrink inside this loop.
		for(int i = 0; i < transform.childCount; i++) {
			
			DestroyObject(transform.GetChild(i).gameObject);
		}
	}
	
	private void Update() {
		
		// 메일창 오픈 시 아이템 알파값 조절
		MailItemAlphaProcess();
		// 메일 아이템리스트중 보이는 것만 활성화
		ActivityProcess();
		// 메일창 아이템위치 재조절
		RepositionItem();
		// 메일리스트 리프레쉬
		CheckRefreshMailList();
	}
	
	public void CheckRefreshMailList() {
		
		// Rows are destroyed on every frame the refresh flag is set, but the flags are cleared and
		// rows rebuilt only once no packet is in flight; with IsDeleteAllItemCheck set, the list
		// is left empty.
		if(CMailPopup.instance.IsRefreshList) {
			
			DestoryMailItems();
			if(CMailPopup.instance.IsDeleteAllItemCheck) {
				CMailBoxIcon.dicItemObject.Clear();
			}			
			
			if(!CSendPacket.Instance.IsNetProcess) {
				if(!CMailPopup.instance.IsDeleteAllItemCheck) {
					CreateMailItems();
				}
				
				CMailPopup.instance.IsDeleteAllItemCheck = false;
				CMailPopup.instance.IsRefreshList = false;
			}
		}
		
	}
	
	private void RepositionItem() {
		
		if(listCnt ==  transform.childCount) {
			return;
		}
		listCnt 		= transform.childCount;
		
		// 델리게이트로 처리보다 속도보다 첫번째 삭제만 거친다.
		bool isRemove 	= false;
		for(int i = 0; i < transform.childCount; i++) {
			
			Vector3 nextPos = Vector3.zero;
			nextPos.y += i * Y_OFFSET;
			
			// 한번만 삭제하면됨.
			if(nextPos.y != transform.GetChild(i).localPosition.y && !isRemove) {
				
				// The first child whose y differs from its slot offset triggers removal of the
				// selected message id from dicMailList; isRemove limits this to one removal per
				// pass.
				CMailBoxIcon.dicMailList.Remove(CMailBoxIcon.selectMsgItemId);
				isRemove = true;
			}
			transform.GetChild(i).localPosition = FIRST_ITEM_POS + nextPos;
		}
	}
	
	private void ActivityProcess() {
		
		if(transform.childCount == 0) {
			return;
		}
		
		for(int i = 0; i < transform.childCount; i++) {
			
			// Gap is the row's depth minus the panel's scroll offset; e.g. a row at y = -759 with
			// the panel at y = 445 gives 314, inside -200..700, so the row stays active.
			float gap = Mathf.Abs(transform.GetChild(i).localPosition.y) - transform.localPosition.y;
			if(gap > 700 || gap < -200) {
				
				if(transform.GetChild(i).gameObject.active){
					
					transform.GetChild(i).gameObject.SetActiveRecursively(false);
				}
			} else {
					
				if(!transform.GetChild(i).gameObject.active) {
					
					transform.GetChild(i).gameObject.SetActiveRecursively(true);
				}
			}			
		}
	}
	
	private void MailItemAlphaProcess() {
		
		if(isOpenMailBox) {
			
			panelAlpha.alpha += Time.deltaTime * 5;
			if(panelAlpha.alpha >= 1) {
				
				panelAlpha.alpha	= 1;
				isOpenMailBox 		= false;
			}
		}
		
		if(isCloseMailBox) {
			
			// The fade-out runs at twice the opening rate, about 0.1 s from 1 to 0; at 0 the alpha
			// component and rows go, the parent is deactivated and isNonEscape is cleared.
			panelAlpha.alpha -= Time.deltaTime * 10;
			if(panelAlpha.alpha <= 0) {
				
				panelAlpha.alpha 	= 0;
				isCloseMailBox 		= false;
				Destroy(panelAlpha);
				DestoryMailItems();
				gameObject.transform.parent.gameObject.SetActiveRecursively(false);
				CGlobalvariable.isNonEscape = false;
				
			}
		}
	}
	
	#region accessor
	
	public bool IsCloseMailBox {
		
		set {
			isCloseMailBox = value;
		}
		
		get {
			return isCloseMailBox;
		}
	}
	#endregion
}
