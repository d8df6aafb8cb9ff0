// Stands in for NGUI's UIImageButton: shows the normal or pressed sprite on its target sprite.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void OnEnable()
	{
		SetSprite(normalSprite);
	}

	void OnPress(bool pressed)
	{
		if (enabled)
		{
			SetSprite(pressed ? pressedSprite : normalSprite);
		}
	}

	void SetSprite(string sprite)
	{
		if (target == null)
		{
			target = GetComponentInChildren<UISprite>();
		}
		if (target != null && !string.IsNullOrEmpty(sprite))
		{
			target.spriteName = sprite;
		}
	}
}
