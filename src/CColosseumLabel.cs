/*
 * Refreshes the gold, tear and level labels every frame, writing only when the compared text
 * differs. Tear and level are compared against star and userLv but set from preStar and preLevel.
 */
using System;
using UnityEngine;

public class CColosseumLabel : MonoBehaviour
{
	public UILabel Gold;

	public UILabel Tear;

	public UILabel Level;

	private void Start()
	{
	}

	private void Update()
	{
		this.CheckMenuLabel();
	}

	private void CheckMenuLabel()
	{
		if (!CUserData.Instance.gold.ToString().Equals(this.Gold.text))
		{
			this.Gold.text = CUserData.Instance.gold.ToString();
		}
		if (!CUserData.Instance.star.ToString().Equals(this.Tear.text))
		{
			this.Tear.text = CUserData.Instance.preStar.ToString();
		}
		if (!CUserData.Instance.userLv.ToString().Equals(this.Level.text))
		{
			this.Level.text = CUserData.Instance.preLevel.ToString();
		}
	}
}
