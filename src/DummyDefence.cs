using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shield mark on a special target: how many more hits the target takes before it counts. A
/// hit breaks one shield; the mark goes when the last one breaks or the target is lost.
/// </summary>
public class DummyDefence : MonoBehaviour
{
	public RectTransform rect_defence;
	public Text txt_shield;
	public Animator anim_defence;

	int shield;

	public void SetDefence(int shield, Vector2 pos)
	{
		this.shield = shield;
		rect_defence.anchoredPosition = pos;
		txt_shield.text = shield.ToString();
		gameObject.SetActive(true);
		anim_defence.Play("shield_on", 0, 0);
	}

	/// <summary>
	/// true: the target was hit and one shield breaks. false: the target is gone and so is the mark.
	/// </summary>
	public void CheckDefence(bool isHit)
	{
		if (isHit && shield > 1)
		{
			shield--;
			txt_shield.text = shield.ToString();
			anim_defence.Play("shield_break", 0, 0);
			return;
		}
		shield = 0;
		gameObject.SetActive(false);
	}
}
