/*
 * Forwards the animation's end event to the linked item make popup.
 */
using LitJson;
using UnityEngine;

public class ItemMakeAnimationPopup : MonoBehaviour
{
    public ItemMakePopup itemMakePopup;

    public void OnAnimationEnd()
    {
        itemMakePopup.OnAnimationEnd();
    }
}
