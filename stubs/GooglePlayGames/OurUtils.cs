// Stand-in for the Google Play Games plug-in's GooglePlayGames.OurUtils namespace (imported by the game's copy of
// CommonTypesUtil.cs): its debug logger, which PlayGamesPlatform.DebugLogEnabled switches.
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
	public static class Logger
	{
		public static bool DebugLogEnabled { get; set; }

		public static void d(string msg)
		{
			if (DebugLogEnabled) Debug.Log("[Play Games] " + msg);
		}
	}
}
