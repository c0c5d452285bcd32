/*
 * Fills one grade-reward row from a GradeAttainmentInfo: the reward amounts, the grade mark, the
 * localized grade name and, once the grade is achieved, a cleared state with its completion date.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradeAttainmentSlot : MonoBehaviour {
    GradeAttainmentInfo info;
    public Text txt_coin;
    public Text txt_cash;
    public GameObject go_compelete;
    public Text txt_completeDay;
    public Text txt_grade;
    public FBAGradeMark fBAGradeMark;
    public GameObject go_clearMark;
    public GameObject go_clearBg;

    public void SetInfo(GradeAttainmentInfo info)
    {
        this.info = info;

        // "n0" adds group separators and drops decimals, so under an en-US culture 12345 becomes
        // "12,345".
        txt_coin.text = info.emerald.ToString("n0");
        txt_cash.text = info.cash.ToString("n0");
        fBAGradeMark.SetFABGradeMark(info.rankTier);

        txt_grade.text = CommonLocalizationText.Instance.GetGradeText(info.rankTier);
        // Any nonzero achieveSeq counts as achieved. Zero hides all three clear objects and leaves
        // txt_completeDay as it was.
        if (info.achieveSeq != 0)
        {
            go_clearBg.SetActive(true);
            go_clearMark.SetActive(true);

            txt_completeDay.text = info.regData;
            go_compelete.SetActive(true);
        }
        else
        {
            go_clearBg.SetActive(false);
            go_clearMark.SetActive(false);
            go_compelete.SetActive(false);
        }
    }

}
