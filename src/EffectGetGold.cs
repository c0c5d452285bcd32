/*
 * Displays a localized gold-gain message by activating itself; OnEndAnim hides it again and then
 * calls the close delegate if one was set.
 */
using UnityEngine;
using UnityEngine.UI;

using renrira;

public class EffectGetGold : MonoBehaviour
{
    public Text txt_gold;

    public delegate void OnClosePopup();
    OnClosePopup onClosePopup;

    GameManager gm;

    public void SetGameManager(GameManager gm)
    {
        this.gm = gm;
    }

    public void SetCloseDelegate(OnClosePopup onClosePopup)
    {
        this.onClosePopup = onClosePopup;
    }

    public void ShowEffectGetGold(int gold)
    {
        // The gold amount is inserted at the {0} placeholder of the localized game_get_gold text.
        txt_gold.text = string.Format(Localization.Instance.Get("game_get_gold"), gold);

        gameObject.SetActive(true);
    }

    public void OnEndAnim()
    {
        gameObject.SetActive(false);

        if(onClosePopup != null)
        {
            onClosePopup();
        }
    }
}
