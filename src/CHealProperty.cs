using UnityEngine;
/// <summary>
/// Heal property.
/// </summary>
public class CHealProperty
{
	/// <summary>
	/// Index of the healed target; the field has no bounds check.
	/// </summary>
	public int 		targetIndex;
	public int	 	remainTurn;
	public float	hpValue;
	
	public CHealProperty()
	{
	}
}
