/*
 * Shows one user's ranking row and passes clicks on it to handlers supplied by the caller. The
 * caller fills the row with SetUserRankingInfo, which stores the info and sets the icon, visit
 * button, level, name, power and rank display. The click handlers later read the stored userSeq,
 * so that call must come before any click.
 */
using UnityEngine;
using UnityEngine.UI;


public class UserRankingSlotNew : MonoBehaviour
{
    public Text ranking;
    public Image profileIconMan;
    public Image profileIconWomen;
    public Text level;
    public Text userName;
    public Text totalFishingPower;

    public GameObject first;
    public GameObject second;
    public GameObject third;

    public GameObject go_visitButton;

    UserRankingInfo userRankingInfo;

    public delegate void onClickItemDelegate(string userSeq, int viewType);
    public onClickItemDelegate onClickDelegate;

    public delegate void OnClickVisitDelegate(int userSeq);
    public OnClickVisitDelegate onClickVisitDelegate;

    /// <summary>
    /// Invoke finds NameOn by name and runs it after 0.01 seconds, which turns on the name text and
    /// the slot together.
    /// </summary>
    public void SetName()
    {
        Invoke("NameOn", 0.01f);
    }

    void NameOn()
    {
        userName.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
    }

    public void SetUserRankingInfo(UserRankingInfo userRankingInfo)
    {
        SetRankingInfo(userRankingInfo);
    }

    private void SetRankingInfo(UserRankingInfo userRankingInfo)
    {
        this.userRankingInfo = userRankingInfo;

        // Any selectCharacter value other than GENDER_MAN shows the female icon.
        if (userRankingInfo.selectCharacter == UserInfo.GENDER_MAN)
        {
            profileIconMan.gameObject.SetActive(true);
            profileIconWomen.gameObject.SetActive(false);
        }
        else
        {
            profileIconMan.gameObject.SetActive(false);
            profileIconWomen.gameObject.SetActive(true);
        }

        level.text = string.Format("LV.{0}", userRankingInfo.userLevel);
        
        // 레벨 10 이상일 경우만 방문 가능.
        if (userRankingInfo.userLevel < 10)
        {
            go_visitButton.SetActive(false);
        }
        else
        {
            go_visitButton.SetActive(true);
        }

        userName.text = userRankingInfo.nickName;        
        // The "n0" format groups thousands and drops decimals, so 1234567 shows as "1,234,567"
        // under a culture that uses commas.
        totalFishingPower.text = userRankingInfo.totalFishingPower.ToString("n0");

        // The three medals and the rank text are hidden first, so a reused slot does not keep the
        // display from its previous user.
        string rankingStr = string.Empty;
        first.SetActive(false);
        second.SetActive(false);
        third.SetActive(false);
        ranking.gameObject.SetActive(false);

        // Ranks 1 to 3 show only a medal and leave the rank text empty; rank 15, for example,
        // fills the localized "common_ranking_d" format with "15" and shows it.
        switch (userRankingInfo.rankingSeq)
        {
            case 1:
                first.SetActive(true);
                break;
            case 2:
                second.SetActive(true);
                break;
            case 3:
                third.SetActive(true);
                break;
            default:
                rankingStr = string.Format(Localization.Instance.Get("common_ranking_d"), userRankingInfo.rankingSeq.ToString());
                ranking.gameObject.SetActive(true);
                break;
        }
        ranking.text = rankingStr;
    }

    public void SetOnClickDelegate(onClickItemDelegate onClickDelegate)
    {
        this.onClickDelegate = onClickDelegate;
    }

    /// <summary>
    /// Sends the userSeq as a string together with the type given by the caller.
    /// </summary>
    public void OnClickUserDetail(int type)
    {        
        if (onClickDelegate != null)
        {
            onClickDelegate(userRankingInfo.userSeq.ToString(), type);
        }
    }

    public void SetOnClickVisitDelegate(OnClickVisitDelegate onClickVisitDelegate)
    {
        this.onClickVisitDelegate = onClickVisitDelegate;
    }

    /// <summary>
    /// Unlike the detail handler, this one receives the userSeq as an int.
    /// </summary>
    public void OnClickVisit()
    {
        if( onClickVisitDelegate != null)
        {
            onClickVisitDelegate(userRankingInfo.userSeq);
        }
    }
}
