/*
 * Shows the enchant success popup. ShowSuccessPopup fills the before and after stat labels and the
 * enchant message and sets isVisible, and OnConfirm clears it. Update fades the panel toward that
 * flag each frame: in at 1 per second, out at 2 per second, clamped to 0..1.
 */
using UnityEngine;
using System.Text;

public class CSuccessPopup : MonoBehaviour
{
	private enum LABEL_TYPE { ATK, DEF, DEX, CON }
	
	public UILabel SuccessTxt; 
	public UILabel[] preLabel;
	public UILabel[] newLabel;

	public bool isVisible = false;

	private UIPanelAlpha  uiPanelAlpha;
	/// <summary>
	/// Reused for every popup and cleared before each message to avoid building a new string each
	/// time.
	/// </summary>
	private StringBuilder builder = new StringBuilder (50);
	
	void Start ()
	{
		uiPanelAlpha = GetComponent<UIPanelAlpha>();
		uiPanelAlpha.alpha = 0.0f;
	}
	
	public void ShowSuccessPopup (int preATK, int preDEF, int preDEX, int preCon, int newATK, int newDEF, int newDEX, int newCON, int enchantValue)
	{
		preLabel[(int)LABEL_TYPE.ATK].text = preATK.ToString();
		preLabel[(int)LABEL_TYPE.DEF].text = preDEF.ToString();
		preLabel[(int)LABEL_TYPE.DEX].text = preDEX.ToString();
		preLabel[(int)LABEL_TYPE.CON].text = preCon.ToString();
		
		newLabel[(int)LABEL_TYPE.ATK].text = newATK.ToString();
		newLabel[(int)LABEL_TYPE.DEF].text = newDEF.ToString();
		newLabel[(int)LABEL_TYPE.DEX].text = newDEX.ToString();
		newLabel[(int)LABEL_TYPE.CON].text = newCON.ToString();


		builder.Remove (0, builder.Length);
		// The enchant value and the localized message are wrapped in separate NGUI color tags so
		// they render in different colors.
		builder.Append ("[13FEFD]");
		builder.Append (enchantValue);
		builder.Append ("[FFFFFF]");
		builder.Append (Localization.instance.Get ("msg_enchant_success"));

		SuccessTxt.text = builder.ToString ();
			
		isVisible = true;
	}
	
	void OnConfirm (GameObject go)
	{
		isVisible = false;
	}
	
	void Update ()
	{
		if (!isVisible && uiPanelAlpha.alpha > 0)
		{
			uiPanelAlpha.alpha -= Time.deltaTime * 2.0f;
			if (uiPanelAlpha.alpha < 0.0f) uiPanelAlpha.alpha = 0.0f;
		}
		if (isVisible && uiPanelAlpha.alpha < 1)
		{
			uiPanelAlpha.alpha += Time.deltaTime;
			if (uiPanelAlpha.alpha > 1.0f) uiPanelAlpha.alpha = 1.0f;
		}
	}
}
