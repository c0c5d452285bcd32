/*
 * Fills a fixed row of icon and amount slots with the component items of one box from the box
 * table, then shows the popup; closing only hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists what a box can give, from the boxinfo table: one icon and amount per component item.
/// </summary>
public class BoxRewardListPopup : MonoBehaviour
{
    public Image[] img_items;
    public Text[] txt_amounts;

    public void OpenBoxRewardListPopup(int itemSeq)
    {
        List<int> componentItems = new List<int>();
        List<int> amounts = new List<int>();
        // An unknown box leaves both lists empty, so every slot is hidden and the popup opens
        // blank.
        if (BoxInfoDBManager.Instance.GetBoxDic().ContainsKey(itemSeq))
        {
            BoxInfoDBManager.BoxInfo boxInfo = BoxInfoDBManager.Instance.GetBoxInfo(itemSeq);
            componentItems = boxInfo.componentItemIDList;
            amounts = boxInfo.amountList;
        }

        Dictionary<int, Item> items = ItemDatabase.Instance.GetAllItemDictionary();
        // Runs over the shorter of the two slot arrays; component items beyond it are not shown.
        for (int i = 0; i < img_items.Length && i < txt_amounts.Length; i++)
        {
            bool isItem = i < componentItems.Count;
            img_items[i].gameObject.SetActive(isItem);
            txt_amounts[i].gameObject.SetActive(isItem);
            if (isItem)
            {
                // Amounts pair with items by index, so 5 in amountList[0] shows "x5" under the
                // first item; an id missing from the item dictionary leaves the slot without a
                // sprite, and an item with no matching amount gets an empty text.
                img_items[i].sprite = items.ContainsKey(componentItems[i]) ? items[componentItems[i]].getIconSprite(1) : null;
                txt_amounts[i].text = i < amounts.Count ? string.Format("x{0}", amounts[i]) : string.Empty;
            }
        }

        gameObject.SetActive(true);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
