/*
 * Switches a tab between its pressed and normal look: setTab recolors the background and labels
 * with the static color pairs and toggles the highlight and on/off button objects. Every reference
 * is null-checked first, so a tab may leave any of them unassigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonTabController : MonoBehaviour
{
    // 라벨 기본색 (N:Normal/P:Push)
    public static readonly Color COMMON_TAB_LABEL_N = new Color(141f / 255f, 105f / 255f, 91f / 255f);
    public static readonly Color COMMON_TAB_LABEL_P = new Color(250f / 255f, 235f / 255f, 160f / 255f);

    // BG 색상
    public static readonly Color COMMON_TAB_BG_N = new Color(169f / 255f, 169f / 255f, 169f / 255f);
    public static readonly Color COMMON_TAB_BG_P = new Color(255f / 255f, 255f / 255f, 255f / 255f);

    public Image imageBG;
    public Text textTitle;
    public Text textSub;
    public GameObject pushHighLight;
    public GameObject objectButtonOn;
    public GameObject objectButtonOff;
    /// <summary>
    /// Updated only by setTab; changing it in the Inspector does not restyle the tab until setTab
    /// is called.
    /// </summary>
    public bool isOn;

    public void setTab(bool isOn)
    {
        this.isOn = isOn;
        if (isOn)
        {
            if (imageBG)
                imageBG.color = COMMON_TAB_BG_P;
            if (textTitle)
                textTitle.color = COMMON_TAB_LABEL_P;
            if (textSub)
                textSub.color = COMMON_TAB_LABEL_P;
            if (pushHighLight)
                pushHighLight.SetActive(true);
            if (objectButtonOn)
                objectButtonOn.SetActive(true);
            if (objectButtonOff)
                objectButtonOff.SetActive(false);
        }
        else
        {
            if (imageBG)
                imageBG.color = COMMON_TAB_BG_N;
            if (textTitle)
                textTitle.color = COMMON_TAB_LABEL_N;
            if (textSub)
                textSub.color = COMMON_TAB_LABEL_N;
            if (pushHighLight)
                pushHighLight.SetActive(false);
            if (objectButtonOn)
                objectButtonOn.SetActive(false);
            if (objectButtonOff)
                objectButtonOff.SetActive(true);
        }
    }
}
