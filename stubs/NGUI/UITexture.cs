// Stands in for NGUI's UITexture: keeps the texture, material and uv rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
	Texture tex;
	Material mat;

	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	public Material material
	{
		get
		{
			if (mat == null)
			{
				mat = new Material((Shader)null);
			}
			return mat;
		}
		set { mat = value; }
	}

	public override Texture mainTexture
	{
		get { return tex; }
		set { tex = value; }
	}
}
