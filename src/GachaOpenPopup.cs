/*
 * Runs the shop's gacha reveal popup. setData fills either one card slot, or a list of slots plus
 * a bonus slot, with item or battle-fish data, picks card art by tier, prepares the price line and
 * plays the box-opening animation. After OnEndOpenAnim the matching appear animation plays, and
 * stopAnimationSingle or stopAnimationMulti marks the animation finished and shows the card
 * fronts. Each card the player drags open calls HandleonDragSuccessDelegate, which waits until
 * every card is open before RunOpenAllCard reveals the price and confirm button and shows the
 * experience popup. The repeat-buy button posts through requestItemBuy, whose response updates
 * inventory and balances and calls setData again on this same popup; gachaType, isEndAnimation,
 * isAllCardOpen and isOpen carry the state between these steps.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One instance is reused for every reveal: each setData call resets the flags and overwrites the
/// slot contents rather than creating a new popup.
/// </summary>
public class GachaOpenPopup : MonoBehaviour
{

    /// <summary>
    /// Serializable so each slot's references can be assigned in the Unity inspector; the single
    /// slot, every multi slot and the bonus slot share this layout.
    /// </summary>
    [Serializable]
    public class GachaItem
    {
        /// <summary>
        /// Drag component on the card back; setItemSlot or setData wires it to
        /// HandleonDragSuccessDelegate, and its isDragSuccess flag is what the open-all and
        /// completion checks read.
        /// </summary>
        public GachaDragCard cardBack;
        /// <summary>
        /// The parent of this object is toggled to show or hide the whole slot, while the object
        /// itself is only switched on by stopAnimationSingle or stopAnimationMulti.
        /// </summary>
        public GameObject cardFront;
        public Text itemName;
        public Image imageItemIcon;
        public Image imageCardFront;
        public Image imageCardBack;
        /// <summary>
        /// Both arrays need at least one element, because the parent of element 0 is used as the
        /// container that switches between the star row and the rank row.
        /// </summary>
        public Image[] imageStars;
        public Image[] imageRanks;
        public Image imageItemBG;
        public Text textItemCount;
        public Animator animatorOpen;
        public Animator animatorAura;
    }

    /// <summary>
    /// Set by whichever setData overload ran last; it decides which appear animation plays, how the
    /// open-all button flips cards and when a drag counts as the last one.
    /// </summary>
    private enum GACHA_TYPE
    {
        SINGLE = 0,
        MULTI = 1    
    };

    /// <summary>
    /// Cards whose tier value is at least this enum's integer value get the premium front and back
    /// art instead of the normal art.
    /// </summary>
    public static readonly Item.ITEM_TIER GOLD_CARD_TIER = Item.ITEM_TIER.MAGIC;
    public static readonly Item.ITEM_TIER AURA_CARD_TIER = Item.ITEM_TIER.MAGIC;

    /// <summary>
    /// Slot used when setData receives a single ItemInfo; the multi slots and bonus slot are hidden
    /// while it is shown.
    /// </summary>
    public GachaItem gachaItemSlotSingle;
    /// <summary>
    /// Filled by index from the item list in the multi setData, so the list must not have more
    /// entries than this array has slots.
    /// </summary>
    public GachaItem[] gachaItemSlotList;
    /// <summary>
    /// Bonus slot of a multi reveal; the multi flow only counts as complete once this card has been
    /// dragged too.
    /// </summary>
    public GachaItem gachaItemSlotPlus;

    /// <summary>
    /// These card objects are hidden by InitCard at the start of every setData call.
    /// </summary>
    public GameObject go_soloCard;
    public GameObject[] go_multiCard;

    /// <summary>
    /// Its parent holds the whole price line, which stays hidden until RunOpenAllCard shows it
    /// after all cards are open.
    /// </summary>
    public Text textPrice;
    //========= sale
    public Text textSalePrice;
    /// <summary>
    /// Set from the shop resources according to the price type; left unchanged when the price type
    /// matches none of coin, cash or emerald.
    /// </summary>
    public Image imagePriceIcon;
    public GameObject saleArrow;
    public GameObject saleImage;

    /// <summary>
    /// Both buttons are hidden by setData; buttonAllOpen returns in stopAnimationMulti and
    /// buttonConfirm in RunOpenAllCard.
    /// </summary>
    public GameObject buttonConfirm;
    public GameObject buttonAllOpen;

    /// <summary>
    /// Plays the box-open and card-appear states; it is disabled when an appear animation ends and
    /// re-enabled by setData and the playAnimation methods.
    /// </summary>
    public Animator animator;

    [HideInInspector]
    public ItemInfo itemInfo;

    [HideInInspector]
    private List<ItemInfo> itemInfoList;

    private ShopInfo shopInfo;

    private ShopController shopController;

    /// <summary>
    /// Set only by endAnimation and cleared by setData; Close does nothing until it is true.
    /// </summary>
    [HideInInspector]
    public bool isEndAnimation;
    /// <summary>
    /// Becomes true one second after every card is open; OnClick_Confirm ignores clicks until then.
    /// </summary>
    public bool isAllCardOpen;
    private GACHA_TYPE gachaType;

    public Animator anim_boxOpen;


    public GameObject go_boxOpenTouch;

    public AudioClip singleGachaClip;
    public AudioClip multiGachaClip;
    /// <summary>
    /// Cleared by InitCard and set by OnClickTouch or OnEndOpenAnimSkip, so a touch can skip the
    /// box animation ahead at most once per reveal.
    /// </summary>
    private bool isOpen;

    /// <summary>
    /// Single-card reveal: resets the flags, restarts the box animation from its start, fills the
    /// single slot from either the battle-fish data or the item data, then sets card art, price
    /// text, price icon and a lower drag threshold.
    /// </summary>
    public void setData(ItemInfo itemInfo, ShopInfo shopInfo, ShopController shopController)
    {
        this.itemInfo = itemInfo;
        this.shopInfo = shopInfo;
        this.shopController = shopController;

        // Must be set before any drag callback arrives, since HandleonDragSuccessDelegate branches
        // on it.
        gachaType = GACHA_TYPE.SINGLE;

        isEndAnimation = false;
        isAllCardOpen = false;

        print("gachaPopup setData");
        InitCard();

        gameObject.SetActive(true);
        animator.enabled = true;

        // Layer 0 at normalized time 0, so a reused popup always replays the box opening from the
        // beginning.
        animator.Play("Gacha_Box_Open_Effect 1", 0, 0);

        // Battle fish take name, icon, rank and background from their FishInfo; every other item
        // type uses the ItemInfo and shows stars instead of ranks.
        if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
        {
            FishInfo fishInfo = itemInfo.item.battleFishInfo;

            gachaItemSlotSingle.itemName.text = fishInfo.GetFishName();
            if (fishInfo.iconSprite == null)
            {
                print("fishInfo.iconSprite null");
            }
            gachaItemSlotSingle.imageItemIcon.sprite = fishInfo.GetFishIcon();
            print("11 fishInfo - " + fishInfo.fishSeq + ", " + fishInfo.iconImageName + ", " + fishInfo.iconSpriteName);

            gachaItemSlotSingle.imageStars[0].transform.parent.gameObject.SetActive(false);
            gachaItemSlotSingle.imageRanks[0].transform.parent.gameObject.SetActive(true);
            // Exactly one rank image is shown, the one at index rarity minus one; with rarity 3
            // only imageRanks[2] is active, and rarity 0 or a rarity beyond the array leaves all
            // of them hidden.
            for (int i = 0; i < gachaItemSlotSingle.imageRanks.Length; i++)
            {

                if (fishInfo.rarity - 1 == i)
                {
                    gachaItemSlotSingle.imageRanks[i].gameObject.SetActive(true);
                }
                else
                {
                    gachaItemSlotSingle.imageRanks[i].gameObject.SetActive(false);
                }
            }

            gachaItemSlotSingle.imageItemBG.sprite = ItemBgManager.Instance.GetFishBg(fishInfo.getBattleFishTier());

            // The count label is hidden for fish; for items it is filled below but also left
            // hidden.
            gachaItemSlotSingle.textItemCount.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            gachaItemSlotSingle.itemName.text = itemInfo.getPrintName();
            gachaItemSlotSingle.imageItemIcon.sprite = itemInfo.item.getIconSprite(1);

            gachaItemSlotSingle.imageStars[0].transform.parent.gameObject.SetActive(true);
            gachaItemSlotSingle.imageRanks[0].transform.parent.gameObject.SetActive(false);
            // Shows the first rarity stars: rarity 3 with five star images activates indices 0, 1
            // and 2 and hides 3 and 4.
            for (int i = 0; i < gachaItemSlotSingle.imageStars.Length; i++)
            {
                if (itemInfo.item.rarity > i)
                {
                    gachaItemSlotSingle.imageStars[i].gameObject.SetActive(true);
                }
                else
                {
                    gachaItemSlotSingle.imageStars[i].gameObject.SetActive(false);
                }
            }
            gachaItemSlotSingle.imageItemBG.sprite = ItemBgManager.Instance.GetBg(itemInfo.item.itemTier);

            print("!!!!!1 count : " + itemInfo.currentStackAmount);
            gachaItemSlotSingle.textItemCount.text = "X" + itemInfo.currentStackAmount;
            gachaItemSlotSingle.textItemCount.gameObject.transform.parent.gameObject.SetActive(false);
        }

        // Card art is chosen from the item's tier, and the drag card is bound to this item so a
        // completed drag reports back to HandleonDragSuccessDelegate.
        setCardImage(gachaItemSlotSingle.imageCardFront, gachaItemSlotSingle.imageCardBack, itemInfo);
        gachaItemSlotSingle.cardBack.setGachaDragCard(HandleonDragSuccessDelegate, gachaItemSlotSingle, itemInfo);

        // ETC shop entries use their own price; ITEM entries use the coin cost when it is non-zero
        // and the cash cost otherwise; any other shop type leaves the price at 0.
        int price = 0;
        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ETC)
        {
            price = shopInfo.price;
        }
        else if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
        {
            if (shopInfo.item.buyCoinCost != 0)
            {
                price = shopInfo.item.buyCoinCost;
            }
            else
            {
                price = shopInfo.item.buyCashCost;
            }
        }
        // "n0" adds group separators with no decimals, so 12345 prints as 12,345 under a culture
        // that groups with commas.
        textPrice.text = price.ToString("n0");

        //====== sale
        textSalePrice.gameObject.SetActive(false);
        saleArrow.SetActive(false);
        saleImage.SetActive(false);

        // The price line and both buttons stay hidden until the reveal reaches its end state.
        textPrice.transform.parent.gameObject.SetActive(false);

        buttonConfirm.SetActive(false);
        buttonAllOpen.SetActive(false);

        if (shopInfo.priceType == ShopInfo.PRICE_TYPE_COIN.GetHashCode())
        {
            imagePriceIcon.sprite = shopController.shopResource.SpritePriceCoin;
        }
        else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_CASH.GetHashCode())
        {
            imagePriceIcon.sprite = shopController.shopResource.SpritePriceCash;
        }
        else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_EMERALD.GetHashCode())
        {
            imagePriceIcon.sprite = shopController.shopResource.SpritePriceEmerald;
        }

        // Lowered to 0.1 while the popup is open; Close sets it back to 0.5.
        shopController.SetDragThreshold(0.1f);
    }

    /// <summary>
    /// Multi reveal: fills one slot per entry of itemInfoList plus the bonus slot, then shows the
    /// original price next to a discounted price.
    /// </summary>
    public void setData(List<ItemInfo> itemInfoList, ItemInfo plusItemInfo, ShopInfo shopInfo, ShopController shopController)
    {
        this.itemInfoList = itemInfoList;
        this.shopInfo = shopInfo;
        this.shopController = shopController;

        gachaType = GACHA_TYPE.MULTI;

        isEndAnimation = false;
        isAllCardOpen = false;

        print("gachaPopup setData");
        InitCard();

        gameObject.SetActive(true);
        animator.enabled = true;


        animator.Play("Gacha_Box_Open_Effect 1");

        // Index i addresses both the list and gachaItemSlotList, so slot i always shows entry i.
        for (int i = 0; i < itemInfoList.Count; i++)
        {
            if(itemInfoList[i].item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
            {
                FishInfo fishInfo = itemInfoList[i].item.battleFishInfo;
                // setItemSlot sets name and icon and binds the drag card; the rank or star rows
                // and background are set here afterwards.
                setItemSlot(gachaItemSlotList[i], itemInfoList[i]);
                            
                setCardImage(gachaItemSlotList[i].imageCardFront, gachaItemSlotList[i].imageCardBack, itemInfoList[i]);

                gachaItemSlotList[i].imageStars[0].transform.parent.gameObject.SetActive(false);
                gachaItemSlotList[i].imageRanks[0].transform.parent.gameObject.SetActive(true);
                for (int j = 0; j < gachaItemSlotList[i].imageRanks.Length; j++)
                {

                    if (fishInfo.rarity - 1 == j)
                    {
                        gachaItemSlotList[i].imageRanks[j].gameObject.SetActive(true);
                    }
                    else
                    {
                        gachaItemSlotList[i].imageRanks[j].gameObject.SetActive(false);
                    }
                }

                gachaItemSlotList[i].imageItemBG.sprite = ItemBgManager.Instance.GetBg(fishInfo.getBattleFishTier());
            }
            else
            {
                setItemSlot(gachaItemSlotList[i], itemInfoList[i]);
                setCardImage(gachaItemSlotList[i].imageCardFront, gachaItemSlotList[i].imageCardBack, itemInfoList[i]);

                gachaItemSlotList[i].imageStars[0].transform.parent.gameObject.SetActive(true);
                gachaItemSlotList[i].imageRanks[0].transform.parent.gameObject.SetActive(false);
                for (int j = 0; j < gachaItemSlotList[i].imageStars.Length; j++)
                {

                    if (itemInfoList[i].item.rarity > j)
                    {
                        gachaItemSlotList[i].imageStars[j].gameObject.SetActive(true);
                    }
                    else
                    {
                        gachaItemSlotList[i].imageStars[j].gameObject.SetActive(false);
                    }
                }

                gachaItemSlotList[i].imageItemBG.sprite = ItemBgManager.Instance.GetBg(itemInfoList[i].item.itemTier);
                gachaItemSlotList[i].textItemCount.text = "X" + itemInfoList[i].currentStackAmount;
            }
            // Count labels are hidden on every multi slot after being filled.
            gachaItemSlotList[i].textItemCount.gameObject.transform.parent.gameObject.SetActive(false);

        }
        // plusItemInfo must not be null here. The item-list response path closes the popup instead
        // of calling this when no entry is flagged as bonus.
        if (plusItemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
        {
            // The bonus slot uses the same rank rule (only index rarity minus one) for fish and
            // the same star rule (first rarity stars) for items as the list slots.
            gachaItemSlotPlus.imageStars[0].transform.parent.gameObject.SetActive(false);
            gachaItemSlotPlus.imageRanks[0].transform.parent.gameObject.SetActive(true);
            for (int j = 0; j < gachaItemSlotPlus.imageRanks.Length; j++)
            {

                if (plusItemInfo.item.battleFishInfo.rarity - 1 == j)
                {
                    gachaItemSlotPlus.imageRanks[j].gameObject.SetActive(true);
                }
                else
                {
                    gachaItemSlotPlus.imageRanks[j].gameObject.SetActive(false);
                }
            }
            gachaItemSlotPlus.imageItemBG.sprite = ItemBgManager.Instance.GetBg(plusItemInfo.item.battleFishInfo.getBattleFishTier());

        }else
        {
            gachaItemSlotPlus.imageStars[0].transform.parent.gameObject.SetActive(true);
            gachaItemSlotPlus.imageRanks[0].transform.parent.gameObject.SetActive(false);
            for (int j = 0; j < gachaItemSlotPlus.imageStars.Length; j++)
            {

                if (plusItemInfo.item.rarity > j)
                {
                    gachaItemSlotPlus.imageStars[j].gameObject.SetActive(true);
                }
                else
                {
                    gachaItemSlotPlus.imageStars[j].gameObject.SetActive(false);
                }
            }
            gachaItemSlotPlus.imageItemBG.sprite = ItemBgManager.Instance.GetBg(plusItemInfo.item.itemTier);
            gachaItemSlotPlus.textItemCount.text = "X" + plusItemInfo.currentStackAmount;
        }
        gachaItemSlotPlus.textItemCount.gameObject.transform.parent.gameObject.SetActive(false);
        
        // Name, icon and drag binding for the bonus slot are set after its rows, through the same
        // helper as the list slots.
        setItemSlot(gachaItemSlotPlus, plusItemInfo);
        setCardImage(gachaItemSlotPlus.imageCardFront, gachaItemSlotPlus.imageCardBack, plusItemInfo);

        int price = 0;
        if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ETC)
        {
            price = shopInfo.price;
        }
        else if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
        {
            if (shopInfo.item.buyCoinCost != 0)
            {
                price = shopInfo.item.buyCoinCost;
            }
            else
            {
                price = shopInfo.item.buyCashCost;
            }
        }

        int sale = 20; // 하드코딩 20%
        // The original price is formatted first; then, for example, 1000 becomes (int)(1000 * 0.8)
        // = 800, and the sale text is written without group separators.
        textPrice.text = price.ToString("n0");
        price = (int)(price * (1f - sale / 100f));
        textSalePrice.text = "" + price.ToString();


        // Unlike the single overload, the sale price, arrow and badge are made visible here.
        textSalePrice.gameObject.SetActive(true);
        saleArrow.SetActive(true);
        saleImage.SetActive(true);

        textPrice.transform.parent.gameObject.SetActive(false);

        buttonConfirm.SetActive(false);
        buttonAllOpen.SetActive(false);

        if (shopInfo.priceType == ShopInfo.PRICE_TYPE_COIN.GetHashCode())
        {
            imagePriceIcon.sprite = shopController.shopResource.SpritePriceCoin;
        }
        else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_CASH.GetHashCode())
        {
            imagePriceIcon.sprite = shopController.shopResource.SpritePriceCash;
        }
        else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_EMERALD.GetHashCode())
        {
            imagePriceIcon.sprite = shopController.shopResource.SpritePriceEmerald;
        }

        shopController.SetDragThreshold(0.1f);
    }

    /// <summary>
    /// Writes name and icon for a slot, taking them from FishInfo for battle fish and from ItemInfo
    /// otherwise, then binds the slot's drag card to this item and to HandleonDragSuccessDelegate.
    /// </summary>
    public void setItemSlot(GachaItem itemSlot, ItemInfo itemInfo)
    {
        if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
        {
            FishInfo fishInfo = itemInfo.item.battleFishInfo;

            itemSlot.itemName.text = fishInfo.GetFishName();
            itemSlot.imageItemIcon.sprite = fishInfo.GetFishIcon();
            print("22 fishInfo - " + fishInfo.fishSeq + ", " + fishInfo.iconImageName + ", " + fishInfo.iconSpriteName);

        }
        else
        {
            itemSlot.itemName.text = itemInfo.getPrintName();
            itemSlot.imageItemIcon.sprite = itemInfo.item.getIconSprite(1);
        }
        itemSlot.cardBack.setGachaDragCard(HandleonDragSuccessDelegate, itemSlot, itemInfo);
    }


    /// <summary>
    /// Shows only the single slot, plays its sound effect and restarts the solo appear animation
    /// from the beginning on every layer.
    /// </summary>
    public void playAnimationSingle()
    {
        print("single");
        SoundManager.ins.PlayEfx(singleGachaClip);

        for (int i = 0; i < gachaItemSlotList.Length; i++)
        {
            gachaItemSlotList[i].cardFront.transform.parent.gameObject.SetActive(false);
        }
        gachaItemSlotPlus.cardFront.transform.parent.gameObject.SetActive(false);

        gachaItemSlotSingle.cardFront.transform.parent.gameObject.SetActive(true);
        gachaItemSlotSingle.cardBack.gameObject.SetActive(true);
        // Clearing the flag makes the card draggable again and keeps a previous reveal's state
        // from counting as already open.
        gachaItemSlotSingle.cardBack.isDragSuccess = false;


        animator.enabled = true;

        animator.Play("shop_ani_appear_solo", -1, 0);

        SoundManager.ins.PlaySoundShop("FX_UI_Elect_01");
    }

    /// <summary>
    /// Shows every multi slot and the bonus slot, clears their drag flags so completion is counted
    /// afresh, and restarts the multi appear animation.
    /// </summary>
    public void playAnimationMulti()
    {
        print("multi");
        SoundManager.ins.PlayEfx(multiGachaClip);

        gachaItemSlotSingle.cardFront.transform.parent.gameObject.SetActive(false);

        for (int i = 0; i < gachaItemSlotList.Length; i++)
        {
            gachaItemSlotList[i].cardFront.transform.parent.gameObject.SetActive(true);
        }
        gachaItemSlotPlus.cardFront.transform.parent.gameObject.SetActive(true);

        for (int i = 0; i < gachaItemSlotList.Length; i++)
        {
            gachaItemSlotList[i].cardBack.gameObject.SetActive(true);
            gachaItemSlotList[i].cardBack.isDragSuccess = false;
        }
        gachaItemSlotPlus.cardBack.gameObject.SetActive(true);
        gachaItemSlotPlus.cardBack.isDragSuccess = false;

        animator.enabled = true;

        animator.Play("shop_ani_appear", -1, 0);

        SoundManager.ins.PlaySoundShop("FX_UI_Elect_02");

    }

    /// <summary>
    /// Ends the multi appear animation: disables the animator, allows Close, shows every card front
    /// including the bonus and reveals the open-all button.
    /// </summary>
    public void stopAnimationMulti()
    {
        print("End multi");
        animator.enabled = false;

        // From here Close is allowed to hide the popup.
        endAnimation();

        for (int i = 0; i < gachaItemSlotList.Length; i++)
        {
            gachaItemSlotList[i].cardFront.SetActive(true);
        }

        gachaItemSlotPlus.cardFront.SetActive(true);
        buttonAllOpen.SetActive(true);
    }

    /// <summary>
    /// Single counterpart: it shows only the one card front and does not bring back the open-all
    /// button.
    /// </summary>
    public void stopAnimationSingle()
    {
        print("End single");
        animator.enabled = false;

        endAnimation();
        gachaItemSlotSingle.cardFront.SetActive(true);
    }


    /// <summary>
    /// Ignored until RunOpenAllCard has set isAllCardOpen; after that it plays the OK sound and
    /// closes.
    /// </summary>
    public void OnClick_Confirm()
    {
        print("confirm");

        if (isAllCardOpen)
        {
            SoundManager.ins.PlaySound("FX_UI_BT_Ok");
            Close();
        }

    }
    /// <summary>
    /// Opens remaining cards without dragging; the button hides first so it cannot be pressed
    /// twice.
    /// </summary>
    public void OnClick_OpenAllCard()
    {
        buttonAllOpen.SetActive(false);
        if (gachaType == GACHA_TYPE.SINGLE)
        {
            // The single card is opened directly, and its aura check runs right away.
            gachaItemSlotSingle.cardBack.successDrag();
            gachaItemSlotSingle.cardBack.checkRunAnimationAura();
        }
        else if (gachaType == GACHA_TYPE.MULTI)
        {
            // Started by name so cards in the multi reveal flip one after another instead of all
            // in the same frame.
            StartCoroutine("OpenAnimationAllCard");
        }

    }

    /// <summary>
    /// Opens each list card that has not been dragged yet, 0.3 seconds apart, then the bonus card.
    /// </summary>
    IEnumerator OpenAnimationAllCard()
    {
        for (int i = 0; i < gachaItemSlotList.Length; i++)
        {
            if (gachaItemSlotList[i].cardBack.isDragSuccess == false)
            {
                gachaItemSlotList[i].cardBack.successDrag();
                gachaItemSlotList[i].cardBack.checkRunAnimationAura();

                // The wait only happens after a card is actually opened, so already dragged cards
                // are skipped without delay.
                yield return new WaitForSeconds(0.3f);
            }

        }

        // The bonus card is opened only if needed, but its aura check runs in either case.
        if (gachaItemSlotPlus.cardBack.isDragSuccess == false)
        {
            gachaItemSlotPlus.cardBack.successDrag();
        }
        gachaItemSlotPlus.cardBack.checkRunAnimationAura();
    }

    /// <summary>
    /// Reached once every card is open; the rest of the end state happens in RunOpenAllCard after a
    /// delay.
    /// </summary>
    public void OpenAllCard()
    {
        print("OpenAllCard");
        buttonAllOpen.SetActive(false);
        StartCoroutine("RunOpenAllCard");
    }

    IEnumerator RunOpenAllCard()
    {
        // One second passes before confirm becomes usable, giving the last card's opening time to
        // play.
        yield return new WaitForSeconds(1.0f);
        isAllCardOpen = true;
        textPrice.transform.parent.gameObject.SetActive(true);
        buttonConfirm.SetActive(true);

        // Shows the experience popup that requestItemBuy filled with ROD and MASTER items and with
        // fish.
        ExpPopup.Instance.ShowPopup(transform);
        print("button confirm visible");
    }

    /// <summary>
    /// Buys the same shop entry again; if the temporary inventory is full the popup closes and the
    /// inventory-full dialog opens instead of sending a request.
    /// </summary>
    public void OnClick_OneMore()
    {
        SoundManager.ins.PlaySound("FX_UI_BT_Ok");
        print("OnClick_OneMore !!");

        if (shopController.isTempInventoryMax(shopInfo))
        {
            Close();
            shopController.openDialogInventoryMax(shopInfo.getInventoryType().GetHashCode());
        }
        else
        {
            requestItemBuy();
        }
    }

    /// <summary>
    /// Does nothing while the appear animation is still running; otherwise hides the popup and
    /// restores the normal drag threshold of 0.5.
    /// </summary>
    public void Close()
    {
        if (isEndAnimation)
        {
            SoundManager.ins.PlaySound("FX_UI_Pop_Closed");
            animator.enabled = false;
            gameObject.SetActive(false);

            shopController.SetDragThreshold(0.5f);
        }
    }

    /// <summary>
    /// Only place that sets isEndAnimation, called from both stopAnimation methods.
    /// </summary>
    public void endAnimation()
    {
        isEndAnimation = true;

    }

    /// <summary>
    /// Called by a card's drag component after a successful drag; a single reveal finishes at once,
    /// a multi reveal only when the bonus card and every list card are open.
    /// </summary>
    void HandleonDragSuccessDelegate()
    {
        if (gachaType == GACHA_TYPE.SINGLE)
        {
            OpenAllCard();
        }
        else if (gachaType == GACHA_TYPE.MULTI)
        {
            // For example with ten list cards, the call for the bonus card returns early while any
            // list card is still closed, and the call for the last card then reaches OpenAllCard.
            if (gachaItemSlotPlus.cardBack.isDragSuccess == true)
            {
                for (int i = 0; i < gachaItemSlotList.Length; i++)
                {
                    print("HandleonDragSuccessDelegate multi : " + gachaItemSlotList[i].cardBack.isDragSuccess);
                    if (gachaItemSlotList[i].cardBack.isDragSuccess == false)
                    {
                        return;
                    }
                }
                OpenAllCard();
            }
        }
    }

    /// <summary>
    /// Derives a tier from FishInfo for battle fish and from the item otherwise, maps the item type
    /// to a card type and sets both card faces.
    /// </summary>
    public void setCardImage(Image imageFront, Image imageBack, ItemInfo itemInfo)
    {
        int tier = 0;
        if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
        {
            FishInfo fishInfo = itemInfo.item.battleFishInfo;
            tier = fishInfo.getBattleFishTier();
        }
        else
        {
            tier = itemInfo.item.itemTier;
        }

        // ROD, battle fish and MASTER get their own card types, both power-up item types share
        // TOOLBOX and every other type falls back to ETC.
        GachaDragCard.CARD_ITEM_TYPE cardItemType;
        switch (itemInfo.item.type)
        {
            case ((int)Item.ITEM_TYPE.ROD):
                cardItemType = GachaDragCard.CARD_ITEM_TYPE.ROD;
                break;
            case ((int)Item.ITEM_TYPE.BATTLE_FISH):
                cardItemType = GachaDragCard.CARD_ITEM_TYPE.FISH;
                break;
            case ((int)Item.ITEM_TYPE.MASTER):
                cardItemType = GachaDragCard.CARD_ITEM_TYPE.MASTER;
                break;
            case ((int)Item.ITEM_TYPE.LINE_POWERUP_ITEM):
            case ((int)Item.ITEM_TYPE.LURE_POWERUP_ITEM):
                cardItemType = GachaDragCard.CARD_ITEM_TYPE.TOOLBOX;
                break;
            default:
                cardItemType = GachaDragCard.CARD_ITEM_TYPE.ETC;
                break;
        }

        // Only the tier affects which sprites these set; the card type is passed along but not
        // used for the choice.
        SetImageCardFront(imageFront, cardItemType, tier);
        SetImageCardBack(imageBack, cardItemType, tier);
    }

    /// <summary>
    /// Chooses the premium front when the tier reaches GOLD_CARD_TIER and the normal front
    /// otherwise, loading it from Resources.
    /// </summary>
    public void SetImageCardFront(Image imageFront, GachaDragCard.CARD_ITEM_TYPE cardItemType, int cardTier)
    {
        string imageName = string.Empty;

        if (cardTier >= GOLD_CARD_TIER.GetHashCode())
        {
            imageName = "ic_gacha_premium_front";
        }
        else
        {
            imageName = "ic_gacha_normal_front";
        }
        // Resources.Load looks up the path under a Resources folder and returns null if no sprite
        // is there.
        imageFront.sprite = Resources.Load<Sprite>("Shop/ImageGachaCard/" + imageName);
    }

    /// <summary>
    /// Same tier rule as SetImageCardFront, applied to the card back art.
    /// </summary>
    public void SetImageCardBack(Image imageBack, GachaDragCard.CARD_ITEM_TYPE cardItemType, int cardTier)
    {
        string imageName = string.Empty;

        if (cardTier >= GOLD_CARD_TIER.GetHashCode())
        {
            imageName = "ic_gacha_premium_back";
        }
        else
        {
            imageName = "ic_gacha_normal_back";
        }

        imageBack.sprite = Resources.Load<Sprite>("Shop/ImageGachaCard/" + imageName);
    }

    /// <summary>
    /// Posts a repeat purchase of the current shop entry, and on success adds the received items or
    /// fish to UserInfo, refreshes balances and refills this popup through setData.
    /// </summary>
    public void requestItemBuy()
    {
        Dictionary<string, string> dicParam = new Dictionary<string, string>();
        dicParam.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        Debug.Log("requestItemBuy STORE_SEQ:" + shopInfo.shopItemSeq + string.Empty);
        // Concatenating with string.Empty turns the number into the string the parameter
        // dictionary expects.
        dicParam.Add(Param.STORE_SEQ, shopInfo.shopItemSeq + string.Empty);
        // Sent as "1" on every request made from this popup.
        dicParam.Add(Param.RE_BUY, 1 + string.Empty);

        // The callback runs when the request finishes; any result code other than OK, error or
        // timeout is ignored.
        ServerRequest req = new ServerRequest(this, transform);

        // execute request
        req.OnDone = (www, resultCode) =>
        {
            // process response data
            if (resultCode == NetworkData.RESULT_OK)
            {
                // The body is trimmed before parsing, and the status field must be present for the
                // indexer below.
                JsonData data = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(data[Param.STATUS].ToString(), out status);

                Debug.Log("URL_USE_STORE status : " + status);

                // Status 0 handles the purchase result and status 301 opens a dialog; any other
                // value leaves the popup as it is.
                switch (status)
                {
                    case 0:
                        {
                            Debug.Log("URL_USE_STORE OK");

                            // The payload keys are checked in this order and only the first one
                            // present is handled: ITEM_INFO, FISH, ITEM_LIST, then FISH_LIST.
                            if (data.Keys.Contains(Param.ITEM_INFO))
                            {
                                JsonData itemData = data[Param.ITEM_INFO];
                                ItemInfo newInfo = new ItemInfo(itemData);
                                // The item definition is replaced with the database entry for its
                                // itemSeq before the item is added and shown.
                                newInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[newInfo.item.itemSeq];
                                UserInfo.Instance().addItem(newInfo, this.transform.parent);

                                setData(newInfo, shopInfo, shopController);
                            }
                            else if (data.Keys.Contains(Param.FISH))
                            {
                                if (data.Keys.Contains(Param.FISH))
                                {
                                    // The fish is added to the user's fish list, and a separate
                                    // ItemInfo built from the same JSON is what the card displays.
                                    JsonData fishData = data[Param.FISH];
                                    FishInfo newInfo = new FishInfo(fishData);

                                    UserInfo.Instance().addFish(newInfo, this.transform);

                                    ItemInfo itemInfo1 = new ItemInfo();
                                    itemInfo1.setBattleFishItem(fishData);

                                    setData(itemInfo1, shopInfo, shopController);
                                }
                            }
                            else if (data.Keys.Contains(Param.ITEM_LIST))
                            {
                                // One entry becomes a single reveal; two or more become a multi
                                // reveal with a bonus card.
                                JsonData dataList = data[Param.ITEM_LIST];
                                if (dataList.Count == 1)
                                {
                                    ItemInfo newInfo = new ItemInfo(dataList[0]);
                                    newInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[newInfo.item.itemSeq];
                                    UserInfo.Instance().addItem(newInfo, this.transform.parent);

                                    // The card is only shown for ITEM category shop entries, but
                                    // the item has already been added to the inventory either way.
                                    if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
                                    {
                                        setData(newInfo, shopInfo, shopController);
                                        // Rods and masters carry experience into ExpPopup: a new
                                        // inventory item starts at 0, otherwise the exp of the
                                        // owned item with the same invenSeq is copied.
                                        if (newInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || newInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
                                        {
                                            if (newInfo.isNewInvenItem)
                                            {
                                                newInfo.exp = 0;
                                            }
                                            else
                                            {
                                                newInfo.exp = UserInfo.Instance().getItems()[newInfo.invenSeq].exp;
                                            }
                                            // An invenSeq of 0 keeps the item out of ExpPopup.
                                            if (newInfo.invenSeq != 0)
                                            {
                                                ExpPopup.Instance.AddItem(newInfo);
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // plusItemInfo stays null unless some entry is flagged as
                                    // bonus; if several are flagged, the last one wins.
                                    List<ItemInfo> itemInfoList = new List<ItemInfo>();
                                    ItemInfo plusItemInfo = null;
                                    for (int i = 0; i < dataList.Count; i++)
                                    {
                                        int itemType = int.Parse(dataList[i][Param.ITEM_TYPE].ToString());
                                        ItemInfo newInfo = new ItemInfo(dataList[i]);
                                        newInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[newInfo.item.itemSeq];
                                        UserInfo.Instance().addItem(newInfo, this.transform.parent);

                                        // BONUS_YN equal to 1 marks the bonus card; other entries
                                        // go to the list only for ITEM category shop entries.
                                        if (dataList[i].Keys.Contains(Param.BONUS_YN) && int.Parse(dataList[i][Param.BONUS_YN].ToString()) == 1)
                                        {
                                            plusItemInfo = newInfo;
                                        }
                                        else if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
                                        {
                                            itemInfoList.Add(newInfo);
                                        }

                                        if (newInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || newInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
                                        {
                                            if (newInfo.isNewInvenItem)
                                            {
                                                newInfo.exp = 0;
                                            }
                                            else
                                            {
                                                newInfo.exp = UserInfo.Instance().getItems()[newInfo.invenSeq].exp;
                                            }
                                            if (newInfo.invenSeq != 0)
                                            {
                                                ExpPopup.Instance.AddItem(newInfo);
                                            }

                                        }
                                    }

                                    // Without a bonus entry the multi setData is not called and
                                    // the popup closes instead.
                                    if (plusItemInfo != null)
                                    {
                                        setData(itemInfoList, plusItemInfo, shopInfo, shopController);
                                    }
                                    else
                                    {
                                        Close();
                                    }
                                }
                            }
                            else if (data.Keys.Contains(Param.FISH_LIST))
                            {
                                // Fish lists follow the item-list shape, but exp is copied from
                                // the owned fish with the same myFishSeq and fish go to ExpPopup
                                // through AddFish.
                                JsonData dataList = data[Param.FISH_LIST];
                                if (dataList.Count == 1)
                                {
                                    FishInfo newInfo = new FishInfo(dataList[0]);

                                    UserInfo.Instance().addFish(newInfo, this.transform.parent);
                                    ItemInfo itemInfo12 = new ItemInfo();
                                    itemInfo12.setBattleFishItem(dataList[0]);

                                    // As with items, the fish is stored in UserInfo even when the
                                    // category check keeps the card from being shown.
                                    if (shopInfo.category == ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode())
                                    {
                                        setData(itemInfo12, shopInfo, shopController);
                                    }

                                    if (newInfo.isNewInvenItem)
                                    {
                                        newInfo.exp = 0;
                                    }
                                    else
                                    {
                                        newInfo.exp = UserInfo.Instance().getBattleFishs()[newInfo.myFishSeq].exp;
                                    }
                                    if (newInfo.myFishSeq != 0)
                                    {
                                        ExpPopup.Instance.AddFish(newInfo);
                                    }
                                }
                                else
                                {
                                    List<ItemInfo> itemInfoList = new List<ItemInfo>();
                                    // Starts as an empty ItemInfo and is filled from the entry
                                    // flagged as bonus; setData below is called whether or not
                                    // such an entry exists.
                                    ItemInfo plusItemInfo = new ItemInfo();
                                    for (int i = 0; i < dataList.Count; i++)
                                    {
                                        FishInfo newInfo = new FishInfo(dataList[i]);

                                        UserInfo.Instance().addFish(newInfo, this.transform.parent);

                                        if (dataList[i].Keys.Contains(Param.BONUS_YN) && int.Parse(dataList[i][Param.BONUS_YN].ToString()) == 1)
                                        {
                                            plusItemInfo.setBattleFishItem(dataList[i]);
                                        }
                                        else
                                        {
                                            ItemInfo itemInfo1 = new ItemInfo();
                                            itemInfo1.setBattleFishItem(dataList[i]);
                                            itemInfoList.Add(itemInfo1);
                                        }

                                        if (newInfo.isNewInvenItem)
                                        {
                                            newInfo.exp = 0;
                                        }
                                        else
                                        {
                                            newInfo.exp = UserInfo.Instance().getBattleFishs()[newInfo.myFishSeq].exp;
                                        }
                                        if (newInfo.myFishSeq != 0)
                                        {
                                            ExpPopup.Instance.AddFish(newInfo);
                                        }
                                    }

                                    setData(itemInfoList, plusItemInfo, shopInfo, shopController);
                                }
                            }

                            // Balances from the response overwrite the local ones field by field;
                            // missing keys leave that balance unchanged.
                            if (data.Keys.Contains(Param.AFTER_MONEY_INFO))
                            {
                                JsonData moneyData = data[Param.AFTER_MONEY_INFO];

                                if (moneyData.Keys.Contains(Param.COIN))
                                {
                                    int coin = int.Parse(moneyData[Param.COIN].ToString());
                                    UserInfo.Instance().coin = coin;
                                }

                                if (moneyData.Keys.Contains(Param.CASH))
                                {
                                    int cash = int.Parse(moneyData[Param.CASH].ToString());

                                    // The drop in cash is added to mileage: cash going from 500 to
                                    // 300 adds 200.
                                    int addMile = UserInfo.Instance().cash - cash;
                                    print("mileage - " + addMile);

                                    UserInfo.Instance().cash = cash;
                                    UserInfo.Instance().mileage += addMile;
                                    shopController.SetMileageUI();
                                    UserInfo.Instance().cash = cash;
                                }

                                if (moneyData.Keys.Contains(Param.EMERALD))
                                {
                                    int emerald = int.Parse(moneyData[Param.EMERALD].ToString());
                                    UserInfo.Instance().emerald = emerald;
                                }

                                if (moneyData.Keys.Contains(Param.HOOK))
                                {
                                    int hook = int.Parse(moneyData[Param.HOOK].ToString());
                                    UserInfo.Instance().hook = hook;
                                    // Once hooks reach the maximum, the refill end time is set to
                                    // the current time.
                                    if (hook >= UserInfo.Instance().maxHook)
                                        UserInfo.Instance().hookEndDate = DateTime.UtcNow;
                                }

                                //훅 회복싯간
                                if (moneyData.Keys.Contains(Param.HOOK_DATE))
                                {
                                    // hook_date is added to the current time as milliseconds, so
                                    // 60000 sets the end time one minute from now, and 0 leaves it
                                    // unchanged.
                                    UserInfo.Instance().hook_date = ulong.Parse(moneyData[Param.HOOK_DATE].ToString());
                                    if (UserInfo.Instance().hook_date > 0)
                                    {
                                        DateTime now = DateTime.UtcNow;
                                        UserInfo.Instance().hookEndDate = now.AddMilliseconds(UserInfo.Instance().hook_date);
                                    }
                                }

                                TopHUDController.Instance.UpdateTopbarInfo();
                            }
                            // The top bar is refreshed even when the response has no money info.
                            TopHUDController.Instance.UpdateTopbarInfo();

                            // Costume purchases also refresh the shop list entry for this
                            // shopInfo.
                            if (shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM)
                            {
                                if (shopInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode())
                                {
                                    shopController.UpdateListInItemInfo(shopInfo);
                                }
                            }

                            // Lets the shop controller's listener react to every successful
                            // purchase.
                            if (shopController.itemBuyDelegate != null)
                                shopController.itemBuyDelegate();
                        }
                        break;
                    // Status 301 hides this popup and its parent, then asks whether to switch to
                    // the shop tab for the currency the entry is priced in.
                    case 301:
                        {
                            gameObject.SetActive(false);
                            transform.parent.gameObject.SetActive(false);

                            string str;
                            // Coin-priced entries get the coin text and tab; every other price
                            // type gets the ruby text and the CASH tab.
                            if (shopInfo.priceType == ShopInfo.PRICE_TYPE_COIN)
                            {
                                str = ShopText.Instance.GetEnoughCoin();
                            }
                            else
                            {
                                str = ShopText.Instance.GetEnoughRuby();
                            }

                            var popup = PopupTypeC.Create(shopController.transform);
                            // Both buttons close the dialog; only OK switches the shop tab.
                            PopupTypeC.OnDialogSelect del = (PopupTypeC.RESULT_TYPE resultType) =>
                            {
                                if (resultType == PopupTypeC.RESULT_TYPE.OK)
                                {
                                    if (shopInfo.priceType == ShopInfo.PRICE_TYPE_COIN)
                                    {
                                        shopController.OnClickTab(ShopInfo.SHOP_CATEGORY.COIN.GetHashCode());
                                    }
                                    else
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
                            // Text-only dialog with OK and cancel buttons, parented to the shop
                            // controller.
                            popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, str, del);
                        }
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {
                //check ERROR response
            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {
                //check TIMEOUT response
            }
        };

        // request POST
        req.POST(NetworkData.URL_USESTORE, dicParam);
    }

    /// <summary>
    /// Resets the skip flag and hides the solo card and every multi card object at the start of
    /// each reveal.
    /// </summary>
    private void InitCard()
    {
        isOpen = false;
        go_soloCard.SetActive(false);
        for (int i = 0; i < go_multiCard.Length; i++)
            go_multiCard[i].SetActive(false);
    }

    /// <summary>
    /// The first touch jumps the box-open state to 52 percent of its length on layer 0; later
    /// touches do nothing until InitCard runs again.
    /// </summary>
    public void OnClickTouch()
    {
        if (!isOpen)
        {
            isOpen = true;
            animator.Play("Gacha_Box_Open_Effect 1", 0, 0.52f);
        }
    }

    /// <summary>
    /// Sets the same flag as a touch, so after this a touch can no longer jump the animation.
    /// </summary>
    public void OnEndOpenAnimSkip()
    {
        isOpen = true;
    }

    /// <summary>
    /// Starts the appear animation that matches gachaType, so it must run after setData has set the
    /// type.
    /// </summary>
    public void OnEndOpenAnim()
    {
        if (gachaType == GACHA_TYPE.SINGLE)
        {
            playAnimationSingle();
        }
        else
        {
            playAnimationMulti();
        }
    }

}
