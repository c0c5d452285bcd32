using System.Text.Json.Nodes;
using Xunit;

// An account at level 17 (the tournament and FBA open from level 7) whose tournament is between rounds, so its
// ranking can be opened: the lobby's tournament and FBA screens, and a stage's triple mode (from level 17).
public class VeteranRun : PlayerRunTests.FirstRun
{
	public VeteranRun() : base(table =>
	{
		table["check_user"]["user_info"]["level"] = 17;
		table["get_league_info_m"]["league_list"][0]["league_status"] = 2;
	}) { }
}

public class VeteranRunTests : IClassFixture<VeteranRun>
{
	readonly VeteranRun first;
	public VeteranRunTests(VeteranRun first) { this.first = first; }

	[Theory]
	[InlineData("veteran.txt", "get_league_info_m get_league_rank_m view_map_m get_fba_info_m get_fba_achievelist_m get_fba_achievereward_m get_fba_atkuserinfo_m get_fba_historylist set_fba_find_m", "= TournamentController txt_recordType.text = cm|= TournamentController go_tournamentList.activeInHierarchy = False|= StagePopup go_x3Mode.activeInHierarchy = True|= UserInfo Instance().isx3Mode = True|= FishBallAttackController ticket = 5|= FBARewardPopupController go_weeklyRewardGrid.transform.childCount = 1|= EnemyFisheryInfoManager otherSeq = 2|= FishBallAttackController enemyFisheryInfoManager.gameObject.activeInHierarchy = True|= FishTankFBALogPopup FBALogInfoList = count 1|= EnemyFisheryInfoManager historySeq = 1|= FBAMatchingController gameObject.activeInHierarchy = True")]
	public void AVeteranOpensTheTournamentAndFishBallAttack(string example, string requests, string effects)
	{
		new PlayerRunTests(first).AReturningPlayerLogsInByItselfAndRunsTheLobbysJobs(example, requests, effects);
	}
}
