/*
 * Holds the scene-level state of the fishing game manager and drives its startup. Awake hides the
 * fighting canvas group, sets the frame rate and logs an analytics event. With an access token it
 * calls EndABDown straight away; without one it starts an asset bundle download with PlayGameScene
 * as the callback. EndABDown creates prefabs from asset bundles, picks the tutorial type from the
 * user's tutorial step, sets isABLoad and calls GMStart, which runs Init only once that flag is
 * set. Update turns the menu popup on or off on Escape or Backspace when no other window is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using Firebase.Analytics;
using UnityEngine.SceneManagement;

namespace renrira
{
    public partial class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty list rather than null, so it can be iterated or appended to before
        /// any fish are added.
        /// </summary>
        [HideInInspector]
        public List<Fish> fBAFishList = new List<Fish>();
        public float fishDistRatio = 0.5f;
        public float realDeltaZRatio = 0.5f;
        public float timeScale = 1;
        
        /// <summary>
        /// Field initializers run when the component is created, before Awake, so fishOption and
        /// fishingResultData begin as fresh empty objects rather than null.
        /// </summary>
        [HideInInspector]
        public FishOptionManager.FishOption fishOption = new FishOptionManager.FishOption();
        [HideInInspector]
        public FishingResultData fishingResultData = new FishingResultData();
        public UnityEngine.UI.Text txt_tttt;
        public UnityEngine.GameObject go_testtest5;
        public bool isCamTest;
        [HideInInspector]
        public int currentBgm;
        public UI ui;
        public FBADefUserUI fBADefUserUI;
        public ScenePopupControllers scenePopupControllers;
        public EquipItemPopup equipPopup;
        public Sound sound;
        public WaterPtcs waterPtcs;
        public CamOffset camOffset;
        public CastingMsgs castringMsgs;
        public Mode mode;
        public State state;
        public int mapId = 1;
        public Transform tr_boat;
        public GameObject boat;
        public Transform root_cam;
        public GameObject p_attackPtc;
        public GameObject[] attackPtcs;
        public FishDamage[] fishDamages;
        public GameManager.BuffDebuffIcon buffDebuffIcon;
        [HideInInspector]
        public bool isDamagesLeft;
        public Animator gameAnim;
        public Transform camAnimRoot;
        public Transform fishfloatAnimRoot;
        public Transform poleEndAnimRoot;
        public float feverVal;

        public int eventVal;
        private FishInfo currentFishInfo;
        [HideInInspector]
        public Fish fish;
        [HideInInspector]
        public Character character;
        [HideInInspector]
        public FishingControl fishing;
        [HideInInspector]
        public AudioSource[] aSources;
        [HideInInspector]
        public PoGameManager poManager;
        [HideInInspector]
        public float polePullFactorTarget;
        [HideInInspector]
        public float polePull;
        [HideInInspector]
        public bool isOnFever;
        [HideInInspector]
        public bool isOnTouchFever;
        [HideInInspector]
        public bool isOnFishEvent;
        [HideInInspector]
        public bool isOnJumpEvent;

        [HideInInspector]
        public ResultManager resultManager;
        [HideInInspector]
        public ItemInfo countCheckedItem;
        [HideInInspector]
        public PoleSkillManager poleSkillManager;
        [HideInInspector]
        public BattleFishSkillManager battleFishSkillManager;
        [HideInInspector]
        public GamePopupManager gamePopupManager;
        [HideInInspector]
        public AmbientSoundManager ambientSoundManager;
        [HideInInspector]
        public FishSwapHelper fishSwapHelper;
        [HideInInspector]
        public FBAGameManager fBAGameManager;
        [HideInInspector]
        public SkyboxScript skyboxScript;
        [HideInInspector]
        public HelpPopupControllerNew helpPopupControllerNew;

        public TutorialManager tutorialManager;

        public GameObject go_tutorialGetItemLine;


        //낚시 물고기 기록
        [HideInInspector]
        public int fishHistorySeq;

        //맵 숙련도
        [HideInInspector]
        public int mapMastery;
        int currentFBAFishIndex;

        GameObject bgGameObject;
        GameObject tournamentObj;
        string fishSeq;
        int historySeq;
        
        [HideInInspector]
        public StageInfo stageInfo ;
        [HideInInspector]
        public int fishRariry;

        bool isInit;

        Vector3 fishEventTouchPoint;

        bool isRequestServer;
        bool isFailServerWait;
        bool isSell;

        public Camera cameraMain;
        public Camera cameraShop;
        public Camera fishCam;
        [HideInInspector]
        public ScreenWater screenWater;
        [HideInInspector]
        public ShopController shopController;

        [HideInInspector]
        public bool isFail;

        bool isFailSoundPlay;
        [HideInInspector]
        public bool isFishGroggy;
        public Lure lure;

        [HideInInspector]
        public int fightingTime;

        [HideInInspector]
        public bool isTimeSet;

        /// <summary>
        /// Until code assigns it, startTime holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        [HideInInspector]
        public System.DateTime startTime;

        [HideInInspector]
        public int dummyCount = 0;

        [HideInInspector]
        public int buffSuccessCount = 0;

        [HideInInspector]
        public int debuffCount = 0;

        [HideInInspector]
        public int bigFishRate;

        [HideInInspector]
        public int buffCount;

        Fish failFish;
        string failFishName;
        string failFishId;
        int failFishTier;

        bool isFailPopup;
        public Camera failFishCamera;

        bool isRetryOK;
        bool isRetryBonus;

        [HideInInspector]
        public bool isBattleMode;

        [HideInInspector]
        public FBADefUserInfo fbaDefUserInfo;

        [HideInInspector]
        public float castingBuffCri;

        /// <summary>
        /// Four int-to-int maps, each created empty. Reading a key that was never added through the
        /// indexer throws KeyNotFoundException, so lookups on new keys need ContainsKey or
        /// TryGetValue.
        /// </summary>
        Dictionary<int, int> fishCountDic = new Dictionary<int, int>();

        Dictionary<int, int> fishCountGroupADic = new Dictionary<int, int>();

        Dictionary<int, int> fishCountGroupBDic = new Dictionary<int, int>();

        Dictionary<int, int> fishCountGroupCDic = new Dictionary<int, int>();

        [HideInInspector]
        public int fBATotalDmg = 0;

        bool isPlayFishing;

        /// <summary>
        /// These public tunables are only defaults: a value set on the component in the Inspector
        /// replaces them when the scene loads.
        /// </summary>
        public float feverMoveLeftValue = 0.04f;
        public float feverMoveRightValue = 0.04f;

        public float feverZoominPosY = 2.24f;
        public float feverZoominPosZ = 2.3f;

        public float feverZoominTime = 0.5f;

        /// <summary>
        /// Unlike the other flags in this class, which default to false, this one starts true.
        /// </summary>
        [HideInInspector]
        public bool isExtremeTouch = true;

        bool isTournamentTimeOver;

        int tournamentValueRarity;
        int tournamentValueSize;
        int tournamentValueCount;

        public WeatherManager weatherManager;

        MissionInfo mission;

        bool isStarting;

        public Text textTest;

        bool isFirstJump;


        [HideInInspector]
        public bool isFishTankListPopup;

        public List<int> fBARobberyItemList = new List<int>();
    
        /// <summary>
        /// A non-generic Queue stores its items as object, so anything dequeued must be cast back
        /// to its real type, and value types are boxed when enqueued.
        /// </summary>
        [HideInInspector]
        public Queue myQ = new Queue();

        float testScale = 1;
        int testDmg = 100;

        MeshRenderer[] bgMesh;
        MeshRenderer[] boatMesh;
        MeshRenderer[] tourObjMesh;
        SkinnedMeshRenderer[] characterMesh;

        int specialCount;
        int specialNum;
        bool isSpecial;

        /// <summary>
        /// RangeAttribute only limits the Inspector slider for these water offsets; assignments
        /// from code are not clamped. Each default lies inside its range, for example waterZ
        /// 7.387431 within -5..10.
        /// </summary>
        [RangeAttribute(-5, 5)]
        public float waterX = -2.057286f;
        [RangeAttribute(-10, 10)]
        public float waterY = 1;
        [RangeAttribute(-5, 10)]
        public float waterZ = 7.387431f;

        public int aniType = 1;
        public Vector3 testVector = new Vector3(0.8f, 2.7f, 0);

        public float testZ = 8;

        [HideInInspector]
        public bool isBigFishOn;

        bool isWait;

        public List<SpecialBuff> specialBuffList = new List<SpecialBuff>();

        bool hookingMode;

        public Transform tr_ExtremeFish;
        public Animation extremeFish;
        public Image img_extremeFish;
        public Material mat_extremeFish;

        [HideInInspector]
        public bool isOnExtreme;

        #region 보스 스페셜어택
        /// <summary>
        /// These compile-time constants for the boss special attack cannot be tuned from the
        /// Inspector. The PERFECT pair (290, 233) lies between the NORMAL pair (400, 170).
        /// </summary>
        const float SPECIAL_ATTACK_CIRCLE_START_SIZE = 2.6f;
        const float SPECIAL_ATTACK_NORMAL_X1 = 400;
        const float SPECIAL_ATTACK_NORMAL_X2 = 170;
        const float SPECIAL_ATTACK_PERFECT_X1 = 290;
        const float SPECIAL_ATTACK_PERFECT_X2 = 233;

        //스페셜어택 상태
        [HideInInspector]
        public SPECIAL_ATTACK_HIT_TYPE specialAttackHitType;
        #endregion
        
        public BossUI bossUI;

        public BossManager bossManager;

        bool isBossRetry;


        public Transform tr_BigFish;
        public Animation bigFish;

        public Image specialAttackCircle;
        public ParticleSystem specialAttackNomalParticle;
        public ParticleSystem specialAttackPerfectParticle;

        public ParticleSystem specialAttackNomalParticleBig;
        public ParticleSystem specialAttackPerfectParticleBig;

        public Animator anim_smiteEffect;
        [HideInInspector]
        public bool isSmiteAdditionalRobbery;

        public Animator anim_smiteDmg;
        public Text txt_smiteDmg;

        public Animator anim_jumpSuccessDmg;
        public Text txt_jumpSuccessDmg;

        public float animationFov;
        public bool isAnimationFov;

        public GameObject extremeAttackEffect;

        [HideInInspector]
        public bool isBigFish;

        bool isBossStartCheck;

        bool isBossLandingCheck;

        public FishBallAttackController fishBallAttackController;

        [HideInInspector]
        public Fish fbaFish01;

        public Sprite sprite_normalDummy;
        public Sprite sprite_specialDummy;

        bool isMissionRequest;

        public GameObject go_menuNew;
        public MenuPopup menuPopup;

        public GameObject gameLight;

        public DummyDefence dummyDefence;

        [HideInInspector]
        public bool isWindStart;


        [HideInInspector]
        public int robberyCount;

        FishInfo fishInfo;

        [HideInInspector]
        public float dropProb;

        [HideInInspector]
        public int specialAtkCount;

        [HideInInspector]
        public bool isRareFish;

        bool isBossSlideSound;

        RankingData myRankingData;

        [HideInInspector]
        public bool isAnimCastingWait;


        [HideInInspector]
        public bool isMissDmg;

        // Tornado
        [HideInInspector]
        public bool isTornadoStart;
        [HideInInspector]
        public bool isTornadoEnd;

        [HideInInspector]
        public bool isJumpEvent1;
        [HideInInspector]
        public bool isJumpEvent2;
        [HideInInspector]
        public bool isJumpEvent3;
        [HideInInspector]
        public bool isJumpEndEvent1;
        [HideInInspector]
        public bool isJumpEndEvent2;
        [HideInInspector]
        public bool isJumpEndEvent3;

        [HideInInspector]
        public bool isDragOff;

        float lastTornadoDmg;
        int targetFishSeq;
        int buffBigFishRate;

        [HideInInspector]
        public bool isBigFishDefUp;
        [HideInInspector]
        public bool isBigFishDmgDown;
        [HideInInspector]
        public bool isBigFishCriDown;
        [HideInInspector]
        public bool isBigFishHpUp;
        [HideInInspector]
        public bool isBigFishAddDmgImmune;
        [HideInInspector]
        public bool isBigFishAtkDown;
        [HideInInspector]
        public bool isBigFishFleeUp;
        bool isABLoad;
        // Function Key
        [HideInInspector]
        public bool menuNew;

        bool isDummySet;
        public Transform root_cam_dummy;

        float camLeftTime;
        float camCenterTime;
        float camRightTime;
        //Tornado end

        CamType camType;

        bool isMove;

        [HideInInspector]
        public bool isExtremeAttack;
        [HideInInspector]
        public bool isExtremeAnim;
        [HideInInspector]
        public bool isExtremeEnd;

        [HideInInspector]
        public bool isBossAnim;
        [HideInInspector]
        public bool isBossJumpAnim;
        [HideInInspector]
        public bool isTornadoStartAnim;
        [HideInInspector]
        public bool isTornadoEndAnim;

        [HideInInspector]
        public bool isJump1StartAnim;
        [HideInInspector]
        public bool isJump1EndAnim;
        [HideInInspector]
        public bool isJump2StartAnim;
        [HideInInspector]
        public bool isJump2EndAnim;
        [HideInInspector]
        public bool isJump3StartAnim;
        [HideInInspector]
        public bool isJump3EndAnim;

        [HideInInspector]
        public bool isDelayRotate;

        Vector3 refVel;

        float comboTimer;

        bool isTesttest;

        bool isQuestBoxShow;
        bool isFBABoxShow;

        private ServerRequest updateApi;
        bool isUpdateApi;

        string winnerSeq;
        string otherSeq;

        bool isMaster;
        bool isSetBattleEndInfo;

        int fbaLockRetry;

        /// <summary>
        /// Defaults to DateTime.MinValue until assigned.
        /// </summary>
        System.DateTime vibStartTime;

        bool isJumpHigh;

        int ranNum;

        bool isJump;

        [HideInInspector]
        public bool isTestMode;
        public bool isTestCri;
        bool fishFeverTest;
        bool isBigTest;
        public bool isTestOcean;
        bool isRobbery;

        void Awake()
        {
			// Hides the fighting group from the first frame, before any asset bundle or tutorial
			// work. CanvasGroup alpha only affects visibility, not interactable or blocksRaycasts.
			ui.cg_fighting.alpha = 0.0f;

            // With a token, EndABDown runs synchronously inside Awake. Without one, the download
            // callback PlayGameScene runs later and only registers the top HUD buttons.
            if (UserInfo.Instance().accessToken != null)
            {
                // Registered before EndABDown, so the callback is already in place when Init runs.
                UserInfo.Instance().SetOnItemFishMaxTutorial(OnItemFishMaxTutorial);
                EndABDown();
            }
            else
                AssetBundleManager.Instance.AssetDownload(PlayGameScene);

			// targetFrameRate is an application-wide setting and stays at 50 after this scene
			// unloads.
			Application.targetFrameRate = 50;

			// Runs on every Awake, so each time the scene is entered another "Game Scene" event is
			// logged.
			FirebaseAnalytics.LogEvent ("Game Scene");
        }

        void PlayGameScene()
        {
            // Registers OnClickTopButtonDelegate as the top HUD's button handler for the game
            // screen, with false as the third argument.
            TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_GAME, false);
        }
        /// <summary>
        /// In Unity, the Android back button also reports as KeyCode.Escape, so this handles back
        /// presses as well as the desktop keys.
        /// </summary>
        void Update ()
        {
            // If any of the listed room, post, mission, fish tank, enemy fishery, settings, shop
            // or user info windows is open, the key is ignored here. Because these are checked
            // first, the menu never opens on top of them.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
            {
                //back 버튼 활성화 몰리는 곳에서.
                if (scenePopupControllers.myRoomController.gameObject.activeSelf || scenePopupControllers.postController.gameObject.activeSelf ||
                    scenePopupControllers.missionController.gameObject.activeSelf || scenePopupControllers.fishTankManager.gameObject.activeSelf ||
                    scenePopupControllers.enemyFisheryInfoManager.gameObject.activeSelf || TopHUDController.Instance.isSetting ||
                    shopController.gameObject.activeSelf || scenePopupControllers.fishTankManager.ui.fishTankManagementPopup.gameObject.activeSelf||
                    scenePopupControllers.fishTankManager.gameObject.activeSelf || UserInfoController.Instance.gameObject.activeSelf)
                    return;

                // This is an exact float comparison, so the key works only while the my-slot group
                // is fully opaque. During a fade (alpha 0.5, say) or while it is hidden at 0,
                // nothing happens.
                if (ui.cg_mySlot.alpha != 1)
                    return;

                // An open menu is closed through its own close handler; otherwise ShowMenu is
                // given this manager.
                if (menuPopup.gameObject.activeSelf)
                    menuPopup.OnClickClose();
                else
                    menuPopup.ShowMenu(this);
            }
        }

        /// <summary>
        /// ABFromMakeGameObject must run first: in tutorial mode it creates the tutorial prefab and
        /// assigns tutorialManager, which the branches below then configure.
        /// </summary>
        public void EndABDown()
        {
            ABFromMakeGameObject();

            if (Statics.IsTutorial())
            {
                // Steps 0, 2, 3 and 4 each select a tutorial type. Any other step, such as 1,
                // skips SetTutorialType but still reaches Init and SetGameManager.
                if (UserInfo.Instance().tutorialStep == 0)
                {
                    tutorialManager.SetTutorialType(global::TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING);
                }
                else if (UserInfo.Instance().tutorialStep == 2)
                {
                    tutorialManager.SetTutorialType(global::TutorialManager.TUTORIAL_TYPE.LEVELUP_FISHING);
                }
                else if (UserInfo.Instance().tutorialStep == 3)
                {
                    tutorialManager.SetTutorialType(global::TutorialManager.TUTORIAL_TYPE.EQUIP_ROD);
                    // Setting transform.parent keeps the world transform, which can leave a
                    // non-unit local scale under the popup group, so the scale is reset right
                    // after the move. Position and rotation are left as they are.
                    tutorialManager.transform.parent = ui.cg_popup.transform;
                    tutorialManager.transform.localScale = Vector3.one;
                }
                else if (UserInfo.Instance().tutorialStep == 4)
                {
                    tutorialManager.SetTutorialType(global::TutorialManager.TUTORIAL_TYPE.BOSS_FISHING);
                }
                tutorialManager.Init();
                tutorialManager.SetGameManager(this);
            }
            // GMStart checks isABLoad, so the flag has to be set before the call or Init would be
            // skipped.
            isABLoad = true;
            GMStart();
        }

        void ABFromMakeGameObject()
        {
            // In tutorial mode the tutorial prefab is built from the asset bundle and placed under
            // the fighting group, replacing whatever tutorialManager held from the Inspector.
            if (Statics.IsTutorial())
            {
                GameObject go_tt = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.TUTORIAL));
                SetObjInit(go_tt.transform, ui.cg_fighting.transform);
                tutorialManager = go_tt.GetComponent<TutorialManager>();
            }

            if (Statics.isFBA)
            {
                // Only users at level 7 or higher get the matching and reward objects. Below that,
                // Statics.isFBA stays true and nothing is created here.
                if (UserInfo.Instance().level >= 7)
                {
                    // The flag is cleared before building, so a later call within the same session
                    // does not create the matching and reward prefabs again.
                    Statics.isFBA = false;
                    // The matching background is instantiated without a parent, so it sits at the
                    // scene root rather than under the UI groups.
                    GameObject go_temp = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.FA_MATCHING));
                    fishBallAttackController.fbaMatchingController.bg = go_temp;
                    // Transform.Find matches child names exactly and returns null when nothing
                    // matches. Renaming "Matching_Backplane" or "User (1)" in the prefab would
                    // leave these references null.
                    fishBallAttackController.fbaMatchingController.tr_matchingBackplane = go_temp.transform.Find("Matching_Backplane");
                    fishBallAttackController.fbaMatchingController.tr_characterRoot = go_temp.transform.Find("User (1)");

                    GameObject go_temp2 = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.FA_REWARD_POPUP));
                    fishBallAttackController.fBARewardPopupController = go_temp2.GetComponent<FBARewardPopupController>();
                    // Unlike the matching background, the reward popup goes under the popup group
                    // with its local placement reset.
                    SetObjInit(go_temp2.transform, ui.cg_popup.transform);
                }
            }
        }

        /// <summary>
        /// Places tr at the parent's origin with the parent's orientation and size. The resets are
        /// needed because the parent setter keeps the world placement: an object at world (5,0,0)
        /// moved under a parent at the origin would otherwise keep local (5,0,0).
        /// </summary>
        void SetObjInit(Transform tr, Transform parent)
        {
            tr.parent = parent;
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;
            tr.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Runs Init only after EndABDown has marked the asset bundles as loaded; a call made
        /// before that returns without doing anything.
        /// </summary>
        public void GMStart()
        {
            if (isABLoad)
            {
                Init();
            }
        }

        public NetLine netLine;
        public Vector3 startVector;
        public Vector3 endVector;
        public float SetLineWidth;
        public bool isTTTTt;
        bool issssss=false;
        public Transform tr_testLine;
        /// <summary>
        /// The Inspector slider spans -47 to 140; code can still assign values outside that range.
        /// </summary>
        [RangeAttribute(-47, 140)]
        public float testZZ;
        bool isJumpTest;

        float shakeAmount;
        float shakeDuration;
        bool isRunning;
        float duration;
        float magnitude;

        public Transform tr_dummyFish;

        bool isBossFailEnd;

        /// <summary>
        /// Keeping the IEnumerator lets the same running instance be passed to StopCoroutine.
        /// Calling the coroutine method again would create a new enumerator that would not match
        /// the running one.
        /// </summary>
        IEnumerator iEnumCheckTouchTimer;
        float tournadoTouchTime;
        bool isTournadoOn;
        public Animator anim_click_test;

        IEnumerator iEnumWind10Add;

        public IEnumerator iEnumElectricShock;
        public IEnumerator iEnumTournado;
        public IEnumerator iEnumWind5;
        public IEnumerator iEnumWind4;

        public string fishAniName;
        bool isTutorialFirstJump;

        bool isManualFishListInit;

        int currentRodTier;
    }
}
