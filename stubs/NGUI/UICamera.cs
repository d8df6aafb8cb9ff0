// Stands in for NGUI's UICamera: the way a touch reaches an object; the host calls Click, Press and Drag for the player's touches.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>A tap as NGUI delivers it: pressed, released, then clicked.</summary>
	public static void Click(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		Press(go, true);
		Press(go, false);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	public static void Press(GameObject go, bool pressed)
	{
		if (go == null)
		{
			return;
		}
		go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A move of the pressed finger by delta screen pixels.</summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
}
