/*
 * Drives the popup shown after a level-up. SetLevelUpInfo applies the server's level-up data to
 * UserInfo, builds a LevelUpPopup.LevelUpInfo with before and after values and rewards, and sets
 * isLevelup. CheckAndShowPopup then shows the popup when that flag is set. Closing goes from
 * LevelUpPopup to OnClickPopupClose and then ClosePopup, which hides the popup and runs
 * follow-ups: map unlock, content-open popups, a tutorial step and, at level 11, a review popup.
 * Start finds the GameManager and resets the flags through Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using renrira;
using System;

public class GamePopupManager : MonoBehaviour
{
    /// <summary>
    /// The integer values of this enum are what UI buttons pass to OnClickPopupButton and
    /// OnClickPopupClose.
    /// </summary>
    public enum POPUP_TYPE
    {
        levelup,
        quest,
        open
    }

    [HideInInspector]
    public GameManager gm;

    public GameObject canvasPopup;
    public GameObject completePopup;
    public LevelUpPopup levelUpPopup;
    public Animator completePopupAnim;

    MissionInfo stageMission;

    /// <summary>
    /// Set by SetLevelUpInfo and cleared when the level-up popup closes. It is the only flag
    /// ShowPopup checks.
    /// </summary>
    bool isLevelup;
    public bool isMainQuest;
    bool isStageQuest;
    public bool isSecret;
    public bool isFishBookQuest;

    public bool isDailyQuest;
    bool isMapClear;
    bool isPlayEffectAnim;

    bool isOpen;

    float animTime;

    public AudioClip levelUpClip01;
    public AudioClip levelUpClip02;

    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        animTime = 1;

        Init();
    }
    public void Init()
    {
        isLevelup = false;
        isMainQuest = false;
        isStageQuest = false;
        isSecret = false;
        isFishBookQuest = false;
        isDailyQuest = false;
        isOpen = false;
    }

    /// <summary>
    /// Every stat and reward key is optional and parsed with Int32.Parse from its string form.
    /// Param.LEVEL is read without a check at the end.
    /// </summary>
    public void SetLevelUpInfo(LitJson.JsonData data)
    {
        LevelUpPopup.LevelUpInfo levelUpInfo = new LevelUpPopup.LevelUpInfo();

        // The before values must be read before the assignments below change UserInfo. The after
        // values are read back through UserInfo's ATK, STR and DEX properties, not taken from the
        // parsed numbers.
        levelUpInfo.statusAttackBefore = UserInfo.Instance().ATK;
        levelUpInfo.statusPowerBefore = UserInfo.Instance().STR;
        levelUpInfo.statusDexBefore = UserInfo.Instance().DEX;
        levelUpInfo.statusHookBefore = UserInfo.Instance().maxHook;

        levelUpInfo.fishingPowerBefore = UserInfo.Instance().getFishingGrade();

        if (data.Keys.Contains(Param.ATK))
        {
            int ATK = System.Int32.Parse(data[Param.ATK].ToString());
            UserInfo.Instance().atk = ATK;
            levelUpInfo.statusAttackAfter = UserInfo.Instance().ATK;
        }

        if (data.Keys.Contains(Param.STR))
        {
            int STR = System.Int32.Parse(data[Param.STR].ToString());
            UserInfo.Instance().str = STR;
            levelUpInfo.statusPowerAfter = UserInfo.Instance().STR;
        }

        if (data.Keys.Contains(Param.DEX))
        {
            int DEX = System.Int32.Parse(data[Param.DEX].ToString());
            UserInfo.Instance().dex = DEX;
            levelUpInfo.statusDexAfter = UserInfo.Instance().DEX;
        }

        if (data.Keys.Contains(Param.MAX_HOOK))
        {
            // MAX_HOOK only feeds the popup and does not update UserInfo.maxHook. Without it,
            // after equals before and no hook increase is shown.
            levelUpInfo.statusHookAfter = System.Int32.Parse(data[Param.MAX_HOOK].ToString());
        }
        else
        {
            levelUpInfo.statusHookAfter = UserInfo.Instance().maxHook;
        }


        // Computed after the stat writes. Example: grade 120 before and 135 after give 15.
        levelUpInfo.upFishingPower = UserInfo.Instance().getFishingGrade() - levelUpInfo.fishingPowerBefore;

        // 보상
        if (data.Keys.Contains(Param.UP_COIN))
        {
            // Each reward that is present is added to its UserInfo balance and recorded for
            // display. A missing key records 0.
            levelUpInfo.getCoin = System.Int32.Parse(data[Param.UP_COIN].ToString());
            UserInfo.Instance().coin += levelUpInfo.getCoin;
        }
        else
        {
            levelUpInfo.getCoin = 0;
        }

        if (data.Keys.Contains(Param.UP_CASH))
        {
            levelUpInfo.getCash = System.Int32.Parse(data[Param.UP_CASH].ToString());
            UserInfo.Instance().cash += levelUpInfo.getCash;

        }
        else
        {
            levelUpInfo.getCash = 0;
        }

        if (data.Keys.Contains(Param.UP_HOOK))
        {
            levelUpInfo.getHook = System.Int32.Parse(data[Param.UP_HOOK].ToString());
            UserInfo.Instance().hook += levelUpInfo.getHook;
        }
        else
        {
            levelUpInfo.getHook = 0;
        }

        if (data.Keys.Contains(Param.UP_EMERALD))
        {
            levelUpInfo.getEmerald = System.Int32.Parse(data[Param.UP_EMERALD].ToString());
            UserInfo.Instance().emerald += levelUpInfo.getEmerald;

        }
        else
        {
            levelUpInfo.getEmerald = 0;
        }

        if (data.Keys.Contains(Param.SKILL_POINT))
        {
            // Skill points are only recorded; no UserInfo balance changes here.
            levelUpInfo.getSkillPoint = System.Int32.Parse(data[Param.SKILL_POINT].ToString());
        }
        else
        {
            levelUpInfo.getSkillPoint = 0;
        }

        // setData must run before the popup is shown, because ShowFIshingPotential reads the info
        // it stores.
        levelUpPopup.setData(levelUpInfo, this);
        isLevelup = true;

        AchieveManager.Instance.SetAchieveLevel(Int32.Parse(data[Param.LEVEL].ToString()));
        AchieveManager.Instance.SetAchieveFishingPower(UserInfo.Instance().getFishingGrade());
    }

    public void SetSecretOpen()
    {
        isSecret = true;
    }

    public void CheckAndShowPopup()
    {
        StartCoroutine("ShowPopup");
    }

    IEnumerator ShowPopup()
    {
        // Only the level-up popup is shown. Otherwise completePopup is hidden and the effect flag
        // is cleared.
        if (isLevelup)
        {
            canvasPopup.SetActive(true);
            completePopup.SetActive(true);
            levelUpPopup.gameObject.SetActive(true);

            levelUpPopup.ShowFIshingPotential();
            if(SoundManager.ins)
            {
                SoundManager.ins.PlayEfx(levelUpClip01);
            }
        }
        else
        {
            completePopup.SetActive(false);
            isPlayEffectAnim = false;
        }

        yield return null;
    }

    /// <summary>
    /// isClose is accepted, but the switch handles a button press and a close the same way.
    /// </summary>
    void ClosePopup(POPUP_TYPE popupType, bool isClose = false)
    {
        switch (popupType)
        {
            case POPUP_TYPE.levelup:
                isLevelup = false;
                levelUpPopup.gameObject.SetActive(false);
                completePopup.SetActive(false);

                // Once the level-up popup is hidden, the map unlock check runs first, then the
                // content-open popup, then the tutorial step.
                gm.CheckUnlockMapStage();

                gm.ContentsOpenPopup();

                if (Statics.IsTutorial())
                {
                    // During the level-up-fishing or equip-rod tutorial steps, the top bar and
                    // slot become visible again and the rod tutorial moves to its next step.
                    if (gm.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.LEVELUP_FISHING
                       || gm.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD)
                    {
                        gm.ui.cg_topbar.alpha = 1;
                        gm.ui.cg_mySlot.alpha = 1;
                        gm.tutorialManager.SetEquipRodTutorialNextStep();
                    }
                }

                // Shown only when the level is exactly 11 and the stored REVIEW preference is 0,
                // which is also its value when unset. The prefab comes from an asset bundle and is
                // placed under the popup canvas group at scale 1 and position zero.
                if (UserInfo.Instance().level == 11
                    && PlayerPrefs.GetInt(preferenceInfo.REVIEW, 0) == 0)
                {
                    GameObject popup_review = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.REVIEW_POPUP));
                    ReviewPopup review_popup = popup_review.GetComponent<ReviewPopup>();
                    review_popup.transform.parent = gm.ui.cg_popup.transform;
                    review_popup.transform.localScale = Vector3.one;
                    review_popup.transform.localPosition = Vector3.zero;
                    review_popup.gameObject.SetActive(true);
                }

                break;
            case POPUP_TYPE.quest:
                // Clears the main quest first, and the stage quest only when no main quest is set,
                // so one quest clears per close. CheckAndShowPopup then runs again.
                if (isMainQuest)
                {
                    isMainQuest = false;
                }
                else if (isStageQuest)
                {
                    isStageQuest = false;
                }
                CheckAndShowPopup();
                break;
            case POPUP_TYPE.open:
                isOpen = false;
                completePopup.SetActive(false);
                isPlayEffectAnim = false;
                break;


        }
    }

    public void OnClickPopupButton(int popupType)
    {
        ClosePopup((POPUP_TYPE)popupType, false);
    }

    public void OnClickPopupClose(int popupType)
    {
        ClosePopup((POPUP_TYPE)popupType, true);
    }
}
