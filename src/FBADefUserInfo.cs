using LitJson;

/// <summary>
/// The defender of a fish-ball-attack battle: the name shown in the game and the fishery's
/// defence and HP buffs, which scale the defending fish (stat * percent / 100).
/// </summary>
public class FBADefUserInfo
{
    public string nickName = string.Empty;

    /// <summary>
    /// 100 plus the defence buff's PERCENT, so a fishery without the buff leaves the fish as they
    /// are.
    /// </summary>
    public float defPercent = 100f;

    /// <summary>
    /// 100 plus the HP buff's PERCENT.
    /// </summary>
    public float hpPercent = 100f;

    /// <summary>
    /// targetInfo is the reply's TARGET_INFO object and buffList its BUFF_LIST; buff type 2 is
    /// defence and 3 is HP, as EnemyFisheryInfoManager reads them.
    /// </summary>
    public void SetRevengeUserInfo(JsonData targetInfo, JsonData buffList)
    {
        nickName = targetInfo[Param.NICKNAME].ToString();

        defPercent = 100f;
        hpPercent = 100f;
        for (int i = 0; i < buffList.Count; i++)
        {
            int buffType = int.Parse(buffList[i][Param.BUFF_TYPE].ToString());
            float percent = float.Parse(buffList[i][Param.PERCENT].ToString());
            switch (buffType)
            {
                case 2:
                    defPercent = 100f + percent;
                    break;
                case 3:
                    hpPercent = 100f + percent;
                    break;
            }
        }
    }
}
