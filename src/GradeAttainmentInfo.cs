using LitJson;

/// <summary>
/// One entry of TIER_ACHIEVE_LIST: the reward for first reaching a tier. A grade the player has
/// reached carries the HISTORY_SEQ of that record and its REG_DATE; one not reached yet has
/// neither, and achieveSeq stays 0.
/// </summary>
public class GradeAttainmentInfo
{
    public int rewardOrder;
    public int rankTier;
    public int cash;
    public int emerald;
    public int achieveSeq;
    public string regData = string.Empty;

    public GradeAttainmentInfo(JsonData data)
    {
        rewardOrder = int.Parse(data[Param.REWARD_ORDER].ToString());
        rankTier = int.Parse(data[Param.RANK_TIER].ToString());
        cash = int.Parse(data[Param.CASH].ToString());
        emerald = int.Parse(data[Param.EMERALD].ToString());

        if (data.Keys.Contains(Param.HISTORY_SEQ))
        {
            achieveSeq = int.Parse(data[Param.HISTORY_SEQ].ToString());
        }
        if (data.Keys.Contains(Param.REG_DATE))
        {
            regData = data[Param.REG_DATE].ToString();
        }
    }
}
