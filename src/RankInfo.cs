/*
 * Holds one player's ranking record, filled from a LitJson object by reading twelve keys and
 * parsing each one to int, except the nickname, which stays text.
 */
using UnityEngine;
using LitJson;

public class RankInfo : MonoBehaviour {
    public RankInfo(JsonData data) {
        SetRankInfo(data);
    }

    public void SetRankInfo(JsonData data)
    {
        // Each value is turned into a string and parsed with int.Parse, which throws
        // FormatException on non-integer text. No key is checked first, unlike in
        // WeeklyRewardInfo, so every key must be present.
        rankPoint = int.Parse(data[Param.RANK_POINT].ToString());
        winStreak = int.Parse(data[Param.WIN_STREAK].ToString());
        defWin = int.Parse(data[Param.DEF_WIN].ToString());
        defLose = int.Parse(data[Param.DEF_LOSE].ToString());
        rank = int.Parse(data[Param.RANK].ToString());
        rankTier = int.Parse(data[Param.RANK_TIER].ToString());
        userSeq = int.Parse(data[Param.USER_SEQ].ToString());
        nickName = data[Param.NICKNAME].ToString();
        fishingPower = int.Parse(data[Param.FISHING_POWER].ToString());
        level = int.Parse(data[Param.LEVEL].ToString());
        win = int.Parse(data[Param.WIN].ToString());
        lose = int.Parse(data[Param.LOSE].ToString());
    }

    public int rankPoint;
	public int winStreak;
    public int defWin;
    public int defLose;
    public int rank;
    public int rankTier;
    public int userSeq;
    public string nickName;
    public int fishingPower;
    public int level;
    public int win;
    public int lose;
}
