/*
 * Plays the particle system at once, then again every 3 to 6 seconds, forever.
 */
using UnityEngine;
using System.Collections;

public class PtcRandomPlay : MonoBehaviour {

	IEnumerator Start () {
		ParticleSystem ptc = this.GetComponent<ParticleSystem>();
		while(true) {
			ptc.Play();
			yield return new WaitForSeconds(Random.Range(3f , 6f));
		}
	}

}
