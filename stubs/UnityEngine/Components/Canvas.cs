// Stand-in for Unity's Canvas and CanvasGroup: settings kept as set; nothing is drawn.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
	}
}
