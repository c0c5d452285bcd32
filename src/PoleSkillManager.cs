/*
 * Applies the special options of the equipped fishing rod during a fight. SetPoleOption clears all
 * state, keeps the rod's option list, and turns each option ID into a flag or a fixed value that
 * other code reads. The per-event hooks scan that same list, roll chances or check conditions, and
 * set public values or flags. LeanTween delayed calls clear those values again after the option's
 * duration. Each proc also shows an icon through the PoGameManager's effect slots. Option IDs come
 * in families of three, such as 210, 220 and 230 for the attack bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PoleSkillManager : MonoBehaviour
{
    /// <summary>
    /// Attack bonus from an attack option while it is active; OnAttack returns it, and it goes back
    /// to 0 when the duration ends.
    /// </summary>
    public int atkUpValue = 0;
    /// <summary>
    /// Shared by OnJump and OnFlee: while it is true, neither can start another disruption, and the
    /// delayed call that ends a disruption clears it.
    /// </summary>
    public bool isMess = false;
    /// <summary>
    /// This flag and the two below block their hook after one success, and only InitValue clears
    /// them, so each of those procs happens at most once per SetPoleOption.
    /// </summary>
    public bool isHpUpCancel = false;
    public bool isDiveCancel = false;
    public bool isFleeCancel = false;
    public float reelSpinPercent = 0; // 0~1
    public float criticalPercent = 0;
    public float criticalDmgPercent = 0;
    public float tugUpPercent = 0;
    /// <summary>
    /// Set when the low-HP attack option fires and cleared only by InitValue, so that option fires
    /// at most once per SetPoleOption.
    /// </summary>
    public bool isHpAttakUp = false;
    /// <summary>
    /// Attack bonus from the low-HP option, set back to 0 after its duration while isHpAttakUp
    /// stays set.
    /// </summary>
    public int atkUpValue2 = 0;
    private renrira.GameManager manager;
    private PoGameManager poManager;
    /// <summary>
    /// Holds the option list taken from the equipped rod in SetPoleOption, and every hook scans it
    /// in order. With an empty list, only the OnFishing timers change.
    /// </summary>
    List<ItemOption> poleSkill = new List<ItemOption>();
    /// <summary>
    /// Guards OnAttack, so a running attack bonus is returned as it is instead of being rolled
    /// again.
    /// </summary>
    private bool isAttackUp = false;

    [HideInInspector]
    public bool isPoleOptionAttack = false;
    [HideInInspector]
    public bool isPoleOptionFishJump = false;
    [HideInInspector]
    public bool isPoleOptionFishHpUp = false;
    [HideInInspector]
    public bool isPoleOptionFishDive = false;
    [HideInInspector]
    public bool isPoleOptionLine = false;
    [HideInInspector]
    public bool isPoleOptionHpAttak = false;
    [HideInInspector]
    public bool isPoleOptionFishing = false;

    [HideInInspector]
    public bool isPoleOptionTournamentAtk = false;
    [HideInInspector]
    public bool isPoleOptionTournamentCri = false;
    [HideInInspector]
    public bool isPoleOptionTournamentTug = false;

    [HideInInspector]
    public bool isPoleOptionBattleCriDmg = false;
    [HideInInspector]
    public bool isPoleOptionBattleCri = false;
    [HideInInspector]
    public bool isPoleOptionBattleAtk = false;

    [HideInInspector]
    public bool isPoleOptionSecretTug = false;
    [HideInInspector]
    public bool isPoleOptionSecretCri = false;
    [HideInInspector]
    public bool isPoleOptionSecretCriDmg = false;

    /// <summary>
    /// Fixed values copied from the base value of option IDs 201 to 209 in SetPoleOption, each
    /// paired with its flag above; they stay 0 when the rod lacks that option.
    /// </summary>
    public float tournamentAtkPercent = 0f;
    public float tournamentCriPercent = 0f;
    public float tournamentTugPercent = 0f;

    public float battleCriDmgPercent = 0f;
    public float battleCriPercent = 0f;
    public int battleAtkValue = 0;

    public float secretTugPercent = 0f;
    public float secretCriPercent = 0f;
    public float secretCriDmgPercent = 0f;

    /// <summary>
    /// Seconds collected by OnFishing for each timed family. A family triggers when its timer
    /// passes the option's wOptionConditionValue1. The timer is zeroed both on trigger and when the
    /// effect ends, so the next trigger waits that many seconds after the effect expires.
    /// </summary>
    private float t_reelSpinUp = 0;
    private float t_critcalUp = 0;
    private float t_critcalDmgUp = 0;
    private float t_tugUp = 0;
    /// <summary>
    /// True while the matching timed effect runs; it keeps that family from triggering again until
    /// the delayed call clears it.
    /// </summary>
    public bool isReelSpinUp = false;
    public bool isCritcalUp = false;
    public bool isCritcalDmgUp = false;
    public bool isTugUp = false;

    /// <summary>
    /// Indexed directly: 0 for attack bonuses, 1 for jump and flee disruptions, 2 for HP recovery
    /// and 3 for dive, so the list needs at least four entries.
    /// </summary>
    public List<Sprite> skillIcons;
    /// <summary>
    /// Both components must sit on this same GameObject, because the hooks use manager and
    /// poManager without null checks.
    /// </summary>
    void Awake()
    {
        manager = GetComponent<renrira.GameManager>();
        poManager = GetComponent<PoGameManager>();
    }

    public void Init()
    {
        this.StartCoroutine("IEnum_update");
    }

    /// <summary>
    /// The timers add Time.deltaTime on each call, so they count seconds only when this runs once
    /// per frame.
    /// </summary>
    public void OnFishing()
    {
        t_reelSpinUp += Time.deltaTime;
        t_critcalUp += Time.deltaTime;
        t_critcalDmgUp += Time.deltaTime;
        t_tugUp += Time.deltaTime;

        // All options of one family share a timer and a flag. With two options of the same family,
        // the first in list order whose threshold the timer has passed wins that round.
        for (int i = 0; i < poleSkill.Count; i++)
        {
            if (!isReelSpinUp && (poleSkill[i].wOptionID == 215 || poleSkill[i].wOptionID == 225 || poleSkill[i].wOptionID == 235))
            {
                if (t_reelSpinUp > poleSkill[i].wOptionConditionValue1)
                {
                    isReelSpinUp = true;
                    t_reelSpinUp = 0;
                    // Example: a base value of 20 gives 1 - 0.2 = 0.8.
                    reelSpinPercent = 1 - poleSkill[i].fOptionBaseValue * 0.01f;
                    // After wOptionConditionValue3 seconds, the callback clears the value, the
                    // flag and the timer, which restarts the wait from that moment.
                    LeanTween.delayedCall(poleSkill[i].wOptionConditionValue3, () =>
                    {
                        reelSpinPercent = 0f;
                        t_reelSpinUp = 0;
                        isReelSpinUp = false;
                    });
                }
            }
            else if (!isCritcalUp && (poleSkill[i].wOptionID == 216 || poleSkill[i].wOptionID == 226 || poleSkill[i].wOptionID == 236))
            {
                if (t_critcalUp > poleSkill[i].wOptionConditionValue1)
                {
                    isCritcalUp = true;
                    t_critcalUp = 0;
                    // Critical chance and critical damage take the base value as it is, without
                    // the percent scaling used for reel spin and tug.
                    criticalPercent = poleSkill[i].fOptionBaseValue;
                    LeanTween.delayedCall(poleSkill[i].wOptionConditionValue3, () =>
                    {
                        criticalPercent = 0f;
                        t_critcalUp = 0;
                        isCritcalUp = false;
                    });
                }
            }
            else if (!isCritcalDmgUp && (poleSkill[i].wOptionID == 217 || poleSkill[i].wOptionID == 227 || poleSkill[i].wOptionID == 237))
            {
                if (t_critcalDmgUp > poleSkill[i].wOptionConditionValue1)
                {
                    isCritcalDmgUp = true;
                    t_critcalDmgUp = 0;
                    criticalDmgPercent = poleSkill[i].fOptionBaseValue;
                    LeanTween.delayedCall(poleSkill[i].wOptionConditionValue3, () =>
                    {
                        criticalDmgPercent = 0f;
                        t_critcalDmgUp = 0;
                        isCritcalDmgUp = false;
                    });
                }
            }
            else if (!isTugUp && (poleSkill[i].wOptionID == 218 || poleSkill[i].wOptionID == 228 || poleSkill[i].wOptionID == 238))
            {
                if (t_tugUp > poleSkill[i].wOptionConditionValue1)
                {
                    isTugUp = true;
                    t_tugUp = 0;
                    // Example: a base value of 15 gives 1 + 0.15 = 1.15.
                    tugUpPercent = 1 + poleSkill[i].fOptionBaseValue * 0.01f;
                    LeanTween.delayedCall(poleSkill[i].wOptionConditionValue3, () =>
                    {
                        tugUpPercent = 0f;
                        t_tugUp = 0;
                        isTugUp = false;
                    });
                }
            }
        }
    }

    /// <summary>
    /// Returns the active bonus while one runs. Otherwise each attack option rolls at
    /// wOptionConditionValue2 percent, where 30 means a 30% chance, and the last successful roll in
    /// list order sets the bonus and the duration. Returns 0 when nothing fires.
    /// </summary>
    public int OnAttack()
    {
        if (isAttackUp)
        {
            return atkUpValue;
        }
        bool isAttackUping = false;
        float time = 0;
        int atk = 0;
        for (int i = 0; i < poleSkill.Count; i++)
        {
            if (poleSkill[i].wOptionID == 210 || poleSkill[i].wOptionID == 220 || poleSkill[i].wOptionID == 230)
            {
                if (Random.Range(0f, 1f) < poleSkill[i].wOptionConditionValue2 * 0.01f)
                {
                    isAttackUping = true;
                    time = poleSkill[i].wOptionConditionValue3;
                    atk = (int)poleSkill[i].fOptionBaseValue;
                }
            }
        }
        // Starts the bonus for the chosen duration and shows the attack icon; the delayed call
        // puts atkUpValue and isAttackUp back to idle.
        if (isAttackUping)
        {
            isAttackUp = true;
            atkUpValue = atk;
            AddIcon(skillIcons[0], time);
            LeanTween.delayedCall(time, () =>
            {
                atkUpValue = 0;
                isAttackUp = false;
            });
        }
        return atkUpValue;
    }

    /// <summary>
    /// Returns false while a disruption from here or from OnFlee is running. Each jump option rolls
    /// at wOptionConditionValue2 percent, and the last success sets the duration. On true, isMess
    /// holds for that time and then clears together with manager.isOnFishEvent.
    /// </summary>
    public bool OnJump()
    {
        if (isMess)
        {
            return false;
        }
        bool isJump = false;
        float time = 0;
        for (int i = 0; i < poleSkill.Count; i++)
        {
            if (poleSkill[i].wOptionID == 211 || poleSkill[i].wOptionID == 221 || poleSkill[i].wOptionID == 231)
            {
                if (Random.Range(0f, 1f) < poleSkill[i].wOptionConditionValue2 * 0.01f)
                {
                    isJump = true;
                    time = poleSkill[i].wOptionConditionValue3;
                }
            }
        }
        if (isJump)
        {
            isMess = true;
            AddIcon(skillIcons[1], time);
            LeanTween.delayedCall(time, () =>
            {
                isMess = false;
                manager.isOnFishEvent = false;
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rolls each HP-recovery option at wOptionConditionValue2 percent. On success it returns true,
    /// shows an icon for 2 seconds and clears manager.isOnFishEvent 2 seconds later. It also sets
    /// isHpUpCancel, so later calls return false until InitValue.
    /// </summary>
    public bool OnHpRecovered()
    {
        if (isHpUpCancel)
        {
            return false;
        }
        bool isUp = false;
        for (int i = 0; i < poleSkill.Count; i++)
        {
            if (poleSkill[i].wOptionID == 212 || poleSkill[i].wOptionID == 222 || poleSkill[i].wOptionID == 232)
            {
                if (Random.Range(0f, 1f) < poleSkill[i].wOptionConditionValue2 * 0.01f)
                {
                    isUp = true;
                }
            }
        }
        if (isUp)
        {
            isHpUpCancel = true;
            AddIcon(skillIcons[2], 2f, true);
            LeanTween.delayedCall(2f, () =>
            {
                manager.isOnFishEvent = false;
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Follows the same pattern as OnHpRecovered for the dive options 213, 223 and 233, guarded by
    /// isDiveCancel and using icon index 3.
    /// </summary>
    public bool OnDive()
    {
        if (isDiveCancel)
        {
            return false;
        }
        bool isUp = false;
        for (int i = 0; i < poleSkill.Count; i++)
        {
            if (poleSkill[i].wOptionID == 213 || poleSkill[i].wOptionID == 223 || poleSkill[i].wOptionID == 233)
            {
                if (Random.Range(0f, 1f) < poleSkill[i].wOptionConditionValue2 * 0.01f)
                {
                    isUp = true;
                }
            }
        }
        if (isUp)
        {
            isDiveCancel = true;
            AddIcon(skillIcons[3], 2f, true);
            LeanTween.delayedCall(2f, () =>
            {
                manager.isOnFishEvent = false;
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fires when the float has moved past a share of the fishing line length. Because of the
    /// break, only the first qualifying option in list order counts, and its wOptionConditionValue3
    /// gives the duration.
    /// </summary>
    public void OnFlee()
    {
        if (isFleeCancel)
        {
            return;
        }
        
        bool isDown = false;
        float time = 0;
        for (int i = 0; i < poleSkill.Count; i++)
        {
            if (poleSkill[i].wOptionID == 214 || poleSkill[i].wOptionID == 224 || poleSkill[i].wOptionID == 234)
            {
                // Example: with a line length of 100 and a wOptionConditionValue1 of 70, the
                // float's z position must be above 70.
                if (manager.fishing.fishFloat.position.z > UserInfo.Instance().getFishingLineLength() * (poleSkill[i].wOptionConditionValue1 * 0.01f))
                {
                    // 이미 배틀모드 물고기가 방해에 면역일 때 추가시도를 무시
                    if (manager.isBattleMode && manager.battleFishSkillManager.isImmunMess)
                    {
                        // Both battle-mode exits set isFleeCancel, so OnFlee does nothing more
                        // until InitValue, even though no disruption started.
                        isFleeCancel = true;
                        return;
                    }

                    // 배틀모드 물고기가 방해 시간 감소 추가 - 추가시도에 성공하면 이펙트는 붙지만 방해 없이 넘어가도록 체크
                    if (manager.isBattleMode && manager.battleFishSkillManager.isMessDownAdd && Random.Range(0f, 1f) < manager.battleFishSkillManager.addMessDown * 0.01f)
                    {
                        isFleeCancel = true;
                        return;
                    }

                    isDown = true;
                    time = poleSkill[i].wOptionConditionValue3;
                    break;
                }
            }
        }
        // A flee disruption sets manager.isOnFishEvent to true for its duration and reuses the
        // jump icon; the delayed call clears both isMess and the event flag.
        if (isDown)
        {
            isFleeCancel = true;
            isMess = true;
            manager.isOnFishEvent = true;
            AddIcon(skillIcons[1], time);
            LeanTween.delayedCall(time, () =>
            {
                isMess = false;
                manager.isOnFishEvent = false;
            });
        }
        
    }

    /// <summary>
    /// Computes the fish's remaining HP ratio and returns early at 0 or below. An option fires when
    /// that ratio is under its wOptionConditionValue3 percent, where 30 means below 0.3. That same
    /// field also gives the duration, and the last matching option in list order sets the bonus.
    /// </summary>
    public void OnHpAttakUp()
    {
        if (isHpAttakUp)
        {
            return;
        }
        bool isUp = false;
        float time = 0;
        int atkV = 0;
        float hp = 0;
        hp = manager.fish.hp / manager.fish.hpInit;
        if (hp <= 0)
        {
            return;
        }
        for (int i = 0; i < poleSkill.Count; i++)
        {
            if (poleSkill[i].wOptionID == 219 || poleSkill[i].wOptionID == 229 || poleSkill[i].wOptionID == 239)
            {
                if (hp < poleSkill[i].wOptionConditionValue3 * 0.01f)
                {
                    isUp = true;
                    time = poleSkill[i].wOptionConditionValue3;
                    atkV = (int)poleSkill[i].fOptionBaseValue;
                }
            }
        }
        if (isUp)
        {
            isHpAttakUp = true;
            atkUpValue2 = atkV;
            AddIcon(skillIcons[0], time);
            LeanTween.delayedCall(time, () =>
            {
                atkUpValue2 = 0;
            });
        }
    }

    /// <summary>
    /// Hands the icon and duration to the first inactive effect slot of the PoGameManager under the
    /// label "skill"; if every slot is active, no icon is shown.
    /// </summary>
    void AddIcon(Sprite icon, float time, bool flicker = false)
    {
        for (int i = 0; i < poManager.goodSkillEffectManagers.Length; i++)
        {
            if (!poManager.goodSkillEffectManagers[i].gameObject.activeSelf)
            {
                poManager.goodSkillEffectManagers[i].SetGoodSkillInfo(icon, "skill", time, poManager);
                break;
            }
        }
    }

    /// <summary>
    /// Counts the time down by Time.deltaTime each frame and destroys the icon object at the end.
    /// When flicker is set, it also fetches the Image and toggles it every 0.2 seconds.
    /// </summary>
    IEnumerator IEnum_updateIcon(GameObject iconGo, float time, bool flicker)
    {
        Image icon = null;
        if (flicker)
        {
            icon = iconGo.transform.GetComponent<Image>();
        }
        var t = time;
        float flickerTime = 0;
        while (t > 0)
        {
            t -= Time.deltaTime;
            Transform tr = iconGo.transform;
            flickerTime += Time.deltaTime;
            if (flicker && flickerTime > 0.2f)
            {
                flickerTime = 0;
                icon.enabled = !icon.enabled;
            }
            yield return null;
        }
        Destroy(iconGo);
    }

    /// <summary>
    /// Calls InitValue first, then keeps the equipped rod's option list and maps each ID to its
    /// flag. For IDs 201 to 209 it also stores the base value, and if the same ID appears twice,
    /// the later one wins. IDs without a case stay in the list but set nothing here.
    /// </summary>
    public void SetPoleOption()
    {
        InitValue();
        poleSkill = UserInfo.Instance().equipRod.item.optionInfoUnique;
        for (int i = 0; i < poleSkill.Count; i++)
        {
            switch (poleSkill[i].wOptionID)
            {
                // ATTACK
                case 210:
                case 220:
                case 230:
                    isPoleOptionAttack = true;
                    break;
                // JUMP
                case 211:
                case 221:
                case 231:
                    isPoleOptionFishJump = true;
                    break;
                // HP RECOVERY
                case 212:
                case 222:
                case 232:
                    isPoleOptionFishHpUp = true;
                    break;
                //FISH DIVE
                case 213:
                case 223:
                case 233:
                    isPoleOptionFishDive = true;
                    break;
                // LINE
                case 214:
                case 224:
                case 234:
                    isPoleOptionLine = true;
                    break;
                // FISHING
                case 215:
                case 216:
                case 217:
                case 218:
                case 225:
                case 226:
                case 227:
                case 228:
                case 235:
                case 236:
                case 237:
                case 238:
                    isPoleOptionFishing = true;
                    break;
                // HP CHANGE
                case 219:
                case 229:
                case 239:
                    isPoleOptionHpAttak = true;
                    break;
                // ATTACK 상승
                case 201:
                    isPoleOptionTournamentAtk = true;
                    tournamentAtkPercent = poleSkill[i].fOptionBaseValue;
                    break;
                // 치명타 확률 상승
                case 202:
                    isPoleOptionTournamentCri = true;
                    tournamentCriPercent = poleSkill[i].fOptionBaseValue;
                    break;
                // 입질 보정 상승
                case 203:
                    isPoleOptionTournamentTug = true;
                    tournamentTugPercent = poleSkill[i].fOptionBaseValue;
                    break;

                case 204:
                    isPoleOptionBattleCriDmg = true;
                    battleCriDmgPercent = poleSkill[i].fOptionBaseValue;
                    break;
                case 205:
                    isPoleOptionBattleCri = true;
                    battleCriPercent = poleSkill[i].fOptionBaseValue;
                    break;
                case 206:
                    isPoleOptionBattleAtk = true;
                    battleAtkValue = (int)poleSkill[i].fOptionBaseValue;
                    break;

                case 207:
                    isPoleOptionSecretTug = true;
                    secretTugPercent = poleSkill[i].fOptionBaseValue;
                    break;
                case 208:
                    isPoleOptionSecretCri = true;
                    secretCriPercent = poleSkill[i].fOptionBaseValue;
                    break;
                case 209:
                    isPoleOptionSecretCriDmg = true;
                    secretCriDmgPercent = poleSkill[i].fOptionBaseValue;
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the option flags, the one-shot cancel flags, the timers and the fixed values from IDs
    /// 201 to 209 before SetPoleOption reads a new list.
    /// </summary>
    void InitValue()
    {
        isPoleOptionAttack = false;
        isPoleOptionFishJump = false;
        isPoleOptionFishHpUp = false;
        isPoleOptionFishDive = false;
        isPoleOptionLine = false;
        isPoleOptionFishing = false;
        isPoleOptionHpAttak = false;

        atkUpValue = 0;
        isMess = false;
        isHpUpCancel = false;
        isFleeCancel = false;
        isDiveCancel = false;
        isHpAttakUp = false;

        t_reelSpinUp = 0;
        t_critcalUp = 0;
        t_critcalDmgUp = 0;
        t_tugUp = 0;

        isReelSpinUp = false;
        isCritcalUp = false;
        isCritcalDmgUp = false;
        isTugUp = false;

        isPoleOptionTournamentAtk = false;
        isPoleOptionTournamentCri = false;
        isPoleOptionTournamentTug = false;

        isPoleOptionBattleCriDmg = false;
        isPoleOptionBattleCri = false;
        isPoleOptionBattleAtk = false;

        isPoleOptionSecretTug = false;
        isPoleOptionSecretCri = false;
        isPoleOptionSecretCriDmg = false;

        tournamentAtkPercent = 0f;
        tournamentCriPercent = 0f;
        tournamentTugPercent = 0f;

        battleCriDmgPercent = 0f;
        battleCriPercent = 0f;
        battleAtkValue= 0;

        secretTugPercent = 0f;
        secretCriPercent = 0f;
        secretCriDmgPercent = 0f;
    }
}
