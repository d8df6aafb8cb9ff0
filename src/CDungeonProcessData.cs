/// <summary>
/// Holds the state of one dungeon run in a singleton created on first use. This covers per-floor
/// contents keyed by floor index, rewards collected so far, boss rewards, and flags read by the
/// dungeon screens. InitDungeonData clears the run data before a new run and refills HP for the
/// cards on the active panel. GetChestString and GetBossChestString turn a floor's rewards, or the
/// boss's, into NGUI colour-tagged lines for the chest popup, falling back to the localized
/// empty-chest text. The two time helpers return differences in seconds between parsed date
/// strings.
/// </summary>
public class CDungeonProcessData {
    /// <summary>
    /// GOLD_TYPE to POWER_TYPE have values 0 to 3, the same kind codes the give-up reward list
    /// passes to ResultReward.
    /// </summary>
    public enum REWARD_TYPE {
        GOLD_TYPE,
        STAR_TYPE,
        EXP_TYPE,
        POWER_TYPE,
        PANEL_TYPE,
        ITEM_TYPE
    }
    public struct FloorType {
        public int Floor_ID;
        public int Floor_Level;
    }
    public struct PannelType {
        public int panelLevel;
        public CPanelData panelData;
    }

    public System.Collections.Generic.List<int> DungeonProcessList = new System.Collections.Generic.List<int>(50);

    /// <summary>
    /// These two are static, unlike the rest of the state, and InitDungeonData does not reset them.
    /// </summary>
    public static FloorType floorType;
    public static PannelType panelType;

    public System.Collections.Generic.Dictionary<int, CMakeDungeonOBJ> DungeonObjDic = new System.Collections.Generic.Dictionary<int, CMakeDungeonOBJ>(50);
    public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<FloorType>> DungeonFloorTypeDic = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<FloorType>>(50);

    public System.Collections.Generic.Dictionary<int, CFriendData> DungeonContactFriendDic = new System.Collections.Generic.Dictionary<int, CFriendData>(50);

    /// <summary>
    /// This is the starting player x. InitDungeonData resets it to the same value.
    /// </summary>
    public float PlayerPositionX = -221f;
    public bool DungeonEnterSuccess;

    /// <summary>
    /// Keyed by floor index. GetChestString reads DungeonCardDic[index] and DungeonPanelDic[index]
    /// and throws KeyNotFoundException if that floor has no entry.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<CCardData>>
        DungeonCardDic = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<CCardData>>(50);
    public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<PannelType>> DungeonPanelDic
        = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<PannelType>>(50);
	
    /// <summary>
    /// These are per-floor totals indexed by floor. GetChestString reads all four at the same
    /// index, so each list needs an element for every floor it is asked about, or
    /// ArgumentOutOfRangeException is thrown.
    /// </summary>
    public System.Collections.Generic.List<int> DungeonFloorGold = new System.Collections.Generic.List<int>(50);
    public System.Collections.Generic.List<int> DungeonFloorStar = new System.Collections.Generic.List<int>(50);
    public System.Collections.Generic.List<int> DungeonFloorExp = new System.Collections.Generic.List<int>(50);
    public System.Collections.Generic.List<int> DungeonFloorPower = new System.Collections.Generic.List<int>(50);

    public bool isDungeonPlay;
    public bool isQuestCheck;
    public bool isOpenBlackBg = true;
    public int MaxFloorLength;
    public int currFloor;
    public int DungeonRewardGold;
    public int DungeonRewardStar;
    public int DungeonRewardCardEXP;
    public int DungeonRewardPowrer;
    public int DungeonBossCardExp;
    public int DungeonBossPower;
    public int DungeonBossRewardGold;
    public int DungeonBossRewardStar;

    public bool DungeonBossCheck = false;
    public bool isEnterBossCheck = false;
	public bool isContinueBosss = false;
    public bool DungeonSuperBossCheck = false;
    public System.Collections.Generic.List<CCardData> DungeonBossRewardCard = new System.Collections.Generic.List<CCardData>(50);
    public System.Collections.Generic.List<PannelType> DungeonBossRewardPanel = new System.Collections.Generic.List<PannelType>(50);

	public int FloorExpStorage = 0;
	public int FloorPowerStorage = 0;
	public int FloorGoldStorage = 0;
	public int FloorStarStorage = 0;

	public System.Collections.Generic.List<CCardData> DungeonRewardCard = new System.Collections.Generic.List<CCardData>(50);
	public System.Collections.Generic.List<CCardData> FloorCardStorage = new System.Collections.Generic.List<CCardData>(50);
	public System.Collections.Generic.List<PannelType> DungeonRewardPanel = new System.Collections.Generic.List<PannelType>(50);
    public System.Collections.Generic.List<PannelType> FloorPanelStorage = new System.Collections.Generic.List<PannelType>(50);
    public System.Collections.Generic.Dictionary<int, CGenerateCard> BattleCardsDic = new System.Collections.Generic.Dictionary<int, CGenerateCard>(50);
    public bool is_giveUpCheck = false;

    private System.Text.StringBuilder builder = new System.Text.StringBuilder();

    public bool isSuperBoss = false;
    public bool isOnceBGM = false;

    /// <summary>
    /// With the constructor private, Instance is the only way to get an object.
    /// </summary>
    private CDungeonProcessData() { }
    private static CDungeonProcessData instance = null;
    /// <summary>
    /// The object is created on the first read and never replaced. InitDungeonData empties its
    /// contents instead of building a new one.
    /// </summary>
    public static CDungeonProcessData Instance {
        get {
            if (instance == null) {
                instance = new CDungeonProcessData();
                return instance;
            }
            return instance;
        }
    }


    /// <summary>
    /// Writes one line per non-empty boss reward in a fixed order: cards, panels, power,
    /// experience, gold, then stars. A card line is its name plus a grade letter in brackets, and a
    /// panel line is its level digit plus the localized panel name. Cards with cardID 0, panels
    /// with level 0 and zero totals are skipped. For example, one NORMAL card and 100 gold give the
    /// card name with "(N)", then "100 Gold", each on its own line inside colour tags.
    /// </summary>
    public string GetBossChestString() {
        // The builder is shared with GetChestString, so it is cleared first. Strings returned
        // earlier are separate copies and are not affected.
        builder.Remove(0, builder.Length);
        for (int i = 0; i < Instance.DungeonBossRewardCard.Count; i++) {
            if (Instance.DungeonBossRewardCard[i].cardID != 0) {
                builder.Append("[00DFFF]");
                builder.Append(CTables.cardtables[Instance.DungeonBossRewardCard[i].cardID].Name);
                // A grade outside the six listed adds no marker, so the line holds only the name.
                switch ((CGlobalvariable.CARD_GRADE)CTables.cardtables[Instance.DungeonBossRewardCard[i].cardID].grade_id) {
                    case CGlobalvariable.CARD_GRADE.NORMAL: builder.Append("[00DFFF]([FF9600]N[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.SUPER_NORMAL: builder.Append("[00DFFF]([FF9600]SN[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.ELITE: builder.Append("[00DFFF]([FF9600]E[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.SUPER_ELITE: builder.Append("[00DFFF]([FF9600]SE[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.MASTER: builder.Append("[00DFFF]([FF9600]M[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.SUPER_MASTER: builder.Append("[00DFFF]([FF9600]SM[00DFFF])"); break;
                }
                builder.Append("\n");
            }
        }

        for (int i = 0; i < Instance.DungeonBossRewardPanel.Count; i++) {
            if (Instance.DungeonBossRewardPanel[i].panelLevel != 0) {
                builder.Append("[FF9600]");
                // Only levels 1 to 9 write a digit. Any other non-zero level gives a line with the
                // panel name but no number.
                switch (Instance.DungeonBossRewardPanel[i].panelLevel) {
                    case 1: builder.Append("1"); break;
                    case 2: builder.Append("2"); break;
                    case 3: builder.Append("3"); break;
                    case 4: builder.Append("4"); break;
                    case 5: builder.Append("5"); break;
                    case 6: builder.Append("6"); break;
                    case 7: builder.Append("7"); break;
                    case 8: builder.Append("8"); break;
                    case 9: builder.Append("9"); break;
                }
                builder.Append("[FF9CFD]");
                builder.Append(Localization.instance.Get("panel_name"));
                builder.Append("\n");
            }
        }

        if (Instance.DungeonBossPower != 0) {
            builder.Append("[FFC602]");
            builder.Append(Instance.DungeonBossPower);
            builder.Append(" Power");
            builder.Append("\n");
        }

        if (Instance.DungeonBossCardExp != 0) {
            builder.Append("[00E405]");
            builder.Append(Instance.DungeonBossCardExp);
            builder.Append(" Exp");
            builder.Append("\n");
        }

        if (Instance.DungeonBossRewardGold != 0) {
            builder.Append("[FFFFFF]");
            builder.Append(Instance.DungeonBossRewardGold);
            builder.Append(" [FFD339]Gold");
            builder.Append("\n");
        }

        if (Instance.DungeonBossRewardStar != 0) {
            builder.Append("[FFFFFF]");
            builder.Append(Instance.DungeonBossRewardStar);
            builder.Append(" [41FD00]Tear");
            builder.Append("\n");
        }

        // An empty builder means no reward line was written.
        if (builder.ToString().Equals(string.Empty)) builder.Append(Localization.instance.Get("empty_chest"));

        return builder.ToString();
    }
    /// <summary>
    /// Uses the same format as GetBossChestString but reads one floor's data by index. Cards and
    /// panels come from the dictionaries, and the totals come from the per-floor lists in the order
    /// gold, stars, power, experience, which differs from the boss order.
    /// </summary>
    public string GetChestString(int index) {
        builder.Remove(0, builder.Length);
        for (int i = 0; i < Instance.DungeonCardDic[index].Count; i++) {
            if (Instance.DungeonCardDic[index][i].cardID != 0) {
                builder.Append("[00DFFF]");
                builder.Append(CTables.cardtables[Instance.DungeonCardDic[index][i].cardID].Name);
                switch ((CGlobalvariable.CARD_GRADE)CTables.cardtables[Instance.DungeonCardDic[index][i].cardID].grade_id) {
                    case CGlobalvariable.CARD_GRADE.NORMAL: builder.Append("[00DFFF]([FF9600]N[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.SUPER_NORMAL: builder.Append("[00DFFF]([FF9600]SN[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.ELITE: builder.Append("[00DFFF]([FF9600]E[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.SUPER_ELITE: builder.Append("[00DFFF]([FF9600]SE[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.MASTER: builder.Append("[00DFFF]([FF9600]M[00DFFF])"); break;
                    case CGlobalvariable.CARD_GRADE.SUPER_MASTER: builder.Append("[00DFFF]([FF9600]SM[00DFFF])"); break;
                }
                builder.Append("\n");
            }
        }

        for (int i = 0; i < Instance.DungeonPanelDic[index].Count; i++) {
            if (Instance.DungeonPanelDic[index][i].panelLevel != 0) {
                builder.Append("[FF9600]");
                switch (Instance.DungeonPanelDic[index][i].panelLevel) {
                    case 1: builder.Append("1"); break;
                    case 2: builder.Append("2"); break;
                    case 3: builder.Append("3"); break;
                    case 4: builder.Append("4"); break;
                    case 5: builder.Append("5"); break;
                    case 6: builder.Append("6"); break;
                    case 7: builder.Append("7"); break;
                    case 8: builder.Append("8"); break;
                    case 9: builder.Append("9"); break;
                }
                builder.Append("[FF9CFD]");
                builder.Append(Localization.instance.Get("panel_name"));
                builder.Append("\n");
            }
        }

        if (Instance.DungeonFloorGold[index] != 0) {
            builder.Append("[FFFFFF]");
            builder.Append(Instance.DungeonFloorGold[index]);
            builder.Append(" [FFD339]Gold");
            builder.Append("\n");
        }

        if (Instance.DungeonFloorStar[index] != 0) {
            builder.Append("[FFFFFF]");
            builder.Append(Instance.DungeonFloorStar[index]);
            builder.Append(" [41FD00]Tear");
            builder.Append("\n");
        }

        if (Instance.DungeonFloorPower[index] != 0) {
            builder.Append("[FFC602]");
            builder.Append(Instance.DungeonFloorPower[index]);
            builder.Append(" Power");
            builder.Append("\n");
        }

        if (Instance.DungeonFloorExp[index] != 0) {
            builder.Append("[00E405]");
            builder.Append(Instance.DungeonFloorExp[index]);
            builder.Append(" Exp");
            builder.Append("\n");
        }

        if (builder.ToString().Equals(string.Empty)) builder.Append(Localization.instance.Get("empty_chest"));

        return builder.ToString();
    }
    /// <summary>
    /// Resets run data before a new dungeon. It also clears the user's quest items and the global
    /// battle-win flag and sets CProgressDungeon.ObjectIdx to 0. It leaves unchanged isQuestCheck,
    /// isOpenBlackBg, MaxFloorLength, currFloor, isEnterBossCheck, DungeonSuperBossCheck,
    /// is_giveUpCheck, DungeonContactFriendDic, BattleCardsDic and the two static fields.
    /// </summary>
    public void InitDungeonData() {
        CardHPInit();
        // With isOnceBGM false, the next CDungeonBGChange.Start starts ambience and music.
        Instance.isOnceBGM = false;
        CUserData.Instance.QuestItemDic.Clear();
        Instance.DungeonPanelDic.Clear();
        Instance.DungeonCardDic.Clear();
        Instance.DungeonFloorStar.Clear();
        Instance.DungeonFloorGold.Clear();
        Instance.DungeonFloorTypeDic.Clear();
        Instance.DungeonProcessList.Clear();
        Instance.DungeonFloorExp.Clear();
        Instance.DungeonObjDic.Clear();
        Instance.DungeonFloorPower.Clear();
        Instance.DungeonRewardCard.Clear();
        Instance.DungeonRewardPanel.Clear();
        Instance.DungeonRewardGold = 0;
        Instance.DungeonRewardStar = 0;
        Instance.DungeonRewardCardEXP = 0;
        Instance.DungeonRewardPowrer = 0;
        Instance.DungeonBossRewardGold = 0;
        Instance.DungeonBossRewardStar = 0;
        Instance.DungeonBossCardExp = 0;
        Instance.DungeonBossPower = 0;
        Instance.DungeonBossRewardCard.Clear();
        Instance.DungeonBossRewardPanel.Clear();
        Instance.FloorCardStorage.Clear();
        Instance.FloorPanelStorage.Clear();
        Instance.FloorExpStorage = 0;
        Instance.FloorPowerStorage = 0;
        Instance.FloorStarStorage = 0;
        Instance.FloorGoldStorage = 0;
        Instance.isContinueBosss = false;
        CGlobalvariable.isBattleWin = false;
        Instance.DungeonEnterSuccess = false;
        Instance.DungeonBossCheck = false;
        Instance.isDungeonPlay = false;
        Instance.PlayerPositionX = -221;
        Instance.isSuperBoss = false;
        CProgressDungeon.ObjectIdx = 0;
    }

    /// <summary>
    /// Goes through the nine card slots of the active panel, chosen by CCardCombatMenu.panelType,
    /// skips slots holding id 0 and sets each card's Hp to its MaxHp. An id not found among the
    /// user's own cards is set through the friend card data instead.
    /// </summary>
    public void CardHPInit() {
        for (int i = 0; i < 9; i++) {
            if (CUserData.Instance.aryPanelData[(int)CCardCombatMenu.panelType].GetCardData(i) != 0) {
                int cardId = CUserData.Instance.aryPanelData[(int)CCardCombatMenu.panelType].GetCardData(i);
                if (CUserData.Instance.aryCardData.ContainsKey(cardId))
                    CUserData.Instance.aryCardData[cardId].Hp = CUserData.Instance.aryCardData[cardId].MaxHp;
                else
                    CUserData.Instance.aryFriendCardData[cardId].Hp = CUserData.Instance.aryFriendCardData[cardId].MaxHp;
            }
        }
    }

    public int TimeTestExample(string time) {
        // Expects at least six dash-separated fields: year, month, day, hour, minute and second.
        // Fewer fields throw IndexOutOfRangeException. It rebuilds them into a date-time string
        // and returns the whole seconds from now until that moment, which is negative once it has
        // passed. A moment 90 seconds ahead returns 90.
        var temp = time.Split('-');
        var convert = System.String.Format("{0}-{1}-{2} {3}:{4}:{5}", temp[0], temp[1], temp[2], temp[3], temp[4], temp[5]);
        // Now is formatted to whole seconds and parsed back, so the sub-second part is dropped
        // before subtracting.
        var NowTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        var Convert_NowTime = System.Convert.ToDateTime(NowTime);
        var Convert_RemainTime = System.Convert.ToDateTime(convert);
        
        var RemainTime = Convert_RemainTime.Subtract(Convert_NowTime);

        return (int)RemainTime.TotalSeconds;
    }

    /// <summary>
    /// Returns the seconds from ClearTime to NowTime, both parsed with Convert.ToDateTime. The
    /// result is positive when NowTime is later: clear 10:00:00 and now 10:05:30 give 330. The cast
    /// to int drops any fraction.
    /// </summary>
    public int DungeonTimeCalculation(string NowTime, string ClearTime)
    {
        var NewNowTime = System.Convert.ToDateTime(NowTime);
        var NewClearTime = System.Convert.ToDateTime(ClearTime);

        System.TimeSpan ts = NewNowTime.Subtract(NewClearTime);

        return (int)ts.TotalSeconds;
    }

    public void Initialize() { }
}
