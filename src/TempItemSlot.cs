/*
 * Holds a temporary inventory entry (an item or a fish, plus its deletion timestamp) and shows it
 * in a slot with the time left before that timestamp. TempItemInfo builds one of the two infos by
 * inventory type. Each SetData overload hands its info to the inner ItemSlot, formats the
 * remaining time once and then shows the slot, and the time is not refreshed afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class TempItemInfo
{
    public ItemInfo itemInfo;
    public FishInfo fishInfo;
    public string remainTime;
    /// <summary>
    /// Any other type leaves both infos null. DEL_DATE is read without a key check, unlike the
    /// other fields.
    /// </summary>
    public TempItemInfo(LitJson.JsonData data, int type)
    {
        if (type == TempInventoryPopup.INVEN_TYPE_ITEM)
        {
            itemInfo = new ItemInfo(data);
        }
        else if (type == TempInventoryPopup.INVEN_TYPE_FISH)
        {
            fishInfo = new FishInfo(data);
        }
        remainTime = data[Param.DEL_DATE].ToString();
    }
}

public class TempItemSlot : MonoBehaviour
{
    public ItemSlot itemSlot;
    public Text textRemainTime;

    [HideInInspector()]
    public TempItemInfo tempItemInfo;

    /// <summary>
    /// Uses only itemInfo, so the TempItemInfo must have been built with the item type.
    /// </summary>
    public void SetData(TempItemInfo tempItemInfo, MyRoomController myRoomController)
    {
        this.tempItemInfo = tempItemInfo;

        itemSlot.setItemInfo(tempItemInfo.itemInfo, myRoomController);
        SetTime();
        gameObject.SetActive(true);
    }

    public void SetData(TempItemInfo tempItemInfo, FishTankManagementPopup fishTankManagementPopup)
    {
        this.tempItemInfo = tempItemInfo;

        itemSlot.setFishInfo(tempItemInfo.fishInfo, fishTankManagementPopup);
        SetTime();
        gameObject.SetActive(true);
    }

    void SetTime()
    {
        // Expects "year-month-day hour:minute:second". The seconds go through float and are
        // truncated, so fractional seconds are accepted.
        string[] dateList = tempItemInfo.remainTime.Split(' ');
        string[] date = dateList[0].Split('-');
        string[] time = dateList[1].Split(':');

        System.DateTime rnd = new System.DateTime(int.Parse(date[0].ToString()),
            int.Parse(date[1].ToString()), int.Parse(date[2].ToString()),
            int.Parse(time[0].ToString()), int.Parse(time[1].ToString()), (int)float.Parse(time[2].ToString()));

        // The stored time is compared against UTC now, so it is taken to be UTC.
        System.DateTime now = System.DateTime.UtcNow;

        System.TimeSpan result = rnd - now;
        double result2 = result.TotalSeconds;

        // Picks the largest unit under a day, and integer casts truncate. For example, 5400 s
        // falls in the hour branch as 1, and 90000 s falls in the day branch as 1. A time already
        // past gives negative seconds and lands in the seconds branch.
        if (result2 < 60)
        {
            string fadeOut = Localization.Instance.Get("common_sec_d");
            textRemainTime.text = string.Format(fadeOut, (int)result2);
        }
        else if (result2 >= 60 && result2 < 3600)
        {
            string fadeOut = Localization.Instance.Get("common_min_d");
            textRemainTime.text = string.Format(fadeOut, (int)(result2 / 60));            
        }
        else if (result2 >= 3600 && result2 < 86400)
        {
            string fadeOut = Localization.Instance.Get("common_hour_d");
            textRemainTime.text = string.Format(fadeOut, (int)(result2 / 60 / 60));
        }
        else
        {
            string fadeOut = Localization.Instance.Get("common_day_d");
            textRemainTime.text = string.Format(fadeOut, (int)(result2 / 60 / 60 / 24));
        }
    }
}
