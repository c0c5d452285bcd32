using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The start's example runs (player/examples) against a server stand-in of their own. The first run takes a new guest
// through character select to the first tutorial fishing in 4_game; each later run logs in again by
// itself from the PlayerPrefs the first run left, opens the lobby and drives one part of the game through the public
// handlers that its buttons call.
[TestCaseOrderer("PlayerRunTests+WrittenOrder", "Tests")]
public class PlayerRunTests : IClassFixture<PlayerRunTests.FirstRun>
{
	// The runs of a class share one account, whose state on the server each run leaves to the next: they run in the
	// order they are written (a theory's rows in theirs).
	public class WrittenOrder : ITestCaseOrderer
	{
		public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
		{
			var ordered = new List<TTestCase>(testCases);
			ordered.Sort((a, b) => Place(a).CompareTo(Place(b)));
			return ordered;
		}

		static (int, int) Place(ITestCase test)
		{
			MethodInfo method = test.TestMethod.Method.ToRuntimeMethod();
			int row = 0;
			foreach (InlineDataAttribute data in method.GetCustomAttributes<InlineDataAttribute>())
			{
				if (test.TestMethodArguments != null && Equals(data.GetData(method).First()[0], test.TestMethodArguments[0])) break;
				row++;
			}
			return (method.MetadataToken, row);
		}
	}

	public class FirstRun : IDisposable
	{
		public readonly string server, prefs, savedPrefs, output;
		readonly Process gameServer;

		public FirstRun() : this(null) { }

		// table: what this server's reply table holds other than the shipped one (an account at another level, say);
		// example: the run that makes the account.
		protected FirstRun(Action<JsonObject> table, string example = "first-run.txt")
		{
			string root = TestEnv.Fresh();
			string replies = null;
			if (table != null)
			{
				var shipped = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies.json")));
				table(shipped);
				File.WriteAllText(replies = Path.Combine(root, "replies.json"), shipped.ToJsonString());
			}
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = "http://127.0.0.1:" + port + "/";
			gameServer = Start("GameServer.dll", server, false, replies);
			for (int i = 0; i < 100 && !Listening(port); i++) System.Threading.Thread.Sleep(100);
			output = RunPlayer(example, server);
			savedPrefs = Path.Combine(root, "saved");
			Directory.CreateDirectory(savedPrefs);
			prefs = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
			foreach (string file in Directory.GetFiles(prefs))
				File.Copy(file, Path.Combine(savedPrefs, Path.GetFileName(file)));
		}

		// A later run: it starts from the PlayerPrefs the first run left.
		public string Later(string example)
		{
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", prefs);
			foreach (string file in Directory.GetFiles(savedPrefs))
				File.Copy(file, Path.Combine(prefs, Path.GetFileName(file)), true);
			return RunPlayer(example, server);
		}

		public void Dispose() { gameServer.Kill(); gameServer.Dispose(); }
	}

	readonly FirstRun first;
	public PlayerRunTests(FirstRun first) { this.first = first; }

	[Fact]
	public void ANewGuestChoosesACharacterAndPlaysTheTutorialFishing()
	{
		string log = first.output;
		Assert.Null(ScriptException(log));
		Assert.Contains(first.server + "create_user msg : {\"status\":0", log);
		Assert.Contains(first.server + "update_user msg : {\"status\":0", log);
		Assert.Contains("[Analytics] Game Scene", log);
		Assert.Contains(first.server + "start_fishing msg : {\"status\":0", log);
		Assert.Contains("grade  : 5", log);
		Assert.Contains(first.server + "update_fishing msg : {\"status\":0", log);
		Assert.Contains("= UserInfo Instance().coin = 10010", log);
		// Each step of the tutorial fishing comes before the fish is landed (the tension, buff, jump and box steps); then
		// the equip-rod tutorial equips a rod (step 4) and the boss tutorial casts for its boss (step 5).
		foreach (string step in new[] { "TENSION_HIGH_TUTORIAL", "TENSION_LOW_TUTORIAL", "BUFF_TUTORIAL", "JUMP_TOUCH", "GET_BOX" })
			Assert.Contains("normalFishingTutorialStep : " + step + " ", log);
		Assert.Contains(first.server + "equip_item msg : {\"status\":0", log);
		Assert.Contains("tutorial_step  : 4", log);
		Assert.Contains("tutorial_step  : 5\nfish_seq  : 3048", log.Replace("\r", ""));
		// The tutorials go on to the fish tutorial's step 8 and its end, which ends the tutorial mode.
		Assert.Contains(first.server + "update_tutorial_m msg : {\"status\":0", log);
		Assert.Contains("tutorial_step  : 8", log);
		Assert.Contains("= UserInfo Instance().tutorialStep = 8", log);
		Assert.Contains("= Statics isTutorial = False", log);
	}

	[Theory]
	[InlineData("second-run.txt", "get_new_alram_info check_post get_display_board_list view_map_m viewstore view_quest_m view_post view_ranking view_friend view_fish_book_m", "= MapController mapCoastList = count 5|= LobbyController exitPopup.gameObject.activeInHierarchy = True")]
	[InlineData("myroom.txt", "equip_item unequip_item use_item lock_item enchant_item evolution_item cell_item broken_item pickskill_m exten_inven get_temp_invenlist get_temp_invenitems", "= UserInfo Instance().equipRod.invenSeq = 1001|= UserInfo Instance().equipCostume.invenSeq = 9|= ItemDetailPopup itemInfo.isWear = False|= UserInfo Instance().potionBuffDic +1|= ItemDetailPopup itemInfo.isLock = True|= ItemPowerUpPopup itemInfo.enchantLevel +1|= UserInfo Instance().emerald -10|= ItemDetailPopup itemInfo.item.itemName = Rod 14|= UserInfo Instance().emerald -100|= ItemDetailPopup itemInfo.item.itemName = Rod 11|= UserInfo Instance().emerald -50|= ItemDetailPopup buttonUi.sell.gameObject.activeInHierarchy = True|= UserInfo Instance().coin +100|= UserInfo Instance().emerald +10|= UserInfo Instance().skillPoint -1|= AddSlotPopup txtMoneyCount.text = 50|= UserInfo Instance().cash -50|= UserInfo Instance().equipTabCount +5|= UserInfo Instance().tempItemList = count 1|= UserInfo Instance().getItems() +1")]
	[InlineData("shopmail.txt", "view_post receive_post receive_all_post receive_quest_reward_m receive_attendance viewstore usestore usestore_before get_mileagereward_m check_nickname", "= PostControllerNew coinDictionary = count 2|= UserInfo Instance().coin +500|= UserInfo Instance().emerald +10|= MissionSlot missionInfo.isGetReward = True|= UserInfo Instance().coin +100|= UserInfo Instance().attendanceDay = 2|= UserInfo Instance().coin +100|= ShopController shopInfoDictionary = count 7|= UserInfo Instance().hook +5|= UserInfo Instance().coin +1000|= UserInfo Instance().emerald -10|= UserInfo Instance().getItems() +1|[Store] purchase of ruby_100 declined|= PopupTypeC img_item.sprite.name = ic_item_1|= ChangeNickNamePopup textNickNameCheckResult.text = This nickname can be used.")]
	[InlineData("screens.txt", "get_farminfo_m get_farm_emerald_m set_fba_fish exten_aquarium upgrade_aquarium usestore", "= UserInfo Instance().coin = 3710|= UserInfoController Instance.textUserLevel.text = 1|= FlashNoticeController objectFoxyPackageButtons.activeInHierarchy = True|= ItemMakeController selectMakeSlot.itemMakeInfo.makeSeq = 1|= NoticeController webViewObject.url = news_5|= HelpPopupControllerNew guideFinger.activeInHierarchy = True|= FishManagementProducePopup buffInfoDic = count 2|= UserInfo Instance().emerald +30|= ItemSlot@fishSlotPrefab(Clone) fishInfo.myFishSeq = 11|= BattleFishComposePopup fishInfoSelect.myFishSeq = 15|= FishTankListPopup textBuyPopupPrice.text = 50|= UserInfo Instance().coin -50|= AquariumUpgradePopup textPrice.text = 1,000|= UserInfo Instance().coin -1000|= UserInfo Instance().aquariumLevel = 2|upgrade_aquarium msg : {\"status\":601}|= UserInfo Instance().getItems() +1|= GachaOpenPopup gachaItemSlotSingle.itemName.text = Rod 13|= GachaOpenPopup gameObject.activeInHierarchy = False|= GachaOpenPopup itemInfoList = count 1|= GachaOpenPopup transform.gameObject.activeInHierarchy = False")]
	[InlineData("fishery.txt", "get_aquariuminfo sell_fish get_farminfo_m upgrade_aquariumbuff lock_battlefish set_fba_fish set_fba_ceofish ultimate_battlefish usestore_before get_fba_defreward get_fba_historylist", "= FishDetailPopup fishInfo.fbaFishSeq = 3|= UserInfo Instance().coin +100|= UserInfo Instance().cash -100|= UserInfo Instance().fishTankBuffInfoDefense.level = 2|= FishTankProducePopup textDefenseGold.text = 0|= FishTankFBALogPopup gameObject.activeInHierarchy = True")]
	[InlineData("language.txt", "get_display_board_list view_map_m", "= MapController txtMapNamePopup.text = Coast|= MapController txtMapNamePopup.text = 해안")]
	[InlineData("mapsocial.txt", "view_map_m view_stage_m start_fishing update_fishing receive_stage_reward_renewal_m view_fish_book_m get_fishbookreward_m get_themebookreward_m get_worldfishrecord_m view_friend recommend_friend search_friend request_friend view_response_friend response_friend remove_friend receive_friend_connect_reward get_fba_atkuserinfo_m view_ranking", "= MapController gameObject.activeInHierarchy = True|= StagePopup txt_stageTitle.text = Stage 1|= UserInfo Instance().isx3Mode = True|= FishBookControllerNew txt_stageName.text = Coast 1-1|= FishBookControllerNew gameObject.activeInHierarchy = True|= FishBookControllerNew mapType = 1|= PopupTypeC txt_description.text = The reward was sent to your mail.|= ThemeSlot themeSlotInfo.isRewardYN = True|= FishBookRecordPopup gameObject.activeInHierarchy = True|= BoxRewardListPopup gameObject.activeInHierarchy = True|= FishBookControllerNew anim_reward.state = Item_Synthesis_Effect|= FriendController textMyFriendCount.text = (1/30)|= UserInfo Instance().coin +0|= EnemyFisheryInfoManager txt_title.text = rival's fishery|= FriendController textMyFriendCount.text = (0/10)|= FriendController friendDictionary = count 1|= FriendController friendDictionary.Count = 0|= FriendController friendDictionary.Keys = count 1|= FriendController friendDictionary = count 2|= FriendController friendDictionary.Values = count 0|= FriendSlotNew textFriendName.text = Fisher04|= FriendController friendDictionary.Keys.Count = 1|= RankingControllerNew gameObject.activeInHierarchy = True|= GameManager state = Success|= StagePopup go_rewardComplete.activeInHierarchy = True|= StagePopup gameObject.activeInHierarchy = True|= UserInfo Instance().coin +10", "other_seq=0")]
	[InlineData("account.txt", "receive_post receive_make_item lock_item lock_battlefish mix_battlefish check_user delete_user_m", "= UserInfo Instance().coin = 2771|= StagePopup go_rewardComplete.activeInHierarchy = True|= UserInfo Instance().getItems() +1|= PostControllerNew coinDictionary = count 3|= UserInfo Instance().getItems() +1|ItemDetailPopup itemInfo.isLock = True|ItemDetailPopup itemInfo.isLock = False|FishDetailPopup fishInfo.isLock = True|FishDetailPopup fishInfo.isLock = False|= ItemSlot@equipFishSlots2 fishInfo.myFishSeq = 11|FishTranscendPopup fishInfo.myFishSeq = 15|mix_battlefish msg : {\"status\":301}|= UserInfo Instance().getBattleFishs() +0|= PopupTypeC txt_description.text = Not enough coins.|buttonSecession.enabled = True|buttonGoogleLogin.gameObject.activeInHierarchy = True|nickName = Fisher99|= ItemSlot@equipFishSlots2 fishInfo.isLock = True")]
	// effects: what the screen shows after the jobs, as the run's `show` lines print it ('|' between lines).
	public void AReturningPlayerLogsInByItselfAndRunsTheLobbysJobs(string example, string requests, string effects, string absent = null)
	{
		Checked(example, requests, effects, absent);
	}

	// The run's log, its requests and effects checked as above.
	internal string Checked(string example, string requests, string effects, string absent = null)
	{
		string log = first.Later(example);
		Assert.Null(ScriptException(log));
		Assert.DoesNotContain(first.server + "create_user", log);
		Assert.Contains("[Analytics] Lobby Scene", log);
		foreach (string path in requests.Split(' '))
			Assert.Contains(first.server + path, log);
		var counted = new HashSet<string>();
		foreach (string effect in (effects ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries))
			AssertEffect(effect, log, counted);
		if (absent != null) Assert.DoesNotContain(absent, log);
		return log;
	}

	// The lobby's make screen opens a recipe in its own popup; the back key closes a fish's detail; settings show the
	// version, and the volume buttons move the slider, whose change sets the volume, its label and the saved preference.
	[Fact]
	public void TheMakePopupFishDetailAndSettingsVolumeWork()
	{
		AReturningPlayerLogsInByItselfAndRunsTheLobbysJobs("settings.txt", "view_make get_aquariuminfo",
			"= ItemMakeController itemMakePopup.gameObject.activeInHierarchy = True|= FishTankManagementPopup selectItemDetailPopup.gameObject.activeInHierarchy = False|= SettingController textVersion.text = a.0.1|= SettingController textFXVolumeValue.text = 80|= SettingController textBGVolumeValue.text = 80");
		string prefs = File.ReadAllText(Path.Combine(first.prefs, "playerprefs.txt"));
		Assert.Contains("sound_fx_volume\tf\t0.8", prefs);
		Assert.Contains("sound_bg_volume\tf\t0.8", prefs);
	}

	// An effect is a line the log shows, or "<show line's start> +N" (or -N): a number the run shows twice in a row
	// (a show before a job and one after it) that the job changed by N, whatever the account held before the run; each
	// such change counts for one effect (counted: the changes already counted).
	internal static void AssertEffect(string effect, string log, HashSet<string> counted)
	{
		Match change = Regex.Match(effect, @"^(.+) ([+-]\d+)$");
		if (!change.Success)
		{
			Assert.Contains(effect, log);
			return;
		}
		var shown = new List<long>();
		foreach (Match line in Regex.Matches(log, "^" + Regex.Escape(change.Groups[1].Value) + @" = (?:count )?(-?\d+)\r?$", RegexOptions.Multiline))
			shown.Add(long.Parse(line.Groups[1].Value));
		bool found = false;
		for (int i = 1; i < shown.Count && !found; i++)
			found = shown[i] - shown[i - 1] == long.Parse(change.Groups[2].Value) && counted.Add(change.Groups[1].Value + " " + i);
		Assert.True(found, effect + ": the run shows " + string.Join(", ", shown));
	}

	// The back key at log-in opens the exit popup: its close hides it, its confirm quits the game.
	[Fact]
	public void TheBackKeyOpensTheExitPopupAndItsConfirmQuits()
	{
		string log = first.Later("exit.txt");
		Assert.Null(ScriptException(log));
		Assert.Equal(new[] { "True", "False", "True" }, Shown(log, "= ExitPopup gameObject.activeInHierarchy = "));
		Assert.EndsWith("[Application] Quit", log.TrimEnd());
	}

	// What each of the run's show lines with that start printed, in order.
	internal static string[] Shown(string log, string prefix)
	{
		return log.Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).Trim()).ToArray();
	}

	// The first exception a script threw and the engine logged (as Unity does), with the lines after it; null if none.
	internal static string ScriptException(string log)
	{
		int at = log.IndexOf("\nException: ");
		return at < 0 ? null : log.Substring(at, Math.Min(1500, log.Length - at));
	}

	static bool Listening(int port)
	{
		try { using (new TcpClient("127.0.0.1", port)) return true; }
		catch (SocketException) { return false; }
	}

	static Process Start(string dll, string server, bool talk, string replies = null)
	{
		var info = new ProcessStartInfo("dotnet", dll) { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = talk, RedirectStandardOutput = talk };
		info.Environment["GAME_SERVER"] = server;
		if (replies != null) info.Environment["GAME_SERVER_REPLIES"] = replies;
		return Process.Start(info);
	}

	internal static string RunPlayer(string example, string server)
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "player", "examples"))) dir = Path.GetDirectoryName(dir);
		using var player = Start("Player.dll", server, true);
		player.StandardInput.Write(File.ReadAllText(Path.Combine(dir, "player", "examples", example)));
		player.StandardInput.Close();
		string output = player.StandardOutput.ReadToEnd();
		Assert.True(player.WaitForExit(120000));
		return output;
	}
}

// The fight in 4_game from the lobby (stages, the boss, the game menu, a tournament, a fish ball attack) with a level-7
// account (the level that opens the tournament and the fish ball attack) whose angler's attack and strength beat a fish
// in a few hits.
[TestCaseOrderer("PlayerRunTests+WrittenOrder", "Tests")]
public class GameRunTests : IClassFixture<GameRunTests.Level7>
{
	public class Level7 : PlayerRunTests.FirstRun
	{
		public Level7() : base(Table) { }

		// The shipped table with the account at level 7, attack 40 and strength 60.
		internal static void Table(JsonObject table)
		{
			var user = table["check_user"]["user_info"]; user["level"] = 7; user["atk"] = 40; user["str"] = 60;
		}
	}

	readonly Level7 first;
	public GameRunTests(Level7 first) { this.first = first; }

	[Theory]
	[InlineData("stage.txt", "start_fishing update_fishing view_map_m", "= GameManager stageInfo.stageSeq = 2|= ResultManager GetFishGrade() = 1|= UserInfo Instance().hook -1|= UserInfo Instance().exp +5|= StagePopup txt_stageTitle.text = Stage 7|= GameManager stageInfo.stageSeq = 7|= GameManager state = Fail|fishing_fail  : 1|= UserInfo Instance().getItems() +0|= UserInfo Instance().getItems() +1|= FishTankManager gameObject.activeInHierarchy = True")]
	public void ALevel7PlayerFishesInTheGameScene(string example, string requests, string effects)
	{
		new PlayerRunTests(first).AReturningPlayerLogsInByItselfAndRunsTheLobbysJobs(example, requests, effects);
	}

	// The game's menu (its fishery too); a boss won, then lost at its retry: the clear panel alone after the first fight's
	// end, the fail panel alone after the second's. The stage's loading opens the game scene by its own branch, and the
	// boss's defence buff doubles its defence once.
	[Fact]
	public void ALevel7PlayerOpensTheGameMenuAndWinsThenLosesABoss()
	{
		string log = new PlayerRunTests(first).Checked("menuboss.txt", "view_post view_quest_m get_aquariuminfo update_fishing view_map_m", "= ShopController gameObject.activeInHierarchy = True|= MyRoomController gameObject.activeInHierarchy = True|= PostControllerNew gameObject.activeInHierarchy = True|= MissionControllerNew gameObject.activeInHierarchy = True|= FishTankManager ui.fishTankManagementPopup.gameObject.activeInHierarchy = True|= GameManager stageInfo.stageSeq = 5|= GameManager fish.defence = 2|= UnlockMapStagePopup txt_stageLevel.text = Lv.7");
		Assert.DoesNotContain("LobbyLoading : 4_game", log);
		Assert.Equal(new[] { "True", "False" }, PlayerRunTests.Shown(log, "= GameManager ui.anim_boss_clear.gameObject.activeInHierarchy = "));
		Assert.Equal(new[] { "False", "True" }, PlayerRunTests.Shown(log, "= GameManager ui.anim_boss_fail.gameObject.activeInHierarchy = "));
	}
}

// A level-7 account with no fish ball attack tickets left: the attack's start offers the one way to go on (no premium
// currency: buy some); a fight's pause stands the fight still until it ends.
public class PauseRunTests : IClassFixture<PauseRunTests.NoTickets>
{
	public class NoTickets : PlayerRunTests.FirstRun
	{
		public NoTickets() : base(table =>
		{
			GameRunTests.Level7.Table(table);
			table["check_user"]["user_info"]["cash"] = 0;
			table["get_fba_info_m"]["fba_info"]["ticket"] = 0;
		}) { }
	}

	readonly NoTickets first;
	public PauseRunTests(NoTickets first) { this.first = first; }

	[Fact]
	public void TheTicketPopupOffersOneWayAndThePauseStandsTheFightStill()
	{
		string log = first.Later("pause.txt");
		Assert.Null(PlayerRunTests.ScriptException(log));
		foreach (string path in "get_fba_info_m start_fishing".Split(' '))
			Assert.Contains(first.server + path, log);
		foreach (string effect in "= FishBallAttackController ticket = 0|= FishBallAttackController go_buyRuby.activeInHierarchy = True|= FishBallAttackController go_rubyFBA.activeInHierarchy = False|= GameManager state = Fighting|= GameManager ui.pausePopup.activeInHierarchy = True".Split('|'))
			Assert.Contains(effect, log);
		// The fish's distance and hp when the pause opens and 90 frames later.
		var distances = PlayerRunTests.Shown(log, "= PoGameManager GetDistance() = ");
		var hps = PlayerRunTests.Shown(log, "= GameManager fish.hp = ");
		Assert.Equal(distances[0], distances[1]);
		Assert.Equal(hps[0], hps[1]);
	}
}

// A won fish ball attack moves an account at step 8 on to the fishery-attack tutorial (step 9), so the tournament and
// the fish ball attack run on a level-7 account of their own, one that has joined the tournament (between rounds, so
// its join button is the player's choice): the result visits the attack's defender, and the joined tournament's button
// asks before its OK starts the game.
public class LeagueRunTests : IClassFixture<LeagueRunTests.Joined>
{
	public class Joined : PlayerRunTests.FirstRun
	{
		public Joined() : base(table =>
		{
			GameRunTests.Level7.Table(table);
			var league = table["get_league_info_m"]["league_list"][0]; league["league_status"] = 2; league["info_seq"] = 1;
		}) { }
	}

	readonly Joined first;
	public LeagueRunTests(Joined first) { this.first = first; }

	[Fact]
	public void ALevel7PlayerPlaysATournamentAndWinsAFishBallAttack()
	{
		new PlayerRunTests(first).AReturningPlayerLogsInByItselfAndRunsTheLobbysJobs("league.txt", "set_league_join_m set_league_end_m get_fba_info_m set_fba_find_m set_fba_end_m get_fba_atkuserinfo_m",
			"= GameManager stageInfo.tournamentValue = 27|= UserInfo Instance().coin +10|= GameManager fishBallAttackController.gameObject.activeInHierarchy = True|= ResultManager isWin = True|&other_seq=2 msg : {|= EnemyFisheryInfoManager gameObject.activeInHierarchy = True|= UserInfo Instance().coin +0|= GameManager stageInfo.tournamentViewSeq = 1");
	}
}

// A level-7 account at tutorial step 9 whose character and nickname are chosen, one catch short of level 8 (exp 95 of
// its total_exp 100): the log-in opens the lobby on the fish ball attack tutorial, played to its end; then a catch takes
// it to level 8 and the next one doesn't, and the next log-in keeps what the level-up gave. The same tutorial on a full
// defence line-up: the fish picked takes the place of the defender touched next.
public class FBATutorialRunTests : IClassFixture<FBATutorialRunTests.AtStep9>, IClassFixture<FBATutorialRunTests.FullLineUp>
{
	public class AtStep9 : PlayerRunTests.FirstRun
	{
		public AtStep9() : base(Table, "fba-tutorial.txt") { }

		internal static void Table(JsonObject table)
		{
			GameRunTests.Level7.Table(table);
			var user = table["check_user"]["user_info"]; user["exp"] = 95; user["tutorial_step"] = 9; user["choose_character"] = 1; user["nickname"] = "Fisher01";
		}
	}

	public class FullLineUp : PlayerRunTests.FirstRun
	{
		public FullLineUp() : base(table =>
		{
			AtStep9.Table(table);
			var aquarium = table["get_aquariuminfo"]["aquarium_info"];
			foreach (int fish in new[] { 1, 2 })
				((JsonArray)aquarium["battle_fish_list"]).Add(aquarium["fish_list"][fish].DeepClone());
		}, "fba-tutorial-full.txt") { }
	}

	readonly AtStep9 first;
	readonly FullLineUp full;
	public FBATutorialRunTests(AtStep9 first, FullLineUp full) { this.first = first; this.full = full; }

	[Fact]
	public void TheFishBallAttackTutorialEndsAndALevelUpKeepsTheNextLevelsRow()
	{
		string log = Ended(first);
		// The tutorial's text is hidden while the management screen waits on a fish, shown once one is registered.
		Assert.Equal(new[] { "False", "True" }, PlayerRunTests.Shown(log, "= TutorialManager ui.go_big.activeInHierarchy = "));
		// The first catch answers level 8 with its row, whose popup shows the attack raised and the reward paid; the
		// second catch is no level-up.
		string[] catches = log.Split('\n').Where(l => l.StartsWith(first.server + "update_fishing msg : ")).ToArray();
		Assert.Equal(2, catches.Length);
		Assert.Contains("\"level\":8,", catches[0]);
		Assert.Contains("\"total_exp\":800", catches[0]);
		Assert.DoesNotContain("\"level\"", catches[1]);
		Assert.Equal(new[] { "True", "False" }, PlayerRunTests.Shown(log, "= LevelUpPopup gameObject.activeInHierarchy = "));
		foreach (string effect in "= LevelUpPopup statusAttackBefore.text = 40|= LevelUpPopup statusAttackAfter.text = 47|= LevelUpPopup textReward.text = +800|= UserInfo Instance().level = 8|= UserInfo Instance().levelUpExp = 800|= UserInfo Instance().ATK = 47|= UserInfo Instance().coin = 10820".Split('|'))
			Assert.Contains(effect, log);
		PlayerRunTests.AssertEffect("= UserInfo Instance().coin +810", log, new HashSet<string>());
	}

	[Fact]
	public void AFishRegisteredInADefendersPlaceEndsTheTutorialToo()
	{
		string log = Ended(full);
		Assert.Contains("= TutorialManager fbaTutorialStep = SELECT_EQUIP_FISH", log);
		Assert.Contains("= TutorialManager fbaTutorialStep = TEXT_02", log);
	}

	// The run's log, in which the tutorial's fish was registered with the server and the tutorial ended (its step 10,
	// tutorial mode off).
	static string Ended(PlayerRunTests.FirstRun run)
	{
		Assert.Null(PlayerRunTests.ScriptException(run.output));
		Assert.Contains(run.server + "set_fba_fish msg : {\"status\":0", run.output);
		Assert.Contains("= UserInfo Instance().tutorialStep = 10", run.output);
		Assert.Contains("= Statics isTutorial = False", run.output);
		return run.output;
	}
}
