/*
 * Drives a shop purchase confirmation popup and the server exchange behind it. setData fills the
 * popup from a ShopInfo and must run first, because it stores the ShopInfo and ShopController and
 * creates the IAPManager that the buy methods read later. Confirming goes through itemBuy. Non
 * in-app prices call requestItemBuy at once. In-app prices first get a secret code through
 * requestItemBuyBefore, then start the store purchase, and return through
 * HandleBuySuccessCallback, which sends the receipt fields on to requestItemBuy. requestItemBuy
 * applies the server's reply to UserInfo (items, fish, currencies, experience), hides the popup,
 * and either hands the rewards to the reveal popup or shows a plain success dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Purchasing;

/// <summary>
/// Sits on the popup object. Hiding its GameObject is how every path closes it. The transform's
/// parent is where the progress indicator and most follow-up popups are attached.
/// </summary>
public class BuyItemInfo : MonoBehaviour
{
    public Text price;
    public Text buyText;
    public Image itemIcon;
    public Image priceIcon;
    public Image[] minStar;
    public Image[] maxStar;
    public GameObject groupContentsNomal;
    /// <summary>
    /// The potion layout replaces the normal group only for USE_ITEM entries, and it has its own
    /// confirmation and effect text fields.
    /// </summary>
    public GameObject groupContentsPosion;
    public Text textPricePosion;
    public Text textContentsPosion;
    /// <summary>
    /// The reveal popup takes over from the success dialog when single rewards are bought in the
    /// ITEM category, and whenever a list of several items or fish comes back.
    /// </summary>
    public GachaOpenPopup gachaOpenPopup;

    /// <summary>
    /// Set by setData and read by every later step, including server callbacks that run after the
    /// popup has been hidden.
    /// </summary>
    [HideInInspector]
    public ShopInfo shopInfo;

    private ShopController shopController;
    /// <summary>
    /// A new instance is made on each setData call and given HandleBuySuccessCallback.
    /// requestItemBuyBefore starts the store purchase on it, and requestItemBuy completes the
    /// product on it.
    /// </summary>
    public IAPManager iAPManager;

    /// <summary>
    /// Fills the popup for one shop entry and stores the references the buy flow needs, so it has
    /// to be called before any buy path.
    /// </summary>
    public void setData(ShopInfo shopInfo, ShopResource shopResource, ShopController shopController)
    {
        this.shopInfo = shopInfo;
        this.shopController = shopController;
        // Enables the holder object around the item icon. The icon sprite itself is only replaced
        // further down when the entry has one.
        this.itemIcon.transform.parent.gameObject.SetActive(true);

        print("shopInfo!  : " + shopInfo.itemName);

        Sprite priceIconSprite = null;
        Sprite itemIconSprite = null;

        string priceString = string.Empty;
        // Wraps the name in a Unity rich text color tag so it shows highlighted inside the
        // localized confirm sentence, which needs a {0} slot for it.
        string itemName = "<color=#00aaff>" + shopInfo.itemName + "</color>";
        string buyConfirmString = string.Format(Localization.Instance.Get("shop_buy_item_confirm_s"), itemName);

        iAPManager = new IAPManager();
        iAPManager.setBuySuccessCallback(HandleBuySuccessCallback);

        // Only the ETC and ITEM shop types set priceString and the text groups. Any other type
        // leaves the price label empty and the groups as they were.
        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ETC)
        {
            if (shopInfo.priceType == ShopInfo.PRICE_TYPE_INAPP)
            {
                // In-app prices go through a localized template. For example, a price of 1200 is
                // formatted by n0 to 1,200 (with the current culture's group separator) and placed
                // into that template.
                priceString = string.Format(CommonLocalizationText.Instance.GetTextFromId("shop_inapp_price"), shopInfo.price.ToString("n0"));
            }
            else
            {
                priceString = shopInfo.price.ToString("n0");
            }
            
            groupContentsNomal.SetActive(true);
            groupContentsPosion.SetActive(false);
            this.buyText.text = buyConfirmString;
        }
        else if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
        {
            // Cost fields are checked in a fixed order and the first non-zero one wins: coin, then
            // emerald, then cash, then the entry's own price. With buyCoinCost 0 and
            // buyCostEmerald 50 the label reads 50, even if buyCashCost is also set.
            if (shopInfo.item.buyCoinCost != 0)
            {
                priceString = shopInfo.item.buyCoinCost.ToString("n0");
            }
            else if (shopInfo.item.buyCostEmerald != 0)
            {
                priceString = shopInfo.item.buyCostEmerald.ToString("n0");
            }
            else if (shopInfo.item.buyCashCost != 0)
            {
                priceString = shopInfo.item.buyCashCost.ToString("n0");
            }
            else
            {
                priceString = shopInfo.price.ToString("n0");
            }

            // USE_ITEM entries switch to the potion layout. The enum's hash code is its underlying
            // integer, which is what gets compared with the stored type.
            if (shopInfo.item.type == Item.ITEM_TYPE.USE_ITEM.GetHashCode())
            {
                groupContentsNomal.SetActive(false);
                groupContentsPosion.SetActive(true);
                this.textPricePosion.text = buyConfirmString;
                // Builds two lines. The first is the potion type with its value and a green
                // up-arrow. The second is the localized big-fish chance with a fixed +5%.
                this.textContentsPosion.text = string.Format("{0} + {1} <color=#68FF00FF>▲</color>\n{2} + 5%<color=#68FF00FF>▲</color>", shopInfo.item.GetPotionType(), shopInfo.item.GetPotionData(), Localization.Instance.Get("common_big_fish_probabillity"));
            }
            else
            {
                groupContentsNomal.SetActive(true);
                groupContentsPosion.SetActive(false);
                this.buyText.text = buyConfirmString;
            }
        }
        this.price.text = priceString;

        priceIconSprite = shopInfo.getPriceIconSprite(shopResource);
        // A Unity object used as a bool is false when null or destroyed. With an icon, the label
        // sits at its local origin; without one, it is shifted 33.7 units left.
        if (priceIconSprite)
        {
            this.priceIcon.sprite = priceIconSprite;
            this.priceIcon.gameObject.SetActive(true);
            this.price.transform.localPosition = Vector3.zero;
        }
        else
        {
            this.priceIcon.gameObject.SetActive(false);
            this.price.transform.localPosition = new Vector2(-33.7f, 0);
        }

        
        // When the entry has no icon sprite, the icon keeps whatever sprite it already had.
        itemIconSprite = shopInfo.spriteItemIcon;
        if (itemIconSprite)
        {
            this.itemIcon.sprite = itemIconSprite;
        }

        SoundManager.ins.PlaySound("FX_UI_Pop_Open");
    }

    /// <summary>
    /// Bound to the popup's buttons. 0 confirms and starts itemBuy, 1 cancels through Close, and
    /// any other value does nothing.
    /// </summary>
    public void OnClickButton(int type)
    {
        switch (type)
        {
            case 0: // 구매 버튼
                SoundManager.ins.PlaySound("FX_UI_BT_Ok");
                SoundManager.ins.PlaySound("FX_UI_Pop_Closed");
                this.itemBuy();
                break;
            case 1:// 취소 버튼
                SoundManager.ins.PlaySound("FX_UI_BT_Cancel");
                this.Close();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hides rather than destroys the popup, so the same instance and its fields are reused on the
    /// next setData call.
    /// </summary>
    public void Close()
    {
        this.gameObject.SetActive(false);
        SoundManager.ins.PlaySound("FX_UI_Pop_Closed");
    }

    /// <summary>
    /// Routes the purchase by price type. An in-app purchase needs a non-guest login first. A guest
    /// is sent to link a platform account, and OnPlatformLoginDelegate continues to
    /// requestItemBuyBefore when that succeeds.
    /// </summary>
    public void itemBuy()
    {
        if (shopInfo.priceType == ShopInfo.PRICE_TYPE_INAPP)
        {
            // The stored login type is read from PlayerPrefs, with 1 used when nothing has been
            // saved yet.
            LoginController.LOGIN_MENU_TYPE loginType = (LoginController.LOGIN_MENU_TYPE)PlayerPrefs.GetInt(preferenceInfo.PREFER_LOGIN_TYPE, 1);
            MonoBehaviour.print("itemBuy loginType : " + loginType);
            if (loginType == LoginController.LOGIN_MENU_TYPE.GUEST)
            {
                UserInfo.Instance().ChangeLoginPlatform(OnPlatformLoginDelegate, this, this.transform);
            }
            else
            {
                this.requestItemBuyBefore();
            }
        }
        else
        {
            // Coin, cash and emerald purchases skip the store and the secret code. requestItemBuy
            // runs with its defaults, so no payment fields are sent and no product is completed.
            this.requestItemBuy();
        }
    }

    /// <summary>
    /// First step of an in-app purchase. It asks the server to prepare the order, then starts the
    /// store purchase with the secret code the server returns.
    /// </summary>
    public void requestItemBuyBefore()
    {
        Dictionary<string, string> paramDic = new Dictionary<string, string>();
        paramDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        Debug.Log("requestItemBuyBefore STORE_SEQ:" + shopInfo.shopItemSeq + string.Empty);
        // The sequence number is turned into a string by concatenating an empty string, because
        // the parameter dictionary holds strings only.
        paramDic.Add(Param.STORE_SEQ, shopInfo.shopItemSeq + string.Empty);
        // The device parameter is always the STORE_DEVICE_AND constant on this request.
        paramDic.Add(Param.STORE_DEVICE, Param.STORE_DEVICE_AND);

        ServerRequest sr = new ServerRequest(this, this.transform.parent);
        // The callback is attached before POST so it is in place when the response arrives. A
        // transport code other than RESULT_OK, or a status other than 0, ends the flow with no
        // purchase started and nothing shown.
        sr.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonResult = JsonMapper.ToObject(www.text.Trim());
                int requestResult = -1;
                int.TryParse(jsonResult[Param.STATUS].ToString(), out requestResult);
                print("URL_USESTORE_BEFORE status : " + requestResult);
                switch (requestResult)
                {
                    case -1:
                        break;
                    case 0: // 요청이 성공적일때
                        {
                            // The code is passed as received, apart from trimming. After the store
                            // payment, HandleBuySuccessCallback extracts a secret code from the
                            // receipt's developer payload and sends it to requestItemBuy.
                            string secretCode = jsonResult[Param.SECRET_CODE].ToString().Trim();
                            iAPManager.InitiatePurchase(shopInfo.productId, secretCode);
                        }
                        break;
                    default:
                        break;
                }
            }
        };
        sr.POST(NetworkData.URL_USESTORE_BEFORE, paramDic);
    }

    /// <summary>
    /// Final purchase request. It is used directly for in-game currencies, and with isInApp true
    /// after a store payment. The response handler grants rewards, syncs balances and updates the
    /// shop list. It ends by stopping the progress indicator and, when a product was given,
    /// completing that product with the store.
    /// </summary>
    public void requestItemBuy(bool isInApp = false, string secretCode = "", string orderId = "", string purchaseToken = "", Product product = null)
    {
        Dictionary<string, string> paramDic = new Dictionary<string, string>();
        paramDic.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        Debug.Log("requestItemBuy STORE_SEQ:" + shopInfo.shopItemSeq + string.Empty);
        paramDic.Add(Param.STORE_SEQ, shopInfo.shopItemSeq + string.Empty);
        // Payment fields are added only for in-app calls, so the empty-string defaults are never
        // sent.
        if (isInApp)
        {
            print("requestItemBuy isPay : " + orderId);
            paramDic.Add(Param.SECRET_CODE, secretCode);
            paramDic.Add(Param.PAY_TOKEN, purchaseToken);
            paramDic.Add(Param.ORDER_NUMBER, orderId);
        }

        ServerRequest sr = new ServerRequest(this, this.transform.parent);
        // Status 0 grants the purchase and 310 leads to the inventory-full dialog. Statuses other
        // than these and 301 skip straight to the steps after the switch.
        sr.OnDone = (WWW www, int resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                JsonData jsonResult = JsonMapper.ToObject(www.text.Trim());
                int requestResult = -1;
                int.TryParse(jsonResult[Param.STATUS].ToString(), out requestResult);
                print("URL_USE_STORE status : " + requestResult);
                switch (requestResult)
                {
                    case -1:
                        break;
                    case 0: // 요청이 성공적일때
                        {
                            // Stays true unless the rewards are handed to gachaOpenPopup, and it
                            // decides whether the plain success dialog appears at the end.
                            bool popupShow = true;
                            Debug.Log("URL_USE_STORE OK");
                            // Reward keys are checked in order and only the first one present is
                            // handled: a single item, a single fish, an item list, then a fish
                            // list.
                            if (jsonResult.Keys.Contains(Param.ITEM_INFO))
                            {
                                MonoBehaviour.print("1");
                                JsonData itemInfo = jsonResult[Param.ITEM_INFO];
                                ItemInfo itemInfomation = new ItemInfo(itemInfo);
                                // The parsed item is replaced by the database entry for its
                                // itemSeq, so static item data comes from the local database
                                // rather than from the response.
                                itemInfomation.item = ItemDatabase.Instance.GetAllItemDictionary()[itemInfomation.item.itemSeq];
                                UserInfo.Instance().addItem(itemInfomation, this.transform.parent);
                                // Only ITEM category purchases get the single reveal. Other
                                // categories keep popupShow true and get the success dialog.
                                if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
                                {
                                    MonoBehaviour.print("2");
                                    gachaOpenPopup.setData(itemInfomation, shopInfo, shopController);
                                    popupShow = false;
                                    // Entries whose invenSeq is 0 are not passed to the experience
                                    // popup.
                                    if (itemInfomation.invenSeq != 0)
                                    {
                                        ExpPopup.Instance.AddItem(itemInfomation);
                                    }
                                }
                            }
                            else if (jsonResult.Keys.Contains(Param.FISH))
                            {
                                JsonData fishJsonData = jsonResult[Param.FISH];
                                FishInfo fish = new FishInfo(fishJsonData);
                                // A single bought fish has its experience reset to 0 before it
                                // goes into UserInfo.
                                fish.exp = 0;
                                UserInfo.Instance().addFish(fish, this.transform.parent);
                                ItemInfo itemInfomation = new ItemInfo();
                                itemInfomation.setBattleFishItem(fishJsonData);
                                if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
                                {
                                    gachaOpenPopup.setData(itemInfomation, shopInfo, shopController);
                                    popupShow = false;
                                }
                            }
                            else if (jsonResult.Keys.Contains(Param.ITEM_LIST))
                            {
                                JsonData itemInfo = jsonResult[Param.ITEM_LIST];

                                // One item gets the single reveal. Several items are shown as a
                                // list with one of them picked at random as the featured item.
                                if (itemInfo.Count == 1)
                                {
                                    ItemInfo itemInfomation = new ItemInfo(itemInfo[0]);
                                    itemInfomation.item = ItemDatabase.Instance.GetAllItemDictionary()[itemInfomation.item.itemSeq];
                                    UserInfo.Instance().addItem(itemInfomation, this.transform.parent);
                                    if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
                                    {
                                        gachaOpenPopup.setData(itemInfomation, shopInfo, shopController);
                                        popupShow = false;
                                        // Rods and masters carry experience. A new inventory entry
                                        // starts at 0. An existing one copies its current
                                        // experience from the user's inventory by invenSeq, read
                                        // after addItem has run.
                                        if (itemInfomation.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || itemInfomation.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
                                        {
                                            if (itemInfomation.isNewInvenItem)
                                            {
                                                itemInfomation.exp = 0;
                                            }
                                            else
                                            {
                                                itemInfomation.exp = UserInfo.Instance().getItems()[itemInfomation.invenSeq].exp;
                                            }

                                            if (itemInfomation.invenSeq != 0)
                                            {
                                                ExpPopup.Instance.AddItem(itemInfomation);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    List<ItemInfo> itemList = new List<ItemInfo>();
                                    ItemInfo selectItem = null;
                                    // Random.Range with int arguments excludes the upper bound, so
                                    // for 4 items selectIndex is 0 to 3. The item at that index
                                    // becomes selectItem. The rest go into itemList only for ITEM
                                    // category purchases, so other categories pass an empty list.
                                    int selectIndex = Random.Range(0, itemInfo.Count);
                                    for (int i = 0; i < itemInfo.Count; i++)
                                    {
                                        int seq = int.Parse(itemInfo[i][Param.ITEM_TYPE].ToString());
                                        ItemInfo itemInfomation = new ItemInfo(itemInfo[i]);
                                        itemInfomation.item = ItemDatabase.Instance.GetAllItemDictionary()[itemInfomation.item.itemSeq];
                                        // Every item in the list is added to the inventory,
                                        // including the one picked as selectItem.
                                        UserInfo.Instance().addItem(itemInfomation, this.transform.parent);
                                        if (selectIndex != i)
                                        {
                                            if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
                                            {
                                                itemList.Add(itemInfomation);
                                            }
                                        }
                                        else
                                        {
                                            selectItem = itemInfomation;
                                        }
                                        if (itemInfomation.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || itemInfomation.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
                                        {
                                            if (itemInfomation.isNewInvenItem)
                                            {
                                                itemInfomation.exp = 0;
                                            }
                                            else
                                            {
                                                itemInfomation.exp = UserInfo.Instance().getItems()[itemInfomation.invenSeq].exp;
                                            }

                                            if (itemInfomation.invenSeq != 0)
                                            {
                                                ExpPopup.Instance.AddItem(itemInfomation);
                                            }
                                        }
                                    }

                                    // The list reveal is used whatever the category, so popupShow
                                    // is always cleared on this branch.
                                    gachaOpenPopup.setData(itemList, selectItem, shopInfo, shopController);
                                    popupShow = false;
                                }
                            }
                            else if (jsonResult.Keys.Contains(Param.FISH_LIST))
                            {
                                JsonData fishInfo = jsonResult[Param.FISH_LIST];

                                // Fish follow the same single-or-list split as items.
                                if (fishInfo.Count == 1)
                                {
                                    FishInfo fish = new FishInfo(fishInfo[0]);
                                    UserInfo.Instance().addFish(fish, this.transform.parent);
                                    ItemInfo itemInfomation = new ItemInfo();
                                    itemInfomation.setBattleFishItem(fishInfo[0]);
                                    if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
                                    {
                                        gachaOpenPopup.setData(itemInfomation, shopInfo, shopController);
                                        popupShow = false;
                                    }
                                    // Unlike the single FISH key, experience here is set after
                                    // addFish. A new fish starts at 0, and an existing one copies
                                    // the experience of the user's battle fish stored under
                                    // myFishSeq.
                                    if (fish.isNewInvenItem)
                                    {
                                        fish.exp = 0;
                                    }
                                    else
                                    {
                                        fish.exp = UserInfo.Instance().getBattleFishs()[fish.myFishSeq].exp;
                                    }

                                    if (fish.myFishSeq != 0)
                                    {
                                        ExpPopup.Instance.AddFish(fish);
                                    }
                                }
                                else
                                {
                                    List<ItemInfo> itemList = new List<ItemInfo>();
                                    // selectItem starts as an empty ItemInfo and is filled from an
                                    // entry whose BONUS_YN is 1. Entries without the key, or with
                                    // another value, go to itemList. If no entry is flagged, the
                                    // empty ItemInfo is passed as the selection.
                                    ItemInfo selectItem = new ItemInfo();
                                    for (int i = 0; i < fishInfo.Count; i++)
                                    {
                                        FishInfo fish = new FishInfo(fishInfo[i]);
                                        UserInfo.Instance().addFish(fish, this.transform.parent);
                                        // The && short-circuits, so BONUS_YN is only parsed on
                                        // entries that contain the key.
                                        if (fishInfo[i].Keys.Contains(Param.BONUS_YN) && int.Parse(fishInfo[i][Param.BONUS_YN].ToString()) == 1)
                                        {
                                            selectItem.setBattleFishItem(fishInfo[i]);
                                        }
                                        else
                                        {
                                            ItemInfo itemInfomation = new ItemInfo();
                                            itemInfomation.setBattleFishItem(fishInfo[i]);
                                            itemList.Add(itemInfomation);
                                        }
                                        if (fish.isNewInvenItem)
                                        {
                                            fish.exp = 0;
                                        }
                                        else
                                        {
                                            fish.exp = UserInfo.Instance().getBattleFishs()[fish.myFishSeq].exp;
                                        }

                                        if (fish.myFishSeq != 0)
                                        {
                                            ExpPopup.Instance.AddFish(fish);
                                        }
                                    }
                                    gachaOpenPopup.setData(itemList, selectItem, shopInfo, shopController);
                                    popupShow = false;
                                }
                            }

                            // Balances are overwritten with the server's values rather than
                            // adjusted locally, and each currency key is optional.
                            if (jsonResult.Keys.Contains(Param.AFTER_MONEY_INFO))
                            {
                                JsonData afterInfo = jsonResult[Param.AFTER_MONEY_INFO];
                                if (afterInfo.Keys.Contains(Param.COIN))
                                {
                                    int value = int.Parse(afterInfo[Param.COIN].ToString());
                                    UserInfo.Instance().coin = value;
                                }
                                if (afterInfo.Keys.Contains(Param.CASH))
                                {
                                    int value = int.Parse(afterInfo[Param.CASH].ToString());
                                    // Mileage grows by the drop in cash. With 500 before and 300
                                    // after, 200 is added. A rise in cash makes the difference
                                    // negative and lowers mileage by that amount.
                                    int mileage = UserInfo.Instance().cash - value;
                                    print("mileage - " + mileage);
                                    UserInfo.Instance().cash = value;
                                    UserInfo.Instance().mileage += mileage;
                                    shopController.SetMileageUI();
                                }
                                if (afterInfo.Keys.Contains(Param.EMERALD))
                                {
                                    int value = int.Parse(afterInfo[Param.EMERALD].ToString());
                                    UserInfo.Instance().emerald = value;
                                }
                                if (afterInfo.Keys.Contains(Param.HOOK))
                                {
                                    int value = int.Parse(afterInfo[Param.HOOK].ToString());
                                    UserInfo.Instance().hook = value;
                                    // A hook count at or above maxHook sets hookEndDate to the
                                    // current UTC time.
                                    if (value >= UserInfo.Instance().maxHook)
                                    {
                                        UserInfo.Instance().hookEndDate = System.DateTime.UtcNow;
                                    }
                                }
                                if (afterInfo.Keys.Contains(Param.HOOK_DATE))
                                {
                                    // hook_date is read as milliseconds and added to the device's
                                    // current UTC time. For example, 90000 gives an end 90 seconds
                                    // ahead. Because this runs after the HOOK step, a positive
                                    // value replaces the time set there, while zero leaves
                                    // hookEndDate unchanged.
                                    UserInfo.Instance().hook_date = ulong.Parse(afterInfo[Param.HOOK_DATE].ToString());
                                    if (UserInfo.Instance().hook_date > 0)
                                    {
                                        System.DateTime serverTime = System.DateTime.UtcNow;
                                        UserInfo.Instance().hookEndDate = serverTime.AddMilliseconds(UserInfo.Instance().hook_date);
                                    }
                                }

                                // The top bar is refreshed once, after all the balance fields
                                // present have been applied.
                                TopHUDController.Instance.UpdateTopbarInfo();
                            }
                            // Line experience takes precedence, and lure experience is applied
                            // only when no LINE_EXP key is present. The gain is added to the
                            // equipped item and also passed to the experience popup.
                            if (jsonResult.Keys.Contains(Param.LINE_EXP))
                            {
                                int exp = int.Parse(jsonResult[Param.LINE_EXP].ToString());
                                UserInfo.Instance().equipLine.exp += exp;
                                ExpPopup.Instance.AddItem(UserInfo.Instance().equipLine);
                                ExpPopup.Instance.AddExp(exp);
                            }
                            else if (jsonResult.Keys.Contains(Param.LURE_EXP))
                            {
                                int exp = int.Parse(jsonResult[Param.LURE_EXP].ToString());
                                UserInfo.Instance().equipLure.exp += exp;
                                ExpPopup.Instance.AddItem(UserInfo.Instance().equipLure);
                                ExpPopup.Instance.AddExp(exp);
                            }

                            // The popup hides before any follow-up UI opens. The shopInfo field
                            // stays set, so the remaining steps can still read it.
                            this.gameObject.SetActive(false);

                            if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
                            {
                                // Costume purchases refresh their own entry in the shop list.
                                if (shopInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode() )
                                {
                                    shopController.UpdateListInItemInfo(this.shopInfo);
                                }
                            }


                            if (shopInfo.category == ShopInfo.SHOP_CATEGORY.CASH.GetHashCode())
                            {
                                // The list entry is refreshed after isDubbleEvent has been cleared
                                // on this shop entry.
                                this.shopInfo.isDubbleEvent = false;
                                shopController.UpdateListInItemInfoBonus(this.shopInfo);
                            }
                            // The purchase sound depends on category. Categories other than CASH,
                            // COIN and HOOK play no sound here.
                            if (shopInfo.category == ShopInfo.SHOP_CATEGORY.CASH.GetHashCode())
                            {
                                SoundManager.ins.PlaySoundShop("FX_UI_Coral");
                            }
                            else if (shopInfo.category == ShopInfo.SHOP_CATEGORY.COIN.GetHashCode())
                            {
                                SoundManager.ins.PlaySoundShop("FX_UI_Coin");
                            }
                            else if (shopInfo.category == ShopInfo.SHOP_CATEGORY.HOOK.GetHashCode())
                            {
                                SoundManager.ins.PlaySoundShop("FX_UI_Hook");
                            }
                            // 아이템, 낚싯대 뽑기 표시부분은 이쪽을 타지 않음
                            if (popupShow)
                            {
                                // The success text uses the plain item name, not the colored one
                                // from setData, and the dialog closes when touched.
                                string text = string.Format(Localization.Instance.Get("popup_buy_success"), shopInfo.itemName);
                                PopupTypeC popupSuccess = PopupTypeC.Create(this.transform.parent);
                                PopupTypeC.OnDialogSelect OnClose = (PopupTypeC.RESULT_TYPE resultType) =>
                                {
                                    if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
                                    {
                                        popupSuccess.close();
                                    }
                                };
                                popupSuccess.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, text, OnClose, string.Empty, false, string.Empty);
                            }

                            if (shopController != null)
                            {
                                // Limited entries are marked as not buyable and removed from the
                                // list once bought.
                                if (shopInfo.isLimited)
                                {
                                    shopInfo.isBuyPossible = false;
                                    shopController.removeListInItemInfo(this.shopInfo);
                                }

                                // A package purchase sets UserInfo's package state to day 1 for
                                // this shop sequence and refreshes the lobby's package UI. This
                                // only happens when the shop has a lobby controller.
                                if (shopInfo.category == ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode())
                                {
                                    if(shopController.lobbyController != null)
                                    {
                                        UserInfo.Instance().IsPackage = true;
                                        UserInfo.Instance().PackageDay = 1;
                                        UserInfo.Instance().PackageSeq = shopInfo.shopItemSeq;
                                        UserInfo.Instance().flashNoticeList[4].SetPackageImageUrl();
                                        shopController.lobbyController.flashNoticeController.OnClick_Close();
                                        shopController.lobbyController.OnClick_FoxyPackage();
                                        shopController.lobbyController.CheckPost();
                                        shopController.lobbyController.checkFoxyPackageUI();
                                    }
                                }
                            }
                        }
                        break;
                    case 301: // 돈 부족으로 실패
                        {
                            // Hides this popup and offers to open the shop tab for the missing
                            // currency. Coin opens COIN, while cash and emerald both open CASH.
                            // For any other price type the text stays empty and OK just closes the
                            // dialog.
                            this.gameObject.SetActive(false);
                            string text = string.Empty;
                            if (shopInfo.priceType == ShopInfo.PRICE_TYPE_COIN)
                            {
                                text = ShopText.Instance.GetEnoughCoin();
                            }
                            else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_CASH)
                            {
                                text = ShopText.Instance.GetEnoughRuby();
                            }
                            else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_EMERALD)
                            {
                                text = ShopText.Instance.GetEnoughEmerald();
                            }
                            // This dialog is attached to the shop controller's transform instead
                            // of this popup's parent.
                            PopupTypeC popup = PopupTypeC.Create(this.shopController.transform);
                            PopupTypeC.OnDialogSelect OnDialogSelect = (PopupTypeC.RESULT_TYPE resultType) =>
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
                            popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, text, OnDialogSelect, string.Empty, false, string.Empty);
                        }
                        break;
                    case 310:
                        // Opens the inventory-full dialog for the inventory type this entry fills,
                        // then hides the popup.
                        shopController.openDialogInventoryMax(shopInfo.getInventoryType().GetHashCode());
                        this.gameObject.SetActive(false);
                        break;
                    default:
                        break;
                }
            }
            // Runs for every response, whether OK or not, after the status switch.
            Statics.StopProgress();

            // Only the in-app path passes a product, and it is completed with the store whatever
            // status the server returned.
            if(product != null)
            {
                iAPManager.CompletePurchasse(product);
            }
        };
        sr.POST(NetworkData.URL_USESTORE, paramDic);
    }

    /// <summary>
    /// Called by IAPManager after a store payment succeeds. It shows a progress indicator, which
    /// requestItemBuy's response stops, then sends the order id, purchase token and secret code to
    /// the server.
    /// </summary>
    private void HandleBuySuccessCallback(Product product)
    {
        Debug.Log("HandleBuySuccessCallback!!");
        Statics.ShowProgress(transform.parent);

        GooglePurchaseData request = new GooglePurchaseData(product.receipt);

        // The receipt's developer payload is itself JSON. Its DEVELOPERPAYLOAD field holds Base64
        // text that is decoded as UTF-8 to get the secret code. Malformed Base64 makes
        // FromBase64String throw a FormatException before any server request is made.
        JsonData jsonResult = JsonMapper.ToObject(request.json.developerPayload.Trim());
        string secretCode = jsonResult[Param.DEVELOPERPAYLOAD].ToString().Trim();
        byte[] secretCodeBase = System.Convert.FromBase64String(secretCode);
        string secretCodeEncoding = System.Text.Encoding.UTF8.GetString(secretCodeBase);

        requestItemBuy(true, secretCodeEncoding, request.json.orderId, request.json.purchaseToken, product);
    }

    /// <summary>
    /// Continues after a guest tries to link a platform account. Success proceeds to
    /// requestItemBuyBefore. Failure only logs, and the popup stays open.
    /// </summary>
    public void OnPlatformLoginDelegate(bool isSeccess)
    {
        if (isSeccess)
        {
            this.requestItemBuyBefore();
        }
        else
        {
            print("google login fail");
        }
    }
}
