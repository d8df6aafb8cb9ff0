/*
 * Declares two enums: e_ItemType numbers item kinds from 1 to 12, and e_ItemIcon gives fixed
 * integer values to six of those kinds.
 */
using System.Runtime.CompilerServices;

internal enum e_ItemType
{
	Monster = 1,
	Item = 2,
	Rupee = 3,
	FriendPoint = 4,
	BeastStone = 5,
	GachaTicket = 6,
	BeastStoneLite = 7,
	ActionPointUp = 8,
	FriendNumUp = 9,
	Friendship_Action1 = 10,
	Costume = 11,
	Friendship_Action = 12,
}
internal enum e_ItemIcon
{
	BeastStone = 34,
	FriendPoint = 35,
	Rupee = 9000,
	ActionPointUp = 101,
	FriendNumUp = 102,
	Friendship_Action = 4000,
}
