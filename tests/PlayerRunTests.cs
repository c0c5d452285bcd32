using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The README's two runs of the start (player/examples), against a server stand-in of their own: a new guest plays the
// first tutorial fishing in 4_game (J9-J11, J24-J28), then logs in again by itself and opens the lobby's panels (J12,
// J13 and the panels' first requests).
public class PlayerRunTests
{
	[Fact]
	public void TheFirstRunPlaysTheTutorialFishingAndTheSecondOpensTheLobby()
	{
		TestEnv.Fresh();
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		string server = "http://127.0.0.1:" + port + "/";
		probe.Stop();
		using var gameServer = Start("GameServer.dll", server, false);
		try
		{
			Assert.True(WaitForPort(port));

			string first = RunPlayer("first-run.txt", server);
			Assert.DoesNotContain("Exception", first);
			Assert.Contains(server + "create_user msg : {\"status\":0", first);
			Assert.Contains(server + "update_user msg : {\"status\":0", first);
			Assert.Contains("[Analytics] Game Scene", first);
			Assert.Contains(server + "start_fishing msg : {\"status\":0", first);
			Assert.Contains("grade  : 5", first);
			Assert.Contains(server + "update_fishing msg : {\"status\":0", first);

			string second = RunPlayer("second-run.txt", server);
			Assert.DoesNotContain("Exception", second);
			Assert.DoesNotContain(server + "create_user", second);
			Assert.Contains(server + "check_user msg : {\"status\":0", second);
			Assert.Contains("[Analytics] Lobby Scene", second);
			foreach (string path in new[] { "get_new_alram_info", "check_post", "get_display_board_list", "view_map_m", "viewstore", "view_quest_m", "view_post", "view_ranking", "view_friend", "view_fish_book_m" })
				Assert.Contains(server + path, second);
		}
		finally
		{
			gameServer.Kill();
		}
	}

	static bool WaitForPort(int port)
	{
		for (int i = 0; i < 100; i++)
		{
			try { using (new TcpClient("127.0.0.1", port)) return true; }
			catch (SocketException) { System.Threading.Thread.Sleep(100); }
		}
		return false;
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
