/*
 * Drives the result screens shown after a normal catch and after a fishery battle (FBA), all from
 * one MonoBehaviour. For a catch, SetResultData fills the landing panel and queues medal
 * animators, SetRobberyItemInfo optionally lays out looted item cards, and SetLandingAnimEvent
 * starts a coroutine chain: number counting on the left, then medals, started by the grade
 * animation's end callback, then the item reveal. For a battle, SetFBAResultData and
 * SetFBAFirstGradeData set flags that CheckPopup reads to choose the grade-up, grade-down,
 * first-grade or win/lose panel. Each touch handler clears its flag and calls CheckPopup again.
 * Time.timeScale is raised to 2 while counting and set back to 1 when counting ends, in
 * CloseResult and in most button handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

namespace renrira
{
    public class ResultManager : MonoBehaviour
    {
        #region public variable

        /// <summary>
        /// Inspector-bound widgets of the landing panel. The five medal animators and their audio
        /// sources come in pairs, and SetResultData copies the pairs it needs into listMedal and
        /// listMedalAudio.
        /// </summary>
        [Serializable]
        public class LandingUI
        {
            public Canvas resultCanvas;                 // 결과창 캔버스
            public Animator animBigFish;                // 큰 물고기
            public Animator animNewFish;                // 새로운 물고기
            public Animator animNewRecord;              // 신기록
            public Animator animQuest;                  // 퀘스트
            public Animator animSpecial;                // 특별한 물고기
            public AudioSource audioBigFish;
            public AudioSource audioNewFish;
            public AudioSource audioNewRecord;
            public AudioSource audioQuest;
            public AudioSource audioSpecial;
            public Transform tr_confirmBtn;

            public FishGrade fishGrade;                 // 물고기 등급

            public Text txt_fishName;                   // 물고기 이름
            public Text txt_fishSize;                   // 물고기 크기
            public Text txt_myBestSize;                 // 나의 최고크기
            public Text txt_expGet;                     // 경험치
            public Text txt_fishExpGet;                // 물고기 경험치
            public Text txt_maxCombo;                   // 연타
            public Text txt_buffCount;                  // 버프
            public Text txt_stylishPoint;               // 멋스러움

            /// <summary>
            /// Filled at runtime by SetResultData, index for index with listMedalAudio.
            /// IEnumMedalAnim plays the two lists together, so both must keep the same length and
            /// order.
            /// </summary>
            [HideInInspector]
            public List<Animator> listMedal = new List<Animator>();
            [HideInInspector]
            public List<AudioSource> listMedalAudio = new List<AudioSource>();
            public AudioSource audioFishData;
            public AudioSource audioEf;
            /// <summary>
            /// for allrank
            /// </summary>
            public RankingUi globalRankingUi;
            /// <summary>
            /// for friend ranking
            /// </summary>
            public RankingUi friendRankingUi;
            public GameObject go_friendLength;
            public GameObject go_friendInfo;
            public GameObject go_friendIcon;
            public GameObject go_friendNodata;
        }

        /// <summary>
        /// Nickname, record size and date labels for one ranking entry. SetResultData writes only
        /// the nickname and the record.
        /// </summary>
        [Serializable]
        public class RankingUi
        {
            public Text txt_nick;
            public Text txt_record;
            public Text txt_date;
        }

        /// <summary>
        /// Panel that reveals looted items after the medals. itemCard holds three slots, and
        /// SetRobberyItemInfo chooses which slots to fill from the item count.
        /// </summary>
        [Serializable]
        public class ResultItemUI
        {
            public GameObject go_resultItemUi;
            public Animator anim_backlight;
            public Animator anim_itemAnim;
            public GameObject go_getInfo;
            public GameObject go_touchMsg;

            public ResultItemCard[] itemCard = new ResultItemCard[3];
        }

        /// <summary>
        /// Inspector-bound widgets of the battle result popup. The three-element arrays are indexed
        /// by fish or reward slot, so loops over killFishCount or robberyItemCount assume at most
        /// three entries.
        /// </summary>
        [Serializable]
        public class FBAUi
        {
            public GameObject go_popup;
            public CanvasGroup cg_popup;
            public GameObject go_cam;
            public Animator anim_win;
            public Animator anim_lose;
            public GameObject go_win;
            public Text txt_winTotalRp;
            public Text txt_winUpRp;

            public Animator[] anim_fish = new Animator[3];
            public Image[] img_getFish = new Image[3];
            public Animator[] anim_reward = new Animator[3];
            public Image[] img_robberyItem = new Image[3];
            public GameObject[] go_noReward = new GameObject[3];
            public GameObject[] go_emerald = new GameObject[3];

            public Animator anim_perfect;
            public Animator anim_directGo;

            public FBAGradeMark beforeRank;
            public FBAGradeMark afterRank;
            public Text txt_upRank;
            public GameObject go_rankUpTouchScreen;
            public Button btn_rankUpTouch;

            public FBAGradeMark downBeforeRank;
            public FBAGradeMark downAfterRank;
            public CanvasGroup cg_downBeforeRank;
            public CanvasGroup cg_downAfterRank;
            public Text txt_downRank;
            public GameObject go_rankDownTouchScreen;
            public Button btn_rankDownTouch;

            public FBAGradeMark firstRank;
            public Text txt_firstRankMsg;
            public Text txt_firstReward01;
            public Text txt_firstReward02;

            public GameObject go_lose;
            public Text txt_loseTotalRp;
            public Text txt_loseDownRp;
            public Animator anim_failDirectGo;

            public GameObject go_noTicket;
            public GameObject go_rankup;
            public Animator anim_rankUp;
            public GameObject go_rankDown;
            public Animator anim_rankDown;
            public GameObject go_fristReward;

            public Character character;                        // 캐릭터
            public GameObject go_fBAResultBg;
            public Transform tr_fBACharacterPanel;

            public GameObject go_winMain;
            public GameObject go_winEnemyFishery;
            public GameObject go_winReady;
            public Text txt_winReFBA;
            public GameObject go_loseMain;
            public GameObject go_loseEnemyFishery;
            public GameObject go_loseReady;
            public Text txt_loseReFBA;
        }

        /// <summary> 랜딩 UI </summary>
        public LandingUI landingUI;

        /// <summary> 아이템 획득 UI </summary>
        public ResultItemUI resultItemUI;

        public FBAUi fBAUi;

        public float fishSize;                      // 물고기 크기
        public float expGet;                        // 경험치
        public int moneyGet;                        // 돈

        /// <summary>
        /// Last battle result, stored by SetFBAResultData and read by the grade, win and lose
        /// panels.
        /// </summary>
        FBAResultData fBAResultData;
        FBAFirstGradeData fBAFirstGradeData;
        /// <summary>
        /// Pending-popup flags read by CheckPopup in the order up, down, first, then win/lose. Each
        /// touch handler clears its flag before calling CheckPopup again.
        /// </summary>
        bool isFirstGrade = false;
        bool isGradeUp = false;
        bool isGradeDown = false;
        bool isWin = false;
        /// <summary>
        /// Set when ShowResultPopup has swapped the main camera for the popup camera.
        /// SetFBAResultData resets it, so each new battle result swaps the cameras once.
        /// </summary>
        bool isFBACamSet = false;

        bool isDropItem = false;

        [HideInInspector]
        public GameManager gm;
        /// <summary>
        /// True while looted-item cards are waiting to be revealed or dismissed. It blocks
        /// OnClickConfirm and OnClickFishTank until OnClickItemList clears it.
        /// </summary>
        bool isRobberyItem = false;
        int robberyCount;
        public Transform tr_help;

        public Character localCharacter;
        public ResultRelicsAnim resultRelicsAnim;
        /// <summary> fba 결과 창 캐릭터 세팅 </summary>
        Vector3 fBAManWinPos = new Vector3(3.54f, 1.05f, -0.39f);
        Vector3 fBAManWinAngle = new Vector3(0, -63.23f, 0);
        Vector3 fBAManLosePos = new Vector3(3.82f, 1.05f, -0.47f);
        Vector3 fBAManLoseAngle = new Vector3(0, 130, 0);

        Vector3 fBAWomanWinPos = new Vector3(3.592f, 1.074f, -0.436f);
        Vector3 fBAWomanWinAngle = new Vector3(0, -76, 0);
        Vector3 fBAWomanLosePos = new Vector3(3.82f, 1.05f, -0.47f);
        Vector3 fBAWomanLoseAngle = new Vector3(0, 130, 0);
        #endregion

        #region local variable

        public delegate void CoinAniDelegate();

        public CoinAniDelegate doneDelegate;
        [HideInInspector]
        public FishingResultData resultData;
        #endregion

        #region property
        /// <summary>
        /// Write-only property; the setter only stores the callback in doneDelegate.
        /// </summary>
        public CoinAniDelegate OnCoinAniDone
        {
            set { doneDelegate = value; }
        }
        #endregion



        #region Unity

        /// <summary>
        /// Runs as a coroutine so it can wait. The GameManager lookup comes first because almost
        /// every other method here reads gm.
        /// </summary>
        IEnumerator Start()
        {
            gm = FindObjectOfType<GameManager>();

            yield return new WaitForSeconds(1);
        }
        #endregion

        #region event
        /// <summary>
        /// Stores the result without touching any UI. Later calls to GetFishLength, GetFishGrade
        /// and GetStylishPoint all read this field.
        /// </summary>
        public void SetResultDataOnly(FishingResultData resultData)
        {
            this.resultData = resultData;
        }

 

        /// <summary>
        /// 랜딩데이터 세팅
        /// </summary>
        /// <param name="resultData">Result data.</param>
        public void SetResultData(FishingResultData resultData)
        {
            // Reset the grade display and empty the medal lists first, so medals from an earlier
            // catch never replay.
            this.resultData = resultData;

            landingUI.fishGrade.Init();
            landingUI.listMedal.Clear();
            landingUI.listMedalAudio.Clear();

            // All five medals start hidden. IEnumMedalAnim activates only those that were queued
            // below.
            landingUI.animBigFish.gameObject.SetActive(false);
            landingUI.animSpecial.gameObject.SetActive(false);
            landingUI.animNewRecord.gameObject.SetActive(false);
            landingUI.animQuest.gameObject.SetActive(false);
            landingUI.animNewFish.gameObject.SetActive(false);

            // The order of these checks fixes the playback order: big fish, new fish, new record,
            // quest, special.
            if (resultData.isBigFish)
            {
                landingUI.listMedal.Add(landingUI.animBigFish);
                landingUI.listMedalAudio.Add(landingUI.audioBigFish);
            }

            if (resultData.isNewFish)
            {
                landingUI.listMedal.Add(landingUI.animNewFish);
                landingUI.listMedalAudio.Add(landingUI.audioNewFish);
            }

            if (resultData.isNewRecord)
            {
                landingUI.listMedal.Add(landingUI.animNewRecord);
                landingUI.listMedalAudio.Add(landingUI.audioNewRecord);
            }

            if (resultData.isQuestDone)
            {
                landingUI.listMedal.Add(landingUI.animQuest);
                landingUI.listMedalAudio.Add(landingUI.audioQuest);
            }

            if (resultData.isSpecial)
            {
                landingUI.listMedal.Add(landingUI.animSpecial);
                landingUI.listMedalAudio.Add(landingUI.audioSpecial);
            }

            landingUI.txt_fishName.text = Localization.Instance.Get("fish_" + resultData.fishSeq);
            // Counting labels start empty so IEnumDataAnim can fill them in one after another.
            landingUI.txt_fishSize.text = string.Empty;                                         // (최종 물고기 크기 = 총물고기 크기 * 최종 물고기 비율) 
            landingUI.txt_myBestSize.text = string.Empty;
            landingUI.txt_expGet.text = string.Empty;
            landingUI.txt_fishExpGet.text = string.Empty;
            landingUI.txt_maxCombo.text = string.Empty;
            landingUI.txt_stylishPoint.text = string.Empty;                                     // 멋스러움 포인트 수치
            landingUI.txt_buffCount.text = string.Empty;

            // Without a global top record the panel shows "World" and half the standard size, cast
            // to int. For example, a standardFishSize of 81 gives (int)40.5 = 40.
            if (resultData.rankingDataGlobalTop != null)
            {
                landingUI.globalRankingUi.txt_nick.text = resultData.rankingDataGlobalTop.nick;
                landingUI.globalRankingUi.txt_record.text = FishInfo.ParseSizeStringToInteger((int)resultData.rankingDataGlobalTop.size);
            }
            else
            {
                landingUI.globalRankingUi.txt_nick.text = "World";
                landingUI.globalRankingUi.txt_record.text = FishInfo.ParseSizeStringToInteger((int)(resultData.standardFishSize / 2));
            }
            // Friend widgets toggle as a group: the length, info and icon objects show when a
            // friend record exists, and the no-data object shows otherwise.
            bool isFriendData = false;
            if (resultData.rankingDataFriendTop != null)
            {
                landingUI.friendRankingUi.txt_nick.text = resultData.rankingDataFriendTop.nick;
                landingUI.friendRankingUi.txt_record.text = FishInfo.ParseSizeStringToInteger((int)resultData.rankingDataFriendTop.size);
                isFriendData = true;
            }
            else
            {
            }
            landingUI.go_friendLength.SetActive(isFriendData);
            landingUI.go_friendInfo.SetActive(isFriendData);
            landingUI.go_friendIcon.SetActive(isFriendData);
            landingUI.go_friendNodata.SetActive(!isFriendData);
        }

        /// <summary>
        /// Marks that an item reveal must follow the medals and records how many cards it has,
        /// which later picks the reveal animation. Card slots are chosen by count so the layout
        /// stays centred: one item goes to the middle slot 1, two items to slots 0 and 2, and three
        /// fill slots 0 to 2. Any other count fills no card but still sets the flag and count.
        /// </summary>
        public void SetRobberyItemInfo(List<ResultCardData> itemList)
        {
            isRobberyItem = true;
            robberyCount = itemList.Count;
            if (itemList.Count == 1)
            {
                resultItemUI.itemCard[1].SetItemInfo(ItemDatabase.Instance.GetAllItemDictionary()[itemList[0].itemSeq], itemList[0].itemCount, true);
            }
            else if (itemList.Count == 2)
            {
                resultItemUI.itemCard[0].SetItemInfo(ItemDatabase.Instance.GetAllItemDictionary()[itemList[0].itemSeq], itemList[0].itemCount, true);
                resultItemUI.itemCard[2].SetItemInfo(ItemDatabase.Instance.GetAllItemDictionary()[itemList[1].itemSeq], itemList[1].itemCount, true);
            }
            else if (itemList.Count == 3)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    resultItemUI.itemCard[i].SetItemInfo(ItemDatabase.Instance.GetAllItemDictionary()[itemList[i].itemSeq], itemList[i].itemCount, true);
                }
            }

            resultRelicsAnim.SetItemList(itemList);
        }

        /// <summary>
        /// 리워드 카운팅 애니메이션
        /// </summary>
        public void SetLandingAnimEvent()
        {
            // Doubling the time scale halves every WaitForSeconds in the counting coroutine.
            // IEnumDataAnim sets it back to 1 at its end, and CloseResult does the same if the
            // coroutine is stopped early.
            Time.timeScale = 2;

            // Started by name so CloseResult can stop it with StopCoroutine(string).
            StartCoroutine("IEnumDataAnim");
        }
        /// <summary>
        /// 좌측 데이터 애니메이션
        /// </summary>
        public IEnumerator IEnumDataAnim()
        {
            // Length of each counting step in scaled seconds. At time scale 2 each step lasts
            // about 0.15 real seconds.
            float duration = 0.3f;

            // 물고기 크기
            float countingLength = 0;

            // The fish-size count lasts exactly as long as the counting clip, so sound and number
            // end together.
            landingUI.audioFishData.clip = gm.sound.uiCounting;
            countingLength = landingUI.audioFishData.clip.length;
            landingUI.audioFishData.Play();

            float fishSize = GetFishLength();

            TextIncreaseManager.Instance.SetTextIncreaseDot(landingUI.txt_fishSize, fishSize, 2, countingLength, "{0}", false, 0.5f);
            yield return new WaitForSeconds(countingLength);

            landingUI.audioFishData.clip = gm.sound.uiCountingEnd;
            landingUI.audioFishData.Play();

            TextIncreaseManager.Instance.SetTextIncreaseDot(landingUI.txt_myBestSize, resultData.priviousBestSize, 2, duration, "{0} cm", false, 1f);
            yield return new WaitForSeconds(duration);

            // In the normal-fishing tutorial, the tutorial moves on to its next step once the size
            // lines have been shown.
            if (Statics.IsTutorial())
            {
                if (gm.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
                {
                    gm.tutorialManager.SetNormalFishingTutorialNextStep();
                }
            }

            // 경험치 획득
            if (UserInfo.Instance().isx3Mode)
            {
                landingUI.txt_expGet.color = new Color(83f / 255f, 1, 0f);
            }
            else
            {
                landingUI.txt_expGet.color = Color.white;
            }
            // Cuts off any fractional part before the counter shows exp and before coin is used
            // later.
            resultData.exp = (int)resultData.exp;
            resultData.coin = (int)resultData.coin;
            if (UserInfo.Instance().GetBonusExpCnt() > 0)
            {
                landingUI.txt_expGet.color = new Color(83f / 255f, 1, 0f, 1);
            }
            else
            {
                landingUI.txt_expGet.color = Color.white;
            }
            TextIncreaseManager.Instance.SetTextIncrease(landingUI.txt_expGet, 0, resultData.exp, duration, false, "{0} xp");
            yield return new WaitForSeconds(duration);

            landingUI.txt_fishExpGet.color = Color.white;
            // Fish exp always starts at 1. It is raised to the grade value further down only when
            // the grade is above 1.
            landingUI.txt_fishExpGet.text = "1";

            // 연타
            TextIncreaseManager.Instance.SetTextIncrease(landingUI.txt_maxCombo, 0, resultData.maxCombo, duration, false, string.Empty);
            yield return new WaitForSeconds(duration);

            // 붕어빵
            string percent = "0";
            // The success rate is skipped when there were no buff events at all, which avoids
            // dividing by zero. For example, 3 successes and 1 debuff give 3/4 = 75%, shown as
            // "75% (3/4)".
            if (resultData.debuffCount + resultData.buffSuccessCount != 0)
            {
                percent = (((float)resultData.buffSuccessCount / (float)(resultData.debuffCount + resultData.buffSuccessCount)) * 100).ToString("N0");
            }

            landingUI.txt_buffCount.text = string.Format("{0}% ({1}/{2})", percent, resultData.buffSuccessCount, resultData.debuffCount + resultData.buffSuccessCount);


            // 멋스러움
            float stylishPoint = GetStylishPoint();
            TextIncreaseManager.Instance.SetTextIncrease(landingUI.txt_stylishPoint, 0f, stylishPoint, duration, false, string.Empty);
            yield return new WaitForSeconds(duration);
            SetStylishMark(stylishPoint);

            // The medal sequence is chained from the grade animation's end callback, so it runs
            // only if FishGrade fires OnGradeAnimEnd after SetGrade.
            landingUI.fishGrade.OnGradeAnimEnd = () => {
                StartCoroutine("IEnumMedalAnim");
            };
            landingUI.fishGrade.SetGrade(GetFishGrade());


            yield return new WaitForSeconds(0.1f);

            // Camera shake lands just after the grade mark appears.
            gm.ShakeCameraRotation(0.1f, 1);
            // For grades 2 to 5 the fish exp counts up in green from 1 to the grade number. For
            // example, grade 4 counts 1 to 4 and shows "4 xp".
            if (GetFishGrade() > 1)
            {
                yield return new WaitForSeconds(0.3f);

                landingUI.txt_fishExpGet.color = new Color(83f / 255f, 1, 0f);
                TextIncreaseManager.Instance.SetTextIncrease(landingUI.txt_fishExpGet, 1, GetFishGrade(), duration, false, "{0} xp");
                yield return new WaitForSeconds(duration);
            }

            // Normal speed comes back here, so everything after counting, including medals and
            // items, may run at time scale 2 until this point.
            Time.timeScale = 1;
        }
        /// <summary>
        /// 우측 메달 애니메이션 
        /// </summary>
        public IEnumerator IEnumMedalAnim()
        {
            // Each medal is activated, played, given its sound and a vibration, and then the loop
            // waits for the length of the medal clip before the next one.
            if (landingUI.listMedal.Count > 0)
            {
                for (int i = 0; i < landingUI.listMedal.Count; i++)
                {
                    landingUI.listMedal[i].gameObject.SetActive(true);
                    landingUI.listMedal[i].Play("Medal_ani", 0);

                    landingUI.listMedalAudio[i].clip = gm.sound.uiMedal;
                    landingUI.listMedalAudio[i].Play();
                    gm.Vibration(50, 1);

                    // Waiting one physics step lets the Animator enter Medal_ani, so the state
                    // length read next is the medal clip's.
                    yield return new WaitForFixedUpdate();
                    yield return new WaitForSeconds(landingUI.listMedal[i].GetCurrentAnimatorStateInfo(0).length);
                }

                // Emptied after playing so a later call cannot replay the same medals.
                landingUI.listMedal.Clear();

            }

            // The item reveal runs only after every medal has finished.
            if (isRobberyItem)
                StartCoroutine("IEnumItemAnim");

            yield return null;
        }

        /// <summary>
        /// Shows the item panel with the backlight. It plays the one-, two- or three-item effect
        /// that matches robberyCount, and turns on the info and touch prompt when that effect ends.
        /// </summary>
        IEnumerator IEnumItemAnim()
        {
            resultItemUI.go_getInfo.SetActive(false);
            resultItemUI.go_touchMsg.SetActive(false);
            resultItemUI.go_resultItemUi.SetActive(true);
            resultItemUI.anim_backlight.Play("Back_light_effect",0,0);


            if (robberyCount == 1)
            {
                resultItemUI.anim_itemAnim.Play("Rob_Result_Effect",0,0);
            }
            else if (robberyCount == 2)
            {
                resultItemUI.anim_itemAnim.Play("Rob_Result_Effect_02",0,0);
            }
            else if (robberyCount == 3)
            {
                resultItemUI.anim_itemAnim.Play("Rob_Result_Effect_03",0,0);
            }

            // One physics step lets the chosen state start before its length is read.
            yield return new WaitForFixedUpdate();
            float time = 0;
            // If the state still reports zero length, it waits 0.1 s more and takes those 0.1 s
            // off the final wait. For example, a 2.0 s clip read late gives 0.1 + 1.9 = 2.0 s in
            // all.
            if(resultItemUI.anim_itemAnim.GetCurrentAnimatorStateInfo(0).length==0)
            {
                yield return new WaitForSeconds(0.1f);
                time = 0.1f;
            }
            yield return new WaitForSeconds(resultItemUI.anim_itemAnim.GetCurrentAnimatorStateInfo(0).length-time);
            resultItemUI.go_getInfo.SetActive(true);
            resultItemUI.go_touchMsg.SetActive(true);
            yield return null;
        }
        /// <summary>
        /// 리조트 창 클로즈
        /// </summary>
        public void CloseResult()
        {
            // Restores normal speed and stops all three named coroutines, so closing during
            // counting or medals leaves nothing running or sped up.
            Time.timeScale = 1;
            
            StopCoroutine("IEnumMedalAnim");
            StopCoroutine("IEnumDataAnim");
            StopCoroutine("IEnumItemAnim");
            landingUI.fishGrade.EndAudio();
            gm.ui.cg_landing.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows one battle popup per call, in fixed priority: grade up, grade down, first grade,
        /// then win or lose. The touch handlers for the first three clear their flag and call back
        /// here, so the popups follow one another and the win/lose panel comes last.
        /// </summary>
        public void CheckPopup()
        {
            if(isGradeUp)
            {
                ShowGradeUp();
            }
            else if(isGradeDown)
            {
                ShowGradeDown();
            }
            else if( isFirstGrade)
            {
                ShowFirstGrade();
            }
            else
            {
                gm.ui.go_light.SetActive(false);
                if(isWin)
                {
                    ShowFBAWin();
                }
                else
                {
                    ShowFBALose();
                }
            }

            // ShowResultPopup swaps cameras only on its first call after SetFBAResultData, so
            // calling it here again is harmless.
            ShowResultPopup();
        }

        /// <summary>
        /// Fills three reward slots: slots below the item count get the item icon, and the rest get
        /// a null sprite and the no-reward marker. Every icon starts hidden until
        /// PlayWinRobberyItemAnim reveals it.
        /// </summary>
        public void SetFBARobberyItemInfo(List<ResultCardData> itemList)
        {
            for(int i=0; i<3; i++)
            {
                if (i < itemList.Count)
                {
                    fBAUi.img_robberyItem[i].sprite = ItemDatabase.Instance.GetAllItemDictionary()[itemList[i].itemSeq].getIconSprite(1);
                    fBAUi.go_noReward[i].SetActive(false);
                }
                else
                {
                    fBAUi.img_robberyItem[i].sprite = null;
                    fBAUi.go_noReward[i].SetActive(true);
                }
                fBAUi.img_robberyItem[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Must be called after SetFBAResultData, because that method sets isFirstGrade back to
        /// false.
        /// </summary>
        public void SetFBAFirstGradeData(FBAFirstGradeData fBAFirstGradeData)
        {
            this.fBAFirstGradeData = fBAFirstGradeData;
            isFirstGrade = true;
        }

        public void SetFBAResultData(FBAResultData fBAResultData, bool isWin)
        {
            // Resets every popup flag, then sets grade up or grade down by comparing tiers. Equal
            // tiers set neither, so CheckPopup goes straight to the win/lose panel.
            this.fBAResultData = fBAResultData;
            this.isWin = isWin;
            isFBACamSet = false;
            isGradeUp = false;
            isFirstGrade = false;
            isGradeDown = false;

            if(fBAResultData.beforeTier < fBAResultData.afterTier)
            {
                isGradeUp = true;
            }
            else if(fBAResultData.beforeTier > fBAResultData.afterTier)
            {
                isGradeDown = true;
            }

            // The battle character is spawned once and only moved on later results.
            if (fBAUi.character == null)
            {
                MakeCharacter(isWin);
            }
            else
            {
                SetCharacter(isWin);
            }
        }

        /// <summary>
        /// Spawns the selected character under the battle panel. Selection 2 uses the second
        /// position set at 0.9 scale, and any other value uses the first set at unit scale. It then
        /// flags the object with isNoGameCharacter and gives it the currently equipped rod.
        /// </summary>
        void MakeCharacter(bool isWin)
        {
            if (UserInfo.Instance().selectCharacter == 2)
            {
                if (isWin)
                {
                    fBAUi.character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(),
                                                                        fBAUi.tr_fBACharacterPanel, fBAWomanWinPos, fBAWomanWinAngle, new Vector3(0.9f, 0.9f, 0.9f)).GetComponent<Character>();
                }
                else
                {
                    fBAUi.character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(),
                                                                        fBAUi.tr_fBACharacterPanel, fBAWomanLosePos, fBAWomanLoseAngle, new Vector3(0.9f, 0.9f, 0.9f)).GetComponent<Character>();
                }
            }
            else
            {
                if (isWin)
                {
                    fBAUi.character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(),
                                                                        fBAUi.tr_fBACharacterPanel, fBAManWinPos, fBAManWinAngle, Vector3.one).GetComponent<Character>();
                }
                else
                {
                    fBAUi.character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(),
                                                                        fBAUi.tr_fBACharacterPanel, fBAManLosePos, fBAManLoseAngle, Vector3.one).GetComponent<Character>();
                }
            }

            fBAUi.character.isNoGameCharacter = true;
            fBAUi.character.ChangeRod(UserInfo.Instance().equipRod.item.itemSeq, false);
        }

        /// <summary>
        /// Moves an existing battle character to the win or lose pose. It uses the same selection-2
        /// split as MakeCharacter but leaves scale and rod unchanged.
        /// </summary>
        void SetCharacter(bool isWin)
        {
            if (UserInfo.Instance().selectCharacter == 2)
            {
                if (isWin)
                {
                    fBAUi.character.transform.localPosition = fBAWomanWinPos;
                    fBAUi.character.transform.localEulerAngles = fBAWomanWinAngle;
                }
                else
                {
                    fBAUi.character.transform.localPosition = fBAWomanLosePos;
                    fBAUi.character.transform.localEulerAngles = fBAWomanLoseAngle;
                }
            }
            else
            {
                if (isWin)
                {
                    fBAUi.character.transform.localPosition = fBAManWinPos;
                    fBAUi.character.transform.localEulerAngles = fBAManWinAngle;
                }
                else
                {
                    fBAUi.character.transform.localPosition = fBAManLosePos;
                    fBAUi.character.transform.localEulerAngles = fBAManLoseAngle;
                }
            }
        }

        /// <summary>
        /// The popup background is opened before the first-grade reward panel is shown. Coin and
        /// cash use "n0" group separators, so 12000 shows as "12,000" in an English culture.
        /// </summary>
        void ShowFirstGrade()
        {
            fBAUi.firstRank.SetFABGradeMark(fBAFirstGradeData.grade);
            fBAUi.txt_firstReward01.text = fBAFirstGradeData.coin.ToString("n0");
            fBAUi.txt_firstReward02.text = fBAFirstGradeData.cash.ToString("n0");
            ShowResultPopup();
            fBAUi.go_fristReward.SetActive(true);
        }

        /// <summary>
        /// The old tier mark shows first. The new mark swaps in at 0.45 s, and the aura with the
        /// touch-to-continue button follows at 1.2 s. Touch stays disabled until then, so the
        /// sequence cannot be skipped.
        /// </summary>
        void ShowGradeUp()
        {
            fBAUi.beforeRank.SetFABGradeMark(fBAResultData.beforeTier);
            fBAUi.beforeRank.gameObject.SetActive(true);

            fBAUi.afterRank.SetFABGradeMark(fBAResultData.afterTier);
            fBAUi.afterRank.gameObject.SetActive(false);

            fBAUi.txt_upRank.text = fBAResultData.afterRp.ToString();

            fBAUi.go_rankUpTouchScreen.SetActive(false);
            fBAUi.btn_rankUpTouch.interactable = false;

            fBAUi.go_rankup.SetActive(true);

            // Invoke uses scaled time, so these delays shrink if the time scale is still above 1.
            Invoke("UpRankShow", 0.45f);
            Invoke("UpRankBackAnimPlay", 1.2f);
        }

        void UpRankShow()
        {
            fBAUi.beforeRank.gameObject.SetActive(false);
            fBAUi.afterRank.gameObject.SetActive(true);
        }

        void UpRankBackAnimPlay()
        {
            fBAUi.anim_rankUp.Play("Grade_Advancement_Back_Aura", 0, 0);

            fBAUi.go_rankUpTouchScreen.SetActive(true);
            fBAUi.btn_rankUpTouch.interactable = true;
        }

        /// <summary>
        /// Both tier marks are set and faded by CanvasGroup alpha rather than by activation.
        /// DownRankBackAnimPlay flips the alphas and enables touch after 2.2 s.
        /// </summary>
        void ShowGradeDown()
        {
            fBAUi.downBeforeRank.SetFABGradeMark(fBAResultData.beforeTier);
            fBAUi.downAfterRank.SetFABGradeMark(fBAResultData.afterTier);

            fBAUi.txt_downRank.text = fBAResultData.afterRp.ToString();

            fBAUi.go_rankDownTouchScreen.SetActive(false);
            fBAUi.btn_rankDownTouch.interactable = false;

            fBAUi.cg_downBeforeRank.alpha = 1;
            fBAUi.cg_downAfterRank.alpha = 0;

            fBAUi.go_rankDown.SetActive(true);

            Invoke("DownRankBackAnimPlay", 2.2f);
        }

        void DownRankShow()
        {
            fBAUi.beforeRank.gameObject.SetActive(false);
            fBAUi.afterRank.gameObject.SetActive(true);
        }

        void DownRankBackAnimPlay()
        {
            fBAUi.anim_rankDown.Play("Grade_DownGrade_Back_Aura", 0, 0);

            fBAUi.cg_downBeforeRank.alpha = 0;
            fBAUi.cg_downAfterRank.alpha = 1;

            fBAUi.go_rankDownTouchScreen.SetActive(true);
            fBAUi.btn_rankDownTouch.interactable = true;
        }

        /// <summary>
        /// Runs the grade-down sequence with fixed tiers and a fixed RP text, without needing any
        /// battle result.
        /// </summary>
        public void TestGradeUp()
        {
            fBAUi.downBeforeRank.SetFABGradeMark(7);
            fBAUi.downAfterRank.SetFABGradeMark(2);

            fBAUi.txt_downRank.text = "5555";

            fBAUi.go_rankDownTouchScreen.SetActive(false);
            fBAUi.btn_rankDownTouch.interactable = false;

            fBAUi.cg_downBeforeRank.alpha = 1;
            fBAUi.cg_downAfterRank.alpha = 0;

            fBAUi.go_rankDown.SetActive(true);

            Invoke("DownRankBackAnimPlay", 2.2f);
        }

        /// <summary>
        /// Win timeline from this call: slide sound at 0.4 s, fish icons from 0.45 s, loot from
        /// 1.05 s, a perfect banner at 1.25 s when three fish were taken, and the direct-fishing
        /// button at 2.05 s.
        /// </summary>
        void ShowFBAWin()
        {
            if (SoundManager.ins != null)
            {
                SoundManager.ins.ChangeBgm(gm.sound.bgmFBASuccess, 1f, false);
            }

            // Fish icons start hidden; PlayWinFishAnim shows one per fish taken.
            for (int i = 0; i < fBAUi.img_getFish.Length; i++)
            {
                fBAUi.img_getFish[i].gameObject.SetActive(false);
            }

            fBAUi.txt_winTotalRp.text = fBAResultData.afterRp.ToString();
            // The gain is afterRp minus beforeRp. For example, 1200 to 1250 shows "+ 50".
            fBAUi.txt_winUpRp.text = string.Format("+ {0}", fBAResultData.afterRp - fBAResultData.beforeRp);
            fBAUi.go_win.SetActive(true);
            fBAUi.go_lose.SetActive(false);
            fBAUi.anim_win.Play("Fishery_Attack_Win");

            StartCoroutine("PlayWinFishAnim");
            Invoke("PlayFBASlideSound", 0.4f);
            if (fBAResultData.robberyItemCount > 0)
            {
                StartCoroutine("PlayWinRobberyItemAnim");
            }
            else
            {
                // With no loot, every slot shows the no-reward marker and the reward animators are
                // disabled, so they cannot play an appear effect.
                for(int i=0; i<fBAUi.go_noReward.Length; i++)
                {
                    fBAUi.go_noReward[i].SetActive(true);
                    fBAUi.anim_reward[i].enabled = false;
                    fBAUi.img_robberyItem[i].gameObject.SetActive(false);
                }
            }

            if (fBAResultData.killFishCount == 3)
            {
                Invoke("PlayPerfectAnim", 1.25f);
            }

            // An emerald shows for each of the first killFishCount slots. For example, 2 kills
            // light slots 0 and 1.
            for (int i = 0; i < fBAUi.go_emerald.Length; i++)
            {
                if (i < fBAResultData.killFishCount)
                {
                    fBAUi.go_emerald[i].SetActive(true);
                }
                else
                {
                    fBAUi.go_emerald[i].SetActive(false);
                }
            }

            Invoke("PlayDirectFishing", 2.05f);

            // In revenge mode the main, enemy-fishery and ready buttons are hidden and the retry
            // label reads as a confirm button. OnClickReFBA then goes to the lobby instead of
            // starting a new battle.
            if(Statics.isRevenge)
            {
                fBAUi.go_winMain.SetActive(false);
                fBAUi.go_winEnemyFishery.SetActive(false);
                fBAUi.go_winReady.SetActive(false);
                fBAUi.txt_winReFBA.text = Localization.Instance.Get("common_comfrim");
            }
            else
            {
                fBAUi.go_winMain.SetActive(true);
                fBAUi.go_winEnemyFishery.SetActive(true);
                fBAUi.go_winReady.SetActive(true);
                fBAUi.txt_winReFBA.text = Localization.Instance.Get("game_fba_restart");
            }
        }

        void PlayFBASlideSound()
        {
            if (SoundManager.ins != null)
            {
                SoundManager.ins.PlayCommonSingle(gm.sound.fbaSuccessSlide);
            }
        }

        /// <summary>
        /// Shows each taken fish 0.1 s apart, with a sound and a vibration. killFishCount must not
        /// exceed the length of img_getFish and anim_fish.
        /// </summary>
        IEnumerator PlayWinFishAnim()
        {
            yield return new WaitForSeconds(0.45f);
            for (int i = 0; i < fBAResultData.killFishCount; i++)
            {
                fBAUi.img_getFish[i].gameObject.SetActive(true);
                fBAUi.anim_fish[i].Play("Fish_Collect_Effect", 0, 0);
                if (SoundManager.ins != null)
                {
                    SoundManager.ins.PlayCommonSingle(gm.sound.fishMark);                    
                }
                gm.Vibration(50, 1);
                yield return new WaitForSeconds(0.1f);
            }
            yield return null;
        }

        /// <summary>
        /// The animator is enabled before playing, because a result with no loot leaves it
        /// disabled. robberyItemCount must not exceed the three reward slots.
        /// </summary>
        IEnumerator PlayWinRobberyItemAnim()
        {
            yield return new WaitForSeconds(1.05f);

            for (int i = 0; i < fBAResultData.robberyItemCount; i++)
            {
                fBAUi.img_robberyItem[i].gameObject.SetActive(true);
                fBAUi.anim_reward[i].enabled = true;
                fBAUi.anim_reward[i].Play("Ani_Loot_Appear_Effect", 0, 0);
                yield return new WaitForSeconds(0.15f);
            }
            yield return null;
        }

        void PlayPerfectAnim()
        {
            fBAUi.anim_perfect.Play("Ani_Fishery_Perfect_Font", 0, 0);
        }

        void PlayDirectFishing()
        {
            fBAUi.anim_directGo.Play("Ani_Fishery_Immediately_BTN", 0, 0);
        }

        /// <summary>
        /// The loss is beforeRp minus afterRp. For example, 1200 to 1170 shows "- 30". The same
        /// revenge-mode button layout as the win panel is applied.
        /// </summary>
        void ShowFBALose()
        {
            if (SoundManager.ins != null)
            {
                SoundManager.ins.ChangeBgm(gm.sound.bgmFBAFail, 1f, false);
            }

            fBAUi.txt_loseTotalRp.text = fBAResultData.afterRp.ToString();
            fBAUi.txt_loseDownRp.text = string.Format("- {0}", fBAResultData.beforeRp - fBAResultData.afterRp);

            fBAUi.go_win.SetActive(false);
            fBAUi.go_lose.SetActive(true);
            fBAUi.anim_lose.Play("Lose_anim");

            Invoke("PlayFailDirectFishing", 1.05f);

            if(Statics.isRevenge)
            {
                fBAUi.go_loseMain.SetActive(false);
                fBAUi.go_loseEnemyFishery.SetActive(false);
                fBAUi.go_loseReady.SetActive(false);
                fBAUi.txt_loseReFBA.text = Localization.Instance.Get("common_comfrim");
            }
            else
            {
                fBAUi.go_loseMain.SetActive(true);
                fBAUi.go_loseEnemyFishery.SetActive(true);
                fBAUi.go_loseReady.SetActive(true);
                fBAUi.txt_loseReFBA.text = Localization.Instance.Get("game_fba_restart");
            }
        }

        void PlayFailDirectFishing()
        {
            fBAUi.anim_failDirectGo.Play("Ani_Fishery_Immediately_BTN", 0, 0);
        }
        
        /// <summary>
        /// On its first call per battle result it hides the main camera and shows the popup, its
        /// camera and the background. Later calls do nothing until SetFBAResultData resets the
        /// flag.
        /// </summary>
        void ShowResultPopup()
        {
            if(!isFBACamSet)
            {
                isFBACamSet = true;
                gm.cameraMain.gameObject.SetActive(false);
                fBAUi.go_popup.SetActive(true);
                fBAUi.go_cam.SetActive(true);
                fBAUi.go_fBAResultBg.SetActive(true);
            }
        }

        /// <summary>
        /// Outside revenge mode this sets ticket to 0 and then checks it, so it takes the
        /// RequestGetFbaInfo(true) branch.
        /// </summary>
        public void OnClickReFBA()
        {
            if(Statics.isRevenge)
            {
                OnClickLobby();
            }
            else
            {
                Time.timeScale = 1;
                UserInfo.Instance().ticket = 0;
                if (UserInfo.Instance().ticket <= 0)
                {
                    RequestGetFbaInfo(true);
                }
                else
                {
                    ShowGameUI();

                    gm.fishBallAttackController.SetNoTicketCheck();
                    gm.fishBallAttackController.OnClickStart();
                }
            }
        }

        /// <summary>
        /// Registers FBAUserCloseDelegate as the callback that restores this popup, then asks the
        /// server for the visited user's fishery.
        /// </summary>
        public void OnClickVisit()
        {
            gm.scenePopupControllers.enemyFisheryInfoManager.SetGameManager(gm);
            gm.scenePopupControllers.enemyFisheryInfoManager.SetInGameShowDelegate(FBAUserCloseDelegate);
            RequestGetFBAUserInfo(Statics.visitUserSeq);
        }

        public void OnClickFBAShow()
        {
            Time.timeScale = 1;
            RequestGetFbaInfo();
        }

        /// <summary>
        /// Loads the lobby scene at normal speed, with the loading screen parented to the popup.
        /// </summary>
        public void OnClickLobby()
        {
            Time.timeScale = 1;
            gm.ShowLoading(fBAUi.go_popup.transform, SeceneInfo.SECENE_LOBBY);
        }

        public void OnClickFirstGradeTouch()
        {
            isFirstGrade = false;
            fBAUi.go_fristReward.SetActive(false);
            CheckPopup();
        }

        /// <summary>
        /// Blocked while looted items are still showing. In the tutorial it proceeds only at the
        /// END step of normal fishing. It then switches to the equip-rod tutorial and puts the
        /// confirm button and tutorial manager back under their usual parents before the result
        /// closes and a new round starts.
        /// </summary>
        public void OnClickConfirm()
        {
            if (isRobberyItem == true)
                return;

            if (Statics.IsTutorial())
            {
                print("gm.tutorialManager.GetTutorialType () : " + gm.tutorialManager.GetTutorialType () + ", " + gm.tutorialManager.GetNormalFishingTutorialStep ());
                if (gm.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
                {
                    if (gm.tutorialManager.GetNormalFishingTutorialStep() == TutorialManager.NORMAL_FISHING_TUTORIAL_STEP.END)
                    {
                        gm.tutorialManager.SetTutorialType(TutorialManager.TUTORIAL_TYPE.EQUIP_ROD);
                        gm.tutorialManager.Init();
                        gm.tutorialManager.ui.go_dimmed.SetActive(false);
                        gm.tutorialManager.SetOffFinger();
                        landingUI.tr_confirmBtn.parent = gm.ui.cg_landing.transform;
                        gm.tutorialManager.transform.parent = gm.ui.cg_popup.transform; 
                        print("XXXXX : " + gm.tutorialManager.GetTutorialType());
                    }
                    else
                    {
                        return;
                    }
                }
            }

            CloseResult();
            gm.GameManagerStart();
        }

        /// <summary>
        /// The time scale is reset before the loot check, so even a blocked press restores normal
        /// speed.
        /// </summary>
        public void OnClickFishTank()
        {
            Time.timeScale = 1;

            if (isRobberyItem == true)
                return;

            Statics.LoadScene(SeceneInfo.SECENE_FISH_TANK, this.transform);
        }

        public void OnClickRankUpPopupTouch()
        {
            Time.timeScale = 1;
            fBAUi.go_rankup.SetActive(false);
            isGradeUp = false;
            CheckPopup();
        }

        public void OnClickRankDownPopupTouch()
        {
            Time.timeScale = 1;
            fBAUi.go_rankDown.SetActive(false);
            isGradeDown = false;
            CheckPopup();
        }

        /// <summary>
        /// Turns a tier number into a localized name. 1 is bronze, 2 to 4 are silver III to I, 5 to
        /// 7 are gold III to I, 8 and 9 use the masters and champion keys, and any other value
        /// gives bronze II.
        /// </summary>
        string GetGradeText(int grade)
        {
            switch (grade)
            {
                case 1:
                    return string.Format("{0}",
                        Localization.Instance.Get("common_bronze"));
                case 2:
                    return string.Format("{0}III",
                        Localization.Instance.Get("common_silver"));
                case 3:
                    return string.Format("{0}II",
                        Localization.Instance.Get("common_silver"));
                case 4:
                    return string.Format("{0}I",
                        Localization.Instance.Get("common_silver"));
                case 5:
                    return string.Format("{0}III",
                        Localization.Instance.Get("common_gold"));
                case 6:
                    return string.Format("{0}II",
                        Localization.Instance.Get("common_gold"));
                case 7:
                    return string.Format("{0}I",
                        Localization.Instance.Get("common_gold"));
                case 8:
                    return string.Format("{0}",
                        Localization.Instance.Get("common_masters"));
                case 9:
                    return string.Format("{0}",
                        Localization.Instance.Get("common_chapion"));
                default:
                    return string.Format("{0}II",
                        Localization.Instance.Get("common_bronze"));
            }
        }

        #endregion

        #region requestfunction

        /// <summary>
        /// First of two chained requests. It shows a progress indicator and, on status 0, passes
        /// the parsed reply to RequestGetFbaAchieveList. Other statuses and error or timeout
        /// results do nothing here.
        /// </summary>
        public void RequestGetFbaInfo(bool isNoTicketStart = false)
        {
            Statics.ShowProgress(transform);
            Dictionary<string, string> postDic = new Dictionary<string, string>();
            postDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

            ServerRequest sr = new ServerRequest(this, transform);
            sr.OnDone = (www, resultCode) =>
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData jd = JsonMapper.ToObject(www.text.Trim());

                    int status = -1;
                    int.TryParse(jd[Param.STATUS].ToString(), out status);
                    switch (status)
                    {
                        case -1:
                            break;
                        case 0:
                            //신규리스트 요청
                            RequestGetFbaAchieveList(jd, isNoTicketStart);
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
            sr.GET(NetworkData.URL_GET_FBA_INFO_M, postDic, 0);
        }

        /// <summary>
        /// Second request of the chain. On status 0 it restores the in-game UI and hands both the
        /// earlier info JSON and this reply to the battle controller. The progress indicator from
        /// the first request is stopped only when this reply comes back with RESULT_OK.
        /// </summary>
        public void RequestGetFbaAchieveList(JsonData fabInfoData, bool isNoTicketStart = false)
        {
            Dictionary<string, string> postDic = new Dictionary<string, string>();
            postDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

            ServerRequest sr = new ServerRequest(this, transform);
            sr.OnDone = (www, resultCode) =>
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData jd = JsonMapper.ToObject(www.text.Trim());

                    int status = -1;
                    int.TryParse(jd[Param.STATUS].ToString(), out status);
                    switch (status)
                    {
                        case -1:
                            break;
                        case 0:
                            ShowGameUI();
                            gm.fishBallAttackController.ShowFishBallAttack(gm.BackDelegate,
                                fabInfoData, jd, isNoTicketStart);
                            break;
                    }
                    Statics.StopProgress();
                }
                else if (resultCode == NetworkData.RESULT_ERROR)
                {
                }
                else if (resultCode == NetworkData.RESULT_TIMEOUT)
                {
                }
            };
            sr.GET(NetworkData.URL_GET_FBA_ACHIEVELIST_M, postDic, 0);
        }

        /// <summary>
        /// Swaps the battle result popup for the in-game HUD. The fighting canvas goes to overlay
        /// mode, fighting and top bar are made fully visible, and the tension group is faded out.
        /// fBAUi.character must already exist, which SetFBAResultData ensures.
        /// </summary>
        void ShowGameUI()
        {
            TopHUDController.Instance.ShowBackButton();
            fBAUi.go_fBAResultBg.SetActive(false);
            fBAUi.character.gameObject.SetActive(false);
            fBAUi.go_popup.SetActive(false);
            gm.ui.canvasFighting.renderMode = RenderMode.ScreenSpaceOverlay;
            gm.ui.go_ExcitingTime.SetActive(false);
            gm.ui.cg_fighting.gameObject.SetActive(true);
            gm.ui.cg_topbar.gameObject.SetActive(true);
            gm.ui.cg_fighting.alpha = 1;
            gm.ui.cg_topbar.alpha = 1;
            gm.ui.cg_tension.alpha = 0;
        }
             
        /// <summary>
        /// Dismisses the loot panel and clears isRobberyItem, which unblocks confirm and fish-tank
        /// buttons. In the normal-fishing tutorial it also moves the tutorial forward.
        /// </summary>
        public void OnClickItemList()
        {
            isRobberyItem = false; 
            resultItemUI.go_resultItemUi.SetActive(false);
            if (Statics.IsTutorial())
            {
                if (gm.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
                {
                    gm.tutorialManager.SetNormalFishingTutorialNextStep();
                }
            }
        }

        #endregion


        /// <summary>
        /// Ratio = 0.15 + bigFishRate/100 + style/1000 + mastery/10000, where mastery is map
        /// mastery times the map weight, capped at 1000. For example, bigFishRate 20, style 600,
        /// mastery 50 on map 4 (weight 4, mastery 200) give 0.15 + 0.2 + 0.6 + 0.02 = 0.97.
        /// </summary>
        public float GetFishLengthRatio()
        {
            float fishRatio = 0;
            float bigFishRate = 0;
            bigFishRate = gm.bigFishRate + UserInfo.Instance().getBigFishRate();
            int mastery = resultData.mapMastery * MapPoint(gm.stageInfo.mapId);
            if (mastery > 1000)
                mastery = 1000;
            fishRatio = 0.15f + (bigFishRate / 100) + (GetStylishPoint() / 1000) + ((float)mastery / 10000);

            return fishRatio;
        }

        /// <summary>
        /// Truncates the scaled size. For example, fishSize 100 at ratio 0.97 gives 97.
        /// </summary>
        public int GetFishLength()
        {
            return (int)(resultData.fishSize * GetFishLengthRatio());
        }

        /// <summary>
        /// Grades by ratio band: below 1.05 is 1, 1.05 to 1.2 is 2, 1.2 to 1.35 is 3, 1.35 to 1.5
        /// is 4, and 1.5 or more is 5. The normal-fishing tutorial always gets 5. For example, a
        /// ratio of 0.97 gives grade 1.
        /// </summary>
        public int GetFishGrade()
        {
            float fishRatio = GetFishLengthRatio();
            if (Statics.IsTutorial())
            {
                if (gm.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.NORMAL_FISHING)
                {
                    return 5;
                }
            }
            if (fishRatio < 1.05)
            {
                return 1;
            }
            else if (1.05 <= fishRatio && fishRatio < 1.2)
            {
                return 2;
            }
            else if (1.2 <= fishRatio && fishRatio < 1.35)
            {
                return 3;
            }
            else if (1.35 <= fishRatio && fishRatio < 1.5)
            {
                return 4;
            }
            else if (1.5 <= fishRatio)
            {
                return 5;
            }

            return 1;
        }

        /// <summary>
        /// Style = 300 + 350·buffs/dummies + 150·combo/buffs + combo·buffs, capped at 1000. A zero
        /// dummy or buff count is replaced by 1 to avoid dividing by zero. For example, 4 dummies,
        /// 2 buffs and combo 10 give 300 + 175 + 750 + 20 = 1245, capped to 1000, while all zeros
        /// give 650.
        /// </summary>
        public float GetStylishPoint()
        {
            float stylish = 0;

            float dummyCount = resultData.dummyCount;
            float buffCount = resultData.buffSuccessCount;
            float comboCount = resultData.maxCombo;

            if (dummyCount == 0)
                dummyCount = 1;
            if (buffCount == 0)
                buffCount = 1;

            stylish = 300 + (350 * (buffCount / dummyCount)) + (150 * (comboCount / buffCount)) + (comboCount * buffCount);
            if (stylish > 1000)
                stylish = 1000;

            return stylish;
        }

        void SetStylishMark(float stylishPoint)
        {
        }

        /// <summary>
        /// Weight that multiplies map mastery in GetFishLengthRatio. Any map id not listed gets the
        /// largest weight, 10.
        /// </summary>
        int MapPoint(int map)
        {
            switch (map)
            {
                //초보자 해변
                case 6:
                    return 2;
                //공포의 흡혈거미 바다
                case 5:
                    return 3;
                //코코넛 섬
                case 4:
                    return 4;
                //전설의 저수지
                case 3:
                    return 5;
                //태양의 신전
                case 2:
                    return 7;
                //시골 나루터
                default:
                    return 10;
            }
        }

        /// <summary>
        /// Fetches another user's fishery with this object's parent as the request host. On status
        /// 0 it hides the result popup by alpha and raycast blocking, rather than deactivating it,
        /// and shows the top bar and the enemy fishery view.
        /// </summary>
        public void RequestGetFBAUserInfo(int otherSeq)
        {
            Dictionary<string, string> postDic = new Dictionary<string, string>();
            postDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken.ToString());
            postDic.Add(Param.OTHER_SEQ, otherSeq.ToString());
            ServerRequest sr = new ServerRequest(this, transform.parent);
            sr.OnDone = (www, resultCode) =>
            {
                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData jd = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(jd[Param.STATUS].ToString(), out status);

                    switch (status)
                    {
                        case -1:
                            break;
                        case 0:
                            fBAUi.cg_popup.alpha = 0;
                            fBAUi.cg_popup.blocksRaycasts = false;
                            gm.ui.cg_topbar.gameObject.SetActive(true);
                            gm.ui.cg_topbar.alpha = 1;
                            gm.scenePopupControllers.enemyFisheryInfoManager.Show(jd, 0, otherSeq, gm.fbaDefUserInfo.nickName);
                            break;
                        case 103:
                            break;
                        case 301:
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
            sr.GET(NetworkData.URL_GET_FBA_ATKUSERINFO_M, postDic, 0);
        }

        /// <summary>
        /// Undoes what RequestGetFBAUserInfo did on success: it hides the top bar and makes the
        /// result popup visible and touchable again.
        /// </summary>
        public void FBAUserCloseDelegate()
        {
            gm.ui.cg_topbar.gameObject.SetActive(false);
            gm.ui.cg_topbar.alpha = 0;

            fBAUi.cg_popup.alpha = 1;
            fBAUi.cg_popup.blocksRaycasts = true;
        }
    }
}
