/*
 * Fades an overlay of buff labels in and out as CCardCombatMenu.isPanelInven changes. The labels
 * show the buff panel picked as CItemManager.selCenterCardID for the current deck. Outside
 * inventory mode, the labels and BlackOver fade out at 2 alpha per second, and the object
 * deactivates itself once faded and clears its cached indices. In inventory mode they fade in,
 * with the overlay capped at 0.8. A redraw happens when CDragDeck flags a deck change or the
 * selected panel differs from the cached one. It stores the selection through
 * CCardCombatMenu.SetBuffPanelIdx and redraws.
 */
using UnityEngine;

public class CPanelBuffDraw : MonoBehaviour {

	public UILabel[] buffLabels;
	public UITexture BlackOver;

	private readonly string[] BUFF_TYPE = new string[]{ "HP", "ATK", "DEF", "DEX", "CON", "CRI", "SKILL"};
	
	/// <summary>
	/// Holds one cached buff panel index per deck, indexed by (int)panelType; -1 forces a redraw.
	/// </summary>
	private int[] curPanelIndex = new int[3]{-1, -1, -1};
	
	private enum BUFF_POS
	{
		POS_00,
		POS_01,
		POS_02,
		POS_03,
		POS_04,
		POS_05,
		POS_06,
		POS_07,
		POS_08
	};
	
	private void Start()
	{
		for(int i=0; i<buffLabels.Length; i++)
		{
			// Everything starts transparent so that the first entry into inventory mode fades in.
			buffLabels[i].alpha = 0;
		}

		BlackOver.alpha = 0;
	}

	private void Update()
	{
		if (!CCardCombatMenu.isPanelInven)
		{
			for (int i = 0; i < buffLabels.Length; i++)
			{
				// At 2 alpha per second, a full fade from 1 to 0 takes half a second.
				buffLabels[i].alpha -= Time.deltaTime * 2;
			}
			BlackOver.alpha -= Time.deltaTime * 2;

			// Deactivating stops Update, and resetting the cache to -1 makes the next activation
			// redraw.
			if (this.gameObject.active && BlackOver.alpha <= 0)
			{
				this.gameObject.SetActiveRecursively(false);
				curPanelIndex[0] = curPanelIndex[1] = curPanelIndex[2] = -1;
			}
			return;
		}

		for (int i = 0; i < buffLabels.Length; i++)
		{
			if (buffLabels[i].alpha < 1.0f)
			{
				buffLabels[i].alpha += Time.deltaTime * 2;
			}
			if (BlackOver.alpha < 0.8f)
			{
				BlackOver.alpha += Time.deltaTime * 2;
				// The overlay is clamped so it never passes 0.8 alpha and stays partly
				// see-through.
				if (BlackOver.alpha > 0.8f)
					BlackOver.alpha = 0.8f;
			}
		}

		// CDragDeck sets isDragChangeDeck when a deck change lands in inventory mode, which forces
		// a redraw even if the cached index already matches.
		if (CDragDeck.isDragChangeDeck || curPanelIndex[(int)CCardCombatMenu.panelType] != CItemManager.selCenterCardID)
		{
			// A selection with no buff panel data is ignored; the flag stays set, so the check
			// repeats next frame.
			if (CUserData.Instance.aryBuffPanelData.ContainsKey(CItemManager.selCenterCardID))
			{
				if (CDragDeck.isDragChangeDeck)
				{
					CDragDeck.isDragChangeDeck = false;
				}
				CCardCombatMenu.SetBuffPanelIdx(CItemManager.selCenterCardID);
				// The index is read back through GetBuffPanelIdx so the cache matches what
				// CCardCombatMenu stored.
				curPanelIndex[(int)CCardCombatMenu.panelType] = CCardCombatMenu.GetBuffPanelIdx(CCardCombatMenu.panelType);

				SettingEffectLabel();
			}
		}
	}
	
	private void SettingEffectLabel()
	{
        for (int i = 0; i < CUserData.Instance.aryBuffPanelData[curPanelIndex[(int)CCardCombatMenu.panelType]].listPanelBuff.Count; i++)
		{
            int buffIndex = CUserData.Instance.aryBuffPanelData[curPanelIndex[(int)CCardCombatMenu.panelType]].listPanelBuff[i];
			if(buffIndex == 0)
			{
				buffLabels[i].text = string.Empty;
				continue;
			}

			ChangeEffectLabel(buffIndex, buffLabels[i]);
		}
	}
	
	private void ChangeEffectLabel( int buffIndex, UILabel buffLabel)
	{
		int buffType = CTables.buffTables[buffIndex].Effect_type;
		int buffincreaseValue = (int)CTables.buffTables[buffIndex].Effect_value;
		bool isPercent = CTables.buffTables[buffIndex].Effect_value_type > 0 ? true : false;
		
		string labelText = string.Empty;
		if(isPercent)
		{
			// This variant puts a space before the value, for example "ATK +10%".
			labelText = string.Format("{0}{1} +{2}%", CGlobalvariable.buffLabelColors[buffType], BUFF_TYPE[buffType], buffincreaseValue);
		}
		else
		{
			labelText = string.Format("{0}{1} +{2:F1}", CGlobalvariable.buffLabelColors[buffType], BUFF_TYPE[buffType], buffincreaseValue);
		}
		
		buffLabel.text = labelText;
	}
}
