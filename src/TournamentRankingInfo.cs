/*
 * Holds one player's tournament ranking entry and fills it from a server JSON object or with
 * random sample values. The JSON constructor reads only the keys that are present, so any absent
 * field keeps its default value. The score keys write to the same value and unit fields, so the
 * last one present wins.
 */
using UnityEngine;
using LitJson;

public class TournamentRankingInfo : MonoBehaviour {

	public string userSeq;
	public int rank;
	public string imagePath;
	public int level;
	public string nickname;
	public float value;
	public string unit;
    public int tournamentType;
	public int rewardSeq;

	public TournamentRankingInfo ()
	{
		
	}

	/// <summary>
	/// If there is no rank key, rank falls back to i, so 0 unless the caller passes a position.
	/// Nickname is read without a key check, and the constructor leaves tournamentType at 0.
	/// </summary>
	public TournamentRankingInfo (JsonData data, int i = 0)
	{
		nickname = data [Param.NICKNAME].ToString ();
		if (data.Keys.Contains (Param.RANK))
		{
			rank = int.Parse (data [Param.RANK].ToString ());
		}
		else
		{
			rank = i;
		}
		if (data.Keys.Contains (Param.LEVEL))
		{
			level = int.Parse (data [Param.LEVEL].ToString ());
		}
		if (data.Keys.Contains (Param.SUM_COUNT))
		{
			value = float.Parse (data [Param.SUM_COUNT].ToString ());
			unit = Localization.Instance.Get ("common_unit_fish");
		}
		if (data.Keys.Contains (Param.MAX_LENGTH))
		{
			value = float.Parse (data [Param.MAX_LENGTH].ToString ());
            unit = "cm";
		}
        // This check runs after the count and length checks. If an object carries both SUM_COUNT
        // and SUM_RARITY, the entry ends up with the rarity value and the "Pt" unit.
        if (data.Keys.Contains(Param.SUM_RARITY))
        {
            value = float.Parse(data[Param.SUM_RARITY].ToString());
            unit = "Pt";
        }
        if (data.Keys.Contains (Param.REWARD_SEQ))
		{
			rewardSeq = int.Parse (data [Param.REWARD_SEQ].ToString ());
		}


	}

	public void SampleData()
	{
		nickname = "UserName" + Random.Range (0, 1000);
		rank = Random.Range (0, 100);
		level = Random.Range (0, 50);
		unit = Localization.Instance.Get ("common_unit_fish");
		value = Random.Range (0, 555);
	}
	
}
