/*
 * Prepares the fishing scene for a round and sets up the manager's links to the rest of the scene.
 * Init first clears per-round flags, UI panels, coroutines and audio. Only while isInit is false
 * does it read the stage from Statics, find the scene managers, and load the background, character
 * and fish from asset bundles. Later calls re-place the existing fish, rebuild the character only
 * if its prefab changed, and fade the fighting UI back in. The order matters: stageInfo must be
 * set before the boss and FBA branches, and the character must exist before fishing.poleEnd is
 * read. CheckMenuNew, BossTutorialInit and OnDestroy handle the menu marker, the boss tutorial and
 * the battle-mode flag.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using UnityEngine.Purchasing;

namespace renrira
{
    public partial class GameManager : MonoBehaviour
    {
        void Init()
        {

            // These resets run on every call, before the first-call split, so each round starts
            // from the same cleared flags however the previous round ended.
            isWait = false;
            isStarting = true;
            isDummySet = false;
            isSpecial = false;
            isBigFishOn = false;
            hookingMode = true;
            camType = CamType.CENTER;
            isBossSlideSound = false;
            isMissDmg = false;
            isSmiteAdditionalRobbery = false;
            if (!ui.boatAndCharacter.gameObject.activeSelf)
            {
                ui.boatAndCharacter.gameObject.SetActive(true);
            }
            // The ScreenWater lookup is cached after the first find, and the component is switched
            // off at the start of every round.
            if (screenWater == null)
            {
                screenWater = FindObjectOfType<ScreenWater>();
            }
            screenWater.enabled = false;
            ui.go_landingSunLight.SetActive(false);
            isPlayFishing = false;
            // Stops every coroutine on this component, including the ones started by name near the
            // end of Init. The restarts below therefore never leave two copies running.
            StopAllCoroutines();
            isExtremeAttack = false;
            isFirstJump = true;
            // Guarded so Init still works when no SoundManager instance exists. The game music
            // volume is set to 0.4 for the round.
            if (SoundManager.ins)
            {
                SoundManager.ins.StopBgm();
                SoundManager.ins.SetGameBGMVolume(0.4f);
            }
            ui.cg_tension.gameObject.SetActive(true);
            ui.animReelBtn.gameObject.SetActive(true);
            // Layer -1 with normalized time 0 restarts the reel button animation from its first
            // frame.
            ui.animReelBtn.Play("Reel_Push", -1, 0f);
            ui.tr_fishGaugeInfoFolder.gameObject.SetActive(false);
            ui.go_lineLength.SetActive(false);
            ui.cg_fighting.alpha = 0f;
            ui.comboAnim.gameObject.SetActive(false);
            ui.leftDirection.gameObject.SetActive(false);
            ui.rightDirection.gameObject.SetActive(false);
            ui.anim_upDirection.gameObject.SetActive(false);
            ui.anim_leftRightDirection.gameObject.SetActive(false);
            ui.go_feverMsg.SetActive(false);
            tr_ExtremeFish.gameObject.SetActive(false);
            // The extreme fish is hidden and put back at the world origin with no rotation, so the
            // next round starts it from a known pose.
            tr_ExtremeFish.position = Vector3.zero;
            tr_ExtremeFish.eulerAngles = Vector3.zero;
            ui.go_tensionHigh.SetActive(false);
            ui.go_tensionLow.SetActive(false);
            dummyCount = 0;
            ui.go_getRodCard.SetActive(false);
            for (int i = 0; i < ui.img_getRodCard.Length; i++)
            {
                ui.img_getRodCard[i].gameObject.SetActive(false);
            }
            ui.anim_robEf.gameObject.SetActive(true);
            ui.anim_robCard.gameObject.SetActive(true);

            specialAtkCount = 0;
            isAnimCastingWait = false;

            // Both wake particle objects get the same local position. Which one is active is
            // chosen later from stageInfo.isBoss, or by BossTutorialInit.
            waterPtcs.moveBoss.transform.localPosition = new Vector3(-84.6f, 0f, 222f);
            waterPtcs.moveNomal.transform.localPosition = new Vector3(-84.6f, 0f, 222f);
            fBARobberyItemList.Clear();

            dummyDefence.gameObject.SetActive(false);
            ui.tr_specialBuffGrid.gameObject.SetActive(false);
            ui.go_bigFishBuff.SetActive(false);

            netLine.gameObject.SetActive(false);

            // One-time setup. Wires popups and HUD to this manager, resolves the stage, finds
            // scene components and loads the background.
            if (!isInit)
            {
                TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_GAME, false);
                TopHUDController.Instance.SetGameManager(this);
                ui.questRewardPopup.SetCloseDelegate(OnCloseDelegate);
                ui.questRewardPopup.SetGameManager(this);
                ui.unlockMapStagePopup.SetGameManager(this);
                ui.tornadoDmg.SetGameManager(this);
                ui.effectGetGold.SetGameManager(this);
                ui.effectGetGold.SetCloseDelegate(OnCloseEffectGoldDelegate);

                // Any exception thrown while reading Statics.stageInfo or filling the tournament
                // fields falls back to a default SINGLE stage built with (1, 1).
                try
                {
                    // A stageSeq of 0 is treated as no stage chosen and gets the same default as
                    // the exception path.
                    if (Statics.stageInfo.stageSeq != 0)
                    {
                        stageInfo = Statics.stageInfo;

                        if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                        {
                            ui.tournamentUI.textTournamentTime.text = getPrintEndTime();
                            ui.tournamentUI.textTopRecord.text = "0";
                            ui.tournamentUI.textMyRecord.text = "0";
                        }
                        else if (stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
                        {
                            // Battle mode is stored both here and on the UserInfo singleton.
                            // OnDestroy clears the UserInfo copy when this manager is destroyed.
                            isBattleMode = true;
                            UserInfo.Instance().isBattleMode = true;
                        }
                        ui.mySlotQuest.SetActive(false);
                    }
                    else
                        stageInfo = new StageInfo(StageInfo.STAGE_TYPE.SINGLE, 1, 1);
                }
                catch (Exception)
                {
                    stageInfo = new StageInfo(StageInfo.STAGE_TYPE.SINGLE, 1, 1);
                }

                RenderSettings.fog = false;

                // Boss setup takes its fish from the first key of fishCountDic. This code sits
                // outside the try block, so an empty dictionary makes index 0 throw out of Init.
                if (stageInfo.isBoss)
                {
                    waterPtcs.moveBoss.gameObject.SetActive(true);
                    waterPtcs.moveNomal.gameObject.SetActive(false);
                    isBossAnim = false;

                    isBigFish = true;

                    List<int> dicKeyValues = new List<int>(stageInfo.fishCountDic.Keys);
                    FishInfo curfishInfo = ItemDatabase.Instance.GetFishInfo(dicKeyValues[0].ToString());
                    MakeDummyFish(curfishInfo.fishCode);
                    fishInfo = curfishInfo;
                    bossManager.SetBossInfo(stageInfo.mapId, curfishInfo.level, Localization.Instance.Get("fish_" + curfishInfo.fishSeq));
                    // The boss retry flag is kept in PlayerPrefs as the string "YES" or "NO". It
                    // is reset to "NO" right away, so a retry affects only this one load, and it
                    // also hides the retry button.
                    if (PlayerPrefs.GetString(preferenceInfo.CHECK_BOSS_RETRY, "NO").Equals("YES"))
                    {
                        PlayerPrefs.SetString(preferenceInfo.CHECK_BOSS_RETRY, "NO");
                        bossManager.go_retryBtn.SetActive(false);
                        isBossRetry = true;
                    }
                    bossUI.SetBossHpInfo(curfishInfo, stageInfo.mapId);

                    bossUI.SetBossDebuff(stageInfo.buffCount, stageInfo.bossBuff1, stageInfo.bossBuff2);

                    // HP and box info start hidden in both branches, so something outside Init
                    // must show them.
                    bossUI.go_hpInfo.SetActive(false);
                    bossUI.go_boxInfo.SetActive(false);
                }
                else
                {
                    waterPtcs.moveBoss.gameObject.SetActive(false);
                    waterPtcs.moveNomal.gameObject.SetActive(true);
                    bossUI.go_hpInfo.SetActive(false);
                    bossUI.go_boxInfo.SetActive(false);
                }

                // Collects every AudioSource on this object. They are stopped and reset to full
                // volume later on each call.
                aSources = GetComponents<AudioSource>();
                fishing = GetComponent<FishingControl>();

                poManager = FindObjectOfType<PoGameManager>();

                resultManager = FindObjectOfType<ResultManager>();

                poleSkillManager = FindObjectOfType<PoleSkillManager>();

                battleFishSkillManager = FindObjectOfType<BattleFishSkillManager>();

                gamePopupManager = FindObjectOfType<GamePopupManager>();

                ambientSoundManager = FindObjectOfType<AmbientSoundManager>();


                // These two helpers are looked up only for FBA stages. The battle-mode fish setup
                // below relies on them.
                if (stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
                {
                    fishSwapHelper = FindObjectOfType<FishSwapHelper>();
                    fBAGameManager = FindObjectOfType<FBAGameManager>();
                }

                skyboxScript = FindObjectOfType<SkyboxScript>();

                skyboxScript.SetChangeSkyDelegate(OnChangeSky);

                print("sky box");
                // The boss skybox wins first. Tutorials get their own skybox unless the tutorial
                // is the boss one, which BossTutorialInit switches to the boss skybox later.
                // Everything else uses the normal skybox.
                if (stageInfo.isBoss)
                {
                    print("boxx");
                    skyboxScript.SetSkybox(SkyboxScript.SKYBOX_TYPE.BOSS);
                }
                else if (Statics.IsTutorial() && tutorialManager.GetTutorialType() != TutorialManager.TUTORIAL_TYPE.BOSS_FISHING)
                {
                    print("tuto");
                    skyboxScript.SetTutorialSkyBox();
                }
                else
                {
                    print("null");
                    skyboxScript.SetSkybox(SkyboxScript.SKYBOX_TYPE.NORMAL);
                }

                string[] stageDatas;
                // Only the first '/'-separated part of stageData is used, as the background prefab
                // name. Without a '/', the whole string becomes index 0.
                stageDatas = Statics.stageData.Split('/');

                if(ambientSoundManager != null)
                {
                    // Ambient audio is chosen from whether the weather is clear, and it plays only
                    // if an AmbientSoundManager exists.
                    ambientSoundManager.SetAudio(weatherManager.isClear);
                    ambientSoundManager.AudioPlay();
                }

                ui.retryPopup.SetActive(false);
                poManager.SetGameManager(this);
                fishBallAttackController.SetGameManager(this);
                // The background is built only once. A tournament stage also loads its extra
                // object at the same time.
                if (bgGameObject == null)
                {
                    GameObject originalObj = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, stageDatas[0]);
                    bgGameObject = Instantiate(originalObj);

                    if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                    {
                        GameObject tournamentOriginalObj = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, "tournament_obj");
                        tournamentObj = Instantiate(tournamentOriginalObj);
                    }

                    print("bg SetBgColor");
                    SetBgColor();

                    // The ocean is found by a child named "Ocean" and a component named "Ocean".
                    // If that child is missing, Find returns null and the .gameObject access
                    // throws.
                    skyboxScript.SetOceanData(bgGameObject.transform.Find("Ocean").gameObject.GetComponent("Ocean") as Ocean);
                }

                setEquipItem();

                // Each optional popup controller gets this manager only if it is assigned in the
                // scene.
                if (scenePopupControllers.postController != null)
                {
                    scenePopupControllers.postController.SetGameManager(this);
                }
            
                if (scenePopupControllers.missionController != null)
                {
                    scenePopupControllers.missionController.SetGameManager(this);
                }

                if (scenePopupControllers.myRoomController != null)
                {
                    scenePopupControllers.myRoomController.SetGameManager(this);
                }

                if (scenePopupControllers.fishTankManager != null)
                {
                    scenePopupControllers.fishTankManager.SetGameManager(this);
                }

                if (scenePopupControllers.fishBookController != null)
                {
                    scenePopupControllers.fishBookController.SetGameManager(this);
                }

                if (ui.shop != null)
                {
                    shopController = (ShopController)ui.shop.GetComponent(typeof(ShopController));
                    shopController.SetGameManager(this);
                }

                ui.tournamentUI.cg_tournamentMode.gameObject.SetActive(false);
                // The map label is taken from the resolved stageSeq, so it shows the default stage
                // when the fallback was used.
                ui.questInfo.txtMap.text = MapStageName.Instance.GetStageName(stageInfo.stageSeq);

                if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                {
                    SetTournamentInfo(false);
                }  
                RenderSettings.fog = false;
                // Single stages reset the rare fish point whenever the stage changes. Example:
                // last played 5 and now 7 gives RARE_FISH_POINT 0 and LAST_PLAY_STAGE 7, while
                // replaying 7 keeps the points.
                if (stageInfo.stageType == StageInfo.STAGE_TYPE.SINGLE)
                {
                    int iCheck = PlayerPrefs.GetInt(preferenceInfo.LAST_PLAY_STAGE, 0);
                    if (iCheck != stageInfo.stageSeq)
                    {
                        PlayerPrefs.SetInt(preferenceInfo.RARE_FISH_POINT, 0);
                    }
                    PlayerPrefs.SetInt(preferenceInfo.LAST_PLAY_STAGE, stageInfo.stageSeq);
                }

                ui.reelEvent.SetGameManager(this);
                // Each dummy entry gets the same PoGameManager found above.
                castringMsgs.Init();

                for (int i = 0; i < ui.dummy.Length; i++)
                {
                    ui.dummy[i].poManager = poManager;
                }
                
                // A non-null accessToken gates every server-backed step in Init: special buffs,
                // pole options, the chosen character, post checks and poManager info.
                if (UserInfo.Instance().accessToken != null)
                {
                    SetSpecialBuff();
                }
            }
            else
            {
                // Calls after the first skip all setup and only restart the high-wave effect.
                weatherManager.PlayWaveHigh();
            }

            SetFishGroup();

            if (UserInfo.Instance().accessToken != null)
            {
                poleSkillManager.SetPoleOption();
            }

            // The tournament countdown coroutine has to be restarted on every call, because
            // StopAllCoroutines ended it earlier.
            if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
            {
                StartCoroutine("IEnum_printEndTime");
            }
            else if (stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
            {
                fbaDefUserInfo = UserInfo.Instance().GetFBADefUserInfo();
                fBADefUserUI.SetDefInfo(fbaDefUserInfo);
                // Every FBA fish's skill info is added to the defender UI before InitSkillSet runs
                // once on the full set.
                for (int i = 0; i < UserInfo.Instance().GetFBAFishInfoList().Count; i++)
                {
                    fBADefUserUI.SetFbaFishSkillInfo(UserInfo.Instance().GetFBAFishInfoList()[i]);
                }
                fBADefUserUI.InitSkillSet();
            }

            FishLine[] fishLines = FindObjectsOfType<FishLine>();
            for (int i = 0; i < fishLines.Length; i++)
            {
                fishLines[i].gameObject.SetActive(true);
            }

            ui.cg_landing.gameObject.SetActive(false);
            ui.cg_fighting.gameObject.SetActive(true);

            print("isInit : " + isInit);

            // The first call shows the game after a 2 second delay through Invoke, and may turn
            // the stage into the boss tutorial.
            if (!isInit)
            {
                Invoke("WaitShow", 2f);

                if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.BOSS_FISHING)
                {
                    BossTutorialInit();
                }
            }
            else
            {
                print("hm.." + isInit);
                // On later calls the fighting canvas fades from alpha 0, set near the top, up to 1
                // over one second.
                LeanTween.value(ui.cg_fighting.gameObject, (float t) =>
                {
                    ui.cg_fighting.alpha = t;
                }, 0f, 1f, 1f);
            }

            // The manager and the fishing control both return to Ready before the input and update
            // coroutines start below.
            state = State.Ready;
            fishing.state = FishingControl.State.Ready;
            gameAnim.Play("empty");
            polePullFactorTarget = 0f;
            isOnFever = false;
            isOnTouchFever = false;
            isOnExtreme = false;
            isOnFishEvent = false;

            ui.cg_topbar.gameObject.SetActive(true);
            TopHUDController.Instance.UpdateTopbarInfo();
            SetAlpha(1f);

            if (ui.unlockMapStagePopup.isOpen)
            {
                ui.unlockMapStagePopup.gameObject.SetActive(true);
            }

            // Tension starts in the middle at 0.5, and the slider fill mirrors it.
            fishing.tension = 0.5f;
            ui.img_tensionSlide.fillAmount = fishing.tension;

            foreach (AudioSource aSource in aSources)
            {
                aSource.volume = 1f;
                aSource.Stop();
            }
            isFail = false;
            isFailSoundPlay = false;
            isFishGroggy = false;

            isTimeSet = false;
            isRetryBonus = false;

            fishing.velXForJump = 0;

            // The line-length label is moved up to y 165 for boss stages and 181 for FBA stages.
            // Tournament stages instead show the tournament group that first-call setup hid.
            if (stageInfo.isBoss)
            {
                ui.go_lineLength.transform.localPosition = new Vector3(ui.go_lineLength.transform.localPosition.x, 165f);
            }
            else if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
            {
                ui.tournamentUI.cg_tournamentMode.gameObject.SetActive(true);
            }
            else if (stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
            {
                ui.go_lineLength.transform.localPosition = new Vector3(ui.go_lineLength.transform.localPosition.x, 181);
            }

            vibStartTime = DateTime.UtcNow;

            isRequestServer = false;
            isSell = false;

            isBossStartCheck = false;
            isBossLandingCheck = false;
            robberyCount = 0;
            // The character is created only on the first call. Character 2 is scaled to 0.9 and
            // later gets a 15 degree camera FOV offset. Users without an access token get a fixed
            // prefab.
            if (!isInit)
            {
                if (character != null)
                {
                    Destroy(character.gameObject);
                }
                if (UserInfo.Instance().accessToken != null)
                {
                    if (UserInfo.Instance().selectCharacter == 2)
                    {
                        character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), tr_boat, new Vector3(0f, 2f, -0.388f), Vector3.zero, new Vector3(0.9f, 0.9f, 0.9f)).GetComponent<Character>();
                    }
                    else
                    {
                        character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), tr_boat, new Vector3(0f, 2f, -0.388f), Vector3.zero, Vector3.one).GetComponent<Character>();
                    }

                    // The equipped rod item is put on the new character right after it spawns.
                    character.ChangeRod(UserInfo.Instance().equipRod.item.itemSeq);

                }
                else
                {
                    character = CharacterManager.Instance.SetCharacter("FC_C01_001", tr_boat, new Vector3(0f, 2f, -0.388f), Vector3.zero, Vector3.one).GetComponent<Character>();
                }
                SetCharacterColor();
                fishing.characterAnim = character.anim;
                if (UserInfo.Instance().selectCharacter == 2)
                {
                    character.camFovOffsetOnStartJump = 15f;
                }
                // Handlers are attached only in the first-call branch, so later calls do not stack
                // them on the same character.
                character.onClick += OnClickCharacter;
                character.SetOnCreateCharacterDelegate(OnCreateCharacter);

            }
            else
            {
                if (character != null)
                {
                    //캐릭터 교체중이란 상황을 체크해서 refresh.
                    if (!character.name.Equals(UserInfo.Instance().GetCharPrefabName()))
                    {
                        // On a mismatch the old object is destroyed and MakeCharacter builds its
                        // replacement.
                        Destroy(character.gameObject);

                        MakeCharacter();
                    }
                }
            }

            if (!isInit)
            {
                if (fish != null)
                {
                    Destroy(fish.gameObject);
                }
                GameObject fishObj = null;

                // Battle mode builds one fish per FBA fish entry. Each fish's stats come from its
                // info, the defender's percentages and the shared options.
                if (isBattleMode)
                {
                    FishOptionManager.Instance.SetFBAFishOption(UserInfo.Instance().GetFBAFishInfoList());

                    // Every option adds in the values of every other option (i ≠ j). With three
                    // fish, each option takes in the other two, which is six calls in total.
                    for (int i = 0; i < FishOptionManager.Instance.GetFBAFishOptionList.Count; i++)
                    {
                        for (int j = 0; j < FishOptionManager.Instance.GetFBAFishOptionList.Count; j++)
                        {
                            if (i != j)
                            {
                                FishOptionManager.Instance.GetFBAFishOptionList[i].AddAllOptionValue(FishOptionManager.Instance.GetFBAFishOptionList[j]);
                            }
                        }
                    }

                    // The check pass runs only after all values have been summed, so each check
                    // sees the combined options.
                    for (int i = 0; i < FishOptionManager.Instance.GetFBAFishOptionList.Count; i++)
                    {
                        for (int j = 0; j < FishOptionManager.Instance.GetFBAFishOptionList.Count; j++)
                        {
                            if (i != j)
                            {
                                FishOptionManager.Instance.GetFBAFishOptionList[i].AddAllOptionCheck(FishOptionManager.Instance.GetFBAFishOptionList[j]);
                            }
                        }
                    }

                    for (int i = 0; i < UserInfo.Instance().GetFBAFishInfoList().Count; i++)
                    {
                        FBAFishInfo info = UserInfo.Instance().GetFBAFishInfoList()[i];

                        GameObject obj = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_FISH, info.fishCode);
                        FishOptionManager.FishOption option = FishOptionManager.Instance.GetFBAFishOptionList[i];

                        fishObj = Instantiate(obj);
                        MakeDummyFish(info.fishCode);
                        Transform fishTr = fishObj.transform;
                        fishTr.position = new Vector3(0f, -3f, 60f);
                        Fish tmpFish = fishObj.GetComponent<Fish>();

                        if (!tmpFish.fishMouseTr.GetComponent<Rigidbody>())
                        {
                            Rigidbody mouthRigidbody = tmpFish.fishMouseTr.gameObject.AddComponent<Rigidbody>();
                            mouthRigidbody.useGravity = false;
                            mouthRigidbody.isKinematic = true;
                        }

                        // Example: info.hp 1000, hpPercent 100, HP 50, ALL_HP 20 gives 1070. With
                        // isAllHpPercent and ALL_HP_PERCENT 10, another 100 is added.
                        tmpFish.hp = info.hp * (fbaDefUserInfo.hpPercent / 100) + option.HP + option.ALL_HP;
                        if (option.isAllHpPercent)
                        {
                            tmpFish.hp += info.hp * (option.ALL_HP_PERCENT * 0.01f);
                        }

                        // Defence follows the same pattern as HP: defPercent scales the base, then
                        // the flat and percentage bonuses are added.
                        tmpFish.defence = info.dp * (fbaDefUserInfo.defPercent / 100) + option.DEF + option.ALL_DEF;
                        if (option.isAllDefPercent)
                        {
                            tmpFish.defence += info.dp * (option.ALL_DEF_PERCENT * 0.01f);
                        }

                        tmpFish.power = info.str + option.STR;
                        tmpFish.speed = info.dex + option.DEX;
                        tmpFish.lv = info.tier;

                        // hpInit is taken only after all bonuses, so it records the boosted
                        // starting HP.
                        tmpFish.hpInit = tmpFish.hp;

                        // List order matches both the FBA info list and the option list index.
                        // Element 0 becomes the active fish.
                        fBAFishList.Add(tmpFish);

                        // Every fish starts inactive. The swap helper turns on only the first one
                        // below.
                        tmpFish.gameObject.SetActive(false);
                    }

                    //첫번째 물고기를 세팅해준다.
                    fish = fBAFishList[0];
                    fishOption = FishOptionManager.Instance.GetFBAFishOptionList[0];
                    fishSwapHelper.SetActiveFish(fBAFishList[0]);
                    poManager.fish = fish;
                    poManager.fishMaxHP = fish.hp;

                    // Reads entries 0, 1 and 2, so the FBA fish info list must hold at least three
                    // fish.
                    fBAGameManager.SetFBAFish(this, UserInfo.Instance().GetFBAFishInfoList()[0].fishSeq.ToString(), UserInfo.Instance().GetFBAFishInfoList()[1].fishSeq.ToString(), UserInfo.Instance().GetFBAFishInfoList()[2].fishSeq.ToString());

                }
                else
                {
                    // Outside battle mode a single fish is loaded from a fixed asset name and
                    // placed at the same start point used on later calls.
                    GameObject fishOriginalObj = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_FISH, "2b052r");

                    fishObj = Instantiate(fishOriginalObj);

                    Transform tr = fishObj.transform;
                    tr.position = new Vector3(0f, -3f, 60f);
                    fish = fishObj.GetComponent<Fish>();
                    // Adds a kinematic, gravity-free Rigidbody to the mouth transform if it has
                    // none. Physics then will not move it, while code can still position it.
                    if (!fish.fishMouseTr.GetComponent<Rigidbody>())
                    {
                        //어차피 리지드바디가 깊게 붙어있는 구조라서 물곤가하는 태그나, 이름을 다 알고있으니, 하드코딩 고고씽.
                        Rigidbody rigidbody = fish.fishMouseTr.gameObject.AddComponent<Rigidbody>();
                        rigidbody.useGravity = false;
                        rigidbody.isKinematic = true;
                    }
                }
            }
            else
            {
                // Later calls reuse the existing fish. It goes back to its start point and is
                // moved recursively to layer 0.
                fish.transform.position = new Vector3(0f, -3f, 60f);
                ChangeLayersRecursively(fish.tr, 0);
            }

            if (stageInfo.stageType == StageInfo.STAGE_TYPE.SINGLE || stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
            {
                // A pending fail popup is used up once. The retry cost is "3" when the failed
                // fish's tier is above 1 and "2" otherwise.
                if (isFailPopup)
                {
                    isFailPopup = false;
                    ui.textFailFishName.text = failFishName;
                    ui.imgFailFishImg.sprite = ItemDatabase.Instance.GetAllBattleFishDictionary()[failFishId].GetFishImage();
                    if (failFishTier > 1)
                    {
                        ui.txtRetryRuby.text = "3";
                    }
                    else
                    {
                        ui.txtRetryRuby.text = "2";
                    }
                    ui.retryPopup.SetActive(true);
                    ui.animReelBtn.gameObject.SetActive(false);
                }
            }
            // The lure is looked up once and cached, and LureSet runs on every call.
            if (lure == null)
            {
                lure = FindObjectOfType<Lure>();
                LureSet();
            }
            else
            {
                LureSet();
            }

            // The line end is taken from the character's dummyLine, so the character must exist by
            // this point.
            fishing.poleEnd = character.dummyLine;

            fishing.Init();
            poManager.PoGMStart();
            // Runs after PoGMStart, so any coroutine that PoGMStart started on poManager is
            // stopped as well.
            poManager.StopAllCoroutines();
            // Camera-test mode runs the fish-state updater instead of the camera updater. The
            // camera coroutine is stopped by name before it is restarted, so only one copy runs.
            if (isCamTest)
                StartCoroutine("IEnum_updateFishState");
            if (!isCamTest)
            {
                StopCoroutine("IEnum_updcateCam");
                StartCoroutine("IEnum_updcateCam");
            }

            // These are started by string name, which is what lets StopCoroutine by name and
            // StopAllCoroutines end them on the next call.
            StartCoroutine("IEnum_attack");
            StartCoroutine("IEnum_updateUI");
            StartCoroutine("IEnum_updateSound");

            // The first call snaps to the tilt loop and blends into idle. Later calls blend
            // straight into the loop from the pose the last round ended in.
            if (isInit)
            {
                character.anim.CrossFade("m_tilt_loop", 0.1f);
            }
            else
            {
                character.anim.Play("m_tilt_loop");
                character.anim.CrossFade("m_tilt_idle_01", 0.1f);
            }
            
            if (UserInfo.Instance().accessToken != null)
            {
                CheckPost();
                poManager.SetInFo();
            }

            // Turning the popup canvas off and on again re-runs the OnDisable and OnEnable
            // handlers of everything under it.
            ui.cg_popup.gameObject.SetActive(false);
            ui.cg_popup.gameObject.SetActive(true);
            // isStarting is cleared only here, after all setup. It was set to true at the top of
            // Init.
            isStarting = false;

            UserInfo.Instance().CheckPotionBuffList();
            // Buff slots are indexed from zero while the buff dictionary keys start at 1. Slot 0
            // reads key 1, and a slot with no key is hidden.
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

            for (int i = 0; i < ui.eventBuff.Length; i++)
            {
                ui.eventBuff[i].SetEventBuffInfo(i);
            }

            for (int i = 0; i < attackPtcs.Length; i++)
            {
                attackPtcs[i].SetActive(false);
            }

            for (int i = 0; i < fishDamages.Length; i++)
            {
                fishDamages[i].Init(this);
            }

            // Creating these iterators does not start them. The wind 4 iterator is made only on
            // the first battle-mode call, while the wind 5 iterator is rebuilt on every call.
            if (isBattleMode && !isInit)
            {
                iEnumWind4 = MoveWind4();
            }

            // From here on isInit is true, so later calls take the lighter branches above.
            isInit = true;
            fightingTime = 0;
            buffSuccessCount = 0;
            debuffCount = 0;
            buffCount = 0;
            bigFishRate = 0;

            // The keys are copied into a list before the loop, and each buff and debuff is reset
            // through its own Init.
            List<int> dicKeys = new List<int>(poManager.dicBuff.Keys);
            for (int i = 0; i < dicKeys.Count; i++)
            {
                poManager.dicBuff[dicKeys[i]].Init();
            }

            List<int> debuffdicKeys = new List<int>(poManager.dicDeBuff.Keys);
            for (int i = 0; i < debuffdicKeys.Count; i++)
            {
                poManager.dicDeBuff[debuffdicKeys[i]].Init();
            }

            iEnumWind5 = MoveWind5();

            isMissionRequest = false;

            TopbarUpdate();

            IsRareFish(false);

            //x3모드 카운트 50 넘을 시 x3모드 해제.
            if (UserInfo.Instance().x3Count >= 50)
            {
                UserInfo.Instance().isx3Mode = false;
                // hookCost is forced back to 1 only here. Below a count of 50 the stage keeps its
                // current hookCost.
                stageInfo.hookCost = 1;
            }
            ui.go_x3Mode.SetActive(UserInfo.Instance().isx3Mode);

            SetAttackParticle();
            // The time scale is restored to normal speed in case the last round ended while it was
            // changed.
            Time.timeScale = 1f;
            CheckMenuNew();
        }
        /// <summary>
        /// Shows the menu's new-item marker if any reward, boss-unlock, make or menu flag is set.
        /// The else-if chain works as an OR and hides the marker only when all of them are false.
        /// </summary>
        public void CheckMenuNew()
        {


            if (UserInfo.Instance().IsNewFBAREWARD)
            {
                go_menuNew.SetActive(true);
            }
            else if (PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_01, 0) == 1)
            {
                go_menuNew.SetActive(true);
            }
            else if (PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_02, 0) == 1)
            {
                go_menuNew.SetActive(true);
            }
            else if (PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_03, 0) == 1)
            {
                go_menuNew.SetActive(true);
            }
            else if (PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_04, 0) == 1)
            {
                go_menuNew.SetActive(true);
            }
            else if (PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_05, 0) == 1)
            {
                go_menuNew.SetActive(true);
            }
            else if (PlayerPrefs.GetInt(preferenceInfo.BOSS_OPEN_NEW_06, 0) == 1)
            {
                go_menuNew.SetActive(true);
            }
            else if (UserInfo.Instance().IsNewMAKE)
            {
                go_menuNew.SetActive(true);
            }
            else if (menuNew)
            {
                go_menuNew.SetActive(true);
            }
            else
            {
                go_menuNew.SetActive(false);
            }
        }

        /// <summary>
        /// Turns the current stage into a boss stage for the boss tutorial. It uses a fixed fish
        /// key with count 1 on map 1, mirrors the first-call boss setup without the retry check,
        /// and replaces the background. It runs after Init has built the normal background, so it
        /// overrides it.
        /// </summary>
        public void BossTutorialInit()
        {
            stageInfo.isBoss = true;
            int file = 3048;
            stageInfo.fishCountDic.Clear();
            stageInfo.mapId = 1;
            stageInfo.fishCountDic.Add(file, 1);

            waterPtcs.moveBoss.gameObject.SetActive(true);
            waterPtcs.moveNomal.gameObject.SetActive(false);
            isBossAnim = false;

            isBigFish = true;
            List<int> dicKeyValues = new List<int>(stageInfo.fishCountDic.Keys);
            FishInfo curfishInfo = ItemDatabase.Instance.GetFishInfo(dicKeyValues[0].ToString());
            MakeDummyFish(curfishInfo.fishCode);
            fishInfo = curfishInfo;
            bossManager.SetBossInfo(stageInfo.mapId, curfishInfo.level, Localization.Instance.Get("fish_" + curfishInfo.fishSeq));
            bossUI.SetBossHpInfo(curfishInfo, stageInfo.mapId);

            bossUI.SetBossDebuff(stageInfo.buffCount, stageInfo.bossBuff1, stageInfo.bossBuff2);

            bossUI.go_hpInfo.SetActive(false);
            bossUI.go_boxInfo.SetActive(false);

            skyboxScript.SetSkybox(SkyboxScript.SKYBOX_TYPE.BOSS);
            // The existing background is destroyed before the fixed tutorial background is
            // created, so only one stays in the scene.
            Destroy(bgGameObject);
            GameObject originalObj = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, "bg005");
            bgGameObject = Instantiate(originalObj);
            ui.go_lineLength.transform.localPosition = new Vector3(ui.go_lineLength.transform.localPosition.x, 165f);
            StopCoroutine("IEnum_updcateCam");
            // The camera coroutine is restarted so it picks up the new boss background and stage.
            StartCoroutine("IEnum_updcateCam");
            tutorialManager.gameObject.SetActive(true);
            tutorialManager.SetBossTutorialNextStep();
        }

        /// <summary>
        /// Clears the battle-mode flag that Init sets on UserInfo for FBA stages, so it does not
        /// carry over after this manager is gone.
        /// </summary>
        void OnDestroy()
        {
            UserInfo.Instance().isBattleMode = false;
        }
    }
}
