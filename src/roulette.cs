/*
 * Runs a roulette screen. The start and confirm handlers send a ROULETTE_START packet and set
 * spin. Update then polls CGlobalvariable.rouletteGo, which is set outside this class, and calls
 * RouletteGo. RouletteGo maps the product code to a result sprite and a random torque, spins the
 * sphere, and shows the result panel after a fixed delay. The close handler resets the wheel so
 * another spin can start.
 */
using System;
using System.Collections;
using UnityEngine;

public class roulette : MonoBehaviour
{
	public UISprite StartBtn;

	public GameObject Sphere;

	public GameObject ReturnBtn;

	public GameObject CloseBtn;

	private UISprite ReturnSprite;

	public static int RouletteCoupon;

	public UILabel CouponLabel;

	public GameObject Roulettepanel;

	public UISprite ResultPopItem;

	public float Power;

	public bool spin;

	public bool TearBuy;

	/// <summary>
	/// Stops Escape from starting the menu load more than once, and Start sets it back to 1.
	/// </summary>
	public int num = 1;

	private void Start()
	{
		num = 1;
	}

	private void Update()
	{
		CouponLabel.text = CGlobalvariable.roulettepoint.ToString();
		if (CGlobalvariable.onedayroulette == "N")
		{
			// A free daily spin ("N") adds one to the shown count, so 2 points display as 3, which
			// matches the start-button check.
			CouponLabel.text = (CGlobalvariable.roulettepoint + 1).ToString();
		}
		// GetKey stays true on every frame the key is held, so num becomes 2 after the first frame
		// and blocks repeat loads, while spin blocks leaving mid-spin.
		if (Input.GetKey(KeyCode.Escape) && !spin)
		{
			if (num == 1)
			{
				StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
			}
			num = 2;
		}
		if (CGlobalvariable.rouletteGo)
		{
			// RouletteGo clears the flag at its end, so each time the flag is set it runs once.
			RouletteGo();
		}
	}

	private void OnclickStartButton()
	{
		// With 0 points and a daily value of "N", a spin is still allowed.
		if (CGlobalvariable.roulettepoint > 0 || CGlobalvariable.onedayroulette == "N")
		{
			CGlobalvariable.prevSceneName = "MenuScene";
			CSendPacket.Instance.AddPacketDatas("action", "getrouletteitem");
			CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
			CSendPacket.Instance.SendMessage(PacketType.TYPE.ROULETTE_START, true);
			spin = true;
		}
		else
		{
			CImagePopup.ShowPopup("roulette_error_203", CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
		}
	}

	/// <summary>
	/// On the first call with fewer than 100 stars, this shows a popup and sets TearBuy, so the
	/// next confirm opens the mini-shop web view instead of spinning. OnclickCancel clears TearBuy.
	/// </summary>
	private void OnclickTearConfirm()
	{
		if (!TearBuy)
		{
			if (CUserData.Instance.preStar < 100)
			{
				CImagePopup.ShowPopup("lackofstar", CImagePopup.POPUP_TYPE.CONFIRM_CANCEL);
				TearBuy = true;
			}
			else
			{
				CGlobalvariable.prevSceneName = "MenuScene";
				CSendPacket.Instance.AddPacketDatas("action", "getrouletteitem");
				CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
				CSendPacket.Instance.SendMessage(PacketType.TYPE.ROULETTE_START, true);
				spin = true;
			}
		}
		else if (TearBuy)
		{
			string text = string.Format(CPatcher.miniShopUrl + "?userid={0}", CUserData.Instance.userId);
			WebMediator.LoadUrl(text);
			WebMediator.SetMargin((int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT, (int)CGlobalvariable.WEB_WIDTH, (int)CGlobalvariable.WEB_HEIGHT);
			WebMediator.Show();
			TearBuy = false;
		}
	}

	private void OnclickCancel()
	{
		TearBuy = false;
	}

	public void RouletteGo()
	{
		StartBtn.spriteName = "Roulette_start_off";
		StartBtn.GetComponent<Collider>().enabled = false;
		ReturnBtn.GetComponent<Collider>().enabled = false;
		// ReturnSprite is assigned here, and both the empty-product branch and ShowSelectItem
		// depend on it.
		ReturnSprite = ReturnBtn.GetComponentInChildren<UISprite>();
		ReturnSprite.spriteName = "return_death";
		string rouletteproduct = CGlobalvariable.rouletteproduct;
		// An empty product means no spin is started, so the buttons are unlocked again and the
		// flag is still cleared.
		if (rouletteproduct != string.Empty)
		{
			// Each code sets its own torque range, and no two ranges overlap. An unknown non-empty
			// code keeps the previous sprite and Power but still spins.
			switch (rouletteproduct)
			{
			case "A00010":
				ResultPopItem.spriteName = "Roulette_Colosseum";
				Power = UnityEngine.Random.Range(716.5f, 739f);
				break;
			case "A00020":
				ResultPopItem.spriteName = "Roulette_Valkyrie";
				Power = UnityEngine.Random.Range(740.5f, 763f);
				break;
			case "A00030":
				ResultPopItem.spriteName = "Roulette_gold";
				Power = UnityEngine.Random.Range(764.5f, 787f);
				break;
			case "A00040":
				ResultPopItem.spriteName = "Roulette_panel";
				Power = UnityEngine.Random.Range(597.5f, 619f);
				break;
			case "A00050":
				ResultPopItem.spriteName = "Roulette_Recall_01";
				Power = UnityEngine.Random.Range(622f, 643f);
				break;
			case "A00060":
				ResultPopItem.spriteName = "Roulette_Recall_02";
				Power = UnityEngine.Random.Range(645.5f, 667f);
				break;
			case "A00070":
				ResultPopItem.spriteName = "Roulette_Dungeon";
				Power = UnityEngine.Random.Range(669.5f, 691f);
				break;
			case "A00080":
				ResultPopItem.spriteName = "Roulette_Tear";
				Power = UnityEngine.Random.Range(693f, 715f);
				break;
			}
			SpinSphere();
			// The panel delay is a fixed 12.5 seconds, whatever torque was applied.
			StartCoroutine(ShowSelectItem());
			Debug.Log(Power);
		}
		else
		{
			StartBtn.spriteName = "Roulette_start_on";
			StartBtn.GetComponent<Collider>().enabled = true;
			ReturnSprite.spriteName = "return_on";
			ReturnBtn.GetComponent<Collider>().enabled = true;
			spin = false;
		}
		CGlobalvariable.rouletteGo = false;
	}

	private IEnumerator ShowSelectItem()
	{
		yield return new WaitForSeconds(12.5f);
		Roulettepanel.SetActiveRecursively(true);
		ReturnSprite.spriteName = "return_on";
		ReturnBtn.GetComponent<Collider>().enabled = true;
	}

	private void SpinSphere()
	{
		// Torque is applied once, around the z axis, with magnitude Power.
		Sphere.rigidbody.AddTorque(Vector3.forward * Power);
	}

	private void OnClickReturnBtn()
	{
		StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
	}

	private void OnClickCloseBtn()
	{
		// The wheel's rotation goes back to identity. The return button is left alone because
		// ShowSelectItem already enabled it again.
		Roulettepanel.SetActiveRecursively(false);
		StartBtn.spriteName = "Roulette_start_on";
		StartBtn.GetComponent<Collider>().enabled = true;
		Sphere.transform.rotation = Quaternion.identity;
		spin = false;
	}
}
