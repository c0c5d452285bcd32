using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The start's example runs (player/examples) against a server stand-in of their own. The first run takes a new guest
// through character select to the first tutorial fishing in 4_game (J9-J11, J24-J28); each later run logs in again by
// itself from the PlayerPrefs the first run left, opens the lobby and drives one part of the game through the public
// handlers that its buttons call.
public class PlayerRunTests : IClassFixture<PlayerRunTests.FirstRun>
{
	public sealed class FirstRun : IDisposable
	{
		public readonly string server, prefs, savedPrefs, output;
		readonly Process gameServer;

		public FirstRun()
		{
			string root = TestEnv.Fresh();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = "http://127.0.0.1:" + port + "/";
			gameServer = Start("GameServer.dll", server, false);
			for (int i = 0; i < 100 && !Listening(port); i++) System.Threading.Thread.Sleep(100);
			output = RunPlayer("first-run.txt", server);
			savedPrefs = Path.Combine(root, "saved");
			Directory.CreateDirectory(savedPrefs);
			prefs = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
			foreach (string file in Directory.GetFiles(prefs))
				File.Copy(file, Path.Combine(savedPrefs, Path.GetFileName(file)));
		}

		public void Dispose() { gameServer.Kill(); gameServer.Dispose(); }
	}

	readonly FirstRun first;
	public PlayerRunTests(FirstRun first) { this.first = first; }

	[Fact]
	public void ANewGuestChoosesACharacterAndPlaysTheTutorialFishing()
	{
		string log = first.output;
		Assert.DoesNotContain("Exception", log);
		Assert.Contains(first.server + "create_user msg : {\"status\":0", log);
		Assert.Contains(first.server + "update_user msg : {\"status\":0", log);
		Assert.Contains("[Analytics] Game Scene", log);
		Assert.Contains(first.server + "start_fishing msg : {\"status\":0", log);
		Assert.Contains("grade  : 5", log);
		Assert.Contains(first.server + "update_fishing msg : {\"status\":0", log);
	}

	[Theory]
	[InlineData("second-run.txt", "get_new_alram_info check_post get_display_board_list view_map_m viewstore view_quest_m view_post view_ranking view_friend view_fish_book_m")]
	public void AReturningPlayerLogsInByItselfAndRunsTheLobbysJobs(string example, string requests)
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", first.prefs);
		foreach (string file in Directory.GetFiles(first.savedPrefs))
			File.Copy(file, Path.Combine(first.prefs, Path.GetFileName(file)), true);
		string log = RunPlayer(example, first.server);
		Assert.DoesNotContain("Exception", log);
		Assert.DoesNotContain(first.server + "create_user", log);
		Assert.Contains("[Analytics] Lobby Scene", log);
		foreach (string path in requests.Split(' '))
			Assert.Contains(first.server + path, log);
	}

	static bool Listening(int port)
	{
		try { using (new TcpClient("127.0.0.1", port)) return true; }
		catch (SocketException) { return false; }
	}

	static Process Start(string dll, string server, bool talk)
	{
		var info = new ProcessStartInfo("dotnet", dll) { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = talk, RedirectStandardOutput = talk };
		info.Environment["GAME_SERVER"] = server;
		info.Environment["PLAYER_FRAME_MS"] = "2";
		return Process.Start(info);
	}

	static string RunPlayer(string example, string server)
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
