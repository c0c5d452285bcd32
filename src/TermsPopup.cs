/*
 * Consent popup in which each check mark is a GameObject whose active state is the checked state.
 * Every toggle brings the all-check mark in line with the terms and privacy marks and then
 * recomputes the start button, which is usable only when both are checked. Two buttons open the
 * legal pages in a web view, and starting the game closes the popup and asks the stored
 * LoginController to create the user. Open must run first, since it stores the controller and
 * clears all marks.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class TermsPopup : MonoBehaviour
{
    public GameObject objectCheckAll;

    public GameObject objectCheckTerms;
    public GameObject objectCheckPrivacy;
    public GameObject objectButtonDisable;

    public Button buttonGameStart;
    public WebViewScript WebViewScript;

    [HideInInspector]
    private LoginController loginController = null;

    public void Open(LoginController loginController)
    {
        this.loginController = loginController;

        this.gameObject.SetActive(true);

        this.objectCheckAll.SetActive(false);
        this.objectCheckTerms.SetActive(false);
        this.objectCheckPrivacy.SetActive(false);

        // Because every mark is cleared above, the start button begins disabled each time the
        // popup opens.
        CheckStartButton();
    }

    public void CheckStartButton()
    {
        bool isNext = false;

        if (this.objectCheckTerms.activeSelf == true && this.objectCheckPrivacy.activeSelf == true)
        {
            isNext = true;
        }

        // The overlay is shown exactly while the button is unusable, and disabling the Button
        // component stops it from handling clicks.
        this.objectButtonDisable.SetActive(!isNext);
        this.buttonGameStart.enabled = isNext;
    }

    public void OnClick_CheckAll()
    {
        // The all mark is flipped first and its new state copied to both: with terms on, privacy
        // off and all off, one click turns all three on.
        this.objectCheckAll.SetActive(!this.objectCheckAll.activeSelf);

        this.objectCheckTerms.SetActive(this.objectCheckAll.activeSelf);
        this.objectCheckPrivacy.SetActive(this.objectCheckAll.activeSelf);

        CheckStartButton();
    }

    public void OnClick_CheckTerms()
    {
        this.objectCheckTerms.SetActive(!this.objectCheckTerms.activeSelf);

        // The all mark follows the AND of the two individual marks, so unchecking either also
        // unchecks it.
        if (this.objectCheckTerms.activeSelf == true && this.objectCheckPrivacy.activeSelf == true)
        {
            this.objectCheckAll.SetActive(true);
        }
        else
        {
            this.objectCheckAll.SetActive(false);
        }

        CheckStartButton();
    }

    public void OnClick_CheckPrivacy()
    {
        this.objectCheckPrivacy.SetActive(!this.objectCheckPrivacy.activeSelf);

        if (this.objectCheckTerms.activeSelf == true && this.objectCheckPrivacy.activeSelf == true)
        {
            this.objectCheckAll.SetActive(true);
        }
        else
        {
            this.objectCheckAll.SetActive(false);
        }

        CheckStartButton();
    }

    public void OnClick_ViewTerms()
    {
        // Format fills the placeholders of the concatenated string, giving SERVER_DOMAIN +
        // "legal?lang=ko&type=legal"; the privacy page differs only by type=policy.
        string url = string.Format(NetworkData.SERVER_DOMAIN + "legal?lang={0}&type={1}", "ko", "legal");

        WebViewScript.OpenWebView(url);
    }

    public void OnClick_ViewPrivacy()
    {
        string url = string.Format(NetworkData.SERVER_DOMAIN + "legal?lang={0}&type={1}", "ko", "policy");

        WebViewScript.OpenWebView(url);
    }

    public void OnClick_GameStart()
    {
        this.gameObject.SetActive(false);

        // The popup is hidden before user creation begins.
        loginController.createUser();
    }
}
