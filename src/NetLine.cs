/*
 * Draws a straight LineRenderer segment between two given points, with a width that starts at
 * 0.005 in Awake and can be changed afterwards.
 */
using UnityEngine;

public class NetLine : MonoBehaviour {

	private LineRenderer line;

	void Awake(){
		line = GetComponent<LineRenderer> ();
        line.transform.GetComponent<LineRenderer>().SetWidth(0.005f, 0.005f);
	}

	public void SetLineWidth(float width){
        line.transform.GetComponent<LineRenderer>().SetWidth(width, width);
	}

	public void UpdateLine(Vector3 pos0, Vector3 pos1){
		line.SetPosition(0, pos0);
		line.SetPosition(1, pos1);
	}
}
