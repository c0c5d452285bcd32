/*
 * Runs the fish-selection, jump mini-event and tutorial hooks of the fishing game manager, plus a
 * few server calls and popup loaders. Fish picking starts in SetFishGroup and GetFishFish, which
 * share fishCountDic and the persisted per-stage clear flags; until a stage is cleared, picking is
 * handed to GetManualFish, which fills fishCountDic from the stage's fish minus those already
 * caught. A jump event runs as SetJumpEvent, then SetJumpDragEvent, then JumpEventSuccess with its
 * damage coroutine, and ends in EndJumpMethod, which clears every jump flag. Tutorial checks
 * throughout pause time, advance steps or force outcomes so each tutorial step plays out the same
 * way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace renrira
{
    public partial class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Persists a stage's clear flag once its catch list holds 12 fish, and builds the fish
        /// pools only for cleared stages 1 to 4; any other stageSeq skips the gate. The pools are
        /// filled once, only while fishCountDic is empty and the stage has fish.
        /// </summary>
        private void SetFishGroup()
        {
            if (stageInfo.stageSeq == 1)
            {
                if (Statics.stage1CatchFishList.Count == 12)
                    PlayerPrefs.SetInt(preferenceInfo.STAGE_1_CLEAR, 1);
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_1_CLEAR, 0) == 0)
                    return;
            }
            else if (stageInfo.stageSeq == 2)
            {
                if (Statics.stage2CatchFishList.Count == 12)
                    PlayerPrefs.SetInt(preferenceInfo.STAGE_2_CLEAR, 1);
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_2_CLEAR, 0) == 0)
                    return;
            }
            else if (stageInfo.stageSeq == 3)
            {
                if (Statics.stage3CatchFishList.Count == 12)
                    PlayerPrefs.SetInt(preferenceInfo.STAGE_3_CLEAR, 1);
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_3_CLEAR, 0) == 0)
                    return;
            }
            else if (stageInfo.stageSeq == 4)
            {
                if (Statics.stage4CatchFishList.Count == 12)
                    PlayerPrefs.SetInt(preferenceInfo.STAGE_4_CLEAR, 1);
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_4_CLEAR, 0) == 0)
                    return;
            }
            // The rare fish is left out of fishCountDic, so a random pick from it never returns
            // the rare fish; the rare fish is chosen separately through IsRareFish in GetFishFish.
            if (fishCountDic.Count == 0 && stageInfo.fishCountDic.Count > 0)
            {
                var keys = new List<int>(stageInfo.fishCountDic.Keys);
                for (int i = 0; i < keys.Count; i++)
                {
                    if (keys[i] != stageInfo.rareFishSeq)
                    {
                        fishCountDic.Add(keys[i], stageInfo.fishCountDic[keys[i]]);
                    }
                    // Outside ace-catch mode, rarity 1 fish go into both group A and group B,
                    // rarity 2 fish only into group B, and other rarities into neither group.
                    if (stageInfo.isAceCatch == false)
                    {
                        if (ItemDatabase.Instance.GetFishInfo(keys[i].ToString()).rarity == 1)
                        {
                            fishCountGroupADic.Add(keys[i], 1);
                            fishCountGroupBDic.Add(keys[i], 1);
                        }
                        else if (ItemDatabase.Instance.GetFishInfo(keys[i].ToString()).rarity == 2)
                        {
                            fishCountGroupBDic.Add(keys[i], 1);
                        }
                    }
                }
                if (fishCountDic.ContainsKey(stageInfo.rareFishSeq))
                {
                    fishCountDic.Remove(stageInfo.rareFishSeq);
                }
            }
        }
        
        /// <summary>
        /// Returns the fish sequence for the next cast and sets isSpecial and isBigFishOn as side
        /// effects. A rare roll preselects rareFishSeq, but an uncleared stage still returns
        /// GetManualFish's pick, and an empty pool returns 3000.
        /// </summary>
        private int GetFishFish()
        {
            int selectFishSeq = 0;

            if (IsRareFish(true))
            {
                isSpecial = true;
                selectFishSeq = stageInfo.rareFishSeq;
            }
            else
            {
                isSpecial = false;
            }

            if (IsBigFish(true))
            {
                isBigFishOn = true;
            }
            else
            {
                isBigFishOn = false;
            }

            // groupType splits the saved point total into thirds of targetPoint by integer
            // division. Example: mapId 2 gives targetPoint 60 and a third of 20, so 45 points give
            // groupType 2 and 19 points give 0.
            int rafindPoint = PlayerPrefs.GetInt(preferenceInfo.RARE_FISH_POINT, 0);
            int targetPoint = 0;
            targetPoint = 48 + stageInfo.mapId * 6;
            int groupType = 0;


            if (rafindPoint == 0)
            {
                groupType = 0;
            }
            else
            {
                groupType = rafindPoint / (targetPoint / 3);
            }
            // Ace catch overrides whatever groupType the points gave.
            if (stageInfo.isAceCatch)
            {
                groupType = 2;
            }
            // Until a stage's clear flag is saved and its catch list reaches 12, picking goes
            // through GetManualFish, which favours fish not yet caught.
            if (stageInfo.stageSeq == 1)
            {
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_1_CLEAR, 0) == 0 && Statics.stage1CatchFishList.Count != 12)
                {
                    return GetManualFish();
                }
            }
            else if (stageInfo.stageSeq == 2)
            {
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_2_CLEAR, 0) == 0 && Statics.stage2CatchFishList.Count != 12)
                {
                    return GetManualFish();
                }
            }
            else if (stageInfo.stageSeq == 3)
            {
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_3_CLEAR, 0) == 0 && Statics.stage3CatchFishList.Count != 12)
                {
                    return GetManualFish();
                }
            }
            else if (stageInfo.stageSeq == 4)
            {
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_4_CLEAR, 0) == 0 && Statics.stage4CatchFishList.Count != 12)
                {
                    return GetManualFish();
                }
            }
            if (fishCountDic.Count == 0)
            {
                return 3000;
            }

            // selectFishSeq is still 0 only when the rare roll failed, so the pick comes uniformly
            // from the non-rare pool; Random.Range with ints excludes the upper bound, so every
            // index from 0 to Count-1 can be chosen.
            if (selectFishSeq == 0)
            {
                List<int> keys = new List<int>(fishCountDic.Keys);
                selectFishSeq = keys[Random.Range(0, keys.Count)];
                print("fishCountDic : " + fishCountDic.Keys.Count + ", " + selectFishSeq);
            }

            print("GroupType : " + groupType + ", targetPoint - " + targetPoint + ", point - " + rafindPoint + ", selectFishSeq - " + selectFishSeq);
            return selectFishSeq;
        }
        
        /// <summary>
        /// Battle mode never gets shields, and any mapId outside 1 to 6 also gets 0. Each case
        /// passes percent weights for 0 to 5 shields to CheckShield.
        /// </summary>
        private int GetShieldCount()
        {
            if (isBattleMode)
            {
                return 0;
            }
            int mapId = stageInfo.mapId;

            int shield = 0;

            switch (mapId)
            {
                case 1:
                    shield = CheckShield(100, 0, 0, 0, 0, 0);
                    break;
                case 2:
                    shield = CheckShield(70, 30, 0, 0, 0, 0);
                    break;
                case 3:
                    shield = CheckShield(60, 30, 10, 0, 0, 0);
                    break;
                case 4:
                    shield = CheckShield(50, 40, 10, 0, 0, 0);
                    break;
                case 5:
                    shield = CheckShield(40, 40, 20, 00, 00, 00);
                    break;
                case 6:
                    shield = CheckShield(40, 40, 20, 00, 00, 00);
                    break;
            }
            print("shield count : " + shield);
            return shield;
        }

        /// <summary>
        /// Rolls 0 to 99 and walks the cumulative weights to find the shield count. Example:
        /// weights (70, 30, ...) give 0 shields for rolls 0 to 69 and 1 shield for rolls 70 to 99.
        /// A weight of exactly 100 on shield0 returns 0 without rolling, and any roll past the sum
        /// of the weights falls through to 0.
        /// </summary>
        private int CheckShield(int shield0, int shield1, int shield2, int shield3, int shield4, int shield5)
        {
            if (shield0 == 100)
            {
                return 0;
            }
            int resultCode = Random.Range(0, 100);
            if (0 <= resultCode && resultCode < shield0)
            {
                return 0;
            }
            else if (shield0 <= resultCode && resultCode < shield0 + shield1)
            {
                return 1;
            }
            else if (shield0 + shield1 <= resultCode && resultCode < shield0 + shield1 + shield2)
            {
                return 2;
            }
            else if (shield0 + shield1 + shield2 <= resultCode && resultCode < shield0 + shield1 + shield2 + shield3)
            {
                return 3;
            }
            else if (shield0 + shield1 + shield2 + shield3 <= resultCode && resultCode < shield0 + shield1 + shield2 + shield3 + shield4)
            {
                return 4;
            }
            else if (shield0 + shield1 + shield2 + shield3 + shield4 <= resultCode && resultCode < shield0 + shield1 + shield2 + shield3 + shield4 + shield5)
            {
                return 5;
            }
            return 0;
        }

        /// <summary>
        /// The FSM coroutine is stopped before the state is put back to Ready and the casting
        /// coroutine is stopped, then started again, so the loop begins fresh from Ready. Stopping
        /// by string works only on coroutines started by the same string name, which is how both
        /// are started here.
        /// </summary>
        void CancelCasting()
        {
            if (stageInfo.isBoss)
                StopCoroutine("IEnum_boss_fsm");
            else
                StopCoroutine("IEnum_fsm");
            aSources[5].Stop();
            state = State.Ready;
            ui.animReelBtn.Play("Reel_Idle");
            StopCoroutine("IEnum_Casting");
            ui.go_casting.SetActive(false);
            if (stageInfo.isBoss)
                StartCoroutine("IEnum_boss_fsm");
            else
                StartCoroutine("IEnum_fsm");
            isAnimCastingWait = false;
            SetAlpha(1f);

            // The unlock popup is shown again if it was marked open, so canceling a cast brings it
            // back into view.
            if (ui.unlockMapStagePopup.isOpen)
            {
                ui.unlockMapStagePopup.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Makes one SpecialBuff object in the buff grid for each unique rod option whose ID is
        /// above 400, then applies the equipped master's options to every buff in specialBuffList.
        /// The list is not cleared here, so calling this twice without ChangeSpecialBuff adds
        /// duplicates.
        /// </summary>
        void SetSpecialBuff()
        {
            ItemInfo rodInfo = UserInfo.Instance().getEquipRod();
            ItemInfo mastInfo = UserInfo.Instance().getEquipMaster();

            if (rodInfo.item.optionInfoUnique.Count > 0)
            {
                for (int i = 0; i < rodInfo.item.optionInfoUnique.Count; i++)
                {
                    if (rodInfo.item.optionInfoUnique[i].wOptionID > 400)
                    {
                        GameObject go_specialBuff = (GameObject)Instantiate(Resources.Load("GameBuffDeBuff/SpecialBuff"));
                        go_specialBuff.transform.parent = ui.tr_specialBuffGrid;
                        // Assigning transform.parent keeps the world scale, so the local scale is
                        // set back to 1 to match the grid.
                        go_specialBuff.transform.localScale = new Vector3(1, 1, 1);

                        SpecialBuff specialBuff = go_specialBuff.GetComponent<SpecialBuff>();
                        specialBuff.SetSpecialBuff(rodInfo.item.optionInfoUnique[i], rodInfo, this);

                        specialBuffList.Add(specialBuff);
                    }
                }
            }
            // Any exception while applying the master options is swallowed, so the rod buffs made
            // above stay in place even when that step fails.
            try
            {
                if (mastInfo.item.optionInfoUnique.Count > 0)
                {
                    for (int i = 0; i < specialBuffList.Count; i++)
                    {
                        specialBuffList[i].SetMasterOption(mastInfo);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }


        //임시 염력 애니
        public void ReelClickAnim()
        {
            print("anim_click_testanim_click_testanim_click_testanim_click_test");
            anim_click_test.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hiding the click animation also sets isExtremeTouch, so the extreme touch counts as done
        /// only once the animation has been dismissed.
        /// </summary>
        public void EndReelClickAnim()
        {
            isExtremeTouch = true;
            anim_click_test.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so childCount and the indexes stay
        /// stable while the loop walks the children; the list is then cleared and rebuilt from the
        /// current rod and master.
        /// </summary>
        public void ChangeSpecialBuff()
        {
            //이전 특수 buff 지우기
            for (int i = 0; i < ui.tr_specialBuffGrid.transform.childCount; i++)
            {
                Destroy(ui.tr_specialBuffGrid.transform.GetChild(i).gameObject);
            }
            specialBuffList.Clear();

            SetSpecialBuff();
        }

        /// <summary>
        /// Types 0, 1 and 2 each raise their own jump flag and clear an end flag. Any other value
        /// only plays the struggle animation, and no jump flag is set.
        /// </summary>
        public void SetJumpEvent(int jumpType)
        {
            extremeFish.Play("f_struggle");

            if (jumpType == 0)
            {
                isJumpEvent1 = true;
                isJumpEndEvent1 = false;
            }
            else if (jumpType == 1)
            {
                isJumpEvent2 = true;
                isJumpEndEvent1 = false;
            }
            else if (jumpType == 2)
            {
                isJumpEvent3 = true;
                isJumpEndEvent2 = false;
            }
        }

        public void SetJumpDragEvent()
        {
            // The int overload of Random.Range excludes its maximum, so selectType is 0 (left) or
            // 1 (right).
            int selectType = Random.Range(0, 2);
            // At tutorial step TEXT_10 the direction is fixed to the right, so this step always
            // asks for the same drag.
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING && tutorialManager.GetNormalFishingTutorialStep() == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.TEXT_10)
            {
                selectType = 1;
            }
            ui.anim_leftRightDirection.gameObject.SetActive(true);
            if (selectType == 0)
            {
                ui.anim_leftRightDirection.Play("direction_left01");
                ui.reelEvent.SetCheckDrag(ReelEvent.DIRECTION.LEFT, ReelEvent.REEL_MODE.JUMP);
            }
            else
            {
                ui.anim_leftRightDirection.Play("direction_right");
                ui.reelEvent.SetCheckDrag(ReelEvent.DIRECTION.RIGHT, ReelEvent.REEL_MODE.JUMP);
            }
        }

        public void EndJumpDragEvent()
        {
            ui.reelEvent.EndJumpMode();
        }

        /// <summary>
        /// Resolves only the first active jump flag, checked in the order 1, 2, 3: it swaps that
        /// flag for its end flag, plays the matching end animation and starts the damage coroutine
        /// by name.
        /// </summary>
        public void JumpEventSuccess()
        {
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
            {
                // Undoes the time freeze from TutorialJumpPause; without it the tutorial would
                // stay paused after the jump is cleared.
                Time.timeScale = 1f;
                tutorialManager.SetOffFinger();
            }

            if (isJumpEvent1)
            {
                isJumpEvent1 = false;
                isJumpEndEvent1 = true;
                gameAnim.Play("ani_normal_jump_a1_end");

                StartCoroutine("IEnum_JumpSuccessDmg");
            }
            else if (isJumpEvent2)
            {
                isJumpEvent2 = false;
                isJumpEndEvent2 = true;
                gameAnim.Play("ani_normal_jump_a2_end");
                StartCoroutine("IEnum_JumpSuccessDmg");
            }
            else if (isJumpEvent3)
            {
                isJumpEvent3 = false;
                isJumpEndEvent3 = true;
                gameAnim.Play("ani_normal_jump_a3_end");
                StartCoroutine("IEnum_JumpSuccessDmg");
            }

        }

        /// <summary>
        /// In the normal fishing tutorial the fish is forced to 0 HP and groggy after the jump,
        /// whatever the damage roll did, so the tutorial always moves on to landing the fish.
        /// </summary>
        public void EndSuccessJumpEvent()
        {
            print("EndJumpEvent");
            SmiteRobbery(false);
            EndJumpMethod();

            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
            {
                fish.hp = 0f;
                isFishGroggy = true;
            }
        }

        //제압성공 시 데미지계산
        IEnumerator IEnum_JumpSuccessDmg()
        {
            // Damage starts from the rod's attack. Outside the normal fishing tutorial it is
            // scaled by a random factor from 0.8 to 1.3 and truncated: attack 100 with a factor of
            // 1.05 gives 105, and the lowest factor gives 80.
            int damage = UserInfo.Instance().getEquipRod().GetAttack();
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
            {
                
            }
            else
            {
                float diceDamage = Random.Range(0.8f, 1.3f);
                damage = (int)(damage * diceDamage);
            }
            txt_jumpSuccessDmg.text = damage.ToString();
            anim_jumpSuccessDmg.gameObject.SetActive(true);
            fish.hp -= damage;
            // The HP ratio is clamped at 0 for display, so an overkill hit shows an empty bar
            // instead of a negative fill. Bosses update their own HP bar, and other fish update
            // the fill image and, in FBA stages, report the ratio to the FBA manager.
            if (stageInfo.isBoss)
            {
                float hpValue = 0.0f;
                if (fish.hp / fish.hpInit > 0)
                {
                    hpValue = fish.hp / fish.hpInit;
                }

                
                
                SetBossHP(hpValue);
            }
            else
            {
                if (fish.hp/fish.hpInit>0)
                {
                    float posY = fish.hp / fish.hpInit;
                    ui.img_fishHpInfo.fillAmount = posY;
                }
                else
                {
                    ui.img_fishHpInfo.fillAmount = 0;
                }

                if (stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
                {
                    fBAGameManager.FBADmg(fish.hp / fish.hpInit);
                }
            }
            // Waits one physics step after the object is switched on, then restarts the font
            // animation from time 0. A second wait follows so that GetCurrentAnimatorStateInfo
            // reports the new state's length before the object is hidden again.
            yield return new WaitForFixedUpdate();
            anim_jumpSuccessDmg.Play("Effect_Fishing_Rod_Special_Strike_Grade_Font", 0, 0);
            yield return new WaitForFixedUpdate();
            yield return new WaitForSeconds(anim_jumpSuccessDmg.GetCurrentAnimatorStateInfo(0).length);
            anim_jumpSuccessDmg.gameObject.SetActive(false);
            yield return null;
        }

        public void TimeOverEndJumpEvent()
        {
            EndJumpMethod();
        }

        /// <summary>
        /// Shared cleanup for both a successful jump and a time-over jump. It restores the line,
        /// water, tension gauge and drag input, unpauses dummies and the FBA timer, and resets all
        /// nine jump flags so the next SetJumpEvent starts from a clean state.
        /// </summary>
        private void EndJumpMethod()
        {
            fishing.ForceStopFever();
            SetVisibleLine(true);
            ui.waterMove.SetActive(true);
            ui.cg_tension.alpha = 1f;
            isOnJumpEvent = false;
            EndJumpDragEvent();
            poManager.PauseDummy(false);

            if (isBattleMode)
            {
                fBAGameManager.isChangeTimerPause = false;
            }

            isJumpEvent1 = false;
            isJumpEndEvent1 = false;
            isJumpEvent2 = false;
            isJumpEndEvent2 = false;
            isJumpEvent3 = false;
            isJumpEndEvent3 = false;
            isJump1StartAnim = false;
            isJump2StartAnim = false;
            isJump3StartAnim = false;
        }

        public void TutorialJumpStart()
        {
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
            {
                tutorialManager.SetNormalFishingTutorialNextStep();
            }
        }

        /// <summary>
        /// Freezes game time on every tutorial jump, but advances the normal-fishing tutorial step
        /// only on the first one, which isTutorialFirstJump tracks. JumpEventSuccess sets the time
        /// scale back to 1.
        /// </summary>
        public void TutorialJumpPause()
        {
            if (Statics.IsTutorial())
            {
                if (!isTutorialFirstJump)
                {
                    isTutorialFirstJump = true;
                    if (tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
                    {
                        tutorialManager.SetNormalFishingTutorialNextStep();
                    }
                }
                else
                {
                }
                Time.timeScale = 0f;
            }
        }

        public void TutorialBossEnd()
        {
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.BOSS_FISHING)
            {
                tutorialManager.SetBossTutorialNextStep();
            }
        }

        /// <summary>
        /// For an uncleared stage, the very first fishing (its first-fishing flag still 0) picks
        /// one of four fixed sequences from the stage's base value: stage 1 gives 3000 to 3003,
        /// stage 2 gives 3012 to 3015 and stage 3 gives 3024 to 3027. After that the pick comes at
        /// random from the stage's fish that are still uncaught, and the result is also stored in
        /// targetFishSeq.
        /// </summary>
        public int GetManualFish()
        {
            print("GetManualFish");
            int selectFishSeq = 0;
            InitManualFishList();
            if (stageInfo.stageSeq == 1)
            {
                if(PlayerPrefs.GetInt(preferenceInfo.STAGE_1_FIRST_FISHING, 0) == 0)
                {

                    selectFishSeq = 3000 + Random.Range(0, 4);
                    targetFishSeq = selectFishSeq;
                    return selectFishSeq;
                }
            }
            else if(stageInfo.stageSeq == 2)
            {
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_2_FIRST_FISHING, 0) == 0)
                {
                    selectFishSeq = 3012 + Random.Range(0, 4);
                    targetFishSeq = selectFishSeq;
                    return selectFishSeq;
                }
            }
            else if(stageInfo.stageSeq == 3)
            {
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_3_FIRST_FISHING, 0) == 0)
                {
                    selectFishSeq = 3024 + Random.Range(0, 4);
                    targetFishSeq = selectFishSeq;
                    return selectFishSeq;
                }
            }
            else if(stageInfo.stageSeq == 4)
            {
                if (PlayerPrefs.GetInt(preferenceInfo.STAGE_4_FIRST_FISHING, 0) == 0)
                {
                    // A roll of 3 becomes 4, so stage 4 yields 3036, 3037, 3038 or 3040 and never
                    // 3039.
                    int randomKey = Random.Range(0, 4);
                    if(randomKey == 3)
                    {
                        randomKey = 4;
                    }
                    selectFishSeq = 3036 + randomKey;
                    targetFishSeq = selectFishSeq;
                    return selectFishSeq;
                }
            }
            

            //그 외의 경우 --> 아직 잡지 않은 물고기 중에서 random
            if (fishCountDic.Count == 0)
            {
                return 3000;
            }

            List<int> keys = new List<int>(fishCountDic.Keys);
            selectFishSeq = keys[Random.Range(0, keys.Count)];
            targetFishSeq = selectFishSeq;
            return selectFishSeq;
        }

        /// <summary>
        /// Runs once per manager, guarded by isManualFishListInit. It puts every stage fish into
        /// fishCountDic with count 1, then removes those already in the stage's catch list.
        /// Dictionary.Add throws on a key that is already present, so fishCountDic must not already
        /// hold these keys when this runs.
        /// </summary>
        private void InitManualFishList()
        {
            if(isManualFishListInit == true)
            {
                return;
            }
            isManualFishListInit = true;
            List<int> keys = new List<int>(stageInfo.fishCountDic.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                fishCountDic.Add(keys[i], 1);
            }
            //도감에 이미 있는거면 빼고
            if (stageInfo.stageSeq == 1)
            {
                for (int i = 0; i < Statics.stage1CatchFishList.Count; i++)
                {
                    if (fishCountDic.ContainsKey(Statics.stage1CatchFishList[i]))
                    {
                        fishCountDic.Remove(Statics.stage1CatchFishList[i]);
                    }
                }
            }
            else if(stageInfo.stageSeq == 2)
            {
                for (int i = 0; i < Statics.stage2CatchFishList.Count; i++)
                {
                    if (fishCountDic.ContainsKey(Statics.stage2CatchFishList[i]))
                    {
                        fishCountDic.Remove(Statics.stage2CatchFishList[i]);
                    }
                }
            }
            else if(stageInfo.stageSeq == 3)
            {
                for (int i = 0; i < Statics.stage3CatchFishList.Count; i++)
                {
                    if (fishCountDic.ContainsKey(Statics.stage3CatchFishList[i]))
                    {
                        fishCountDic.Remove(Statics.stage3CatchFishList[i]);
                    }
                }
            }
            else if(stageInfo.stageSeq == 4)
            {
                for (int i = 0; i < Statics.stage4CatchFishList.Count; i++)
                {
                    if (fishCountDic.ContainsKey(Statics.stage4CatchFishList[i]))
                    {
                        fishCountDic.Remove(Statics.stage4CatchFishList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new tutorial prefab under the fighting canvas and points tutorialManager at
        /// it, replacing any earlier reference, then shows the item-fish-max text.
        /// </summary>
        public void OnItemFishMaxTutorial()
        {
            GameObject go_tutorial = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.TUTORIAL));
            SetObjInit(go_tutorial.transform, ui.cg_fighting.transform);
            tutorialManager = go_tutorial.GetComponent<TutorialManager>();
            tutorialManager.SetTextTutorial(Localization.Instance.Get("tutorial_item_fish_max"), true);
        }

        //FBA 요청시 서버 통신 없이 로비로 이동
        public void GoFBA()
        {
            // The lobby reads loadSceneType after loading to know it should open FBA.
            Statics.loadSceneType = LobbyController.LOBBY_LOAD_SCENE_TYPE_FBA;

            ShowLoading(ui.cg_popup.transform, SeceneInfo.SECENE_LOBBY);
        }

        /// <summary>
        /// Shows the progress indicator and GETs aquarium info with the access token. On status 0
        /// it stores the parsed AquariumInfo and opens the fish tank management popup. The final
        /// StopProgress runs for every result code and status, so the indicator never stays up
        /// after a reply.
        /// </summary>
        public void requestGetAquariumInfo()
        {
            Statics.ShowProgress(this.transform.parent);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

            ServerRequest sr = new ServerRequest(this, this.transform);
            sr.OnDone = delegate (WWW www, int resultCode)
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    var Json = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(Json[Param.STATUS].ToString(), out status);
                    switch (status)
                    {
                        case -1://서버 에외처리
                            break;
                        case 0://정상 응답 처리
                            Statics.StopProgress();
                            UserInfo.Instance().setAquariumInfo(new AquariumInfo(Json, true));
                            scenePopupControllers.fishTankManager.ShowManageMentPopup();
                            break;
                        case 103:
                            break;
                        case 301:
                            break;
                    }
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                }
                Statics.StopProgress();
            };

            //네트워크 요청한다~
            sr.GET(NetworkData.URL_GET_AQUARIUMINFO, param, 0);
        }

        /// <summary>
        /// Rebuilds the attack particles only when the equipped rod tier differs from
        /// currentRodTier, which caches the tier across calls. Start size grows 0.1 per tier: tier
        /// 3 gives a range of 0.5 to 0.6. Particle modules are views onto the live system, so
        /// setting their fields changes the particles directly.
        /// </summary>
        private void SetAttackParticle()
        {
            int rodTier = UserInfo.Instance().getEquipRod().item.itemTier;

            if (currentRodTier != rodTier)
            {
                currentRodTier = rodTier;
                for (int i = 0; i < attackPtcs.Length; i++)
                {
                    ParticleSystem ps = attackPtcs[i].GetComponent<ParticleSystem>();
                    ParticleSystem.MainModule psMM = ps.main;
                    ParticleSystem.ColorOverLifetimeModule psCOLM = ps.colorOverLifetime;
                    ParticleSystem.MinMaxCurve psMMC = new ParticleSystem.MinMaxCurve(0.2f + currentRodTier * 0.1f, 0.3f + currentRodTier * 0.1f);

                    // Tier 1 turns colour-over-lifetime off. Tiers 2 to 4 get their own seven-key
                    // colour cycle with alpha fading in and out at the ends, and any other tier
                    // turns the module on with a fresh Gradient's default keys.
                    if (currentRodTier != 1)
                    {
                        psCOLM.enabled = true;
                        Gradient grd = new Gradient();
                        if (currentRodTier == 2)
                        {
                            //별빛 하늘색
                            grd.SetKeys(
                                new GradientColorKey[] { new GradientColorKey(new Color32(35, 35, 200, 255), 0.0f),
                                                             new GradientColorKey(new Color32(35, 60, 200, 255), 0.15f),
                                                             new GradientColorKey(new Color32(35, 99, 200, 255), 0.3f),
                                                             new GradientColorKey(new Color32(35, 35, 200, 255), 0.5f),
                                                             new GradientColorKey(new Color32(35, 99, 200, 255), 0.7f),
                                                             new GradientColorKey(new Color32(35, 60, 200, 255), 0.85f),
                                                             new GradientColorKey(new Color32(35, 35, 200, 255), 1.0f)},
                                new GradientAlphaKey[]{ new GradientAlphaKey(100/255f, 0.0f),
                                                              new GradientAlphaKey(255/255f, 0.15f),
                                                              new GradientAlphaKey(255/255f, 0.85f),
                                                              new GradientAlphaKey(100/255f, 1.0f)});
                        }
                        else if (currentRodTier == 3)
                        {
                            //보라색
                            grd.SetKeys(
                                new GradientColorKey[] { new GradientColorKey(new Color32(97, 28, 161, 255), 0.0f),
                                                             new GradientColorKey(new Color32(81, 35, 200, 255), 0.15f),
                                                             new GradientColorKey(new Color32(69, 28, 163, 255), 0.3f),
                                                             new GradientColorKey(new Color32(97, 28, 161, 255), 0.5f),
                                                             new GradientColorKey(new Color32(69, 28, 163, 255), 0.7f),
                                                             new GradientColorKey(new Color32(81, 35, 200, 255), 0.85f),
                                                             new GradientColorKey(new Color32(97, 28, 161, 255), 1.0f)},
                                new GradientAlphaKey[]{ new GradientAlphaKey(100/255f, 0.0f),
                                                              new GradientAlphaKey(255/255f, 0.15f),
                                                              new GradientAlphaKey(255/255f, 0.85f),
                                                              new GradientAlphaKey(100/255f, 1.0f)});
                        }
                        else if (currentRodTier == 4)
                        {
                            //노란색
                            grd.SetKeys(
                                new GradientColorKey[] { new GradientColorKey(new Color32(197, 186, 34, 255), 0.0f),
                                                             new GradientColorKey(new Color32(200, 130, 35, 255), 0.15f),
                                                             new GradientColorKey(new Color32(200, 159, 35, 255), 0.3f),
                                                             new GradientColorKey(new Color32(197, 186, 34, 255), 0.5f),
                                                             new GradientColorKey(new Color32(200, 159, 35, 255), 0.7f),
                                                             new GradientColorKey(new Color32(200, 130, 35, 255), 0.85f),
                                                             new GradientColorKey(new Color32(197, 186, 34, 255), 1.0f)},
                                new GradientAlphaKey[]{ new GradientAlphaKey(100/255f, 0.0f),
                                                              new GradientAlphaKey(255/255f, 0.15f),
                                                              new GradientAlphaKey(255/255f, 0.85f),
                                                              new GradientAlphaKey(100/255f, 1.0f)});
                        }

                        psCOLM.color = grd;
                    }
                    else
                    {
                        //rod1
                        psCOLM.enabled = false;
                    }

                    psMM.startSize = psMMC;

                }
            }
        }

        public void OnClickFbaFishSkill(int index)
        {
            fBADefUserUI.OnClickFbaFishSkill(index);
        }
        

        /// <summary>
        /// During the normal fishing tutorial, help opens only once the tutorial has reached its
        /// END step; clicks at earlier steps do nothing. In all other cases it reuses an existing
        /// popup controller or loads one from the asset bundle.
        /// </summary>
        public void OnClickHelp()
        {
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
            {
                if (tutorialManager.GetNormalFishingTutorialStep() == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.END)
                {
                    if (helpPopupControllerNew != null)
                    {
                        helpPopupControllerNew.Open();
                    }
                    else
                    {
                        ShowHelpPopup();
                    }
                }
            }
            else
            {
                if (helpPopupControllerNew != null)
                {
                    helpPopupControllerNew.Open();
                }
                else
                {
                    ShowHelpPopup();
                }
            }
        }

        /// <summary>
        /// Wired as the close callback by HelpPopup, so closing help at the END step advances the
        /// normal fishing tutorial.
        /// </summary>
        public void TutorialHelpCloseDelegate()
        {
            tutorialManager.SetNormalFishingTutorialNextStep();
        }

        private void ShowHelpPopup()
        {
            Statics.ShowProgress(ui.cg_popup.transform);
            // Loading runs through a callback, and the progress indicator shown here is stopped by
            // HelpPopup once the popup is built.
            AssetBundleManager.Instance.LoadAsset(13, HelpPopup);
        }

        /// <summary>
        /// Builds the help popup under the popup canvas and resets its local position and scale
        /// after parenting, then keeps the controller so later clicks reuse it. Unload(false) frees
        /// the bundle but keeps the objects already loaded from it alive.
        /// </summary>
        public void HelpPopup(AssetBundle bundle)
        {
            GameObject prefab = (GameObject)Instantiate(bundle.LoadAsset(ABPath.HELP_POPUP));
            prefab.transform.parent = ui.cg_popup.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = Vector3.one;
            helpPopupControllerNew = prefab.GetComponent<HelpPopupControllerNew>();
            // At the tutorial END step the close button gets the step-advancing callback and the
            // guide finger is placed on it with a fixed offset.
            if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING && tutorialManager.GetNormalFishingTutorialStep() == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.END)
            {
                helpPopupControllerNew.SetCloseDelegate(TutorialHelpCloseDelegate);
                tutorialManager.SetOnFinger(helpPopupControllerNew.tr_close, new Vector3(39f, -38f, 0f));
            }
            helpPopupControllerNew.Open();
            Statics.StopProgress();
            bundle.Unload(false);
        }

        //튜토리얼 단계 갱신
        public void RequestUpdateStep(int step)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
            param.Add(Param.TUTORIAL_STEP, step.ToString());

            ServerRequest sr = new ServerRequest(this, this.transform);
            sr.OnDone = delegate (WWW www, int resultCode)
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    var Json = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(Json[Param.STATUS].ToString(), out status);
                    switch (status)
                    {
                        case -1://서버 에외처리
                            break;
                        case 0://정상 응답 처리
                            UserInfo.Instance().tutorialStep = step;
                            break;
                    }
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                }
            };
            //네트워크 요청한다~
            sr.POST(NetworkData.URL_UPDATE_TUTORIAL_M, param);
        }

        //도감 보기 요청
        private void RequestViewFishBookM()
        {
            Statics.ShowProgress(this.transform);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

            ServerRequest sr = new ServerRequest(this, this.transform);
            sr.OnDone = delegate (WWW www, int resultCode)
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    var Json = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(Json[Param.STATUS].ToString(), out status);
                    switch (status)
                    {
                        case -1://서버 에외처리
                            Statics.StopProgress();
                            break;
                        case 0:
                            Statics.SetServerDataOnly(SeceneInfo.SECENE_FISH_BOOK, Json);
                            scenePopupControllers.fishBookController.ShowFishBook(FishBookBackDelegate, string.Empty);
                            break;
                        default:
                            Statics.StopProgress();
                            break;
                    }
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                    Statics.StopProgress();
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    Statics.StopProgress();
                }
            };
            //네트워크 요청한다~
            sr.GET(NetworkData.URL_VIEW_FISH_BOOK_M, param, 0);
        }
    }
}
