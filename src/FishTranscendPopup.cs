/*
 * Runs the popup that promotes one battle fish to its next step through a server call. ShowPopup
 * looks up the fish it turns into, shows the current fish in itemSlot2 and that target in
 * itemSlot1, reads the coin price, and enables the button only when coins and level allow. The
 * button posts the request. On success the returned fish replaces the old one in the origin slot,
 * the user's fish table and the inventory, and a timed coroutine plays two effects, closes the
 * popup and opens the success popup. Close hands control back to the fish tank management popup,
 * which ShowPopup put into item select mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 배틀피쉬 0트 다음 단계로 승급시키는 팝업
/// 기존 팝업 복사후 수정하였음.
/// </summary>
public class FishTranscendPopup : MonoBehaviour
{
    public ItemSlot itemSlot1;                                  // 아이템 슬롯
    public ItemSlot itemSlot2;                                  // 아이템 슬롯
    public ItemSlot itemSlotResult;                             // 아이템 슬롯
    public Text textFishName;                                    // 물고기 이름
    public Text textChangeLevelBefore;							// 물고기 등급
    public Text textChangeLevelAfter;							// 물고기 등급
    public Button buttonTranscend;                                     // 합성 버튼
    public GameObject activeBg;                                 // 활성화 배경
    public GameObject inActiveBg;                               // 비활성화 배경
    public GameObject activeButton;                             // 버튼
    public GameObject maxTranscend;                               // 최대치
    public Text textPowerUpPrice;								// 파워업 할 때 필요한 코인 수
    /// <summary>
    /// Inventory slot the popup was opened from; a successful request replaces its fishInfo, and
    /// CancelSelectMode shows the slot again.
    /// </summary>
    private ItemSlot targetItemSlot;
    [HideInInspector]
    public FishInfo fishInfo;
    [HideInInspector]
    public FishInfo fishInfoSelect;
    private FishTankManagementPopup fishTankManagementPopup;     // 어항관리 팝업
    [HideInInspector]
    public bool isEventEnd;                                     // 애니메이션 끝날 시 이벤트 처리반영	
    [HideInInspector]
    public bool isAnimationEnd;
    /// <summary>
    /// Looked up from the current fish's changeItemSeq and shown as the preview in itemSlot1.
    /// </summary>
    private FishInfo afterFishInfo;                                 // 물고기 진화 후 정보
    /// <summary>
    /// Set only from a successful response that contains the fish key; the coroutine and the
    /// success popup read it.
    /// </summary>
    private FishInfo resultFishInfo;                                // 물고기 승급 후 정보.
    public Animator animatorEffect;                             // 슬롯 사라지는 효과
    public Animator animatorEffect2;                            // 슬롯 나오는 효과
    public GameObject objectEffect1;                            // 슬롯 애니메이터 만들기 위한 이펙트1
    public GameObject objectEffect2;                            // 슬롯 애니메이터 만들기 위한 이펙트2

    /// <summary>
    /// Coin cost filled by updatePowerUpPrice; it stays 0 when the fish is at level 10 or above.
    /// </summary>
    private int price;
    public GameObject go_invenInvisible;

    public void ShowPopup(ItemSlot targetItemSlot, FishInfo fishInfo, FishTankManagementPopup fishTankManagementPopup)
    {
        print("evolution");
        price = 0;

        this.targetItemSlot = targetItemSlot;
        this.fishInfo = fishInfo;
        this.fishTankManagementPopup = fishTankManagementPopup;
        afterFishInfo = new FishInfo();
        // The battle fish table is keyed by the sequence as a string, so changeItemSeq is
        // converted before the lookup.
        afterFishInfo = ItemDatabase.Instance.GetAllBattleFishDictionary()[fishInfo.changeItemSeq.ToString()];

        gameObject.SetActive(true);
        go_invenInvisible.SetActive(true);
        HideItemSlot();
        // Puts the management popup into select mode and hides its bottom menus; Close undoes each
        // of these steps.
        fishTankManagementPopup.SetItemSelectMode(true);
        fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(false);
        fishTankManagementPopup.bottomManagementMenu.SetActive(false);
        fishTankManagementPopup.bottomItemMenu.SetActive(false);
        // Resets both effect animators to their first frame so a previous run does not show
        // through.
        stopAnimation();

        itemSlot2.gameObject.SetActive(true);
        itemSlotResult.gameObject.SetActive(false);
        activeButton.SetActive(true);
        maxTranscend.SetActive(false);
        buttonTranscend.interactable = false;

        // SetUI must run before the coin check because it fills price. SelectFish runs before it,
        // so the max state set by SetUI stays, and the coin check runs last, so its interactable
        // value is the one that stays.
        SelectFish(afterFishInfo);
        SetUI(fishInfo);

        // Level 10 blocks promotion even with enough coins; otherwise the coin total must reach
        // price. Example: with price 20000 and 19999 coins, the inactive background shows and the
        // button is disabled.
        if (UserInfo.Instance().coin < price || fishInfo.level >= 10)
        {
            activeBg.SetActive(false);
            inActiveBg.SetActive(true);
            buttonTranscend.interactable = false;
        }
        else
        {
            activeBg.SetActive(true);
            inActiveBg.SetActive(false);
            buttonTranscend.interactable = true;
        }
    }

    /// <summary>
    /// itemSlot2 아이템 세팅 설정
    /// </summary>
    /// <param name="fishInfo"></param>
    public void SetUI(FishInfo fishInfo)
    {
        itemSlot2.SetFishInfoUI(fishInfo, true, true, false, false, false, false);
        itemSlot2.NewMarkOff();

        textFishName.text = fishInfo.GetFishName();
        // Shows the current tier and the tier one higher, so a tier 2 fish shows 2 before and 3
        // after.
        TextColorManager.Instance.SetBattleFishGrade(textChangeLevelBefore, fishInfo.getBattleFishTier());
        TextColorManager.Instance.SetBattleFishGrade(textChangeLevelAfter, fishInfo.getBattleFishTier()+1);

        // Reads the fishInfo field, not the argument; ShowPopup passes that same object, so both
        // refer to one fish.
        updatePowerUpPrice();
    }

    /// <summary>
    /// 합성할 물고기 정하기
    /// </summary>
    /// <param name="fishInfo"></param>
    public void SelectFish(FishInfo fishInfo)
    {
        print("selectfish");
        itemSlot1.SetFishInfoUI(fishInfo, true, true, false, false, false, false);
        itemSlot2.NewMarkOff();
        // Records the chosen fish; removeFish clears it, and a successful request resets it to
        // null.
        fishInfoSelect = fishInfo;
        buttonTranscend.interactable = true;
        activeButton.SetActive(true);
        maxTranscend.SetActive(false);
        itemSlot1.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the selection, replaces the button with the max panel and hides itemSlot2.
    /// </summary>
    public void removeFish()
    {
        print("RefmoveFish");
        fishInfoSelect = null;
        buttonTranscend.interactable = false;
        activeButton.SetActive(false);
        maxTranscend.SetActive(true);
        itemSlot2.gameObject.SetActive(false);
    }

    /// <summary>
    /// 파워업 버튼을 누르면 나오는 돈
    /// </summary>
    public void updatePowerUpPrice()
    {
        int iTier = fishInfo.getBattleFishTier();
        int iLvl = fishInfo.level;
        // Level 10 is the cap; at or above it, price keeps its previous value and the max panel
        // replaces the button.
        if (iLvl < 10)
        {
            price = fishInfo.getTranscendPrice();
            // "n0" formats with group separators and no decimals, for example 12500 as 12,500 in
            // an English culture.
            textPowerUpPrice.text = price.ToString("n0");

            buttonTranscend.interactable = true;
            activeButton.SetActive(true);
            maxTranscend.SetActive(false);
        }
        else
        {
            buttonTranscend.interactable = false;
            activeButton.SetActive(false);
            maxTranscend.SetActive(true);
            return;
        }
    }

    public void HideItemSlot()
    {
    }

    /// <summary>
    /// 승급 버튼 누를 시
    /// </summary>
    public void OnClick_Transcend()
    {
        // Sends the request with no coin check of its own; the interactable state set in ShowPopup
        // is what gates the button.
        requestItemTranscend();
    }

    /// <summary>
    /// 다시 합성할 수 있도록 초기화 시켜주는 함수
    /// </summary>
    public void stopAnimation()
    {
        print("hm..");
        objectEffect1.SetActive(false);
        objectEffect2.SetActive(false);
        // Speed 0 with normalized time 0 holds each clip on its first frame rather than stopping
        // the animator.
        animatorEffect.speed = 0;
        animatorEffect.enabled = true;
        animatorEffect.Play("Revolution_effect", -1, 0);

        animatorEffect2.speed = 0;
        animatorEffect2.enabled = true;
        animatorEffect2.Play("gear_upgrade_effect", -1, 0);
    }

    /// <summary>
    /// 승급 애니매이션 함수...
    /// </summary>
    public void runAnimationEffect()
    {
        // The coroutine is started by its name as a string, so renaming playAnimationEffect breaks
        // this call without any compile error.
        StartCoroutine("playAnimationEffect");
    }
    private System.Collections.IEnumerator playAnimationEffect()
    {
        objectEffect1.SetActive(true);
        objectEffect2.SetActive(true);

        animatorEffect.speed = 1;
        animatorEffect.enabled = true;
        animatorEffect.Play("Revolution_effect", -1, 0);

        SoundManager.ins.PlaySoundMyroom("FX_UI_Evolution");
        // Timeline: first effect at 0 s, second effect at 1.6 s, slot swap at 3.1 s, then close
        // and success popup at 4.6 s.
        yield return new WaitForSeconds(1.6f);

        animatorEffect2.speed = 1;
        animatorEffect2.enabled = true;
        animatorEffect2.Play("gear_upgrade_effect", -1, 0);

        yield return new WaitForSeconds(1.5f);
        // itemSlot1 switches from the preview fish to the fish the server returned.
        itemSlot1.SetFishInfoUI(resultFishInfo, true, true, false, false, false, false);
        itemSlot1.NewMarkOff();

        yield return new WaitForSeconds(1.5f);

        // Close deactivates this object, which ends the coroutine at its next yield. No yield
        // follows, so the success popup still opens, after the management popup has been restored.
        Close();
        fishTankManagementPopup.OpenFishSuccessPopup(ItemAdvancementSuccessPopup.FISH_SUCCESS_POPUP_TYPE.TRANSCEND, resultFishInfo, true);
    }

    public void OnAnimationEnd()
    {
        // The animator is disabled here, but Close calls stopAnimation, which enables it again at
        // speed 0.
        animatorEffect.enabled = false;
        Close();
    }
    /// <summary>
    /// 아이템 슬롯 체인지 함수
    /// </summary>
    public void OnAcnimationItemChange()
    {
        // Shows fishInfo in itemSlot1 and raises isEventEnd for whatever code reads it.
        itemSlot1.SetFishInfoUI(fishInfo, true, true, false, false, false, false);
        itemSlot2.NewMarkOff();
        isEventEnd = true;
    }




    public void OnClick_Close()
    {
        Close();
    }

    public void Close()
    {
        go_invenInvisible.SetActive(false);
        stopAnimation();
        gameObject.SetActive(false);
        fishTankManagementPopup.selectItemDetailPopup.gameObject.SetActive(true);
        fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(true);
        fishTankManagementPopup.bottomManagementMenu.SetActive(true);
        fishTankManagementPopup.bottomItemMenu.SetActive(true);
        fishTankManagementPopup.selectItemDetailPopup.SetUI();
        // Hides the parent object of the management popup's tip text.
        fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(false);
        CancelSelectMode();
    }

    public void OnClickRsultOK()
    {
        Close();
    }

    public void CancelSelectMode()
    {
        fishTankManagementPopup.SetItemSelectMode(false);
        // Turns select mode off, shows the origin slot again and rebuilds the inventory.
        targetItemSlot.gameObject.SetActive(true);
        fishTankManagementPopup.SetInventory();
    }

    public void requestItemTranscend()
    {
        // The progress indicator is attached to the parent; StopProgress at the end of the
        // callback runs for every result code.
        Statics.ShowProgress(transform.parent);

        Dictionary<string, string> paramDic = new Dictionary<string, string>();
        paramDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);         // 액세스 토큰
        // Only this fish's myFishSeq is sent; the selected fish is not part of this request.
        paramDic.Add(Param.MY_FISH_SEQ1, fishInfo.myFishSeq + ""); 			// 아이템 슬롯1 번호

        ServerRequest req = new ServerRequest(this, transform.parent);
        req.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData json = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                // The status drives the switch: 0 is success, 301 is marked as not enough coins
                // and does nothing, and any other value only stops the progress indicator.
                int.TryParse(json[Param.STATUS].ToString(), out status);
                Debug.Log("URL_ULTIMATE_BATTLEFISH status : " + status);
                switch (status)
                {
                    case 0: // 성공

                        // Coins are overwritten with the server's total rather than reduced
                        // locally.
                        int coin = int.Parse(json[Param.COIN].ToString());
                        UserInfo.Instance().coin = coin;
                        TopHUDController.Instance.UpdateTopbarInfo();

                        if (json.Keys.Contains(Param.FISH))
                        {
                            JsonData fishJson = json[Param.FISH];
                            FishInfo newFishInfo = new FishInfo(fishJson);
                            // Wear state, fbaFishSeq and the CEO flag are copied from the slot's
                            // old info onto the new fish.
                            newFishInfo.isWear = targetItemSlot.fishInfo.isWear;
                            newFishInfo.fbaFishSeq = targetItemSlot.fishInfo.fbaFishSeq;
                            newFishInfo.isCeoFish = targetItemSlot.fishInfo.isCeoFish;
                            targetItemSlot.fishInfo = newFishInfo;
                            // fishInfo now points to the new fish, so updatePowerUpPrice and
                            // SetFishViewData below use it.
                            fishInfo = newFishInfo;
                            fishTankManagementPopup.selectItemDetailPopup.SetFishInfo(newFishInfo);
                            resultFishInfo = newFishInfo;
                        }

						// Starts the timed coroutine; the rest of this block runs right away,
						// before the coroutine's first wait ends.
						runAnimationEffect();
                        // Replaces the user's battle fish entry keyed by myFishSeq so other views
                        // see the promoted fish.
                        UserInfo.Instance().getBattleFishs()[targetItemSlot.fishInfo.myFishSeq] = targetItemSlot.fishInfo;
                        fishTankManagementPopup.SetInventory();
                        HideItemSlot();
                        if (targetItemSlot.fishInfo.isWear)
                        {
                            // Re-applies the equipped fish so the worn slot shows the new data.
                            fishTankManagementPopup.OnClickItemChange(targetItemSlot.fishInfo, false);
                        }
                        fishInfoSelect = null;

                        // Recalculates the price for the new level; at level 10 this shows the max
                        // panel instead of the button.
                        updatePowerUpPrice();
                        fishTankManagementPopup.fishTankManager.SetFishViewData(fishInfo, false);
                        fishTankManagementPopup.fishTankManager.updateViewFishListCount();

                        break;
                    //coin부족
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
            Statics.StopProgress();
        };
        req.POST(NetworkData.URL_ULTIMATE_BATTLEFISH, paramDic);
    }
}
