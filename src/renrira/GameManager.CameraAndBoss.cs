/*
 * Handles the look and feel of a fishing session: it tints the scene to the current sky, shakes
 * the camera, plays sounds, and runs the boss fight, tournament and tornado effects. Colors come
 * from skyboxScript and are pushed onto renderer arrays that are fetched once and then cached. The
 * three camera shakes share one isRunning flag, so only one shake coroutine moves root_cam at a
 * time. The boss flow goes BossArrow, BossStart, BossAnimStart, then SetBossHP on each hit, and
 * ends in BossFail. SetBossHP triggers loot boxes at 70%, 40% and 0% HP. Rare and big fish checks
 * read counters kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using renrira;

namespace renrira
{
    public partial class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Tints every background mesh except "Ocean" and "WaterTile" with the sky object color;
        /// "Ocean" gets the sky's ocean material instead, and "WaterTile" is left alone. Then tints
        /// the boat and any tournament props. The renderer arrays are filled on the first call
        /// only, so renderers added later are not tinted. Reading .material gives each renderer its
        /// own material instance.
        /// </summary>
        private void SetBgColor()
        {
            Color c = Color.white;
            Color c2 = Color.white;
            c = skyboxScript.GetObjectColor();
            c2 = skyboxScript.GetObjectColor();
            if (bgMesh == null)
                bgMesh = bgGameObject.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < bgMesh.Length; i++)
            {
                if (bgMesh[i].name.Equals("Ocean") == false && bgMesh[i].name.Equals("WaterTile") == false)
                    bgMesh[i].material.color = c2;
                if (bgMesh[i].name.Equals("Ocean"))
                {
                    bgMesh[i].material = skyboxScript.GetOceanMaterial();
                }
            }
            // 보트
            if (boatMesh == null)
                boatMesh = tr_boat.gameObject.GetComponentsInChildren<MeshRenderer>();
            // c is reused for each boat renderer, so its alpha must be set on every pass. The
            // glass part becomes 0.6 translucent and every other part is reset to opaque.
            for (int i = 0; i < boatMesh.Length; i++)
            {
                if(boatMesh[i].name.Equals("FC_Boat_001_glass"))
                    c.a= 0.6f;
                else
                    c.a= 1f;
                boatMesh[i].material.color = c;
            }
            if (tournamentObj != null)
            {
                if (tourObjMesh == null)
                    tourObjMesh = tournamentObj.GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < tourObjMesh.Length; i++)
                {
                    tourObjMesh[i].material.color = c2;
                }
            }
        }

        /// <summary>
        /// Includes inactive skinned renderers and caches them on the first call, so character
        /// parts turned on later still get the sky tint.
        /// </summary>
        private void SetCharacterColor()
        {
            Color c = Color.white;
            c = skyboxScript.GetObjectColor();
            if (characterMesh == null)
                characterMesh = character.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            for (int i = 0; i < characterMesh.Length; i++)
            {
                characterMesh[i].material.color = c;
            }
        }

        /// <summary>
        /// Looks up the lure renderers again on each call and does not cache them, because
        /// ChangeBody swaps the body and the old renderers go away. LureSet registers this as the
        /// change-body callback.
        /// </summary>
        private void SetLureColor()
        {
            Color c = Color.white;
            c = skyboxScript.GetObjectColor();
            MeshRenderer[] bodyMesh = lure.body.gameObject.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < bodyMesh.Length; i++)
            {
                bodyMesh[i].material.color = c;
            }
        }

        /// <summary>
        /// Maps a sky index to a boat color. Any index outside 1 to 7 falls back to the sky 1
        /// color.
        /// </summary>
        private Color GetWeatherBoatColor(int sky)
        {
            switch (sky)
            {
                case 1:
                    return ColorInfo.SKY_01_BOAT;
                case 2:
                    return ColorInfo.SKY_02_BOAT;
                case 3:
                    return ColorInfo.SKY_03_BOAT;
                case 4:
                    return ColorInfo.SKY_04_BOAT;
                case 5:
                    return ColorInfo.SKY_05_BOAT;
                case 6:
                    return ColorInfo.SKY_02_BOAT;
                case 7:
                    return ColorInfo.SKY_07_BOAT;
                default:
                    return ColorInfo.SKY_01_BOAT;
            }
        }

        /// <summary>
        /// Same sky index mapping as GetWeatherBoatColor, but returns the color for scene objects.
        /// Unknown indices also fall back to sky 1.
        /// </summary>
        private Color GetWeatherObjectColor(int sky)
        {
            switch (sky)
            {
                case 1:
                    return ColorInfo.SKY_01_OBJECT;
                case 2:
                    return ColorInfo.SKY_02_OBJECT;
                case 3:
                    return ColorInfo.SKY_03_OBJECT;
                case 4:
                    return ColorInfo.SKY_04_OBJECT;
                case 5:
                    return ColorInfo.SKY_05_OBJECT;
                case 6:
                    return ColorInfo.SKY_02_OBJECT;
                case 7:
                    return ColorInfo.SKY_07_OBJECT;
                default:
                    return ColorInfo.SKY_01_OBJECT;
            }
        }

        private void LureSet()
        {
            // SetLureColor 함수 준비됐고 SetOnChangeBody로 ChangeBody 끝날때 호출하면됨
            lure.SetOnChangeBody(SetLureColor);
            ItemInfo anEquip = UserInfo.Instance().getEquip(3);
            // Uses the mesh of the item in equip slot 3. If the lookup or the swap throws any
            // exception, the default body "L00A_01" is loaded instead.
            try
            {
                lure.ChangeBody(anEquip.item.meshName);
            }
            catch (Exception)
            {
                lure.ChangeBody("L00A_01");
            }
        }

        #region Shake Camera
        /// <summary>
        /// Stores the new parameters even when a shake is already running. The running coroutine
        /// reads these fields every frame, so a call made mid-shake changes the current shake and
        /// extends or shortens it. No second coroutine is started.
        /// </summary>
        public void ShakeCameraRotation(float duration, float amount)
        {
            shakeDuration = duration;
            shakeAmount = amount;

            if (!isRunning)
                StartCoroutine(ShakeRotation());
        }

        /// <summary>
        /// Uses the same isRunning guard as the other shakes. If a rotation shake is active, this
        /// call only overwrites duration and magnitude and does not start a positional shake.
        /// </summary>
        public void ShakeCameraXY(float duration, float magnitude = 0.1f)
        {
            this.duration = duration;
            this.magnitude = magnitude;

            if (!isRunning)
                StartCoroutine(ShakeXY());
        }

        public void ShakeCameraX(float duration, float magnitude = 0.1f)
        {
            this.duration = duration;
            this.magnitude = magnitude;

            if (!isRunning)
                StartCoroutine(ShakeX());
        }

        /// <summary>
        /// Each frame, adds a random offset of up to shakeAmount to pitch and yaw; roll stays
        /// fixed. The angles are put back exactly when the time runs out. A duration of zero or
        /// less skips the loop and just restores the rotation.
        /// </summary>
        private IEnumerator ShakeRotation()
        {
            isRunning = true;
            float t = 0;
            Vector3 orgRotation = root_cam.eulerAngles;
            while (t < shakeDuration)
            {
                t += Time.deltaTime;

                Vector3 rotationAmount = UnityEngine.Random.insideUnitSphere * shakeAmount;
                Vector3 rotation = new Vector3(orgRotation.x + rotationAmount.x, orgRotation.y + rotationAmount.y, orgRotation.z);
                root_cam.eulerAngles = rotation;

                yield return null;
            }
            root_cam.eulerAngles = orgRotation;
            isRunning = false;
        }

        /// <summary>
        /// Shakes only along X. The offset is a uniform value in [-magnitude, magnitude] scaled by
        /// damper. The damper stays at 1 for the first 75% of the duration, then drops linearly to
        /// 0. For example, at 87.5% done, 4*0.875-3 = 0.5, so damper is 0.5. The position is
        /// restored at the end.
        /// </summary>
        public IEnumerator ShakeX()
        {
            isRunning = true;
            float elapsed = 0.0f;
            Vector3 originalCamPos = root_cam.position;
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                float percentComplete = elapsed / duration;
                float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
                float x = UnityEngine.Random.Range(0.0f, 1.0f) * 2.0f - 1.0f;
                x *= magnitude * damper;

                root_cam.position = new Vector3(originalCamPos.x + x, originalCamPos.y, originalCamPos.z);

                yield return null;
            }
            root_cam.position = originalCamPos;
            isRunning = false;
        }

        /// <summary>
        /// Same damped profile as ShakeX, with X and Y sampled separately. Z is kept fixed.
        /// Division by duration only happens inside the loop, so a zero duration never reaches it.
        /// </summary>
        public IEnumerator ShakeXY()
        {
            isRunning = true;
            float elapsed = 0.0f;
            Vector3 originalCamPos = root_cam.position;
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                float percentComplete = elapsed / duration;
                float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
                float x = UnityEngine.Random.Range(0.0f, 1.0f) * 2.0f - 1.0f;
                float y = UnityEngine.Random.Range(0.0f, 1.0f) * 2.0f - 1.0f;
                x *= magnitude * damper;
                y *= magnitude * damper;

                root_cam.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

                yield return null;
            }
            root_cam.position = originalCamPos;
            isRunning = false;
        }
        #endregion

        /// <summary>
        /// Sets the volume on every AudioSource under this object's parent, inactive ones included.
        /// Sources elsewhere in the scene keep their volume.
        /// </summary>
        private void SetAudioVolume(float volume)
        {
            AudioSource[] AudioSourceList = transform.parent.GetComponentsInChildren<AudioSource>(true);
            for (int i = 0; i < AudioSourceList.Length; i++)
            {
                AudioSourceList[i].volume = volume;
            }
        }

        private void PlayReelThrow01()
        {
            // Source 0 plays this as a one-shot, so it can overlap other clips on the same source.
            aSources[0].PlayOneShot(sound.rodThrow01);
        }
        private void PlayReelThrow02()
        {
            // Source 4 has its clip replaced and restarted, which cuts off whatever it was
            // playing.
            aSources[4].clip = sound.rodThrow02;
            aSources[4].Play();
        }

        /// <summary>
        /// Builds an inert display copy of a fish prefab under tr_ExtremeFish. Nothing is rebuilt
        /// when the name already matches and a material is cached.
        /// </summary>
        private void MakeDummyFish(string fishCode)
        {
            print("fishCode; " + fishCode);

            if (extremeFish.name.Equals(fishCode) == false || mat_extremeFish == null)
            {
                // Destroys the parent of the previous display fish, so the old model is removed
                // before the new one is created.
                DestroyObject(extremeFish.transform.parent.gameObject);
                GameObject o_extremeFish = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_FISH, fishCode);
                GameObject tmp = Instantiate(o_extremeFish.gameObject);
                tmp.transform.SetParent(tr_ExtremeFish);
                // Boss display fish are scaled up four times.
                if (stageInfo.isBoss)
                {
                    tmp.transform.localScale = new Vector3(4f, 4f, 4f);
                }
                // Removes the Fish component so the copy is only for show and runs no fish logic.
                Destroy(tmp.GetComponent<Fish>());
                Animation[] an = tmp.GetComponentsInChildren<Animation>(true);
                tr_dummyFish = tmp.transform;
                if (an.Length > 0)
                {
                    // If the new model has no Animation, extremeFish keeps pointing at the
                    // destroyed one's component.
                    extremeFish = an[0];
                }
                if (stageInfo.isBoss)
                {
                    Invoke("BossFishAnim", 0.5f);
                }
                SkinnedMeshRenderer[] sk = tmp.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                // Caches the first skinned material. A null cache forces a rebuild on the next
                // call even when the code matches.
                if (sk.Length > 0)
                {
                    mat_extremeFish = sk[0].material;
                }
            }
        }

        /// <summary>
        /// Sets the reel drag check to an upward swipe in boss mode and plays the up-arrow hint
        /// from its first frame.
        /// </summary>
        private void BossArrow()
        {
            ui.reelEvent.SetCheckDrag(ReelEvent.DIRECTION.UP, ReelEvent.REEL_MODE.BOSS);
            ui.anim_upDirection.gameObject.SetActive(true);
            ui.anim_upDirection.Play("direction_up01", 0, 0f);
        }

        public void BossStart()
        {
            Vibration(300, 1);
            // Stopping by name only affects coroutines that were started with the string overload
            // of StartCoroutine.
            StopCoroutine("IEnumBossReadyShake");
            ui.anim_upDirection.gameObject.SetActive(false);
            isBossJumpAnim = true;
        }

        public void SetVisibleLine(bool isVisible)
        {
            LineRenderer[] renderers = GameObject.FindObjectsOfType<LineRenderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = isVisible;
            }
        }

        /// <summary>
        /// Hides the display fish and resets its position and rotation to the origin. The boss
        /// intro is started by name so it can also be stopped by name.
        /// </summary>
        public void BossAnimStart()
        {
            print("BossAnimStart");
            isBossJumpAnim = false;
            tr_ExtremeFish.gameObject.SetActive(false);
            tr_ExtremeFish.position = Vector3.zero;
            tr_ExtremeFish.eulerAngles = Vector3.zero;

            StartCoroutine("IEnum_BossAnimStart");
            SetVisibleLine(true);

        }
        IEnumerator IEnum_BossAnimStart()
        {
            ui.anim_boss.gameObject.SetActive(true);
            ui.anim_boss.Play("Boss_ani", 0, 0f);
            if (SoundManager.ins != null)
                SoundManager.ins.PlayEfx(sound.BossAppear);
            // Waits a fixed step plus 0.1s so the animator has entered Boss_ani before its state
            // length is read. Without this, the length could come from the previous state.
            yield return new WaitForFixedUpdate();
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(ui.anim_boss.GetCurrentAnimatorStateInfo(0).length);
            ui.anim_boss.gameObject.SetActive(false);
            // In the boss tutorial, a short pause is inserted and then the tutorial moves on once
            // the intro banner is gone.
            isTesttest = true;

            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.BOSS_FISHING)
            {
                print("pause");
                yield return new WaitForSeconds(0.1f);
                tutorialManager.SetBossTutorialNextStep();
            }
        }

        /// <summary>
        /// Runs its body only once per session, because isBossFailEnd latches. Earning at least one
        /// loot box counts as a clear and shows the results. Zero boxes shows the fail screen.
        /// </summary>
        public void BossFail()
        {
            if (isBossFailEnd == false)
            {
                isBossFailEnd = true;

                if (bossUI.GetBoxCount() > 0)
                {
                    fishingResultData.dummyCount = dummyCount;
                    fishingResultData.buffSuccessCount = buffSuccessCount;
                    fishingResultData.debuffCount = debuffCount;
                    fishingResultData.fightingTime = fightingTime;
                    fishingResultData.maxCombo = poManager.maxCombo;
                    fishingResultData.bigFishRate = bigFishRate;

                    // Saves the fight stats into the result data, then calls UpdateFishing and
                    // puts the game back into Ready behind the clear panel.
                    resultManager.SetResultDataOnly(fishingResultData);
                    UpdateFishing(0, false, true);
                    state = State.Ready;
                    ui.anim_boss_clear.gameObject.SetActive(true);
                    // isBossSlideSound makes sure the slide sound, the success BGM and the
                    // drop-icon setup happen only once.
                    if (isBossSlideSound == false)
                    {
                        isBossSlideSound = true;
                        StartCoroutine(IEnum_DelayPlaySound(0.45f, sound.bossClearSlide));
                        if (SoundManager.ins != null)
                            SoundManager.ins.ChangeBgm(sound.bgmBossSuccess, 1f, false);

                        // The first GetBoxCount slots show the fish's drop item icon, and the rest
                        // are hidden. For example, 2 boxes with 3 slots shows slots 0 and 1 and
                        // hides slot 2.
                        for (int i = 0; i < ui.img_bossDropItem.Length; i++)
                        {
                            if (i < bossUI.GetBoxCount())
                            {
                                ui.img_bossDropItem[i].sprite = ItemDatabase.Instance.GetAllItemDictionary()[fishInfo.dropitemId].getIconSprite(1);
                                ui.img_bossDropItem[i].transform.parent.gameObject.SetActive(true);
                            }
                            else
                            {
                                ui.img_bossDropItem[i].transform.parent.gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    // Fail path: plays the fail BGM, stops the jump animation flag and hides the
                    // up arrow before showing the fail panel.
                    if (SoundManager.ins != null)
                        SoundManager.ins.ChangeBgm(sound.bgmBossFail, 1f, false);
                    isBossJumpAnim = false;
                    ui.anim_upDirection.gameObject.SetActive(false);
                    ui.anim_boss_fail.gameObject.SetActive(true);
                }
            }
        }

        public void OnClickBossRetry()
        {
            if (SoundManager.ins) SoundManager.ins.StopBgm();
            // Sets the retry flag in PlayerPrefs before reloading the game scene, so the reloaded
            // scene can see it was a retry.
            PlayerPrefs.SetString(preferenceInfo.CHECK_BOSS_RETRY, "YES");
            Statics.LoadScene(SeceneInfo.SECENE_GAME, transform);
        }

        public void OnClickBossEnd()
        {
            // In the tutorial, moves to step 5 with the POST tutorial type and loads the lobby.
            // Otherwise opens the map view.
            if (Statics.IsTutorial())
            {
                UserInfo.Instance().tutorialStep = 5;
                tutorialManager.SetTutorialType(TutorialManager.TUTORIAL_TYPE.POST);
                Statics.loadSceneType = 0;
                ShowLoading(ui.cg_popup.transform, SeceneInfo.SECENE_LOBBY);
            }
            else
                RequestViewMap(true);
        }

        private void BossFishAnim()
        {
        }

        public void OnBigFishExtremeOkAnimEnd()
        {
            gameAnim.Play("empty");
        }

        public void setIsFovControl(bool isOn)
        {
            isAnimationFov = isOn;
        }

        public ParticleSystem GetMoveParticle()
        {
            if (stageInfo.isBoss)
                return waterPtcs.moveBoss;
            return waterPtcs.moveNomal;
        }

        public void OnClickMenu()
        {
            // Opens the menu only when the slot panel is fully faded in. Any partial alpha ignores
            // the click.
            if (ui.cg_mySlot.alpha != 1f)
                return;
            menuPopup.ShowMenu(this);
        }

        #region SetTournamentInfo
        /// <summary>
        /// tournamentValueType is 1-based and is shifted to 0 for size, 1 for count and 2 for
        /// rarity points. With updateValue set, the player's record is updated and the champion
        /// value is raised to at least match it. Without it, the type label and grade icons are
        /// refreshed.
        /// </summary>
        public void SetTournamentInfo(bool updateValue = false)
        {
            int topRecord = 0;
            int myRecord = 0;
            string topRecordStr = "0";
            string myRecordStr = "0";
            int tournamentType;
            tournamentType = stageInfo.tournamentValueType;
            tournamentType--;

            if (updateValue)
            {
                switch (tournamentType)
                {
                    // The size record keeps the largest tournamentValueSize seen so far. The
                    // champion is raised to that size if it is lower.
                    case 0:
                        if (stageInfo.tournamentValue < tournamentValueSize)
                            stageInfo.tournamentValue = tournamentValueSize;
                        if (stageInfo.tournamentChampValue < tournamentValueSize)
                            stageInfo.tournamentChampValue = tournamentValueSize;
                        break;
                    // Count record: for example, value 4 with champion 4 becomes 5 and 5. A
                    // champion of 7 would stay at 7.
                    case 1:
                        stageInfo.tournamentValue++;
                        if (stageInfo.tournamentChampValue < stageInfo.tournamentValue)
                            stageInfo.tournamentChampValue = stageInfo.tournamentValue;
                        break;
                    // The rarity record adds tournamentValueRarity to the running total.
                    case 2:
                        stageInfo.tournamentValue += tournamentValueRarity;
                        if (stageInfo.tournamentChampValue < stageInfo.tournamentValue)
                            stageInfo.tournamentChampValue = stageInfo.tournamentValue;
                        break;
                }
            }
            topRecord = stageInfo.tournamentChampValue;
            myRecord = stageInfo.tournamentValue;

            if (updateValue == false)
            {
                string tournamentString = string.Empty;
                switch (tournamentType)
                {
                    case 0:
                        tournamentString = Localization.Instance.Get("tournament_big_fish");
                        break;
                    case 1:
                        tournamentString = Localization.Instance.Get("tournament_most_fish");
                        break;
                    case 2:
                        tournamentString = Localization.Instance.Get("tournament_unique_fish");
                        break;
                    default:
                        tournamentString = Localization.Instance.Get("tournament_big_fish");
                        break;
                }
                ui.tournamentUI.txt_type.text = string.Format("{0} {1}", tournamentString, Localization.Instance.Get("tournament_tournament"));

                // Turns on only the icon whose index equals tournamentGrade. A grade outside the
                // array leaves every icon off.
                for (int i = 0; i < ui.tournamentUI.imageGradeIcon.Length; i++)
                {
                    if (i == stageInfo.tournamentGrade)
                        ui.tournamentUI.imageGradeIcon[i].gameObject.SetActive(true);
                    else
                        ui.tournamentUI.imageGradeIcon[i].gameObject.SetActive(false);
                }
            }
            // The loop has a fixed count of 3. A type outside 0 to 2 turns off every type icon,
            // gives an empty unit and shows the records as plain numbers.
            for (int i = 0; i < 3; i++)
            {
                if (i == tournamentType)
                    ui.tournamentUI.imageTypeIcon[i].gameObject.SetActive(true);
                else
                    ui.tournamentUI.imageTypeIcon[i].gameObject.SetActive(false);
            }
            string unit = string.Empty;
            switch (tournamentType)
            {
                case 0:
                    unit = "cm";
                    break;
                case 1:
                    unit = Localization.Instance.Get("common_unit_fish");
                    break;
                case 2:
                    unit = "Pt";
                    break;
            }

            if (tournamentType == 0)
            {
                // Sizes are formatted by FishInfo only when they are positive. Otherwise the "0"
                // default stays.
                if (topRecord > 0)
                    topRecordStr = FishInfo.ParseSizeStringToInteger(topRecord);
                if (myRecord > 0)
                    myRecordStr = FishInfo.ParseSizeStringToInteger(myRecord);
            }
            else
            {
                topRecordStr = topRecord.ToString();
                myRecordStr = myRecord.ToString();
            }
            ui.tournamentUI.textTopRecord.text = topRecordStr + unit;
            ui.tournamentUI.textMyRecord.text = myRecordStr + unit;
        }
        #endregion

        /// <summary>
        /// Stops source 5 and resets the tornado state. Turning it on starts a touch timer and
        /// plays the hit sound. Turning it off stops the timer and the wind effects and plays the
        /// plain wind sound.
        /// </summary>
        void AddTournado(bool isOn)
        {
            print("Add tournado - " + isOn + ", " + aSources[5].clip.name);
            aSources[5].Stop();

            isTournadoOn = false;
            tournadoTouchTime = 0;

            if (isOn)
            {
                iEnumCheckTouchTimer = CheckTouchTimer();
                StartCoroutine(iEnumCheckTouchTimer);
                aSources[5].PlayOneShot(sound.windHit);
            }
            else
            {
                if (iEnumCheckTouchTimer != null)
                    StopCoroutine(iEnumCheckTouchTimer);
                StopWind10Add();

                aSources[5].PlayOneShot(sound.wind);
            }
            print("aSources[5] - " + aSources[5].clip.name);
        }

        /// <summary>
        /// Adds frame time until tournadoTouchTime reaches 0.5s, then shows the wind effects.
        /// AddTournado resets the timer to 0 before each start.
        /// </summary>
        IEnumerator CheckTouchTimer()
        {
            while (tournadoTouchTime < 0.5f)
            {
                tournadoTouchTime += Time.deltaTime;
                yield return null;
            }
            Wind10Add();

            yield return null;
        }

        /// <summary>
        /// Turns on the particle objects only if they are inactive, then plays tornadoHit. The
        /// coroutine reference is kept so StopWind10Add can stop it.
        /// </summary>
        void Wind10Add()
        {
            if (waterPtcs.tornadoHit.gameObject.activeSelf == false)
                waterPtcs.tornadoHit.gameObject.SetActive(true);
            if (waterPtcs.wind10Add.gameObject.activeSelf == false)
                waterPtcs.wind10Add.gameObject.SetActive(true);

            waterPtcs.tornadoHit.Play();
            iEnumWind10Add = MoveWind10Add();
            StartCoroutine(iEnumWind10Add);
        }

        /// <summary>
        /// Yields every frame until it is stopped through iEnumWind10Add.
        /// </summary>
        IEnumerator MoveWind10Add()
        {
            while (1 == 1)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Safe to call before any wind was added, because the null check skips StopCoroutine. The
        /// particle objects are deactivated either way.
        /// </summary>
        void StopWind10Add()
        {
            if (iEnumWind10Add != null)
                StopCoroutine(iEnumWind10Add);
            waterPtcs.tornadoHit.gameObject.SetActive(false);
            waterPtcs.wind10Add.gameObject.SetActive(false);
        }

        /// <summary>
        /// Like AddTournado(false), but plays no wind sound and restores the tension panel alpha to
        /// 1.
        /// </summary>
        public void StopAddTournado()
        {
            if (iEnumCheckTouchTimer != null)
                StopCoroutine(iEnumCheckTouchTimer);
            StopWind10Add();
            aSources[5].Stop();
            ui.cg_tension.alpha = 1;
        }

        /// <summary>
        /// Awards up to three loot boxes as HP crosses 0.7, 0.4 and 0. Each isGetBox flag makes its
        /// box fire once. For example, the first call with 0.65 sets box01, animates the item at
        /// 0.7 and swaps bar image 01 for 02.
        /// </summary>
        public void SetBossHP(float hpPercent)
        {
            if (hpPercent > 0.4f && hpPercent <= 0.7f && bossUI.isGetBox01 == false)
            {
                Vibration(100, 1);
                bossUI.isGetBox01 = true;
                StartCoroutine("IEnum_GetBossItem", 0.7f);
                bossUI.img_bossHp01.gameObject.SetActive(false);
                bossUI.img_bossHp02.gameObject.SetActive(true);
            }
            else if (hpPercent <= 0.4f && bossUI.isGetBox02 == false)
            {
                Vibration(100, 1);
                bossUI.isGetBox02 = true;
                StartCoroutine("IEnum_GetBossItem", 0.4f);
                bossUI.img_bossHp02.gameObject.SetActive(false);
                bossUI.img_bossHp03.gameObject.SetActive(true);
            }
            else if (hpPercent <= 0f && bossUI.isGetBox03 == false)
            {
                Vibration(100, 1);
                bossUI.isGetBox03 = true;
                StartCoroutine("IEnum_GetBossItem", 0f);
                bossUI.img_bossHp03.gameObject.SetActive(false);
            }

            // The fill goes on the bar segment for the current band: above 0.7 on image 01, from
            // 0.4 to 0.7 on image 02, and 0.4 or less on image 03.
            if (hpPercent > 0.7f)
            {
                bossUI.img_bossHp01.fillAmount = hpPercent;
            }
            else if (hpPercent > 0.4f && hpPercent <= 0.7f)
            {
                bossUI.img_bossHp02.fillAmount = hpPercent;
            }
            else
            {
                bossUI.img_bossHp03.fillAmount = hpPercent;
            }

            // Moves the boss tutorial past FIGHTING_02 once HP reaches 60% or less.
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.BOSS_FISHING &&
                tutorialManager.GetBossTutorialStep() == TutorialManager.BOSS_TUTORIAL_STEP.FIGHTING_02 &&
                hpPercent <= 0.6f)
            {
                tutorialManager.SetBossTutorialNextStep();
            }
        }

        /// <summary>
        /// Places the spot and the box at the threshold's point along the HP bar. Lerp(-w, w,
        /// percent) with a 400-wide bar gives w=200, and percent 0.7 gives x=80. The sequence takes
        /// about 1.2s before the box lands in its loot slot.
        /// </summary>
        IEnumerator IEnum_GetBossItem(float percent)
        {
            float width = bossUI.rect_bossHp.rect.width / 2;
            bossUI.rect_spot.anchoredPosition = new Vector2(Mathf.Lerp(-width, width, percent), bossUI.rect_spot.anchoredPosition.y);
            bossUI.rect_itemBox.anchoredPosition = new Vector2(Mathf.Lerp(-width, width, percent), bossUI.rect_itemBox.anchoredPosition.y);

            bossUI.rect_spot.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            bossUI.rect_itemBox.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.05f);
            // Only the 70% box moves the tutorial past FIGHTING_01.
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.BOSS_FISHING &&
                tutorialManager.GetBossTutorialStep() == TutorialManager.BOSS_TUTORIAL_STEP.FIGHTING_01 &&
                percent == 0.7f)
            {
                tutorialManager.SetBossTutorialNextStep();
            }
            yield return new WaitForSeconds(0.01f);
            bossUI.anim_itemBox.enabled = true;
            yield return new WaitForSeconds(0.94f);
            GetBossBox(percent);
            bossUI.rect_spot.gameObject.SetActive(false);
            bossUI.rect_itemBox.gameObject.SetActive(false);
            yield return null;
        }

        /// <summary>
        /// 0.7 plays the first loot slot and 0.4 plays the second. Any other value, including 0,
        /// plays the third.
        /// </summary>
        void GetBossBox(float percent)
        {
            if (percent == 0.7f)
            {
                bossUI.anim_box01.Play("Boss_Loot_Layout_Effect", 0, 0f);
            }
            else if (percent == 0.4f)
            {
                bossUI.anim_box02.Play("Boss_Loot_Layout_Effect", 0, 0f);
            }
            else
            {
                bossUI.anim_box03.Play("Boss_Loot_Layout_Effect", 0, 0f);
            }
        }

        /// <summary>
        /// Waits until the fish gauge panel is visible, then plays the robbery card effect into
        /// slot robberyCount. robberyCount must be a valid index into img_getRodCard and
        /// anim_getRobCard.
        /// </summary>
        IEnumerator IEnum_GetRobberyItem(bool isNormal)
        {
            while(ui.tr_fishGaugeInfoFolder.gameObject.activeSelf == false)
                yield return null;

            Sprite img = null;
            if (isNormal)
                img = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "ic_gacha_normal_back");
            else
                img = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "ic_gacha_premium_back");

            ui.img_getRodCard[robberyCount].sprite = img;
            Vibration(100, 1);
            ui.anim_robEf.Play("Fish_Rob_Effect", 0, 0f);
            if (isNormal)                
                ui.anim_robCard.Play("Rob_Card_effect", 0, 0f);
            else
                ui.anim_robCard.Play("Rob_P_Card_Effect", 0, 0f);
            PlaySound(sound.robberyItem);

            yield return new WaitForSeconds(1.1f);
            // In the normal fishing tutorial, waits a fixed step so the card animation's length is
            // read from the new state, then moves the tutorial on.
            ui.anim_getRobCard[robberyCount].Play("get_rob_card", 0, 0f);
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
            {
                yield return new WaitForFixedUpdate();
                yield return new WaitForSeconds(ui.anim_getRobCard[robberyCount].GetCurrentAnimatorStateInfo(0).length);
                tutorialManager.SetNormalFishingTutorialNextStep();
            }
            robberyCount++;

            // A pending Smite bonus gets one extra roll while fewer than 3 cards have been taken.
            // The flag is cleared first so the roll happens once.
            if (robberyCount < 3 && isSmiteAdditionalRobbery)
            {
                isSmiteAdditionalRobbery = false;
                float smc = specialBuffList.Find(x => x.type == SpecialBuff.SPECIAL_TYPE.SMITE).smiteGetPercent;
                bool getFish = false;
                if(smc > 0)
                {
                    // smiteGetPercent is a percentage. 100 always succeeds and 0 or less never
                    // does. Otherwise a float in [0, 100) is drawn; for example, with 25, a draw
                    // of 17.3 succeeds.
                    if (smc == 100)
                        getFish = true;
                    else
                    {
                        float r = UnityEngine.Random.Range(0f, 100f);
                        getFish = r < smc ? true : false;
                        print("ROBBERY : " + r + ", " + smc);
                    }
                }
                
                if (getFish)
                    SmiteRobbery(false);
            }
            yield return null;
        }
        /// <summary>
        /// The rare threshold is 30 on map 1 and 48 + 6*mapId elsewhere; for example, map 3 needs
        /// 66. Only a call with isStart spends the threshold: 70 points on map 3 leaves 4 saved.
        /// Other calls just check.
        /// </summary>
        private bool IsRareFish(bool isStart = false)
        {
            bool r = false;
            int point = 0;
            int targetPoint = 0;
            if (stageInfo.mapId == 1)
                targetPoint = 30;
            else
                targetPoint = 48 + (stageInfo.mapId * 6);

            point = PlayerPrefs.GetInt(preferenceInfo.RARE_FISH_POINT, 0);
            if(point >= targetPoint)
            {
                r = true;
                if(isStart)
                {
                    point -= targetPoint;
                    PlayerPrefs.SetInt(preferenceInfo.RARE_FISH_POINT, point);
                }
            }
            print("Rare - " + point + ", target - " + targetPoint);
            return r;
        }
        /// <summary>
        /// Stage 1 never gets a big fish. Otherwise it is big when the saved point is a positive
        /// multiple of 3. It gets one random buff, or two different ones when point/3 is over 3;
        /// for example, 9 gives one buff and 12 gives two. Both buff icons are hidden first.
        /// </summary>
        private bool IsBigFish(bool isStart = false)
        {
            if (stageInfo.stageSeq == 1)
                return false;
            bool r = false;
            int point = 0;
            int targetPoint = 0;

            point = PlayerPrefs.GetInt(preferenceInfo.BIG_FISH_POINT, 0);
            int countPoint = 0;
            countPoint = point / 3;
            ui.img_bigFishBuff01.transform.parent.gameObject.SetActive(false);
            ui.img_bigFishBuff02.transform.parent.gameObject.SetActive(false);
            if (countPoint > 0 && point % 3 == 0)
            {
                r = true;
                int ranInt = UnityEngine.Random.Range(0, 7);
                SetBigFishBuff(ranInt);
                ui.img_bigFishBuff01.transform.parent.gameObject.SetActive(true);
                ui.img_bigFishBuff01.sprite = BossDebuff.Instance.GetBossbuffSprite(ranInt);
                if (countPoint > 3)
                {
                    int ranInt2 = GetRanNum(ranInt);
                    SetBigFishBuff(ranInt2);
                    ui.img_bigFishBuff02.transform.parent.gameObject.SetActive(true);
                    ui.img_bigFishBuff02.sprite = BossDebuff.Instance.GetBossbuffSprite(ranInt2);
                }
            }
            // When the fish is not big, all seven big-fish flags are cleared. When it is big,
            // flags are only set.
            if (r == false)
            {
                isBigFishDefUp = false;
                isBigFishDmgDown = false;
                isBigFishCriDown = false;
                isBigFishHpUp = false;
                isBigFishAddDmgImmune = false;
                isBigFishAtkDown = false;
                isBigFishFleeUp = false;
            }
            print("isBig : " + r);
            return r;
        }
        /// <summary>
        /// Draws again until the value differs from existNum. The integer Range is exclusive at the
        /// top, so results fall in 0 to 6.
        /// </summary>
        private int GetRanNum(int existNum)
        {
            int ranInt = UnityEngine.Random.Range(0, 7);
            if (ranInt == existNum)
                return GetRanNum(existNum);
            return ranInt;
        }
        /// <summary>
        /// Maps 0 to 6 to one flag each. Any other value sets the defence-up flag.
        /// </summary>
        private void SetBigFishBuff(int type)
        {
            switch (type)
            {
                case 0: isBigFishDefUp = true; break;
                case 1: isBigFishDmgDown = true; break;
                case 2: isBigFishCriDown = true; break;
                case 3: isBigFishHpUp = true; break;
                case 4: isBigFishAddDmgImmune = true; break;
                case 5: isBigFishAtkDown = true; break;
                case 6: isBigFishFleeUp = true; break;
                default: isBigFishDefUp = true; break;
            }
        }

        /// <summary>
        /// Uses the first idle source from index 8 up to the one before the last. If all of those
        /// are playing, the clip is dropped.
        /// </summary>
        public void PlaySound(AudioClip sound)
        {
            for (int i = 8; i < aSources.Length - 1; i++)
            {
                if (aSources[i].isPlaying == false)
                {
                    aSources[i].PlayOneShot(sound);
                    break;
                }
            }
        }

        /// <summary>
        /// Plays the clip through PlaySound after the delay, so it can still be dropped if all
        /// pooled sources are busy.
        /// </summary>
        IEnumerator IEnum_DelayPlaySound(float delay, AudioClip sound)
        {
            yield return new WaitForSeconds(delay);
            PlaySound(sound);
        }
    }
}
