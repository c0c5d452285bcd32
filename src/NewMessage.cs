/*
 * Shows a text popup inside a UI panel, then hides and destroys it after a set time or when the
 * player clicks close. A popup is either shown at once or faded in and out through its CanvasGroup
 * alpha. A coroutine times the display, and the optional OnDone callback runs once the popup goes
 * away. Each instance is used once and destroyed at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NewMessage : MonoBehaviour
{
    public delegate void OnDone();

    public CanvasGroup gcPopup;
    public Text txtMessage;
    OnDone onDone;

    /// <summary>
    /// Records which coroutine was started, so OnClickClose knows which one it is ending.
    /// </summary>
    bool isFadeInOut = false;
    bool isCloseOn = false;

    /// <summary>
    /// Returns the popup inactive and without text, so the caller must call one of the instance
    /// Show methods to display it.
    /// </summary>
    public static NewMessage Create(Transform transform)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.NEW_MESSAGE));
        obj.transform.parent = transform;
        obj.transform.localScale = new Vector3(1, 1, 1);
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.localPosition = new Vector3(0, 0, 0);

        NewMessage nm = obj.GetComponent<NewMessage>();
        nm.gameObject.SetActive(false);
        return nm;
    }

    /// <summary>
    /// Unlike Create, this uses the common popup prefab and starts showing at once, returning
    /// nothing because the popup destroys itself.
    /// </summary>
    public static void ShowMessage(Transform panel, string msg, OnDone onDone = null, float time = 1.5f, bool isCloseOn = true)
    {
        GameObject obj = (GameObject)GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.COMMON_MESSAGE_POPUP));
        obj.transform.parent = panel;
        obj.transform.localScale = new Vector3(1, 1, 1);
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.localPosition = new Vector3(0, 0, 0);

        NewMessage nm = obj.GetComponent<NewMessage>();
        nm.ShowMessage(msg, onDone, time, isCloseOn);
    }

    public void SetColor( Color color )
    {
        this.txtMessage.color = color;
    }

    public void ShowMessage(string content, OnDone onDone = null, float duration = 1.5f, bool isCloseOn = true)
    {
        this.onDone = onDone;
        this.isCloseOn = isCloseOn;
        txtMessage.text = content;
        gameObject.SetActive(true);
        gcPopup.alpha = 1;

        StartCoroutine(ShowMessagePopup(duration));
    }

    public void ShowMessageFadeInOut(string content, OnDone onDone = null, float duration = 1.5f, float fadeInOutDuration = 0.5f, bool isCloseOn = true)
    {
        isFadeInOut = true;
        this.isCloseOn = isCloseOn;
        this.onDone = onDone;
        txtMessage.text = content;
        // Alpha is set to zero before activation, so the first drawn frame is invisible and the
        // tween fades in from nothing.
        gcPopup.alpha = 0;
        gameObject.SetActive(true);

        StartCoroutine(ShowMessagePopupFadeInOut(duration, fadeInOutDuration));
    }

    IEnumerator ShowMessagePopup(float duration)
    {
        float time = 0;
        // Sums frame times, so the wait follows scaled time; for example, 1.5 seconds at 60 frames
        // per second is about 90 frames.
        while(time < duration)
        {
            time += Time.deltaTime;
            yield return null;
        }

        gameObject.SetActive(false);
        if(onDone != null)
        {
            onDone();
        }

        Destroy(gameObject);
    }

    IEnumerator ShowMessagePopupFadeInOut(float duration, float fadeInOutDuration)
    {
        float time = 0;
        // The wait matches the tween length, so full visible time is duration plus two fades; with
        // the defaults that is 1.5 + 2 × 0.5 = 2.5 seconds.
        LeanTween.value(gcPopup.gameObject, (float t) => { gcPopup.alpha = t; }, 0f, 1f, fadeInOutDuration);
        yield return new WaitForSeconds(fadeInOutDuration);

        while (time < duration)
        {
            time += Time.deltaTime;
            yield return null;
        }

        LeanTween.value(gcPopup.gameObject, (float t) => { gcPopup.alpha = t; }, 1f, 0f, fadeInOutDuration);
        yield return new WaitForSeconds(fadeInOutDuration);

        if (onDone != null)
        {
            onDone();
        }

        Destroy(gameObject);
    }

    public void OnClickClose()
    {
        // When closing is turned off, clicks are ignored and only the timer ends the popup.
        if(isCloseOn == false)
        {
            return;
        }

        // An inactive popup, such as one from Create that was never shown, does nothing on click.
        if(gameObject.activeSelf)
        {
            if (isFadeInOut)
            {
                StopCoroutine("ShowMessagePopupFadeInOut");
            }
            else
            {
                StopCoroutine("ShowMessagePopup");
            }
            
            gameObject.SetActive(false);
            if (onDone != null)
            {
                onDone();
            }

            Destroy(gameObject);
        }
    }
}
