using LitJson;

/// <summary>
/// One defending battle fish of the fishery being attacked. The server sends it in the same form
/// as any battle fish (an FBA_FISH_LIST entry), so it is read by FishInfo: fishSeq, fishCode,
/// level, tier, rarity, hp, dp, str, dex and fishSkillList all come from there.
/// </summary>
public class FBAFishInfo : FishInfo
{
    public FBAFishInfo(JsonData data) : base(data)
    {
    }
}
