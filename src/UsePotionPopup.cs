/*
 * Fills the potion-use popup with the item name and buff lines and shows it, and OnEndAnim hides
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UsePotionPopup : MonoBehaviour
{
    public Text txt_name;
    public Text txt_buff1;
    public Text txt_buff2;

    public void ShowUsePotionPopup(Item item, bool isStatus = false)
    {
        txt_name.text = string.Format(Localization.Instance.Get("common_popup_use_potion"), item.getPrintName());
        txt_buff1.text = string.Format("{0} + {1} <color=#68FF00FF>▲</color>", item.GetPotionType(), item.GetPotionData());

        // isStatus hides the second buff line's parent, but its text is still set below.
        if (isStatus)
        {
            txt_buff2.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            txt_buff2.transform.parent.gameObject.SetActive(true);
        }

        // The second buff line always shows a fixed 5%.
        txt_buff2.text =    string.Format("{0} 5% <color=#68FF00FF>▲</color>",Localization.Instance.Get("common_big_fish_up"));

        gameObject.SetActive(true);
    }

    public void OnEndAnim()
    {
        gameObject.SetActive(false);
    }
}
