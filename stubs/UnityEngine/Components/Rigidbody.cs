// Stand-in for Unity's Rigidbody: its position and rotation are its transform's. Each frame, after FixedUpdate, a body
// that is not kinematic moves by its velocity, which gravity (when useGravity) and drag change; nothing collides.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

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

		// One physics step of dt seconds.
		internal void Simulate(float dt)
		{
			if (isKinematic) return;
			Vector3 v = velocity;
			if (useGravity) v = v + gravity * dt;
			velocity = v * (1f / (1f + drag * dt));
			position = position + velocity * dt;
		}
	}
}
