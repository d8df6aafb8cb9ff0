/*
 * Holds one PvP row's data, shared by the list, ranking and record builders, each of which reads
 * only some of the fields. The constructor copies all fourteen arguments into the matching fields.
 * Ranking and rank are separate fields: the plain list reads ranking, while the ranking and record
 * lists read rank.
 */
using UnityEngine;

public partial class CPvPInfo
{
	public int level;

	public string id;

	public string nickName;

	public CCardData cardData;

	public int rank;

	public int point;

	public int totalpoint;

	public int win;

	public int lose;

	public int matchRate;

	public string battleTime;

	public bool isWin;

	public int ranking;

	public int battleEnable;

	public CPvPInfo(int _level, string _id, string _nickName, int _ranking, int _battleEnable, CCardData _cardData, int _rank, int _point, int _totalpoint, int _win, int _lose, int _matchRate, string _battleTime, bool _isWin)
	{
		this.level = _level;
		this.id = _id;
		this.nickName = _nickName;
		this.ranking = _ranking;
		this.battleEnable = _battleEnable;
		this.cardData = _cardData;
		this.rank = _rank;
		this.point = _point;
		this.totalpoint = _totalpoint;
		this.win = _win;
		this.lose = _lose;
		this.matchRate = _matchRate;
		this.battleTime = _battleTime;
		this.isWin = _isWin;
	}
}
