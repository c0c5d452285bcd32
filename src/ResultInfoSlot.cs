/*
 * Fills one row of a sell or decomposition result with an icon drawn by the attached ItemSlot, a
 * name and a number. The sell overloads show the coin marker and a sale price; the decomposition
 * overload hides it and shows a formatted count.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ResultInfoSlot : MonoBehaviour
{
	public ItemSlot itemSlot;
	public Text textItemName;
	public GameObject coin;
	public Text textItemCount;

	public void SetSellItemResult (ItemInfo itemInfo)
	{
		SetItemIcon (itemInfo.item);
		coin.SetActive (true);
		textItemName.text = itemInfo.item.getPrintName ();
		textItemCount.text = itemInfo.item.sellCoinCost.ToString ();
	}

	public void SetSellItemResult (FishInfo fishInfo)
	{
		SetItemIcon (fishInfo);
		coin.SetActive (true);
		textItemName.text = fishInfo.GetFishName ();
		textItemCount.text = fishInfo.getCurrentSellCoin ().ToString ();
	}

	public void SetDecompositionItemResult (int itemSeq, int count)
	{
		print ("item seq : " + itemSeq);
		// The dictionary is indexed directly, so an itemSeq missing from ItemDatabase throws
		// KeyNotFoundException.
		Item item = ItemDatabase.Instance.GetAllItemDictionary () [itemSeq];
		SetItemIcon (item);
		coin.SetActive (false);
		textItemName.text = item.getPrintName ();
		// N0 gives group separators and no decimals, e.g. 12500 prints as 12,500 in an English
		// culture.
		textItemCount.text = count.ToString ("N0");
	}

	void SetItemIcon (Item item)
	{
		itemSlot.SetDefaultItemUI (item, false, true);
	}

	void SetItemIcon (FishInfo fishInfo)
	{
		itemSlot.SetFishInfoUI (fishInfo, true, true, true, true, false, false);
	}
}
