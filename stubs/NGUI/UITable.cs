// Stands in for NGUI's UITable: lays out its active children in rows and columns by their scale and padding.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> list = UIGrid.Children(transform, hideInactive, sorted);
		// No widget has a drawn size here, so a child's size is its scale.
		float x = 0f;
		float y = 0f;
		float rowHeight = 0f;
		int col = 0;
		foreach (Transform t in list)
		{
			Vector3 size = t.localScale;
			t.localPosition = new Vector3(x + padding.x, -y - padding.y, t.localPosition.z);
			x += size.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, size.y + padding.y * 2f);
			if (++col >= columns && columns > 0)
			{
				col = 0;
				x = 0f;
				y += rowHeight;
				rowHeight = 0f;
			}
		}
	}
}
