/// <summary>
/// Records a turn-skip effect's target slot and its remaining turns.
/// </summary>
public class CRemoveSkip {
	
	public int targetIndx;
	public int remainTurn;
}
