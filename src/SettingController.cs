/*
 * Runs a settings popup that createAndOpen builds from an asset bundle prefab. Start restores tab,
 * volume and toggle states, and each control writes its change to PlayerPrefs. Volume is held as a
 * 0–1 value, but the sliders hold it in 0.2 steps, so slider value = volume / 0.2. The up/down
 * buttons only move a slider, so the volume is applied only when the slider's change event reaches
 * OnValueChanged_FXVolume or OnValueChanged_BGVolume. Logout and account deletion end the same
 * way: they wipe PlayerPrefs, reset user, item and tutorial state, and load the login scene.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingController : MonoBehaviour {




    /// <summary>
    /// One slider unit equals 0.2 of volume, so slider values 0 to 5 cover volume 0 to 1, and the
    /// label shows the step count times 20 (step 3 shows "60").
    /// </summary>
    readonly float BG_VOLUME_CHANE_VALUE = 0.2f;
    readonly float FX_VOLUME_CHANE_VALUE = 0.2f;

    /// <summary>
    /// Upper and lower bounds that only the up/down buttons check before stepping; the slider
    /// handlers apply whatever value they receive.
    /// </summary>
    readonly float BG_VOLUME_MAX_VALUE = 1f;
    readonly float FX_VOLUME_MAX_VALUE = 1f;

    readonly float BG_VOLUME_MIN_VALUE = 0.0f;
    readonly float FX_VOLUME_MIN_VALUE = 0.0f;

    /// <summary>
    /// A toggle pair is shown by giving its selected side ON_BG and ON_TEXT with alpha 1, and its
    /// other side OFF_BG and OFF_TEXT with alpha 0.5.
    /// </summary>
    public static readonly Color ON_BG = new Color(19 / 255.0f, 118 / 255.0f, 195 / 255.0f);
    public static readonly Color ON_TEXT = new Color(169 / 255.0f, 224 / 255.0f, 234 / 255.0f);

    public static readonly Color OFF_BG = new Color(0 / 255.0f, 20 / 255.0f, 30 / 255.0f);
    public static readonly Color OFF_TEXT = new Color(100 / 255.0f, 130 / 255.0f, 140 / 255.0f);

    /// <summary>
    /// Index into both tabOnList and tabContents, which must be parallel arrays; Start uses indices
    /// 0 and 1, so each needs at least two entries.
    /// </summary>
    private int selectTab;
    public GameObject[] tabOnList;
    public GameObject[] tabContents;

    public Text textGraphicValue;
    public Text textBGVolumeValue;
    public Text textFXVolumeValue;

    public Slider sliderGraphic;
    public Slider sliderBG;
    public Slider sliderFX;

    public CanvasGroup vibOn;
    public Text txt_vibOn;
    public Image img_vibOn;

    public CanvasGroup vibOff;
    public Text txt_vibOff;
    public Image img_vibOff;

    public CanvasGroup pushOn;
    public Text txt_pushOn;
    public Image img_pushOn;

    public CanvasGroup pushOff;
    public Text txt_pushOff;
    public Image img_pushOff;

    public CanvasGroup kakaoAlarmOn;
    public CanvasGroup kakaoAlarmOff;

    /// <summary>
    /// 로그인/아웃 버튼
    /// </summary>
    public GameObject objectLogin;
    public GameObject objectLogout;

    public GameObject objectSecessionDim;
    public Button buttonSecession;

    public AudioSource testAudioSource;

    public Text textVersion;

    public Text textKakaoNumber;
    public Text txt_currentLanguage;

    // Use this for initialization
    void Start() {
        selectTab = 0;
        tabContents[1].SetActive(false);
        tabOnList[1].SetActive(false);
        tabContents[0].SetActive(true);
        tabOnList[0].SetActive(true);

        // The FX slider is seeded from the global listener volume, not from the saved preference;
        // for example, volume 0.6 gives slider 3.
        float a = (AudioListener.volume / FX_VOLUME_CHANE_VALUE);
        sliderFX.value = a;



        // GetInt returns 0 for a missing key, so on a fresh install vibration, push and the alarm
        // all start in the OFF look.
        if (PlayerPrefs.GetInt(preferenceInfo.IS_VIBRATE_ON) == 1) {
            /// 진동 ON까지 한줄
            vibOn.alpha = 1;
            vibOff.alpha = 0.5f;
            img_vibOn.color = ON_BG;
            txt_vibOn.color = ON_TEXT;
            img_vibOff.color = OFF_BG;
            txt_vibOff.color = OFF_TEXT;

        }
        else {
            /// 진동 OFF까지 한줄
            vibOn.alpha = 0.5f;
            vibOff.alpha = 1;
            img_vibOn.color = OFF_BG;
            txt_vibOn.color = OFF_TEXT;
            img_vibOff.color = ON_BG;
            txt_vibOff.color = ON_TEXT;
        }

        if (PlayerPrefs.GetInt(preferenceInfo.IS_PUSH_ON) == 1) {
            pushOn.alpha = 1;
            pushOff.alpha = 0.5f;
            img_pushOn.color = ON_BG;
            txt_pushOn.color = ON_TEXT;
            img_pushOff.color = OFF_BG;
            txt_pushOff.color = OFF_TEXT;
        }
        else {
            pushOn.alpha = 0.5f;
            pushOff.alpha = 1;
            img_pushOn.color = OFF_BG;
            txt_pushOn.color = OFF_TEXT;
            img_pushOff.color = ON_BG;
            txt_pushOff.color = ON_TEXT;
        }

        if (PlayerPrefs.GetInt(preferenceInfo.IS_KAKAO_ALARM_ON) == 1) {
            kakaoAlarmOn.alpha = 1;
            kakaoAlarmOff.alpha = 0.5f;
        }
        else {
            kakaoAlarmOn.alpha = 0.5f;
            kakaoAlarmOff.alpha = 1;
        }

        // The login, logout and secession controls depend on the stored login type, so they are
        // set last, after the toggles.
        checkLoginButton();
    }

    void Update() {
        // Backspace and Escape (Escape is the Android back key in Unity) both close the popup, the
        // same as the close button.
        if(Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape)) {
            OnClick_close();

        }
    }

    private void checkLoginButton() {
        // Falls back to GUEST when no login type has been stored. A type other than GUEST or
        // GOOGLE leaves the four objects in their prefab state.
        LoginController.LOGIN_MENU_TYPE loginType = (LoginController.LOGIN_MENU_TYPE)PlayerPrefs.GetInt(preferenceInfo.PREFER_LOGIN_TYPE , (int)LoginController.LOGIN_MENU_TYPE.GUEST);
        print("setting loginType : " + loginType);
        if (loginType == LoginController.LOGIN_MENU_TYPE.GUEST) {
            objectLogin . SetActive(true);
            objectLogout . SetActive(false);
            // Guests get the dim overlay, and the secession Button component is disabled, so
            // secession can't be clicked.
            objectSecessionDim . SetActive(true);
            buttonSecession.enabled = false;
        }
        else if (loginType == LoginController.LOGIN_MENU_TYPE.GOOGLE) {
            objectLogin.SetActive(false);
            objectLogout.SetActive(true);
            objectSecessionDim.SetActive(false);
            buttonSecession.enabled = true;
        }
    }

    /// <summary>
    /// Callers must pass the parent to attach the popup to. Assigning transform.parent keeps the
    /// world transform, so local scale and position are reset afterwards to seat the popup at its
    /// parent's origin.
    /// </summary>
    public static SettingController createAndOpen(Transform transform) {
        GameObject settingPopup = (GameObject)Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.SETTINGPOPUP));
        settingPopup.transform.parent = transform.transform;
        settingPopup.transform.localScale = new Vector3(1f, 1f, 1f);

        RectTransform rt = settingPopup.GetComponent<RectTransform>();

        rt.localPosition = new Vector3(0, 0, 0);
        SettingController controller = settingPopup.GetComponent<SettingController>();

        // The HUD settings icon is switched on here and off in OnClick_close, so every opened
        // popup is expected to close through that method.
        TopHUDController.Instance.SetSettingIcon(true);
        controller.txt_currentLanguage.text = Localization.Instance.Get(controller.GetCurrentLanguage());
        controller.gameObject.SetActive(true);
        controller.textVersion.text = ApplicationManager.getBuildVersion();
        controller.textKakaoNumber.text = "kakao123456789";

        return controller;
    }
    #region Option
    /// <summary>
    /// Clicking the tab that is already selected does nothing. The index is not range-checked
    /// against either array.
    /// </summary>
    public void OnClick_selectTab(int tabIndex) {
        if(selectTab != tabIndex) {
            tabContents[selectTab].SetActive(false);
            tabOnList[selectTab].SetActive(false);
            selectTab = tabIndex;
            tabContents[selectTab].SetActive(true);
            tabOnList[selectTab].SetActive(true);
        }
    }

    /// <summary>
    /// The popup is only deactivated, not destroyed. createAndOpen always instantiates a new copy.
    /// </summary>
    public void OnClick_close() {
        TopHUDController.Instance.SetSettingIcon(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 그래픽 파라미터 조정
    /// </summary>
    /// <param name="value"></param>
    public void OnValueChanged_GraphicOption(float value) {
        // Only shows the slider value as text; this handler stores nothing and changes no setting.
        print("value : " + value);
        textGraphicValue.text = value.ToString();
    }

    /// <summary>
    /// 그래픽 높음 버튼
    /// </summary>
    public void OnClick_graphicHigh() {
        // The high and low buttons set the slider and the label together, to 1 and 0.
        sliderGraphic.value = 1;
        textGraphicValue.text = "1";
    }

    /// <summary>
    /// 그래픽 낮음  버튼
    /// </summary>
    public void OnClick_graphicLow() {
        sliderGraphic.value = 0;
        textGraphicValue.text = "0";
    }

    /// <summary>
    /// FX volume 조정
    /// </summary>
    /// <param name="value"></param>
    public void setFXVolume(float value) {
        // Takes volume in the 0–1 range. AudioListener.volume is global, so it scales every sound
        // in the game, music included.
        AudioListener.volume = value;
        float a = (AudioListener.volume / FX_VOLUME_CHANE_VALUE);
        // Divides by the step and truncates before scaling to a percent; for example, 0.8 / 0.2 =
        // 4, which shows "80".
        textFXVolumeValue.text = ((int)(a) * 20).ToString();

        // Saved under SOUND_FX_VOLUME, but Start in this class reads AudioListener.volume rather
        // than this key.
        PlayerPrefs.SetFloat(preferenceInfo.SOUND_FX_VOLUME, AudioListener.volume);
        print("fx volume : " + AudioListener.volume + " / print : " + a);
    }
    public void OnValueChanged_FXVolume(float value) {

        // Converts slider units back into volume; for example, slider 4 gives 0.8.
        float valueResult = value * FX_VOLUME_CHANE_VALUE;
        setFXVolume(valueResult);

        // Plays the sample sound on every change so the new level can be heard.
        testAudioSource.Play();
    }

    public void OnClick_FXVolumeUp() {
        // Returns at the maximum. Otherwise it adds one step and converts to slider units (0.4
        // becomes 0.6, which is slider 3); the slider itself also clamps to its own range.
        if (AudioListener.volume >= FX_VOLUME_MAX_VALUE) {
            print("FXVolumeUp Max");
            return;
        }

        float value = AudioListener.volume + FX_VOLUME_CHANE_VALUE;
        float sliderValue = value / FX_VOLUME_CHANE_VALUE;
        sliderFX.value = sliderValue;
        testAudioSource.Play();
    }

    public void OnClick_FXVolumeDown() {
        // Mirrors the up button: returns at 0, otherwise removes one step; for example, 0.6
        // becomes 0.4, which is slider 2.
        if (AudioListener.volume <= FX_VOLUME_MIN_VALUE) {
            print("FX_VOLUME_MIN_VALUE Min");
            return;
        }
        float value = AudioListener.volume - FX_VOLUME_CHANE_VALUE;
        float sliderValue = value / (FX_VOLUME_CHANE_VALUE);
        sliderFX.value = sliderValue;
        testAudioSource.Play();
    }

    /// <summary>
    /// bg volume 조정
    /// </summary>
    /// <param name="value"></param>
    public void setBGVolume(float value) {
        print("setBGVolume:" + value);
        // With no SoundManager instance the call does nothing: the volume, label and preference
        // all stay unchanged.
        if (SoundManager.ins != null) {

            SoundManager.ins.SetVolume(value);
            // The label is built from the volume SoundManager reports back, not from the requested
            // value.
            float a = (SoundManager.ins.getVolume() / BG_VOLUME_CHANE_VALUE);
            textBGVolumeValue.text = ((int)(a) * 20).ToString();

            PlayerPrefs.SetFloat(preferenceInfo.SOUND_BG_VOLUME, SoundManager.ins.getVolume());
            print("BG volume : " + SoundManager.ins.getVolume());
        }
    }
    public void OnValueChanged_BGVolume(float value) {

        float valueResult = value * BG_VOLUME_CHANE_VALUE;
        setBGVolume(valueResult);
    }

    public void OnClick_BGVolumeUp() {
        // Unlike setBGVolume, the BG up and down buttons need SoundManager.ins to exist, because
        // they read its volume without a null check.
        if (SoundManager.ins.getVolume() >= BG_VOLUME_MAX_VALUE) {
            print("BGVolume Max");
            return;
        }

        float value = SoundManager.ins.getVolume() + BG_VOLUME_CHANE_VALUE;
        float sliderValue = value / BG_VOLUME_CHANE_VALUE;
        sliderBG.value = sliderValue;
    }


    public void OnClick_BGVolumeDown() {
        if (SoundManager.ins.getVolume() <= BG_VOLUME_MIN_VALUE) {
            print("BGVolume Min");
            return;
        }
        float value = SoundManager.ins.getVolume() - BG_VOLUME_CHANE_VALUE;
        float sliderValue = value / BG_VOLUME_CHANE_VALUE;
        sliderBG.value = sliderValue;
    }

    /// <summary>
    /// 진동 설정 ON
    /// </summary>
    public void OnClick_VibOn() {
        // Saves 1 and vibrates once as feedback that vibration is now on.
        PlayerPrefs.SetInt(preferenceInfo.IS_VIBRATE_ON, 1);

        ApplicationManager.playVibrate();
        /// 진동 ON까지 한줄
        vibOn.alpha = 1;
        vibOff.alpha = 0.5f;
        img_vibOn.color = ON_BG;
        txt_vibOn.color = ON_TEXT;
        img_vibOff.color = OFF_BG;
        txt_vibOff.color = OFF_TEXT;
    }

    /// 진동 설정 OFF
    public void OnClick_VibOff() {
        // Saves 0 and doesn't vibrate.
        PlayerPrefs.SetInt(preferenceInfo.IS_VIBRATE_ON, 0);

        vibOn.alpha = 0.5f;
        vibOff.alpha = 1;
        img_vibOn.color = OFF_BG;
        txt_vibOn.color = OFF_TEXT;
        img_vibOff.color = ON_BG;
        txt_vibOff.color = ON_TEXT;

    }

    public void OnClick_VibTest() {
        ApplicationManager.playVibrate();
    }

    public void OnClick_Logout() {
        // The confirmation popup goes under this popup's parent, not inside the settings popup.
        var popup = PopupTypeC.Create(transform.parent);

        var callback = new PopupTypeC.OnDialogSelect((resultType) => {
            if (resultType == PopupTypeC.RESULT_TYPE.OK) {
                // DeleteAll removes every saved preference, including volume, vibration, push,
                // alarm and login type, before the user, item and tutorial state is reset and the
                // login scene loads. The popup closes last.
                PlayerPrefs.DeleteAll();
                UserInfo.Instance().Init();
                ItemDatabase.Instance.resetUserItemData();
                Statics.SetTutorialMode(false);
                Statics.LoadScene(SeceneInfo.SECENE_LOGIN, transform);
                popup.close();
            }
            else if (resultType == PopupTypeC.RESULT_TYPE.CANCEL) {
                popup.close();
            }
        });

        popup.SetItemSprite(AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "ic_alert_001"));

        string msg = Localization.Instance.Get("common_popup_message_logout");
        string title = Localization.Instance.Get("setting_logout");

        popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, msg, callback, string.Empty, false, title);
    }

    /// 푸시 받기 ON
    public void OnClick_pushOn() {
        PlayerPrefs.SetInt(preferenceInfo.IS_PUSH_ON, 1);
        pushOn.alpha = 1;
        pushOff.alpha = 0.5f;
        img_pushOn.color = ON_BG;
        txt_pushOn.color = ON_TEXT;
        img_pushOff.color = OFF_BG;
        txt_pushOff.color = OFF_TEXT;
    }

    /// 푸시 받기 OFF
    public void OnClick_pushOff() {
        PlayerPrefs.SetInt(preferenceInfo.IS_PUSH_ON, 0);
        pushOn.alpha = 0.5f;
        pushOff.alpha = 1;
        img_pushOn.color = OFF_BG;
        txt_pushOn.color = OFF_TEXT;
        img_pushOff.color = ON_BG;
        txt_pushOff.color = ON_TEXT;
    }

    /// 친추 카톡 알림 ON
    public void OnClick_kakaoAlarmOn() {
        PlayerPrefs.SetInt(preferenceInfo.IS_KAKAO_ALARM_ON, 1);
        kakaoAlarmOn.alpha = 1;
        kakaoAlarmOff.alpha = 0.5f;
    }

    /// 친추 카톡 알림 OFF
    public void OnClick_kakaoAlarmOff() {
        PlayerPrefs.SetInt(preferenceInfo.IS_KAKAO_ALARM_ON, 0);
        kakaoAlarmOn.alpha = 0.5f;
        kakaoAlarmOff.alpha = 1;
    }
    #endregion
    #region OtherFunction

    public void OnClickSelectLanguage() {
        // Switches between only two values. Any current language other than "English" becomes
        // "English".
        if (Localization.Instance.currentLanguage.Equals("English")) {
            Localization.Instance.currentLanguage = "Korean";
        }
        else {
            Localization.Instance.currentLanguage = "English";
        }

        txt_currentLanguage.text = Localization.Instance.Get(GetCurrentLanguage());
        
        // Only when the lobby scene is loaded is the lobby controller told to refresh its text; in
        // other scenes only this popup's label changes.
        if (Application.loadedLevelName.Equals(SeceneInfo.SECENE_LOBBY)) {
            FindObjectOfType<LobbyController>().ChangeLanguage();
        }
    }

    /// 게임 탈퇴


    public void OnClick_Secede() {
        print("게임 탈퇴");

        
        // Same confirmation flow as logout, but OK sends the delete request and closes the popup
        // at once, without waiting for the server reply.
        var popup = PopupTypeC.Create(transform.parent);

        var callback = new PopupTypeC.OnDialogSelect((resultType) => {
            if (resultType == PopupTypeC.RESULT_TYPE.OK) {
                this.RequestDeleteUser();
                popup.close();
            }
            else if (resultType == PopupTypeC.RESULT_TYPE.CANCEL) {
                popup.close();
            }
        });

        popup.SetItemSprite(AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "ic_alert_001"));

        string msg = Localization.Instance.Get("common_popup_message_secession");
        string title = Localization.Instance.Get("setting_game_out");

        popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, msg, callback, string.Empty, false, title);
    }


    /// 공지 사항

    public void OnClick_Notice() {
        print("공지사항");
    }

    /// 고객 센터

    public void OnClick_serviceCenter() {
        print("고객센터");
    }

    /// 공식 카페

    public void OnClick_officialCafe() {
        print("공식카페");
    }

    /// 게임 가이드

    public void OnClick_gameGuide() {
        print("게임 가이드");
    }

    /// 쿠폰 입력

    public void OnClick_inputCoupon() {
        print("쿠폰 입력");
    }

    /// 만든 사람

    public void OnClick_staffRoll() {
        print("만든 사람");
    }

    public void OnClick_Login() {
        print("login");
        // Passes OnPlatformLoginDelegate as the callback. On success the login controls are
        // re-evaluated from the newly stored login type.
        UserInfo.Instance().ChangeLoginPlatform(OnPlatformLoginDelegate, this, transform);
    }

    public void OnPlatformLoginDelegate(bool isSeccess) {
        if (isSeccess) {
            checkLoginButton();
        }
        else {
            print("google login fail");
        }
    }

    public void OnClickAchieve() {
        LoginController.LOGIN_MENU_TYPE loginType = (LoginController.LOGIN_MENU_TYPE)PlayerPrefs.GetInt(preferenceInfo.PREFER_LOGIN_TYPE, (int)LoginController.LOGIN_MENU_TYPE.GUEST);

        // The achievements UI opens only for the GOOGLE login type; for guests the button does
        // nothing.
        if (loginType == LoginController.LOGIN_MENU_TYPE.GOOGLE) {
            Social.ShowAchievementsUI();
        }
    }
    #endregion
    #region 계정 탈퇴
    public void RequestDeleteUser() {
        // The request carries only the current user's access token.
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        ServerRequest request = new ServerRequest(this, transform);
        request.OnDone = (WWW www, int resultCode) => {
            if (resultCode == NetworkData.RESULT_OK) {
                JsonData resultData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                // The status is turned into text before parsing, so a missing number or text that
                // isn't numeric is treated as -1.
                if (!int.TryParse(System.Convert.ToString(resultData[Param.STATUS]), out status)) {
                    status = -1;
                }


                switch (status) {
                    // Status 0 runs the same reset-and-return-to-login sequence as a confirmed
                    // logout. Every other status, plus error and timeout results, leaves the game
                    // state unchanged.
                    case 0: // 삭제 성공
                        PlayerPrefs.DeleteAll();
                        UserInfo.Instance().Init();
                        ItemDatabase.Instance.resetUserItemData();
                        Statics.SetTutorialMode(false);
                        Statics.LoadScene(SeceneInfo.SECENE_LOGIN, transform);
                        break;
                    case -1:
                        break;
                    default:
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR) {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT) {
            }
        };
        request.POST(NetworkData.URL_DELETE_USER_M, parameter);
    }
    #endregion

    #region support Func
    /// <summary>
    /// Returns a localization key for the language label. Any language other than "English" maps to
    /// the Korean key.
    /// </summary>
    private string GetCurrentLanguage() {
        if (Localization.Instance.currentLanguage.Equals("English")) {
            return "language_english";
        }
        return "language_korean";
    }
    #endregion

}
