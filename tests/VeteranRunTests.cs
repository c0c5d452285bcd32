using System.Text.Json.Nodes;
using Xunit;

// An account at level 17 (the tournament, FBA and fish management open from level 7) whose tournament is between
// rounds, so its ranking can be opened, and with the coin the battle-fish prices ask: the lobby's tournament and FBA
// screens, a stage's triple mode (from level 17), a battle fish's compose, growth, evolution and transcend, and an
// attack lost.
public class VeteranRun : PlayerRunTests.FirstRun
{
	public VeteranRun() : base(table =>
	{
		table["check_user"]["user_info"]["level"] = 17;
		table["check_user"]["user_info"]["coin"] = 200000;
		table["get_league_info_m"]["league_list"][0]["league_status"] = 2;
	}) { }
}

public class VeteranRunTests : IClassFixture<VeteranRun>
{
	readonly VeteranRun first;
	public VeteranRunTests(VeteranRun first) { this.first = first; }

	[Theory]
	[InlineData("veteran.txt", "get_league_info_m get_league_rank_m view_map_m start_fishing mix_battlefish growth_battlefish evolution_battlefish ultimate_battlefish get_fba_info_m get_fba_achievelist_m get_fba_achievereward_m get_fba_atkuserinfo_m get_fba_historylist set_fba_find_m set_fba_end_m", "= TournamentController txt_recordType.text = cm|= TournamentController go_tournamentList.activeInHierarchy = False|= StagePopup go_x3Mode.activeInHierarchy = True|= UserInfo Instance().isx3Mode = True|= UserInfo Instance().hook -3|= UserInfo Instance().x3Count +1|= UserInfo Instance().coin -50000|= UserInfo Instance().getBattleFishs() -1|= FishPowerUpPopup fishInfo.level +1|= UserInfo Instance().coin -4000|= UserInfo Instance().coin -10000|= FishTranscendPopup textPowerUpPrice.text = 100,000|= UserInfo Instance().coin -100000|= FishTranscendPopup fishInfo.tier = 2|= FishBallAttackController ticket = 5|= FBARewardPopupController go_weeklyRewardGrid.transform.childCount = 1|= EnemyFisheryInfoManager otherSeq = 2|= FishBallAttackController enemyFisheryInfoManager.gameObject.activeInHierarchy = True|= FishTankFBALogPopup FBALogInfoList = count 1|= EnemyFisheryInfoManager historySeq = 1|= FBAMatchingController gameObject.activeInHierarchy = True|win  : 0|= ResultManager isWin = False|= UserInfo Instance().rankPoint +0|= FishBallAttackController ticket -1")]
	public void AVeteranOpensTheTournamentAndFishBallAttack(string example, string requests, string effects)
	{
		new PlayerRunTests(first).AReturningPlayerLogsInByItselfAndRunsTheLobbysJobs(example, requests, effects);
	}
}
