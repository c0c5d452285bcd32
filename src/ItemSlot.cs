/*
 * ItemSlot draws one inventory cell for either an owned item (ItemInfo) or a battle fish
 * (FishInfo) and routes taps on it. The public setters store the data, rewire the button and call
 * SetItemInfoUI or SetFishInfoUI. Those first reset shared visuals through InitUI, then turn on
 * the icon, background, stars or rank, level text, lock and new mark. A tap reaches
 * onClickItemClick or onClickFishClick: if the owning MyRoomController or FishTankManagementPopup
 * is in select mode, the tap toggles a check through SetCheck, which asks the open popup whether
 * to accept it; otherwise the tap goes to the registered delegate. The controller and popup
 * references are set only by the two-argument setters, so a slot filled with a one-argument setter
 * never enters check mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemSlot : MonoBehaviour {

    /// <summary>
    /// Handlers receive the slot itself, so they can read itemInfo and call back into selection or
    /// animation methods.
    /// </summary>
    public delegate void onClickItemDelegate(ItemSlot itemSlot);

    /// <summary>
    /// Fish handlers receive only the FishInfo, not the slot.
    /// </summary>
    public delegate void onClickFishDelegate(FishInfo fishInfo);

    /// <summary>
    /// Every item setter writes this field; SetKitInfo, IsNew and the MyRoomController branches of
    /// SetCheck read it.
    /// </summary>
    [HideInInspector]
    public ItemInfo itemInfo = null; //뽑기에서 띄우는 용도
    /// <summary>
    /// Written by the fish setters and read by onClickFishClick and the fish branches of SetCheck.
    /// </summary>
    [HideInInspector]
    public FishInfo fishInfo = null;

    /// <summary>
    /// Optional container, null-checked everywhere; it is shown whenever an icon is assigned and
    /// hidden by MyRoomSlotInit.
    /// </summary>
    public GameObject itemSlotObject = null;

    public Button button = null;

    /// <summary>
    /// For non-fish items a rarity of N turns on the first N entries; for example, rarity 3 shows
    /// star[0] to star[2].
    /// </summary>
    public Image[] star = null;
    /// <summary>
    /// Optional backdrop behind the stars; it is shown only when item stars are drawn.
    /// </summary>
    public GameObject starBG = null;
    public Text textItemLevel = null;
    public Image itemBg = null;
    public Image itemIcon = null;
    public Image imageLock = null;

    //new mark
    public GameObject imageNewIcon = null;
    /// <summary>
    /// Unlike imageNewIcon, this animator is used without a null check by both SetItemInfoUI and
    /// SetFishInfoUI, so every slot needs it.
    /// </summary>
    public Animator newIconAnim = null;

    /// <summary>
    /// A fish of rarity R shows only ranks[R - 1]; a rarity of 0 or one above the array length
    /// shows no rank.
    /// </summary>
    public Image[] ranks = null;

    /// <summary>
    /// SetCheck toggles this without a null check, so any slot used in select mode must have it
    /// assigned.
    /// </summary>
    public GameObject checkMarkObject = null; // 체크 표시

    /// <summary>
    /// Shown or hidden by SetSelect and StartAnimationSelect, and hidden by endAnimationLight.
    /// </summary>
    public GameObject objectSelect = null;
    public Animator animatorItemSelect = null;

    /// <summary>
    /// Shown by StartAnimationLight and hidden by endAnimationLight.
    /// </summary>
    public GameObject objectLight = null;
    public Animator animatorItemLight = null;

    /// <summary>
    /// Called by onClickItemClick outside select mode; it must also be set for select-mode toggling
    /// to happen.
    /// </summary>
    public onClickItemDelegate onClickDelegate = null;
    public onClickFishDelegate onClickDelegateFish = null;
    /// <summary>
    /// Stays set once assigned, because the setter ignores null; while it is non-null, SetCheck
    /// follows the item popups and never reaches the fish branch.
    /// </summary>
    private MyRoomController myRoomController = null;
    /// <summary>
    /// Consulted by SetCheck only when myRoomController is null.
    /// </summary>
    private FishTankManagementPopup fishTankManagementPopup = null;

    /// <summary>
    /// Read and written only through IsUse and SetUse.
    /// </summary>
    private bool isUse = false;
    /// <summary>
    /// Mirrors checkMarkObject; it changes only when SetCheck accepts a request, and the click
    /// handlers request its inverse.
    /// </summary>
    [HideInInspector]
    public bool isCheck = false;

    /// <summary>
    /// Written by SetItemUpgrade; nothing in this class reads it.
    /// </summary>
    private bool isItemUpgrade = false;

    /// <summary>
    /// Kit badges: SetKitInfo and SetFishInfoUI hide all three, then SetKitInfo shows at most one,
    /// chosen by item type.
    /// </summary>
    public GameObject go_powerup;
    public GameObject go_evolution;
    public GameObject go_transcendence;

    /// <summary>
    /// CheckSkill shows or hides this image's parent, so the whole badge frame appears or
    /// disappears together.
    /// </summary>
    public Image img_rodSkill;

    /// <summary>
    /// Only rebinds the button to the new item; unlike setItemInfo, it neither redraws the slot nor
    /// catches errors.
    /// </summary>
    public void setEquipItemInfo(ItemInfo itemInfo) {
        this.itemInfo = itemInfo;
        // Clearing first stops handlers from stacking when the same slot is reused for another
        // item.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { onClickItemClick(); });
        button.enabled = true;
    }

    /// <summary>
    /// Drops the data and disables taps, but leaves the current visuals on screen.
    /// </summary>
    public void ClearItemInfo() {
        itemInfo = null;
        button.onClick.RemoveAllListeners();
        button.enabled = false;
    }

    /// <summary>
    /// Hides only the container; the slot's own GameObject stays active.
    /// </summary>
    public void MyRoomSlotInit() {
        if (itemSlotObject != null) {
            itemSlotObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the parts a previous fill may have turned on, so a reused slot does not keep old
    /// stars, ranks, level, lock or check mark. The icon, background, new mark and starBG are not
    /// reset here, so every caller sets them itself. star, ranks, textItemLevel and imageLock are
    /// used without null checks and must be assigned.
    /// </summary>
    private void InitUI() {
        for (int i = 0; i < star.Length; i++) {
            star[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < ranks.Length; i++) {
            ranks[i].gameObject.SetActive(false);
        }

        textItemLevel.gameObject.SetActive(false);

        imageLock.gameObject.SetActive(false);

        if (checkMarkObject != null) {
            checkMarkObject.SetActive(false);
        }
    }

    /// <summary>
    /// A battle-fish item takes its icon, fish background, level and rarity from its embedded
    /// FishInfo; any other item uses its tier, enchant level and rarity. With gender 0 the icon
    /// follows the user's selected character; any other value is passed straight to getIconSprite.
    /// </summary>
    public void SetItemInfoUI(ItemInfo itemInfo, bool isStar = true, bool isEnchant = true, bool isLock = true, bool isNew = true, bool isBattleFishWear = true, int gender=0, bool isGetItem=false) {
        this.itemInfo = itemInfo;
        InitUI();

        // These defaults are overwritten in both branches below.
        int level = 1;
        int rarity = 0;
        // GetHashCode on the enum gives its integer value here, the same value SetKitInfo gets
        // with (int) casts.
        if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode()) {
            FishInfo battleFishInfo = itemInfo.item.battleFishInfo;
            // If the fish has no sprite, the icon keeps whatever sprite and visibility it had
            // before, because InitUI does not reset it.
            if (battleFishInfo.iconSprite != null) {
                itemIcon.sprite = battleFishInfo.iconSprite;
                itemIcon.gameObject.SetActive(true);
                if (itemSlotObject != null) {
                    itemSlotObject.SetActive(true);
                }
            }
            itemBg.sprite = ItemBgManager.Instance.GetFishBg(battleFishInfo.getBattleFishTier());
            level = battleFishInfo.level;
            rarity = battleFishInfo.rarity;
        }
        else {
            // Only non-fish items refresh the rod-skill badge; a battle-fish item leaves it as the
            // previous fill set it.
            CheckSkill(itemInfo.item);

            if(gender == 0)
                itemIcon.sprite = itemInfo.item.getIconSprite(UserInfo.Instance().selectCharacter);
            else
                itemIcon.sprite = itemInfo.item.getIconSprite(gender);
            
            itemIcon.gameObject.SetActive(true);

            if (itemSlotObject != null) {
                itemSlotObject.SetActive(true);
            }
            itemBg.sprite = ItemBgManager.Instance.GetBg(itemInfo.item.itemTier);
            level = itemInfo.enchantLevel;
            rarity = itemInfo.item.rarity;
        }

        // Fish show a single rank badge instead of stars and hide starBG. For example, rarity 2
        // shows ranks[1], while a rarity-2 rod shows star[0] and star[1].
        if (isStar) {
            if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode()) {
                for (int i = 0; i < ranks.Length; i++) {
                    if ((rarity - 1) == i) {
                        ranks[i].gameObject.SetActive(true);
                    }
                }

                if( starBG != null ) {
                    starBG.SetActive(false);
                }
            }
            else {
                for (int i = 0; i < star.Length; i++) {
                    if (rarity > i) {
                        star[i].gameObject.SetActive(true);
                    }
                }

                if( starBG != null ) {
                    starBG.SetActive(true);
                }
            }
        }
        else {
            if( starBG != null ) {
                starBG.SetActive(false);
            }
        }

        // For example, enchant level 4 gives "Lv.4"; a battle-fish item shows the fish's level
        // instead.
        if (isEnchant) {
            textItemLevel.gameObject.SetActive(true);
            textItemLevel.text = "Lv." + level.ToString();
        }

        // The lock shows only when the data is locked and the caller allows it.
        if (itemInfo.isLock && isLock) {
            imageLock.gameObject.SetActive(true);
        }

        // When isGetItem is set, the mark follows isNew exactly. Otherwise it is computed: on for
        // tier below 5 at enchant level 5 (tier 3 at enchant 5 gives on), else on if exp is above
        // 0 and IsLevelUpPossible is true, else off. These checks read itemInfo even for
        // battle-fish items, not the embedded fish.
        if (isGetItem) {
            if (isNew) {
                newIconAnim.Play("new_mark_temp_on");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(true);
                }
            } else {
                newIconAnim.Play("new_mark_temp_off");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(false);
                }
            }
        } else {
            if (itemInfo.item.itemTier < 5 && itemInfo.enchantLevel == 5) {
                newIconAnim.Play("new_mark_temp_on");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(true);
                }
            } else if (itemInfo.exp > 0 && itemInfo.IsLevelUpPossible()) {
                newIconAnim.Play("new_mark_temp_on");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(true);
                }
            } else {
                newIconAnim.Play("new_mark_temp_off");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(false);
                }
            }
        }

        // Must run after the icon is assigned above, because kit item types replace the sprite.
        SetKitInfo();

        // Activated last, so a slot hidden by an earlier failed fill becomes visible again.
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fish counterpart of SetItemInfoUI: it always uses rank badges rather than stars and hides
    /// the kit badges itself instead of calling SetKitInfo, which reads itemInfo.
    /// </summary>
    public void SetFishInfoUI(FishInfo fishInfo, bool isStar = true, bool isEnchant = true, bool isLock = true, bool isNew = true, bool isBattleFishWear = false, bool isGetItem=false) {
        this.fishInfo = fishInfo;
        this.InitUI();

        int level = 1;
        int rarity = 0;
        if (fishInfo.iconSprite != null) {
            this.itemIcon.sprite = fishInfo.iconSprite;
            this.itemIcon.gameObject.SetActive(true);
            if (this.itemSlotObject != null) {
                this.itemSlotObject.SetActive(true);
            }
        }
        this.itemBg.sprite = ItemBgManager.Instance.GetFishBg(fishInfo.getBattleFishTier());
        level = fishInfo.level;
        rarity = fishInfo.rarity;

        // With isStar set, only the rank matching the rarity is shown; otherwise both stars and
        // ranks stay hidden.
        if (isStar) {
            for (int i = 0; i < ranks.Length; i++) {
                if ((rarity - 1) == i) {
                    ranks[i].gameObject.SetActive(true);
                }
            }

            for (int i = 0; i < this.star.Length; i++) {
                this.star[i].gameObject.SetActive(false);
            }

            if( starBG != null ) {
                starBG.SetActive(false);
            }
        }
        else {

            if( starBG != null ) {
                starBG.SetActive(false);
            }

            for (int i = 0; i < this.star.Length; i++) {
                this.star[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < ranks.Length; i++) {
                ranks[i].gameObject.SetActive(false);
            }
        }

        if (isEnchant) {
            textItemLevel.gameObject.SetActive(true);
            textItemLevel.text = "Lv." + level.ToString();
        }

        if (fishInfo.isLock && isLock) {
            imageLock.gameObject.SetActive(true);
        }

        // Same new-mark rule as for items, but it uses the fish's tier and level.
        if (isGetItem) {
            if (isNew) {
                newIconAnim.Play("new_mark_temp_on");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(true);
                }
            } else {
                newIconAnim.Play("new_mark_temp_off");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(false);
                }
            }
        } else {
            if (fishInfo.tier < 5 && fishInfo.level == 5) {
                newIconAnim.Play("new_mark_temp_on");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(true);
                }
            } else if (fishInfo.exp > 0 && fishInfo.IsLevelUpPossible()) {
                newIconAnim.Play("new_mark_temp_on");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(true);
                }
            } else {
                newIconAnim.Play("new_mark_temp_off");
                if (imageNewIcon != null) {
                    imageNewIcon.SetActive(false);
                }
            }
        }

        // Kit badges belong to items only, so a fish slot always hides them.
        if (go_powerup != null) {
            go_powerup.SetActive(false);
        }

        if (go_evolution != null) {
            go_evolution.SetActive(false);
        }

        if (go_transcendence != null) {
            go_transcendence.SetActive(false);
        }

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Draws from a bare Item template with no owned-instance data, so no level number, lock or new
    /// mark is set. Icon presence is tested with getIconSprite(1), but the sprite shown follows the
    /// selected character.
    /// </summary>
    public void SetDefaultItemUI(Item item, bool isEnchant=false, bool isItem=true) {
        this.InitUI();

        if (item.getIconSprite(1) != null) {
            this.itemIcon.sprite = item.getIconSprite(UserInfo.Instance().selectCharacter);
            this.itemIcon.gameObject.SetActive(true);
            if (this.itemSlotObject != null) {
                this.itemSlotObject.SetActive(true);
            }
        }

        // When isItem is false the background image is hidden, and nothing in this class turns it
        // back on for later fills.
        if (isItem) {
            itemBg.sprite = ItemBgManager.Instance.GetBg(item.itemTier);

            for (int i = 0; i < star.Length; i++) {
                if (item.rarity > i) {
                    star[i].gameObject.SetActive(true);
                }
            }

            if( starBG != null ) {
                starBG.SetActive(true);
            }

            // Shows the level text object but keeps whatever text it already had, since no level
            // is known here.
            if (isEnchant) {
                textItemLevel.gameObject.SetActive(true);
            }

            CheckSkill(item);
        } else {
            itemBg.gameObject.SetActive(false);
        }

        // SetKitInfo reads the stored itemInfo rather than the item parameter; when itemInfo is
        // null, the exception is swallowed and the badges stay hidden.
        SetKitInfo();

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stars and lock are suppressed; isNew stays true and isGetItem false, so the new mark is
    /// computed from the data.
    /// </summary>
    public void SetSimpleItemInfoUI(ItemInfo itemInfo, bool isEnchant = false) {
        SetItemInfoUI(itemInfo, false, isEnchant, false);
    }

    /// <summary>
    /// Existing listeners are cleared before AddListener, so a reused slot fires onClickItemClick
    /// once per tap. Any exception while filling the UI disables the button
    /// and hides the slot.
    /// </summary>
    public void setItemInfo(ItemInfo itemInfo) {
        // Stored before the try, so the reference remains even when drawing fails and the slot is
        // hidden.
        this.itemInfo = itemInfo;

        try {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => { onClickItemClick(); });
            button.enabled = true;
            SetItemInfoUI(itemInfo, true, true);
        }
        catch (Exception) {
            button.enabled = false;
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The controller is stored only when non-null, so passing null keeps any controller set
    /// earlier.
    /// </summary>
    public void setItemInfo(ItemInfo itemInfo, MyRoomController myRoomController) {
        setItemInfo(itemInfo);

        if (myRoomController != null) {
            this.myRoomController = myRoomController;
        }
    }

    /// <summary>
    /// Same rule as the item overload: a null popup leaves an earlier one in place.
    /// </summary>
    public void setFishInfo(FishInfo fishInfo, FishTankManagementPopup fishTankManagementPopup) {
        setFishInfo(fishInfo);

        if (fishTankManagementPopup != null) {
            this.fishTankManagementPopup = fishTankManagementPopup;
        }
    }

    /// <summary>
    /// Has the same listener reset and hide-on-failure behaviour as setItemInfo.
    /// </summary>
    public void setFishInfo(FishInfo fishInfo) {
        // Stored before the try, as in setItemInfo.
        this.fishInfo = fishInfo;
        try {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => { onClickFishClick(); });
            button.enabled = true;
            SetFishInfoUI(fishInfo, true, true);
        }
        catch (Exception) {
            button.enabled = false;
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows stars with no level or lock; isGetItem stays false, so the new mark is still computed
    /// from the data. The button's listeners are not changed.
    /// </summary>
    public void setGachaItemInfo(ItemInfo itemInfo) {
        this.itemInfo = itemInfo;
        SetItemInfoUI(itemInfo, true, false, false, false);
    }

    /// <summary>
    /// Freezes both effects on their first frame, then shows or hides only the select object; the
    /// light object keeps its current visibility.
    /// </summary>
    public void SetSelect(bool isOn) {
        stopAnimationLight();

        stopAnimationSelect();

        objectSelect.SetActive(isOn);
    }

    /// <summary>
    /// Plays on the default layer from normalized time 0 at full speed, so every call restarts the
    /// effect.
    /// </summary>
    public void StartAnimationLight() {
        objectLight.SetActive(true);

        animatorItemLight.speed = 1;
        animatorItemLight.enabled = true;
        animatorItemLight.Play("Equipped_Item_Effect", -1, 0);
    }

    /// <summary>
    /// Setting speed 0 and replaying at time 0 pins the animator on its first frame instead of
    /// disabling it; enabled must stay true for Play to take effect.
    /// </summary>
    public void stopAnimationLight() {
        animatorItemLight.speed = 0;
        animatorItemLight.enabled = true;
        animatorItemLight.Play("Equipped_Item_Effect", -1, 0);
    }

    public void StartAnimationSelect() {
        objectSelect.SetActive(true);

        animatorItemSelect.speed = 1;
        animatorItemSelect.enabled = true;
        animatorItemSelect.Play("Selected_Slot_Effect", -1, 0);
    }

    /// <summary>
    /// Same freeze as stopAnimationLight, for the select effect.
    /// </summary>
    public void stopAnimationSelect() {
        animatorItemSelect.speed = 0;
        animatorItemSelect.enabled = true;
        animatorItemSelect.Play("Selected_Slot_Effect", -1, 0);
    }

    /// <summary>
    /// Freezes both effects and hides both of their objects.
    /// </summary>
    public void endAnimationLight() {
        stopAnimationLight();

        stopAnimationSelect();

        objectSelect.SetActive(false);
        objectLight.SetActive(false);
    }

    public void setOnClickDelegate(onClickItemDelegate onClickDelegate) {
        this.onClickDelegate = onClickDelegate;
    }

    /// <summary>
    /// Without a delegate, the tap only logs, even in select mode, so no check toggle happens
    /// either. Select mode applies only when a controller was given and its isItemSelectMode is
    /// true.
    /// </summary>
    public void onClickItemClick() {
        print("onClickItemClick 1");
        if (this.onClickDelegate != null) {
            print("onClickItemClick 2");
            if (myRoomController != null && myRoomController.isItemSelectMode) {
                SetCheck(!isCheck);
                print("onClickItemClick 3");
            } else {
                this.onClickDelegate(this);
            }
        } else {
            Debug.Log("@@@@@@ error @@@@@@ onClickItemClick onClickDelegate == null");
        }
    }

    public void setOnClickDelegateFish(onClickFishDelegate onClickDelegate)
    {
        this.onClickDelegateFish = onClickDelegate;
    }

    /// <summary>
    /// Same rules as onClickItemClick, using the fish delegate and the fish-tank popup.
    /// </summary>
    public void onClickFishClick()
    {
        if (this.onClickDelegateFish != null)
        {
            if (fishTankManagementPopup != null && fishTankManagementPopup.isItemSelectMode)
            {
                SetCheck(!isCheck);
            }
            else
            {
                this.onClickDelegateFish(this.fishInfo);
            }
        }
        else
        {
            Debug.Log("@@@@@@ error @@@@@@ onClickItemClick onClickDelegate fish == null");
        }
    }

    public bool IsUse() {
        return isUse;
    }

    public void SetUse(bool isUse) {
        this.isUse = isUse;
    }

    public void SetItemUpgrade(bool isItemUpgrade) {
        this.isItemUpgrade = isItemUpgrade;
    }

    /// <summary>
    /// Requests a check state; each branch can refuse by returning without changing anything. With
    /// a controller, the item popups are tried in this order: power-up, sell/decompose, temp
    /// inventory, compose. Otherwise the fish popups are tried: power-up, transcend,
    /// sell/decompose, compose, upgrade, temp inventory. In most branches the first active popup
    /// decides and returns.
    /// </summary>
    public void SetCheck(bool isCheck) {
        if (myRoomController != null) {
            //강화창일때
            ItemPowerUpPopup itemPowerUpPopup = myRoomController
                .selectItemDetailPopup.powerUpPopup;
            if (itemPowerUpPopup.gameObject.activeSelf) {
                if (isCheck) {
                    print("powerup : " + itemPowerUpPopup.itemInfo.enchantLevel +
                        " m " + itemPowerUpPopup.powerUpItemLevel);
                        // A check is refused once the popup holds MAX_ITEM_COUNT slots, once its
                        // power-up level reaches MAX_ITEM_LEVEL, or once the target's enchant
                        // level is 5 or more. Unchecking is always accepted.
                        if (itemPowerUpPopup.GetCheckItemCount() >= ItemPowerUpPopup.MAX_ITEM_COUNT) {
                            return;
                        }

                        if (itemPowerUpPopup.powerUpItemLevel >=
                            ItemPowerUpPopup.MAX_ITEM_LEVEL || itemPowerUpPopup.itemInfo.enchantLevel >= 5) {
                            return;
                        }
                }

                // Flag, mark and popup list are updated together, so the popup's list matches what
                // the slot shows.
                this.isCheck = isCheck;
                checkMarkObject.SetActive(isCheck);

                if (isCheck) {
                    itemPowerUpPopup.AddCheckItemSlot(itemInfo);
                } else {
                    itemPowerUpPopup.RemoveCheckItemSlot(itemInfo);
                }

                return;
            }

            //판매,분해창일때
            SellDecompositionListPopup sellDecompositionListPopup = myRoomController.sellDecompositionListPopup;
            if (sellDecompositionListPopup.gameObject.activeSelf) {
                if (isCheck) {
                    // Only rods, costumes, unworn and unlocked MASTER items, or items whose
                    // isStoreSell is false can be checked here, and only while under the popup's
                    // limit.
                    if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() ||
                        itemInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode()
                        || (itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode() && itemInfo.isWear == false &&
                        itemInfo.isLock == false) || itemInfo.item.isStoreSell == false) {
                        if (sellDecompositionListPopup.GetCheckItemCount() >= SellDecompositionListPopup.MAX_ITEM_COUNT) {
                            return;
                        }
                    } else {
                        return;
                    }
                }

                this.isCheck = isCheck;
                checkMarkObject.SetActive(isCheck);

                if (isCheck) {
                    sellDecompositionListPopup.AddCheckItemSlot(itemInfo);
                } else {
                    sellDecompositionListPopup.RemoveCheckItemSlot(itemInfo);
                }

                return;
            }

            //임시인벤토리
            TempInventoryPopup tempInventoryPopup = myRoomController.tempInventoryPopup;
            // Both branches do the same thing, so every request is accepted. There is no return
            // here, so control continues to the compose check below.
            if (tempInventoryPopup.gameObject.activeSelf) {
                print("check : " + (isCheck == false));

                if (isCheck == false) {
                    this.isCheck = isCheck;
                    checkMarkObject.SetActive(isCheck);
                } else {
                    this.isCheck = isCheck;
                    checkMarkObject.SetActive(isCheck);
                }

                tempInventoryPopup.CheckItem(this, isCheck);
            }

            //합성
            ItemComposePopup itemComposePopup = myRoomController
                .selectItemDetailPopup.composePopup;
            // The compose target cannot pick itself (same invenSeq), and nothing can be picked
            // after the event ends. An uncheck with the second slot filled removes the pick.
            // Whenever the second slot is empty, this item is selected and the flag takes the
            // requested value. A check request while the second slot is filled does nothing.
            if (itemComposePopup.gameObject.activeSelf) {
                //자기자신과 합성불가
                if (itemComposePopup.itemInfo.invenSeq == itemInfo.invenSeq
                    || itemComposePopup.isEventEnd) {
                    return;
                } else {
                    if (isCheck == false && itemComposePopup.itemSlot2.gameObject.activeSelf) {
                        itemComposePopup.removeItem();
                        this.isCheck = isCheck;
                        checkMarkObject.SetActive(isCheck);
                    } else if (itemComposePopup.itemSlot2.gameObject.activeSelf == false) {
                        itemComposePopup.SelectItem(itemInfo);
                        this.isCheck = isCheck;
                        checkMarkObject.SetActive(isCheck);
                    }
                }

                return;
            }
        } else
        if (fishTankManagementPopup != null) {
            //강화창일때
            FishPowerUpPopup powerUpPopup = fishTankManagementPopup
                .selectItemDetailPopup.powerUpPopup;
            // Same limits as for items, except the level cap is tested with equality and there is
            // no enchant-level check.
            if (powerUpPopup.gameObject.activeSelf) {
                if (isCheck) {
                    if (powerUpPopup.GetCheckItemCount() >= FishPowerUpPopup.MAX_ITEM_COUNT) {
                        return;
                    }

                    if (powerUpPopup.powerUpItemLevel == FishPowerUpPopup.MAX_ITEM_LEVEL) {
                        return;
                    }
                }

                this.isCheck = isCheck;
                checkMarkObject.SetActive(isCheck);

                if (isCheck) {
                    powerUpPopup.AddCheckItemSlot(fishInfo);
                } else {
                    powerUpPopup.RemoveCheckItemSlot(fishInfo);
                }

                return;
            }

            //초월창일때
            FishTranscendPopup transcendPopup = fishTankManagementPopup
                .selectItemDetailPopup.transcendPopup;
            // The target fish cannot pick itself. Unlike compose, a selection needs an explicit
            // check request, and isEventEnd is not consulted.
            if (transcendPopup.gameObject.activeSelf)
            {
                if (transcendPopup.fishInfo.myFishSeq == fishInfo.myFishSeq)
                {
                    return;
                }

                if (isCheck == false && transcendPopup.itemSlot2.gameObject.activeSelf)
                {
                    transcendPopup.removeFish();
                    this.isCheck = isCheck;
                    checkMarkObject.SetActive(isCheck);
                }
                else
                    if (isCheck == true && transcendPopup.itemSlot2.gameObject.activeSelf == false)
                {
                    transcendPopup.SelectFish(fishInfo);
                    this.isCheck = isCheck;
                    checkMarkObject.SetActive(isCheck);
                }

                return;
            }

            //판매,분해창일때
            FishSellDecompositionListPopup sellDecompositionListPopup = fishTankManagementPopup.sellDecompositionListPopup;
            // Only unworn and unlocked fish can be checked, and the cap uses the item popup's
            // MAX_ITEM_COUNT constant.
            if (sellDecompositionListPopup.gameObject.activeSelf)
            {
                if (isCheck)
                {
                    if (fishInfo.isWear == false && fishInfo.isLock == false)
                    {
                        if (sellDecompositionListPopup.GetCheckItemCount() >= SellDecompositionListPopup.MAX_ITEM_COUNT)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                this.isCheck = isCheck;
                checkMarkObject.SetActive(isCheck);

                if (isCheck)
                {
                    sellDecompositionListPopup.AddCheckItemSlot(fishInfo);
                }
                else
                {
                    sellDecompositionListPopup.RemoveCheckItemSlot(fishInfo);
                }

                return;
            }

            //합성
            BattleFishComposePopup itemComposePopup = fishTankManagementPopup
                .selectItemDetailPopup.composePopup;
            // Same selection rules as item compose, with myFishSeq as the identity.
            if (itemComposePopup.gameObject.activeSelf) {
                //자기자신과 합성불가
                if (itemComposePopup.fishInfo.myFishSeq == fishInfo.myFishSeq ||
                    itemComposePopup.isEventEnd) {
                    return;
                } else {
                    if (isCheck == false && itemComposePopup.itemSlot2.gameObject.activeSelf) {
                        itemComposePopup.removeFish();
                        this.isCheck = isCheck;
                        checkMarkObject.SetActive(isCheck);
                    } else if (itemComposePopup.itemSlot2.gameObject.activeSelf == false) {
                        itemComposePopup.SelectFish(fishInfo);
                        this.isCheck = isCheck;
                        checkMarkObject.SetActive(isCheck);
                    }
                }

                return;
            }

            //강화창(상위버전-초월창)일때
            FishUpgradePopup upgradePopup = fishTankManagementPopup
                    .selectItemDetailPopup.upgradePopup;
            // Same selection rules as compose, applied to the upgrade popup.
            if (upgradePopup.gameObject.activeSelf)
            {
                //자기자신과 합성불가
                if (upgradePopup.fishInfo.myFishSeq == fishInfo.myFishSeq ||
                    upgradePopup.isEventEnd)
                {
                    return;
                }
                else
                {
                    if (isCheck == false && upgradePopup.itemSlot2.gameObject.activeSelf)
                    {
                        upgradePopup.removeFish();
                        this.isCheck = isCheck;
                        checkMarkObject.SetActive(isCheck);
                    }
                    else if (upgradePopup.itemSlot2.gameObject.activeSelf == false)
                    {
                        upgradePopup.SelectFish(fishInfo);
                        this.isCheck = isCheck;
                        checkMarkObject.SetActive(isCheck);
                    }
                }

                return;
            }

            //임시인벤토리
            TempInventoryPopup tempInventoryPopup = fishTankManagementPopup.tempInventoryPopup;
            // Reached only when none of the fish popups above is active; every request is accepted
            // and forwarded.
            if (tempInventoryPopup.gameObject.activeSelf)
            {
                print("check : " + (isCheck == false));

                if (isCheck == false)
                {
                    this.isCheck = isCheck;
                    checkMarkObject.SetActive(isCheck);
                }
                else
                {
                    this.isCheck = isCheck;
                    checkMarkObject.SetActive(isCheck);
                }

                tempInventoryPopup.CheckItem(this, isCheck);
            }
        }
    }

    /// <summary>
    /// Hides all three kit badges. Then each kit item type gets a fixed icon and its badge:
    /// power-up types show go_powerup, evolution types show go_evolution and upgrade types show
    /// go_transcendence. LINE and other types keep their icon. A null itemInfo throws inside the
    /// try and leaves everything hidden.
    /// </summary>
    private void SetKitInfo() {
        if (go_powerup != null) {
            go_powerup.SetActive(false);
        }

        if (go_evolution != null) {
            go_evolution.SetActive(false);
        }

        if (go_transcendence != null) {
            go_transcendence.SetActive(false);
        }

        try {
            switch (itemInfo.item.type) {
                case (int)Item.ITEM_TYPE.LINE: {
                    break;
                }

                case (int)Item.ITEM_TYPE.ROD_POWERUP_ITEM: {
                    itemIcon.sprite = Resources.Load<Sprite>("ItemImages/ic_rodpowerup_01");

                    // The badges are used here without the null checks above; if one is missing,
                    // the exception is swallowed after the icon has already changed.
                    go_powerup.SetActive(true);

                    break;
                }

                case (int)Item.ITEM_TYPE.MASTER_POWERUP_ITEM: {
                    itemIcon.sprite = Resources.Load<Sprite>("ItemImages/ic_itemicpowerup_01");

                    go_powerup.SetActive(true);

                    break;
                }

                case (int)Item.ITEM_TYPE.ROD_EVOLUTION_ITEM: {
                    itemIcon.sprite = Resources.Load<Sprite>("ItemImages/ic_rodpowerup_01");

                    go_evolution.SetActive(true);

                    break;
                }

                case (int)Item.ITEM_TYPE.MASTER_EVOLUTION_ITEM: {
                        itemIcon.sprite = Resources.Load<Sprite>("ItemImages/ic_itemicupgrade_01");

                    go_evolution.SetActive(true);

                    break;
                }

                case (int)Item.ITEM_TYPE.ROD_UPGRADE_ITEM: {
                    itemIcon.sprite = Resources.Load<Sprite>("ItemImages/ic_rodpowerup_01");

                    go_transcendence.SetActive(true);

                    break;
                }

                case (int)Item.ITEM_TYPE.MASTER_UPGRADE_ITEM: {
                    itemIcon.sprite = Resources.Load<Sprite>("ItemImages/ic_itemicmaxup_01");

                    go_transcendence.SetActive(true);

                    break;
                }
            }

            // Runs after the switch, so these two sequence numbers get their own sprites whatever
            // their type chose.
            if (itemInfo.item.itemSeq == 947) {
                itemIcon.sprite = Resources.Load<Sprite>("ItemImages/ic_specialpotion_str_01");
            } else
            if (itemInfo.item.itemSeq == 948) {
                itemIcon.sprite = Resources.Load<Sprite>("ItemImages/ic_specialpotion_dex_01");
            }
        }
        catch (Exception) {

        }
    }

    /// <summary>
    /// Hides only the object; the next SetItemInfoUI or SetFishInfoUI call re-evaluates the mark.
    /// </summary>
    public void NewMarkOff() {
        if (imageNewIcon != null) {
            imageNewIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Applies only the exp and level-up rule, not the tier-below-5 at enchant-5 rule used by
    /// SetItemInfoUI, so it can return false while the mark is shown. itemInfo must be non-null.
    /// </summary>
    public bool IsNew() {
        if (itemInfo.exp > 0 && itemInfo.IsLevelUpPossible()) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// For rods, scans the unique options in order and uses the first one whose wOptionID falls in
    /// 401–405, 411–415 or 421–425 to choose the badge sprite. If none matches, or the item is not
    /// a rod, the badge frame is hidden.
    /// </summary>
    private void CheckSkill(Item item) {
        if (item.type == Item.ITEM_TYPE.ROD.GetHashCode()) {
            Sprite resourceIcon = null;

            for (int i = 0; i < item.optionInfoUnique.Count; i++) {
                ItemOption iOption = item.optionInfoUnique[i];

                // Each range is exclusive at its low end: 400 matches nothing, while 401 and 405
                // match the first range.
                if (400 < iOption.wOptionID && iOption.wOptionID <= 405) {
                    //우선도
                    resourceIcon = Resources.Load<Sprite>("Images/ic_Special_03");
                } else
                if (410 < iOption.wOptionID && iOption.wOptionID <= 415) {
                    //감소
                    resourceIcon = Resources.Load<Sprite>("Images/ic_Special_01");
                } else
                if (420 < iOption.wOptionID && iOption.wOptionID <= 425) {
                    //회복
                    resourceIcon = Resources.Load<Sprite>("Images/ic_Special_02");
                }

                // If Resources.Load found nothing, resourceIcon is still null and the scan goes on
                // to the next option.
                if (resourceIcon != null) {
                    break;
                }
            }

            if (resourceIcon == null) {
                if (img_rodSkill != null) {
                    img_rodSkill.transform.parent.gameObject.SetActive(false);
                }
            } else {
                if (img_rodSkill != null) {
                    img_rodSkill.sprite = resourceIcon;
                }

                if (img_rodSkill != null) {
                    img_rodSkill.transform.parent.gameObject.SetActive(true);
                }
            }
        } else {
            if (img_rodSkill != null) {
                img_rodSkill.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
