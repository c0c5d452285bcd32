using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item collection in the fish book's collection grid: the reward item's icon and a mark while
/// it can be made. A tap selects it and fills the book's detail panel.
/// </summary>
public class ItemCollectionSlot : MonoBehaviour
{
    public Image img_box;
    public GameObject go_selectLine;
    public GameObject go_makeOn;

    [HideInInspector]
    public ItemCollectionInfo itemCollectionInfo;

    FishBookControllerNew fishBookController;

    public void SetItemCollectionSlotInfo(ItemCollectionInfo itemCollectionInfo, FishBookControllerNew fishBookController)
    {
        this.itemCollectionInfo = itemCollectionInfo;
        this.fishBookController = fishBookController;

        Dictionary<int, Item> items = ItemDatabase.Instance.GetAllItemDictionary();
        img_box.sprite = items.ContainsKey(itemCollectionInfo.itemSeq) ? items[itemCollectionInfo.itemSeq].getIconSprite(1) : null;

        go_selectLine.SetActive(false);
        go_makeOn.SetActive(itemCollectionInfo.isMake);
    }

    public void OnClickSlot()
    {
        go_selectLine.SetActive(true);
        fishBookController.SetClickItemThemeSlot(itemCollectionInfo, this);
    }

    /// <summary>
    /// Called once the collection's item has been made: its boxes were used up, so it can no
    /// longer be made until they are collected again. The book's detail panel is redrawn.
    /// </summary>
    public void UpdateState()
    {
        for (int i = 0; i < itemCollectionInfo.boxListInfo.Count; i++)
        {
            itemCollectionInfo.boxListInfo[i].isMyBox = false;
        }
        itemCollectionInfo.isMake = false;

        go_makeOn.SetActive(false);
        fishBookController.SetClickItemThemeSlot(itemCollectionInfo, this);
    }
}
