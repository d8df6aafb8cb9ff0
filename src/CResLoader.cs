/*
 * Loads game resources by category, either from asset bundles held in per-category dictionaries
 * keyed by bundle file name, or, when the global release flag is off, straight from Resources by
 * path. ResourcesLoad only reads the dictionaries, so a bundle must already be registered under
 * the name CUtil.GetAssetBundleFileName derives from the path. The unload methods and the
 * GetUnload…List methods work on the same dictionaries. The list methods pick the card bundles
 * that no longer match the user's or friends' card data. A scene-wide instance is found lazily
 * through Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq; 
using Object = UnityEngine.Object;

public class CResLoader : MonoBehaviour
{
    /// <summary>
    /// Each dictionary maps a bundle file name to its loaded bundle, and the asset inside is looked
    /// up under that same name.
    /// </summary>
    public Dictionary<string, AssetBundle> xmlAssetBundles = new Dictionary<string, AssetBundle>();
    public Dictionary<string, AssetBundle> cardsAssetBundles = new Dictionary<string, AssetBundle>();
    public Dictionary<string, AssetBundle> dungeonAssetBundles = new Dictionary<string, AssetBundle>();
    public Dictionary<string, AssetBundle> monsterAssetBundles = new Dictionary<string, AssetBundle>();
    public Dictionary<string, AssetBundle> superBossAssetBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Used for CARDS requests whose bundle is not in cardsAssetBundles; UnloadAlbumCollectCard
    /// leaves the entry keyed "blank" in place.
    /// </summary>
    public Dictionary<string, AssetBundle> collectionBundles = new Dictionary<string, AssetBundle>();
    public Dictionary<string, AssetBundle> collectionCardThum = new Dictionary<string, AssetBundle>();

    
    
    /// <summary>
    /// Cached after the first successful scene search; while no CResLoader exists in the scene it
    /// stays null and the search repeats on each access.
    /// </summary>
    private static CResLoader instance = null;
    public static CResLoader Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(CResLoader)) as CResLoader;

            return instance;
        }
    }

	//////////////////////////////////
	//	RES MANAGE
	/////////////////////////////////
	public enum RES_LOAD_TYPE
	{
		CARDS			= 0,
        CARDS_THUM      = 1,
		DUNGEUN			= 2,
		MONSTER			= 3,
        SUPER_BOSS      = 4,
		XMLDATA			= 5
	}
	
	/// <summary>
	/// Resources Load
	/// </summary>
	/// <returns>The load.</returns>
	public Object ResourcesLoad(string path, RES_LOAD_TYPE resLoadType)
	{
		Object obj = null;
        if (CGlobalvariable.isReleaseVersion)
        {
            // Every bundle lookup below uses this derived name as both the dictionary key and the
            // asset name inside the bundle; a name missing from the chosen dictionary makes the
            // indexer throw KeyNotFoundException.
            string assetBundleName = CUtil.GetAssetBundleFileName(path);
            switch (resLoadType)
            {
                case RES_LOAD_TYPE.CARDS:
                    // Cards are looked up in the card bundles first and then in the collection
                    // bundles, so a name present in both resolves to the card bundle.
                    if (cardsAssetBundles.ContainsKey(assetBundleName))
                    {
                        obj = (Object)cardsAssetBundles[assetBundleName].Load(assetBundleName, typeof(Texture));
                    }
                    else
                    {
                        obj = (Object)collectionBundles[assetBundleName].Load(assetBundleName, typeof(Texture));
                    }
                    break;
                case RES_LOAD_TYPE.CARDS_THUM:
                    obj = (Object)collectionCardThum[assetBundleName].Load(assetBundleName, typeof(Texture));
                    break;
                case RES_LOAD_TYPE.DUNGEUN:
                    obj = (Object)dungeonAssetBundles[assetBundleName].Load(assetBundleName, typeof(Texture));
                    break;
                case RES_LOAD_TYPE.XMLDATA:
                    // Paths containing TipTable skip the bundles and load from Resources even in
                    // release mode.
                    if (path.Contains("TipTable") == false)
                    {
                        obj = (Object)xmlAssetBundles[assetBundleName].Load(assetBundleName, typeof(TextAsset));
                        // A missing asset is only logged, and null is still returned to the
                        // caller.
                        if (obj == null)
                        {
                            Debug.Log("AssetBundle.Load Error : " + assetBundleName);
                        }
                    }
                    else
                        obj = (Object)Resources.Load(path, typeof(TextAsset));
                    break;
                case RES_LOAD_TYPE.MONSTER:
                    obj = (Object)monsterAssetBundles[assetBundleName].Load(assetBundleName, typeof(GameObject));
                    break;
                case RES_LOAD_TYPE.SUPER_BOSS:
                    obj = (Object)superBossAssetBundles[assetBundleName].Load(assetBundleName, typeof(GameObject));
                    break;
                default:
                    break;
            }
        }
        else //납품 형태가 아닌 경우는 Resources.load 로 대체한다.
        {
            // Outside release mode only the type is used. Monsters and super bosses load as
            // GameObject and XML as TextAsset, while cards, thumbnails and dungeons fall through
            // to Texture.
            switch (resLoadType)
            {
	            case RES_LOAD_TYPE.MONSTER:
                case RES_LOAD_TYPE.SUPER_BOSS:
                    obj = Resources.Load(path, typeof(GameObject));
                    break;
                case RES_LOAD_TYPE.XMLDATA:
                    obj = Resources.Load(path,typeof(TextAsset));
                    break;
                default:
                    obj = Resources.Load(path, typeof(Texture));
                    break;
            }
        }
        // Null when the asset is absent, or when resLoadType matched no case in release mode.
        return obj;
	}
	///////////////////////////////////////
	//	ASSETBUNDLE로드된 것들 제거 코드

    public void UnloadCollectCardAsset()
    {
        // Keys are copied into a separate list first, because removing entries while enumerating a
        // Dictionary throws InvalidOperationException.
        eraseCollectKey.Clear();
        if (collectionBundles.Count > 0)
        {
            foreach (KeyValuePair<string, AssetBundle> kvp in Instance.collectionBundles)
            {
                eraseCollectKey.Add(kvp.Key);
            }

            foreach (string key in eraseCollectKey)
            {
                // Unload(false) frees the bundle but keeps textures already loaded from it alive
                // for the objects still using them.
                collectionBundles[key].Unload(false);
                collectionBundles.Remove(key);
            }
        }
    }
    public void UnloadCollectSceneCard()
    {
        // Empties the collection bundles through UnloadCollectCardAsset, then empties the
        // thumbnail bundles with the same copy-then-remove pattern.
        UnloadCollectCardAsset();

        eraseCardThumKey.Clear();
        foreach (KeyValuePair<string, AssetBundle> kvp in collectionCardThum)
        {
            eraseCardThumKey.Add(kvp.Key);
        }
        
        foreach (string key in eraseCardThumKey)
        {
            collectionCardThum[key].Unload(false);
            collectionCardThum.Remove(key);
        }
    }

    public void UnloadAlbumCollectCard()
    {
        eraseCollectKey.Clear();
        if (collectionBundles.Count > 0)
        {
            foreach (KeyValuePair<string, AssetBundle> kvp in Instance.collectionBundles)
            {
                eraseCollectKey.Add(kvp.Key);
            }

            foreach (string key in eraseCollectKey)
            {
                // The blank bundle is skipped, so it stays loaded and registered.
                if (key.Equals("blank")== false)
                {
                    // Unload(true) also destroys objects already loaded from these bundles, unlike
                    // the thumbnail loop below, which passes false.
                    collectionBundles[key].Unload(true);
                    if (collectionBundles[key]== null)
                    {
                        collectionBundles.Remove(key);
                    }
                }                
            }
        }

        eraseCardThumKey.Clear();
        foreach (KeyValuePair<string, AssetBundle> kvp in collectionCardThum)
        {
            eraseCardThumKey.Add(kvp.Key);
        }

        foreach (string key in eraseCardThumKey) 
        {
            if (key.Equals("blank") == false)
            {
                collectionCardThum[key].Unload(false);
                if (collectionCardThum[key] == null)
                {
                    collectionCardThum.Remove(key);
                }
            }
        }

    }


    /// <summary>
    /// Reusable scratch lists for the unload loops, cleared at the start of each use.
    /// </summary>
    List<string> eraseCollectKey = new List<string>();
    List<string> eraseCardThumKey = new List<string>();
    /// <summary>
    /// Returns every monster bundle key. The returned list is the shared field itself, so the next
    /// call clears and refills the same instance the caller holds.
    /// </summary>
    public List<string> GetUnloadMonsterBundleList()
    {
        eraseMonsterKey.Clear();
        foreach (KeyValuePair<string, AssetBundle> kvp in monsterAssetBundles)
        {
            eraseMonsterKey.Add(kvp.Key);
        }
        return eraseMonsterKey;
    }    
    
    /// <summary>
    /// Same pattern as the monster list, applied to super boss bundles.
    /// </summary>
    public List<string> GetUnloadSuperBossBundleList()
    {
        eraseSuperBossKey.Clear();
        foreach (KeyValuePair<string, AssetBundle> kvp in superBossAssetBundles)
        {
            eraseSuperBossKey.Add(kvp.Key);
        }
        return eraseSuperBossKey;
    }
    List<string> eraseMonsterKey = new List<string>();
    List<string> eraseSuperBossKey = new List<string>();

    List<string> eraseCardKey = new List<string>();
    List<string> eraseThumCardKey = new List<string>();
    /// <summary>
    /// Collects the card bundle keys that match no card owned by the user or by friends; the caller
    /// does the actual unloading.
    /// </summary>
    public List<string> GetUnloadCardBundleList()
    {
        eraseCardKey.Clear();
        foreach (KeyValuePair<string, AssetBundle> kvp in cardsAssetBundles)
        {
            // Characters 1–4 of the key hold the card ID and character 5 holds the enchant level.
            // For example, a key with "0123" at positions 1–4 and "2" at position 5 gives cardID
            // 123 and inchant 2. Keys shorter than six characters, or with non-digits in those
            // positions, throw.
            int cardID = Convert.ToInt32(kvp.Key.Substring(1, 4));
            int inchant = Convert.ToInt32(kvp.Key.Substring(5, 1));

            bool isHaveCard = false;
            foreach (KeyValuePair<int, CCardData> kvpCardData in CUserData.Instance.aryCardData)
            {
                if (kvpCardData.Value.cardID == cardID && kvpCardData.Value.Inchant == inchant)
                {
                    isHaveCard = true;
                    break;
                }
            }

            bool isFriendCard = false;
            foreach (KeyValuePair<int, CCardData> kvpCardData in CUserData.Instance.aryFriendCardData)
            {
                if (kvpCardData.Value.cardID == cardID && kvpCardData.Value.Inchant == inchant)
                {
                    isFriendCard = true;
                    break;
                }
            }

            // A bundle is kept if either the user's own cards or the friend cards contain the same
            // ID and enchant pair.
            if (isHaveCard == false && isFriendCard == false)
            {
                eraseCardKey.Add(kvp.Key);
            }
        }
        return eraseCardKey;
    }
    public List<string> GetUnloadThumCardBundleList()
    {
        eraseThumCardKey.Clear();
        foreach (KeyValuePair<string, AssetBundle> kvp in collectionCardThum)
        {
            // The blank entry carries no card number in its name, so it is excluded before parsing
            // and is never returned.
            if (kvp.Key.Equals("blank") == false)
            {
                int cardID = Convert.ToInt32(kvp.Key.Substring(1, 4));
                int inchant = Convert.ToInt32(kvp.Key.Substring(5, 1));

                bool isHaveCard = false;
                foreach (KeyValuePair<int, CCardData> kvpCardData in CUserData.Instance.aryCardData)
                {
                    if (kvpCardData.Value.cardID == cardID && kvpCardData.Value.Inchant == inchant)
                    {
                        isHaveCard = true;
                        break;
                    }
                }

                bool isFriendCard = false;
                foreach (KeyValuePair<int, CCardData> kvpCardData in CUserData.Instance.aryFriendCardData)
                {
                    if (kvpCardData.Value.cardID == cardID && kvpCardData.Value.Inchant == inchant)
                    {
                        isFriendCard = true;
                        break;
                    }
                }

                if (isHaveCard == false && isFriendCard == false)
                {
                    eraseThumCardKey.Add(kvp.Key);
                }
            }            
        }
        return eraseThumCardKey;
    }

	/// <summary>
	/// Unloads and clears every category. Each dictionary is cleared only after its loop, because
	/// calling Unload on a bundle does not change the dictionary being enumerated.
	/// </summary>
	public void UnloadAllAssetBundle()
	{
		if (Instance.xmlAssetBundles.Count > 0) 
		{
			foreach (KeyValuePair<string, AssetBundle> kvp in Instance.xmlAssetBundles) 
			{
				Instance.xmlAssetBundles [kvp.Key].Unload (false);
			}
			Instance.xmlAssetBundles.Clear ();
		}

		if (Instance.cardsAssetBundles.Count > 0) 
		{
			foreach (KeyValuePair<string, AssetBundle> kvp in Instance.cardsAssetBundles) 
			{
				Instance.cardsAssetBundles [kvp.Key].Unload (false);
			}
			Instance.cardsAssetBundles.Clear ();
		}

		if (Instance.dungeonAssetBundles.Count > 0) 
		{
			foreach (KeyValuePair<string, AssetBundle> kvp in Instance.dungeonAssetBundles) 
			{
				Instance.dungeonAssetBundles [kvp.Key].Unload (false);
			}
			Instance.dungeonAssetBundles.Clear ();
		}

		if (Instance.monsterAssetBundles.Count > 0) 
		{
			foreach (KeyValuePair<string, AssetBundle> kvp in Instance.monsterAssetBundles) 
			{
				// Monster bundles alone use Unload(true), which also destroys the objects already
				// loaded from them.
				Instance.monsterAssetBundles [kvp.Key].Unload (true);
			}
			Instance.monsterAssetBundles.Clear ();
		}

		if (Instance.superBossAssetBundles.Count > 0) {
			foreach (KeyValuePair<string, AssetBundle> kvp in Instance.superBossAssetBundles) 
			{
				Instance.superBossAssetBundles [kvp.Key].Unload (false);
			}
			Instance.superBossAssetBundles.Clear ();
		}

        if (Instance.collectionBundles.Count > 0)
        {
            foreach (KeyValuePair<string, AssetBundle> kvp in Instance.collectionBundles)
            {
                Instance.collectionBundles[kvp.Key].Unload(false);
            }
            Instance.collectionBundles.Clear();
        }

        if (Instance.collectionCardThum.Count > 0)
        {
            foreach (KeyValuePair<string, AssetBundle> kvp in Instance.collectionCardThum)
            {
                Instance.collectionCardThum[kvp.Key].Unload(false);
            }
            Instance.collectionCardThum.Clear();
        }
	}
	
	
    void Initialize()
	{

	}

    /// <summary>
    /// Speeds game time fiftyfold when End is pressed and the patcher's server address contains a
    /// fixed substring; nothing in this class restores the time scale.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.End) && CPatcher.serverIp.Contains("devtearapp"))
        {
            Time.timeScale = 50.0f;
        }
    }
}
