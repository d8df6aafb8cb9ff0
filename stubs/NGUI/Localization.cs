// Stands in for NGUI's Localization: looks up texts by key in the "English" text file under Resources/.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts come only from the English file in Resources, read on the first Get, unlike NGUI, whose
/// current language can be switched.
/// </summary>
public class Localization : MonoBehaviour
{
	static Localization mInstance;

	Dictionary<string, string> mDictionary;

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("_Localization");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<Localization>();
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public string Get(string key)
	{
		if (mDictionary == null)
		{
			Load();
		}
		string text;
		if (key != null && mDictionary.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	void Load()
	{
		mDictionary = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("English") as TextAsset;
		if (asset == null)
		{
			return;
		}
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("//"))
			{
				continue;
			}
			string key = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			mDictionary[key] = value;
		}
	}
}
