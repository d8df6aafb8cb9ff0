// Stands in for NGUI's NGUITools: the helpers the game calls; sound is silent.
using UnityEngine;

public static class NGUITools
{
	static bool mSoundPlay = true;

	public static bool isSoundPlay
	{
		get { return mSoundPlay; }
		set { mSoundPlay = value; }
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActiveRecursively(state);
		}
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}
}
