using UnityEngine;
using System.Collections;

/// <summary>
/// The scene's sounds, one child object with an AudioSource per sound, found by the child's name.
/// A name containing "BGM" is music and plays only while isBGMPlay is on; any other name is an
/// effect and plays only while isEFFPlay is on.
/// </summary>
public class CSoundManager : MonoBehaviour
{
	public static bool isBGMPlay = true;
	public static bool isEFFPlay = true;

	private static CSoundManager instance = null;

	public static CSoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(CSoundManager)) as CSoundManager;
				if (instance == null)
				{
					instance = new GameObject("SoundManager").AddComponent<CSoundManager>();
				}
			}
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	// The AudioSource of owner's child object named soundName; CCommonSoundManager keeps its sounds the same way.
	internal static AudioSource GetSound(Transform owner, string soundName)
	{
		Transform child = owner.Find(soundName);
		if (child == null)
		{
			return null;
		}
		return child.GetComponent<AudioSource>();
	}

	internal static bool IsPlayable(string soundName)
	{
		return soundName.Contains("BGM") ? isBGMPlay : isEFFPlay;
	}

	public void Play(string soundName)
	{
		AudioSource sound = GetSound(transform, soundName);
		if (sound != null && IsPlayable(soundName))
		{
			sound.Play();
		}
	}

	public void PlayOneShot(string soundName)
	{
		Play(soundName);
	}

	/// <summary>
	/// Plays the index-th of the sounds kept under the child soundName (counting round when the
	/// index passes their number).
	/// </summary>
	public void PlayOneShotClip(string soundName, int index)
	{
		Transform child = transform.Find(soundName);
		if (child == null || !IsPlayable(soundName))
		{
			return;
		}
		AudioSource[] sounds = child.GetComponentsInChildren<AudioSource>();
		if (sounds.Length == 0)
		{
			return;
		}
		sounds[Mathf.Abs(index) % sounds.Length].Play();
	}

	public void Stop(string soundName)
	{
		AudioSource sound = GetSound(transform, soundName);
		if (sound != null)
		{
			sound.Stop();
		}
	}

	public IEnumerator SetFadeInVolume(string soundName)
	{
		return FadeIn(transform, soundName);
	}

	public IEnumerator SetFadeOutVolume(string soundName)
	{
		return FadeOut(transform, soundName);
	}

	internal static IEnumerator FadeIn(Transform owner, string soundName)
	{
		AudioSource sound = GetSound(owner, soundName);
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

	internal static IEnumerator FadeOut(Transform owner, string soundName)
	{
		AudioSource sound = GetSound(owner, soundName);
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
