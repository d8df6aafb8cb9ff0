/*
 * Keeps one panel's buff labels in step with the buff panel that CCardCombatMenu assigns to this
 * component's panelType. Start reads the index and fills the labels. Update polls the index every
 * frame and rebuilds the labels only when it changes.
 */
using UnityEngine;

public class CPanelBuff : MonoBehaviour {

	public UILabel[] buffLabels;
	public CCardCombatMenu.PANEL_TYPE panelType;

	private readonly string[] BUFF_TYPE = new string[]{ "HP", "ATK", "DEF", "DEX", "CON", "CRI", "SKILL"};
	
	/// <summary>
	/// -1 means no panel has been drawn yet.
	/// </summary>
	private int curPanelIndex = -1;
	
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
		curPanelIndex = CCardCombatMenu.GetBuffPanelIdx(panelType);
		
		SettingEffectLabel();
	}
	
	private void Update()
	{
		// A cheap integer comparison each frame; the label text is rebuilt only when the assigned
		// panel changes.
		if(curPanelIndex != CCardCombatMenu.GetBuffPanelIdx(panelType))
		{
			curPanelIndex = CCardCombatMenu.GetBuffPanelIdx(panelType);
			SettingEffectLabel();
		}
	}
	
	private void SettingEffectLabel()
	{
		// Slot i fills buffLabels[i]; a buff id of 0 blanks that label.
		for(int i=0; i<CUserData.Instance.aryBuffPanelData[curPanelIndex].listPanelBuff.Count; i++)
		{
			int buffIndex = CUserData.Instance.aryBuffPanelData[curPanelIndex].listPanelBuff[i];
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
			// Example: a percent buff with Effect_type 1 and value 10 reads as the colour prefix
			// then "ATK+10%".
			labelText = string.Format("{0}{1}+{2}%", CGlobalvariable.buffLabelColors[buffType], BUFF_TYPE[buffType], buffincreaseValue);
		}
		else
		{
			// The int value is printed with one decimal place, for example "+25.0".
			labelText = string.Format("{0}{1}+{2:F1}", CGlobalvariable.buffLabelColors[buffType], BUFF_TYPE[buffType], buffincreaseValue);
		}
		
		buffLabel.text = labelText;
	}
}
