/*
 * Shows one leaderboard entry from a RankInfo and reports taps back to its owner. SetRankInfo
 * writes the level, name, fishing power and rank points. It then shows a medal object for ranks 1
 * to 3, or a localized rank label for any other rank. OnClickVisit hands the stored user's userSeq
 * to the delegate registered through SetOnClickDelegate.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankSlot : MonoBehaviour {
    public Image img_profileIcon;
    public Text txt_level;
    public Text txt_userName;
    public Text txt_totalFishingPower;
    public Text txt_rankPoint;

    public GameObject go_first;
    public GameObject go_second;
    public GameObject go_third;
    public Text txt_ranking; //4등 이상

    RankInfo rankInfo;

    public void SetRankInfo(RankInfo rankInfo)
    {
        this.rankInfo = rankInfo;

        txt_level.text = string.Format("LV.{0}", rankInfo.level);
        txt_userName.text = rankInfo.nickName;
        txt_totalFishingPower.text = rankInfo.fishingPower.ToString("n0");
        txt_rankPoint.text = string.Format("<color=#00EAFFFF>RP</color> {0}", rankInfo.rankPoint.ToString("n0"));

        // Rank
        string rankingStr = string.Empty;
        // Every indicator is hidden first, so a reused slot keeps no medal or label from its
        // previous entry.
        go_first.SetActive(false);
        go_second.SetActive(false);
        go_third.SetActive(false);
        txt_ranking.gameObject.SetActive(false);
        switch (rankInfo.rank)
        {
            case 1:
                go_first.SetActive(true);
                break;
            case 2:
                go_second.SetActive(true);
                break;
            case 3:
                go_third.SetActive(true);
                break;
            default:
                // Any rank outside 1 to 3, including 0, lands here. Rank 7, for example, fills the
                // format's {0} with "7".
                rankingStr = string.Format(Localization.Instance.Get("common_ranking_d"), rankInfo.rank.ToString());
                txt_ranking.gameObject.SetActive(true);
                break;
        }

        // For the top three, rankingStr stays empty, which clears stale text on the hidden label.
        txt_ranking.text = rankingStr;
    }

    public delegate void onClickItemDelegate(int userSeq);
    public onClickItemDelegate onClickDelegate;
    public void SetOnClickDelegate(onClickItemDelegate onClickDelegate)
    {
        this.onClickDelegate = onClickDelegate;
    }

    /// <summary>
    /// Reads the rankInfo stored by SetRankInfo, so that call must come first. With no delegate
    /// set, the click only logs.
    /// </summary>
    public void OnClickVisit()
    {
        print("click user detail : " + rankInfo.nickName + ", " + rankInfo.userSeq);
        if(onClickDelegate != null)
        {
            onClickDelegate(rankInfo.userSeq);
        }
    }
}
