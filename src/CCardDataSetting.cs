/*
 * Checks which of nine saved card slots still match the current panel's cards, and records the
 * indexes of the slots that match. A lazily created shared instance builds one PlayerPrefs key per
 * slot from the user id, the battle type and the panel type. A slot counts only when its saved int
 * equals the panel's card at that slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

//카드 덱 데이터 저장용 

public class CCardDataSetting {

	public static CCardDataSetting instance;
	StringBuilder builder = new StringBuilder(50);

	/// <summary>
	/// Creates the instance on first access; every later read returns that same object.
	/// </summary>
	public static CCardDataSetting Instance {
				get {
						if (instance == null) {
								instance = new CCardDataSetting ();
								return instance;
						} else {
								return instance;
						}
				}
		}
	
	public void GetPlayerPrefs (CSelectCard.Card_Selection csl)
	{
		
		// Stays empty for any other selection value, which gives keys with a double underscore.
		string btType=string.Empty;
		switch (csl) {
			
		case CSelectCard.Card_Selection.NORMAL_CARD_SELECTION:
			btType="NormalBattle";
			break;
			
		case CSelectCard.Card_Selection.BOSS_CARD_SELECTION:
			btType="BossBattle";
			break;		
			
		}
		
		// Slots run from 0 to 8. Each match appends its index to SelectCardPosition, which this
		// method does not clear first.
		for(int i=0; i<9; i++){
			
			builder.Remove(0, builder.Length);
			builder.Append(string.Format("{0}_{1}_{2}_{3}", CUserData.Instance.userId, btType,  (int)CCardCombatMenu.panelType,  i ));
			
			if(PlayerPrefs.HasKey(builder.ToString())){
				
				
				
				string[] named = builder.ToString().Split(new char[] {'_'});
				if( (int)CCardCombatMenu.panelType == System.Convert.ToInt32(named[2]) ){
					if( CUserData.Instance.aryPanelData[(int)CCardCombatMenu.panelType].GetCardData( System.Convert.ToInt32(named[3]) ) == PlayerPrefs.GetInt(builder.ToString()) ){
						
						CUserData.Instance.SelectCardPosition.Add( i );
						
					}
				}
				
			}
			
			
			
		}
		
	}
	
	
}
