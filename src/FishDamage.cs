/*
 * Shows one floating damage number over the fish gauge and animates it with LeanTween. ShowDmg
 * picks the critical, special or normal label from its flags, fills in the text, resets position
 * and scale, plays a sound and starts DisplayDmg. For wind hits, DisplayDmg hands off to the
 * SpecialDmgShow waypoint chain; for other hits it drifts the label to targetY while fading the
 * CanvasGroup, then hides everything. isUse is true while a number is on screen, and Init must run
 * first because ShowDmg reads the stored GameManager.
 */
using UnityEngine;
using System.Collections;
using renrira;
using UnityEngine.UI;

public class FishDamage : MonoBehaviour
{
    public RectTransform rect_Dmg;            //데미지 이미지
    public Text textDmg;
    public RectTransform rect_CriDmg;       //크리티컬데미지 이미지
    public Text textCriDmg;
    public RectTransform rect_SpecialDmg;   //특수 공격 데미지
    public Text textSpecialDmg;
    public CanvasGroup cg_damage;
    [HideInInspector] public bool isUse;
    public float targetY;
    public float criTargetY;
    private bool isCri;
    private bool isWind;
    private bool isLighting;
    public AudioSource audio;

    public float showTime = 3.0f;
    public float[] specialX = new float[5];
    public float[] specialY = new float[5];
    public float specialShowTime = 1.0f;
    private GameManager gm;
    private int count;

    public void Init( GameManager gm)
    {
        // Only the first GameManager passed is kept, but every call still resets the visible
        // state.
        if( this.gm == null)
            this.gm = gm;

        isUse = false;
        // Also resets the GameManager's isDamagesLeft toggle, which DisplayDmg flips on each
        // non-wind hit.
        gm.isDamagesLeft = false;
        gameObject.SetActive(false);
    }


    public void Disable()
    {
        isUse = false;
        StopCoroutine("DisplayDmg");
        gameObject.SetActive( false);
    }


    public void ShowDmg( float dmg, bool isCri = false, bool isWind = false, bool isLighting = false)
    {
        // While the gauge info folder is hidden nothing is shown and isUse is left unchanged.
        if (gm.ui.tr_fishGaugeInfoFolder.gameObject.activeSelf == false) return;

        isUse = true;
        this.isCri = isCri;
        this.isWind = isWind;
        this.isLighting = isLighting;

        // Critical is checked first, then wind or lighting, then normal, and only the chosen label
        // is activated. The text is the truncated value with group separators, so 1234.9 becomes
        // "1,234".
        if (isCri)
        {
            // 크리
            textCriDmg.text = ((int)dmg).ToString("n0");
            rect_CriDmg.localPosition = new Vector3(-35, 0, rect_CriDmg.localPosition.z);
            rect_CriDmg.localScale = new Vector3(0.6f, 0.6f, 1);
            rect_CriDmg.gameObject.SetActive( true);
        }
        else if (isWind || isLighting)
        {
            // 스페셜
            textSpecialDmg.text = ((int)dmg).ToString("n0");
            rect_SpecialDmg.localPosition = new Vector2( -66, 0);
            rect_SpecialDmg.gameObject.SetActive(true);
        }
        else
        {
            // 일반
            textDmg.text = ((int)dmg).ToString("n0");
            rect_Dmg.localPosition = new Vector2(-26.3f, 0);
            rect_Dmg.localScale = new Vector3(0.6f, 0.6f, 0.8f);
            rect_Dmg.gameObject.SetActive( true);
        }


        cg_damage.alpha = 1;
        gameObject.SetActive( true);
        // Sets the gauge back to its 0.8 base scale, which the critical pulse enlarges and then
        // returns to.
        gm.ui.go_fishGaugeInfo.transform.localScale = new Vector3(0.8f, 0.8f, 1);

        if (isCri)
        {
            // 크리
            audio.PlayOneShot(gm.sound.criShow);
            // setLoopPingPong(1) grows the label to 1.5 over 0.15 s and shrinks it back, about 0.3
            // s in all, matching DisplayDmg's 0.3 s pause before the drift.
            LeanTween.scale(rect_CriDmg.gameObject, new Vector3(1.5f, 1.5f, 1), 0.15f).setEase(LeanTweenType.linear).setLoopPingPong(1);
            LeanTween.scale(gm.ui.go_fishGaugeInfo, new Vector3(1.3f, 1.3f, 1), 0.15f).setEase(LeanTweenType.linear).setLoopPingPong(1);
        }
        else if (isWind || isLighting)
        {
            // 스페셜
            audio.PlayOneShot(gm.sound.specialDmgShow);
        }
        else
        {
            // 기본
            LeanTween.scale(rect_Dmg.gameObject, new Vector3(1.5f, 1.5f, 1), 0.15f).setEase(LeanTweenType.linear).setLoopPingPong(1);

            // isMissDmg is a one-shot flag that is consumed here, so the miss sound plays instead
            // of the normal hit sound.
            if (gm.isMissDmg)
            {
                gm.isMissDmg = false;
                if (SoundManager.ins)
                    SoundManager.ins.PlayCommonSingle(gm.sound.attackMiss);
            }
            else
            {
                audio.PlayOneShot(gm.sound.dmgShow);
            }
        }

        StartCoroutine(DisplayDmg());
    }

    IEnumerator DisplayDmg()
    {
        float offSetX = 0;
        if (isCri)
        {
            offSetX = -25;
        }
        else
        {
            offSetX = 25;
        }

        // Wind hits skip the pause and the drift and start the waypoint path at index 0.
        if (isWind)
        {
            count = 0;
            SpecialDmgShow();
            yield break;
        }

        gm.isDamagesLeft = !gm.isDamagesLeft;

        yield return new WaitForSeconds(0.3f);

        if (isCri)
        {
            // With showTime 3, the drift and the fade each take 2.7 s, so the number stays about 3
            // s in total.
            LeanTween.move(rect_CriDmg, new Vector2(-35, targetY), showTime - 0.3f).setEase(LeanTweenType.easeOutQuint);
        }
        else
        {
            if (isWind)
            {
                count = 0;
                SpecialDmgShow();
                yield break;
            }
            else if (isLighting)
            {
                LeanTween.move(rect_SpecialDmg, new Vector2(-66, targetY), showTime - 0.3f).setEase(LeanTweenType.easeOutQuint);
            }
            else
            {
                LeanTween.move(rect_Dmg, new Vector2(-26.3f, targetY), showTime - 0.3f).setEase(LeanTweenType.easeOutQuint);
            }
            
        }

        // 알파 사라짐
        LeanTween.value(cg_damage.gameObject, (t) => 
        {
            cg_damage.alpha = t;
        }, 1, 0, showTime - 0.3f);

        // Waits for the fade to finish before hiding the labels and freeing the object.
        yield return new WaitForSeconds(showTime - 0.3f);

        gameObject.SetActive(false);
        rect_CriDmg.gameObject.SetActive( false);
        rect_Dmg.gameObject.SetActive(false);
        rect_SpecialDmg.gameObject.SetActive(false);
        isUse = false;
        gm.ui.go_fishGaugeInfo.transform.localScale = new Vector3(0.8f, 0.8f, 1);
    }

    /// <summary>
    /// Re-runs itself through setOnComplete, moving one waypoint per call from the same index into
    /// specialX and specialY. At index 4 the fade runs alongside that leg. With five entries and
    /// specialShowTime 1, the path takes about 5 s, and the next call hides the label.
    /// </summary>
    void SpecialDmgShow()
    {
        if (count < specialX.Length)
        {
            LeanTween.move(rect_SpecialDmg, new Vector2(specialX[count], specialY[count]), specialShowTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(SpecialDmgShow);
            if (count == 4)
            {
                LeanTween.value(cg_damage.gameObject, (t) =>
                {
                    cg_damage.alpha = t;
                }, 1, 0, specialShowTime);
            }
            count++;
        }
        else
        {
            gameObject.SetActive(false);
            rect_SpecialDmg.gameObject.SetActive(false);
            // isUse is cleared here because DisplayDmg already ended for wind hits.
            isUse = false;
        }
    }
}
