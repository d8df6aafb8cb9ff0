using UnityEngine;

/// <summary>
/// The shared message box. ShowPopup shows a localization key's text, or the text itself when it
/// is no key, with an OK button and, for CONFIRM_CANCEL, a Cancel button. Callers poll isVisible
/// and isConfirmPress: OK sets isConfirmPress and closes the box, Cancel only closes it.
/// One box is kept across scenes and made on first use when no scene carries one.
/// </summary>
public class CImagePopup : MonoBehaviour
{
	public enum POPUP_TYPE
	{
		CONFIRM,
		CONFIRM_CANCEL
	}

	public static bool isVisible = false;
	public static bool isConfirmPress = false;
	public static UILabel LabelPopupMsg = null;

	private static CImagePopup mInstance = null;

	public static CImagePopup instance
	{
		get
		{
			if (mInstance == null)
			{
				new GameObject("ImagePopup").AddComponent<CImagePopup>();
			}
			return mInstance;
		}
	}

	public UILabel labelMsg;
	public GameObject BtnConfirm;
	public GameObject BtnCancel;

	void Awake()
	{
		if (mInstance != null && mInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		mInstance = this;
		DontDestroyOnLoad(gameObject);

		if (labelMsg == null)
		{
			labelMsg = NewChild("LabelPopupMsg").AddComponent<UILabel>();
		}
		if (BtnConfirm == null)
		{
			BtnConfirm = NewChild("BtnConfirm");
		}
		if (BtnCancel == null)
		{
			BtnCancel = NewChild("BtnCancel");
		}
		LabelPopupMsg = labelMsg;
		UIEventListener.Get(BtnConfirm).onClick = OnClickConfirm;
		UIEventListener.Get(BtnCancel).onClick = OnClickCancel;

		transform.localPosition = CGlobalvariable.IMG_POPUP_POS;
		gameObject.active = isVisible;
	}

	void OnDestroy()
	{
		if (mInstance == this)
		{
			isVisible = false;
		}
	}

	private GameObject NewChild(string childName)
	{
		GameObject child = new GameObject(childName);
		child.transform.parent = transform;
		return child;
	}

	public static void ShowPopup(string msg, POPUP_TYPE type)
	{
		CImagePopup popup = instance;

		string text = Localization.instance.Get(msg);
		if (string.IsNullOrEmpty(text))
		{
			text = msg;
		}

		isConfirmPress = false;
		isVisible = true;

		popup.gameObject.active = true;
		popup.transform.localPosition = CGlobalvariable.IMG_POPUP_POS;
		LabelPopupMsg.text = text;
		popup.BtnConfirm.active = true;
		popup.BtnCancel.active = (type == POPUP_TYPE.CONFIRM_CANCEL);
	}

	/// <summary>
	/// Brings the box in front of other popups.
	/// </summary>
	public void ChangeOverPosition()
	{
		transform.localPosition = CGlobalvariable.IMG_POPUP_OVER_POS;
	}

	void OnClickConfirm(GameObject go)
	{
		isConfirmPress = true;
		ClosePopup();
	}

	void OnClickCancel(GameObject go)
	{
		isConfirmPress = false;
		ClosePopup();
	}

	private void ClosePopup()
	{
		isVisible = false;
		gameObject.active = false;
	}
}
