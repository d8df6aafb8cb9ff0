/*
 * Builds scrolling lists under this transform from CPvpMenu.pvpInfoList, with one prefab instance
 * per entry named after its key. Rows stack 155 units apart going down. The ranking builders can
 * pre-scroll so the player's own row is in view, and Update hides rows outside a vertical band
 * while the culling flag is set. RemovePvpItem destroys the rows and clears that flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCreatePvpItem : MonoBehaviour
{
	public GameObject PvpItem;

	public GameObject PvpRankingItem;

	public GameObject PvpPreRankingItem;

	public GameObject PvpRecordItem;

	/// <summary>
	/// This flag turns on culling in Update. The list and ranking builders set it, and the record
	/// builder and RemovePvpItem clear it.
	/// </summary>
	private bool isPvpRankingItem;

	/// <summary>
	/// The first row sits at y 212, so for example index 2 sits at 212 - 2 × 155 = -98.
	/// </summary>
	private readonly Vector3 LIST_START_POS = new Vector3(0f, 212f, 7f);

	/// <summary>
	/// Only CreatePvpRankingItem starts its rows at this position.
	/// </summary>
	private readonly Vector3 LIST_START_POS2 = new Vector3(0f, 112f, 7f);

	private readonly Vector3 Y_OFFSET = new Vector3(0f, 155f, 0f);

	private void Update()
	{
		if (!this.isPvpRankingItem)
		{
			return;
		}
		for (int i = 0; i < base.transform.childCount; i++)
		{
			// Adds the panel's offset to the row's own y. With the panel at 0, index 10 lands at
			// -1338, below -700, so it is deactivated.
			float num = base.transform.GetChild(i).localPosition.y + base.transform.localPosition.y;
			if ((double)num > 500.0 || (double)num < -700.0)
			{
				if (base.transform.GetChild(i).gameObject.active)
				{
					// SetActiveRecursively also switches every descendant of the row.
					base.transform.GetChild(i).gameObject.SetActiveRecursively(false);
				}
			}
			else if (!base.transform.GetChild(i).gameObject.active)
			{
				base.transform.GetChild(i).gameObject.SetActiveRecursively(true);
			}
		}
	}

	public void CreatePvpItem()
	{
		this.isPvpRankingItem = true;
		int num = 0;
		foreach (KeyValuePair<int, CPvPInfo> current in CPvpMenu.pvpInfoList)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.PvpItem);
			gameObject.name = current.Key.ToString();
			gameObject.transform.parent = base.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = this.LIST_START_POS - this.Y_OFFSET * (float)num;
			gameObject.GetComponent<CPvpItem>().SetPvpItemProperty(current.Value.level, current.Value.id, current.Value.nickName, current.Value.ranking, current.Value.battleEnable, current.Value.cardData);
			num++;
		}
		// Scrolls back to the relative position (0, 0) after the rows are added.
		base.transform.GetComponent<UIDraggablePanel>().relativePositionOnReset = new Vector2(0f, 0f);
		base.transform.GetComponent<UIDraggablePanel>().ResetPosition();
	}

	public void RemovePvpItem()
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			// Unity defers Destroy to the end of the frame, so childCount stays the same during
			// this loop and every child is visited.
			UnityEngine.Object.DestroyObject(base.transform.GetChild(i).gameObject);
		}
		UnityEngine.Object.Destroy(base.gameObject.GetComponent<UIPanelAlpha>());
		this.isPvpRankingItem = false;
	}

	/// <summary>
	/// When showing the player's own ranking with at least four entries, this finds the player's
	/// 1-based row by nickname and scrolls there. If the name is absent, the row number equals
	/// Count. For the 5th row, y = (5 - 3) × 170 + 40 = 380 and clip y = -(380 - 38.3476) =
	/// -341.6524. This moves the clip window opposite to the panel so it stays over that row.
	/// </summary>
	public void CreatePvpRankingItem(bool isMyRanking)
	{
		if (!isMyRanking || CPvpMenu.pvpInfoList.Count < 4)
		{
			Vector3 localPosition = base.transform.localPosition;
			localPosition.y = 0f;
			base.transform.localPosition = localPosition;
			Vector4 clipRange = base.GetComponent<UIDraggablePanel>().panel.clipRange;
			clipRange.y = 13.347599f;
			base.GetComponent<UIDraggablePanel>().panel.clipRange = clipRange;
		}
		else
		{
			if (base.GetComponent<SpringPanel>() != null)
			{
				// The SpringPanel is switched off so it cannot move the panel away from the
				// position set next.
				base.GetComponent<SpringPanel>().enabled = false;
			}
			int num = 0;
			foreach (KeyValuePair<int, CPvPInfo> current in CPvpMenu.pvpInfoList)
			{
				num++;
				if (current.Value.nickName.Equals(CUserData.Instance.nickname))
				{
					break;
				}
			}
			float num2 = (float)((num - 3) * 170 + 40);
			float num3 = (num2 - 38.3476f) * -1f;
			Vector3 localPosition2 = base.transform.localPosition;
			localPosition2.y = num2;
			base.transform.localPosition = localPosition2;
			Vector4 clipRange2 = base.GetComponent<UIDraggablePanel>().panel.clipRange;
			clipRange2.y = num3;
			base.GetComponent<UIDraggablePanel>().panel.clipRange = clipRange2;
		}
		this.isPvpRankingItem = true;
		int num4 = 0;
		foreach (KeyValuePair<int, CPvPInfo> current2 in CPvpMenu.pvpInfoList)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.PvpRankingItem);
			gameObject.name = current2.Key.ToString();
			gameObject.transform.parent = base.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = this.LIST_START_POS2 - this.Y_OFFSET * (float)num4;
			gameObject.GetComponent<CPvpRankingItem>().SetPvpItemProperty(current2.Value.level, current2.Value.nickName, current2.Value.cardData, current2.Value.rank, current2.Value.matchRate, current2.Value.point, current2.Value.totalpoint, current2.Value.win, current2.Value.lose);
			num4++;
		}
		// The list is reset to the top only where no offset to the player's row was set above.
		if (!isMyRanking || CPvpMenu.pvpInfoList.Count < 4)
		{
			base.transform.GetComponent<UIDraggablePanel>().relativePositionOnReset = new Vector2(0f, 0f);
			base.transform.GetComponent<UIDraggablePanel>().ResetPosition();
		}
	}

	/// <summary>
	/// Works like CreatePvpRankingItem, but uses PvpPreRankingItem rows from LIST_START_POS and a
	/// default clip y of 38.3476. It always calls ResetPosition at the end, even after the row
	/// offset.
	/// </summary>
	public void CreatePvpPreRankingItem(bool isMyRanking)
	{
		if (!isMyRanking || CPvpMenu.pvpInfoList.Count < 4)
		{
			Vector3 localPosition = base.transform.localPosition;
			localPosition.y = 0f;
			base.transform.localPosition = localPosition;
			Vector4 clipRange = base.GetComponent<UIDraggablePanel>().panel.clipRange;
			clipRange.y = 38.3476f;
			base.GetComponent<UIDraggablePanel>().panel.clipRange = clipRange;
		}
		else
		{
			if (base.GetComponent<SpringPanel>() != null)
			{
				base.GetComponent<SpringPanel>().enabled = false;
			}
			int num = 0;
			foreach (KeyValuePair<int, CPvPInfo> current in CPvpMenu.pvpInfoList)
			{
				num++;
				if (current.Value.nickName.Equals(CUserData.Instance.nickname))
				{
					break;
				}
			}
			float num2 = (float)((num - 3) * 170 + 40);
			float num3 = (num2 - 38.3476f) * -1f;
			Vector3 localPosition2 = base.transform.localPosition;
			localPosition2.y = num2;
			base.transform.localPosition = localPosition2;
			Vector4 clipRange2 = base.GetComponent<UIDraggablePanel>().panel.clipRange;
			clipRange2.y = num3;
			base.GetComponent<UIDraggablePanel>().panel.clipRange = clipRange2;
		}
		this.isPvpRankingItem = true;
		int num4 = 0;
		foreach (KeyValuePair<int, CPvPInfo> current2 in CPvpMenu.pvpInfoList)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.PvpPreRankingItem);
			gameObject.name = current2.Key.ToString();
			gameObject.transform.parent = base.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = this.LIST_START_POS - this.Y_OFFSET * (float)num4;
			gameObject.GetComponent<CPvpRankingItem>().SetPvpItemProperty(current2.Value.level, current2.Value.nickName, current2.Value.cardData, current2.Value.rank, current2.Value.matchRate, current2.Value.point, current2.Value.totalpoint, current2.Value.win, current2.Value.lose);
			num4++;
		}
		base.transform.GetComponent<UIDraggablePanel>().relativePositionOnReset = new Vector2(0f, 0f);
		base.transform.GetComponent<UIDraggablePanel>().ResetPosition();
	}

	/// <summary>
	/// Record rows clear the culling flag, so Update leaves all of them active.
	/// </summary>
	public void CreatePvpRecordItem()
	{
		this.isPvpRankingItem = false;
		int num = 0;
		foreach (KeyValuePair<int, CPvPInfo> current in CPvpMenu.pvpInfoList)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.PvpRecordItem);
			gameObject.name = current.Key.ToString();
			gameObject.transform.parent = base.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = this.LIST_START_POS - this.Y_OFFSET * (float)num;
			gameObject.GetComponent<CPvpRecordItem>().SetPvpRecordProperty(current.Value.level, current.Value.nickName, current.Value.cardData, current.Value.rank, current.Value.battleTime, current.Value.isWin);
			num++;
		}
		base.transform.GetComponent<UIDraggablePanel>().relativePositionOnReset = new Vector2(0f, 0f);
		base.transform.GetComponent<UIDraggablePanel>().ResetPosition();
	}
}
