using UnityEngine;

public class TitleManager : MonoBehaviour {
    public UnityEngine.UI.Text txt_touchTheScreen;
	// Use this for initialization
	void Start () {
        // Fades the text to 30% alpha and back, with each direction taking 0.5 s, until the scene
        // changes.
        LeanTween.textColor(txt_touchTheScreen.rectTransform, new Color(1, 1, 1, 0.3f), 0.5f).setLoopPingPong();
    }
	
	// Update is called once per frame
	void Update () {
	    // This also fires on a touch, because on mobile the first touch is reported as mouse
	    // button 0.
	    if(Input.GetMouseButtonDown(0))
        {
            Statics.LoadScene("2_lobby");
        }
	}
}
