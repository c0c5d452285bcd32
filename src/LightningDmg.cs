/*
 * Shows a damage number as a hit effect. ShowLightningDmg cuts the value to an integer, shows the
 * object and restarts the hit animation, and OnEndAnimation hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightningDmg : MonoBehaviour
{
	public Animator anim_lightningDmg;
	public Text txt_lightningDmg;

	public LightningDmg()
	{

	}

	public void ShowLightningDmg(float dmg)
	{
		// The cast truncates toward zero, so 12.9 shows "12".
		this.txt_lightningDmg.text = ((int)dmg).ToString();
		gameObject.SetActive(true);
		anim_lightningDmg.Play("Effect_Special_Attack_Lightning_Hit", 0, 0);
	}

	public void OnEndAnimation()
	{
		gameObject.SetActive(false);
	}
}
