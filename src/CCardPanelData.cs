/// <summary>
/// One deck: MAX_CARD slots, each "0" when empty, or "M_uid" for an own card and "F_uid" for a
/// friend's card.
/// </summary>
public class CCardPanelData
{
	public static readonly int MAX_CARD = 9;
	
	private string[] slots = new string[MAX_CARD];
	
	public CCardPanelData()
	{
		ClearData();
	}
	
	/// <summary>
	/// Empties every slot.
	/// </summary>
	public void ClearData()
	{
		for(int i = 0; i < MAX_CARD; i++)
		{
			slots[i] = "0";
		}
	}
	
	/// <summary>
	/// A uid of 0 empties the slot; otherwise the slot holds the uid tagged with its owner.
	/// </summary>
	public void SetCardData(CCardCombatMenu.CARD_TYPE cardType, int pos, int uniqueId)
	{
		if(pos < 0 || pos >= MAX_CARD)
			return;
		
		int preUniqueId = GetCardData(pos);
		if(uniqueId == 0)
		{
			slots[pos] = "0";
		}
		else if(cardType == CCardCombatMenu.CARD_TYPE.MY_CARD)
		{
			slots[pos] = string.Format("M_{0}", uniqueId);
		}
		else
		{
			slots[pos] = string.Format("F_{0}", uniqueId);
		}
		MarkBattleCard(preUniqueId);
		MarkBattleCard(uniqueId);
	}
	
	/// <summary>
	/// An own card is a battle card while any deck holds it.
	/// </summary>
	private void MarkBattleCard(int uniqueId)
	{
		CCardData card;
		if(!CUserData.Instance.aryMyCardData.TryGetValue(uniqueId, out card) && !CUserData.Instance.aryCardData.TryGetValue(uniqueId, out card))
			return;
		
		bool isInDeck = HasCard(uniqueId);
		foreach(CCardPanelData deck in CUserData.Instance.aryPanelData)
			isInDeck = isInDeck || deck.HasCard(uniqueId);
		card.IsBattleCard = isInDeck;
	}
	
	private bool HasCard(int uniqueId)
	{
		for(int i = 0; i < MAX_CARD; i++)
		{
			if(GetCardData(i) == uniqueId)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// The uid in the slot, 0 when it is empty or out of range.
	/// </summary>
	public int GetCardData(int pos)
	{
		if(pos < 0 || pos >= MAX_CARD || slots[pos].Equals("0"))
			return 0;
		
		return System.Convert.ToInt32(slots[pos].Split('_')[1]);
	}
	
	public string GetCardStringData(int pos)
	{
		if(pos < 0 || pos >= MAX_CARD)
			return "0";
		
		return slots[pos];
	}
	
	public bool IsMyCard(int pos)
	{
		return GetCardStringData(pos).StartsWith("M");
	}
	
	public int ExistCardTypeCount(CCardCombatMenu.CARD_TYPE cardType)
	{
		if(cardType == CCardCombatMenu.CARD_TYPE.MY_CARD)
			return ExistMyCardCount();
		
		return ExistFriendCardCount();
	}
	
	public int ExistMyCardCount()
	{
		int count = 0;
		for(int i = 0; i < MAX_CARD; i++)
		{
			if(slots[i].StartsWith("M"))
				count++;
		}
		return count;
	}
	
	public int ExistFriendCardCount()
	{
		int count = 0;
		for(int i = 0; i < MAX_CARD; i++)
		{
			if(slots[i].StartsWith("F"))
				count++;
		}
		return count;
	}
}
