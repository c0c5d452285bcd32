using LitJson;

/// <summary>
/// One fish theme of the fish book (an entry of FISH_THEME_LIST): a set of fish and the item
/// given once all of them have been caught.
/// </summary>
public class ThemeSlotInfo
{
    public int themeSeq;
    public int itemSeq;
    public string itemAmount;
    public FishBookSlotInfo.FishListInfo[] fishListInfo;
    public bool isRewardYN;
    /// <summary>
    /// Every fish of the theme caught and the reward not yet taken.
    /// </summary>
    public bool isRewardOn;

    public ThemeSlotInfo(JsonData data)
    {
        themeSeq = int.Parse(data[Param.THEME_SEQ].ToString());
        itemSeq = int.Parse(data[Param.ITEM_SEQ].ToString());
        itemAmount = data[Param.ITEM_COUNT].ToString();
        isRewardYN = data.Keys.Contains(Param.REWARD_YN) && data[Param.REWARD_YN].ToString().Equals("1");

        JsonData fishList = data[Param.FISH_LIST];
        fishListInfo = new FishBookSlotInfo.FishListInfo[fishList.Count];
        bool isAllCaught = true;
        for (int i = 0; i < fishList.Count; i++)
        {
            fishListInfo[i] = new FishBookSlotInfo.FishListInfo(fishList[i]);
            if (!fishListInfo[i].isMyFish)
            {
                isAllCaught = false;
            }
        }

        isRewardOn = isAllCaught && !isRewardYN;
    }
}
