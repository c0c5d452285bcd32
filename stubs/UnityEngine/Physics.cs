// Stand-in for Unity's physics queries: UnityEngine.Ray, RaycastHit, Collider and Physics. A
// headless run has no colliders, so every raycast misses.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 dir;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			dir = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get => dir; set => dir = value.normalized; }
	}

	public class Collider : Component
	{
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }

		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, float maxDistance) => false;
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) => false;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			return false;
		}
	}
}
