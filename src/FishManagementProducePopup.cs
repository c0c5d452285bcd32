/*
 * Runs the fish tank produce popup, which has a defense buff row, an HP buff row and an emerald
 * farm panel with two countdowns. Open sets visit mode and requests the farm info. That response
 * caches each defense or HP buff in buffInfoDic through setBuffUI, and fills the emerald panel
 * through SetEmeraldUI. SetEmeraldUI then starts a coroutine counting down to local midnight and,
 * when protection time is present, a second coroutine showing the protection countdown.
 * requestUpgradeBuff refreshes a buff row, the coin and cash totals and the open upgrade popup.
 * The emerald collect path is guarded by isUseServer, so only one collect request runs at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

public class FishManagementProducePopup : MonoBehaviour
{
    /// <summary>
    /// Called after a successful emerald collect in RequestGetFarmEmerald, if one was registered
    /// through SetGetEmeraldDelegate.
    /// </summary>
    public delegate void GetEmeraldDelegate();

    //PDA
    [System.Serializable]
    public class ProduceUI
    {
        public Text textLevel;
        public Text textMax;
        public Text textValue;
        public Text textPrice;
        public GameObject upgradeButton;
        public GameObject upgradeMax;
    }

    [System.Serializable]
    public class EmeraldUI
    {
        public Image imgMakingTimer;
        public Text textMakingTimer;
        public Text textProtectTimer;
        public Text textMakingEmerald;
        public Text textCompleteEmerald;
        public GameObject goGet;
        public GameObject goComplete;

        public Animator animProduce;
    }

    public ProduceUI uiDefense;
    public ProduceUI uiHP;
    public EmeraldUI uiEmerald;
    public ProduceUpgradePopup produceUpgradePopup;

    //PDE

    private Dictionary<FishTankBuffInfo.BUFF_TYPE, FishTankBuffInfo> buffInfoDic = new Dictionary<FishTankBuffInfo.BUFF_TYPE, FishTankBuffInfo>();
    /// <summary>
    /// True while viewing another user's tank. It hides the upgrade controls and stops setBuffUI
    /// from writing buffs into UserInfo.
    /// </summary>
    private bool isVisit;
    private bool isRewardEmerald;
    private int mamkingEmerald = 0;
    private int completeEmerald = 0;
    private FishTankManagementPopup fishTankManagementPopup = null;
    /// <summary>
    /// Set by OnClick_GetEmerald and cleared at the end of the collect callback for every result
    /// code. This blocks repeated taps while a request is pending.
    /// </summary>
    private bool isUseServer = false;
    private GetEmeraldDelegate getEmeraldDelegate;

    public void SetFishTankManagementPopup(FishTankManagementPopup fishTankManagementPopup) {
        this.fishTankManagementPopup = fishTankManagementPopup;
    }

    /// <summary>
    /// userSeq is used only when isVisit is true.
    /// </summary>
    public void Open(bool isVisit = false, int userSeq = 0) {
        this.isVisit = isVisit;
        this.gameObject.SetActive(true);
        requestGetProduceInfo(userSeq);
    }

    // 업그레이드 버튼
    public void OnClick_UpGradeProduce(int type) {
        // The button's int must match a buff type that setBuffUI has already stored, so this works
        // only after the produce info response has arrived.
        produceUpgradePopup.OpenProduceUpgradePopup(this, buffInfoDic[(FishTankBuffInfo.BUFF_TYPE)type]);
    }

    // 닫기 버튼
    public void OnClick_Close() {
        Close();
    }

    // 에메랄드 획득 버튼
    public void OnClick_GetEmerald() {
        if(isUseServer) {
            return;
        }

        isUseServer = true;
        RequestGetFarmEmerald();
    }

    // 에머랄드 도움말 버튼
    public void OnClick_EmeraldHelp() {
    }

    /// <summary>
    /// hook_date is the remaining protection time in milliseconds, taken from the server.
    /// defEndDate is the UTC time protection ends. userTimeRemaining is the seconds left, and
    /// endTime is the seconds until local midnight, counted down by CheckEndTimer.
    /// </summary>
    private ulong hook_date;
    private DateTime defEndDate;
    private ulong userTimeRemaining;
    private int endTime;

    public void Close() {
        this.gameObject.SetActive(false);
    }

    private void requestGetProduceInfo(int userSeq = 0) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        if(isVisit) {
            // In visit mode the userSeq is sent in the access-token parameter in place of the
            // player's token.
            param.Add(Param.ACCESS_TOKEN, userSeq.ToString());
        } else {
            param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        }
        
        ServerRequest sr = new ServerRequest(this, this.transform);
        sr.OnDone = delegate (WWW www, int resultCode) {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jd = JsonMapper.ToObject(www.text.Trim());
                int result = -1;
                // The status stays -1 if it can't be parsed; only status 0 updates the UI.
                System.Int32.TryParse(jd[Param.STATUS].ToString(), out result);

                switch (result)
                {
                    case -1:

                        break;
                    case 0:
                        if (jd.Keys.Contains(Param.BUFF_LIST))
                        {
                            JsonData buffList = jd[Param.BUFF_LIST];
                            for (int i = 0; i < buffList.Count; ++i)
                            {
                                FishTankBuffInfo buffInfo = new FishTankBuffInfo(buffList[i]);
                                // Material and none buffs are skipped, so only defense and HP
                                // buffs reach setBuffUI from this list.
                                if (buffInfo.buffType == FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_MATERIAL || buffInfo.buffType == FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_NONE) {
                                    continue;
                                }
                                setBuffUI(buffInfo);
                            }

                            // Hiding the controls after the loop also covers a row whose buff type
                            // was absent from the list, which setBuffUI never touched.
                            if(isVisit) {
                                uiDefense.upgradeMax.SetActive(false);
                                uiDefense.upgradeButton.SetActive(false);
                                uiHP.upgradeMax.SetActive(false);
                                uiHP.upgradeButton.SetActive(false);
                            }
                        }

                        if (jd.Keys.Contains(Param.FARM_INFO))
                        {
                            SetEmeraldUI(jd[Param.FARM_INFO]);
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

        sr.GET(NetworkData.URL_GET_FARMINFO_M, param);
    }

    // 보라색 : 방어력, 빨강색 : HP 회복력
    public void setBuffUI(FishTankBuffInfo buffInfo) {
        if(!buffInfoDic.ContainsKey(buffInfo.buffType)) {
            buffInfoDic.Add(buffInfo.buffType, buffInfo);
        } else {
            buffInfoDic[buffInfo.buffType] = buffInfo;
        }

        ProduceUI ui = null;
        string message = string.Empty;
        // ui is assigned only for defense and HP, so only those buff types may be passed here.
        switch(buffInfo.buffType) {
            case FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_DEFENSE:
                // The player's own defense and HP buffs are also stored on UserInfo so other
                // screens can read the current values.
                if (!isVisit) UserInfo.Instance().fishTankBuffInfoDefense = buffInfo;
                ui = uiDefense;
                message = Localization.Instance.Get("fish_tank_produce_description_defense_s");
                break;
            case FishTankBuffInfo.BUFF_TYPE.BUFF_TYPE_HP:
                if (!isVisit) UserInfo.Instance().fishTankBuffInfoHp = buffInfo;
                ui = uiHP;
                message = Localization.Instance.Get("fish_tank_produce_description_hp_s");
                break;
        }

        if (isVisit)
        {
            ui.upgradeMax.SetActive(false);
            ui.upgradeButton.SetActive(false);
        }
        else
        {
            // The localized text receives the percent in its placeholder. For example, percent 5
            // with addPercent 2 gives the defense text with 5, then a green "(+2%)" and the
            // localized "up" word.
            string messageWithPercent = string.Format(message, buffInfo.percent.ToString());
            int addValue = buffInfo.addPercent;
            if (addValue > 0)
            {
                messageWithPercent += " <b><color=#248d3d>(+" + addValue + "%)</color></b>" + Localization.Instance.Get("common_up");
            }

            ui.textValue.text = messageWithPercent;
            ui.textPrice.text = buffInfo.upgradePrice.ToString();

            // At max level the level label and upgrade button are swapped for the max markers; the
            // price text is still written.
            if (buffInfo.isUpgradeMax)
            {
                ui.textLevel.gameObject.SetActive(false);
                ui.textMax.gameObject.SetActive(true);
                ui.upgradeButton.SetActive(false);
                ui.upgradeMax.SetActive(true);
            }
            else
            {
                ui.textLevel.gameObject.SetActive(true);
                ui.textLevel.text = "Lv." + buffInfo.level.ToString(); ;
                ui.textMax.gameObject.SetActive(false);
                ui.upgradeButton.SetActive(true);
                ui.upgradeMax.SetActive(false);
            }
        }
    }

    //PDA
    /// <summary>
    /// 에메랄드 UI 변경
    /// </summary>
    /// <param name="data">data</param>
    private void SetEmeraldUI(JsonData data)
    {
        // The collect button shows only when REWARD_YN is "0" and the stored amount is above zero;
        // every other case shows the completed state with "0".
        if (data[Param.REWARD_YN].ToString().Equals("0"))
        {
            int storedEmerald = int.Parse(data[Param.STORED_EMERALD].ToString());
            if (storedEmerald > 0)
            {
                // "n0" adds group separators with no decimals, for example 12345 becomes "12,345"
                // under an English culture.
                uiEmerald.textCompleteEmerald.text = storedEmerald.ToString("n0");
                uiEmerald.goGet.SetActive(true);
                uiEmerald.goComplete.SetActive(false);
            }
            else
            {
                uiEmerald.goGet.SetActive(false);
                uiEmerald.goComplete.SetActive(true);
                uiEmerald.textCompleteEmerald.text = "0";
            }
        }
        else
        {
            uiEmerald.goGet.SetActive(false);
            uiEmerald.goComplete.SetActive(true);
            uiEmerald.textCompleteEmerald.text = "0";
        }

        // Players below level 7 always see the completed state with "0", whatever the server sent.
        if(UserInfo.Instance ().level < 7)
        {
            uiEmerald.goGet.SetActive(false);
            uiEmerald.goComplete.SetActive(true);
            uiEmerald.textCompleteEmerald.text = "0";
        }

        uiEmerald.textMakingEmerald.text = int.Parse(data[Param.FARM_EMERALD].ToString()).ToString("n0");

        // Example: at 21:30:00 local time, the next day's Date is 00:00, so endTime is 9000
        // seconds.
        DateTime nowTime = DateTime.UtcNow.ToLocalTime();
        DateTime tomorrowTime = nowTime.AddDays(1);
        // The time is cut to the start of the next day, 00:00 local time.
        DateTime defEndTime = tomorrowTime.Date;
        TimeSpan remaindedTime = defEndTime - nowTime;
        endTime = (int)remaindedTime.TotalSeconds;
        // Started by name, so it can also be stopped by that name.
        StartCoroutine("CheckEndTimer");

        if (data.Keys.Contains(Param.FARM_DEFENDER))
        {
            // A missing FARM_DEFENDER key means no protection, and the machine animation plays
            // instead.
            hook_date = UInt64.Parse(data[Param.FARM_DEFENDER].ToString());
        }
        else
        {
            hook_date = 0;
        }

        if (hook_date > 0)
        {
            DateTime sTime = DateTime.UtcNow;

            // The protection end is UTC now plus hook_date milliseconds, and DefenderTimer counts
            // down against it.
            defEndDate = sTime.AddMilliseconds(hook_date);
            StartCoroutine("DefenderTimer");

            uiEmerald.animProduce.Play("Ani_Emerald_Product_Activate_Fishery_Protect");
        }
        else
        {
            uiEmerald.animProduce.Play("Ani_Emerald_Product_Machine_Effect");
        }
    }

    /// <summary>
    /// 보호 안전 타이머
    /// </summary>
    /// <returns>The timer.</returns>
    private IEnumerator DefenderTimer()
    {
        userTimeRemaining = 0;
        TimeSpan tr = defEndDate - DateTime.UtcNow;
        // The cast to ulong drops the fraction of a second.
        userTimeRemaining = (ulong)tr.TotalSeconds;

        if (userTimeRemaining < 0)
        {
            userTimeRemaining = 0;
        }

        ulong timeRemaining = userTimeRemaining;

        // 10분
        ulong defEndTime = 600;
        ulong hookTime = 0;
        if (userTimeRemaining > 0)
        {
            ulong timeGap = 1;
            int mins = 0, sec = 0;

            // Only the current 10-minute block is shown. Example: 1500 s gives remain 300, so
            // hookTime is 300 and 1200 s is set aside. 1200 s divides evenly, so hookTime is a
            // full 600. At 600 s or less the whole time is shown.
            if (userTimeRemaining > defEndTime)
            {
                ulong remain = (timeRemaining % defEndTime);

                if (remain != 0)
                {
                    hookTime = remain;
                    timeRemaining -= hookTime;
                }
                else
                {
                    hookTime = defEndTime;
                    timeRemaining -= hookTime;
                }

            }
            else
            {
                hookTime = timeRemaining;
            }

            while (hookTime >= 0)
            {
                // Example: hookTime 300 shows "05:00"; the display ticks once per second.
                sec = (int)hookTime % 60;
                mins = (int)(hookTime / 60) % 60;

                uiEmerald.textProtectTimer.text = mins.ToString("D2") + ":"
                    + sec.ToString("D2");

                yield return new WaitForSeconds(timeGap);

                userTimeRemaining -= timeGap;
                hookTime -= timeGap;

                if (hookTime <= 0)
                {
                    // When the current block reaches zero the coroutine is stopped by name, and
                    // the blocks after it are not counted here.
                    StopCoroutine("DefenderTimer");
                }
            }
        }
    }

    /// <summary>
    /// 오늘 적립 에메랄드 획득 타이머
    /// </summary>
    private IEnumerator CheckEndTimer()
    {
        if (endTime > 0)
        {
            int timeGap = 1;
            int mins = 0, hour = 0;
            int sec = 0;

            while (endTime >= 0)
            {
                // Example: endTime 9000 gives hour 2, mins 30, sec 0, shown as "02:30:00"; below
                // one hour the leading fields are written as zeros.
                hour = ((endTime / 60) / 60) % 24;
                mins = (endTime / 60) % 60;
                sec = endTime % 60;

                if (hour > 0)
                {
                    uiEmerald.textMakingTimer.text = hour.ToString("D2") + ":" + mins.ToString("D2") + ":" + sec.ToString("D2");
                }
                else if (mins > 0)
                {
                    uiEmerald.textMakingTimer.text = "00:" + mins.ToString("D2") + ":" + sec.ToString("D2");
                }
                else
                {
                    uiEmerald.textMakingTimer.text = "00:00:" + sec.ToString("D2");
                }

                // The fill grows as the day passes. For example, 9000 s left gives 1 - 9000/86400,
                // about 0.90.
                uiEmerald.imgMakingTimer.fillAmount = 1 - (endTime / 86400f);

                yield return new WaitForSeconds(timeGap);

                endTime -= timeGap;

                // At midnight the producing count moves into the collect display, the collect
                // button appears, and the producing text is set to "10".
                if (endTime <= 0)
                {
                    uiEmerald.goComplete.SetActive(false);
                    uiEmerald.goGet.SetActive(true);
                    uiEmerald.textCompleteEmerald.text = uiEmerald.textMakingEmerald.text;
                    uiEmerald.textMakingEmerald.text = "10";
                    break;
                }
            }
        }

        yield return null;
    }
    //PDE

    public void requestUpgradeBuff(FishTankBuffInfo.BUFF_TYPE type) {
        // 너무 빠르게 reqeust를 보내면 ACCESS_DENIED 에러 발생으로 프로그래스바 실행
        Statics.ShowProgress(this.transform.parent);

        // The progress bar shown above is hidden at the end of the callback for every result code.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        // For an int enum, GetHashCode returns the underlying value, so the buff type is sent as
        // its number.
        param.Add(Param.BUFF_TYPE, type.GetHashCode().ToString());

        ServerRequest sr = new ServerRequest(this, this.transform);
        sr.OnDone = delegate (WWW www, int resultCode) {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jd = JsonMapper.ToObject(www.text.Trim());
                int result = -1;
                System.Int32.TryParse(jd[Param.STATUS].ToString(), out result);

                switch (result)
                {
                    case -1:

                        break;
                    case 0:	// 정상처리
                        if (jd.Keys.Contains(Param.BUFF_INFO)) {
                            JsonData buffInfo = jd[Param.BUFF_INFO];

                            FishTankBuffInfo info = new FishTankBuffInfo(buffInfo);
                            // setBuffUI both refreshes the row and replaces the cached buff used
                            // by the next upgrade tap.
                            setBuffUI(info);

                            if (buffInfo.Keys.Contains(Param.COIN)) {
                                int coin = int.Parse(buffInfo[Param.COIN].ToString());
                                UserInfo.Instance().coin = coin;
                            }

                            if (buffInfo.Keys.Contains(Param.CASH)) {
                                int cash = int.Parse(buffInfo[Param.CASH].ToString());
                                UserInfo.Instance().cash = cash;
                            }
                            TopHUDController.Instance.UpdateTopbarInfo();

                            // If the upgrade popup is still open, it closes once level 10 is
                            // reached or cash can't pay the new price; otherwise it is refreshed
                            // with the new buff.
                            if(produceUpgradePopup.gameObject.activeSelf) {
                                if(info.level < 10) {
                                    if(UserInfo.Instance().cash < info.upgradePrice) {
                                        produceUpgradePopup.OnClickCancel();
                                    } else {
                                        produceUpgradePopup.SetUI(info);
                                    }
                                } else {
                                    produceUpgradePopup.OnClickCancel();
                                }
                            }
                        }
                        break;
                    // A confirm dialog opens two levels up the hierarchy. OK closes the upgrade
                    // popup and this popup, flags isProducePopup on the tank manager, then opens
                    // the shop.
                    case 301:	// 루비 부족
                        // 상점으로 이동 팝업
                        PopupTypeC popupCash = PopupTypeC.Create(transform.parent.parent);
                        PopupTypeC.OnDialogSelect callback = delegate(PopupTypeC.RESULT_TYPE resultType) {
                            if (resultType == PopupTypeC.RESULT_TYPE.OK) {
                                produceUpgradePopup.OnClickCancel();
                                this.gameObject.SetActive(false);
                                popupCash.close();
                                fishTankManagementPopup.fishTankManager.isProducePopup = true;
                                fishTankManagementPopup.ShowShop();
                            } else {
                                popupCash.close();
                            }
                        };
                        string messageGoCashShop = Localization.Instance.Get("common_not_enough_ruby");
                        popupCash.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, messageGoCashShop, callback);
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {

            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {

            }

            // Runs for every result code, so the progress bar never stays up after a response.
            Statics.StopProgress();
        };

        sr.POST(NetworkData.URL_UPGRADE_AQUARIUMBUFF, param);
    }

    /// <summary>
    /// 어항 생산력 보상 받기
    /// </summary>
    public void RequestGetFarmEmerald()
    {
        Statics.ShowProgress(this.transform.parent);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

        ServerRequest sr = new ServerRequest(this, this.transform);
        sr.OnDone = delegate (WWW www, int resultCode) {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jd = JsonMapper.ToObject(www.text.Trim());
                int result = -1;
                System.Int32.TryParse(jd[Param.STATUS].ToString(), out result);

                switch (result)
                {
                    case -1:

                        break;
                    case 0:
                        int emeraldCount = 0;

                        // The granted count is added to the local total. If the key is missing,
                        // the count stays 0 and the popup reports 0.
                        if (jd.Keys.Contains(Param.EMERALD))
                        {
                            emeraldCount = int.Parse(jd[Param.EMERALD].ToString());
                            UserInfo.Instance().emerald += emeraldCount;
                        }

                        TopHUDController.Instance.UpdateTopbarInfo();

                        // The panel returns to the completed state and IsEmeraldReward is cleared
                        // before the delegate is notified.
                        uiEmerald.textCompleteEmerald.text = "0";
                        uiEmerald.goGet.SetActive(false);
                        uiEmerald.goComplete.SetActive(true);
                        UserInfo.Instance().IsEmeraldReward = false;

                        if (getEmeraldDelegate != null)
                        {
                            getEmeraldDelegate();
                        }

                        PopupTypeC popup = PopupTypeC.Create(this.transform.parent);
                        // The reward popup closes only on a TOUCH result.
                        PopupTypeC.OnDialogSelect callback = delegate (PopupTypeC.RESULT_TYPE resultType) {
                            if (resultType == PopupTypeC.RESULT_TYPE.TOUCH) {
                                popup.close();
                            }
                        };
                        popup.SetItemInfo(1002);
                        string message = string.Format(Localization.Instance.Get("common_popup_item_get_name_count"), Localization.Instance.Get("item_emerald"), emeraldCount.ToString("N0"));
                        popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, message, callback);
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
            // Clearing the guard here lets the next tap send a new collect request, whatever the
            // outcome.
            isUseServer = false;
        };
        sr.POST(NetworkData.URL_GET_FARM_EMERALD_M, param);
    }

    public void SetGetEmeraldDelegate(GetEmeraldDelegate getEmeraldDelegate) {
        this.getEmeraldDelegate = getEmeraldDelegate;
    }
}
