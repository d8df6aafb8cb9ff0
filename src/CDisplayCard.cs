using UnityEngine;

/// <summary>
/// The idle card showcase in the gacha popup: while ScrollCard_Check is on, the card faces under
/// it slide to the left and come back in on the right.
/// </summary>
public class CDisplayCard : MonoBehaviour
{
	public bool ScrollCard_Check = false;
	
	private readonly float SCROLL_SPEED = 60f;		// 초당 이동 거리.
	private readonly float SCROLL_WIDTH = 600f;		// 한 바퀴 거리.
	
	/// <summary>
	/// Shows or hides the showcase with everything under it.
	/// </summary>
	public void SetActive(bool isActive)
	{
		gameObject.SetActiveRecursively(isActive);
	}
	
	void Update()
	{
		if(!ScrollCard_Check)
			return;
		
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform card = transform.GetChild(i);
			Vector3 pos = card.localPosition;
			pos.x -= SCROLL_SPEED * Time.deltaTime;
			// A card leaving on the left re-enters one full width to the right.
			if(pos.x < -SCROLL_WIDTH * 0.5f)
			{
				pos.x += SCROLL_WIDTH;
			}
			card.localPosition = pos;
		}
	}
}
