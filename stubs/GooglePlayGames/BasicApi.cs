// Stand-in for the Google Play Games plug-in's GooglePlayGames.BasicApi types the game uses: the client
// configuration and its builder, and ResponseStatus (positive values are successes, the rest failures).
namespace GooglePlayGames.BasicApi
{
	public enum ResponseStatus
	{
		Success = 1,
		SuccessWithStale = 2,
		LicenseCheckFailed = -1,
		InternalError = -2,
		NotAuthorized = -3,
		Timeout = -5,
	}

	public struct PlayGamesClientConfiguration
	{
		public bool SavedGamesEnabled { get; private set; }

		public class Builder
		{
			bool savedGames;

			public Builder EnableSavedGames()
			{
				savedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { SavedGamesEnabled = savedGames };
			}
		}
	}
}
