using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a row per CardAlbumTable album under CAlbumButtonMng's albumList, or under
/// CompltealbumList once CUserData.WholeAlbumDic holds every card the album collects at its
/// enchant.
/// </summary>
public class CMakeAlbumList : MonoBehaviour
{
	void Start()
	{
		CAlbumButtonMng mng = GetComponent<CAlbumButtonMng>();
		foreach (CCardAlbumTable album in CTables.cardAlbumTables.Values)
		{
			GameObject row = new GameObject(album.Name);
			row.transform.parent = IsComplete(album) ? mng.CompltealbumList.transform : mng.albumList.transform;
		}
	}

	bool IsComplete(CCardAlbumTable album)
	{
		foreach (KeyValuePair<int, int> card in album.Collect_Card_List)
		{
			int inchant;
			if (!CUserData.Instance.WholeAlbumDic.TryGetValue(card.Key, out inchant) || inchant < card.Value)
				return false;
		}
		return true;
	}
}
