using LitJson;

/// <summary>
/// One record holder of a fish: the FIRST, FRIEND and MY entries of a fishing start reply. size is
/// the record length in the same units as the fish LENGTH.
/// </summary>
public class RankingData
{
	public string nick;
	public int size;

	/// <summary>
	/// Both keys must be present; a missing key or a non-numeric LENGTH throws.
	/// </summary>
	public RankingData(JsonData data)
	{
		nick = data[Param.NICKNAME].ToString();
		size = int.Parse(data[Param.LENGTH].ToString());
	}
}
