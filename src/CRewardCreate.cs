/*
 * Sets one reward popup entry from a reward type, item id and amount. Types 0 to 3 show a fixed
 * icon and the amount in uiLabel. Types 4 and 5 build NGUI colour-tagged text into uiPanelLabel
 * with a reused StringBuilder. Any other type changes nothing.
 */
using UnityEngine;
using System.Text;

public class CRewardCreate : MonoBehaviour {

    public UISprite uiSprite;
    public UILabel uiLabel;
    public UILabel uiPanelLabel;
    StringBuilder builder = new StringBuilder();

    public void ResultReward(int type, int itemId, int rewardValue)
    {
        switch (type)
        {
            // The number-only types hide uiPanelLabel, and the text types below hide uiLabel
            // instead, so only one label shows.
            case 0:
                uiSprite.spriteName = "calledgame_pop_gold";
                uiPanelLabel.enabled = false;
                uiLabel.text = rewardValue.ToString();
                break;
            case 1:
                uiSprite.spriteName = "calledgame_pop_star";
                uiPanelLabel.enabled = false;
                uiLabel.text = rewardValue.ToString();
                break;
            case 2:
                uiSprite.spriteName = "calledgame_pop_exp";
                uiPanelLabel.enabled = false;
                uiLabel.text = rewardValue.ToString();
                break;
            case 3:
                uiSprite.spriteName = "calledgame_pop_power";
                uiPanelLabel.enabled = false;
                uiLabel.text = rewardValue.ToString();
                break;
            case 4:
                uiSprite.spriteName = "calledgame_pop";
                // The shared builder is emptied before each use so text from an earlier reward
                // does not carry over.
                builder.Remove(0, builder.Length);
                // For example, rewardValue 3 gives the tagged 3 followed by the localized panel
                // name inside a second colour tag.
                builder.Append("[FF9600]");
                builder.Append(rewardValue);
                builder.Append("[FF9CFD]");
                builder.Append(Localization.instance.Get("panel_name"));
                uiPanelLabel.text = builder.ToString();
                uiLabel.enabled = false;
                break;
            case 5:
                uiSprite.spriteName = "calledgame_pop";
                builder.Remove(0, builder.Length);
                // Item rewards colour the name by the item's item_effect_1 category (normal gacha,
                // premium gacha, dungeon entry, other), reset the colour, then put x and the
                // amount on a new line. itemId must be a key of itemsTables.
                if (CTables.itemsTables[itemId].item_effect_1 == CGlobalvariable.NORAMAL_GACHA_ITEM)
                {
                    builder.Append("[9FD3D3]");
                }
                else if (CTables.itemsTables[itemId].item_effect_1 == CGlobalvariable.PREMIUM_GACHA_ITEM)
                {
                    builder.Append("[FFD339]");
                }
                else if (CTables.itemsTables[itemId].item_effect_1 == CGlobalvariable.DUNGEON_ENTER_ITEM)
                {
                    builder.Append("[DB90DB]");
                }
                else
                {
                    builder.Append("[6DC1F4]");
                }
                builder.Append(CTables.itemsTables[itemId].name);
                builder.Append("[FFFFFF]");
                builder.Append("\n");
                builder.Append("x");
                builder.Append(rewardValue);
                uiPanelLabel.text = builder.ToString();
                uiLabel.enabled = false;
            break;
        }
    }
}
