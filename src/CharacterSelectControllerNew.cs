/*
 * Drives a character-select screen where the player picks one of two characters, enters a nickname
 * and starts the game. Clicking a character plays its intro clip and opens nickname entry, and
 * Cancel plays the reverse clip and resets the choice. The nickname is checked locally, then sent
 * to a duplicate-check endpoint. A free name is stored and the selection is posted at once; a
 * success reply loads the game scene. The isAnimPlaying, selectSex and isDuplicationCheck fields
 * are shared across these handlers: the flag blocks input during clips, and the other two gate
 * what may be sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using renrira;
using LitJson;
using Firebase.Analytics;

public class CharacterSelectControllerNew : MonoBehaviour
{
    /// <summary>
    /// Selected character; its integer value (MALE = 1, FEMALE = 2) is what the server and UserInfo
    /// receive as the chosen character.
    /// </summary>
    private enum SEX
    {
        NONE = 0,
        MALE,
        FEMALE
    }

    /// <summary>
    /// NONE while nothing is selected; OnClickCharacter sets it and OnClickCancel resets it.
    /// </summary>
    private SEX selectSex;

    /// <summary>
    /// Animation 재생 중
    /// </summary>
    private bool isAnimPlaying;

	public Animator animChaSelect;
    public Character characterMale;
    public Character characterFemale;

    /// <summary>
    /// Percentages from the server, shown with one decimal and counted up from zero by PercentEf.
    /// </summary>
    private float male;
    private float female;

    public Text txt_rickyPercent;
    public Text txt_stellaPercent;

    /// <summary>
    /// Set while the exit popup opened by the Android back key is showing, so repeated key presses
    /// open only one popup; the popup's cancel path clears it.
    /// </summary>
    private bool isExitPopup;

    /// <summary>
    /// 닉네임 중복확인 중
    /// </summary>
    private bool isDuplicationCheck;
    /// <summary>
    /// Last nickname the server reported as free; the text-change handlers compare against it, and
    /// RequestUpdateCharacterSelect sends it.
    /// </summary>
    private string selectNickName;

    public InputField inputNickNameMale;
    public InputField inputNickNameFeMale;
    public Transform tr_canvas;

    /// <summary>
    /// True after a character click, so OnClickBack cancels the selection instead of offering to
    /// quit.
    /// </summary>
    private bool isSeleceMode;

    public GameObject go_Loading;
    public Image img_Loading;

    public Button btn_duplicationMan;
    public Image img_duplicationMan;
    public Button btn_duplicationWoman;
    public Image img_duplicationWoman;

    public Button btn_confirm;
    public Image img_confirm;

    public Sprite sprite_duplicationOn;
    public Sprite sprite_duplicationOff;

    public GameObject go_manDuplication;
    public GameObject go_womanDuplication;

    public GameObject go_under;

    [HideInInspector]
    private CharacterChanger characterChanger;

    /// <summary>
    /// Characters are spawned before anything else so their click events are wired. The buttons
    /// then start disabled, and the pick percentages are requested from the server.
    /// </summary>
    private void Awake()
    {
        characterChanger = FindObjectOfType<CharacterChanger>();
        isAnimPlaying = false;
        isDuplicationCheck = false;
        selectSex = SEX.NONE;

        MakeCharacter();

        BtnInit();

        RequestViewChooseCharacter();

        FirebaseAnalytics.LogEvent("Character Select Scene");
    }

    //Back 버튼 예외처리
    void Update()
    {
        // Polled each frame; on Android the Escape key is the hardware back button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !isExitPopup)
            {
                isExitPopup = true;
                ShowExitPopup();
            }
        }

    }

    //Back 버튼
    public void OnClickBack()
    {
        if(isSeleceMode)
        {
            OnClickCancel();
        }
        else
        {
            ShowExitPopup();
        }
    }


    /// <summary>
    /// 캐릭터 선택
    /// </summary>
    public void OnClickCharacter(Character character)
    {
        // Clicks are ignored while a clip plays, because IEnum_PlayAnim owns isAnimPlaying until
        // the clip's length has passed.
        if (null != character && false == isAnimPlaying)
        {
            // The male character is spawned as "FC_C01_001", so any other clicked character is
            // treated as female.
            if (character.name.Contains("FC_C01"))
            {
                // Clicking the already-selected character returns early, so its intro clip is not
                // replayed.
                if(selectSex.Equals(SEX.MALE))
                {
                    return;
                }

                PlayAnim("cha_man_01");

                selectSex = SEX.MALE;
            }
            else
            {
                if (selectSex.Equals(SEX.FEMALE))
                {
                    return;
                }

                PlayAnim("cha_woman_01");

                selectSex = SEX.FEMALE;
            }

            go_under.SetActive(false);
        }

        isSeleceMode = true;
    }

    /// <summary>
    /// 취소 버튼
    /// </summary>
    public void OnClickCancel()
    {
        // Cancel is refused mid-clip so the reverse clip cannot interrupt the forward one.
        if (isAnimPlaying)
        {
            return;
        }

        // With NONE nothing is played or cleared, but the state below is still reset.
        switch (selectSex)
        {
            case SEX.MALE:
                PlayAnim("cha_man_02");
                inputNickNameMale.text = string.Empty;
                break;

            case SEX.FEMALE:
                PlayAnim("cha_woman_02");
                inputNickNameFeMale.text = string.Empty;
                break;
        }

        selectSex = SEX.NONE;
        // Clearing the check flag means a new selection must pass the duplicate check again before
        // Confirm proceeds.
        isDuplicationCheck = false;
        isSeleceMode = false;
        go_under.SetActive(true);
    }

    /// <summary>
    /// 확인 버튼
    /// </summary>
    public void OnClickConfirm()
    {
        if (isAnimPlaying)
        {
            return;
        }

        // Confirm is accepted only after a duplicate check that found the name free.
        if (false == isDuplicationCheck)
        {
            OpenNickNameDialog("닉네임 중복확인을 해주세요.");
            return;
        }
         
        RequestUpdateCharacterSelect();
    }

    /// <summary>
    /// 닉네임 중복확인
    /// </summary>
    public void OnClickDuplicationCheck()
    {
        if (isAnimPlaying)
        {
            return;
        }

        string nickName = string.Empty;

        // With no sex selected nickName stays empty and goes to the same validation as typed text.
        switch (selectSex)
        {
            case SEX.MALE:
                nickName = inputNickNameMale.text.Trim();
                break;

            case SEX.FEMALE:
                nickName = inputNickNameFeMale.text.Trim();
                break;
        }

        if (UserInfo.Instance().IsVaildStr(nickName) == false)
        {
            OpenNickNameDialog(Localization.Instance.Get("character_error_format"));
            return;
        }

        // The progress indicator shown here is stopped in RequestCheckNickName's callback, which
        // runs StopProgress for every result code.
        if (UserInfo.checkNickName(nickName) == true)
        {
            Statics.ShowProgress(tr_canvas);
            RequestCheckNickName(nickName);
        }
        else
        {
            OpenNickNameDialog(Localization.Instance.Get("common_hint_nickname_length"));
        }
    }

    /// <summary>
    /// 닉네임 변경 이벤트
    /// </summary>
    public void OnChangedTextMan(string text)
    {
        // Any edit that differs from the approved name withdraws the approval and hides the "name
        // taken" marker. Typing the approved name again keeps the flag.
        if (isDuplicationCheck && false == text.Equals(selectNickName))
        {
            isDuplicationCheck = false;
            go_manDuplication.SetActive(false);
        }

        // The duplicate-check button is enabled only while UserInfo.checkNickName accepts the
        // current text.
        if (UserInfo.checkNickName(text) == true)
        {
            btn_duplicationMan.enabled = true;
            img_duplicationMan.sprite = sprite_duplicationOn;
        }
        else
        {
            btn_duplicationMan.enabled = false;
            img_duplicationMan.sprite = sprite_duplicationOff;
        }
    }

    /// <summary>
    /// 닉네임 변경 이벤트
    /// </summary>
    public void OnChangedTextWoman(string text)
    {
        // Same rules as OnChangedTextMan, applied to the female input and its marker.
        if (isDuplicationCheck && false == text.Equals(selectNickName))
        {
            isDuplicationCheck = false;
            go_womanDuplication.SetActive(false);
        }

        if (UserInfo.checkNickName(text) == true)
        {
            btn_duplicationWoman.enabled = true;
            img_duplicationWoman.sprite = sprite_duplicationOn;
        }
        else
        {
            btn_duplicationWoman.enabled = false;
            img_duplicationWoman.sprite = sprite_duplicationOff;
        }
    }

    /// <summary>
    /// 애니메이션 재생
    /// </summary>
    /// <param name="animName">애니메이션 이름</param>
    private void PlayAnim(string animName)
    {
        // Only one clip runs at a time; a request made while one is playing is dropped, not
        // queued.
        if (isAnimPlaying == false)
        {
            StartCoroutine("IEnum_PlayAnim", animName);
        }
    }

    /// <summary>
    /// Also restarts the percentage count-up, so each selection or cancel replays it.
    /// </summary>
    private IEnumerator IEnum_PlayAnim(string animName)
    {
        isAnimPlaying = true;

        PercentEf();

        animChaSelect.Play(animName);
        // Waiting one fixed step lets the Animator switch to the new state before its length is
        // read. Otherwise GetCurrentAnimatorStateInfo could still report the previous clip.
        yield return new WaitForFixedUpdate();

        // isAnimPlaying stays true for exactly the clip's length in seconds, e.g. a 1.5 s clip
        // blocks clicks, Cancel, Confirm and duplicate checks for 1.5 s.
        yield return new WaitForSeconds(animChaSelect.GetCurrentAnimatorStateInfo(0).length);

        isAnimPlaying = false;
        yield return null;
    }

    /// <summary>
    /// 게임 종료 팝업
    /// </summary>
    private void ShowExitPopup()
    {
        PopupTypeC popup = PopupTypeC.Create(tr_canvas);
        PopupTypeC.OnDialogSelect onSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
        {
            // OK quits the application; any other result closes the popup and allows the back key
            // to open it again.
            if (resultType == PopupTypeC.RESULT_TYPE.OK)
            {
                Application.Quit();
            }
            else
            {
                isExitPopup = false;

                popup.close();
            }
        };

        string contents = Localization.Instance.Get("common_popup_game_end");

        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, contents, onSelect);
    }

    public void OnClickNickNameCheck()
    {
        // Reads only the male input field, with none of the selection checks or progress display
        // used in OnClickDuplicationCheck.
        string nickName = inputNickNameMale.text.Trim();

        if (UserInfo.checkNickName(nickName) == true)
        {
            RequestCheckNickName(nickName);
        }
        else
        {
            OpenNickNameDialog(Localization.Instance.Get("common_hint_nickname_length"));
        }
    }

    /// <summary>
    /// Message-only popup that closes when the user touches it.
    /// </summary>
    private void OpenNickNameDialog(string content)
    {
        PopupTypeC popup = PopupTypeC.Create(tr_canvas);
        PopupTypeC.OnDialogSelect onSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
        {
            if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
            {
                popup.close();
            }
        };

        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, content, onSelect);

    }

    private void OpenConfirmDialog(string content)
    {
        PopupTypeC popup = PopupTypeC.Create(tr_canvas);
        PopupTypeC.OnDialogSelect onSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
        {
            if (resultType == PopupTypeC.RESULT_TYPE.OK)
            {
                popup.close();
                RequestUpdateCharacterSelect();
            }
            else
            {
                popup.close();
            }
        };

        string message = string.Format(Localization.Instance.Get("common_popup_question_create"), content);

        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message, onSelect);
    }

    /// <summary>
    /// 캐릭터 선택저장 - 게임 시작
    /// </summary>
    private void RequestUpdateCharacterSelect()
    {
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        // GetHashCode on this int-backed enum returns its underlying value, so MALE sends "1" and
        // FEMALE sends "2".
        parameter.Add(Param.CHOOSE_CHARACTER, selectSex.GetHashCode().ToString());
        // selectNickName is set only by a status-0 reply in RequestCheckNickName, which then calls
        // this method.
        parameter.Add(Param.NICKNAME, selectNickName);

        ServerRequest.wwwResultDelegate wwwResult = delegate (WWW www, int resultCode)
        {
            // Only status 0 commits the choice locally and loads the game scene; other statuses in
            // a success response do nothing here.
            if (NetworkData.RESULT_OK == resultCode)
            {
                JsonData result = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                // A missing or non-numeric status leaves -1, which matches no case.
                int.TryParse(result[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    case 0:
                        UserInfo.Instance().selectCharacter = selectSex.GetHashCode();
                        UserInfo.Instance().nickName = selectNickName;
                        ShowLoading(tr_canvas, SeceneInfo.SECENE_GAME);
                        break;
                }
            }
            else if (NetworkData.RESULT_ERROR == resultCode)
            {
                Statics.StopProgress();
            }
            else if (NetworkData.RESULT_TIMEOUT == resultCode)
            {
                Statics.StopProgress();
            }
        };

        ServerRequest server = new ServerRequest(this, tr_canvas);
        server.OnDone = wwwResult;
        server.POST(NetworkData.URL_UPDATE_USER, parameter);
    }

    private void RequestCheckNickName(string nickName)
    {
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add(Param.NICKNAME, nickName);

        ServerRequest.wwwResultDelegate wwwResult = delegate (WWW www, int resultCode)
        {
            // Statuses other than those handled below change nothing, and StopProgress still runs
            // afterward.
            if (NetworkData.RESULT_OK == resultCode)
            {
                JsonData result = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(result[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    // A free name is recorded, and the check flag set, before the selection is
                    // posted right away. A passing check therefore both approves the name and
                    // starts the game request.
                    case 0:
                        selectNickName = nickName;
                        isDuplicationCheck = true;
                        RequestUpdateCharacterSelect();
                        break;

                    // Server-side rejection of the name's form reuses the length hint and the
                    // format error shown by the local checks.
                    case 103:
                        OpenNickNameDialog(Localization.Instance.Get("common_hint_nickname_length"));
                        break;

                    case 203:
                        // A taken name clears the check flag, so Confirm asks for a check again.
                        // selectNickName is not updated.
                        isDuplicationCheck = false;

                        // Any sex other than MALE, including NONE, shows the female marker.
                        if (selectSex == SEX.MALE)
                        {
                            go_manDuplication.SetActive(true);
                        }
                        else
                        {
                            go_womanDuplication.SetActive(true);
                        }
                        break;

                    case 210:
                        OpenNickNameDialog(Localization.Instance.Get("character_error_format"));
                        break;
                }
            }

            Statics.StopProgress();
        };

        ServerRequest server = new ServerRequest(this, tr_canvas);
        server.OnDone = wwwResult;
        server.POST(NetworkData.URL_CHECK_NICKNAME, parameter);
    }

    /// <summary>
    /// 캐릭터 선택
    /// </summary>
    private void RequestViewChooseCharacter()
    {
        // Sent with an empty nickname; the reply carries the male and female pick percentages.
        Dictionary<string, string> parameter = new Dictionary<string, string>();
        parameter.Add(Param.NICKNAME, string.Empty);

        ServerRequest.wwwResultDelegate wwwResult = delegate (WWW www, int resultCode)
        {
            if (NetworkData.RESULT_OK == resultCode)
            {
                JsonData result = JsonMapper.ToObject(www.text.Trim());

                int status = -1;
                int.TryParse(result[Param.STATUS].ToString(), out status);

                switch (status)
                {
                    case 0:
                        // The parsed values are kept in fields so PercentEf can animate toward
                        // them later as well as now.
                        male = float.Parse(result[Param.MALE].ToString());
                        female = float.Parse(result[Param.FEMALE].ToString());

                        // These texts are overwritten right away by the tween started in
                        // PercentEf, which begins at zero.
                        txt_rickyPercent.text = male.ToString("N1");
                        txt_stellaPercent.text = female.ToString("N1");
                        PercentEf();
                        break;
                }
            }
        };

        ServerRequest server = new ServerRequest(this, tr_canvas);
        server.OnDone = wwwResult;
        server.POST(NetworkData.URL_VIEW_CHOOSE_CHARACTER, parameter);
    }

    /// <summary>
    /// Each tween runs t from 0 to 1 over 0.7 s and shows the percentage scaled by t. With male =
    /// 60, t = 0.5 shows "30.0" and the end shows "60.0".
    /// </summary>
    private void PercentEf()
    {
        LeanTween.value(txt_rickyPercent.gameObject, t => {
            txt_rickyPercent.text = Mathf.Lerp(0f, male, t).ToString("N1");
        }, 0f, 1f, 0.7f);

        LeanTween.value(txt_stellaPercent.gameObject, t => {
            txt_stellaPercent.text = Mathf.Lerp(0f, female, t).ToString("N1");
        }, 0f, 1f, 0.7f);
    }
    
    public void ShowLoading(Transform panel, string sceneName)
    {
        // The loading prefab comes from the prefab asset bundle and is parented under the given
        // panel. Scale and local position are reset so it fills the panel at its origin.
        GameObject obj = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.LOADING));
        obj.transform.parent = panel;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);

        RectTransform treform = obj.GetComponent<RectTransform>();
        treform.localPosition = new Vector3(0f, 0f, 0f);

        obj.GetComponent<Loading>().SetLoadingType(false);
        // The loading type is set before the scene load is started.
        obj.GetComponent<Loading>().LoadingScene(sceneName);
    }

    private void BtnInit()
    {
        // Both duplicate-check buttons start disabled until typed text passes
        // UserInfo.checkNickName. The confirm button is also disabled and shown with the "off"
        // sprite.
        btn_duplicationMan.enabled = false;
        img_duplicationMan.sprite = sprite_duplicationOff;

        btn_duplicationWoman.enabled = false;
        img_duplicationWoman.sprite = sprite_duplicationOff;

        btn_confirm.enabled = false;
        img_confirm.sprite = sprite_duplicationOff;
    }

    public void MakeCharacter()
    {
        // Spawns both characters at fixed local positions, rotations and scales under this object.
        characterMale = CharacterManager.Instance.SetCharacter("FC_C01_001", transform, new Vector3(4.0f, -12.6f, 31.5f), new Vector3(0f, 178.544f, 0f), new Vector3(10.35238f, 10.35238f, 10.35238f)).GetComponent<Character>();
        characterFemale = CharacterManager.Instance.SetCharacter("FC_C02_001", transform, new Vector3(-1.52f, -11.77f, 31.76f), new Vector3(0f, 179.322f, 0f), new Vector3(9.243304f, 9.243304f, 9.243304f)).GetComponent<Character>();

        // Both characters report clicks to the same handler, which tells them apart by name.
        characterMale.onClick += OnClickCharacter;
        characterFemale.onClick += OnClickCharacter;

        characterMale.SetCharacterSelect(true);
        characterFemale.SetCharacterSelect(true);
    }

    private void test(string _name, Transform _root, Vector3 _localPos, Vector3 _localAng, Vector3 _localScale)
    {
        GameObject tObj = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_CHARACTER, _name);
        GameObject iObj = Instantiate(tObj);
        iObj.name = _name;
        iObj.transform.SetParent(_root);
        iObj.transform.localPosition = _localPos;
        iObj.transform.localEulerAngles = _localAng;
        iObj.transform.localScale = _localScale;
    }

    /// <summary>
    /// Replaces the shader of each material on every skinned mesh renderer, including inactive
    /// children, with the shader Shader.Find returns for the same name.
    /// </summary>
    public static void ReAssignShader(GameObject obj)
    {
        SkinnedMeshRenderer[] myRenders = obj.transform.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; i < myRenders.Length; ++i)
        {
            if (myRenders[i].materials != null)
            {
                for (int j = 0; j < myRenders[i].materials.Length; ++j)
                {
                    myRenders[i].materials[j].shader = Shader.Find(myRenders[i].materials[j].shader.name);
                }
            }
        }
    }
}
