// Stand-in for Unity's Camera: its settings are kept as set; nothing is rendered. Screen and world points map
// one to one (an identity projection), and a screen ray starts at the point and looks along the camera's forward.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The scene's first camera; one is made when the scene has none.
		public static Camera main
		{
			get
			{
				var cam = FindObjectOfType<Camera>();
				return cam != null ? cam : new GameObject("Main Camera").AddComponent<Camera>();
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;

		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Ray ScreenPointToRay(Vector3 pos) { return new Ray(ScreenToWorldPoint(pos), transform.forward); }
	}
}
