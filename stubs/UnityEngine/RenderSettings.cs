// Stand-in for Unity's UnityEngine.RenderSettings: the scene's fog and sky settings, kept as plain
// static state (nothing is drawn).
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static Material skybox { get; set; }
	}
}
