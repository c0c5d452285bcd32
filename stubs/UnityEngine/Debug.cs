// Stand-in for Unity's Debug: log lines go to standard output (flushed at once), errors and warnings prefixed.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object gate = new object();
		static void Write(string prefix, object message)
		{
			lock (gate) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); Console.Out.Flush(); }
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}
}
