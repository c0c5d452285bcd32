using LitJson;

/// <summary>
/// The player's own fish-ball-attack standing, read from the FBA_INFO object of the FBA replies.
/// </summary>
public class FBAInfo
{
    /// <summary>
    /// Tier 0 to 9, in the order of CommonLocalizationText.GetGradeText: beginner, bronze, silver
    /// 3 to 1, gold 3 to 1, masters, champion.
    /// </summary>
    public int rankTier;

    /// <summary>
    /// The class the tier belongs to, 0 to 4 as TournamentController names them: beginner,
    /// bronze, silver, gold, masters (masters and champion share class 4).
    /// </summary>
    public int rankGrade
    {
        get
        {
            if (rankTier <= 0) return 0;
            if (rankTier == 1) return 1;
            if (rankTier <= 4) return 2;
            if (rankTier <= 7) return 3;
            return 4;
        }
    }

    public FBAInfo(JsonData data)
    {
        rankTier = int.Parse(data[Param.RANK_TIER].ToString());
    }
}
