using UnityEngine;

/// <summary>
/// Intermediate scene behind "0_loading": once it starts, it starts loading the scene whose name
/// Statics.LoadScene stored just before.
/// </summary>
public class LoadingManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Application.LoadLevelAsync(Statics.nextSceneName);
    }
}
