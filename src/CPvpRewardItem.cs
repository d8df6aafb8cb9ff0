/*
 * Renders one PvP reward row from a pvpRewardTables entry as a header for its condition and a
 * numbered, color-tagged list of its rewards. SetRewardItem adds one line per non-zero reward
 * (gold, tear, panel grade, card, then up to three items) to a shared StringBuilder and calls
 * InsertLeftText at fixed points. The first time the numbering passes four lines, or at the end,
 * the built text moves to the left label and the builder is emptied. Whatever is added after that
 * goes to the right label. Two flags carry this state between those calls and are reset before
 * SetRewardItem returns.
 */
using UnityEngine;
using System.Text;

public class CPvpRewardItem : MonoBehaviour
{

    public UILabel TxtType;
    public UILabel TxtStandard;

    public UILabel TxtDetailLeftReward;
    public UILabel TxtDetailRightReward;


    /// <summary>
    /// Reused across calls and emptied at the start of each one, so no text carries over from the
    /// previous row.
    /// </summary>
    private StringBuilder builder = new StringBuilder();
    /// <summary>
    /// Set once the left label has been filled; after that InsertLeftText does nothing.
    /// </summary>
    private bool isLeftMaxLine;
    /// <summary>
    /// Set just before the final InsertLeftText, so the remaining text still reaches the left label
    /// if that label was never filled.
    /// </summary>
    private bool isEndLine;

    /// <summary>
    /// The left label holds at most this many numbered lines.
    /// </summary>
    private readonly int MAX_LINE = 4;

    public void SetRewardItem(int pvpRewardTableIndex)
    {

        // The right label is written only when lines overflow, so clearing it here keeps a
        // previous row's text from staying.
        TxtDetailLeftReward.text = TxtDetailRightReward.text = string.Empty;

        // 랭킹/전투횟수
        if (CTables.pvpRewardTables[pvpRewardTableIndex].Condition == 0)
        {
            TxtType.text = Localization.instance.Get("pvp_ranking_caption2");
            TxtStandard.text = string.Format("{0}{1}", CTables.pvpRewardTables[pvpRewardTableIndex].Condition_Value, Localization.instance.Get("pvp_ranking_caption1"));
        }
        else
        {
            TxtType.text = Localization.instance.Get("pvp_join_count");
            TxtStandard.text = string.Format("{0}{1}", CTables.pvpRewardTables[pvpRewardTableIndex].Condition_Value, Localization.instance.Get("pvp_reward_count_greater"));
        }


        // lineCount is the number the next line will get, so after n lines it is n + 1;
        // InsertLeftText compares it with MAX_LINE.
        int lineCount = 1;
        builder.Remove(0, builder.Length);

        // gold
        if (CTables.pvpRewardTables[pvpRewardTableIndex].Gold != 0)
        {
            // [FFFFFF] and the other six-digit hex tags are NGUI color codes that color the text
            // after them.
            builder.Append("[FFFFFF]");
            builder.Append(lineCount);
            builder.Append(". ");
            builder.Append(CTables.pvpRewardTables[pvpRewardTableIndex].Gold);
            builder.Append("[FFD339]Gold");
            builder.Append("\n");
            lineCount++;
        }

        // tear
        if (CTables.pvpRewardTables[pvpRewardTableIndex].Tear != 0)
        {
            builder.Append("[FFFFFF]");
            builder.Append(lineCount);
            builder.Append(". ");
            builder.Append(CTables.pvpRewardTables[pvpRewardTableIndex].Tear);
            builder.Append("[41FD00]Tear");
            builder.Append("\n");
            lineCount++;
        }

        // 패널
        if (CTables.pvpRewardTables[pvpRewardTableIndex].Pannel_grade != 0)
        {
            builder.Append("[FFFFFF]");
            builder.Append(lineCount);
            builder.Append(". ");
            builder.Append("[FF9600]");
            builder.Append(CTables.pvpRewardTables[pvpRewardTableIndex].Pannel_grade);
            builder.Append("[FF9CFD]");
            builder.Append(Localization.instance.Get("panel_name"));

            builder.Append("\n");
            lineCount++;
        }

        // 카드
        if (CTables.pvpRewardTables[pvpRewardTableIndex].card_id != 0)
        {
            builder.Append("[FFFFFF]");
            builder.Append(lineCount);
            builder.Append(". ");
            builder.Append("[00DFFF]");
            string cardName = CTables.cardtables[CTables.pvpRewardTables[pvpRewardTableIndex].card_id].Name;

            builder.Append(cardName);

            // Grades outside the six listed cases add no suffix after the card name.
            CGlobalvariable.CARD_GRADE grade = (CGlobalvariable.CARD_GRADE)CTables.cardtables[CTables.pvpRewardTables[pvpRewardTableIndex].card_id].grade_id;
            switch (grade)
            {
                case CGlobalvariable.CARD_GRADE.NORMAL:
                    builder.Append("[00DFFF]([FF9600]N[00DFFF])");
                    break;
                case CGlobalvariable.CARD_GRADE.SUPER_NORMAL:
                    builder.Append("[00DFFF]([FF9600]SN[00DFFF])");
                    break;
                case CGlobalvariable.CARD_GRADE.ELITE:
                    builder.Append("[00DFFF]([FF9600]E[00DFFF])");
                    break;
                case CGlobalvariable.CARD_GRADE.SUPER_ELITE:
                    builder.Append("[00DFFF]([FF9600]SE[00DFFF])");
                    break;
                case CGlobalvariable.CARD_GRADE.MASTER:
                    builder.Append("[00DFFF]([FF9600]M[00DFFF])");
                    break;
                case CGlobalvariable.CARD_GRADE.SUPER_MASTER:
                    builder.Append("[00DFFF]([FF9600]SM[00DFFF])");
                    break;
            }


            builder.Append("\n");
            lineCount++;
        }

        // First check comes after the four fixed reward kinds: if all four are present, lineCount
        // is 5 and the left label takes them. A check follows each item, so the left label never
        // gets more than four lines.
        InsertLeftText(lineCount);

        // 아이템1
        if (CTables.pvpRewardTables[pvpRewardTableIndex].item1_id != 0)
        {
            builder.Append("[FFFFFF]");
            builder.Append(lineCount);
            builder.Append(". ");
            builder.Append("[FFFF00]");
            builder.Append(CTables.itemsTables[CTables.pvpRewardTables[pvpRewardTableIndex].item1_id].name);
            builder.Append("[FFFFFF]");
            builder.Append("X");
            builder.Append(CTables.pvpRewardTables[pvpRewardTableIndex].item1_count);
            builder.Append("\n");
            lineCount++;
        }

        InsertLeftText(lineCount);

        // 아이템2
        if (CTables.pvpRewardTables[pvpRewardTableIndex].item2_id != 0)
        {
            builder.Append("[FFFFFF]");
            builder.Append(lineCount);
            builder.Append(". ");
            builder.Append("[FFFF00]");
            builder.Append(CTables.itemsTables[CTables.pvpRewardTables[pvpRewardTableIndex].item2_id].name);
            builder.Append("[FFFFFF]");
            builder.Append("X");
            builder.Append(CTables.pvpRewardTables[pvpRewardTableIndex].item2_count);

            builder.Append("\n");
            lineCount++;
        }


        InsertLeftText(lineCount);

        // 아이템3
        if (CTables.pvpRewardTables[pvpRewardTableIndex].item3_id != 0)
        {
            builder.Append("[FFFFFF]");
            builder.Append(lineCount);
            builder.Append(". ");
            builder.Append("[FFFF00]");
            builder.Append(CTables.itemsTables[CTables.pvpRewardTables[pvpRewardTableIndex].item3_id].name);
            builder.Append("[FFFFFF]");
            builder.Append("X");
            builder.Append(CTables.pvpRewardTables[pvpRewardTableIndex].item3_count);
            builder.Append("\n");
            lineCount++;
        }

        isEndLine = true;
        InsertLeftText(lineCount);

        if (isLeftMaxLine && builder.Length > 0)
        {
            TxtDetailRightReward.text = builder.ToString();
        }

        // Both flags are reset so the next call starts with an unfilled left label.
        isLeftMaxLine = false;
        isEndLine = false;
    }


    /// <summary>
    /// UILabel은 4줄까지 밖에 표현하지 못한다. 
    /// 따라서 4줄까지는 좌측 라벨에, 그 이후는 우측 라벨에 표시한다.
    /// </summary>
    /// <param name="index"></param>
    private void InsertLeftText(int index)
    {
        // Moves the builder text to the left label once per SetRewardItem, either when index
        // passes MAX_LINE or on the final call, whichever comes first.
        if ((index > MAX_LINE && !isLeftMaxLine) || (!isLeftMaxLine && isEndLine))
        {
            TxtDetailLeftReward.text = builder.ToString();
            builder.Remove(0, builder.Length);
            isLeftMaxLine = true;
        }
    }
}
