/*
 * Fills one shop list cell from a ShopInfo, choosing by shop type and category what to show: name
 * and price text, price and item icons, badges, package panels, the category marker and the cash
 * bonus label. Clicks go back out through three delegates that the owner registers with the
 * Set...Delegate methods. The ShopController passed to SetShopInfo is kept for opening the costume
 * preview. SetShopInfo must run first, since the click handlers read the stored shopInfo or
 * shopController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSlot : MonoBehaviour
{
    public delegate void OnClickItemDelegate(ShopInfo shopInfo);
    [HideInInspector] public OnClickItemDelegate onClickDelegate;

    public delegate void OnClickInfoItemDelegate(ShopInfo shopInfo);
    [HideInInspector] public OnClickInfoItemDelegate onClicInfokDelegate;

    public delegate void OnClickItemDetailsDelegate(ShopInfo shopInfo);
    [HideInInspector] public OnClickItemDetailsDelegate onClickItemDetailsDelegate;

    public Text itemName;
    public Image itemIcon;
    public Image priceIcon;
    public Text price;
    public Image plusBonusIcon;
    public Image eventIcon;
    public Image primiumIcon;
    public Image bonusIcon;
    public Button buttonDetail;
    public GameObject markIsHave;
    public Text textBonusEmerald;
    public GameObject objectLimited;

    public GameObject go_itemCategory;
    public Image img_itemCategory;
    public Text textBonus;
    public GameObject[] coralObjects;

    public GameObject go_package1Info;
    public GameObject go_package2Info;

    [HideInInspector] public ShopInfo shopInfo;
    ShopController shopController = null;

    /// <summary>
    /// Name and price texts are written only for the ETC and ITEM shop types. For any other shop
    /// type they keep whatever a reused slot showed before.
    /// </summary>
    public void SetShopInfo(ShopInfo shopInfo, ShopResource shopResource, ShopController shopController)
    {
        this.shopInfo = shopInfo;
        this.shopController = shopController;

        Sprite priceSprite = null;
        Sprite itemSprite = null;

        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ETC)
        {
            itemName.text = shopInfo.itemName;
            if (shopInfo.priceType == ShopInfo.PRICE_TYPE_INAPP)
            {
                // The localized template receives the price with thousands separators; under a
                // comma-grouping culture, 12000 becomes "12,000".
                price.text = string.Format(CommonLocalizationText.Instance.GetTextFromId("shop_inapp_price"), shopInfo.price.ToString("n0"));
            }
            else
            {
                price.text = shopInfo.price.ToString("n0");
            }
        }
        else if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
        {
            itemName.text = shopInfo.itemName;
            // The first non-zero cost wins, checked in the order coin, cash, emerald. The generic
            // price is shown only when all three are 0.
            if (shopInfo.item.buyCoinCost != 0)
            {
                price.text = shopInfo.item.buyCoinCost.ToString("n0");
            }
            else if (shopInfo.item.buyCashCost != 0)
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
        }

        priceSprite = shopInfo.getPriceIconSprite(shopResource);
        // Unity's object truth test is false for a null or destroyed sprite, so in that case the
        // icon is hidden.
        if (priceSprite)
        {
            priceIcon.sprite = priceSprite;
            priceIcon.gameObject.SetActive(true);
        }
        else
        {
            priceIcon.gameObject.SetActive(false);
        }

        // Packages show the limited marker and hide the price icon, overriding what the lines
        // above set. On this path the badge flags and the owned mark are left untouched.
        if (shopInfo.category == ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode())
        {
            objectLimited.SetActive(true);
            priceIcon.gameObject.SetActive(false);
            // Item sequence 29 selects the first package panel; every other package gets the
            // second.
            if (shopInfo.shopItemSeq == 29)
            {
                go_package1Info.SetActive(true);
                go_package2Info.SetActive(false);
            }
            else
            {
                go_package1Info.SetActive(false);
                go_package2Info.SetActive(true);
            }
        }
        else
        {
            if (shopInfo.isPlusBonus)
            {
                plusBonusIcon.gameObject.SetActive(true);
            }
            else
            {
                plusBonusIcon.gameObject.SetActive(false);
            }
            if (shopInfo.isBonus)
            {
                bonusIcon.gameObject.SetActive(true);
            }
            else
            {
                bonusIcon.gameObject.SetActive(false);
            }
            if (shopInfo.isPrimium)
            {
                primiumIcon.gameObject.SetActive(true);
            }
            else
            {
                primiumIcon.gameObject.SetActive(false);
            }
            if (shopInfo.isEvent)
            {
                eventIcon.gameObject.SetActive(true);
            }
            else
            {
                eventIcon.gameObject.SetActive(false);
            }
            if (shopInfo.getEmerald > 0)
            {
                textBonusEmerald.text = "+ " + shopInfo.getEmerald.ToString();
                textBonusEmerald.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                textBonusEmerald.transform.parent.gameObject.SetActive(false);
            }

            // Must run after shopInfo has been stored, because checkIsHaveCostume reads that
            // field.
            checkIsHaveCostume();
        }

        itemSprite = shopInfo.spriteItemIcon;
        if (itemSprite)
        {
            itemIcon.sprite = itemSprite;

            // A positive configured width means the configured size is used. Otherwise the cell
            // takes the sprite's own pixel size, read through overrideSprite, which returns the
            // sprite just assigned when no override is set. The Vector3's z is dropped when it
            // converts to sizeDelta.
            if (shopInfo.iconSize.x > 0)
            {
                itemIcon.rectTransform.sizeDelta = new Vector3(shopInfo.iconSize.x, shopInfo.iconSize.y, 0);
            }
            else
            {
                itemIcon.rectTransform.sizeDelta = new Vector2(itemIcon.overrideSprite.rect.width, itemIcon.overrideSprite.rect.height);
            }

            // Package icons keep their prefab position; their configured position is only logged.
            if (shopInfo.category == ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode())
            {
                print("shopInfo.iconPosition.x - " + shopInfo.iconPosition.x + ", " + shopInfo.iconPosition.y);
            }
            else
            {
                itemIcon.rectTransform.localPosition = new Vector3(shopInfo.iconPosition.x, shopInfo.iconPosition.y, 0);
            }
        }

        
        // go_itemCategory must be assigned on ITEM-category slots, because only the other branch
        // checks it for null.
        if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
        {
            go_itemCategory.SetActive(true);
            img_itemCategory.sprite = shopInfo.spriteItemCategoryIcon;
        }
        else
        {
            if (go_itemCategory != null)
            {
                go_itemCategory.SetActive(false);
            }
        }
         
        
        if(textBonus != null)
        {
            // The bonus label appears only for cash entries flagged with the double event. It
            // shows the count with thousands separators.
            if (shopInfo.category == ShopInfo.SHOP_CATEGORY.CASH.GetHashCode() && shopInfo.isDubbleEvent == true)
            {
                textBonus.gameObject.transform.parent.gameObject.SetActive(true);
                textBonus.text = string.Format(CommonLocalizationText.Instance.GetTextFromId("shop_cash_bonus"), shopInfo.count.ToString("n0"));
            }
            else
            {
                textBonus.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the owned mark only for item-type costume entries the user already has; every other
    /// case, including non-item shop types, clears it. It is public and reads the current user
    /// data, so it can be called again to refresh the mark.
    /// </summary>
    public void checkIsHaveCostume()
    {
        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
        {
            if (shopInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode() && UserInfo.Instance().isGetItem(shopInfo.item))
            {
                markIsHave.SetActive(true);
                return;
            }
        }
        markIsHave.SetActive(false);
    }

    public void SetOnClickDelegate(OnClickItemDelegate onClickDelegate)
    {
        this.onClickDelegate = onClickDelegate;
    }

    public void SetOnClickInfoDelegate(OnClickInfoItemDelegate onClickInfoDelegate)
    {
        this.onClicInfokDelegate = onClickInfoDelegate;
    }

    public void SetOnClickItemDetailsDelegate(OnClickItemDetailsDelegate onClickItemDetailsDelegate)
    {
        this.onClickItemDetailsDelegate = onClickItemDetailsDelegate;
    }

    /// <summary>
    /// Passes its argument, not the stored shopInfo, to the purchase delegate; nothing happens when
    /// no delegate is set.
    /// </summary>
    public void OnClickItemClick(ShopInfo shopInfo)
    {
        if (onClickDelegate != null)
        {
            onClickDelegate(shopInfo);
        }
    }

    /// <summary>
    /// Non-costume entries go to the info delegate, but costume entries never reach it. For a
    /// costume, the mesh names are first refreshed from the item database when the item sequence is
    /// found there, which changes the shared item object. Then the mesh name for the selected
    /// character's gender is picked.
    /// </summary>
    public void OnClickInfoItemClick(ShopInfo shopInfo)
    {
        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
        {
            if (shopInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode())
            {
                if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(shopInfo.item.itemSeq))
                {
                    Item item = ItemDatabase.Instance.GetAllItemDictionary()[shopInfo.item.itemSeq];
                    shopInfo.item.manMeshName = item.manMeshName;
                    shopInfo.item.womanMeshName = item.womanMeshName;
                }

                string charName = string.Empty;
                if(UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
                {
                    charName = shopInfo.item.manMeshName;
                }
                else
                {
                    charName = shopInfo.item.womanMeshName;
                }
            }
            else
            {
                if (onClicInfokDelegate != null)
                {
                    onClicInfokDelegate(shopInfo);
                }
            }
        }
        else
        {
            if (onClicInfokDelegate != null)
            {
                onClicInfokDelegate(shopInfo);
            }
        }
    }

    /// <summary>
    /// Logs the item name and forwards the stored shopInfo to the details delegate, if one is set.
    /// </summary>
    public void OnClickItemDetailsClick()
    {
        print("OnClickItemDetailsClick : " + shopInfo.itemName);
        if (this.onClickItemDetailsDelegate != null)
        {
            onClickItemDetailsDelegate(shopInfo);
        }
    }
    /// <summary>
    /// Forwards the stored shopInfo, not an argument, to the same purchase delegate that
    /// OnClickItemClick uses.
    /// </summary>
    public void OnClick_buy()
    {
        print("hm...");
        if (this.onClickDelegate != null)
        {
            onClickDelegate(shopInfo);
        }
    }
    /// <summary>
    /// Does nothing until SetShopInfo has supplied a controller.
    /// </summary>
    public void OnClick_CostumeDetail()
    {
        if(shopController)
        {
            
            // The popup's parent is activated before the popup itself, so the popup is active in
            // the hierarchy when SetCostumeViewPopup fills it. The camera switch comes last.
            shopController.costumeViewPopup.transform.parent.gameObject.SetActive(true);
            shopController.costumeViewPopup.gameObject.SetActive(true);
            shopController.costumeViewPopup.SetCostumeViewPopup(shopController, shopInfo);
            shopController.changeCameraCostumeView(true);
        }
    }
    /// <summary>
    /// Hides the whole bonus label container, the same one that SetShopInfo shows for double-event
    /// cash entries.
    /// </summary>
    public void UpdateBonusEventEnd()
    {
        if (textBonus != null)
        {
            textBonus.gameObject.transform.parent.gameObject.SetActive(false);
        }
    }    
}
