/// <summary>
/// The tabs of the PvP reward screen (CPvpReward).
/// </summary>
public enum REWARD_STATE_TYPE
{
	WINRATE_REWARD = 0,
	JOIN_REWARD,
	WINRATE_SILVER_REWARD,
}
