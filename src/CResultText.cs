using UnityEngine;

/// <summary>
/// C result text.
/// </summary>
public class CResultText : MonoBehaviour 
{
	/// <summary>
	/// The UI label.
	/// </summary>
	private UILabel uiLabel;
	
	#region UNITY_METHODS
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		uiLabel = GetComponent<UILabel>();
		// Versus and sparring show a different localized text at a larger scale than dungeons.
		if(CUtil.IsPvpOrSparingMode())
		{
			uiLabel.text = Localization.instance.Get ("result_scene_text");	
			GetComponent<UILabel>().transform.localScale = new Vector3(20, 20, 1);
		}
		else
		{
			uiLabel.text = Localization.instance.Get ("dungeon_result_scene_text");	
			GetComponent<UILabel>().transform.localScale = new Vector3(15, 15, 1);
		}
	}
		
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
	}
	#endregion
}
