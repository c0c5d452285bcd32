// Stand-in for Unity's Time: game time moves on by a fixed step each frame of the loop (EngineHost.RunFrame),
// scaled by timeScale; unscaled values ignore timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 30f;

		public static float time { get; private set; }
		internal static float unscaledTime { get; private set; }
		public static float deltaTime { get { return Step * timeScale; } }
		public static float unscaledDeltaTime { get { return Step; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		internal static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += Step;
		}
		internal static void Reset()
		{
			time = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
