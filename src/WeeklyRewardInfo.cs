/*
 * Parses one weekly reward tier from a LitJson object and builds its localized condition text.
 * Five keys are required. The received flag, rank and rank points are optional: the flag defaults
 * to -1 and the other two stay 0. The description is computed once in the constructor, so later
 * changes to rewardSeq do not update it.
 */
using UnityEngine;
using LitJson;

public class WeeklyRewardInfo {
    public int rankTier;
    public int coin;
    public int cash;
    public int rewardSeq;
    public int rewardOrder;
    public int receiveYN;
    public int rank;
    public int rankPoint;
    public string description;

    public WeeklyRewardInfo(JsonData data)
    {
        rankTier = int.Parse(data[Param.RANK_TIER].ToString());
        coin = int.Parse(data[Param.COIN].ToString());
        cash = int.Parse(data[Param.CASH].ToString());
        rewardSeq = int.Parse(data[Param.REWARD_SEQ].ToString());
        rewardOrder = int.Parse(data[Param.REWARD_ORDER].ToString());
        // -1 marks an entry with no received state. WeeklyRewardSlot shows neither marker for it,
        // while 0 and 1 drive its new and on markers.
        if(data.Keys.Contains(Param.REWARD_YN))
        {
            receiveYN = int.Parse(data[Param.REWARD_YN].ToString());
        }
        else
        {
            receiveYN = -1;
        }
        if(data.Keys.Contains(Param.RANK))
        {
            rank = int.Parse(data[Param.RANK].ToString());
        }
        if (data.Keys.Contains(Param.RANK_POINT))
        {
            rankPoint = int.Parse(data[Param.RANK_POINT].ToString());
        }

        // Must run after rewardSeq is parsed, since getRankingText reads it. Localization.Instance
        // must also be ready at construction.
        description = getRankingText();
    }

    /// <summary>
    /// Maps rewardSeq to text through a fixed table. Values 1 to 3 give a single rank, and 4 to 6
    /// give the rank ranges 4–10, 11–50 and 51–100. Values 7 to 14 give rank-point values from 3500
    /// down to 1200 with the rp_up key, and 15 gives 1199 with the rp_down key. Any other value
    /// returns an empty string. For example, rewardSeq 5 formats fba_grade_rank_range with 11 and
    /// 50.
    /// </summary>
    public string getRankingText()
    {
        string ret = string.Empty;

        int count = rewardSeq;

        switch (count)
        {
            case 1:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_single"), 1);
                break;
            case 2:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_single"), 2);
                break;
            case 3:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_single"), 3);
                break;
            case 4:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_range"), 4, 10);
                break;
            case 5:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_range"), 11, 50);
                break;
            case 6:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_range"), 51, 100);
                break;
            case 7:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_rp_up"), 3500);
                break;
            case 8:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_rp_up"), 3100);
                break;
            case 9:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_rp_up"), 2700);
                break;
            case 10:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_rp_up"), 2400);
                break;
            case 11:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_rp_up"), 2100);
                break;
            case 12:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_rp_up"), 1800);
                break;
            case 13:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_rp_up"), 1500);
                break;
            case 14:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_rp_up"), 1200);
                break;
            case 15:
                ret = string.Format(Localization.Instance.Get("fba_grade_rank_rp_down"), 1199);
                break;
        }
        return ret;
    }
}
