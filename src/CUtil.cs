using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Helpers shared by every scene: table loading, scene loading, child lookup, the parts of the
/// inventory item names, and the masking of values kept in memory.
/// </summary>
public class CUtil
{
	private static bool isParseXML = false;

	/// <summary>
	/// Loads the XML tables into CTables once, whichever scene asks first; a second load would add
	/// the same keys again.
	/// </summary>
	public static void ParseXMLData()
	{
		if (isParseXML)
		{
			return;
		}
		isParseXML = true;

		new CLoadTable().XMLPasing();
	}

	public static IEnumerator AsyncLoadLevel(string sceneName)
	{
		CGlobalvariable.currentSceneName = sceneName;

		AsyncOperation async = Application.LoadLevelAsync(sceneName);
		yield return async;
	}

	public static bool IsPvpOrSparingMode()
	{
		return CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.PVP_MODE ||
			CGlobalvariable.battleType == CGlobalvariable.BATTLE_TYPE.SPARING_MODE;
	}

	/// <summary>
	/// The first descendant of parent (depth first) with the given name, or null.
	/// </summary>
	public static GameObject FindChild(GameObject parent, string name)
	{
		Transform parentTrans = parent.transform;
		for (int i = 0; i < parentTrans.childCount; i++)
		{
			Transform child = parentTrans.GetChild(i);
			if (child.name == name)
			{
				return child.gameObject;
			}

			GameObject found = FindChild(child.gameObject, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The first descendant of parent whose name, split on separator, has value at part index,
	/// e.g. "000_userId_userName" with '_' and 1 matches userId. Null when none does.
	/// </summary>
	public static GameObject FindChild(GameObject parent, string value, char separator, int index)
	{
		Transform parentTrans = parent.transform;
		for (int i = 0; i < parentTrans.childCount; i++)
		{
			Transform child = parentTrans.GetChild(i);
			string[] parts = child.name.Split(separator);
			if (index < parts.Length && parts[index] == value)
			{
				return child.gameObject;
			}

			GameObject found = FindChild(child.gameObject, value, separator, index);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	// Inventory item names are "PPPPPP_CCCC_UUUUUUUU_E": sort prefix, card id, unique id, enchant.
	public static int GetCardID(string itemName)
	{
		return Convert.ToInt32(itemName.Split('_')[1]);
	}

	public static int GetCardUniqueID(string itemName)
	{
		return Convert.ToInt32(itemName.Split('_')[2]);
	}

	public static int GetCardInchantValue(string itemName)
	{
		return Convert.ToInt32(itemName.Split('_')[3]);
	}

	/// <summary>
	/// Masks value with a new key written to key. The key stays below 2^15, so a masked value of
	/// a stat held in a float field still reads back exactly.
	/// </summary>
	public static int GetEncryptValue(ref int key, int value)
	{
		key = UnityEngine.Random.Range(1, 0x8000);
		return value ^ key;
	}

	/// <summary>
	/// The value masked with key; a key of 0 means the value was never masked.
	/// </summary>
	public static int GetDecryptValue(int key, int value)
	{
		return value ^ key;
	}

	public static string GetFileProtocol()
	{
		return "file://";
	}

	/// <summary>
	/// The last segment of a resource path, e.g. "PacherData/Monster/12/12" gives "12".
	/// </summary>
	public static string GetAssetBundleFileName(string path)
	{
		return path.Substring(path.LastIndexOf('/') + 1);
	}

	public static void ApplicationExit()
	{
		Application.Quit();
	}
}
