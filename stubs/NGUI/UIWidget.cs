// Stands in for NGUI's UIWidget: the base of drawn widgets; keeps colour, alpha and pivot, draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public virtual Texture mainTexture
	{
		get { return null; }
		set { }
	}

	public virtual void MakePixelPerfect()
	{
	}
}
