using LitJson;

/// <summary>
/// Outcome of one fishery attack, from the BATTLE_RESULT object of the attack end reply. Ranks are
/// tiers (as FBAInfo.rankTier) and rank points; the tier before the battle is the one the player
/// held until this reply. The kill and robbery counts are set by GameManager afterwards.
/// </summary>
public class FBAResultData
{
	public int beforeRp;
	public int afterRp;
	public int beforeTier;
	public int afterTier;
	public int killFishCount;
	public int robberyItemCount;

	/// <summary>
	/// BEFORE_RANK_POINT and AFTER_RANK_POINT are required. RANK_TIER, the tier after the battle, is
	/// optional: without it the tier is unchanged. CATCH_FISH, when sent, gives the first kill count.
	/// </summary>
	public FBAResultData(JsonData data)
	{
		beforeRp = int.Parse(data[Param.BEFORE_RANK_POINT].ToString());
		afterRp = int.Parse(data[Param.AFTER_RANK_POINT].ToString());

		beforeTier = UserInfo.Instance().GetFBAInfo().rankTier;
		afterTier = beforeTier;
		if (data.Keys.Contains(Param.RANK_TIER))
		{
			afterTier = int.Parse(data[Param.RANK_TIER].ToString());
		}

		if (data.Keys.Contains(Param.CATCH_FISH))
		{
			killFishCount = int.Parse(data[Param.CATCH_FISH].ToString());
		}
	}
}
