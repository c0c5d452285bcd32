using System.Text.Json.Nodes;
using Xunit;

// Runs from a device with no PlayerPrefs against servers of their own: a version check that answers maintenance, or a
// forced update flagged in highest_version, shows its notice, and a touch on the screen behind it starts nothing; a
// nickname check that answers the name is taken (status 203) leaves Confirm asking for another check; a log-in with no
// notice image to load still shows its touch text; a bundle whose download fails is downloaded again at the next start.
public class LoginRunTests : IClassFixture<LoginRunTests.Maintenance>, IClassFixture<LoginRunTests.ForcedUpdate>, IClassFixture<LoginRunTests.TakenName>, IClassFixture<LoginRunTests.MissingBundle>
{
	public class Maintenance : PlayerRunTests.FirstRun
	{
		public Maintenance() : base(table =>
		{
			table["check_version"]["server_status"] = 0;
			table["check_version"]["end_date"] = "2099-01-01 00:00:00";
		}, "login-notice.txt") { }
	}

	public class ForcedUpdate : PlayerRunTests.FirstRun
	{
		public ForcedUpdate() : base(table => table["check_version"]["highest_version"]["is_need_update"] = 1, "login-notice.txt") { }
	}

	public class TakenName : PlayerRunTests.FirstRun
	{
		// Its server has no event and no flash notice either, so the log-in has no notice image to wait for.
		public TakenName() : base(table =>
		{
			table["check_nickname"]["status"] = 203;
			table["get_noticelist"]["event_list"] = new JsonArray();
			table["get_noticelist"]["news_list"][0]["is_flash"] = 0;
		}, "taken-name.txt") { }
	}

	// Its version check lists a bundle that its server has no file for.
	public class MissingBundle : PlayerRunTests.FirstRun
	{
		public MissingBundle() : base(table => ((JsonArray)table["check_version"]["data_list"]).Add(new JsonObject { ["app_seq"] = 1, ["data_seq"] = 6, ["data_idx"] = 1, ["data_name"] = "item_option" }), "login-notice.txt") { }
	}

	readonly Maintenance maintenance;
	readonly ForcedUpdate update;
	readonly TakenName taken;
	readonly MissingBundle missing;
	public LoginRunTests(Maintenance maintenance, ForcedUpdate update, TakenName taken, MissingBundle missing) { this.maintenance = maintenance; this.update = update; this.taken = taken; this.missing = missing; }

	[Fact]
	public void ATouchDuringMaintenanceKeepsItsNotice()
	{
		Assert.Null(PlayerRunTests.ScriptException(maintenance.output));
		Assert.Contains(maintenance.server + "check_version?app_type=A msg : {\"status\":0,\"server_status\":0", maintenance.output);
		Assert.Contains("= NoticePopup txt_msg.text = The server is under maintenance.", maintenance.output);
		Assert.Contains("= NoticePopup gameObject.activeInHierarchy = True", maintenance.output);
	}

	[Fact]
	public void AForcedUpdateInHighestVersionShowsTheUpdateNoticeThatOpensTheStore()
	{
		Assert.Null(PlayerRunTests.ScriptException(update.output));
		Assert.Contains(update.server + "check_version?app_type=A msg : {\"status\":0", update.output);
		Assert.Contains("= NoticePopup txt_msg.text = A new version is out.", update.output);
		Assert.Contains("[Application] OpenURL market://details?id=", update.output);
	}

	[Fact]
	public void ALogInWithNoNoticeToLoadStillOffersTheTouch()
	{
		Assert.Contains(taken.server + "get_noticelist", taken.output);
		Assert.Contains("= LoginController txt_touchTheScreen.gameObject.activeInHierarchy = True", taken.output);
	}

	[Fact]
	public void ConfirmRefusesATakenNickname()
	{
		Assert.Null(PlayerRunTests.ScriptException(taken.output));
		Assert.Contains(taken.server + "check_nickname msg : {\"status\":203}", taken.output);
		Assert.Contains("= CharacterSelectControllerNew go_manDuplication.activeInHierarchy = True", taken.output);
		Assert.Contains("= PopupTypeC txt_description.text = 닉네임 중복확인을 해주세요.", taken.output);
		Assert.DoesNotContain(taken.server + "update_user", taken.output);
	}

	[Fact]
	public void ABundleWhoseDownloadFailedIsDownloadedAgainAtTheNextStart()
	{
		string download = "PATH : " + missing.server + "data/1/item_option_1";
		Assert.Contains(download, missing.output);
		Assert.Contains(download, missing.Later("login-notice.txt"));
	}
}
