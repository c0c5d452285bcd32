using UnityEngine;

/// <summary>
/// The burst played where a target was: a buff burst when it was hit in time, a debuff burst when it
/// ran out. One per target slot (GameManager.UI.dummyBuffDebuffAni).
/// </summary>
public class DummyBuffDebuffAni : MonoBehaviour
{
	public RectTransform rect_ani;
	public Animator anim_buff;
	public Animator anim_debuff;

	public void Play(bool isBuff, Vector2 pos)
	{
		rect_ani.anchoredPosition = pos;
		gameObject.SetActive(true);
		anim_buff.gameObject.SetActive(isBuff);
		anim_debuff.gameObject.SetActive(!isBuff);
		if (isBuff)
			anim_buff.Play("Buff_effect", 0, 0);
		else
			anim_debuff.Play("DeBuff_effect", 0, 0);
	}
}
