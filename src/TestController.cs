/*
 * Each call to OnClickButton slides a button panel between x 0 and x -100 over half a second, with
 * a quintic ease-out.
 */
using UnityEngine;

public class TestController : MonoBehaviour {

	public GameObject btnPack;
	bool isShow = false;
	// Use this for initialization
	void Start () {

	}
	
	public void OnClickButton()
	{
		if(!isShow)
			LeanTween.moveX(btnPack.GetComponent<RectTransform>(), 0, 0.5f).setEase(LeanTweenType.easeOutQuint);
		else
			LeanTween.moveX(btnPack.GetComponent<RectTransform>(), -100, 0.5f).setEase(LeanTweenType.easeOutQuint);

		// Flipped right after the tween starts, so the next click targets the other position even
		// while the current tween is still running.
		isShow = !isShow;

	}
}
