/*
 * Checks that a potion used in battle is charged for. UsePotion enters a battle, sets only the
 * server's gold, then picks and confirms a 100-gold potion with the first card at 1 HP. The two
 * tests differ only in that gold, 1000 or 50, so the server either charges for the potion and
 * heals the card, or refuses it and changes nothing.
 */
using UnityEngine;
using Xunit;

public class ItemTests
{
	// In a battle at the first monster, on the player's turn: the item button opens the bar, a potion is picked and its
	// use confirmed; the first card is down to 1 HP.
	static CBattleStat UsePotion(GameHost host, string id, int serverGold)
	{
		BattleTests.ToBattle(host, id);
		// Only the server's gold changes here; the client keeps its 1000, as the refused test
		// shows.
		host.Server.Store.Find(id).Gold = serverGold;
		CUserItem bar = Object.FindObjectOfType<CUserItem>();
		CMyDeckMng deck = Object.FindObjectOfType<CMyDeckMng>();
		GameHost.Until(() => deck.IsMyTurnAttack && bar.UsingItemBtn.target.spriteName == "game_item_on", 60f);
		Player.Session.Click("UsingItemBtn");
		Player.Session.Click("UserItem00_Healing01");
		Assert.Equal(100, bar.PayGold);
		CBattleStat first = deck.myBattleStat[0];
		// Setting HP to 1 just before confirming makes the heal measurable.
		first.HP = 1;
		Player.Session.Click("BtnConfirm");
		return first;
	}

	[Fact]
	public void APotionUsedInBattleIsPaidForAndHealsTheFirstCard()
	{
		using (GameHost host = new GameHost())
		{
			CBattleStat first = UsePotion(host, "itm01", 1000);
			GameHost.Until(() => first.HP > 1, 10f);

			// The potion heals 20% of MAXHP on top of the 1 HP.
			Assert.Equal(1 + first.MAXHP * 0.2f, first.HP, 3);
			// 1000 minus the 100-gold price leaves 900.
			Assert.Equal(900, host.Server.Store.Find("itm01").Gold);
			Assert.Equal(900, CUserData.Instance.gold);
			Assert.Equal(900, CUserData.Instance.preGold);
			Assert.True(Object.FindObjectOfType<CUserItem>().IsUsingItem);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void APotionTheServerFindsUnpaidIsRefusedAndNothingIsCharged()
	{
		using (GameHost host = new GameHost())
		{
			CBattleStat first = UsePotion(host, "itm02", 50);
			GameHost.Until(() => CImagePopup.isVisible, 10f);
			Engine.Run(3f);

			Assert.Equal(1f, first.HP);
			Assert.Equal(50, host.Server.Store.Find("itm02").Gold);
			Assert.Equal(1000, CUserData.Instance.preGold);
			Assert.False(CItemSelectButton.isSuccessItemPacket);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
