/*
 * Turns one tournament league entry from server JSON into fields ready for display. These cover
 * map data, league ids and type, tier bounds grouped into classes, whether the player joined and
 * their score, start and end times, a qualify label and the reward tiers. The constructor does all
 * the parsing. It needs the start and end values as text of the form date, a space, then time,
 * split on dashes and colons into three numbers each. TournamentTypeSlot reads tournamentState,
 * the dates and the prepared texts, and changes tournamentState when its countdown expires.
 * GetTournamentCount builds the round label with a word for the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class TournamentTypeInfo : MonoBehaviour
{
    [Serializable]
    public class RewardInfo
    {
        public int leagueSeq;
        public int minRank;
        public int maxRank;
        public int minPercent;
        public int maxPercent;
        public int coin;
        public int cash;
        public int emerald;
        public int rewardOrder;

        /// <summary>
        /// Every key is optional, and a missing one leaves its field at 0. TournamentRewardSlotNew
        /// treats minRank 0 as a percent-based tier.
        /// </summary>
        public RewardInfo(JsonData data)
        {
            if (data.Keys.Contains(Param.LEAGUE_SEQ))
                leagueSeq = int.Parse(data[Param.LEAGUE_SEQ].ToString());
            if (data.Keys.Contains(Param.MIN_RANK))
                minRank = int.Parse(data[Param.MIN_RANK].ToString());
            if (data.Keys.Contains(Param.MAX_RANK))
                maxRank = int.Parse(data[Param.MAX_RANK].ToString());
            if (data.Keys.Contains(Param.MIN_PERCENT))
                minPercent = int.Parse(data[Param.MIN_PERCENT].ToString());
            if (data.Keys.Contains(Param.MAX_PERCENT))
                maxPercent = int.Parse(data[Param.MAX_PERCENT].ToString());
            if (data.Keys.Contains(Param.COIN))
                coin = int.Parse(data[Param.COIN].ToString());
            if (data.Keys.Contains(Param.CASH))
                cash = int.Parse(data[Param.CASH].ToString());
            if (data.Keys.Contains(Param.EMERALD))
                emerald = int.Parse(data[Param.EMERALD].ToString());
            if (data.Keys.Contains(Param.REWARD_ORDER))
                rewardOrder = int.Parse(data[Param.REWARD_ORDER].ToString());
        }
    }

    private RewardInfo rewardInfo;

    public int mapSeq;
    public float fishPower;
    public int mapDifficulty;

    public int tournamentViewSeq;
    public int tournamentLeague;
    public int tournamentType;
    public int tournamentCount;
    public string tournamentTime;
    public string textTournamentQualify;
    public bool isTournamentPlaying;

    public DateTime startDate;
    public DateTime endDate;

    public string startTime;
    public int startTimeSecond;
    public string endTime;
    public int endTimeSecond;
    public int tournamentState;

    public int minClass;
    public int maxClass;
    public int dayOfWeek;

    public bool isJoin;
    public int myValue;
    public string firstNickName;

    public List<RewardInfo> rewardInfoList = new List<RewardInfo>();

    /// <summary>
    /// Not shown in the Inspector. benchMarkTime records the local clock at the moment the entry
    /// was parsed.
    /// </summary>
    [HideInInspector]
    public DateTime benchMarkTime;
    [HideInInspector]
    public bool isMyRecord;
    [HideInInspector]
    public int myRank;

    public TournamentTypeInfo(JsonData data)
    {
        mapSeq = int.Parse(data[Param.MAP_SEQ].ToString());
        fishPower = float.Parse(data[Param.FISH_POWER].ToString());
        mapDifficulty = int.Parse(data[Param.MAP_DIFFICULTY].ToString());

        startTime = data[Param.START_DATE].ToString();
        endTime = data[Param.END_DATE].ToString();

        tournamentViewSeq = int.Parse(data[Param.LEAGUE_SEQ].ToString());
        // LEAGUE_KIND is stored zero-based, so a value of 1 becomes 0.
        tournamentLeague = int.Parse(data[Param.LEAGUE_KIND].ToString()) - 1;
        tournamentType = int.Parse(data[Param.LEAGUE_TYPE].ToString());
        // Raw tiers are grouped by GetTierGroup. For example, MIN_TIER 3 becomes class 2 and
        // MAX_TIER 9 becomes class 4.
        minClass = GetTierGroup(int.Parse(data[Param.MIN_TIER].ToString()));
        maxClass = GetTierGroup(int.Parse(data[Param.MAX_TIER].ToString()));
        tournamentState = int.Parse(data[Param.LEAGUE_STATUS].ToString());

        if (data.Keys.Contains(Param.LEAGUE_CNT))
            tournamentCount = int.Parse(data[Param.LEAGUE_CNT].ToString());

        // An INFO_SEQ key marks the player as joined. The score keys are checked in the order sum
        // count, max length, sum rarity, so if several are present the last one found sets
        // myValue.
        if (data.Keys.Contains(Param.INFO_SEQ))
        {
            isJoin = true;

            if (data.Keys.Contains(Param.SUM_COUNT))
                myValue = int.Parse(data[Param.SUM_COUNT].ToString());
            if (data.Keys.Contains(Param.MAX_LENGTH))
                myValue = int.Parse(data[Param.MAX_LENGTH].ToString());
            if (data.Keys.Contains(Param.SUM_RARITY))
                myValue = int.Parse(data[Param.SUM_RARITY].ToString());

            isMyRecord = true;
        }
        else
        {
            isJoin = false;
            isMyRecord = false;
        }

        // Each time string is split at the space into date and time, then at dashes and colons.
        // Fewer than three parts in either half throws IndexOutOfRangeException, and non-numeric
        // parts make int.Parse throw.
        string[] splitedStartTime = startTime.Split(' ');
        string[] date = splitedStartTime[0].Split('-');
        string[] time = splitedStartTime[1].Split(':');
        DateTime dt = new DateTime(int.Parse(date[0].ToString()), int.Parse(date[1].ToString()), int.Parse(date[2].ToString()), int.Parse(time[0].ToString()), int.Parse(time[1].ToString()), int.Parse(time[2].ToString()));
        startDate = dt;
        // Uses System.DayOfWeek numbering, 0 for Sunday through 6 for Saturday.
        dayOfWeek = (int)dt.DayOfWeek;
        startTime = time[0] + ":" + time[1];
        // The hours:minutes text built just above is replaced at once by the current culture's
        // short-time pattern ("t") for startDate. The shown format therefore follows the device's
        // culture.
        startTime = startDate.GetDateTimeFormats('t')[0].ToString();

        string[] splitedEndTime = endTime.Split(' ');
        string[] endDate = splitedEndTime[0].Split('-');
        string[] endtime = splitedEndTime[1].Split(':');
        endTime = endtime[0] + ":" + endtime[1];
        DateTime dt2 = new DateTime(int.Parse(endDate[0].ToString()), int.Parse(endDate[1].ToString()), int.Parse(endDate[2].ToString()), int.Parse(endtime[0].ToString()), int.Parse(endtime[1].ToString()), int.Parse(endtime[2].ToString()));
        this.endDate = dt2;
        // Same as for the start: the hours:minutes text from above is replaced by the culture's
        // short-time form of endDate.
        endTime = this.endDate.GetDateTimeFormats('t')[0].ToString();


        // Only an ended league (state 0) gets a message here. For other states tournamentTime
        // stays null, and TournamentTypeSlot's countdown writes the time text instead.
        if(tournamentState == 0)
        {
            tournamentTime = Localization.Instance.Get("tournament_end_message");
        }

        textTournamentQualify = Localization.Instance.Get("tournament_join_grade") + " : " + GetQualify(minClass) + "~" + GetQualify(maxClass);

        benchMarkTime = DateTime.Now;

        // LIST is read without a key check. Each element becomes a RewardInfo, kept in the
        // server's order.
        JsonData rewardInfoListData = data[Param.LIST];
        for(int i = 0; i < rewardInfoListData.Count; i++)
        {
            rewardInfoList.Add(new RewardInfo(rewardInfoListData[i]));
        }
    }

    private string GetDayOfWeek(int dayOfWeek)
    {
        switch (dayOfWeek)
        {
            case 0:
                return "일요일";
            case 1:
                return "월요일";
            case 2:
                return "화요일";
            case 3:
                return "수요일";
            case 4:
                return "목요일";
            case 5:
                return "금요일";
            case 6:
                return "토요일";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Grade 0 maps to beginner, and any value outside 0 to 4 gives an empty string.
    /// </summary>
    private string GetQualify(int grade)
    {
        switch (grade)
        {
            case 0:
                return Localization.Instance.Get("common_beginner");
            case 1:
                return Localization.Instance.Get("common_bronze");
            case 2:
                return Localization.Instance.Get("common_silver");
            case 3:
                return Localization.Instance.Get("common_gold");
            case 4:
                return Localization.Instance.Get("common_masters");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// States 2 and 3 both use the start label, and any other unlisted state leaves the word empty.
    /// For example, count 3 with state 1 gives 3, the literal suffix, a space and the in-progress
    /// label.
    /// </summary>
    public string GetTournamentCount()
    {
        string result = string.Empty;

        switch (tournamentState)
        {
            case 0:
                result = Localization.Instance.Get("tournament_end");
                break;
            case 1:
                result = Localization.Instance.Get("tournament_ing");
                break;
            case 2:
            case 3:
                result = Localization.Instance.Get("tournament_start");
                break;
        }

        return string.Format("{0}회 {1}", tournamentCount, result);
    }

    /// <summary>
    /// Tier 1 is group 1, tiers 2 to 4 are group 2, tiers 5 to 7 group 3 and tiers 8 to 9 group 4.
    /// Anything else, such as 0 or 10 and above, is group 0, shown as beginner.
    /// </summary>
    private int GetTierGroup(int tier)
    {
        if(tier == 1)
        {
            return 1;
        }
        else if(tier > 1 && tier < 5)
        {
            return 2;
        }
        else if(tier > 4 && tier < 8)
        {
            return 3;
        }
        else if(tier > 7 && tier < 10)
        {
            return 4;
        }

        return 0;
    }
}
