/*
 * Shows feedback while a card is dragged over the combat slots. It places a possible or impossible
 * marker above the target slot, shows a separate tutorial marker and fills a guideline with the
 * dragged card's buffs. ShowDragTargetPossible picks the marker from the target slot's contents
 * and from how many own and friend cards CCardCombatMenu reports as placed. ShowDragCardBuff fills
 * the buff labels at most once, because the isShow flag blocks refills until a caller clears it
 * through IsShow.
 */
using UnityEngine;
using System.Collections.Generic;

public class CDragCardBuff : MonoBehaviour {

	public UISprite BuffGuideline;
	public UILabel[] uiLabel;
	public UISprite[] uiSprite;
	public UISprite PossibleArea;
	public UISprite ImpossibleArea;
	public UISprite TutoPossibleArea;
	
	private bool isShow = false;
	
	private readonly string[] BUFF_TYPE = new string[]{ "HP", "ATK", "DEF", "DEX", "CON", "CRI", "SKILL"};
	
	/// <summary>
	/// Markers are drawn 115 units above the target slot position.
	/// </summary>
	private readonly Vector3 POSSIBLE_OFFSET = new Vector3(0f, 115f, 0f);
	
	/// <summary>
	/// Placement caps: once the placed count reaches the cap, a drop only counts as possible onto a
	/// slot that qualifies as a replacement.
	/// </summary>
	private readonly int MAX_MYCARD = 6;
	private readonly int MAX_FRIENDCARD = 3;
	
	/// <summary>
	/// Maps a guideline label slot to a buff table id of the selected card.
	/// </summary>
	private Dictionary<int, int> cardbuff = new Dictionary<int, int>();
	
	public void ShowTutorialPossible( int pos, Vector3 target)
	{
		// The tutorial marker is positioned only when it first appears; later calls while it is
		// active do not move it.
		if (!TutoPossibleArea.gameObject.active)
		{
			TutoPossibleArea.gameObject.active = true;
			TutoPossibleArea.transform.localPosition = target + POSSIBLE_OFFSET;
		}
	}
	
	public void CloseTutorialPossible()
	{
		if (TutoPossibleArea.gameObject.active)
		{
			TutoPossibleArea.gameObject.active = false;
		}
	}

	public void ShowDragTargetPossible(int srcPos, int pos, Vector3 target)
	{
		// A cardId of 0 is treated below as an empty target slot.
		int cardId = CCardCombatMenu.GetListCardPanel().GetCardData(pos);
		bool isMyCard = CCardCombatMenu.GetListCardPanel().IsMyCard(pos);
		
		Transform result = ImpossibleArea.transform;
		Vector3 currPos = target + POSSIBLE_OFFSET;
		PossibleArea.transform.localPosition = currPos;
		result.localPosition = currPos;
		
		// Only a negative srcPos runs the cap checks; any other srcPos falls through to the
		// possible marker.
		if(srcPos < 0)
		{
			if(CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.MY_CARD)
			{
				// Example: with 6 own cards placed, a friend slot shows impossible and an own slot
				// shows possible. Below 6, every slot shows possible.
				if(CCardCombatMenu.GetExistMyCardCount() == MAX_MYCARD && isMyCard)
				{
					PossibleArea.gameObject.active = true;
					ImpossibleArea.gameObject.active = false;
				}
				else if(CCardCombatMenu.GetExistMyCardCount() == MAX_MYCARD && !isMyCard)
				{
					PossibleArea.gameObject.active = false;
					ImpossibleArea.gameObject.active = true;
				}
				else
				{
					PossibleArea.gameObject.active = true;
					ImpossibleArea.gameObject.active = false;
				}
			}
			else
			{
				// With 3 friend cards placed, an occupied friend slot shows possible, while an own
				// slot or an empty slot shows impossible. Below 3, every slot shows possible.
				if(CCardCombatMenu.GetExistFriendCardCount() == MAX_FRIENDCARD && !isMyCard && cardId > 0)
				{
					PossibleArea.gameObject.active = true;
					ImpossibleArea.gameObject.active = false;
				}
				else if(CCardCombatMenu.GetExistFriendCardCount() == MAX_FRIENDCARD && isMyCard)
				{
					PossibleArea.gameObject.active = false;
					ImpossibleArea.gameObject.active = true;
				}
				else if(CCardCombatMenu.GetExistFriendCardCount() == MAX_FRIENDCARD && cardId == 0)
				{
					PossibleArea.gameObject.active = false;
					ImpossibleArea.gameObject.active = true;
				}
				else
				{
					PossibleArea.gameObject.active = true;
					ImpossibleArea.gameObject.active = false;
				}
			}
			return;
		}
		
		PossibleArea.gameObject.active = true;
		ImpossibleArea.gameObject.active = false;
		
	}
	
	public void ShowDragCardBuff(int selCardIndex)
	{
		// Once the labels are shown, repeated calls during the drag do nothing until IsShow is set
		// to false.
		if(isShow)
			return;
		
		BuffGuideline.gameObject.active = true;
		
		CCardData selCardInfo = null;
		// Own cards are looked up first, then friend cards; an index found in neither dictionary
		// throws KeyNotFoundException.
		if(CUserData.Instance.aryMyCardData.ContainsKey(selCardIndex))
		{
			selCardInfo = CUserData.Instance.aryMyCardData[selCardIndex];
		}
		else
		{
			selCardInfo = CUserData.Instance.aryFriendCardData[selCardIndex];
		}
		cardbuff.Clear();
		// buff[4] is skipped: labels 0 to 3 take buff 0 to 3 and labels 4 to 7 take buff 5 to 8.
		// The card's buff array therefore needs at least 9 entries, and uiLabel and uiSprite need
		// at least 8.
		cardbuff.Add(0, selCardInfo.buff[0]);
		cardbuff.Add(1, selCardInfo.buff[1]);
		cardbuff.Add(2, selCardInfo.buff[2]);
		cardbuff.Add(3, selCardInfo.buff[3]);
		cardbuff.Add(4, selCardInfo.buff[5]);
		cardbuff.Add(5, selCardInfo.buff[6]);
		cardbuff.Add(6, selCardInfo.buff[7]);
		cardbuff.Add(7, selCardInfo.buff[8]);
		
		foreach(KeyValuePair<int, int> buffkeypair in cardbuff)
		{
			// An entry of 0 has no buff, so its label and sprite are left as they were.
			if(buffkeypair.Value == 0)
				continue;
			
			int buffValue = buffkeypair.Value;

			int buffType = CTables.buffTables[buffValue].Effect_type;
			int buffincreaseValue = (int)CTables.buffTables[buffValue].Effect_value;
			bool isPercent = CTables.buffTables[buffValue].Effect_value_type > 0 ? true : false;
			
			string labelText = string.Empty;
			if(isPercent)
			{
				// Same text as the panel labels but on one line, for example the colour prefix
				// then "ATK+10%".
				labelText = string.Format("{0}{1}+{2}%", CGlobalvariable.buffLabelColors[buffType], BUFF_TYPE[buffType], buffincreaseValue);
			}
			else
			{
				labelText = string.Format("{0}{1}+{2:F1}", CGlobalvariable.buffLabelColors[buffType], BUFF_TYPE[buffType], buffincreaseValue);
			}
			
			uiLabel[buffkeypair.Key].text = labelText;
			
			// This only activates the slots that have a buff; nothing here hides them again.
			uiSprite[buffkeypair.Key].gameObject.active = uiLabel[buffkeypair.Key].gameObject.active = true;
		}
		
		isShow = true;
		
	}

	public bool IsShow
	{
		get { return isShow; }	
		set { isShow = value; }
	}
}
