/*
 * Handles the in-game top bar and menu buttons, opens the shop, my-room and loading screens, and
 * runs three endless coroutines that drive the fishing presentation. The button handlers turn an
 * int into a menu enum and send it to scene loads, popups or tutorial steps. Several of them write
 * Statics.loadSceneType before a shop or lobby load so the next screen can read it. The coroutines
 * share fields with each other: IEnum_updateSound reads state and isFail, and
 * IEnum_updateFishState sets isFail and moves fishing.state on from escape or landing to
 * LandingEnd. IEnum_updateFishMark polls state every frame to place and refresh the fish gauge
 * over the fish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace renrira {
    
    public partial class GameManager:MonoBehaviour {

        /// <summary>
        /// The boss-fishing tutorial and normal play both fade cg_fighting from 0 to 1 over one
        /// second with LeanTween. Every other tutorial shows the fighting group at once, activates
        /// tutorialManager and moves the tutorial matching its type on by one step.
        /// </summary>
        public void WaitShow()
        {
            if (Statics.IsTutorial() == true && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.BOSS_FISHING)
            {
                LeanTween.value(this.ui.cg_fighting.gameObject, delegate(float t) {
                    this.ui.cg_fighting.alpha = t;
                }, 0,1,1);
            } else if (Statics.IsTutorial() == true) {
                // Top bar, slot and tournament groups are hidden for tutorials. EQUIP_ROD shows
                // the top bar and slot again below, because that tutorial uses them.
                ui.cg_topbar.alpha = 0;
                ui.cg_mySlot.alpha = 0;
                ui.tournamentUI.cg_tournamentMode.alpha = 0;

                ui.cg_fighting.alpha = 1;
                tutorialManager.gameObject.SetActive(true);
                if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING) {
                    tutorialManager.SetNormalFishingTutorialNextStep ();
                } else if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.LEVELUP_FISHING) {
                    tutorialManager.SetLevelupTutorialNextStep ();
                } else if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD) {
                    ui.cg_topbar.alpha = 1;
                    ui.cg_mySlot.alpha = 1;
                    tutorialManager.SetEquipRodTutorialNextStep ();
                }
            } else {
                LeanTween.value(this.ui.cg_fighting.gameObject, delegate(float t) {
                    this.ui.cg_fighting.alpha = t;
                }, 0,1,1);
            }
        }

        public void OnClickTopButtonDelegate(int type)
        {
            // The value 100 is handled before the enum cast, so it never reaches the switch. It
            // calls EndABDown and registers OnItemFishMaxTutorial as the UserInfo callback.
            if (type == 100) {
                EndABDown ();

                UserInfo.Instance ().SetOnItemFishMaxTutorial (OnItemFishMaxTutorial);
                return;
            }

            // Ints that match no TOP_MENU_TYPE member fall to default and do nothing.
            TOP_MENU_TYPE menuType = (TOP_MENU_TYPE)type;
            switch (menuType) {
            case TOP_MENU_TYPE.FISHHOOK:
                // Each currency or hook button opens the same shop but passes a different load
                // type, which showShop stores in Statics.loadSceneType.
                showShop (ShopController.SHOP_LOAD_SCENE_TYPE_HOOK);
                break;
            case TOP_MENU_TYPE.COIN:
                showShop (ShopController.SHOP_LOAD_SCENE_TYPE_COIN);
                break;
            case TOP_MENU_TYPE.CASH:
                showShop (ShopController.SHOP_LOAD_SCENE_TYPE_CASH);
                break;
            case TOP_MENU_TYPE.EMERALD:
                showShop (ShopController.SHOP_LOAD_SCENE_TYPE_EMERALD);
                break;
            case TOP_MENU_TYPE.OPTION:
                break;
            case TOP_MENU_TYPE.BACK:
                // In battle mode BACK only calls OnClickBattleEnd. Outside battle, a tournament
                // stage returns to the lobby with the tournament load type set first. Any other
                // stage destroys the object named "PhotonManager" and requests the map.
                if (isBattleMode == false) {
                    if (this.stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT) {
                        Statics.loadSceneType = LobbyController.LOBBY_LOAD_SCENE_TYPE_TOURNEMENT;
                        ShowLoading (this.ui.cg_popup.transform, SeceneInfo.SECENE_LOBBY);
                    } else {
                        GameObject.Destroy (GameObject.Find ("PhotonManager"));
                        RequestViewMap (false);
                    }
                } else {
                    OnClickBattleEnd ();
                }
                break;
            case TOP_MENU_TYPE.MAIL:
                // Hides the unlock-stage popup so it does not overlap the post list opened with a
                // null argument.
                ui.unlockMapStagePopup.CheckVisible(false);
                scenePopupControllers.postController.ShowPost(null);
                break;
            case TOP_MENU_TYPE.TEST:
                print ("TEST : " + isInit);
                // An empty item dictionary triggers ItemDataSet and an inventory request.
                // Otherwise the inventory-complete handler is called directly with 1. The lure
                // lookup, equipment setup and GMStart then run in this fixed order, with isInit
                // printed before and after.
                if (ItemDatabase.Instance.GetPlayerItemInfoDictionary().Count == 0) {
                    ItemDatabase.Instance.ItemDataSet();
                    requestViewInven ();
                } else {
                    OnCompleteRequestGetInven (1);
                }
                if (lure == null) {
                    lure = GameObject.FindObjectOfType<Lure> ();
                }
                LureSet();
                poleSkillManager.SetPoleOption();
                setEquipItem();
                SetSpecialBuff();
                this.GMStart ();
                print ("TEST : " + isInit);
                break;
            case TOP_MENU_TYPE.MENU:
                // In the EQUIP_ROD tutorial, opening the menu is itself a tutorial step, so the
                // step moves on before the popup is shown.
                if (Statics.IsTutorial() == true && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD) {
                        tutorialManager.SetEquipRodTutorialNextStep ();
                    }
                    menuPopup.ShowMenu (this);
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// After the switch, gamePopup is hidden for every value, including CLOSE, FISH_BOOK and
        /// unmatched ints.
        /// </summary>
        public void OnClickMenuButton(int type)
        {
            MENU_TYPE menuType = (MENU_TYPE)type;
            switch (menuType) {
            case MENU_TYPE.MAIN:
                // Going back to the lobby first restores time scale 1 and full volume on every
                // audio source. For tournament stages it also writes the tournament load type
                // before the loading screen starts.
                Time.timeScale = 1;
                foreach(AudioSource aSource in aSources){
                    aSource.volume = 1;
                }
                if (this.stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT) {
                    Statics.loadSceneType = LobbyController.LOBBY_LOAD_SCENE_TYPE_TOURNEMENT;
                }
                GameObject.Destroy(GameObject.Find("PhotonManager"));
                ShowLoading(this.ui.cg_popup.transform,SeceneInfo.SECENE_LOBBY);
                break;
            case MENU_TYPE.MAP:
                GameObject.Destroy(GameObject.Find("PhotonManager"));
                RequestViewMap (false);
                break;
            case MENU_TYPE.FISH_BOOK:
                break;
            case MENU_TYPE.SHOP:
                showShop (0);
                break;
            case MENU_TYPE.MY_TACKLE:
                ShowMyRoom ();
                break;
            case MENU_TYPE.AQUARIUM:
                requestGetAquariumInfo();
                break;
            case MENU_TYPE.MISSON:
                RequestViewMission();
                break;
            case MENU_TYPE.CLOSE:
                break;
            default:
                break;
            }

            ui.gamePopup.SetActive (false);
        }

        /// <summary>
        /// Activates the panel, creates the loading prefab from the asset bundle under it and
        /// starts loading sceneName with SetLoadingType(false). Assigning transform.parent keeps
        /// the world transform, so scale and local position are reset afterwards to put the prefab
        /// at the panel's centre at its own size.
        /// </summary>
        public void ShowLoading(Transform panel, string sceneName){
            panel.gameObject.SetActive (true);

		GameObject loading  = (GameObject) GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING));
            loading.transform.parent = panel;
            loading.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            RectTransform rectTransform = loading.GetComponent<RectTransform> ();
            rectTransform.localPosition = new Vector3 (0, 0, 0);

            loading.GetComponent<Loading> ().SetLoadingType (false);
            loading.GetComponent<Loading>().LoadingScene(sceneName);
        }

        /// <summary>
        /// The default 0 is what MENU_TYPE.SHOP passes. The light is turned off and the shop camera
        /// switched on before ShowShop, and BackDelegate is given as the return callback.
        /// </summary>
        public void showShop(int loadSceneType = 0){
            gameLight.SetActive (false);
            ui.unlockMapStagePopup.CheckVisible(false);
            Statics.loadSceneType = loadSceneType;
            setShopCamera (true);
            this.shopController.ShowShop (BackDelegate);
        }

        /// <summary>
        /// Unlike showShop, the caller provides the back callback, and neither
        /// Statics.loadSceneType nor the unlock popup is touched.
        /// </summary>
        public void ShowVisitShop (ShopController.BackDelegate backDelegate)
        {
            gameLight.SetActive (false);
            setShopCamera (true);
            this.shopController.ShowShop (backDelegate);
        }

        public void ShowMyRoom ()
        {
            // The EQUIP_ROD tutorial moves on here only while its equip step is INVENTORY, so
            // reopening my room at other steps does not skip steps.
            if (Statics.IsTutorial () == true && tutorialManager.GetTutorialType () == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD) {
                if (tutorialManager.GetEquipTutorialStep () == TutorialManager.EQUIP_TUTORIAL_STEP.INVENTORY) {
                    tutorialManager.SetEquipRodTutorialNextStep ();
                }
            }

            gameLight.SetActive (false);
            ui.unlockMapStagePopup.CheckVisible(false);
            // The controller's parent object is activated so the my-room view can show.
            // BackDelegate is passed with false.
            this.scenePopupControllers.myRoomController.transform.parent.gameObject.SetActive (true);
            this.scenePopupControllers.myRoomController.ShowMyRoom(BackDelegate, false);
        }

        public void SetWeatherFog()
        {
            // Turns scene fog off whatever the weather.
            RenderSettings.fog = false;
        }

        private IEnumerator IEnum_updateSound()
        {
            // Polls once per frame and resumes only on a frame where state equals PrefareFighting
            // exactly. After that the loop below runs every frame with no exit.
            while(state != GameManager.State.PrefareFighting){
                yield return null;
            }

            // Splashes are found by comparing the float's height with last frame's. For example,
            // 0.2 then -0.1 is a downward crossing of y = 0. If last frame's height was exactly 0,
            // neither test fires, because both compare lastPosY strictly.
            float lastPosY = this.fishing.fishFloat.position.y;

            while(true) {
                if (lastPosY > 0 && this.fishing.fishFloat.position.y <= 0) {
                    // A downward crossing while failing records isFailSoundPlay, so later upward
                    // splashes play at 0.3 volume instead of 0.6. Particles are placed at the
                    // float's x and z with a fixed height of 1.
                    if (isFail == true) {
                        isFailSoundPlay = true;
                    }
                    aSources[3].PlayOneShot (sound.waterSplash);
                    this.waterPtcs.plop.transform.position = new Vector3 (
                        this.fishing.fishFloat.position.x,
                        1,
                        this.fishing.fishFloat.position.z);
                    this.waterPtcs.plop.Play ();
                }
                // An upward crossing plays the landing jump sound during LandingStart and the
                // water jump sound otherwise. The reel sound on source 4 plays only on the first
                // such crossing, because isFirstJump is cleared here.
                if (lastPosY < 0 && this.fishing.fishFloat.position.y >= 0) {
                    if (isFail == true) {
                        if (isFailSoundPlay == false) {
                            aSources [3].volume = 0.6f;
                        } else {
                            aSources [3].volume = 0.3f;
                        }
                    }
                    if (this.fishing.state == FishingControl.State.LandingStart) {
                        aSources[3].PlayOneShot(sound.landingJump);
                    } else {
                        aSources[3].PlayOneShot(sound.waterJump);
                    }

                    if (isFirstJump == true) {
                        isFirstJump = false;
                        aSources [4].PlayOneShot (sound.reelBt);
                    }
                    this.waterPtcs.jump.transform.position = new Vector3(
                        this.fishing.fishFloat.position.x,
                        1,
                        this.fishing.fishFloat.position.z);
                    this.waterPtcs.jump.Play();
                }

                lastPosY = this.fishing.fishFloat.position.y;
                //stateSound
                if (state == State.Fighting) {
                    // Only in Fighting: source 2 loops rodDraw while fever is on and
                    // polePullFactorTarget is positive, and is stopped otherwise. In other states
                    // source 2 is left as it is.
                    if (isOnFever && polePullFactorTarget > 0) {
                        if (!aSources[2].isPlaying) {
                            aSources[2].clip = sound.rodDraw;
                            aSources [2].Play ();
                        }
                    } else {
                        if (aSources [2].isPlaying ) {
                            aSources[2].Stop();
                        }
                    }
                }
                yield return null;
            }
        }

        private IEnumerator CharacterJumpAnim()
        {
            // After 1.3 seconds, crossfades to the tug-wait pose. One fixed step passes before the
            // current state length is read, and the coroutine waits that length before crossfading
            // to m_fighting.
            yield return new WaitForSeconds (1.3f);
            character.anim.CrossFade ("m_tugs_wait", 0.01f);
                
            yield return new WaitForFixedUpdate ();
            yield return new WaitForSeconds (character.anim.GetCurrentAnimatorStateInfo (0).length);
            character.anim.CrossFade ("m_fighting", 0.01f);
        }

        private IEnumerator IEnum_updateFishMark()
        {
            // Inverse ratios map screen pixels to a 1280x720 reference. On a 1920-wide screen the
            // ratio is 1/(1920/1280) ≈ 0.667, so a point 300 px right of centre becomes 200 units.
            float resolRatioInverseX = 1 / (Screen.width / (float)(1280));
            float resolRatioInverseY = 1 / (Screen.height / (float)(720));

            float markOffsetY = 1f;
            Vector3 markOffset = new Vector3 (1,3,0);

            // A line length of zero or less falls back to 70. The label is written once, before
            // the loop, so later changes are not shown.
            float lineLenth = UserInfo.Instance ().getFishingLineLength ();
            if(lineLenth <= 0){
                lineLenth = 70;
            }

            ui.txt_fishDistMaxInfo.text = lineLenth + "m";

            bool isDataSet = false;
            while(true){
                switch(this.state){
                case State.Fighting:
                    // The gauge is hidden during extreme, tornado start or end and jump events,
                    // shown while fever is not ready, and hidden while it is ready.
                    if (isOnExtreme == true || this.isTornadoStart == true || this.isTornadoEnd == true || this.isOnJumpEvent == true) {
                        this.ui.tr_fishGaugeInfoFolder.gameObject.SetActive (false);
                    } else if (this.poManager.isFeverReady == false) {
                        this.ui.tr_fishGaugeInfoFolder.gameObject.SetActive (true);
                    } else {
                        this.ui.tr_fishGaugeInfoFolder.gameObject.SetActive (false);
                    }

                    //리일 버튼 j
                    if (ui.animReelBtn.gameObject.activeSelf == false && this.poManager.isFightingEnd == false && this.poManager.isFeverReady == false) {
                        ui.animReelBtn.gameObject.SetActive (true);

                        ui.go_normal.SetActive (true);
                        ui.animReelBtn.Play ("Reel_Idle");
                    }

                        float hpProgress = 0;
                        // HP ratio, left at 0 when the ratio is not positive and not capped above
                        // 1. For example, hp 30 of 120 gives 0.25.
                        if (fish.hp / fish.hpInit > 0) {
                            hpProgress = fish.hp / fish.hpInit;
                        }

                        if(isOnExtreme == true || isOnJumpEvent == true){
                            ui.go_lineLength.SetActive(false);
                        } else {
                            // During fever the line-length indicator is not re-enabled, so it
                            // keeps whatever state it had.
                            if (ui.go_lineLength.activeSelf == false &&  isOnFever == false) {
                                ui.go_lineLength.SetActive (true);
                            }
                        }
                        float goalSize = 0;
                        float gaugeFilSize = 0;

                        // d is z * fishDistRatio * GetDistZToDisplay(z). goalSize grows with d/18
                        // through Mathf.Lerp, which clamps t to 0..1, and is 28 once d passes 25.
                        // The label shows d - goalSize, clamped at 0. For example, d = 9 gives
                        // goal 14 and label 0.0, d = 27 gives goal 28 and label 0.0, and d = 40
                        // gives label 12.0.
                        if (UserInfo.Instance ().selectCharacter == 1) {
		                // 처음에 209m를 지나고 순간이동되는 부분을 막기 위해...

                            if (fishing.fishFloat.position.z * fishDistRatio * 
                                RenriraHelper.GetDistZToDisplay (fishing.fishFloat.position.z) > 25.0f) {
                                goalSize = 28;
                            } else {
                                float temp = fishing.fishFloat.position.z * fishDistRatio * 
                                        RenriraHelper.GetDistZToDisplay (fishing.fishFloat.position.z);
                                // For negative d the division is skipped, but Lerp clamps the
                                // negative t to 0, so goalSize is 0 and the clamp below still
                                // shows 0.0.
                                if (temp > 0)
                                { 
                                    temp = temp / 18;
                                }
                                goalSize = Mathf.Lerp (0, 28, temp);
                            }

                            gaugeFilSize =  fishing.fishFloat.position.z * fishDistRatio * 
                                    RenriraHelper.GetDistZToDisplay (fishing.fishFloat.position.z) - goalSize;
                            if (gaugeFilSize < 0) {
                                gaugeFilSize = 0;
                            }
                            this.ui.txt_fishDistInfo.text = gaugeFilSize.ToString ("0.0");
                        } else {
                            // Same calculation for other characters, with 26 instead of 28 as the
                            // full goal size.
                            if (fishing.fishFloat.position.z * fishDistRatio * 
                                RenriraHelper.GetDistZToDisplay (fishing.fishFloat.position.z) > 25.0f) {
                                goalSize = 26;
                            } else {
                                float temp = fishing.fishFloat.position.z * fishDistRatio * 
                                        RenriraHelper.GetDistZToDisplay (fishing.fishFloat.position.z);
                                if (temp > 0)
                                { 
                                    temp = temp / 18;
                                }
                                goalSize = Mathf.Lerp (0, 26, temp);
                            }

                            gaugeFilSize =  fishing.fishFloat.position.z * fishDistRatio * 
                                    RenriraHelper.GetDistZToDisplay (fishing.fishFloat.position.z) - goalSize;
                            if (gaugeFilSize < 0) {
                                gaugeFilSize = 0;
                            }
                            this.ui.txt_fishDistInfo.text = gaugeFilSize.ToString ("0.0");
                        }



                        // Image.fillAmount keeps values in 0..1, so the face tests below read the
                        // clamped value. Boss stages also get the raw ratio through SetBossHP.
                        this.ui.img_fishHpInfo.fillAmount = hpProgress;

                    if (this.stageInfo.isBoss == true) {
                        this.SetBossHP (hpProgress);
                    }

                        // The marker sits at the fish plus a (1,3,0) world offset. The screen
                        // point is turned into an offset from screen centre, then scaled to the
                        // 1280x720 reference for localPosition.
                        Vector3 screenPos = Camera.main.WorldToScreenPoint(fish.tr.position + markOffset);
                        ui.tr_fishGaugeInfoFolder.localPosition = new Vector3((screenPos.x  - (Screen.width * 0.5f))  * resolRatioInverseX,
                            (screenPos.y  - (Screen.height * 0.5f)) * resolRatioInverseY,
                            0);

                        // Exactly one of the four face objects is left active. A cast fish event
                        // shows angry, otherwise fill 0 or less shows dead, 0.1 or less shows
                        // stunned (for example 0.08) and anything higher shows normal.
                        if (this.fish.currentEvent.isCasted == true) {
                            ui.go_angry.SetActive(true);
                            ui.go_normal.SetActive (false);
                            ui.go_sturn.SetActive(false);
                            ui.go_dead.SetActive(false);
                        } else {
                            if (this.ui.img_fishHpInfo.fillAmount <= 0) {
                                ui.go_angry.SetActive (false);
                                ui.go_normal.SetActive (false);
                                ui.go_sturn.SetActive (false);
                                ui.go_dead.SetActive (true);
                            } else if (this.ui.img_fishHpInfo.fillAmount <= 0.1f) {
                                ui.go_angry.SetActive (false);
                                ui.go_normal.SetActive (false);
                                ui.go_sturn.SetActive (true);
                                ui.go_dead.SetActive (false);
                            } else {
                                ui.go_angry.SetActive (false);
                                ui.go_normal.SetActive (true);
                                ui.go_sturn.SetActive (false);
                                ui.go_dead.SetActive (false);
                            }
                        }
                        break;
                default:
                    // In every state other than Fighting, the gauge and the line-length indicator
                    // are hidden each frame.
                    ui.tr_fishGaugeInfoFolder.gameObject.SetActive(false);
                        ui.go_lineLength.SetActive(false);
                    break;
                }

                yield return null;
            }
        }

        private IEnumerator IEnum_updateFishState()
        {

            float t = 0;
            // t_forCatch is one timer shared by the escape, landing and result states. At 0 it
            // marks a state's first tick, when that state's animation starts. It grows by 3 ×
            // fixedDeltaTime, so with a 0.02 step it passes 1 after 17 steps.
            float t_forCatch = 0;
            float polePullFactor = this.polePull;
            float t_forCamShake = 0;
            float t_forFirstZoom = 0;

            float tempOffsetY = 1.9f;

            while(true){
                yield return new WaitForFixedUpdate();
                switch(this.fishing.state){
                case FishingControl.State.SlackenEnd:
                    break;
                case FishingControl.State.EscapeStart:
                    // Setting isFail here changes the splash volumes in IEnum_updateSound and
                    // stops LandingEnd from showing a result.
                    isFail = true;
                    if (t_forCatch <= 0) {
                        gameAnim.Play ("ani_fishEscape");
                        GetMoveParticle().Stop();
                    }

                    // This extra wait means the escape branch advances only once per two fixed
                    // steps, so its timer takes twice as long to pass 1.
                    yield return new WaitForFixedUpdate ();

                    var state = gameAnim.GetCurrentAnimatorStateInfo (0);
                    t_forCatch += Time.fixedDeltaTime * 3;

                    // The state moves on only when both the timer has passed 1 and the escape clip
                    // is no longer the current animator state. Resetting the timer to 0 first
                    // makes LandingEnd see a fresh first tick.
                    if (gameAnim.GetCurrentAnimatorStateInfo (0).IsName ("ani_fishEscape") == false && t_forCatch > 1) {
                        t_forCatch = 0;
                        fishing.state = FishingControl.State.LandingEnd;
                    }
                    break;
                case FishingControl.State.LandingStart:
                    if (t_forCatch <= 0) {
                        gameAnim.Play ("ani_fishLanding");
                        // On the landing's first tick the tension group is hidden and the move
                        // particle stopped along with the landing animation.
                        ui.cg_tension.gameObject.SetActive (false);
                        GetMoveParticle().Stop();
                    }
                    t_forCatch += Time.fixedDeltaTime * 3;

                    if (gameAnim.GetCurrentAnimatorStateInfo (0).IsName ("ani_fishLanding") == false && t_forCatch > 1) {
                        t_forCatch = 0;
                        fishing.state = FishingControl.State.LandingEnd;
                    }
                    break;
                case FishingControl.State.LandingEnd:
                    // Only a successful catch shows a result. On the first tick the waves are
                    // raised and a result animation is chosen by fish.size. For example, 5000 is
                    // at least 3000 and below 8000, so it plays ani_result.
                    if (isFail == false) {
                        if (t_forCatch <= 0) {
                            // 파도 변경....
                            weatherManager.ResultWaveHigh();
                            if (fish.size < 3000) {
                                gameAnim.CrossFade("ani_result_a", 0.1f);
                            } else if (fish.size < 8000) {
                                gameAnim.CrossFade("ani_result", 0.1f);
                            } else if (fish.size < 20000) {
                                gameAnim.CrossFade("ani_result_b", 0.1f);
                            } else {
                                gameAnim.CrossFade("ani_result_c", 0.1f);
                            }
                            // Started by name, so it can also be stopped by name. The timer then
                            // keeps growing, so this block runs once until t_forCatch is reset to
                            // 0.
                            StartCoroutine ("IEnum_inputCheck");
                        }

                        t_forCatch += Time.fixedDeltaTime * 3;
                    }
                    break;
                    default:
                        break;
                }
            }
        }
    }
}
