/*
 * Holds one tournament reward row read from JSON. The constructor reads the required reward
 * sequence, then each optional rank, currency, type and order value whose key is present. It then
 * calls TournamentRewardInfoM, which reads the same keys from the same data again. Fields whose
 * keys are absent stay at 0.
 */
using System;
using UnityEngine;
using LitJson;

public class TournamentRewardInfo : MonoBehaviour
{
    public int rewardSeq;
    public int rankRange;
    public int rankPercent;
    public int coin;
    public int cash;
    public int emerald;
    public int rewardType;
    public int rewardOrder;

    public TournamentRewardInfo()
    {

    }

    /// <summary>
    /// REWARD_SEQ is read without a key check, so data that lacks it throws. Each value is parsed
    /// from its text with int.Parse, which throws on anything that is not an integer.
    /// </summary>
    public TournamentRewardInfo(JsonData data)
    {
        this.rewardSeq = int.Parse(data[Param.REWARD_SEQ].ToString());
        if(data.Keys.Contains(Param.RANKING_RANGE))
            this.rankRange = int.Parse(data[Param.RANKING_RANGE].ToString());
        if(data.Keys.Contains(Param.RANKING_PERCENT))
            this.rankPercent = int.Parse(data[Param.RANKING_PERCENT].ToString());
        if(data.Keys.Contains(Param.COIN))
            this.coin = int.Parse(data[Param.COIN].ToString());
        if(data.Keys.Contains(Param.CASH))
            this.cash = int.Parse(data[Param.CASH].ToString());
        if (data.Keys.Contains(Param.EMERALD))
            this.emerald = int.Parse(data[Param.EMERALD].ToString());
        if(data.Keys.Contains(Param.REWARD_TYPE))
            this.rewardType = int.Parse(data[Param.REWARD_TYPE].ToString());
        if (data.Keys.Contains(Param.REWARD_ORDER))
            this.rewardOrder = int.Parse(data[Param.REWARD_ORDER].ToString());
        TournamentRewardInfoM(data);
    }

    /// <summary>
    /// Repeats the constructor's reads. Running it on the same data writes the same values again,
    /// so the fields end up as after a single pass.
    /// </summary>
    void TournamentRewardInfoM(JsonData data)
    {
        this.rewardSeq = int.Parse(data[Param.REWARD_SEQ].ToString());
        if(data.Keys.Contains(Param.RANKING_RANGE))
            this.rankRange = int.Parse(data[Param.RANKING_RANGE].ToString());
        if(data.Keys.Contains(Param.RANKING_PERCENT))
            this.rankPercent = int.Parse(data[Param.RANKING_PERCENT].ToString());
        if(data.Keys.Contains(Param.COIN))
            this.coin = int.Parse(data[Param.COIN].ToString());
        if(data.Keys.Contains(Param.CASH))
            this.cash = int.Parse(data[Param.CASH].ToString());
        if (data.Keys.Contains(Param.EMERALD))
            this.emerald = int.Parse(data[Param.EMERALD].ToString());
        if(data.Keys.Contains(Param.REWARD_TYPE))
            this.rewardType = int.Parse(data[Param.REWARD_TYPE].ToString());
        if (data.Keys.Contains(Param.REWARD_ORDER))
            this.rewardOrder = int.Parse(data[Param.REWARD_ORDER].ToString());
    }
}
