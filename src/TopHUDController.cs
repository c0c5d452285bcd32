/*
 * Keeps the top HUD in step with the UserInfo singleton: profile image, level and experience bar,
 * a nickname or location title chosen by screenName, the hook count with its refill countdown, and
 * capped coin, emerald and cash counts. Screens take over the HUD through SetButtonDelegate, which
 * stores their click handler and then either refreshes at once or, with no access token, runs the
 * server chain CheckUser, RequestViewStore, RequestViewMake, RequestGetNotice. In that chain each
 * step starts only from the previous one's status 0 case, and the last step calls the handler with
 * 100. The HookTimer coroutine is started and stopped by name, counts down 600-second refill slots
 * and adds hooks; OnApplicationPause credits slots that finished while the app was paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using renrira;

public class TopHUDController : MonoBehaviour {

    /** 상단 프로필 남여 이미지 **/
    public GameObject go_profileImgMan;
    public GameObject go_profileImgWoman;
    

    /*** LTop Info ***/
    public Text level;
    public Image exp;

    /*** Title ***/
    public Text nickName;
    public Text positionName;

    /*** CTop Info ***/
    public Text fishHook;
    public Text fishHookMaxText;
    public Text hookTimer;
    public Text coin;


    /*** RTop Info ***/
    public Text emerald;
    public Text cash;


    /** Top info UI Panel **/
    public GameObject nickInfo;
    public GameObject positionInfo;



    /*** Button ***/
    public GameObject backButton;
    public GameObject profileIcon;
    public GameObject menuButton;

    // mail
    public GameObject mailCountIcon;
    public Text mailCount;


    /** 유저 시간 **/
    private ulong userTimeRemaining;



    /*** Event Delegate ***/
    public delegate void OnClickTopButtonDelegate(int type);
    /// <summary>
    /// Current screen's handler, replaced by SetButtonDelegate or SetOnClickDelegate and invoked
    /// from OnClickButton and at the end of RequestGetNotice.
    /// </summary>
    private OnClickTopButtonDelegate onClickEvent;

    /*** 씬 이름 ***/
    [HideInInspector]
    public string screenName;
    [HideInInspector]
    public string beforescreenName;


    /*** Top UI 주인 ***/
    private LobbyController lobbyController;
    private GameManager gameManager;


    /*** 스테이지 정보 ***/
    private StageInfo stageInfo;



    /** DefaultUser **/
    [HideInInspector]
    public DefaultUser defaultUser;

    /*** Singleton ***/
    private static TopHUDController instance = null;

    /// <summary>
    /// Looks up the first TopHUDController in the loaded scenes on first access and caches it; if
    /// none exists yet it stays null and the lookup repeats on the next access.
    /// </summary>
    public static TopHUDController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TopHUDController>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Hook timer 시작
    /// </summary>
    public void StartTimer()
    {
        // Stopping first keeps a single countdown running. Both calls pass the method name, which
        // the string form of StopCoroutine needs to find coroutines started here.
        StopCoroutine("HookTimer");
        StartCoroutine("HookTimer");
    }


    /// <summary>
    /// Called by a screen to take over the HUD. The old screenName moves to beforescreenName only
    /// when the new name is non-empty, so an empty name keeps the earlier value. isShowBack chooses
    /// between the back button and the profile icon.
    /// </summary>
    public void SetButtonDelegate(OnClickTopButtonDelegate onClickEvent, string screenName, bool isShowBack)
    {
        this.onClickEvent = onClickEvent;
		if (!string.IsNullOrEmpty(screenName)) {
			beforescreenName = this.screenName;
		}
		this.screenName = screenName;

        if (isShowBack)
            ShowBackButton();
        else
            ShowProfileIconButton();

		// The hook text color is computed once and then kept in hookColor.
		if (hookColor.Length <= 0) {
			hookColor = TextColorManager.Instance.RGBToHex(241, 222, 154, 255);
		}
		// With no access token yet, the user is first checked with the device ID saved in
		// PlayerPrefs, and CheckUser's success path refreshes the HUD itself. If no non-empty
		// device ID is stored, the HUD is not refreshed by this call.
		if (UserInfo.Instance().accessToken == null) {
			if (PlayerPrefs.HasKey(preferenceInfo.PREFER_DEVICE_ID)) {
				string paramData = PlayerPrefs.GetString(preferenceInfo.PREFER_DEVICE_ID);
				if (paramData.Length > 0) {
					CheckUser(paramData, false);
				}
			}
		} else {
        	UpdateTopbarInfo();
		}
    }

    /// <summary>
    /// Hex color string, empty until SetButtonDelegate first fills it.
    /// </summary>
    private string hookColor = string.Empty;


    /// <summary>
    /// Set by the lobby screen; used in OnClickButton as the settings popup parent.
    /// </summary>
    public void SetLobbyController(LobbyController lobbyController)
    {
        this.lobbyController = lobbyController;
    }

    /// <summary>
    /// Set by the game screen; its popup canvas is the settings parent when no lobby controller is
    /// set.
    /// </summary>
    public void SetGameManager(GameManager gameManager)
    {
        this.gameManager = gameManager;
    }


    /*** Button On/Off ***/
    public void ShowBackButton()
    {
        backButton.SetActive(true);
        profileIcon.SetActive(false);
    }
    public void ShowProfileIconButton()
    {
        backButton.SetActive(false);
        profileIcon.SetActive(true);
    }


    /// <summary>
    /// Only toggles the badge: any positive count shows it, and zero or a negative count hides it;
    /// mailCount's text is not changed here.
    /// </summary>
    public void SetNewMail(int count)
    {
        if (count > 0)
        {
            mailCount.gameObject.SetActive(true);
            mailCountIcon.SetActive(true);
        }
        else
        {
            mailCount.gameObject.SetActive(false);
            mailCountIcon.SetActive(false);
        }
    }

    // 유저 정보 갱신
    // 낚시꾼 이름, 경험치...
    public void UpdateTopbarInfo()
    {
        // selectCharacter 1 shows the male profile image; any other value shows the female one.
        if (UserInfo.Instance().selectCharacter == 1)
        {
            go_profileImgMan.SetActive(true);
            go_profileImgWoman.SetActive(false);
        }
        else
        {
            go_profileImgMan.SetActive(false);
            go_profileImgWoman.SetActive(true);
        }


        string levelTextString = "1";
        float expValue = 0.0f;

        levelTextString = "Lv." + UserInfo.Instance().level;
        // The ratio of current to level-up experience drives Image.fillAmount, which Unity clamps
        // to the 0 to 1 range.
        expValue = UserInfo.Instance().exp / UserInfo.Instance().levelUpExp;
        

        level.text = levelTextString;
        exp.fillAmount = expValue;

        // Title layout by screen: lobby and fish-ball-attack show the nickname; my room and shop
        // show the screen name as the location; the game screen shows the nickname, the menu
        // button and a stage title; every other screen shows the screen name, except map select,
        // which keeps its current text.
        if (screenName.Equals(SeceneInfo.SCREEN_LOBBY) || screenName.Equals(SeceneInfo.SCREEN_FISH_BALL_ATTACK))
        {
            nickInfo.SetActive(true);
            positionInfo.SetActive(false);
            if (menuButton != null)
                menuButton.SetActive(false);
            nickName.text = UserInfo.Instance().nickName;
        }
        else if (screenName.Equals(SeceneInfo.SCREEN_MY_ROOM) || screenName.Equals(SeceneInfo.SCREEN_SHOP))
        {
            nickInfo.SetActive(false);
            positionInfo.SetActive(true);
            if (menuButton != null)
                menuButton.SetActive(false);
            positionName.text = screenName;
        }
        else if (screenName.Equals(SeceneInfo.SCREEN_GAME))
        {
            nickInfo.SetActive(true);
            // The game screen hides the profile icon even when SetButtonDelegate showed it.
            profileIcon.SetActive(false);
            positionInfo.SetActive(false);
            if (menuButton != null)
                menuButton.SetActive(true);

			try{
				// A zero stageSeq, or any exception while reading Statics.stageInfo, falls back to
				// a single-player StageInfo built with 1, 1.
				if( Statics.stageInfo.stageSeq != 0)
				{
					this.stageInfo = Statics.stageInfo;
				}else{
					this.stageInfo = new StageInfo(StageInfo.STAGE_TYPE.SINGLE, 1, 1);
				}
			}catch(System.Exception){
				this.stageInfo = new StageInfo(StageInfo.STAGE_TYPE.SINGLE, 1, 1);
			}

			// Tournament and FBA stages are titled with the screen name; other stage types get the
			// map and stage label from GetStageName.
			if (this.stageInfo.stageType == StageInfo.STAGE_TYPE.TOURNAMENT || this.stageInfo.stageType == StageInfo.STAGE_TYPE.FBA)
			{
				positionName.text = screenName;
			}
			else
			{
				positionName.text = GetStageName(this.stageInfo.stageSeq);
			}
			
            nickName.text = UserInfo.Instance().nickName;
        }
        else
        {
            nickInfo.SetActive(false);
            positionInfo.SetActive(true);
            if (menuButton != null)
                menuButton.SetActive(false);
            if (!screenName.Equals(SeceneInfo.SCREEN_MAP_SELECT))
            {
                positionName.text = screenName;
            }
        }




        // 보유 체력
        // 갯수, 남은 시간
        string fishHookTextString = "0";
        int hook = 0;

        // The n0 format adds group separators, so 12345 shows as 12,345.
        fishHookTextString = UserInfo.Instance().hook.ToString("n0");
        hook = UserInfo.Instance().hook;

        // 표시 해줄 MAX 숫자. UserInfo.cs 에 넣어 두었음.
        int fishHookMaxValue = UserInfo.Instance().getMaxHook();
        // Counts above 99,999 show as 99,999 followed by a smaller plus sign, drawn through the
        // rich-text size tag.
        if (hook > 99999)
        {
            string additionText = "99,999" + "<size=18>" + "+" + "</size>";
            fishHookTextString = additionText;
        }

        fishHook.text = fishHookTextString;

        // At or above the maximum, the countdown stops and MAX is shown. Otherwise the timer label
        // is made visible and the countdown restarts from the stored end time.
        if (hook >= fishHookMaxValue)
        {
            hookTimer.text = "MAX";
            StopCoroutine("HookTimer");
        }
        else
        {
            hookTimer.gameObject.SetActive(true);
            StartTimer();
        }




        // 가지고 있는 코인


        if (UserInfo.Instance().coin > 999999999)
        {
            // Coins above 999,999,999 get the same capped text with a small plus; emerald and cash
            // below use a 9,999,999 cap in the same way.
            string additionText = "999,999,999" + "<size=18>" + "+" + "</size>";
            coin.text = additionText;


        }
        else
        {
            coin.text = UserInfo.Instance().coin.ToString("n0");
        }



        // 가지고 있는 애메랄드
        if (UserInfo.Instance().emerald > 9999999)
        {
            string additionText = "9,999,999" + "<size=18>" + "+" + "</size>";
            emerald.text = additionText;


        }
        else
        {
            emerald.text = UserInfo.Instance().emerald.ToString("N0");
        }


        // 가지고 있는 마스터 토큰 갯수
        if (UserInfo.Instance().cash > 9999999)
        {
            string additionText = "9,999,999" + "<size=18>" + "+" + "</size>";
            cash.text = additionText;


        }
        else
        {
            cash.text = UserInfo.Instance().cash.ToString("n0");
        }

    }



    /* 외부에서 버튼 반응을 정의하기 위해서 delegate 를 즉석에서 설정해주는 함수 */
    public void SetOnClickDelegate(OnClickTopButtonDelegate onClickEvent)
    {
        // Replaces only the handler; screen names, buttons and the shown values are left as they
        // are.
        this.onClickEvent = onClickEvent;
    }



    /// <summary>
    /// Whole 600-second refill slots still left when the app was paused; compared on resume to
    /// credit hooks earned while away.
    /// </summary>
    int remainHook;
    private void OnApplicationPause(bool pauseStatus)
    {
        
        // With hooks at or above the maximum nothing is tracked: remainHook is reset to 0 and no
        // timer work happens, on either pause or resume.
        if (UserInfo.Instance().getMyHook() >= UserInfo.Instance().getMaxHook())
        {
            remainHook = 0;
            return;
        }   

        if (pauseStatus)
        {
            StopCoroutine("HookTimer");
            System.TimeSpan remainTime = UserInfo.Instance().GetHookEndTime() - System.DateTime.UtcNow;           
            // The cast applies to TotalSeconds before the integer division, so 1850 seconds left
            // gives 3 slots.
            remainHook = (int)remainTime.TotalSeconds / 600;
        }
        else
        {            
            System.TimeSpan remainTime = UserInfo.Instance().GetHookEndTime() - System.DateTime.UtcNow;
            // An end time already reached means every slot finished, so hooks are set straight to
            // the maximum.
            if (remainTime.TotalSeconds <= 0)
            {
                UserInfo.Instance().SetHook(UserInfo.Instance().getMaxHook());
            }
            else
            {
                int ds =  (int)remainTime.TotalSeconds / 600;
                // The hooks added are the slots that finished while paused. For example, pausing
                // with 3 slots left and resuming with 650 seconds (1 slot) left adds 2. A
                // remainHook of 0, left by a pause with full hooks, never gives a positive
                // difference, so nothing is added.
                int addHook = remainHook - ds;
                if (addHook > 0)
                {
                    UserInfo.Instance().SetHook(UserInfo.Instance().getMyHook() + addHook);
                    fishHook.text = UserInfo.Instance().getMyHook().ToString("N0");
                }
            }

            if (UserInfo.Instance().getMyHook() >= UserInfo.Instance().getMaxHook())
            {
                hookTimer.text = "MAX";
            }

            // Restarted on every resume that gets this far; HookTimer itself shows MAX when the
            // end time has passed.
            StartTimer();
        }        
    }





    // Topbar 에 보일 체력바
    public IEnumerator HookTimer()
    {      

        // Counts down the current refill slot once a second as m:ss and adds one hook whenever a
        // slot ends. All timing comes from UserInfo's hook end time, split into 600-second slots
        // with the partial slot first.
        userTimeRemaining = 0;

        System.TimeSpan remainTime = UserInfo.Instance().GetHookEndTime() - System.DateTime.UtcNow;
        // A past end time counts as 0 seconds left; the check below can never be true for an
        // unsigned value.
        userTimeRemaining = remainTime.TotalSeconds > 0 ? (ulong)remainTime.TotalSeconds : 0UL;
        if (userTimeRemaining < 0)
        {
            userTimeRemaining = 0;
        }

        ulong timeRemaining = userTimeRemaining;
        // Length of one refill slot in seconds.
        ulong hookMaxTime = 600;
        ulong hookTime = 0;

        if (userTimeRemaining > 0)
        {
            ulong timeGap = 1;
            int mins = 0;
            int sec = 0;


            // The first slot is the leftover part. For example, 1850 seconds gives a 50-second
            // slot with 1800 kept for later, while exactly 1800 gives a full 600-second slot with
            // 1200 kept. At 600 seconds or less, the whole time runs as a single slot.
            if (userTimeRemaining > hookMaxTime)
            {                
                ulong remainder = timeRemaining % hookMaxTime;
                if (remainder != 0)
                {
                    hookTime = remainder;
                    timeRemaining -= hookTime;
                    
                }
                else
                {
                    hookTime = hookMaxTime;
                    timeRemaining -= hookTime;
                }                
            }
            else
            {
                hookTime = timeRemaining;                
            }


            while (hookTime >= 0)
            {
                // Minutes and zero-padded seconds: 50 shows as 0:50 and 600 as 10:00.
                sec = (int)hookTime % 60;
                mins = (int)(hookTime / 60) % 60;
                hookTimer.text = mins.ToString() + ":" + sec.ToString("D2");

                yield return new WaitForSeconds(timeGap);
                // Both counters drop by the one-second step after each wait.
                userTimeRemaining -= timeGap;
                hookTime -= timeGap;

                // A finished slot adds one hook. If time remains, the next slot is cut from
                // timeRemaining the same way. After the first split timeRemaining is a multiple of
                // 600, so each later slot is a full 600 seconds.
                if (hookTime <= 0)
                {
                    UserInfo.Instance().SetHook(UserInfo.Instance().getMyHook() + 1);
                    fishHook.text = UserInfo.Instance().getMyHook().ToString("N0");
                    print("fishHook.text : " + fishHook.text + ", " + UserInfo.Instance().getMaxHook());                    
                    if (userTimeRemaining > 0)
                    {                        
                        ulong remainder = timeRemaining % hookMaxTime;
                        if (remainder != 0)
                        {
                            hookTime = remainder;
                            timeRemaining -= hookTime;
                        }
                        else
                        {
                            hookTime = hookMaxTime;
                            timeRemaining -= hookTime;
                        }
                    }
                    else
                    {
                        // No time left after the slot, so the countdown is stopped by name.
                        hookTimer.text = "MAX";
                        StopCoroutine("HookTimer");
                    }
                }
            }
        }
        else
        {
            // The end time had already been reached when the coroutine started.
            hookTimer.text = "MAX";
        }

        if (UserInfo.Instance().getMyHook() >= UserInfo.Instance().getMaxHook())
        {
            hookTimer.text = "MAX";
        }
    }









    /* 실제로 버튼을 누르면 호출되는 함수 */
    public void OnClickButton(int type)
    {
        // Plays the click sound only when a SoundManager exists.
        if (SoundManager.ins != null)
        {
            SoundManager.ins.PlaySound("FX_UI_BT_02");
        }

        // Types 0, 1 and 2 set Statics.loadSceneType to the shop's hook, coin and cash load types,
        // and 7 also sets cash. Type 3 opens the settings popup and leaves loadSceneType
        // untouched. Any other type resets it to 0. The type is then passed to the screen's
        // handler, if one is set.
        switch (type)
        {
            case 0:
                Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_HOOK;
                break;
            case 1:
                Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_COIN;
                break;
            case 2:
                Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_CASH;
                break;
            case 7:
                Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_CASH;
                break;
            case 3:
                // The settings popup is parented to the lobby, else to the game's popup canvas,
                // else to this HUD.
                if (lobbyController != null)
                {
                    SettingController.createAndOpen(lobbyController.transform);
                }
                else if (gameManager != null)
                {
                    SettingController.createAndOpen(gameManager.ui.cg_popup.transform);
                }
                else
                {
                    SettingController.createAndOpen(this.transform);
                }
                break;
            default:
                Statics.loadSceneType = 0;
                break;
        }

        if (onClickEvent != null)
            onClickEvent(type);
    }


    public void OnClick_OpenUserInfoPopup()
    {
        // Opens the user info popup under this HUD's transform.
        UserInfoController.Instance.Show(this.transform);
    }

    #region Code From defaultUser
    public void CheckUser(string paramData, bool isUserSeq)
    {
        // Posts the device ID as the guest ID, with the stored message version (0 when none is
        // saved) and state 1. Only status 0 continues: user info is stored, the user seq is saved
        // to PlayerPrefs, the HUD is refreshed, the item, inventory and owned-item data are
        // loaded, and the store request starts. Other statuses, errors and timeouts end the chain
        // with no further action.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.GUEST_ID, paramData);
        param.Add(Param.MESSAGE_VERSION, PlayerPrefs.GetInt(preferenceInfo.MESSAGE_VERSION).ToString());
        param.Add(Param.STATE, 1 + string.Empty);
        ServerRequest request = new ServerRequest(this, transform);
        request.setTransform(transform);
        request.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    case -1:
                        break;
                    case 0:
                        UserInfo.Instance().SetUserInfo(jsonData);

                        PlayerPrefs.SetString(preferenceInfo.PREFER_USER_SEQ, UserInfo.Instance().userSeq);

                        // Runs right after SetUserInfo, so the HUD shows the values just received.
                        UpdateTopbarInfo();
                        ItemDatabase.Instance.ItemDataSet();
						UserInfo.Instance().setInvenData(jsonData);
                        UserInfo.Instance().setMyItem();

                        RequestViewStore();
                        break;
                    case 103:
                        break;
                }
            } else if (resultCode == NetworkData.RESULT_ERROR)
            {

            } else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {

            }            
        };
        request.POST(NetworkData.URL_CHECK_USER, param);
    }

    private void RequestViewStore()
    {
        // Second step of the chain: a GET of store data with the access token; status 0 stores it
        // in ShopDatabase and starts the make-list request.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest request = new ServerRequest(this, transform);
        request.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    case -1:
                        break;
                    case 0:
                        ShopDatabase.Instance.SetShopData(jsonData);
                        RequestViewMake();
                        break;
                    case 103:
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
        request.GET(NetworkData.URL_VIEWSTORE, param, 0);
    }

    private void RequestViewMake()
    {
        // Third step: loads rod and master-token crafting entries into UserInfo.itemMakeList, then
        // requests the notices.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest request = new ServerRequest(this, transform);
        request.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    case -1:
                        break;
                    case 0:
                        // Icons come from the item table loaded in CheckUser, and any result or
                        // piece whose seq is not in that table gets no icon. Entries are appended
                        // to itemMakeList, which is not cleared here.
                        JsonData rodList = jsonData[Param.ROD_LIST];
                        for (int i = 0; i < rodList.Count; i++)
                        {
                            ItemMakeInfo itemMakeInfo = new ItemMakeInfo(rodList[i], ItemMakeInfo.MAKE_ITEM_TYPE.ROD.GetHashCode());
                            if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemMakeInfo.getItemMakeSeq()))
                            {
                                itemMakeInfo.makeItemIcon = ItemDatabase.Instance.GetAllItemDictionary()[itemMakeInfo.getItemMakeSeq()].getIconSprite(1);
                                itemMakeInfo.makeItemIconBg = ItemDatabase.Instance.GetAllItemDictionary()[itemMakeInfo.getItemMakeSeq()].iconBg;
                            }
                            for (int j = 0; j < itemMakeInfo.itemPieceList.Count; j++)
                            {
                                if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemMakeInfo.itemPieceList[j].itemSeq))
                                {
                                    itemMakeInfo.itemPieceList[j].icon = ItemDatabase.Instance.GetAllItemDictionary()[itemMakeInfo.itemPieceList[j].itemSeq].getIconSprite(1);
                                }
                            }
                            UserInfo.Instance().itemMakeList.Add(itemMakeInfo);
                        }
                        // Master tokens get the same icon lookup, tagged with the MASTER make type
                        // instead of ROD.
                        JsonData masterTokenList = jsonData[Param.MASTER_TOKEN_LIST];
                        for (int i = 0; i < masterTokenList.Count; i++)
                        {
                            ItemMakeInfo itemMakeInfo = new ItemMakeInfo(masterTokenList[i], ItemMakeInfo.MAKE_ITEM_TYPE.MASTER.GetHashCode());
                            if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemMakeInfo.getItemMakeSeq()))
                            {
                                itemMakeInfo.makeItemIcon = ItemDatabase.Instance.GetAllItemDictionary()[itemMakeInfo.getItemMakeSeq()].getIconSprite(1);
                                itemMakeInfo.makeItemIconBg = ItemDatabase.Instance.GetAllItemDictionary()[itemMakeInfo.getItemMakeSeq()].iconBg;
                            }
                            for (int j = 0; j < itemMakeInfo.itemPieceList.Count; j++)
                            {
                                if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemMakeInfo.itemPieceList[j].itemSeq))
                                {
                                    itemMakeInfo.itemPieceList[j].icon = ItemDatabase.Instance.GetAllItemDictionary()[itemMakeInfo.itemPieceList[j].itemSeq].getIconSprite(1);
                                }
                            }
                            UserInfo.Instance().itemMakeList.Add(itemMakeInfo);
                        }
                        RequestGetNotice();
                        break;
                    case 103:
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
        request.POST(NetworkData.URL_VIEW_MAKE, param);
    }
    #endregion

    #region Code From StartController
    private void RequestGetNotice()
    {
        // 공지 조회
        Dictionary<string, string> param = new Dictionary<string, string>();
        // Last step of the chain: fetches notices for the normal view with the access token.
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        param.Add(Param.NOTICE_VIEW, Param.NOTICE_VIEW_NOMAL);
        ServerRequest request = new ServerRequest(this, transform);
        request.OnDone = delegate (WWW www, int resultCode)
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    case -1:
                        break;
                    case 0:
                        // The three notice collections are emptied first, so each successful call
                        // rebuilds them from the response.
                        UserInfo.Instance().noticeListNews.Clear();
                        UserInfo.Instance().noticeListEvent.Clear();
                        UserInfo.Instance().flashNoticeList.Clear();
                        JsonData newsList = jsonData[Param.NEWS_LIST];
                        for (int i = 0; i < newsList.Count; i++)
                        {
                            NoticeInfo noticeInfo = new NoticeInfo(newsList[i]);
                            UserInfo.Instance().noticeListNews.Add(noticeInfo.noticeSeq, noticeInfo);

                            // A flash notice is kept both in its news or event collection and in
                            // flashNoticeList, each keyed by noticeSeq.
                            if (noticeInfo.isFlashNotice)
                            {
                                FlashNoticeInfo flashNoticeInfo = new FlashNoticeInfo(newsList[i]);
                                UserInfo.Instance().flashNoticeList.Add(flashNoticeInfo.noticeSeq, flashNoticeInfo);
                            }
                        }
                        JsonData eventList = jsonData[Param.EVENT_LIST];
                        for (int i = 0; i < eventList.Count; i++)
                        {
                            // Event notices follow the same rules as the news list above.
                            NoticeInfo noticeInfo = new NoticeInfo(eventList[i]);
                            UserInfo.Instance().noticeListEvent.Add(noticeInfo.noticeSeq, noticeInfo);

                            if (noticeInfo.isFlashNotice)
                            {
                                FlashNoticeInfo flashNoticeInfo = new FlashNoticeInfo(eventList[i]);
                                UserInfo.Instance().flashNoticeList.Add(flashNoticeInfo.noticeSeq, flashNoticeInfo);
                            }
                        }
                        // Passes 100 to the current screen's handler once the chain has finished.
                        onClickEvent(100);
                        break;
                    case 103:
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
        request.GET(NetworkData.URL_GET_NOTICELIST, param, 0);
    }
    #endregion

    private string GetStageName(int stageSeq)
	{

		// Five stages per map, with a multiple of five counted as the last stage of the previous
		// map. For example, 7 gives map index 1 and stage 2, which formats as common_map_2's text
		// followed by 2-2, and 10 gives map index 1 and stage 5, shown as 2-5. A map index outside
		// 0 to 5 leaves the name empty but still formats the numbers.
		string targetName = string.Empty;

		int mapSeq = stageSeq / 5;
		int targetSeq = stageSeq % 5;

		if (targetSeq == 0)
		{
			mapSeq--;
			targetSeq = 5;
		}

		switch (mapSeq)
		{
			case 0:
				targetName = Localization.Instance.Get("common_map_1");
				break;
			case 1:
				targetName = Localization.Instance.Get("common_map_2");
				break;
			case 2:
				targetName = Localization.Instance.Get("common_map_3");
				break;
			case 3:
				targetName = Localization.Instance.Get("common_map_4");
				break;
			case 4:
				targetName = Localization.Instance.Get("common_map_5");
				break;
			case 5:
				targetName = Localization.Instance.Get("common_map_6");
				break;
		}

		targetName = string.Format("{0} {1}-{2}", targetName, mapSeq + 1, targetSeq);

		return targetName;
	}


	/// <summary>
	/// Sprite pairs swapped by SetPostIcon and SetSettingIcon.
	/// </summary>
	public Image img_post;
	public Image img_setting;

	public Sprite sprite_postOn;
	public Sprite sprite_postOff;

	public Sprite sprite_settingOn;
	public Sprite sprite_settingOff;

	public void SetPostIcon(bool isOn)
	{
		if (isOn)
		{
			img_post.sprite = sprite_postOn;
		}
		else
		{
			img_post.sprite = sprite_postOff;
		}

		// Resizes the image to the rect of overrideSprite, so on and off sprites of different
		// sizes each show at their own dimensions.
		img_post.rectTransform.sizeDelta = new Vector2(img_post.overrideSprite.rect.width, img_post.overrideSprite.rect.height);
	}

	/// <summary>
	/// Mirrors the last state passed to SetSettingIcon.
	/// </summary>
	[HideInInspector]
	public bool isSetting;
	public void SetSettingIcon(bool isOn)
	{
		if (isOn)
		{
			img_setting.sprite = sprite_settingOn;
		}
		else
		{
			img_setting.sprite = sprite_settingOff;
		}

		// Same resizing as SetPostIcon.
		img_setting.rectTransform.sizeDelta = new Vector2(img_setting.overrideSprite.rect.width, img_setting.overrideSprite.rect.height);

		isSetting = isOn;
	}
}
