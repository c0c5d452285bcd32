// Stand-in for Unity's UnityEngine.Social: a plain local sign-in service. Authenticate signs in a local player
// and answers true; achievements are kept in memory for the run; ShowAchievementsUI only logs.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public string id { get; private set; } = string.Empty;
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				id = "local-player";
				authenticated = true;
				Debug.Log("[Social] signed in as " + id);
				if (callback != null) callback(true);
			}
		}

		sealed class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted;
			public bool completed { get { return percentCompleted >= 100.0; } }
		}

		static readonly LocalUser user = new LocalUser();
		static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		public static ILocalUser localUser { get { return user; } }

		// Records the progress (0..100; the highest reported value is kept) and answers true.
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievement a;
			if (!achievements.TryGetValue(achievementID, out a))
				achievements.Add(achievementID, a = new Achievement { id = achievementID });
			a.percentCompleted = Math.Max(a.percentCompleted, progress);
			if (callback != null) callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			var list = new List<IAchievement>(achievements.Values);
			if (callback != null) callback(list.ToArray());
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("[Social] achievements UI: " + achievements.Count + " achievement(s) reported");
		}
	}
}
