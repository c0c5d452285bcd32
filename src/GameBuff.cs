/*
 * A buff indicator that is set up once with a type and a duration, kept hidden, then shown and
 * timed each time the buff fires. SetBuffType (or SetFBABuffType when isFBA is true) stores the
 * type, the owning PoGameManager and the duration, sets the label and hides the object. SetBuff
 * must come afterwards, because it parents the icon under poManager.tr_gridBuff. IEnumBuffCount
 * drains img_timer over buffTime, plays the end animation, moves the icon back to the grid's
 * parent and hides it. A repeat SetBuff while a buff is running only resets t and replays the
 * animations, so the running countdown starts over.
 */
using renrira;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class GameBuff : MonoBehaviour
{
    [HideInInspector]
    public enum BUFF_TYPE_A
    {
        CRI_UP,
        ATK_UP,
        CRI_DMG_UP,
        ADD_DMG_UP,
        TOTAL_DMG_UP
    }

    public Text txt_buff;

    public Animator anim_bg;
    public Animator anim_ef;

    public Image img_timer;

    [HideInInspector]
    public int TYPE;

    /// <summary>
    /// Seconds the buff stays visible. t counts the elapsed seconds and is reset to 0 by every
    /// SetBuff.
    /// </summary>
    float buffTime;
    float t;

    /// <summary>
    /// True from the first SetBuff until the countdown ends. It decides whether SetBuff starts a
    /// new coroutine or only restarts the one already running.
    /// </summary>
    [HideInInspector]
    public bool isBuff;

    PoGameManager poManager;

    public void SetBuffType(int type, PoGameManager poManager, bool isFBA = false)
    {
        this.TYPE = type;
        this.poManager = poManager;
        // Five seconds is the default, and type 5 and unknown types keep it, since only cases 0 to
        // 4 overwrite it.
        buffTime = 5;

        if (isFBA)
        {
            SetFBABuffType(type);
        }
        else
        {
            // The duration comes from the player's skill entry when there is one, but skill keys
            // do not follow type numbers: type 0 reads skill 3, type 1 skill 1, type 2 skill 2,
            // type 3 skill 4 and type 4 skill 5. Without the entry, type 0 lasts 3.5 s and the
            // others 4 s.
            switch (type)
            {
                case 0: // 치명타 증가
                    if (UserInfo.Instance().skillDic.ContainsKey(3))
                        buffTime = UserInfo.Instance().skillDic[3].skillTime;
                    else
                        buffTime = 3.5f;
                    txt_buff.text = Localization.Instance.Get("common_cri_up");
                    break;
                case 1: // 공격력 증가
                    if (UserInfo.Instance().skillDic.ContainsKey(1))
                        buffTime = UserInfo.Instance().skillDic[1].skillTime;
                    else
                        buffTime = 4;
                    txt_buff.text = Localization.Instance.Get("common_atk_up");
                    break;
                case 2: // 치명타 데미지 증가
                    if (UserInfo.Instance().skillDic.ContainsKey(2))
                        buffTime = UserInfo.Instance().skillDic[2].skillTime;
                    else
                        buffTime = 4;
                    txt_buff.text = Localization.Instance.Get("common_cri_dmg_up");
                    break;
                case 3: // 추가데미지
                    if (UserInfo.Instance().skillDic.ContainsKey(4))
                        buffTime = UserInfo.Instance().skillDic[4].skillTime;
                    else
                        buffTime = 4;
                    txt_buff.text = Localization.Instance.Get("common_add_dmg_up");
                    break;
                case 4: // 총 데미지
                    if (UserInfo.Instance().skillDic.ContainsKey(5))
                        buffTime = UserInfo.Instance().skillDic[5].skillTime;
                    else
                        buffTime = 4;
                    txt_buff.text = Localization.Instance.Get("common_total_dmg_up");
                    break;
                case 5: // 생선 200마리 처치
                    // The localized text takes a format placeholder, which is filled with 200.
                    txt_buff.text = string.Format(Localization.Instance.Get("skill_description_4"), 200);
                    break;
                default:
                    break;
            }
        }

        // The icon stays hidden until SetBuff shows it.
        this.gameObject.SetActive(false);

    }

    /// <summary>
    /// In this mode every type lasts a fixed 5 seconds, and types 5 to 7 are only labelled here.
    /// Type 7 uses a literal string instead of a localization key.
    /// </summary>
    public void SetFBABuffType(int type)
    {
        this.TYPE = type;
        buffTime = 5;
        switch (type)
        {
            case 0: // 치명타 증가
                txt_buff.text = Localization.Instance.Get("common_cri_up");
                break;
            case 1: // 공격력 증가
                txt_buff.text = Localization.Instance.Get("common_atk_up");
                break;
            case 2: // 치명타 데미지 증가
                txt_buff.text = Localization.Instance.Get("common_cri_dmg_up");
                break;
            case 3: // 추가데미지
                txt_buff.text = Localization.Instance.Get("common_add_dmg_up");
                break;
            case 4: // 총 데미지
                txt_buff.text = Localization.Instance.Get("common_total_dmg_up");
                break;
            case 5: // 양동이 효과(2배)
                txt_buff.text = Localization.Instance.Get("common_double_target");

                break;
            case 6: // 낚싯대 효과[v](3배)
                txt_buff.text = Localization.Instance.Get("common_all_target");
                break;
            case 7: // 스플래쉬 효과
                txt_buff.text = "스플래쉬 공격";
                break;
            default:
                break;
        }
        this.gameObject.SetActive(false);
    }

    public void SetBuff(int type)
    {
        // Zeroing t is what restarts a running countdown, so a repeated buff gets its full
        // buffTime again.
        this.TYPE = type;
        t = 0;

        // Needs SetBuffType to have run first so that poManager is set.
        this.transform.parent = poManager.tr_gridBuff;
        this.transform.localScale = Vector2.one;

        if (!isBuff)
        {
            img_timer.fillAmount = 1;
            this.gameObject.SetActive(true);
            anim_bg.gameObject.SetActive(true);
            // Puts the effect animator into its empty state; PlayEffectAnim then starts the effect
            // 0.15 s later through Invoke.
            anim_ef.Play("empty");
            Invoke("PlayEffectAnim", 0.15f);
            isBuff = true;
            // Started by its name string so that Init can stop it with
            // StopCoroutine("IEnumBuffCount").
            StartCoroutine("IEnumBuffCount");


        }
        else
        {
            // The buff is already running, so only the background animation restarts from time 0
            // and no second coroutine is started.
            anim_bg.Play("ani_Buff_BG", 0, 0f);
            Invoke("PlayEffectAnim", 0.15f);
        }

        poManager.m.PlaySound(poManager.m.sound.buff);
    }

    IEnumerator IEnumBuffCount()
    {
        while (t < buffTime)
        {
            t += Time.deltaTime;
            // Example: buffTime 4 and t 1 give fillAmount 0.75.
            img_timer.fillAmount = 1 - t / buffTime;

            yield return null;
        }

        // After the end animation and a 0.5 s wait, the icon leaves the grid and is hidden. isBuff
        // is cleared so the next SetBuff starts a fresh coroutine.
        anim_bg.Play("ani_Buff_BG_end");
        yield return new WaitForSeconds(0.5f);
        this.transform.parent = poManager.tr_gridBuff.parent;
        isBuff = false;
        anim_bg.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the countdown and hides the icon at once, with no end animation and no reparenting.
    /// </summary>
    public void Init()
    {
        isBuff = false;
        StopCoroutine("IEnumBuffCount");
        this.gameObject.SetActive(false);
    }

    public void PlayEffectAnim()
    {
        anim_ef.Play("Buff_effect", 0, 0);
    }
}
