/*
 * Shows one row of a mail list and, when the row is clicked, opens the popup that fits the mail.
 * SetMailListData maps a mail's message type to a title, a row label and a tag sprite. It keeps
 * the title in msgTitle for the later click. OnItemClick reads the mail id from the clicked
 * object's parent name and stores it in the shared CMailBoxIcon.selectMsgItemId, then picks a
 * popup by message type. GetChestString reads the mail for that id from CMailBoxIcon.dicMailList,
 * so the id must be set before it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class CMailItem : MonoBehaviour {
	/// <summary>
	/// Update turns this collider back on every frame, so disabling it elsewhere only lasts until
	/// the next Update.
	/// </summary>
	public BoxCollider boxCollider;

	public UISprite MailItemBox;
	public UILabel MailItemLabel;
	public UISprite MailItemTag;

	/// <summary>
	/// Set in OnItemClick from the dictionary entry of the selected mail, not from the data passed
	/// to SetMailListData.
	/// </summary>
	private CMailBoxIcon.MESSAGE_TYPE curMsgType;
	/// <summary>
	/// Shared by GetPvpRewardString and GetChestString, and each clears it first, so a result must
	/// be turned into a string before the other method runs.
	/// </summary>
	StringBuilder builder = new StringBuilder();
	/// <summary>
	/// Holds one entry for each table-item occurrence, duplicates kept. sepItemIndexs keeps each
	/// distinct index once, in first-seen order. For example, indices 7, 3, 7 give [7,3,7] and
	/// [7,3].
	/// </summary>
	List<int>	itemIndexs		= new List<int>();
	List<int>	sepItemIndexs	= new List<int>();	
	/// <summary>
	/// Filled by SetMailListData and used as the popup title in OnItemClick, so SetMailListData
	/// must run before the row is clicked. A message type with no case in the switch leaves it
	/// empty.
	/// </summary>
	private string msgTitle = string.Empty;

	/// <summary>
	/// Each case sets the title, label text and tag sprite. A message type with no case leaves the
	/// label and sprite as they were, but the title is still reset to empty.
	/// </summary>
	public void SetMailListData( CMailData mailData ) {
		CMailBoxIcon.MESSAGE_TYPE msgType = (CMailBoxIcon.MESSAGE_TYPE)mailData.msgType;
		msgTitle = string.Empty;
		MailItemLabel.lineWidth = 250;
		switch ( msgType ) {

		case CMailBoxIcon.MESSAGE_TYPE.RAID_FIND:
			// extendStr must hold at least two comma-separated parts. For "A,B", A fills {0} and B
			// fills {1}. With fewer parts, reading strs[1] throws.
			string[] strs = mailData.extendStr.Split(',');
			msgTitle = string.Format(Localization.instance.Get("mailItem_msg_sboss_find"), strs[0], strs[1]);
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_sboss_find");
			MailItemTag.spriteName = "deco_raid";
			// Only RAID_FIND, RAID_FAIL and NOTICE disable the box. No case turns it back on, so a
			// reused row keeps the state it had before.
			MailItemBox.enabled = false;
			break;

		case CMailBoxIcon.MESSAGE_TYPE.RAID_SUCCESS:
			string[] strs2 = mailData.extendStr.Split(',');
			msgTitle = string.Format(Localization.instance.Get("mailItem_msg_sboss_suc"), strs2[0], strs2[1]);
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_sboss_suc");
			MailItemTag.spriteName = "deco_raid success";
			break;

		case CMailBoxIcon.MESSAGE_TYPE.RAID_FAIL:
			string[] strs3 = mailData.extendStr.Split(',');
			msgTitle = string.Format(Localization.instance.Get("mailItem_msg_sboss_fail"), strs3[0], strs3[1]);
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_sboss_fail");
			MailItemTag.spriteName = "deco_raid fail";
			MailItemBox.enabled = false;
			break;
		case CMailBoxIcon.MESSAGE_TYPE.RAID_FIND_REWARD:
			string[] strs4 = mailData.extendStr.Split(',');
			// Only the second comma-separated field is shown here; the first is ignored.
			msgTitle = string.Format(Localization.instance.Get("mailItem_msg_sboss_find_reward"), strs4[1]);
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_sboss_find_reward");
			MailItemTag.spriteName = "deco_raid success";
			break;

		case CMailBoxIcon.MESSAGE_TYPE.DEAL_BUY:
			msgTitle = Localization.instance.Get("mailItem_msg_deal_buy");
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_deal");
			MailItemTag.spriteName = "deco_dfal";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.DEAL_SELL:
			msgTitle = Localization.instance.Get("mailItem_msg_deal_sel");
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_deal");
			MailItemTag.spriteName = "deco_dfal";
			break;

		case CMailBoxIcon.MESSAGE_TYPE.EVENT_REWARD:
			msgTitle = mailData.extendStr;
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_event");
			MailItemTag.spriteName = "deco_event";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.DAY_REWARD:
			msgTitle = Localization.instance.Get("mailItem_msg_day_reward");
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_day_reward");
			MailItemTag.spriteName = "deco_reward";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.QUEST_REWARD:
			string tempStr = string.Empty;
			// An empty extendStr leaves tempStr empty, so the title starts with a space before the
			// white color tag. Otherwise extendStr is parsed as an int and used as the key into
			// questTable, and the quest name is shown in [FFF067].
			if( !string.IsNullOrEmpty( mailData.extendStr ) ) {
				int count = System.Convert.ToInt32( mailData.extendStr );
				tempStr = string.Format("[FFF067]{0}", CTables.questTable[count].name);
			}
			msgTitle = string.Format("{0} [FFFFFF]{1}", tempStr, Localization.instance.Get("mailItem_msg_quest"));
			MailItemLabel.text = string.Format("{0} [FFFFFF]{1}", tempStr, Localization.instance.Get("mailbox_msg_quest"));
			MailItemTag.spriteName = "deco_qwest";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.MORE_INVEN:
			msgTitle = Localization.instance.Get("mailItem_msg_more_inven");
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_notenough");
			MailItemTag.spriteName = "deco_inventory lack";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.HEAL_REWARD:
			msgTitle = Localization.instance.Get("mailItem_msg_heal");
		    MailItemLabel.text = Localization.instance.Get("mailbox_msg_heal_reward");
            MailItemTag.spriteName = "deco_healing reward";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.SPARING_REWARD:
			// extendStr is shown in parentheses after the localized text.
			msgTitle = string.Format( "{0} ({1})", Localization.instance.Get("mailItem_msg_sparing"), mailData.extendStr);
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_sparing_reward");
			MailItemTag.spriteName = "deco_sparring  reward";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.PVP_RANK_REWARD:
			// extendStr sits between a localized start fragment and a localized end fragment.
			msgTitle = string.Format( "{0}{1}{2}", Localization.instance.Get("mailItem_msg_pvp_ranking"), mailData.extendStr, Localization.instance.Get("mailItem_msg_pvp_ranking_end"));
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_pvp_ranking_reward");
			MailItemTag.spriteName = "deco_pvp ranking reward";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.PVP_CHAMGA_REWARD:
			msgTitle = string.Format( "{0}{1}{2}", Localization.instance.Get("mailItem_msg_pvp_chamga"), mailData.extendStr,  Localization.instance.Get("mailItem_msg_pvp_chamga_end"));
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_pvp_takepard_rewad");
			MailItemTag.spriteName = "deco_pvp participation reward";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.NOTICE:
			msgTitle = mailData.extendStr;
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_notice");
			MailItemTag.spriteName = "deco_notice";
			MailItemBox.enabled = false;
			break;
		case CMailBoxIcon.MESSAGE_TYPE.CARD_COPY_REWARD:
			msgTitle = Localization.instance.Get("mailbox_card_copy_reward");
			MailItemLabel.text = Localization.instance.Get("mailbox_card_copy");
			MailItemTag.spriteName = "deco_copy reward";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.TUTORIAL_REWARD:
			msgTitle = Localization.instance.Get("mailItem_msg_tuto");
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_tuto");
			MailItemTag.spriteName = "deco_tutorialreward";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.RECOMMED_REWARD:
			msgTitle = Localization.instance.Get("mailItem_msg_remmend_reward");
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_remmend_reward");
			MailItemTag.spriteName = "deco_event";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.RECOMMENDED_REWARD:
			// These are exact string compares. Only "5", "10", "15", "20", "25" and "30" pick the
			// sum-reward text, with extendStr filling {0}. Any other value, such as "35" or " 5",
			// gets the plain text.
			if(mailData.extendStr.Equals("5") || mailData.extendStr.Equals("10")  || mailData.extendStr.Equals("15")  
			|| mailData.extendStr.Equals("20")  || mailData.extendStr.Equals("25")  || mailData.extendStr.Equals("30")){
				msgTitle = string.Format(Localization.instance.Get("mailItem_msg_remmend_sum_reward"), mailData.extendStr);
				MailItemLabel.text = Localization.instance.Get("mailbox_msg_remmended_sum_reward");
				MailItemTag.spriteName = "deco_event";
			} else{
			    msgTitle = Localization.instance.Get("mailItem_msg_remmended_reward");
		        MailItemLabel.text = Localization.instance.Get("mailbox_msg_remmended_reward");
            	MailItemTag.spriteName = "deco_event";
			}
			break;
		case CMailBoxIcon.MESSAGE_TYPE.RESERVATION_EVENT:
			msgTitle = Localization.instance.Get("mailItem_msg_reservation_event");
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_reservation_event");
			MailItemTag.spriteName = "deco_event";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.ATTENDANCE_EVENT:
			msgTitle = Localization.instance.Get("mailItem_msg_attendance_event");
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_attendance_event");
			MailItemTag.spriteName = "deco_event";
			break;
		case CMailBoxIcon.MESSAGE_TYPE.SERVER_CHECK_REWARD:
			msgTitle = mailData.extendStr;
			MailItemLabel.text = Localization.instance.Get("mailItem_msg_server_check_reward");
			MailItemTag.spriteName = "deco_reward";
			break;

		case CMailBoxIcon.MESSAGE_TYPE.TREASURE_CHEST:
			msgTitle = mailData.extendStr;
			MailItemLabel.text = Localization.instance.Get("mailItem_msg_gift_box");
			MailItemTag.spriteName = "deco_Gift_Box";
			break;

		case CMailBoxIcon.MESSAGE_TYPE.ROULETTE_REWARD:
			msgTitle = Localization.instance.Get("mailItem_msg_roulette");
			MailItemLabel.text = Localization.instance.Get("mailbox_msg_roulette_reward");
			MailItemTag.spriteName = "deco_Roulette_Reward";
			break;
		}
	}

	/// <summary>
	/// Runs every frame and forces the collider back on.
	/// </summary>
	void Update () {
		if( !boxCollider.enabled ) boxCollider.enabled = true;

	}

	/// <summary>
	/// The parent object's name must be a numeric mail id that exists as a key in dicMailList, or
	/// the parse or the lookup throws.
	/// </summary>
	private void OnItemClick( GameObject go ) {		
		if(CGlobalvariable.isTutorialUser)	{
			CTutorial.isOpenMailItem = true;
		}
		CGlobalvariable.isNonEscape = false;
		CMailBoxIcon.selectMsgItemId = System.Convert.ToUInt64( go.transform.parent.name );
		curMsgType = (CMailBoxIcon.MESSAGE_TYPE)CMailBoxIcon.dicMailList[CMailBoxIcon.selectMsgItemId].msgType;
		
		switch(curMsgType) {
			
		// NOTICE, RAID_FIND and RAID_FAIL show a close popup with no reward text.
		// RAID_FIND_REWARD, RAID_SUCCESS and TREASURE_CHEST use the super-boss popup. Every other
		// type gets the receipt popup. The last two kinds show the reward list from
		// GetChestString.
		case CMailBoxIcon.MESSAGE_TYPE.NOTICE:
			CMailPopup.instance.ShowMailClosePopup(msgTitle, string.Empty);
			break;
		case CMailBoxIcon.MESSAGE_TYPE.RAID_FIND:
		case CMailBoxIcon.MESSAGE_TYPE.RAID_FAIL:
			CMailPopup.instance.ShowMailClosePopup(msgTitle, string.Empty);
			break;
		case CMailBoxIcon.MESSAGE_TYPE.RAID_FIND_REWARD:
		case CMailBoxIcon.MESSAGE_TYPE.RAID_SUCCESS:
		case CMailBoxIcon.MESSAGE_TYPE.TREASURE_CHEST:
			CMailPopup.instance.ShowMailSuperBossPopup(msgTitle, GetChestString());
			break;

		default:
			CMailPopup.instance.ShowMailReceiptClosePopup(msgTitle, GetChestString());
			break;
		}
		
		// Plays after whichever popup was opened.
		CCommonSoundManager.Instance.PlayOneShot("ShowPopup");
	}


	/// <summary>
	/// Takes the first msgItemType entry of the selected mail as the key into pvpRewardTables. It
	/// writes one line for each field above zero, in this order: gold, tear, panel, card, then
	/// items 1 to 3. Every line except item 3 ends in a newline, so when item 3 is absent the
	/// result ends with "\n".
	/// </summary>
	private string GetPvpRewardString() {
		int nIndex = CMailBoxIcon.dicMailList[CMailBoxIcon.selectMsgItemId].msgItemType[0];

		int goldCount = CTables.pvpRewardTables[nIndex].Gold;
		int tearCount = CTables.pvpRewardTables[nIndex].Tear;

		int cardIndex = CTables.pvpRewardTables[nIndex].card_id;
		int panelIndex = CTables.pvpRewardTables[nIndex].Pannel_grade;

		int item1Id = CTables.pvpRewardTables[nIndex].item1_id;
		int item1Count = CTables.pvpRewardTables[nIndex].item1_count;

		int item2Id = CTables.pvpRewardTables[nIndex].item2_id;
		int item2Count = CTables.pvpRewardTables[nIndex].item2_count;

		int item3Id = CTables.pvpRewardTables[nIndex].item3_id;
		int item3Count = CTables.pvpRewardTables[nIndex].item3_count;

		// Empties the shared builder so text from an earlier call does not carry over.
		builder.Remove(0, builder.Length);

		//gold
		if (goldCount > 0) {
			builder.Append("[FFFFFF]");
			builder.Append(goldCount);
			builder.Append(" [FFD339]Gold");
			builder.Append("\n");
		}
		//tear
		if (tearCount > 0) {
			builder.Append("[FFFFFF]");
			builder.Append(tearCount);
			builder.Append(" [41FD00]Tear");
			builder.Append("\n");
		}


		//panel
		if (panelIndex > 0) {
			builder.Append("[FF9600]");
			// The panel grade number comes first in orange, then the localized panel name in pink.
			builder.Append(panelIndex);
			builder.Append("[FF9CFD]");
			builder.Append(Localization.instance.Get("panel_name"));
			builder.Append("\n");
		}
		//card
		if (cardIndex > 0) {
			builder.Append("[00DFFF]");
			builder.Append(CTables.cardtables[cardIndex].Name);
			// The card with ENCHANT_ONLY_CARDID shows only its name. Other cards add a grade
			// abbreviation, and a grade outside the six listed adds nothing.
			if(cardIndex != CCreateInvenCardMag.ENCHANT_ONLY_CARDID) {
				CGlobalvariable.CARD_GRADE grade = (CGlobalvariable.CARD_GRADE) (CTables.cardtables[cardIndex].grade_id);
				switch ( grade ) {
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
			}
			builder.Append("\n");
		}
		//item #1
		if (item1Id > 0) {
			builder.Append("[FFFF00]");
			builder.Append(CTables.itemsTables[item1Id].name);
			builder.Append("[FFFFFF]");
			builder.Append(" X ");
			builder.Append(item1Count);
			builder.Append("\n");
		}
		//item #2
		if (item2Id > 0) {
			builder.Append("[FFFF00]");
			builder.Append(CTables.itemsTables[item2Id].name);
			builder.Append("[FFFFFF]");
			builder.Append(" X ");
			builder.Append(item2Count);
			builder.Append("\n");
		}
		//item #3
		if (item3Id > 0) {
			builder.Append("[FFFF00]");
			builder.Append(CTables.itemsTables[item3Id].name);
			builder.Append("[FFFFFF]");
			builder.Append(" X ");
			builder.Append( item3Count );
		}
		


		return builder.ToString();

	}

	/// <summary>
	/// Walks msgItemType and item side by side by the same index, so item needs at least as many
	/// entries as msgItemType. Card, panel, gold and tear entries are written in mail order, one
	/// line each. Table items are collected and written afterwards as one line per distinct item
	/// with its count.
	/// </summary>
	public string GetChestString() {
		builder.Remove (0, builder.Length);

		itemIndexs.Clear ();
		sepItemIndexs.Clear ();
		for (int i=0; i<CMailBoxIcon.dicMailList[CMailBoxIcon.selectMsgItemId].msgItemType.Count; i++) {
			
			CMailBoxIcon.MAIL_ITEM_TYPE mailItemType = (CMailBoxIcon.MAIL_ITEM_TYPE)CMailBoxIcon.dicMailList[CMailBoxIcon.selectMsgItemId].msgItemType[i];
			string tempStr = CMailBoxIcon.dicMailList[CMailBoxIcon.selectMsgItemId].item[i];
			
			switch(mailItemType) {
			case CMailBoxIcon.MAIL_ITEM_TYPE.CARD_ITEM:
				builder.Append("[00DFFF]");
				// The item string is parsed as the key into cardtables.
				int idx = System.Convert.ToInt32(tempStr);
				builder.Append(CTables.cardtables[idx].Name);
				if(idx != CCreateInvenCardMag.ENCHANT_ONLY_CARDID) {
					CGlobalvariable.CARD_GRADE grade = (CGlobalvariable.CARD_GRADE) (CTables.cardtables[idx].grade_id);
					switch ( grade ) {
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
				}
				break;
				
			case CMailBoxIcon.MAIL_ITEM_TYPE.PANEL_ITEM:
				builder.Append("[FF9600]");
				// The panel value is written as given, without parsing.
				builder.Append(tempStr);
				builder.Append("[FF9CFD]");
				builder.Append(Localization.instance.Get("panel_name"));
				break;
				
			// The gold amount text is written as given, then the word Gold in a gold color.
			case CMailBoxIcon.MAIL_ITEM_TYPE.GOLD_ITEM:
				builder.Append("[FFFFFF]");
				builder.Append(tempStr);
				builder.Append(" [FFD339]Gold");
				break;
				
			case CMailBoxIcon.MAIL_ITEM_TYPE.TEAR_ITEM:
				builder.Append("[FFFFFF]");
				builder.Append(tempStr);
				builder.Append(" [41FD00]Tear");
				break;
				
			// The string is parsed as an itemsTables key. The item is only counted here; its line
			// is written after the loop.
			case CMailBoxIcon.MAIL_ITEM_TYPE.TABLE_ITEM:
				int itemIndex = System.Convert.ToInt32(tempStr);

				itemIndexs.Add(itemIndex);

				if(!sepItemIndexs.Contains(itemIndex))
					sepItemIndexs.Add(itemIndex);

				break;
			}

			// Table items are written later, so they get no newline here. A type with no case
			// still gets a bare newline.
			if (mailItemType != CMailBoxIcon.MAIL_ITEM_TYPE.TABLE_ITEM)
				builder.Append ("\n");
		}

		if (sepItemIndexs.Count > 0) {

			// Sorting does not change the output. Lines follow sepItemIndexs, in first-seen order.
			// For [7,3,7] the lines are the name of item 7 "X 2", then the name of item 3 "X 1".
			itemIndexs.Sort();

			foreach( var index in sepItemIndexs) {

				int itemCnt = 0;
				
				// Counts how many times each distinct index appears by scanning the full list.
				foreach(var item in itemIndexs) {
					if(index == item)
						++itemCnt;
				}
				builder.Append("[FFFF00]");
				builder.Append(CTables.itemsTables[index].name);
				builder.Append("[FFFFFF]");
				builder.Append(" X ");
				builder.Append(itemCnt);
				builder.Append("\n");
			}
		}

		// Every line written above ends in "\n", so dropping the last character removes only the
		// trailing newline. An empty builder is returned as an empty string.
		if (builder.Length > 0)
			builder.Remove (builder.Length - 1, 1);
		return builder.ToString();
	}
}
