/*
 * Shows one required piece item in a slot: SetItemPieceSlot looks the item up by itemSeq, fills
 * its icon and name, and writes "held/needed" with the held count colored by whether amount
 * reaches mixAmount. RefreshPiece redraws only that count from the stored itemPieceInfo, so
 * SetItemPieceSlot must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupMakeItemSlot : MonoBehaviour
{
    [HideInInspector]
    public ItemPieceInfo itemPieceInfo;
    public ItemSlot itemSlot;
    public Text txtItemName;
    public Text txtTargetCount;

    public void SetItemPieceSlot(ItemPieceInfo itemPieceInfo)
    {
        this.itemPieceInfo = itemPieceInfo;
        gameObject.SetActive(true);

        // The dictionary indexer throws KeyNotFoundException when itemSeq is not in the database.
        Item targetItem = ItemDatabase.Instance.GetAllItemDictionary()[itemPieceInfo.itemSeq];
        itemSlot.SetDefaultItemUI(targetItem, false, true);
        txtItemName.text = targetItem.getPrintName();

        string txtColor = string.Empty;
        // Equal counts pass: amount 5, mixAmount 5 takes the first color; amount 3 takes the
        // second, giving "3/5".
        if(itemPieceInfo.amount >= itemPieceInfo.mixAmount)
        {
            txtColor = TextColorManager.Instance.MakeColorText("68FF00", itemPieceInfo.amount.ToString());
        }
        else
        {
            txtColor = TextColorManager.Instance.MakeColorText("FF0000", itemPieceInfo.amount.ToString());
        }
        txtTargetCount.text = txtColor + "/" + itemPieceInfo.mixAmount.ToString();
    }

    /// <summary>
    /// Call after amount changes; icon and name stay as set.
    /// </summary>
    public void RefreshPiece()
    {
        string txtColor = string.Empty;
        if (itemPieceInfo.amount >= itemPieceInfo.mixAmount)
        {
            txtColor = TextColorManager.Instance.MakeColorText("68FF00", itemPieceInfo.amount.ToString());
        }
        else
        {
            txtColor = TextColorManager.Instance.MakeColorText("FF0000", itemPieceInfo.amount.ToString());
        }
        txtTargetCount.text = txtColor + "/" + itemPieceInfo.mixAmount.ToString();
    }
}
