/*
 * Runs the notice list popup: it fills the news and event grids with NoticeSlot rows, keeps track
 * of the selected tab and the selected row, and shows the selected notice. On each open the old
 * rows are destroyed and rebuilt, and the first event is selected. A slot click goes through the
 * NoticeSlot delegate to setNotice, which highlights the row and either starts a native web view
 * or loads an image through a file cache. The detail button hands the selected notice to
 * FlashNoticeController in single mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

/// <summary>
/// Notice list popup. The event tab (grid 1) and the news tab (grid 0) get slots from their lists. A selected notice shows as a web view
/// for type 0 and as a cached image otherwise.
/// </summary>
public class NoticeController : MonoBehaviour
{
    public GameObject noticeSlotPrefab;
    public GameObject[] noticeGrid;
    public GameObject[] buttonOnTab;
    public Image imageNotice;
    /// <summary>
    /// The index of the open tab, with -1 meaning none. setTab compares against it and returns
    /// early when it is unchanged.
    /// </summary>
    private int selectTab;
    /// <summary>
    /// Position of the selected row among the children of the current tab's grid, with -1 meaning
    /// none.
    /// </summary>
    private int selectNotice;
    /// <summary>
    /// At most one web view exists at a time. StartWebView destroys the previous one before
    /// creating a new one.
    /// </summary>
    private WebViewObject webViewObject;
    public WebViewScript WebViewScript;

    public FlashNoticeController flashNoticeController;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            // While the flash notice popup is open, the key is left to that popup, which closes
            // itself.
            if (flashNoticeController.gameObject.activeSelf)
            {
                return;
            }
            Close();
        }
    }

    private LobbyController lobbyController;
    public void Open(LobbyController _lobbyController)
    {
        lobbyController = _lobbyController;
        gameObject.SetActive(true);
        InitUI();
    }

    public void Open(LobbyController _lobbyController, string url)
    {
        lobbyController = _lobbyController;
        gameObject.SetActive(true);
        // Works the same as the one-argument Open. The URL is not used here.
        InitUI();
    }

    private void InitUI()
    {
        // selectTab is reset first so that the setTab call below is not skipped when tab 1 was
        // already the open tab.
        selectTab = -1;
        selectNotice = -1;

        for (int i = 0; i < buttonOnTab.Length; i++)
        {   
            buttonOnTab[i].SetActive(false);
            noticeGrid[i].transform.parent.gameObject.SetActive(false);
        }

        setTab(1);

        //Destroy
        foreach (Transform child in noticeGrid[0].transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in noticeGrid[1].transform)
        {
            Destroy(child.gameObject);
        }

        List<int> keyListEvent = new List<int>(UserInfo.Instance().noticeListEvent.Keys);
        // Event notices go to grid 1 and news notices to grid 0, matching the tab indices used by
        // setTab and setNotice.
        AddNoticeSlots(UserInfo.Instance().noticeListEvent, noticeGrid[1]);
        AddNoticeSlots(UserInfo.Instance().noticeListNews, noticeGrid[0]);

        if (UserInfo.Instance().noticeListEvent.Count > 0)
        {
            // The first event key's notice is selected, which highlights its row and loads its
            // content.
            setNotice((NoticeInfo)UserInfo.Instance().noticeListEvent[keyListEvent[0]], 1);
        }
    }

    // One slot in the grid for each notice of the list.
    void AddNoticeSlots(Dictionary<int, NoticeInfo> notices, GameObject grid)
    {
        foreach (NoticeInfo notice in notices.Values)
        {
            GameObject child = (GameObject)Instantiate(noticeSlotPrefab);
            child.transform.parent = grid.transform;
            // The scale is reset to 1 after the row is moved under the grid.
            child.transform.localScale = new Vector3(1, 1, 1);
            child.transform.localPosition = new Vector3(1, 1, 1);
            NoticeSlot noticeSlot = child.GetComponent("NoticeSlot") as NoticeSlot;
            noticeSlot.setInfoUI(notice);
            // Every row reports clicks to OnClickItemDelegate, which selects the notice in
            // whichever tab is open.
            noticeSlot.SetOnClickDelegate(OnClickItemDelegate);
        }
    }

    public void OnClickItemDelegate(NoticeInfo noticeInfo)
    {
        Debug.Log("Onclick notice seq : " + noticeInfo.title);
        setNotice(noticeInfo, selectTab);
    }

    private void setNotice(NoticeInfo noticeInfo, int tabIndex)
    {
        List<ItemSlot> itemList = new List<ItemSlot>();

        int max = 0;
        // Any tab index other than 0 or 1 leaves max at 0, so no row is highlighted.
        if (tabIndex == 0)
        {
            max = UserInfo.Instance().noticeListNews.Count;
        }
        else if (tabIndex == 1)
        {
            max = UserInfo.Instance().noticeListEvent.Count;
        }

        for (int i = 0; i < max; i++)
        {
            NoticeSlot noticeSlot = noticeGrid[tabIndex].transform.GetChild(i).GetComponent("NoticeSlot") as NoticeSlot;
            // Rows are matched by noticeSeq. The matching row's position becomes selectNotice,
            // which OnClick_OpenWebView uses later.
            if (noticeInfo.noticeSeq == noticeSlot.noticeInfo.noticeSeq)
            {
                noticeSlot.objectSelect.SetActive(true);
                Debug.Log("notice click test : " + i + " / " + max);
                selectNotice = i;
            }
            else
            {
                noticeSlot.objectSelect.SetActive(false);
            }
        }

        // Type 0 notices are web pages. Every other type is shown as an image.
        if (noticeInfo.noticeType == 0)
        {
            StartWebView(noticeInfo.noticeUrl);
        }
        else
        {
            if(noticeInfo.sprite != null)
            {
                print("111 XXXX : Sprite");
                imageNotice.sprite = noticeInfo.sprite;
            }
            else
            {
                print("111 YYYY : Sprite");
                var www = getCachedWWW(noticeInfo.getImageUrl());
            }
        }
    }

    /// <summary>
    /// Uses the same cache as the flash notice popup: a file under persistentDataPath named from
    /// the Base64 of the URL, with '/' replaced by '_', re-fetched once it is more than 300 hours
    /// old.
    /// </summary>
    public WWW getCachedWWW(string url)
    {
        string filePath = Application.persistentDataPath;
        byte[] bytesToEncode = Encoding.UTF8.GetBytes(url); 
        filePath += "/" + Convert.ToBase64String(bytesToEncode).Replace('/', '_');

        string pathForDecrypt = filePath;

        bool doDownload = false;
        WWW www;
        bool fileExist = false;
        fileExist = System.IO.File.Exists(filePath);
        if (fileExist)
        {
            DateTime threshold = System.IO.File.GetLastWriteTimeUtc(filePath);
            DateTime now = System.DateTime.UtcNow;
            var age = now.Subtract(threshold).TotalHours;
            if (age > 300)
                fileExist = false;
        }
        if (fileExist)
        {
            string cachedFilePath = "file://" + pathForDecrypt;
            Debug.Log("TRYING FROM CACHE " + url + "  file " + cachedFilePath);
            www = new WWW(cachedFilePath);
        }
        else
        {
            doDownload = true;
            www = new WWW(url);
        }

        StartCoroutine(doLoad(www, filePath, doDownload));

        return www;
    }

    IEnumerator doLoad(WWW www, string filePath, bool web)
    {
        yield return www;
        if (www.error == null)
        {
            if (web)
            {
                Debug.Log("SAVING DOWNLOAD  " + www.url + " to " + filePath);
                // Only web downloads are saved. A failed load from a cached file deletes that file
                // in the branch below.
                System.IO.File.WriteAllBytes(filePath, www.bytes);
                Debug.Log("SAVING DONE  " + www.url + " to " + filePath);
            }
            else
            {
                Debug.Log("SUCCESS CACHE LOAD OF " + www.url);
            }

            Rect rect = new Rect(0, 0, www.texture.width, www.texture.height);
            Sprite temp = Sprite.Create(www.texture, rect, new Vector2(0.5f, 0.5f));
            imageNotice.sprite = temp;
        }
        else
        {
            if (!web)
            {
                System.IO.File.Delete(filePath);
            }
            Debug.Log("WWW ERROR " + www.error);
        }
    }

    public void Close()
    {
        // The web view is a separate GameObject, so it is destroyed before the popup is hidden.
        // Otherwise it would stay on screen.
        DestroyWebView();
        gameObject.SetActive(false);
    }

    public void OnClick_Close()
    {
        Close();
    }

    public void OnClick_ButtonTab(int index)
    {
        setTab(index);
    }

    private void setTab(int index)
    {
        if (index == selectTab)
        {
            return;
        }

        if (selectTab != -1)
        {
            // The previous tab's button highlight and grid panel are hidden before the new tab's
            // are shown.
            buttonOnTab[selectTab].SetActive(false);
            noticeGrid[selectTab].transform.parent.gameObject.SetActive(false);
        }

        selectTab = index;
        buttonOnTab[selectTab].SetActive(true);
        noticeGrid[selectTab].transform.parent.gameObject.SetActive(true);

        if (selectTab == 0)
        {
            // The image panel is hidden on tab 0, and both grid panels end up hidden on that tab
            // as well.
            imageNotice.gameObject.transform.parent.gameObject.SetActive(false);

            // A web view for the first slot starts only when none exists, a notice has been
            // selected and the grid holds a slot.
            if (webViewObject == null && selectNotice != -1 && noticeGrid[selectTab].transform.childCount > 0)
            {
                NoticeSlot noticeSlot = noticeGrid[selectTab].transform.GetChild(0).GetComponent("NoticeSlot") as NoticeSlot;
                StartWebView(noticeSlot.noticeInfo.noticeUrl);
            }
            noticeGrid[0].transform.parent.gameObject.SetActive(false);
            noticeGrid[1].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            imageNotice.gameObject.transform.parent.gameObject.SetActive(true);

            // Leaving tab 0 removes the web view, and only the event grid (grid 1) is shown.
            DestroyWebView();
            noticeGrid[0].transform.parent.gameObject.SetActive(false);
            noticeGrid[1].transform.parent.gameObject.SetActive(true);
        }
    }

    public void OnClick_OpenWebView()
    {
        Debug.Log("OnClick_OpenWebView : " + selectTab + " / " + selectNotice);
        // Needs a selected row. While selectNotice is -1, GetChild has no valid index to use.
        NoticeSlot noticeSlot = noticeGrid[selectTab].transform.GetChild(selectNotice).GetComponent("NoticeSlot") as NoticeSlot;
        Debug.Log("openWebView : " + noticeSlot.noticeInfo.noticeUrl);

        // Shows the selected notice in the flash notice popup in single mode, so it closes after
        // one notice.
        flashNoticeController.OpenSingle(lobbyController, noticeSlot.noticeInfo);
    }

    /// <summary>
    /// Destroys the open web view, both the component and its GameObject.
    /// </summary>
    void DestroyWebView()
    {
        if (webViewObject != null)
        {
            GameObject objectTemp = webViewObject.gameObject;
            // The component and its object are both destroyed. Destroy takes effect at the end of
            // the frame, after which webViewObject compares equal to null.
            Destroy(webViewObject);
            Destroy(objectTemp);
        }
    }

    public void StartWebView(string url)
    {
        DestroyWebView();
        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        webViewObject.Init((msg) =>
        {
            // Messages sent from the page's JavaScript are only logged.
            Debug.Log(string.Format("CallFromJS[{0}]", msg));
        }, false, string.Empty, null, null, false);

        webViewObject.LoadURL(url);
        webViewObject.SetVisibility(true);

        // Margins are scaled from a 1280×720 layout. For example, on a 1920×1080 screen both
        // factors are 1.5, giving left 81, top 297, right 63 and bottom 60 pixels.
        float deviceWidth = Screen.width / 1280.0f;
        float deviceHeight = Screen.height / 720.0f;
        int left = (int)(54 * deviceWidth);
        int bottom = (int)(40 * deviceHeight);
        int right = (int)(42 * deviceWidth);
        int top = (int)(198 * deviceHeight);

        webViewObject.SetMargins(left, top, right, bottom);
    }
}
