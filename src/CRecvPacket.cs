/*
 * Parses the server's text replies for continuing and leaving a dungeon, writing the results into
 * the CDungeonProcessData and CUserData singletons and starting asset-bundle loads. Each reply in
 * recvText is split on '&' into sections whose first is a numeric result code. Inside a section
 * '@' separates floors, '#' separates entries and '^' separates fields. DungeonContinueFloor
 * clears the per-run collections, fills them from either a boss layout or a per-floor layout, and
 * for result 0 passes its counts to RecvDungeunEnterProcess, which sets dungeunMaxCard and starts
 * one loader coroutine per asset. DungeonLeaveProcess resets dungeon data and returns to MenuScene
 * on success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Definitions;

public partial class CRecvPacket : MonoBehaviour
{
    /// <summary>
    /// Result 0 with section 3 equal to "B" and result 403 both take the boss layout, result 0
    /// otherwise takes the per-floor layout, and any other code goes to ErrorProcess. parseIdx is
    /// one cursor shared by every record loop, so it must be reset to 0 after each record because
    /// every record's fields are read from index 0.
    /// </summary>
    private void DungeonContinueFloor()
    {
        // Every section index below refers to this array, so a reply with fewer sections than its
        // path reads throws IndexOutOfRangeException.
        var split = recvText.Split('&');
        // The result code picks the layout: 0 is a normal reply, 403 a boss-only reply, anything
        // else an error code.
        var recv = Convert.ToInt32(split[0]);
        var parseIdx = 0;
        // Counts reward cards with a non-zero cardID across all floors; it becomes the card-asset
        // part of dungeunMaxCard.
        var itemMaxCnt = 0;
        // Counts contact friends whose leader card id is non-zero.
        var contactMaxCnt = 0;

        // Everything is cleared before parsing, on every result code including errors, because the
        // dictionaries are filled with Add keyed by floor index and a second reply would otherwise
        // throw on duplicate keys; it also keeps floors from an earlier reply out of the counts.
        CDungeonProcessData.Instance.DungeonPanelDic.Clear();
        CDungeonProcessData.Instance.DungeonCardDic.Clear();
        CDungeonProcessData.Instance.DungeonFloorStar.Clear();
        CDungeonProcessData.Instance.DungeonFloorGold.Clear();
        CDungeonProcessData.Instance.DungeonFloorTypeDic.Clear();
        CDungeonProcessData.Instance.DungeonProcessList.Clear();
        CDungeonProcessData.Instance.DungeonFloorExp.Clear();
        CDungeonProcessData.Instance.DungeonFloorPower.Clear();
        CDungeonProcessData.Instance.DungeonContactFriendDic.Clear();
        CDungeonProcessData.Instance.DungeonBossRewardCard.Clear();
        CDungeonProcessData.Instance.DungeonBossRewardPanel.Clear();

        if (recv == 0) {
            // Section 3 equal to "B" selects the boss layout; on the per-floor layout the same
            // section holds the '^' progress list instead.
            if (split[3] == "B") {
                CDungeonProcessData.Instance.DungeonBossCheck = false;
                // Section 1 is the user's star count and is written to both star and preStar.
                var tmpStar = CUserData.Instance.star = CUserData.Instance.preStar = Convert.ToInt32(split[1]);

                // The super-boss flag is fixed to "N" on this path, so DungeonSuperBossCheck ends
                // up false here; the 403 reply reads the flag from section 2 instead.
                var tmpBossCheck = "N";
                // DungeonBossCheck is set true right before the test below, so the boss block
                // always runs on this path.
                CDungeonProcessData.Instance.DungeonBossCheck = true;

                if (tmpBossCheck == "Y") {
                    CDungeonProcessData.Instance.DungeonSuperBossCheck = true;
                } else {
                    CDungeonProcessData.Instance.DungeonSuperBossCheck = false;
                }

                if (CDungeonProcessData.Instance.DungeonBossCheck) {
                    // 경험치 / 전투력 
                    var _floorExpPower = split[5].Split('^');
                    // Section 5 is "exp^power" for the boss, e.g. "120^3400" gives
                    // DungeonBossCardExp 120 and DungeonBossPower 3400.
                    CDungeonProcessData.Instance.DungeonBossCardExp = Convert.ToInt32(_floorExpPower[parseIdx++]);
                    CDungeonProcessData.Instance.DungeonBossPower = Convert.ToInt32(_floorExpPower[parseIdx++]);

                    // Reset so the card records below start reading at field 0.
                    parseIdx = 0;

                    // 골드
                    var floorGoldArray = split[6].Split('#');
                    // Section 6 holds '#'-separated gold amounts summed into one reward, e.g.
                    // "100#250" gives 350; an empty section splits to a single empty string, which
                    // Convert.ToInt32 rejects with FormatException.
                    var gold = 0;
                    for (var j = 0; j < floorGoldArray.Length; ++j) {
                        gold += Convert.ToInt32(floorGoldArray [j]);
                    }
                    CDungeonProcessData.Instance.DungeonBossRewardGold = gold;
                
                    // 별
                    var bossStarSplit = split[7].Split('#');
                    // Section 7 is summed the same way into the boss star reward.
                    var star = 0;
                    for (var j = 0; j < bossStarSplit.Length; ++j) {
                        star += Convert.ToInt32(bossStarSplit[j]);
                    }
                    CDungeonProcessData.Instance.DungeonBossRewardStar = star;
                
                    // 카드
                    var bossCardSplit = split[8].Split('#');
                    // Each '#' entry of section 8 is one reward card of 18 '^' fields in fixed
                    // order: atk, id, hp, level, exp, atk1, atk2, matk1, matk2, def1, def2, mdef1,
                    // mdef2, speed, critical, inchant, starGrade, starGradeExp.
                    for (var i = 0; i < bossCardSplit.Length; ++i) {
                        var cardDatas = bossCardSplit[i].Split('^');
                        // These values are not carried in the reply and are the same for every
                        // reward card: user number 0, type 1, and boss, awaken and friend flags 0.
                        var cardUserNo = 0;
                        var cardType = 1;
                        var cardBossCheck = 0;
                        var cardAwakenCheck = 0;
                        var cardFriendCheck = 0;

                        var cardAtk = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardID = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardHp = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardLv = Convert.ToInt32(cardDatas[parseIdx++]);
                        // The reply carries only one level, so max level is taken equal to it.
                        var cardMaxLv = cardLv;
                        var cardExp = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardAtk1 = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardAtk2 = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardMatk1 = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardMatk2 = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardDef1 = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardDef2 = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardMdef1 = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardMdef2 = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardSpeed = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardCritical = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardInchant = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardStarGrade = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardStarGradeExp = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardStarGrading = false;

                        var cardData = new CCardData(cardUserNo, cardID, cardAtk, cardFriendCheck, cardDef1, 
                                                     cardDef2, cardMdef1, cardMdef2, cardSpeed, cardCritical, 
                                                     cardInchant, cardStarGrade, cardStarGradeExp, cardAtk1, cardAtk2, 
                                                     cardMatk1, cardMatk2, cardType, cardHp, cardBossCheck, 
                                                     cardAwakenCheck, cardExp, cardMaxLv, cardLv, 0, cardStarGrading, false);
                        
                        // Cards with cardID 0 are still stored, keeping list positions in reply
                        // order, but only non-zero ids count toward itemMaxCnt and get an asset
                        // load.
                        CDungeonProcessData.Instance.DungeonBossRewardCard.Add(cardData);
                        if (cardID != 0) {
                            itemMaxCnt++;
                        }
                        // Reset per record; the reads above assume the cursor starts at 0.
                        parseIdx = 0;
                    }
    
                    // 패널
                    var bossPanelSplit = split[9].Split('#');
                    // Each '#' entry of section 9 is one reward panel of 10 '^' fields: panel
                    // level, floor level, then atk1, atk2, matk1, matk2, def1, def2, mdef1, mdef2;
                    // only the panel level sits on PannelType directly, the other nine go into
                    // CPanelData.
                    for (var c = 0; c < bossPanelSplit.Length; ++c) {
                        var panelDatas = bossPanelSplit[c].Split('^');
                        var panelType = new CDungeonProcessData.PannelType();
                        panelType.panelLevel = Convert.ToInt32(panelDatas[parseIdx++]);
                        
                        var floorLevel = Convert.ToInt32(panelDatas[parseIdx++]);
                        var panelAtk1 = Convert.ToInt32(panelDatas[parseIdx++]);
                        var panelAtk2 = Convert.ToInt32(panelDatas[parseIdx++]);
                        var panelMAtk1 = Convert.ToInt32(panelDatas[parseIdx++]);
                        var panelMAtk2 = Convert.ToInt32(panelDatas[parseIdx++]);
                        var panelDef1 = Convert.ToInt32(panelDatas[parseIdx++]);
                        var panelDef2 = Convert.ToInt32(panelDatas[parseIdx++]);
                        var panelMDef1 = Convert.ToInt32(panelDatas[parseIdx++]);
                        var panelMDef2 = Convert.ToInt32(panelDatas[parseIdx++]);

                        var panelData = new CPanelData(floorLevel, panelAtk1, panelAtk2, panelMAtk1,
                                                       panelMAtk2, panelDef1, panelDef2, panelMDef1, panelMDef2);
                                
                        panelType.panelData = panelData;
                        CDungeonProcessData.Instance.DungeonBossRewardPanel.Add(panelType);
                        parseIdx = 0;
                    }
                    
                    // Set to the number of card loads about to start; for result 0,
                    // RecvDungeunEnterProcess later replaces it with a total that also counts
                    // monster assets.
                    dungeunMaxCard = itemMaxCnt;
                    // Bundles load only in release builds with at least one non-zero card;
                    // otherwise no load starts and isSendClearDungeun is set false here instead.
                    if (CGlobalvariable.isReleaseVersion && dungeunMaxCard > 0) {
                        if (itemMaxCnt > 0) {
                            foreach (var boss in CDungeonProcessData.Instance.DungeonBossRewardCard) {
                                if (boss.cardID != 0) {
                                    // One coroutine per non-zero card, passing Inchant together
                                    // with the id.
                                    StartCoroutine(LoadCardAssetBundle(boss.Inchant, boss.cardID));
                                }
                            }
                        }
                    } else {
                        // release 오류 방지.
                        CProgressDungeon.isSendClearDungeun = false;
                    }
                                
                }
            } else {
                // Per-floor layout: sections 1 to 10 are star, "max^current" floor, progress
                // flags, floor monsters, exp/power, gold, stars, cards, panels and contact
                // friends, with sections 4 to 9 split per floor on '@'.
                CDungeonProcessData.Instance.DungeonBossCheck = false;

                var tmpStarAr = split[1];
                var tmpStar = CUserData.Instance.preStar = CUserData.Instance.star = Convert.ToInt32(tmpStarAr);

                var floorMaxSplit = split[2].Split('^');
                // e.g. "10^3" gives MaxFloorLength 10 and currFloor 3.
                CDungeonProcessData.Instance.MaxFloorLength = Convert.ToInt32(floorMaxSplit[0]);
                CDungeonProcessData.Instance.currFloor = Convert.ToInt32(floorMaxSplit[1]);

                // A '^' list of integers indexed by floor; a value of 1 marks a floor whose
                // monster assets are queued below.
                var monsterCompleteSplit = split[3].Split('^');
                for(var i = 0; i < monsterCompleteSplit.Length; i++){
                    CDungeonProcessData.Instance.DungeonProcessList.Add(Convert.ToInt32(monsterCompleteSplit[i]));
                }

                var floorExpPowerSplit = split[4].Split('@');
                // assetMonsterIds is cleared only on this path; the boss path and the 403 reply
                // keep whatever ids it already holds.
                assetMonsterIds.Clear();

                // Floor i of section 4 becomes DungeonFloorTypeDic[i], so keys run 0..n-1 in reply
                // order.
                for (var i = 0; i < floorExpPowerSplit.Length; i++) {
                    var parseList = new List<CDungeonProcessData.FloorType>(50);
                    // Each '#' entry is "id^level", e.g. "2001^5" gives Floor_ID 2001 and
                    // Floor_Level 5.
                    var floorIDLevelSplit = floorExpPowerSplit[i].Split('#');

                    for (var j = 0; j < floorIDLevelSplit.Length; j++) {
                        var floor = new CDungeonProcessData.FloorType();
                        var splitIDLevel = floorIDLevelSplit[j].Split('^');
                        floor.Floor_ID = Convert.ToInt32(splitIDLevel[parseIdx++]);
                        floor.Floor_Level = Convert.ToInt32(splitIDLevel[parseIdx++]);

                        parseList.Add(floor);
                        parseIdx = 0;

                        // 에샛추가
                        if (CDungeonProcessData.Instance.DungeonProcessList.Count > 0 &&
                            CDungeonProcessData.Instance.DungeonProcessList[i] == 1) {
                            // Monster ids of floors whose progress flag is 1 are queued once each;
                            // when DungeonProcessList is non-empty it must have an entry for every
                            // floor of section 4, or indexing with i throws
                            // ArgumentOutOfRangeException.
                            if (!assetMonsterIds.Contains(floor.Floor_ID)) {
                                assetMonsterIds.Add(floor.Floor_ID);
                            }
                        }
                    }
                    CDungeonProcessData.Instance.DungeonFloorTypeDic.Add(i, parseList);
                }

                // Section 5 gives per-floor '#' entries of "exp^power" summed per floor, e.g.
                // "10^5#20^7@3^1" gives exp [30, 3] and power [12, 1].
                var expPowerSplit = split[5].Split('@');

                var expSum = 0;
                var powerSum = 0;

                for (var i = 0; i < expPowerSplit.Length; i++) {
                    var totalExpPowerSplit = expPowerSplit[i].Split('#');

                    for (var j = 0; j < totalExpPowerSplit.Length; j++) {
                        var expPowerSplitAr = totalExpPowerSplit[j].Split('^');

                        expSum += Convert.ToInt32(expPowerSplitAr[parseIdx++]);
                        powerSum += Convert.ToInt32(expPowerSplitAr[parseIdx++]);
                        parseIdx = 0;
                    }
                    CDungeonProcessData.Instance.DungeonFloorExp.Add(expSum);
                    CDungeonProcessData.Instance.DungeonFloorPower.Add(powerSum);

                    // Sums restart per floor so each list entry holds only its own floor's total.
                    expSum = 0;
                    powerSum = 0;
                }      

                // Section 6 gives per-floor gold summed per floor, e.g. "100#50@70" gives [150,
                // 70].
                var floorGoldSplit = split[6].Split('@');

                for (var i = 0; i < floorGoldSplit.Length; i++) {
                    var floorGoldSplitAr = floorGoldSplit[i].Split('#');

                    var goldSum = 0;
                    for (var j = 0; j < floorGoldSplitAr.Length; j++) {
                        goldSum += Convert.ToInt32(floorGoldSplitAr[j]);
                    }

                    CDungeonProcessData.Instance.DungeonFloorGold.Add(goldSum);
                }

                // Section 7 gives per-floor stars, summed the same way into DungeonFloorStar.
                var starSplit = split[7].Split('@');

                for (var i = 0; i < starSplit.Length; i++) {
                    var starSplitAr = starSplit[i].Split('#');
                    
                    var starSum = 0;
                    for(var j = 0; j < starSplitAr.Length; j++) {
                        starSum += Convert.ToInt32(starSplitAr[j]);
                    }

                    CDungeonProcessData.Instance.DungeonFloorStar.Add(starSum);
                }

                // Section 8 gives per-floor reward cards in the same 18-field layout as the boss
                // reward cards, stored as DungeonCardDic[i].
                var cardTypeSplit = split[8].Split('@');

                for(int i = 0; i < cardTypeSplit.Length; ++i) {
                    var parseList = new List<CCardData>(50);
                    var cardTypeCardSplit = cardTypeSplit[i].Split('#');

                    for (var j = 0; j < cardTypeCardSplit.Length; ++j) {
                        var cardDatas = cardTypeCardSplit[j].Split('^');
                        var cardUserNo = 0;
                        var cardType = 1;
                        var cardBossCheck = 0;
                        var cardAwakenCheck = 0;
                        var cardFriendCheck = 0;

                        var cardAtk = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardID = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardHp = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardLv = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardMaxLv = cardLv;
                        var cardExp = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardAtk1 = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardAtk2 = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardMatk1 = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardMatk2 = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardDef1 = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardDef2 = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardMdef1 = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardMdef2 = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardSpeed = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardCritical = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardInchant = Convert.ToInt32(cardDatas[parseIdx++]);

                        var cardStarGrade = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardStarGradeExp = Convert.ToInt32(cardDatas[parseIdx++]);
                        var cardStarGrading = false;

                        var cardData = new CCardData(cardUserNo, cardID, cardAtk, cardFriendCheck, cardDef1, 
                                                     cardDef2, cardMdef1, cardMdef2, cardSpeed, cardCritical, 
                                                     cardInchant, cardStarGrade, cardStarGradeExp, cardAtk1, cardAtk2, 
                                                     cardMatk1, cardMatk2, cardType, cardHp, cardBossCheck, 
                                                     cardAwakenCheck, cardExp, cardMaxLv, cardLv, 0, cardStarGrading, false);

                        parseList.Add(cardData);
                        // itemMaxCnt keeps counting across all floors, so it equals the non-zero
                        // cards in every DungeonCardDic list together, which is exactly how many
                        // card loads RecvDungeunEnterProcess starts.
                        if (cardID != 0) {
                            itemMaxCnt++;
                        }
                        parseIdx = 0;
                    }
                    CDungeonProcessData.Instance.DungeonCardDic.Add(i, parseList);
                }

                // Section 9 gives per-floor panels in the same 10-field layout as the boss panels,
                // stored as DungeonPanelDic[i].
                var dungeonPanelSplit = split[9].Split('@');

                for (var i = 0; i < dungeonPanelSplit.Length; i++) {
                    var parseList = new List<CDungeonProcessData.PannelType>(50);
                    var dungeonFloorSplit = dungeonPanelSplit[i].Split('#');

                    for (var j = 0; j < dungeonFloorSplit.Length; j++) {
                        var dungeonPanelSplitAr = dungeonFloorSplit[j].Split('^');
                        var panelType = new CDungeonProcessData.PannelType();

                        panelType.panelLevel = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);
                        var floorLevel = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);
                        var panelAtk1 = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);
                        var panelAtk2 = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);
                        var panelMAtk1 = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);
                        var panelMAtk2 = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);
                        var panelDef1 = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);
                        var panelDef2 = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);
                        var panelMDef1 = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);
                        var panelMDef2 = Convert.ToInt32(dungeonPanelSplitAr[parseIdx++]);

                        var panelData = new CPanelData(floorLevel, panelAtk1, panelAtk2, panelMAtk1,
                                                       panelMAtk2, panelDef1, panelDef2, panelMDef1, panelMDef2);
                                
                        panelType.panelData = panelData;
                        parseList.Add(panelType);
                        parseIdx = 0;
                    }
                    CDungeonProcessData.Instance.DungeonPanelDic.Add(i, parseList);
                }

                // Section 10 has one '@' entry per contact friend, not per floor, each of 24 '^'
                // fields: userNo, userName, level, guildName, then card id, card userNo, atk,
                // friendCheck, def1, def2, mdef1, mdef2, speed, critical, inchant, starGrade,
                // starGradeExp, atk1, atk2, matk1, matk2, level, bossCheck, maxLevel.
                var friendDungeonSplit = split[10].Split('@');

                for (var i = 0; i < friendDungeonSplit.Length; i++) {
                    var rankingDungeonSplit = friendDungeonSplit[i].Split('^');
                    
                    // userNo and guildName stay strings, unlike the card's user number, which is
                    // parsed to an int.
                    var userNo = rankingDungeonSplit[parseIdx++];
                    var userName = rankingDungeonSplit[parseIdx++];
                    var userlevel = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    var guildName = rankingDungeonSplit[parseIdx++];

                    var cardID = 0;
                    var cardUserNo = 0;
                    var cardAtk = 0;
                    var cardFriendCheck = 0;
                    var cardDef1 = 0;
                    var cardDef2 = 0;
                    var cardMdef1 = 0;
                    var cardMdef2 = 0;
                    var cardSpeed = 0;
                    var cardCritical = 0;
                    var cardInchant = 0;
                    var cardStarGrade = 0;
                    var cardStarGradeExp = 0;
                    var cardAtk1 = 0;
                    var cardAtk2 = 0;
                    var cardMatk1 = 0;
                    var cardMatk2 = 0;
                    var cardLv = 0;
                    var cardBossCheck = 0;
                    var cardMaxLv = 0;

                    cardID = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardUserNo = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardAtk = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardFriendCheck = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardDef1 = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardDef2 = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardMdef1 = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardMdef2 = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardSpeed = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardCritical = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardInchant = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardStarGrade = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardStarGradeExp = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardAtk1 = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardAtk2 = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardMatk1 = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardMatk2 = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardLv = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardBossCheck = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);
                    cardMaxLv = Convert.ToInt32(rankingDungeonSplit[parseIdx++]);

                    var friendCard = new CCardData(cardUserNo, cardID, cardAtk, cardFriendCheck, cardDef1, 
                                                   cardDef2, cardMdef1, cardMdef2, cardSpeed, cardCritical, 
                                                   cardInchant, cardStarGrade, cardStarGradeExp, cardAtk1, cardAtk2, 
                                                   cardMatk1, cardMatk2, cardLv, cardLv, cardBossCheck, 
                                                   0, 1, cardMaxLv, cardMaxLv, 0, false, false);
                    // The two empty strings fill CFriendData slots the reply does not supply.
                    var friendDungeonData = new CFriendData(userNo, userName, userlevel, string.Empty, string.Empty, guildName, friendCard);

                    // Tags the friend as one built from a dungeon reply.
                    friendDungeonData.FriendPopType = CGlobalvariable.FRIEND_POP_TYPE.DUNGEON_POP_TYPE;
                    // Keys run 0..n-1, which RecvDungeunEnterProcess relies on when it reads
                    // DungeonContactFriendDic[i] for i below Count.
                    CDungeonProcessData.Instance.DungeonContactFriendDic.Add(i, friendDungeonData);

                    // Friends with leader card id 0 are kept but not counted and get no asset
                    // load.
                    if (cardID != 0) {
                        contactMaxCnt++;
                    }
                    parseIdx = 0;
                }
            }
            // Both result-0 layouts end here; on the boss layout contactMaxCnt is 0 and
            // DungeonCardDic is empty, so the call adds only monster assets.
            RecvDungeunEnterProcess(itemMaxCnt, contactMaxCnt);
        } else if(recv == 403) {
            // Result 403 carries only the boss layout with star in section 1, super-boss flag in
            // 2, exp^power in 3, gold in 4, stars in 5, cards in 6 and panels in 7.
            CDungeonProcessData.Instance.DungeonBossCheck = false;

            var tmpStar = CUserData.Instance.star = CUserData.Instance.preStar = Convert.ToInt32(split[1]);
            // "Y" in section 2 marks a super boss; any other value sets the flag false.
            var tmpBossCheck = split[2];

            // As on the other boss path, the flag is set true just before the test, so the block
            // always runs.
            CDungeonProcessData.Instance.DungeonBossCheck = true;

            if(tmpBossCheck == "Y") {
                CDungeonProcessData.Instance.DungeonSuperBossCheck = true;
            } else {
                CDungeonProcessData.Instance.DungeonSuperBossCheck = false;
            }

            if(CDungeonProcessData.Instance.DungeonBossCheck) {
                // 경험치 / 전투력 
                var floorExpPowerSplit = split[3].Split('^');
                // Same "exp^power" pair as the result-0 boss path, read from section 3.
                CDungeonProcessData.Instance.DungeonBossCardExp = Convert.ToInt32(floorExpPowerSplit[parseIdx++]);
                CDungeonProcessData.Instance.DungeonBossPower = Convert.ToInt32(floorExpPowerSplit[parseIdx++]);
                    
                parseIdx = 0;

                // 골드
                var floorRewardGoldSplit = split[4].Split('#');
                var gold = 0;
                for (var j = 0; j < floorRewardGoldSplit.Length; ++j) {
                    gold += Convert.ToInt32(floorRewardGoldSplit [j]);
                }
                CDungeonProcessData.Instance.DungeonBossRewardGold = gold;
            
                // 별
                var bossRewardStarSplit = split[5].Split('#');
                var star = 0;
                for (var j = 0; j < bossRewardStarSplit.Length; ++j) {
                    star += Convert.ToInt32(bossRewardStarSplit[j]);
                }
                CDungeonProcessData.Instance.DungeonBossRewardStar = star;

                // 카드
                var bossRewardCardSplit = split[6].Split('#');               
                // Same 18-field reward-card layout, read from section 6.
                for (var c = 0; c < bossRewardCardSplit.Length; ++c) {
                    var cardData = bossRewardCardSplit[c].Split('^');

                    var cardUserNo = 0;
                    var cardType = 1;
                    var cardBossCheck = 0;
                    var cardAwakenCheck = 0;
                    var cardFriendCheck = 0;

                    var cardAtk = Convert.ToInt32(cardData[parseIdx++]);
                    var cardID = Convert.ToInt32(cardData[parseIdx++]);
                    var cardHp = Convert.ToInt32(cardData[parseIdx++]);

                    var cardLv = Convert.ToInt32(cardData[parseIdx++]);
                    var cardMaxLv = cardLv;
                    var cardExp = Convert.ToInt32(cardData[parseIdx++]);

                    var cardAtk1 = Convert.ToInt32(cardData[parseIdx++]);
                    var cardAtk2 = Convert.ToInt32(cardData[parseIdx++]);

                    var cardMatk1 = Convert.ToInt32(cardData[parseIdx++]);
                    var cardMatk2 = Convert.ToInt32(cardData[parseIdx++]);

                    var cardDef1 = Convert.ToInt32(cardData[parseIdx++]);
                    var cardDef2 = Convert.ToInt32(cardData[parseIdx++]);

                    var cardMdef1 = Convert.ToInt32(cardData[parseIdx++]);
                    var cardMdef2 = Convert.ToInt32(cardData[parseIdx++]);

                    var cardSpeed = Convert.ToInt32(cardData[parseIdx++]);
                    var cardCritical = Convert.ToInt32(cardData[parseIdx++]);
                    var cardInchant = Convert.ToInt32(cardData[parseIdx++]);

                    var cardStarGrade = Convert.ToInt32(cardData[parseIdx++]);
                    var cardStarGradeExp = Convert.ToInt32(cardData[parseIdx++]);
                    var cardStarGrading = false;

                    var cardj = new CCardData(cardUserNo, cardID, cardAtk, cardFriendCheck, cardDef1, 
                        cardDef2, cardMdef1, cardMdef2, cardSpeed, cardCritical, cardInchant, cardStarGrade, cardStarGradeExp, 
                        cardAtk1, cardAtk2, cardMatk1, cardMatk2, cardType, cardHp, cardBossCheck, cardAwakenCheck, cardExp, cardMaxLv, cardLv, 0, cardStarGrading, false);
                    CDungeonProcessData.Instance.DungeonBossRewardCard.Add(cardj);
                    if (cardID != 0) {
                        itemMaxCnt++;
                    }
                    parseIdx = 0;
                }
            
                // 패널
                var bossRewardPanelSplit = split[7].Split('#');
                // Same 10-field panel layout, read from section 7.
                for (var c = 0; c < bossRewardPanelSplit.Length; ++c) {
                    var panelData = bossRewardPanelSplit[c].Split('^');
                    var panelType = new CDungeonProcessData.PannelType();
                    panelType.panelLevel = Convert.ToInt32(panelData[parseIdx++]);
                        
                    var floorLevel = Convert.ToInt32(panelData[parseIdx++]);
                    var panelAtk1 = Convert.ToInt32(panelData[parseIdx++]);
                    var panelAtk2 = Convert.ToInt32(panelData[parseIdx++]);
                    var panelMAtk1 = Convert.ToInt32(panelData[parseIdx++]);
                    var panelMAtk2 = Convert.ToInt32(panelData[parseIdx++]);
                    var panelDef1 = Convert.ToInt32(panelData[parseIdx++]);
                    var panelDef2 = Convert.ToInt32(panelData[parseIdx++]);
                    var panelMDef1 = Convert.ToInt32(panelData[parseIdx++]);
                    var panelMDef2 = Convert.ToInt32(panelData[parseIdx++]);

                    var panelDataj = new CPanelData(floorLevel, panelAtk1, panelAtk2, panelMAtk1,
                        panelMAtk2, panelDef1, panelDef2, panelMDef1, panelMDef2);
                            
                    panelType.panelData = panelDataj;
                    CDungeonProcessData.Instance.DungeonBossRewardPanel.Add(panelType);
                    parseIdx = 0;
                }
                    
                // RecvDungeunEnterProcess is not called for 403, so dungeunMaxCard stays the
                // reward card count and no monster assets are loaded.
                dungeunMaxCard = itemMaxCnt;
                if (CGlobalvariable.isReleaseVersion && dungeunMaxCard > 0) {
                    if (itemMaxCnt > 0) {
                        foreach (var boss in CDungeonProcessData.Instance.DungeonBossRewardCard) {
                            if (boss.cardID != 0) {
                                StartCoroutine(LoadCardAssetBundle(boss.Inchant, boss.cardID));
                            }
                        }
                    }
                } else {
                    // With no bundle load started, isSendClearDungeun is set false here.
                    CProgressDungeon.isSendClearDungeun = false;
                }   
            }
        } else {
            // Any other code goes to ErrorProcess, with the collections already cleared above.
            ErrorProcess(recv);
        }
    }

    /// <summary>
    /// Completes a result-0 reply by adding the selected dungeon's boss monster to assetMonsterIds,
    /// setting dungeunMaxCard to the number of loader coroutines it will start and starting them in
    /// release builds. E.g. 3 non-zero reward cards, 2 friend cards and floor monsters {2001, 2002}
    /// plus the boss give 3 + 2 + 3 = 8.
    /// </summary>
    private void RecvDungeunEnterProcess(int getCardItemCnt, int getFriendCardCnt) {

        // The boss id is appended without the duplicate check used for floor monsters, so it is
        // counted and loaded once per occurrence in the list.
        assetMonsterIds.Add(CTables.dungeonTable[CUserData.Instance.dungeonSelectNum].Boss_monster_id.id);
        // Because the boss id is always appended, the total is at least 1, so the else branch
        // below runs only when isReleaseVersion is false.
        dungeunMaxCard = getCardItemCnt + getFriendCardCnt + assetMonsterIds.Count;

        if (CGlobalvariable.isReleaseVersion && dungeunMaxCard > 0) {
            // 몬스터 에샛
            if (assetMonsterIds.Count > 0) {
                // One coroutine per list entry, matching the assetMonsterIds.Count part of the
                // total.
                foreach (var monster in assetMonsterIds) {
                    StartCoroutine(LoadMonsterAssetBundle(monster));
                }
            }

            // 컨텍 에샛
            if (getFriendCardCnt > 0) {
                // Reads by key 0..Count-1, relying on the consecutive keys the dictionary was
                // filled with; skipping id 0 matches the friends left out of getFriendCardCnt.
                for (var i = 0; i < CDungeonProcessData.Instance.DungeonContactFriendDic.Count; ++i) {
                    var inchant = CDungeonProcessData.Instance.DungeonContactFriendDic[i].userLeaderCard.Inchant;
                    var id = CDungeonProcessData.Instance.DungeonContactFriendDic[i].userLeaderCard.cardID;
                    if (id != 0) {
                        StartCoroutine(LoadCardAssetBundle(inchant, id));
                    }
                }
            }

            // 보상카드 에샛
            if (getCardItemCnt > 0) {
                // Same reliance on keys 0..Count-1; on the boss layout DungeonCardDic is empty and
                // nothing starts here, the boss reward loads having been started by
                // DungeonContinueFloor.
                for(var i = 0; i < CDungeonProcessData.Instance.DungeonCardDic.Count; ++i) {
                    foreach (var card in CDungeonProcessData.Instance.DungeonCardDic[i]) {
                        if (card.cardID != 0) {
                            StartCoroutine(LoadCardAssetBundle(card.Inchant, card.cardID));
                        }
                    }
                }
            }
         
        } else {
            // release 오류 방지.
            if(curType == PacketType.TYPE.DUNGEON_ENTER_FLOOR) {
                // Outside release builds no load runs, so the done flag is set directly:
                // DungeonEnterSuccess for a DUNGEON_ENTER_FLOOR packet, otherwise
                // isSendClearDungeun is set false.
                CDungeonProcessData.Instance.DungeonEnterSuccess = true;
            } else {
                CProgressDungeon.isSendClearDungeun = false;
            }
        }

    }

    /// <summary>
    /// Only the result code in section 0 of the leave reply is read.
    /// </summary>
    private void DungeonLeaveProcess() {
        var split = recvText.Split('&');
        var recv = Convert.ToInt32(split[0]);
        Debug.Log(recv);
        if (recv == 0) {
            // Dungeon data is reset through InitDungeonData before the load of MenuScene is
            // started.
            CDungeonProcessData.Instance.InitDungeonData();
            // AsyncLoadLevel runs as a coroutine on this component.
            StartCoroutine( CUtil.AsyncLoadLevel("MenuScene") );
        } else {
            // On failure the code goes to ErrorProcess and dungeon data is left as it was.
            ErrorProcess(recv);
        }

    }

}
