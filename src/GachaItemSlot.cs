/*
 * Fills an inventory-style slot from an ItemInfo and then activates it. Battle fish take their
 * icon, background and rarity from battleFishInfo, and other items take them from the item itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaItemSlot : MonoBehaviour
{
	[HideInInspector]
	public ItemInfo itemInfo;

	public Image[] star;

	public Image itemBg;

	public Image itemIcon;

	public void SetItemInfoUI(ItemInfo itemInfo)
	{
		this.itemInfo = itemInfo;
		int level = 1;
		int rarity = 0;
		if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
		{
			FishInfo battleFishInfo = itemInfo.item.battleFishInfo;
			// A null sprite leaves the current icon and its visibility as they were.
			if (battleFishInfo.iconSprite != null)
			{
				itemIcon.sprite = battleFishInfo.iconSprite;
				itemIcon.gameObject.SetActive(true);
			}
			if (battleFishInfo.iconBg != null)
			{
				itemBg.sprite = battleFishInfo.iconBg;
			}
			level = battleFishInfo.level;
			rarity = battleFishInfo.rarity;
		}
		else
		{
			if (itemInfo.item.getIconSprite(1) != null)
			{
				itemIcon.sprite = itemInfo.item.getIconSprite(1);
				itemIcon.gameObject.SetActive(true);
			}
			if (itemInfo.item.iconBg != null)
			{
				itemBg.sprite = itemInfo.item.iconBg;
			}
			level = itemInfo.item.level;
			rarity = itemInfo.item.rarity;
		}
		// Lights the first rarity stars and hides the rest. For example, rarity 3 with five stars
		// shows stars 0 to 2.
		for (int i = 0; i < star.Length; i++)
		{
			if (rarity > i)
			{
				star[i].gameObject.SetActive(true);
			}
			else
			{
				star[i].gameObject.SetActive(false);
			}
		}

		base.gameObject.SetActive(true);
	}
}
