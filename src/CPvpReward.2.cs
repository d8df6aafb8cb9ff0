/*
 * Switches the PvP reward panel between three tabs (join count, gold win rate and silver win rate)
 * and fills five reward rows for the chosen tab. Start and each click handler go through
 * SetRewardProperty. It loads fixed pvpRewardTables indices into RewardItems, turns the chosen
 * tab's button sprites on and turns the other two off.
 */
using UnityEngine;

public class CPvpReward : MonoBehaviour
{
    /// <summary>
    /// Must hold at least five rows, because indices 0 to 4 are filled for every tab.
    /// </summary>
    public CPvpRewardItem[] RewardItems;

    public UIImageButton BtnWinRateReward;
    public UIImageButton BtnJoinReward;
    public UIImageButton BtnWinRateSilverReward;


    // ------------------------------------------------------------ 
    // Unity Method 
    // ------------------------------------------------------------ 
    void Start()
    {
        // The join-count tab is the one shown when the panel opens.
        SetRewardProperty((int)REWARD_STATE_TYPE.JOIN_REWARD);
    }


    private void OnClickJoin(GameObject go)
    {
        SetRewardProperty((int)REWARD_STATE_TYPE.JOIN_REWARD);
    }

    private void OnClickWinRate(GameObject go)
    {
        SetRewardProperty((int)REWARD_STATE_TYPE.WINRATE_REWARD);
    }

    private void OnClickWinRateSilver(GameObject go)
    {
        SetRewardProperty((int)REWARD_STATE_TYPE.WINRATE_SILVER_REWARD);
    }


    /// <summary>
    /// type is a REWARD_STATE_TYPE cast to int; a value that matches no case changes neither the
    /// rows nor the buttons.
    /// </summary>
    private void SetRewardProperty(int type)
    {
        switch (type)
        {
            case (int)REWARD_STATE_TYPE.WINRATE_REWARD:
                // The win-rate tab uses table rows 1, 3, 5, 7 and 9; the join tab uses 101 to 109
                // and the silver tab 51 to 59, always the odd indices.
                RewardItems[0].SetRewardItem(1);
                RewardItems[1].SetRewardItem(3);
                RewardItems[2].SetRewardItem(5);
                RewardItems[3].SetRewardItem(7);
                RewardItems[4].SetRewardItem(9);

                // UI 처리
                BtnWinRateReward.normalSprite = BtnWinRateReward.hoverSprite = BtnWinRateReward.pressedSprite = "gold_on";
                // normal, hover and pressed share one sprite so the selected look holds in every
                // button state, and target.spriteName is set as well so the visible sprite changes
                // right away.
                BtnWinRateReward.target.spriteName = "gold_on";

                BtnJoinReward.normalSprite = BtnJoinReward.hoverSprite = BtnJoinReward.pressedSprite = "reward_number_off";
                BtnJoinReward.target.spriteName = "reward_number_off";

                BtnWinRateSilverReward.normalSprite = BtnWinRateSilverReward.hoverSprite = BtnWinRateSilverReward.pressedSprite = "silver_off";
                BtnWinRateSilverReward.target.spriteName = "silver_off";
                break;


            case (int)REWARD_STATE_TYPE.JOIN_REWARD:
                RewardItems[0].SetRewardItem(101);
                RewardItems[1].SetRewardItem(103);
                RewardItems[2].SetRewardItem(105);
                RewardItems[3].SetRewardItem(107);
                RewardItems[4].SetRewardItem(109);

                // UI 처리
                BtnJoinReward.normalSprite = BtnJoinReward.hoverSprite = BtnJoinReward.pressedSprite = "reward_number_on";
                BtnJoinReward.target.spriteName = "reward_number_on";

                BtnWinRateReward.normalSprite = BtnWinRateReward.hoverSprite = BtnWinRateReward.pressedSprite = "gold_off";
                BtnWinRateReward.target.spriteName = "gold_off";

                BtnWinRateSilverReward.normalSprite = BtnWinRateSilverReward.hoverSprite = BtnWinRateSilverReward.pressedSprite = "silver_off";
                BtnWinRateSilverReward.target.spriteName = "silver_off";
                break;

            case (int)REWARD_STATE_TYPE.WINRATE_SILVER_REWARD:
                RewardItems[0].SetRewardItem(51);
                RewardItems[1].SetRewardItem(53);
                RewardItems[2].SetRewardItem(55);
                RewardItems[3].SetRewardItem(57);
                RewardItems[4].SetRewardItem(59);

                // UI 처리
                BtnWinRateSilverReward.normalSprite = BtnWinRateSilverReward.hoverSprite = BtnWinRateSilverReward.pressedSprite = "silver_on";
                BtnWinRateSilverReward.target.spriteName = "silver_on";

                BtnJoinReward.normalSprite = BtnJoinReward.hoverSprite = BtnJoinReward.pressedSprite = "reward_number_off";
                BtnJoinReward.target.spriteName = "reward_number_off";

                BtnWinRateReward.normalSprite = BtnWinRateReward.hoverSprite = BtnWinRateReward.pressedSprite = "gold_off";
                BtnWinRateReward.target.spriteName = "gold_off";
                break;
        }
    }
}
