/*
 * Holds one special skill granted by a rod option: smite, lightning or tornado. It derives the
 * skill type and cooldown, applies master-item bonuses, computes damage from the player's stats
 * and runs the on-screen countdown. SetSpecialBuff must run first, because SetMasterOption tests
 * the type and subtracts from its cooldown, and the damage methods read the stored option and game
 * manager. StartCooldown starts the Timer coroutine by name, which clears isReady until the time
 * has elapsed; Init stops it and marks the skill ready again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialBuff : MonoBehaviour {

    public GameObject go_specialBuff;
    public RectTransform rect_dummy;
    public Image img_icon;
    public Image img_coolIcon;
    public Text txt_timer;

    public enum SPECIAL_TYPE {
        LIGHTNING = 0,
        TORNADO,
        SMITE
    }
    public SPECIAL_TYPE type;
    [HideInInspector] public float cooldown;

    float lightningDmg;
    float smiteMissDmg;
    float smitePerfectDmg;

    public bool isReady;

    renrira.GameManager gm;
    ItemInfo rod;
    ItemOption option;

    [HideInInspector] public float smiteGetPercent;

    [HideInInspector] public bool isElectricShock;
    [HideInInspector] public float electricShockTime;

    [HideInInspector] public float tornadoAddDmgPercent;

    public void SetSpecialBuff(ItemOption option, ItemInfo rod, renrira.GameManager gm) {

        this.option = option;
        this.rod = rod;
        this.gm = gm;

        isElectricShock = false;
        electricShockTime = 0;

        // 스마이트
        if (400 < option.wOptionID &&  option.wOptionID <= 405) {
            // Option IDs 401 to 405 land here, 411 to 415 select lightning and 421 to 425 select
            // tornado; any other ID keeps the previous type and cooldown. For example, rarity 3
            // and tier 2 give 30 - 2 * (1 + 2.2 * 1) = 23.6 seconds.
            type = SPECIAL_TYPE.SMITE;
            //쿨타임 30 - (아이템 등급 - 1)*(1+아이템 티어*2.2)
            cooldown = 30f - (rod.item.rarity - 1) * (1 + 2.2f * (rod.item.itemTier - 1));

            // 라이트닝
        } else if (410 < option.wOptionID && option.wOptionID <= 415) {
            // The same grade gives 30 - 2 * 1.2 = 27.6 seconds here; the 5-second shock time can
            // be replaced by a master option.
            type = SPECIAL_TYPE.LIGHTNING;
            //쿨타임 30 - (아이템 등급 - 1)*(1+아이템 티어*0.2)            
            cooldown = 30f - (rod.item.rarity - 1) * (1 + 0.2f * (rod.item.itemTier - 1));
            electricShockTime = 5f;

            // 토네이도
        } else if (420 < option.wOptionID && option.wOptionID <= 425) {
            type = SPECIAL_TYPE.TORNADO;
            //쿨타임 30 - (아이템 등급 - 1)*(1+아이템 티어*0.2)
            cooldown = 30f - (rod.item.rarity - 1) * (1 + 0.2f * (rod.item.itemTier - 1));
        }

        if (UserInfo.Instance().nickName.Equals("Tester001")) {
            cooldown = 1;
        }
        img_icon.sprite = gm.buffDebuffIcon.GetSpecialIcon((int)type);
        img_icon.color = Color.white;
        // The label shows the cooldown truncated to whole seconds, so 23.6 shows as 23.
        txt_timer.text = ((int)cooldown).ToString();
        isReady = true;
        txt_timer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must be called after SetSpecialBuff. Each ID range excludes both of its ends, and each range
    /// only affects its matching skill, except 561 to 565, which cuts any cooldown. Reductions add
    /// up, so two 2-second cuts take 23.6 down to 19.6.
    /// </summary>
    public void SetMasterOption(ItemInfo master) {
        for (int i = 0; i < master.item.optionInfoUnique.Count; i++) {
            print("master option - " + master.item.optionInfoUnique[i].wOptionID);
            if (500 < master.item.optionInfoUnique[i].wOptionID
            && master.item.optionInfoUnique[i].wOptionID < 506) {
                // 스마이트 획득 확률
                if (type == SPECIAL_TYPE.SMITE) {
                    smiteGetPercent = master.item.optionInfoUnique[i].fOptionBaseValue;
                }
            } else if (510 < master.item.optionInfoUnique[i].wOptionID
            && master.item.optionInfoUnique[i].wOptionID < 516) {
                // 라이트닝 대사시간
                if (type == SPECIAL_TYPE.LIGHTNING) {
                    electricShockTime = master.item.optionInfoUnique[i].fOptionBaseValue;
                }
            } else if (520 < master.item.optionInfoUnique[i].wOptionID
            && master.item.optionInfoUnique[i].wOptionID < 526) {
                // 토네이도 추가 대미지 %
                if (type == SPECIAL_TYPE.TORNADO) {
                    // The base value is a percent, so 15 becomes 0.15, which later adds 15 percent
                    // to tornado damage.
                    tornadoAddDmgPercent = master.item.optionInfoUnique[i].fOptionBaseValue * 0.01f;
                }
            } else if (530 < master.item.optionInfoUnique[i].wOptionID
            && master.item.optionInfoUnique[i].wOptionID < 536) {
                // 스마이트 쿨타임
                if (type == SPECIAL_TYPE.SMITE) {
                    cooldown -= master.item.optionInfoUnique[i].fOptionBaseValue;
                }
            } else if (540 < master.item.optionInfoUnique[i].wOptionID
            && master.item.optionInfoUnique[i].wOptionID < 546) {
                // 라이트닝 쿨타임
                if (type == SPECIAL_TYPE.LIGHTNING) {
                    cooldown -= master.item.optionInfoUnique[i].fOptionBaseValue;
                }
            } else if (550 < master.item.optionInfoUnique[i].wOptionID
            && master.item.optionInfoUnique[i].wOptionID < 556) {
                // 토네이도 쿨타임
                if (type == SPECIAL_TYPE.TORNADO) {
                    cooldown -= master.item.optionInfoUnique[i].fOptionBaseValue;
                }
            } else if (560 < master.item.optionInfoUnique[i].wOptionID
            && master.item.optionInfoUnique[i].wOptionID < 566) {
                // 모든 특수기술 쿨타임
                cooldown -= master.item.optionInfoUnique[i].fOptionBaseValue;
            }
        }
    }

    public void Init() {

        // Stopping by name works because StartCooldown starts Timer by the same string.
        StopCoroutine("Timer");
        isReady = true;
        img_icon.color = Color.white;
        txt_timer.gameObject.SetActive(false);
    }

    /// <summary>
    /// The option base is multiplied by 0.3 on success or 0.2 on failure, each plus 0.2 in battle
    /// mode, then by strength squared over fishStr, and rangeDmg is added. For example, outside
    /// battle with base 10, strength 5 and fishStr 50, success gives 1.5 plus rangeDmg.
    /// </summary>
    public float GetSmiteDmg(bool isSuccess, float fishStr, float rangeDmg) {
        float dmg;
        float weaponCraft = 0.0f;
        if (gm.isBattleMode) {
            weaponCraft = 0.2f;
        }

        float userStr = UserInfo.Instance().getStr();
        // Only an exact 0 is replaced here, whereas the other damage methods replace any value
        // that truncates to 0.
        if (userStr == 0) {
            userStr = 1;
        }
        if (isSuccess) {
            dmg = option.fOptionBaseValue * (0.3f + weaponCraft)
                * ((userStr * userStr) / fishStr) + rangeDmg;
        } else {
            dmg = option.fOptionBaseValue * (0.2f + weaponCraft)
                * ((userStr * userStr) / fishStr) + rangeDmg;
        }
        print("GetSmiteDmg - option.fOptionBaseValue : " + option.fOptionBaseValue
            + ", str : " + userStr + ", dmg :" + dmg);
        return dmg;
    }

    public float GetLightningDmg() {
        float dmg;

        float userDex = UserInfo.Instance().getDex();
        // Any dexterity that truncates to 0, such as 0.5, counts as 1; a base of 2 with dexterity
        // 10 gives 20.
        if ((int)userDex == 0) {
            userDex = 1;
        }

        dmg = option.fOptionBaseValue * userDex;
        print("GetLightningDmg - option.fOptionBaseValue : " + option.fOptionBaseValue + ", dex : " 
            + userDex + ", dmg :" + dmg);
        return dmg;
    }

    public float GetTorandoDmg() {
        float dmg;

        float userStr = UserInfo.Instance().getStr();
        if ((int)userStr == 0) {
            userStr = 1;
        }

        float userDex = UserInfo.Instance().getDex();
        if ((int)userDex == 0) {
            userDex = 1;
        }

        // For example, strength 5, dexterity 5 and base 2 give 20, which becomes 23 with
        // tornadoAddDmgPercent at 0.15.
        dmg = (userStr + userDex) * option.fOptionBaseValue;
        if (tornadoAddDmgPercent > 0) {
            dmg += dmg * tornadoAddDmgPercent;
        }
        return dmg;
    }

    // 쿨타임 시작 (isFail : 낚시 실패 유무)
    public void StartCooldown(bool isFail = false) {
        float time = cooldown;
        if (isFail) {
            time *= 0.5f;
        }
        // A failed attempt halves the wait, so 23.6 seconds becomes 11.8.
        StartCoroutine("Timer", time);
    }

    IEnumerator Timer(float time) {
        print("SpecialBuff Timer Start");
        float t = 0;

        float targetTime = 0.0f;
        isReady = false;

        img_icon.color = Color.gray;
        txt_timer.gameObject.SetActive(true);
        // A time of 0 or less skips the loop and makes the skill ready again in the same frame;
        // otherwise the label truncates the remaining time, so 11.3 shows 11.
        while (t < time) {
            t += Time.deltaTime;

            txt_timer.text = ((int)(time - t)).ToString();

            yield return null;
        }
        isReady = true;
        img_icon.color = Color.white;
        txt_timer.gameObject.SetActive(false);
        print("SpecialBuff Timer End");
        yield return null;
    }
}
