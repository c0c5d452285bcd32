/*
 * Runs the mailbox screen. It fetches the post list from the server and sorts each post by its
 * item type into one of three dictionaries keyed by postSeq: goods, hook or item. It then builds
 * PostSlotNew slots under the matching postGrid entry, where index 0 is goods, 1 is hook and 2 is
 * item. Clicking a slot or the receive-all button sends a receive request. The response updates
 * UserInfo balances and inventory, removes the post from its dictionary and grid, shows a reward
 * popup and refreshes the tab icons and top bars. The dictionaries, the grid children, postType
 * and the isServerWait and isBack flags are shared by all these paths; ShowPost opens the screen
 * and resets them, while ScreenBack or CloseAll tear it down and clear them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

/// <summary>
/// As a MonoBehaviour its Update runs only while the GameObject is active, so the back-key handling
/// applies only between ShowPost and the teardown that deactivates the object.
/// </summary>
public class PostControllerNew : MonoBehaviour
{
    /// <summary>
    /// The values match the postGrid and tab array indices. OnClickTab compares against ITEM
    /// through GetHashCode, which for an int-backed enum returns its numeric value, 2.
    /// </summary>
    private enum POST_TYPE
    {
        COIN_CASH = 0, FISH_HOOK, ITEM
    }


    public GameObject postInfoPrefab;
    /// <summary>
    /// Indexed by tab: 0 goods, 1 hook, 2 item. Each grid's parent holds the ScrollRect and is the
    /// object shown or hidden on tab switches. A grid's child count is the number of slots it
    /// currently shows.
    /// </summary>
    public GameObject[] postGrid;
    public Button buttonAllAccept;
    /// <summary>
    /// tabOnList and tabNewIcon are indexed in parallel with postGrid, so all of them must have the
    /// same length.
    /// </summary>
    public GameObject[] tabOnList;
    public GameObject[] tabNewIcon;
    public GameObject[] tabAlertIcon;
    public Text textNonePost;

    /// <summary>
    /// Each dictionary holds the posts of one tab keyed by postSeq, so a repeated postSeq from the
    /// server replaces the earlier entry instead of adding a duplicate. SetPostInfo,
    /// CheckTabNewIcon and CheckAlertIcon read these dictionaries, and the receive callbacks remove
    /// entries from them.
    /// </summary>
    private Dictionary<int, PostInfo> hookDictionary = new Dictionary<int, PostInfo>();
    private Dictionary<int, PostInfo> coinDictionary = new Dictionary<int, PostInfo>();
    private Dictionary<int, PostInfo> itemDictionary = new Dictionary<int, PostInfo>();

    public delegate void BackDelegate();
    /// <summary>
    /// ShowPost sets this, and ScreenBack invokes it once when the screen closes. CloseAll does not
    /// invoke it.
    /// </summary>
    public BackDelegate backDelegate;

    /// <summary>
    /// postType is the tab whose grid is visible. currentSelectTab chooses the grid that
    /// receive-all acts on, and the tab for which CheckTabNewIcon may enable the button. OnClickTab
    /// sets both to the same value, and ShowPost resets both to 0.
    /// </summary>
    private int postType = 0;
    private int currentSelectTab = 0;

    /// <summary>
    /// Each host is null-checked before its top bar refresh and in ShowShop. ShowShop prefers
    /// lobbyController when both it and gameManager are set. The tutorial checks use
    /// lobbyController directly, so it must be set whenever Statics.IsTutorial() is true.
    /// </summary>
    private LobbyController lobbyController = null;
    private renrira.GameManager gameManager = null;
    private MapController mapController = null;

    public void SetLobbyController(LobbyController lobbyController)
    {
        this.lobbyController = lobbyController;
    }
    public void SetGameManager(renrira.GameManager gameManager)
    {
        this.gameManager = gameManager;
    }
    public void SetMapController(MapController mapController)
    {
        this.mapController = mapController;
    }

    [HideInInspector]
    public delegate void TopbarUpdateDelegate();
    /// <summary>
    /// An extra top bar refresh hook, invoked after successful receives alongside the lobby, game
    /// and map refreshes.
    /// </summary>
    public TopbarUpdateDelegate topbarUpdateDelegate = null;
    public void SetTopbarUpdateDelegate(TopbarUpdateDelegate topbarUpdateDelegate)
    {
        this.topbarUpdateDelegate = topbarUpdateDelegate;
    }

    /// <summary>
    /// The post being received. ReceivePost's response reads its count for the popup text, so it
    /// must be set before the request. It is cleared to null after a successful single receive.
    /// </summary>
    [HideInInspector]
    public PostInfo receivePostInfo = null;
    /// <summary>
    /// Opened for posts that carry a choice list. While it is active, back input and the close
    /// button only hide it.
    /// </summary>
    public PostSelectItemPopup selectItemPopup = null;
    public Sprite sprite_allReceiveItem = null;

    /// <summary>
    /// Makes ScreenBack or CloseAll run their teardown once per opening. ShowPost resets it to
    /// false.
    /// </summary>
    bool isBack = false;
    /// <summary>
    /// Resets tabs and grids to the goods tab, takes over the top bar buttons, activates the screen
    /// and then requests the post list.
    /// </summary>
    public void ShowPost(BackDelegate backDelegate)
    {
        // A choice popup left open from an earlier visit is hidden first.
        if (selectItemPopup.gameObject.activeSelf)
            selectItemPopup.gameObject.SetActive(false);

        this.isBack = false;

        // Index 0 is skipped because it is switched on below as the default tab.
        for (int ii = 1; ii < tabOnList.Length; ii++)
        {
            tabOnList[ii].SetActive(false);
            tabNewIcon[ii].SetActive(false);
        }

        this.backDelegate = backDelegate;

        // Routes top bar buttons to this screen until a teardown hands them back to the game
        // manager.
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_POST, true);
        TopHUDController.Instance.SetPostIcon(true);

        this.postType = 0;

        // Only grid 0's scroll view stays visible.
        for (int ii = 0; ii < this.postGrid.Length; ii++)
        {
            if (ii == this.postType)
                this.postGrid[ii].transform.parent.gameObject.SetActive(true);
            else
                this.postGrid[ii].transform.parent.gameObject.SetActive(false);
        }
        tabOnList[0].SetActive(true);
        buttonAllAccept.gameObject.SetActive(true);
        currentSelectTab = 0;
        // Lets the choice popup call back into this controller.
        this.selectItemPopup.SetPostController(this);

        // Together with the line above, this leaves receive-all hidden until RequestViewPost's
        // response finds slots in grid 0.
        buttonAllAccept.gameObject.SetActive(false);

        this.gameObject.SetActive(true);

        // Slots are built only after the server responds, so the grids stay empty until then.
        RequestViewPost();
    }

    /// <summary>
    /// Backspace or Escape acts like the back button. The first press closes an open choice popup,
    /// and the next press closes the screen.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            ScreenBack();
        }
    }

    /// <summary>
    /// Selecting the tab that is already active does nothing. Otherwise the old grid and highlight
    /// are hidden before the new ones are shown.
    /// </summary>
    public void OnClickTab(int type)
    {
        if (type != postType)
        {
            postGrid[postType].transform.parent.gameObject.SetActive(false);
            tabOnList[postType].SetActive(false);
            postType = type;
            postGrid[postType].transform.parent.gameObject.SetActive(true);
            tabOnList[postType].SetActive(true);

            // Receive-all is never offered on the item tab. On the other tabs it is offered only
            // when their grid has at least one slot.
            if (type == POST_TYPE.ITEM.GetHashCode())
            {
                buttonAllAccept.gameObject.SetActive(false);
            }
            else if (postGrid[postType].transform.childCount <= 0)
            {
                buttonAllAccept.gameObject.SetActive(false);
            }
            else
            {
                buttonAllAccept.gameObject.SetActive(true);
            }

            // Runs after postType has changed, so the empty-list text reflects the newly shown
            // grid.
            CheckNonePost();

            currentSelectTab = type;

            // During the post tutorial, a tab click at the TOUCH_POST step advances the tutorial
            // to its next step.
            if (Statics.IsTutorial() && lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.POST && lobbyController.tutorialManager.GetPostTutorialStep() == TutorialManager.POST_STEP.TOUCH_POST)
            {
                lobbyController.tutorialManager.SetPostTutorialNextStep();
            }
        }
    }

    /// <summary>
    /// With the choice popup open, close only hides the popup. Otherwise the top bar mail count is
    /// taken from IsMail before ScreenBack clears the dictionaries and queues the slots for
    /// destruction.
    /// </summary>
    public void OnClickClose()
    {
        if (selectItemPopup.gameObject.activeSelf)
            selectItemPopup.gameObject.SetActive(false);
        else
        {
            TopHUDController.Instance.UpdateTopbarInfo();
            TopHUDController.Instance.SetNewMail(IsMail());
            ScreenBack();
        }
    }

    /// <summary>
    /// Performs the same teardown as ScreenBack but without tutorial handling or backDelegate.
    /// ShowShop uses it so the shop replaces this screen. The top bar goes back to the game manager
    /// only when one is set.
    /// </summary>
    private void CloseAll()
    {
        if (!isBack)
        {
            isBack = true;

            if (selectItemPopup.gameObject.activeSelf)
                selectItemPopup.gameObject.SetActive(false);

            hookDictionary.Clear();
            coinDictionary.Clear();
            itemDictionary.Clear();

            for (int ii = 0; ii < this.postGrid.Length; ii++)
            {
                // Unity's Destroy takes effect at the end of the frame, so the children keep their
                // indices while this loop runs and every slot is reached.
                for (int jj = 0; jj < this.postGrid[ii].transform.childCount; jj++)
                {
                    Destroy(this.postGrid[ii].transform.GetChild(jj).gameObject);
                }
                ScrollRect scroll = this.postGrid[ii].transform.parent.gameObject.GetComponent<ScrollRect>();
                // A value of 1 scrolls each list back to the top for the next opening.
                scroll.verticalNormalizedPosition = 1;
            }
            this.postGrid[postType].transform.parent.gameObject.SetActive(false);
            tabOnList[postType].SetActive(false);

            if (gameManager != null)
            {
                TopHUDController.Instance.SetButtonDelegate(gameManager.OnClickTopButtonDelegate, SeceneInfo.SCREEN_GAME, false);
            }

            TopHUDController.Instance.SetPostIcon(false);
            this.gameObject.SetActive(false);
        }
    }

    private PostInfo Compare(PostInfo first, PostInfo next)
    {
        if (first.sortTime > next.sortTime)
        {
            return first;
        }
        return next;
    }

    /// <summary>
    /// Builds one slot per dictionary entry in the matching grid, in dictionary enumeration order.
    /// It does not clear the grids first, so any slots already present stay alongside the new ones.
    /// </summary>
    private void SetPostInfo()
    {
        List<int> coinKeyList = new List<int>(coinDictionary.Keys);
        for (int i = 0; i < coinKeyList.Count; i++)
        {
            GameObject obj = Instantiate(postInfoPrefab);
            // Assigning transform.parent keeps the world transform, so scale and position are set
            // again in local space afterwards.
            obj.transform.parent = this.postGrid[0].transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = new Vector3(1, 1, 1);

            // Each slot reports clicks back to OnClickItemDelegate with its own PostInfo.
            PostSlotNew postSlot = obj.GetComponent("PostSlotNew") as PostSlotNew;
            postSlot.SetPostInfo(coinDictionary[coinKeyList[i]]);
            postSlot.SetOnClickDelegate(OnClickItemDelegate);
        }

        List<int> hookKeyList = new List<int>(hookDictionary.Keys);
        for (int i = 0; i < hookKeyList.Count; i++)
        {
            GameObject obj = Instantiate(postInfoPrefab);
            obj.transform.parent = this.postGrid[1].transform;
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localPosition = new Vector3(1, 1, 1);

            PostSlotNew postSlot = obj.GetComponent("PostSlotNew") as PostSlotNew;
            postSlot.SetPostInfo(hookDictionary[hookKeyList[i]]);
            postSlot.SetOnClickDelegate(OnClickItemDelegate);
        }
        print(itemDictionary.Count + " ; item count");
        List<int> itemKeyList = new List<int>(itemDictionary.Keys);
        for (int i = 0; i < itemKeyList.Count; i++)
        {
            // At the TOUCH_TAB step of the post tutorial, the item grid gets only the filtered
            // slots. At every other time, every item post gets a slot.
            if (Statics.IsTutorial() && lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.POST && lobbyController.tutorialManager.GetPostTutorialStep() == TutorialManager.POST_STEP.TOUCH_TAB)
            {
                print("itemDictionary [itemKeyList [i]].itemSeq : " + itemDictionary[itemKeyList[i]].itemSeq);
                if (itemDictionary[itemKeyList[i]].itemSeq == 2) //튜토리얼에 필요한 아이템인 경우만 보여줌. 
                {
                    GameObject obj = Instantiate(postInfoPrefab);
                    obj.transform.parent = this.postGrid[2].transform;
                    obj.transform.localScale = new Vector3(1, 1, 1);
                    obj.transform.localPosition = new Vector3(1, 1, 1);

                    PostSlotNew postSlot = obj.GetComponent("PostSlotNew") as PostSlotNew;
                    postSlot.SetPostInfo(itemDictionary[itemKeyList[i]]);
                    postSlot.SetOnClickDelegate(OnClickItemDelegate);
                }
            }
            else
            {
                GameObject obj = Instantiate(postInfoPrefab);
                obj.transform.parent = this.postGrid[2].transform;
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.transform.localPosition = new Vector3(1, 1, 1);

                PostSlotNew postSlot = obj.GetComponent("PostSlotNew") as PostSlotNew;
                postSlot.SetPostInfo(itemDictionary[itemKeyList[i]]);
                postSlot.SetOnClickDelegate(OnClickItemDelegate);
            }
        }
    }

    /// <summary>
    /// Posts with a choice list open the selection popup and remember the post, without sending a
    /// request or setting isServerWait. Other posts go straight to ReceivePost, with the post's own
    /// itemSeq.
    /// </summary>
    public void OnClickItemDelegate(PostInfo postInfo)
    {
        Debug.Log("Onclick post seq : " + postInfo.postSeq + ", " + postInfo.itemType);

        if (postInfo.selectItemList.Count > 0)
        {
            selectItemPopup.ShowSelectItem(postInfo.postSeq, postInfo.selectItemList);
            receivePostInfo = postInfo;
        }
        else
        {
            // Equip inventory fullness is checked only for item-tab posts. When the inventory is
            // full, a hint popup opens and no request is sent.
            if (postInfo.itemType == PostInfo.TAB_TYPE.ITEM)
            {
                if (UserInfo.Instance().isMaxInventory(UserInfo.INVENTORY_TYPE.EQUIP, 0))
                {
                    openItemMaxPopup();
                    return;
                }
            }

            // Blocks a second click while a receive is in flight. ReceivePost's callback clears
            // the flag for every result code.
            if (isServerWait)
                return;
            isServerWait = true;

            receivePostInfo = postInfo;
            ReceivePost(postInfo.postSeq, postInfo.itemSeq);
        }
    }

    /// <summary>
    /// Acts on currentSelectTab, and only when that grid has slots. It shares the isServerWait flag
    /// with single receives, so the two kinds of request never overlap. ReceiveAllPost's callback
    /// clears the flag.
    /// </summary>
    public void OnClickReceiveAll()
    {
        Debug.Log("OnClickReceiveAll : " + currentSelectTab + ", " + postGrid[currentSelectTab].transform.childCount);
        if (postGrid[currentSelectTab].transform.childCount > 0)
        {
            if (isServerWait)
                return;
            isServerWait = true;

            ReceiveAllPost(currentSelectTab);
        }
    }

    /// <summary>
    /// Creates a text-only hint under the parent transform. The touch result simply closes it.
    /// </summary>
    private void openItemMaxPopup()
    {
        PopupTypeC popup = PopupTypeC.Create(transform.parent);
        PopupTypeC.OnDialogSelect onDialogSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
        {
            if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
            {
                popup.close();
            }
        };
        string text = Localization.Instance.Get("post_hint_inventory_full");
        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, text, onDialogSelect, string.Empty, false, string.Empty);
    }

    /// <summary>
    /// Receives every post of one tab in a single request. Callers pass currentSelectTab.
    /// </summary>
    private void ReceiveAllPost(int type)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        //type   0 : 코인, 1 : 링, 2 : 아이템 ( 2는 모두받기 한번에는 되지 않음 )
        int state = 1;

        // The tab is sent as a state value. Tab 0 maps to 2, tab 1 maps to 1, and any other tab
        // keeps the initial 1.
        if (type == 0)
            state = 2;
        else if (type == 1)
            state = 1;

        dic.Add(Param.STATE, "" + state);

        ServerRequest request = new ServerRequest(this, transform.parent);
        request.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int resultValue = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out resultValue);

                switch (resultValue)
                {
                    case 0: //성공
                        //수신함 비우기
                        if (type == 0)
                        {
                            coinDictionary.Clear();
                        }
                        else if (type == 1)
                        {
                            hookDictionary.Clear();
                        }

                        //재화 갱신
                        if (jsonData.Keys.Contains(Param.COIN))
                        {
                            UserInfo.Instance().coin = int.Parse(jsonData[Param.COIN].ToString());
                        }
                        if (jsonData.Keys.Contains(Param.CASH))
                        {
                            UserInfo.Instance().cash = int.Parse(jsonData[Param.CASH].ToString());
                        }
                        if (jsonData.Keys.Contains(Param.EMERALD))
                        {
                            UserInfo.Instance().emerald = int.Parse(jsonData[Param.EMERALD].ToString());
                        }
                        if (jsonData.Keys.Contains(Param.HOOK))
                        {
                            UserInfo.Instance().hook = int.Parse(jsonData[Param.HOOK].ToString());
                        }
                        // hook_date is treated as milliseconds from now. For 90000, the end date
                        // becomes UtcNow plus 90 seconds. A value of 0 leaves hookEndDate as it
                        // was.
                        if (jsonData.Keys.Contains(Param.HOOK_DATE))
                        {
                            UserInfo.Instance().hook_date = ulong.Parse(jsonData[Param.HOOK_DATE].ToString());
                            if (UserInfo.Instance().hook_date > 0)
                            {
                                DateTime serverTime = System.DateTime.UtcNow;
                                //미리 계산해놓기
                                UserInfo.Instance().hookEndDate = serverTime.AddMilliseconds(UserInfo.Instance().hook_date);
                            }
                        }

                        PopupTypeC popup = PopupTypeC.Create(transform.parent);
                        PopupTypeC.OnDialogSelect onDialogSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
                        {
                            if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
                            {
                                popup.close();
                            }
                        };
                        string text = string.Empty;

                        String totalText = string.Empty;
                        int hook = 0;
                        if (jsonData.Keys.Contains(Param.ADD_HOOK))
                        {
                            hook = int.Parse(jsonData[Param.ADD_HOOK].ToString());
                            totalText += string.Format(Localization.Instance.Get("shop_hook_d"), hook.ToString("n0"));
                        }
                        int coin = 0;
                        if (jsonData.Keys.Contains(Param.ADD_COIN))
                        {
                            coin = int.Parse(jsonData[Param.ADD_COIN].ToString());
                            if (totalText.Length > 0)
                                totalText += ", ";
                            totalText = totalText + string.Format(Localization.Instance.Get("shop_coin_d"), coin.ToString("N0"));
                        }
                        int cash = 0;
                        if (jsonData.Keys.Contains(Param.ADD_CASH))
                        {
                            cash = int.Parse(jsonData[Param.ADD_CASH].ToString());
                            if (totalText.Length > 0)
                                totalText += ", ";
                            totalText = totalText + string.Format(Localization.Instance.Get("shop_ruby_d"), cash.ToString("N0"));
                        }
                        int emerald = 0;
                        if (jsonData.Keys.Contains(Param.ADD_EMERALD))
                        {
                            emerald = int.Parse(jsonData[Param.ADD_EMERALD].ToString());
                            if (totalText.Length > 0)
                                totalText += ", ";
                            totalText = totalText + string.Format(Localization.Instance.Get("shop_emerald_d"), emerald.ToString("N0"));
                        }

                        // The popup receives all four gained amounts. Each amount is 0 when its
                        // ADD_ key is absent from the response.
                        popup.SetGoods(coin, emerald, cash, hook);

                        // Any hook gain selects the hook name-and-count text. Otherwise a generic
                        // text with the receive-all sprite is used, even when coins or gems were
                        // gained.
                        if (hook > 0)
                        {
                            text = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), Localization.Instance.Get("common_hook"), hook.ToString("N0"));
                            popup.SetItemInfo(1004);
                        }
                        else
                        {
                            text = Localization.Instance.Get("common_popup_get_goods");
                            popup.SetPostImageSizeUp();
                            popup.SetItemSprite(sprite_allReceiveItem);
                        }

                        popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, text, onDialogSelect, string.Empty, false, string.Empty);

                        // Every host that is set refreshes its top bar, so the new balances appear
                        // on whichever screen is underneath.
                        if (lobbyController != null)
                        {
                            lobbyController.LobbyTopbarUpdate();
                        }
                        if (gameManager != null)
                        {
                            gameManager.TopbarUpdate();
                        }
                        if (mapController != null)
                        {
                            mapController.TopbarUpdate();
                        }
                        if (topbarUpdateDelegate != null)
                        {
                            topbarUpdateDelegate();
                        }

                        // Slots are removed from the received tab's grid. The loop walks backwards
                        // over a count taken before any Destroy.
                        int count = this.postGrid[type].transform.childCount;
                        for (int jj = count - 1; jj >= 0; jj--)
                        {
                            Destroy(this.postGrid[type].transform.GetChild(jj).gameObject);
                        }
                        // CheckTabNewIcon ends with CheckNonePost, which still sees the slots
                        // because Destroy is deferred to the end of the frame. That is why the two
                        // lines after it hide the button and show the empty text explicitly.
                        CheckTabNewIcon();
                        CheckAlertIcon();
                        buttonAllAccept.gameObject.SetActive(false);
                        textNonePost.gameObject.SetActive(true);
                        break;
                    // The token and time-limit statuses show nothing. Among the handled failure
                    // statuses, only inventory-full opens a popup.
                    case 103: //토큰이 존재하지 않음
                        break;
                    case 301: //제한 시간이 초과
                        break;
                    case 310: //인벤토리 가득함
                        openItemMaxPopup();
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)//result fail.
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)//timeout
            {
            }
            // Reached for every result code, so a failed or timed-out request still unblocks later
            // receives.
            isServerWait = false;
        };
        request.POST(NetworkData.URL_RECEIVE_ALL_POST, dic);
    }

    /// <summary>
    /// Fills the dictionaries from post data already stored by Statics under SECENE_POST instead of
    /// sending a request, then builds the slots. Unlike RequestViewPost, it neither compares
    /// against the saved last postSeq nor updates tab icons.
    /// </summary>
    public void ViewPost()
    {
        LitJson.JsonData jsonData = Statics.GetServerData(SeceneInfo.SECENE_POST);
        LitJson.JsonData postList = jsonData[Param.POST_LIST];

        for (int i = 0; i < postList.Count; i++)
        {
            PostInfo postInfo = new PostInfo(postList[i]);

            // Posts whose itemType matches none of the three cases get no dictionary entry and no
            // slot.
            switch (postInfo.itemType)
            {
                case PostInfo.TAB_TYPE.HOOK:
                    if (this.hookDictionary.ContainsKey(postInfo.postSeq))
                    {
                        this.hookDictionary[postInfo.postSeq] = postInfo;
                    }
                    else
                        this.hookDictionary.Add(postInfo.postSeq, postInfo);
                    break;
                case PostInfo.TAB_TYPE.GOODS:
                    if (this.coinDictionary.ContainsKey(postInfo.postSeq))
                    {
                        this.coinDictionary[postInfo.postSeq] = postInfo;
                    }
                    else
                        this.coinDictionary.Add(postInfo.postSeq, postInfo);
                    break;
                case PostInfo.TAB_TYPE.ITEM:
                    if (this.itemDictionary.ContainsKey(postInfo.postSeq))
                    {
                        this.itemDictionary[postInfo.postSeq] = postInfo;
                    }
                    else
                        this.itemDictionary.Add(postInfo.postSeq, postInfo);
                    break;
            }
        }
        SetPostInfo();
    }

    /// <summary>
    /// Fetches the whole post list, marks new posts, fills all three dictionaries, builds the slots
    /// and refreshes icons and the receive-all button.
    /// </summary>
    public void RequestViewPost()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest request = new ServerRequest(this, transform);
        request.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int resultValue = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out resultValue);

                switch (resultValue)
                {
                    case 0: //성공
                        LitJson.JsonData postList = jsonData[Param.POST_LIST];
                        // The highest postSeq seen on an earlier opening, or 0 if none is stored;
                        // posts above it are marked new. For example, a stored 40 with posts 38,
                        // 41 and 45 marks 41 and 45 as new and raises the stored value to 45.
                        int prelastPostSeq = PlayerPrefs.GetInt(preferenceInfo.LAST_POST_SEQ, 0);
                        int lastPostSeq = 0;

                        for (int i = 0; i < postList.Count; i++)
                        {
                            PostInfo postInfo = new PostInfo(postList[i]);

                            if (prelastPostSeq < postInfo.postSeq)
                            {
                                postInfo.isNew = true;
                            }
                            else
                            {
                                postInfo.isNew = false;
                            }

                            switch (postInfo.itemType)
                            {
                                case PostInfo.TAB_TYPE.HOOK:
                                    if (this.hookDictionary.ContainsKey(postInfo.postSeq))
                                    {
                                        this.hookDictionary[postInfo.postSeq] = postInfo;
                                    }
                                    else
                                        this.hookDictionary.Add(postInfo.postSeq, postInfo);
                                    break;
                                case PostInfo.TAB_TYPE.GOODS:
                                    if (this.coinDictionary.ContainsKey(postInfo.postSeq))
                                    {
                                        this.coinDictionary[postInfo.postSeq] = postInfo;
                                    }
                                    else
                                        this.coinDictionary.Add(postInfo.postSeq, postInfo);
                                    break;
                                case PostInfo.TAB_TYPE.ITEM:
                                    if (this.itemDictionary.ContainsKey(postInfo.postSeq))
                                    {
                                        this.itemDictionary[postInfo.postSeq] = postInfo;
                                    }
                                    else
                                        this.itemDictionary.Add(postInfo.postSeq, postInfo);
                                    break;
                            }

                            // Tracks the maximum across all posts, whatever their order in the
                            // list.
                            if (lastPostSeq < postInfo.postSeq)
                                lastPostSeq = postInfo.postSeq;
                        }
                        // The stored value only ever grows, so an empty list or a list of older
                        // posts leaves it as it was.
                        if (prelastPostSeq < lastPostSeq)
                        {
                            PlayerPrefs.SetInt(preferenceInfo.LAST_POST_SEQ, lastPostSeq);
                        }

                        SetPostInfo();
                        CheckTabNewIcon();
                        CheckAlertIcon();
                        // Receive-all is enabled here for the default goods tab only. SetPostInfo
                        // has just parented the slots, so the count is current.
                        if (postGrid[0].transform.childCount > 0)
                        {
                            buttonAllAccept.gameObject.SetActive(true);
                        }

                        // The TOUCH_TAB step advances after the list loads. SetPostInfo has
                        // already filtered the item slots for this same step.
                        if (Statics.IsTutorial() && lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.POST && lobbyController.tutorialManager.GetPostTutorialStep() == TutorialManager.POST_STEP.TOUCH_TAB)
                        {
                            lobbyController.tutorialManager.SetPostTutorialNextStep();
                        }
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)//result fail.
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)//timeout
            {
            }
        };
        request.POST(NetworkData.URL_VIEW_POST, dic);
    }

    /// <summary>
    /// The click handlers set this before a receive request, and the end of each request callback
    /// clears it.
    /// </summary>
    private bool isServerWait = false;

    /// <summary>
    /// Claims one post, optionally with the item chosen from its choice list. It then applies the
    /// rewards, removes the slot and shows the reward popup.
    /// </summary>
    public void ReceivePost(int postSeq, int itemSeq = 0)
    {
        // The progress indicator stays up until the callback's StopProgress, which runs for every
        // result code.
        Statics.ShowProgress(transform.parent);
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dic.Add(Param.POST_SEQ, "" + postSeq);

        // An itemSeq of 0 means no item is specified, so ITEM_SEQ is sent only when a nonzero
        // value is given.
        if (itemSeq != 0)
            dic.Add(Param.ITEM_SEQ, itemSeq.ToString());

        ServerRequest request = new ServerRequest(this, transform.parent);
        request.OnDone = delegate (WWW www, int resultCode)
        {

            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int resultValue = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out resultValue);

                switch (resultValue)
                {
                    case 0: //성공
                        // In the post tutorial's RECEIVE step, a successful receive advances the
                        // step and reports step 6 to the tutorial manager.
                        if (Statics.IsTutorial() && lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.POST && lobbyController.tutorialManager.GetPostTutorialStep() == TutorialManager.POST_STEP.RECEIVE)
                        {
                            lobbyController.tutorialManager.SetPostTutorialNextStep();
                            lobbyController.tutorialManager.RequestUpdateStep(6);
                        }

                        // The postSeq is removed from whichever dictionary holds it. The other
                        // dictionaries are unaffected.
                        if (this.hookDictionary.ContainsKey(postSeq))
                        {
                            this.hookDictionary.Remove(postSeq);
                        }
                        if (this.coinDictionary.ContainsKey(postSeq))
                        {
                            this.coinDictionary.Remove(postSeq);
                        }
                        if (this.itemDictionary.ContainsKey(postSeq))
                        {
                            this.itemDictionary.Remove(postSeq);
                        }

                        PopupTypeC popup = PopupTypeC.Create(transform.parent);
                        // Closing the reward popup opens ExpPopup with whatever fish and items
                        // were queued below. At the tutorial's BACK step it also installs
                        // ExpPopupCloseDelegate as the close handler; otherwise it clears the
                        // handler.
                        PopupTypeC.OnDialogSelect onDialogSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
                        {
                            if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
                            {
                                if (Statics.IsTutorial() && lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.POST && lobbyController.tutorialManager.GetPostTutorialStep() == TutorialManager.POST_STEP.BACK)
                                    ExpPopup.Instance.SetOnClose(ExpPopupCloseDelegate);
                                else
                                    ExpPopup.Instance.SetOnClose(null);

                                ExpPopup.Instance.ShowPopup(transform.parent);
                                popup.close();
                            }
                        };

                        //재화 갱신
                        string totalText = string.Empty;
                        // Each present balance key overwrites totalText, so only the last one
                        // survives, in the order hook, coin, cash, emerald, then item. A response
                        // with both COIN and CASH shows the item_ruby text. All of these texts use
                        // receivePostInfo.count, not the new balance.
                        if (jsonData.Keys.Contains(Param.HOOK))
                        {
                            UserInfo.Instance().hook = int.Parse(jsonData[Param.HOOK].ToString());
                            totalText = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), Localization.Instance.Get("common_hook"), receivePostInfo.count.ToString("N0"));
                        }
                        if (jsonData.Keys.Contains(Param.COIN))
                        {
                            UserInfo.Instance().coin = int.Parse(jsonData[Param.COIN].ToString());
                            totalText = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), Localization.Instance.Get("common_coin"), receivePostInfo.count.ToString("N0"));
                        }
                        if (jsonData.Keys.Contains(Param.CASH))
                        {
                            UserInfo.Instance().cash = int.Parse(jsonData[Param.CASH].ToString());
                            totalText = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), Localization.Instance.Get("item_ruby"), receivePostInfo.count.ToString("N0"));
                        }
                        if (jsonData.Keys.Contains(Param.EMERALD))
                        {
                            UserInfo.Instance().emerald = int.Parse(jsonData[Param.EMERALD].ToString());
                            totalText = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), Localization.Instance.Get("item_emerald"), receivePostInfo.count.ToString("N0"));
                        }
                        // The fish is added through addFish first. Its exp is then read from the
                        // battle fish entry at myFishSeq, unless it is a new inventory entry. It
                        // is queued for ExpPopup only when expOverReward is 0 and myFishSeq is not
                        // 0.
                        if (jsonData.Keys.Contains(Param.FISH))
                        {
                            FishInfo fishInfo = new FishInfo(jsonData[Param.FISH]);
                            print("fishInfoGet :  " + fishInfo.expOverReward);
                            UserInfo.Instance().addFish(fishInfo, transform.parent);

                            if (fishInfo.isNewInvenItem)
                            {
                                fishInfo.exp = 0;
                            }
                            else
                            {
                                fishInfo.exp = UserInfo.Instance().getBattleFishs()[fishInfo.myFishSeq].exp;
                            }

                            if (fishInfo.expOverReward == 0 && fishInfo.myFishSeq != 0)
                            {
                                ExpPopup.Instance.AddFish(fishInfo);
                            }
                        }
                        if (jsonData.Keys.Contains(Param.ITEM))
                        {
                            LitJson.JsonData item = jsonData[Param.ITEM];
                            ItemInfo itemInfo = new ItemInfo();
                            itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[int.Parse(item[Param.ITEM_SEQ].ToString())];

                            // Newness is decided before addItem, because afterwards the inventory
                            // would already hold this invenSeq. Without INVEN_SEQ the item counts
                            // as not new.
                            if (item.Keys.Contains(Param.INVEN_SEQ))
                            {
                                itemInfo.invenSeq = int.Parse(item[Param.INVEN_SEQ].ToString());

                                if (UserInfo.Instance().getItems().ContainsKey(itemInfo.invenSeq))
                                    itemInfo.isNewInvenItem = false;
                                else
                                    itemInfo.isNewInvenItem = true;
                            }
                            else
                            {
                                itemInfo.isNewInvenItem = false;
                            }

                            print("itemInfo.isNewInvenItem : " + itemInfo.isNewInvenItem);

                            // Items of type 16, 8 or 9 are not added to the inventory here, but
                            // they still set itemSeq and the popup text below.
                            if (itemInfo.item.type != 16 && itemInfo.item.type != 8 && itemInfo.item.type != 9)
                            {
                                UserInfo.Instance().addItem(itemInfo, transform.parent);

                                // Rods and masters take their current exp from the inventory
                                // entry, or 0 when new or absent. They are queued for ExpPopup
                                // only when they have a nonzero invenSeq.
                                if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
                                {
                                    if (itemInfo.isNewInvenItem)
                                    {
                                        itemInfo.exp = 0;
                                    }
                                    else
                                    {
                                        if (UserInfo.Instance().getItems().ContainsKey(itemInfo.invenSeq))
                                        {
                                            itemInfo.exp = UserInfo.Instance().getItems()[itemInfo.invenSeq].exp;
                                        }
                                        else
                                        {
                                            itemInfo.exp = 0;
                                        }
                                    }

                                    if (itemInfo.invenSeq != 0)
                                    {
                                        ExpPopup.Instance.AddItem(itemInfo);
                                    }
                                }
                            }

                            // Reassigns the parameter captured by this closure, so the popup icon
                            // uses the item from the response.
                            itemSeq = itemInfo.item.itemSeq;
                            // The server's ITEM_COUNT takes precedence over the count stored with
                            // the post.
                            if (item.Keys.Contains(Param.ITEM_COUNT))
                            {
                                totalText = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), itemInfo.item.getPrintName(), item[Param.ITEM_COUNT].ToString());
                            }
                            else
                            {
                                totalText = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), itemInfo.item.getPrintName(), receivePostInfo.count);
                            }
                        }
                        else if (jsonData.Keys.Contains(Param.ITEM_LIST))
                        {
                            // Every listed item is processed the same way, but only the first one
                            // sets the popup icon and text.
                            LitJson.JsonData itemList = jsonData[Param.ITEM_LIST];
                            for (int ii = 0; ii < itemList.Count; ii++)
                            {
                                ItemInfo itemInfo = new ItemInfo();
                                itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[int.Parse(itemList[ii][Param.ITEM_SEQ].ToString())];

                                if (itemList[ii].Keys.Contains(Param.INVEN_SEQ))
                                {
                                    itemInfo.invenSeq = int.Parse(itemList[ii][Param.INVEN_SEQ].ToString());

                                    if (UserInfo.Instance().getItems().ContainsKey(itemInfo.invenSeq))
                                        itemInfo.isNewInvenItem = false;
                                    else
                                        itemInfo.isNewInvenItem = true;
                                }
                                else
                                {
                                    itemInfo.isNewInvenItem = false;
                                }

                                if (itemInfo.item.type != 16 && itemInfo.item.type != 8 && itemInfo.item.type != 9)
                                {
                                    UserInfo.Instance().addItem(itemInfo, transform.parent);

                                    if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
                                    {
                                        if (itemInfo.isNewInvenItem)
                                        {
                                            itemInfo.exp = 0;
                                        }
                                        else
                                        {
                                            if (UserInfo.Instance().getItems().ContainsKey(itemInfo.invenSeq))
                                            {
                                                itemInfo.exp = UserInfo.Instance().getItems()[itemInfo.invenSeq].exp;
                                            }
                                            else
                                            {
                                                itemInfo.exp = 0;
                                            }
                                        }

                                        if (itemInfo.invenSeq != 0)
                                        {
                                            ExpPopup.Instance.AddItem(itemInfo);
                                        }
                                    }
                                }

                                if (ii == 0)
                                {
                                    itemSeq = itemInfo.item.itemSeq;
                                    totalText = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), itemInfo.item.getPrintName(), receivePostInfo.count);
                                }
                            }
                        }

                        // Line and lure exp are exclusive: when both keys are present, only
                        // LINE_EXP is applied. The gain is added to the equipped piece, which is
                        // queued with the amount for ExpPopup.
                        if (jsonData.Keys.Contains(Param.LINE_EXP))
                        {
                            int lineAddExp = int.Parse(jsonData[Param.LINE_EXP].ToString());
                            UserInfo.Instance().equipLine.exp += lineAddExp;
                            ExpPopup.Instance.AddItem(UserInfo.Instance().equipLine);
                            ExpPopup.Instance.AddExp(lineAddExp);
                        }
                        else if (jsonData.Keys.Contains(Param.LURE_EXP))
                        {
                            int lureAddExp = int.Parse(jsonData[Param.LURE_EXP].ToString());
                            UserInfo.Instance().equipLure.exp += lureAddExp;
                            ExpPopup.Instance.AddItem(UserInfo.Instance().equipLure);
                            ExpPopup.Instance.AddExp(lureAddExp);
                        }

                        if (lobbyController != null)
                        {
                            lobbyController.LobbyTopbarUpdate();
                        }
                        if (gameManager != null)
                        {
                            gameManager.TopbarUpdate();
                        }
                        if (mapController != null)
                        {
                            mapController.TopbarUpdate();
                        }
                        if (topbarUpdateDelegate != null)
                        {
                            topbarUpdateDelegate();
                        }

                        // Only the visible tab's grid is searched, backwards, and the first slot
                        // with this postSeq is destroyed. count is taken before that Destroy.
                        int count = this.postGrid[postType].transform.childCount;
                        for (int jj = count - 1; jj >= 0; jj--)
                        {
                            PostSlotNew postSlot = this.postGrid[postType].transform.GetChild(jj).GetComponent("PostSlotNew") as PostSlotNew;
                            if (postSeq == postSlot.postInfo.postSeq)
                            {
                                Destroy(this.postGrid[postType].transform.GetChild(jj).gameObject);
                                break;
                            }
                        }

                        // Cleared before the popup is shown, because the text has already been
                        // built from it.
                        receivePostInfo = null;
                        // When no known reward key was present, the generic item text is used.
                        if (totalText.Length == 0)
                            totalText = Localization.Instance.Get("common_popup_item_get");

                        string alert = Localization.Instance.Get("common_alarm");
                        // itemSeq is the request's value unless an item in the response replaced
                        // it.
                        popup.SetItemInfo(itemSeq);
                        popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, totalText, onDialogSelect, string.Empty, false, alert);

                        // A POST_REFRESH value of 1 rebuilds the item tab from a fresh request.
                        if (jsonData.Keys.Contains(Param.POST_REFRESH))
                        {
                            if (jsonData[Param.POST_REFRESH].ToString().Equals("1"))
                                ItemRefresh();
                        }
                        CheckTabNewIcon();
                        CheckAlertIcon();
                        // count was read before the slot's deferred Destroy, so 1 means the grid
                        // has just become empty. CheckNonePost above still saw that slot, hence
                        // the explicit empty text and hidden button. With two slots, count is 2
                        // and both are left as they are.
                        if (count == 1)
                        {
                            textNonePost.gameObject.SetActive(true);
                            buttonAllAccept.gameObject.SetActive(false);
                        }
                        break;
                    // A missing item and any other unlisted status only fall through to the flag
                    // reset. Inventory overflow shows the hint popup.
                    case 819: // 해당 아이템이 없음
                        break;
                    case 310: //inventory overflow
                        openItemMaxPopup();
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)//result fail.
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)//timeout
            {
            }
            isServerWait = false;

            Statics.StopProgress();
        };
        request.POST(NetworkData.URL_RECEIVE_POST, dic);
    }

    /// <summary>
    /// Closes the choice popup if it is open; otherwise it tears the screen down once, returns
    /// control to the caller and deactivates the object.
    /// </summary>
    public void ScreenBack()
    {
        // An open choice popup absorbs the back action, and the screen closes on the next one.
        if (selectItemPopup.gameObject.activeSelf)
        {
            selectItemPopup.gameObject.SetActive(false);
            return;
        }

        // isBack makes repeated back input within the same opening do nothing.
        if (!isBack)
        {
            // At the post tutorial's END step, closing the screen advances the tutorial.
            if (Statics.IsTutorial() && lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.POST && lobbyController.tutorialManager.GetPostTutorialStep() == TutorialManager.POST_STEP.END)
            {
                lobbyController.tutorialManager.SetPostTutorialNextStep();
            }

            isBack = true;

            hookDictionary.Clear();
            coinDictionary.Clear();
            itemDictionary.Clear();
            // Destroy is deferred to the end of the frame, so indexing by jj while childCount
            // stays fixed reaches every slot.
            for (int ii = 0; ii < this.postGrid.Length; ii++)
            {
                for (int jj = 0; jj < this.postGrid[ii].transform.childCount; jj++)
                {
                    Destroy(this.postGrid[ii].transform.GetChild(jj).gameObject);
                }
                ScrollRect scroll = this.postGrid[ii].transform.parent.gameObject.GetComponent<ScrollRect>();
                scroll.verticalNormalizedPosition = 1;
            }
            this.postGrid[postType].transform.parent.gameObject.SetActive(false);
            tabOnList[postType].SetActive(false);

            // The game's top bar handler is restored only when the game manager exists and its
            // mission panel is not open. The map stage unlock popup is checked at the same point.
            if (gameManager != null && !gameManager.scenePopupControllers.missionController.gameObject.activeSelf)
            {
                TopHUDController.Instance.SetButtonDelegate(gameManager.OnClickTopButtonDelegate, SeceneInfo.SCREEN_GAME, false);

                gameManager.ui.unlockMapStagePopup.CheckVisible(true);
            }

            // The caller of ShowPost gets control back before the screen deactivates.
            if (backDelegate != null)
                backDelegate();

            TopHUDController.Instance.SetPostIcon(false);

            // At tutorial step 6, control is handed to the lobby's tutorial check.
            if (Statics.IsTutorial() && UserInfo.Instance().tutorialStep == 6)
                lobbyController.CheckTutorial();

            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts slots across all grids, not dictionary entries, so under the TOUCH_TAB item filter it
    /// can be lower than CheckAlertIcon's total. Slots queued for Destroy in the same frame are
    /// still counted.
    /// </summary>
    public int IsMail()
    {
        int count = 0;

        for (int ii = 0; ii < this.postGrid.Length; ii++)
        {
            if (this.postGrid[ii].transform.childCount > 0)
            {
                count = count + this.postGrid[ii].transform.childCount;
            }
        }
        return count;
    }

    /// <summary>
    /// Clears the item dictionary and grid, scrolls the list to the top and reloads items from the
    /// server. The goods and hook tabs are untouched.
    /// </summary>
    private void ItemRefresh()
    {
        itemDictionary.Clear();
        for (int ii = 0; ii < this.postGrid[2].transform.childCount; ii++)
        {
            Destroy(this.postGrid[2].transform.GetChild(ii).gameObject);
        }
        ScrollRect scroll = this.postGrid[2].transform.parent.gameObject.GetComponent<ScrollRect>();
        scroll.verticalNormalizedPosition = 1;
        RequestPostItem();
    }

    /// <summary>
    /// Uses the same view endpoint as RequestViewPost but keeps only item posts and rebuilds only
    /// grid 2. isNew and the stored last postSeq are not touched, and no tutorial filter is
    /// applied.
    /// </summary>
    private void RequestPostItem()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest request = new ServerRequest(this, transform);
        request.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int resultValue = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out resultValue);

                switch (resultValue)
                {
                    case 0: //성공
                        LitJson.JsonData postList = jsonData[Param.POST_LIST];

                        for (int i = 0; i < postList.Count; i++)
                        {
                            PostInfo postInfo = new PostInfo(postList[i]);

                            // Entries of any other type in the response are ignored here.
                            switch (postInfo.itemType)
                            {
                                case PostInfo.TAB_TYPE.ITEM:
                                    if (this.itemDictionary.ContainsKey(postInfo.postSeq))
                                    {
                                        this.itemDictionary[postInfo.postSeq] = postInfo;
                                    }
                                    else
                                        this.itemDictionary.Add(postInfo.postSeq, postInfo);
                                    break;
                            }
                        }

                        List<int> itemKeyList = new List<int>(itemDictionary.Keys);
                        for (int i = 0; i < itemKeyList.Count; i++)
                        {
                            GameObject obj = Instantiate(postInfoPrefab);
                            obj.transform.parent = this.postGrid[2].transform;
                            obj.transform.localScale = new Vector3(1, 1, 1);

                            PostSlotNew postSlot = obj.GetComponent("PostSlotNew") as PostSlotNew;
                            postSlot.SetPostInfo(itemDictionary[itemKeyList[i]]);
                            postSlot.SetOnClickDelegate(OnClickItemDelegate);
                        }
                        CheckTabNewIcon();
                        CheckAlertIcon();
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)//result fail.
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)//timeout
            {
            }
        };
        request.POST(NetworkData.URL_VIEW_POST, dic);
    }

    /// <summary>
    /// A tab's new icon shows whenever its dictionary holds any post, whether or not that post is
    /// marked isNew.
    /// </summary>
    private void CheckTabNewIcon()
    {
        if (coinDictionary.Count > 0)
        {
            tabNewIcon[0].SetActive(true);
        }
        else
        {
            tabNewIcon[0].SetActive(false);
        }

        if (hookDictionary.Count > 0)
        {
            tabNewIcon[1].SetActive(true);
        }
        else
        {
            tabNewIcon[1].SetActive(false);
        }

        if (itemDictionary.Count > 0)
        {
            tabNewIcon[2].SetActive(true);
        }
        else
        {
            tabNewIcon[2].SetActive(false);
        }

        // This can only show receive-all, for tab 0 or 1 when its dictionary is not empty. Callers
        // hide the button themselves when needed.
        if (currentSelectTab == 0)
        {
            if (coinDictionary.Count > 0)
            {
                buttonAllAccept.gameObject.SetActive(true);
            }
        }
        else if (currentSelectTab == 1)
        {
            if (hookDictionary.Count > 0)
            {
                buttonAllAccept.gameObject.SetActive(true);
            }
        }
        CheckNonePost();
    }

    /// <summary>
    /// Reads the visible grid's child count, which includes slots queued for Destroy in the same
    /// frame.
    /// </summary>
    private void CheckNonePost()
    {
        if (postGrid[postType].transform.childCount > 0)
        {
            textNonePost.gameObject.SetActive(false);
        }
        else
        {
            textNonePost.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The top bar mail badge is the total number of posts across the three dictionaries. For
    /// example, 2 goods, 0 hooks and 3 items give 5.
    /// </summary>
    private void CheckAlertIcon()
    {
        List<int> coinKeyList = new List<int>(coinDictionary.Keys);
        List<int> hookKeyList = new List<int>(hookDictionary.Keys);
        List<int> itemKeyList = new List<int>(itemDictionary.Keys);

        int count = 0;

        count = count + coinKeyList.Count;
        count = count + hookKeyList.Count;
        count = count + itemKeyList.Count;
        TopHUDController.Instance.SetNewMail(count);
    }

    /// <summary>
    /// Currency buttons open the matching shop through ShowShop, and BACK behaves like the back
    /// key. OPTION, MAIL and TEST do nothing here.
    /// </summary>
    public void OnClickTopButtonDelegate(int type)
    {
        switch ((TOP_MENU_TYPE)type)
        {
            case TOP_MENU_TYPE.FISHHOOK:
                ShowShop(ShopController.SHOP_LOAD_SCENE_TYPE_HOOK);
                break;
            case TOP_MENU_TYPE.COIN:
                ShowShop(ShopController.SHOP_LOAD_SCENE_TYPE_COIN);
                break;
            case TOP_MENU_TYPE.CASH:
                ShowShop(ShopController.SHOP_LOAD_SCENE_TYPE_CASH);
                break;
            case TOP_MENU_TYPE.EMERALD:
                ShowShop(ShopController.SHOP_LOAD_SCENE_TYPE_EMERALD);
                break;
            case TOP_MENU_TYPE.OPTION:
                break;
            case TOP_MENU_TYPE.BACK:
                ScreenBack();
                break;
            case TOP_MENU_TYPE.MAIL:
                break;
            case TOP_MENU_TYPE.TEST:
                break;
        }
    }

    /// <summary>
    /// Tears this screen down first, then opens the shop from whichever panel is active, checking
    /// in the listed order and stopping at the first match. type reaches only the fallback showShop
    /// calls. When lobbyController is set, the gameManager branch is never tried.
    /// </summary>
    private void ShowShop(int type)
    {
        CloseAll();

        if (lobbyController != null)
        {
            if (lobbyController.myRoomController.gameObject.activeSelf)
            {
                lobbyController.myRoomController.ShowShop();
                return;
            }

            if (lobbyController.fishTankManager.gameObject.activeSelf)
            {
                lobbyController.fishTankManager.ShowShop();
                return;
            }

            if (lobbyController.rankingController.gameObject.activeSelf)
            {
                lobbyController.shopController.ShowShop(lobbyController.rankingController.TopBarBackDelegate);
                return;
            }

            if (lobbyController.missionController.gameObject.activeSelf)
            {
                lobbyController.shopController.ShowShop(lobbyController.missionController.TopBarBackDelegate);
                return;
            }

            if (lobbyController.fishBallAttackController.gameObject.activeSelf)
            {
                lobbyController.shopController.ShowShop(lobbyController.fishBallAttackController.TopBarBackDelegate);
                return;
            }

            if (lobbyController.friendController.gameObject.activeSelf)
            {
                lobbyController.shopController.ShowShop(lobbyController.friendController.ShopBackDelegate);
                return;
            }

            lobbyController.showShop(type);
        }
        else if (gameManager != null)
        {
            if (gameManager.scenePopupControllers.myRoomController.gameObject.activeSelf)
            {
                gameManager.scenePopupControllers.myRoomController.ShowShop();
                return;
            }

            if (gameManager.scenePopupControllers.missionController.gameObject.activeSelf)
            {
                gameManager.shopController.ShowShop(gameManager.scenePopupControllers.missionController.TopBarBackDelegate);
                return;
            }

            if (gameManager.fishBallAttackController.gameObject.activeSelf)
            {
                gameManager.shopController.ShowShop(gameManager.fishBallAttackController.TopBarBackDelegate);
                return;
            }

            gameManager.showShop(type);
        }
    }

    /// <summary>
    /// Registers this screen again as the top bar's button handler.
    /// </summary>
    public void TopBarBackDelegate()
    {
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_POST, true);
    }

    void InventoryFull()
    {
        PopupTypeC popup = PopupTypeC.Create(transform);
        PopupTypeC.OnDialogSelect onDialogSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
        {
            if (resultType == PopupTypeC.RESULT_TYPE.CANCEL)
            {
                popup.close();
            }
            else
            {
                popup.close();
            }
        };
        string text = Localization.Instance.Get("common_popup_max_fishtank");
        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, text, onDialogSelect, string.Empty, false, string.Empty);
    }

    /// <summary>
    /// Once ExpPopup closes at the tutorial's BACK step, this advances the post tutorial and
    /// removes itself, so later closes do nothing extra.
    /// </summary>
    public void ExpPopupCloseDelegate()
    {
        if (Statics.IsTutorial() && lobbyController.tutorialManager.GetPostTutorialStep() == TutorialManager.POST_STEP.BACK)
        {
            lobbyController.tutorialManager.SetPostTutorialNextStep();
            ExpPopup.Instance.SetOnClose(null);
        }
    }
}
