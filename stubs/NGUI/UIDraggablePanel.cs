// Stands in for NGUI's UIDraggablePanel and the parts that drag it (UIDragPanelContents, SpringPanel): keep their settings, scroll nothing.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public Vector2 relativePositionOnReset = Vector2.zero;
	public OnDragFinished onDragFinished;

	bool mPressed;

	public bool MPressed
	{
		get { return mPressed; }
	}

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void ResetPosition()
	{
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}

	void OnPress(bool pressed)
	{
		mPressed = pressed;
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void Start()
	{
		if (draggablePanel == null)
		{
			draggablePanel = GetComponentInParent<UIDraggablePanel>();
		}
	}
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
}
