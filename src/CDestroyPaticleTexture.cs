/*
 * Clears the renderer material's main texture when this object is destroyed.
 */
using UnityEngine;
	
public class CDestroyPaticleTexture : MonoBehaviour
{
	void OnDestroy()
	{
		renderer.material.mainTexture=null;
	}
}
