/*
 * Applies the saved sound choices at startup. A missing key or any value except "False" counts as
 * on, and only off values cause muting. The mute loops match the settings screen but do not write
 * PlayerPrefs back.
 */
using UnityEngine;

public class CConfigSetting : MonoBehaviour {
	private bool BgmPlay = true;
	private bool EffPlay = true;

	void Start () {
		if (PlayerPrefs.HasKey ("BGM"))
			BgmPlay = !PlayerPrefs.GetString ("BGM").Equals ("False") ? true : false;
		
		if (PlayerPrefs.HasKey ("EFF"))
			EffPlay = !PlayerPrefs.GetString ("EFF").Equals ("False") ? true : false;
		
		// Nothing is unmuted here; audio left on keeps whatever volume it already had.
		if (!BgmPlay)
			BgmSoundOff ();
		if (!EffPlay)
			EffSoundOff ();
	}
	
	void Update () {
	}

	/// <summary>
	/// Uses the same "BGM" name test as the settings screen, but skips saving because the value was
	/// just read.
	/// </summary>
	void EffSoundOff () {
		NGUITools.isSoundPlay = false;
		CSoundManager.isEFFPlay = false;
		for (int i = 0; i < CCommonSoundManager.Instance.transform.childCount; i++) {
			if (!CCommonSoundManager.Instance.transform.GetChild(i).name.Contains("BGM"))
				CCommonSoundManager.Instance.SetVolume (CCommonSoundManager.Instance.transform.GetChild(i).name, 0);
		}
	}

	void BgmSoundOff () {
		CSoundManager.isBGMPlay = false;
		for (int i = 0; i < CCommonSoundManager.Instance.transform.childCount; i++) {
			if (CCommonSoundManager.Instance.transform.GetChild (i).name.Contains ("BGM"))
				CCommonSoundManager.Instance.SetVolume (CCommonSoundManager.Instance.transform.GetChild (i).name, 0);
		}
	}
}
