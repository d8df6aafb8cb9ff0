using UnityEngine;
using System.Collections;

/// <summary>
/// The sounds every scene shares (the menu music "BGM", popup and button effects), one child
/// object with an AudioSource per sound, kept across scenes. The config screens switch them off
/// through SetVolume; Play follows CSoundManager.isBGMPlay / isEFFPlay as well.
/// </summary>
public class CCommonSoundManager : MonoBehaviour
{
	private static CCommonSoundManager instance = null;

	public static CCommonSoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				new GameObject("CommonSoundManager").AddComponent<CCommonSoundManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Play(string soundName)
	{
		AudioSource sound = CSoundManager.GetSound(transform, soundName);
		if (sound != null && CSoundManager.IsPlayable(soundName))
		{
			sound.Play();
		}
	}

	public void PlayOneShot(string soundName)
	{
		Play(soundName);
	}

	public void Stop(string soundName)
	{
		AudioSource sound = CSoundManager.GetSound(transform, soundName);
		if (sound != null)
		{
			sound.Stop();
		}
	}

	public void SetVolume(string soundName, float volume)
	{
		AudioSource sound = CSoundManager.GetSound(transform, soundName);
		if (sound != null)
		{
			sound.volume = volume;
		}
	}

	public IEnumerator SetFadeInVolume(string soundName)
	{
		return CSoundManager.FadeIn(transform, soundName);
	}

	public IEnumerator SetFadeOutVolume(string soundName)
	{
		return CSoundManager.FadeOut(transform, soundName);
	}
}
