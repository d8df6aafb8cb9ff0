using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unloads the bundles that CResLoader lists as no longer needed: card art and thumbnails of cards
/// the player and the friends no longer hold, and the monster and super boss bundles.
/// </summary>
public class CAssetBundleMag
{
	private CAssetBundleMag()
	{
	}

	private static CAssetBundleMag instance = null;

	public static CAssetBundleMag Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CAssetBundleMag();
			}
			return instance;
		}
	}

	public void RemoveNonMyDataProcess()
	{
		CResLoader loader = CResLoader.Instance;
		if (loader == null)
		{
			return;
		}

		// The lists are reused by CResLoader, so each one is used up before the next is asked for.
		// As in CResLoader.UnloadAllAssetBundle, only monster bundles also destroy what was loaded from them.
		RemoveBundles(loader.cardsAssetBundles, loader.GetUnloadCardBundleList(), false);
		RemoveBundles(loader.collectionCardThum, loader.GetUnloadThumCardBundleList(), false);
		RemoveBundles(loader.monsterAssetBundles, loader.GetUnloadMonsterBundleList(), true);
		RemoveBundles(loader.superBossAssetBundles, loader.GetUnloadSuperBossBundleList(), false);
	}

	private void RemoveBundles(Dictionary<string, AssetBundle> bundles, List<string> keys, bool unloadAllLoadedObjects)
	{
		foreach (string key in keys)
		{
			if (bundles[key] != null)
			{
				bundles[key].Unload(unloadAllLoadedObjects);
			}
			bundles.Remove(key);
		}
	}
}
