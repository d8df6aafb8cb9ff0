/*
 * Clears the attached UITexture's main texture when this object is destroyed.
 */
using UnityEngine;

public class CDestoryTexture : MonoBehaviour
{
	void OnDestroy()
	{
		if(GetComponent<UITexture>()!=null && GetComponent<UITexture>().mainTexture!=null)
		{
			GetComponent<UITexture>().mainTexture=null;
		}
		
	}
}
