using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The relic icons of the result loot panel: one icon per item got, shown one after another.
/// Slots past the number of items stay hidden.
/// </summary>
public class ResultRelicsAnim : MonoBehaviour
{
	// One icon and its animator per slot, in pairs.
	public Image[] img_relics;
	public Animator[] anim_relics;

	public void SetItemList(List<ResultCardData> itemList)
	{
		for (int i = 0; i < img_relics.Length; i++)
		{
			if (i < itemList.Count)
			{
				img_relics[i].sprite = ItemDatabase.Instance.GetAllItemDictionary()[itemList[i].itemSeq].getIconSprite(1);
			}
			img_relics[i].gameObject.SetActive(false);
		}

		gameObject.SetActive(true);
		// Started by name so a new list stops the previous reveal first.
		StopCoroutine("IEnum_ShowRelics");
		StartCoroutine("IEnum_ShowRelics", itemList.Count);
	}

	IEnumerator IEnum_ShowRelics(int count)
	{
		for (int i = 0; i < count && i < img_relics.Length && i < anim_relics.Length; i++)
		{
			img_relics[i].gameObject.SetActive(true);
			anim_relics[i].Play("Ani_Loot_Appear_Effect", 0, 0);
			yield return new WaitForSeconds(0.15f);
		}
	}
}
