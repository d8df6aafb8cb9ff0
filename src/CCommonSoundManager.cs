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

	private AudioSource GetSound(string soundName)
	{
		Transform child = transform.Find(soundName);
		if (child == null)
		{
			return null;
		}
		return child.GetComponent<AudioSource>();
	}

	private bool IsPlayable(string soundName)
	{
		return soundName.Contains("BGM") ? CSoundManager.isBGMPlay : CSoundManager.isEFFPlay;
	}

	public void Play(string soundName)
	{
		AudioSource sound = GetSound(soundName);
		if (sound != null && IsPlayable(soundName))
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
		AudioSource sound = GetSound(soundName);
		if (sound != null)
		{
			sound.Stop();
		}
	}

	public void SetVolume(string soundName, float volume)
	{
		AudioSource sound = GetSound(soundName);
		if (sound != null)
		{
			sound.volume = volume;
		}
	}

	public IEnumerator SetFadeInVolume(string soundName)
	{
		AudioSource sound = GetSound(soundName);
		if (sound == null || !IsPlayable(soundName))
		{
			yield break;
		}
		sound.volume = 0f;
		sound.Play();
		while (sound != null && sound.volume < 1f)
		{
			sound.volume = Mathf.Min(1f, sound.volume + Time.deltaTime);
			yield return null;
		}
	}

	public IEnumerator SetFadeOutVolume(string soundName)
	{
		AudioSource sound = GetSound(soundName);
		if (sound == null)
		{
			yield break;
		}
		while (sound != null && sound.volume > 0f)
		{
			sound.volume = Mathf.Max(0f, sound.volume - Time.deltaTime);
			yield return null;
		}
		if (sound != null)
		{
			sound.Stop();
		}
	}
}
