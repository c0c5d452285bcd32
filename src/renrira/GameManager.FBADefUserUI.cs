/*
 * Handles a fish-skill selection marker and timed UI dummies: SetDummy shows a dummy, picks a
 * random lifetime from buffCount and shield, and starts CountDown, which tweens a fill image from
 * 1 to 0. If the fill empties, the dummy hides and a debuff is applied through poManager;
 * StopCountDown ends it early without a debuff, and PauseCountDown freezes or resumes the running
 * tween. Dummy state is shared with poManager.m through counters such as dummyCount and
 * debuffCount. Enums for camera, menu, hit type, mode and game state are also declared.
 */
using LitJson;
using System.Linq;
using System;
using UnityEngine.UI;
using UnityEngine;
namespace renrira {
    public partial class GameManager : MonoBehaviour {

        public partial class FBADefUserUI {
            /// <summary>
            /// Indices at or past fishSkillList.Count are ignored; the marker is reparented under
            /// the chosen skill image and reset to unit scale at its local origin so it sits on
            /// that image.
            /// </summary>
            public void OnClickFbaFishSkill(int index) {
                if (index >= this.fishSkillList.Count) return;
                this.tr_selectSkill.parent = this.img_fishSkill[index].transform;
                this.tr_selectSkill.localScale = Vector3.one;
                this.tr_selectSkill.localPosition = Vector3.zero;
                this.txt_fishSkill.text = this.fishSkillList[index];
            }
        }

        [System.Serializable]
        public class Dummy {
            public GameObject go_dummy;
            public RectTransform rect_dummy;
            public GameObject go_dummyCenterOn;
            public Image img_dummy;
            public Image img_highlight;
            public Image img_center;
            public Image img_activeCenter;
            [HideInInspector] public bool isShow = false;
            [HideInInspector] public bool isActiveBuff = false;
            [HideInInspector] public int shield;
            [HideInInspector] public bool isPause;
            int section = 0;
            [HideInInspector] public PoGameManager poManager;
            public Animator anim_special;
            int countDownId = 0;

            /// <summary>
            /// Each call increments dummyCount on the shared manager. The buff flag picks which
            /// center image and sprite are shown, and isTutorial skips starting the timer.
            /// </summary>
            public void SetDummy(Vector2 pos, bool isActiveBuff, int buffCount, bool isTutorial = false) {
                this.isActiveBuff = isActiveBuff;
                this.poManager.m.dummyCount++;
                this.img_center.gameObject.SetActive(!this.isActiveBuff);
                this.img_activeCenter.gameObject.SetActive(this.isActiveBuff);
                if (this.isActiveBuff) {
                    this.img_dummy.sprite = this.poManager.m.sprite_specialDummy;
                    this.img_highlight.color = Color.white;
                } else {
                    this.img_dummy.sprite = this.poManager.m.sprite_normalDummy;
                    this.img_highlight.color = new Color(120f / 255f, 1, 250f / 255f);
                }
                this.rect_dummy.anchoredPosition = pos;
                this.isShow = true;
                this.go_dummyCenterOn.SetActive(false);
                this.go_dummy.SetActive(true);
                float time = 0f;
                // A higher buffCount gives a shorter lifetime: above 25 it is 1.5 to 1.8 seconds,
                // and it steps up by 0.3 per band of five, down to 3 to 3.2 seconds for a count of
                // 5 or fewer.
                if (buffCount > 25)
                    time = UnityEngine.Random.Range(1.5f, 1.8f);
                else if (buffCount > 20)
                    time = UnityEngine.Random.Range(1.8f, 2.1f);
                else if (buffCount > 15)
                    time = UnityEngine.Random.Range(2.1f, 2.4f);
                else if (buffCount > 10)
                    time = UnityEngine.Random.Range(2.4f, 2.7f);
                else if (buffCount > 5)
                    time = UnityEngine.Random.Range(2.7f, 3f);
                else
                    time = UnityEngine.Random.Range(3f, 3.2f);
                if (this.isActiveBuff) {
                    this.shield = this.poManager.m.GetShieldCount();
                } else {
                    this.shield = 0;
                }
                // Each shield adds half a second: buffCount 12 with 2 shields gives 2.4–2.7 plus
                // 1.0, so 3.4–3.7 seconds.
                time += this.shield * 0.5f;
                if (this.shield > 0) this.poManager.m.dummyDefence.SetDefence(this.shield, pos);
                // In the tutorial the dummy stays visible with no countdown until something else
                // calls CountDown or StopCountDown.
                if (isTutorial) return;
                this.CountDown(time);
            }

            public void CountDown(float time) {
                if (this.isActiveBuff) {
                    this.anim_special.Play("special_dummy_effect", 0, 0f);
                    // The fill runs from 1 to 0 over time seconds; the tween is attached to the
                    // image's GameObject, which is how StopCountDown and PauseCountDown reach it.
                    LeanTween.value(this.img_activeCenter.gameObject, t => {
                        this.img_activeCenter.fillAmount = t;
                        // Reaching zero means the dummy timed out: it hides, a debuff lands at its
                        // position (the FBA variant in battle mode), the combo resets and
                        // debuffCount rises.
                        if (t <= 0f) {
                            this.isActiveBuff = false;
                            this.isShow = false;
                            this.isPause = false;
                            this.go_dummyCenterOn.SetActive(false);
                            this.go_dummy.SetActive(false);
                            if (this.poManager.m.isBattleMode == true) this.poManager.SetFBADeBuff(this.rect_dummy.anchoredPosition, true);
                            else this.poManager.SetDeBuff(this.rect_dummy.anchoredPosition, true);
                            this.poManager.currentCombo = 0;
                            if (this.shield > 0) this.poManager.m.dummyDefence.CheckDefence(false);
                            this.poManager.m.debuffCount++;
                            // Only the first ready special buff in the list is sent to cooldown.
                            for (int i = 0; i < this.poManager.m.specialBuffList.Count; i++) {
                                if (this.poManager.m.specialBuffList[i].isReady) {
                                    this.poManager.m.specialBuffList[i].StartCooldown(true);
                                    break;
                                }
                            }
                        }
                    }, 1, 0, time);
                } else {
                    // Normal dummies clear the special effect animation.
                    this.anim_special.Play("empty");

                    LeanTween.value(this.img_center.gameObject, t => {
                        this.img_center.fillAmount = t;
                        if (t <= 0f) {
                            this.isShow = false;
                            this.go_dummyCenterOn.SetActive(false);
                            this.go_dummy.SetActive(false);
                            if (this.poManager.m.isBattleMode == true) this.poManager.SetFBADeBuff(this.rect_dummy.anchoredPosition, true);
                            else this.poManager.SetDeBuff(this.rect_dummy.anchoredPosition, true);
                            this.poManager.currentCombo = 0;
                            this.poManager.m.debuffCount++;
                        }
                    }, 1, 0, time);
                }
            }
            /// <summary>
            /// Ends a dummy early without applying a debuff or resetting the combo. Both tweens are
            /// cancelled because either one may be running.
            /// </summary>
            public void StopCountDown(bool isSuccess = false) {
                LeanTween.cancel(this.img_activeCenter.gameObject);
                LeanTween.cancel(this.img_center.gameObject);
                this.isShow = false;
                this.isPause = false;
                this.go_dummyCenterOn.SetActive(false);
                this.go_dummy.SetActive(false);
                // On failure, an active-buff dummy runs the same shield check and special-buff
                // cooldown as a timeout does; on success, isActiveBuff stays set.
                if (!isSuccess && this.isActiveBuff) {
                    this.isActiveBuff = false;
                    if (this.shield > 0) this.poManager.m.dummyDefence.CheckDefence(false);
                    for (int i = 0; i < this.poManager.m.specialBuffList.Count; i++) {
                        if (this.poManager.m.specialBuffList[i].isReady) {
                            this.poManager.m.specialBuffList[i].StartCooldown(true);
                            break;
                        }
                    }
                }
            }
            /// <summary>
            /// Pauses or resumes whichever tween matches the current isActiveBuff flag.
            /// </summary>
            public void PauseCountDown(bool isPause) {
                this.isPause = isPause;
                if (isPause) {
                    if (this.isActiveBuff) LeanTween.pause(this.img_activeCenter.gameObject);
                    else LeanTween.pause(this.img_center.gameObject);
                } else {
                    if (this.isActiveBuff) LeanTween.resume(this.img_activeCenter.gameObject);
                    else LeanTween.resume(this.img_center.gameObject);
                }
            }
        }

        private enum CamType {
            LEFT, CENTER, RIGHT
        }

        private enum MENU_TYPE {
            MAIN, MAP, FISH_BOOK, SHOP, MY_TACKLE, AQUARIUM, MISSON, CLOSE
        }

        [HideInInspector] public enum SPECIAL_ATTACK_HIT_TYPE {
            MISS, NOMAL, PERFECT
        }

        public enum Mode {
            Manual,
            Auto
        }

        public enum State {
            Ready,
            Casting0,
            Casting1,
            PrefareFighting,
            Fighting,
            Catching,
            Fail,
            Success,
            Result,
            ServerWait,
            ServerOK,
            ServerFAIL
        }
    }
}
