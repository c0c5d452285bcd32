using UnityEngine;

/// <summary>
/// The rules page of the fish ball attack, opened from its ranking help button.
/// </summary>
public class FBAHelpPopup : MonoBehaviour
{
    public void ShowFBAHelpPopup()
    {
        gameObject.SetActive(true);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }

}
