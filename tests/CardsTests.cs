/*
 * Covers the card inventory, with stat points, and the deck editor, each driven by a scripted
 * player against the host's server. CardsTests gives the second card (unique id 2) level 2 and 10
 * stat points plus one friend card, then checks listing, sorting, the friend tab, stat spending,
 * reset, auto build and a server refusal. DeckTests adds four cards and two buff panels, then
 * checks copying, clearing, dragging, auto deploy, panel choice, deletion and the held
 * combat-power view. Both builders edit the server account before starting the client, and the
 * tests compare CUserData with the account.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CardsTests
{
	// A new player whose second card is at level 2 with 10 stat points and who has one friend card, back in the menu.
	static GameServer.Account NewPlayer(GameHost host, string id)
	{
		host.Register(id, "pass1234", "Hero");
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		GameServer.Account account = host.Server.Store.Find(id);
		// Cards[1] is unique id 2, the card later opened by its inventory object.
		account.Cards[1].Level = 2;
		account.Cards[1].StatusPoint = 10;
		// Gets unique id 5, the one the friend tab lists.
		GameServer.Card friend = new GameServer.Card { UniqueId = account.NextUniqueId(), CardId = 3 };
		account.FriendCards.Add(new GameServer.FriendCard { Card = friend, LimitTime = 86400 });
		host.Start();
		GameHost.OnMenu();
		return account;
	}

	static void Inventory()
	{
		Player.Session.Send("CButtonLoad", "OnCardManagerClick");
		GameHost.Until(() => Application.loadedLevelName == "CardInventory");
		Engine.Run(1f);
	}

	static List<int> Shown()
	{
		// Reads the unique id back out of each generated item's name, in the order the inventory
		// holds them.
		return ((CItemManager)UnityEngine.Object.FindObjectOfType(typeof(CItemManager))).generateItems.Select(g => CUtil.GetCardUniqueID(g.name)).ToList();
	}

	[Fact]
	public void InventoryShowsTheCardsSortsThemAndSwitchesToFriendCards()
	{
		using (GameHost host = new GameHost())
		{
			NewPlayer(host, "cards01");
			Inventory();
			// The default order lists unique ids descending: 3, 2, 1.
			Assert.Equal(new List<int> { 3, 2, 1 }, Shown());
			CGenerateCard center = GameObject.Find("CChangeInvenCard").GetComponent<CGenerateCard>();
			Assert.Equal(CItemManager.centerCardId, center.uniqueID);
			Assert.Equal(CTables.cardtables[center.cardID].Name, center.Name.text);

			// Input returns whether the sort list took the value.
			Assert.True(Player.Session.Input("SortList", "plist_grade_low"));
			Engine.Run(0.5f);
			Assert.Equal(new List<int> { 2, 1, 3 }, Shown());
			// The sort choice is saved per user id, here as 1.
			Assert.Equal(1, PlayerPrefs.GetInt("cards01_sort"));

			Player.Session.Click("FriendCardBtn");
			Engine.Run(0.5f);
			// The friend tab lists only the friend card.
			Assert.Equal(new List<int> { 5 }, Shown());
			Player.Session.Click("MyCardBtn");
			Engine.Run(0.5f);
			// Back on the player's own cards, the low-grade order still holds.
			Assert.Equal(new List<int> { 2, 1, 3 }, Shown());
		}
	}

	[Fact]
	public void StatPointsGoToTheCardThenAResetGivesThemBack()
	{
		using (GameHost host = new GameHost())
		{
			// The reset flag is static; clearing it first means the later check sees this test set
			// it.
			CGlobalvariable.isStatResetState = false;
			GameServer.Account account = NewPlayer(host, "cards03");
			Inventory();
			// Opens card 2, the level 2 card with 10 points.
			Player.Session.Click("110001_0002_00000002_0");
			Engine.Run(0.5f);
			Player.Session.Click("BtnStat");
			Assert.True(CCardStatusMng.instance.isVisable);
			CCardData card = CUserData.Instance.aryCardData[2];
			int atk = card.ATK;
			int con = card.CON;
			Player.Session.Click("ATK_P_Btn");
			Player.Session.Click("ATK_P_Btn");
			Player.Session.Click("CON_P_Btn");
			Player.Session.Click("BtnIdentify");
			GameHost.Until(() => !CCardStatusMng.instance.isVisable);
			// Each click moves one point: ATK rises by 2, CON by 1, and 10 - 3 = 7 points remain.
			Assert.Equal(new[] { atk + 2, con + 1, 7 }, new[] { card.ATK, card.CON, card.StatusPoint });
			// The server keeps the spent points per stat, with ATK first and CON fourth in this
			// array.
			Assert.Equal(new[] { 2, 0, 0, 1 }, account.Cards[1].Stat);
			Assert.Equal(7, account.Cards[1].StatusPoint);

			Engine.Run(0.5f);
			Player.Session.Click("BtnStatReset");
			// The reset is waited for until the cached card shows all 10 points back.
			GameHost.Until(() => card.StatusPoint == 10);
			Assert.True(CGlobalvariable.isStatResetState);
			Assert.Equal(new[] { atk, con, 10 }, new[] { card.ATK, card.CON, card.StatusPoint });
			// The stat screen holds the same object as CUserData, so its reset shows in the cached
			// card.
			Assert.Same(card, CStatSetting.statCardData);
			Assert.Equal(10, account.Cards[1].StatusPoint);
		}
	}

	[Fact]
	public void AutoBuildSpendsWholeRoundsOfFivePoints()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = NewPlayer(host, "cards04");
			Inventory();
			Player.Session.Click("110001_0002_00000002_0");
			Engine.Run(0.5f);
			Player.Session.Click("BtnStat");
			// Chooses the ATK build type before the automatic division.
			Player.Session.Input("Popup List", "plist_ATK_type");
			Player.Session.Click("BtnAutoDivision");
			Player.Session.Click("BtnIdentify");
			GameHost.Until(() => !CCardStatusMng.instance.isVisable);
			// 10 points make two rounds of five, each giving ATK 2 and the other three stats 1
			// apiece: 4, 2, 2, 2 with nothing left.
			Assert.Equal(new[] { 4, 2, 2, 2 }, account.Cards[1].Stat);
			Assert.Equal(0, CUserData.Instance.aryCardData[2].StatusPoint);
			// The chosen type is saved under the user id and unique id, here as 1.
			Assert.Equal(2, PlayerPrefs.GetInt("cards04_2") + 1);
		}
	}

	[Fact]
	public void PointsTheServerNoLongerHasAreRefusedAndShown()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = NewPlayer(host, "cards05");
			// The points are taken away on the server after the client has loaded, so the client
			// still offers 10 that the server no longer has.
			account.Cards[1].StatusPoint = 0;
			Inventory();
			Player.Session.Click("110001_0002_00000002_0");
			Engine.Run(0.5f);
			Player.Session.Click("BtnStat");
			int atk = CUserData.Instance.aryCardData[2].ATK;
			Player.Session.Click("ATK_P_Btn");
			Player.Session.Click("BtnIdentify");
			GameHost.Until(() => CImagePopup.isVisible);
			// The server's refusal leaves the cached ATK as it was, and no point reaches the
			// server.
			Assert.Equal(atk, CUserData.Instance.aryCardData[2].ATK);
			Assert.Equal(new[] { 0, 0, 0, 0 }, account.Cards[1].Stat);
		}
	}
}

public class DeckTests
{
	// A new player with four more cards and two more buff panels (2 and 1 buffs) in the deck editor, on the first deck.
	static GameServer.Account DeckEditor(GameHost host, string id)
	{
		host.Register(id, "pass1234", "Hero");
		GameHost.Until(() => Application.loadedLevelName == "MenuScene");
		GameServer.Account account = host.Server.Store.Find(id);
		for (int i = 0; i < 4; i++)
		{
			// i % 3 gives card ids 1, 2, 3, 1.
			account.Cards.Add(new GameServer.Card { UniqueId = account.NextUniqueId(), CardId = 1 + i % 3 });
		}
		// Each panel has nine buff slots and is keyed by a fresh unique id; the nonzero entries
		// are what the auto-deploy test counts as buffs.
		account.Panels[account.NextUniqueId()] = new[] { 0, 2, 0, 0, 3, 0, 0, 0, 0 };
		account.Panels[account.NextUniqueId()] = new[] { 4, 0, 0, 0, 0, 0, 0, 0, 0 };
		host.Start();
		GameHost.OnMenu();
		// The selected deck type is static, so it is set to the first deck whatever an earlier
		// test left.
		CCardCombatMenu.panelType = CCardCombatMenu.PANEL_TYPE.FIRST_TYPE;
		Player.Session.Click("cardSettingButton");
		GameHost.Until(() => Application.loadedLevelName == "CardCombatSetting");
		Engine.Run(1f);
		return account;
	}

	// Drags the inventory card onto the first deck's slot with the Player's drag, and lets the card settle.
	internal static void Drag(int uid, int slot)
	{
		// Finds the inventory object whose name carries the unique id.
		string item = ((CItemManager)UnityEngine.Object.FindObjectOfType(typeof(CItemManager))).generateItems.First(g => CUtil.GetCardUniqueID(g.name) == uid).name;
		Assert.True(Player.Session.Drag(item, "CardPutEffects_0/CardPutEffect_" + slot));
		Engine.Run(0.5f);
	}

	static string Deck(int index)
	{
		CCardPanelData deck = CUserData.Instance.aryPanelData[index];
		// Joins the nine slots, with "0" for an empty one, e.g. "M_1,M_2,M_3,0,0,0,0,0,0".
		return string.Join(",", Enumerable.Range(0, 9).Select(k => deck.GetCardStringData(k)));
	}

	static void CopyFirstDeck()
	{
		// Picks Deck01 as the source in the copy dialog; the copy goes into the deck being shown.
		Player.Session.Click("BtnDeckCopy");
		Player.Session.Click("Deck01");
		Player.Session.Click("BtnCopyConfirm");
	}

	[Fact]
	public void DecksAreCopiedClearedAndSavedOnLeaving()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = DeckEditor(host, "decks01");
			string first = Deck(0);
			Player.Session.Click("_BtnSecond");
			CopyFirstDeck();
			Assert.Equal(first, Deck(1));
			Player.Session.Click("_BtnThird");
			Assert.Equal(CCardCombatMenu.PANEL_TYPE.THIRD_TYPE, CCardCombatMenu.panelType);

			Player.Session.Click("BtnBack");
			// Leaving while the third deck is shown gives panel_regist_err.
			Assert.Equal(Localization.instance.Get("panel_regist_err"), CImagePopup.LabelPopupMsg.text);
			Player.Session.Click("BtnConfirm");
			Player.Session.Click("_BtnFirst");
			// Switching to the first deck leaves the type at THIRD and brings up a popup, which is
			// confirmed next.
			Assert.Equal(CCardCombatMenu.PANEL_TYPE.THIRD_TYPE, CCardCombatMenu.panelType);
			Player.Session.Click("BtnConfirm");
			CopyFirstDeck();
			Player.Session.Click("BtnDeckInit");
			Player.Session.Click("BtnConfirm");
			// Clearing empties all nine slots of the third deck.
			Assert.Equal("0,0,0,0,0,0,0,0,0", Deck(2));
			CopyFirstDeck();

			Player.Session.Click("BtnBack");
			GameHost.Until(() => Application.loadedLevelName == "MenuScene");
			// Leaving the editor saves every deck to the server, each now a copy of the first.
			Assert.All(account.Decks, deck => Assert.Equal(first, string.Join(",", deck)));
		}
	}

	[Fact]
	public void DraggedCardsFillTheDeckUpToSixOwnCards()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = DeckEditor(host, "decks05");
			int[] spare = account.Cards.Skip(3).Select(c => c.UniqueId).ToArray();
			Drag(spare[0], 3);
			Drag(spare[1], 4);
			Drag(spare[2], 5);
			// The three spare cards fill slots 3 to 5 after the starting cards 1 to 3.
			Assert.Equal(string.Format("M_1,M_2,M_3,M_{0},M_{1},M_{2},0,0,0", spare[0], spare[1], spare[2]), Deck(0));
			// The placed card gets an object named from its slot, card id and unique id.
			Assert.NotNull(Player.Session.Find(string.Format("3_{0}_{1}", account.Cards[3].CardId, spare[0])));

			// A seventh own card is refused: no drag object stays, the deck keeps six own cards
			// and slot 6 stays empty.
			Drag(spare[3], 6);
			Assert.Null(Player.Session.Find("DragObject_" + spare[3]));
			Assert.Equal(6, CUserData.Instance.aryPanelData[0].ExistMyCardCount());
			Assert.Equal("0", CUserData.Instance.aryPanelData[0].GetCardStringData(6));
		}
	}

	[Fact]
	public void AutoDeployTakesThePanelWithTheMostBuffs()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = DeckEditor(host, "decks02");
			Player.Session.Click("_MBtnAutoSet");
			Player.Session.Click("BtnConfirm");
			Engine.Run(0.5f);
			// The panel with two nonzero buffs has the most.
			int most = account.Panels.First(p => p.Value.Count(b => b != 0) == 2).Key;
			Assert.Equal(most, CUserData.Instance.GetCurPanelBuffIdx(0));
			// Auto deploy still leaves only the three starting cards in the deck.
			Assert.Equal(3, CUserData.Instance.aryPanelData[0].ExistMyCardCount());
		}
	}

	[Fact]
	public void ABuffPanelIsPickedForTheDeckAndAnUnusedOneDeleted()
	{
		using (GameHost host = new GameHost())
		{
			GameServer.Account account = DeckEditor(host, "decks03");
			int[] serials = account.Panels.Keys.ToArray();
			Player.Session.Click("_MBtnDeck");
			Engine.Run(0.5f);
			Player.Session.Click(string.Format("10{0:D4}_{0:D4}_{0:D8}_{0}", serials[1]));
			Engine.Run(0.5f);
			// Picking the first added panel makes it the first deck's buff panel.
			Assert.Equal(serials[1], CUserData.Instance.GetCurPanelBuffIdx(0));

			Player.Session.Click("RightStateBtn");
			// Deletes the second added panel, which no deck uses.
			Player.Session.Click("BtnDeleteOK");
			GameHost.Until(() => !CUserData.Instance.aryBuffPanelData.ContainsKey(serials[2]));
			Assert.False(account.Panels.ContainsKey(serials[2]));

			// A panel a deck uses is refused by the server and stays.
			Assert.StartsWith("110&", host.Server.Handle(new Dictionary<string, string> { { "action", "delpanel" }, { "userid", "decks03" }, { "panelserial", serials[0].ToString() } }));
			Assert.True(account.Panels.ContainsKey(serials[0]));
		}
	}

	[Fact]
	public void CombatPowerWhileHeldSumsTheDeckAndItsPanelBuffs()
	{
		using (GameHost host = new GameHost())
		{
			DeckEditor(host, "decks04");
			CCardControl control = (CCardControl)UnityEngine.Object.FindObjectOfType(typeof(CCardControl));
			Vector3 at = control.TBtnCombatPower.transform.position;
			// A touch held on the combat-power button for half a second opens the view, and
			// emptying the touches ends the hold.
			Input.touches = new[] { new Touch { position = new Vector2(at.x, at.y) } };
			Engine.Run(0.5f);
			Input.touches = new Touch[0];

			// Collects the card data of every filled slot of the first deck.
			List<CCardData> cards = Enumerable.Range(0, 9).Select(k => CUserData.Instance.aryPanelData[0].GetCardData(k)).Where(uid => uid != 0).Select(uid => CUserData.Instance.aryMyCardData[uid]).ToList();
			CBuffTable buff = CTables.buffTables[CUserData.Instance.aryBuffPanelData[CUserData.Instance.GetCurPanelBuffIdx(0)].listPanelBuff[0]];
			Assert.Equal(1f, control.CombatPowerAlpha.alpha);
			// The ATK label is the deck's ATK sum plus the effect value of the panel's first buff.
			Assert.Equal((cards.Sum(c => c.ATK) + (int)buff.Effect_value).ToString(), control.PowerLabels[0].text);
			// The HP label is the CON sum times HP_CON_FACTOR.
			Assert.Equal((cards.Sum(c => c.CON) * CGlobalvariable.HP_CON_FACTOR).ToString(), control.PowerLabels[4].text);
			string panel = GameObject.Find("CPanelCalculate").GetComponent<UILabel>().text;
			// The panel label repeats the five labels in order, each behind its colour code.
			Assert.Equal(string.Format("[FFE100]{0}\n[2CA6FC]{1}\n[00FF00]{2}\n[FFB308]{3}\n[FF0000]{4}", control.PowerLabels.Select(l => l.text).ToArray()), panel);
		}
	}
}
