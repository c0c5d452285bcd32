// Stand-in for Unity's Rigidbody: no physics runs. Its position and rotation are its transform's; the other
// settings are kept as set.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}
	}
}
