/*
 * Drives a collection screen with three tabs: a fish book split into maps and pages, a list of
 * themes, and item-collection boxes. ShowFishBook stores the caller's back callback and runs Init.
 * Init resets the tab and page state, builds the page, theme and item dictionaries from cached
 * server data through ViewFishBook, can jump to a "map-page" stage string, and then refreshes the
 * new badges. mapType and stageType are zero-based indices that every page lookup shares, while
 * page keys are one-based "map-page" strings that must match the server's pageName values. The
 * reward, record and synthesis actions each send a ServerRequest guarded by a busy flag that the
 * response callback clears.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class FishBookControllerNew : MonoBehaviour
{

    /// <summary>
    /// Parallel arrays indexed by collection tab. Init and OnClickCollectionTabButton switch entry
    /// i of both together, so go_collectionUI needs at least as many entries as
    /// go_collectionTabOnList.
    /// </summary>
    public GameObject[] go_collectionTabOnList;
    public GameObject[] go_collectionUI;

    /// <summary>
    /// Badges on the fish, theme and item tabs. Back clears the user's new flags only when all
    /// three are hidden, so these objects decide whether the lobby's new icon goes away.
    /// </summary>
    public GameObject go_fishNew;
    public GameObject go_themaNew;
    public GameObject go_itemNew;

    /// <summary>
    /// Zero-based index of the selected map. GetMapName and both page-key builders add 1 to it, so
    /// index 0 becomes map "1".
    /// </summary>
    int mapType;
    /// <summary>
    /// Zero-based index of the selected page within the map. OnClickStageTabButton keeps it between
    /// 0 and 3, and the page key uses stageType + 1.
    /// </summary>
    int stageType;

    public Text txt_stageName;
    /// <summary>
    /// go_stagePage marks the page currently shown. go_stagePageNew marks the other pages that
    /// still hold claimable rewards, as computed by CheckFishBookPageNewMark.
    /// </summary>
    public GameObject[] go_stagePage;
    public GameObject[] go_stagePageNew;

    public FishBookRecordPopup fishBookRecordPopup;

    /// <summary>
    /// tabMapOnList highlights the selected map and is indexed by mapType. tabMapNew is indexed by
    /// map number minus one in CheckFishRewardNew, which writes six entries.
    /// </summary>
    public GameObject[] tabMapOnList;
    public GameObject[] tabMapNew;

    [System.Serializable]
    public class FishCollectionUI
    {
        /// <summary>
        /// One reward row of a page: four fish portraits with grade icons and detail slots, plus
        /// reward-box visuals. SetFishBookSlot switches those visuals between the complete,
        /// claimable and normal states.
        /// </summary>
        [System.Serializable]
        public class FishCollectionSlot {
            public GameObject go_rewardOn;
            public GameObject go_rewardOnBg;
            public GameObject go_rewardComplete;
            public GameObject go_rewardSlot;
            public GameObject go_rewardNormalBg;

            public Image img_rewardBox;
            public Text txt_rewardCount;
            public Image img_rewardGrade;

            /// <summary>
            /// These four-element arrays are indexed in step with the bound FishBookSlotInfo's
            /// fishListInfo, so SetFishBookSlot reads fishListInfo[0..3].
            /// </summary>
            public Image[] img_fish = new Image[4];
            public Image[] img_fishGrade = new Image[4];

            public FishDetailSlotInfo[] detailSlot = new FishDetailSlotInfo[4];
        }

        /// <summary>
        /// Three rows, matching the three FishBookSlotInfo entries of a FishBookPageInfo.
        /// SetFishBookCollectionInfo binds row i to slot i of the current page.
        /// </summary>
        public FishCollectionSlot[] fishCollectionSlot = new FishCollectionSlot[3];
    }

    public FishCollectionUI fishCollectionUI;

    /// <summary>
    /// Written by SetFishBookClear. img_mapPercent is indexed by map sequence minus one, so map 1
    /// fills element 0.
    /// </summary>
    public Text txt_totalPercent;
    public Image img_totalPercent;
    public Image[] img_mapPercent;

    public FishBookBgSwipe fishBookBgSwipe;
    public Transform tr_recordFishBg;

    public GameObject go_themeSlotPrefab;
    public GameObject go_themeGrid;

    /// <summary>
    /// Page data keyed by "map-page" strings such as "2-3". ViewFishBook fills or overwrites it,
    /// and every page lookup indexes it directly, which throws KeyNotFoundException when a key is
    /// absent.
    /// </summary>
    Dictionary<string, FishBookPageInfo> dicFishBookPageInfo = new Dictionary<string, FishBookPageInfo>();

    /// <summary>
    /// Theme data keyed by themeSeq. A later entry with the same seq replaces the earlier one.
    /// </summary>
    Dictionary<int, ThemeSlotInfo> dicThemeSlotInfo = new Dictionary<int, ThemeSlotInfo>();

    public Image img_box;
    /// <summary>
    /// The five reward previews of the selected item box. SetClickItemThemeSlot reads
    /// boxListInfo[0..4] into them, together with the matching go_itemOn markers.
    /// </summary>
    public Image[] img_items = new Image[5];
    public GameObject[] go_itemOn = new GameObject[5];
    public Text txt_mapName;

    public CanvasGroup cg_reward;
    public Button btn_reward;
    public GameObject go_btnReward;
    public Animator anim_reward;

    public GameObject go_ItemCollectionSlotPrefab;
    public GameObject go_ItemCollectionGrid;

    /// <summary>
    /// Theme seq of the selected item box, sent as THEME_SEQ by RequestGetThemeRewardM.
    /// </summary>
    int selectItemThemeSeq;
    /// <summary>
    /// Currently selected item slot. Its selection line is turned off when a different box is
    /// chosen, and EndMakeItemCollection refreshes it after synthesis.
    /// </summary>
    ItemCollectionSlot selectItemCollectionSlot;

    /// <summary>
    /// Item-collection data keyed by mapSeq. ViewFishBook stores only entries that carry a MAP_SEQ
    /// field with a value below 5.
    /// </summary>
    Dictionary<int, ItemCollectionInfo> dicItemCollectionInfo = new Dictionary<int, ItemCollectionInfo>();
    ItemCollectionInfo clearItemCollectionInfo;

    public GameObject go_clear;
    public Image img_clearGague;
    public Button btn_clearReward;

    public BoxRewardListPopup boxRewardListPopup;

    public CollectionRewardPopup collectionRewardPopup;

    /// <summary>
    /// Callback that Back runs so the opener can restore its own screen.
    /// </summary>
    public delegate void BackDelegate();

    /// <summary>
    /// stage is an optional one-based "map-page" string. For example, "2-3" opens map index 1 and
    /// page index 2, while an empty string keeps the first page of the first map.
    /// </summary>
    public void ShowFishBook(BackDelegate backDelegate, string stage = "")
    {
        this.backDelegate = backDelegate;
        Init(stage);
    }

    void Init(string stage)
    {
        // Re-arms Back, whose guard stays set after a previous close.
        isBack = false;

        bool isOn = false;
        // On opening, only collection tab 0 and its panel are visible.
        for (int i = 0; i < go_collectionTabOnList.Length; i++)
        {
            if (i == 0)
            {
                isOn = true;    
            }
            else
            {
                isOn = false;    
            }

            go_collectionTabOnList[i].SetActive(isOn);
            go_collectionUI[i].SetActive(isOn);
        }

        // Only the first map tab is highlighted, matching the reset of mapType to 0 below.
        for (int i = 0; i < tabMapOnList.Length; i++)
        {
            if (i == 0)
            {
                isOn = true;    
            }
            else
            {
                isOn = false;    
            }

            tabMapOnList[i].SetActive(isOn);
        }

        loadSceneType = Statics.loadSceneType;

        // mapType and stageType are reset first, so this first render uses the first map and
        // first page.
        mapType = 0;
        stageType = 0;
        // ViewFishBook also instantiates the theme and item slots. Back destroys them, so each
        // open builds a fresh set rather than adding to old ones.
        ViewFishBook(Statics.GetServerData(SeceneInfo.SECENE_FISH_BOOK));

        txt_stageName.text = GetMapName() + " " + GetFishBookPageName();

        // Registers this screen's top-bar handler. TopBarBackDelegate registers it again after the
        // shop or mail screen returns.
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_FISH_BOOK, true);

        SetDragThreshold();

        isRewardAction = false;
        isRecordAction = false;

        // Background swipes and swipes on each fish detail slot both route to OnSwipeStage, which
        // moves one page at a time.
        fishBookBgSwipe.SetOnSwipeStageDelegate(OnSwipeStage);

        for (int i = 0; i < fishCollectionUI.fishCollectionSlot.Length; i++)
        {
            for (int j = 0; j < fishCollectionUI.fishCollectionSlot[i].detailSlot.Length; j++)
            {
                fishCollectionUI.fishCollectionSlot[i].detailSlot[j].SetOnClickFishRecordDelegate(OnClickFishRecordDelegate, OnSwipeStage);    
            }
        }

        // Example: "3-2" gives mapType 2 and stageType 1, highlights map tab 2 and page marker 1,
        // then redraws the rows. Both parts must be present and numeric, otherwise the Split/Parse
        // steps throw.
        if (stage.Length > 0)
        {
            string[] stageInfo = stage.Split('-');

            mapType = int.Parse(stageInfo[0]) - 1;
            stageType = int.Parse(stageInfo[1]) - 1;

            for (int i = 0; i < tabMapOnList.Length; i++)
            {
                if (i == mapType)
                {
                    tabMapOnList[i].SetActive(true);    
                }
                else
                {
                    tabMapOnList[i].SetActive(false);    
                }

            }

            for (int i = 0; i < go_stagePage.Length; i++)
            {
                if (i == stageType)
                {
                    go_stagePage[i].SetActive(true);    
                }
                else
                {
                    go_stagePage[i].SetActive(false);    
                }

            }

            txt_stageName.text = GetMapName() + " " + GetFishBookPageName();
            SetFishBookCollectionInfo();
        }

        // Badges are computed after any stage jump, so CheckFishBookPageNewMark excludes the page
        // that is actually shown.
        CheckFishRewardNew();
        CheckThemeRewardNew();
        CheckItemRewardNew();
        CheckFishBookPageNewMark(stageType);

        gameObject.SetActive(true);
        Statics.StopProgress();

        // A tab requested through InitTab is applied once, after the default tab 0 has been set.
        // The flag is then cleared, so later opens start on tab 0 again.
        if (isInitTab)
        {
            isInitTab = false;
            OnClickCollectionTabButton(initType);
        }
    }

    private void Update()
    {
        // Escape or Backspace closes the record popup if it is open, and otherwise leaves the book
        // through Back.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            if (fishBookRecordPopup.gameObject.activeSelf)
            {
                fishBookRecordPopup.OnClickClose(); 
            }
            else
            {
                Back();    
            }
        }
    }

    /// <summary>
    /// Converts a 0.5 cm drag threshold to pixels. At 326 dpi, 0.5 * 326 / 2.54 ≈ 64.17, which
    /// truncates to 64 px. Unity reports Screen.dpi as 0 when unknown, which gives a threshold of
    /// 0.
    /// </summary>
    void SetDragThreshold()
    {
        eventSystem = FindObjectOfType<EventSystem>();
        if(eventSystem != null)
        {
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
        }
    }

    const float inchToCm = 2.54f;

    private EventSystem eventSystem;

    private const float dragThresholdCM = 0.5f;

    /// <summary>
    /// Instantiates one theme slot per dictionary entry under go_themeGrid, in key enumeration
    /// order, and hands each its ThemeSlotInfo and this controller. ViewFishBook calls it, and Back
    /// destroys the created children.
    /// </summary>
    public void SetThemeSlot()
    {
        List<int> list = new List<int>(dicThemeSlotInfo.Keys);

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Instantiate(go_themeSlotPrefab) as GameObject;
            // Assigning transform.parent keeps the world transform, so the local scale is reset to
            // 1 to undo any compensation for the grid's scale.
            go.transform.parent = go_themeGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            ThemeSlot themeSlot = go.GetComponent("ThemeSlot") as ThemeSlot;
            themeSlot.SetThemeSlotInfo(dicThemeSlotInfo[list[i]], this);
        }

    }

    /// <summary>
    /// Builds the item-collection slots the same way. The entry for map 1 becomes the initial
    /// selection, which fills the detail panel and sets selectItemCollectionSlot for later
    /// synthesis.
    /// </summary>
    public void SetItemCollectionSlot()
    {
        List<int> list = new List<int>(dicItemCollectionInfo.Keys);

        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Instantiate(go_ItemCollectionSlotPrefab) as GameObject;
            go.transform.parent = go_ItemCollectionGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            ItemCollectionSlot themeSlot = go.GetComponent("ItemCollectionSlot") as ItemCollectionSlot;
            themeSlot.SetItemCollectionSlotInfo(dicItemCollectionInfo[list[i]], this);

            if (dicItemCollectionInfo[list[i]].mapSeq == 1)
            {
                SetClickItemThemeSlot(dicItemCollectionInfo[1], themeSlot);    
            }
        }
    }

    /// <summary>
    /// One-shot guard so repeated back presses in the same session run the teardown once. Init
    /// resets it.
    /// </summary>
    bool isBack = false;

    public void Back()
    {
        if (!isBack)
        {
            isBack = true;

            // Destroy is deferred to the end of the frame, so childCount stays constant while this
            // loop walks the children by index.
            for (int i = 0; i < go_themeGrid.transform.childCount; i++)
            {
                Destroy(go_themeGrid.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < go_ItemCollectionGrid.transform.childCount; i++)
            {
                Destroy(go_ItemCollectionGrid.transform.GetChild(i).gameObject);    
            }

            // The opener's callback runs before the new flags are cleared and before this object
            // is hidden.
            if (backDelegate != null)
            {
                backDelegate();    
            }

            // The fish-book and theme new flags are cleared only when no tab badge remains. Then
            // the lobby, when set, refreshes its own icon.
            if (!go_fishNew.activeSelf && !go_themaNew.activeSelf && !go_itemNew.activeSelf)
            {
                UserInfo.Instance().IsNewFISH_BOOK = false;
                UserInfo.Instance().IsNewTHEME = false;

                if (lobbyController != null)
                {
                    lobbyController.UpdateNewIcon();    
                }
            }

            gameObject.SetActive(false);
        }
    }

    public void OnClickItemDelegate(FishBookInfo fishBook)
    {
    }

    public BackDelegate backDelegate;
    int loadSceneType;

    /// <summary>
    /// Every currency button opens the shop and the mail button opens the post box. Each goes
    /// through the lobby controller when it is set and through the game manager otherwise. Both
    /// paths pass TopBarBackDelegate so the HUD handler points back here on return. OPTION and TEST
    /// do nothing.
    /// </summary>
    public void OnClickTopButtonDelegate(int type)
    {
        switch ((TOP_MENU_TYPE)type)
        {
            case TOP_MENU_TYPE.FISHHOOK:
                if (lobbyController != null)
                {
                    lobbyController.shopController.ShowShop(TopBarBackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.shopController.ShowShop(TopBarBackDelegate);    
                }
                break;
            case TOP_MENU_TYPE.COIN:
                if (lobbyController != null)
                {
                    lobbyController.shopController.ShowShop(TopBarBackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.shopController.ShowShop(TopBarBackDelegate);    
                }
                break;
            case TOP_MENU_TYPE.CASH:
                if (lobbyController != null)
                {
                    lobbyController.shopController.ShowShop(TopBarBackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.shopController.ShowShop(TopBarBackDelegate);    
                }
                break;
            case TOP_MENU_TYPE.EMERALD:
                if (lobbyController != null)
                {
                    lobbyController.shopController.ShowShop(TopBarBackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.shopController.ShowShop(TopBarBackDelegate);    
                }
                break;
            case TOP_MENU_TYPE.OPTION:

                break;
            case TOP_MENU_TYPE.BACK:
                Back();
                break;
            case TOP_MENU_TYPE.MAIL:
                if (lobbyController != null)
                {
                    lobbyController.postController.ShowPost(TopBarBackDelegate);    
                }
                else if (gameManager != null)
                {
                    gameManager.scenePopupControllers.postController.ShowPost(TopBarBackDelegate);    
                }
                break;
            case TOP_MENU_TYPE.TEST:
                break;
            default:
                break;
        }
    }

    public void TopBarBackDelegate()
    {
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_FISH_BOOK, true);    
    }

    public void OnClickTabButton(int type)
    {
        // Choosing a different map turns off the old tab, selects the new one, returns to the
        // first page, then redraws the rows and the title.
        if (type != mapType)
        {
            tabMapOnList[mapType].SetActive(false);
            mapType = type;
            tabMapOnList[mapType].SetActive(true);
            stageType = 0;
            SetFishBookCollectionInfo();
            txt_stageName.text = GetMapName() + " " + GetFishBookPageName();
        }

        for (int i = 0; i < go_stagePage.Length; i++)
        {
            if (i == 0)
            {
                go_stagePage[i].SetActive(true);    
            }
            else
            {
                go_stagePage[i].SetActive(false);    
            }
                
        }
            
        CheckFishBookPageNewMark(stageType);
    }

    /// <summary>
    /// type 0 steps one page back and any other value steps one page forward, clamped to the range
    /// 0 to 3. The rows redraw only when the index changes, but the page markers and the title
    /// refresh on every call.
    /// </summary>
    public void OnClickStageTabButton(int type)
    {
        if (type == 0)
        {
            if (stageType != 0)
            {
                stageType--;      
                SetFishBookCollectionInfo();
            }
        }
        else
        {
            if (stageType < 3)
            {
                stageType++;
                SetFishBookCollectionInfo();
            }
        }

        for (int i = 0; i < go_stagePage.Length; i++)
        {
            if (i == stageType)
            {
                go_stagePage[i].SetActive(true);    
            }
            else
            {
                go_stagePage[i].SetActive(false);    
            }

        }

        CheckFishBookPageNewMark(type);

        txt_stageName.text = GetMapName() + " " + GetFishBookPageName();
            
    }

    /// <summary>
    /// For each page of the current map except the one shown, the marker turns on when any row has
    /// isRewardOn without isRewardYN, meaning the reward is claimable but not yet claimed. The
    /// shown page's marker is always off. Each index of go_stagePageNew needs a matching "map-page"
    /// key.
    /// </summary>
    void CheckFishBookPageNewMark(int page)
    {
        for (int i = 0; i < go_stagePageNew.Length; i++)
        {
            if (i == stageType)
            {
                go_stagePageNew[i].SetActive(false);
                continue;    
            }
            
            bool isNew = false;
            FishBookPageInfo fishBookPageInfo = dicFishBookPageInfo[GetInputFishBookPageName(i)];
            for (int j = 0; j < fishBookPageInfo.fishBookSlotInfo.Length; j++)
            {
                if (!fishBookPageInfo.fishBookSlotInfo[j].isRewardYN && fishBookPageInfo.fishBookSlotInfo[j].isRewardOn)
                {
                    isNew = true;
                    break;    
                }
            }
                
            go_stagePageNew[i].SetActive(isNew);
        }
    }

    /// <summary>
    /// Shows the chosen collection tab and its panel and hides all others. A type outside the array
    /// range hides every tab.
    /// </summary>
    public void OnClickCollectionTabButton(int type)
    {
        for (int i = 0; i < go_collectionTabOnList.Length; i++)
        {
            if (i == type)
            {
                go_collectionTabOnList[i].SetActive(true);    
                go_collectionUI[i].SetActive(true);
            }
            else
            {
                go_collectionTabOnList[i].SetActive(false);    
                go_collectionUI[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Binds the current page's rows to the three UI rows. The page key comes from mapType and
    /// stageType, so both must be set before calling.
    /// </summary>
    private void SetFishBookCollectionInfo()
    {
        FishBookPageInfo fishBookPageInfo = dicFishBookPageInfo[GetFishBookPageName()];

        for (int i = 0; i < fishBookPageInfo.fishBookSlotInfo.Length; i++)
        {
            SetFishBookSlot(fishCollectionUI.fishCollectionSlot[i], fishBookPageInfo.fishBookSlotInfo[i]);   
        }
    }

    private void SetFishBookSlot(FishCollectionUI.FishCollectionSlot fishCollectionSlot, FishBookSlotInfo fishBookSlotInfo)
    {
        for (int i = 0; i < fishCollectionSlot.img_fish.Length; i++)
        {
            // A sprite is fetched only when the Image object's name differs from the wanted
            // resource name. Fish art comes from the battle-fish dictionary keyed by fishSeq as
            // text, and grade art comes from Resources under FishGrade/.
            if (!fishCollectionSlot.img_fish[i].name.Equals(fishBookSlotInfo.fishListInfo[i].fishResourceName))
            {
                fishCollectionSlot.img_fish[i].sprite = 
                    ItemDatabase.Instance.GetAllBattleFishDictionary()
                        [fishBookSlotInfo.fishListInfo[i].fishSeq.ToString()].GetFishImage();
            }

            if (!fishCollectionSlot.img_fishGrade[i].name.Equals(fishBookSlotInfo.fishListInfo[i].gradeResourceName))
            {
                fishCollectionSlot.img_fishGrade[i].sprite = Resources.Load<Sprite>("FishGrade/" + fishBookSlotInfo.fishListInfo[i].gradeResourceName);
            }

            // An owned fish shows in full colour with its grade. An unowned fish is tinted black
            // as a silhouette, with the grade hidden.
            if (fishBookSlotInfo.fishListInfo[i].isMyFish)
            {
                fishCollectionSlot.img_fish[i].color = Color.white;
                fishCollectionSlot.img_fishGrade[i].gameObject.SetActive(true);
            }
            else
            {
                fishCollectionSlot.img_fish[i].color = Color.black;
                fishCollectionSlot.img_fishGrade[i].gameObject.SetActive(false);
            }

            // The detail slot keeps the stage, fish seq, name and code for later record lookups
            // through OnClickFishRecordDelegate.
            fishCollectionSlot.detailSlot[i].SetFishSeq(fishBookSlotInfo.stageSeq, fishBookSlotInfo.fishListInfo[i].fishSeq, fishBookSlotInfo.fishListInfo[i].fishName, fishBookSlotInfo.fishListInfo[i].fishCode);
        }

        // All reward overlays are switched off first, so exactly one of complete, claimable or
        // normal is turned on below.
        fishCollectionSlot.go_rewardOn.SetActive(false);
        fishCollectionSlot.go_rewardOnBg.SetActive(false);
        fishCollectionSlot.go_rewardComplete.SetActive(false);
        fishCollectionSlot.go_rewardSlot.SetActive(true);

        // A claimed reward (isRewardYN) takes priority over a claimable one (isRewardOn).
        if (fishBookSlotInfo.isRewardYN)
        {
            fishCollectionSlot.go_rewardComplete.SetActive(true);
        }
        else if (fishBookSlotInfo.isRewardOn)
        {
            fishCollectionSlot.go_rewardOn.SetActive(true);
            fishCollectionSlot.go_rewardOnBg.SetActive(true);
            fishCollectionSlot.go_rewardNormalBg.SetActive(false);

        }
        else
        {
            fishCollectionSlot.go_rewardNormalBg.SetActive(true);
        }

        fishCollectionSlot.img_rewardBox.sprite = ItemDatabase.Instance.GetAllItemDictionary()[fishBookSlotInfo.itemSeq].getIconSprite(1);
        // For example, an itemAmount of 3 is shown as "x3".
        fishCollectionSlot.txt_rewardCount.text = string.Format("x{0}", fishBookSlotInfo.itemAmount);
    }

    /// <summary>
    /// The busy flag drops repeat taps until the response callback clears it. slotIndex is the row
    /// index within the current page.
    /// </summary>
    public void OnClickFishBookReward(int slotIndex)
    {
        if (isRewardAction)
        {
            return;    
        }

        isRewardAction = true;

        FishBookPageInfo fishBookPageInfo =  dicFishBookPageInfo[GetFishBookPageName()];
        RequestGetFishbookRewardM(fishBookPageInfo.fishBookSlotInfo[slotIndex].bookSeq, slotIndex, fishBookPageInfo.fishBookSlotInfo[slotIndex].itemSeq);
    }

    bool isRewardAction;

    bool isRecordAction;

    /// <summary>
    /// Uses the same busy-flag pattern for the world-record request. The flag is cleared in the
    /// callback whatever the result.
    /// </summary>
    public void OnClickFishRecordDelegate(int stageSeq, int fishSeq, string fishName, string fishResourceName)
    {
        if (isRecordAction)
        {
            return;    
        }
        isRecordAction = true;

        RequestGetWorldFishRecordM(stageSeq, fishSeq, fishName, fishResourceName);
    }

    public void OnSwipeStage(int type)
    {
        OnClickStageTabButton(type);
    }

    /// <summary>
    /// isServerAction drops repeat synthesis taps until the response callback clears it.
    /// </summary>
    public void OnClickItemCollectionMake()
    {
        if (isServerAction)
        {
            return;    
        }

        isServerAction = true;

        RequestGetThemeRewardM();
    }

    /// <summary>
    /// Shows the reward list for the box last chosen through SetClickItemThemeSlot.
    /// </summary>
    public void OnClickBoxInfo()
    {
        boxRewardListPopup.OpenBoxRewardListPopup(itemCollectionInfo.itemSeq);    
    }

    ItemCollectionInfo itemCollectionInfo;

    /// <summary>
    /// Stores the chosen box and its theme seq, and turns off the previous slot's selection line
    /// when the box differs by itemSeq. It then copies the box sprite, shows the five items (only
    /// owned ones visible; null sprite when the item is unknown), shows the reward button when
    /// isMake, and titles the panel with the map name.
    /// </summary>
    public void SetClickItemThemeSlot(ItemCollectionInfo itemCollectionInfo, ItemCollectionSlot itemCollectionSlot)
    {
        this.itemCollectionInfo = itemCollectionInfo;   
        selectItemThemeSeq = itemCollectionInfo.themeSeq;

        if (selectItemCollectionSlot != null)
        {
            if (selectItemCollectionSlot.itemCollectionInfo.itemSeq != itemCollectionSlot.itemCollectionInfo.itemSeq)
            {
                selectItemCollectionSlot.go_selectLine.SetActive(false);    
            }
        }

        selectItemCollectionSlot = itemCollectionSlot;
        img_box.sprite = itemCollectionSlot.img_box.sprite;

        for (int i = 0; i < img_items.Length; i++)
        {
            if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemCollectionInfo.boxListInfo[i].itemSeq))
            {
                img_items[i].sprite = ItemDatabase.Instance.GetAllItemDictionary()[itemCollectionInfo.boxListInfo[i].itemSeq].getIconSprite(1);    
            }
            else
            {
                img_items[i].sprite = null;
            }

            if (itemCollectionInfo.boxListInfo[i].isMyBox)
            {
                go_itemOn[i].SetActive(true);
                img_items[i].gameObject.SetActive(true);
            }
            else
            {
                go_itemOn[i].SetActive(false);   
                img_items[i].gameObject.SetActive(false);
            }
        }

        if (itemCollectionInfo.isMake)
        {
            go_btnReward.SetActive(true);    
        }
        else
        {
            go_btnReward.SetActive(false);    
        }

        txt_mapName.text = GetMapName(itemCollectionInfo.mapSeq);

    }

    /// <summary>
    /// Counts every fish per mapSeq across all pages, with owned ones (isMyFish) counted
    /// separately, and skips maps 5 and above. Example: map 1 with 12 of 48 owned fills
    /// img_mapPercent[0] to 0.25. The totals across maps feed the overall gauge and text.
    /// </summary>
    private void SetFishBookClear()
    {
        List<string> list = new List<string>(dicFishBookPageInfo.Keys);

        Dictionary<int, int> dicCount = new Dictionary<int, int>();
        Dictionary<int, int> dicTotalCount = new Dictionary<int, int>();

        for (int i = 0; i < list.Count; i++)
        {
              
            FishBookPageInfo fishBookPageInfo = dicFishBookPageInfo[list[i]];
            for (int j = 0; j < fishBookPageInfo.fishBookSlotInfo.Length; j++)
            {
                for (int k = 0; k < fishBookPageInfo.fishBookSlotInfo[j].fishListInfo.Length; k++)
                {
                    if (fishBookPageInfo.fishBookSlotInfo[j].mapSeq < 5)
                    {
                        if (dicCount.ContainsKey(fishBookPageInfo.fishBookSlotInfo[j].mapSeq))
                        {
                            if (fishBookPageInfo.fishBookSlotInfo[j].fishListInfo[k].isMyFish)
                            {
                                dicCount[fishBookPageInfo.fishBookSlotInfo[j].mapSeq]++;
                            }
                        }
                        else
                        {
                            if (fishBookPageInfo.fishBookSlotInfo[j].fishListInfo[k].isMyFish)
                            {
                                dicCount.Add(fishBookPageInfo.fishBookSlotInfo[j].mapSeq, 1);
                            }
                            else
                            {
                                dicCount.Add(fishBookPageInfo.fishBookSlotInfo[j].mapSeq, 0);    
                            }
                        }

                        if (dicTotalCount.ContainsKey(fishBookPageInfo.fishBookSlotInfo[j].mapSeq))
                        {
                            dicTotalCount[fishBookPageInfo.fishBookSlotInfo[j].mapSeq]++;    
                        }
                        else
                        {
                            dicTotalCount.Add(fishBookPageInfo.fishBookSlotInfo[j].mapSeq, 1);    
                        }
                    }

                }
            }
        }

        List<int> dicKeyList = new List<int>(dicCount.Keys);

        int total = 0;
        int total2 = 0;
        for (int i = 0; i < dicKeyList.Count; i++)
        {        
            // Every mapSeq that reaches dicCount also reaches dicTotalCount with a count of at
            // least one, so this per-map divisor is not zero.
            img_mapPercent[dicKeyList[i] - 1].fillAmount = ((float)dicCount[dicKeyList[i]] / (float)dicTotalCount[dicKeyList[i]]);

            total += dicCount[dicKeyList[i]];
            total2 += dicTotalCount[dicKeyList[i]];
        }

        img_totalPercent.fillAmount = (float)total / (float)total2;
        // "N1" keeps one decimal using the current culture's separators. For example, 25 of 120
        // gives 20.833…, which is shown as " 20.8%".
        txt_totalPercent.text = string.Format(" {0}%", (((float)total / (float)total2) * 100f).ToString("N1"));
    }

    /// <summary>
    /// Places each FISH_BOOK_LIST entry at index slotSeq of its page's three-slot array, creating
    /// pages as needed, then redraws the current page and the completion gauges. Themes and item
    /// collections are loaded next, and their slots are instantiated.
    /// </summary>
    public void ViewFishBook(JsonData data)
    {
        JsonData fishBookList = data[Param.FISH_BOOK_LIST];

        for (int i = 0; i < fishBookList.Count; i++)
        {
            FishBookSlotInfo fishBookSlotInfo = new FishBookSlotInfo(fishBookList[i]);

            if (dicFishBookPageInfo.ContainsKey(fishBookSlotInfo.pageName))
            {
                // slotSeq is used directly as the array index, so valid values are 0 to 2. A
                // repeated page and slot pair replaces the earlier entry.
                dicFishBookPageInfo[fishBookSlotInfo.pageName].fishBookSlotInfo[fishBookSlotInfo.slotSeq] = fishBookSlotInfo;
            }
            else
            {
                FishBookPageInfo fishBookPageInfo = new FishBookPageInfo();
                fishBookPageInfo.fishBookPageName = fishBookSlotInfo.pageName;
                fishBookPageInfo.fishBookSlotInfo[fishBookSlotInfo.slotSeq] = fishBookSlotInfo;
                dicFishBookPageInfo.Add(fishBookSlotInfo.pageName, fishBookPageInfo);
            }
        }

        // This draws with whatever mapType and stageType hold at call time. Init sets both to 0
        // before calling.
        SetFishBookCollectionInfo();
        SetFishBookClear();

        JsonData fishThemeList = data[Param.FISH_THEME_LIST];
        for (int i = 0; i < fishThemeList.Count; i++)
        {
            ThemeSlotInfo themeSlotInfo = new ThemeSlotInfo(fishThemeList[i]);

            if (dicThemeSlotInfo.ContainsKey(themeSlotInfo.themeSeq))
            {
                dicThemeSlotInfo[themeSlotInfo.themeSeq] = themeSlotInfo;   
            }
            else
            {
                dicThemeSlotInfo.Add(themeSlotInfo.themeSeq, themeSlotInfo);   
            }

        }

        SetThemeSlot();

        // 아이템 테마 정보
        JsonData itemThemeList = data[Param.ITEM_THEME_LIST];
        ItemCollectionSlot cachedSlot = null;
        for (int i = 0; i < itemThemeList.Count; i++)
        {
            ItemCollectionInfo itemCollectionInfo = new ItemCollectionInfo(itemThemeList[i]);

            // Item themes without a MAP_SEQ field, or with a mapSeq of 5 or more, are skipped. A
            // later theme for the same map replaces the earlier one.
            if (itemThemeList[i].Keys.Contains(Param.MAP_SEQ))
            {
                if (itemCollectionInfo.mapSeq < 5)
                {
                    if (dicItemCollectionInfo.ContainsKey(itemCollectionInfo.mapSeq))
                    {
                        dicItemCollectionInfo[itemCollectionInfo.mapSeq] = itemCollectionInfo;    
                    }
                    else
                    {
                        dicItemCollectionInfo.Add(itemCollectionInfo.mapSeq, itemCollectionInfo);    
                    }
                }
            }
        }

        SetItemCollectionSlot();
    }

    /// <summary>
    /// When both a lobby controller and a game manager are set, every branch that checks them
    /// prefers the lobby.
    /// </summary>
    public void SetLobbyController(LobbyController lobbyController)
    {
        this.lobbyController = lobbyController;     
    }

    [HideInInspector]
    public LobbyController lobbyController;

    renrira.GameManager gameManager;

    public void SetGameManager(renrira.GameManager gameManager)
    {
        this.gameManager = gameManager;    
    }

    public GameObject mainCamera;


    public void TopbarUpdate()
    {
        TopHUDController.Instance.UpdateTopbarInfo();
    }

    /// <summary>
    /// Sends the access token and, on status 0, passes the integer CHECK_POST value to the HUD's
    /// mail badge. Nothing is done on error or timeout.
    /// </summary>
    void CheckPost()
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        var sr = new ServerRequest(this, transform.parent);
        sr.isFishBook = true;
        sr.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(data[Param.STATUS]+"", out status);

                switch (status)
                {
                    case -1 :
                        break;
                    case 0:
                        int check = int.Parse(data[Param.CHECK_POST] + "");
                        TopHUDController.Instance.SetNewMail(check);

                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }
        };
        sr.POST(NetworkData.URL_CHECK_POST, form);
    }

    /// <summary>
    /// Shows a progress indicator and posts bookSeq. On status 0 it marks the current page's row as
    /// received locally, redraws, shows a localized popup, and refreshes the fish and page badges.
    /// </summary>
    private void RequestGetFishbookRewardM(int bookSeq, int slotIndex, int itemSeq) {

        Statics.ShowProgress(transform);

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        form.Add(Param.BOOK_SEQ, bookSeq + "");

        var sr = new ServerRequest(this, transform.parent);
        sr.isFishBook = true;
        sr.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(data[Param.STATUS]+"", out status);

                switch (status)
                {
                    case -1 :
                        break;
                    case 0:
                        
                        FishBookPageInfo fishBookPageInfo =  dicFishBookPageInfo[GetFishBookPageName()];
                        fishBookPageInfo.fishBookSlotInfo[slotIndex].ReceiveReward();
                        SetFishBookCollectionInfo();

                        PopupTypeC popup = PopupTypeC.Create(transform.parent);
                        popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, GetFishRewardGrade(), delegate(PopupTypeC.RESULT_TYPE resultType){
                            if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
                            {
                                popup.close();
                            }
                        }, "", false, Localization.Instance.Get("common_alarm"));        

                        CheckFishRewardNew();
                        CheckFishBookPageNewMark(stageType);
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }

            // These run for every result code, so the spinner stops and the reward guard clears
            // once any response arrives.
            Statics.StopProgress();

            isRewardAction = false;
        };
        sr.POST(NetworkData.URL_GET_FISHBOOKREWARD_M, form);

    }

    /// <summary>
    /// Requests the world record for fishSeq with a GET. On success it switches the canvas to
    /// camera space and opens the record popup with the localized "fish_" + seq name and the
    /// current title. The spinner and guard are cleared for every result.
    /// </summary>
    private void RequestGetWorldFishRecordM(int stageSeq, int fishSeq, string fishName, string fishResourceName) {
        
        Statics.ShowProgress(transform.parent);

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        form.Add(Param.FISH_SEQ, fishSeq + "");

        var sr = new ServerRequest(this, transform.parent);
        sr.isFishBook = true;
        sr.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(data[Param.STATUS]+"", out status);

                switch (status)
                {
                    case -1 :
                        break;
                    case 0:
                        SetRecordFishCamera(true);
                        string fishNmae = Localization.Instance.Get("fish_" + fishSeq);
                        fishBookRecordPopup.ShowRecordPopup(data, stageSeq, fishNmae, fishResourceName, txt_stageName.text, this);
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }

            Statics.StopProgress();
            isRecordAction = false;
        };
        sr.GET(NetworkData.URL_GET_WORLDFISHRECORD_M, form, 0);

    }

    bool isServerAction;

    /// <summary>
    /// Posts the selected theme seq with theme type "1" and shows no progress indicator. On status
    /// 0 it plays the synthesis animation from its start and schedules EndMakeItemCollection.
    /// </summary>
    private void RequestGetThemeRewardM() {

        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        form.Add(Param.THEME_SEQ, selectItemThemeSeq+"");
        form.Add(Param.THEME_TYPE, "1");

        var sr = new ServerRequest(this, transform.parent);
        sr.isFishBook = true;
        sr.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(data[Param.STATUS]+"", out status);

                switch (status)
                {
                    case -1 :
                        break;
                    case 0:
                        anim_reward.enabled = true;
                        anim_reward.Play("Item_Synthesis_Effect", 0, 0);
                        // Invoke looks the method up by name, so renaming EndMakeItemCollection
                        // breaks this call without any compile error. The 3.5 s delay runs
                        // alongside the animation.
                        Invoke("EndMakeItemCollection", 3.5f);
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }

            isServerAction = false;
        };
        sr.POST(NetworkData.URL_GET_THEMEBOOKREWARD_M, form);

    }

    /// <summary>
    /// 0 means the current map and is converted to a one-based number. Any other value is taken as
    /// a one-based map seq directly. For example, mapType 2 and GetMapName(3) return the same name.
    /// </summary>
    private string GetMapName(int type = 0)
    {
        string mapName = string.Empty;

        if (type == 0)
        {
            type = mapType + 1;    
        }

        mapName = MapStageName.Instance.GetMapName(type);

        return mapName;
    }

    private string GetFishBookPageName()
    {
        // Key of the current page. For example, mapType 0 and stageType 2 give "1-3", which must
        // match a pageName in the server data.
        return string.Format("{0}-{1}", mapType + 1, stageType + 1);
    }

    /// <summary>
    /// Builds the key for another page of the current map. The parameter hides the stageType field,
    /// so index 1 on map 1 gives "1-2".
    /// </summary>
    private string GetInputFishBookPageName(int stageType)
    {
        return string.Format("{0}-{1}", mapType + 1, stageType + 1);
    }

    /// <summary>
    /// true switches the lobby canvas, or else the battle canvas, to ScreenSpaceCamera with the
    /// main camera orthographic and a near clip of -10. false returns it to overlay with a
    /// perspective camera and a near clip of 0.01. Only the game-manager path also shows or hides
    /// the camera's parent object.
    /// </summary>
    public void SetRecordFishCamera(bool isShow)
    {
        if (lobbyController != null)
        {
            if (isShow)
            {
                Canvas canvas = lobbyController.gameObject.GetComponent("Canvas") as Canvas;
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = mainCamera.GetComponent<Camera>();
                canvas.worldCamera.orthographic = true;
                canvas.worldCamera.nearClipPlane = -10f;
            }
            else
            {
                Canvas canvas = lobbyController.gameObject.GetComponent("Canvas") as Canvas;
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                canvas.worldCamera = mainCamera.GetComponent<Camera>();
                canvas.worldCamera.orthographic = false;
                canvas.worldCamera.nearClipPlane = 0.01f;
            }
        }
        else if (gameManager != null)
        {
            if (isShow)
            {
                Canvas canvas = gameManager.ui.canvasFighting;
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = mainCamera.GetComponent<Camera>();
                canvas.worldCamera.orthographic = true;
                canvas.worldCamera.nearClipPlane = -10f;
                mainCamera.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                Canvas canvas = gameManager.ui.canvasFighting;
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                canvas.worldCamera = mainCamera.GetComponent<Camera>();
                canvas.worldCamera.orthographic = false;
                canvas.worldCamera.nearClipPlane = 0.01f;
                mainCamera.transform.parent.gameObject.SetActive(false);
            }
        }
    }

	private string GetFishRewardGrade()
	{
		// Returns one localized message for the fish-reward popup, whatever the reward.
		return Localization.Instance.Get("common_popup_reward_send_post");
	}

    /// <summary>
    /// Grades 1 to 5 map to C, B, A, S and SS. Any other value falls back to C.
    /// </summary>
    string GetGrade(int grade)
    {
        switch(grade)
        {
            case 1 :
                return "C";
            case 2 :
                return "B";
            case 3 :
                return "A";
            case 4 :
                return "S";
            case 5 :
                return "SS";
            default:
                return "C";
        }
    }

    bool isInitTab;
    int initType;
    /// <summary>
    /// Stores a collection tab for the next Init to open. It takes effect only when called before
    /// ShowFishBook.
    /// </summary>
    public void InitTab(int type)
    {
        isInitTab = true;
        initType = type;
    }

    /// <summary>
    /// Callback taking a map sequence, stored through SetRelicDelegate.
    /// </summary>
    public delegate void RelicDelegate(int mapSeq);
    public RelicDelegate relicDelegate;

    public void SetRelicDelegate(RelicDelegate relicDelegate)
    {
        this.relicDelegate = relicDelegate;    
    }

    /// <summary>
    /// Runs 3.5 s after a successful synthesis to refresh the selected slot and the item badge.
    /// selectItemCollectionSlot must already be set, which SetItemCollectionSlot does when map 1
    /// has an entry.
    /// </summary>
    public void EndMakeItemCollection()
    {
        selectItemCollectionSlot.UpdateState();

        CheckItemRewardNew();
    }

    void CheckFishRewardNew()
    {
        // Sets tabMapNew[map - 1] for maps 1 to 6 and turns on the fish badge when any map has a
        // claimable row. Pages "1-1" through "6-4" must all exist in dicFishBookPageInfo.
        bool isReardNew = false;
        for (int i = 1; i < 7; i++)
        {
            bool isNew = IsFishRewardNew(i);
            tabMapNew[i-1].SetActive(isNew);
            // Once one map reports new, the overall flag stays true for the rest of the loop.
            if (!isReardNew) isReardNew = isNew;
        }

        go_fishNew.SetActive(isReardNew);
    }

    /// <summary>
    /// Checks pages 1 to 4 of the given map for any row with isRewardOn. The break leaves only the
    /// row loop, but isNew stays true once set.
    /// </summary>
    bool IsFishRewardNew(int map)
    {
        bool isNew = false;

        for (int i = 1; i < 5; i++)
        {
            for (int j = 0; j < dicFishBookPageInfo[string.Format("{0}-{1}", map, i)].fishBookSlotInfo.Length; j++)
            {
                if (dicFishBookPageInfo[string.Format("{0}-{1}", map, i)].fishBookSlotInfo[j].isRewardOn)
                {
                    isNew = true;
                    break;    
                }
            }
        }
        return isNew;

    }

    /// <summary>
    /// The theme badge is on when some theme is claimable but not yet claimed. When none is, the
    /// user's theme new flag is also cleared.
    /// </summary>
    public void CheckThemeRewardNew()
    {
        bool isNew = false;

        List<int> thmeSeqList = new List<int>(dicThemeSlotInfo.Keys);

        for (int i = 0; i < thmeSeqList.Count; i++)
        {
            if (dicThemeSlotInfo[thmeSeqList[i]].isRewardOn && !dicThemeSlotInfo[thmeSeqList[i]].isRewardYN)
            {
                isNew = true;
            }

            if (isNew) break;
        }

        go_themaNew.SetActive(isNew);

        if (!isNew)
        {
            UserInfo.Instance().IsNewTHEME = false;    
        }
    }

    /// <summary>
    /// The item badge is on when any stored item collection reports isMake. An empty dictionary
    /// leaves it off.
    /// </summary>
    public void CheckItemRewardNew()
    {
        bool isNew = false;

        List<int> mapSeqList = new List<int>(dicItemCollectionInfo.Keys);

        for (int i = 0; i < mapSeqList.Count; i++)
        {
            isNew = dicItemCollectionInfo[mapSeqList[i]].isMake;

            if (isNew)
            {
                break;
            }
        }

        go_itemNew.SetActive(isNew);
    }

}
