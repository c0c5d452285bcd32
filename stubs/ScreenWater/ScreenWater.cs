// Stand-in for the ScreenWater camera image effect ("Image Effects/ScreenWater"): water running down the screen.
// Nothing is drawn; it keeps the flow texture, speed and intensity the game sets, and is switched by enabled.
using UnityEngine;

public class ScreenWater : MonoBehaviour
{
	public Texture2D WaterFlows;
	public float Speed;
	public float Intens;
}
