using System.Collections.Generic;
using LitJson;

/// <summary>
/// One item collection of the fish book (an entry of ITEM_THEME_LIST): the boxes of a map that,
/// once all are owned, are made into one reward item (ITEM_SEQ).
/// </summary>
public class ItemCollectionInfo
{
    public class BoxListInfo
    {
        public int itemSeq;
        public bool isMyBox;

        public BoxListInfo(JsonData data)
        {
            itemSeq = int.Parse(data[Param.ITEM_SEQ].ToString());
            isMyBox = data.Keys.Contains(Param.HAVE_COUNT) && int.Parse(data[Param.HAVE_COUNT].ToString()) > 0;
        }
    }

    public int themeSeq;
    public int mapSeq;
    public int itemSeq;
    public List<BoxListInfo> boxListInfo = new List<BoxListInfo>();
    /// <summary>
    /// Every box of the collection is owned, so the reward item can be made.
    /// </summary>
    public bool isMake;

    /// <summary>
    /// MAP_SEQ is optional: FishBookControllerNew leaves a collection without one out of the book.
    /// </summary>
    public ItemCollectionInfo(JsonData data)
    {
        themeSeq = int.Parse(data[Param.THEME_SEQ].ToString());
        if (data.Keys.Contains(Param.MAP_SEQ))
        {
            mapSeq = int.Parse(data[Param.MAP_SEQ].ToString());
        }
        itemSeq = int.Parse(data[Param.ITEM_SEQ].ToString());

        JsonData itemList = data[Param.ITEM_LIST];
        bool isAllOwned = itemList.Count > 0;
        for (int i = 0; i < itemList.Count; i++)
        {
            BoxListInfo box = new BoxListInfo(itemList[i]);
            boxListInfo.Add(box);
            if (!box.isMyBox)
            {
                isAllOwned = false;
            }
        }

        isMake = isAllOwned;
    }
}
