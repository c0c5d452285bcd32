/*
 * Runs the map-selection screen. ViewMap reads the cached map-select server data, sorts its stages
 * into six per-map lists and binds each list to its page of stage buttons in a horizontal scroll
 * snap. The page key for the furthest map comes from the last played stage. Clicking a button
 * opens a stage or boss popup, and GameStart turns the chosen stage into the shared stage info
 * before loading the game scene. PagingDelegate runs on every page change to refresh the HUD
 * title, relic gauge and boss markers. Start, or ShowMap once Start has run, must call ViewMap
 * before CheckViewPopup, because the popup lookup needs the filled button dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using renrira;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;

public class MapController : MonoBehaviour
{
    #region UI
    public GameObject mapUi;
    public List<GameObject> coastStageObjectList;
    public List<GameObject> donghaiStageObjectList;
    public List<GameObject> ryukyuStageObjectList;
    public List<GameObject> boholStageObjectList;
    public List<GameObject> palauStageObjectList;
    public List<GameObject> lordHoweStageObjectList;
    public StagePopup stagePopup;
    public BossStagePopup bossStagePopup;
    public GameObject scrollSnap;
    private HorizontalScrollSnap scrollSnapScript;
    /// <summary>
    /// Zero-based index of the furthest map reached, worked out from the last played stage in
    /// ViewMap; GetMapName and SetMapRelic both read it (the latter as maxMap + 1).
    /// </summary>
    private int maxMap;
    public GameObject mapClearPopup;
    public GameObject[] clearTypePopup;
    public Text clearMapName;
    public Text nextMapName;
    /// <summary>
    /// The clear-popup kinds, in the order Update walks them; each value is also the index of its
    /// panel in clearTypePopup, so that array needs an entry for every value used.
    /// </summary>
    private bool isNextMap;
    private enum ClearState
    {
        CLEAR,
        NEXT,
        SHOP,
        QUEST
    }
    [HideInInspector]
    public ShopController shopController;
    [HideInInspector]
    public MyRoomController myRoomController;
    public GameObject post;
    [HideInInspector]
    public PostControllerNew postController;    
    private bool isBack = false;
    public Text txtMapNamePopup;
    #endregion

    private bool isClear = false;

    public GameObject mainCamera;
    public Camera cameraMain;
    public Camera cameraShopMyroom;

    private bool isOnStatusToggle = false;
    
    private StageButtonNew selectStage;
    private MapInfo selectMapInfo;

    public List<MapInfo> mapCoastList = new List<MapInfo>();
    public List<MapInfo> mapDonghaiList = new List<MapInfo>();
    public List<MapInfo> mapRyukyuList = new List<MapInfo>();
    public List<MapInfo> mapBoholList = new List<MapInfo>();
    public List<MapInfo> mapPalauList = new List<MapInfo>();
    public List<MapInfo> mapLordHoweList = new List<MapInfo>();
    private Dictionary<int, MissionInfo> rewardDictionary = new Dictionary<int, MissionInfo>();
    private Dictionary<int, StageButtonNew> stageBtnDic = new Dictionary<int, StageButtonNew>();
    private bool isStart = false;

    [HideInInspector]
    public LobbyController lobbyController;
    private GameManager gameManager;

    private int currentMap;
    private int nextMap;
    private int clearState;

    #region 유물 정보
    /// <summary>
    /// Per-map relic progress shown on the map screen; dicMapRelic maps a one-based map number to
    /// how many relics of that map the player holds, filled from the server in ViewMap and reset in
    /// UpdateRelicInfo.
    /// </summary>
    [Serializable]
    public class MapRelicInfo
    {
        public Image img_progress;
        public GameObject go_text;
        public GameObject go_gauge;
        public GameObject go_reward;
        public Dictionary<int, int> dicMapRelic = new Dictionary<int, int>();

        /// <summary>
        /// Reads the count directly, so a map number not yet in dicMapRelic throws
        /// KeyNotFoundException; five is treated as the full set and swaps the text and gauge for
        /// the reward object.
        /// </summary>
        public void SetMapRelic(int map)
        {
            if (dicMapRelic[map] == 5)
            {
                go_text.SetActive(false);
                go_gauge.SetActive(false);
                go_reward.SetActive(true);
            }
            else
            {
                go_text.SetActive(true);
                go_gauge.SetActive(true);
                go_reward.SetActive(false);
            }

            // Example: a count of 2 gives progress 0.4 and a fill of 0.6, so the image empties as
            // relics are collected and is fully empty at 5.
            float progress = dicMapRelic[map] / 5.0f;
            img_progress.fillAmount = 1.0f - progress;
        }

    }
    public MapRelicInfo mapRelicInfo;
    #endregion

    [HideInInspector]
    public int x3Count;

    #region 옵션 인게임 드랍표 용
    [Serializable]
    public class StageDropItemInfo
    {
        public Sprite upIcon;
        public Sprite downIcon;
        public RectTransform itemInfoPanel;
        public Image imageUpDownArrow;
        public Text textStageName;

        [Serializable]
        public class ItemInfo
        {
            public ItemSlot itemSlot;
            public Text textItemName;
        }

        public List<ItemInfo> itemInfoList;
    }
    #endregion

    public void SetLobbyController(LobbyController lobbyController)
    {
        this.lobbyController = lobbyController;
    }

    public void SetGameManager(GameManager gameManager)
    {
        this.gameManager = gameManager;
    }

    /// <summary>
    /// isStart is false until Unity runs Start, so a call before then only activates the object and
    /// leaves the setup to Start; later calls rebuild the map from cached data, reopen any pending
    /// popup and reset the back guard so the screen can be left again.
    /// </summary>
    public void ShowMap()
    {
        if (isStart)
        {
            gameObject.SetActive(true);
            ViewMap();
            CheckViewPopup();
            // GetMapName returns an empty string for an index outside 0 to 5, which the length
            // check below replaces with the localized default name.
            txtMapNamePopup.text = GetMapName(maxMap);
            mapRelicInfo.SetMapRelic(maxMap + 1);
            if (txtMapNamePopup.text.Length == 0)
            {
                txtMapNamePopup.text = Localization.Instance.Get("common_map_1");
            }

            isBack = false;
            StartCoroutine("ShowMapNamePopup");
            TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MAP_SELECT, true);
        }
        else
        {
            print("hm....");
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// First-time setup; it follows the same ViewMap then CheckViewPopup order as ShowMap. It also
    /// sets the drag threshold and hooks the fish book's relic callback, which is done only once
    /// because isStart is set first.
    /// </summary>
    private void Start()
    {
        if (!isStart)
        {
            isStart = true;

            ViewMap();

            CheckViewPopup();
            txtMapNamePopup.text = GetMapName(maxMap);
            if (txtMapNamePopup.text.Length == 0)
            {
                txtMapNamePopup.text = Localization.Instance.Get("common_map_1");
            }
            StartCoroutine("ShowMapNamePopup");

            SetDragThreshold();

            TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MAP_SELECT, true);
            lobbyController.fishBookController.SetRelicDelegate(UpdateRelicInfo);
        }
    }

    /// <summary>
    /// Two jobs each frame: the hardware back key leaves the screen unless a post, shop or fish
    /// book panel is open over it, and the clear-popup sequence is advanced.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            if (lobbyController != null)
            {
                if (lobbyController.postController.gameObject.activeSelf ||
                    lobbyController.shopController.gameObject.activeSelf ||
                    lobbyController.fishBookController.gameObject.activeSelf) return;
            }
            else if (gameManager != null)
            {
                if (gameManager.scenePopupControllers.postController.gameObject.activeSelf ||
                    gameManager.shopController.gameObject.activeSelf) return;
            }

            // isBack keeps repeated key presses from running the exit steps twice; ShowMap clears
            // it again.
            if (!isBack)
            {
                isBack = true;
                gameObject.SetActive(false);

                if (SoundManager.ins != null)
                {
                    SoundManager.ins.PlayMainBgm();
                }
                if (lobbyController != null) lobbyController.TopBarBackDelegate();
            }
        }

        // By C# precedence this runs either when the clear popup is showing and the mouse button
        // is released, or whenever SetAnimationEnd has flagged that three seconds passed, so a tap
        // and the timeout advance the sequence the same way.
        if (mapClearPopup != null && mapClearPopup.activeSelf && Input.GetMouseButtonUp(0) || isClearAnimation)
        {
            isClearAnimation = false;
            // Stopping the running timer before a new step starts makes sure the new panel gets
            // its own full three seconds; this works because the timer is started by name.
            StopCoroutine("SetAnimationEnd");
            switch ((ClearState)clearState)
            {
                case ClearState.CLEAR:
                    print("clear");
                    clearTypePopup[clearState].SetActive(false);
                    // nextMap is the zero-based index of the next map and stays 0 when the server
                    // sent no next map, in which case the sequence ends after the clear panel.
                    if (nextMap != 0)
                    {
                        clearState = (int)ClearState.NEXT;
                        clearTypePopup[clearState].SetActive(true);
                        StartCoroutine("SetAnimationEnd");
                    }
                    else
                    {
                        clearTypePopup[clearState].SetActive(false);
                        mapClearPopup.SetActive(false);
                    }
                    break;
                case ClearState.NEXT:
                    clearTypePopup[clearState].SetActive(false);
                    clearState = (int)ClearState.SHOP;
                    clearTypePopup[clearState].SetActive(true);
                    StartCoroutine("SetAnimationEnd");
                    break;
                case ClearState.SHOP:
                    clearTypePopup[clearState].SetActive(false);
                    mapClearPopup.SetActive(false);
                    // The timer is restarted here even though the popup is closed; when it fires,
                    // the flag alone re-enters this block with clearState still at SHOP.
                    StartCoroutine("SetAnimationEnd");
                    break;
                case ClearState.QUEST:
                    clearTypePopup[clearState].SetActive(false);
                    mapClearPopup.SetActive(false);
                    break;
            }
        }
    }
    
    /// <summary>
    /// Sets the UI drag threshold to half a centimetre worth of pixels so that small finger
    /// movement on a stage button counts as a click, not a scroll. Example: at 320 dpi, 0.5 * 320 /
    /// 2.54 is about 62.99, truncated to 62 pixels. If no EventSystem is assigned, the first one in
    /// the scene is found and used.
    /// </summary>
    private void SetDragThreshold() 
    { 
        if( eventSystem != null) 
        { 
            eventSystem.pixelDragThreshold = (int)(0.5f * Screen.dpi / inchToCm); 
        } 
        else 
        { 
            eventSystem = FindObjectOfType<UnityEngine.EventSystems.EventSystem>(); 
            if( eventSystem != null) 
            { 
                eventSystem.pixelDragThreshold = (int)(0.5f * Screen.dpi / inchToCm); 
            } 
        }
    }
    
    private const float inchToCm = 2.54f; 
    [SerializeField] 
    private UnityEngine.EventSystems.EventSystem eventSystem; 
    private const float dragThresholdCM = 0.5f; 
    
    /// <summary>
    /// Handler the top HUD calls with a TOP_MENU_TYPE value; all four currency buttons open the
    /// shop, back leaves the screen the same way the back key does, and mail opens the post panel,
    /// all returning through BackDelegate.
    /// </summary>
    public void OnClickTopButtonDelegate(int type)
    {
        switch ((TOP_MENU_TYPE) type)
        {
            case TOP_MENU_TYPE.FISHHOOK:
                ShowShop();
                break;
            case TOP_MENU_TYPE.COIN:
                ShowShop();
                break;
            case TOP_MENU_TYPE.CASH:
                ShowShop();
                break;
            case TOP_MENU_TYPE.EMERALD:
                ShowShop();
                break;
            case TOP_MENU_TYPE.OPTION:
                break;
            case TOP_MENU_TYPE.BACK:
                if (!isBack)
                {
                    isBack = true;
                    gameObject.SetActive(false);

                    if (SoundManager.ins != null)
                    {
                        SoundManager.ins.PlayMainBgm();
                    }
                    if (lobbyController != null) lobbyController.TopBarBackDelegate();
                }
                break;
            case TOP_MENU_TYPE.MAIL:
                // The lobby controller takes priority; the game manager's panels are used only
                // when no lobby controller was set, matching the two ways this screen can be
                // hosted.
                if (lobbyController != null)
                {
                    lobbyController.postController.ShowPost(BackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.scenePopupControllers.postController.ShowPost(BackDelegate);
                }
                break;
            case TOP_MENU_TYPE.TEST:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The map is hidden before the shop opens, and BackDelegate shows it again when the shop
    /// closes.
    /// </summary>
    private void ShowShop()
    {
        gameObject.SetActive(false);

        if (lobbyController != null)
        {
            lobbyController.shopController.ShowShop(BackDelegate);
        }
        else if (gameManager != null)
        {
            gameManager.shopController.ShowShop(BackDelegate);
        }
    }

    /// <summary>
    /// Return path from the shop and post panels: restarts the map music, re-shows the screen and
    /// takes back the top HUD buttons. The title uses currentMap + 1 because map names are keyed by
    /// one-based map number.
    /// </summary>
    public void BackDelegate()
    {
        print("Back Delegate");
        
        if (SoundManager.ins != null)
        {
            SoundManager.ins.PlayMapBgm();
        }

        gameObject.SetActive(true);
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MAP_SELECT, true);
        string mapName = MapStageName.Instance.GetMapName(currentMap + 1);
        TopHUDController.Instance.positionName.text = mapName;

        SetRenderMode(false);
    }

    /// <summary>
    /// Boss stages open the boss popup; all other stages open the normal popup, first moving the
    /// tutorial on a step when it is running. The clicked button and its MapInfo are kept as the
    /// current selection.
    /// </summary>
    public void OnClickStageDelegate(MapInfo mapInfo, StageButtonNew stageButton, bool isStart = false)
    {
        if (mapInfo.stageType != (int) STAGE_TYPE.BOSS)
        {
            if (Statics.IsTutorial())
            {
                lobbyController.tutorialManager.SetMapTutorialNextStep();
            }
            stagePopup.ShowPopup(mapInfo, this);
        }
        else
        {
            bossStagePopup.ShowPopup(mapInfo, this);
        }
        selectStage = stageButton;
        selectMapInfo = mapInfo;
    }

    /// <summary>
    /// Copies the chosen stage's data into the shared Statics.stageInfo that the game scene reads,
    /// then loads that scene.
    /// </summary>
    public void GameStart(MapInfo mapInfo)
    {
        Statics.stageInfo = new StageInfo(StageInfo.STAGE_TYPE.SINGLE, mapInfo.stageSeq, mapInfo.fishHookCost);
        Statics.stageInfo.rarity = mapInfo.stageInfo.rarity;
        Statics.stageInfo.fishPower = mapInfo.fishPower;
        Statics.stageInfo.mapId = mapInfo.mapSeq;
        Statics.stageInfo.mapName = mapInfo.mapName;
        Statics.stageInfo.stageName = mapInfo.stageName;
        Statics.stageInfo.mapDifficulty = mapInfo.mapDifficulty;
        Statics.stageInfo.bonusExp = (int) mapInfo.bonusExp;
        Statics.stageInfo.bonusCoin = mapInfo.bonusCoin;
        Statics.stageInfo.isBoss = mapInfo.isBoss;
        Statics.stageInfo.fishCountDic = mapInfo.stageInfo.fishCountDic;

        int stageSeq = mapInfo.stageSeq;
        // Example: stage sequence 7 gives "bg007". Only the first slash-separated part of
        // stageData is replaced, so stageData must already hold at least four parts or the index
        // below throws; any parts after the fourth are dropped.
        string bg = string.Format("bg{0:000}", stageSeq);
        var splits = Statics.stageData.Split('/');
        Statics.stageData = string.Format("{0}/{1}/{2}/{3}", bg, splits[1], splits[2], splits[3]);
        Statics.LoadScene(SeceneInfo.SECENE_GAME, transform);
    }
    
    /// <summary>
    /// Binds page page's button objects to the matching map list by position, so each map list must
    /// hold at least as many entries as its button list.
    /// </summary>
    private void SetMapInfo(int page)
    {
        switch (page)
        {
            case 0:
                for (int i = 0; i < coastStageObjectList.Count; i++)
                {
                    var button = coastStageObjectList[i].GetComponent("StageButtonNew") as StageButtonNew;
                    button.SetMapInfo(mapCoastList[i]);
                    button.SetOnClickDelegate(OnClickStageDelegate);
                    // Dictionary keys are stage numbers that assume five stages per page, i + 1 +
                    // page * 5; page 1's third button gets key 8. A page with more than five
                    // buttons would repeat a key and Add would throw, which is also why ViewMap
                    // clears the dictionary first.
                    stageBtnDic.Add(i + 1, button);
                }

                break;
            case 1:
                for (int i = 0; i < donghaiStageObjectList.Count; i++)
                {
                    var button = donghaiStageObjectList[i].GetComponent("StageButtonNew") as StageButtonNew;
                    button.SetMapInfo(mapDonghaiList[i]);
                    button.SetOnClickDelegate(OnClickStageDelegate);
                    stageBtnDic.Add(i + 1 + (page * 5), button);
                }

                break;
            case 2:
                for (int i = 0; i < ryukyuStageObjectList.Count; i++)
                {
                    var button = ryukyuStageObjectList[i].GetComponent("StageButtonNew") as StageButtonNew;
                    button.SetMapInfo(mapRyukyuList[i]);
                    button.SetOnClickDelegate(OnClickStageDelegate);
                    stageBtnDic.Add(i + 1 + (page * 5), button);
                }

                break;
            case 3:
                for (int i = 0; i < boholStageObjectList.Count; i++)
                {
                    var button = boholStageObjectList[i].GetComponent("StageButtonNew") as StageButtonNew;
                    button.SetMapInfo(mapBoholList[i]);
                    button.SetOnClickDelegate(OnClickStageDelegate);
                    stageBtnDic.Add(i + 1 + (page * 5), button);
                }

                break;
            case 4:
                for (int i = 0; i < palauStageObjectList.Count; i++)
                {
                    var button = palauStageObjectList[i].GetComponent("StageButtonNew") as StageButtonNew;
                    button.SetMapInfo(mapPalauList[i]);
                    button.SetOnClickDelegate(OnClickStageDelegate);
                    stageBtnDic.Add(i + 1 + (page * 5), button);
                }

                break;
            case 5:
                for (int i = 0; i < lordHoweStageObjectList.Count; i++)
                {
                    var button = lordHoweStageObjectList[i].GetComponent("StageButtonNew") as StageButtonNew;
                    button.SetMapInfo(mapLordHoweList[i]);
                    button.SetOnClickDelegate(OnClickStageDelegate);
                    stageBtnDic.Add(i + 1 + (page * 5), button);
                }

                break;
        }

        // When there is no clear result to show, the scroll view opens on the furthest map; with a
        // clear result ViewMap positions it instead.
        if (!isClear && maxMap == page)
        {
            scrollSnapScript.InitPage(page);
            scrollSnapScript.SetPage(page);
        }
    }

    /// <summary>
    /// Called by the scroll snap with a zero-based page; map names and relic counts are keyed by
    /// one-based map number, hence page + 1. The page is stored in currentMap, which BackDelegate
    /// and UpdateRelicInfo rely on.
    /// </summary>
    public void PagingDelegate(int page)
    {
        string mapName = MapStageName.Instance.GetMapName(page + 1);
        TopHUDController.Instance.positionName.text = mapName;
        currentMap = page;
        mapRelicInfo.SetMapRelic(page + 1);
        CheckBossNewMap(page);
    }

    /// <summary>
    /// Sorts server stages into the six per-map lists by map sequence 1 to 6; stages of any other
    /// map are dropped. Order within a list follows the server order, which SetMapInfo pairs with
    /// the buttons.
    /// </summary>
    private void SetStageList(JsonData list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            MapInfo stage = new MapInfo(list[i]);

            switch (stage.mapSeq)
            {
                case 1:
                    mapCoastList.Add(stage);
                    break;
                case 2:
                    mapDonghaiList.Add(stage);
                    break;
                case 3:
                    mapRyukyuList.Add(stage);
                    break;
                case 4:
                    mapBoholList.Add(stage);
                    break;
                case 5:
                    mapPalauList.Add(stage);
                    break;
                case 6:
                    mapLordHoweList.Add(stage);
                    break;
            }
        }
    }

    private void MapListSetting(JsonData list, List<MapInfo> mapList)
    {
        for (int i = 0; i < list.Count; i++)
        {
            MapInfo stage = new MapInfo(list[i]);
            mapList.Add(stage);
        }
    }

    /// <summary>
    /// Builds one StageInfo per JSON entry, in order, into a new list.
    /// </summary>
    private List<StageInfo> MapClearListSetting(JsonData list)
    {
        List<StageInfo> newList = new List<StageInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            StageInfo mapClearInfo = new StageInfo(list[i]);
            newList.Add(mapClearInfo);
        }

        return newList;
    }

    /// <summary>
    /// Attaches each StageInfo to every MapInfo with the same stage sequence; if stageList repeats
    /// a sequence, the later entry wins. The cost is the product of both list lengths.
    /// </summary>
    private void MapStageInfoSetting(List<MapInfo> mapList, List<StageInfo> stageList)
    {
        for (int i = 0; i < stageList.Count; i++)
        {
            StageInfo stageInfo = stageList[i];
            for (int j = 0; j < mapList.Count; j++)
            {
                MapInfo mapInfo = mapList[j];
                if (mapInfo.stageSeq == stageInfo.stageSeq)
                {
                    mapInfo.stageInfo = stageInfo;
                    mapInfo.isStageInfo = true;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole screen from the cached map-select data. The lists and button dictionary
    /// are cleared first so repeated calls do not add duplicates. Stage lists, caught-fish lists,
    /// relic counts, the x3 count, the furthest map and any clear result are read in turn, then all
    /// six pages are bound.
    /// </summary>
    public void ViewMap()
    {
        if (SoundManager.ins != null)
        {
            SoundManager.ins.PlayMapBgm();
        }

        mapCoastList.Clear();
        mapDonghaiList.Clear();
        mapRyukyuList.Clear();
        mapBoholList.Clear();
        mapPalauList.Clear();
        mapLordHoweList.Clear();
        stageBtnDic.Clear();

        scrollSnapScript = scrollSnap.GetComponent("HorizontalScrollSnap") as HorizontalScrollSnap;
        scrollSnapScript.SetPagingDelegate(PagingDelegate);
        // Reads the cached response stored by RequestViewMap or earlier scene loading; the stage
        // list, theme item list and x3 count keys are read without checks, so they must be
        // present.
        JsonData data = Statics.GetServerData(SeceneInfo.SECENE_MAP_SELECT);

        if (data.Keys.Contains(Param.DAILY_BOSS_CATCH))
        {
            UserInfo.Instance().BossCatchCnt = int.Parse(data[Param.DAILY_BOSS_CATCH].ToString());
        }

        SetStageList(data[Param.STAGE_LIST]);

        if (data.Keys.Contains(Param.STAGE_CATCH_LIST))
        {
            SetStageCatchFishList(data[Param.STAGE_CATCH_LIST]);
        }

        JsonData themeItemList = data[Param.THEME_ITEM_LIST];

        for (int i = 0; i < themeItemList.Count; i++)
        {
            JsonData item = themeItemList[i];
            int mapSeq = int.Parse(item[Param.MAP_SEQ].ToString());
            int haveCount = int.Parse(item[Param.HAVE_COUNT].ToString());

            // Existing entries are overwritten so a refresh replaces old counts instead of
            // throwing on a duplicate key.
            if (mapRelicInfo.dicMapRelic.ContainsKey(mapSeq))
            {
                mapRelicInfo.dicMapRelic[mapSeq] = haveCount;
            }
            else
            {
                mapRelicInfo.dicMapRelic.Add(mapSeq, haveCount);
            }
        }

        UserInfo.Instance().x3Count = int.Parse(data[Param.X3_CNT].ToString());

        int lastPlay = 0;
        lastPlay = PlayerPrefs.GetInt(preferenceInfo.LAST_PLAY_STAGE, 0);

        print("lastPlay : " + lastPlay);
        // Turns the last played one-based stage number into a zero-based map index at five stages
        // per map. Example: stage 11 gives 11 / 5 = 2. Stage 10 also gives 2, but as an exact
        // multiple it is the last stage of map 1, so it is lowered to 1. Stage 5 gives 0.
        if (lastPlay == 0)
        {
            maxMap = 0;
        }
        else
        {
            maxMap = lastPlay / 5;
            if (lastPlay % 5 == 0)
            {
                maxMap--;
            }
        }
        print("maxMap - " + maxMap);

        // A clear result makes the screen open on the cleared map instead of the furthest one.
        // Example: map 3 with next map 4 ends as currentMap 2 and nextMap 3, both zero-based.
        // Without a next map, currentMap is set to 0 and stays 0.
        if (data.Keys.Contains(Param.CLEAR_INFO))
        {
            isClear = true;

            JsonData clearInfo = data[Param.CLEAR_INFO];
            currentMap = int.Parse(clearInfo[Param.MAP_SEQ].ToString());

            if (clearInfo.Keys.Contains(Param.NEXT_MAP_SEQ))
            {
                nextMap = int.Parse(clearInfo[Param.NEXT_MAP_SEQ].ToString());
                nextMap--;
            }
            else
            {
                currentMap = 0;
            }

            if (currentMap != 0)
            {
                currentMap--;
            }
        }

        SetMapInfo(0);
        SetMapInfo(1);
        SetMapInfo(2);
        SetMapInfo(3);
        SetMapInfo(4);
        SetMapInfo(5);

        // Scrolls to the cleared map and runs the page-change steps directly, so the HUD title and
        // relic gauge match that map.
        if (isClear)
        {
            print("3");
            scrollSnapScript.InitPage(currentMap);
            PagingDelegate(currentMap);
            ShowMapClear(currentMap, nextMap);
        }
    }

    /// <summary>
    /// Asks the server for fresh map data; only status 0 caches the response and rebuilds the
    /// screen, while error statuses and failed or timed-out requests leave the screen as it is.
    /// </summary>
    public void RequestViewMap()
    {
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        ServerRequest request = new ServerRequest(this, transform);
        request.OnDone = (www, resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(data[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    case 0:
                        Statics.SetServerData(SeceneInfo.SECENE_MAP_SELECT, data, true);
                        ViewMap();
                        break;
                    case (int) NetworkData.STATUS_CODE.ERROR_AUTHORIZATION:
                        break;
                    case (int) NetworkData.STATUS_CODE.ERROR_INVALID_PARAMETER:
                        break;
                    case (int) NetworkData.STATUS_CODE.ERROR_DATABASE_CONNECT:
                    case (int) NetworkData.STATUS_CODE.ERROR_SYSTEM:
                    case (int) NetworkData.STATUS_CODE.ERROR_API_METHOD_REQUEST:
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
        request.POST(NetworkData.URL_VIEW_MAP, sendData);
    }

    private void ShowMapClear(int currentMap, int nextMap = 0)
    {
    }
    
    /// <summary>
    /// Shows the map-name banner's parent for one second, then hides it.
    /// </summary>
    IEnumerator ShowMapNamePopup()
    {
        txtMapNamePopup.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        txtMapNamePopup.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Name taken from the last stage in the given zero-based map's list; an empty list for that
    /// map makes the index throw, and any other map index returns an empty string.
    /// </summary>
    string GetMapName(int map)
    {
        string mapName = string.Empty;

        switch (map)
        {
            case 0:
                mapName = mapCoastList[mapCoastList.Count-1].mapName;
                break;
            case 1:
                mapName = mapDonghaiList[mapDonghaiList.Count-1].mapName;
                break;
            case 2:
                mapName = mapRyukyuList[mapRyukyuList.Count-1].mapName;
                break;
            case 3:
                mapName = mapBoholList[mapBoholList.Count-1].mapName;
                break;
            case 4:
                mapName = mapPalauList[mapPalauList.Count-1].mapName;
                break;
            case 5:
                mapName = mapLordHoweList[mapLordHoweList.Count-1].mapName;
                break;
        }

        return mapName;
    }

    private bool isClearAnimation = false;

    /// <summary>
    /// Counts three seconds of frame time, then raises isClearAnimation so Update moves the clear
    /// popup on as if tapped; Update clears the flag again.
    /// </summary>
    IEnumerator SetAnimationEnd()
    {
        float damp = 0.0f;
        while (true)
        {
            damp += Time.deltaTime;
            if (damp > 3.0f)
            {
                break;
            }

            yield return null;
        }
        isClearAnimation = true;
        yield return null;
    }

    public void TopbarUpdate()
    {
        TopHUDController.Instance.UpdateTopbarInfo();
    }

    /// <summary>
    /// Asks the server whether mail is waiting and passes the returned flag to the top HUD's
    /// new-mail indicator on status 0; every other outcome is ignored.
    /// </summary>
    void CheckPost()
    {
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        ServerRequest request = new ServerRequest(this, transform);
        request.OnDone = (www, resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(data[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    case 0:
                        int checkPost = int.Parse(data[Param.CHECK_POST].ToString());
                        TopHUDController.Instance.SetNewMail(checkPost);
                        break;
                    case (int) NetworkData.STATUS_CODE.ERROR_AUTHORIZATION:
                        break;
                    case (int) NetworkData.STATUS_CODE.ERROR_INVALID_PARAMETER:
                        break;
                    case (int) NetworkData.STATUS_CODE.ERROR_DATABASE_CONNECT:
                    case (int) NetworkData.STATUS_CODE.ERROR_SYSTEM:
                    case (int) NetworkData.STATUS_CODE.ERROR_API_METHOD_REQUEST:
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
        request.POST(NetworkData.URL_CHECK_POST, sendData);
    }

    /// <summary>
    /// Opens the shop panel held in shopController with the requested load type and returns through
    /// BackDelegate; shopController is hidden from the inspector, so it must be assigned in code
    /// first.
    /// </summary>
    public void ShowShop(int loadSceneType)
    {
        Statics.loadSceneType = loadSceneType;
        SetRenderMode(true);
        shopController.ShowShop(BackDelegate);
         
    }

    public void SetRenderMode(bool isOn)
    {
    }

    /// <summary>
    /// isClickRelic blocks repeat taps while the fish book request is in flight; the request's
    /// completion handler clears it whatever the result.
    /// </summary>
    public void OnClickRelic()
    {
        if (isClickRelic) return;
        isClickRelic = true;
        RequestViewFishBookM();
    }

    private bool isClickRelic = false;
    /// <summary>
    /// Loads the fish book data and opens the fish book on tab index 2, with FishBookBackDelegate
    /// as its return path. The progress indicator is stopped here only for non-zero statuses and
    /// network failures. Both the indicator and the request use lobbyController, so this needs the
    /// lobby host.
    /// </summary>
    private void RequestViewFishBookM()
    {
        Statics.ShowProgress(lobbyController.transform);
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        ServerRequest request = new ServerRequest(this, lobbyController.transform);
        request.OnDone = (www, resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(data[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    case 0:
                        Statics.SetServerDataOnly(SeceneInfo.SECENE_FISH_BOOK, data);
                        lobbyController.fishBookController.InitTab(2);
                        lobbyController.fishBookController.ShowFishBook(FishBookBackDelegate, string.Empty);
                        break;
                    default:
                        Statics.StopProgress();
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
                Statics.StopProgress();
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
                Statics.StopProgress();
            }

            isClickRelic = false;
        };
        request.GET(NetworkData.URL_VIEW_FISH_BOOK_M, sendData, 0);
    }

    /// <summary>
    /// Return path from the fish book: takes back the top HUD buttons and re-runs the page steps so
    /// relic counts cleared by UpdateRelicInfo show at once.
    /// </summary>
    public void FishBookBackDelegate()
    {
        print("hm");
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MAP_SELECT, true);
        PagingDelegate(currentMap);
    }
    
    /// <summary>
    /// Consumes a stage or map that another scene left in Statics: a stage sequence reopens that
    /// stage's popup and scrolls to the stored map, and a map alone only scrolls. Both values are
    /// reset afterwards so they act once. The stage lookup needs stageBtnDic filled, so ViewMap
    /// must run first, and a sequence with no button throws.
    /// </summary>
    private void CheckViewPopup()
    {
        if (Statics.loadStageSeq > 0)
        {
            if (!Statics.isBossEnd)
            {
                Statics.isBossEnd = false;
                OnClickStageDelegate(stageBtnDic[Statics.loadStageSeq].mapInfo, stageBtnDic[Statics.loadStageSeq]);
            }
            scrollSnapScript.SetPage(Statics.loadMap);
        }
        else if (Statics.loadMap> 0)
        {
            scrollSnapScript.SetPage(Statics.loadMap);
        }
        Statics.loadStageSeq = 0;
        Statics.loadMap = 0;
    }

    public Dictionary<int, StageButtonNew> GetStageBtnDic()
    {
        return stageBtnDic;
    }
    
    /// <summary>
    /// Rebuilds the shared caught-fish lists for stage sequences 1 to 4 from the server list;
    /// entries for any other stage are skipped.
    /// </summary>
    private void SetStageCatchFishList(JsonData data)
    {
        Statics.stage1CatchFishList.Clear();
        Statics.stage2CatchFishList.Clear();
        Statics.stage3CatchFishList.Clear();
        Statics.stage4CatchFishList.Clear();
        
        for (int i = 0; i < data.Count; i++)
        {
            var item = data[i];
            int stageSeq = int.Parse(item[Param.STAGE_SEQ].ToString());

            if (stageSeq == 1)
                Statics.stage1CatchFishList.Add(int.Parse(item[Param.FISH_SEQ].ToString()));
            else if (stageSeq == 2)
                Statics.stage2CatchFishList.Add(int.Parse(item[Param.FISH_SEQ].ToString()));
            else if (stageSeq == 3)
                Statics.stage3CatchFishList.Add(int.Parse(item[Param.FISH_SEQ].ToString()));
            else if (stageSeq == 4)
                Statics.stage4CatchFishList.Add(int.Parse(item[Param.FISH_SEQ].ToString()));

        }
    }

    /// <summary>
    /// Registered with the fish book in Start; sets the given one-based map's relic count to 0 and
    /// redraws the gauge only when that map is the page on screen, since currentMap is zero-based.
    /// </summary>
    private void UpdateRelicInfo(int mapSeq)
    {
        if (mapRelicInfo.dicMapRelic.ContainsKey(mapSeq))
        {
            mapRelicInfo.dicMapRelic[mapSeq] = 0;

            if (mapSeq == currentMap + 1)
            {
                mapRelicInfo.SetMapRelic(mapSeq);
            }
        }
    }

    public GameObject[] go_bossNewMap;

    /// <summary>
    /// Updates six boss markers, one per map page, so go_bossNewMap needs at least six entries. The
    /// marker for the page on screen is always hidden. The others show when their stored
    /// PlayerPrefs flag, keyed by one-based map number, is 1.
    /// </summary>
    private void CheckBossNewMap(int currentPage)
    {
        for (int i = 0; i < 6; i++)
        {
            if (i == currentPage)
            {
                go_bossNewMap[i].SetActive(false);
            }
            else if (PlayerPrefs.GetInt(string.Format("contents_open_boss_0{0}", i + 1), 0) == 1)
            {
                go_bossNewMap[i].SetActive(true);
            }
            else
            {
                go_bossNewMap[i].SetActive(false);
            }
        }
    }
    
    #region sound
    [Serializable]
    public class Sound
    {
        public AudioClip clip_x3Btn;
        public AudioClip clip_popupShow;
        public AudioClip clip_popupClose;
        public AudioClip clip_start;
        public AudioClip clip_fishbook;
    }
    public Sound sound;
    #endregion
}
