/*
 * Sends GET or POST requests through Unity's WWW and runs two coroutines per request on a host
 * MonoBehaviour: one watches for a timeout and one waits for the response. GET or POST records the
 * request in a SendNetworkData, so it can be rebuilt for an automatic resend or when the user taps
 * OK on the network-error popup. The coroutines share the mIsDisposed flag. Whichever side
 * finishes first sets it, so WaitForRequest either reports the response or, if CheckTimeout
 * disposed the WWW first, reports RESULT_TIMEOUT with a null message. Results reach callers
 * through doneDelegate, and cancelling a created error popup calls cancelDelegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances are built with new, and every coroutine runs on the stored monoBehaviour. The requests
/// therefore stop if that host is destroyed or its GameObject is deactivated.
/// </summary>
public class ServerRequest : MonoBehaviour
{
    /// <summary>
    /// Receives the finished WWW and one of the RESULT_ codes; on a timeout the WWW argument is
    /// null.
    /// </summary>
    public delegate void wwwResultDelegate(WWW msg, int resultCode);

    public delegate void CancelDelegate();

    public static readonly int RESULT_OK = 0;
    public static readonly int RESULT_ERROR = -1;
    public static readonly int RESULT_TIMEOUT = -2;
    /// <summary>
    /// A timeout of 0 disables the check in CheckTimeout, so requests sent with the default wait
    /// for as long as WWW takes.
    /// </summary>
    public static readonly int DEFAULT_TIMEOUT = 0;
    /// <summary>
    /// doneDelegate is skipped only when this is set and CheckQuest returns true, but CheckQuest as
    /// shown always returns false.
    /// </summary>
    public bool isQuestAfterResult;
    /// <summary>
    /// When true, WaitForRequest does not call CheckQuest, so no quest popup is created.
    /// </summary>
    public bool isDoneCheckQuest;
    public bool isNoPopup;
    public bool isFishBook;
    public wwwResultDelegate doneDelegate;
    public CancelDelegate cancelDelegate;
    private MonoBehaviour monoBehaviour;
    /// <summary>
    /// Holds the current request. A resend replaces it, and CheckTimeout and Dispose always act on
    /// whichever WWW is current.
    /// </summary>
    private WWW mWww;
    private float mTimeout;
    /// <summary>
    /// Set by WaitForRequest when the response arrives first, or by Dispose on a timeout. Its value
    /// decides which branch WaitForRequest takes, and it ends the CheckTimeout loop.
    /// </summary>
    private bool mIsDisposed;
    /// <summary>
    /// This field hides the inherited Component.transform, so transform in this class means the
    /// popup parent passed in.
    /// </summary>
    private Transform transform;
    private PopupTypeC PopupTypeC;
    private SendNetworkData sendNetworkData;
    private int retryCount;
    /// <summary>
    /// Counts down once per automatic resend after an error. While it is 0, an error goes straight
    /// to RESULT_ERROR and the popup.
    /// </summary>
    private int defaultRetryCount;

    public ServerRequest(MonoBehaviour monoBehaviour, Transform transform)
    {
        this.monoBehaviour = monoBehaviour;
        this.transform = transform;
        PopupTypeC = null;
    }

    public ServerRequest(MonoBehaviour monoBehaviour, PopupTypeC PopupTypeC)
    {
        this.monoBehaviour = monoBehaviour;
        transform = null;
        this.PopupTypeC = PopupTypeC;
    }

    /// <summary>
    /// Leaves transform and PopupTypeC null, so ShowNetworkErrorPopup shows nothing unless
    /// setTransform is called later.
    /// </summary>
    public ServerRequest(MonoBehaviour monoBehaviour, bool isNoPopup)
    {
        this.monoBehaviour = monoBehaviour;
        this.isNoPopup = isNoPopup;
    }

    public wwwResultDelegate OnDone
    {
        set { doneDelegate = value; }
    }

    public CancelDelegate OnCancel
    {
        set { cancelDelegate = value; }
    }

    public WWW GET(string url, Dictionary<string, string> post, int timeOut = 0)
    {
        int index = 0;
        // Keys and values are joined as they are, without escaping; {a:1, b:2} gives url?a=1&b=2,
        // and an empty dictionary leaves a trailing "?".
        url += "?";

        foreach (var item in post)
        {
            url += item.Key + "=" + item.Value;

            if (index < post.Count - 1)
                url += "&";

            index++;
        }

        print("url : " + url);

        // WWW 객체 생성 및 초기화
        mIsDisposed = false;
        mTimeout = timeOut;
        mWww = new WWW(url);
        // GET keeps no form; the saved url already carries the query string.
        sendNetworkData = new SendNetworkData(SendNetworkData.TYPE_GET, url, null);

        // 타임아웃 체크 코루틴 호출
        monoBehaviour.StartCoroutine(CheckTimeout());

        // WWW 완료 코루틴 호출
        monoBehaviour.StartCoroutine(WaitForRequest(mWww));
        return mWww;
    }

    public WWW POST(string url, Dictionary<string, string> post)
    {
        return POST(url, post, DEFAULT_TIMEOUT);
    }

    public WWW POST(string url, Dictionary<string, string> post, int timeOut)
    {
        // WWW 객체 생성 및 초기화
        mIsDisposed = false;
        mTimeout = timeOut;

        var log = "@ send api url : " + url;
        foreach (var item in post)
        {
            log += "\n" + item.Key + "  : " + item.Value;
        }

        Debug.Log(log);

        var form = new WWWForm();

        string str = null;
        foreach (KeyValuePair<string, string> item in post)
        {
            str = item.Key;
            // Text after the first colon is dropped, so distinct dictionary keys such as "id:1"
            // and "id:2" can both become form fields named "id".
            if (str.Contains(":"))
            {
                int mark = str.IndexOf(":");
                str = str.Substring(0, mark);
            }

            // A fileMulti entry's value is opened as a WWW, and that WWW's bytes are attached as
            // temp.png with type image/png.
            if (str.Equals("fileMulti"))
            {
                var tempWww = new WWW(item.Value);
                loadImageUrl(tempWww);
                form.AddBinaryData(str, tempWww.bytes, "temp.png", "image/png");
            }
            else
            {
                form.AddField(str, item.Value);
            }
        }

        // The form is saved before sending so a resend can post the same fields again.
        sendNetworkData = new SendNetworkData(SendNetworkData.TYPE_POST, url, form);
        mWww = new WWW(url, form);

        // 타임아웃 체크 코루틴 호출
        monoBehaviour.StartCoroutine(CheckTimeout());

        // WWW 완료 코루틴 호출
        monoBehaviour.StartCoroutine(WaitForRequest(mWww));
        return mWww;
    }

    public IEnumerator loadImageUrl(WWW www)
    {
        yield return www;

        if (www.error != null)
            Debug.LogError("WWW Error: " + www.error);
    }

    public IEnumerator WaitForRequest(WWW msg)
    {
        yield return msg;

        int resultCode = RESULT_OK;
        // False here means neither Dispose nor an earlier completion has claimed this request.
        if (!mIsDisposed)
        {
            mIsDisposed = true;

            if (!string.IsNullOrEmpty(msg.error))
            {
                Debug.Log(msg.url + " error : " + msg.error);
                if (defaultRetryCount > 0)
                {
                    defaultRetryCount--;

                    // Each automatic resend waits one second first.
                    yield return new WaitForSeconds(1f);

                    mIsDisposed = false;

                    if (sendNetworkData.type == SendNetworkData.TYPE_GET)
                    {
                        mWww = new WWW(sendNetworkData.url);
                    }
                    else if (sendNetworkData.type == SendNetworkData.TYPE_POST)
                    {
                        mWww = new WWW(sendNetworkData.url, sendNetworkData.form);
                    }

                    monoBehaviour.StartCoroutine(CheckTimeout());
                    // The new WaitForRequest handles the outcome of the resent request.
                    monoBehaviour.StartCoroutine(WaitForRequest(mWww));
                }
                else
                {
                    resultCode = RESULT_ERROR;
                    ShowNetworkErrorPopup();
                }
            }
            else
            {
                Debug.Log(msg.url + " msg : " + msg.text);
            }

            if (doneDelegate != null)
            {
                var isQuest = false;
                if (!isDoneCheckQuest)
                {
                    isQuest = CheckQuest(msg, resultCode);
                }

                if (!(isQuestAfterResult && isQuest))
                {
                    doneDelegate(msg, resultCode);
                }
            }
        }
        else
        {
            // Reached when CheckTimeout disposed the WWW before it completed.
            if (!string.IsNullOrEmpty(msg.error))
            {
                Debug.Log(msg.url + " error : " + msg.error);
                if (defaultRetryCount > 0)
                {
                    defaultRetryCount--;

                    yield return new WaitForSeconds(1f);

                    mIsDisposed = false;

                    if (sendNetworkData.type == SendNetworkData.TYPE_GET)
                    {
                        mWww = new WWW(sendNetworkData.url);
                    }
                    else if (sendNetworkData.type == SendNetworkData.TYPE_POST)
                    {
                        mWww = new WWW(sendNetworkData.url, sendNetworkData.form);
                    }

                    monoBehaviour.StartCoroutine(CheckTimeout());
                    monoBehaviour.StartCoroutine(WaitForRequest(mWww));
                }
                else
                {
                    resultCode = RESULT_ERROR;
                    ShowNetworkErrorPopup();
                }
            }
            else
            {
                Debug.Log(msg.url + " msg : " + msg.text);
            }

            // Whatever the error handling above chose, this branch reports RESULT_TIMEOUT with a
            // null message.
            resultCode = RESULT_TIMEOUT;
            if (doneDelegate != null)
            {
                doneDelegate(null, resultCode);
            }
        }
    }

    /// <summary>
    /// Compares resultCode with NetworkData.RESULT_OK rather than this class's RESULT_OK. On
    /// success, it parses the trimmed response text as JSON.
    /// </summary>
    public bool CheckQuest(WWW msg, int resultCode)
    {
        if (resultCode == NetworkData.RESULT_OK)
        {
            var data = LitJson.JsonMapper.ToObject(msg.text.Trim());

            int status = -1;
            int.TryParse(data[Param.STATUS].ToString(), out status);

            // A quest popup is created under transform only when the status is 0 and the response
            // has a changed-list entry.
            if (status == 0 && data.Keys.Contains(Param.CHANGED_LIST))
            {
                new QuestCompleteSlidePopup(transform, data[Param.CHANGED_LIST]);
            }
        }

        return false;
    }

    public void ShowNetworkErrorPopup()
    {

        if (isNoPopup == true)
            return;

        var isPopupTypeC = false;
        PopupTypeC popup;
        // A parent transform takes precedence. A new popup is created under it, and the injected
        // PopupTypeC is used only without one.
        if (transform != null)
        {
            popup = PopupTypeC.Create(transform);
        }
        else
        {
            if (this.PopupTypeC != null)
            {
                popup = this.PopupTypeC;
                // The injected popup is reused, so the handlers below hide it instead of closing
                // it.
                isPopupTypeC = true;
            }
            else
            {
                return;
            }
        }

        if (isFishBook)
        {
            // Moves the popup to z = -300 in local space for the fish-book screen.
            popup.transform.localPosition = new Vector3(0, 0, -300);
        }

        var OnDialogSelect = new PopupTypeC.OnDialogSelect(
            delegate(PopupTypeC.RESULT_TYPE resultType)
            {
                if (resultType == PopupTypeC.RESULT_TYPE.OK)
                {
                    // An OK replays the saved request through the same SendNetworkData, so the
                    // same url and form are sent again.
                    mIsDisposed = false;

                    if (sendNetworkData.type == SendNetworkData.TYPE_GET)
                    {
                        mWww = new WWW(sendNetworkData.url);
                    }
                    else if (sendNetworkData.type == SendNetworkData.TYPE_POST)
                    {
                        mWww = new WWW(sendNetworkData.url, sendNetworkData.form);
                    }

                    monoBehaviour.StartCoroutine(CheckTimeout());
                    monoBehaviour.StartCoroutine(WaitForRequest(mWww));

                    // The injected popup is hidden rather than closed.
                    if (isPopupTypeC)
                    {
                        popup.gameObject.SetActive(false);
                    }
                    else
                    {
                        popup.close();
                    }
                }
                else if (resultType == PopupTypeC.RESULT_TYPE.CANCEL)
                {
                    // Cancelling the injected popup only hides it and does not call
                    // cancelDelegate.
                    if (isPopupTypeC)
                    {
                        popup.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (cancelDelegate != null)
                        {
                            popup.close();
                            cancelDelegate();
                        }
                        else
                        {
                            popup.close();
                        }
                    }
                }
            });

        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL,
            Localization.Instance.Get("common_network_error"), OnDialogSelect, string.Empty);
    }

    /// <summary>
    /// Polls once per second. With mTimeout 5, the checks run at 0, 1, 2 … seconds, so Dispose
    /// fires at the first check at or after 5 seconds.
    /// </summary>
    private IEnumerator CheckTimeout()
    {
        var startTime = Time.time;
        var checkTic = 1f;

        // The loop also ends as soon as the current WWW reports isDone.
        while (!mIsDisposed && !mWww.isDone)
        {
            // 타임아웃 값이 설정되어 있고, 타임아웃을 초과했다면 객체 삭제
            if (mTimeout > 0f && Time.time - startTime >= mTimeout)
            {
                print("Timeout");
                Dispose();
                break;
            }
            else
            {
                yield return new WaitForSeconds(checkTic);
            }
        }

        yield return null;
    }

    public void Dispose()
    {
        // The flag keeps a second call from disposing the same WWW twice.
        if (mWww != null && !mIsDisposed)
        {
            mWww.Dispose();
            mIsDisposed = true;
        }
    }

    public void setTransform(Transform transform)
    {
        this.transform = transform;
    }

    public void SetCancelDelegate(CancelDelegate cancelDelegate)
    {
        this.cancelDelegate = cancelDelegate;
    }

    #region SendNetworkData

    /// <summary>
    /// Stores enough of a sent request to rebuild its WWW: the method type, the url and, for POST,
    /// the form.
    /// </summary>
    private class SendNetworkData
    {
        public static readonly int TYPE_GET = 1;
        public static readonly int TYPE_POST = 0;

        public int type;
        public string url;
        public WWWForm form;

        public SendNetworkData(int type, string url, WWWForm form)
        {
            this.type = type;
            this.url = url;
            this.form = form;
        }
    }

    #endregion
}
