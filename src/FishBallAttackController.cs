/*
 * Runs the ranked ticket-based attack screen. ShowFishBallAttack parses the server's achievement
 * and info JSON, fills the player's stats, ticket icons and three ranking grids, and then starts
 * coroutines: one counts down to the weekly reset, one covers the Monday-morning wait window, and
 * one refills tickets. The start button checks tickets locally, then RequestSearch posts to the
 * server and hands a successful response to the matching controller. Back clears the grids and
 * either loads the lobby scene or calls the stored back delegate. The coroutines read fields that
 * SetData fills (ticket, remainTime, waitTime, isWait, hookEndDate), so the data must be set
 * before any timer starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FishBallAttackController : MonoBehaviour
{
    public FBAGradeMark fBAGradeMark;

    public UnityEngine.UI.Text txt_rankingPoint;
    public UnityEngine.UI.Text txt_ticketTimer;
    public UnityEngine.UI.Text txt_totalRanking;
    public UnityEngine.UI.Text txt_gradeRanking;
    public UnityEngine.UI.Text txt_myWinningRate;
    public UnityEngine.UI.Text txt_winningStreak;
    public UnityEngine.UI.Text txt_winCount;
    public UnityEngine.UI.Text txt_loseCount;
    public UnityEngine.GameObject go_rewardBtn;
    public UnityEngine.UI.Text txt_remainTime;
    public UnityEngine.UI.Image img_remainTime;
    public UnityEngine.GameObject go_startBtn;
    public UnityEngine.GameObject go_waitTime;
    public UnityEngine.UI.Text txt_waitTime;
    public UnityEngine.GameObject go_rewardNew;

    public UnityEngine.GameObject go_rankingListPrefab;
    /// <summary>
    /// Tab highlights and ranking grids are paired by index: 0 holds the overall list, 1 the tier
    /// list and 2 the friend list, as filled by SetData. OnClickRankingTab indexes both arrays with
    /// the tab array's length, so the two arrays need the same length.
    /// </summary>
    public UnityEngine.GameObject[] go_rankingListTab = new UnityEngine.GameObject[3];
    /// <summary>
    /// Each grid's parent is the object shown and hidden per tab. Back reads a ScrollRect from that
    /// parent, so the parent must carry one.
    /// </summary>
    public UnityEngine.GameObject[] go_rankingListGrid = new UnityEngine.GameObject[3];

    /// <summary>
    /// Set from the FBA_STATUS field in SetData: true only when the value is 1.
    /// </summary>
    private bool isFBAOpen;
    private int subGrade;
    /// <summary>
    /// Current ticket count. SetMyInfo sets it from the server, HookTimer increments it, and
    /// OnClickStart and CheckTicket read it.
    /// </summary>
    private int ticket;
    /// <summary>
    /// Milliseconds until the next ticket refill, as sent by the server. SetMyInfo turns it into
    /// hookEndDate by adding it to the current UTC time.
    /// </summary>
    private ulong hook_date;
    private System.DateTime hookEndDate;
    /// <summary>
    /// Seconds left until every pending refill is done. HookTimer counts it down one second per
    /// tick.
    /// </summary>
    private ulong userTimeRemaining;
    /// <summary>
    /// Seconds from now until local midnight at the start of next Monday. SetMyInfo computes it and
    /// CheckTimer reduces it in 60-second steps.
    /// </summary>
    private int remainTime;
    /// <summary>
    /// The length of the week in hours. CheckTimer uses it to turn the remaining days and hours
    /// into the fill ratio of img_remainTime.
    /// </summary>
    private int totalHour = 168; // 7일 (시간으로 환산)
    /// <summary>
    /// True on Monday before 06:00 local time, when starting is blocked. waitTime then holds the
    /// seconds left until 06:00.
    /// </summary>
    private bool isWait;
    private int waitTime;

    [HideInInspector]
    public LobbyController lobbyController;
    [HideInInspector]
    public renrira.GameManager gameManager;

    public UnityEngine.GameObject go_ticketLackPopup;
    public FBAMatchingController fbaMatchingController;
    public UnityEngine.GameObject go_rubyFBA;
    public UnityEngine.UI.Text txt_ruby;
    public UnityEngine.GameObject go_buyRuby;
    [HideInInspector]
    public bool isRubyFBA;
    [HideInInspector]
    public bool isBuyRuby;
    /// <summary>
    /// Both dictionaries are keyed by rewardOrder. On each SetAchieveData call, entries with the
    /// same order are overwritten. The dictionaries are never cleared, so entries missing from a
    /// later response stay from the earlier one.
    /// </summary>
    public Dictionary<int, GradeAttainmentInfo> dicGradeAttainmentInfo = new Dictionary<int, GradeAttainmentInfo>();
    public Dictionary<int, WeeklyRewardInfo> dicWeeklyRewardInfo = new Dictionary<int, WeeklyRewardInfo>();
    /// <summary>
    /// True when any weekly reward entry in the last response has receiveYN equal to 1.
    /// </summary>
    private bool isWeeklyReward;

    public FBAHelpPopup fBAHelpPopup;
    public FBARewardPopupController fBARewardPopupController;

    public delegate void BackDelegate();
    /// <summary>
    /// Called by Back when no GameManager is set, so the caller can restore its own screen.
    /// </summary>
    public BackDelegate backDelegate;
    /// <summary>
    /// Five ticket icons. Icon i is active when i is less than ticket.
    /// </summary>
    public UnityEngine.GameObject[] go_ticket = new UnityEngine.GameObject[5];

    Color TICKET_TIME_COLOR = new Color(0, 214f / 255f, 1, 1); // #00D6FFFF
    Color TICKET_FULL_COLOR = new Color(1, 248f / 255f, 0, 1); // #FFF800FF

    [HideInInspector]
    public EnemyFisheryInfoManager enemyFisheryInfoManager;
    /// <summary>
    /// Keeps Back from running twice, for example from a key press and a HUD click.
    /// ShowFishBallAttack resets it.
    /// </summary>
    bool isBack;
    /// <summary>
    /// When false, OnClickStart skips the local ticket-count check and goes straight to the server.
    /// ShowFishBallAttack sets it back to true.
    /// </summary>
    bool isTicketCheck = true;

    void Update()
    {
        // Backspace and Escape close the topmost layer first: the reward popup, then the enemy
        // fishery view, and only then the whole screen.
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (fBARewardPopupController.gameObject.activeSelf)
            {
                fBARewardPopupController.gameObject.SetActive(false);
            }
            else if (enemyFisheryInfoManager.gameObject.activeSelf)
            {
                enemyFisheryInfoManager.ScreenBack();
            }
            else
            {
                Back();
            }
        }
    }

    /// <summary>
    /// Entry point for the screen. data must contain the info, ranking lists and status keys read
    /// by SetData, and achieveData must contain both achievement lists. When isNoTicketStart is
    /// true and the mode is open, a search starts at once, still passing through OnClickStart's
    /// ticket check.
    /// </summary>
    public void ShowFishBallAttack(BackDelegate backDelegate, LitJson.JsonData data, LitJson.JsonData achieveData, bool isNoTicketStart = false)
    {
        // 첫 FBA 진입시 튜토리얼 노출 확인
        if (PlayerPrefs.GetInt(preferenceInfo.FBA_TUTORIAL, 0) == 0)
        {
            PlayerPrefs.SetInt(preferenceInfo.FBA_TUTORIAL, 1);
            if (lobbyController != null)
            {
                // 튜토리얼 노출
                lobbyController.OnFBATutorial();
            }
        }

        this.backDelegate = backDelegate;

        TopHUDController.Instance.SetButtonDelegate(new TopHUDController.OnClickTopButtonDelegate(this.OnClickTopButtonDelegate), SeceneInfo.SCREEN_FISH_BALL_ATTACK, true);
        TopHUDController.Instance.ShowBackButton();

        // The flags are reset before SetData because SetMyInfo may set isWait to true, and the
        // branch below reads the fresh value.
        isTicketCheck = true;
        isBack = false;
        isWait = false;

        go_rewardNew.SetActive(UserInfo.Instance().IsNewFBAREWARD);

        this.gameObject.SetActive(true);

        // SetData must run before CheckTicket and the branch below, because it sets ticket,
        // isFBAOpen and isWait.
        SetAchieveData(achieveData);
        SetData(data);

        fbaMatchingController.SetFishBallAttackController(this);

        CheckTicket();

        // Three cases: open and not waiting shows the start button and the weekly countdown; open
        // but in the Monday-morning window shows the wait panel and its countdown; closed shows
        // the wait panel with the remaining-time label hidden.
        if (isFBAOpen)
        {
            if (!isWait)
            {
                go_waitTime.SetActive(false);
                go_startBtn.SetActive(true);
                StartCoroutine("CheckTimer");
            }
            else
            {
                go_startBtn.SetActive(false);
                go_waitTime.SetActive(true);
                txt_remainTime.text = string.Format(Localization.Instance.Get("fba_remain_time_d_h_m"), 6, 18, 0.ToString("D2"));
                txt_remainTime.gameObject.SetActive(true);
                StartCoroutine("CheckWaitTimer");
            }
        }
        else
        {
            go_startBtn.SetActive(false);
            go_waitTime.SetActive(true);
            txt_remainTime.gameObject.SetActive(false);
        }

        if (isNoTicketStart && isFBAOpen)
        {
            OnClickStart();
        }

        // Without an inspector reference, the fishery viewer is borrowed from the lobby's ranking
        // controller. Update and RequestGetFBAUserInfo rely on it.
        if (enemyFisheryInfoManager == null && lobbyController != null)
        {
            enemyFisheryInfoManager = lobbyController.rankingController.enemyFisheryInfoManager;
        }
    }

    public void SetLobbyController(LobbyController lobbyController)
    {
        this.lobbyController = lobbyController;
    }

    public void SetGameManager(renrira.GameManager gameManager)
    {
        this.gameManager = gameManager;
    }

    private void SetData(LitJson.JsonData data)
    {
        // Stores the parsed info on the shared UserInfo singleton so other screens can read it.
        FBAInfo fBAInfo = new FBAInfo(data[Param.FBA_INFO]);
        UserInfo.Instance().SetFBAInfo(fBAInfo);

        SetMyInfo(data[Param.FBA_INFO]);

        // New slots are added to whatever the grids already hold. Only Back removes old slots, so
        // showing the screen twice without Back duplicates the rows.
        SetRankingList(data[Param.RANK_LIST], go_rankingListGrid[0]);
        SetRankingList(data[Param.TIER_RANK_LIST], go_rankingListGrid[1]);
        SetRankingList(data[Param.FRIEND_RANK_LIST], go_rankingListGrid[2]);

        // int.Parse throws when the status text is not an integer. Any integer other than 1 marks
        // the mode as closed.
        int fbaStatus = int.Parse(data[Param.FBA_STATUS].ToString());
        if (fbaStatus == 1)
        {
            isFBAOpen = true;
        }
        else
        {
            isFBAOpen = false;
        }

        // Opens the screen on the overall ranking tab.
        OnClickRankingTab(0);
    }

    private void SetAchieveData(LitJson.JsonData data)
    {
        // Reset before the scan so the flag reflects only this response.
        isWeeklyReward = false;

        LitJson.JsonData tierAchieveList = data[Param.TIER_ACHIEVE_LIST];

        // 등급 달성 보상 목록
        for (int k = 0; k < tierAchieveList.Count; k++)
        {
            GradeAttainmentInfo info = new GradeAttainmentInfo(tierAchieveList[k]);
            if (dicGradeAttainmentInfo.ContainsKey(info.rewardOrder))
            {
                dicGradeAttainmentInfo[info.rewardOrder] = info;
            }
            else
            {
                dicGradeAttainmentInfo.Add(info.rewardOrder, info);
            }
        }

        LitJson.JsonData weeklyAchieveList = data[Param.WEEKLY_ACHIEVE_LIST];

        // 주간 보상 목록
        for (int k = 0; k < weeklyAchieveList.Count; k++)
        {
            WeeklyRewardInfo info = new WeeklyRewardInfo(weeklyAchieveList[k]);
            if (dicWeeklyRewardInfo.ContainsKey(info.rewardOrder))
            {
                dicWeeklyRewardInfo[info.rewardOrder] = info;
            }
            else
            {
                dicWeeklyRewardInfo.Add(info.rewardOrder, info);
            }

            if (info.receiveYN == 1)
            {
                isWeeklyReward = true;
            }
        }
    }

    private void SetMyInfo(LitJson.JsonData data)
    {
        UserInfo.Instance().rankPoint = int.Parse(data[Param.RANK_POINT].ToString());
        // N0 adds group separators for the current culture, so a rank point value of 12345 appears
        // as "12,345" under an English culture.
        txt_rankingPoint.text = string.Format("<color=#00EAFFFF>RP</color> {0}", int.Parse(data[Param.RANK_POINT].ToString()).ToString("N0"));
        fBAGradeMark.SetFABGradeMark(int.Parse(data[Param.RANK_TIER].ToString()));
        txt_totalRanking.text = data[Param.RANK].ToString();
        txt_gradeRanking.text = data[Param.RANK_IN_TIER].ToString();

        int win = int.Parse(data[Param.WIN].ToString());
        int lose = int.Parse(data[Param.LOSE].ToString());

        // The rate is shown as a whole percent. With 3 wins and 1 loss, 3 / 4 * 100 gives 75.
        // Casting to int truncates, so 2 wins and 1 loss give 66. The first three branches cover
        // zero counts without dividing.
        if (win == 0 && lose == 0)
        {
            txt_myWinningRate.text = "0";
        }
        else if (win == 0 && lose > 0)
        {
            txt_myWinningRate.text = "0";
        }
        else if (win > 0 && lose == 0)
        {
            txt_myWinningRate.text = "100";
        }
        else
        {
            int result = (int)((((float)win / (win + lose)) * 100));
            txt_myWinningRate.text = result.ToString();
        }

        UserInfo.Instance().winningStreak = int.Parse(data[Param.WIN_STREAK].ToString());
        txt_winningStreak.text = data[Param.WIN_STREAK].ToString();
        UserInfo.Instance().win = win;
        txt_winCount.text = win.ToString();
        UserInfo.Instance().lose = lose;
        txt_loseCount.text = lose.ToString();

        ticket = int.Parse(data[Param.TICKET].ToString());
        // With ticket = 3, icons 0 to 2 are shown and icons 3 and 4 are hidden. A count above 5
        // shows all five.
        for (int i = 0; i < go_ticket.Length; i++)
        {
            if (i < ticket)
            {
                go_ticket[i].SetActive(true);
            }
            else
            {
                go_ticket[i].SetActive(false);
            }
        }

        // The value is a relative delay, not a timestamp. For example, 90000 puts hookEndDate 90
        // seconds after the current UTC time. A value of zero hides the refill timer.
        hook_date = ulong.Parse(data[Param.TICKET_DATE].ToString());
        if (hook_date > 0)
        {
            System.DateTime dateTime = System.DateTime.UtcNow;
            hookEndDate = dateTime.AddMilliseconds(hook_date);
            txt_ticketTimer.gameObject.SetActive(true);
        }
        else
        {
            txt_ticketTimer.gameObject.SetActive(false);
        }

        DateTime curDate = DateTime.UtcNow.ToLocalTime();

        // DayOfWeek numbers Sunday as 0 and Monday as 1. The offset makes the target land on the
        // next Monday in every case.
        int weekOffset = 7; // 일요일이 아닌 경우

        if ((int)curDate.DayOfWeek < 1)
        {
            weekOffset = 0; // 일요일인 경우
        }

        // On Wednesday (3) this adds 1 - 3 + 7 = 5 days, on Sunday 1 - 0 + 0 = 1 day, and on
        // Monday 1 - 1 + 7 = 7 days. Taking .Date then moves to midnight. So Wednesday 15:00 gives
        // 4 days 9 hours, which is 378000 seconds, in remainTime.
        DateTime endDate = curDate.AddDays(Convert.ToInt32(DayOfWeek.Monday) - Convert.ToInt32(curDate.DayOfWeek) + weekOffset);
        DateTime nextMonday = endDate.Date;
        print("EndDate : " + nextMonday + ", " + curDate);

        TimeSpan time = nextMonday - curDate;
        remainTime = (int)time.TotalSeconds;

        // Monday before 06:00 is the wait window. In that case the refill coroutine is not started
        // here.
        if (curDate.DayOfWeek == DayOfWeek.Monday && curDate.Hour < 6)
        {
            isWait = true;
            SetWaitTime();
        }
        else
        {
            print("XXX - " + hookEndDate + ", " + hook_date);
            // The refill countdown runs only while below the five-ticket cap and when the server
            // reports a pending refill.
            if (ticket < 5 && hook_date > 0)
            {
                StartCoroutine("HookTimer");
            }
        }
    }

    private void SetWaitTime()
    {
        // Computes waitTime only inside the Monday-before-06:00 window. At 04:30, for example, it
        // sets 5400 seconds. Outside the window waitTime keeps its previous value.
        DateTime curDate = DateTime.UtcNow.ToLocalTime();
        if (curDate.DayOfWeek == DayOfWeek.Monday && curDate.Hour < 6)
        {
            DateTime startDate = new DateTime(curDate.Year, curDate.Month, curDate.Day, 6, 0, 0);

            TimeSpan time = startDate - curDate;
            waitTime = (int)time.TotalSeconds;
            print("startDate - " + startDate + ", " + waitTime);
            isWait = true;
        }
    }

    private void SetRankingList(LitJson.JsonData data, GameObject grid)
    {
        // One prefab instance is created per JSON entry. The prefab must carry a RankSlot
        // component and a RectTransform.
        for (int i = 0; i < data.Count; i++)
        {
            RankInfo rankInfo = new RankInfo(data[i]);

            GameObject go = Instantiate(go_rankingListPrefab) as GameObject;
            // Setting transform.parent keeps the world position, so the next lines reset z and
            // scale to fit the grid's layout.
            go.transform.parent = grid.transform;

            Vector3 position = go.GetComponent<RectTransform>().anchoredPosition3D;
            go.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(position.x, position.y, 0);
            go.transform.localScale = new Vector3(1f, 1f, 1f);

            RankSlot rankSlot = go.GetComponent("RankSlot") as RankSlot;

            // 유저 데이터 셋팅
            rankSlot.SetRankInfo(rankInfo);

            // 방문 델리게이트 등록
            rankSlot.SetOnClickDelegate(new RankSlot.onClickItemDelegate(this.OnClickVisitDelegate));
        }
    }

    public void OnClickRankingTab(int rankingType)
    {
        print("Start - " + DateTime.Now);

        // Shows the tab and the scroll container at rankingType and hides the others. A value
        // outside 0 to 2 hides all of them.
        for (int i = 0; i < go_rankingListTab.Length; i++)
        {
            if (i == rankingType)
            {
                go_rankingListTab[i].SetActive(true);
                go_rankingListGrid[i].transform.parent.gameObject.SetActive(true);
            }
            else
            {
                go_rankingListTab[i].SetActive(false);
                go_rankingListGrid[i].transform.parent.gameObject.SetActive(false);
            }
        }

        print("End - " + DateTime.Now);
    }

    public void OnClickStart()
    {
        // With the check on and no tickets, the ticket-lack popup opens. It shows the buy-ruby
        // variant when cash is zero or less, and otherwise the pay-with-ruby variant with the
        // balance. Otherwise the server decides, and it can still answer NO_TICKET.
        if (isTicketCheck && ticket <= 0)
        {
            go_ticketLackPopup.SetActive(true);
            if (UserInfo.Instance().cash <= 0)
            {
                isBuyRuby = true;
                go_buyRuby.SetActive(true);
            }
            else
            {
                isRubyFBA = true;
                txt_ruby.text = UserInfo.Instance().cash.ToString("n0");
                go_rubyFBA.SetActive(true);
            }
        }
        else
        {
            RequestSearch();
        }
    }

    public void OnClickShowRewardList()
    {
        // Asks the lobby for aquarium data before leaving. This needs a LobbyController.
        lobbyController.requestGetAquariumInfo();
        Back();
    }

    public void OnClickRewardListClose()
    {
    }

    public void OnClickReceiveReward()
    {
        // Both reward dictionaries are handed over before the popup is shown, so it builds its
        // slots from the latest SetAchieveData results.
        fBARewardPopupController.SetWeeklyRewardSlot(dicWeeklyRewardInfo);
        fBARewardPopupController.SetGradeAttainmentSlot(dicGradeAttainmentInfo);
        fBARewardPopupController.ShowFBARewardPopup();
    }

    public void OnClickVisitDelegate(int userSeq)
    {
        print("OnClickVisitDelegate");
        RequestGetFBAUserInfo(userSeq);
    }

    public void OnClickRankingHelp()
    {
        fBAHelpPopup.ShowFBAHelpPopup();
    }

    public void OnClickWeeklyRewardHelp()
    {
    }

    public void OnClickTicketPopupConfirm()
    {
        // Closes every popup variant first. Then only the pay-with-ruby variant starts a search,
        // with the cash flag set.
        OnClickTicketPopupClose();

        if (isRubyFBA)
        {
            isRubyFBA = false;
            RequestSearch(true);
        }
        else if (isBuyRuby)
        {
            isBuyRuby = false;
        }
    }

    public void OnClickTicketPopupClose()
    {
        go_ticketLackPopup.SetActive(false);
        go_rubyFBA.SetActive(false);
        go_buyRuby.SetActive(false);
    }

    public void RequestGetReward()
    {
        // The progress indicator is stopped inside the RESULT_OK branch, after the status switch.
        Statics.ShowProgress(transform);

        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        // Both the progress indicator and the request are attached to this screen's transform.
        ServerRequest sr = new ServerRequest(this, this.transform);

        sr.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                LitJson.JsonData jd = LitJson.JsonMapper.ToObject(www.text.Trim());

                int statusCode = -1;
                int.TryParse(jd[Param.STATUS].ToString(), out statusCode);

                Debug.Log("URL_GET_FBA_INFO status : " + statusCode);

                switch (statusCode)
                {
                    case -1:
                        {
                        }
                        break;
                    case 0:
                        {
                        }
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

        sr.POST(NetworkData.URL_GET_FBA_ACHIEVEREWARD_M, dicParam);
    }

    private void RequestGetFBAUserInfo(int otherSeq)
    {
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken.ToString());
        dicParam.Add(Param.OTHER_SEQ, otherSeq.ToString());

        // The request is attached to the parent transform, unlike the other requests here, which
        // use this screen's transform.
        ServerRequest sr = new ServerRequest(this, this.transform.parent);

        sr.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                LitJson.JsonData jd = LitJson.JsonMapper.ToObject(www.text.Trim());

                int statusCode = -1;
                int.TryParse(jd[Param.STATUS].ToString(), out statusCode);

                switch (statusCode)
                {
                    case -1:
                        {
                        }
                        break;
                    // Status 0 passes the whole response and the target user's sequence to the
                    // fishery viewer, which must be assigned by then.
                    case 0:
                        {
                            print("URL_GET_AQUARIUMINFO OK");
                            enemyFisheryInfoManager.Show(jd, 0, otherSeq, "");
                        }
                        break;
                    case 103:
                        {
                            // 유저 정보 없음
                        }
                        break;
                    case 301:
                        {
                            // 점검
                        }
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

        sr.GET(NetworkData.URL_GET_FBA_ATKUSERINFO_M, dicParam);
    }

    /// <summary>
    /// Maps grade 0 to 10 onto one of four sprite names in Resources/BTAGrade and sets subGrade as
    /// a side effect. For example, grade 4 gives the silver icon with subGrade 2. A grade outside 0
    /// to 10 leaves the name empty.
    /// </summary>
    private Sprite GetGradeIcon(int grade)
    {
        string gradeName = string.Empty;

        switch (grade)
        {
            case 0:
                {
                    gradeName = "fc_ic_bronze";
                    subGrade = 0;
                }
                break;
            case 1:
                {
                    gradeName = "fc_ic_bronze";
                    subGrade = 2;
                }
                break;
            case 2:
                {
                    gradeName = "fc_ic_bronze";
                    subGrade = 1;
                }
                break;
            case 3:
                {
                    gradeName = "fc_ic_silver";
                    subGrade = 3;
                }
                break;
            case 4:
                {
                    gradeName = "fc_ic_silver";
                    subGrade = 2;
                }
                break;
            case 5:
                {
                    gradeName = "fc_ic_silver";
                    subGrade = 1;
                }
                break;
            case 6:
                {
                    gradeName = "fc_ic_gold";
                    subGrade = 3;
                }
                break;
            case 7:
                {
                    gradeName = "fc_ic_gold";
                    subGrade = 2;
                }
                break;
            case 8:
                {
                    gradeName = "fc_ic_gold";
                    subGrade = 1;
                }
                break;
            case 9:
                {
                    gradeName = "fc_ic_master";
                    subGrade = 0;
                }
                break;
            case 10:
                {
                    gradeName = "fc_ic_master";
                    subGrade = 0;
                }
                break;
        }

        return Resources.Load<Sprite>("BTAGrade/" + gradeName);
    }

    IEnumerator HookTimer()
    {
        userTimeRemaining = 0;
        // hookEndDate is set in SetMyInfo, so this coroutine must start after it.
        TimeSpan remainTime = hookEndDate - DateTime.UtcNow;

        // Casting TotalSeconds to ulong drops the fractional seconds.
        userTimeRemaining = (ulong)remainTime.TotalSeconds;
        if (userTimeRemaining < 0)
        {
            userTimeRemaining = 0;
        }

        ulong timeRemaining = userTimeRemaining;
        // The total wait is split into per-ticket chunks of this length, and the first chunk takes
        // the remainder. For example, 1500 seconds become a 300-second countdown, then two
        // 600-second ones. Each finished chunk adds one ticket.
        ulong hookMaxTime = 600; // 1개 충전 시간(초)
        ulong hookTime = 0;

        if (userTimeRemaining > 0)
        {
            ulong timeGap = 1;
            int mins = 0;
            int sec = 0;

            // Exactly 600 seconds or less is counted down as a single chunk.
            if (userTimeRemaining > hookMaxTime)
            {
                ulong remainTime2 = timeRemaining % hookMaxTime;
                if (remainTime2 != 0)
                {
                    hookTime = remainTime2;
                    timeRemaining = timeRemaining - hookTime;
                }
                else
                {
                    hookTime = hookMaxTime;
                    timeRemaining = timeRemaining - hookTime;
                }
            }
            else
            {
                hookTime = timeRemaining;
            }

            while (hookTime >= 0)
            {
                sec = (int)(hookTime % 60);
                mins = (int)((hookTime / 60) % 60);
                // The label shows minutes and seconds of the current chunk, so 300 seconds appear
                // as 05:00.
                txt_ticketTimer.text = mins.ToString("D2") + ":" + sec.ToString("D2");

                yield return new WaitForSeconds((float)timeGap);

                // Both counters drop by one second per tick: one tracks the whole refill, the
                // other the current chunk.
                userTimeRemaining -= timeGap;
                hookTime -= timeGap;

                if (hookTime <= 0)
                {
                    // One refill has finished. The icons and the n/5 label are updated with the
                    // same rule as in SetMyInfo.
                    ticket += 1;
                    for (int i = 0; i < go_ticket.Length; i++)
                    {
                        if (i < ticket)
                        {
                            go_ticket[i].SetActive(true);
                        }
                        else
                        {
                            go_ticket[i].SetActive(false);
                        }
                    }

                    CheckTicket();

                    // The next chunk is taken from timeRemaining by the same remainder rule. When
                    // nothing is left, the timer label is hidden.
                    if (userTimeRemaining > 0)
                    {
                        ulong remainTime2 = timeRemaining % hookMaxTime;
                        if (remainTime2 != 0)
                        {
                            hookTime = remainTime2;
                            timeRemaining = timeRemaining - hookTime;
                        }
                        else
                        {
                            hookTime = hookMaxTime;
                            timeRemaining = timeRemaining - hookTime;
                        }
                    }
                    else
                    {
                        txt_ticketTimer.gameObject.SetActive(false);
                        StopCoroutine("HookTimer");
                    }
                }
            }
        }
        else
        {
            txt_ticketTimer.gameObject.SetActive(false);
        }
    }

    IEnumerator CheckTimer()
    {
        if (remainTime > 0)
        {
            // Updates once a minute. For example, 378000 seconds split into 4 days, 9 hours and 0
            // minutes.
            int timeGap = 60;
            int mins = 0;
            int sec = 0;
            int hour = 0;
            int day = 0;

            while (remainTime >= 0)
            {
                sec = (int)(remainTime % 60);
                mins = (int)((remainTime / 60) % 60);
                hour = (int)((remainTime / 60 / 60) % 24);
                day = (int)((remainTime / 60 / 60 / 24));

                // With less than a minute left, none of these branches runs and the previous text
                // stays.
                if (day > 0)
                {
                    txt_remainTime.text = string.Format(Localization.Instance.Get("fba_remain_time_d_h_m"), day, hour, mins.ToString("D2"));
                }
                else if (hour > 0)
                {
                    txt_remainTime.text = string.Format(Localization.Instance.Get("fba_remain_time_h_m"), hour, mins.ToString("D2"));
                }
                else if (mins > 0)
                {
                    txt_remainTime.text = string.Format(Localization.Instance.Get("fba_remain_time_m"), mins.ToString("D2"));
                }

                // The bar shows the remaining share of the week. With 4 days 9 hours left, 1 -
                // |168 - 105| / 168 = 105 / 168 = 0.625.
                img_remainTime.fillAmount = 1 - ((float)Mathf.Abs(totalHour - ((day * 24) + hour)) / totalHour);

                yield return new WaitForSeconds((float)timeGap);

                remainTime -= timeGap;

                // At the weekly reset the screen moves to the wait state. SetWaitTime finds Monday
                // before 06:00 and sets the seconds of the wait window before CheckWaitTimer
                // starts.
                if (remainTime <= 0)
                {
                    txt_remainTime.text = string.Empty;
                    SetWaitTime();
                    isWait = true;
                    go_startBtn.SetActive(false);
                    go_waitTime.SetActive(true);
                    StartCoroutine("CheckWaitTimer");
                    break;
                }
            }
        }
        yield return null;
    }

    IEnumerator CheckWaitTimer()
    {
        if (waitTime > 0)
        {
            int timeGap = 60;
            int mins = 0;
            int hour = 0;

            while (waitTime >= 0)
            {

                // Only hours and minutes are shown, and the label updates only while at least an
                // hour is left. For example, 5400 seconds show as 1 hour 30.
                mins = (int)((waitTime / 60) % 60);
                hour = (int)((waitTime / 60 / 60) % 24);

                if (hour > 0)
                {
                    txt_waitTime.text = string.Format(Localization.Instance.Get("fba_remain_time_h_m"), hour, mins.ToString("D2"));
                }

                yield return new WaitForSeconds((float)timeGap);

                waitTime -= timeGap;

                // When the wait ends, the start button returns and the weekly countdown starts
                // again.
                if (waitTime <= 0)
                {
                    isWait = false;
                    go_startBtn.SetActive(true);
                    go_waitTime.SetActive(false);
                    StartCoroutine("CheckTimer");
                    break;
                }
            }
        }
        yield return null;
    }

    #region TOP_BAR_CLICK_DELEGATE

    /// <summary>
    /// Lets the next OnClickStart skip the local ticket check. The next ShowFishBallAttack turns
    /// the check back on.
    /// </summary>
    public void SetNoTicketCheck()
    {
        isTicketCheck = false;
    }

    #endregion TOP_BAR_CLICK_DELEGATE

    public void OnClickTopButtonDelegate(int type)
    {
        // The int from the HUD is cast to TOP_MENU_TYPE. The four currency buttons and the mail
        // button prefer the lobby's controllers and fall back to the GameManager's. Each passes
        // TopBarBackDelegate so the HUD returns to this screen when the opened one closes.
        switch ((TOP_MENU_TYPE)type)
        {
            case TOP_MENU_TYPE.FISHHOOK://조각 상점. 상점창으로 이동
                if (lobbyController != null)
                {
                    lobbyController.shopController.ShowShop(TopBarBackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.shopController.ShowShop(TopBarBackDelegate);
                }
                break;
            case TOP_MENU_TYPE.COIN://코인 상점. 상점창으로 이동
                if (lobbyController != null)
                {
                    lobbyController.shopController.ShowShop(TopBarBackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.shopController.ShowShop(TopBarBackDelegate);
                }
                break;
            case TOP_MENU_TYPE.CASH://캐시 상점. 상점창으로 이동
                if (lobbyController != null)
                {
                    lobbyController.shopController.ShowShop(TopBarBackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.shopController.ShowShop(TopBarBackDelegate);
                }
                break;
            case TOP_MENU_TYPE.EMERALD://다이아 상점. 상점창으로 이동
                if (lobbyController != null)
                {
                    lobbyController.shopController.ShowShop(TopBarBackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.shopController.ShowShop(TopBarBackDelegate);
                }
                break;
            case TOP_MENU_TYPE.OPTION://옵션. 옵션 팝업 창
                break;
            case TOP_MENU_TYPE.BACK://백 버튼, 이전 씬으로 이동
                Back();
                break;
            case TOP_MENU_TYPE.MAIL://우편함
                if (lobbyController != null)
                {
                    lobbyController.postController.ShowPost(TopBarBackDelegate);
                }
                else if (gameManager != null)
                {
                    gameManager.scenePopupControllers.postController.ShowPost(TopBarBackDelegate);
                }
                break;
            case TOP_MENU_TYPE.TEST://테스트입니다
                break;
        }
    }

    public void TopBarBackDelegate()
    {
        // Other screens take over the HUD's button delegate, so this registers again the same
        // handler and back button that ShowFishBallAttack set.
        TopHUDController.Instance.SetButtonDelegate(new TopHUDController.OnClickTopButtonDelegate(this.OnClickTopButtonDelegate), SeceneInfo.SCREEN_FISH_BALL_ATTACK, true);
        TopHUDController.Instance.ShowBackButton();
    }

    public void Back()
    {
        if (!isBack)
        {
            isBack = true;
            // Destroy in Unity takes effect at the end of the frame. The children stay in place
            // during the loop, so indexing by childCount reaches every slot. Each list also
            // scrolls back to the top for the next visit.
            for (int i = 0; i < go_rankingListGrid.Length; i++)
            {
                for (int j = 0; j < go_rankingListGrid[i].transform.childCount; j++)
                {
                    Destroy(go_rankingListGrid[i].transform.GetChild(j).gameObject);
                }

                ScrollRect scrollRect = go_rankingListGrid[i].transform.parent.gameObject.GetComponent<ScrollRect>();
                scrollRect.verticalNormalizedPosition = 1f;
            }

            // Inside a running game, leaving means loading the lobby scene. From the lobby, the
            // caller's delegate restores its screen and this object is deactivated.
            if (gameManager != null)
            {
                ShowLoading(gameManager.ui.cg_popup.transform, SeceneInfo.SECENE_LOBBY); //로비로 돌아가기
            }
            else
            {
                if (backDelegate != null)
                {
                    backDelegate();
                }
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 로딩 화면 띄워주기 
    /// </summary>
    /// <param name="sceneName">해당 씬으로 들어가기</param>
    public void ShowLoading(Transform panel, string sceneName)
    {
        // The loading prefab comes from the asset bundle manager and is placed under the given
        // panel. It is reset to unit scale at the panel's origin before it starts loading the
        // named scene.
        panel.gameObject.SetActive(true);
        GameObject loading = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING)) as GameObject;
        loading.transform.parent = panel;
        loading.transform.localScale = new Vector3(1f, 1f, 1f);
        RectTransform rect = loading.GetComponent<RectTransform>();
        rect.localPosition = new Vector3(0f, 0f, 0f);
        loading.GetComponent<Loading>().LoadingScene(sceneName);
    }

    public void RequestSearch(bool isCash = false)
    {
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        // The cash flag tells the server to start the match by spending rubies instead of a
        // ticket.
        if (isCash)
        {
            dicParam.Add(Param.CASH, "1");
        }

        ServerRequest sr = new ServerRequest(this, this.transform);

        sr.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                LitJson.JsonData jd = LitJson.JsonMapper.ToObject(www.text.Trim());

                int statusCode = -1;
                int.TryParse(jd[Param.STATUS].ToString(), out statusCode);

                Debug.Log("URL_GET_FBA_INFO status : " + statusCode);

                switch (statusCode)
                {
                    case -1:
                        {
                        }
                        break;
                    case 0:
                        {
                            // On success the lobby UI and this screen are hidden and the
                            // background music stops before the matching controller takes the
                            // response and the cash flag.
                            if (lobbyController != null)
                            {
                                lobbyController.lobbyUI.ugui.SetActive(false);
                            }

                            if (lobbyController != null)
                            {
                                lobbyController.lobbyUI.user.SetActive(false);
                            }
                            this.gameObject.SetActive(false);
                            if (SoundManager.ins)
                                SoundManager.ins.StopBgm();
                            fbaMatchingController.ShowFBAMatching(jd, isCash);
                        }
                        break;
                    case 839:
                        {
                            // 승자부에 의해 공격당한어항. 조작을 막아줌
                            PopupTypeC popup = PopupTypeC.Create(this.transform.parent);
                            // The dialog has a single touch button, and touching it just closes
                            // the dialog.
                            PopupTypeC.OnDialogSelect selectDelegate = delegate (PopupTypeC.RESULT_TYPE resultType)
                            {
                                if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
                                {
                                    popup.close();
                                }
                            };
                            string text = Localization.Instance.Get("fba_be_attacked_fishtank");
                            popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, text, selectDelegate);
                        }
                        break;
                }
            }
            else if (resultCode == NetworkData.NO_TICKET)
            {
                // The server's no-ticket answer opens the same popup variants as OnClickStart,
                // using the same cash rule.
                go_ticketLackPopup.SetActive(true);

                if (UserInfo.Instance().cash <= 0)
                {
                    isBuyRuby = true;
                    go_buyRuby.SetActive(true);
                }
                else
                {
                    isRubyFBA = true;
                    txt_ruby.text = UserInfo.Instance().cash.ToString("n0");
                    go_rubyFBA.SetActive(true);
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }
        };

        sr.POST(NetworkData.URL_SET_FBA_FIND_M, dicParam);
    }

    private void CheckTicket()
    {
        // The label reads "n/5" and turns red at zero tickets. For example, 3 tickets show "3/5"
        // in white.
        if (ticket == 0)
        {
            txt_ticket.color = Color.red;
        }
        else
        {
            txt_ticket.color = Color.white;
        }

        txt_ticket.text = $"{ticket}/{5}";
    }

    /// <summary>
    /// Ticket count label written only by CheckTicket.
    /// </summary>
    public UnityEngine.UI.Text txt_ticket;
}
