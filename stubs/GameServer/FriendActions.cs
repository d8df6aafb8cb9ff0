// Stands in for the game server's friend actions: list, requests, search, add, accept, refuse, delete, healing, card copy and return.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		public const int ERR_FRIEND = 110;
		// Cool-downs in seconds: a friend heals again, a friend's leader card is copied again; a copied card lasts a day.
		public const int HEAL_COOLDOWN = 6 * 3600;
		public const int COPY_COOLDOWN = 24 * 3600;
		public const int FRIEND_CARD_TIME = 24 * 3600;

		private void AddFriendActions()
		{
			actions["friendlist"] = FriendList;
			actions["healfriendlist"] = FriendList;
			actions["friendrequestlist"] = FriendRequestList;
			actions["findid"] = FindFriend;
			actions["addfriend"] = AddFriend;
			actions["acceptfriend"] = AcceptFriend;
			actions["refusefriend"] = RefuseFriend;
			actions["delfriend"] = DeleteFriend;
			actions["healfriend"] = HealFriend;
			actions["copycard"] = CopyCard;
			actions["delrentcard"] = DeleteRentCard;
		}

		// One player as the friend lists show him: card record (27 fields) ^userId^nickname^level^lastLoginSeconds
		//   ^battle(Y|N)^healing(Y|N)^copyLimitSeconds, the cool-downs as the asking account sees them.
		private string FriendRecord(Account me, Account other)
		{
			Card leader = other.Cards.Find(c => c.UniqueId == other.LeaderCard) ?? other.Cards[0];
			return string.Join("^", new string[] { CardRecord(leader), other.UserId, other.Nickname, other.Level.ToString(),
				((long)(DateTime.Now - other.LastLogin).TotalSeconds).ToString(), "Y",
				Remaining(me.HealTimes, other.UserId, HEAL_COOLDOWN) == 0 ? "Y" : "N",
				Remaining(me.CopyTimes, other.UserId, COPY_COOLDOWN).ToString() });
		}

		private static int Remaining(Dictionary<string, DateTime> times, string userId, int coolDown)
		{
			DateTime last;
			if (!times.TryGetValue(userId, out last))
			{
				return 0;
			}
			return Math.Max(0, coolDown - (int)(DateTime.Now - last).TotalSeconds);
		}

		private string Records(Account me, List<string> ids)
		{
			List<string> records = new List<string>();
			foreach (string id in ids)
			{
				Account other = Store.Find(id);
				if (other != null)
				{
					records.Add(FriendRecord(me, other));
				}
			}
			return string.Join("#", records);
		}

		// FRIEND_LIST {action=friendlist, userid}, FRIEND_HEALLIST {action=healfriendlist, userid}
		// reply: 0&maxFriends&friends ('#' between friend records) | 101&message
		private string FriendList(Dictionary<string, string> form)
		{
			Account me = User(form);
			return OK + "&" + me.FriendCount + "&" + Records(me, me.Friends);
		}

		// FRIEND_REQUEST_LIST {action=friendrequestlist, userid}
		// reply: 0&requests ('#' between the records of the players who asked this one) | 101&message
		private string FriendRequestList(Dictionary<string, string> form)
		{
			Account me = User(form);
			List<string> askers = new List<string>();
			foreach (Account other in Store.Accounts.Values)
			{
				if (other.FriendRequests.Contains(me.UserId))
				{
					askers.Add(other.UserId);
				}
			}
			return OK + "&" + Records(me, askers);
		}

		// FIND_FRIEND {action=findid, userid, friendid=nickname}
		// reply: 0&friendRecord | 110&message (no other player has this nickname)
		private string FindFriend(Dictionary<string, string> form)
		{
			Account me = Store.Find(Get(form, "userid"));
			Account other = Store.FindByNickname(Get(form, "friendid"));
			if (me == null || other == null || other == me)
			{
				return Error(ERR_FRIEND, "No player has this nickname.");
			}
			return OK + "&" + FriendRecord(me, other);
		}

		// FRIEND_ADD {action=addfriend, userid, friendid}
		// reply: 0 | 110&message (already friends or asked, or no such player)
		private string AddFriend(Dictionary<string, string> form)
		{
			Account me = Store.Find(Get(form, "userid"));
			Account other = Store.Find(Get(form, "friendid"));
			if (me == null || other == null || other == me || me.Friends.Contains(other.UserId) || me.FriendRequests.Contains(other.UserId))
			{
				return Error(ERR_FRIEND, "This player cannot be asked now.");
			}
			me.FriendRequests.Add(other.UserId);
			return OK.ToString();
		}

		// FRIEND_ACCEPT {action=acceptfriend, userid, friendid}
		// reply: 0&maxFriends&friends | 110&message (no such request, or a friend list is full)
		private string AcceptFriend(Dictionary<string, string> form)
		{
			Account me = Store.Find(Get(form, "userid"));
			Account other = Store.Find(Get(form, "friendid"));
			if (me == null || other == null || !other.FriendRequests.Contains(me.UserId))
			{
				return Error(ERR_FRIEND, "This player has not asked you.");
			}
			if (me.Friends.Count >= me.FriendCount || other.Friends.Count >= other.FriendCount)
			{
				return Error(ERR_FRIEND, "The friend list is at its maximum.");
			}
			other.FriendRequests.Remove(me.UserId);
			me.FriendRequests.Remove(other.UserId);
			me.Friends.Add(other.UserId);
			other.Friends.Add(me.UserId);
			return OK + "&" + me.FriendCount + "&" + Records(me, me.Friends);
		}

		// FRIEND_REFUSE {action=refusefriend, userid, friendid}
		// reply: 0 | 110&message (no such request)
		private string RefuseFriend(Dictionary<string, string> form)
		{
			Account me = Store.Find(Get(form, "userid"));
			Account other = Store.Find(Get(form, "friendid"));
			if (me == null || other == null || !other.FriendRequests.Remove(me.UserId))
			{
				return Error(ERR_FRIEND, "This player has not asked you.");
			}
			return OK.ToString();
		}

		// FRIEND_DELETE {action=delfriend, userid, friendid}
		// reply: 0&maxFriends&friends | 110&message (not a friend)
		private string DeleteFriend(Dictionary<string, string> form)
		{
			Account me = Store.Find(Get(form, "userid"));
			Account other = Store.Find(Get(form, "friendid"));
			if (me == null || other == null || !me.Friends.Remove(other.UserId))
			{
				return Error(ERR_FRIEND, "This player is not your friend.");
			}
			other.Friends.Remove(me.UserId);
			return OK + "&" + me.FriendCount + "&" + Records(me, me.Friends);
		}

		// FRIEND_HEALING {action=healfriend, userid, friendid, healcards=uniqueId,...}
		// reply: 0 | 110&message (not a friend, or that friend's cool-down is not over)
		private string HealFriend(Dictionary<string, string> form)
		{
			Account me = Store.Find(Get(form, "userid"));
			string friendId = Get(form, "friendid");
			if (me == null || !me.Friends.Contains(friendId) || Remaining(me.HealTimes, friendId, HEAL_COOLDOWN) > 0)
			{
				return Error(ERR_FRIEND, "This friend cannot heal you now.");
			}
			me.HealTimes[friendId] = DateTime.Now;
			return OK.ToString();
		}

		// FRIEND_CARD_COPY {action=copycard, userid, friendid, carddata}: a copy of the friend's leader card joins the friend cards.
		// reply: 0&uniqueId | 110&message (no such player, cool-down not over, or the friend cards are full)
		private string CopyCard(Dictionary<string, string> form)
		{
			Account me = Store.Find(Get(form, "userid"));
			Account other = Store.Find(Get(form, "friendid"));
			if (me == null || other == null || Remaining(me.CopyTimes, other.UserId, COPY_COOLDOWN) > 0 || me.FriendCards.Count >= me.MaxFriendCardCount)
			{
				return Error(ERR_FRIEND, "This card cannot be copied now.");
			}
			Card leader = other.Cards.Find(c => c.UniqueId == other.LeaderCard) ?? other.Cards[0];
			Card card = new Card();
			card.UniqueId = me.NextUniqueId();
			card.CardId = leader.CardId;
			card.Level = leader.Level;
			card.Exp = leader.Exp;
			card.Inchant = leader.Inchant;
			card.StatusPoint = leader.StatusPoint;
			card.Buff = (int[])leader.Buff.Clone();
			FriendCard friendCard = new FriendCard();
			friendCard.Card = card;
			friendCard.StartTime = (int)DateTime.Now.TimeOfDay.TotalSeconds;
			friendCard.LimitTime = FRIEND_CARD_TIME;
			friendCard.Ends = DateTime.Now.AddSeconds(FRIEND_CARD_TIME);
			me.FriendCards.Add(friendCard);
			me.CopyTimes[other.UserId] = DateTime.Now;
			return OK + "&" + card.UniqueId;
		}

		// DELETE_FRIEND_CARD {action=delrentcard, userid, cardserial}: free once its time is over, else F_Card_Delete Tear_Sale stars.
		// reply: 0 | 110&message (no such card, or too few stars)
		private string DeleteRentCard(Dictionary<string, string> form)
		{
			Account me = Store.Find(Get(form, "userid"));
			int serial;
			int.TryParse(Get(form, "cardserial"), out serial);
			FriendCard friendCard = me == null ? null : me.FriendCards.Find(f => f.Card.UniqueId == serial);
			if (friendCard == null)
			{
				return Error(ERR_FRIEND, "No such friend card.");
			}
			int price = 0;
			if (friendCard.Ends > DateTime.Now)
			{
				price = Tables.Int(Tables.Rows("PriceEtcTable").Find(r => r["name"] == "F_Card_Delete"), "Tear_Sale");
			}
			if (me.Star < price)
			{
				return Error(ERR_FRIEND, "You do not have enough Tears.");
			}
			me.Star -= price;
			me.FriendCards.Remove(friendCard);
			foreach (string[] deck in me.Decks)
			{
				for (int i = 0; i < deck.Length; i++)
				{
					if (deck[i] == "F_" + serial)
					{
						deck[i] = "0";
					}
				}
			}
			return OK.ToString();
		}
	}
}
