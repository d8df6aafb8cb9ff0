/*
 * Handles navigation for the card-management menu. In the CardCombatSetting level, Start first
 * takes a snapshot of four panel buff indices and the nine card slots of each of three panels. It
 * then sends every child UIEventListener click to OnClick, which loads the scene for the clicked
 * button unless that scene is already current. The Back button and the Escape key either reload
 * the gacha scene, leave the inventory, leave combat setting, or return to the inventory. Both
 * exit paths put the player's own cards back if friend cards were showing. Leaving combat setting
 * sends a setpanel packet only when the panels differ from the Start snapshot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCardMagMenu : MonoBehaviour
{
	/// <summary>
	/// The values follow the same order as btnNames, because OnClick casts the index of the
	/// matching name to this enum.
	/// </summary>
	private enum BUTTON_TYPE
	{
		BTN_GACHA,
		BTN_MIX,
		BTN_INCHANT,
		BTN_BACK,
		BTN_SELL
	}

	private UIEventListener[] uiEventListener;

	private string[] btnNames = new string[]
	{
		"BtnGacha",
		"BtnMix",
		"BtnInchant",
		"BtnBack",
		"BtnSell"
	};

	/// <summary>
	/// Holds the four buff indices read in Start, for IsChangePanelInfo to compare against. It is
	/// filled only in CardCombatSetting and otherwise stays all zeros.
	/// </summary>
	private int[] preCurpanel = new int[4];

	/// <summary>
	/// Maps panel index 0 to 2 to a copy of that panel's nine slot values. Entries exist only if
	/// Start ran in CardCombatSetting.
	/// </summary>
	private Dictionary<int, int[]> originData = new Dictionary<int, int[]>(5);

	private void Start()
	{
		// The snapshot is needed only on this level, because only EscapeCombatScene, reached by
		// Back from here, compares against it.
		if (Application.loadedLevelName.Equals("CardCombatSetting"))
		{
			this.preCurpanel[0] = CUserData.Instance.GetCurPanelBuffIdx(0);
			this.preCurpanel[1] = CUserData.Instance.GetCurPanelBuffIdx(1);
			this.preCurpanel[2] = CUserData.Instance.GetCurPanelBuffIdx(2);
			this.preCurpanel[3] = CUserData.Instance.GetCurPanelBuffIdx(3);
			for (int i = 0; i < 3; i++)
			{
				int[] array = new int[9];
				for (int j = 0; j < 9; j++)
				{
					array[j] = CUserData.Instance.aryPanelData[i].GetCardData(j);
				}
				this.originData.Add(i, array);
			}
		}
		this.uiEventListener = base.GetComponentsInChildren<UIEventListener>();
		for (int k = 0; k < this.uiEventListener.Length; k++)
		{
			// The handler is assigned with =, so any onClick handler already on a listener is
			// replaced.
			this.uiEventListener[k].onClick = new UIEventListener.VoidDelegate(this.OnClick);
		}
	}

	private void Update()
	{
		// All input is ignored while an enchant or mix effect plays.
		if (CSelectInchantCard.isEnchantEffect || CSelectMixCard.isMixEffect)
		{
			return;
		}
		// Escape does nothing while the loading circle shows. It also does nothing in
		// CardCombatSetting, where only the Back button leaves, after EscapeCombatScene checks the
		// panels.
		if (Input.GetKeyUp(KeyCode.Escape) && !CLoadingCircle.Instance.gameObject.active)
		{
			// On the gacha scene, a ResultCode of 0 reloads that scene instead of leaving it.
			if (CGlobalvariable.currentSceneName.Equals("CardGachaScene") && CGachaButtonMng.ResultCode == 0)
			{
				base.StartCoroutine(CUtil.AsyncLoadLevel("CardGachaScene"));
			}
			else if (!Application.loadedLevelName.Equals("CardCombatSetting"))
			{
				if (CGlobalvariable.currentSceneName.Equals("CardInventory"))
				{
					this.EscapeInvenScene();
				}
				else
				{
					base.StartCoroutine(CUtil.AsyncLoadLevel("CardInventory"));
				}
			}
		}
	}

	private void OnClick(GameObject go)
	{
		if (CSelectInchantCard.isEnchantEffect || CSelectMixCard.isMixEffect)
		{
			return;
		}
		// Button names are distinct, so at most one case runs for a click.
		for (int i = 0; i < this.btnNames.Length; i++)
		{
			if (this.btnNames[i].Equals(go.name))
			{
				switch ((BUTTON_TYPE)i)
				{
				case BUTTON_TYPE.BTN_GACHA:
					if (!CGlobalvariable.currentSceneName.Equals("CardGachaScene"))
					{
						base.StartCoroutine(CUtil.AsyncLoadLevel("CardGachaScene"));
					}
					break;
				case BUTTON_TYPE.BTN_MIX:
					if (!CGlobalvariable.currentSceneName.Equals("CardMixScene"))
					{
						base.StartCoroutine(CUtil.AsyncLoadLevel("CardMixScene"));
					}
					break;
				case BUTTON_TYPE.BTN_INCHANT:
					if (!CGlobalvariable.currentSceneName.Equals("CardInchantScene"))
					{
						base.StartCoroutine(CUtil.AsyncLoadLevel("CardInchantScene"));
					}
					break;
				case BUTTON_TYPE.BTN_BACK:
					// The gacha check runs first. The combat check reads
					// Application.loadedLevelName, while the others read
					// CGlobalvariable.currentSceneName.
					if (CGlobalvariable.currentSceneName.Equals("CardGachaScene") && CGachaButtonMng.ResultCode == 0)
					{
						base.StartCoroutine(CUtil.AsyncLoadLevel("CardGachaScene"));
					}
					else if (Application.loadedLevelName.Equals("CardCombatSetting"))
					{
						this.EscapeCombatScene();
					}
					else if (CGlobalvariable.currentSceneName.Equals("CardInventory"))
					{
						this.EscapeInvenScene();
					}
					else
					{
						base.StartCoroutine(CUtil.AsyncLoadLevel("CardInventory"));
					}
					break;
				case BUTTON_TYPE.BTN_SELL:
					if (!CGlobalvariable.currentSceneName.Equals("CardSellScene"))
					{
						base.StartCoroutine(CUtil.AsyncLoadLevel("CardSellScene"));
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// When friend cards are active, this rebuilds the working collections from the player's own
	/// copies before loading MenuScene. Clearing first keeps Dictionary.Add from throwing on keys
	/// that are already present.
	/// </summary>
	private void EscapeInvenScene()
	{
		if (CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.FRIENT_CARD)
		{
			CUserData.Instance.aryCardData.Clear();
			CUserData.Instance.listCardData.Clear();
			foreach (KeyValuePair<int, CCardData> current in CUserData.Instance.aryMyCardData)
			{
				CUserData.Instance.aryCardData.Add(current.Key, current.Value);
			}
			foreach (CCardData current2 in CUserData.Instance.listMyCardData)
			{
				CUserData.Instance.listCardData.Add(current2);
			}
			CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
		}
		base.StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
	}

	/// <summary>
	/// Each of the three panels must hold at least two of the player's own cards. For example, if
	/// panel 0 has 2 and panel 1 has 1, the popup shows, panelType becomes 1 and the menu stays
	/// open.
	/// </summary>
	private void EscapeCombatScene()
	{
		for (int i = 0; i < 3; i++)
		{
			int existMyCardCount = CCardCombatMenu.GetExistMyCardCount(i);
			if (existMyCardCount < 2)
			{
				CImagePopup.ShowPopup("panel_regist_err", CImagePopup.POPUP_TYPE.CONFIRM);
				CCardCombatMenu.panelType = (CCardCombatMenu.PANEL_TYPE)i;
				return;
			}
		}
		if (CCardCombatMenu.cardType == CCardCombatMenu.CARD_TYPE.FRIENT_CARD)
		{
			CUserData.Instance.aryCardData.Clear();
			CUserData.Instance.listCardData.Clear();
			foreach (KeyValuePair<int, CCardData> current in CUserData.Instance.aryMyCardData)
			{
				CUserData.Instance.aryCardData.Add(current.Key, current.Value);
			}
			foreach (CCardData current2 in CUserData.Instance.listMyCardData)
			{
				CUserData.Instance.listCardData.Add(current2);
			}
			CCardCombatMenu.cardType = CCardCombatMenu.CARD_TYPE.MY_CARD;
		}
		// With no changes, MenuScene loads directly. Otherwise no load starts here, and
		// nextSceneName records MenuScene as the destination.
		if (!this.IsChangePanelInfo())
		{
			base.StartCoroutine(CUtil.AsyncLoadLevel("MenuScene"));
			return;
		}
		CGlobalvariable.nextSceneName = "MenuScene";
		CSendPacket.Instance.AddPacketDatas("action", "setpanel");
		CSendPacket.Instance.AddPacketDatas("userid", CUserData.Instance.userId);
		// Keys are 1-based: j = 0 sends panelserial1, battletype1 with the value "1", and slot11
		// to slot19.
		for (int j = 0; j < 3; j++)
		{
			CSendPacket.Instance.AddPacketDatas(string.Format("panelserial{0}", j + 1), CUserData.Instance.GetCurPanelBuffIdx(j).ToString());
			CSendPacket.Instance.AddPacketDatas(string.Format("battletype{0}", j + 1), (j + 1).ToString());
			for (int k = 0; k < 9; k++)
			{
				CSendPacket.Instance.AddPacketDatas(string.Format("slot{0}{1}", j + 1, k + 1), CUserData.Instance.aryPanelData[j].GetCardData(k).ToString());
			}
		}
		CSendPacket.Instance.SendMessage(PacketType.TYPE.CHANGE_PANEL, true);
	}

	/// <summary>
	/// Returns true on the first difference found, whether in the four buff indices or in the 27
	/// slot values. Precondition: originData must have been filled in Start, or the lookup throws
	/// KeyNotFoundException.
	/// </summary>
	private bool IsChangePanelInfo()
	{
		bool flag = false;
		flag = (this.preCurpanel[0] != CUserData.Instance.GetCurPanelBuffIdx(0) || this.preCurpanel[1] != CUserData.Instance.GetCurPanelBuffIdx(1) || this.preCurpanel[2] != CUserData.Instance.GetCurPanelBuffIdx(2) || this.preCurpanel[3] != CUserData.Instance.GetCurPanelBuffIdx(3));
		if (flag)
		{
			return true;
		}
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				flag = (this.originData[i][j] != CUserData.Instance.aryPanelData[i].GetCardData(j));
				if (flag)
				{
					return true;
				}
			}
		}
		return false;
	}
}
