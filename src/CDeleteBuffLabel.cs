/*
 * Fills labels with buff descriptions for one buff panel, chosen by curPanelIndex from CUserData's
 * aryBuffPanelData. Each buff id is looked up in CTables.buffTables. Slot i of the panel's list
 * writes buffLabels[i], so the label array needs at least as many entries as the list.
 */
using UnityEngine;

public class CDeleteBuffLabel : MonoBehaviour {
		
	public UILabel[] buffLabels;
	
	private readonly string[] BUFF_TYPE = new string[]{ "HP", "ATK", "DEF", "DEX", "CON", "CRI", "SKILL"};
	
		
	public void SettingEffectLabel(int curPanelIndex)
	{
		// A buff id of 0 marks an empty slot and blanks its label.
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
			// Example: a row with Effect_type 1, Effect_value 10 and a percent value type gives
			// the colour prefix, then "ATK", a line break and "+10%". Effect_type indexes both
			// BUFF_TYPE and buffLabelColors, so it must be 0 to 6.
			labelText = string.Format("{0}{1}\n+{2}%", CGlobalvariable.buffLabelColors[buffType], BUFF_TYPE[buffType], buffincreaseValue);
		}
		else
		{
			// The value is already an int, so F1 adds one decimal place, for example "+10.0".
			labelText = string.Format("{0}{1}\n+{2:F1}", CGlobalvariable.buffLabelColors[buffType], BUFF_TYPE[buffType], buffincreaseValue);
		}
		
		buffLabel.text = labelText;
	}
}
