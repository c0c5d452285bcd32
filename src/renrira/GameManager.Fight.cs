/*
 * Runs the fight phase of a fishing round as coroutines on the partial GameManager, coordinated
 * through the shared `state` field. IEnum_updateUI waits for `state` to reach Casting0 and then
 * starts the boss or normal state machine. It fades in the fight UI, and once `state` leaves
 * Fighting it plays the fail or landing sequence. IEnum_fsm grades the casting gauge into a timing
 * tier and big-fish rate, throws the line, and waits for the float, the server and the bite before
 * handing over to poManager's fighting loop. Meanwhile IEnum_attack launches pooled attack
 * particles while the pole is pulled, and each particle's IEnum_updateAttackPtc applies damage and
 * then flies along the line to the float.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
using System.Linq;
using Firebase.Analytics;
namespace renrira
{
    public partial class GameManager : MonoBehaviour
    {
        public void StartExtremeScreenEf()
        {
        }

        public void StopExtremeScreenEf()
        {
        }

        /// <summary>
        /// Turns the big-fish damage animation on by activating its GameObject; StopBigFishDamage
        /// turns the same object off.
        /// </summary>
        public void StartBigFishDamage()
        {
            ui.anim_BigFishDamage.gameObject.SetActive(true);
        }


        public void StopBigFishDamage()
        {
            ui.anim_BigFishDamage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shakes the camera root by rotating it to 5 degrees on Y (left) or -5 degrees (right)
        /// over 0.15 s, and then back once through the single ping-pong loop, with an overshooting
        /// back ease.
        /// </summary>
        public void MoveCamPos(bool isLeft)
        {
            if (isLeft)
            {
                LeanTween.rotateY(root_cam.gameObject, 5f, 0.15f).setEase(LeanTweenType.easeInOutBack).setLoopPingPong(1);
            }
            else
            {
                LeanTween.rotateY(root_cam.gameObject, -5f, 0.15f).setEase(LeanTweenType.easeInOutBack).setLoopPingPong(1);
            }
        }

        /// <summary>
        /// Drives the on-screen UI for a whole round. It starts by forcing `state` to Ready, so it
        /// must be started before anything sets Casting0 for the round.
        /// </summary>
        IEnumerator IEnum_updateUI()
        {
            ScreenWater screenWater = FindObjectOfType<ScreenWater>();
            state = State.Ready;
            ui.cg_tension.alpha = 0f;
            // The frame counter lets the thin 0.002 line width be applied once, on the third
            // waited frame (i becomes 3). IEnum_fsm later widens the line to 0.005 at the throw.
            int i = 0;
            bool isLineWidthSetted = false;
            // Polls each frame until code elsewhere moves `state` to Casting0; the screen-touch
            // casting loop in IEnum_fsm relies on this.
            while (state != State.Casting0)
            {
                ++i;
                if (i > 2 && !isLineWidthSetted)
                {
                    isLineWidthSetted = true;
                    fishing.line.GetComponent<LineRenderer>().SetWidth(0.002f, 0.002f);
                }
                yield return null;
            }
            state = State.Casting0;
            // The state machine is started by name, which is what lets it be stopped later with
            // StopCoroutine(string).
            if (stageInfo.isBoss)
            {
                StartCoroutine("IEnum_boss_fsm");
            }
            else
            {
                StartCoroutine("IEnum_fsm");
            }

            SetAlpha(0f);

            // IEnum_fsm sets Fighting only after the fish's jump ends, so the fight UI appears
            // after the hook-up sequence.
            while (state != State.Fighting)
            {
                yield return null;
            }

            // Fades the tension group from 0 to 1 over 0.2 s. The side panels are switched on only
            // in the callback where t reaches 1, so they appear after the fade completes. Boss
            // stages get HP and box info, and tournaments get no rod card.
            LeanTween.value(ui.cg_tension.gameObject, (t) =>
            {
                ui.cg_tension.alpha = t;
                if (t >= 1f)
                {

                    if (stageInfo.isBoss)
                    {
                        bossUI.go_hpInfo.SetActive(true);
                        bossUI.go_boxInfo.SetActive(true);
                    }
                    else
                    {
                        if (stageInfo.stageType != StageInfo.STAGE_TYPE.TOURNAMENT)
                        {
                            ui.go_getRodCard.SetActive(true);
                        }
                    }
                    ui.tr_specialBuffGrid.gameObject.SetActive(true);

                    ui.go_bigFishBuff.SetActive(true);
                }
            }, 0f, 1f, 0.2f);

            // Waits out the 0.2 s fade before polling for the end of the fight.
            yield return new WaitForSeconds(0.2f);

            while (state == State.Fighting)
            {
                yield return null;
            }
            // Any exit from Fighting other than Fail goes to the catching branch below.
            if (state == State.Fail)
            {
                // A boss failure takes no action in this coroutine.
                if (stageInfo.isBoss)
                {

                }
                else
                {
                    // Stops the BGM and the water overlay, resumes ambient audio after 1 s, and
                    // fades the fighting canvas out over 0.5 s. The 0.6 s wait lets that tween
                    // finish before the canvas is hidden.
                    if (SoundManager.ins)
                    {
                        SoundManager.ins.StopBgm();
                    }
                    screenWater.enabled = false;
                    yield return new WaitForSeconds(1f);
                    if (ambientSoundManager != null)
                    {
                        ambientSoundManager.AudioPlay();
                    }
                    LeanTween.value(ui.cg_fighting.gameObject, (t) =>
                    {
                        ui.cg_fighting.alpha = t;
                    }, 1f, 0f, 0.5f);
                    yield return new WaitForSeconds(0.6f);
                    ui.cg_fighting.gameObject.SetActive(false);
                    // Rendering the fighting canvas in ScreenSpaceCamera mode through
                    // failFishCamera puts the fail scene on that camera.
                    failFishCamera.gameObject.SetActive(true);
                    ui.canvasFighting.renderMode = RenderMode.ScreenSpaceCamera;
                    ui.canvasFighting.worldCamera = failFishCamera;

                    character.anim.CrossFade("m_failed", 0.03f);
                    // In this file, audio slot 0 carries character voices and one-shot effects,
                    // and slot 5 carries music stingers.
                    aSources[0].PlayOneShot(sound.voidFail(UserInfo.Instance().selectCharacter));
                    aSources[5].PlayOneShot(sound.bgmFail);
                    yield return new WaitForSeconds(1f);
                    character.anim.CrossFade("m_tilt_loop", 1f);
                    // Outside battle mode, shows the fail popup and reports a zero result. Battle
                    // mode skips all of that and only sends RequestFBAEnd with the dead-fish
                    // count.
                    if (!isBattleMode)
                    {
                        ui.cg_tension.gameObject.SetActive(false);
                        ui.cg_fighting.gameObject.SetActive(true);
                        ui.cg_fighting.alpha = 1f;
                        ui.failPopup.SetActive(true);
                        ui.failImage.SetActive(true);

                        // FBA stages send no report here. Tournaments call TournamentEnd, and
                        // every other stage type calls UpdateFishing, both with 0 and true.
                        if (stageInfo.stageType != StageInfo.STAGE_TYPE.FBA)
                        {
                            if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                            {
                                TournamentEnd(0, true);
                            }
                            else
                            {
                                UpdateFishing(0, true);
                            }
                        }

                        yield return new WaitForSeconds(2f);

                        // The loop exits only when the fail image is visible, a mouse or touch
                        // release occurs, and isFailServerWait has been set true elsewhere. Taps
                        // before the flag is set are ignored. Clearing the flag on exit makes the
                        // next failure wait again.
                        while (true)
                        {
                            if (ui.failImage.gameObject.activeSelf && Input.GetMouseButtonUp(0))
                            {
                                if (isFailServerWait)
                                {
                                    isFailServerWait = false;
                                    break;
                                }

                            }

                            yield return null;
                        }
                        ui.failImage.SetActive(false);
                        isFailPopup = true;
                        // Restarts the game flow with isFailPopup already set, so GMStart can see
                        // that it follows a failure.
                        GMStart();
                    }
                    else
                    {
                        RequestFBAEnd(0, fBAGameManager.GetDeadFishCount());
                    }
                }
            }
            else
            {
                // A non-fail result first waits out the Catching state before the outcome is read.
                while (state == State.Catching)
                {
                    yield return null; ;
                }

                switch (state)
                {
                    case State.Success:
                        {
                            // For FBA, this break leaves the whole switch, so FBA success skips
                            // the water overlay, the result screen and the reports, and the
                            // coroutine ends.
                            if (stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
                            {
                                break;
                            }
                            else
                            {
                                // Enables the ScreenWater overlay with the first flow texture and
                                // zero speed, and ramps its intensity 0 to 1 over 0.5 s. It also
                                // plays the landing music and cheer, then after 1 s returns to
                                // idle and plays the award stinger.
                                screenWater.WaterFlows = AssetBundleManager.Instance.GetAsset<Texture2D>(ABPath.AB_IMAGE, "WaterFlows_edit_re01");
                                screenWater.enabled = true;
                                screenWater.Speed = 0f;
                                LeanTween.value(screenWater.gameObject, (t) =>
                                {
                                    screenWater.Intens = t;
                                }, 0f, 1f, 0.5f);

                                if (SoundManager.ins)
                                {
                                    SoundManager.ins.ChangeBgm(sound.bgmLanding, 1f, false);
                                }

                                if (ambientSoundManager != null)
                                {
                                    ambientSoundManager.AudioPlay();
                                }

                                aSources[5].PlayOneShot(sound.bgmLanding);
                                aSources[0].PlayOneShot(sound.uiLanding);
                                character.anim.CrossFade("m_cheer", 0.03f);

                                yield return new WaitForSeconds(1f);
                                character.anim.CrossFade("m_tilt_loop", 1f);
                                aSources[5].PlayOneShot(sound.bgmAward);
                            }

                            if (stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
                            {
                            }
                            else
                            {
                                // Copies the fight counters into fishingResultData before
                                // resultManager takes it. The stored big-fish rate is the casting
                                // rate plus the buff rate; for example, 7 from a top-tier cast
                                // plus 28 from buffs gives 35.
                                fishingResultData.dummyCount = dummyCount;
                                fishingResultData.buffSuccessCount = buffSuccessCount;
                                fishingResultData.debuffCount = debuffCount;
                                fishingResultData.fightingTime = fightingTime;
                                fishingResultData.maxCombo = poManager.maxCombo;
                                fishingResultData.bigFishRate = bigFishRate + buffBigFishRate;
                                resultManager.SetResultData(fishingResultData);
                                ui.cg_landing.gameObject.SetActive(true);
                                resultManager.SetLandingAnimEvent();

                                if (ambientSoundManager != null)
                                {
                                    ambientSoundManager.SetAudio(weatherManager.isClear);
                                }

                                // Reports the catch with 0: tournaments through TournamentEnd,
                                // other stages through UpdateFishing.
                                if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                                {
                                    TournamentEnd(0);
                                }
                                else
                                {
                                    UpdateFishing(0);
                                }
                            }
                            // After 3 s, swaps the overlay to the second flow texture with a slow
                            // 0.001 speed and fades the intensity 1 to 0 over 3 s. The overlay is
                            // disabled only after a matching 3 s wait, so the tween has ended
                            // first.
                            yield return new WaitForSeconds(3f);

                            screenWater.WaterFlows = AssetBundleManager.Instance.GetAsset<Texture2D>(ABPath.AB_IMAGE, "WaterFlows_edit_re02");
                            screenWater.Speed = 0.001f;

                            LeanTween.value(screenWater.gameObject, (t) =>
                            {
                                screenWater.Intens = t;
                            }, 1f, 0f, 3f);

                            yield return new WaitForSeconds(3f);

                            screenWater.enabled = false;
                            break;
                        }
                    case State.Fail:
                        {
                            break;
                        }
                }
            }

            yield return null;
        }

        /// <summary>
        /// Waits for both GameManager and FishingControl to report Fighting, then loops forever
        /// with no exit, so it runs until something stops it.
        /// </summary>
        IEnumerator IEnum_attack()
        {
            while (state != State.Fighting)
            {
                yield return null;
            }

            while (fishing.state != FishingControl.State.Fighting)
            {
                yield return null;
            }

            while (true)
            {
                switch (state)
                {
                    case State.Fighting:
                        {
                            // Fires only while the pole is being pulled and no extreme or jump
                            // event is active. When the state is not Fighting or no shot fires,
                            // the loop just yields one frame.
                            if (polePullFactorTarget > 0f && !isOnExtreme && !isOnJumpEvent)
                            {
                                // Takes the first inactive particle in the attackPtcs pool, places
                                // it at the pole tip and starts its flight. If every particle is
                                // busy, no shot fires, but the attack interval is still waited.
                                for (int i = 0; i < attackPtcs.Length; ++i)
                                {
                                    if (!attackPtcs[i].activeSelf)
                                    {
                                        attackPtcs[i].SetActive(true);
                                        attackPtcs[i].transform.position = fishing.poleEnd.position;
                                        StartCoroutine("IEnum_updateAttackPtc", attackPtcs[i]);
                                        // A missing lightning buff gives a null lookup, which
                                        // skips the extra shot. With an electric-shock lightning
                                        // buff, a second particle launches 0.05 s later, so each
                                        // interval fires twice.
                                        if (specialBuffList.Find(x => x.type == SpecialBuff.SPECIAL_TYPE.LIGHTNING))
                                        {
                                            if (specialBuffList.Find(x => x.type == SpecialBuff.SPECIAL_TYPE.LIGHTNING).isElectricShock)
                                            {
                                                Invoke("ElectricAttack", 0.05f);
                                            }
                                        }
                                        break;
                                    }
                                }
                                // Sets the fire rate: one shot (or two with lightning) per
                                // poManager.attackInterval seconds of pulling.
                                yield return new WaitForSeconds(poManager.attackInterval);
                            }
                            break;
                        }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Repeats the pool search from IEnum_attack without any buff check. If every particle is
        /// active, it does nothing.
        /// </summary>
        void ElectricAttack()
        {
            for (int i = 0; i < attackPtcs.Length; ++i)
            {
                if (!attackPtcs[i].activeSelf)
                {
                    attackPtcs[i].SetActive(true);
                    attackPtcs[i].transform.position = fishing.poleEnd.position;
                    StartCoroutine("IEnum_updateAttackPtc", attackPtcs[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Damage is applied when the particle launches, not when it reaches the fish; the flight
        /// afterwards is only visual. dmg is read once at the start, so later changes to
        /// poManager.dmg do not affect this shot.
        /// </summary>
        IEnumerator IEnum_updateAttackPtc(GameObject attackPtcs)
        {
            Transform ptc = attackPtcs.transform;
            float dmg = poManager.dmg;

            // Shows the number on the first unused fishDamages slot. When poManager.dicBuff[5] is
            // active, the number uses the third ShowDmg flag and counts a hit on ui.tornadoDmg;
            // otherwise the critical flag comes from poManager.isCri. If all slots are in use, no
            // number is shown.
            if (isBattleMode)
            {
                for (int i = 0; i < fishDamages.Length; ++i)
                {
                    if (!fishDamages[i].isUse)
                    {                        
                        if (poManager.dicBuff[5].isBuff)
                        {
                            fishDamages[i].ShowDmg(dmg, false, true);
                            ui.tornadoDmg.SetHitCount();
                        }
                        else
                        {
                            fishDamages[i].ShowDmg(dmg, poManager.isCri);
                        }
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < fishDamages.Length; ++i)
                {
                    if (!fishDamages[i].isUse)
                    {
                        if (poManager.dicBuff[5].isBuff)
                        {
                            fishDamages[i].ShowDmg(dmg, false, true);
                            ui.tornadoDmg.SetHitCount();
                        }
                        else
                        {
                            fishDamages[i].ShowDmg(dmg, poManager.isCri);
                        }
                        break;
                    }
                }
            }

            if (isBattleMode)
            {
                // With buff 5 in battle mode, the current fish and every other living FBA fish
                // take dmg, and a hit that would push hp below zero sets it to 100 instead. For
                // example, dmg 30 on the current fish plus two other living fish adds 90 to
                // fBATotalDmg.
                if (poManager.dicBuff[5].isBuff)
                {
                    if (fish.hp - dmg < 0f)
                    {
                        fish.hp = 100f;
                    }
                    else
                    {
                        fish.hp -= dmg;
                    }

                    fBATotalDmg += (int)dmg;

                    // The same index i is used for fBAFishList and fBAGameManager.fBAFish, so
                    // entries in both lists must line up. The current fish is skipped because it
                    // was already damaged above.
                    for (int i = 0; i < fBAFishList.Count; ++i)
                    {
                        if (fBAGameManager.GetCurrentFBAFishIndex() != i && !fBAGameManager.fBAFish[i].isDead)
                        {
                            if (fBAFishList[i].hp - dmg < 0f)
                            {
                                fBAFishList[i].hp = 100f;
                            }
                            else
                            {
                                fBAFishList[i].hp -= dmg;
                            }
                            print("fBAGameManager.fBAFish [j] - " + fBAGameManager.fBAFish[i].transform.parent.name + ", " + fBAFishList[i].hp + ", " + (float)((float)fBAFishList[i].hp / (float)fBAFishList[i].hpInit) + ", " + dmg + ", " + fBAFishList[i].hpInit);
                            // FBADmg receives the remaining-hp ratio for fish i; for example, hp
                            // 150 of hpInit 600 gives 0.25.
                            fBAGameManager.FBADmg((float)((float)fBAFishList[i].hp / (float)fBAFishList[i].hpInit), i);
                            fBATotalDmg += (int)dmg;
                            ui.txt_fbaTotalDmg.text = fBATotalDmg.ToString();
                        }
                    }
                }
                else
                {
                    fish.hp -= dmg;
                    fBATotalDmg += (int)dmg;

                }
                ui.txt_fbaTotalDmg.text = fBATotalDmg.ToString();
            }
            else
            {
                // With buff 5 outside battle mode, a hit that would take hp below zero resets hp
                // to 100 and calls TornadoSuccess. Otherwise the damage is subtracted and also
                // added to lastTornadoDmg; for example, hp 20 with dmg 30 gives -10, so hp becomes
                // 100.
                if (poManager.dicBuff[5].isBuff)
                {
                    if (fish.hp - dmg < 0f)
                    {
                        fish.hp = 100f;
                        TornadoSuccess();
                    }
                    else
                    {
                        fish.hp -= dmg;
                        lastTornadoDmg += dmg;
                    }
                }
                else if (Statics.IsTutorial())
                {
                    // During tutorial steps a hit lands only if the resulting hp stays above a
                    // fraction of hpInit; otherwise the whole hit is dropped, not clamped. For
                    // example, with hpInit 1000 in the high-tension step the floor is 900: hp 950
                    // minus 40 gives 910 and applies, but the next hit of 40 would give 870, so hp
                    // stays 910.
                    float _dmg = dmg;

                    if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING
                        && tutorialManager.GetNormalFishingTutorialStep() == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.TENSION_HIGH_TUTORIAL)
                    {
                        if (fish.hpInit * 0.9f < (fish.hp - _dmg))
                        {
                            fish.hp -= dmg;
                        }
                    }
                    else if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING
                            && tutorialManager.GetNormalFishingTutorialStep() == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.TENSION_LOW_TUTORIAL
                            || tutorialManager.GetNormalFishingTutorialStep() == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.BUFF_TUTORIAL)
                    {
                        if (fish.hpInit * 0.8f < (fish.hp - _dmg))
                        {
                            fish.hp -= dmg;
                        }
                    }
                    else if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING
                            && tutorialManager.GetNormalFishingTutorialStep() == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.DEBUFF_TUTORIAL)
                    {
                        if (fish.hpInit * 0.7f < (fish.hp - _dmg))
                        {
                            fish.hp -= dmg;
                        }
                    }
                    else if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.BOSS_FISHING
                            && tutorialManager.GetBossTutorialStep() == TutorialManager.BOSS_TUTORIAL_STEP.SMITE)
                    {
                        if (fish.hpInit * 0.6f < (fish.hp - _dmg))
                        {
                            fish.hp -= dmg;
                        }
                    }
                    else
                    {
                        fish.hp -= dmg;
                    }
                }
                else
                {
                    fish.hp -= dmg;
                }
            }

            // FBA stages also report the current fish's hp ratio without an index.
            if (stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
            {
                fBAGameManager.FBADmg(fish.hp / fish.hpInit);
            }

            // In battle mode, the fish becomes groggy only if fBAGameManager.SetFishDead returns
            // true. Outside battle mode, reaching hp 0 or below always makes it groggy and stops
            // every dummy.
            if (isBattleMode)
            {
                if (fish.hp <= 0f)
                {
                    if (fBAGameManager.SetFishDead())
                    {
                        isFishGroggy = true;
                        poManager.StopAllDummy();
                    }
                }
            }
            else
            {
                if (fish.hp <= 0f)
                {
                    isFishGroggy = true;
                    poManager.StopAllDummy();
                }
            }

            // Damage feeds the event value only while the fish is not groggy.
            if (!isFishGroggy)
            {
                poManager.AddEventValOnAttack(dmg);
            }

            // For the first 0.1 s the particle stays on the pole tip, moving in fixed steps.
            float t = 0.1f;
            while (t > 0f)
            {
                t -= Time.fixedDeltaTime;
                ptc.position = fishing.poleEnd.position;
                yield return new WaitForFixedUpdate();
            }
            FishLine line = fishing.line;
            t = 0f;

            while (t < 1f)
            {
                yield return new WaitForFixedUpdate();
                // Speed is 20 divided by the leg length, so the particle moves about 20 units per
                // second whatever the distance. For example, a 4-unit leg gives speed 5, and with
                // a 0.02 s fixed step t grows by 0.1 per step, finishing in 10 steps.
                float speed = 20f / Vector3.Distance(fishing.poleEnd.position, line.points[0].pos);
                t += Time.fixedDeltaTime * speed;
                ptc.position = Vector3.Lerp(fishing.poleEnd.position, line.points[0].pos, t);
            }

            t = 0f;
            int pointIdx = 1;
            int lastLinePointsCnt = line.points.Count;

            if (line == null)
            {
                print("line null");
            }
            else if (line.points == null)
            {
                print("line points null");
            }
            // Walks the line one segment at a time from point 0 to the last point. The bounds
            // check covers a line that shrank during the walk.
            while (pointIdx <= line.points.Count - 1)
            {
                yield return new WaitForFixedUpdate();
                if (pointIdx < line.points.Count)
                {
                    float speed = 20f / Vector3.Distance(line.points[pointIdx].pos, line.points[pointIdx - 1].pos);
                    t += Time.fixedDeltaTime * speed;
                    ptc.position = Vector3.Lerp(line.points[pointIdx - 1].pos, line.points[pointIdx].pos, t);
                    if (t >= 1f)
                    {
                        ++pointIdx;
                        t = 0f;
                    }
                }
                // If the line gained points since the last step, pointIdx moves ahead and t
                // restarts, which keeps the particle on the same physical stretch as new points
                // appear.
                if (lastLinePointsCnt < line.points.Count)
                {
                    ++pointIdx;
                    t = 0f;
                }
                lastLinePointsCnt = line.points.Count;
            }

            // The last leg runs from the final line point to the float. Deactivating the particle
            // afterwards returns it to the attackPtcs pool.
            t = 0f;
            while (t < 1f)
            {
                yield return new WaitForFixedUpdate();
                float speed = 20f / Vector3.Distance(fishing.fishFloat.position, line.points[line.points.Count - 1].pos);
                t += Time.fixedDeltaTime * speed;
                ptc.position = Vector3.Lerp(line.points[line.points.Count - 1].pos, fishing.fishFloat.position, t);
            }

            attackPtcs.SetActive(false);
        }

        /// <summary>
        /// Normal-stage state machine started by IEnum_updateUI. It handles casting, the bite and
        /// the hook-up, then hands control to poManager.IEnum_updateFighting.
        /// </summary>
        IEnumerator IEnum_fsm()
        {
            character.anim.CrossFade("m_tilt_loop", 0.1f);

            while (state == State.Ready) //화면터치로 캐스팅
            {
                yield return null;
            }

            SetAlpha(0f);
            ui.unlockMapStagePopup.gameObject.SetActive(false);

            // IEnum_Casting runs the casting gauge while state stays Casting0 and is stopped by
            // name once the state changes. The left slide's fill amount (0 to 1) then becomes the
            // casting score.
            StartCoroutine("IEnum_Casting");
            ui.animReelBtn.Play("Reel_Push", -1, 0f);

            while (state == State.Casting0)
            {
                yield return null;
            }
            StopCoroutine("IEnum_Casting");

            float castingGauge = ui.img_castingLeftSlide.fillAmount;
            // Places the casting effect vertically by lerping from -358 to
            // SPECIAL_ATTACK_NORMAL_X2 by the gauge; a gauge of 0.5 puts it halfway.
            ui.rect_castingEf.anchoredPosition = new Vector2(ui.rect_castingEf.anchoredPosition.x, Mathf.Lerp(-358f, SPECIAL_ATTACK_NORMAL_X2, castingGauge));
            ui.animCastingEf.gameObject.SetActive(true);
            ui.animCastingEf.Play("Casting_ef_ani01", 0, 0f);
            yield return new WaitForFixedUpdate();



            int castingTiming = 0;

            // In battle mode the gauge sets only crit: 0.95 and above gives timing 3 with 10 crit
            // and a vibration, 0.84 up to 0.95 gives timing 2 with 5 crit, and anything lower
            // gives 0.
            if (isBattleMode)
            {
                if (castingGauge >= 0.95)
                {
                    castingTiming = 3;
                    castingBuffCri = 10f;
                    Vibration(30, 1);
                }
                else if (castingGauge >= 0.84)
                {
                    castingTiming = 2;
                    castingBuffCri = 5f;
                }
                else
                {
                    castingBuffCri = 0;
                }

                castringMsgs.castingBuff.SetBuffName(false);
            }
            else
            {
                castringMsgs.castingBuff.SetBuffName(true);
                // Outside battle mode the gauge sets the message and bigFishRate. 0.95 and above
                // gives timing 3, "great" and rate 7. A gauge of 0.9 falls through both 0.95 tests
                // to timing 1, "nice" and rate 3. Below 0.84 only the fail sound plays.
                if (castingGauge >= 0.95)
                {
                    castingTiming = 3;
                    castringMsgs.great.SetActive(true);
                    bigFishRate = 7;
                    Vibration(30, 1);
                    aSources[5].PlayOneShot(sound.great);
                }
                else if (castingGauge >= 0.95)
                {
                    castingTiming = 2;
                    castringMsgs.good.SetActive(true);
                    bigFishRate = 5;
                    Vibration(30, 1);
                    aSources[5].PlayOneShot(sound.nice);
                }
                else if (castingGauge >= 0.84)
                {
                    castingTiming = 1;
                    castringMsgs.nice.SetActive(true);
                    bigFishRate = 3;
                }
                else
                {
                    aSources[5].PlayOneShot(sound.fail);
                }
            }


            // Normal stages pass castingTiming to StartLeagueFishing for tournaments and to
            // StartFishing for all others.
            if (!isBattleMode)
            {
                if (stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT)
                {

                    StartLeagueFishing(castingTiming);
                }
                else
                {

                    StartFishing(castingTiming);
                }
            }
            else
            {
                // Battle mode prepares its own round here instead of starting a fishing request.
                // Turning waterMove off and on after moving it re-runs its enable logic.
                gamePopupManager.Init();
                poManager.PoGMStart();
                poManager.SetFeverDmg();
                eventVal = 0;
                ui.cg_topbar.gameObject.SetActive(false);

                StartCoroutine("IEnum_updateFishMark");
                ui.waterMove.transform.position = new Vector3(0, -10, 0);
                ui.waterMove.SetActive(false);
                ui.waterMove.SetActive(true);
            }


            character.anim.CrossFade("casting", 0.1f);
            // The reel sounds are timed at 0.8 s and 1.8 s after the cast animation starts.
            // Casting() runs only after character.delayForCast, which keeps the throw in step with
            // the animation.
            Invoke("PlayReelThrow01", 0.8f);
            Invoke("PlayReelThrow02", 1.8f);




            ui.go_casting.SetActive(false);
            ui.animCastingEf.gameObject.SetActive(false);

            yield return new WaitForSeconds(character.delayForCast);



            Casting();



            fishing.line.GetComponent<LineRenderer>().SetWidth(0.005f, 0.005f);

            castringMsgs.msgUI.SetActive(true);
            if (SoundManager.ins != null)
            {
                SoundManager.ins.PlaySoundShop("FX_UI_Hook");
            }

            CastingVibration();

            //플레이어가 갖고있는 버프중 캐스팅시 사용이 가능한 버프(유류탄, 유인크림 등) 표시 획득한 버프의 종류에 따라

            buffBigFishRate = 0;

            // Potion slot i shows the potion stored under key i+1, so slot 0 maps to key 1. Each
            // active potion adds its buffBigFishValue, and slots without an active potion are
            // hidden.
            for (int i = 0; i < castringMsgs.potionBuffs.Length; ++i)
            {

                if (UserInfo.Instance().potionBuffDic.ContainsKey(i + 1) && UserInfo.Instance().potionBuffDic[i + 1].CheckPotionBuff())
                {
                    castringMsgs.potionBuffs[i].SetPotionBuff(UserInfo.Instance().potionBuffDic[i + 1], i + 1);
                    buffBigFishRate += UserInfo.Instance().potionBuffDic[i + 1].buffBigFishValue;
                }
                else
                {
                    castringMsgs.potionBuffs[i].gameObject.SetActive(false);
                }
            }

            buffBigFishRate += UserInfo.Instance().getBigFishRate();

            // The casting banner appears when the cast earned a tier or any buff rate is above
            // zero.
            if (castingTiming > 0 || buffBigFishRate > 0)
            {
                castringMsgs.castingAnim.gameObject.SetActive(true);
                castringMsgs.castingAnim.Play("Casting_top", 0, 0f);
                castringMsgs.castingBuff.SetCastingBuff(bigFishRate, buffBigFishRate);
            }
            else
            {
                castringMsgs.castingAnim.gameObject.SetActive(false);
                castringMsgs.castingBuff.gameObject.SetActive(false);
            }


            // The 20-point big-fish bonus is added after the banner is set, so the banner leaves
            // it out. For example, potions worth 5 and a user rate of 3 show 8 on the banner, but
            // 28 is used.
            if (isBigFishOn)
            {
                buffBigFishRate += 20;
            }




            // Non-FBA stages show the hook cost, and the retry bonus hides the hook-use animation.
            // FBA stages always hide it.
            if (stageInfo.stageType != StageInfo.STAGE_TYPE.FBA)
            {
                castringMsgs.textUseHooks.text = string.Format(Localization.Instance.Get("game_use_hook"), stageInfo.hookCost.ToString());
                if (isRetryBonus)
                {
                    castringMsgs.hookAnim.gameObject.SetActive(false);
                }
                else
                {
                    castringMsgs.hookAnim.Play("Casting_line", 0, 0f);
                }
            }
            else
            {
                castringMsgs.hookAnim.gameObject.SetActive(false);
            }


            // Waits for the float to drop below the water plane at y = 0. It then sets the float's
            // drag, plays the plop and stops the looping reel sound on slot 4.
            while (fishing.fishFloat.position.y > 0f)
            {
                yield return null;
            }

            fishing.fishFloat.GetComponent<Rigidbody>().drag = 0.3f;
            aSources[0].PlayOneShot(sound.waterPlop);
            aSources[4].loop = false;
            aSources[4].Stop();

            castringMsgs.Init();
            waterPtcs.plop.transform.position = new Vector3(fishing.fishFloat.position.x, 1f, fishing.fishFloat.position.z);
            waterPtcs.plop.Play();
            isWait = true;
            // Normal stages wait for the server reply to move state out of ServerWait. Battle mode
            // just waits a fixed 2 s.
            if (!isBattleMode)
            {
                while (state == State.ServerWait)
                {
                    yield return null;
                }
            }
            else
            {
                yield return new WaitForSeconds(2f);

            }

            // A server failure restarts the game flow through GMStart, and this coroutine ends
            // without a fight.
            if (state == State.ServerFAIL)
            {

                GMStart();
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
                // The bite comes 0.5 to 2 s later, doubled for special, rare or big-fish catches;
                // for example, 1.2 s becomes 2.4 s, and the special-fish icon stays up for that
                // whole wait.
                float bite = UnityEngine.Random.Range(0.5f, 2f);
                if (isSpecial || isRareFish || isBigFishOn)
                {
                    ui.go_specialFishIcon.SetActive(true);
                    PlaySound(sound.caution);
                    bite *= 2;
                }

                yield return new WaitForSeconds(bite);
                ui.go_specialFishIcon.SetActive(false);
                // fishing.Fighting pulls the fish up, and the loop waits until its mouth passes y
                // = 0.2. A single vibration fires once the float rises above -1.7, at 150 for
                // special or big fish and 100 otherwise.
                state = State.PrefareFighting;
                fishing.Fighting();

                bool isVibration = false;
                while (fish.fishMouseTr.position.y < 0.2f)
                {
                    if (!isVibration)
                    {
                        if (fishing.fishFloat.position.y > -1.7f)
                        {
                            isVibration = true;
                            if (isSpecial || isBigFishOn)
                            {
                                Vibration(150);
                            }
                            else
                            {
                                Vibration(100);
                            }
                        }
                    }
                    yield return null;
                }
                character.anim.CrossFade("m_bite", 0.01f);
                aSources[4].PlayOneShot(sound.characterBite);


                // Tension starts at 0.5 and drains 0.05 per second while the float is underwater,
                // mirrored on the tension slide; for example, 2 s under water leaves 0.4.
                fishing.tension = 0.5f;
                while (fishing.fishFloat.position.y > 0f)
                {
                    fishing.tension -= 0.05f * Time.deltaTime;
                    ui.img_tensionSlide.fillAmount = fishing.tension;
                    yield return null;
                }

                aSources[1].clip = sound.rodUnwind;
                aSources[1].Play();

                if (SoundManager.ins)
                {
                    SoundManager.ins.PlaySound(null);
                    if (stageInfo.isBoss)
                    {
                        SoundManager.ins.ChangeBgm(sound.bgmFightingBoss, 1f, true);
                    }
                    else
                    {
                        // The integer Random.Range excludes its upper bound, so currentBgm is 0, 1
                        // or 2.
                        currentBgm = UnityEngine.Random.Range(0, 3);

                        SoundManager.ins.ChangeBgm(sound.bgmFighting(currentBgm), 1f, true);
                    }
                }

                if (ambientSoundManager != null)
                {
                    ambientSoundManager.AudioStop();
                }

                // startTime is recorded only on the first hook-up while isTimeSet is false.
                if (!isTimeSet)
                {
                    isTimeSet = true;
                    startTime = DateTime.Now;
                }

                print("Jumping start - fishing.state : " + fishing.state);
                while (fishing.state == FishingControl.State.Jumping)
                {
                    yield return null;
                }
                print("Jumping end - fishing.state" + fishing.state);
                fish.ani.Play("f_swim");
                // Setting Fighting here is what releases the waits in IEnum_updateUI and
                // IEnum_attack.
                state = State.Fighting;
                character.anim.CrossFade("m_fighting", 0.05f);

                if (stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
                {
                    ui.go_fBAfishs.SetActive(true);
                    ui.go_fBATotalDmg.SetActive(true);

                    fBAGameManager.StartFBAFighting();
                }
                poManager.MakeCheckDummy();
                // Yields on poManager's fighting coroutine until it finishes. Afterwards the time
                // scale is restored to 1 and the danger-line animation is cleared.
                yield return StartCoroutine(poManager.IEnum_updateFighting());

                Time.timeScale = 1f;

                ui.anim_dangerLine.Play("empty");
            }
        }
    }
}
