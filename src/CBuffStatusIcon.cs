/// <summary>
/// Holds a status icon's sprite name and its remaining turn count.
/// </summary>
public class CBuffStatusIcon{

	public string spriteName;
	public int remainTurn;
}
