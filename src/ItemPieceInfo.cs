/*
 * Holds an item piece's display and count data, built either from a LitJson object read key by key
 * or copied from an Item. Every JSON key is optional, and an absent key leaves its field at the
 * default.
 */
using UnityEngine;

using LitJson;

public class ItemPieceInfo
{
    public Sprite icon;
    public Sprite iconBg;

    public int     itemSeq;
    public string  pieceName;
    /// <summary>
    /// Stays 1, as rarity does, when the JSON lacks the key; the other ints default to 0.
    /// </summary>
    public int     itemTier = 1;
    public int     rarity = 1;
    public int     amount;
    public int     mixAmount;
    public string  description;

    public int     makeItemSeq;
    public int     itemType;

    public ItemPieceInfo(JsonData data)
    {
        if (data.Keys.Contains(Param.ITEM_SEQ))
        {
            // int.Parse on the value's text throws if that text is not an integer.
            this.itemSeq = int.Parse(data[Param.ITEM_SEQ].ToString());
        }

        if (data.Keys.Contains(Param.ITEM_NAME))
        {
            this.pieceName = data[Param.ITEM_NAME].ToString();
        }

        if (data.Keys.Contains(Param.ITEM_LV))
        {
            this.itemTier = int.Parse(data[Param.ITEM_LV].ToString());
        }
        if (data.Keys.Contains(Param.RARITY))
        {
            this.rarity = int.Parse(data[Param.RARITY].ToString());
        }

        if (data.Keys.Contains(Param.AMOUNT))
        {
            this.amount = int.Parse(data[Param.AMOUNT].ToString());
        }

        if (data.Keys.Contains(Param.MIX_AMOUNT))
        {
            this.mixAmount = int.Parse(data[Param.MIX_AMOUNT].ToString());
        }

        if (data.Keys.Contains(Param.DESCRIPTION))
        {
            // Only the key's presence matters; the text comes from localization keyed by itemSeq,
            // so itemSeq 42 gives "item_description_42", which depends on itemSeq being read
            // above.
            this.description = Localization.Instance.Get(string.Format("item_description_{0}", itemSeq));
        }

        if (data.Keys.Contains(Param.MAKE_ITEM_SEQ))
        {
            this.makeItemSeq = int.Parse(data[Param.MAKE_ITEM_SEQ].ToString());
        }

        if (data.Keys.Contains(Param.ITEM_TYPE))
        {
            this.itemType = int.Parse(data[Param.ITEM_TYPE].ToString());
        }
    }

    /// <summary>
    /// Leaves mixAmount, makeItemSeq and itemType at 0 and both sprites null.
    /// </summary>
    public ItemPieceInfo(Item item)
    {
        this.itemSeq = item.itemSeq;
        this.pieceName = item.getPrintName();
        this.itemTier = item.itemTier;
        this.rarity = item.rarity;
        this.amount = item.amount;
        
        this.description = Localization.Instance.Get(string.Format("item_description_{0}", item.itemSeq));
    }
}
