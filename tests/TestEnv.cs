/*
 * Gives each test a new temporary root folder and points the persistent-data path at it through an
 * environment variable. When tables are given, it writes each one as Resources/TextData/name.txt
 * and points the resources variable there. It then resets EngineHost and clears Localization's
 * static instance field by reflection. Tests run one at a time because these variables and statics
 * are shared by the whole process.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine for each test: its own persistent folder (PlayerPrefs) and, where given, its own Resources tables.
static class TestEnv
{
	public static string Fresh(params (string name, string text)[] textData)
	{
		string root = Path.Combine(Path.GetTempPath(), "fishing-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "persistent"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(root, "persistent"));
		if (textData.Length > 0)
		{
			Directory.CreateDirectory(Path.Combine(root, "Resources", "TextData"));
			foreach (var (name, text) in textData)
				File.WriteAllText(Path.Combine(root, "Resources", "TextData", name + ".txt"), text);
			Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(root, "Resources"));
		}
		else
			Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
		EngineHost.Reset();
		// Nulling the private static field means the next Localization.Instance is not the one an
		// earlier test left behind.
		typeof(Localization).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		return root;
	}
}
