/*
 * Shows the details of one shop entry and buys it: setData fills name, grade, price, and attack
 * and critical values with up or down differences against the player's equipped item of the same
 * type, and for costumes marks ownership and previews the costume on the shop character. Close
 * hides the popup and puts the equipped costume and normal camera back, so it depends on setData
 * having stored shopController first. OnClick_Buy plays sounds and calls requestItemBuy, which
 * posts the shop sequence and, on success, adds the item to UserInfo, updates currencies and hook
 * timers, refreshes the top bar and shows a success dialog. A shortage of money and a full
 * inventory lead to their own dialogs through shopController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class CostumeDetailPopup : MonoBehaviour
{
    public Button cancelButton;

    /// <summary>
    /// Labels for up to four ability rows; setData fills only rows 1 and 2 and hides rows 3 and 4.
    /// The AfterUp and AfterDown labels are toggled through their parent objects and show the gain
    /// or loss against the equipped item.
    /// </summary>
    public Text itemName, textItemGrade, itemAbility1Title, itemAbility1Value, itemAbility2Title, itemAbility2Value, itemAbility3Title, itemAbility3Value,
                itemAbility4Title, itemAbility4Value, itemAbility1ValueAfterUp, itemAbility2ValueAfterUp, itemAbility3ValueAfterUp, itemAbility4ValueAfterUp, 
                itemAbility1ValueAfterDown, itemAbility2ValueAfterDown, itemAbility3ValueAfterDown, itemAbility4ValueAfterDown, textUniqueOption;
    public Text price;
    public Image priceIcon;

    public Image itemIcon;

    /// <summary>
    /// Ownership marks, shown only for costume entries the player already has.
    /// </summary>
    public GameObject markIsHave;
    public GameObject markIsHaveButton;

    /// <summary>
    /// Set by setData and read when buying; hidden from the inspector because it is filled at
    /// runtime.
    /// </summary>
    [HideInInspector]
    public ShopInfo shopInfo;

    /// <summary>
    /// Set by setData; Close and the purchase callback use it, so setData must run before either.
    /// </summary>
    private ShopController shopController;

    /// <summary>
    /// Closes the popup for any type value.
    /// </summary>
    public void OnClickButton(int type)
    {
        Close();
    }

    /// <summary>
    /// Fills the popup for one shop entry; everything item-specific is filled only when shopType is
    /// the item type, otherwise only the price icon is set and the resets below decide what shows.
    /// </summary>
    public void setData(ShopInfo shopInfo, ShopResource shopResource, ShopController shopController)
    {
        this.shopInfo = shopInfo;
        this.shopController = shopController;

        Sprite resultSprite = null;

        // Resets to a two-row layout each time, since the same popup object is reused for
        // different entries.
        itemAbility2Title.gameObject.SetActive(true);
        itemAbility2Value.gameObject.SetActive(true);
        itemAbility3Title.gameObject.SetActive(false);
        itemAbility3Value.gameObject.SetActive(false);
        itemAbility3ValueAfterUp.transform.parent.gameObject.SetActive(false);
        itemAbility3ValueAfterDown.transform.parent.gameObject.SetActive(false);
        itemAbility4Title.gameObject.SetActive(false);
        itemAbility4Value.gameObject.SetActive(false);
        itemAbility4ValueAfterUp.transform.parent.gameObject.SetActive(false);
        itemAbility4ValueAfterDown.transform.parent.gameObject.SetActive(false);
        markIsHave.SetActive(false);
        markIsHaveButton.SetActive(false);


        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
        {
            itemName.text = shopInfo.itemName;

            TextColorManager.Instance.SetItemGrade(textItemGrade, shopInfo.item.itemTier);


            // Price is the first non-zero cost in the order coin, cash, emerald, falling back to
            // the shop price; e.g. coin 0 and cash 1500 shows "1,500".
            if (shopInfo.item.buyCoinCost != 0 )
            {
                price.text = shopInfo.item.buyCoinCost.ToString("n0");
            }
            else if (shopInfo.item.buyCashCost != 0 )
            {
                price.text = shopInfo.item.buyCashCost.ToString("n0");
            }
            else if (shopInfo.item.buyCostEmerald != 0)
            {
                price.text = shopInfo.item.buyCostEmerald.ToString("n0");
            }
            else
            {
                price.text = shopInfo.price.ToString("n0");
            }

            itemAbility1Title.text = Localization.Instance.Get("common_str");
            itemAbility1Value.text = shopInfo.item.GetPower() + string.Empty;

            // Any exception in the comparison with the equipped item hides both difference labels
            // instead of escaping setData.
            try
            {
                ItemInfo mItem = UserInfo.Instance().getEquip(shopInfo.item.type);
                
                int currentPower = (int)(mItem.GetPower());

                // Positive means the shop item is stronger: shop 120 against equipped 100 gives
                // 20, shown under the up label as "20"; equal values hide both labels.
                int resultPower = (int)(shopInfo.item.GetPower()) - currentPower;
                if (resultPower > 0)
                {
                    itemAbility1ValueAfterUp.transform.parent.gameObject.SetActive(true);
                    itemAbility1ValueAfterDown.transform.parent.gameObject.SetActive(false);
                    itemAbility1ValueAfterUp.text = Mathf.Abs(resultPower).ToString("n0");
                }
                else if (resultPower < 0)
                {
                    itemAbility1ValueAfterUp.transform.parent.gameObject.SetActive(false);
                    itemAbility1ValueAfterDown.transform.parent.gameObject.SetActive(true);
                    itemAbility1ValueAfterDown.text = Mathf.Abs(resultPower).ToString("n0");
                }
                else
                {
                    itemAbility1ValueAfterUp.transform.parent.gameObject.SetActive(false);
                    itemAbility1ValueAfterDown.transform.parent.gameObject.SetActive(false);
                }
            }
            catch (System.Exception e)
            {
                itemAbility1ValueAfterUp.transform.parent.gameObject.SetActive(false);
                itemAbility1ValueAfterDown.transform.parent.gameObject.SetActive(false);
            }

            itemAbility2Title.text = Localization.Instance.Get("common_critical");
            itemAbility2Value.text = shopInfo.item.GetCriUp() + string.Empty;

            try
            {
                ItemInfo mItem = UserInfo.Instance().getEquip(shopInfo.item.type);

                float currentCriUp = mItem.GetCriUp();

                // Both values are cut to int before subtracting, so fractions are dropped: 12.7
                // against 10.2 gives 12 - 10 = 2, and 10.9 against 10.1 shows no change.
                int resultCriUp = (int)(shopInfo.item.GetCriUp()) - (int)currentCriUp;
                if (resultCriUp > 0)
                {
                    itemAbility2ValueAfterUp.transform.parent.gameObject.SetActive(true);
                    itemAbility2ValueAfterDown.transform.parent.gameObject.SetActive(false);
                    itemAbility2ValueAfterUp.text = Mathf.Abs(resultCriUp).ToString("n0");
                }
                else if (resultCriUp < 0)
                {
                    itemAbility2ValueAfterUp.transform.parent.gameObject.SetActive(false);
                    itemAbility2ValueAfterDown.transform.parent.gameObject.SetActive(true);
                    itemAbility2ValueAfterDown.text = Mathf.Abs(resultCriUp).ToString("n0");
                }
                else
                {
                    itemAbility2ValueAfterUp.transform.parent.gameObject.SetActive(false);
                    itemAbility2ValueAfterDown.transform.parent.gameObject.SetActive(false);
                }
            }
            catch (System.Exception e)
            {
                itemAbility2ValueAfterUp.transform.parent.gameObject.SetActive(false);
                itemAbility2ValueAfterDown.transform.parent.gameObject.SetActive(false);
            }

            // Only costume-category entries get ownership marks and a live preview.
            if (shopInfo.category == ShopInfo.SHOP_CATEGORY.COSTUME.GetHashCode())
            {
                if (UserInfo.Instance().isGetItem(shopInfo.item))
                {
                    markIsHave.SetActive(true);
                    markIsHaveButton.SetActive(true);
                }
                else
                {
                    markIsHave.SetActive(false);
                    markIsHaveButton.SetActive(false);
                }

                // Dresses the shop character in this costume and switches to the costume camera;
                // Close undoes both.
                shopController.setCharacterCostume(shopInfo.item);
                shopController.changeCameraCostumeView(true);
            }
        }

        // Runs for every shop type; the sprite is assigned only when one is found, so a missing
        // sprite leaves the previous icon in place.
        resultSprite = shopInfo.getPriceIconSprite(shopResource);
        if (resultSprite)
        {
            priceIcon.sprite = resultSprite;
        }

        //아직 리소스 없음
        itemIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the character to the equipped costume from UserInfo and the normal camera view,
    /// undoing the preview from setData; the purchase paths call it too.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);

        shopController.setCharacterCostume(UserInfo.Instance().getEquipCostume().item);
        shopController.changeCameraCostumeView(false);
    }

    /// <summary>
    /// Splits data at ':' into a title and a value with '+' removed, e.g. "ATK:+15" gives "ATK" and
    /// "15"; data needs at least one ':' or indexing [1] throws. resultPower picks the up or down
    /// label and shows its absolute value, and isVisible false hides the row and both labels.
    /// </summary>
    void SetOptionInfo(Text textName, Text textValue, Text afterTextUp, Text afterTextDown, string data, bool isVisible = true, float resultPower = 0)
    {
        if (isVisible)
        {
            string[] spliteList;
            spliteList = data.Split(':');

            textName.text = spliteList[0];
            textValue.text = spliteList[1].Replace("+", string.Empty);

            if (resultPower > 0)
            {
                afterTextUp.transform.parent.gameObject.SetActive(true);
                afterTextDown.transform.parent.gameObject.SetActive(false);
                afterTextUp.text = Mathf.Abs(resultPower).ToString();
            }
            else if (resultPower < 0)
            {
                afterTextUp.transform.parent.gameObject.SetActive(false);
                afterTextDown.transform.parent.gameObject.SetActive(true);
                afterTextDown.text = Mathf.Abs(resultPower).ToString();
            }
            else
            {
                afterTextUp.transform.parent.gameObject.SetActive(false);
                afterTextDown.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            afterTextUp.transform.parent.gameObject.SetActive(false);
            afterTextDown.transform.parent.gameObject.SetActive(false);
        }

        textName.gameObject.SetActive(isVisible);
        textValue.gameObject.SetActive(isVisible);
    }

    #region 서버 통신: 유저 상점 구매(common)
    /// <summary>
    /// Buys shopInfo's entry through the shop endpoint with the access token and shop sequence; no
    /// progress indicator is shown here.
    /// </summary>
    public void requestItemBuy()
    {

        Dictionary<string, string> postDict = new Dictionary<string, string>();
        postDict.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        Debug.Log("requestItemBuy STORE_SEQ:" + shopInfo.shopItemSeq + string.Empty);
        postDict.Add(Param.STORE_SEQ, shopInfo.shopItemSeq + string.Empty);

        ServerRequest sr = new ServerRequest(this, transform.parent);

        // Only RESULT_OK is handled; error and timeout results do nothing, leaving the popup as it
        // was.
        sr.OnDone = (WWW www, int resultCode) =>
        {
            // post 성공
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonObject = JsonMapper.ToObject(www.text.Trim());
                int status = -1;

                // An unparsable status stays -1 and matches no case.
                int.TryParse(jsonObject[Param.STATUS].ToString(), out status);

                Debug.Log("URL_USE_STORE status : " + status);

                switch (status)
                {
                    case (int)NetworkData.ERROR_SERVER_ADMIN:
                        break;
                    case (int)NetworkData.ERROR_OK:
                        Debug.Log("URL_USE_STORE OK");
                        
                        // The bought item comes back as ITEM_INFO; its definition is replaced with
                        // the ItemDatabase entry for the same itemSeq, which must exist since the
                        // dictionary indexer throws for a missing key.
                        if (jsonObject.Keys.Contains(Param.ITEM_INFO))
                        {
                            JsonData mInfo = jsonObject[Param.ITEM_INFO];

                            ItemInfo itemInfo = new ItemInfo(mInfo);

                            itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[itemInfo.item.itemSeq];

                            UserInfo.Instance().addItem(itemInfo, transform.parent);
                            // Item-category purchases keep the popup active at this point and
                            // others hide it; Close further down deactivates it either way.
                            if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
                            {
                            }
                            else
                            {
                                gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            gameObject.SetActive(false);
                        }
                        

                        // Each balance present replaces the cached value; absent ones keep their
                        // old values.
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
                            if (afateMoneyInfo.Keys.Contains(Param.HOOK))
                            {
                                int hook = int.Parse(afateMoneyInfo[Param.HOOK].ToString());
                                UserInfo.Instance().hook = hook;
                                // When the count reaches maxHook the end time is set to now; e.g.
                                // hook 5 with maxHook 5 ends it at the current UTC time.
                                if(hook >= UserInfo.Instance().maxHook)
                                {
                                    UserInfo.Instance().hookEndDate = System.DateTime.UtcNow;
                                }
                            }
                            if(afateMoneyInfo.Keys.Contains(Param.HOOK_DATE))
                            {
                                // hook_date is read as a millisecond offset from now: 90000 sets
                                // hookEndDate 90 seconds ahead, while zero leaves the end date
                                // untouched.
                                UserInfo.Instance().hook_date = ulong.Parse(afateMoneyInfo[Param.HOOK_DATE].ToString());

                                if (UserInfo.Instance().hook_date > 0)
                                {
                                    System.DateTime date = System.DateTime.UtcNow;
                                    UserInfo.Instance().hookEndDate = date.AddMilliseconds(UserInfo.Instance().hook_date);
                                }
                            }
                            
                            TopHUDController.Instance.UpdateTopbarInfo();
                        }

                        // Only costume items make the shop list refresh this entry.
                        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
                        {
                            if(shopInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode())
                            {
                                shopController.UpdateListInItemInfo(shopInfo);
                            }
                        }

                        // Close runs before the success dialog so the costume preview is undone;
                        // the dialog is parented to transform.parent rather than to this object,
                        // which Close has just deactivated.
                        Close();
                        string content = string.Format(Localization.Instance.Get("popup_buy_success"), shopInfo.itemName);

                        PopupTypeC popupSuccess = PopupTypeC.Create(transform.parent);
                        PopupTypeC.OnDialogSelect tempOnDialogSelect = (resultType) =>
                        {
                            // Only a touch result closes the success dialog.
                            if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
                            {
                                popupSuccess.close();
                            }

                        };
                        popupSuccess.SetItemSprite(shopInfo.spriteItemIcon);
                        popupSuccess.SetPreserveAspect();
                        popupSuccess.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, content, tempOnDialogSelect);
                        break;
                    // Picks the shortage message from the price type; a price type other than
                    // coin, cash or emerald leaves the message empty.
                    case (int)NetworkData.ERROR_SERVER_NOT_ENOUGH_MONEY:

                        Close();
                        gameObject.SetActive(false);

                        string content2 = string.Empty;

                        if (shopInfo.priceType == ShopInfo.PRICE_TYPE_COIN)
                        {
                            content2 = Localization.Instance.Get("common_not_enough_coin");
                        }
                        else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_CASH)
                        {
                            content2 = Localization.Instance.Get("common_not_enough_ruby");
                        }
                        else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_EMERALD)
                        {
                            content2 = Localization.Instance.Get("common_not_enough_emerald");
                        }

                        PopupTypeC popup = PopupTypeC.Create(shopController.transform);

                        // OK opens the matching top-up tab: the coin tab for coin prices and the
                        // cash tab for both cash and emerald prices; either choice closes the
                        // dialog.
                        PopupTypeC.OnDialogSelect tempOnDialogSelect2 = (resultType) =>
                        {
                            if (resultType == PopupTypeC.RESULT_TYPE.OK)
                            {
                                if (shopInfo.priceType == ShopInfo.PRICE_TYPE_COIN)
                                {
                                    shopController.OnClickTab(ShopInfo.SHOP_CATEGORY.COIN.GetHashCode());
                                }
                                else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_CASH)
                                {
                                    shopController.OnClickTab(ShopInfo.SHOP_CATEGORY.CASH.GetHashCode());
                                }
                                else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_EMERALD)
                                {
                                    shopController.OnClickTab(ShopInfo.SHOP_CATEGORY.CASH.GetHashCode());
                                }
                                popup.close();
                            }
                            else
                            {
                                popup.close();
                            }

                        };
                        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, content2, tempOnDialogSelect2);
                        break;

                    // A full inventory hands over to shopController's dialog for the entry's
                    // inventory type.
                    case (int)NetworkData.ERROR_SERVER_INVENTORY_MAX:
                        Close();
                        shopController.openDialogInventoryMax(shopInfo.getInventoryType().GetHashCode());
                        gameObject.SetActive(false);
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
        sr.POST(NetworkData.URL_USESTORE, postDict);
    }
    #endregion

    /// <summary>
    /// Plays the confirm and close sounds, then starts the purchase; the popup stays open until the
    /// server answers.
    /// </summary>
    public void OnClick_Buy()
    {
        SoundManager.ins.PlaySound("FX_UI_BT_Ok");
        SoundManager.ins.PlaySound("FX_UI_Pop_Closed");

        requestItemBuy();
    }
}
