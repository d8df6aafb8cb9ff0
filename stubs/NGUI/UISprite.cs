// Stands in for NGUI's UISprite and UIFilledSprite: keep the sprite name.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIFilledSprite : UISprite
{
}
