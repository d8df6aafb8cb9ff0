/*
 * At Start, applies the chosen enum value to the renderer material's render queue, Geometry (2000)
 * by default.
 */
using UnityEngine;

public class OverrideRenderQueue : MonoBehaviour {

	public enum RenderQueue
	{
		Background = 1000,
		Geometry = 2000,
		BeforeTransparent = 2900,
		Transparent = 3000,
		BeforeOverlay = 3900,
		Overlay = 4000,
	};
	public RenderQueue renderQueue = RenderQueue.Geometry;
	void Start () {
		renderer.material.renderQueue = (int)renderQueue;
	}

}
