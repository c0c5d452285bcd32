// Stand-in for the ocean asset's Ocean component: the sea surface, drawn nowhere. Its height at a point is the
// object's own height plus one plain travelling wave shaped by the main wave settings the game writes.
using UnityEngine;

public class Ocean : MonoBehaviour
{
	public float mainWaveScale;
	public float mainWaveSpeed;
	public float mainWaveIntervalFactor;

	public float GetWaterHeightAtLocation(Vector3 location)
	{
		return transform.position.y
			+ mainWaveScale * Mathf.Sin(Time.time * mainWaveSpeed + (location.x + location.z) * mainWaveIntervalFactor);
	}
}
