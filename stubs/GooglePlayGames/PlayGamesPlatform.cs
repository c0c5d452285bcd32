// Stand-in for the Google Play Games plug-in for Unity (GooglePlayGames): plain. PlayGamesPlatform keeps the
// configuration it is given and logs its activation; the sign-in itself is the local one of UnityEngine.Social.
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
		static PlayGamesClientConfiguration configuration;

		PlayGamesPlatform() { }

		public static bool DebugLogEnabled
		{
			get { return Logger.DebugLogEnabled; }
			set { Logger.DebugLogEnabled = value; }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			PlayGamesPlatform.configuration = configuration;
		}

		public static PlayGamesPlatform Activate()
		{
			Logger.d("activated (saved games " + (configuration.SavedGamesEnabled ? "on" : "off") + ")");
			return instance;
		}
	}
}
