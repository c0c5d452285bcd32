using UnityEngine;

/// <summary>
/// Item art that the shop and the flash notices hand to every ShopInfo they build: the category
/// icon of an event entry's goods, indexed by Item.ITEM_TYPE.
/// </summary>
public class ItemResource : MonoBehaviour
{
	public Sprite[] spriteItemCategory;
}
