using UnityEngine;

/// <summary>
/// Holds the daily screen; no behaviour yet.
/// </summary>
public class DailyController : MonoBehaviour {

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
