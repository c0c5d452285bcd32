// The start: the Unity host's part and no more. It registers each scene's root scripts, loads 9_login and
// runs frames; the player's input comes as lines on standard input:
//   <n>                          run n frames
//   touch [x y]                  a tap on the screen (mouse down for one frame, then up)
//   key <KeyCode>                a key press (down for one frame), e.g. key Escape for the back key
//   call <Script> <Method> [args...]   what a wired button does: a public handler of a scene script (an object
//                                      argument is a scene object's name; <Script>@<object> = the script on
//                                      the object of that name)
//   type <Script> <field> <text>       the player types into the input field a scene script holds in that field
//   show <Script|Class> <a.b.c>        prints what the screen shows: a member path (fields, properties, methods
//                                      without arguments as name()) from a scene script, or from a class's statics
//   quit
// Debug.Log goes to standard output.
using System;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Scenes.Register();
		EngineHost.LoadScene(SeceneInfo.SECENE_LOGIN);

		int frameMs = int.TryParse(Environment.GetEnvironmentVariable("PLAYER_FRAME_MS"), out int ms) ? ms : 5;
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				switch (words[0])
				{
					case "quit":
						return;
					case "touch":
						var at = words.Length >= 3 ? new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0) : new Vector3(640, 360, 0);
						Input.SetMouseButton(0, true, at);
						EngineHost.RunFrame();
						Input.SetMouseButton(0, false, at);
						EngineHost.RunFrame();
						break;
					case "key":
						Input.SetKeyDown(Enum.Parse<KeyCode>(words[1], true));
						EngineHost.RunFrame();
						break;
					case "call":
						var result = EngineHost.CallHandler(words[1], words[2], words[3..]);
						if (result != null) Console.WriteLine(result);
						break;
					case "type":
						var script = EngineHost.FindInScene(words[1]);
						var input = (UnityEngine.UI.InputField)script.GetType().GetField(words[2], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(script);
						input.text = string.Join(" ", words[3..]);
						break;
					case "show":
						Console.WriteLine("= " + words[1] + " " + words[2] + " = " + Show(words[1], words[2]));
						break;
					default:
						for (int i = int.Parse(words[0]); i > 0 && !EngineHost.QuitRequested; i--)
						{
							EngineHost.RunFrame();
							Thread.Sleep(frameMs);
						}
						break;
				}
			}
			catch (Exception e) // a command that names no such script, method or field
			{
				Console.WriteLine("? " + e.Message);
			}
		}
	}

	// The value at the end of the member path, from the scene script of that name or from the class's statics; a
	// collection shows its count.
	static object Show(string start, string path)
	{
		object value = EngineHost.FindInScene(start);
		Type type = value?.GetType() ?? typeof(LoginController).Assembly.GetType(start, true);
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (string part in path.Split('.'))
		{
			string name = part.TrimEnd('(', ')');
			FieldInfo field = type.GetField(name, all);
			value = part.EndsWith("()") ? type.GetMethod(name, all, Type.EmptyTypes).Invoke(value, null)
				: field != null ? field.GetValue(value) : type.GetProperty(name, all).GetValue(value);
			if (value == null) return "null";
			type = value.GetType();
		}
		return value is System.Collections.ICollection c && !(value is string) ? "count " + c.Count : value;
	}
}
