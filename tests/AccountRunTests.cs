using System;
using Xunit;

// Two runs that need a server of their own. The account is made at level 10, one exp short of the next level, and its
// tutorial catch takes it to 11, where closing the level-up popup shows the review popup; then a device with a Korean
// SIM and no PlayerPrefs signs in with a Google id that server doesn't know, so the terms come before the account is
// made.
public class AccountRunTests : IClassFixture<AccountRunTests.LevelTen>
{
	public class LevelTen : PlayerRunTests.FirstRun
	{
		public LevelTen() : base(table =>
		{
			table["check_user"]["user_info"]["level"] = 10;
			table["check_user"]["user_info"]["exp"] = 99;
		}, "review.txt") { }
	}

	readonly LevelTen first;
	public AccountRunTests(LevelTen first) { this.first = first; }

	[Fact]
	public void ALevelUpTo11ShowsTheReviewPopupWhoseButtonOpensTheStore()
	{
		Assert.Null(PlayerRunTests.ScriptException(first.output));
		Assert.Contains(first.server + "update_fishing msg : {\"status\":0", first.output);
		Assert.Contains("= ReviewPopup gameObject.activeInHierarchy = True", first.output);
		Assert.Contains("[Application] OpenURL market://details?id=", first.output);
	}

	[Fact]
	public void AKoreanSimShowsTheTermsBeforeTheAccountIsMade()
	{
		TestEnv.Fresh();
		Environment.SetEnvironmentVariable("UNITY_SIM_COUNTRY", "KR");
		string log;
		try { log = PlayerRunTests.RunPlayer("kr.txt", first.server); }
		finally { Environment.SetEnvironmentVariable("UNITY_SIM_COUNTRY", null); }
		Assert.Null(PlayerRunTests.ScriptException(log));
		Assert.Contains(first.server + "create_user msg : {\"status\":0", log);
		Assert.Contains("= TermsPopup gameObject.activeInHierarchy = True", log);
	}
}
