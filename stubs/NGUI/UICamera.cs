// Stands in for NGUI's UICamera: the way a touch reaches an object; the host calls Click and Press for the player's touches.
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
}
