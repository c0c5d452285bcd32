/*
 * Maps a player's level, purchased fishing power, fishery raid count and boss kill count to
 * achievement IDs, and reports each one as fully complete through Unity's Social API. Each setter
 * picks at most one ID. It reports that ID only when UserInfo's dicAchieve holds it with a false
 * flag. The success callback sets the flag to true, so later calls for that ID are skipped. A
 * failed report leaves the flag false, so the next matching call retries.
 */
using UnityEngine;

public class AchieveManager : MonoBehaviour {

	/// <summary>
	/// Cached instance returned by Instance.
	/// </summary>
	private static AchieveManager instance;

	/// <summary>
	/// Creates the instance with new on first access and returns that same object on every later
	/// access; no scene object is looked up.
	/// </summary>
	public static AchieveManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AchieveManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// 낚시꾼 렙 도전과제
	/// </summary>
	/// <param name="level">Level.</param>
	public void SetAchieveLevel(int level)
	{
		// Only exact milestone levels map to an ID: 10 through 80 in steps of ten, then 100. Any
		// other level, 90 included, leaves the string empty and nothing is reported.
		string achieveID = string.Empty;
		if (level == 10)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_LEVEL_10";
		}
		else if (level == 20)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_LEVEL_20";
		}
		else if (level == 30)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_LEVEL_30";
		}
		else if (level == 40)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_LEVEL_40";
		}
		else if (level == 50)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_LEVEL_50";
		}
		else if (level == 60)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_LEVEL_60";
		}
		else if (level == 70)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_LEVEL_70";
		}
		else if (level == 80)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_LEVEL_80";
		}
		else if (level == 100)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_LEVEL_100";
		}

		// Reports at most once per ID: the ID must be a key in dicAchieve and its flag must still
		// be false. Progress 100 marks the achievement complete. The callback captures achieveID,
		// runs later, and marks the flag only on success.
		if (achieveID.Length > 0 && UserInfo.Instance().dicAchieve.ContainsKey(achieveID) && UserInfo.Instance().dicAchieve[achieveID] == false)
		{
			Social.ReportProgress(achieveID, 100, delegate (bool success)
				{
					if (success)
					{
						UserInfo.Instance().dicAchieve[achieveID] = true;
					}
				});
		}
	}

	/// <summary>
	/// 구매 전투력 도전과제
	/// </summary>
	/// <param name="fishingPower">Fishing power.</param>
	public void SetAchieveFishingPower(int fishingPower)
	{
		// Thresholds are tested from the highest down, so each call reports only the top tier
		// reached. For example, 47,000 picks the 45,000 ID and skips the lower tiers. Any value
		// below 10,000 picks nothing.
		string achieveID = string.Empty;
		if (fishingPower >= 60000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_60000";
		}
		else if (fishingPower >= 50000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_50000";
		}
		else if (fishingPower >= 45000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_45000";
		}
		else if (fishingPower >= 40000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_40000";
		}
		else if (fishingPower >= 35000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_35000";
		}
		else if (fishingPower >= 30000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_30000";
		}
		else if (fishingPower >= 25000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_25000";
		}
		else if (fishingPower >= 20000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_20000";
		}
		else if (fishingPower >= 15000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_15000";
		}
		else if (fishingPower >= 10000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_POWER_10000";
		}

		// Same once-only report and success marking as SetAchieveLevel.
		if (achieveID.Length > 0 && UserInfo.Instance().dicAchieve.ContainsKey(achieveID) && UserInfo.Instance().dicAchieve[achieveID] == false)
		{
			Social.ReportProgress(achieveID, 100, delegate (bool success)
				{
					if (success)
					{
						UserInfo.Instance().dicAchieve[achieveID] = true;
					}
				});
		}
	}

	/// <summary>
	/// 출조 횟수 도전과제
	/// </summary>
	/// <param name="fisheryRaids">Fishery raids.</param>
	public void SetAchieveFisheryRaids(int fisheryRaids)
	{
		// Only exact counts match: 100, then 1000 to 6000 in steps of a thousand, then 8000 and
		// 10000. A count that passes a milestone between two calls without equalling it never
		// reports that milestone.
		string achieveID = string.Empty;
		if (fisheryRaids == 100)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_RAIDS_100";
		}
		else if (fisheryRaids == 1000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_RAIDS_1000";
		}
		else if (fisheryRaids == 2000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_RAIDS_2000";
		}
		else if (fisheryRaids == 3000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_RAIDS_3000";
		}
		else if (fisheryRaids == 4000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_RAIDS_4000";
		}
		else if (fisheryRaids == 5000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_RAIDS_5000";
		}
		else if (fisheryRaids == 6000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_RAIDS_6000";
		}
		else if (fisheryRaids == 8000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_RAIDS_8000";
		}
		else if (fisheryRaids == 10000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_RAIDS_10000";
		}

		if (achieveID.Length > 0 && UserInfo.Instance().dicAchieve.ContainsKey(achieveID) && UserInfo.Instance().dicAchieve[achieveID] == false)
		{
			Social.ReportProgress(achieveID, 100, delegate (bool success)
				{
					if (success)
					{
						UserInfo.Instance().dicAchieve[achieveID] = true;
					}
				});
		}
	}

	/// <summary>
	/// 보스몬스터 처치 도전과제
	/// </summary>
	/// <param name="bossFish">Boss fish.</param>
	public void SetAchieveBossFish(int bossFish)
	{
		// Only exact kill counts match: 10, then 100 to 800 in steps of a hundred, then 1000.
		string achieveID = string.Empty;
		if (bossFish == 10)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_10";
		}
		else if (bossFish == 100)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_100";
		}
		else if (bossFish == 200)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_200";
		}
		else if (bossFish == 300)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_300";
		}
		else if (bossFish == 400)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_400";
		}
		else if (bossFish == 500)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_500";
		}
		else if (bossFish == 600)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_600";
		}
		else if (bossFish == 700)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_700";
		}
		else if (bossFish == 800)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_800";
		}
		else if (bossFish == 1000)
		{
			achieveID = "YOUR_ACHIEVEMENT_ID_BOSS_1000";
		}

		if (achieveID.Length > 0 && UserInfo.Instance().dicAchieve.ContainsKey(achieveID) && UserInfo.Instance().dicAchieve[achieveID] == false)
		{
			Social.ReportProgress(achieveID, 100, delegate (bool success)
				{
					if (success)
					{
						UserInfo.Instance().dicAchieve[achieveID] = true;
					}
				});
		}
	}
}
