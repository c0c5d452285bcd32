/*
 * Builds one league entry from a LitJson object. Numeric fields are parsed from their string form.
 * The start and end timestamps are split by hand into DateTime values and hour:minute strings, and
 * from these the schedule and allowed-tier display strings are built. GetTournamentCount and the
 * two private lookups turn numeric codes into localized text or Korean weekday names. The nested
 * RewardInfo parses one reward row, where every key is optional and an absent key leaves its field
 * at 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class LeagueInfo : MonoBehaviour
{
	public List<RewardInfo> rewardInfoList = new List<RewardInfo>();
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


	public int myValue;
	public string firstNickName;


	[HideInInspector]
	public DateTime benchMarkTime;

	/// <summary>
	/// Every key read without a Contains check must be present and hold integer text, or float text
	/// for fish power. A missing key or text that cannot be parsed throws, and no object is
	/// produced. Only the count key is optional, and it stays 0 when absent.
	/// </summary>
	public LeagueInfo(JsonData data)
	{
		mapSeq = int.Parse(data[Param.MAP_SEQ].ToString());
		fishPower = float.Parse(data[Param.FISH_POWER].ToString());
		mapDifficulty = int.Parse(data[Param.MAP_DIFFICULTY].ToString());

		startTime = data[Param.START_DATE].ToString();
		endTime = data[Param.END_DATE].ToString();
		tournamentViewSeq = int.Parse(data[Param.LEAGUE_SEQ].ToString());
		// For example, kind 3 becomes index 2.
		tournamentLeague = int.Parse(data[Param.LEAGUE_KIND].ToString()) - 1;//kind = 1~3
		tournamentType = int.Parse(data[Param.LEAGUE_TYPE].ToString());

		minClass = int.Parse(data[Param.MIN_TIER].ToString());
		maxClass = int.Parse(data[Param.MAX_TIER].ToString());

		tournamentState = int.Parse(data[Param.LEAGUE_STATUS].ToString());
		if (data.Keys.Contains(Param.LEAGUE_CNT))
		{
			tournamentCount = int.Parse(data[Param.LEAGUE_CNT].ToString());
		}

		// Timestamps must be a date and a time separated by one space. The date is split on '-'
		// into year, month and day, and the time on ':' into hour, minute and second. Any other
		// shape throws when the parts are indexed or parsed.
		string[] firstDateTime = startTime.Split(' ');
		string[] firstDate = firstDateTime[0].Split('-');
		string[] firstTime = firstDateTime[1].Split(':');
		DateTime firstDateValue = new DateTime(int.Parse(firstDate[0].ToString()), int.Parse(firstDate[1].ToString()), int.Parse(firstDate[2].ToString())
   , int.Parse(firstTime[0].ToString()), int.Parse(firstTime[1].ToString()), int.Parse(firstTime[2].ToString()));
		startDate = firstDateValue;
		// DayOfWeek gives 0 for Sunday through 6 for Saturday, which is exactly the range
		// GetDayOfWeek maps.
		dayOfWeek = (int)firstDateValue.DayOfWeek;

		// startTime is overwritten with hours and minutes only, so a time part of 20:30:15 becomes
		// "20:30". This has to come after the full string has been split and parsed above.
		startTime = firstTime[0] + ":" + firstTime[1];


		string[] lastDateTime = endTime.Split(' ');
		string[] lastDate = lastDateTime[0].Split('-');
		string[] lastTime = lastDateTime[1].Split(':');
		// The end string is shortened before its DateTime is built; this works because lastTime
		// still holds all three split parts.
		endTime = lastTime[0] + ":" + lastTime[1];

		DateTime lastDateValue = new DateTime(int.Parse(lastDate[0].ToString()), int.Parse(lastDate[1].ToString()), int.Parse(lastDate[2].ToString())
   , int.Parse(lastTime[0].ToString()), int.Parse(lastTime[1].ToString()), int.Parse(lastTime[2].ToString()));
		endDate = lastDateValue;

		// The weekday comes from the start date only. A Sunday start at 20:30 ending at 22:00
		// gives the Sunday name, a space, then "20:30~22:00".
		tournamentTime = GetDayOfWeek(dayOfWeek) + " " + startTime + "~" + endTime;
		// A tier number outside 1 to 4 yields an empty name, leaving only the separator on that
		// side.
		textTournamentQualify = Localization.Instance.Get("tournament_join_grade") + " : " + GetQualify(minClass) + "~" + GetQualify(maxClass);

		// Records the device's local clock at the moment this object was built.
		benchMarkTime = DateTime.Now;
	}

	public string GetTournamentCount()
	{
		string tournamentStatus = string.Empty;
		// A state other than 0, 1 or 2 leaves the status empty, so only the count part is shown.
		switch (tournamentState)
		{
			case 0:
				tournamentStatus = Localization.Instance.Get("tournament_end");
				break;
			case 1:
				tournamentStatus = Localization.Instance.Get("tournament_ing");
				break;
			case 2:
				tournamentStatus = Localization.Instance.Get("tournament_start");
				break;
		}

		// The count is followed by a Korean counter suffix, then the status text. For example,
		// count 5 with state 1 gives "5회" plus the text for tournament_ing.
		return string.Format("{0}회 {1}", tournamentCount, tournamentStatus);
	}

	/// <summary>
	/// Maps 0 to 6 onto Korean weekday names, starting at Sunday; any other value gives an empty
	/// string.
	/// </summary>
	private string GetDayOfWeek(int dayOfWeek)
	{
		switch (dayOfWeek)
		{
			case 0: return "일요일";
			case 1: return "월요일";
			case 2: return "화요일";
			case 3: return "수요일";
			case 4: return "목요일";
			case 5: return "금요일";
			case 6: return "토요일";
		}
		return string.Empty;
	}

	/// <summary>
	/// Grades 1 to 4 map to localized tier names; any other grade gives an empty string.
	/// </summary>
	private string GetQualify(int grade)
	{
		switch (grade)
		{
			case 1:
				return Localization.Instance.Get("common_bronze");
			case 2:
				return Localization.Instance.Get("common_silver");
			case 3:
				return Localization.Instance.Get("common_gold");
			case 4:
				return Localization.Instance.Get("common_masters");
		}
		return string.Empty;
	}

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
		/// Each field is read only when its key is present, so a partial row still constructs. A
		/// key that is present but holds non-integer text throws.
		/// </summary>
		public RewardInfo(JsonData data)
		{
			if (data.Keys.Contains(Param.LEAGUE_SEQ))
			{
				leagueSeq = int.Parse(data[Param.LEAGUE_SEQ].ToString());
			}
			if (data.Keys.Contains(Param.MIN_RANK))
			{
				minRank = int.Parse(data[Param.MIN_RANK].ToString());
			}
			if (data.Keys.Contains(Param.MAX_RANK))
			{
				maxRank = int.Parse(data[Param.MAX_RANK].ToString());
			}
			if (data.Keys.Contains(Param.MIN_PERCENT))
			{
				minPercent = int.Parse(data[Param.MIN_PERCENT].ToString());
			}
			if (data.Keys.Contains(Param.MAX_PERCENT))
			{
				maxPercent = int.Parse(data[Param.MAX_PERCENT].ToString());
			}
			if (data.Keys.Contains(Param.COIN))
			{
				coin = int.Parse(data[Param.COIN].ToString());
			}
			if (data.Keys.Contains(Param.CASH))
			{
				cash = int.Parse(data[Param.CASH].ToString());
			}
			if (data.Keys.Contains(Param.EMERALD))
			{
				emerald = int.Parse(data[Param.EMERALD].ToString());
			}
			if (data.Keys.Contains(Param.REWARD_ORDER))
			{
				rewardOrder = int.Parse(data[Param.REWARD_ORDER].ToString());
			}
		}
	}
}
