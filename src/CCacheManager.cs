using System.IO;
using UnityEngine;

/// <summary>
/// Clears the bundles the patcher downloaded to persistentDataPath/g_rootDirectory, so the next
/// start downloads them again.
/// </summary>
public class CCacheManager
{
	private CCacheManager()
	{
	}

	private static CCacheManager instance = null;

	public static CCacheManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CCacheManager();
			}
			return instance;
		}
	}

	public void DeleteCacheData()
	{
		// With no root directory set there is no download folder, and the whole data folder must stay.
		if (string.IsNullOrEmpty(CGlobalvariable.g_rootDirectory))
		{
			return;
		}

		string path = Path.Combine(Application.persistentDataPath, CGlobalvariable.g_rootDirectory);
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
	}
}
