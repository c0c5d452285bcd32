// Stand-in for Unity's immediate-mode GUI: UnityEngine.GUI, GUIStyle, GUIStyleState. A headless
// run draws nothing, so GUI.Label does nothing; styles keep what is set on them.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
