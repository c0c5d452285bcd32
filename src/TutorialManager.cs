/*
 * Drives a set of step-by-step tutorial overlays. Each tutorial type has its own step enum, and
 * its Set...NextStep method runs the actions for the current step and then stores the next one.
 * Those actions include showing a big or small text panel, dimming, pausing Time.timeScale,
 * lifting a target UI element onto this overlay and pointing the finger at it. Steps advance from
 * an overlay tap through OnPointerDown, from OnReelClick, from Invoke timers or from outside
 * calls. Callers set the managers, pick a type with SetTutorialType, call Init, then make the
 * first NextStep call, while DelayTouchActive briefly blocks input after each change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Sits on the overlay root and implements every pointer interface so this object receives UI
/// pointer events, but only OnPointerDown acts; the other handlers have empty bodies.
/// </summary>
public class TutorialManager : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Inspector-assigned overlay parts; every step method writes through this, so it must be set
    /// before any call.
    /// </summary>
    public UI ui;
    public Transform tr_tutorial;

    /// <summary>
    /// Fishing-scene manager. The normal, level-up, equip, boss and jump steps reach the game UI
    /// through it, so SetGameManager must run before those tutorials start.
    /// </summary>
    renrira.GameManager gm;
    /// <summary>
    /// Lobby controller, used by the map, FBA, post, item and fish tutorials and by the last step
    /// of the end tutorial; SetLobbyController must run before those.
    /// </summary>
    LobbyController lobbyController;

    /// <summary>
    /// Localized lines per tutorial, refilled by SetText on every Init. Index i holds the key with
    /// suffix i+1, so normalFishingTutorialText[12] is the text for tutorial_nomal_13.
    /// </summary>
    List<string> normalFishingTutorialText = new List<string>();
    List<string> mapTutorialText = new List<string>();
    List<string> levelUpFishingTutorialText = new List<string>();
    List<string> equipTutorialText = new List<string>();
    List<string> bossTutorialText = new List<string>();
    List<string> endTutorialText = new List<string>();
    List<string> fbaTutorialText = new List<string>();

    /// <summary>
    /// Selects which step machine Init rewinds and OnPointerDown drives. The step fields below are
    /// independent, so switching the type leaves the other machines at whatever step they reached.
    /// </summary>
    TUTORIAL_TYPE tutorialType;

    /// <summary>
    /// Each step field names the branch that runs on the next call of its NextStep method, not the
    /// action already done. For example, after the INIT branch shows the first text the field holds
    /// TEXT_01, and the next call runs the branch that hides that text.
    /// </summary>
    NORMAL_FISHING_TUTORIAL_STEP normalFishingTutorialStep;
    MAP_TUTORIAL_STEP mapTutorialStep;
    LEVELUP_TUTORIAL_STEP levelupTutorialStep;
    EQUIP_TUTORIAL_STEP equipTutorialStep;
    BOSS_TUTORIAL_STEP bossTutorialStep;
    END_TUTORIAL_STEP endTutorialStep;
    FBA_TUTORIAL_STEP fbaTutorialStep;
    POST_STEP postStep;
    ITEM_STEP itemStep;
    FISH_STEP fishStep;

    /// <summary>
    /// Restore slots for elements lifted onto the overlay. SetChangePos and SetOnObj share the main
    /// slot (tr_oldTr, oldPos), SetSubChangePos and SetOnSubObj share the sub slot, and
    /// SetOnThirdObj owns the third slot. Each slot holds one parent and one sibling index, so
    /// lifting a second element into the same slot before the first is returned overwrites the
    /// first element's restore data. Steps that show two elements at once therefore put them in
    /// different slots.
    /// </summary>
    Transform tr_saveTr = null;
    Transform tr_oldTr = null;
    Transform tr_subOldTr = null;
    Transform tr_thirdOldTr = null;
    /// <summary>
    /// Former parent of the overlay itself, saved by ParentChangeResult and SetChangeParent, which
    /// share this field.
    /// </summary>
    Transform tr_tutorialOldTr = null;
    int oldPos = 0;
    int subOldPos = 0;
    int thirdOldPos = 0;

    /// <summary>
    /// True while the current step waits for a tap on the overlay. Steps that wait for a game
    /// action or an outside call set it false so OnPointerDown ignores taps.
    /// </summary>
    bool isTouch;

    /// <summary>
    /// Single-line texts of the post, item and fish tutorials, also loaded by SetText.
    /// </summary>
    string postTutorialText;
    string itemTutorialText;
    string fishTutorialText;

    /// <summary>
    /// Run when the equip tutorial hands over to the boss tutorial, and when RequestUpdateStep
    /// succeeds for any step other than 4.
    /// </summary>
    OnDone onDone;
    public delegate void OnDone();

    // 텍스트 리스너 튜토리얼..
    int textListenerStep;
    /// <summary>
    /// Tap count at which the text-listener overlay destroys itself; textListenerStep counts
    /// accepted taps since SetTextListenerTutorial.
    /// </summary>
    int textListenerLastStep;
    /// <summary>
    /// Receives the new tap count on each tap that does not end the text-listener tutorial.
    /// </summary>
    OnListener onListener;
    public delegate void OnListener(int step);

    /// <summary>
    /// Raised by the boss tutorial when it spawns the special buff; this class sets it and never
    /// resets it, and it is public for other code to read.
    /// </summary>
    public bool isSpecialBuff;

    public void SetGameManager(renrira.GameManager gm) { this.gm = gm; }
    public void SetLobbyController(LobbyController lobbyController) { this.lobbyController = lobbyController; }
    public void SetOnDone(OnDone onDone) { this.onDone = onDone; }
    public void SetOnListener(OnListener onListener) { this.onListener = onListener; }
    /// <summary>
    /// SetTutorialType alone does not rewind anything; Init must follow it for the new type's step
    /// to start at INIT.
    /// </summary>
    public void SetTutorialType(TUTORIAL_TYPE type) { tutorialType = type; }
    public TUTORIAL_TYPE GetTutorialType() { return tutorialType; }
    public NORMAL_FISHING_TUTORIAL_STEP GetNormalFishingTutorialStep() { return normalFishingTutorialStep; }
    public MAP_TUTORIAL_STEP GetMapTutorialStep() { return mapTutorialStep; }
    public EQUIP_TUTORIAL_STEP GetEquipTutorialStep() { return equipTutorialStep; }
    public BOSS_TUTORIAL_STEP GetBossTutorialStep() { return bossTutorialStep; }
    public FBA_TUTORIAL_STEP GetFBATutorialStep() { return fbaTutorialStep; }
    public POST_STEP GetPostTutorialStep() { return postStep; }
    public ITEM_STEP GetItemTutorialStep() { return itemStep; }
    public FISH_STEP GetFishTutorialStep() { return fishStep; }
    /// <summary>
    /// The only setter for a step field. SetFBATutorialNextStep has no branch for SELECT_FISH
    /// through INDEX_SELECT_FISH_2, so once the FBA machine reaches SELECT_FISH it moves on only
    /// after Init or a call here, for example with CHANGE.
    /// </summary>
    public void SetFBATutorialStep(FBA_TUTORIAL_STEP step) { fbaTutorialStep = step; }

    /// <summary>
    /// Rebuilds every text list from Localization. Each list is cleared first, so repeated Init
    /// calls do not append duplicates and shift the indices the step methods read.
    /// </summary>
    void SetText()
    {
        normalFishingTutorialText.Clear();
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_1"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_2"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_3"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_4"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_5"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_6"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_7"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_8"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_9"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_10"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_11"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_12"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_13"));
        normalFishingTutorialText.Add(Localization.Instance.Get("tutorial_nomal_14"));

        mapTutorialText.Clear();
        mapTutorialText.Add(Localization.Instance.Get("tutorial_map_1"));
        mapTutorialText.Add(Localization.Instance.Get("tutorial_map_2"));

        levelUpFishingTutorialText.Clear();
        levelUpFishingTutorialText.Add(Localization.Instance.Get("tutorial_levelup_1"));

        equipTutorialText.Clear();
        equipTutorialText.Add(Localization.Instance.Get("tutorial_equip_1"));
        equipTutorialText.Add(Localization.Instance.Get("tutorial_equip_2"));
        equipTutorialText.Add(Localization.Instance.Get("tutorial_equip_3"));

        bossTutorialText.Clear();
        bossTutorialText.Add(Localization.Instance.Get("tutorial_boss_1"));
        bossTutorialText.Add(Localization.Instance.Get("tutorial_boss_2"));
        bossTutorialText.Add(Localization.Instance.Get("tutorial_boss_3"));
        bossTutorialText.Add(Localization.Instance.Get("tutorial_boss_4"));
        // The fifth boss entry reuses the end-tutorial key.
        bossTutorialText.Add(Localization.Instance.Get("tutorial_end_1"));

        endTutorialText.Clear();
        endTutorialText.Add(Localization.Instance.Get("tutorial_end_1"));

        fbaTutorialText.Clear();
        fbaTutorialText.Add(Localization.Instance.Get("tutorial_management_1"));
        fbaTutorialText.Add(Localization.Instance.Get("tutorial_management_2"));
        fbaTutorialText.Add(Localization.Instance.Get("tutorial_management_3"));
        fbaTutorialText.Add(Localization.Instance.Get("tutorial_management_4"));

        postTutorialText = Localization.Instance.Get("tutorial_post_1");
        itemTutorialText = Localization.Instance.Get("tutorial_item_1");
        fishTutorialText = Localization.Instance.Get("tutorial_fish_1");
    }

    /// <summary>
    /// Reloads the texts, clears isTouch and rewinds only the step of the current tutorialType to
    /// INIT. TEXT and TEXT_LISTENER have no branch here because SetTextTutorial and
    /// SetTextListenerTutorial set up their own state. Init shows nothing itself; the first visible
    /// change comes from the next NextStep call.
    /// </summary>
    public void Init()
    {
        SetText();
        isTouch = false;

        if (tutorialType == TUTORIAL_TYPE.NORMAL_FISHING)
        {
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.INIT;
        }
        else if (tutorialType == TUTORIAL_TYPE.MAP)
        {
            mapTutorialStep = MAP_TUTORIAL_STEP.INIT;
        }
        else if (tutorialType == TUTORIAL_TYPE.LEVELUP_FISHING)
        {
            levelupTutorialStep = LEVELUP_TUTORIAL_STEP.INIT;
        }
        else if (tutorialType == TUTORIAL_TYPE.EQUIP_ROD)
        {
            equipTutorialStep = EQUIP_TUTORIAL_STEP.INIT;
        }
        else if (tutorialType == TUTORIAL_TYPE.BOSS_FISHING)
        {
            bossTutorialStep = BOSS_TUTORIAL_STEP.INIT;
        }
        else if (tutorialType == TUTORIAL_TYPE.END_TUTORIAL)
        {
            endTutorialStep = END_TUTORIAL_STEP.INIT;
        }
        else if (tutorialType == TUTORIAL_TYPE.FBA)
        {
            fbaTutorialStep = FBA_TUTORIAL_STEP.INIT;
        }
        else if (tutorialType == TUTORIAL_TYPE.POST)
        {
            postStep = POST_STEP.INIT;
        }
        else if (tutorialType == TUTORIAL_TYPE.ITEM)
        {
            itemStep = ITEM_STEP.INIT;
        }
        else if (tutorialType == TUTORIAL_TYPE.FISH)
        {
            fishStep = FISH_STEP.INIT;
        }
    }
    /// <summary>
    /// Selects the step machine; TEXT and TEXT_LISTENER are one-shot message overlays with no step
    /// enum of their own.
    /// </summary>
    public enum TUTORIAL_TYPE
    {
        NORMAL_FISHING,
        MAP,
        LEVELUP_FISHING,
        EQUIP_ROD,
        BOSS_FISHING,
        POST,
        ITEM,
        FISH,
        END_TUTORIAL,
        FBA,
        TEXT,
        TEXT_LISTENER
    }
    /// <summary>
    /// Steps of the first fishing tutorial. This class only compares and assigns these values and
    /// never does arithmetic on them, so the flow follows the assignments in
    /// SetNormalFishingTutorialNextStep, not the declaration order. A step value with no branch
    /// there makes a call do nothing.
    /// </summary>
    public enum NORMAL_FISHING_TUTORIAL_STEP
    {
        INIT,
        TEXT_01,
        TOUCH_REEL_01,      // 릴 누르기..
        TEXT_02,
        TOUCH_REEL_TENSION_HIGH,    // 텐션올라가게 하기.
        TOUCH_REEL_TENSION_HIGH_READY,    // 텐션올리기 사전작업.
        TENSION_HIGH_START,         // 릴링 누르기. ing
        TENSION_HIGH_TUTORIAL,      // 텍스트 => 손가락  =>릴.?
        TEXT_03,

        TENSION_LOW_TUTORIAL,     // 텍스트.? => 통합 => 릴

        TEXT_04,

        BUFF_TUTORIAL_START,         // 버프 튜토리얼 사전작업.
        TEXT_05,                    // 버프 튜토리얼 설명.
        TEXT_06,                    // 버프 튜토리얼 설명.

        BUFF_TEXT_END,           // 텍스트만 종료.

        BUFF_TUTORIAL,          // 버프 튜토리얼 완료하기.

        TEXT_07,

        BUFF,

        TEXT_08,

        DEBUFF_TUTORIAL,

        JUMP_TUTORIAL_WAIT,          // 물 튀기 튜토리얼 사전작업.
        TEXT_09,                // 물튀기 튜토리얼 텍스트.
        TEXT_10,                // 물 튀기 설명.

        JUMP_TOUCH,             // 물 튀기 => 드레그.

        GET_BOX,             // 상자 튜토리얼.
        GET_BOX_END,        // 상자 튜토리얼 텍스트.
        TEXT_11,            // 텍스트.
        TEXT_12,            // 텍스트.
        TEXT_13,            // 텍스트.
        HELP,
        END,
    }
    /// <summary>
    /// The STEP_UPDATE branch reports step 2 to the server before the machine reaches END.
    /// </summary>
    public enum MAP_TUTORIAL_STEP
    {
        INIT,
        MAP_START,      // 맵 시작 버튼..
        TEXT_01,        // 맵 시작 버튼 텍스트..
        MAP_SELECT,     // 맵 스테이지 선택..
        GAME_START,     // 낚시시작 버튼.
        STEP_UPDATE,    // 서버 튜토리얼 스텝 업!
        END
    }
    public enum LEVELUP_TUTORIAL_STEP
    {
        INIT,
        TEXT_01,
        TOUCH_REEL
    }
    /// <summary>
    /// After STEP_UPDATE the equip machine switches this object over to the boss tutorial.
    /// </summary>
    public enum EQUIP_TUTORIAL_STEP
    {
        INIT,
        TEXT_01,
        PAUSE,      // 버튼.
        TEXT_02,    // 텍스트.
        INVENTORY,  // 버튼.
        TOUCH_ROD,  // 낚시대 선택.. 누르기..
        EQUIP,      // 낚시대 장착. 낚시줄 확인.
        TEXT_03,    // 텍스트.
        STEP_UPDATE,
        END
    }
    public enum BOSS_TUTORIAL_STEP
    {
        INIT,
        TOUCH_REEL_01,      // 릴 누르기..
        PAUSE,      // 버튼.
        TEXT_01,    // 보스 튜토리얼 시작 .
        TEXT_TOUCH_01,
        FIGHTING_01,   // 박스 설명.
        TEXT_02,
        FIGHTING_02,
        TEXT_03,
        SMITE,
        TEXT_04,
        SMITE_WAIT,
        TOUCH_SMITE,
        TEXT_05,
        END
    }

    public enum END_TUTORIAL_STEP
    {
        INIT,
        TEXT_01,
        END
    }

    public enum FBA_TUTORIAL_STEP
    {
        INIT,
        TEXT_01,
        BTN_MANAGEMENT,
        SHOW_MANAGEMENT,
        SELECT_FISH,
        SELECT_EQUIP_FISH,
        EQUIP_FISH,
        CHANGE_MODE,
        INDEX_SELECT_FISH_1,
        INDEX_SELECT_FISH_2,
        CHANGE,
        TEXT_02,
        TEXT_03,
        END
    }

    public enum POST_STEP
    {
        INIT,
        TOUCH_POST_ICON,
        TOUCH_TAB,
        TOUCH_POST,
        RECEIVE,
        BACK,
        END,
    }

    public enum ITEM_STEP
    {
        INIT,
        TOUCH_MY_BAG_ICON,
        TOUCH_ROD,
        TOUCH_GROWTH_BTN,
        TOUCH_GROWTH,
        TOUCH_CLOSE,
        TEXT_01,
        BACK,
        END,
    }

    public enum FISH_STEP
    {
        INIT,
        TOUCH_MANAGEMENT_ICON,
        TOUCH_FISH,
        TOUCH_GROWTH_BTN,
        TOUCH_UP,
        TOUCH_GROWTH,
        TEXT_01,
        BACK,
        END,
    }

    /// <summary>
    /// Arrow targets. SetTensionArrow maps HIGH, LOW, CENTER, DEBUFF and BOSS to 0.75, 0.25, 0.5,
    /// 0.637 and 0.58 of the slide width, measured from its left edge.
    /// </summary>
    public enum TENSION_ARROW_POS
    {
        HIGH,
        LOW,
        CENTER,
        DEBUFF,
        BOSS,
    }

    /// <summary>
    /// Advances the first fishing tutorial by one branch. Branches that end with isTouch true wait
    /// for an overlay tap. Those that end with it false wait for OnReelClick (TOUCH_REEL_01,
    /// TENSION_HIGH_START), for the MakeBuff timer (TEXT_05) or for a call from the fishing code.
    /// Most text branches set Time.timeScale to 0 and the following branch sets it back to 1, so
    /// the game stays frozen while a text is up.
    /// </summary>
    public void SetNormalFishingTutorialNextStep()
    {
        print("normalFishingTutorialStep : " + normalFishingTutorialStep + " , isTouch : " + isTouch + ", isTouchActive : " + isTouchActive);
        if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.INIT)
        {
            // The gate is restarted before taps are enabled, so a tap within 0.2 s of this branch
            // cannot also dismiss the new text.
            DelayTouchActive();
            isTouch = true;
            ui.txt_descriptionBig.text = normalFishingTutorialText[0];
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_01;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_01)
        {
            isTouch = false;
            // The reel button is lifted into the main slot and pointed at; a reel press while the
            // step is TOUCH_REEL_01 runs the next branch through OnReelClick.
            ReelBtnOn(true);
            SetOnFinger(gm.ui.animReelBtn.transform, new Vector3(26, -24, 0));
            ui.go_big.SetActive(false);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TOUCH_REEL_01;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TOUCH_REEL_01)
        {
            DelayTouchActive();
            isTouch = true;
            // The reel button goes back to its saved parent and index, and the finger is parked
            // under the overlay again.
            ReelBtnOn(false);
            SetOffFinger();
            ui.txt_descriptionBig.text = normalFishingTutorialText[1];
            ui.go_big.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_02;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_02)
        {
            isTouch = false;
            ui.go_big.SetActive(false);
            // Dimming is removed so play continues normally; the TOUCH_REEL_TENSION_HIGH branch
            // then runs on a call from outside this class.
            ui.go_dimmed.SetActive(false);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TOUCH_REEL_TENSION_HIGH;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TOUCH_REEL_TENSION_HIGH)
        {
            // Freezes the game while the tension text is shown. DelayTouchActive counts unscaled
            // time, so the gate still opens with timeScale at 0.
            Time.timeScale = 0;
            DelayTouchActive();
            isTouch = true;
            ui.txt_descriptionSmall.text = normalFishingTutorialText[2];
            ui.go_small.SetActive(true);
            ui.go_dimmed.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TOUCH_REEL_TENSION_HIGH_READY;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TOUCH_REEL_TENSION_HIGH_READY)
        {
            // The tension bar goes into the third slot and the reel button into the main slot, so
            // both sit on the overlay together. Time.timeScale stays 0 here and returns to 1 only
            // when the reel press reaches the TENSION_HIGH_START branch.
            TensionBarOn(true);
            SetTensionArrow(TENSION_ARROW_POS.HIGH);
            ReelBtnOn(true);
            SetOnFinger(gm.ui.animReelBtn.transform, new Vector3(26, -24, 0));

            ui.go_small.SetActive(false);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TENSION_HIGH_START;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TENSION_HIGH_START)
        {
            Time.timeScale = 1;
            isTouch = false;
            ui.go_big.SetActive(false);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TENSION_HIGH_TUTORIAL;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TENSION_HIGH_TUTORIAL)
        {
            Time.timeScale = 0;
            DelayTouchActive();
            isTouch = true;
            ui.txt_descriptionSmall.text = normalFishingTutorialText[3];
            // The reel button is put back, but the tension bar stays lifted until the
            // BUFF_TUTORIAL branch calls TensionBarOn(false).
            ReelBtnOn(false);
            SetOffFinger();
            ui.go_dimmed.SetActive(true);
            ui.go_small.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_03;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_03)
        {
            Time.timeScale = 1;
            isTouch = false;
            ui.go_small.SetActive(false);
            // The arrow moves to 0.25 of the slide while the game runs; the next branch is
            // triggered from outside.
            SetTensionArrow(TENSION_ARROW_POS.LOW);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TENSION_LOW_TUTORIAL;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TENSION_LOW_TUTORIAL)
        {
            Time.timeScale = 0;
            DelayTouchActive();
            isTouch = true;
            ui.txt_descriptionSmall.text = normalFishingTutorialText[4];
            ui.go_dimmed.SetActive(true);
            ui.go_small.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.BUFF_TUTORIAL_START;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.BUFF_TUTORIAL_START)
        {
            Time.timeScale = 1;
            isTouch = false;
            ui.go_dimmed.SetActive(false);
            ui.go_small.SetActive(false);
            // The arrow is hidden and MakeBuff is scheduled; it spawns the buff and then calls
            // this method again to run the TEXT_05 branch. timeScale is set to 1 first because
            // Invoke waits in scaled time, and at 0 the 0.5 s would never pass.
            ui.img_tensionArrow.gameObject.SetActive(false);
            Invoke("MakeBuff", 0.5f);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_05;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_05)
        {
            Time.timeScale = 0;
            DelayTouchActive();
            isTouch = true;
            ui.txt_descriptionSmall.text = normalFishingTutorialText[5];
            ui.go_dimmed.SetActive(true);
            ui.go_small.SetActive(true);
            SetTensionArrow(TENSION_ARROW_POS.CENTER);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_06;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_06)
        {
            // Only the text changes: time stays frozen and isTouch stays true. No new delay is
            // started, so the next tap is accepted as soon as the earlier gate has opened.
            ui.txt_descriptionSmall.text = normalFishingTutorialText[6];
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.BUFF_TEXT_END;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.BUFF_TEXT_END)
        {
            Time.timeScale = 1;
            isTouch = false;
            ReelBtnOn(true);
            // Unfreezes the game and hands the reel to the player; the BUFF_TUTORIAL branch is
            // triggered from outside.
            SetOnFinger(gm.ui.animReelBtn.transform, new Vector3(26, -24, 0));

            ui.go_small.SetActive(false);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.BUFF_TUTORIAL;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.BUFF_TUTORIAL)
        {
            Time.timeScale = 0;
            DelayTouchActive();
            isTouch = true;
            ReelBtnOn(false);
            // Hides the arrow and returns the tension bar from the third slot, which closes the
            // tension part of the tutorial.
            ui.img_tensionArrow.gameObject.SetActive(false);
            SetOffFinger();
            ui.txt_descriptionSmall.text = normalFishingTutorialText[7];
            TensionBarOn(false);
            ui.go_dimmed.SetActive(true);
            ui.go_small.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_07;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_07)
        {
            DelayTouchActive();
            ui.txt_descriptionSmall.text = normalFishingTutorialText[8];
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.BUFF;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.BUFF)
        {
            // JumpStart is scheduled 1 s later in scaled time, which is why timeScale returns to 1
            // in this branch. The JUMP_TUTORIAL_WAIT branch that follows is triggered from
            // outside, not by JumpStart.
            gm.poManager.CheckDummy(true);
            Time.timeScale = 1;
            isTouch = false;
            ui.go_dimmed.SetActive(false);
            ui.go_small.SetActive(false);
            Invoke("JumpStart", 1f);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.JUMP_TUTORIAL_WAIT;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.JUMP_TUTORIAL_WAIT)
        {
            Time.timeScale = 0;
            DelayTouchActive();
            isTouch = true;
            ui.txt_descriptionSmall.text = normalFishingTutorialText[9];
            ui.go_dimmed.SetActive(true);
            ui.go_small.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_09;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_09)
        {
            Time.timeScale = 1;
            isTouch = false;
            ui.go_dimmed.SetActive(false);
            ui.go_small.SetActive(false);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_10;
        }

        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_10)
        {
            // Unlike most text branches, this one starts no input delay, so a tap is accepted at
            // once if isTouchActive is already true.
            Time.timeScale = 0;
            isTouch = true;
            ui.txt_descriptionSmall.text = normalFishingTutorialText[10];
            ui.go_dimmed.SetActive(true);
            ui.go_small.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.JUMP_TOUCH;
        }

        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.JUMP_TOUCH)
        {
            // Clears the isDragOff flag that JumpStart set, then plays the finger's drag animation
            // on the reel button.
            gm.isDragOff = false;
            isTouch = false;
            ui.go_dimmed.SetActive(false);
            ui.go_small.SetActive(false);
            SetOnFinger(gm.ui.animReelBtn.transform, new Vector3(26, -24, 0));
            PlayDragFingerAni();
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.GET_BOX;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.GET_BOX)
        {
            Time.timeScale = 0;
            isTouch = true;
            ui.txt_descriptionSmall.text = normalFishingTutorialText[11];
            // The box card goes into the main slot and the item guide line is shown while the game
            // is frozen; the next tap releases both.
            BoxOn(true);
            gm.go_tutorialGetItemLine.SetActive(true);
            ui.go_dimmed.SetActive(true);
            ui.go_small.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.GET_BOX_END;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.GET_BOX_END)
        {
            Time.timeScale = 1;
            isTouch = false;
            BoxOn(false);
            gm.go_tutorialGetItemLine.SetActive(false);
            ui.go_dimmed.SetActive(false);
            ui.go_small.SetActive(false);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_11;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_11)
        {
            Time.timeScale = 0;
            isTouch = true;
            // Moves the whole overlay under the landing canvas group so the last texts show over
            // the result screen; the old parent is kept in tr_tutorialOldTr.
            ParentChangeResult(true);
            ui.txt_descriptionBig.text = normalFishingTutorialText[12];
            ui.go_dimmed.SetActive(true);
            ui.go_big.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.TEXT_12;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_12)
        {
            Time.timeScale = 1;
            isTouch = false;
            ui.go_dimmed.SetActive(false);
            ui.go_big.SetActive(false);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.END;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TEXT_13)
        {
            Time.timeScale = 0;
            isTouch = true;
            ui.txt_descriptionBig.text = normalFishingTutorialText[13];
            ui.go_dimmed.SetActive(true);
            ui.go_big.SetActive(true);
            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.HELP;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.HELP)
        {
            Time.timeScale = 1;
            isTouch = false;

            ui.go_big.SetActive(false);
            // The help button is lifted into the main slot and pointed at while time runs.
            HelpOn(true);
            SetOnFinger(gm.resultManager.tr_help, new Vector3(36, -31, 0));

            normalFishingTutorialStep = NORMAL_FISHING_TUTORIAL_STEP.END;
        }
        else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.END)
        {
            // Reparents the confirm button straight under the overlay, without recording its old
            // parent, and points at it. The step stays END, so each further call repeats this.
            gm.resultManager.landingUI.tr_confirmBtn.parent = transform;
            SetOnFinger(gm.resultManager.landingUI.tr_confirmBtn, new Vector3(67, -12, 0));
        }
    }

    /// <summary>
    /// Advances the lobby map tutorial. Text branches wait for taps, while the MAP_START,
    /// MAP_SELECT and GAME_START branches leave isTouch false, so the branch after each of them
    /// runs on a call from outside this class.
    /// </summary>
    public void SetMapTutorialNextStep()
    {
        if (mapTutorialStep == MAP_TUTORIAL_STEP.INIT)
        {
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = mapTutorialText[0];
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(true);
            mapTutorialStep = MAP_TUTORIAL_STEP.MAP_START;
        }
        else if (mapTutorialStep == MAP_TUTORIAL_STEP.MAP_START)
        {
            isTouch = false;
            MapStartBtnOn(true);
            // The finger offset is local to the target, because SetOnFinger parents the finger to
            // it.
            SetOnFinger(lobbyController.tr_StartBtn, new Vector3(48, -35f, 0));

            ui.go_big.SetActive(false);
            mapTutorialStep = MAP_TUTORIAL_STEP.TEXT_01;
        }
        else if (mapTutorialStep == MAP_TUTORIAL_STEP.TEXT_01)
        {
            isTouch = true;
            DelayTouchActive();
            MapStartBtnOn(false);
            SetOffFinger();
            ui.txt_descriptionBig.text = mapTutorialText[1];
            ui.go_big.SetActive(true);
            mapTutorialStep = MAP_TUTORIAL_STEP.MAP_SELECT;
        }
        else if (mapTutorialStep == MAP_TUTORIAL_STEP.MAP_SELECT)
        {
            isTouch = false;
            StageOn(true);
            // The stage button is looked up by key 1 in the map controller's dictionary; StageOn
            // uses the same key, so both refer to one button.
            SetOnFinger(lobbyController.mapController.GetStageBtnDic()[1].transform, new Vector3(57, -26f, 0));

            ui.go_big.SetActive(false);
            mapTutorialStep = MAP_TUTORIAL_STEP.GAME_START;
        }
        else if (mapTutorialStep == MAP_TUTORIAL_STEP.GAME_START)
        {
            // The stage button is released before the start button is lifted. Both use the main
            // slot, and lifting first would overwrite the stage button's restore data.
            StageOn(false);
            GameStartOn(true);
            SetOnFinger(lobbyController.mapController.stagePopup.tr_startBtn, new Vector3(45, -33, 0));

            mapTutorialStep = MAP_TUTORIAL_STEP.STEP_UPDATE;
        }
        else if (mapTutorialStep == MAP_TUTORIAL_STEP.STEP_UPDATE)
        {
            GameStartOn(false);
            SetOffFinger();

            // Reports tutorial step 2 to the server; on a status-0 reply RequestUpdateStep stores
            // it in UserInfo and calls onDone.
            RequestUpdateStep(2);
            mapTutorialStep = MAP_TUTORIAL_STEP.END;
        }
    }

    /// <summary>
    /// Short reel tutorial: one text, then the reel button is highlighted until OnReelClick in
    /// TOUCH_REEL runs the last branch. That branch does not change the step, so each later reel
    /// press runs it again.
    /// </summary>
    public void SetLevelupTutorialNextStep()
    {
        print("SetLevelupTutorialNextStep : " + levelupTutorialStep);
        if (levelupTutorialStep == LEVELUP_TUTORIAL_STEP.INIT)
        {
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = levelUpFishingTutorialText[0];
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(true);

            levelupTutorialStep = LEVELUP_TUTORIAL_STEP.TEXT_01;
        }
        else if (levelupTutorialStep == LEVELUP_TUTORIAL_STEP.TEXT_01)
        {
            isTouch = false;
            ui.go_big.SetActive(false);
            ReelBtnOn(true);
            SetOnFinger(gm.ui.animReelBtn.transform, new Vector3(26, -24, 0));

            levelupTutorialStep = LEVELUP_TUTORIAL_STEP.TOUCH_REEL;
        }
        else if (levelupTutorialStep == LEVELUP_TUTORIAL_STEP.TOUCH_REEL)
        {
            ui.go_dimmed.SetActive(false);
            ReelBtnOn(false);
            SetOffFinger();
        }
    }

    /// <summary>
    /// Walks the player through the pause, inventory, rod and wear buttons. Only the TEXT_01 and
    /// TEXT_02 branches are reached by overlay taps; every other branch runs on an outside call.
    /// </summary>
    public void SetEquipRodTutorialNextStep()
    {
        print("SetEquipRodTutorialNextStep : " + equipTutorialStep);
        if (equipTutorialStep == EQUIP_TUTORIAL_STEP.INIT)
        {
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = equipTutorialText[0];
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(true);
            ui.go_dimmed.SetActive(true);
            equipTutorialStep = EQUIP_TUTORIAL_STEP.TEXT_01;
        }
        else if (equipTutorialStep == EQUIP_TUTORIAL_STEP.TEXT_01)
        {
            isTouch = false;
            ui.go_big.SetActive(false);
            PauseBtnOn(true);
            SetOnFinger(gm.ui.buttonPause.transform, new Vector3(40, -29, 0));
            equipTutorialStep = EQUIP_TUTORIAL_STEP.PAUSE;
        }
        else if (equipTutorialStep == EQUIP_TUTORIAL_STEP.PAUSE)
        {
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = equipTutorialText[1];
            ui.go_big.SetActive(true);
            PauseBtnOn(false);
            SetOffFinger();
            equipTutorialStep = EQUIP_TUTORIAL_STEP.TEXT_02;
        }
        else if (equipTutorialStep == EQUIP_TUTORIAL_STEP.TEXT_02)
        {
            isTouch = false;
            ui.go_big.SetActive(false);
            InventoryBtnOn(true);
            SetOnFinger(gm.menuPopup.go_myRoomIcon.transform, new Vector3(44, -43, 0));
            equipTutorialStep = EQUIP_TUTORIAL_STEP.INVENTORY;
        }
        else if (equipTutorialStep == EQUIP_TUTORIAL_STEP.INVENTORY)
        {
            ui.go_big.SetActive(false);
            InventoryBtnOn(false);
            SetOffFinger();
            equipTutorialStep = EQUIP_TUTORIAL_STEP.TOUCH_ROD;
        }
        else if (equipTutorialStep == EQUIP_TUTORIAL_STEP.TOUCH_ROD)
        {
            // The rod slot goes back to its saved place before the wear button takes the main
            // slot.
            RodItemOn(false);
            EquipBtnOn(true);
            SetOnFinger(gm.scenePopupControllers.myRoomController.selectItemDetailPopup.buttonUi.wear.transform, new Vector3(39, -38, 0));
            equipTutorialStep = EQUIP_TUTORIAL_STEP.EQUIP;
        }
        else if (equipTutorialStep == EQUIP_TUTORIAL_STEP.EQUIP)
        {
            isTouch = true;
            ui.txt_descriptionBig.text = equipTutorialText[2];
            ui.go_big.SetActive(true);
            EquipBtnOn(false);
            SetOffFinger();
            // Deactivates the overlay right after filling the big text, so nothing shows and no
            // pointer events arrive until the object is active again; the TEXT_03 branch therefore
            // needs an outside call.
            gameObject.SetActive(false);

            equipTutorialStep = EQUIP_TUTORIAL_STEP.TEXT_03;
        }
        else if (equipTutorialStep == EQUIP_TUTORIAL_STEP.TEXT_03)
        {
            isTouch = false;
            ui.go_big.SetActive(false);
            BackBtnOn(true);
            SetOnFinger(TopHUDController.Instance.backButton.transform, new Vector3(44, -34f, 0));

            equipTutorialStep = EQUIP_TUTORIAL_STEP.STEP_UPDATE;
        }
        else if (equipTutorialStep == EQUIP_TUTORIAL_STEP.STEP_UPDATE)
        {
            BackBtnOn(false);
            SetOffFinger();
            ui.go_dimmed.SetActive(false);
            equipTutorialStep = EQUIP_TUTORIAL_STEP.END;

            // Hands over to the boss tutorial: the type switch and Init reset bossTutorialStep to
            // INIT. onDone is then invoked without a null check, so SetOnDone must have run before
            // this point.
            SetTutorialType(TUTORIAL_TYPE.BOSS_FISHING);
            Init();
            onDone.Invoke();
        }
    }

    /// <summary>
    /// Shows the final text. On the next tap it turns tutorial mode off, writes 0 to the
    /// LAST_TUTORIAL preference, lets the lobby run TutorialRookie and destroys the overlay.
    /// </summary>
    public void SetEndTutorialNextStep()
    {
        print("SetEndTutorialNextStep : " + endTutorialStep);
        if (endTutorialStep == END_TUTORIAL_STEP.INIT)
        {
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = endTutorialText[0];
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(true);
            ui.go_dimmed.SetActive(true);
            endTutorialStep = END_TUTORIAL_STEP.TEXT_01;
        }
        else if (endTutorialStep == END_TUTORIAL_STEP.TEXT_01)
        {
            isTouch = false;
            ui.go_big.SetActive(false);
            PlayerPrefs.SetInt(preferenceInfo.LAST_TUTORIAL, 0);
            Statics.SetTutorialMode(false);
            gameObject.SetActive(false);
            lobbyController.TutorialRookie();
            // Destroy takes effect at the end of the frame, after TutorialRookie has run.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Boss fight walkthrough. OnReelClick advances the reel steps TOUCH_REEL_01 and TOUCH_SMITE,
    /// overlay taps advance the text steps, and the TEXT_01, FIGHTING_01, FIGHTING_02, SMITE,
    /// SMITE_WAIT and END branches run on outside calls.
    /// </summary>
    public void SetBossTutorialNextStep()
    {
        print("SetBossTutorialNextStep : " + bossTutorialStep);
        if (bossTutorialStep == BOSS_TUTORIAL_STEP.INIT)
        {
            isTouch = false;
            // Opens the input gate directly instead of through DelayTouchActive, so the first reel
            // press is accepted without the 0.2 s wait.
            isTouchActive = true;
            ReelBtnOn(true);
            SetOnFinger(gm.ui.animReelBtn.transform, new Vector3(26, -24, 0));
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(false);
            ui.go_dimmed.SetActive(true);
            bossTutorialStep = BOSS_TUTORIAL_STEP.TOUCH_REEL_01;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.TOUCH_REEL_01)
        {
            isTouch = false;
            ui.go_big.SetActive(false);
            ui.go_dimmed.SetActive(false);
            ReelBtnOn(false);
            SetOffFinger();
            bossTutorialStep = BOSS_TUTORIAL_STEP.TEXT_01;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.TEXT_01)
        {
            Time.timeScale = 0;
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = bossTutorialText[0];
            ui.go_big.SetActive(true);
            ui.go_dimmed.SetActive(true);
            bossTutorialStep = BOSS_TUTORIAL_STEP.TEXT_TOUCH_01;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.TEXT_TOUCH_01)
        {
            Time.timeScale = 1;
            isTouch = false;
            ui.go_big.SetActive(false);
            ui.go_dimmed.SetActive(false);
            bossTutorialStep = BOSS_TUTORIAL_STEP.FIGHTING_01;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.FIGHTING_01)
        {
            Time.timeScale = 0;
            isTouch = true;
            DelayTouchActive();
            BossBoxOn(true);
            ui.txt_descriptionSmall.text = bossTutorialText[1];
            ui.go_small.SetActive(true);
            ui.go_dimmed.SetActive(true);
            bossTutorialStep = BOSS_TUTORIAL_STEP.TEXT_02;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.TEXT_02)
        {
            Time.timeScale = 1;
            isTouch = false;
            BossBoxOn(false);
            ui.go_small.SetActive(false);
            ui.go_dimmed.SetActive(false);
            bossTutorialStep = BOSS_TUTORIAL_STEP.FIGHTING_02;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.FIGHTING_02)
        {
            Time.timeScale = 0;
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = bossTutorialText[2];
            ui.go_big.SetActive(true);
            ui.go_dimmed.SetActive(true);
            bossTutorialStep = BOSS_TUTORIAL_STEP.TEXT_03;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.TEXT_03)
        {
            Time.timeScale = 1;
            isTouch = false;
            ui.go_big.SetActive(false);
            ui.go_dimmed.SetActive(false);
            bossTutorialStep = BOSS_TUTORIAL_STEP.SMITE;
            // Moves the arrow to 0.58 of the slide, then spawns the special buff and raises
            // isSpecialBuff for other code to read.
            SetTensionArrow(TENSION_ARROW_POS.BOSS);
            gm.poManager.TutorialMakeSpecialBuff();
            isSpecialBuff = true;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.SMITE)
        {
            Time.timeScale = 0;
            ui.img_tensionArrow.gameObject.SetActive(false);
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionSmall.text = bossTutorialText[3];
            ui.go_small.SetActive(true);
            ui.go_dimmed.SetActive(true);
            bossTutorialStep = BOSS_TUTORIAL_STEP.TEXT_04;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.TEXT_04)
        {
            Time.timeScale = 1;
            isTouch = false;
            ui.go_small.SetActive(false);
            ui.go_dimmed.SetActive(false);
            bossTutorialStep = BOSS_TUTORIAL_STEP.SMITE_WAIT;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.SMITE_WAIT)
        {
            Time.timeScale = 0;
            // The perfect line goes into the sub slot and the reel button into the main slot while
            // the game is frozen; OnReelClick in TOUCH_SMITE unfreezes and releases both.
            SubPerfectLineOn(true);
            ReelBtnOn(true);
            SetOnFinger(gm.ui.animReelBtn.transform, new Vector3(26, -24, 0));

            ui.go_dimmed.SetActive(true);
            bossTutorialStep = BOSS_TUTORIAL_STEP.TOUCH_SMITE;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.TOUCH_SMITE)
        {
            Time.timeScale = 1;
            SubPerfectLineOn(false);
            ReelBtnOn(false);

            SetOffFinger();
            ui.go_dimmed.SetActive(false);
            bossTutorialStep = BOSS_TUTORIAL_STEP.END;
        }
        else if (bossTutorialStep == BOSS_TUTORIAL_STEP.END)
        {
            Time.timeScale = 1;
            isTouch = false;
            ui.go_big.SetActive(false);
            ui.go_dimmed.SetActive(false);
            // The step stays END, so each further call points at the boss exit button again.
            SetOnFinger(gm.ui.tr_bossExitBtn, new Vector3(57, -30, 0));
        }
    }

    /// <summary>
    /// Management tutorial. Two taps move through the texts, then the management button is
    /// highlighted. From SELECT_FISH on, calls do nothing until SetFBATutorialStep sets the step to
    /// CHANGE. The END branch turns tutorial mode off, writes tutorial step 10 into UserInfo and
    /// destroys the overlay.
    /// </summary>
    public void SetFBATutorialNextStep()
    {
        if (fbaTutorialStep == FBA_TUTORIAL_STEP.INIT)
        {
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = fbaTutorialText[0];
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(true);
            ui.go_dimmed.SetActive(true);
            fbaTutorialStep = FBA_TUTORIAL_STEP.TEXT_01;
        }
        else if (fbaTutorialStep == FBA_TUTORIAL_STEP.TEXT_01)
        {
            DelayTouchActive();
            ui.txt_descriptionBig.text = fbaTutorialText[1];
            fbaTutorialStep = FBA_TUTORIAL_STEP.BTN_MANAGEMENT;
        }
        else if (fbaTutorialStep == FBA_TUTORIAL_STEP.BTN_MANAGEMENT)
        {
            isTouch = false;
            ui.go_big.SetActive(false);
            SetOnFinger(lobbyController.tr_management, new Vector3(41, 39, 0));
            // The finger is a child of the button, so lifting the button carries the finger with
            // it.
            SetChangePos(true, lobbyController.tr_management);
            fbaTutorialStep = FBA_TUTORIAL_STEP.SHOW_MANAGEMENT;
        }
        else if (fbaTutorialStep == FBA_TUTORIAL_STEP.SHOW_MANAGEMENT)
        {
            SetChangePos(false, lobbyController.tr_management);
            SetOffFinger();
            fbaTutorialStep = FBA_TUTORIAL_STEP.SELECT_FISH;
        }
        else if (fbaTutorialStep == FBA_TUTORIAL_STEP.CHANGE)
        {
            isTouch = true;
            DelayTouchActive();
            SetOffFinger();
            ui.txt_descriptionBig.text = fbaTutorialText[2];
            ui.go_big.SetActive(true);
            fbaTutorialStep = FBA_TUTORIAL_STEP.TEXT_02;
        }
        else if (fbaTutorialStep == FBA_TUTORIAL_STEP.TEXT_02)
        {
            DelayTouchActive();
            ui.txt_descriptionBig.text = fbaTutorialText[3];
            fbaTutorialStep = FBA_TUTORIAL_STEP.END;
        }
        else if (fbaTutorialStep == FBA_TUTORIAL_STEP.END)
        {
            // The last tap leaves tutorial mode and records step 10 locally in UserInfo, with no
            // server request, before the overlay is destroyed.
            DelayTouchActive();
            Statics.SetTutorialMode(false);
            UserInfo.Instance().tutorialStep = 10;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Mailbox tutorial. After the opening text, each branch releases the last highlighted element
    /// from the main slot and lifts the next one: post icon, tab, post entry, then the back button.
    /// Only the TOUCH_POST_ICON branch is reached by a tap; it sets isTouch false, so the later
    /// branches run on outside calls.
    /// </summary>
    public void SetPostTutorialNextStep()
    {
        print("postStep - " + postStep);
        if (postStep == POST_STEP.INIT)
        {
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = postTutorialText;
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(true);
            ui.go_dimmed.SetActive(true);
            postStep = POST_STEP.TOUCH_POST_ICON;
        }
        else if (postStep == POST_STEP.TOUCH_POST_ICON)
        {
            isTouch = false;
            ui.go_big.SetActive(false);
            SetOnFinger(TopHUDController.Instance.img_post.transform, new Vector3(41, -39, 0));
            // The icon's parent is lifted rather than the icon itself, so the icon stays with its
            // container while the finger sits on the icon.
            SetChangePos(true, TopHUDController.Instance.img_post.transform.parent);
            postStep = POST_STEP.TOUCH_TAB;
        }
        else if (postStep == POST_STEP.TOUCH_TAB)
        {
            SetChangePos(false, TopHUDController.Instance.img_post.transform.parent);
            // The tab container at index 2 is lifted, then given scale one and a fixed local
            // position of (0, 220, 0) under the overlay.
            SetChangePos(true, lobbyController.postController.tabOnList[2].transform.parent);
            lobbyController.postController.tabOnList[2].transform.parent.localScale = Vector3.one;
            lobbyController.postController.tabOnList[2].transform.parent.localPosition = new Vector3(0, 220, 0);
            SetOnFinger(lobbyController.postController.tabOnList[2].transform.parent, new Vector3(41, -39, 0));
            postStep = POST_STEP.TOUCH_POST;
        }
        else if (postStep == POST_STEP.TOUCH_POST)
        {
            SetChangePos(false, lobbyController.postController.tabOnList[2].transform.parent);
            SetChangePos(true, lobbyController.postController.postGrid[2].transform.parent);
            // The finger goes to the send button of the first PostSlotNew under grid 2, counting
            // inactive slots too; if no slot exists there, the [0] index throws.
            SetOnFinger(lobbyController.postController.postGrid[2].GetComponentsInChildren<PostSlotNew>(true)[0].sendButton.transform, new Vector3(41, -39, 0));
            postStep = POST_STEP.RECEIVE;
        }
        else if (postStep == POST_STEP.RECEIVE)
        {
            SetChangePos(false, lobbyController.postController.postGrid[2].transform.parent);
            SetOffFinger();
            // Dimming is removed so the player can use the mail screen; the BACK branch then dims
            // again and highlights the back button.
            ui.go_dimmed.SetActive(false);
            postStep = POST_STEP.BACK;
        }
        else if (postStep == POST_STEP.BACK)
        {
            ui.go_dimmed.SetActive(true);
            BackBtnOn(true);
            SetOnFinger(TopHUDController.Instance.backButton.transform, new Vector3(44, -34f, 0));
            postStep = POST_STEP.END;
        }
        else if (postStep == POST_STEP.END)
        {
            ui.go_dimmed.SetActive(false);
            BackBtnOn(false);
            SetOffFinger();
        }
    }

    /// <summary>
    /// Item growth tutorial. Each branch moves the main slot from one element to the next: bag
    /// button, container of the first equip slot, power-up button, popup power-up button, popup
    /// close. A text and then the back button follow. Only the TEXT_01 branch is reached by a tap;
    /// the rest run on outside calls.
    /// </summary>
    public void SetItemTutorialNextStep()
    {
        print("itemStep - " + itemStep);
        if (itemStep == ITEM_STEP.INIT)
        {
            isTouch = false;
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(false);
            ui.go_dimmed.SetActive(true);
            SetOnFinger(lobbyController.tr_mybag, new Vector3(41, 39, 0));
            SetChangePos(true, lobbyController.tr_mybag);

            itemStep = ITEM_STEP.TOUCH_MY_BAG_ICON;
        }
        else if (itemStep == ITEM_STEP.TOUCH_MY_BAG_ICON)
        {
            // Every branch releases before it lifts, because the main slot holds only one restore
            // record.
            SetChangePos(false, lobbyController.tr_mybag);
            SetChangePos(true, lobbyController.myRoomController.equipItemSlotList[0].transform.parent);

            SetOffFinger();
            SetOnFinger(lobbyController.myRoomController.equipItemSlotList[0].transform.parent, new Vector3(45, 127, 0));
            itemStep = ITEM_STEP.TOUCH_ROD;
        }
        else if (itemStep == ITEM_STEP.TOUCH_ROD)
        {
            SetChangePos(false, lobbyController.myRoomController.equipItemSlotList[0].transform.parent);
            SetChangePos(true, lobbyController.myRoomController.powerUpButton.transform);

            SetOffFinger();
            SetOnFinger(lobbyController.myRoomController.powerUpButton.transform, new Vector3(45, -34, 0));
            itemStep = ITEM_STEP.TOUCH_GROWTH_BTN;
        }
        else if (itemStep == ITEM_STEP.TOUCH_GROWTH_BTN)
        {
            SetChangePos(false, lobbyController.myRoomController.powerUpButton.transform);
            SetChangePos(true, lobbyController.myRoomController.selectItemDetailPopup.powerUpPopup.buttonPowerUp.transform);

            SetOffFinger();
            SetOnFinger(lobbyController.myRoomController.selectItemDetailPopup.powerUpPopup.buttonPowerUp.transform, new Vector3(45, -34, 0));
            itemStep = ITEM_STEP.TOUCH_GROWTH;
        }
        else if (itemStep == ITEM_STEP.TOUCH_GROWTH)
        {
            SetChangePos(false, lobbyController.myRoomController.selectItemDetailPopup.powerUpPopup.buttonPowerUp.transform);
            SetChangePos(true, lobbyController.myRoomController.selectItemDetailPopup.powerUpPopup.tr_close);

            SetOffFinger();
            SetOnFinger(lobbyController.myRoomController.selectItemDetailPopup.powerUpPopup.tr_close, new Vector3(45, -34, 0));
            itemStep = ITEM_STEP.TOUCH_CLOSE;
        }
        else if (itemStep == ITEM_STEP.TOUCH_CLOSE)
        {
            SetChangePos(false, lobbyController.myRoomController.selectItemDetailPopup.powerUpPopup.tr_close);

            SetOffFinger();
            // Input switches back to taps here: the text branch waits for an overlay tap once the
            // gate opens.
            isTouch = true;
            DelayTouchActive();
            ui.txt_descriptionBig.text = itemTutorialText;
            ui.go_big.SetActive(true);
            itemStep = ITEM_STEP.TEXT_01;
        }
        else if (itemStep == ITEM_STEP.TEXT_01)
        {
            BackBtnOn(true);
            SetOnFinger(TopHUDController.Instance.backButton.transform, new Vector3(44, -34, 0));
            isTouch = false;
            ui.go_big.SetActive(false);
            itemStep = ITEM_STEP.BACK;
        }
        else if (itemStep == ITEM_STEP.BACK)
        {
            ui.go_dimmed.SetActive(false);
            BackBtnOn(false);
            SetOffFinger();
            itemStep = ITEM_STEP.END;
        }
    }

    /// <summary>
    /// Fish growth tutorial. INIT lifts the management button. The TOUCH_FISH to TOUCH_GROWTH
    /// branches only hide the finger and move on; they place no element or finger themselves, and
    /// SetOnFinger is public. Only the BACK branch is reached by a tap, after the TEXT_01 branch
    /// shows the text.
    /// </summary>
    public void SetFishTutorialNextStep()
    {
        print("fishStep - " + fishStep);
        if (fishStep == FISH_STEP.INIT)
        {
            isTouch = false;
            ui.go_small.SetActive(false);
            ui.go_big.SetActive(false);
            ui.go_dimmed.SetActive(true);
            // Lifts the management button into the main slot; the TOUCH_MANAGEMENT_ICON branch
            // returns it.
            SetOnFinger(lobbyController.tr_management, new Vector3(41, 39, 0));
            SetChangePos(true, lobbyController.tr_management);

            fishStep = FISH_STEP.TOUCH_MANAGEMENT_ICON;
        }
        else if (fishStep == FISH_STEP.TOUCH_MANAGEMENT_ICON)
        {
            SetOffFinger();
            SetChangePos(false, lobbyController.tr_management);
            fishStep = FISH_STEP.TOUCH_FISH;
        }
        else if (fishStep == FISH_STEP.TOUCH_FISH)
        {
            fishStep = FISH_STEP.TOUCH_GROWTH_BTN;
        }
        else if (fishStep == FISH_STEP.TOUCH_GROWTH_BTN)
        {
            SetOffFinger();
            fishStep = FISH_STEP.TOUCH_UP;
        }
        else if (fishStep == FISH_STEP.TOUCH_UP)
        {
            SetOffFinger();
            fishStep = FISH_STEP.TOUCH_GROWTH;
        }
        else if (fishStep == FISH_STEP.TOUCH_GROWTH)
        {
            ui.go_dimmed.SetActive(false);
            SetOffFinger();
            fishStep = FISH_STEP.TEXT_01;
        }
        else if (fishStep == FISH_STEP.TEXT_01)
        {
            isTouch = true;
            DelayTouchActive();
            ui.go_big.SetActive(true);
            ui.go_dimmed.SetActive(true);
            ui.txt_descriptionBig.text = fishTutorialText;
            fishStep = FISH_STEP.BACK;
        }
        else if (fishStep == FISH_STEP.BACK)
        {
            BackBtnOn(true);
            SetOnFinger(TopHUDController.Instance.backButton.transform, new Vector3(44, -34, 0));
            isTouch = false;
            ui.go_big.SetActive(false);
            fishStep = FISH_STEP.END;
        }
        else if (fishStep == FISH_STEP.END)
        {
            ui.go_dimmed.SetActive(false);
            BackBtnOn(false);
            SetOffFinger();
        }
    }

    /// <summary>
    /// Turns the jump guide on or off as a unit: the reel button in the main slot, the direction
    /// arrow in the sub slot, plus dimming. Calls must alternate between true and false, since each
    /// slot keeps one restore record.
    /// </summary>
    public void SetJumpArrowOn(bool isOn)
    {
        ReelBtnOn(isOn);
        SubJumpArrowOn(isOn);
        ui.go_dimmed.SetActive(isOn);
    }

    /// <summary>
    /// Parents the finger to the target, so it follows the target when the target is lifted or
    /// returned. pos is in the target's local space, and localScale is reset to one so the finger
    /// takes on the target's scale.
    /// </summary>
    public void SetOnFinger(Transform tr, Vector3 pos)
    {
        ui.tr_finger.parent = tr;
        ui.tr_finger.localScale = Vector3.one;
        ui.tr_finger.localPosition = pos;
        ui.tr_finger.gameObject.SetActive(true);
    }

    /// <summary>
    /// Parks the finger back under the overlay and hides it, so it no longer moves with its last
    /// target.
    /// </summary>
    public void SetOffFinger()
    {
        ui.tr_finger.parent = transform;
        ui.tr_finger.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the overlay under the landing canvas group (true), or back to the parent saved by the
    /// last true call (false). It shares tr_tutorialOldTr with SetChangeParent, so calls to the two
    /// must not overlap.
    /// </summary>
    public void ParentChangeResult(bool isChange)
    {
        if (isChange)
        {
            tr_tutorialOldTr = transform.parent;
            transform.parent = gm.ui.cg_landing.transform;
        }
        else
        {
            transform.parent = tr_tutorialOldTr;
        }
    }

    /// <summary>
    /// These wrappers choose a slot for each element: most use the main slot, TensionBarOn uses the
    /// third, and SubJumpArrowOn and SubPerfectLineOn use the sub slot. Each on must be followed by
    /// the matching off before another element is lifted into the same slot.
    /// </summary>
    void ReelBtnOn(bool isOn)
    {
        SetChangePos(isOn, gm.ui.animReelBtn.transform);
    }

    void TensionBarOn(bool isOn)
    {
        SetOnThirdObj(isOn, gm.ui.cg_tension.transform);
    }

    void BoxOn(bool isOn)
    {
        SetChangePos(isOn, gm.ui.go_getRodCard.transform);
    }

    void MapStartBtnOn(bool isOn)
    {
        SetChangePos(isOn, lobbyController.tr_StartBtn);
    }

    void StageOn(bool isOn)
    {
        SetChangePos(isOn, lobbyController.mapController.GetStageBtnDic()[1].transform);
    }

    void GameStartOn(bool isOn)
    {
        SetChangePos(isOn, lobbyController.mapController.stagePopup.tr_startBtn);
    }

    void PauseBtnOn(bool isOn)
    {
        SetChangePos(isOn, gm.ui.buttonPause.transform);
    }

    void InventoryBtnOn(bool isOn)
    {
        SetChangePos(isOn, gm.menuPopup.go_myRoomIcon.transform);
    }

    public void RodItemOn(bool isOn)
    {
        SetChangePos(isOn, gm.scenePopupControllers.myRoomController.equipSubPanel[0].transform);
    }

    public void EquipBtnOn(bool isOn)
    {
        SetChangePos(isOn, gm.scenePopupControllers.myRoomController.selectItemDetailPopup.buttonUi.wear.transform);
    }

    public void BackBtnOn(bool isOn)
    {
        SetChangePos(isOn, TopHUDController.Instance.backButton.transform);
    }

    public void BossBoxOn(bool isOn)
    {
        SetChangePos(isOn, gm.bossUI.rect_itemBox.transform);
    }

    public void SubJumpArrowOn(bool isOn)
    {
        SetSubChangePos(isOn, gm.ui.anim_leftRightDirection.transform);
    }

    public void SubPerfectLineOn(bool isOn)
    {
        SetSubChangePos(isOn, gm.ui.tutorial_perfectLine);
    }

    public void HelpOn(bool isOn)
    {
        SetChangePos(isOn, gm.resultManager.tr_help);
    }

    /// <summary>
    /// Works like SetChangePos in the main slot. With isSave, the lifted transform is also kept in
    /// tr_saveTr, and an off call with isSave restores that saved transform and ignores the tr
    /// passed then.
    /// </summary>
    public void SetOnObj(bool isOn, Transform tr, bool isSave = false)
    {
        if (isOn)
        {
            oldPos = tr.GetSiblingIndex();
            tr_oldTr = tr.parent;
            tr.parent = transform;

            if (isSave) tr_saveTr = tr;
        }
        else
        {
            if (isSave)
            {
                tr_saveTr.parent = tr_oldTr;
                tr_saveTr.SetSiblingIndex(oldPos);
            }
            else
            {
                tr.parent = tr_oldTr;
                tr.SetSiblingIndex(oldPos);
            }
        }
    }

    /// <summary>
    /// Same as SetSubChangePos and shares its slot.
    /// </summary>
    public void SetOnSubObj(bool isOn, Transform tr, bool isSave = false)
    {
        if (isOn)
        {
            subOldPos = tr.GetSiblingIndex();
            tr_subOldTr = tr.parent;
            tr.parent = transform;
        }
        else
        {
            tr.parent = tr_subOldTr;
            tr.SetSiblingIndex(subOldPos);
        }
    }

    /// <summary>
    /// Third restore slot, used for the tension bar so it can stay lifted while the reel button
    /// occupies the main slot.
    /// </summary>
    public void SetOnThirdObj(bool isOn, Transform tr)
    {
        if (isOn)
        {
            thirdOldPos = tr.GetSiblingIndex();
            tr_thirdOldTr = tr.parent;
            tr.parent = transform;
        }
        else
        {
            tr.parent = tr_thirdOldTr;
            tr.SetSiblingIndex(thirdOldPos);
        }
    }

    /// <summary>
    /// On: records the element's parent and sibling index in the main slot, then moves it under the
    /// overlay; the parent setter keeps its world position, so it stays in place on screen. Off:
    /// puts it back under the recorded parent at the recorded index, so its order among siblings is
    /// restored. Example: a button that was child 3 of a panel returns as child 3 of that panel.
    /// </summary>
    void SetChangePos(bool isOn, Transform tr)
    {
        if (isOn)
        {
            oldPos = tr.GetSiblingIndex();
            tr_oldTr = tr.parent;
            tr.parent = transform;
        }
        else
        {
            tr.parent = tr_oldTr;
            tr.SetSiblingIndex(oldPos);
        }
    }

    void SetSubChangePos(bool isOn, Transform tr)
    {
        if (isOn)
        {
            subOldPos = tr.GetSiblingIndex();
            tr_subOldTr = tr.parent;
            tr.parent = transform;
        }
        else
        {
            tr.parent = tr_subOldTr;
            tr.SetSiblingIndex(subOldPos);
        }
    }

    /// <summary>
    /// Moves the whole overlay under tr (on) or back to the saved parent (off); it uses the same
    /// saved-parent field as ParentChangeResult.
    /// </summary>
    void SetChangeParent(bool isOn, Transform tr = null)
    {
        if (isOn)
        {
            tr_tutorialOldTr = transform.parent;
            transform.parent = tr;
        }
        else
        {
            transform.parent = tr_tutorialOldTr;
        }
    }

    /// <summary>
    /// Places the arrow at a fraction of the tension slide. width becomes (slide - arrow) / 2 and
    /// halfWidth becomes arrow / 2, so the lerp runs from -slide/2 to +slide/2. Example: a slide of
    /// 400 and an arrow of 20 give width 190, halfWidth 10 and a range of -200 to 200, so HIGH
    /// (0.75) lands at x = 100 and LOW at -100. As a side effect it clamps gm.fishing.tension to
    /// 0..1.
    /// </summary>
    void SetTensionArrow(TENSION_ARROW_POS pos)
    {
        float tensionPos = 0;
        if (pos == TENSION_ARROW_POS.HIGH)
        {
            tensionPos = 0.75f;
        }
        else if (pos == TENSION_ARROW_POS.LOW)
        {
            tensionPos = 0.25f;
        }
        else if (pos == TENSION_ARROW_POS.CENTER)
        {
            tensionPos = 0.5f;
        }
        else if (pos == TENSION_ARROW_POS.DEBUFF)
        {
            tensionPos = 0.637f;
        }
        else if (pos == TENSION_ARROW_POS.BOSS)
        {
            tensionPos = 0.58f;
        }

        float slideWidth = gm.ui.img_tensionSlide.rectTransform.rect.width;
        float width = ui.img_tensionArrow.rectTransform.rect.width;
        width = slideWidth - width;
        width = width * 0.5f;

        float halfWidth = ui.img_tensionArrow.rectTransform.rect.width / 2;
        gm.fishing.tension = Mathf.Clamp(gm.fishing.tension, 0f, 1f);
        RectTransform rt = ui.img_tensionArrow.rectTransform;
        rt.anchoredPosition = new Vector2(Mathf.Lerp(-width - halfWidth, width + halfWidth, tensionPos), rt.anchoredPosition.y);
        ui.img_tensionArrow.gameObject.SetActive(true);
    }

    /// <summary>
    /// Target of the Invoke in the BUFF_TUTORIAL_START branch; spawns the buff, then runs the
    /// TEXT_05 branch, which freezes time and explains it.
    /// </summary>
    void MakeBuff()
    {
        gm.poManager.TutorialMakeBuff();
        SetNormalFishingTutorialNextStep();
    }

    void MakeDebuff()
    {
        gm.poManager.TutorialMakeDebuff();
    }

    /// <summary>
    /// Target of the 1 s Invoke in the BUFF branch; sets gm.isDragOff, which the JUMP_TOUCH branch
    /// later clears, and starts the jump event.
    /// </summary>
    void JumpStart()
    {
        gm.isDragOff = true;
        gm.poManager.StartJumpEvent();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Any press on the overlay advances the active machine, but only when the step waits for a tap
    /// (isTouch) and the 0.2 s gate is open (isTouchActive). Dispatch is by tutorialType, and each
    /// call runs at most one branch.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        print("OnPointerDown : " + normalFishingTutorialStep + " , isTouch : " + isTouch + ", isTouchActive : " + isTouchActive);
        if (isTouch && isTouchActive)
        {
            if (tutorialType == TUTORIAL_TYPE.NORMAL_FISHING)
            {
                SetNormalFishingTutorialNextStep();
            }
            else if (tutorialType == TUTORIAL_TYPE.MAP)
            {
                SetMapTutorialNextStep();
            }
            else if (tutorialType == TUTORIAL_TYPE.LEVELUP_FISHING)
            {
                SetLevelupTutorialNextStep();
            }
            else if (tutorialType == TUTORIAL_TYPE.EQUIP_ROD)
            {
                SetEquipRodTutorialNextStep();
            }
            else if (tutorialType == TUTORIAL_TYPE.BOSS_FISHING)
            {
                SetBossTutorialNextStep();
            }
            else if (tutorialType == TUTORIAL_TYPE.END_TUTORIAL)
            {
                SetEndTutorialNextStep();
            }
            else if (tutorialType == TUTORIAL_TYPE.TEXT)
            {
                OnTouchTextTutorial();
            }
            else if (tutorialType == TUTORIAL_TYPE.TEXT_LISTENER)
            {
                OnTouchTextListenerTutorial();
            }
            else if (tutorialType == TUTORIAL_TYPE.FBA)
            {
                SetFBATutorialNextStep();
            }
            else if (tutorialType == TUTORIAL_TYPE.POST)
            {
                SetPostTutorialNextStep();
            }
            else if (tutorialType == TUTORIAL_TYPE.ITEM)
            {
                SetItemTutorialNextStep();
            }
            else if (tutorialType == TUTORIAL_TYPE.FISH)
            {
                SetFishTutorialNextStep();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Entry for reel button presses. Only the gate is checked, not isTouch: the reel-waiting steps
    /// set isTouch false to block overlay taps, and checking it here would block the reel too. A
    /// press in any step other than those listed changes nothing.
    /// </summary>
    public void OnReelClick()
    {
        if (isTouchActive)
        {
            if (tutorialType == TUTORIAL_TYPE.NORMAL_FISHING)
            {
                if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TOUCH_REEL_01)
                {
                    SetNormalFishingTutorialNextStep();
                }
                else if (normalFishingTutorialStep == NORMAL_FISHING_TUTORIAL_STEP.TENSION_HIGH_START)
                {
                    SetNormalFishingTutorialNextStep();
                }
                print("normalFishingTutorialStep : " + normalFishingTutorialStep);
            }
            else if (tutorialType == TUTORIAL_TYPE.LEVELUP_FISHING)
            {
                if (levelupTutorialStep == LEVELUP_TUTORIAL_STEP.TOUCH_REEL)
                {
                    SetLevelupTutorialNextStep();
                }
            }
            else if (tutorialType == TUTORIAL_TYPE.BOSS_FISHING)
            {
                if (bossTutorialStep == BOSS_TUTORIAL_STEP.TOUCH_REEL_01)
                {
                    SetBossTutorialNextStep();
                }
                else if (bossTutorialStep == BOSS_TUTORIAL_STEP.TOUCH_SMITE)
                {
                    // The step advances first so time resumes and the perfect line and reel are
                    // put back. Then the perfect special attack fires, and only the first ready
                    // special buff starts its cooldown.
                    SetBossTutorialNextStep();
                    gm.poManager.ExtremeAttack(renrira.GameManager.SPECIAL_ATTACK_HIT_TYPE.PERFECT);
                    for (int i = 0; i < gm.specialBuffList.Count; i++)
                    {
                        if (gm.specialBuffList[i].isReady)
                        {
                            gm.specialBuffList[i].StartCooldown(true);
                            break;
                        }
                    }
                }
                print("bossTutorialStep : " + bossTutorialStep + ", " + isSpecialBuff);
            }
        }
    }

    /// <summary>
    /// Posts the access token and step to the tutorial endpoint while a progress indicator shows.
    /// On an OK result with status 0, the step is stored in UserInfo and onDone runs, except for
    /// step 4. Status -1 or any other status leaves UserInfo unchanged. StopProgress runs at the
    /// end of every callback, whatever the result.
    /// </summary>
    public void RequestUpdateStep(int step)
    {
        Statics.ShowProgress(transform);
        Dictionary<string, string> p = new Dictionary<string, string>();
        p.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        p.Add(Param.TUTORIAL_STEP, step.ToString());

        ServerRequest sr = new ServerRequest(this, transform);
        sr.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData resultData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(resultData[Param.STATUS].ToString(), out status);
                switch (status)
                {
                    case -1:
                        Statics.StopProgress();
                        break;
                    case 0:
                        UserInfo.Instance().tutorialStep = step;
                        // For step 4, UserInfo is still updated but onDone is not called.
                        if (step == 4)
                        {
                        }
                        else
                        {
                            if (onDone != null) onDone();
                        }
                        break;
                }
            }
            Statics.StopProgress();
        };
        sr.POST(NetworkData.URL_UPDATE_TUTORIAL_M, p);
    }

    /// <summary>
    /// Plays the finger Animator's right_Finger state, the drag hint used in the JUMP_TOUCH branch.
    /// </summary>
    void PlayDragFingerAni()
    {
        ui.tr_finger.GetComponent<Animator>().Play("right_Finger");
        print("PlayDragFingerAni ; ");
    }

    /// <summary>
    /// Closes the input gate and restarts the timer that reopens it. The previous coroutine is
    /// stopped first so an older timer cannot reopen the gate early. Example: two calls 0.15 s
    /// apart keep the gate closed until 0.2 s after the second.
    /// </summary>
    public void DelayTouchActive()
    {
        isTouchActive = false;
        if (IEnum_TouchActive != null) StopCoroutine(IEnum_TouchActive);
        IEnum_TouchActive = MoveElectricShock();
        StartCoroutine(IEnum_TouchActive);
    }

    /// <summary>
    /// Handle of the running gate coroutine, kept so DelayTouchActive can stop it.
    /// </summary>
    public System.Collections.IEnumerator IEnum_TouchActive;
    /// <summary>
    /// Input gate read by OnPointerDown and OnReelClick. It starts false, so input is ignored until
    /// the first DelayTouchActive finishes or the boss INIT branch sets it.
    /// </summary>
    bool isTouchActive;
    /// <summary>
    /// Waits 0.2 s of unscaled time, frame by frame, then opens the gate. Unscaled time is needed
    /// because most text steps set Time.timeScale to 0, which would stop scaled time and keep the
    /// gate shut.
    /// </summary>
    public IEnumerator MoveElectricShock()
    {
        float t = 0, time = 0.2f;

        while (t < time)
        {
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        print("StopCoroutine: " + t);
        isTouchActive = true;
        yield return null;
    }

    /// <summary>
    /// Turns the overlay into a one-tap message: it shows msg in the big or small panel, dims,
    /// activates the object and arms the gate. The first accepted tap destroys the overlay through
    /// OnTouchTextTutorial, and no Init call is needed.
    /// </summary>
    public void SetTextTutorial(string msg, bool isBig = true)
    {
        tutorialType = TUTORIAL_TYPE.TEXT;
        ui.go_big.SetActive(isBig);
        ui.go_small.SetActive(!isBig);
        if (isBig) ui.txt_descriptionBig.text = msg;
        else ui.txt_descriptionSmall.text = msg;
        ui.go_dimmed.SetActive(true);
        gameObject.SetActive(true);
        isTouch = true;
        DelayTouchActive();
    }

    void OnTouchTextTutorial()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Multi-tap message. Each accepted tap increments textListenerStep; when the count reaches
    /// lastStep the overlay is destroyed, otherwise onListener gets the new count and can show the
    /// next message with UpdateTextListenerTutorial. Example: lastStep 3 gives onListener(1), then
    /// onListener(2), then destruction on the third tap; the default of 1 destroys on the first tap
    /// with no callback.
    /// </summary>
    public void SetTextListenerTutorial(string msg, OnListener onListener, bool isBig = true, int lastStep = 1)
    {
        tutorialType = TUTORIAL_TYPE.TEXT_LISTENER;
        this.onListener = onListener;
        textListenerStep = 0;
        textListenerLastStep = lastStep;
        ui.go_big.SetActive(isBig);
        ui.go_small.SetActive(!isBig);
        if (isBig) ui.txt_descriptionBig.text = msg;
        else ui.txt_descriptionSmall.text = msg;
        ui.go_dimmed.SetActive(true);
        gameObject.SetActive(true);
        isTouch = true;
        DelayTouchActive();
    }

    /// <summary>
    /// Replaces the shown message and re-arms the gate. It leaves the type, counter and dimming as
    /// they are, so it relies on SetTextListenerTutorial having set them up.
    /// </summary>
    public void UpdateTextListenerTutorial(string msg, bool isBig = true)
    {
        ui.go_big.SetActive(isBig);
        ui.go_small.SetActive(!isBig);
        if (isBig) ui.txt_descriptionBig.text = msg;
        else ui.txt_descriptionSmall.text = msg;
        isTouch = true;
        DelayTouchActive();
    }

    /// <summary>
    /// The counter is incremented before the check, so the counts passed to onListener start at 1.
    /// </summary>
    void OnTouchTextListenerTutorial()
    {
        textListenerStep++;
        if (textListenerStep >= textListenerLastStep)
        {
            Destroy(gameObject);
        }
        else
        {
            if (onListener != null) onListener(textListenerStep);
        }
    }

    /// <summary>
    /// Shows or hides every overlay part at once, including the tension arrow and finger, whatever
    /// step is running; it does not change isTouch, the gate or any step.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
        ui.go_dimmed.SetActive(isVisible);
        ui.txt_descriptionSmall.gameObject.SetActive(isVisible);
        ui.go_small.SetActive(isVisible);
        ui.txt_descriptionBig.gameObject.SetActive(isVisible);
        ui.go_big.SetActive(isVisible);
        ui.img_tensionArrow.gameObject.SetActive(isVisible);
        ui.tr_finger.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Serialized container for the overlay's scene objects: the dim layer, the small and big text
    /// panels with their Text components, the tension arrow and the pointing finger.
    /// </summary>
    [System.Serializable]
    public class UI
    {
        public GameObject go_dimmed;
        public Text txt_descriptionSmall;
        public GameObject go_small;
        public Text txt_descriptionBig;
        public GameObject go_big;
        public Image img_tensionArrow;
        /// <summary>
        /// The finger needs an Animator with a right_Finger state for PlayDragFingerAni.
        /// </summary>
        public Transform tr_finger;     // 손가락 GameObject
    }
}
