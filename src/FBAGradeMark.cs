using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The emblem of a fish-ball-attack tier: the class icon (from Resources/BTAGrade) and, for the
/// silver and gold classes, the sub-grade 3 to 1 shown by lighting one of subGradeMarks.
/// </summary>
public class FBAGradeMark : MonoBehaviour
{
    public Image img_grade;
    /// <summary>
    /// Index 0 is sub-grade 1, index 2 sub-grade 3.
    /// </summary>
    public GameObject[] subGradeMarks;

    /// <summary>
    /// Tier 0 to 9 as CommonLocalizationText.GetGradeText orders them: beginner, bronze, silver 3,
    /// 2, 1, gold 3, 2, 1, masters, champion.
    /// </summary>
    public void SetFABGradeMark(int tier)
    {
        string gradeName;
        int subGrade = 0;

        if (tier <= 1)
        {
            gradeName = "fc_ic_bronze";
        }
        else if (tier <= 4)
        {
            gradeName = "fc_ic_silver";
            subGrade = 5 - tier;
        }
        else if (tier <= 7)
        {
            gradeName = "fc_ic_gold";
            subGrade = 8 - tier;
        }
        else
        {
            gradeName = "fc_ic_master";
        }

        img_grade.sprite = Resources.Load<Sprite>("BTAGrade/" + gradeName);

        for (int i = 0; i < subGradeMarks.Length; i++)
        {
            subGradeMarks[i].SetActive(i + 1 == subGrade);
        }

        gameObject.SetActive(true);
    }
}
