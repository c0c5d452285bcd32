/*
 * Fills one theme row from a ThemeSlotInfo and keeps its reward markers in step with that info's
 * isRewardOn and isRewardYN flags. SetThemeSlotInfo must run before OnClickReward, since the claim
 * reads the stored info and builds its request and popups under the stored fish book controller.
 * UpdateState is the single place the two markers are set, called after setup and after a claim.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// One fish theme in the fish book's theme grid: its fish (dark until caught), its reward item,
/// and the claim button while the reward can be taken. Claiming sends URL_GET_THEMEBOOKREWARD_M
/// with THEME_TYPE 0 (fish themes; item collections use 1) and refreshes the book's theme mark.
/// </summary>
public class ThemeSlot : MonoBehaviour
{
    public Text txt_themeName;
    public Image[] img_fish;
    public Image img_reward;
    public Text txt_rewardCount;
    public GameObject go_rewardOn;
    public GameObject go_rewardComplete;

    ThemeSlotInfo themeSlotInfo;
    FishBookControllerNew fishBookController;
    bool isServerAction;

    public void SetThemeSlotInfo(ThemeSlotInfo themeSlotInfo, FishBookControllerNew fishBookController)
    {
        this.themeSlotInfo = themeSlotInfo;
        this.fishBookController = fishBookController;

        // The theme name comes from a localization key built from the theme number, as
        // fish_theme_3 for themeSeq 3.
        txt_themeName.text = Localization.Instance.Get("fish_theme_" + themeSlotInfo.themeSeq);

        Dictionary<string, FishInfo> battleFishes = ItemDatabase.Instance.GetAllBattleFishDictionary();
        for (int i = 0; i < img_fish.Length; i++)
        {
            // Fish slots past the theme's fish list are hidden, and fish beyond img_fish.Length
            // are not shown.
            if (i >= themeSlotInfo.fishListInfo.Length)
            {
                img_fish[i].gameObject.SetActive(false);
                continue;
            }

            FishBookSlotInfo.FishListInfo fish = themeSlotInfo.fishListInfo[i];
            // The battle fish dictionary is keyed by the fish number as a string, so fishSeq 12 is
            // looked up as "12"; a missing entry leaves the image without a sprite.
            string key = fish.fishSeq.ToString();
            img_fish[i].sprite = battleFishes.ContainsKey(key) ? battleFishes[key].GetFishImage() : null;
            // A black tint draws the sprite as a silhouette; white leaves it unchanged.
            img_fish[i].color = fish.isMyFish ? Color.white : Color.black;
            img_fish[i].gameObject.SetActive(true);
        }

        Dictionary<int, Item> items = ItemDatabase.Instance.GetAllItemDictionary();
        img_reward.sprite = items.ContainsKey(themeSlotInfo.itemSeq) ? items[themeSlotInfo.itemSeq].getIconSprite(1) : null;
        txt_rewardCount.text = string.Format("x{0}", themeSlotInfo.itemAmount);

        UpdateState();
    }

    void UpdateState()
    {
        go_rewardOn.SetActive(themeSlotInfo.isRewardOn);
        go_rewardComplete.SetActive(themeSlotInfo.isRewardYN);
    }

    public void OnClickReward()
    {
        // isServerAction blocks a second tap while the request is running, and a reward that is
        // not on cannot be claimed.
        if (isServerAction || !themeSlotInfo.isRewardOn)
        {
            return;
        }
        isServerAction = true;

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        form.Add(Param.THEME_SEQ, themeSlotInfo.themeSeq + "");
        form.Add(Param.THEME_TYPE, "0");

        var sr = new ServerRequest(this, fishBookController.transform.parent);
        sr.isFishBook = true;
        sr.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(data[Param.STATUS] + "", out status);

                if (status == 0)
                {
                    // The flags are changed locally instead of reloading the theme, then
                    // UpdateState shows the claimed marker and hides the claim button.
                    themeSlotInfo.isRewardYN = true;
                    themeSlotInfo.isRewardOn = false;
                    UpdateState();

                    PopupTypeC popup = PopupTypeC.Create(fishBookController.transform.parent);
                    popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, Localization.Instance.Get("common_popup_reward_send_post"), delegate (PopupTypeC.RESULT_TYPE resultType)
                    {
                        if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
                        {
                            popup.close();
                        }
                    }, "", false, Localization.Instance.Get("common_alarm"));

                    // Called after the flags change so the book's theme mark reflects this claim.
                    fishBookController.CheckThemeRewardNew();
                }
            }

            // Cleared for every result, so a failed request lets the player tap again.
            isServerAction = false;
        };
        sr.POST(NetworkData.URL_GET_THEMEBOOKREWARD_M, form);
    }
}
