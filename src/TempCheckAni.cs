using UnityEngine;

public class TempCheckAni : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Logs every frame whether the "f_swim" clip is playing.
		print (this.gameObject.GetComponent<Animation> ().IsPlaying ("f_swim"));
	}
}
