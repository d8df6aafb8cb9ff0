// Stands in for the game server's battle items: an item used in a battle is paid for as it is used.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		private void AddItemActions()
		{
			actions["useitem"] = UseItem;
		}

		// USE_ITEM {action=useitem, userid, itemid}
		// The battle item's price (gold, or else stars) is taken; without enough to pay, the use is refused.
		// reply: 0&gold&star | 111&message
		private string UseItem(Dictionary<string, string> form)
		{
			Account account = Store.Find(Get(form, "userid"));
			int itemId;
			int.TryParse(Get(form, "itemid"), out itemId);
			Dictionary<string, string> item = Tables.Row("ItemTable", "id", itemId);
			if (account == null || item == null || Tables.Int(item, "item_type") != 3)
			{
				return Error(ERR_REFUSED, "No such battle item.");
			}
			int gold = Tables.Int(item, "item_pay_gold");
			int star = gold > 0 ? 0 : Tables.Int(item, "item_pay_star");
			if (account.Gold < gold || account.Star < star)
			{
				return Error(ERR_GOLD, "Not enough to pay for the item.");
			}
			account.Gold -= gold;
			account.Star -= star;
			return "0&" + account.Gold + "&" + account.Star;
		}
	}
}
