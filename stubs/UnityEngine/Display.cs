// Stand-in for Unity's UnityEngine.Display: the one screen of a headless run, 1280 x 720.
namespace UnityEngine
{
	public class Display
	{
		public static Display main { get; } = new Display();

		public int systemWidth { get; } = 1280;
		public int systemHeight { get; } = 720;
	}
}
