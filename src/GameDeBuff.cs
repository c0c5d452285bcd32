/*
 * A debuff handler in the same shape as GameBuff, except that types 0 and 1 act on the game at
 * once instead of showing a timed icon. Type 0 lowers poManager's target line length by 5% of
 * lineLength and, on its first use, starts poManager's IEnum_DebuffLine coroutine. Type 1 restores
 * fish HP. Types 2 and up show the icon in tr_gridBuff and count down deBuffTime in
 * IEnumDeBuffCount. Type 4 stops early once fish HP falls under 30% and asks fBAGameManager for
 * the next fish debuff. SetDeBuffType must run first, because it sets poManager and the duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameDeBuff : MonoBehaviour
{
    public enum DEBUFF_TYPE_C
    {
        FLEE_UP,
        DEF_UP,
        HP_UP,
        DMG_DOWN,
        CRI_DMG_DOWN
    }

    public Text txt_deBuff;

    public Animator anim_bg;
    public Animator anim_ef;

    public Image img_timer;

    [HideInInspector]
    public int TYPE;

    float deBuffTime;
    float t;

    [HideInInspector]
    public bool isDeBuff;

    PoGameManager poManager;

    public void SetDeBuffType(int type, PoGameManager poManager, bool isFBA = false)
    {
        this.TYPE = type;
        this.poManager = poManager;
        // Types without a duration keep 0. If one reaches the timed branch, the countdown loop is
        // skipped and the icon goes straight to its end animation.
        deBuffTime = 0;

        if (isFBA)
        {
            SetFBADeBuffType(type);
        }
        else
        {
            switch (type)
            {
                case 0: // 도망가는 양이 늘어난다.
                    txt_deBuff.text = Localization.Instance.Get("common_flee_up");
                    break;
                case 1: // 줄낚시.
                    txt_deBuff.text = Localization.Instance.Get("debuff_hp_recovery");
                    break;

                default:
                    break;
            }

        }
        this.gameObject.SetActive(false);

    }

    public void SetFBADeBuffType(int type)
    {
        this.TYPE = type;
        // Only types 4, 5 and 6 set a duration: 5, 10 and 5 seconds.
        deBuffTime = 0;
        switch (type)
        {
            case 0: // 도망가는 양이 늘어난다.
                txt_deBuff.text = Localization.Instance.Get("common_flee_up");
                break;
            case 1: // 줄낚시.
                txt_deBuff.text = Localization.Instance.Get("debuff_hp_recovery");
                break;
            case 2: // 전체 광역 물고기에게 물속에서 들어가는 시간이 짧아집니다.
                txt_deBuff.text = Localization.Instance.Get("debuff_target_change_time_decrease");
                break;
            case 3: // 전체 광역 줄낚시
                txt_deBuff.text = Localization.Instance.Get("debuff_all_hp_recovery");
                break;
            case 4: // 물고기의 체력이 30% 이하일 시 광역물고기로 변경
                txt_deBuff.text = Localization.Instance.Get("debuff_hp_30_low_target_change");
                deBuffTime = 5;
                break;
            case 5: // 2배 버프 무시
                txt_deBuff.text = Localization.Instance.Get("common_double_target_imune");
                deBuffTime = 10f;
                break;
            case 6:
                txt_deBuff.text = Localization.Instance.Get("debuff_jump_attack_defense");
                deBuffTime = 5f;
                break;
            default:
                break;
        }
        this.gameObject.SetActive(false);
    }

    public void SetDeBuff(int type)
    {
        this.TYPE = type;
        t = 0;

        // Example: with lineLength 200, 5% is 10, so every application lowers targetLineLength by
        // 10.
        if (TYPE == 0)
        {
            // When fleeing is already active, only the target moves and no second IEnum_DebuffLine
            // is started.
            if (poManager.isFlee)
            {
                poManager.targetLineLength -= (int)(poManager.lineLength * 0.05f);
                poManager.targetValue = poManager.targetLineLength;
            }
            else
            {
                // On the first application, the length before the debuff is stored in startValue
                // before it is lowered, and then poManager's coroutine is started by name.
                poManager.isFlee = true;
                poManager.startValue = poManager.targetLineLength;
                poManager.targetLineLength -= (int)(poManager.lineLength * 0.05f);
                poManager.targetValue = poManager.targetLineLength;
                print("poManager.startValue : " + poManager.startValue + ", targetLineLength : " + (int)(poManager.lineLength * 0.05f)
                    + ", targetValue : " + poManager.targetLineLength);
                poManager.StartCoroutine("IEnum_DebuffLine");
            }
        }
        else if (TYPE == 1)
        {
            if (Statics.IsTutorial())
            {
                if (poManager.m.fish.hp > poManager.m.fish.hpInit)
                    poManager.m.fish.hp += 10;
            }
            else
            {
                // Outside the tutorial, heals 10% of hpInit and caps the result at hpInit.
                // Example: hpInit 500 and hp 460 give 510, which is clamped to 500.
                poManager.m.fish.hp += poManager.m.fish.hpInit * 0.1f;
                if (poManager.m.fish.hp > poManager.m.fish.hpInit)
                    poManager.m.fish.hp = poManager.m.fish.hpInit;
            }
        }
        else
        {
            // Timed debuffs use the same icon flow as GameBuff: a repeat while one is active only
            // resets t and replays the animations.
            this.transform.parent = poManager.tr_gridBuff;
            this.transform.localScale = Vector2.one;

            if (!isDeBuff)
            {
                img_timer.fillAmount = 1;
                this.gameObject.SetActive(true);
                anim_bg.gameObject.SetActive(true);
                anim_ef.Play("empty");
                Invoke("PlayEffectAnim", 0.15f);
                isDeBuff = true;
                StartCoroutine("IEnumDeBuffCount");
            }
            else
            {
                anim_bg.Play("ani_Buff_BG", 0, 0f);
                Invoke("PlayEffectAnim", 0.15f);
            }

            poManager.m.PlaySound(poManager.m.sound.debuff);

        }

    }

    public void CheckTime()
    {
    }

    IEnumerator IEnumDeBuffCount()
    {
        while (t < deBuffTime)
        {
            t += Time.deltaTime;
            img_timer.fillAmount = 1 - t / deBuffTime;

            // Example: with hpInit 1000, HP under 300 calls SetNextFishDebuff once, and the loop
            // then breaks into the end animation.
            if (TYPE == 4 && poManager.m.fish.hp < poManager.m.fish.hpInit * 0.3f)
            {
                poManager.m.fBAGameManager.SetNextFishDebuff();
                break;
            }

            yield return null;
        }


        anim_bg.Play("ani_Buff_BG_end");
        yield return new WaitForSeconds(0.5f);
        // The icon leaves the grid and is hidden. isDeBuff is cleared so the next timed debuff
        // starts a new coroutine.
        this.transform.parent = poManager.tr_gridBuff.parent;
        isDeBuff = false;
        anim_bg.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void Init()
    {
        isDeBuff = false;
        this.gameObject.SetActive(false);
    }

    public void PlayEffectAnim()
    {
        anim_ef.Play("DeBuff_effect", 0, 0);
    }

}
