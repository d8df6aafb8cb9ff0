using System.Collections.Generic;

/// <summary>
/// A buff panel: the buff id of each of its nine slots, 0 for none.
/// </summary>
public class CPanelData
{
	public List<int> listPanelBuff = new List<int>();
	
	private bool isNewPanel = false;
	
	public CPanelData(int _buff1, int _buff2, int _buff3, int _buff4, int _buff5, int _buff6, int _buff7, int _buff8, int _buff9)
	{
		listPanelBuff.Add(_buff1);
		listPanelBuff.Add(_buff2);
		listPanelBuff.Add(_buff3);
		listPanelBuff.Add(_buff4);
		listPanelBuff.Add(_buff5);
		listPanelBuff.Add(_buff6);
		listPanelBuff.Add(_buff7);
		listPanelBuff.Add(_buff8);
		listPanelBuff.Add(_buff9);
	}
	
	/// <summary>
	/// Marks a panel the player has not looked at yet; the menus clear it.
	/// </summary>
	public bool IsNewPanel
	{
		get { return isNewPanel; }
		set { isNewPanel = value; }
	}
}
