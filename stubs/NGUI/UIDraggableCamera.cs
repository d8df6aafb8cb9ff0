// Stands in for NGUI's UIDraggableCamera and UIDragCamera: keep the press flag and the link, move no camera.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public static bool gIsPress;
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
