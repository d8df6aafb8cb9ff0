/*
 * Loads the XML data tables and hands each row to the matching CTable subclass. XMLPasing fills
 * the path map, then for each XML_TYPE value in numeric order loads the file through
 * GetXMLNodeList, flattens each row's child elements into a shared StringBuilder as name@value@
 * pairs and calls InsertTableData, which creates the row object and passes it that string. Node 0
 * of every file is a version entry recorded in CTables.versiones, so row loops start at 1.
 * XMLTipParsing does the same for the tip table alone.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Text;

public class CLoadTable
{
	//enum and dictionary
	enum XML_TYPE
	{
		/// <summary>
		/// XMLPasing casts 0 to Count-1 to this enum, so values must stay contiguous from 0, and
		/// every value needs a path in combineXml and a case in InsertTableData.
		/// </summary>
		CARD_NORMAL_GACHA_TABLE = 0,
		CARD_GRAD_TABLE,
		CARD_GROWTH_TABLE,
		CARD_INCHANT_TABLE,
		CARD_MIX_TABLE,
		CARD_TABLE,
		USER_GROWTH_TABLE,
		USER_TABLE,
		EFFECT_TABLE,
		SKILL_TABLE,
		BUFF_TYPE,
		CHEST_TYPE,
		MONSTER_TYPE,
		SUPER_BOSS_TYPE,
		DUNGEONFLOOR_TYPE,
		DUNGEON_TYPE,
		ITEM_TABLE,
		DROP_TABLE,
		QUEST_TABLE,
		ALBUM_TABLE,
		PVP_REWARD,
		PRICE_ETC,
	}

	//DB파일 loadZ
	private Dictionary<XML_TYPE, string> combineXml = new Dictionary<XML_TYPE, string>();

	//문자열 합성에 사용
	private StringBuilder builder = new StringBuilder(50);

	//생성자
	public CLoadTable()
	{

	}

	//파일경로 조합
	private void CombineXmlFilePath()
	{
		// Runs once per XMLPasing call; a second call adds the same keys again and Dictionary.Add
		// throws. Insertion order does not matter because lookups use the key.
		combineXml.Add(XML_TYPE.CARD_NORMAL_GACHA_TABLE,	"PacherData/XMLData/CardGachaTable");
		combineXml.Add(XML_TYPE.CARD_GRAD_TABLE,			"PacherData/XMLData/CardGradTable");
		combineXml.Add(XML_TYPE.CARD_GROWTH_TABLE,			"PacherData/XMLData/CardGrowthTable");
		combineXml.Add(XML_TYPE.CARD_INCHANT_TABLE,			"PacherData/XMLData/CardInchantTable");
		combineXml.Add(XML_TYPE.CARD_MIX_TABLE,				"PacherData/XMLData/CardMixTable");
		combineXml.Add(XML_TYPE.CARD_TABLE,					"PacherData/XMLData/CardTable");
		combineXml.Add(XML_TYPE.USER_GROWTH_TABLE,			"PacherData/XMLData/UserGrowthTable");
		combineXml.Add(XML_TYPE.USER_TABLE,					"PacherData/XMLData/UserTable");
		combineXml.Add(XML_TYPE.EFFECT_TABLE,				"PacherData/XMLData/EffectTable");
		combineXml.Add(XML_TYPE.SKILL_TABLE,				"PacherData/XMLData/SkillTable");
		combineXml.Add(XML_TYPE.BUFF_TYPE,					"PacherData/XMLData/BuffTable");
		combineXml.Add(XML_TYPE.CHEST_TYPE,					"PacherData/XMLData/ChestLevelTable");
		combineXml.Add(XML_TYPE.MONSTER_TYPE,				"PacherData/XMLData/MonsterTable");
		combineXml.Add(XML_TYPE.SUPER_BOSS_TYPE,			"PacherData/XMLData/SuperBossTable");
		combineXml.Add(XML_TYPE.DUNGEONFLOOR_TYPE,			"PacherData/XMLData/DungeonFloorTable");
		combineXml.Add(XML_TYPE.DUNGEON_TYPE,				"PacherData/XMLData/DungeonTable");
		combineXml.Add(XML_TYPE.DROP_TABLE,					"PacherData/XMLData/DropTable");
		combineXml.Add(XML_TYPE.QUEST_TABLE,				"PacherData/XMLData/QuestTable");
		combineXml.Add(XML_TYPE.ITEM_TABLE,					"PacherData/XMLData/ItemTable");
		combineXml.Add(XML_TYPE.ALBUM_TABLE,				"PacherData/XMLData/CardAlbumTable");
		combineXml.Add(XML_TYPE.PVP_REWARD,					"PacherData/XMLData/PvPRewardTable");		
		combineXml.Add(XML_TYPE.PRICE_ETC,					"PacherData/XMLData/PriceEtcTable");
	}

	//db데이터 넣기
	private void InsertTableData(XML_TYPE xmlType)
	{
		// A fresh object is made per row, and its data is whatever the builder holds, so callers
		// must fill the builder first.
		CTable table = null;
		switch (xmlType)
		{
			case XML_TYPE.CARD_NORMAL_GACHA_TABLE:
				table = new CCardNormalGachaTable();
				break;
			case XML_TYPE.CARD_GRAD_TABLE:
				table = new CCardGradTable();
				break;
			case XML_TYPE.CARD_GROWTH_TABLE:
				table = new CCardGrowthTable();
				break;
			case XML_TYPE.CARD_INCHANT_TABLE:
				table = new CCardInchantTable();
				break;
			case XML_TYPE.CARD_MIX_TABLE:
				table = new CCardMixTable();
				break;
			case XML_TYPE.CARD_TABLE:
				table = new CCardTable();
				break;
			case XML_TYPE.USER_GROWTH_TABLE:
				table = new CUserGrowthTable();
				break;
			case XML_TYPE.USER_TABLE:
				table = new CUserTable();
				break;
			case XML_TYPE.EFFECT_TABLE:
				table = new CEffectTable();
				break;
			case XML_TYPE.SKILL_TABLE:
				table = new CSkillTable();
				break;
			case XML_TYPE.BUFF_TYPE:
				table = new CBuffTable();
				break;
			case XML_TYPE.CHEST_TYPE:
				table = new CChestLevelTable();
				break;
			case XML_TYPE.MONSTER_TYPE:
				table = new CMonsterTable();
				break;
			case XML_TYPE.SUPER_BOSS_TYPE:
				table = new CSuperBossTable();
				break;
			case XML_TYPE.DUNGEONFLOOR_TYPE:
				table = new CDungeonFloorTable();
				break;
			case XML_TYPE.DUNGEON_TYPE:
				table = new CDungeonTable();
				break;
			case XML_TYPE.DROP_TABLE:
				table = new CDropTable();
				break;
			case XML_TYPE.QUEST_TABLE:
				table = new CQuestTable();
				break;
			case XML_TYPE.ITEM_TABLE:
				table = new CItemTable();
				break;
			case XML_TYPE.ALBUM_TABLE:
				table = new CCardAlbumTable();
				break;
			case XML_TYPE.PVP_REWARD:
				table = new CPVPReward();
				break;
			case XML_TYPE.PRICE_ETC:
				table = new CPriceEtcTable();
				break;
		}

		if (table != null)
		{
			table.InsertTableData(builder.ToString());
			table = null;
		}
		else
		{
			// Only reached for an XML_TYPE value without a case; that row is logged and skipped.
			CLogger.ConsoleOut(xmlType, "non-existence of class");
		}
		
	}

	public void XMLTipParsing()
	{
		XmlNodeList xmlNodeList = GetXMLNodeList("PreXMLData/XMLData/TipTable");

		// Index 0 is the version node GetXMLNodeList already recorded, so rows begin at 1; a file
		// with only that node inserts nothing.
		for (int i = 1; i < xmlNodeList.Count; i++)
		{
			//해당 테이블 데이터 얻기
			XmlNodeList childNodes = xmlNodeList[i].ChildNodes;

			// Clears the shared builder so each row's string holds only its own columns.
			builder.Remove(0, builder.Length);
			foreach (XmlNode childNode in childNodes)
			{
				// Example: a row with <id>3</id><Comment>Hi</Comment> yields "id@3@Comment@Hi@",
				// with a separator after the last value too.
				builder.Append(childNode.Name);
				builder.Append("@");
				builder.Append(childNode.InnerText);
				builder.Append("@");
			}
			CTable cTable = new CTipTable();
			if (cTable != null)
			{
				cTable.InsertTableData(builder.ToString());
				cTable = null;
			}
		}
	}

	//xml경로를 가지고 파싱하기
	public void XMLPasing()
	{
		CombineXmlFilePath();

		// Tables load in enum order, not insertion order; every value from 0 to Count-1 must have
		// a path, or the indexer throws KeyNotFoundException.
		for (int i = 0; i < combineXml.Count; i++)
		{
			XML_TYPE xmlType = (XML_TYPE)i;
	
			XmlNodeList xmlNodeList = GetXMLNodeList(combineXml[xmlType]);

			for (int j = 1; j < xmlNodeList.Count; j++)
			{
				//해당 테이블 데이터 얻기
				XmlNodeList childNodes = xmlNodeList[j].ChildNodes;

				builder.Remove(0, builder.Length);
				foreach (XmlNode childNode in childNodes)
				{
					builder.Append(childNode.Name);
					builder.Append("@");
					builder.Append(childNode.InnerText);
					builder.Append("@");
				}
				// Called once per row, right after the builder holds that row, because the next
				// iteration clears it.
				InsertTableData(xmlType);
			}
		}
	}

	//xml파일의 노드리스트 가져오기
	private XmlNodeList GetXMLNodeList(string path)
	{
		// If the resource is missing or not a TextAsset, the as cast yields null and reading text
		// throws.
		TextAsset xmlFile = CResLoader.Instance.ResourcesLoad(path, CResLoader.RES_LOAD_TYPE.XMLDATA) as TextAsset;

		XmlDocument xmlDoc = new XmlDocument();

		xmlDoc.LoadXml(xmlFile.text);
		
		XmlNode rootNode = xmlDoc.DocumentElement;
		XmlNodeList xmlNodeList = rootNode.ChildNodes;

		// 버전 등록 
		string[] filenames = path.Split('/');
			
		// The version is keyed by the last path segment, so "PacherData/XMLData/CardTable" becomes
		// "CardTable"; loading the same file twice makes this Add throw.
		CTables.versiones.Add(filenames[filenames.Length-1], xmlNodeList[0].InnerText);
        
		
		return xmlNodeList;
	}
}
