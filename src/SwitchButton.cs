/*
 * Shows one of two images for an on/off state and enables the button component only while on, so
 * an off switch does not respond to clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class SwitchButton : MonoBehaviour
{
	public Button button;
	public Image imageOn;
	public Image imageOff;
	bool isOn = false;

	public void setOn (bool isOn)
	{
		this.isOn = isOn;
		if (isOn) {
			imageOn.gameObject.SetActive (true);
			imageOff.gameObject.SetActive (false);
			button.enabled = true;
		} else {
			imageOn.gameObject.SetActive (false);
			imageOff.gameObject.SetActive (true);
			button.enabled = false;
		}
	}
}
