/*
 * Scrolls the material's _BumpMap2 texture offset at a constant rate driven by elapsed time.
 */
using UnityEngine;

public class RealisticWetSurface : MonoBehaviour {
    public float scrollSpeedX = 0.0f;
    public float scrollSpeedY = -0.07f;

	void Start () {

	}
	

	void Update () {
        // After 10 seconds, the default speeds give an offset of (0, -0.7).
        float offsetX = Time.time * scrollSpeedX;
        float offsetY = Time.time * scrollSpeedY;
        GetComponent<Renderer>().material.SetTextureOffset("_BumpMap2", new Vector2(offsetX, offsetY));
    }
}
