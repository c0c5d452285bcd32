/*
 * Starts a fishing round by asking the server for a fish, then builds the local fight from the
 * reply. StartFishing handles normal, boss and tutorial stages, and StartLeagueFishing handles
 * league play. Both follow the same path: guard with isRequestServer, build a parameter
 * dictionary, POST it, then in the OnDone callback switch on the reply's status. On status 0 the
 * callback updates UserInfo, fills fishingResultData, spawns the fish prefab from an asset bundle,
 * computes its stats and hands it to poManager. Statuses 301 and 503 open popups that lead to the
 * shop. The click handlers and end-time helpers support the result screen and timed tournaments.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

namespace renrira
{
    public partial class GameManager : MonoBehaviour
    {
        //------------------------
        // 일반 낚시 시작(서버 요청)
        //------------------------
        void StartFishing(int timing = 0)
        {
            // State moves to ServerWait before the duplicate-request guard, so a rejected second
            // call still leaves state at ServerWait. isRequestServer stays true while a request is
            // in flight and is cleared by the callback, so calls made meanwhile send nothing.
            state = State.ServerWait;
            int tempFishSeq = 0;
            if (isRequestServer)
                return;

            // Each accepted request turns off the stage's new icon.
            ui.questInfo.SetStageNewIcon(false);
            isRequestServer = true;

            // 파라미터 제작
            Dictionary<string, string> param = new Dictionary<string, string>();
            // The access token and stage sequence are always sent. The optional keys below are
            // added only when their condition holds and are otherwise absent, never sent as "0".
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
            param.Add(Param.STAGE_SEQ, stageInfo.stageSeq + "");
            if (UserInfo.Instance().isx3Mode)
                param.Add(Param.X3_MODE, "1");
            if (Statics.IsTutorial())
            {
                // Only three tutorial types map to a step: NORMAL_FISHING sends "1",
                // LEVELUP_FISHING sends "3" and BOSS_FISHING sends "5". Any other tutorial type
                // sends no TUTORIAL_STEP.
                if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
                    param.Add(Param.TUTORIAL_STEP, "1");
                else if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.LEVELUP_FISHING)
                    param.Add(Param.TUTORIAL_STEP, "3");
                else if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.BOSS_FISHING)
                    param.Add(Param.TUTORIAL_STEP, "5");
            }

            // The retry flag is consumed here and turned into isRetryBonus, which later weakens
            // the fish. A retry sends the fishHistorySeq saved from the previous reply instead of
            // a chosen fish, so no FISH_SEQ or SPECIAL_YN is sent on this path.
            if (isRetryOK)      // 낚시 결과 후 한 번 더 하기 선택 시
            {
                isRetryOK = false;
                isRetryBonus = true;
                param.Add(Param.FISH_HISTORY_SEQ, fishHistorySeq + "");
            }
            else
            {
                if (stageInfo.isBoss)   // 보스 낚시터일 경우 - 어류 정보 데이터 명세서 fishCountDic 에서 key 값
                {
                    // keys[0] is the first key in the dictionary's enumeration order, so
                    // fishCountDic must hold at least one entry. The boss prefab is picked later
                    // from the same first key.
                    List<int> keys = new List<int>(stageInfo.fishCountDic.Keys);
                    tempFishSeq = keys[0];
                }
                else if (Statics.IsTutorial())  // 튜토리얼 중 낚시터 진행 시 3000번 어류 낚시 진행
                    tempFishSeq = 3000;
                else
                    tempFishSeq = GetFishFish();

                // hookingMode is set only when a fresh fish is requested, not on a retry.
                hookingMode = true;

                if (isSpecial)      // 스페셜 낚시 진행 체크
                    param.Add(Param.SPECIAL_YN, "1");

                param.Add(Param.FISH_SEQ, tempFishSeq + "");       // 각 낚시터에 정해져 있는 fishSeq GetFishFish() 참고
            }

            // 서버에 낚시 시작 요청
            ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
            sr.SetCancelDelegate(ServerCancelDelegate);
            // The callback runs when the request completes. Whatever the result code or status, it
            // ends by clearing isRequestServer, so a failed or timed-out request lets the player
            // try again.
            sr.OnDone = delegate (WWW www, int resultCode)
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    // The body is trimmed before parsing, and STATUS is read as an integer that
                    // selects the case below.
                    JsonData data = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(data[Param.STATUS].ToString(), out status);

                    switch (status)
                    {
                        case -1:
                            isRequestServer = false;
                            break;
                        case 0:
                            gamePopupManager.Init();            // 한번 더 하기 팝업 있을 경우 초기화

                            // Each wallet field (HOOK, HOOK_DATE, CASH) updates UserInfo only when
                            // the reply contains it, so absent keys keep the old values.
                            if (data.Keys.Contains(Param.HOOK))
                            {
                                int hook = int.Parse(data[Param.HOOK].ToString());
                                UserInfo.Instance().hook = hook;
                            }

                            if (data.Keys.Contains(Param.HOOK_DATE))
                            {
                                print("Old UserInfo.Instance().hook_date - " + UserInfo.Instance().hook_date);
                                // hook_date is treated as milliseconds from now. For example,
                                // 60000 sets hookEndDate one minute after the current UTC time. A
                                // value of 0 leaves hookEndDate unchanged, but the HUD timer is
                                // still restarted whenever the key is present.
                                UserInfo.Instance().hook_date = ulong.Parse(data[Param.HOOK_DATE].ToString());
                                print("New UserInfo.Instance().hook_date - " + UserInfo.Instance().hook_date);
                                if (UserInfo.Instance().hook_date > 0)
                                {
                                    DateTime now = DateTime.UtcNow;
                                    UserInfo.Instance().hookEndDate = now.AddMilliseconds(UserInfo.Instance().hook_date);
                                }
                                TopHUDController.Instance.StartTimer();
                            }
                            if (data.Keys.Contains(Param.CASH))
                            {
                                UserInfo.Instance().cash = int.Parse(data[Param.CASH].ToString());
                            }

                            // FISH_INFO must be present. Its sequence, code, length, rarity, coin
                            // and exp are read, and int.Parse throws on text that is not an
                            // integer. fishCode is lowercased and then used both as the result
                            // code and as the asset key for the prefab.
                            JsonData fishData = data[Param.FISH_INFO];
                            currentFishInfo = new FishInfo(fishData);
                            fishSeq = fishData[Param.FISH_SEQ].ToString();
                            string fishName = fishData[Param.FISH_NAME].ToString();
                            string fishCode = fishData[Param.FISH_CODE].ToString().ToLower();
                            int fishLength = int.Parse(fishData[Param.LENGTH].ToString());
                            int rarity = int.Parse(fishData[Param.RARITY].ToString());
                            int coin = int.Parse(fishData[Param.COIN].ToString());
                            int exp = int.Parse(fishData[Param.EXP].ToString());
                            fishRariry = rarity;
                            RankingData fishRankingDataGlobalTop = null;
                            RankingData fishRankingDataFriendTop = null;
                            // myRankingData is a field, so it is reset before parsing. Otherwise a
                            // previous fish's personal record would carry over when the reply has
                            // no MY entry.
                            myRankingData = null;
                            if (fishData.Keys.Contains(Param.FIRST))
                            {
                                fishRankingDataGlobalTop = new RankingData(fishData[Param.FIRST]);
                            }

                            if (fishData.Keys.Contains(Param.FRIEND))
                            {
                                fishRankingDataFriendTop = new RankingData(fishData[Param.FRIEND]);
                            }

                            if (fishData.Keys.Contains(Param.MY))
                            {
                                myRankingData = new RankingData(fishData[Param.MY]);
                            }

                            // Base stats and the display name come from the local item database
                            // keyed by the server's fishSeq, not from the reply.
                            FishInfo currentFish = ItemDatabase.Instance.GetFishInfoNew(fishSeq);       // fish manager Api에서 물고기 정보 가져옴

                            // Every boss stage counts as rare. On other stages a fish is rare only
                            // when its seq equals the stage's rareFishSeq. The flag drives the
                            // info icon, the HP sprite and the HP multiplier below.
                            if (stageInfo.isBoss || stageInfo.rareFishSeq == currentFish.fishSeq)
                            {
                                isRareFish = true;
                                ui.go_rareFishInfoIcon.SetActive(true);
                            }
                            else
                            {
                                isRareFish = false;
                                ui.go_rareFishInfoIcon.SetActive(false);
                            }

                            // FishUI 탭에서 띄워지는 HP UI 랜더 변경
                            if (isSpecial || isRareFish || isBigFishOn)
                                ui.img_fishHpInfo.sprite = ui.sprite_rareFish;
                            else
                                ui.img_fishHpInfo.sprite = ui.sprite_normalFish;

                            // Fish Result data
                            fishingResultData.fishName = currentFish.GetFishName();
                            fishingResultData.fishCode = fishCode;
                            fishingResultData.fishSeq = fishSeq;
                            fishingResultData.rarity = rarity;
                            fishingResultData.fishSize = fishLength;
                            // In x3 mode the displayed exp is tripled, for example 20 becomes 60.
                            // Coin is not multiplied.
                            if (UserInfo.Instance().isx3Mode)
                                fishingResultData.exp = exp * 3;
                            else
                                fishingResultData.exp = exp;
                            fishingResultData.coin = coin;
                            // No personal ranking entry means the fish has never been caught, so
                            // both the new-fish and new-record flags are raised.
                            if (myRankingData == null)
                            {
                                fishingResultData.isNewFish = true;
                                fishingResultData.isNewRecord = true;
                            }
                            else
                                fishingResultData.isNewFish = false;
                            if (isSpecial)
                                fishingResultData.isSpecial = true;
                            else
                                fishingResultData.isSpecial = false;
                            if (isBigFishOn)
                                fishingResultData.isBigFish = true;
                            else
                                fishingResultData.isBigFish = false;
                            // The dropped item is recorded only on SINGLE or TOURNAMENT stages
                            // that are not boss stages.
                            if (data.Keys.Contains(Param.ITEM))
                            {
                                Item item = new Item(data[Param.ITEM]);
                                if (stageInfo.stageType == StageInfo.STAGE_TYPE.SINGLE ||
                                    stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                                {
                                    if (!stageInfo.isBoss)
                                    {
                                        fishingResultData.isDropItem = true;
                                        fishingResultData.dropItemInfo = item;
                                    }
                                }
                            }
                            else
                                fishingResultData.isDropItem = false;

                            fishingResultData.rankingDataGlobalTop = fishRankingDataGlobalTop;
                            fishingResultData.rankingDataFriendTop = fishRankingDataFriendTop;
                            if (myRankingData != null)
                                fishingResultData.priviousBestSize = myRankingData.size;

                            // The history seq is kept so a later retry can send it back as
                            // FISH_HISTORY_SEQ.
                            if (data.Keys.Contains(Param.FISH_HISTORY_SEQ))
                            {
                                fishHistorySeq = int.Parse(data[Param.FISH_HISTORY_SEQ].ToString());
                            }

                            // mapMastery is replaced only when MY_MAP is present and non-null.
                            // Otherwise the previous value is copied into the result.
                            if (data.Keys.Contains(Param.MY_MAP) && data[Param.MY_MAP] != null)
                            {
                                mapMastery = int.Parse(data[Param.MY_MAP][Param.MAP_MASTERY].ToString());
                            }
                            print("mapMastery : " + mapMastery);
                            fishingResultData.mapMastery = mapMastery;

                            // Only one fish object exists at a time, so the previous one is
                            // destroyed before the new prefab is spawned.
                            if (fish != null)
                            {
                                Destroy(fish.gameObject);
                            }
                            GameObject goNewFish = null;
                            GameObject go = null;
                            // Normal stages load the prefab named by the reply's fishCode. Boss
                            // stages load the prefab of the first fishCountDic key instead, so the
                            // model can differ from the fish in the reply.
                            if (!stageInfo.isBoss)
                            {
                                go = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_FISH, fishCode);
                            }
                            else
                            {
                                List<int> keys = new List<int>(stageInfo.fishCountDic.Keys);
                                string firstFishCode = ItemDatabase.Instance.GetFishInfo(keys[0].ToString()).fishCode;
                                go = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_FISH, firstFishCode);
                            }                             

                            goNewFish = Instantiate(go);
                            // The fail fields are captured now, so the fish's identity is still
                            // available if the round is lost.
                            failFishName = currentFish.GetFishName();
                            failFishId = fishSeq;
                            failFishTier = currentFish.tier;

                            Transform fishTr = goNewFish.transform;
                            // Each new fish starts at the same spot in front of the camera. Boss
                            // fish are also scaled four times.
                            fishTr.position = new Vector3(0f, -3f, 60);

                            if (stageInfo.isBoss)
                                fishTr.localScale = new Vector3(4, 4, 4);

                            fish = goNewFish.GetComponent<Fish>();          // Fish Data - script
                            fish.size = fishLength;                         // Fish Size - Result UI - '특도 * cm'

                            // A kinematic, gravity-free Rigidbody is added to the mouth transform
                            // only when it has none, so the transform has a body that physics does
                            // not move.
                            if (!fish.fishMouseTr.GetComponent<Rigidbody>())
                            {
                                Rigidbody rb = fish.fishMouseTr.gameObject.AddComponent<Rigidbody>();
                                rb.useGravity = false;
                                rb.isKinematic = true;
                            }

                            if(!stageInfo.isBoss)
                                MakeDummyFish(fishCode); // fishs model Dummy Mesh draw

                            // Stats are derived only on SINGLE or TOURNAMENT stages. Example: base
                            // hp 100, fishPower 0.2 and option HP 5 give 100×1.2+5=125. Base str
                            // 40 gives 40×1.1 plus STR. Base dex 10 with mapDifficulty 2 gives
                            // 10+8 plus DEX. hpInit records the HP before the multipliers below.
                            if (stageInfo.stageType == StageInfo.STAGE_TYPE.SINGLE ||
                                stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                            {
                                FishOptionManager.Instance.SetFishOption(currentFish);

                                fishOption = FishOptionManager.Instance.GetFishOption;
                                fish.hp = (currentFish.hp * (1f + stageInfo.fishPower)) + fishOption.HP;
                                fish.power = (currentFish.str * (1 + stageInfo.fishPower * 0.5f)) + fishOption.STR;
                                fish.speed = (currentFish.dex + stageInfo.mapDifficulty * 4) + fishOption.DEX;
                                fish.defence = (currentFish.dp * (1 + stageInfo.fishPower * 0.5f)) + fishOption.DEF;
                                fish.hpInit = fish.hp;

                                fish.lv = currentFish.tier; // Fish Info = '어류 HP' , '어류 Tier'

                                fishingResultData.standardFishSize = currentFish.size; // +cm
                                fishingResultData.fishTier = currentFish.tier;

                                // Big-fish boosts apply only while isBigFishOn is set. HP up
                                // raises hp to 130% and resets hpInit to match. Defence up doubles
                                // defence. Both results are truncated to integers.
                                if (isBigFishOn)
                                {
                                    if (isBigFishHpUp)
                                    {
                                        fish.hp = (int)(fish.hp * 1.3f);
                                        fish.hpInit = fish.hp;
                                    }
                                    if (isBigFishDefUp)
                                    {
                                        fish.defence = (int)(fish.defence * 2);
                                    }
                                }

                                if (isRareFish)
                                {
                                    // Before stage 1 is cleared, rare fish get 120% HP. After that
                                    // they get 150% plus 10% per mapId, so mapId 3 turns 125 HP
                                    // into (int)(125×1.8)=225. hpInit is not updated, so the max
                                    // HP shown to poManager excludes this boost.
                                    if (PlayerPrefs.GetInt(preferenceInfo.STAGE_1_CLEAR, 0) == 0)
                                    {
                                        fish.hp = (int)(fish.hp * 1.2f);
                                    } else
                                    {
                                        fish.hp = (int)(fish.hp * (1.5f + (stageInfo.mapId * 0.1f)));
                                    }
                                }
                            }
                            // A retry fights a weaker fish: HP drops to 80%, and speed drops by 1
                            // only when it is above 1.
                            if (isRetryBonus)
                            {
                                fish.hp *= 0.8f;
                                if (fish.speed > 1)
                                    fish.speed -= 1;
                            }

                            // fishInfo keeps the database entry for the current fish for use
                            // outside this method.
                            fishInfo = currentFish;

                            if (stageInfo.isBoss)
                            {
                                if (!Statics.IsTutorial())
                                {
                                    fishInfo.hp *= 2;
                                }

                                // On boss stages the stats are recomputed with the same formulas,
                                // which replaces the earlier values, and then the bossUI boosts
                                // are applied. fishOption here is whatever the field holds at this
                                // point.
                                fish.hp = (currentFish.hp * (1 + stageInfo.fishPower)) + fishOption.HP;         // 개체치 적용
                                fish.power = (currentFish.str * (1 + stageInfo.fishPower * 0.5f)) + fishOption.STR;
                                fish.speed = (currentFish.dex + stageInfo.mapDifficulty * 4) + fishOption.DEX;
                                fish.defence = (currentFish.dp * (1 + stageInfo.fishPower * 0.5f)) + fishOption.DEF;
                                fish.hpInit = fish.hp;

                                fish.lv = currentFish.tier;

                                // Boss HP up raises hp to 130% and resets hpInit to match. Boss
                                // defence up doubles defence.
                                if (bossUI.isBossHpUp)
                                {
                                    fish.hp = (int)(fish.hp * 1.3f);
                                    fish.hpInit = fish.hp;
                                }

                                if (bossUI.isBossDefUp)
                                {
                                    fish.defence = (int)(fish.defence * 2);
                                }
                            }

                                //Fish Hook Success Class ----
                                poManager.fish = fish;
                                // The new fish and its max HP are assigned to poManager before
                                // PoGMStart and SetFeverDmg are called.
                                poManager.fishMaxHP = fish.hpInit;
                                poManager.PoGMStart();
                                poManager.SetFeverDmg();
                                //---------------------------
                                eventVal = 0;

                                // The top bar is hidden for the fight. The coroutine is started by
                                // name, so IEnum_updateFishMark must exist on this MonoBehaviour.
                                ui.cg_topbar.gameObject.SetActive(false);
                                isRequestServer = false;
                                StartCoroutine("IEnum_updateFishMark");

                                // Disabling and then re-enabling the water object makes Unity run
                                // its components' OnDisable and OnEnable again after the move.
                                ui.waterMove.transform.position = new Vector3(0, -10, 0);
                                ui.waterMove.SetActive(false);
                                ui.waterMove.SetActive(true);

                                // ServerOK is set only after the fish, its stats and poManager are
                                // ready.
                                state = State.ServerOK;
                            // This one fish code also starts its "w_swim" animation right away.
                            if (fishCode.Equals("f0010a")) {
                                print("f0010a");
                                fish.ani.Play("w_swim");
                            }

                            // x3Count grows by one for each successful start while x3 mode is on.
                            if (UserInfo.Instance().isx3Mode)
                                UserInfo.Instance().x3Count++;                          // 훅 하나 소모 카운트 증가
                            break;
                        // Status 301 opens an OK/Cancel popup. OK closes it and opens the shop on
                        // the cash page, and Cancel only closes it. State becomes ServerFAIL so
                        // the round does not start.
                        case 301:
                            PopupTypeC popupCash = PopupTypeC.Create(ui.cg_popup.transform);
                            PopupTypeC.OnDialogSelect removeLineAtCashPop = delegate (PopupTypeC.RESULT_TYPE resultType)
                            {
                                if (resultType == PopupTypeC.RESULT_TYPE.OK)
                                {
                                    popupCash.close();
                                    showShop(ShopController.SHOP_LOAD_SCENE_TYPE_CASH);
                                }
                                else
                                {
                                    popupCash.close();
                                }
                            };
                            string message3 = Localization.Instance.Get("common_not_enough_ruby");
                            popupCash.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message3, removeLineAtCashPop, string.Empty, false, string.Empty);
                            state = State.ServerFAIL;
                            break;
                        // Status 503 shows the same kind of popup with a hook-item message. OK
                        // opens the shop on the hook page.
                        case 503:
                            PopupTypeC popup = PopupTypeC.Create(ui.cg_popup.transform);
                            PopupTypeC.OnDialogSelect removeLineAtPop = delegate (PopupTypeC.RESULT_TYPE resultType)
                            {
                                if (resultType == PopupTypeC.RESULT_TYPE.OK)
                                {
                                    popup.close();
                                    showShop(ShopController.SHOP_LOAD_SCENE_TYPE_HOOK);
                                }
                                else
                                {
                                    popup.close();
                                }
                            };
                            string message = ShopText.Instance.GetEnoughItem(Localization.Instance.Get("post_hook"));
                            popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message, removeLineAtPop, string.Empty, false, string.Empty);
                            state = State.ServerFAIL;
                            break;
                        // Status 842 calls GMStart, turns x3 mode off and sets the stage's hook
                        // cost to 1.
                        case 842:                       // 훅 부족 시
                            GMStart();
                            UserInfo.Instance().isx3Mode = false;
                            stageInfo.hookCost = 1;
                            break;
                    }
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                }
                isRequestServer = false;
            };
            // The request starts here. Everything above in the delegate runs later, when the reply
            // arrives.
            sr.POST(NetworkData.URL_START_FISHING, param);      // 낚시 시작 API 호출
        }

        //------------------------
        // 리니오 낚시 시작(서버 요청)
        //------------------------
        void StartLeagueFishing(int timing = 0)
        {
            // The league version uses the same guard, so a call made while a request is in flight
            // still sets ServerWait and returns.
            state = State.ServerWait;
            if (isRequestServer)
                return;

            isRequestServer = true;

            // 파라미터 제작
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
            // League requests identify the league by the stage's tournamentViewSeq. They send
            // TIMING only when it is positive and send no tutorial, x3, special or fish-seq keys.
            param.Add(Param.LEAGUE_SEQ, stageInfo.tournamentViewSeq + "");
            if (timing > 0)
                param.Add(Param.TIMING, timing + "");
            // A league retry sends historySeq under HISTORY_SEQ, which is a separate counter from
            // fishHistorySeq in normal fishing.
            if (isRetryOK)
            {
                isRetryOK = false;
                isRetryBonus = true;
                param.Add(Param.HISTORY_SEQ, historySeq + "");
            }

            // 리니오 낚시 시작 요청
            ServerRequest sr = new ServerRequest(this, ui.cg_popup.transform);
            sr.SetCancelDelegate(ServerCancelDelegate);
            sr.OnDone = delegate (WWW www, int resultCode)
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData data = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(data[Param.STATUS].ToString(), out status);

                    switch (status)
                    {
                        case -1:
                            isRequestServer = false;
                            break;
                        case 0:
                            gamePopupManager.Init();            // 한번 더 하기 팝업 있을 경우 초기화

                            if (data.Keys.Contains(Param.HOOK))
                            {
                                int hook = int.Parse(data[Param.HOOK].ToString());
                                UserInfo.Instance().hook = hook;
                            }

                            if (data.Keys.Contains(Param.HOOK_DATE))
                            {
                                UserInfo.Instance().hook_date = ulong.Parse(data[Param.HOOK_DATE].ToString());
                                if (UserInfo.Instance().hook_date > 0)
                                {
                                    DateTime now = DateTime.UtcNow;
                                    UserInfo.Instance().hookEndDate = now.AddMilliseconds(UserInfo.Instance().hook_date);
                                }
                            }
                            if (data.Keys.Contains(Param.CASH))
                            {
                                UserInfo.Instance().cash = int.Parse(data[Param.CASH].ToString());
                            }

                            // historySeq is stored only when the reply includes it, for the next
                            // league retry.
                            if (data.Keys.Contains(Param.HISTORY_SEQ))
                            {
                                historySeq = int.Parse(data[Param.HISTORY_SEQ].ToString());
                            }

                            if (data.Keys.Contains(Param.MY_MAP) && data[Param.MY_MAP] != null)
                            {
                                mapMastery = int.Parse(data[Param.MY_MAP][Param.MAP_MASTERY].ToString());
                            }

                            fishingResultData.mapMastery = mapMastery;

                            JsonData fishData = data[Param.FISH_INFO];
                            currentFishInfo = new FishInfo(fishData);
                            fishSeq = fishData[Param.FISH_SEQ].ToString();
                            string fishName = fishData[Param.FISH_NAME].ToString();
                            string fishCode = fishData[Param.FISH_CODE].ToString().ToLower();
                            int fishLength = int.Parse(fishData[Param.LENGTH].ToString());
                            int rarity = int.Parse(fishData[Param.RARITY].ToString());
                            int coin = int.Parse(fishData[Param.COIN].ToString());
                            int exp = int.Parse(fishData[Param.EXP].ToString());
                            fishRariry = rarity;

                            RankingData fishRankingDataGlobalTop = null;
                            RankingData fishRankingDataFriendTop = null;
                            RankingData fishRankingDataMy = null;
                            if (fishData.Keys.Contains(Param.FIRST))
                            {
                                fishRankingDataGlobalTop = new RankingData(fishData[Param.FIRST]);
                            }

                            if (fishData.Keys.Contains(Param.FRIEND))
                            {
                                fishRankingDataFriendTop = new RankingData(fishData[Param.FRIEND]);

                            }

                            if (fishData.Keys.Contains(Param.MY))
                            {
                                fishRankingDataMy = new RankingData(fishData[Param.MY]);
                            }

                            // As in normal fishing, the name and base stats come from the local
                            // database entry for the returned fishSeq.
                            FishInfo currentFish = ItemDatabase.Instance.GetFishInfoNew(fishSeq);

                            // Fish Result data
                            fishingResultData.fishName = currentFish.GetFishName();
                            fishingResultData.fishCode = fishCode;
                            fishingResultData.fishSeq = fishSeq;
                            fishingResultData.rarity = rarity;
                            fishingResultData.fishSize = fishLength;

                            // League exp is never tripled, because x3 mode is not consulted here.
                            fishingResultData.exp = exp;
                            fishingResultData.coin = coin;

                            // Here the new-record flag is recomputed on every catch by comparing
                            // the length with the personal best. For example, 52 against 50 is a
                            // record, and 50 against 50 is not.
                            if (fishRankingDataMy == null)
                            {
                                fishingResultData.isNewFish = true;
                                fishingResultData.isNewRecord = true;
                            }
                            else
                            {
                                fishingResultData.isNewFish = false;
                                if (fishLength > fishRankingDataMy.size)
                                    fishingResultData.isNewRecord = true;
                                else
                                    fishingResultData.isNewRecord = false;
                            }

                            if (isSpecial)
                                fishingResultData.isSpecial = true;
                            else
                                fishingResultData.isSpecial = false;

                            // The item is recorded only on SINGLE or TOURNAMENT stages that are
                            // not boss stages.
                            if (data.Keys.Contains(Param.ITEM))
                            {
                                Item item = new Item(data[Param.ITEM]);
                                if (stageInfo.stageType == StageInfo.STAGE_TYPE.SINGLE ||
                                    stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                                {
                                    if (!stageInfo.isBoss)
                                    {
                                        fishingResultData.isDropItem = true;
                                        fishingResultData.dropItemInfo = item;
                                    }
                                }
                            }
                            else
                                fishingResultData.isDropItem = false;

                            fishingResultData.rankingDataGlobalTop = fishRankingDataGlobalTop;
                            fishingResultData.rankingDataFriendTop = fishRankingDataFriendTop;

                            if (fishRankingDataMy != null)
                                fishingResultData.priviousBestSize = fishRankingDataMy.size;

                            if (fish != null)
                            {
                                Destroy(fish.gameObject);
                            }
                            GameObject goNewFish = null;
                            GameObject go = null;
                            // League fish always use the prefab named by the reply's fishCode.
                            // There is no boss prefab swap and no 4x scale.
                            go = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_FISH, fishCode);
                            goNewFish = Instantiate(go);
                            failFishName = currentFish.GetFishName();
                            failFishId = fishSeq;
                            failFishTier = currentFish.tier;

                            Transform fishTr = goNewFish.transform;
                            fishTr.position = new Vector3(0f, -3f, 60);

                            fish = goNewFish.GetComponent<Fish>();          // Fish Data - script
                            fish.size = fishLength;                         // Fish Size - Result UI - '특도 * cm'

                            if (!fish.fishMouseTr.GetComponent<Rigidbody>())
                            {
                                Rigidbody rb = fish.fishMouseTr.gameObject.AddComponent<Rigidbody>();
                                rb.useGravity = false;
                                rb.isKinematic = true;
                            }

                            if(!stageInfo.isBoss)
                                MakeDummyFish(fishCode); // fishs model Dummy Mesh draw

                            // League stats use the base formulas without fish options or the big,
                            // rare and boss multipliers. Example: hp 100 with fishPower 0.5 gives
                            // 150, and dex 10 with mapDifficulty 1 gives speed 14.
                            fish.hp = (currentFish.hp * (1 + stageInfo.fishPower));
                            fish.power = (currentFish.str * (1 + stageInfo.fishPower * 0.5f));
                            fish.speed = (currentFish.dex + stageInfo.mapDifficulty * 4);
                            fish.defence = (currentFish.dp * (1 + stageInfo.fishPower * 0.5f));
                            fish.hpInit = fish.hp;

                            fish.lv = currentFish.tier; // Fish Info = '어류 HP' , '어류 Tier'

                            fishingResultData.standardFishSize = currentFish.size; // +cm

                            // tournamentValueCount is reset to 1 for every new league fish.
                            tournamentValueCount = 1;

                            // A league retry applies the same 80% HP and minus-one speed penalty,
                            // after hpInit has been set.
                            if (isRetryBonus)
                            {
                                fish.hp *= 0.8f;
                                if (fish.speed > 1)
                                    fish.speed -= 1;
                            }

                                //Fish Hook Success Class ----
                                poManager.fish = fish;
                                poManager.fishMaxHP = fish.hpInit;
                                poManager.PoGMStart();
                                poManager.SetFeverDmg();
                                //---------------------------
                                eventVal = 0;

                                ui.cg_topbar.gameObject.SetActive(false);
                                isRequestServer = false;
                                StartCoroutine("IEnum_updateFishMark");

                                ui.waterMove.transform.position = new Vector3(0, -10, 0);
                                ui.waterMove.SetActive(false);
                                ui.waterMove.SetActive(true);

                                // ServerOK is set only after the fish and poManager are ready. The
                                // reply handling has no status 842 case.
                                state = State.ServerOK;
                            break;
                        case 301:
                            PopupTypeC popupCash = PopupTypeC.Create(ui.cg_popup.transform);
                            PopupTypeC.OnDialogSelect removeLineAtCashPop = delegate (PopupTypeC.RESULT_TYPE resultType)
                            {
                                if (resultType == PopupTypeC.RESULT_TYPE.OK)
                                {
                                    popupCash.close();
                                    showShop(ShopController.SHOP_LOAD_SCENE_TYPE_CASH);
                                }
                                else
                                {
                                    popupCash.close();
                                }
                            };
                            string message3 = Localization.Instance.Get("common_not_enough_ruby");
                            popupCash.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message3, removeLineAtCashPop, string.Empty, false, string.Empty);
                            state = State.ServerFAIL;
                            break;
                        case 503:
                            PopupTypeC popup = PopupTypeC.Create(ui.cg_popup.transform);
                            PopupTypeC.OnDialogSelect removeLineAtPop = delegate (PopupTypeC.RESULT_TYPE resultType)
                            {
                                if (resultType == PopupTypeC.RESULT_TYPE.OK)
                                {
                                    popup.close();
                                    showShop(ShopController.SHOP_LOAD_SCENE_TYPE_HOOK);
                                }
                                else
                                {
                                    popup.close();
                                }
                            };
                            string message = ShopText.Instance.GetEnoughItem(Localization.Instance.Get("post_hook"));
                            popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message, removeLineAtPop, string.Empty, false, string.Empty);
                            state = State.ServerFAIL;
                            break;
                    }
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                }
                isRequestServer = false;
            };
            // The league request goes to its own endpoint, and its reply is handled by the
            // delegate above.
            sr.POST(NetworkData.URL_SET_LEAGUE_JOIN_M, param);      // 리니오 낚시 시작 API 호출
        }

        //------------------------
        // 결과창 awake / 낚시 성공 - 물고기 판매하기
        //------------------------
        public void OnClick_sell()
        {
            // isSell stops repeated taps from selling twice. It is not cleared in this method.
            if (isSell)     // 서버에 물고기 팔기 요청 시 true
                return;

            isSell = true;

            // The result screen closes first. Tournament stages then end the tournament, and other
            // stages call UpdateFishing with 0 as the first argument.
            resultManager.CloseResult();

            if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
            {
                TournamentEnd(0, false);
            }
            else
            {
                UpdateFishing(0, false, false);
            }
        }

        //------------------------
        // 결과창 awake / 낚시 성공시 - 한 번 더하기
        //------------------------
        public void OnClick_add()
        {
            // This handler matches OnClick_sell except that it has no isSell guard and passes 1 to
            // UpdateFishing on non-tournament stages.
            resultManager.CloseResult();
            if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
            {
                TournamentEnd(0, false);
            }
            else
            {
                UpdateFishing(1, false, false);
            }
        }

        /// <summary>
        /// Returns the whole seconds left until stageInfo.eventEndDate, measured against the
        /// current UTC time converted to local time. A past end date returns 0, never a negative
        /// number.
        /// </summary>
        public int getCurrentEndTime()
        {
            TimeSpan leftTime = stageInfo.eventEndDate - System.DateTime.UtcNow.ToLocalTime();
            int seconds = (int)leftTime.TotalSeconds;

            if (seconds < 0)
            {
                seconds = 0;
            }
            return seconds;
        }

        /// <summary>
        /// Returns text only for tournament stages and an empty string otherwise. Example: 3725
        /// seconds is 1 hour (3725/60/60), 2 minutes (62%60) and 5 seconds (3725%60), which formats
        /// as "01:02:05".
        /// </summary>
        public string getPrintEndTime()
        {
            string returnStr = string.Empty;
            if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
            {
                returnStr = ((getCurrentEndTime() / 60 / 60).ToString("00") + ":" + (getCurrentEndTime() / 60 % 60).ToString("00") + ":" + (getCurrentEndTime() % 60).ToString("00"));
            }
            return returnStr;
        }
    }
}
