/*
 * Reports the end of a fishing round, a tournament round and a tournament follow-up to the server,
 * and applies each JSON reply to the shared UserInfo singleton, PlayerPrefs counters, the result
 * manager and the HUD. Each request builds a string dictionary that starts with the access token
 * and sends it through ServerRequest. The reply is handled in an OnDone delegate that parses
 * status and changes player state only when status is 0. UpdateFishing, TournamentEnd and
 * TournamentEndAfter share the isRequestServer flag, which is set before sending and cleared in
 * the reply or cancel handlers, so a second call made while one is pending returns at once. The
 * rest equips the default item, rebuilds the character and its buffs when returning to the game
 * screen, changes layers recursively, and leaves for the map scene.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

namespace renrira
{
    public partial class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Sends the outcome of a fishing round: isFail decides whether the fail flag or the catch
        /// details go out. The local rare and big fish points in PlayerPrefs are adjusted while the
        /// request is built, so they change even if the request is later cancelled or fails. The
        /// isBoss argument only selects the boss achievement path in the reply, while the chest
        /// entries sent depend on stageInfo.isBoss.
        /// </summary>
        public void UpdateFishing(int type, bool isFail = false, bool isBoss = false)
        {
            // Returns with nothing sent while another guarded request is pending; the flag is
            // cleared again in OnDone or OnCancel below.
            if (isRequestServer) return;
            isRequestServer = true;

            // Every value is sent as a string, with ints converted either by concatenating an
            // empty string or by ToString.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
            param.Add(Param.MAX_COMBO, poManager.maxCombo + "");
            param.Add(Param.FISH_HISTORY_SEQ, fishHistorySeq + "");
            param.Add(Param.SPECIAL_CNT, specialAtkCount.ToString());
            int pointFish = 0;
            if (isFail)
            {
                param.Add(Param.FISHING_FAIL, "1");
                //실패라면 포인트 차감 희귀도 -
                pointFish = PlayerPrefs.GetInt(preferenceInfo.RARE_FISH_POINT, 0);
                //배점 매뉴얼 참조
                pointFish -= 5;
                // Clamps at zero: a stored 3 minus 5 gives -2, which is saved as 0.
                if (pointFish < 0)
                {
                    pointFish = 0;
                }
                PlayerPrefs.SetInt(preferenceInfo.RARE_FISH_POINT, pointFish);

                //실패라면 포인트 차감 큰물고기-
                PlayerPrefs.SetInt(preferenceInfo.BIG_FISH_POINT, 0);
            }
            else
            {
                // Only a successful catch reports length, grade and the stylish point, which is
                // truncated to int.
                param.Add(Param.LENGTH, resultManager.GetFishLength() + "");
                param.Add(Param.GRADE, resultManager.GetFishGrade() + "");
                param.Add(Param.STYLE_PNT, (int)resultManager.GetStylishPoint() + "");

                //실패가 아니라면 포인트
                pointFish = PlayerPrefs.GetInt(preferenceInfo.RARE_FISH_POINT, 0);
                //희귀도는 grade+
                pointFish = pointFish + resultManager.GetFishGrade();
                // The grade is added directly: a stored 7 plus a grade 4 catch saves 11.
                PlayerPrefs.SetInt(preferenceInfo.RARE_FISH_POINT, pointFish);

                //큰물고기는 튜토리얼 제외하고 +
                if (stageInfo.stageSeq != 1)
                {
                    // Each successful catch outside stage 1 raises this counter by one, and any
                    // failure resets it to 0 above, so it counts catches since the last failure,
                    // leaving stage 1 catches out.
                    int bigFishPoint = 0;
                    bigFishPoint = PlayerPrefs.GetInt(preferenceInfo.BIG_FISH_POINT, 0);
                    bigFishPoint += 1;
                    PlayerPrefs.SetInt(preferenceInfo.BIG_FISH_POINT, bigFishPoint);
                }

                // Marks the stage as an ace catch when the isSpecial field is set.
                if (isSpecial)
                {
                    stageInfo.isAceCatch = true;
                }

                // A new record needs a strictly longer fish than the stored ranking size, so an
                // equal length is not a record; without ranking data the flag keeps whatever value
                // it had.
                if (myRankingData != null)
                {
                    if (resultManager.GetFishLength() > myRankingData.size)
                    {
                        fishingResultData.isNewRecord = true;
                    }
                    else
                    {
                        fishingResultData.isNewRecord = false;
                    }
                }
            }

            // Entries are keyed as the list name, a colon and the index, so three boxes give keys
            // ending in :0, :1 and :2, each with the value 10.
            if (stageInfo.isBoss)
            {
                for (int i = 0; i < bossUI.GetBoxCount(); i++)
                {
                    param.Add(Param.CHEST_TYPE_LIST + ":" + i, "10");
                }
            }
            else
            {
                // A nickname equal to "Unity" overwrites the robberyCount field with 3, which
                // stays set after this call.
                if (UserInfo.Instance().nickName.Equals("Unity"))
                {
                    robberyCount = 3;
                }
                // Outside boss stages only CATCH stages send chest entries, one per robberyCount.
                if ((STAGE_TYPE)stageInfo.stageType == STAGE_TYPE.CATCH)
                {
                    for (int i = 0; i < robberyCount; i++)
                    {
                        param.Add(Param.CHEST_TYPE_LIST + ":" + i, "10");
                    }
                }
            }

            ServerRequest req = new ServerRequest(this, ui.cg_popup.transform);
            req.isQuestAfterResult = true;
            // Cancelling frees the guard and sets isFailServerWait, as a completed reply does.
            req.OnCancel = delegate {
                isRequestServer = false;
                isFailServerWait = true;
            };
            req.OnDone = delegate (WWW www, int resultCode)
            {
                // The guard is released for every result code and before any parsing, so an
                // exception thrown while reading the reply still leaves new requests possible.
                isRequestServer = false;

                if (resultCode == NetworkData.RESULT_OK)
                {
                    // The body is trimmed before LitJson parses it into a tree.
                    JsonData idata = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    // Status stays -1 when the value cannot be parsed, which skips all the status
                    // 0 handling.
                    int.TryParse(idata[Param.STATUS].ToString(), out status);

                    if (idata.Keys.Contains(Param.CHANGED_LIST))
                    {
                        //  change list
                    }
                    
                    if (status == 0)
                    {
                        // Stage progress is tracked only outside the tutorial and only for
                        // successful catches in stages 1 to 4.
                        if (!Statics.IsTutorial() && isFail == false)
                        {
                            // Each stage block follows one rule: the first catch in the stage sets
                            // its FIRST_FISHING flag and removes the target fish from
                            // fishCountDic; later catches keep removing targets and set the CLEAR
                            // flag once the dictionary is empty. With two fish left, one catch
                            // leaves one and the next leaves zero and marks the stage clear. Later
                            // catches are skipped once CLEAR is set or the stage's Statics catch
                            // list holds exactly 12 entries.
                            if (stageInfo.stageSeq == 1)
                            {
                                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_1_FIRST_FISHING, 0) == 0)
                                {
                                    PlayerPrefs.SetInt(preferenceInfo.STAGE_1_FIRST_FISHING, 1);
                                    if (fishCountDic.ContainsKey(targetFishSeq)) fishCountDic.Remove(targetFishSeq);
                                }
                                else if (PlayerPrefs.GetInt(preferenceInfo.STAGE_1_CLEAR, 0) == 0 && Statics.stage1CatchFishList.Count != 12)
                                {
                                    if (fishCountDic.ContainsKey(targetFishSeq)) fishCountDic.Remove(targetFishSeq);
                                    if (fishCountDic.Count == 0) PlayerPrefs.SetInt(preferenceInfo.STAGE_1_CLEAR, 1);
                                }
                            }
                            else if (stageInfo.stageSeq == 2)
                            {
                                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_2_FIRST_FISHING, 0) == 0)
                                {
                                    PlayerPrefs.SetInt(preferenceInfo.STAGE_2_FIRST_FISHING, 1);
                                    if (fishCountDic.ContainsKey(targetFishSeq)) fishCountDic.Remove(targetFishSeq);
                                }
                                else if (PlayerPrefs.GetInt(preferenceInfo.STAGE_2_CLEAR, 0) == 0 && Statics.stage2CatchFishList.Count != 12)
                                {
                                    if (fishCountDic.ContainsKey(targetFishSeq)) fishCountDic.Remove(targetFishSeq);
                                    if (fishCountDic.Count == 0) PlayerPrefs.SetInt(preferenceInfo.STAGE_2_CLEAR, 1);
                                }
                            }
                            else if (stageInfo.stageSeq == 3)
                            {
                                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_3_FIRST_FISHING, 0) == 0)
                                {
                                    PlayerPrefs.SetInt(preferenceInfo.STAGE_3_FIRST_FISHING, 1);
                                    if (fishCountDic.ContainsKey(targetFishSeq)) fishCountDic.Remove(targetFishSeq);
                                }
                                else if (PlayerPrefs.GetInt(preferenceInfo.STAGE_3_CLEAR, 0) == 0 && Statics.stage3CatchFishList.Count != 12)
                                {
                                    if (fishCountDic.ContainsKey(targetFishSeq)) fishCountDic.Remove(targetFishSeq);
                                    if (fishCountDic.Count == 0) PlayerPrefs.SetInt(preferenceInfo.STAGE_3_CLEAR, 1);
                                }
                            }
                            else if (stageInfo.stageSeq == 4)
                            {
                                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_4_FIRST_FISHING, 0) == 0)
                                {
                                    PlayerPrefs.SetInt(preferenceInfo.STAGE_4_FIRST_FISHING, 1);
                                    if (fishCountDic.ContainsKey(targetFishSeq)) fishCountDic.Remove(targetFishSeq);
                                }
                                else if (PlayerPrefs.GetInt(preferenceInfo.STAGE_4_CLEAR, 0) == 0 && Statics.stage4CatchFishList.Count != 12)
                                {
                                    if (fishCountDic.ContainsKey(targetFishSeq)) fishCountDic.Remove(targetFishSeq);
                                    if (fishCountDic.Count == 0) PlayerPrefs.SetInt(preferenceInfo.STAGE_4_CLEAR, 1);
                                }
                            }
                        }

                        if (isFail == false)
                        {
                            // Boss catches raise the local boss counter and pass the new total to
                            // the achievement manager, and they skip the chest, isFishing and
                            // bonus count handling below.
                            if (isBoss)
                            {
                                UserInfo.Instance().achieveBossCnt++;
                                AchieveManager.Instance.SetAchieveBossFish(UserInfo.Instance().achieveBossCnt);
                            }
                            else
                            {
                                // Builds the reward card list for the result manager in server
                                // order; an entry whose itemSeq is 1001 also adds its count to the
                                // user's coin right away.
                                if (idata.Keys.Contains(Param.CHEST_LIST))
                                {
                                    List<ResultCardData> resultCotentList = new List<ResultCardData>();
                                    JsonData jlist = idata[Param.CHEST_LIST];
                                    for (int i = 0; i < jlist.Count; i++)
                                    {
                                        ResultCardData rewardData = new ResultCardData();
                                        rewardData.itemSeq = int.Parse(jlist[i][Param.ITEM_SEQ].ToString());
                                        rewardData.itemCount = int.Parse(jlist[i][Param.ITEM_COUNT].ToString());
                                        resultCotentList.Add(rewardData);
                                        if (rewardData.itemSeq == 1001)
                                        {
                                            UserInfo.Instance().coin += rewardData.itemCount;
                                        }
                                    }
                                    resultManager.SetRobberyItemInfo(resultCotentList);
                                }

                                Statics.isFishing = true;
                                //PvP에선 처리하지 않음
                                if (!isBattleMode)
                                {
                                    UserInfo.Instance().UpdateDFEBonusCnt();
                                }
                            }

                            // EXP, TOTAL_EXP and LEVEL replace the stored values, while HOOK, CASH
                            // and COIN are added to them as amounts gained.
                            if (idata.Keys.Contains(Param.EXP))
                            {
                                UserInfo.Instance().exp = int.Parse(idata[Param.EXP].ToString());
                            }
                            if (idata.Keys.Contains(Param.TOTAL_EXP))
                            {
                                UserInfo.Instance().levelUpExp = int.Parse(idata[Param.TOTAL_EXP].ToString());
                            }
                            if (idata.Keys.Contains(Param.LEVEL))
                            {
                                UserInfo.Instance().level = int.Parse(idata[Param.LEVEL].ToString());
                                // The whole reply object goes to the popup manager, not just the
                                // level value.
                                gamePopupManager.SetLevelUpInfo(idata);
                                //popup
                            }
                            if (idata.Keys.Contains(Param.HOOK))
                            {
                                UserInfo.Instance().hook += int.Parse(idata[Param.HOOK].ToString());
                            }
                            if (idata.Keys.Contains(Param.CASH))
                            {
                                UserInfo.Instance().cash += int.Parse(idata[Param.CASH].ToString());
                            }
                            if (idata.Keys.Contains(Param.COIN))
                            {
                                UserInfo.Instance().coin += int.Parse(idata[Param.COIN].ToString());
                            }
                            if (idata.Keys.Contains(Param.DIRECT_COMPLETE_LIST))
                            {
                                ui.questRewardPopup.SetRewardInfo(idata[Param.DIRECT_COMPLETE_LIST]);
                            }
                            
                            // COIN and GET_EXP are read here without a key check, so the reply for
                            // a successful catch has to contain both.
                            resultManager.resultData.coin = int.Parse(idata[Param.COIN].ToString());
                            resultManager.resultData.exp = int.Parse(idata[Param.GET_EXP].ToString());
                            // Event buff slots are refreshed by index, then the top bar is redrawn
                            // from the updated user values.
                            for (int i = 0; i < ui.eventBuff.Length; i++)
                            {
                                ui.eventBuff[i].SetEventBuffInfo(i);
                            }
                            TopHUDController.Instance.UpdateTopbarInfo();
                        }

                        // The ITEM block is handled for any status 0 reply, failed rounds
                        // included.
                        if (idata.Keys.Contains(Param.ITEM))
                        {
                            JsonData itemData = idata[Param.ITEM];
                            ItemInfo getItemInfo = new ItemInfo();
                            // The item definition is looked up by ITEM_SEQ in the full item
                            // dictionary.
                            getItemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[int.Parse(itemData[Param.ITEM_SEQ].ToString())];

                            if (itemData.Keys.Contains(Param.INVEN_SEQ))
                            {
                                getItemInfo.invenSeq = int.Parse(itemData[Param.INVEN_SEQ].ToString());
                                // The item is new only when its inventory seq is not yet among the
                                // user's items; a reply without INVEN_SEQ is treated as not new.
                                if (UserInfo.Instance().getItems().ContainsKey(getItemInfo.invenSeq))
                                {
                                    getItemInfo.isNewInvenItem = false;
                                }
                                else
                                {
                                    getItemInfo.isNewInvenItem = true;
                                }
                            }
                            else
                            {
                                getItemInfo.isNewInvenItem = false;
                            }

                            // Items of type 16 or 8 are not added to the inventory here.
                            if (getItemInfo.item.type != 16 &&
                                getItemInfo.item.type != 8)
                            {
                                UserInfo.Instance().addItem(getItemInfo, transform.parent);
                            }
                        }

                        // In the level-up fishing tutorial a status 0 reply moves the tutorial
                        // step to 3.
                        if (Statics.IsTutorial()) {
                            if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.LEVELUP_FISHING)
                            {
                                UserInfo.Instance().tutorialStep = 3;
                            }
                        }
                    }
                    
                    // Set for every RESULT_OK reply whatever its status, but not for the error or
                    // timeout codes.
                    isFailServerWait = true;
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                    // error
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    // timeout
                }
            };
            // Posting comes last, after both handlers are attached.
            req.POST(NetworkData.URL_UPDATE_FISHING, param);
        }

        /// <summary>
        /// Reports a tournament round, with CATCHING set to 1 plus length and grade for a catch, or
        /// to 0 for a failure. It shares the isRequestServer guard and cancel behaviour of
        /// UpdateFishing but leaves the PlayerPrefs point counters alone.
        /// </summary>
        public void TournamentEnd(int type, bool isFail = false)
        {
            if (isRequestServer) return;
            isRequestServer = true;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
            // The round is identified here by historySeq, not by the fishHistorySeq that
            // UpdateFishing sends.
            param.Add(Param.HISTORY_SEQ, historySeq + "");
            param.Add(Param.MAX_COMBO, poManager.maxCombo + "");
            param.Add(Param.SPECIAL_CNT, specialAtkCount.ToString());

            if (isFail)
            {
                param.Add(Param.CATCHING, "0");
            }
            else
            {
                param.Add(Param.CATCHING, "1");
                param.Add(Param.LENGTH, resultManager.GetFishLength() + "");
                param.Add(Param.GRADE, resultManager.GetFishGrade() + "");

                // The rarity is kept as soon as the request is built, while the matching size is
                // kept only after a status 0 reply.
                tournamentValueRarity = resultManager.GetFishGrade();
            }

            ServerRequest req = new ServerRequest(this, ui.cg_popup.transform);
            req.isQuestAfterResult = true;
            req.OnCancel = delegate
            {
                isRequestServer = false;
                isFailServerWait = true;
            };
            req.OnDone = delegate (WWW www, int resultCode)
            {
                isRequestServer = false;

                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData idata = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(idata[Param.STATUS].ToString(), out status);

                    if (idata.Keys.Contains(Param.CHANGED_LIST))
                    {
                        //  change list
                    }

                    // Chest rewards are read before the status check, so they apply to any
                    // RESULT_OK reply; entries with itemSeq 1001 also add to coin.
                    if (idata.Keys.Contains(Param.CHEST_LIST))
                    {
                        List<ResultCardData> resultCotentList = new List<ResultCardData>();
                        JsonData jlist = idata[Param.CHEST_LIST];
                        for (int i = 0; i < jlist.Count; i++)
                        {
                            ResultCardData rewardData = new ResultCardData();
                            rewardData.itemSeq = int.Parse(jlist[i][Param.ITEM_SEQ].ToString());
                            rewardData.itemCount = int.Parse(jlist[i][Param.ITEM_COUNT].ToString());
                            resultCotentList.Add(rewardData);
                            if (rewardData.itemSeq == 1001)
                            {
                                UserInfo.Instance().coin += rewardData.itemCount;
                            }
                        }
                        resultManager.SetRobberyItemInfo(resultCotentList);
                    }

                    if (status == 0)
                    {
                        //성공
                        if (isFail == false)
                        {
                            // On a status 0 catch the stored size is updated before
                            // SetTournamentInfo(true) runs. The same rules as in UpdateFishing
                            // then apply: EXP, TOTAL_EXP and LEVEL replace the stored values, and
                            // HOOK, CASH and COIN add to them.
                            tournamentValueSize = resultManager.GetFishLength();
                            SetTournamentInfo(true);

                            if (idata.Keys.Contains(Param.EXP))
                            {
                                UserInfo.Instance().exp = int.Parse(idata[Param.EXP].ToString());
                            }
                            if (idata.Keys.Contains(Param.TOTAL_EXP))
                            {
                                UserInfo.Instance().levelUpExp = int.Parse(idata[Param.TOTAL_EXP].ToString());
                            }
                            if (idata.Keys.Contains(Param.LEVEL))
                            {
                                UserInfo.Instance().level = int.Parse(idata[Param.LEVEL].ToString());
                                gamePopupManager.SetLevelUpInfo(idata);
                                //popup
                            }
                            if (idata.Keys.Contains(Param.HOOK))
                            {
                                UserInfo.Instance().hook += int.Parse(idata[Param.HOOK].ToString());
                            }
                            if (idata.Keys.Contains(Param.CASH))
                            {
                                UserInfo.Instance().cash += int.Parse(idata[Param.CASH].ToString());
                            }
                            if (idata.Keys.Contains(Param.COIN))
                            {
                                UserInfo.Instance().coin += int.Parse(idata[Param.COIN].ToString());
                            }
                            if (idata.Keys.Contains(Param.CHANGED_LIST))
                            {
                                //  change list
                            }
                        }
                    }

                    // As in UpdateFishing, set for every RESULT_OK reply but not for error or
                    // timeout.
                    isFailServerWait = true;
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                    // error
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    // timeout
                }
            };
            req.POST(NetworkData.URL_SET_LEAGUE_END_M, param);
        }

        /// <summary>
        /// Sends the league seq, history seq and end type after a tournament. There is no cancel
        /// handler, so the guard and isSell are cleared only at the end of OnDone, for every result
        /// code.
        /// </summary>
        void TournamentEndAfter(int type)
        {
            if (isRequestServer) return;
            isRequestServer = true;

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
            param.Add(Param.LEAGUE_SEQ, stageInfo.tournamentViewSeq + "");
            param.Add(Param.HISTORY_SEQ, historySeq + "");
            param.Add(Param.END_TYPE, type + "");

            ServerRequest req = new ServerRequest(this, ui.cg_popup.transform);
            req.isQuestAfterResult = true;
            req.OnDone = delegate (WWW www, int resultCode)
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData idata = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(idata[Param.STATUS].ToString(), out status);

                    // Only status 0 changes state; -1 and every other value fall through to the
                    // flag reset at the end.
                    switch (status)
                    {
                        case -1:
                            break;

                        case 0:
                            if (idata.Keys.Contains(Param.ITEM))
                            {
                                JsonData itemData = idata[Param.ITEM];
                                // Item pieces are keyed by itemSeq. An unknown piece is added,
                                // with an icon only when the item database holds that seq. A known
                                // piece takes the amount from the reply, which replaces the old
                                // amount rather than adding to it.
                                ItemPieceInfo getItemInfo = new ItemPieceInfo(itemData);
                                if (!UserInfo.Instance().GetItemPiece().ContainsKey(getItemInfo.itemSeq))
                                {
                                    if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(getItemInfo.itemSeq))
                                        getItemInfo.icon = ItemDatabase.Instance.GetAllItemDictionary()[getItemInfo.itemSeq].getIconSprite(1);
                                    UserInfo.Instance().GetItemPiece().Add(getItemInfo.itemSeq, getItemInfo);
                                }
                                else
                                {
                                    UserInfo.Instance().GetItemPiece()[getItemInfo.itemSeq].amount = getItemInfo.amount;
                                }
                            }
                            if (idata.Keys.Contains(Param.EXP))
                            {
                                UserInfo.Instance().exp = int.Parse(idata[Param.EXP].ToString());
                            }
                            if (idata.Keys.Contains(Param.TOTAL_EXP))
                            {
                                UserInfo.Instance().levelUpExp = int.Parse(idata[Param.TOTAL_EXP].ToString());
                            }
                            if (idata.Keys.Contains(Param.LEVEL))
                            {
                                UserInfo.Instance().level = int.Parse(idata[Param.LEVEL].ToString());
                                gamePopupManager.SetLevelUpInfo(idata);
                                //popup
                            }
                            // Unlike the two methods above, HOOK, CASH and COIN overwrite the
                            // user's totals here, so a reply of 50 coins sets coin to 50.
                            if (idata.Keys.Contains(Param.HOOK))
                            {
                                UserInfo.Instance().hook = int.Parse(idata[Param.HOOK].ToString());
                            }
                            if (idata.Keys.Contains(Param.CASH))
                            {
                                UserInfo.Instance().cash = int.Parse(idata[Param.CASH].ToString());
                            }
                            if (idata.Keys.Contains(Param.COIN))
                            {
                                UserInfo.Instance().coin = int.Parse(idata[Param.COIN].ToString());
                            }
                            if (idata.Keys.Contains(Param.CHANGED_LIST))
                            {
                                //  change list
                            }
                            // GMStart runs after the user values are updated and before the top
                            // bar refresh.
                            GMStart();

                            if (idata.Keys.Contains(Param.MAP_SEQ))
                            {
                                int mapSeq = int.Parse(idata[Param.MAP_SEQ].ToString());
                            }
                            TopHUDController.Instance.UpdateTopbarInfo();
                            break;
                    }
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                    // error
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    // timeout
                }
                // Both flags are cleared after every result code, including error and timeout.
                isRequestServer = false;
                isSell = false;
            };
            req.POST(NetworkData.URL_SET_LEAGUE_END_AFTER_M, param);
        }



        public void setEquipItem()
        {
        }

        void setItem(ItemInfo itemInfo, int index, bool isClear = false)
        {
        }

        bool isAquariumFishMax()
        {
            return UserInfo.Instance().isAquariumFishMax();
        }

        void openFishMaxPopup()
        {
            // Shows a text-only popup with the localized full fish tank message and OK and Cancel
            // buttons; either button only closes it.
            PopupTypeC popup = PopupTypeC.Create(ui.cg_popup.transform);
            PopupTypeC.OnDialogSelect cbFuncOX = delegate (PopupTypeC.RESULT_TYPE resultType)
            {
                if (resultType == PopupTypeC.RESULT_TYPE.OK)
                {
                    popup.close();
                }
                else
                {
                    popup.close();
                }
            };

            string content = Localization.Instance.Get("common_popup_max_fishtank");
            popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL,
                content, cbFuncOX, string.Empty, false, string.Empty);
        }

        /// <summary>
        /// Asks the server to equip an inventory item for the selected character, without the
        /// isRequestServer guard. On status 0 each returned inventory seq is marked worn and the
        /// optional UNEQUIP_INVEN_SEQ item is marked not worn; seqs missing from the local
        /// inventory are skipped.
        /// </summary>
        public void requestEquipDefaultItem(ItemInfo itemInfo)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
            param.Add(Param.CHOOSE_CHARACTER, UserInfo.Instance().selectCharacter + "");
            param.Add(Param.INVEN_SEQ, itemInfo.invenSeq + "");

            ServerRequest req = new ServerRequest(this, ui.cg_popup.transform);
            req.OnDone = delegate (WWW www, int resultCode)
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData idata = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(idata[Param.STATUS].ToString(), out status);

                    switch (status)
                    {
                        case -1:
                            break;

                        case 0:
                            JsonData list = idata[Param.INVEN_SEQS];
                            for (int i = 0; i < list.Count; i++)
                            {
                                int invenSeq = int.Parse(list[i].ToString());

                                if (UserInfo.Instance().getItems().ContainsKey(invenSeq))
                                {
                                    ItemInfo getItemInfo = UserInfo.Instance().getItems()[invenSeq];
                                    getItemInfo.isWear = true;
                                }
                            }

                            if (idata.Keys.Contains(Param.UNEQUIP_INVEN_SEQ))
                            {                                
                                int unEquipInvenSeq = int.Parse(idata[Param.UNEQUIP_INVEN_SEQ].ToString());
                                if (UserInfo.Instance().getItems().ContainsKey(unEquipInvenSeq))
                                {
                                    ItemInfo getItemInfo = UserInfo.Instance().getItems()[unEquipInvenSeq];
                                    getItemInfo.isWear = false;
                                }
                            }

                            // After the wear flags change, the item lists are rebuilt, the rod
                            // model is switched with ChangeRod(1, true), and countCheckedItem is
                            // dropped.
                            UserInfo.Instance().setMyItem();
                            setEquipItem();
                            character.ChangeRod(1, true);

                            countCheckedItem = null;
                            break;
                    }
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                    // error
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    // timeout
                }
            };
            req.POST(NetworkData.URL_EQUIP_ITEM, param);
        }

        /// <summary>
        /// Restores the game screen after another screen closes. The character is destroyed and
        /// rebuilt only when the prefab name chosen in UserInfo no longer matches the current
        /// character object's name.
        /// </summary>
        public void BackDelegate()
        {
            if (!UserInfo.Instance().GetCharPrefabName().Equals(character.name))
            {
                Destroy(character.gameObject);
                MakeCharacter();
            }

            UserInfo.Instance().CheckPotionBuffList();
            // Slot i shows the buff stored under key i + 1, so with keys 1 and 3 present, slots 0
            // and 2 show buffs and slot 1 is hidden.
            for (int i = 0; i < ui.potionBuff.Length; i++)
            {
                if (UserInfo.Instance().potionBuffDic.ContainsKey(i + 1))
                {
                    ui.potionBuff[i].SetPotionBuffInfo(UserInfo.Instance().potionBuffDic[i + 1]);
                }
                else
                {
                    ui.potionBuff[i].SetActiveBuff(false);
                }
            }

            setShopCamera(false);
            TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_GAME, false);

            if (isFishTankListPopup)
            {
                isFishTankListPopup = false;
            }

            gameLight.SetActive(true);
            // The line end is set again to the character's dummy line, which points it at the new
            // instance when MakeCharacter replaced the character above.
            fishing.poleEnd = character.dummyLine;
            ui.unlockMapStagePopup.CheckVisible(true);
        }

        /// <summary>
        /// Spawns the selected character on the boat at a fixed local offset, with a 0.9 scale for
        /// character 2 and scale 1 for every other. It then equips the current rod model, clears
        /// the cached mesh before recoloring, hands the animator to fishing, and adds the click
        /// handler to the new instance.
        /// </summary>
        void MakeCharacter()
        {
            if (UserInfo.Instance().selectCharacter == 2)
            {
                character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), tr_boat, new Vector3(0f, 2.0f, -0.388f), Vector3.zero, new Vector3(0.9f, 0.9f, 0.9f)).GetComponent<Character>();
            }
            else
            {
                character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), tr_boat, new Vector3(0f, 2.0f, -0.388f), Vector3.zero, Vector3.one).GetComponent<Character>();
            }
            character.ChangeRod(UserInfo.Instance().equipRod.item.itemSeq, false);

            characterMesh = null;
            SetCharacterColor();
            fishing.characterAnim = character.anim;

            if (UserInfo.Instance().selectCharacter == 2)
            {
                // 전용 캐릭터는 fov를 수정
                character.camFovOffsetOnStartJump = 15f;
            }

            character.onClick += OnClickCharacter;
        }

        public void requestViewInven()
        {
            // Loads the inventory through UserInfo; the callback below rebuilds the item lists
            // whatever result code it receives.
            UserInfo.Instance().requestViewInven(this, OnCompleteRequestGetInven, ui.cg_popup.transform);
        }

        public void OnCompleteRequestGetInven(int result)
        {
            UserInfo.Instance().setMyItem();
        }

        /// <summary>
        /// Depth-first walk that sets the layer on the given transform and on each descendant,
        /// since enumerating a Transform yields only its direct children and the recursion covers
        /// the deeper levels.
        /// </summary>
        public void ChangeLayersRecursively(Transform trans, int _layer)
        {
            trans.gameObject.layer = _layer;
            foreach (Transform tr in trans)
            {
                ChangeLayersRecursively(tr, _layer);
            }
        }

        /// <summary>
        /// Shows a progress indicator, fetches map data and hands it to the lobby scene; each reply
        /// branch, status 0 or not, stops the indicator.
        /// </summary>
        public void RequestViewMap(bool isBoss = false)
        {
            Statics.ShowProgress(ui.cg_popup.transform);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
            ServerRequest req = new ServerRequest(this, ui.cg_popup.transform);
            req.OnDone = delegate (WWW www, int resultCode)
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData idata = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(idata[Param.STATUS].ToString(), out status);

                    switch (status)
                    {
                        case -1:
                        default:
                            Statics.StopProgress();
                            break;

                        case 0:
                            // Leaving after a boss stops the bgm when a SoundManager exists, and
                            // stores in Statics that the boss ended, map 0 and the current stage
                            // seq.
                            if (isBoss)
                            {
                                if (SoundManager.ins)
                                {
                                    SoundManager.ins.StopBgm();
                                }
                                Statics.isBossEnd = true;
                                Statics.loadMap = 0;
                                Statics.loadStageSeq = stageInfo.stageSeq;
                            }

                            Statics.StopProgress();
                            // The reply is stored as server data for the map select scene, and the
                            // lobby scene is then loaded with the map load type.
                            Statics.SetServerDataOnly(SeceneInfo.SECENE_MAP_SELECT, idata);
                            Statics.loadSceneType = LobbyController.LOBBY_LOAD_SCENE_TYPE_MAP;
                            ShowLoading(ui.cg_popup.transform, SeceneInfo.SECENE_LOBBY);
                            break;
                    }
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                    Statics.StopProgress();
                    // error
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    Statics.StopProgress();
                    // timeout
                }
                else
                {
                    Statics.StopProgress();
                }
            };
            req.GET(NetworkData.URL_VIEW_MAP_M, param, 0);
        }
    }
}
