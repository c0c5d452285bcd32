using LitJson;

/// <summary>
/// One quest of a QUEST_LIST (URL_VIEW_QUEST_M, URL_VIEW_STAGE_M) or CHANGED_LIST entry: QUEST_SEQ,
/// QUEST_TYPE, progress QUEST_CNT of COND_CNT, reward REWARD_SEQ × REWARD_CNT, and REWARD_YN 1 once
/// the reward is taken. A quest for completing a period's missions carries that period in
/// REWARD_TYPE (COMPLETE_TYPE); its progress counts the period's claimed missions.
/// </summary>
public class MissionInfo
{
	/// <summary>
	/// QUEST_TYPE values with a tab on the mission screen; 1 is a stage quest and 7 the main quest.
	/// The mission screen's grid index is the value minus 2.
	/// </summary>
	public enum MISSION_TYPE
	{
		DAILY_MISSION = 2,
		WEEKLY_MISSION = 3,
		MONTHLY_MISSION = 4,
		CHALLENGE_MISSION = 5,
		EVENT_MISSION = 6,
	}

	/// <summary>
	/// The period a completion quest belongs to; 0 for every other quest.
	/// </summary>
	public enum COMPLETE_TYPE
	{
		DAILY = 2,
		WEEKLY = 3,
		MONTHLY = 4,
	}

	public int missionSeq;
	public int missionType;
	public int completeType;

	public int currentCount;
	public int maxCount;

	public int itemSeq;
	public int itemCount;

	public bool isClear;
	public bool isGetReward;
	/// <summary>
	/// Cleared and not yet taken: the reward can be claimed.
	/// </summary>
	public bool isReward;

	public MissionInfo(JsonData data)
	{
		missionSeq = int.Parse(data[Param.QUEST_SEQ].ToString());
		missionType = int.Parse(data[Param.QUEST_TYPE].ToString());

		UpdateMissionInfo(data);
	}

	/// <summary>
	/// Takes the keys the entry has and keeps the rest, so a CHANGED_LIST entry can carry only the
	/// progress.
	/// </summary>
	public void UpdateMissionInfo(JsonData data)
	{
		if (data.Keys.Contains(Param.REWARD_TYPE))
			completeType = int.Parse(data[Param.REWARD_TYPE].ToString());

		if (data.Keys.Contains(Param.QUEST_CNT))
			currentCount = int.Parse(data[Param.QUEST_CNT].ToString());

		if (data.Keys.Contains(Param.COND_CNT))
			maxCount = int.Parse(data[Param.COND_CNT].ToString());

		if (data.Keys.Contains(Param.REWARD_SEQ))
			itemSeq = int.Parse(data[Param.REWARD_SEQ].ToString());

		if (data.Keys.Contains(Param.REWARD_CNT))
			itemCount = int.Parse(data[Param.REWARD_CNT].ToString());

		if (data.Keys.Contains(Param.REWARD_YN))
			isGetReward = int.Parse(data[Param.REWARD_YN].ToString()) == 1;

		// The same test as the quest slide popup: the condition count is reached.
		isClear = maxCount <= currentCount;
		isReward = isClear && !isGetReward;
	}

	public string GetMissionTitle()
	{
		return Localization.Instance.Get("mission_" + missionSeq);
	}
}
