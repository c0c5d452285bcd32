using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of the result loot panel: the item icon, its name and how many were got.
/// </summary>
public class ResultItemCard : MonoBehaviour
{
	public Image img_item;
	public Text txt_itemName;
	public Text txt_itemCount;

	/// <summary>
	/// Fills the card; isShow makes it visible at once, otherwise it stays as it is until shown.
	/// </summary>
	public void SetItemInfo(Item item, int count, bool isShow)
	{
		img_item.sprite = item.getIconSprite(1);
		txt_itemName.text = item.getPrintName();
		txt_itemCount.text = string.Format("x{0}", count);
		if (isShow)
		{
			gameObject.SetActive(true);
		}
	}
}
