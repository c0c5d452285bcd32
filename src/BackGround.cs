/*
 * Applies the inspector-set fogColor to the scene's global fog when the component starts.
 */
using UnityEngine;

public class BackGround : MonoBehaviour 
{
	public Color fogColor;

	private void Start()
	{
		RenderSettings.fogColor = fogColor;
	}
}
