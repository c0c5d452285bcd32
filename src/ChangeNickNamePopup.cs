/*
 * Drives a nickname-change popup: the player types a name, asks the server whether it is free, and
 * only after a successful check sees the price and confirm controls that lead to a paid change
 * request. OpenPopup resets the field, the result label and the price display, and every edit of
 * the field hides price and confirm again until a new check succeeds. The overlap check and the
 * change both go through ServerRequest callbacks that parse a JSON status and write the outcome
 * into the shared result label. A successful change updates the cached currencies and nickname in
 * UserInfo, refreshes the top bar, stores the name in PlayerPrefs and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class ChangeNickNamePopup : MonoBehaviour
{

    // 입력 필드
    public InputField inputFieldInputName;

    // 힌트
    public Text textHint;

    // 닉네임 검사 결과
    public Text textNickNameCheckResult;

    // 결제해야하는 값
    public Text textPrice;

    /// <summary>
    /// Currency icon shown beside textPrice; its sprite is set from the shop entry in OpenPopup.
    /// </summary>
    public Image iconPrice;

    /// <summary>
    /// Container of the price display; it is switched on and off together with go_confirm through
    /// SetPriceUI.
    /// </summary>
    public GameObject go_price;
    /// <summary>
    /// Confirm control container; after OpenPopup it becomes visible only when the server reports
    /// the checked nickname as free, which is how OnClick_Confirm becomes reachable.
    /// </summary>
    public GameObject go_confirm;

    // 팝업 열기 및 가격 정보 설정
    public void OpenPopup(ShopInfo shopInfo, ShopResource shopResource)
    {
        // 초기화
        inputFieldInputName.text = string.Empty;

        // The parent is activated as well, so the popup shows even when its container was hidden
        // before.
        transform.parent.gameObject.SetActive(true);
        gameObject.SetActive(true);

        // Hides the result label's parent so a message from an earlier opening does not linger.
        textNickNameCheckResult.gameObject.transform.parent.gameObject.SetActive(false);

        // 가격 정보 설정
        textPrice.text = shopInfo.price.ToString("N0");
        // shopInfo resolves the currency sprite from shopResource for this entry.
        iconPrice.sprite = shopInfo.getPriceIconSprite(shopResource);

        // Price and confirm stay hidden until a duplicate check succeeds.
        SetPriceUI(false);
    }

    /// <summary>
    /// Hides only this popup; the parent activated in OpenPopup is left active.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnClick_Close()
    {
        Close();
    }

    /// <summary>
    /// Validates the trimmed input locally before contacting the server: IsVaildStr rejects first
    /// with a dialog, then an empty name or one failing checkNickName shows the length hint in
    /// place instead of sending a request.
    /// </summary>
    public void OnClick_CheckOverlap()
    {
        // 입력 체크
        string nickName = inputFieldInputName.text.Trim();

        if (UserInfo.Instance().IsVaildStr(nickName) == false)
        {
            OpenNickNameDialog("사용할 수 없는 닉네임입니다.");
            return;
        }

        // An entry of only spaces trims to empty and ends in the hint branch here if IsVaildStr
        // let it through.
        if (nickName.Length > 0 && UserInfo.checkNickName(nickName))
        {
            requestCheckOverlap(nickName);
        }
        else
        {
            // Both the label's parent and the label itself are switched on, since OpenPopup hid
            // the parent.
            textNickNameCheckResult.gameObject.transform.parent.gameObject.SetActive(true);
            // 2~6자는 꼭 지켜주세요.
            textNickNameCheckResult.text = Localization.Instance.Get("common_hint_nickname_length");
            textNickNameCheckResult.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows a text dialog with OK and Cancel; OK only deactivates the dialog object, while any
    /// other result calls close on it.
    /// </summary>
    void OpenNickNameDialog(string content)
    {
        PopupTypeC commonData = PopupTypeC.Create(this.transform);
        PopupTypeC.OnDialogSelect tempOnDialogSelect = (resultType) => 
        {
            if (resultType == PopupTypeC.RESULT_TYPE.OK)
            {
                commonData.gameObject.SetActive(false);
            }
            else
            {
                commonData.close();
            }

        };
        commonData.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, content, tempOnDialogSelect, string.Empty);
    }

    /// <summary>
    /// Asks the player to confirm, with the nickname formatted into the localized question; only OK
    /// sends requestChangeNickName, and the dialog is closed before the request starts.
    /// </summary>
    void OpenConfirmDialog(string content)
    {
        PopupTypeC popup = PopupTypeC.Create(this.transform);
        PopupTypeC.OnDialogSelect tempOnDialogSelect = (resultType) =>
        {
            if (resultType == PopupTypeC.RESULT_TYPE.OK)
            {
                popup.close();
                requestChangeNickName(content);
            }
            else
            {
                popup.close();
            }
        };
        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY
                       , PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL
                       , string.Format(Localization.Instance.Get("common_popup_question_change_nickname"), content)
                       , tempOnDialogSelect
        );
    }

    public void OnClick_Retry()
    {

    }

    /// <summary>
    /// Reads and trims the field again instead of keeping the checked value; the confirm dialog
    /// then decides whether the change request is sent.
    /// </summary>
    public void OnClick_Confirm()
    {
        // 입력 체크
        string nickName = inputFieldInputName.text.Trim();

        OpenConfirmDialog(nickName);
    }

    /// <summary>
    /// Called on each edit: the hint shows only while the field is empty, e.g. after deleting the
    /// last character, and price and confirm are hidden so a new check is needed before confirming.
    /// </summary>
    public void OnValueChange_Nickname(string text)
    {
        print("OnValueChange_Nickname : " + text);
        if (text.Length == 0)
        {
            textHint.gameObject.SetActive(true);
        }
        else
        {
            textHint.gameObject.SetActive(false);
        }
        SetPriceUI(false);
    }

    public void OnEndEdit_Nickname(string text)
    {
        print("OnEndEdit_Nickname : " + text);
    }

    /// <summary>
    /// Single switch for the price and confirm containers so they appear and disappear together.
    /// </summary>
    void SetPriceUI(bool isShow)
    {
        go_price.SetActive(isShow);
        go_confirm.SetActive(isShow);

    }

    #region 서버 통신: 닉네임 중복검사(common)
    // 닉네밍 중복 검사 - 리퀘스트
    public void requestCheckOverlap(string nickName)
    {
        print("requestCheckOverlap : " + nickName);

        // Shows a progress indicator under the parent; the callback stops it after its status
        // handling.
        Statics.ShowProgress(transform.parent);

        // The check sends only the nickname; no access token is added here.
        Dictionary<string, string> postDict = new Dictionary<string, string>();
        postDict.Add(Param.NICKNAME, nickName);
        
        ServerRequest sr = new ServerRequest(this, transform);

        // Runs when the POST finishes; only RESULT_OK is parsed, and an error or timeout just
        // stops the progress indicator.
        sr.OnDone = (WWW www, int resultCode) =>
        {
            // post 성공
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonObject = JsonMapper.ToObject(www.text.Trim());
                int status = -1;

                // status stays -1 if the field does not parse as an integer, so no case matches
                // and nothing changes on screen.
                int.TryParse(jsonObject[Param.STATUS].ToString(), out status);
                switch (status)
                {
                    // An admin-error status is left without any message.
                    case (int)NetworkData.ERROR_SERVER_ADMIN:
                        break;
                    case (int)NetworkData.ERROR_OK:
                        //사용가능한 닉네임 입니다.
                        string textResult = Localization.Instance.Get("shop_user_nickname");
                        textNickNameCheckResult.gameObject.transform.parent.gameObject.SetActive(true);
                        textNickNameCheckResult.text = textResult;
                        // The only place in this class that reveals price and confirm, which lets
                        // the player go on to the paid change.
                        SetPriceUI(true);
                        break;

                    case (int)NetworkData.ERROR_WRONG_NICKNAME_LENGTH:
                        //닉네임 길이를 확인해 주세요.
                        textNickNameCheckResult.gameObject.transform.parent.gameObject.SetActive(true);
                        textNickNameCheckResult.text = Localization.Instance.Get("common_hint_nickname_length");
                        break;

                    case (int)NetworkData.ERROR_SERVER_USED_NICKNAME:
                        //사용불가능한 닉네임 입니다.\n다른 닉네임을 입력해 주세요.
                        textNickNameCheckResult.gameObject.transform.parent.gameObject.SetActive(true);
                        string textError = Localization.Instance.Get("shop_error_use_nickname_retry");
                        textNickNameCheckResult.text = textError;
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
        };
        sr.POST(NetworkData.URL_CHECK_NICKNAME, postDict);
    }

    /// <summary>
    /// Sends the paid change through the shop purchase endpoint with the access token, the
    /// nickname-change shop id and the new name.
    /// </summary>
    void requestChangeNickName(string nickName)
    {
        Statics.ShowProgress(transform.parent);

        // name here is the component's Object.name, so this renames the GameObject; the success
        // handler reads it back as the new nickname.
        name = nickName;

        Dictionary<string, string> postDict = new Dictionary<string, string>();
        postDict.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        // The enum's GetHashCode result is sent as the store sequence for the nickname-change
        // product.
        postDict.Add(Param.STORE_SEQ, ShopInfo.SHOP_ID.NICKNAME_CHANGE.GetHashCode().ToString());
        postDict.Add(Param.NICKNAME, nickName);

        ServerRequest sr = new ServerRequest(this, transform);

        sr.OnDone = (WWW www, int resultCode) =>
        {
            // post 성공   
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonObject = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(jsonObject[Param.STATUS].ToString(), out status);
                
                switch (status)
                {
                    case (int)NetworkData.ERROR_SERVER_ADMIN:
                        break;
                    case (int)NetworkData.ERROR_OK:

                        // Balances after payment are optional; each currency present replaces the
                        // cached value in UserInfo.
                        if (jsonObject.Keys.Contains(Param.AFTER_MONEY_INFO))
                        {
                            JsonData afateMoneyInfo = jsonObject[Param.AFTER_MONEY_INFO];

                            if (afateMoneyInfo.Keys.Contains(Param.COIN))
                            {
                                int coin = int.Parse(afateMoneyInfo[Param.COIN].ToString());
                                UserInfo.Instance().coin = coin;
                            }
                            if (afateMoneyInfo.Keys.Contains(Param.CASH))
                            {
                                int cash = int.Parse(afateMoneyInfo[Param.CASH].ToString());
                                UserInfo.Instance().cash = cash;
                            }
                            if (afateMoneyInfo.Keys.Contains(Param.EMERALD))
                            {
                                int emerald = int.Parse(afateMoneyInfo[Param.EMERALD].ToString());
                                UserInfo.Instance().emerald = emerald;
                            }


                            TopHUDController.Instance.UpdateTopbarInfo();
                        }

                        // Reads name set at the start of this method, which holds the requested
                        // nickname.
                        UserInfo.Instance().nickName = name;
                        TopHUDController.Instance.UpdateTopbarInfo();

                        // Persists the new nickname locally under the nickname preference key.
                        PlayerPrefs.SetString(preferenceInfo.PREFER_NICK_NAME, nickName);

                        // Progress is stopped here before Close and again after the switch.
                        Statics.StopProgress();
                        Close();

                        break;
                    case (int)NetworkData.ERROR_WRONG_NICKNAME_LENGTH:
                        // 닉네임 길이를 확인해 주세요.
                        textNickNameCheckResult.text = Localization.Instance.Get("common_hint_nickname_length");
                        // Length and duplicate errors keep the popup open and show the reason in
                        // the result label.
                        textNickNameCheckResult.gameObject.transform.parent.gameObject.SetActive(true);
                        break;

                    case (int)NetworkData.ERROR_SERVER_USED_NICKNAME:
                        // 사용불가능한 닉네임 입니다.\n다른 닉네임을 입력해 주세요.
                        string textError = Localization.Instance.Get("shop_error_use_nickname_retry");
                        textNickNameCheckResult.text = textError;
                        textNickNameCheckResult.gameObject.transform.parent.gameObject.SetActive(true);
                        break;

                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
            }

            // Reached after every handled result code, including error and timeout.
            Statics.StopProgress();
        };
        sr.POST(NetworkData.URL_USESTORE, postDict);
    }
    #endregion
}
