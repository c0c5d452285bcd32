using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

// The server stand-in, started once in this process on a free port that GAME_SERVER (read by NetworkData) points at.
static class ServerFixture
{
	static bool started;

	// Before any test reads NetworkData, whose addresses are fixed when the class is first used.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void PickPort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port + "/");
	}

	public static void Start()
	{
		if (started) return;
		started = true;
		var main = Assembly.Load("GameServer").GetType("GameServer").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
		new Thread(() => main.Invoke(null, null)) { IsBackground = true }.Start();
		Thread.Sleep(300);
	}

	// Runs frames, a few milliseconds apart so that replies can arrive, until the condition holds (at most 20 s).
	public static bool RunUntil(Func<bool> condition)
	{
		var end = DateTime.UtcNow.AddSeconds(20);
		while (!condition())
		{
			if (DateTime.UtcNow > end) return false;
			EngineHost.RunFrame();
			Thread.Sleep(2);
		}
		return true;
	}
}
