using UnityEngine;

/// <summary>
/// The spinner shown while a request is on its way; its object is active only while it shows.
/// One is kept across scenes and made on first use when no scene carries one.
/// </summary>
public class CLoadingCircle : MonoBehaviour
{
	private static CLoadingCircle instance = null;

	public static CLoadingCircle Instance
	{
		get
		{
			if (instance == null)
			{
				new GameObject("LoadingCircle").AddComponent<CLoadingCircle>();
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

		transform.localPosition = CGlobalvariable.LOADING_CIRCLE_POS;
		gameObject.active = false;
	}

	public void ShowLoadingCircle()
	{
		gameObject.active = true;
	}

	public void CloseLoadingCircle()
	{
		gameObject.active = false;
	}

	public bool IsShowCircle()
	{
		return gameObject.active;
	}
}
