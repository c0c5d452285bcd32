/*
 * Runs the lobby screen: it builds the player's character, links every sub-screen controller back
 * to itself and routes lobby and top-bar button codes to them. Most buttons call a Request method
 * that sends the access token through ServerRequest, reads the reply's status and, on 0, caches
 * the JSON in Statics before opening the screen behind a progress overlay. Shared state sits in
 * the UserInfo and Statics singletons and in PlayerPrefs flags. Statics.loadSceneType and
 * Statics.isRevenge let an earlier scene ask for a screen to reopen. Click handlers rely on
 * DelayInit, invoked just after Start, having filled the controller references.
 */
using Firebase.Analytics;
using Firebase.Messaging;
using renrira;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class LobbyController : MonoBehaviour
{

    /// <summary>
    /// Codes another scene stores in Statics.loadSceneType so that CheckLoadScene reopens a
    /// sub-screen once the lobby is set up. The value 0 means no request, and CheckLoadScene writes
    /// 0 back after acting. The same shared field also carries shop tab codes through showShop.
    /// </summary>
    public static readonly int LOBBY_LOAD_SCENE_TYPE_MYROOM = 101;

    public static readonly int LOBBY_LOAD_SCENE_TYPE_FISH_TANK = 102;

    public static readonly int LOBBY_LOAD_SCENE_TYPE_TOURNEMENT = 103;

    public static readonly int LOBBY_LOAD_SCENE_TYPE_RANKING = 104;

    public static readonly int LOBBY_LOAD_SCENE_TYPE_FRIEND = 105;

    public static readonly int LOBBY_LOAD_SCENE_TYPE_FBA = 106;

    public static readonly int LOBBY_LOAD_SCENE_TYPE_SHOP = 107;

    public static readonly int LOBBY_LOAD_SCENE_TYPE_MAP = 108;

    public GameObject uiPannel;

    public AttendanceController attendanceController;

    private HelpPopupControllerNew helpPopupControllerNew;

    public NoticeController noticeController;

    public FlashNoticeController flashNoticeController;

    private Canvas canvas;

    public Text textBoard;

    /// <summary>
    /// The lobby avatar built by MakeCharacter. BackDelegate destroys and rebuilds it whenever its
    /// object name no longer equals UserInfo's character prefab name.
    /// </summary>
    [HideInInspector]
    public renrira.Character character;

    /// <summary>
    /// Integer codes the lobby buttons pass to OnClickLobbyButton and PageMoveWithLoadingProgress.
    /// The values are not contiguous, so a button must send the exact number listed here. MAIL has
    /// no case in OnClickLobbyButton, so a press with that code only plays the click sound.
    /// </summary>
    private enum LOBBY_MENU_TYPE
    {
        MENU = 0,
        MAIL = 1,
        MISSON = 2,
        MY_TACKLE = 3,
        SHOP = 4,
        MANAGEMENT = 6,
        AQUARIUM = 7,
        OS_GAME = 8,
        FRIEND = 9,
        RANK = 10,
        FISH_BOOK = 11,
        NOTI = 13,
        ATTENDANCE = 14,
        MAKE = 15,
        HELP = 20,
        TUTORIAL = 21,
        ACHIEVE = 30
    }

    private enum POPUP_MENU_TYPE
    {
        NOTICE = 0,
        GUIDE = 1,
        ATTENDANCE = 2,
        FISH_BOOK = 3,
        FRIEND = 4,
        RANK = 5,
        CLOSE = 6
    }

    /// <summary>
    /// Codes passed to OnClickGameModePopipButton. Only FISHING_TOUR, LIVE_MATCHING and TOURNAMENT
    /// have cases there; TUTORIAL and CLOSE fall through and do nothing.
    /// </summary>
    private enum GAMEMODE_POPUP_MENU_TYPE
    {
        FISHING_TOUR = 0,
        TUTORIAL = 1,
        LIVE_MATCHING = 2,
        TOURNAMENT = 3,
        CLOSE = 4
    }

    public Animator anim_menu;

    private int selChar;

    [HideInInspector]
    public Dictionary<string, VisitUserInfo> visitUserdic = new Dictionary<string, VisitUserInfo>();

    /// <summary>
    /// True while the serve menu is open. MenuToggle reads it to pick the clip and then flips it.
    /// </summary>
    private bool isMenuToggle;

    public GameObject fBADefEf1;

    public GameObject fBADefEf2;

    public GameObject go_subNew;

    public GameObject go_itemUpgradeNew;

    public GameObject go_fishUpgradeNew;

    public GameObject go_missionNew;

    public GameObject go_fbaNew;

    public GameObject go_makeNew;

    public GameObject go_fishbookNew;

    public GameObject go_friendNew;

    public GameObject go_fisheryNew;

    public LobbyController.LobbyUI lobbyUI;

    public GameObject shop;

    public GameObject myRoom;

    public GameObject ranking;

    public GameObject friend;

    public GameObject mission;

    public GameObject post;

    public GameObject make;

    public TournamentController tournamentController;

    /// <summary>
    /// Filled in DelayInit with the first LobbyController component on this GameObject. It is
    /// handed to most sub-controllers, so it is null for any of them called before DelayInit.
    /// </summary>
    private LobbyController lobbyController;

    /// <summary>
    /// This field and the following controller references are looked up from their GameObjects in
    /// DelayInit and stay null until then. Update, the top-bar handler and the lobby buttons all
    /// dereference them.
    /// </summary>
    [HideInInspector]
    public ShopController shopController;

    [HideInInspector]
    public MyRoomController myRoomController;

    [HideInInspector]
    public RankingControllerNew rankingController;

    [HideInInspector]
    public FriendController friendController;

    [HideInInspector]
    public MissionControllerNew missionController;

    [HideInInspector]
    public PostControllerNew postController;

    [HideInInspector]
    public ItemMakeController makeController;

    public MapController mapController;

    public FishBookControllerNew fishBookController;

    public FishBallAttackController fishBallAttackController;

    public FishTankFBALogPopup fBALogPopup;

    public FishTankManager fishTankManager;

    public FishTankManagementPopup managementPopup;

    public GameObject attendanceRankingVisitBg;

    /// <summary>
    /// Flips on every accepted tap on the character and picks which of the two tilt idle clips
    /// plays next.
    /// </summary>
    private bool isCharacterAni;

    public Transform tr_characterRoot;

    public LobbyNoticeSwipe lobbyNoticeSwipe;

    public Transform rectLight;

    public Image img_menu;

    public Sprite sprite_menuOn;

    public Sprite sprite_menuOff;

    public Image img_fbaBtn;

    public Button btn_fbaBtn;

    public Text txt_fbaBtn;

    public GameObject go_fbaLock;

    public GameObject go_fbaHistory;

    public Image img_tournamentBtn;

    public Button btn_tournamentBtn;

    public Text txt_tournamentBtn;

    public GameObject go_tournamentLock;

    public GameObject go_package;

    public GameObject go_xpBonus;

    public GameObject go_coinBonus;

    public GameObject go_rookieBuff;

    public Text textFoxyPackageTime1;

    public Text textFoxyPackageTime2;

    public GameObject go_rookiePopup;

    public Animator anim_rookie;

    public ExitPopup exitPopup;

    public Transform tr_StartBtn;

    public TutorialManager tutorialManager;

    public GameObject go_getEmerald;

    /// <summary>
    /// Set once MakeFBAObject has spawned the fish-ball-attack prefabs, so those objects are
    /// created at most once per lobby. OnClickFBAInfo also reads it to decide whether to fetch data
    /// or only build the objects.
    /// </summary>
    private bool isMakeFBAObject;

    /// <summary>
    /// Set by LoadFishery as soon as the asset load starts, not when it finishes. While it is true,
    /// LoadFishery returns at once and the aquarium button calls fishTankManager.Show directly.
    /// </summary>
    private bool isMakeFisheryObject;

    public Transform tr_mybag;

    public Transform tr_management;

    private const float inchToCm = 2.54f;

    [SerializeField]
    private EventSystem eventSystem;

    /// <summary>
    /// SetDragThreshold turns half a centimetre into pixels at the screen's dpi. For example, at
    /// 320 dpi it computes 0.5 * 320 / 2.54 ≈ 62.99, which is cast down to 62 pixels. Both
    /// conversion values are written as literals there rather than read from these constants.
    /// </summary>
    private const float dragThresholdCM = 0.5f;

    /// <summary>
    /// State of the MoveLight loop. It is 0 only before the first tween, then alternates between 1
    /// and 2.
    /// </summary>
    private int lightType = 0;

    /// <summary>
    /// Runs before Start. With a login token it pre-builds the fish-ball-attack objects from level
    /// 7 upward and turns tutorial mode on at tutorial step 9. This state must be set before
    /// ABFromMakeGameObject and CheckTutorial read it later in the setup chain.
    /// </summary>
    private void Awake()
    {
        if (UserInfo.Instance().accessToken != null)
        {
            if (UserInfo.Instance().level >= 7)
            {
                MakeFBAObject();
            }
            if (UserInfo.Instance().tutorialStep == 9)
            {
                Statics.SetTutorialMode(true);
            }
        }
    }

    /// <summary>
    /// Tutorial mode is also forced when the LAST_TUTORIAL preference is 1. With a token, the lobby
    /// setup runs and the server is asked for new-mark flags. Without one, only the asset-bundle
    /// download runs, and its callback just registers the top-bar handler. Push and analytics setup
    /// happen in both cases.
    /// </summary>
    private void Start()
    {
        int @int = PlayerPrefs.GetInt(preferenceInfo.LAST_TUTORIAL, 0);
        if (@int == 1)
        {
            Statics.SetTutorialMode(true);
        }
        if (UserInfo.Instance().accessToken != null)
        {
            AssetDownLoad();
            UserInfo.Instance().SetOnItemFishMaxTutorial(new UserInfo.OnItemFishMaxTutorial(OnItemFishMaxTutorial));
            RequestGetCheckNewMark();
        }
        else
        {
            AssetBundleManager.Instance.AssetDownload(new AssetBundleManager.OnDownLoadFinish(PlayLobbyScene));
        }
        // Every push token Firebase Messaging reports is forwarded to the server through
        // OnTokenReceived and RequestUpdatePushID. The topic subscribed next comes from
        // Localization, so it depends on the current language setting.
        FirebaseMessaging.TokenReceived += new EventHandler<TokenReceivedEventArgs>(this.OnTokenReceived);
        FirebaseMessaging.Subscribe(Localization.Instance.getPushLanguageTopic());
        FirebaseAnalytics.LogEvent("Lobby Scene");
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        RequestUpdatePushID(token.Token);
    }

    public void setDisplayBoard(string text)
    {
        textBoard.text = text;
    }

    /// <summary>
    /// Download-finished callback for the tokenless path. It only points top-bar presses at
    /// OnClickTopButtonDelegate for the lobby screen; DelayInit is not scheduled on this path.
    /// </summary>
    private void PlayLobbyScene()
    {
        TopHUDController.Instance.SetButtonDelegate(new TopHUDController.OnClickTopButtonDelegate(OnClickTopButtonDelegate), SeceneInfo.SCREEN_LOBBY, false);
    }

    /// <summary>
    /// Builds the tutorial object first, then schedules DelayInit and, if a screen or revenge was
    /// requested, CheckLoadScene with tiny Invoke delays. DelayInit is due first, which matters
    /// because CheckLoadScene uses controllers that DelayInit fills. The TEST top-bar button calls
    /// this again.
    /// </summary>
    private void AssetDownLoad()
    {
        ABFromMakeGameObject();
        base.Invoke("DelayInit", 0.0001f);
        if (Statics.loadSceneType != 0 || Statics.isRevenge)
        {
            base.Invoke("CheckLoadScene", 0.0002f);
        }
        UpdateNewIcon();
    }

    /// <summary>
    /// Only in tutorial mode, instantiates the tutorial prefab from the asset bundle and parents it
    /// under the lobby. GetTutorialManager builds the same object lazily whenever tutorialManager
    /// is still null.
    /// </summary>
    private void ABFromMakeGameObject()
    {
        if (Statics.IsTutorial())
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.TUTORIAL));
            tutorialManager = gameObject.GetComponent<TutorialManager>();
            SetObjInit(gameObject.transform);
        }
    }

    /// <summary>
    /// Setting parent keeps the world pose, so the local scale, position and rotation are reset
    /// afterwards to place the object exactly at this lobby's origin.
    /// </summary>
    private void SetObjInit(Transform tr)
    {
        tr.parent = base.transform;
        tr.localScale = Vector3.one;
        tr.localPosition = Vector3.zero;
        tr.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Spawns the selected prefab under tr_characterRoot with a fixed pose per gender value, equips
    /// the current rod and subscribes the tap and created callbacks. It reads UserInfo's
    /// equipRod.item, so an equipped rod must exist. BackDelegate calls it again after destroying
    /// an outdated character.
    /// </summary>
    public void MakeCharacter()
    {
        // The male value and any other value get slightly different positions and Y rotations.
        // ShowAttendanceRankingVisit later puts the character back with the same rotation values.
        if (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
        {
            this.character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), this.tr_characterRoot, new Vector3(7.359f, 8.33f, -11.588f), new Vector3(0f, 84.74f, 0f), Vector3.one).GetComponent<renrira.Character>();
        }
        else
        {
            this.character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), this.tr_characterRoot, new Vector3(7.031f, 8.262f, -11.786f), new Vector3(0f, 78.12f, 0f), Vector3.one).GetComponent<renrira.Character>();
        }
        this.character.ChangeRod(UserInfo.Instance().equipRod.item.itemSeq, false);
        this.character.onClick += new renrira.Character.del_onClick(this.OnClickCharacter);
        this.character.SetOnCreateCharacterDelegate(new renrira.Character.OnCreateCharacter(this.OnCreateCharacter));
    }

    /// <summary>
    /// Uses the serialized EventSystem, or finds one in the scene when the field is empty. If none
    /// exists the threshold is left unchanged. Screen.dpi is 0 when the platform cannot report it,
    /// which yields a threshold of 0 pixels.
    /// </summary>
    private void SetDragThreshold()
    {
        if (this.eventSystem != null)
        {
            this.eventSystem.pixelDragThreshold = (int)(0.5f * (float)Screen.dpi / 2.54f);
        }
        else
        {
            this.eventSystem = UnityEngine.Object.FindObjectOfType<EventSystem>();
            if (this.eventSystem != null)
            {
                this.eventSystem.pixelDragThreshold = (int)(0.5f * (float)Screen.dpi / 2.54f);
            }
        }
    }

    /// <summary>
    /// Callback for the inventory request, and also called directly by DelayInit with 1 when item
    /// data is already loaded. The result code is ignored. It refreshes UserInfo's item list, then
    /// the upgrade badges, then the my-room inventory.
    /// </summary>
    public void OnCompleteRequestGetInven(int result)
    {
        UserInfo.Instance().setMyItem();
        this.checkNewIcon();
        this.myRoomController.SetInventory(UserInfo.Instance().getItems(), -1);
    }

    /// <summary>
    /// The request is tied to this component and transform, and answers through
    /// OnCompleteRequestGetInven.
    /// </summary>
    public void requestViewInven()
    {
        UnityEngine.Debug.Log("req view inven");
        UserInfo.Instance().requestViewInven(this, new UserInfo.OnCompleteRequestGetInven(this.OnCompleteRequestGetInven), base.transform);
    }

    /// <summary>
    /// Back and Escape keys close the rookie popup first. While any listed sub-screen, popup,
    /// settings view, profile view or map is active, the key does nothing here. Otherwise the key
    /// opens the exit popup, or closes it if it is already shown.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            UnityEngine.Debug.Log("input back key");
            if (go_rookiePopup.activeSelf)
            {
                go_rookiePopup.SetActive(false);
                return;
            }
            // Several of these references, such as makeController, are only set in DelayInit, so
            // this check expects DelayInit to have run.
            if (shop.activeSelf || myRoom.activeSelf || ranking.activeSelf || friend.activeSelf || post.activeSelf || mission.activeSelf || tournamentController.gameObject.activeSelf || TopHUDController.Instance.isSetting || fBALogPopup.gameObject.activeSelf || fishBallAttackController.gameObject.activeSelf || fishBookController.gameObject.activeSelf || makeController.gameObject.activeSelf || attendanceController.gameObject.activeSelf || noticeController.gameObject.activeSelf || flashNoticeController.gameObject.activeSelf || fishTankManager.ui.fishTankManagementPopup.gameObject.activeSelf || fishTankManager.gameObject.activeSelf || UserInfoController.Instance.gameObject.activeSelf || mapController.gameObject.activeSelf)
            {
                return;
            }
            if (!this.exitPopup.gameObject.activeSelf)
            {
                this.exitPopup.ShowExitPopup();
                return;
            }
            this.exitPopup.OnClickClose();
        }
    }

    /// <summary>
    /// Top-bar handler registered through TopHUDController; the int is cast to TOP_MENU_TYPE. Each
    /// currency button opens the shop on its own tab, MAIL opens the post screen, MENU toggles the
    /// serve menu, and OPTION does nothing here.
    /// </summary>
    public void OnClickTopButtonDelegate(int type)
    {
        switch ((TOP_MENU_TYPE)type)
        {
            case TOP_MENU_TYPE.FISHHOOK:
                showShop(ShopController.SHOP_LOAD_SCENE_TYPE_HOOK);
                break;
            case TOP_MENU_TYPE.COIN:
                showShop(ShopController.SHOP_LOAD_SCENE_TYPE_COIN);
                break;
            case TOP_MENU_TYPE.CASH:
                showShop(ShopController.SHOP_LOAD_SCENE_TYPE_CASH);
                break;
            case TOP_MENU_TYPE.EMERALD:
                showShop(ShopController.SHOP_LOAD_SCENE_TYPE_EMERALD);
                break;
            case TOP_MENU_TYPE.OPTION:
                break;
            case TOP_MENU_TYPE.MAIL:
                postController.ShowPost(new PostControllerNew.BackDelegate(BackDelegate));
                break;
            // Re-runs the token-path setup, so DelayInit and its server requests run a second
            // time.
            case TOP_MENU_TYPE.TEST:
                AssetDownLoad();
                UserInfo.Instance().SetOnItemFishMaxTutorial(new UserInfo.OnItemFishMaxTutorial(OnItemFishMaxTutorial));
                break;
            // A single BACK press closes every listed overlay that is currently active, not just
            // the top one. The fish book and fish-ball attack screens are hidden directly and
            // bring back the profile icon.
            case TOP_MENU_TYPE.BACK:
                if (helpPopupControllerNew != null && helpPopupControllerNew.gameObject.activeSelf)
                {
                    helpPopupControllerNew.Close();
                }
                if (noticeController.gameObject.activeSelf)
                {
                    noticeController.Close();
                }
                if (flashNoticeController.gameObject.activeSelf)
                {
                    flashNoticeController.Close();
                }
                if (attendanceController.gameObject.activeSelf)
                {
                    attendanceController.OnClickClose();
                }
                if (missionController.gameObject.activeSelf)
                {
                    missionController.OnClickClose();
                }
                if (postController.gameObject.activeSelf)
                {
                    postController.ScreenBack();
                }
                if (fishBookController.gameObject.activeSelf)
                {
                    fishBookController.gameObject.SetActive(false);
                    TopHUDController.Instance.ShowProfileIconButton();
                }
                if (fishBallAttackController.gameObject.activeSelf)
                {
                    fishBallAttackController.gameObject.SetActive(false);
                    TopHUDController.Instance.ShowProfileIconButton();
                }
                break;
            case TOP_MENU_TYPE.MENU:
                MenuToggle();
                break;
        }
    }

    /// <summary>
    /// The tab code is passed to the shop only through the shared Statics.loadSceneType field, the
    /// same field CheckLoadScene reads. The default 0 is used for the plain shop button.
    /// </summary>
    public void showShop(int loadSceneType = 0)
    {
        Statics.loadSceneType = loadSceneType;
        this.shopController.ShowShop(new ShopController.BackDelegate(BackDelegate));
    }

    /// <summary>
    /// Plays the open or close clip from its start according to the current flag, then flips the
    /// flag. The icon turns 180 degrees 0.3 s later, so each toggle leaves it reversed compared
    /// with before.
    /// </summary>
    public void MenuToggle()
    {
        if (this.isMenuToggle)
        {
            this.anim_menu.Play("Serve_menu_close", 0, 0f);
        }
        else
        {
            this.anim_menu.Play("Serve_menu_open", 0, 0f);
        }
        base.Invoke("MenuToogleAnimEnd", 0.3f);
        this.isMenuToggle = !this.isMenuToggle;
    }

    /// <summary>
    /// Name and spelling must match the string given to Invoke in MenuToggle.
    /// </summary>
    public void MenuToogleAnimEnd()
    {
        this.img_menu.transform.Rotate(new Vector3(0f, 0f, 180f));
    }

    /// <summary>
    /// Opens the produce popup nested inside the fish tank management popup directly, passing false
    /// and 0.
    /// </summary>
    public void OnClickDirectFarm()
    {
        this.fishTankManager.ui.fishTankManagementPopup.fishManagementProducePopup.Open(false, 0);
    }

    /// <summary>
    /// Lobby button dispatcher. It plays the click sound when a SoundManager exists, then casts
    /// type to LOBBY_MENU_TYPE. Screens that need server data go through a Request method. My room
    /// and aquarium go through a coroutine that shows the progress overlay first.
    /// </summary>
    public void OnClickLobbyButton(int type)
    {
        if (SoundManager.ins != null)
        {
            SoundManager.ins.PlaySound("FX_UI_BT_01");
        }
        switch ((LOBBY_MENU_TYPE)type)
        {
            case LOBBY_MENU_TYPE.MENU:
                this.MenuToggle();
                break;
            case LOBBY_MENU_TYPE.MISSON:
                this.RequestViewQuest(false);
                break;
            case LOBBY_MENU_TYPE.MY_TACKLE:
                // The coroutine is started by its string name, so renaming
                // PageMoveWithLoadingProgress would make this call fail at run time.
                base.StartCoroutine("PageMoveWithLoadingProgress", type);
                break;
            case LOBBY_MENU_TYPE.SHOP:
                // The lobby reference is set again before opening, which also covers calls that
                // happen before the shop has been wired.
                this.shopController.SetLobbyController(this.lobbyController);
                this.showShop(0);
                break;
            case LOBBY_MENU_TYPE.MANAGEMENT:
                this.requestGetAquariumInfo();
                break;
            case LOBBY_MENU_TYPE.AQUARIUM:
                base.StartCoroutine("PageMoveWithLoadingProgress", type);
                break;
            case LOBBY_MENU_TYPE.OS_GAME:
                this.GPGSLogin();
                break;
            case LOBBY_MENU_TYPE.FRIEND:
                this.RequestViewFriend();
                break;
            // Cached ranking data is reused when it exists and the saved UTC day-of-month string,
            // for example "5", equals today's. Otherwise RequestViewRanking fetches fresh data and
            // saves today's day again.
            case LOBBY_MENU_TYPE.RANK:
                {
                    bool flag = true;
                    if (Statics.GetServerData(SeceneInfo.SECENE_RANKING) != null &&  PlayerPrefs.HasKey(preferenceInfo.CHECK_RANKING_TIME) && PlayerPrefs.GetString(preferenceInfo.CHECK_RANKING_TIME).Equals(DateTime.UtcNow.Day.ToString()))
                    {
                        flag = false;
                    }
                    if (flag)
                    {
                        this.RequestViewRanking();
                    }
                    else
                    {
                        this.rankingController.ShowRanking();
                    }
                    break;
                }
            case LOBBY_MENU_TYPE.FISH_BOOK:
                this.RequestViewFishBookM();
                break;
            case LOBBY_MENU_TYPE.NOTI:
                this.noticeController.Open(this);
                break;
            // Opens the attendance board only when it is not already shown. It passes false where
            // CheckAttendancePopup passes true.
            case LOBBY_MENU_TYPE.ATTENDANCE:
                if (!this.attendanceController.gameObject.activeSelf)
                {
                    this.attendanceController.SetAttendanceInfo(UserInfo.Instance().attendanceDay, base.transform, false);
                }
                break;
            case LOBBY_MENU_TYPE.MAKE:
                this.makeController.SetLobbyController(this);
                this.makeController.ShowMakeItemPopup(SeceneInfo.SCREEN_LOBBY);
                break;
            // The help popup is loaded from an asset bundle on first use. Later presses reopen the
            // kept instance through helpPopupControllerNew.
            case LOBBY_MENU_TYPE.HELP:
                if (this.helpPopupControllerNew != null)
                {
                    this.helpPopupControllerNew.Open();
                }
                else
                {
                    this.LoadHelpPopup();
                }
                break;
            // Calls TestMethod, which swaps the current language between Korean and English.
            case LOBBY_MENU_TYPE.TUTORIAL:
                this.TestMethod();
                break;
            case LOBBY_MENU_TYPE.ACHIEVE:
                Social.ShowAchievementsUI();
                break;
        }
    }

    /// <summary>
    /// Shows the progress overlay and waits 0.1 s before building the screen. For the aquarium, the
    /// first visit loads the fishery bundle through LoadFishery, and its Fishery callback hides the
    /// lobby and shows the tank. Later visits show the tank at once.
    /// </summary>
    public IEnumerator PageMoveWithLoadingProgress(int type)
    {
        Statics.ShowProgress(base.transform);
        yield return new WaitForSeconds(0.1f);
        switch ((LOBBY_MENU_TYPE)type)
        {
            case LOBBY_MENU_TYPE.MY_TACKLE:
                this.myRoomController.ShowMyRoom(new MyRoomController.BackDelegate(BackDelegate), false);
                break;
            case LOBBY_MENU_TYPE.AQUARIUM:
                if (isMakeFisheryObject)
                {
                    lobbyUI.SetActive(false);
                    fishTankManager.Show();
                }
                else
                {
                    LoadFishery();
                }
                break;
        }
    }

    /// <summary>
    /// Below level 7 the button is locked, its click disabled and its colours greyed (80/255 for
    /// the image, 100/255 for the text). From level 7 up it fetches FBA info when the objects
    /// exist. Otherwise this press only builds them, and a later press fetches the info.
    /// </summary>
    public void OnClickFBAInfo()
    {
        if (UserInfo.Instance().level < 7)
        {
            go_fbaLock.SetActive(true);
            go_fbaHistory.SetActive(false);
            btn_fbaBtn.enabled = false;
            img_fbaBtn.color = new Color(0.3137255f, 0.3137255f, 0.3137255f);
            txt_fbaBtn.color = new Color(0.39215687f, 0.39215687f, 0.39215687f);
            return;
        }
        if (isMakeFBAObject)
        {
            RequestGetFbaInfo();
            return;
        }
        MakeFBAObject();
    }

    public void OnClickDaily()
    {
        RequestGetDailyStageInfoList();
    }

    public void OnClickFBAHistory()
    {
        RequestGetFBAHistory(false);
    }

    /// <summary>
    /// Text-only popup with one touch button. The lambda captures the local popup variable so its
    /// callback closes the exact instance that was created.
    /// </summary>
    public void ShowConfirmPopup(string content)
    {
        PopupTypeC popup = PopupTypeC.Create(transform);
        PopupTypeC.OnDialogSelect callback = (PopupTypeC.RESULT_TYPE resultType) =>
        {
            if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
            {
                popup.close();
            }
        };
        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, content, callback, string.Empty, false, string.Empty);
    }

    /// <summary>
    /// Entry point for a push ID delivered as a string; it takes the same path as a Firebase token.
    /// </summary>
    public void OnAndroidDelegate(string result)
    {
        RequestUpdatePushID(result);
    }

    /// <summary>
    /// Posts the push ID with device type "A". UserInfo.pushID is updated only on HTTP OK with
    /// status 0, so any failure keeps the old value. No progress overlay is shown for this request.
    /// </summary>
    public void RequestUpdatePushID(string pushID)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dictionary.Add(Param.PUSH_ID, pushID);
        dictionary.Add(Param.DEVICE_TYPE, "A");
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                if (num == 0)
                {
                    UserInfo.Instance().pushID = pushID;
                }
            }
        };
        httpManager.POST(NetworkData.URL_UPDATE_USER, dictionary);
    }

    /// <summary>
    /// Taps are ignored when the raycast from the pointer position hits any UI element. Otherwise
    /// the two tilt idle clips alternate, and the return-to-idle delay depends on the clip and the
    /// gender value. For example, a male character on the second clip waits 6.1 s. CancelInvoke
    /// with no name clears every pending Invoke on this component, not only an earlier
    /// CharacterStandIdle.
    /// </summary>
    public void OnClickCharacter(renrira.Character character)
    {
        if (character != null)
        {
            PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
            pointerEventData.position = Input.mousePosition;
            List<RaycastResult> list = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerEventData, list);
            if (list.Count > 0)
            {
                return;
            }
            float num = 0f;
            if (this.isCharacterAni)
            {
                character.anim.CrossFade("m_tilt_idle_01", 0.3f);
                if (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
                {
                    num = 5.13f;
                }
                else
                {
                    num = 3.6f;
                }
            }
            else
            {
                character.anim.CrossFade("m_tilt_idle_03", 0.3f);
                if (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
                {
                    num = 6.1f;
                }
                else
                {
                    num = 3.6f;
                }
            }
            this.isCharacterAni = !this.isCharacterAni;
            base.CancelInvoke();
            base.Invoke("CharacterStandIdle", num);
        }
    }

    private void GPGSLogin()
    {
    }

    /// <summary>
    /// FISHING_TOUR requests the map and TOURNAMENT requests league info. LIVE_MATCHING needs a
    /// named battle fish in slot 1. A null name and any exception while reading it show the same
    /// Korean message saying participation needs an equipped battle fish.
    /// </summary>
    public void OnClickGameModePopipButton(int type)
    {
        switch ((GAMEMODE_POPUP_MENU_TYPE)type)
        {
            case GAMEMODE_POPUP_MENU_TYPE.FISHING_TOUR:
                this.RequestViewMap();
                break;
            case GAMEMODE_POPUP_MENU_TYPE.LIVE_MATCHING:
                try
                {
                    if (UserInfo.Instance().getEquipBattleFish(1).GetFishName() != null)
                    {
                        this.RequestBattleReward();
                    }
                    else
                    {
                        this.ShowConfirmPopup("착용 중인 배틀 피쉬가 없으면 참가 할 수 없습니다.");
                    }
                }
                catch (Exception)
                {
                    this.ShowConfirmPopup("착용 중인 배틀 피쉬가 없으면 참가 할 수 없습니다.");
                }
                break;
            case GAMEMODE_POPUP_MENU_TYPE.TOURNAMENT:
                this.RequestViewTournamentM();
                break;
        }
    }

    public void StopProgress()
    {
        Statics.StopProgress();
    }

    /// <summary>
    /// Sets the item and fish upgrade badges from UserInfo's inventory checks.
    /// ManagementCloseDelegate and DelayInit also write the fish badge, from IsManagementNew
    /// instead.
    /// </summary>
    private void checkNewIcon()
    {
        if (UserInfo.Instance().isUpgradeInventoryItem())
        {
            this.go_itemUpgradeNew.SetActive(true);
        }
        else
        {
            this.go_itemUpgradeNew.SetActive(false);
        }
        if (UserInfo.Instance().isUpgradeInventoryFish())
        {
            this.go_fishUpgradeNew.SetActive(true);
            return;
        }
        this.go_fishUpgradeNew.SetActive(false);
    }

    /// <summary>
    /// Reads mail and fish-ball attack history counts from the server. A history count above 0
    /// turns on both defence effects, and the mail count goes to the top bar's mail badge. The
    /// counts go through int.Parse, which throws on non-numeric text, unlike the TryParse used for
    /// the status.
    /// </summary>
    public void CheckPost()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                if (num == 0)
                {
                    int num3 = int.Parse(jsonData[Param.CHECK_POST].ToString());
                    if (int.Parse(jsonData[Param.CHECK_HISTORY].ToString()) > 0)
                    {
                        this.FBADef(true);
                    }
                    else
                    {
                        this.FBADef(false);
                    }
                    TopHUDController.Instance.SetNewMail(num3);
                }
            }
        };
        httpManager.POST(NetworkData.URL_CHECK_POST, dictionary);
    }

    /// <summary>
    /// The Request view methods share this shape: show progress, send the token, stop progress on
    /// network error or timeout, parse the status, and on status 0 store the reply in Statics under
    /// the screen's key before opening the screen. In the map step of the tutorial, opening the map
    /// also advances the tutorial.
    /// </summary>
    private void RequestViewMap()
    {
        Statics.ShowProgress(base.transform);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode != NetworkData.RESULT_OK)
            {
                if (resultCode == NetworkData.RESULT_ERROR)
                {
                    Statics.StopProgress();
                    return;
                }
                if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    Statics.StopProgress();
                    return;
                }
                Statics.StopProgress();
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                switch (num)
                {
                    case -1:
                        Statics.StopProgress();
                        break;
                    case 0:
                        Statics.StopProgress();
                        Statics.SetServerDataOnly(SeceneInfo.SECENE_MAP_SELECT, jsonData);
                        mapController.ShowMap();
                        TopHUDController.Instance.ShowBackButton();
                        if (Statics.IsTutorial() && tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.MAP)
                        {
                            tutorialManager.SetMapTutorialNextStep();
                        }
                        break;
                    default:
                        break;
                }
            }
        };
        httpManager.GET(NetworkData.URL_VIEW_MAP_M, dictionary, 0);
    }

    /// <summary>
    /// GETs league info and opens the tournament screen on status 0. Unlike most requests, it stops
    /// progress after the screen is shown. The rank tier read for the log needs UserInfo's FBA info
    /// to be set.
    /// </summary>
    public void RequestViewTournamentM()
    {
        UnityEngine.Debug.Log("RequestViewTournamentM - " + UserInfo.Instance().GetFBAInfo().rankTier);
        Statics.ShowProgress(base.transform);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode != NetworkData.RESULT_OK)
            {
                if (resultCode == NetworkData.RESULT_ERROR)
                {
                    Statics.StopProgress();
                    return;
                }
                if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    Statics.StopProgress();
                    return;
                }
                Statics.StopProgress();
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                switch (num)
                {
                    case -1:
                        Statics.StopProgress();
                        break;
                    case 0:
                        Statics.SetServerDataOnly(SeceneInfo.SECENE_TOURNAMENT, jsonData);
                        UnityEngine.Debug.Log("2 RequestViewTournamentM - " + UserInfo.Instance().GetFBAInfo().rankTier);
                        tournamentController.ShowTournament();
                        Statics.StopProgress();
                        break;
                    default:
                        break;
                }
            }
        };
        httpManager.GET(NetworkData.URL_GET_LEAGUE_INFO_M, dictionary, 0);
    }

    /// <summary>
    /// POST variant with STATE sent as the string "1". Its reply is stored under the same
    /// tournament key as RequestViewTournamentM.
    /// </summary>
    public void RequestViewTournament()
    {
        Statics.ShowProgress(base.transform);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dictionary.Add(Param.STATE, 1 + string.Empty);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode != NetworkData.RESULT_OK)
            {
                if (resultCode == NetworkData.RESULT_ERROR)
                {
                    Statics.StopProgress();
                    return;
                }
                if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    Statics.StopProgress();
                    return;
                }
                Statics.StopProgress();
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                switch (num)
                {
                    case -1:
                        Statics.StopProgress();
                        break;
                    case 0:
                        Statics.SetServerDataOnly(SeceneInfo.SECENE_TOURNAMENT, jsonData);
                        tournamentController.ShowTournament();
                        Statics.StopProgress();
                        break;
                    default:
                        break;
                }
            }
        };
        httpManager.POST(NetworkData.URL_VIEW_TOURNAMENT, dictionary);
    }

    /// <summary>
    /// On success it saves today's UTC day-of-month in preferences, which lets the RANK button
    /// reuse the cached data for the rest of that day.
    /// </summary>
    private void RequestViewRanking()
    {
        Statics.ShowProgress(base.transform);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode != NetworkData.RESULT_OK)
            {
                if (resultCode == NetworkData.RESULT_ERROR)
                {
                    Statics.StopProgress();
                    return;
                }
                if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    Statics.StopProgress();
                }
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                switch (num)
                {
                    case -1:
                        Statics.StopProgress();
                        break;
                    case 0:
                        PlayerPrefs.SetString(preferenceInfo.CHECK_RANKING_TIME, DateTime.UtcNow.Day.ToString());
                        Statics.SetServerData(SeceneInfo.SECENE_RANKING, jsonData, false);
                        rankingController.ShowRanking();
                        Statics.StopProgress();
                        break;
                    default:
                        break;
                }
            }
        };
        httpManager.POST(NetworkData.URL_VIEW_RANKING, dictionary);
    }

    /// <summary>
    /// With isNewCheck true the request is a silent badge refresh: only CheckMissionNew runs and
    /// the mission screen does not open. Status 103 only stops the progress overlay.
    /// </summary>
    private void RequestViewQuest(bool isNewCheck = false)
    {
        Statics.ShowProgress(base.transform);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode != NetworkData.RESULT_OK)
            {
                if (resultCode == NetworkData.RESULT_ERROR)
                {
                    Statics.StopProgress();
                    return;
                }
                if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    Statics.StopProgress();
                }
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                switch (num)
                {
                    case -1:
                        Statics.StopProgress();
                        break;
                    case 0:
                        if (isNewCheck)
                        {
                            CheckMissionNew(jsonData);
                        }
                        else
                        {
                            TopHUDController.Instance.ShowBackButton();
                            Statics.SetServerData(SeceneInfo.SECENE_MISSION, jsonData, false);
                            missionController.ShowMission();
                            Statics.StopProgress();
                        }
                        break;
                    case 103:
                        Statics.StopProgress();
                        break;
                    default:
                        break;
                }
            }
        };
        httpManager.GET(NetworkData.URL_VIEW_QUEST_M, dictionary, 0);
    }

    /// <summary>
    /// On status 0 it caches the friend data and opens the friend screen, then stops progress.
    /// </summary>
    private void RequestViewFriend()
    {
        Statics.ShowProgress(base.transform);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode != NetworkData.RESULT_OK)
            {
                if (resultCode == NetworkData.RESULT_ERROR)
                {
                    Statics.StopProgress();
                    return;
                }
                if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    Statics.StopProgress();
                }
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                switch (num)
                {
                    case -1:
                        Statics.StopProgress();
                        break;
                    case 0:
                        Statics.SetServerData(SeceneInfo.SECENE_FRIEND, jsonData, false);
                        friendController.ShowFriend();
                        Statics.StopProgress();
                        break;
                    default:
                        break;
                }
            }
        };
        httpManager.POST(NetworkData.URL_VIEW_FRIEND, dictionary);
    }

    /// <summary>
    /// On success the fish book opens with FishBookBackDelegate and progress is not stopped here.
    /// Any status other than -1 and 0 also stops progress.
    /// </summary>
    private void RequestViewFishBookM()
    {
        Statics.ShowProgress(base.transform);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode != NetworkData.RESULT_OK)
            {
                if (resultCode == NetworkData.RESULT_ERROR)
                {
                    Statics.StopProgress();
                    return;
                }
                if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                    Statics.StopProgress();
                }
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                switch (num)
                {
                    case -1:
                        Statics.StopProgress();
                        break;
                    case 0:
                        Statics.SetServerDataOnly(SeceneInfo.SECENE_FISH_BOOK, jsonData);
                        fishBookController.ShowFishBook(new FishBookControllerNew.BackDelegate(FishBookBackDelegate), string.Empty);
                        break;
                    default:
                        Statics.StopProgress();
                        break;
                }
            }
        };
        httpManager.GET(NetworkData.URL_VIEW_FISH_BOOK_M, dictionary, 0);
    }

    /// <summary>
    /// When the server marks attendance as due and no tutorial is running, it shows the attendance
    /// board with a back button. When attendance is not due, a pending LOGIN_JOIN flag is cleared
    /// and starts the flash-notice chain, then mail is checked and the attendance view hidden. When
    /// attendance is due during a tutorial, nothing happens.
    /// </summary>
    public void CheckAttendancePopup()
    {
        if (UserInfo.Instance().isAttendanceYN)
        {
            if (!Statics.IsTutorial())
            {
                TopHUDController.Instance.ShowBackButton();
                this.attendanceController.SetAttendanceInfo(UserInfo.Instance().attendanceDay, base.transform, true);
                return;
            }
        }
        else
        {
            if (PlayerPrefs.GetInt(preferenceInfo.LOGIN_JOIN, 0) == 1)
            {
                PlayerPrefs.SetInt(preferenceInfo.LOGIN_JOIN, 0);
                CheckFlashNotice();
            }
            CheckPost();
            TopHUDController.Instance.ShowProfileIconButton();
            this.attendanceController.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Second link of the login popup chain. It is skipped in tutorials, opens flash notices when
    /// any are queued, and otherwise moves on to the contents-open notice.
    /// </summary>
    public void CheckFlashNotice()
    {
        if (Statics.IsTutorial())
        {
            return;
        }
        Debug.Log("CheckFlashNotice count : " + UserInfo.Instance().flashNoticeList.Count);
        if (UserInfo.Instance().flashNoticeList.Count > 0)
        {
            this.flashNoticeController.Open(this);
            return;
        }
        CheckContentsOpenPopup();
    }

    /// <summary>
    /// Each feature-unlock notice is shown once, tracked by its own preference flag, at levels 7,
    /// 17 and 27 and above. When several unlock in one call, every flag is set but only the last
    /// matching text is shown. For example, level 30 with no flags set marks all three and shows
    /// the boss text.
    /// </summary>
    public void CheckContentsOpenPopup()
    {
        bool flag = false;
        string strPopupText = string.Empty;
        if (UserInfo.Instance().level > 6 && PlayerPrefs.GetInt(preferenceInfo.CONTENTS_OPEN_FBA, 0) == 0)
        {
            PlayerPrefs.SetInt(preferenceInfo.CONTENTS_OPEN_FBA, 1);
            flag = true;
            strPopupText = Localization.Instance.Get("common_fba_open");
        }
        if (UserInfo.Instance().level > 16 && PlayerPrefs.GetInt(preferenceInfo.CONTENTS_OPEN_X3_MODE, 0) == 0)
        {
            PlayerPrefs.SetInt(preferenceInfo.CONTENTS_OPEN_X3_MODE, 1);
            flag = true;
            strPopupText = Localization.Instance.Get("common_x3_mode_open");
        }
        if (UserInfo.Instance().level > 26 && PlayerPrefs.GetInt(preferenceInfo.CONTENTS_OPEN_BOSS, 0) == 0)
        {
            PlayerPrefs.SetInt(preferenceInfo.CONTENTS_OPEN_BOSS, 1);
            flag = true;
            strPopupText = Localization.Instance.Get("common_boss_open");
        }
        if (flag)
        {
            PopupTypeC popup = PopupTypeC.Create(transform);
            PopupTypeC.OnDialogSelect callback = (PopupTypeC.RESULT_TYPE resultType) =>
            {
                if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
                {
                    popup.close();
                }
            };
            popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, strPopupText, callback, string.Empty, false, string.Empty);
        }
    }

    /// <summary>
    /// When the lobby UI is shown again, the lobby reclaims the top-bar handler so top-bar presses
    /// reach OnClickTopButtonDelegate.
    /// </summary>
    public void LobbyUISetActive(bool active)
    {
        this.lobbyUI.SetActive(active);
        if (active)
        {
            TopHUDController.Instance.SetButtonDelegate(new TopHUDController.OnClickTopButtonDelegate(OnClickTopButtonDelegate), SeceneInfo.SCREEN_LOBBY, false);
        }
    }

    /// <summary>
    /// Same as LobbyUISetActive, but toggles only the UI and user objects through
    /// LobbyUI.SetShopActive.
    /// </summary>
    public void LobbyShopUISetActive(bool active)
    {
        this.lobbyUI.SetShopActive(active);
        if (active)
        {
            TopHUDController.Instance.SetButtonDelegate(new TopHUDController.OnClickTopButtonDelegate(OnClickTopButtonDelegate), SeceneInfo.SCREEN_LOBBY, false);
        }
    }

    public void ChangeCostume(Item item)
    {
    }

    /// <summary>
    /// Return point for sub-screens opened with this delegate. It reclaims the top bar and rebuilds
    /// the character when its name differs from UserInfo's prefab name. It then restarts the tilt
    /// loop, schedules stand idle after 6.06 s for the male value, and refreshes the upgrade
    /// badges.
    /// </summary>
    public void BackDelegate()
    {
        TopHUDController.Instance.SetButtonDelegate(new TopHUDController.OnClickTopButtonDelegate(OnClickTopButtonDelegate), SeceneInfo.SCREEN_LOBBY, false);
        if (!UserInfo.Instance().GetCharPrefabName().Equals(this.character.name))
        {
            UnityEngine.Object.Destroy(this.character.gameObject);
            this.MakeCharacter();
        }
        this.character.anim.Play("m_tilt_loop");
        if (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
        {
            base.Invoke("CharacterStandIdle", 6.06f);
        }
        this.checkNewIcon();
    }

    /// <summary>
    /// The fish book return only reclaims the top bar; unlike BackDelegate, it leaves the character
    /// and badges untouched.
    /// </summary>
    public void FishBookBackDelegate()
    {
        TopHUDController.Instance.SetButtonDelegate(new TopHUDController.OnClickTopButtonDelegate(OnClickTopButtonDelegate), SeceneInfo.SCREEN_LOBBY, false);
    }

    /// <summary>
    /// Male characters settle into a standing loop, others into the tilt loop, each with a 0.05 s
    /// crossfade.
    /// </summary>
    public void CharacterStandIdle()
    {
        if (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
        {
            this.character.anim.CrossFade("m_stand_loop", 0.05f);
            return;
        }
        this.character.anim.CrossFade("m_tilt_loop", 0.05f);
    }

    /// <summary>
    /// Switches between my room (0), the shop on its hook tab (1) and the plain shop (2). It first
    /// moves the previous screen back, then opens the new one. For example, before 0 and current 2
    /// runs myRoomController.moveBack, then showShop with tab 0. Values outside 0 to 2 skip that
    /// step.
    /// </summary>
    public void ShopMyRoomButtonDelegate(int before, int current)
    {
        UnityEngine.Debug.Log("Lobby - " + before + ", " + current);
        switch (before)
        {
            case 0:
                myRoomController.moveBack();
                break;
            case 1:
            case 2:
                shopController.moveBack();
                break;
        }

        switch (current)
        {
            case 0:
                myRoomController.ShowMyRoom(new MyRoomController.BackDelegate(BackDelegate), false);
                break;
            case 1:
                shopController.SetLobbyController(lobbyController);
                showShop(ShopController.SHOP_LOAD_SCENE_TYPE_HOOK);
                break;
            case 2:
                shopController.SetLobbyController(lobbyController);
                showShop();
                break;
        }
    }

    public void LobbyTopbarUpdate()
    {
        TopHUDController.Instance.UpdateTopbarInfo();
    }

    /// <summary>
    /// Creation callback registered in MakeCharacter. It starts the tilt loop, and only the male
    /// value later moves to the standing idle.
    /// </summary>
    public void OnCreateCharacter(renrira.Character character)
    {
        character.anim.Play("m_tilt_loop");
        if (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
        {
            base.Invoke("CharacterStandIdle", 6.06f);
        }
    }

    /// <summary>
    /// On status 0 it stores the battle info and loads the battle-fish scene. Status 108 shows a
    /// confirm popup. On HTTP OK, progress is stopped for every status.
    /// </summary>
    public void RequestBattleReward()
    {
        Statics.ShowProgress(base.transform);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                Debug.Log("URL_VIEW_BATTLE_INFO status : " + num);
                if (num == 0)
                {
                    Statics.SetServerData(SeceneInfo.SECENE_BATTLE_FISH, jsonData, false);
                    Statics.LoadScene(SeceneInfo.SECENE_BATTLE_FISH, base.transform);
                }
                else if (num == 108)
                {
                    string content = string.Empty;
                    this.ShowConfirmPopup(content);
                }
                Statics.StopProgress();
            }
        };
        httpManager.POST(NetworkData.URL_VIEW_BATTLE_INFO, dictionary);
    }

    /// <summary>
    /// First of two chained GETs. On success its JSON is passed on to RequestGetFbaAchieveList,
    /// which keeps the overlay up until the second reply arrives.
    /// </summary>
    public void RequestGetFbaInfo()
    {
        Statics.ShowProgress(base.transform);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                Debug.Log("URL_GET_FBA_INFO status : " + num);
                if (num == 0)
                {
                    this.RequestGetFbaAchieveList(jsonData);
                }
                else
                {
                    Statics.StopProgress();
                }
            }
            else
            {
                Statics.StopProgress();
            }
        };
        httpManager.GET(NetworkData.URL_GET_FBA_INFO_M, dictionary, 0);
    }

    /// <summary>
    /// Opens the fish-ball attack screen with both the info payload from RequestGetFbaInfo and this
    /// achievement list, using BackDelegate to return. Progress stops whatever the status.
    /// </summary>
    public void RequestGetFbaAchieveList(JsonData fabInfoData)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                Debug.Log("URL_GET_FBA_INFO status : " + num);
                if (num == 0)
                {
                    TopHUDController.Instance.ShowBackButton();
                    this.fishBallAttackController.ShowFishBallAttack(new FishBallAttackController.BackDelegate(BackDelegate), fabInfoData, jsonData, false);
                }
                Statics.StopProgress();
            }
        };
        httpManager.GET(NetworkData.URL_GET_FBA_ACHIEVELIST_M, dictionary, 0);
    }

    /// <summary>
    /// On status 0 it only shows the back button; this method neither stores nor displays the
    /// reply.
    /// </summary>
    public void RequestGetDailyStageInfoList()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                Debug.Log("URL_GET_FBA_INFO status : " + num);
                if (num == 0)
                {
                    TopHUDController.Instance.ShowBackButton();
                }
                Statics.StopProgress();
            }
        };
        httpManager.GET(NetworkData.URL_GET_DAILYSTAGEINFO_M, dictionary, 0);
    }

    /// <summary>
    /// Replaces UserInfo's FBA info with the reply's FBA_INFO object. DelayInit calls it for level
    /// 0 or level 7 and above, and RequestViewTournamentM later logs the rank tier from that info.
    /// </summary>
    public void RequestGetFBASimpleInfo()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                if (num == 0)
                {
                    FBAInfo fBAInfo = new FBAInfo(jsonData[Param.FBA_INFO]);
                    UserInfo.Instance().SetFBAInfo(fBAInfo);
                }
                Statics.StopProgress();
            }
        };
        httpManager.GET(NetworkData.URL_GET_FBA_SIMPLEINFO_M, dictionary, 0);
    }

    /// <summary>
    /// Requests history with SELECT_TYPE "1". isRevenge is captured by the callback and passed to
    /// the log popup; CheckLoadScene sets it to true.
    /// </summary>
    public void RequestGetFBAHistory(bool isRevenge = false)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dictionary.Add(Param.SELECT_TYPE, 1 + string.Empty);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                Debug.Log("URL_GET_FBA_INFO status : " + num);
                if (num == 0)
                {
                    this.fBALogPopup.ShowFBALogPopup(jsonData, isRevenge);
                }
                Statics.StopProgress();
            }
        };
        httpManager.GET(NetworkData.URL_GET_FBA_HISTORYLIST, dictionary, 0);
    }

    /// <summary>
    /// Queues each board entry with a nonzero type and a sequence above the last-viewed one in
    /// NotiManager. For example, with a stored 12, entries 13 and up are queued. The stored
    /// sequence is not updated here.
    /// </summary>
    public void RequestGetDisplayBoardList(bool isMissionNewCheck = false)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                Debug.Log("URL_GET_DISPLAY_BOARD_LIST status : " + num);
                if (num == 0)
                {
                    int @int = PlayerPrefs.GetInt(preferenceInfo.LAST_VIEW_DISPLAY_NOTICE_SEQ, 0);
                    JsonData jsonData2 = jsonData[Param.BOARD_LIST];
                    for (int i = 0; i < jsonData2.Count; i++)
                    {
                        DisplayNoticeInfo displayNoticeInfo = new DisplayNoticeInfo(jsonData2[i]);
                        if (displayNoticeInfo.noticeType != 0 && displayNoticeInfo.noticeSeq > @int)
                        {
                            NotiManager.Instance.OnReceiveNotiMessage(displayNoticeInfo);
                        }
                    }
                    NotiManager.Instance.SetDelegate(this, this.textBoard);
                    if (isMissionNewCheck)
                    {
                        // The quest request shows its own overlay, but the StopProgress right
                        // after this call hides it before the quest reply arrives.
                        this.RequestViewQuest(true);
                    }
                }
                Statics.StopProgress();
            }
        };
        httpManager.GET(NetworkData.URL_GET_DISPLAY_BOARD_LIST, dictionary, 0);
    }

    /// <summary>
    /// Any language other than Korean, not only English, switches to Korean.
    /// </summary>
    private void TestMethod()
    {
        if (Localization.Instance.currentLanguage.Equals("Korean"))
        {
            Localization.Instance.currentLanguage = "English";
            return;
        }
        Localization.Instance.currentLanguage = "Korean";
    }

    /// <summary>
    /// Showing the visit background hides the lobby UI and background. Hiding it restores them and
    /// puts the character back at a fixed pose for its gender value.
    /// </summary>
    public void ShowAttendanceRankingVisit(bool isShow)
    {
        this.lobbyUI.ugui.SetActive(!isShow);
        this.lobbyUI.lobbyBg.SetActive(!isShow);
        this.attendanceRankingVisitBg.SetActive(isShow);
        if (!isShow)
        {
            if (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
            {
                this.character.transform.localPosition = new Vector3(7.373f, 8.33f, -11.732f);
                this.character.transform.localEulerAngles = new Vector3(0f, 84.74f, 0f);
                return;
            }
            this.character.transform.localPosition = new Vector3(7.031f, 8.262f, -11.786f);
            this.character.transform.localEulerAngles = new Vector3(0f, 78.12f, 0f);
        }
    }

    /// <summary>
    /// Lets a sub-screen hand the top-bar buttons back to the lobby.
    /// </summary>
    public void TopBarBackDelegate()
    {
        TopHUDController.Instance.SetButtonDelegate(new TopHUDController.OnClickTopButtonDelegate(OnClickTopButtonDelegate), SeceneInfo.SCREEN_LOBBY, false);
    }

    /// <summary>
    /// Clears NotiManager's tips and fetches the board list again so that tips are rebuilt from the
    /// new reply, without the mission check.
    /// </summary>
    public void ChangeLanguage()
    {
        NotiManager.Instance.InitTip();
        RequestGetDisplayBoardList(false);
    }

    /// <summary>
    /// Tweens rectLight's Y over 2 s, first to 7, then alternating between -12 and 2. Each tween
    /// ends in ENDLIGHT, which waits 10 s before the next move, so one call from DelayInit keeps
    /// the loop running.
    /// </summary>
    private void MoveLight()
    {
        switch (this.lightType)
        {
            case 0:
                LeanTween.moveY(this.rectLight.gameObject, 7f, 2f).setOnComplete(new Action(this.ENDLIGHT));
                this.lightType = 1;
                return;
            case 1:
                LeanTween.moveY(this.rectLight.gameObject, -12f, 2f).setOnComplete(new Action(this.ENDLIGHT));
                this.lightType = 2;
                return;
            case 2:
                LeanTween.moveY(this.rectLight.gameObject, 2f, 2f).setOnComplete(new Action(this.ENDLIGHT));
                this.lightType = 1;
                return;
            default:
                return;
        }
    }

    public void ENDLIGHT()
    {
        base.Invoke("MoveLight", 10f);
    }

    /// <summary>
    /// Each effect object is optional; a null one is skipped.
    /// </summary>
    private void FBADef(bool isDef)
    {
        if (this.fBADefEf1 != null)
        {
            this.fBADefEf1.SetActive(isDef);
        }
        if (this.fBADefEf2 != null)
        {
            this.fBADefEf2.SetActive(isDef);
        }
    }

    /// <summary>
    /// Main lobby setup, run once via Invoke on the token path. The order matters: FBA lock state,
    /// then the character, then the controller lookups that every handler uses. After that it wires
    /// each sub-controller back to this lobby, loads the inventory, starts the attendance chain and
    /// badges, and finally the drag threshold, light loop, tutorial and board.
    /// </summary>
    private void DelayInit()
    {
        // Levels 1 to 6 lock the FBA button. Level 0 or 7 and above fetches FBA info when a token
        // exists.
        if (UserInfo.Instance().level > 0 && UserInfo.Instance().level < 7)
        {
            this.go_fbaLock.SetActive(true);
            this.go_fbaHistory.SetActive(false);
            this.btn_fbaBtn.enabled = false;
            this.img_fbaBtn.color = new Color(0.3137255f, 0.3137255f, 0.3137255f);
            this.txt_fbaBtn.color = new Color(0.39215687f, 0.39215687f, 0.39215687f);
        }
        else if (UserInfo.Instance().accessToken != null)
        {
            RequestGetFBASimpleInfo();
        }
        if (UserInfo.Instance().accessToken != null)
        {
            this.MakeCharacter();
        }
        this.lobbyController = (LobbyController)base.gameObject.GetComponent(typeof(LobbyController));
        TopHUDController.Instance.SetButtonDelegate(new TopHUDController.OnClickTopButtonDelegate(OnClickTopButtonDelegate), SeceneInfo.SCREEN_LOBBY, false);
        this.shopController = (ShopController)this.shop.GetComponent(typeof(ShopController));
        this.myRoomController = (MyRoomController)this.myRoom.GetComponent(typeof(MyRoomController));
        this.rankingController = (RankingControllerNew)this.ranking.GetComponent(typeof(RankingControllerNew));
        this.friendController = (FriendController)this.friend.GetComponent(typeof(FriendController));
        this.missionController = (MissionControllerNew)this.mission.GetComponent(typeof(MissionControllerNew));
        this.postController = (PostControllerNew)this.post.GetComponent(typeof(PostControllerNew));
        this.makeController = (ItemMakeController)this.make.GetComponent(typeof(ItemMakeController));
        this.shopController.SetLobbyController(this.lobbyController);
        this.myRoomController.SetLobbyController(this.lobbyController);
        this.rankingController.SetLobbyController(this.lobbyController);
        this.friendController.SetLobbyController(this.lobbyController);
        this.missionController.SetLobbyController(this.lobbyController);
        this.postController.SetLobbyController(lobbyController);
        this.tournamentController.SetLobbyController(this.lobbyController);
        this.fBALogPopup.SetLobbyController(this);
        this.fBALogPopup.enemyFisheryInfoManager.SetLobbyController(this.lobbyController);
        this.mapController.SetLobbyController(lobbyController);
        this.fishBookController.SetLobbyController(lobbyController);
        this.fishBallAttackController.SetLobbyController(this);
        this.fishTankManager.SetLobbyController(this);
        this.fishTankManager.ui.fishTankManagementPopup.fishManagementProducePopup.SetGetEmeraldDelegate(new FishManagementProducePopup.GetEmeraldDelegate(this.GetEmeraldDelegate));
        this.fishTankManager.ui.fishTankManagementPopup.SetCloseDelegate(new FishTankManagementPopup.CloseDelegate(this.ManagementCloseDelegate));
        TopHUDController.Instance.SetLobbyController(this);
        TopHUDController.Instance.ShowProfileIconButton();

        if (UserInfo.Instance().accessToken != null)
        {
            // An empty item table is filled and the inventory requested from the server. Otherwise
            // the cached inventory is applied at once.
            if (ItemDatabase.Instance.GetPlayerItemInfoDictionary().Count == 0)
            {
                ItemDatabase.Instance.ItemDataSet();
                requestViewInven();
            }
            else
            {
                OnCompleteRequestGetInven(1);
            }
            attendanceController.SetLobbyController(this);
            CheckAttendancePopup();
            // The x3 mode flag is cleared each time the lobby is set up.
            UserInfo.Instance().isx3Mode = false;
        }

        // The emerald reward marker can only appear from level 8; level 7 and below always hide
        // it.
        if (UserInfo.Instance().level > 7)
        {
            this.go_getEmerald.SetActive(UserInfo.Instance().IsEmeraldReward);
        }
        else
        {
            this.go_getEmerald.SetActive(false);
        }
        this.go_fishUpgradeNew.SetActive(UserInfo.Instance().IsManagementNew());
        checkFoxyPackageUI();
        this.SetDragThreshold();
        this.MoveLight();
        this.CheckTutorial();
        this.RequestGetDisplayBoardList(true);
    }

    /// <summary>
    /// Maps the tutorial step to a tutorial type. A pending LAST_TUTORIAL flag takes precedence and
    /// is cleared. Steps 1, 5, 6, 7 and 9 each start their type. Any other step, such as 3, ends
    /// tutorial mode and hides the manager. tutorialManager exists here because
    /// ABFromMakeGameObject ran after tutorial mode was set.
    /// </summary>
    public void CheckTutorial()
    {
        if (Statics.IsTutorial())
        {
            tutorialManager.gameObject.SetActive(true);
            tutorialManager.SetLobbyController(this);
            int @int = PlayerPrefs.GetInt(preferenceInfo.LAST_TUTORIAL, 0);
            if (@int == 1)
            {
                PlayerPrefs.SetInt(preferenceInfo.LAST_TUTORIAL, 0);
                tutorialManager.SetTutorialType(TutorialManager.TUTORIAL_TYPE.END_TUTORIAL);
                tutorialManager.Init();
                tutorialManager.SetEndTutorialNextStep();
                return;
            }
            if (UserInfo.Instance().tutorialStep == 1)
            {
                tutorialManager.SetTutorialType(TutorialManager.TUTORIAL_TYPE.MAP);
                tutorialManager.Init();
                tutorialManager.SetMapTutorialNextStep();
                return;
            }
            if (UserInfo.Instance().tutorialStep == 5)
            {
                tutorialManager.SetTutorialType(TutorialManager.TUTORIAL_TYPE.POST);
                tutorialManager.Init();
                tutorialManager.SetPostTutorialNextStep();
                return;
            }
            if (UserInfo.Instance().tutorialStep == 6)
            {
                tutorialManager.SetTutorialType(TutorialManager.TUTORIAL_TYPE.ITEM);
                tutorialManager.Init();
                tutorialManager.SetItemTutorialNextStep();
                return;
            }
            if (UserInfo.Instance().tutorialStep == 7)
            {
                tutorialManager.SetTutorialType(TutorialManager.TUTORIAL_TYPE.FISH);
                tutorialManager.Init();
                tutorialManager.SetFishTutorialNextStep();
                return;
            }
            if (UserInfo.Instance().tutorialStep == 9)
            {
                tutorialManager.SetTutorialType(TutorialManager.TUTORIAL_TYPE.FBA);
                tutorialManager.Init();
                tutorialManager.SetFBATutorialNextStep();
                return;
            }
            Statics.SetTutorialMode(false);
            tutorialManager.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The revenge request wins: it is cleared and the FBA history opens in revenge mode, returning
    /// before loadSceneType is reset. The fish tank code matches but does nothing here. Codes
    /// without a branch fall through and are cleared to 0.
    /// </summary>
    private void CheckLoadScene()
    {
        if (Statics.isRevenge)
        {
            Statics.isRevenge = false;
            this.RequestGetFBAHistory(true);
            return;
        }
        if (Statics.loadSceneType == LOBBY_LOAD_SCENE_TYPE_MYROOM)
        {
            this.myRoomController.ShowMyRoom(new MyRoomController.BackDelegate(this.BackDelegate), true);
        }
        else if (Statics.loadSceneType != LOBBY_LOAD_SCENE_TYPE_FISH_TANK)
        {
            if (Statics.loadSceneType == LOBBY_LOAD_SCENE_TYPE_TOURNEMENT)
            {
                this.tournamentController.SetLobbyController(this);
                this.RequestViewTournamentM();
            }
            else if (Statics.loadSceneType == LOBBY_LOAD_SCENE_TYPE_RANKING)
            {
                this.rankingController.ShowRanking();
            }
            else if (Statics.loadSceneType == LOBBY_LOAD_SCENE_TYPE_FRIEND)
            {
                this.RequestViewFriend();
            }
            else if (Statics.loadSceneType == LOBBY_LOAD_SCENE_TYPE_FBA)
            {
                this.RequestGetFbaInfo();
            }
            else if (Statics.loadSceneType == LOBBY_LOAD_SCENE_TYPE_SHOP)
            {
                this.shopController.ShowShop(new ShopController.BackDelegate(this.BackDelegate));
            }
            else if (Statics.loadSceneType == LOBBY_LOAD_SCENE_TYPE_MAP)
            {
                this.mapController.ShowMap();
                TopHUDController.Instance.ShowBackButton();
            }
        }
        Statics.loadSceneType = 0;
    }

    /// <summary>
    /// The overlay is attached to the lobby's parent. On status 0 it stores a new AquariumInfo,
    /// hides the lobby UI and opens the management popup. StopProgress runs on every outcome.
    /// </summary>
    public void requestGetAquariumInfo()
    {
        Statics.ShowProgress(base.transform.parent);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                if (num == 0)
                {
                    Statics.StopProgress();
                    UserInfo.Instance().setAquariumInfo(new AquariumInfo(jsonData, true));
                    this.lobbyUI.SetActive(false);
                    this.fishTankManager.ShowManageMentPopup();
                }
            }
            Statics.StopProgress();
        };
        httpManager.GET(NetworkData.URL_GET_AQUARIUMINFO, dictionary, 0);
    }

    /// <summary>
    /// Feeds each NEW_INFO entry to UserInfo.CheckNewMark, then refreshes the badges. If the key is
    /// missing, the badges refresh from the existing flags.
    /// </summary>
    public void RequestGetCheckNewMark()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest httpManager = new ServerRequest(this, base.transform);
        httpManager.OnDone = delegate(WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int num = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out num);
                if (num == 0)
                {
                    if (jsonData.Keys.Contains(Param.NEW_INFO))
                    {
                        JsonData jsonData2 = jsonData[Param.NEW_INFO];
                        for (int i = 0; i < jsonData2.Count; i++)
                        {
                            UserInfo.Instance().CheckNewMark(jsonData2[i]);
                        }
                    }
                    UpdateNewIcon();
                }
            }
        };
        httpManager.GET(NetworkData.URL_GET_NEW_ALRAM_INFO, dictionary, 0);
    }

    /// <summary>
    /// Shows the package button only when the shop offers it. The remaining buff time is shown in
    /// whole days if at least one, else hours, else minutes. For example, 1 day 5 h shows "1" and
    /// the day word. The second time text and coin bonus appear only for PackageSeq 100000. The
    /// rookie buff shows below level 17.
    /// </summary>
    public void checkFoxyPackageUI()
    {
        if (ShopDatabase.Instance.isFoxyPackage())
        {
            this.go_package.SetActive(true);
            if (UserInfo.Instance().isPackageBuff())
            {
                DateTime packageBuffTime = UserInfo.Instance().getPackageBuffTime();
                DateTime utcNow = DateTime.UtcNow;
                TimeSpan ts = packageBuffTime - utcNow;
                string text = string.Empty;
                if (ts.Days > 0)
                {
                    string text2 = text;
                    text = string.Concat(new object[]
                    {
                        text2,
                        ts.Days,
                        " ",
                        Localization.Instance.Get("common_day")
                    });
                }
                else if (ts.Hours > 0)
                {
                    string text2 = text;
                    text = string.Concat(new object[]
                    {
                        text2,
                        " ",
                        ts.Hours,
                        " ",
                        Localization.Instance.Get("common_hour")
                    });
                }
                else if (ts.Days == 0 && ts.Hours == 0)
                {
                    string text2 = text;
                    text = string.Concat(new object[]
                    {
                        text2,
                        ts.Minutes,
                        " ",
                        Localization.Instance.Get("common_min")
                    });
                }
                this.go_xpBonus.SetActive(true);
                if (UserInfo.Instance().PackageSeq == 100000)
                {
                    this.textFoxyPackageTime1.text = text;
                    this.go_coinBonus.SetActive(true);
                }
                else
                {
                    this.go_coinBonus.SetActive(false);
                }
                this.textFoxyPackageTime2.text = text;
            }
            else
            {
                this.go_xpBonus.SetActive(false);
                this.go_coinBonus.SetActive(false);
            }
        }
        else
        {
            this.go_package.SetActive(false);
        }
        if (UserInfo.Instance().level >= 17)
        {
            this.go_rookieBuff.SetActive(false);
        }
        else
        {
            this.go_rookieBuff.SetActive(true);
        }
        if (PlayerPrefs.GetInt(preferenceInfo.FIRST_ROOKIE, 0) == 0)
        {
            this.anim_rookie.enabled = true;
        }
    }

    /// <summary>
    /// Opens the flash notice for the foxy package event, looked up in noticeListEvent by that
    /// notice type's integer value.
    /// </summary>
    public void OnClick_FoxyPackage()
    {
        Debug.Log("OnClick_FoxyPackage : " + UserInfo.Instance().isPackageBuff());
        NoticeInfo noticeInfo = UserInfo.Instance().noticeListEvent[FlashNoticeInfo.NOTICE_TYPE.FOXY_PACKAGE.GetHashCode()];
        this.flashNoticeController.OpenSingle(this, noticeInfo);
    }

    /// <summary>
    /// Called by the produce popup; hides the emerald reward marker.
    /// </summary>
    public void GetEmeraldDelegate()
    {
        this.go_getEmerald.SetActive(false);
    }

    /// <summary>
    /// Called when the management popup closes; resets the fish badge from
    /// UserInfo.IsManagementNew.
    /// </summary>
    public void ManagementCloseDelegate()
    {
        this.go_fishUpgradeNew.SetActive(UserInfo.Instance().IsManagementNew());
    }

    /// <summary>
    /// Tutorial text callback registered on UserInfo; it goes through GetTutorialManager so it
    /// works even outside tutorial mode.
    /// </summary>
    public void OnItemFishMaxTutorial()
    {
        GetTutorialManager().SetTextTutorial(Localization.Instance.Get("tutorial_item_fish_max"), true);
    }

    public void OnFBATutorial()
    {
        GetTutorialManager().SetTextTutorial(Localization.Instance.Get("tutorial_fishtank_attack"), true);
    }

    /// <summary>
    /// Builds the tutorial prefab on first need, the same way ABFromMakeGameObject does, and keeps
    /// it for later calls.
    /// </summary>
    public TutorialManager GetTutorialManager()
    {
        if (tutorialManager == null)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.TUTORIAL));
            tutorialManager = gameObject.GetComponent<TutorialManager>();
            SetObjInit(gameObject.transform);
        }
        return tutorialManager;
    }

    /// <summary>
    /// The first press stores FIRST_ROOKIE as 1 and stops the attention animation, resetting its
    /// scale. From then on checkFoxyPackageUI no longer enables it. Every press opens the rookie
    /// popup.
    /// </summary>
    public void OnClickRookieBuff()
    {
        if (PlayerPrefs.GetInt(preferenceInfo.FIRST_ROOKIE, 0) == 0)
        {
            PlayerPrefs.SetInt(preferenceInfo.FIRST_ROOKIE, 1);
            anim_rookie.enabled = false;
            anim_rookie.transform.localScale = Vector3.one;
        }
        go_rookiePopup.SetActive(true);
    }

    /// <summary>
    /// Shows the rookie buff message; closing it calls RookieTutorialEnd.
    /// </summary>
    public void TutorialRookie()
    {
        CommonMessagePopup commonMessagePopup = CommonMessagePopup.Create(base.transform);
        commonMessagePopup.ShowMessage(Localization.Instance.Get("rookie_buff_get"), new CommonMessagePopup.OnDone(this.RookieTutorialEnd), -1f, true, true);
    }

    /// <summary>
    /// Sets LOGIN_JOIN before CheckAttendancePopup, so when attendance is not due the flash notice
    /// chain runs right after this tutorial.
    /// </summary>
    public void RookieTutorialEnd()
    {
        PlayerPrefs.SetInt(preferenceInfo.LOGIN_JOIN, 1);
        CheckAttendancePopup();
    }

    /// <summary>
    /// Spawns the matching background and the reward popup once. The background prefab must contain
    /// children named "Matching_Backplane" and "User (1)". Only the reward popup is parented under
    /// the lobby.
    /// </summary>
    private void MakeFBAObject()
    {
        if (!isMakeFBAObject)
        {
            isMakeFBAObject = true;
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.FA_MATCHING));
            fishBallAttackController.fbaMatchingController.bg = gameObject;
            fishBallAttackController.fbaMatchingController.tr_matchingBackplane = gameObject.transform.Find("Matching_Backplane");
            fishBallAttackController.fbaMatchingController.tr_characterRoot = gameObject.transform.Find("User (1)");
            GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.FA_REWARD_POPUP));
            fishBallAttackController.fBARewardPopupController = gameObject2.GetComponent<FBARewardPopupController>();
            fishBallAttackController.fBARewardPopupController.gameObject.SetActive(false);
            fishBallAttackController.fBARewardPopupController.SetFishBallAttackController(fishBallAttackController);
            SetObjInit(gameObject2.transform);
        }
    }

    /// <summary>
    /// Shows progress and loads asset 14 asynchronously; Fishery finishes the job.
    /// </summary>
    private void LoadFishery()
    {
        if (isMakeFisheryObject)
        {
            return;
        }
        isMakeFisheryObject = true;
        Statics.ShowProgress(transform);
        AssetBundleManager.Instance.LoadAsset(14, new AssetBundleManager.OnLoadFinish(Fishery));
    }

    /// <summary>
    /// The fishery prefab must contain a "Main Camera (1)" child with an Animator. Unload(false)
    /// releases the bundle but keeps the spawned object. It then hides the lobby UI and shows the
    /// tank.
    /// </summary>
    public void Fishery(AssetBundle ab)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(ab.LoadAsset<GameObject>(ABPath.FISHERY));
        fishTankManager.go_fishery = gameObject;
        fishTankManager.anim_fishery = gameObject.transform.Find("Main Camera (1)").GetComponent<Animator>();
        ab.Unload(false);
        Statics.StopProgress();
        lobbyUI.SetActive(false);
        fishTankManager.Show();
    }

    /// <summary>
    /// Loads asset 13 with progress shown; HelpPopup builds and opens the popup when the load ends.
    /// </summary>
    private void LoadHelpPopup()
    {
        Statics.ShowProgress(transform);
        AssetBundleManager.Instance.LoadAsset(13, new AssetBundleManager.OnLoadFinish(HelpPopup));
    }

    /// <summary>
    /// Parents the popup under the lobby, keeps its controller for reuse by the HELP button, opens
    /// it, then unloads the bundle while keeping the instance.
    /// </summary>
    public void HelpPopup(AssetBundle ab)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(ab.LoadAsset<GameObject>(ABPath.HELP_POPUP));
        gameObject.transform.parent = base.transform;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;
        helpPopupControllerNew = gameObject.GetComponent<HelpPopupControllerNew>();
        helpPopupControllerNew.Open();
        ab.Unload(false);
        Statics.StopProgress();
    }

    /// <summary>
    /// The badge is on if any quest is cleared but its reward not yet taken. The loop stops at the
    /// first such quest, and an empty list turns it off.
    /// </summary>
    private void CheckMissionNew(JsonData data)
    {
        JsonData jsonData = data[Param.QUEST_LIST];
        bool isNew = false;
        for (int i = 0; i < jsonData.Count; i++)
        {
            MissionInfo missionInfo = new MissionInfo(jsonData[i]);
            if (missionInfo.isClear && !missionInfo.isGetReward)
            {
                isNew = true;
                break;
            }
        }
        UpdateMissionNew(isNew);
    }

    public void UpdateMissionNew(bool isNew)
    {
        if (go_missionNew != null)
        {
            go_missionNew.SetActive(isNew);
        }
    }

    /// <summary>
    /// Each badge object is optional. The sub-menu badge combines make, fish book and friend flags,
    /// but not the FBA or fishery flags.
    /// </summary>
    public void UpdateNewIcon()
    {
        if (go_fbaNew != null)
        {
            go_fbaNew.SetActive(UserInfo.Instance().IsNewFBAREWARD);
        }
        if (go_makeNew != null)
        {
            if (UserInfo.Instance().IsNewMAKE || UserInfo.Instance().IsNewMake(-1))
            {
                go_makeNew.SetActive(true);
            }
            else
            {
                go_makeNew.SetActive(false);
            }
        }
        if (go_fishbookNew != null)
        {
            go_fishbookNew.SetActive(UserInfo.Instance().IsNewFISH_BOOK);
        }
        if (go_friendNew != null)
        {
            go_friendNew.SetActive(UserInfo.Instance().IsNewFRIEND_REQUEST);
        }
        if (go_fisheryNew != null)
        {
            go_fisheryNew.SetActive(UserInfo.Instance().IsNewVIEW_REWARD);
        }
        if (go_subNew != null)
        {
            if (UserInfo.Instance().IsNewMAKE || UserInfo.Instance().IsNewFISH_BOOK || UserInfo.Instance().IsNewFRIEND_REQUEST || UserInfo.Instance().IsNewMake(-1))
            {
                go_subNew.SetActive(true);
                return;
            }
            go_subNew.SetActive(false);
        }
    }

    /// <summary>
    /// Shows an item-type popup with the post reward text and a single touch button that closes it.
    /// </summary>
    public void TTTTTTEST()
    {
        PopupTypeC popup = PopupTypeC.Create(transform);
        PopupTypeC.OnDialogSelect callback = (PopupTypeC.RESULT_TYPE resultType) =>
        {
            if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
            {
                popup.close();
            }
        };
        string content = Localization.Instance.Get("common_popup_reward_send_post");
        popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, content, callback, string.Empty, false, string.Empty);
    }

    /// <summary>
    /// Groups the four objects that make up the visible lobby. SetActive toggles all of them, while
    /// SetShopActive leaves the camera and background as they are.
    /// </summary>
    [Serializable]
    public class LobbyUI
    {

        public GameObject ugui;

        public GameObject user;

        public GameObject camera;

        public GameObject lobbyBg;

        public void SetActive(bool state)
        {
            ugui.SetActive(state);
            user.SetActive(state);
            camera.SetActive(state);
            lobbyBg.SetActive(state);
        }

        public void SetShopActive(bool state)
        {
            ugui.SetActive(state);
            user.SetActive(state);
        }
    }

}
