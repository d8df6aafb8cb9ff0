/*
 * Holds every parsed table as static dictionaries shared by the whole program, plus the version
 * string of each loaded XML file. Row classes add themselves here from their InsertTableData and
 * CLoadTable writes versiones, so the collections are empty until parsing runs and then keep their
 * entries until the process ends unless something clears them. Because entries are added with
 * Dictionary.Add, parsing the same data twice throws on the first repeated key.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTables : MonoBehaviour
{
	//버전
	public static Dictionary<string, string>		versiones = new Dictionary<string, string>();

	//테이블 리스트
	public static Dictionary<int, CCardNormalGachaTable> cardNormalGachaTables = new Dictionary<int, CCardNormalGachaTable>();
	/// <summary>
	/// cardtables, cardInchantTables, cardMixtables, monsTertables, superBossTables, itemsTables
	/// and tipTables are keyed by each row's id, cardGrowthTables by level and userGrowthtables by
	/// Lv.
	/// </summary>
	public static Dictionary<int, CCardGradTable> cardGradTables = new Dictionary<int, CCardGradTable>();
	public static Dictionary<int, CCardGrowthTable> cardGrowthTables = new Dictionary<int, CCardGrowthTable>();
	public static Dictionary<int, CCardInchantTable> cardInchantTables = new Dictionary<int, CCardInchantTable>();
	public static Dictionary<int, CCardMixTable> cardMixtables = new Dictionary<int, CCardMixTable>();
	public static Dictionary<int, CCardTable> cardtables = new Dictionary<int, CCardTable>();
	public static Dictionary<int, CUserGrowthTable> userGrowthtables = new Dictionary<int, CUserGrowthTable>();
	/// <summary>
	/// Every user row is added under the fixed key "usertable", so this dictionary holds at most
	/// one entry.
	/// </summary>
	public static Dictionary<string, CUserTable> usertables = new Dictionary<string, CUserTable>();
	public static Dictionary<int, CMonsterTable> monsTertables = new Dictionary<int, CMonsterTable>();
	public static Dictionary<int, CSuperBossTable> superBossTables = new Dictionary<int, CSuperBossTable>();
	public static Dictionary<int, CEffectTable> effectTables = new Dictionary<int, CEffectTable>();
	public static Dictionary<int, CSkillTable> skillTables = new Dictionary<int, CSkillTable>();
	public static Dictionary<int, CBuffTable> buffTables = new Dictionary<int, CBuffTable>();
	public static Dictionary<int, CChestLevelTable> chestLevelTables = new Dictionary<int, CChestLevelTable>();
	public static Dictionary<int, CDungeonFloorTable> dungeonFloorTable = new Dictionary<int, CDungeonFloorTable>();
	public static Dictionary<int, CDungeonTable> dungeonTable = new Dictionary<int, CDungeonTable>();
	public static Dictionary<int, CDropTable> dropTable = new Dictionary<int, CDropTable>();
	public static Dictionary<int, CQuestTable> questTable = new Dictionary<int, CQuestTable>();
	public static Dictionary<int, CItemTable> itemsTables = new Dictionary<int, CItemTable>();
	public static Dictionary<int, CCardAlbumTable> cardAlbumTables = new Dictionary<int, CCardAlbumTable>();
	public static Dictionary<int, CTipTable> tipTables = new Dictionary<int, CTipTable>();
	public static Dictionary<int, CPVPReward> pvpRewardTables = new Dictionary<int, CPVPReward>();
	/// <summary>
	/// Keyed by the row's name column rather than an id.
	/// </summary>
	public static Dictionary<string, CPriceEtcTable> priceEtcTable = new Dictionary<string, CPriceEtcTable>();
}
