// Stand-in for Unity's UnityEngine.Handheld: a headless run has no motor, so Vibrate does nothing.
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
