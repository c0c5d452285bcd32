/*
 * Fills a shop list cell with two name labels, a price, rarity stars, background and frame
 * variants, an owned-costume state and, for cash entries, an animated coral graphic. SetShopInfo
 * stores the entry and controller, lays out the visuals and attaches button listeners. These
 * listeners route clicks either to the purchase delegate or to the info path. OnEnable replays the
 * coral animation chosen in SetShopInfo. Owners register callbacks through the three
 * Set...Delegate methods before clicks arrive.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShopSlotOld : MonoBehaviour 
{

    public delegate void OnClickItemDelegate(ShopInfo shopInfo);
    [HideInInspector] public OnClickItemDelegate onClickDelegate;

    public delegate void OnClickInfoItemDelegate(ShopInfo shopInfo);
    [HideInInspector] public OnClickInfoItemDelegate onClicInfokDelegate;

    public delegate void OnClickItemDetailsDelegate(ShopInfo shopInfo);
    [HideInInspector] public OnClickItemDetailsDelegate onClickItemDetailsDelegate;

    public GameObject highItemBg;
    public GameObject normalItemBg;
    public GameObject highItemFrame;
    public GameObject normalItemFrame;


    public Text highItemName;
    public Text itemName;
    public Image itemIcon;
    public GameObject groupStars;
    public Image[] minStar;
    public Image[] maxStar;
    
    public Image priceIcon;
    public Text price;
    public Button priceButton;
    public Button itemButton;
    public Button normalItemButton;


    public GameObject gameObjectPrice;
    public GameObject gameObjectHoldItem;
    public GameObject buttonDetails;
    public GameObject groupBonus;
    public GameObject itemBg;
    public Animator coralAnim;
    public GameObject[] coralObjects;
    /// <summary>
    /// Animation state name chosen in SetShopInfo for cash entries and replayed by OnEnable.
    /// </summary>
    string animName;

    [HideInInspector] public ShopInfo shopInfo;
    ShopController shopController = null;
    /// <summary>
    /// Before SetShopInfo has run, shopInfo is null and the thrown exception is swallowed, as is
    /// any animator failure. After that, a cash entry replays its coral animation each time the
    /// cell becomes active.
    /// </summary>
    private void OnEnable()
    {
        try
        {
            if (shopInfo.category == ShopInfo.SHOP_CATEGORY.CASH.GetHashCode())
            {
                coralAnim.Play(animName);
            }
        }
        catch(System.Exception)
        {

        }
    }
    public void SetShopInfo(ShopInfo shopInfo, ShopResource shopResource, ShopController shopController)
    {
        this.shopInfo = shopInfo;
        this.shopController = shopController;

        Sprite priceSprite = null;
        Sprite itemSprite = null;

        // ETC entries show the raw price with thousands separators and no in-app template.
        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ETC)
        {
            itemName.text = shopInfo.itemName;
            highItemName.text = shopInfo.itemName;
            price.text = shopInfo.price.ToString("n0");
        }
        else if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
        {
            itemName.text = shopInfo.item.getPrintName();
            highItemName.text = shopInfo.item.getPrintName();
            // The first non-zero of coin, cash and emerald cost is shown. If all three are 0, the
            // price text keeps its previous content.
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
        }
        priceSprite = shopInfo.getPriceIconSprite(shopResource);
        // A null sprite leaves the previous image in place instead of hiding the icon.
        if (priceSprite)
        {
            priceIcon.sprite = priceSprite;
        }

        itemSprite = shopInfo.spriteItemIcon;
        if (itemSprite)
        {
            itemIcon.sprite = itemSprite;
        }
        // A minimum rarity of 0 hides the whole star group, although the loops below still set
        // each star.
        if(shopInfo.minRarity == 0)
        {
            groupStars.SetActive(false);
        }
        else
        {
            groupStars.SetActive(true);
        }
        // The first minRarity stars out of MAX_MINSTAR are enabled; with five slots, minRarity 3
        // lights stars 0 to 2. minStar must hold at least MAX_MINSTAR images, or indexing throws.
        for(int i =0; i < ShopInfo.MAX_MINSTAR; i++)
        {
            if(i < shopInfo.minRarity)
            {
                minStar[i].enabled = true;
            }
            else
            {
                minStar[i].enabled = false;
            }
        }
        // maxStar follows the same rule, using maxRarity and MAX_MAXSTAR.
        for (int i = 0; i < ShopInfo.MAX_MAXSTAR; i++)
        {
            if (i < shopInfo.maxRarity)
            {
                maxStar[i].enabled = true;
            }
            else
            {
                maxStar[i].enabled = false;
            }
        }

        // An owned costume shows the held state and gets no price listener, so its price button
        // cannot start a purchase from here.
        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM && shopInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode() && UserInfo.Instance().isGetItem(shopInfo.item))
        {
            gameObjectHoldItem.SetActive(true);
            gameObjectPrice.SetActive(false);
        }
        else
        {
            gameObjectPrice.SetActive(true);
            gameObjectHoldItem.SetActive(false);
            // AddListener keeps earlier listeners, so each SetShopInfo call on the same cell adds
            // one more. The lambda captures the parameter passed in.
            priceButton.onClick.AddListener(()=> { OnClickItemClick(shopInfo); });
        }
        
        // Item-category entries with a non-zero store value use the highlighted background and
        // show the bonus group.
        if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode() && shopInfo.storeValue != 0)
        {
            groupBonus.SetActive(true);
            highItemBg.SetActive(true);
            normalItemBg.SetActive(false);
        }
        else
        {
            groupBonus.SetActive(false);
            highItemBg.SetActive(false);
            normalItemBg.SetActive(true);
        }

        if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
        {
            itemBg.SetActive(false);
            highItemFrame.SetActive(true);
            normalItemFrame.SetActive(true);
        }
        else
        {
            itemBg.SetActive(true);
            highItemFrame.SetActive(false);
            normalItemFrame.SetActive(false);
        }


        // The details button is hidden in every branch. Costume items send both item buttons to
        // the info path; everything else sends them to the purchase delegate.
        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
        {
            if (shopInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode())
            {
                buttonDetails.SetActive(false);
                itemButton.onClick.AddListener(() => { OnClickInfoItemClick(shopInfo); });
                normalItemButton.onClick.AddListener(() => { OnClickInfoItemClick(shopInfo); });
            }
            else 
            {
                buttonDetails.SetActive(false);
                itemButton.onClick.AddListener(() => { OnClickItemClick(shopInfo); });
                normalItemButton.onClick.AddListener(() => { OnClickItemClick(shopInfo); });
            }
        }
        else
        {
            buttonDetails.SetActive(false);
            itemButton.onClick.AddListener(() => { OnClickItemClick(shopInfo); });
            normalItemButton.onClick.AddListener(() => { OnClickItemClick(shopInfo); });
        }

        // Cash entries hide the item icon and show one coral object instead, chosen by item
        // sequences 23 to 27 as indexes 0 to 4. For example, 25 gives index 2 and animation
        // "Coral_003". Any other sequence keeps index 0. coralObjects needs at least five entries
        // for the listed sequences.
        if (shopInfo.category == ShopInfo.SHOP_CATEGORY.CASH.GetHashCode())
        {
                int i = 0;
                switch (shopInfo.shopItemSeq)
                {
                        case 23:
                                i = 0;
                                break;
                        case 24:
                                i = 1;
                                break;
                        case 25:
                                i = 2;
                                break;
                        case 26:
                                i = 3;
                                break;
                        case 27:
                                i = 4;
                                break;
                }
                itemIcon.gameObject.SetActive(false);
                animName = string.Format("Coral_{0:000}", ((i) + 1));
                coralObjects[i].SetActive(true);
                coralObjects[i].transform.parent.gameObject.SetActive(true);
        }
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
    /// Forwards its argument to the purchase delegate when one is set.
    /// </summary>
    public void OnClickItemClick(ShopInfo shopInfo)
    {
        if(onClickDelegate != null)
        {
            onClickDelegate(shopInfo);
        }
    }

    /// <summary>
    /// Costume items refresh their mesh names from the item database when the sequence is found
    /// there. The mesh name for the selected character's gender is then passed to MakeCharacter,
    /// with 1 as the second argument. All other entries go to the info delegate.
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
                if (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
                {
                    charName = shopInfo.item.manMeshName;
                }
                else
                {
                    charName = shopInfo.item.womanMeshName;
                }
                MakeCharacter(charName, 1);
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

    void MakeCharacter(string charName, int rodSeq)
    {
    }

    /// <summary>
    /// Routes the stored shopInfo to the info delegate, not to the details delegate.
    /// </summary>
    public void OnClickItemDetailsClick()
    {
        if (this.onClicInfokDelegate != null)
        {
            onClicInfokDelegate(shopInfo);
        }
    }
    public void OnClick_details()
    {
    }
}       
