/*
 * Totals the stats of the cards placed in a 3x3 card panel, adds the buffs that panel slots and
 * neighbouring cards give, and writes five results into the attached UILabel once, at Start.
 * CalulateAllCardStat walks the nine slots in row-major order matching POS_TYPE; for each occupied
 * slot it adds the card's base stats, applies the slot's own buff, then asks each adjacent card
 * for its buff through CalculateCardBuff. Both routes end in SetBuffVale, which only adds into the
 * shared flat and percent fields, so those fields are zeroed before each pass.
 */
using UnityEngine;

public class CPanelCalculate : MonoBehaviour {

    private UILabel uiLabel;

    /// <summary>
    /// Grid slots row by row: the first letter is the row (top, middle, bottom) and the second the
    /// column, with the row letter repeated for the middle column; values 0 to 8 match the loop
    /// index pos.
    /// </summary>
    private enum POS_TYPE
    {
        TL, TT, TR,
            ML, MM, MR,
        BL, BB, BR
    }

    /// <summary>
    /// Buff accumulators shared between the slot loop and SetBuffVale; value fields hold flat
    /// points, percent fields hold whole percentages.
    /// </summary>
    private float total_buff_value_ATK;
    private float total_buff_value_DEF;
    private float total_buff_value_DEX;
    private float total_buff_value_CON;
    private float total_buff_value_HP;
    private float total_buff_percent_ATK;
    private float total_buff_percent_DEF;
    private float total_buff_percent_DEX;
    private float total_buff_percent_CON;

    /// <summary>
    /// Must equal the number of POS_TYPE values, since each pos is matched against them in the
    /// switch.
    /// </summary>
    private readonly int MAX_CARD_PANEL = 9;	// 꽉 찼을 때 카드 패널에 표시되는 카드의 개수 (버프 계산용)
    /***
        TL TT TR
        ML MM MR
        BL BB BR
    ***/

    // 카드 스탯과 버프 밸류 계산 함수
	// Use this for initialization
	void Start ()
	{
        uiLabel = GetComponent<UILabel>();
        uiLabel.text = CalulateAllCardStat();
	}

    // 카드 스태이터스와 버프 계산 함수
    string CalulateAllCardStat()
    {
        float total_ATK = 0;
        float total_DEF = 0;
        float total_DEX = 0;
        float total_CON = 0;
        float total_HP = 0;

        // Reset here because SetBuffVale only ever adds to these fields.
        total_buff_value_ATK = 0;
        total_buff_value_DEF = 0;
        total_buff_value_DEX = 0;
        total_buff_value_CON = 0;
        total_buff_value_HP = 0;
        total_buff_percent_ATK = 0;
        total_buff_percent_DEF = 0;
        total_buff_percent_DEX = 0;
        total_buff_percent_CON = 0;

        // 실질적인 버프 계산부분 시작	// 만약 카드(링크) 배치창 슬롯에 카드를 다 채운후에 그 이후에서 버프 계산
		// 한 턴에 버프 계산해버림
        for (int pos = 0; pos < MAX_CARD_PANEL; pos++)
        {
            // 카드 구분
            int buffIndex = CCardCombatMenu.GetBuffPanelIdx(CCardCombatMenu.panelType);	// 전투 조합, 버프 조합 구분
            // Each slot may carry its own buff id from the panel data chosen by panelType; 0 means
            // no slot buff.
            int panelBuff = CUserData.Instance.aryBuffPanelData[buffIndex].listPanelBuff[pos];
            // A slot string is "0" when empty; otherwise it contains M for the user's own card or
            // F for a friend card, with the card index as its second '_'-separated part. A string
            // without '_' or with a non-numeric index throws here.
            string panelData = CCardCombatMenu.GetListCardPanel().GetCardStringData(pos);

            if (panelData.Equals("0"))
                continue;
            
            int offset = System.Convert.ToInt32(panelData.Split('_')[1]);

            // Both inner branches add the same base stats; the one taken when panelBuff is
            // non-zero also records the slot's buff.
            if (panelData.Contains("M"))
            {
                // 버프 적용
                if (panelBuff != 0)
                {
                    SetBuffVale(panelBuff);

                    total_ATK += CUserData.Instance.aryCardData[offset].ATK;
                    total_DEF += CUserData.Instance.aryCardData[offset].DEF;
                    total_DEX += CUserData.Instance.aryCardData[offset].DEX;
                    total_CON += CUserData.Instance.aryCardData[offset].CON;
                    total_HP += CUserData.Instance.aryCardData[offset].Hp;
                }
                else
                {
                    total_ATK += CUserData.Instance.aryCardData[offset].ATK;
                    total_DEF += CUserData.Instance.aryCardData[offset].DEF;
                    total_DEX += CUserData.Instance.aryCardData[offset].DEX;
                    total_CON += CUserData.Instance.aryCardData[offset].CON;
                    total_HP += CUserData.Instance.aryCardData[offset].Hp;
                }

            }
            else if (panelData.Contains("F"))
            {
                if (panelBuff != 0)
                {
                    SetBuffVale(panelBuff);

                    total_ATK += CUserData.Instance.aryFriendCardData[offset].ATK;
                    total_DEF += CUserData.Instance.aryFriendCardData[offset].DEF;
                    total_DEX += CUserData.Instance.aryFriendCardData[offset].DEX;
                    total_CON += CUserData.Instance.aryFriendCardData[offset].CON;
                    total_HP += CUserData.Instance.aryFriendCardData[offset].Hp;
                }
                else
                {
                    total_ATK += CUserData.Instance.aryFriendCardData[offset].ATK;
                    total_DEF += CUserData.Instance.aryFriendCardData[offset].DEF;
                    total_DEX += CUserData.Instance.aryFriendCardData[offset].DEX;
                    total_CON += CUserData.Instance.aryFriendCardData[offset].CON;
                    total_HP += CUserData.Instance.aryFriendCardData[offset].Hp;
                }
            }


            // Neighbour buffs: for each card adjacent to pos, diagonals included, the second
            // argument is the direction from that neighbour to pos, written as a grid position.
            // Example for pos TL: the card at TT lies to its right, so its ML (left) buff is used;
            // the card at MM lies below-right, so its TL buff is used. Corners have three
            // neighbours, edges five, the centre eight.
            switch (pos)
            {
                case (int)POS_TYPE.TL:
                    {
                        CalculateCardBuff(POS_TYPE.TT, POS_TYPE.ML);
                        CalculateCardBuff(POS_TYPE.ML, POS_TYPE.TT);
                        CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TL);
                    }
                    break;

                case (int)POS_TYPE.TT:
                    {
                        CalculateCardBuff(POS_TYPE.TL, POS_TYPE.MR);
                        CalculateCardBuff(POS_TYPE.TR, POS_TYPE.ML);
                        CalculateCardBuff(POS_TYPE.ML, POS_TYPE.TR);
                        CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TT);
                        CalculateCardBuff(POS_TYPE.MR, POS_TYPE.TL);
                    }
                    break;

                case (int)POS_TYPE.TR:
                    {
                        CalculateCardBuff(POS_TYPE.TT, POS_TYPE.MR);
                        CalculateCardBuff(POS_TYPE.MM, POS_TYPE.TR);
                        CalculateCardBuff(POS_TYPE.MR, POS_TYPE.TT);
                    }
                    break;

                case (int)POS_TYPE.ML:
                    {
                        CalculateCardBuff(POS_TYPE.TL, POS_TYPE.BB);
                        CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BL);
                        CalculateCardBuff(POS_TYPE.MM, POS_TYPE.ML);
                        CalculateCardBuff(POS_TYPE.BL, POS_TYPE.TT);
                        CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TL);

                    }
                    break;

                case (int)POS_TYPE.MM:
                    {
                        CalculateCardBuff(POS_TYPE.TL, POS_TYPE.BR);
                        CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BB);
                        CalculateCardBuff(POS_TYPE.TR, POS_TYPE.BL);
                        CalculateCardBuff(POS_TYPE.ML, POS_TYPE.MR);
                        CalculateCardBuff(POS_TYPE.MR, POS_TYPE.ML);
                        CalculateCardBuff(POS_TYPE.BL, POS_TYPE.TR);
                        CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TT);
                        CalculateCardBuff(POS_TYPE.BR, POS_TYPE.TL);
                    }
                    break;

                case (int)POS_TYPE.MR:
                    {
                        CalculateCardBuff(POS_TYPE.TT, POS_TYPE.BR);
                        CalculateCardBuff(POS_TYPE.TR, POS_TYPE.BB);
                        CalculateCardBuff(POS_TYPE.MM, POS_TYPE.MR);
                        CalculateCardBuff(POS_TYPE.BB, POS_TYPE.TR);
                        CalculateCardBuff(POS_TYPE.BR, POS_TYPE.TT);
                    }
                    break;

                case (int)POS_TYPE.BL:
                    {
                        CalculateCardBuff(POS_TYPE.ML, POS_TYPE.BB);
                        CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BL);
                        CalculateCardBuff(POS_TYPE.BB, POS_TYPE.ML);
                    }
                    break;

                case (int)POS_TYPE.BB:
                    {
                        CalculateCardBuff(POS_TYPE.ML, POS_TYPE.BR);
                        CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BB);
                        CalculateCardBuff(POS_TYPE.MR, POS_TYPE.BL);
                        CalculateCardBuff(POS_TYPE.BL, POS_TYPE.MR);
                        CalculateCardBuff(POS_TYPE.BR, POS_TYPE.ML);
                    }
                    break;

                case (int)POS_TYPE.BR:
                    {
                        CalculateCardBuff(POS_TYPE.MM, POS_TYPE.BR);
                        CalculateCardBuff(POS_TYPE.MR, POS_TYPE.BB);
                        CalculateCardBuff(POS_TYPE.BB, POS_TYPE.MR);
                    }
                    break;

            }
        }

        // 버프 밸류와 퍼센트 종합

        float finalATK = total_ATK + total_buff_value_ATK + (total_ATK * total_buff_percent_ATK * 0.01f);
        // Each final stat is base + flat buff + base × percent / 100; for example base 200 with
        // flat 30 and 10 percent gives 200 + 30 + 20 = 250. Flat buffs are not scaled by the
        // percent.
        float finalDEF = total_DEF + total_buff_value_DEF + (total_DEF * total_buff_percent_DEF * 0.01f);
        float finalDEX = total_DEX + total_buff_value_DEX + (total_DEX * total_buff_percent_DEX * 0.01f);
        float finalCON = total_CON + total_buff_value_CON + (total_CON * total_buff_percent_CON * 0.01f);
        // HP is derived from CON after buffs, rounded to a whole number, times HP_CON_FACTOR, plus
        // the flat HP total.
        float finalHP = Mathf.RoundToInt(finalCON) * CGlobalvariable.HP_CON_FACTOR + total_buff_value_HP;
        
        // Five lines in ATK, DEF, DEX, CON, HP order, each rounded to the nearest integer and
        // prefixed with an NGUI [RRGGBB] colour tag.
        string final_string 
            = string.Format("[FFE100]{0}\n[2CA6FC]{1}\n[00FF00]{2}\n[FFB308]{3}\n[FF0000]{4}", 
            Mathf.RoundToInt(finalATK), Mathf.RoundToInt(finalDEF), Mathf.RoundToInt(finalDEX), Mathf.RoundToInt(finalCON), Mathf.RoundToInt(finalHP));

        return final_string;
    }

    // 버프 최종 계산식
    void CalculateCardBuff(POS_TYPE panelType, POS_TYPE cardType)
    {
        // panelType names the neighbouring slot to read; cardType is the index into that card's
        // buff list, the direction toward the slot being summed. An empty neighbour or a zero buff
        // id adds nothing.
        int panelPosIndex = (int)panelType;
        int cardPosIndex = (int)cardType;

        int calBuffValue = 0;

        string cardData
            = CCardCombatMenu.GetListCardPanel().GetCardStringData(panelPosIndex);

        if (cardData.Equals("0"))   //카드가 이 포지션에 없으면
            return;

        int offset
            = System.Convert.ToInt32(cardData.Split('_')[1]);

        // A string with neither M nor F leaves calBuffValue at 0, so nothing is applied.
        if (cardData.Contains("M"))
        {
            calBuffValue
                = CUserData.Instance.aryCardData[offset].GetBuffValue(cardPosIndex);
        }
        else if (cardData.Contains("F"))
        {
            calBuffValue
                = CUserData.Instance.aryFriendCardData[offset].GetBuffValue(cardPosIndex);
        }

        if (calBuffValue == 0)  //내 카드 해당 포지션에 버프 ID값이 없으면
            return;

        SetBuffVale(calBuffValue);
    }

    void SetBuffVale(int buffId)
    {
        // The buff id is looked up in CTables.buffTables; the effect value is truncated to an
        // integer before being added.
        int skillType = CTables.buffTables[buffId].Effect_type;
        int buffValue = (int)CTables.buffTables[buffId].Effect_value;
        bool valueType 
            = CTables.buffTables[buffId].Effect_value_type > 0 ? true: false;

        // Any Effect_value_type above 0 feeds the percent totals, 0 or below the flat ones. Only
        // four skill types map to stats: PHY_ATK to ATK, PHY_DEF to DEF, MAG_ATK to DEX, MAG_DEF
        // to CON; any other type is ignored.
        if (valueType) //밸류 타입이 Value(1) 이면
        {
            switch (skillType)
            {
            case (int)CCardData.SkillType.PHY_ATK:
                    {
                        total_buff_percent_ATK += buffValue;
                    }
                    break;
                case (int)CCardData.SkillType.PHY_DEF:
                    {
                        total_buff_percent_DEF += buffValue;
                    }
                    break;
                case (int)CCardData.SkillType.MAG_ATK:
                    {
                        total_buff_percent_DEX += buffValue;
                    }
                    break;
                case (int)CCardData.SkillType.MAG_DEF:
                    {
                        total_buff_percent_CON += buffValue;
                    }
                    break;
                default:
                    {
                        return;
                    }
            }
        }
        else
        {
            // Same mapping as above, but into the flat totals.
            switch (skillType)
            {
                case (int)CCardData.SkillType.PHY_ATK:
                    {
                        total_buff_value_ATK += buffValue;
                    }
                    break;
                case (int)CCardData.SkillType.PHY_DEF:
                    {
                        total_buff_value_DEF += buffValue;
                    }
                    break;
                case (int)CCardData.SkillType.MAG_ATK:
                    {
                        total_buff_value_DEX += buffValue;
                    }
                    break;
                case (int)CCardData.SkillType.MAG_DEF:
                    {
                        total_buff_value_CON += buffValue;
                    }
                    break;

                default:
                    {
                        return;
                    }
            }
        }
    }
}
