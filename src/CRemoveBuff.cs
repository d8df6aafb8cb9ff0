/// <summary>
/// Records a buff to remove: owner flag, remaining turns and buff indices.
/// </summary>
public class CRemoveBuff {
	
	public bool isUserBuff;
	public int  remainTurn;
	public int  removeBuffIndex;
	
	public int removeCardbuffIdx;
	
	public int removeUserBuffIdx = -1;
}
