/*
 * Runs the boss-stage fishing round and the GameManager's button and touch handlers, which work
 * together through the shared state field. IEnum_boss_fsm polls state values that change outside
 * it: OnToggle_action moves Ready to Casting0 on the first reel press and Casting0 to Casting1 on
 * the next one, and that second press is when the casting gauge is sampled. After the float lands
 * and the server reply arrives, the coroutine moves to Fighting and hands the fight to poManager.
 * During the fight, the true and false paths of the same handler set polePullFactorTarget to 1 or
 * 0. Separate coroutines watch landing-screen taps and the tournament clock, and the other
 * handlers swap cameras, pause, retry for cash or open popups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace renrira 
{
    public partial class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Boss stage sequence, resumed by polling state. It waits out Ready, grades the casting
        /// gauge, launches the float, and waits for it to land and for the server. It then waits
        /// for isTesttest and runs the fight until poManager's fight coroutine returns.
        /// </summary>
        IEnumerator IEnum_boss_fsm()
        {
            // Idle pose while no press has come; the loop below waits one frame at a time until
            // OnToggle_action moves state out of Ready.
            character.anim.CrossFade("m_tilt_loop", 0.1f);
            while (state == State.Ready) yield return null;

            // Started by name so that the string-based StopCoroutine below can end it once the
            // second press moves state to Casting1.
            StartCoroutine("IEnum_Casting");
            ui.animReelBtn.Play("Reel_Push", -1, 0f);
            while (state == State.Casting0) yield return null;
            StopCoroutine("IEnum_Casting");

            // The fill is read once, right after the stopping press, and this single value drives
            // both the effect position and the grade below.
            float castingGauge = ui.img_castingLeftSlide.fillAmount;

            // Only y changes, lerped from -358 toward SPECIAL_ATTACK_NORMAL_X2 by the gauge. A
            // gauge of 0 gives -358, 1 gives that constant, and 0.5 gives the point halfway
            // between.
            ui.rect_castingEf.anchoredPosition = new Vector2(ui.rect_castingEf.anchoredPosition.x, Mathf.Lerp(-358f, SPECIAL_ATTACK_NORMAL_X2, castingGauge));
            ui.animCastingEf.gameObject.SetActive(true);
            ui.animCastingEf.Play("Casting_ef_ani01", 0, 0f);

            yield return new WaitForFixedUpdate();

            castringMsgs.castingBuff.SetBuffName(false);

            int castingTiming = 0;

            // The first matching threshold wins. A gauge of 0.97 gives timing 3 and crit buff 10,
            // and 0.9 gives timing 1 and crit buff 5. A gauge of 0.5 gives timing 0, the fail
            // sound and no crit buff. castingTiming goes to StartFishing and also decides below
            // whether the buff banner shows.
            if (castingGauge >= 0.95)
            {
                castingTiming = 3;
                castringMsgs.great.SetActive(true);

                Vibration(30, 1);
                aSources[5].PlayOneShot(sound.great);

                castingBuffCri = 10f;
            }
            else if (castingGauge >= 0.95)
            {
                castingTiming = 2;
                castringMsgs.good.SetActive(true);
                aSources[5].PlayOneShot(sound.nice);

                castingBuffCri = 10f;
            }
            else if (castingGauge >= 0.84)
            {
                castingTiming = 1;
                castringMsgs.nice.SetActive(true);
                castingBuffCri = 5f;
            }
            else
            {
                aSources[5].PlayOneShot(sound.fail);
                castingBuffCri = 0f;
            }

            // StartFishing gets the grade before the float moves; the launch itself waits one
            // second for the cast animation.
            StartFishing(castingTiming);

            character.anim.CrossFade("casting", 0.1f);

            // Invoke finds these methods by name on this component at run time, so renaming them
            // gets no compile-time check.
            Invoke("PlayReelThrow01", 0.8f);
            Invoke("PlayReelThrow02", 1.8f);

            ui.go_casting.SetActive(false);
            ui.animCastingEf.gameObject.SetActive(false);

            yield return new WaitForSeconds(1f);
            // The float gets its launch velocity only now, one second after the cast animation
            // starts.
            Casting();

            fishing.line.GetComponent<LineRenderer>().SetWidth(0.005f, 0.005f);

            castringMsgs.msgUI.SetActive(true);

            // Cleared before the loop, so when the check below reads it, any nonzero value can
            // only come from calls made inside the loop.
            buffBigFishRate = 0;
            // Slot i shows the potion stored under key i + 1, so slot 0 reads key 1. A slot is
            // hidden when the key is absent or CheckPotionBuff returns false.
            for (int i = 0; i < castringMsgs.potionBuffs.Length; i++)
            {
                if (global::UserInfo.Instance().potionBuffDic.ContainsKey(i + 1) == true && global::UserInfo.Instance().potionBuffDic[i + 1].CheckPotionBuff() == true)
                    castringMsgs.potionBuffs[i].SetPotionBuff(global::UserInfo.Instance().potionBuffDic[i + 1], i + 1);
                else
                    castringMsgs.potionBuffs[i].gameObject.SetActive(false);
            }

            // The banner shows if the cast earned any grade or a big-fish buff is set. The crit
            // value is cast to int, so 10f shows 10 and 5f shows 5.
            if (castingTiming > 0 || buffBigFishRate > 0)
            {
                castringMsgs.castingAnim.gameObject.SetActive(true);
                castringMsgs.castingAnim.Play("Casting_top", 0, 0f);

                castringMsgs.castingBuff.SetCastingBuff((int)castingBuffCri, 0);
            }
            else
            {
                castringMsgs.castingAnim.gameObject.SetActive(false);
                castringMsgs.castingBuff.gameObject.SetActive(false);
            }

            // FBA stages show no hook cost line. Other stages format the cost into the localized
            // text, and with a retry bonus the hook animation is hidden instead of played.
            if (stageInfo.stageType != StageInfo.STAGE_TYPE.FBA)
            {
                castringMsgs.textUseHooks.text = string.Format(Localization.Instance.Get("game_use_hook"), stageInfo.hookCost.ToString());

                if (isRetryBonus == true)
                    castringMsgs.hookAnim.gameObject.SetActive(false);
                else
                    castringMsgs.hookAnim.Play("Casting_line", 0, 0f);
            }
            else
            {
                castringMsgs.hookAnim.gameObject.SetActive(false);
            }

            while (fishing.fishFloat.position.y > 0f) yield return null;

            // Reached once the float's y is 0 or below; the higher drag then slows its movement
            // after landing.
            fishing.fishFloat.GetComponent<Rigidbody>().drag = 0.3f;

            aSources[0].PlayOneShot(sound.waterPlop);

            // Ends the looping sound on source 4 once the float is down.
            aSources[4].loop = false;
            aSources[4].Stop();

            castringMsgs.Init();

            // The splash goes under the float's x and z at a fixed height of 1.
            waterPtcs.plop.transform.position = new Vector3(fishing.fishFloat.position.x, 1f, fishing.fishFloat.position.z);
            waterPtcs.plop.Play();

            isWait = true;

            // Only outside battle mode does the coroutine wait for the server reply. In both modes
            // a ServerFAIL state restarts the round through GMStart and ends this coroutine.
            if(!isBattleMode)
                while (state == State.ServerWait) yield return null;

            if (state == State.ServerFAIL)
            {
                GMStart();
                yield break;
            }

            // Shaking and the boss arrow run while the loop below waits for isTesttest; nothing in
            // this method sets that flag.
            StartCoroutine("IEnumBossReadyShake");

            ui.animReelBtn.Play("Reel_Idle");
            BossArrow();
            while (!isTesttest) yield return null;

            // PrefareFighting makes OnToggle_action return at once, so presses during the bite
            // setup are ignored until state becomes Fighting below.
            state = State.PrefareFighting;
            fishing.isFishJumpOnFightingStart = false;
            fishing.Fighting();

            character.anim.CrossFade("m_bite", 0.01f);

            aSources[4].PlayOneShot(sound.characterBite);

            fishing.tension = 0.5f;
            aSources[1].clip = sound.rodUnwind;
            aSources[1].Play();



            // BGM changes only when a SoundManager instance exists. Non-boss stages pick fighting
            // track 0, 1 or 2, because the int overload of Random.Range leaves out the upper bound
            // 3.
            if (SoundManager.ins)
            {
                if (stageInfo.isBoss == true)
                    SoundManager.ins.ChangeBgm(sound.bgmFightingBoss, 1.0f, true);
                else
                {
                    currentBgm = UnityEngine.Random.Range(0, 3);
                    SoundManager.ins.ChangeBgm(sound.bgmFighting(currentBgm), 1.0f, true);
                }
            }

            if (ambientSoundManager != null)
                ambientSoundManager.AudioStop();

            // startTime is captured only on the first fight reached while isTimeSet is false, so
            // later fights keep that earlier start time.
            if(isTimeSet == false)
            {
                isTimeSet = true;
                startTime = DateTime.Now;
            }

            // From here on, the press and release branches of OnToggle_action for Fighting take
            // effect.
            state = State.Fighting;
            character.anim.CrossFade("m_fighting", 0.05f);

            poManager.MakeCheckDummy();

            // Resumes only when poManager's fight coroutine finishes; whatever timeScale the fight
            // left is then replaced by 1.
            yield return StartCoroutine(poManager.IEnum_updateFighting());

            Time.timeScale = 1f;
            ui.anim_dangerLine.Play("empty");
        }

        /// <summary>
        /// Landing-screen touch loop with no exit of its own: it reads input every frame and must
        /// be stopped from outside. A short tap on one of two named colliders replays a cheer or
        /// fail animation, and a tap hitting layer mask 512 makes the fish struggle.
        /// </summary>
        IEnumerator IEnum_inputCheck()
        {
            Camera cam = Camera.main;
            // The fish struggles for 1.2 s before settling into the landing idle.
            fish.ani.Play("f_struggle");

            yield return new WaitForSeconds(1.2f);

            fish.ani.CrossFade("Landing_idle", 0.2f);

            Transform fishTr = fish.tr.GetChild(0);

            bool isFirstTouch = true;
            bool isFirstTouchIn = false;
            float scaleX = Display.main.systemWidth / 1280f;

            while (true)
            {
                // On the first frame of a hold, a ray is cast from the main camera and the result
                // is recorded. isFirstTouch stays false until release, so the ray is cast only
                // once per hold.
                if (Input.GetMouseButton(0))
                {
                    if (isFirstTouch == true)
                    {
                        isFirstTouch = false;
                        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

                        if (Physics.Raycast(ray, 1000f))
                            isFirstTouchIn = true;
                        else
                            isFirstTouchIn = false;
                    }
                    else if(isFirstTouchIn == true)
                    {
                    }

                    // Each held frame calls fishGrade.Init while the result item panel is hidden.
                    if (resultManager.resultItemUI.go_resultItemUi.activeSelf == false)
                    {
                        resultManager.landingUI.fishGrade.Init();
                    }
                }

                if (Input.GetMouseButtonDown(0))
                {
                    // The press position is kept for the release test. (0,0) doubles as the
                    // no-press marker, so a press exactly at the screen origin never counts as a
                    // tap.
                    fishEventTouchPoint = Input.mousePosition;
                }

                if (Input.GetMouseButtonUp(0))
                {

                    // Reset so that the next hold casts its first-frame ray again.
                    isFirstTouch = true;
                    isFirstTouchIn = false;

                    if (fishEventTouchPoint.x != 0f || fishEventTouchPoint.y != 0f)
                    {
                        // The tap tolerance is the screen width divided by 80 with integer
                        // division: 1280 gives 16 px and 1080 gives 13 px. Movement between press
                        // and release must stay under it on both axes.
                        int ClickLange = (int)(Display.main.systemWidth / 80);
                        if (Math.Abs(fishEventTouchPoint.x - Input.mousePosition.x) < ClickLange)
                        {
                            if (Math.Abs(fishEventTouchPoint.y - Input.mousePosition.y) < ClickLange)
                            {
                                // The ray uses fishCam and the press point, not the release point.
                                Ray ray = fishCam.ScreenPointToRay(fishEventTouchPoint);

                                RaycastHit hit;
                                if (Physics.Raycast(ray, out hit, 1000f))
                                {
                                    if (hit.collider.gameObject.name.Equals("FC_P01_000") || hit.collider.gameObject.name.Equals("PC_P02_001"))
                                    {
                                        // The yields below pause this loop, so no input is read
                                        // during the cheer or fail sequence. If that clip is
                                        // already playing, a tap only blends back to the tilt
                                        // loop.
                                        switch (state)
                                        {
                                            case State.Success:
                                                if (character.anim.GetCurrentAnimatorStateInfo(0).IsName("m_cheer") == false)
                                                {
                                                    character.anim.CrossFade("m_cheer", 0.1f);
                                                    yield return new WaitForSeconds(1.6f);
                                                    character.anim.CrossFade("m_tilt_loop", 1f);
                                                    yield return new WaitForSeconds(1f);
                                                }
                                                else
                                                {
                                                    character.anim.CrossFade("m_tilt_loop", 0.1f);
                                                    yield return new WaitForSeconds(1f);
                                                }
                                                break;

                                            case State.Fail:
                                                if (character.anim.GetCurrentAnimatorStateInfo(0).IsName("m_failed") == false)
                                                {
                                                    character.anim.CrossFade("m_failed", 0.1f);
                                                    yield return new WaitForSeconds(1.6f);
                                                    character.anim.CrossFade("m_tilt_loop", 1f);
                                                    yield return new WaitForSeconds(1f);
                                                }
                                                else
                                                {
                                                    character.anim.CrossFade("m_tilt_loop", 1f);
                                                    yield return new WaitForSeconds(1f);
                                                }
                                                break;

                                        }
                                    }
                                }

                                // A second cast of the same ray counts only colliders on layers in
                                // mask 512. A hit restarts the struggle and fades the screen water
                                // effect from 2 to 0 over 1 s. It vibrates and plays the sound
                                // only if the struggle clip is playing.
                                if (Physics.Raycast(ray, 1000f, 512))
                                {
                                    fish.ani.Play("f_struggle");
                                    screenWater.enabled = true;
                                    screenWater.Intens = 1f;
                                    // Cancels any running tween on the water object first, so
                                    // repeated taps restart the fade instead of stacking it.
                                    LeanTween.cancel(screenWater.gameObject);
                                    LeanTween.value(screenWater.gameObject, delegate (float t)
                                    {
                                        screenWater.Intens = t;
                                    }, 2.0f, 0.0f, 1f);
                                    if (fish.ani.IsPlaying("f_struggle"))
                                    {
                                        Vibration(500, 1);
                                        aSources[3].PlayOneShot(sound.fishStruggle);
                                    }

                                    yield return new WaitForSeconds(1.2f);
                                    fish.ani.CrossFade("Landing_idle", 0.2f);
                                }
                            }
                        }
                        // Cleared after every release that had a stored press, so a later release
                        // with no new press is ignored.
                        fishEventTouchPoint = new Vector3(0, 0, 0f);
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Polls the remaining time every frame. On tournament stages it prints the countdown while
        /// getCurrentEndTime is nonzero. At 0 it shows the end text and a popup, and if a fishing
        /// round is in progress it also freezes time and sets isTournamentTimeOver.
        /// </summary>
        IEnumerator IEnum_printEndTime()
        {
            while (true)
            {
                if (getCurrentEndTime() != 0)
                {
                    if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                        ui.tournamentUI.textTournamentTime.text = getPrintEndTime();
                }
                else
                {
                    if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                    {
                        ui.tournamentUI.textTournamentTime.text = Localization.Instance.Get("tournament_tournament_end");

                        if (isPlayFishing == false)
                        {
                            ShowSecretEndPopup(Localization.Instance.Get("tournament_time_end_and_move"));
                        }
                        else
                        {
                            Time.timeScale = 0;
                            ShowSecretEndPopup(Localization.Instance.Get("tournament_time_end_and_move"));
                            isTournamentTimeOver = true;
                        }
                    }

                    StopCoroutine("IEnum_printEndTime");
                }

                yield return null;
            }
        }

        /// <summary>
        /// Returns true only for a tournament stage whose end time is 0; a null stageInfo returns
        /// false. In the true case it also opens a popup whose touch closes it and loads the lobby.
        /// </summary>
        bool checkEventMissionTimeOver()
        {
            bool ret = false;

            if(stageInfo == null)
                return ret;

            if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT && getCurrentEndTime() == 0)
            {
                ret = true;

                PopupTypeC popup = PopupTypeC.Create(ui.cg_popup.transform);
                PopupTypeC.OnDialogSelect cb = delegate (PopupTypeC.RESULT_TYPE resultType)
                {
                    if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
                    {
                        popup.close();
                        ShowLoading(ui.cg_popup.transform, SeceneInfo.SECENE_LOBBY);
                    }
                };
                string message = Localization.Instance.Get("common_popup_mission_end");
                popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, message, cb);
            }

            return ret;
        }

        /// <summary>
        /// Hands the float to physics: gravity on, kinematic off, and the character's castingPower
        /// as its starting velocity. The line is rebuilt with 30 points, and its gravity works out
        /// to (0, -0.2, 0) * 0.2 = (0, -0.04, 0).
        /// </summary>
        public void Casting()
        {
            fishing.fishFloat.useGravity = true;
            fishing.line.isLineEndFixed = true;

            fishing.fishFloat.isKinematic = false;
            fishing.fishFloat.velocity = character.castingPower;

            fishing.line.pointCount = 30;
            fishing.line.tensionReversed = 0.8f;
            fishing.line.gravity = new Vector3(0f, -0.2f, 0f) * 0.2f;
        }

        /// <summary>
        /// With true, the main camera is replaced by the shop camera and the fighting canvas ends
        /// in ScreenSpaceCamera mode, because the overlay mode set in the retry branch is replaced
        /// on the next line. Only the failFishCamera switch-off and the cameraShop assignment from
        /// that branch remain. With false, the main camera returns, and the canvas renders through
        /// failFishCamera when the retry popup is open, otherwise as an overlay.
        /// </summary>
        public void setShopCamera(bool isOn)
        {
            if (isOn == true)
            {
                if (ui.retryPopup.activeSelf)
                {
                    failFishCamera.gameObject.SetActive(false);
                    ui.canvasFighting.renderMode = RenderMode.ScreenSpaceOverlay;
                    ui.canvasFighting.worldCamera = cameraShop;
                }

                ui.canvasFighting.renderMode = RenderMode.ScreenSpaceCamera;
                scenePopupControllers.myRoomController.costumeCamera.SetActive(false);
                cameraMain.gameObject.SetActive(false);
                cameraShop.gameObject.SetActive(true);
            }
            else
            {
                if (ui.retryPopup.activeSelf)
                {
                    failFishCamera.gameObject.SetActive(true);
                    ui.canvasFighting.renderMode = RenderMode.ScreenSpaceCamera;
                    ui.canvasFighting.worldCamera = failFishCamera;
                }
                else
                {
                    ui.canvasFighting.renderMode = RenderMode.ScreenSpaceOverlay;
                }
                cameraMain.gameObject.SetActive(true);
                cameraShop.gameObject.SetActive(false);
            }

            // In both directions the fish object is hidden when not in battle mode.
            if (fish != null && !isBattleMode)
            {
                fish.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reel button handler with separate true and false paths chosen by state. Input is ignored
        /// while starting, while the fighting canvas is not fully opaque, and during
        /// PrefareFighting.
        /// </summary>
        public void OnToggle_action(bool isOn)
        {
            if (isStarting == true || ui.cg_fighting.alpha != 1f)
                return;

            if (state == State.PrefareFighting)
                return;

            // The animator's isReelOn follows isOn only during Fighting, and not while poManager
            // plays a tug animation.
            if (poManager.isTugAnim == false && state == State.Fighting)
                character.anim.SetBool("isReelOn", isOn);

            if (isOn == true)
            {
                aSources[0].PlayOneShot(sound.reelOn);

                switch (state)
                {
                    case State.Ready:

                        // Outside battle mode a round starts only after the tournament-time,
                        // aquarium-capacity, hook and retry-cash checks all pass. Each failure
                        // opens its own popup and leaves state at Ready.
                        if (isBattleMode == false)
                        {
                            ui.reelEvent.SetOriginPosition();

                            if (!checkEventMissionTimeOver())
                            {
                                bool fishMax = isAquariumFishMax();

                                if (!fishMax)
                                {
                                    // Fewer hooks than stageInfo.hookCost block the cast; OK in
                                    // the popup opens the hook shop.
                                    if (global::UserInfo.Instance().getMyHook() < stageInfo.hookCost)
                                    {
                                        PopupTypeC popup = PopupTypeC.Create(ui.cg_popup.transform);
                                        PopupTypeC.OnDialogSelect cb = delegate (PopupTypeC.RESULT_TYPE resultType)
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
                                        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message, cb);
                                    }
                                    else if (isRetryOK && global::UserInfo.Instance().cash < 1)
                                    {
                                        // A pending retry with under 1 cash blocks the cast.
                                        // Cancel clears isRetryOK, so the next press skips this
                                        // check.
                                        PopupTypeC popupCash = PopupTypeC.Create(ui.cg_popup.transform);
                                        PopupTypeC.OnDialogSelect cb2 = delegate (PopupTypeC.RESULT_TYPE resultType)
                                        {
                                            if (resultType == PopupTypeC.RESULT_TYPE.OK)
                                            {
                                                popupCash.close();
                                                showShop(ShopController.SHOP_LOAD_SCENE_TYPE_CASH);
                                            }
                                            else
                                            {
                                                isRetryOK = false;
                                                popupCash.close();
                                            }
                                        };
                                        string messageCash = ShopText.Instance.GetEnoughRuby();
                                        popupCash.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, messageCash, cb2);
                                    }
                                    else
                                    {
                                        // Setting Casting0 releases the boss coroutine's Ready
                                        // wait.
                                        isPlayFishing = true;
                                        state = State.Casting0;
                                    }
                                }
                                else
                                {
                                    openFishMaxPopup();
                                }
                            }
                        }
                        else
                        {
                            // In battle mode only non-boss stages start here. The pin-move sound
                            // loops on source 5 until the next press stops it in the Casting0
                            // case.
                            if (stageInfo.isBoss == false)
                            {
                                poManager.PoGMStart();

                                fBADefUserUI.go_fBADefaultUserUI.SetActive(false);

                                eventVal = 0;
                                aSources[4].PlayOneShot(sound.castbar);

                                aSources[5].clip = sound.pinMove;
                                aSources[5].loop = true;
                                aSources[5].Play();

                                ui.cg_topbar.gameObject.SetActive(false);
                                state = State.Casting0;

                                StartCoroutine("IEnum_updateFishMark");
                            }
                        }

                        break;
                    // Second press: moving to Casting1 releases the boss coroutine's Casting0
                    // wait, which then samples the gauge.
                    case State.Casting0:
                        aSources[5].loop = false;
                        aSources[5].Stop();

                        aSources[4].PlayOneShot(sound.pinStop);

                        ui.animReelBtn.Play("Reel_translucent");
                        state = State.Casting1;
                        break;
                    case State.Fighting:
                        // A press sets the pull target to 1 and a release sets it to 0. While buff
                        // 5 is active, AddTournado gets true on press and false on release, in
                        // battle and normal mode alike.
                        polePullFactorTarget = 1f;

                        if (isBattleMode == true)
                        {
                            if (poManager.dicBuff[5].isBuff)
                                AddTournado(true);
                        }
                        else
                        {
                            if (poManager.dicBuff[5].isBuff)
                                AddTournado(true);
                        }

                        // The spool sound plays only outside fever, extreme and jump events;
                        // during any of them source 1 is silenced.
                        if (isOnFever == false && isOnExtreme == false && isOnJumpEvent == false)
                        {
                            aSources[1].clip = sound.rodSpool;
                            aSources[1].Play();
                        }
                        else
                            aSources[1].Stop();

                        // Only the first press of an extreme event is graded. The flag is set
                        // before the tutorial early return, so later presses skip this block until
                        // something clears isExtremeTouch.
                        if (isOnExtreme == true && isExtremeTouch == false)
                        {
                            isExtremeTouch = true;
                            float circleX = specialAttackCircle.rectTransform.sizeDelta.x;
                            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.BOSS_FISHING)
                            {
                                return;
                            }
                            if (specialAttackCircle.gameObject.activeSelf == true)
                            {
                                SPECIAL_ATTACK_HIT_TYPE hitType = SPECIAL_ATTACK_HIT_TYPE.MISS;
                                print("circleX : " + circleX + ", " + SPECIAL_ATTACK_PERFECT_X1 + ", " + SPECIAL_ATTACK_PERFECT_X2 + ", " + SPECIAL_ATTACK_NORMAL_X1 + ", " + SPECIAL_ATTACK_NORMAL_X2);

                                // Grades the circle width with strict bounds. Between PERFECT_X2
                                // and PERFECT_X1 is PERFECT. Between PERFECT_X1 and NORMAL_X1, or
                                // between NORMAL_X2 and PERFECT_X2, is NOMAL. Anything else,
                                // including a width equal to a bound, stays MISS and ends the reel
                                // click animation. ExtremeAttack runs with the result in every
                                // case.
                                if (circleX < SPECIAL_ATTACK_PERFECT_X1 && SPECIAL_ATTACK_PERFECT_X2 < circleX)
                                {
                                    print("perfect11");
                                    hitType = SPECIAL_ATTACK_HIT_TYPE.PERFECT;
                                }
                                else if (circleX < SPECIAL_ATTACK_NORMAL_X1 && SPECIAL_ATTACK_PERFECT_X1 < circleX)
                                {
                                    print("normal11");
                                    hitType = SPECIAL_ATTACK_HIT_TYPE.NOMAL;
                                }
                                else if (circleX < SPECIAL_ATTACK_PERFECT_X2 && SPECIAL_ATTACK_NORMAL_X2 < circleX)
                                {
                                    print("normal22");
                                    hitType = SPECIAL_ATTACK_HIT_TYPE.NOMAL;
                                }
                                else
                                {
                                    EndReelClickAnim();
                                }

                                poManager.ExtremeAttack(hitType);
                            }
                        }

                        break;
                }

            }
            else
            {
                switch (state)
                {
                    case State.Fighting:
                        // On release the pull target drops to 0 and poManager runs its touch
                        // check.
                        polePullFactorTarget = 0f;

                        poManager.TouchCheckDummy();

                        if (isOnFever == false && isOnExtreme == false && isOnJumpEvent == false)
                        {
                            aSources[1].clip = sound.rodUnwind;
                            aSources[1].Play();
                        }
                        else
                            aSources[1].Stop();

                        if (isBattleMode == true)
                        {
                            if (poManager.dicBuff[5].isBuff)
                                AddTournado(false);
                        }
                        else
                        {
                            if (poManager.dicBuff[5].isBuff)
                                AddTournado(false);
                        }

                        break;
                }

            }
        }
        public void OnToggle_info()
        {
        }


        public void OnClick_restart()
        {
            Debug.Log("OnClick_restart");
            GMStart();
        }

        /// <summary>
        /// Acts only while the tension gauge is fully visible. true hides both popups and restores
        /// time scale 1 and full volume. false, unless the pause popup is already open, sets time
        /// scale and volume to 0 and shows the popups.
        /// </summary>
        public void OnClick_pause(bool isPause)
        {
            if (ui.cg_tension.alpha == 1f)
            {
                if (isPause)
                {
                    ui.gamePopup.SetActive(false);
                    ui.pausePopup.SetActive(false);
                    Time.timeScale = 1;

                    SetAudioVolume(1f);
                }
                else
                {
                    if (ui.pausePopup.activeSelf == false)
                    {
                        Time.timeScale = 0;

                        SetAudioVolume(0f);

                        ui.gamePopup.SetActive(true);
                        ui.pausePopup.SetActive(true);
                    }
                }
            }
        }

        public void OnClick_LobbyConfirm()
        {
            ui.toLobbyPopup.SetActive(true);
        }

        public void OnClick_cancleLobbyConfirm()
        {
            ui.toLobbyPopup.SetActive(false);
        }

        /// <summary>
        /// Time scale and volume are restored first, since a pause can leave them at 0; tournament
        /// stages also set which lobby screen to load.
        /// </summary>
        public void OnClick_toLobby()
        {
            Time.timeScale = 1;

            SetAudioVolume(1f);

            if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
            {
                Statics.loadSceneType = LobbyController.LOBBY_LOAD_SCENE_TYPE_TOURNEMENT;
            }

            ShowLoading(ui.cg_popup.transform, SeceneInfo.SECENE_LOBBY);
        }

        /// <summary>
        /// Random.Range(0, 3) yields 0, 1 or 2, one idle variant each; clicks outside Ready do
        /// nothing.
        /// </summary>
        public void OnClickCharacter(Character character)
        {
            if (character != null && state == State.Ready)
            {
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        character.anim.CrossFade("m_tilt_idle_01", 0.1f);
                        break;
                    case 1:
                        character.anim.CrossFade("m_tilt_idle_02", 0.1f);
                        break;
                    case 2:
                        character.anim.CrossFade("m_tilt_idle_03", 0.1f);
                        break;
                    default:
                        character.anim.CrossFade("m_tilt_idle_01", 0.1f);
                        break;
                }
            }
        }

        public void OnCreateCharacter(Character character)
        {
        }


        /// <summary>
        /// A retry costs 2 cash, or 3 when failFishTier is above 1; for example, tier 2 with 2 cash
        /// opens the not-enough popup and returns. With enough cash the fail view is torn down and
        /// OnToggle_action(true) runs, where isRetryOK feeds the cash check of the Ready case.
        /// </summary>
        public void OnClickRetry()
        {
            if (isStarting == true || ui.cg_fighting.alpha != 1f)
                return;
            isRetryOK = false;

            screenWater.enabled = false;

            int retryCash = 2;

            if (failFishTier > 1)
                retryCash = 3;

            if (global::UserInfo.Instance().cash >= retryCash)
            {
                isRetryOK = true;
            }
            else
            {
                PopupTypeC popup = PopupTypeC.Create(ui.cg_popup.transform);
                PopupTypeC.OnDialogSelect cb = delegate (PopupTypeC.RESULT_TYPE resultType)
                {
                    if (resultType == PopupTypeC.RESULT_TYPE.OK)
                    {
                        popup.close();
                        showShop(ShopController.SHOP_LOAD_SCENE_TYPE_CASH);
                    }
                    else
                    {
                        popup.close();
                    }
                };
                string message = Localization.Instance.Get("common_not_enough_ruby");
                popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message, cb);
                return;
            }

            // The fail fish is destroyed and the canvas goes back to overlay before the reel
            // button is shown again.
            if (failFish != null)
                GameObject.Destroy(failFish.gameObject);

            failFishCamera.gameObject.SetActive(false);
            ui.canvasFighting.renderMode = RenderMode.ScreenSpaceOverlay;
            ui.canvasFighting.worldCamera = cameraShop;

            ui.failImage.SetActive(false);
            ui.retryPopup.SetActive(false);
            ui.failPopup.SetActive(false);

            ui.animReelBtn.gameObject.SetActive(true);
            ui.animReelBtn.Play("Reel_Push", -1, 0f);

            if (isRetryOK == true)
            {
                OnToggle_action(true);
            }
        }

        /// <summary>
        /// The same teardown as a retry, without the cash check or the cast; it also re-enables the
        /// hook animation object and clears isRetryOK.
        /// </summary>
        public void OnClickRetryCancel()
        {
            if (failFish != null)
                GameObject.Destroy(failFish.gameObject);

            castringMsgs.hookAnim.gameObject.SetActive(true);
            failFishCamera.gameObject.SetActive(false);
            ui.canvasFighting.renderMode = RenderMode.ScreenSpaceOverlay;
            ui.canvasFighting.worldCamera = cameraShop;

            ui.failImage.SetActive(false);
            ui.retryPopup.SetActive(false);
            ui.failPopup.SetActive(false);

            isRetryOK = false;

            ui.animReelBtn.gameObject.SetActive(true);
            ui.animReelBtn.Play("Reel_Push", -1, 0f);
        }

        /// <summary>
        /// The object named PhotonManager is found and destroyed, if present, before the battle
        /// reward is requested.
        /// </summary>
        public void OnClickBattleEnd()
        {
            if (GameObject.Find("PhotonManager") != null)
            {
                GameObject.Destroy(GameObject.Find("PhotonManager"));
            }

            RequestBattleReward();
        }

        public void OnClickBattleRetry()
        {
            // A retry starts only when at least one ticket is held.
            if (global::UserInfo.Instance().ticket > 0)
                StartBattleRetry();
            else
            {

            }
        }

        public void OnClickCoralBattleStart()
        {
        }

        public void OnClickNoTicketPopupClose()
        {
        }

        public void StartBattleRetry()
        {
        }

        public void OnBattleStartAnimationEnd()
        {
        }

        public void OnClickFishBook()
        {
        }

        /// <summary>
        /// Returns early unless the slot panel is fully visible, no tutorial is running and no
        /// request is pending. isMissionRequest is set before RequestViewMission and is not cleared
        /// here, so repeated taps send one request.
        /// </summary>
        public void OnClickMission()
        {
            if (ui.cg_mySlot.alpha != 1f)
            {
                return;
            }

            if (Statics.IsTutorial())
            {
                return;
            }

            if (isMissionRequest)
            {
                return;
            }

            isMissionRequest = true;
            RequestViewMission();
        }

        /// <summary>
        /// When isQuestBoxShow is true, the arrow turns to 180, the box slides to x -422.6 and the
        /// new icon is hidden. Otherwise the arrow returns to 0, the box slides to -829, and the
        /// new icon shows again if the daily or stage icon is on. The flag flips last, so clicks
        /// alternate between the two branches.
        /// </summary>
        public void OnClickQuestBoxArrow()
        {
            print("isQuestBoxShow : " + isQuestBoxShow);

            if (isQuestBoxShow == true)
            {
                LeanTween.rotateZ(ui.questInfo.imgArrow.gameObject, 180f, 0.1f);

                LeanTween.moveX(ui.questInfo.rectQuestBox, -422.6f, 0.1f).setEase(LeanTweenType.easeOutQuint);

                ui.questInfo.go_newIcon.SetActive(false);
            }
            else
            {
                LeanTween.rotateZ(ui.questInfo.imgArrow.gameObject, 0f, 0.1f);

                LeanTween.moveX(ui.questInfo.rectQuestBox, -829f, 0.1f).setEase(LeanTweenType.easeOutQuint);

                if (ui.questInfo.go_dailyNewIcon.activeSelf == true || ui.questInfo.go_stageNewIcon.activeSelf == true)
                {
                    ui.questInfo.go_newIcon.SetActive(true);
                }
            }

            isQuestBoxShow = !isQuestBoxShow;
        }

        /// <summary>
        /// The same toggle for the FBA box, with the same positions and arrow angles and no
        /// new-icon handling.
        /// </summary>
        public void OnClickFBABoxArrow()
        {
            print("isFBABoxShow : " + isFBABoxShow);

            if (isFBABoxShow == true)
            {
                LeanTween.rotateZ(fBADefUserUI.img_arrow.gameObject, 180f, 0.1f);
                LeanTween.moveX(fBADefUserUI.rect_fBABox, -422.6f, 0.1f).setEase(LeanTweenType.easeOutQuint);
            }
            else
            {
                LeanTween.rotateZ(fBADefUserUI.img_arrow.gameObject, 0f, 0.1f);

                LeanTween.moveX(fBADefUserUI.rect_fBABox, -829f, 0.1f).setEase(LeanTweenType.easeOutQuint);
            }

            isFBABoxShow = !isFBABoxShow;
        }
    }

}
