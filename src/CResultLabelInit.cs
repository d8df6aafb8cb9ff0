using UnityEngine;

/// <summary>
/// C result label init.
/// </summary>
public class CResultLabelInit : MonoBehaviour 
{

	/// <summary>
	/// The tear label.
	/// </summary>
	public UILabel tearLabel;

	/// <summary>
	/// The gold label.
	/// </summary>
	public UILabel goldLabel;

	/// <summary>
	/// The level label.
	/// </summary>
	public UILabel LvLabel;
	
	/// <summary>
	/// The instance.
	/// </summary>
	public static CResultLabelInit instance;
	
	/// <summary>
	/// The wait second.
	/// </summary>
	public int waitSecond = 20;
	
	/// <summary>
	/// The real wait time.
	/// </summary>
	public int realWaitTime = 2;
	// Use this for initialization
	void Start () {
		// The static instance is set in Start and cleared in OnDestroy, so it is null before Start
		// and after the scene unloads.
		instance = this;
		InitLabel();
	}

	void OnDestroy()
	{
		instance = null;
	}

	void Update () {
		
	}
	
	/// <summary>
	/// Inits the label.
	/// </summary>
	private void InitLabel()
	{
		// The labels begin at the pre-reward values; CResultChest moves gold and stars to the new
		// totals as their chests open.
		LvLabel.text = CUserData.Instance.preLevel.ToString();
		goldLabel.text = CUserData.Instance.preGold.ToString();
		tearLabel.text = CUserData.Instance.preStar.ToString();
	}
}
