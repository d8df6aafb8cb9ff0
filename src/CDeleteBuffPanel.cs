/*
 * Runs two delete buttons for the inventory cards on either side of the centered card and a
 * confirmation label between a click and the server request. Each frame, CheckDeleteBtnState hides
 * both buttons while the inventory panel is closed or a packet is in flight. Once that clears and
 * a 0.3 s delay passes, it shows a button only when its side has a card, and disables it when that
 * card's unique id matches one of three current panel buff indexes. A click stores which child and
 * id to remove and opens the label. OnClickDeleteOK sends the request, and the next visible frame
 * applies the result: it destroys the child and drops the data entry if isSuccessDel is true.
 */
using UnityEngine;

public class CDeleteBuffPanel : MonoBehaviour {
    public GameObject DeleteLeftBtn;
	public GameObject DeleteRightBtn;
	public GameObject DontUsedInterface;
	public GameObject Items;

	/// <summary>
	/// Read and cleared in this class but never set to true here; when true, the next result pass
	/// removes the card.
	/// </summary>
	public static bool isSuccessDel = false;

	public CDeleteBuffLabel deleteBuffLabel;

	private UIImageButton deleteLeftBtn;
	private UIImageButton deleteRightBtn;
	private CCreateInvenCardMag createInvenMng;

	private Vector3 delLeftBtnOriginPos = Vector3.zero;
	private Vector3 delRightBtnOriginPos = Vector3.zero;

	/// <summary>
	/// Unique id of the card chosen for deletion, sent as the panel serial and removed from
	/// aryBuffPanelData.
	/// </summary>
	private int removeUniqueIdx = 0;
	/// <summary>
	/// Child index under Items to destroy, taken from the centered card index plus an offset of 2;
	/// e.g. centerCardIndex 4 gives 5 for the left button and 7 for the right.
	/// </summary>
	private int removeSequence = 0;
	private float delaySumTime = 0.0f;
	private bool isDelayBtn = false;
	/// <summary>
	/// Starts true, so the first visible pass only hides the label and clears the flag before
	/// normal button handling begins.
	/// </summary>
	private bool isSendDelPacket = true;

	private void Start () {
		deleteLeftBtn = DeleteLeftBtn.GetComponent<UIImageButton> ();
		deleteRightBtn = DeleteRightBtn.GetComponent<UIImageButton> ();

		// Origin positions are saved before the buttons are pushed 1000 units right, so
		// DelayButtonReposition can put them back once the delay passes.
		delLeftBtnOriginPos = DeleteLeftBtn.transform.localPosition;
		delRightBtnOriginPos = DeleteRightBtn.transform.localPosition;

		// 터지 방지
		DeleteLeftBtn.transform.localPosition
			+= Vector3.right * 1000.0f;
		DeleteRightBtn.transform.localPosition
			+= Vector3.right * 1000.0f;

		UIButtonMessage leftBtnMessage =
			DeleteLeftBtn.AddComponent<UIButtonMessage> ();
		UIButtonMessage rightBtnMessage =
			DeleteRightBtn.AddComponent<UIButtonMessage> ();

		// Both buttons send the same message; OnClickDeleteBuffPanel tells them apart by
		// GameObject name.
		rightBtnMessage.target = leftBtnMessage.target = gameObject;
		rightBtnMessage.functionName = leftBtnMessage.functionName =
			"OnClickDeleteBuffPanel";

		createInvenMng = Items.GetComponent<CCreateInvenCardMag> ();
	}

	private void DelayButtonReposition () {
		DeleteLeftBtn.transform.localPosition = delLeftBtnOriginPos;
		DeleteRightBtn.transform.localPosition = delRightBtnOriginPos;
	}

	private void Update () {
		CheckDeleteBtnState ();
	}

	private void CheckDeleteBtnState () {
        // Hiding here and resetting the delay means the buttons reappear only 0.3 s after the
        // panel opens or a request finishes.
        if (!CCardCombatMenu.isPanelInven || CSendPacket.Instance.IsNetProcess) {
			if (DeleteLeftBtn.active) {
				DeleteLeftBtn.SetActiveRecursively (false);
			}
			if (DeleteRightBtn.active) {
				DeleteRightBtn.SetActiveRecursively (false);
			}

			// delaySumTime only grows from zero, so this reset runs every time this branch is
			// reached.
			if (delaySumTime >= 0.0f) {
				delaySumTime = 0.0f;
				isDelayBtn = false;
			}
			return;
		}

		if (!isDelayBtn) {
			delaySumTime += Time.deltaTime;
			// At 60 fps this holds the buttons off-screen for about 18 frames.
			if (delaySumTime < 0.3f) {
				return;
			} else {
				isDelayBtn = true;
			}
		}

		DelayButtonReposition ();

		// A delete request was sent, so the result is applied once, before any button logic runs
		// for that frame.
		if (isSendDelPacket) {
			if (isSuccessDel) {
				Destroy (Items.transform.GetChild (removeSequence).gameObject);
				CUserData.Instance.aryBuffPanelData.Remove (removeUniqueIdx);

				StartCoroutine (createInvenMng.DelayCreateCardView ());
				deleteBuffLabel.gameObject.SetActiveRecursively (false);
				isSuccessDel = false;
			} else {
				deleteBuffLabel.gameObject.SetActiveRecursively (false);
			}
			isSendDelPacket = false;
			return;
		}

		// DontUsedInterface stays active while the camera is being dragged or the confirmation
		// label is open.
		if (UIDraggableCamera.gIsPress || deleteBuffLabel.gameObject.active) {
			if (!DontUsedInterface.active) {
				DontUsedInterface.active = true;
			}
		} else {
			if (DontUsedInterface.active) {
				DontUsedInterface.active = false;
			}
		}

		// A negative unique id means there is no card on that side, so its button is hidden.
		if (CItemManager.leftCardUniqueId < 0) {
			DeleteLeftBtn.SetActiveRecursively (false);
		} else {
			DeleteLeftBtn.SetActiveRecursively (true);
		}

		if (CItemManager.rightCardUniqueId < 0) {
			DeleteRightBtn.SetActiveRecursively (false);
		} else {
			DeleteRightBtn.SetActiveRecursively (true);
		}

		bool isExistLeftBuffCard = false;
		bool isExistRightBuffCard = false;

		// Marks a side as in use if its card id equals any of the three panel buff indexes from
		// GetCurPanelBuffIdx.
		for (int i = 0, end = 3;
				i < end; ++i) {
			int buffIdx = CUserData.Instance.GetCurPanelBuffIdx (i);
			if (CItemManager.leftCardUniqueId == buffIdx) {
				isExistLeftBuffCard = true;
			}

			if (CItemManager.rightCardUniqueId == buffIdx) {
				isExistRightBuffCard = true;
			}
		}

		if (isExistLeftBuffCard) {
			// Sprites are reassigned only when the state changes; the disabled sprite name is also
			// what OnClickDeleteBuffPanel checks to ignore clicks.
			if (!deleteLeftBtn.target.spriteName.Equals
					("use_bt_mercenaries_disable")) {
				deleteLeftBtn.target.spriteName =
					"use_bt_mercenaries_disable";

				deleteLeftBtn.normalSprite =
				deleteLeftBtn.hoverSprite =
				deleteLeftBtn.pressedSprite =
					"use_bt_mercenaries_disable";
			}
		} else {
			if (deleteLeftBtn.target.spriteName.Equals
					("use_bt_mercenaries_disable")) {
				deleteLeftBtn.target.spriteName =
					"deletion_bt_mercenaries_off";

				deleteLeftBtn.normalSprite = "deletion_bt_mercenaries_off";
				deleteLeftBtn.hoverSprite =
				deleteLeftBtn.pressedSprite = "deletion_bt_mercenaries_on";
			}
		}

		if (isExistRightBuffCard) {
			if (!deleteRightBtn.target.spriteName.Equals
					("use_bt_mercenaries_disable")) {
				deleteRightBtn.target.spriteName =
					"use_bt_mercenaries_disable";

				deleteRightBtn.normalSprite =
				deleteRightBtn.hoverSprite =
				deleteRightBtn.pressedSprite = 
					"use_bt_mercenaries_disable";
			}
		} else {
			if (deleteRightBtn.target.spriteName.Equals
					("use_bt_mercenaries_disable")) {
				deleteRightBtn.target.spriteName = "deletion_bt_mercenaries_off";

				deleteRightBtn.normalSprite = "deletion_bt_mercenaries_off";
				deleteRightBtn.hoverSprite =
				deleteRightBtn.pressedSprite = "deletion_bt_mercenaries_on";
			}
		}
	}

	private void OnClickDeleteBuffPanel (GameObject go) {
		UIImageButton uiBtn = go.GetComponent<UIImageButton> ();
		// A button showing the disabled sprite belongs to an in-use card and does nothing.
		if (uiBtn.target.spriteName.Equals("use_bt_mercenaries_disable")) {
			return;
		}

		// Any button not named LeftStateBtn is treated as the right one.
		if (go.name.Equals("LeftStateBtn")) {
			removeSequence = CItemManager.centerCardIndex - 1 + 2;
			removeUniqueIdx = CItemManager.leftCardUniqueId;
		} else {
			removeSequence = CItemManager.centerCardIndex + 1 + 2;
			removeUniqueIdx = CItemManager.rightCardUniqueId;
		}

		deleteBuffLabel.gameObject.SetActiveRecursively (true);
		deleteBuffLabel.SettingEffectLabel (removeUniqueIdx);
		// Blocks other input while the confirmation label is open.
		DontUsedInterface.active = true;
	}

	private void OnClickDeleteOK (GameObject go) {
		CSendPacket.Instance.AddPacketDatas
			("action", "delpanel");
		CSendPacket.Instance.AddPacketDatas
			("userid", CUserData.Instance.userId);
		CSendPacket.Instance.AddPacketDatas
			("panelserial", removeUniqueIdx.ToString ());
		// The packet carries action, userid and panelserial, with removeUniqueIdx as the serial.
		CSendPacket.Instance.SendMessage (PacketType.TYPE.DELETE_BUFFPANEL, true);

		// The result is applied after IsNetProcess clears and the 0.3 s delay passes again.
		isSendDelPacket = true;
	}

	private void OnClickDeleteCancel (GameObject go) {
		// DontUsedInterface is not reset here; the next CheckDeleteBtnState clears it when no drag
		// is in progress.
		deleteBuffLabel.gameObject.SetActiveRecursively (false);
	}
}
