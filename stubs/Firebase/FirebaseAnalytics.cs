// Stand-in for the Firebase Unity SDK's Analytics (Firebase.Analytics): plain; each event is written to the log
// while collection is enabled.
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string name;
		internal readonly string value;

		public Parameter(string parameterName, string parameterValue)
		{
			name = parameterName;
			value = parameterValue;
		}
	}

	public static class FirebaseAnalytics
	{
		static bool enabled = true;

		public static string EventAppOpen { get { return "app_open"; } }

		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			FirebaseAnalytics.enabled = enabled;
		}

		public static void LogEvent(string name)
		{
			LogEvent(name, new Parameter[0]);
		}

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			if (!enabled) return;
			string line = "[Analytics] " + name;
			foreach (Parameter p in parameters) line += " " + p.name + "=" + p.value;
			Debug.Log(line);
		}
	}
}
