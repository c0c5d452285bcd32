/*
 * Shows another user's fish tank from a server JSON payload: a title with the nickname, one slot
 * per fish, buff percentages, and a revenge or normal layout. When the payload's is-revenge value
 * is 0, Show also stores each fish in UserInfo and builds the FBADefUserInfo that RequestStart
 * later passes to UserInfo. RequestStart posts the saved history and attack sequence numbers, and
 * on status 0 StartGame fills Statics and loads the game scene. While this panel is open, it owns
 * the top HUD's button delegate. The lobby or game-manager setters decide how the shop and mail
 * screens open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class EnemyFisheryInfoManager : MonoBehaviour
{
    /// <summary>
    /// Invoked by ScreenBack, if one was set, just before this panel deactivates.
    /// </summary>
    [HideInInspector]
    public delegate void InGameShowDelegate();

    [HideInInspector]
    public delegate void TopbarUpdateDelegate();

    public Text txt_title;

    public GameObject go_select;
    public Transform tr_select;

    public Text txt_skill;
    public Text txt_buffHp;
    public Text txt_buffDef;

    public GameObject go_bg;
    public GameObject go_revenge;
    public GameObject go_revengeBg;

    public TopbarUpdateDelegate topbarUpdateDelegate;
    InGameShowDelegate inGameShowDelegate;

    /// <summary>
    /// Show fills these slots by fish-list position, so it expects at most three fish in the
    /// payload.
    /// </summary>
    public OtherUserFishSlot[] fishSlot = new OtherUserFishSlot[3];

    public int selectIndex = 0;

    /// <summary>
    /// Both are saved by Show and sent by RequestStart; otherSeq also becomes Statics.visitUserSeq
    /// when the battle starts.
    /// </summary>
    int historySeq = 0;
    int otherSeq = 0;
    /// <summary>
    /// Built only when revenge is possible; RequestStart hands whatever this holds to UserInfo.
    /// </summary>
    FBADefUserInfo targetInfo;

    int topBarSiblingIndex;
    int siblingIndex;

    FishTankFBALogPopup fishTankFBALogPopup;
    LobbyController lobbyController = null;
    renrira.GameManager gameManager = null;

    /// <summary>
    /// When a lobby controller is set, it wins over the game manager in the shop and mail branches.
    /// </summary>
    public void SetLobbyController(LobbyController lobbyController)
    {
        this.lobbyController = lobbyController;
    }

    public void SetFishTankFBALogPopup(FishTankFBALogPopup fishTankFBALogPopup)
    {
        this.fishTankFBALogPopup = fishTankFBALogPopup;
    }

    public void SetGameManager(renrira.GameManager gameManager)
    {
        this.gameManager = gameManager;
    }

    public void SetInGameShowDelegate(InGameShowDelegate inGameShowDelegate)
    {
        this.inGameShowDelegate = inGameShowDelegate;
    }

    /// <summary>
    /// A non-empty nickName replaces the nickname from the target info in the title.
    /// </summary>
    public void Show(JsonData data, int historySeq = 0, int otherSeq = 0, string nickName = "")
    {
        this.historySeq = historySeq;
        this.otherSeq = otherSeq;

        var targetInfo = data[Param.TARGET_INFO];
        if (nickName.Length > 0)
            txt_title.text = string.Format(Localization.Instance.Get("fba_other_fishtank"), nickName);
        else
            txt_title.text = string.Format(Localization.Instance.Get("fba_other_fishtank"), targetInfo[Param.NICKNAME].ToString());

        bool isRevenge1 = false;
        // An is-revenge value of 0 means revenge is available, the same rule FBALogInfo uses; a
        // missing key counts as not available.
        if (data.Keys.Contains(Param.IS_REVENGE) && int.Parse(data[Param.IS_REVENGE].ToString()) == 0)
        {
            isRevenge1 = true;
        }

        // The UserInfo FBA fish list is initialized on every Show, but it is refilled only in the
        // revenge case.
        UserInfo.Instance().InitFBAFishInfoList();
        for (int i = 0; i < data[Param.FBA_FISH_LIST].Count; ++i)
        {
            FishInfo fishInfo1 = new FishInfo(data[Param.FBA_FISH_LIST][i]);
            fishSlot[i].SetFishInfo(fishInfo1, OnClickFishInfo, i);

            if (isRevenge1)
            {
                var fbaFishInfo = new FBAFishInfo(data[Param.FBA_FISH_LIST][i]);
                UserInfo.Instance().SetFBAFishInfo(fbaFishInfo);
            }
        }

        // Each buff entry carries a type and a percent; SetBuff shows only types 2 and 3.
        for (int i = 0; i < data[Param.BUFF_LIST].Count; ++i)
        {
            var buffItemData = data[Param.BUFF_LIST][i];
            int buffType = int.Parse(buffItemData[Param.BUFF_TYPE].ToString());
            float buffPercent = float.Parse(buffItemData[Param.PERCENT].ToString());
            SetBuff(buffType, buffPercent);
        }

        if (isRevenge1)
        {
            go_revenge.SetActive(true);
            go_bg.SetActive(false);
            go_revengeBg.SetActive(true);
        }
        else
        {
            go_revenge.SetActive(false);
            go_bg.SetActive(true);
            go_revengeBg.SetActive(false);
        }

        // 1. 복수 가능일 때만 데이터 만들기
        if (isRevenge1)
        {
            this.targetInfo = new FBADefUserInfo();
            this.targetInfo.SetRevengeUserInfo(data[Param.TARGET_INFO], data[Param.BUFF_LIST]);
        }

        // Runs slot 0's click handler so the first fish starts out selected; this needs at least
        // one slot.
        fishSlot[0].OnClickFish();

        topBarSiblingIndex = TopHUDController.Instance.transform.GetSiblingIndex();
        siblingIndex = transform.GetSiblingIndex();

        print("INDEX : " + topBarSiblingIndex + ", " + transform.GetSiblingIndex());
        // Routes the top HUD's buttons to this panel under the fishery-visit screen id.
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_FISHERY_VISIT, true);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Type 2 fills the defense text and type 3 fills the HP text; other types are ignored. The
    /// percent is truncated, so 12.7 shows as "12%".
    /// </summary>
    void SetBuff(int type, float percent)
    {
        switch (type)
        {
            case 2:
                txt_buffDef.text = ((int)percent) + "%";
                break;
            case 3:
                txt_buffHp.text = ((int)percent) + "%";
                break;
        }
    }

    public void OnClickFishInfo(FishInfo fishInfo, int index)
    {
        // Moves the selection marker under the clicked slot and zeroes its local position, so it
        // sits on that slot's pivot.
        tr_select.parent = fishSlot[index].tr_fishSlot;
        tr_select.localPosition = Vector2.zero;

        SetFishSkill(fishInfo);
    }

    // 복수 버튼을 누름
    public void OnClickRevenge()
    {
        RequestStart();
    }

    /// <summary>
    /// Posts the access token, the history sequence and the saved otherSeq as the attack sequence.
    /// </summary>
    public void RequestStart()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        parameters.Add(Param.HISTORY_SEQ, historySeq.ToString());
        parameters.Add(Param.ATK_SEQ, otherSeq.ToString());

        ServerRequest req = new ServerRequest(this, transform);
        req.OnDone = (www, resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData data = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(data[Param.STATUS].ToString(), out status);

                Debug.Log("URL_GET_FBA_INFO status : " + status);
                // Only status 0 does anything; other statuses, errors and timeouts leave the panel
                // as it is.
                switch (status)
                {
                    case 0:
                        {
                            // 상대방 어종 옵션 셋팅
                            if (data.Keys.Contains(Param.COMMON_OPTION_LIST))
                            {
                                // When the response has a common option list, it replaces the
                                // opponent's fish options in UserInfo.
                                UserInfo.Instance().InitFBAFishCommonOptionList();
                                var itemList = data[Param.COMMON_OPTION_LIST];
                                for (int i = 0; i < itemList.Count; ++i)
                                {
                                    ItemOption option = new ItemOption();
                                    option.setFishOption(itemList[i]);
                                    UserInfo.Instance().SetFBAFishCommonOption(option);
                                }
                            }

                            UserInfo.Instance().SetFBADefUserInfo(targetInfo);
                            // The history sequence from the response is stored, not the one that
                            // was sent.
                            UserInfo.Instance().searchHistorySeq = int.Parse(data[Param.HISTORY_SEQ].ToString());
                            if (data.Keys.Contains(Param.CASH))
                            {
                                UserInfo.Instance().cash = int.Parse(data[Param.CASH].ToString());
                            }

                            StartGame();
                        }
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR || resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }
        };
        req.POST(NetworkData.URL_SET_FBA_START_M, parameters);
    }

    /// <summary>
    /// Marks the coming battle as a revenge FBA stage against otherSeq, then starts loading the
    /// game scene.
    /// </summary>
    void StartGame()
    {
        Statics.isRevenge = true;
        Statics.visitUserSeq = otherSeq;
        Statics.stageInfo = new StageInfo(StageInfo.STAGE_TYPE.FBA, 1, 1);
        int bg = 5;
        // The weekday picks the background number, for example Tuesday gives 10 and Sunday gives
        // 20.
        switch (System.DateTime.Now.DayOfWeek)
        {
            case System.DayOfWeek.Monday: bg = 5; break;
            case System.DayOfWeek.Tuesday: bg = 10; break;
            case System.DayOfWeek.Wednesday: bg = 15; break;
            case System.DayOfWeek.Thursday: bg = 20; break;
            case System.DayOfWeek.Friday: bg = 25; break;
            case System.DayOfWeek.Saturday: bg = 30; break;
            case System.DayOfWeek.Sunday: bg = 20; break;
        }

        // The three-digit format pads small numbers, so 5 becomes "bg005".
        string newBgName = string.Format("bg{0:000}", bg);
        // Statics.stageData must have at least four slash-separated fields. The first field is
        // replaced by the new background, and any fields after the fourth are dropped, so
        // "x/a/b/c/d" becomes "bg005/a/b/c".
        string[] fbaData = Statics.stageData.Split('/');
        Statics.stageData = newBgName + "/" + fbaData[1] + "/" + fbaData[2] + "/" + fbaData[3];

        PlayerPrefs.SetString(preferenceInfo.CHECK_BOSS_RETRY, "NO");
        ShowLoading(transform.parent, SeceneInfo.SECENE_GAME);
    }

    /// <summary>
    /// Instantiates the loading prefab from the asset bundle under panel, resets its scale and
    /// local position, then asks it to load sceneName.
    /// </summary>
    void ShowLoading(Transform panel, string sceneName)
    {
        GameObject go_loading = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING));
        go_loading.transform.parent = panel;
        go_loading.transform.localScale = new Vector3(1f, 1f, 1f);

        RectTransform rt = go_loading.GetComponent<RectTransform>();
        rt.localPosition = new Vector3(0f, 0f, 0f);

        Loading loading = go_loading.GetComponent<Loading>();
        loading.LoadingScene(sceneName);
    }

    // 상단 상점 메뉴 버튼
    public void OnClickTopButtonDelegate(int type)
    {
        // Fish hook, coin, cash and emerald all open the shop; option and test do nothing.
        switch ((TOP_MENU_TYPE)type)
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
                ScreenBack();
                break;
            case TOP_MENU_TYPE.MAIL:
                // 우편함
                if (lobbyController != null)
                {
                    // In the lobby, this panel is placed just below the post controller in sibling
                    // order, so the mail screen draws above it.
                    transform.SetSiblingIndex(lobbyController.postController.transform.GetSiblingIndex() - 1);
                    lobbyController.postController.ShowPost(TopBarBackDelegate);
                }
                else if(gameManager != null)
                {
                    gameManager.scenePopupControllers.postController.ShowPost(TopBarBackDelegate);
                }
                break;
            case TOP_MENU_TYPE.TEST:
                break;
        }
    }

    /// <summary>
    /// Passes TopBarBackDelegate as the callback in both contexts; in the lobby it also reorders
    /// this panel below the shop first.
    /// </summary>
    void ShowShop()
    {
        if (lobbyController != null)
        {
            transform.SetSiblingIndex(lobbyController.shopController.transform.GetSiblingIndex() - 1);
            lobbyController.shopController.ShowShop(TopBarBackDelegate);
        }
        else if(gameManager != null)
        {
            gameManager.ShowVisitShop(TopBarBackDelegate);
        }
    }

    // 상단 바의 뒤로가기 버튼
    public void ScreenBack()
    {
        // In the lobby, the HUD goes to the first active screen in this order: ranking, fish-ball
        // attack, FBA log popup, and otherwise the lobby itself.
        if (lobbyController != null)
        {
            if (lobbyController.rankingController.gameObject.activeSelf)
            {
                TopHUDController.Instance.SetButtonDelegate(lobbyController.rankingController.OnClickTopButtonDelegate, SeceneInfo.SCREEN_RANKING, true);
            }
            else if (lobbyController.fishBallAttackController.gameObject.activeSelf)
            {
                TopHUDController.Instance.SetButtonDelegate(lobbyController.fishBallAttackController.OnClickTopButtonDelegate, SeceneInfo.SCREEN_FISH_BALL_ATTACK, true);
            }
            else if (fishTankFBALogPopup != null && fishTankFBALogPopup.gameObject.activeSelf)
            {
                TopHUDController.Instance.SetButtonDelegate(fishTankFBALogPopup.OnClickTopButtonDelegate, SeceneInfo.SCREEN_FBA_LOG, true);
            }
            else
            {
                TopHUDController.Instance.SetButtonDelegate(lobbyController.OnClickTopButtonDelegate, SeceneInfo.SCREEN_LOBBY, false);
            }
        }
        if (inGameShowDelegate != null)
        {
            inGameShowDelegate();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// In the lobby, this panel returns to just below the top HUD, and it takes the HUD's button
    /// delegate back again.
    /// </summary>
    public void TopBarBackDelegate()
    {
        if (lobbyController != null)
        {
            transform.SetSiblingIndex(TopHUDController.Instance.transform.GetSiblingIndex() - 1);
        }
        TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_FISHERY_VISIT, true);
    }

    /// <summary>
    /// Skills with wContentType 0 are only printed to the log; the rest are joined with newlines,
    /// so two such skills A and B become "A\nB".
    /// </summary>
    void SetFishSkill(FishInfo fishInfo)
    {
        string fishOption = string.Empty;
        bool isOption = false;
        int count = 0;
        for (int i = 0; i < fishInfo.fishSkillList.Count; ++i)
        {
            if (fishInfo.fishSkillList[i].wContentType == 0)
            {
                isOption = true;
                string optionSkillText = fishInfo.fishSkillList[i].getPrintName(fishInfo.getBattleFishTier(), fishInfo.rarity, fishInfo.level);
                print("otpion : " + optionSkillText);
            }
            else
            {
                if (count > 0)
                    fishOption += "\n";

                ++count;
                fishOption += fishInfo.fishSkillList[i].getPrintName(fishInfo.getBattleFishTier(), fishInfo.rarity, fishInfo.level);
            }
        }

        txt_skill.text = fishOption;
    }
}
