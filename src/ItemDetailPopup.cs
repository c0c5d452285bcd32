/*
 * Shows the detail panel for one inventory item and carries out what its buttons trigger: equip,
 * unequip, use, lock, sell, decompose, and opening the power-up, upgrade and compose popups. An
 * entry point stores the item in itemInfo and calls a layout method. ShowItemInfo serves the
 * player's room or a game, ShowVistItemInfo serves another player's item, and ShowMakeItemInfo
 * serves crafting. Each layout method resets the panels, then fills the rod, line/lure or costume
 * panel by item type. Button presses arrive as integers in onClickButton. Server actions post
 * through ServerRequest, and their callbacks update UserInfo, refresh the room inventory and close
 * the popup.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects its inspector references to be assigned: the three panels, buttonUi, itemSlot and the
/// four sub-popups. checkBackKey, the layout methods and the button handlers use them directly.
/// </summary>
public class ItemDetailPopup : MonoBehaviour
{
    /// <summary>
    /// Written only by SetPowerUpButton while the layout is drawn, and read when the power-up
    /// button is pressed. The button therefore opens the popup that matches the label it was given.
    /// </summary>
    private ItemDetailPopup.POWERUP_BUTTON_TYPE powerUpButtonType;
    /// <summary>
    /// Shown by requestUsePotion after the server accepts a use request, with a flag telling
    /// whether any durability stat came back.
    /// </summary>
    public UsePotionPopup usePotionPopup;
    public ItemDetailPopup.RodUI rodUi;
    public ItemDetailPopup.LineLureUI lineLureUi;
    public ItemDetailPopup.CostumeUI costumeUi;
    public ItemDetailPopup.ButtonUI buttonUi;
    /// <summary>
    /// The large icon at the top of the panel, filled by SetItemIcon. The same slot is handed to
    /// the power-up, upgrade and compose popups when they are opened from here.
    /// </summary>
    public ItemSlot itemSlot;
    /// <summary>
    /// Checked first by checkBackKey, so an open dialog held here is dismissed before any other
    /// layer.
    /// </summary>
    private PopupTypeC PopupTypeC;
    /// <summary>
    /// The item on display. Every layout method, request and response callback reads this field at
    /// the time it runs. A new Show call made while a request is pending changes which item that
    /// callback updates.
    /// </summary>
    private ItemInfo itemInfo;
    public ItemPowerUpPopup powerUpPopup;
    public ItemUpgradePopup upgradePopup;
    public ItemComposePopup composePopup;
    public CostumeViewPopup costumeViewPopup;
    public GameObject go_title_equipBg;
    [HideInInspector]
    public MyRoomController myRoomController;
    /// <summary>
    /// True when ShowItemInfo was called from a game scene. It selects SetUIInGame, and it makes
    /// the wear button leave for the room instead of sending an equip request.
    /// </summary>
    private bool isInGame;
    [HideInInspector]
    public renrira.GameManager gameManager;
    /// <summary>
    /// Set by ShowVistItemInfo and cleared only by SetInitOnClickCloseDelegate. While it is set,
    /// Close just hides the popup and the box layout hides the wear button.
    /// </summary>
    private bool isVisit;
    /// <summary>
    /// Passed to itemSlot.SetItemInfoUI for items drawn in the normal branch of SetItemIcon. It
    /// stays 0 unless a visit call supplied a gender.
    /// </summary>
    private int visitGender;
    /// <summary>
    /// Item-select mode, set through SetItemSelectMode. In this mode ShowItemInfo hides the wear
    /// button and lock toggle, setLockIcon does nothing, and Close only hides the popup.
    /// </summary>
    private bool isItemSelect;
    /// <summary>
    /// Optional callback run by the CLOSE button before Close. It is cleared by
    /// SetInitOnClickCloseDelegate.
    /// </summary>
    private ItemDetailPopup.OnClickCloseDelegate onClickCloseDelegate;
    private static ServerRequest.wwwResultDelegate wx;
    /// <summary>
    /// Number of option rows in the rod panel. SetRodData loops exactly this many times, so options
    /// past the third are not shown, and rows with no matching option are hidden.
    /// </summary>
    private readonly int ROD_RANDOMOPTION_MAX_COUNT = 3;

    /// <summary>
    /// Read-only view of another player's item. isVisit stays true after this call, so later Close
    /// calls only hide the popup until SetInitOnClickCloseDelegate clears it.
    /// </summary>
    public void ShowVistItemInfo(ItemInfo itemInfo, bool isVisibleCloseButton = true, int gender = 0)
    {
        this.itemInfo = itemInfo;
        this.isVisit = true;
        this.visitGender = gender;
        // Builds the layout before the popup and its parent are activated, so the first visible
        // frame already shows this item.
        this.SetUIVisit();
        this.gameObject.SetActive(true);
        // The popup sits under a container object, which must be active as well or the popup stays
        // invisible.
        this.gameObject.transform.parent.gameObject.SetActive(true);
        if(this.go_title_equipBg != null)
            this.go_title_equipBg.SetActive(false);
        // Callers may hide the close button, for example when the surrounding screen supplies its
        // own way out.
        this.buttonUi.closeButton.SetActive(isVisibleCloseButton);
    }

    /// <summary>
    /// Main entry for the player's own items. With isInGame true it draws the reduced in-game
    /// layout; otherwise it draws the full room layout. A null myRoomController skips all room-side
    /// menu and selection updates.
    /// </summary>
    public void ShowItemInfo(ItemInfo itemInfo, MyRoomController myRoomController = null, bool isInGame = false, renrira.GameManager gameManager = null)
    {
        this.itemInfo = itemInfo;
        this.isInGame = isInGame;
        this.gameManager = gameManager;
        this.myRoomController = myRoomController;
        // Turns the lock toggle on before layout. SetUIInGame and the box layout switch it off
        // again, and item-select mode hides it at the end.
        this.visibleLock(true);
        if(!isInGame)
            this.SetUI();
        else
            this.SetUIInGame();
        // The equipped-title banner is shown only for items currently worn.
        if(this.go_title_equipBg != null)
            this.go_title_equipBg.SetActive(itemInfo.isWear);
        this.gameObject.SetActive(true);
        ((Component) this.gameObject.transform.parent).gameObject.SetActive(true);
        if(myRoomController != null)
        {
            // Swaps the room's bottom bar to the item menu and closes other bottom popups, so only
            // this detail view is open.
            myRoomController.bottomItemMenu.SetActive(true);
            myRoomController.bottomCharacterMenu.SetActive(false);
            myRoomController.removeOtherBottomPopup();
            // GetHashCode on these enums serves as their integer value. When the character tab is
            // selected, the character model is hidden so it does not overlap the panel.
            if(myRoomController.selectBottomTab == MyRoomController.EQUIP_BOTTOM_TAB.CHARACTER.GetHashCode())
            {
                myRoomController.character.gameObject.SetActive(false);
            }
        }
        // Outside item-select mode the method ends here. In select mode, the wear button and lock
        // toggle are hidden after SetUI has run, so the layout cannot show them again.
        if(!this.isItemSelect)
            return;
        this.buttonUi.wear.gameObject.SetActive(false);
        this.visibleLock(false);
    }

    public void SetItemSelectMode(bool isItemSelect)
    {
        this.isItemSelect = isItemSelect;
    }

    /// <summary>
    /// Makes the decomposition button non-interactable whatever its visibility. Rod, master and
    /// costume layouts call it, and so does the lock response.
    /// </summary>
    public void checkDecomposition()
    {
        this.buttonUi.decomposition.interactable = false;
    }

    /// <summary>
    /// Back-key handler. It closes the topmost layer it finds and returns true. It returns false
    /// only when this popup and all its sub-popups are already hidden, so the caller can handle the
    /// key itself.
    /// </summary>
    public bool checkBackKey()
    {
        // Order sets priority: confirmation dialog, power-up, upgrade, compose, costume view, the
        // room's sell/decompose list, and finally this popup.
        if(this.PopupTypeC != null && this.PopupTypeC.gameObject.activeSelf)
        {
            this.PopupTypeC.gameObject.SetActive(false);
            return true;
        }
        if(this.powerUpPopup.gameObject.activeSelf)
        {
            this.powerUpPopup.Close();
            return true;
        }
        if(this.upgradePopup.gameObject.activeSelf)
        {
            this.upgradePopup.Close();
            return true;
        }
        if(this.composePopup.gameObject.activeSelf)
        {
            this.composePopup.Close();
            return true;
        }
        if(this.costumeViewPopup.gameObject.activeSelf)
        {
            this.costumeViewPopup.Close();
            return true;
        }
        // The sell/decompose list belongs to the room controller, so it is checked only when one
        // is attached.
        if(this.myRoomController != null && this.myRoomController.sellDecompositionListPopup.gameObject.activeSelf)
        {
            this.myRoomController.sellDecompositionListPopup.Close();
            return true;
        }
        if(this.gameObject.activeSelf)
        {
            this.Close();
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Closes the panel and restores the room's bottom menus and selection. isPowerUp true skips
    /// reopening the room's bottom popup; every call shown here uses the default false.
    /// </summary>
    public void Close(bool isPowerUp = false)
    {

        Debug.Log("isItemSelect - " + isItemSelect);

        // Visit and item-select views never touched the room state, so hiding the popup is enough.
        if(this.isVisit || this.isItemSelect)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            // Hides the room's own selectItemDetailPopup reference, which need not be this
            // instance.
            if (this.myRoomController != null)
                this.myRoomController.selectItemDetailPopup.gameObject.SetActive(false);

            if (this.myRoomController != null)
            {
                // Puts back the default inventory buttons and swaps the bottom bar from the item
                // menu back to the character menu, the reverse of ShowItemInfo.
                this.myRoomController.SetOnDefaultInventoryButtons();
                this.myRoomController.bottomItemMenu.SetActive(false);
                this.myRoomController.bottomCharacterMenu.SetActive(true);

                Debug.Log("haha" + isPowerUp);

                if (!isPowerUp)
                {
                    this.myRoomController.OnSelectBottomPopup();
                }

                // Clears the inventory slot highlight and the controller's selected-slot
                // reference.
                if (this.myRoomController.itemSlotSelect != null)
                {
                    this.myRoomController.itemSlotSelect.SetSelect(false);
                    this.myRoomController.itemSlotSelect = (ItemSlot)null;
                }
                // Worn items are highlighted in the equip slot list rather than the inventory. The
                // slot whose item has the same invenSeq is deselected.
                if (this.itemInfo.isWear)
                {
                    for (int index = 0; index < this.myRoomController.equipItemSlotList.Length; ++index)
                    {
                        // An exception from any one slot is logged and the loop moves on, so one
                        // bad slot cannot stop the rest from being deselected.
                        try
                        {
                            if (this.myRoomController.equipItemSlotList[index].itemInfo.invenSeq == this.itemInfo.invenSeq)
                            {
                                this.myRoomController.equipItemSlotList[index].SetSelect(false);
                                this.myRoomController.itemSlotSelect = (ItemSlot)null;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Debug.Log("setui error : " + ex.ToString());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Receives the button id as an int and casts it to ITEM_POPUP_BUTTON_TYPE. For example, 2 is
    /// WEAR and 10 is LOCK, so the enum's order must match the ids wired to the buttons.
    /// </summary>
    public void onClickButton(int type)
    {
        switch((ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE) type)
        {
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.CLOSE:
                Debug.Log("ITEM_POPUP_BUTTON_TYPE.CLOSE");
                // The close callback runs before Close, while itemInfo and the room state are
                // still as they were.
                if(this.onClickCloseDelegate != null)
                {
                    Debug.Log("onClickCloseDelegateonClickCloseDelegateonClickCloseDelegateonClickCloseDelegate");
                    this.onClickCloseDelegate();
                }
                this.Close();
                break;
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.SELL:
                // Switches the room into sell mode, ticks this item's inventory slot and adds the
                // item to the pending sell list. It does nothing when there is no room controller.
                if(this.myRoomController != null)
                {
                    this.myRoomController.OnClickSell();
                    ItemSlot itemSlot = this.myRoomController.FindItemSlot(this.itemInfo);
                    itemSlot.checkMarkObject.SetActive(true);
                    itemSlot.isCheck = true;
                    this.myRoomController.sellDecompositionListPopup.AddCheckItemSlot(this.itemInfo);
                }
                break;
            // Only hides the popup; no room state is restored.
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.OPTION:
                Debug.Log("??");
                this.gameObject.SetActive(false);
                break;
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.POWERUP:
                // The shared power-up button opens whichever flow SetPowerUpButton chose for this
                // item during layout.
                switch(this.powerUpButtonType)
                {
                    case ItemDetailPopup.POWERUP_BUTTON_TYPE.POWERUP:
                        this.gameObject.SetActive(false);
                        if(this.myRoomController != null)
                        {
                            // For equipment types, the room is moved to the rod equip sub-tab
                            // before the popup opens. The POWERUP path also calls SetOnDetailClose
                            // first.
                            switch((Item.ITEM_TYPE) this.itemInfo.item.type)
                            {
                                case Item.ITEM_TYPE.ROD:
                                case Item.ITEM_TYPE.LINE:
                                case Item.ITEM_TYPE.LURE:
                                case Item.ITEM_TYPE.MASTER:
                                    Debug.Log("POWERUP");
                                    this.myRoomController.SetOnDetailClose();
                                    this.myRoomController.OnClickEquipSubTab(MyRoomController.EQUIP_SUB_TAB.ROD.GetHashCode());
                                    break;
                            }
                        }
                        // The popup opens whether or not a room controller is attached; the
                        // controller may be passed as null.
                        this.powerUpPopup.ShowPopup(this.itemSlot, this.myRoomController);
                        // In the item tutorial at the touch-growth step, pressing the button
                        // advances the tutorial one step.
                        if(Statics.IsTutorial() && this.myRoomController.lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.ITEM && this.myRoomController.lobbyController.tutorialManager.GetItemTutorialStep() == TutorialManager.ITEM_STEP.TOUCH_GROWTH_BTN)
                        {
                            this.myRoomController.lobbyController.tutorialManager.SetItemTutorialNextStep();
                            break;
                        }
                        break;
                    case ItemDetailPopup.POWERUP_BUTTON_TYPE.UPGRADE:
                        Debug.Log("upgrade");
                        this.gameObject.SetActive(false);
                        if(this.myRoomController != null)
                        {
                            switch((Item.ITEM_TYPE) this.itemInfo.item.type)
                            {
                                case Item.ITEM_TYPE.ROD:
                                case Item.ITEM_TYPE.LINE:
                                case Item.ITEM_TYPE.LURE:
                                case Item.ITEM_TYPE.MASTER:
                                    this.myRoomController.OnClickEquipSubTab(MyRoomController.EQUIP_SUB_TAB.ROD.GetHashCode());
                                    break;
                            }
                        }
                        this.upgradePopup.ShowPopup(this.itemSlot, this.itemInfo, this.myRoomController);
                        break;
                    // Compose sends rods to the ROD sub-tab but lines, lures and masters to the
                    // ETC sub-tab, unlike the power-up and upgrade paths.
                    case ItemDetailPopup.POWERUP_BUTTON_TYPE.COMPOSE:
                        this.gameObject.SetActive(false);
                        if(this.myRoomController != null)
                        {
                            switch((Item.ITEM_TYPE) this.itemInfo.item.type)
                            {
                                case Item.ITEM_TYPE.ROD:
                                    this.myRoomController.OnClickEquipSubTab(MyRoomController.EQUIP_SUB_TAB.ROD.GetHashCode());
                                    break;
                                case Item.ITEM_TYPE.LINE:
                                case Item.ITEM_TYPE.LURE:
                                case Item.ITEM_TYPE.MASTER:
                                    this.myRoomController.OnClickEquipSubTab(MyRoomController.EQUIP_SUB_TAB.ETC.GetHashCode());
                                    break;
                            }
                        }
                        this.composePopup.ShowPopup(this.itemSlot, this.itemInfo, this.myRoomController);
                        break;
                }
                break;
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.WEAR:
                Debug.Log("ITEM_POPUP_BUTTON_TYPE.WEAR - " + isInGame);
                // From a game scene the wear button does not equip. It closes the panel and opens
                // the room through the game manager.
                if(isInGame)
                {
                    this.Close();
                    this.gameManager.ShowMyRoom();
                    break;
                }
                if(this.itemInfo.item.type == Item.ITEM_TYPE.USE_ITEM.GetHashCode())
                {
                    // A buff of the same potion type is already running (count > 0), so the player
                    // confirms before the request is sent. The request goes out only on OK.
                    if(UserInfo.Instance().getPotionBuff(this.itemInfo.item.GetPotionBuffType()) > 0)
                    {
                        // The dialog is parented beside this popup. Both answers close it, and
                        // only OK sends the request, before the dialog closes.
                        PopupTypeC popup = global::PopupTypeC.Create(this.transform.parent);
                        PopupTypeC.OnDialogSelect s = (PopupTypeC.OnDialogSelect)(resultType =>
                        {
                            if(resultType == PopupTypeC.RESULT_TYPE.OK)
                            {
                                this.requestUsePotion();
                                popup.close();
                            }
                            else
                                popup.close();
                        });
                        popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, Localization.Instance.Get("myroom_using_potion"), s, string.Empty);
                        break;
                    }
                    else
                    {
                        // No buff of that type is running, so the item is used at once.
                        this.requestUsePotion();
                        break;
                    }
                }
                else if(this.itemInfo.item.type == Item.ITEM_TYPE.POINT_USER_ITEM.GetHashCode())
                {
                    // This item type is used without the buff confirmation.
                    this.requestUsePotion();
                    break;
                }
                else if(this.itemInfo.item.type == Item.ITEM_TYPE.BOX_ITEM.GetHashCode())
                {
                    // For box items the button only logs here; no request is sent.
                    Debug.Log("box open");
                    break;
                }
                else if(this.itemInfo.isWear)
                {
                    this.requestUnEquip();
                    break;
                }
                else
                {
                    if(this.gameManager != null)
                    {
                        Debug.Log("gameManagergameManagergameManagergameManagergameManagergameManager");
                    }

                    // In the rod equip tutorial at its EQUIP step, the tutorial advances before
                    // the request is sent. It advances even if the server later rejects the equip.
                    if(Statics.IsTutorial() && this.gameManager != null && this.gameManager.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD && this.gameManager.tutorialManager.GetEquipTutorialStep() == TutorialManager.EQUIP_TUTORIAL_STEP.EQUIP)
                    {
                        this.gameManager.tutorialManager.SetEquipRodTutorialNextStep();
                    }

                    this.requestEquip();
                    break;
                }
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.DECOMPOSE:
                // Mirrors SELL, but puts the room into decomposition mode before ticking the slot
                // and adding the item to the list.
                if(this.myRoomController != null)
                {
                    this.myRoomController.OnClickDecomposition();
                    ItemSlot itemSlot = this.myRoomController.FindItemSlot(this.itemInfo);
                    itemSlot.checkMarkObject.SetActive(true);
                    itemSlot.isCheck = true;
                    this.myRoomController.sellDecompositionListPopup.AddCheckItemSlot(this.itemInfo);
                    break;
                }
                break;
            // UPGRADE and EVOLUTION both open the upgrade popup with this item.
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.UPGRADE:
                this.gameObject.SetActive(false);
                this.upgradePopup.ShowPopup(this.itemSlot, this.itemInfo, this.myRoomController);
                break;
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.EVOLUTION:
                this.gameObject.SetActive(false);
                this.upgradePopup.ShowPopup(this.itemSlot, this.itemInfo, this.myRoomController);
                break;
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.LOCK:
                // Asks for the opposite of the current lock state. itemInfo.isLock changes only
                // when the server answers in RequestItemLock.
                this.RequestItemLock(!this.itemInfo.isLock);
                break;
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.SHOP:
                if(this.myRoomController != null)
                {
                    // Shop and make are room features; without a room controller these buttons do
                    // nothing.
                    this.myRoomController.ShowShop();
                    break;
                }
                break;
            case ItemDetailPopup.ITEM_POPUP_BUTTON_TYPE.MAKE:
                if(this.myRoomController != null)
                {
                    this.myRoomController.OnClickItemMake();
                    break;
                }
                break;
        }
    }

    /// <summary>
    /// Applies a confirmed equip (isClear false) or unequip (isClear true) to local state and the
    /// room, then closes the popup. It is called only from the equip and unequip responses.
    /// </summary>
    private void ItemChange(bool isClear)
    {
        // The room controller is looked up in the scene, separately from the myRoomController
        // field. Both are used below, so both must exist when a response arrives.
        MyRoomController objectOfType = (MyRoomController) Object.FindObjectOfType(typeof (MyRoomController));
        // On unequip, setEquip is given an explicit null second argument. On equip, the
        // one-argument form is used.
        if(isClear)
            UserInfo.Instance().setEquip(this.itemInfo, (ItemInfo) null);
        else
            UserInfo.Instance().setEquip(this.itemInfo);
        objectOfType.OnClickItemChange(this.itemInfo, isClear);
        // Rebuilds the inventory list on the tab that matches this item's type, so the worn marks
        // written by the response show at once.
        this.myRoomController.SetInventory(UserInfo.Instance().getItems(), MyRoomController.getInventoryIndexToItemType(this.itemInfo.item.type));
        this.myRoomController.setStatus();
        // Only an equipped costume changes the character's look; unequipping leaves the model as
        // it is.
        if(this.itemInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode() && !isClear)
            this.myRoomController.setCharacterCostume(this.itemInfo.item);
        // After any equip, the character is reset to the standing idle animation.
        if(!isClear)
            this.myRoomController.character.anim.Play("m_stand_idle");
        // Close runs last. Code in the response after ItemChange keeps running with the popup
        // already hidden.
        this.Close();
    }

    /// <summary>
    /// Overload used by the wear button; it passes -1.
    /// </summary>
    public void requestEquip()
    {
        this.requestEquip(-1);
    }

    /// <summary>
    /// Sends the equip request with the access token, the selected character and the item's
    /// invenSeq. A progress indicator is shown here, and every path of the response stops it.
    /// </summary>
    public void requestEquip(int potionIndex)
    {
        Statics.ShowProgress((Transform)this.transform.parent);
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dictionary.Add(Param.CHOOSE_CHARACTER, UserInfo.Instance().selectCharacter.ToString() + string.Empty);
        Debug.Log("누가입니:" + UserInfo.Instance().selectCharacter.ToString() + " / " + this.itemInfo.invenSeq);
        dictionary.Add(Param.INVEN_SEQ, this.itemInfo.invenSeq.ToString() + string.Empty);
        // The request and any error UI it raises are tied to this component and the popup's parent
        // transform.
        ServerRequest serverRequest = new ServerRequest(this, this.transform.parent);
        serverRequest.OnDone = (ServerRequest.wwwResultDelegate) ((www, resultCode) =>
        {
            Debug.Log("requestEquip OnDone");
            // Transport failures only stop the progress indicator; no local state changes.
            if(resultCode != NetworkData.RESULT_OK)
            {
                Statics.StopProgress();
            }
            else
            {
                // The reply body is trimmed before LitJson parses it. Status 0 is the only value
                // acted on; any other status leaves state as it is.
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                Debug.Log("URL_EQUIP_ITEM status : " + status);
                switch (status)
                {
                    case -1:
                        break;
                    case 0:
                        // Marks the item the server reports as equipped as worn in the UserInfo
                        // item map. An invenSeq not in the map is ignored.
                        if (jsonData.Keys.Contains(Param.INVEN_SEQ))
                        {
                            int key = int.Parse(jsonData[Param.INVEN_SEQ].ToString());
                            if (UserInfo.Instance().getItems().ContainsKey(key))
                            {
                                ItemInfo allItemInven = UserInfo.Instance().getItems()[key];
                                allItemInven.isWear = true;
                            }
                        }

                        // When equipping replaced another item, the server names the one taken
                        // off, and it is marked not worn. Without this, two items of the same kind
                        // would both show as worn.
                        if(jsonData.Keys.Contains(Param.UNEQUIP_INVEN_SEQ))
                        {
                            int key = int.Parse(jsonData[Param.UNEQUIP_INVEN_SEQ].ToString());
                            if(UserInfo.Instance().getItems().ContainsKey(key))
                            {
                                ItemInfo allItemInven = UserInfo.Instance().getItems()[key];
                                allItemInven.isWear = false;
                            }
                        }

                        // Local equip bookkeeping and room refresh happen before the message, so
                        // the toast appears over the updated inventory.
                        this.ItemChange(false);
                        string msg = string.Format(Localization.Instance.Get("myroom_message_equip"), this.itemInfo.item.getPrintName());
                        this.ShowMessage(msg);
                        // Finds the equip slot now holding this item and plays its light and
                        // select animations. As in Close, a throwing slot is logged and skipped.
                        for(int index = 0; index < this.myRoomController.equipItemSlotList.Length; ++index)
                        {
                            try
                            {
                                if(this.myRoomController.equipItemSlotList[index].itemInfo.invenSeq == this.itemInfo.invenSeq)
                                {
                                    this.myRoomController.itemSlotSelect = null;
                                    this.myRoomController.equipItemSlotList[index].SetSelect(false);
                                    this.myRoomController.equipItemSlotList[index].StartAnimationLight();
                                    this.myRoomController.equipItemSlotList[index].StartAnimationSelect();
                                }
                            }
                            catch(System.Exception ex)
                            {
                                Debug.Log("setui error : " + ex.ToString());
                            }
                        }
                        // Lets the game recalculate its special buff after the gear change, when
                        // the room is running inside a game.
                        if(this.myRoomController.gameManager != null)
                            this.myRoomController.gameManager.ChangeSpecialBuff();
                        // During the rod equip tutorial, a successful equip records tutorial step
                        // 4 on the server.
                        if(Statics.IsTutorial() && this.gameManager != null && this.gameManager.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD)
                            this.RequestUpdateStep(4);
                        // Reports the new fishing grade to the achievement system after every
                        // successful equip.
                        AchieveManager.Instance.SetAchieveFishingPower(UserInfo.Instance().getFishingGrade());
                        break;
                }
                Statics.StopProgress();
            }
        });
        serverRequest.POST(NetworkData.URL_EQUIP_ITEM, dictionary);
    }

    /// <summary>
    /// Sends an unequip request for this item. A status-0 reply names the item taken off, clears
    /// its worn flag and runs ItemChange(true).
    /// </summary>
    private void requestUnEquip()
    {
        Statics.ShowProgress((Transform)this.transform.parent);
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dictionary.Add(Param.INVEN_SEQ, this.itemInfo.invenSeq.ToString() + string.Empty);
        ServerRequest serverRequest = new ServerRequest(this, this.transform.parent);
        serverRequest.OnDone = (ServerRequest.wwwResultDelegate) ((www, resultCode) =>
        {
            Debug.Log("URL_UNEQUIP_ITEM ????");

                if (resultCode != NetworkData.RESULT_OK)
                {
                    // Error and timeout are only told apart in the log; both end with the progress
                    // indicator stopped.
                    if (resultCode == NetworkData.RESULT_ERROR)
                        Debug.Log("URL_UNEQUIP_ITEM RESULT_ERROR");
                    else if (resultCode == NetworkData.RESULT_TIMEOUT)
                        Debug.Log("URL_UNEQUIP_ITEM RESULT_TIMEOUT");
                    Statics.StopProgress();
                }
                else
                {
                    JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                    Debug.Log("URL_UNEQUIP_ITEM status : " + status);
                    switch (status)
                    {
                        case -1:
                            break;
                        case 0:
                            // The item to mark as unworn comes from the reply, not from
                            // this.itemInfo.
                            int key = int.Parse(jsonData[Param.UNEQUIP_INVEN_SEQ].ToString());
                            if (UserInfo.Instance().getItems().ContainsKey(key))
                            {
                                ItemInfo allItemInven = UserInfo.Instance().getItems()[key];
                                allItemInven.isWear = false;
                            }

                            // Unequip refresh and close happen before the message, as in the equip
                            // path.
                            this.ItemChange(true);
                            Debug.Log("URL_UNEQUIP_ITEM OK");
                            string msg = string.Format(Localization.Instance.Get("myroom_message_unequip"), this.itemInfo.item.getPrintName());
                            this.ShowMessage(msg);
                            break;
                    }
                    Statics.StopProgress();
                }
        });
        serverRequest.POST(NetworkData.URL_UNEQUIP_ITEM, dictionary);
        Debug.Log("URL_UNEQUIP_ITEM POST");
    }

    /// <summary>
    /// Consumes this item on the server. On status 0, the buff list and any permanent stat values
    /// from the reply are stored, and the item is removed locally. The popup closes and the
    /// use-result popup opens.
    /// </summary>
    private void requestUsePotion()
    {
        Statics.ShowProgress((Transform)this.transform.parent);
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dictionary.Add(Param.INVEN_SEQ, this.itemInfo.invenSeq.ToString() + string.Empty);
        ServerRequest serverRequest = new ServerRequest(this, this.transform.parent);
        serverRequest.OnDone = (ServerRequest.wwwResultDelegate) ((www, resultCode) =>
        {
            Debug.Log("requestUsePosion OnDone");

            if(resultCode != NetworkData.RESULT_OK)
            {
                Statics.StopProgress();
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                switch (status)
                {
                    case -1:
                        break;
                    case 0:
                        // The reply's buff list replaces the stored one when present, so later
                        // confirmation checks see the new buff.
                        if (jsonData.Keys.Contains(Param.BUFF_LIST))
                        {
                            JsonData jsonData1 = jsonData[Param.BUFF_LIST];
                            UserInfo.Instance().updatePotionBuffList(jsonData1);
                        }
                        // Set when any of the three durability values came back. The use popup
                        // receives it to tell a permanent stat item from a timed buff.
                        bool flag = false;
                        if (jsonData.Keys.Contains(Param.ADD_ATK_DURABILITY))
                        {
                            UserInfo.Instance().eternalAtk = int.Parse(jsonData[Param.ADD_ATK_DURABILITY].ToString());
                            flag = true;
                        }
                        if (jsonData.Keys.Contains(Param.ADD_STR_DURABILITY))
                        {
                            UserInfo.Instance().eternalStr = int.Parse(jsonData[Param.ADD_STR_DURABILITY].ToString());
                            flag = true;
                        }
                        if (jsonData.Keys.Contains(Param.ADD_DEX_DURABILITY))
                        {
                            UserInfo.Instance().eternalDex = int.Parse(jsonData[Param.ADD_DEX_DURABILITY].ToString());
                            flag = true;
                        }
                        System.Collections.Generic.List<ItemInfo> itemInfoList = new System.Collections.Generic.List<ItemInfo>();
                        // Removes the consumed item from UserInfo and from the room's inventory
                        // view. Both are needed so the list and the data agree.
                        UserInfo.Instance().getItems().Remove(this.itemInfo.invenSeq);
                        itemInfoList.Add(this.itemInfo);
                        this.myRoomController.RemoveItems(itemInfoList);
                        // Close runs before the use popup opens. itemInfo is still read afterwards
                        // for the popup and is not cleared by Close.
                        this.Close();
                        this.usePotionPopup.ShowUsePotionPopup(this.itemInfo.item, flag);
                        this.myRoomController.setStatus();
                        break;
                }
                Statics.StopProgress();
            }
        });
        serverRequest.POST(NetworkData.URL_USE_ITEM, dictionary);
    }

    /// <summary>
    /// Records a tutorial step on the server. The step is written to UserInfo only on status 0. It
    /// shows no progress indicator of its own but stops the shared one when the response arrives.
    /// </summary>
    public void RequestUpdateStep(int step)
    {
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dictionary.Add(Param.TUTORIAL_STEP, step.ToString());
        // Unlike the item requests, this one is tied to this popup's own transform instead of its
        // parent.
        ServerRequest serverRequest = new ServerRequest(this, this.transform);
        serverRequest.OnDone = (ServerRequest.wwwResultDelegate) ((www, resultCode) =>
        {

                if (resultCode != NetworkData.RESULT_OK)
                {
                    Statics.StopProgress();
                }
                else
                {
                    JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                    switch (status)
                    {
                        case -1:
                            Statics.StopProgress();
                            break;
                        case 0:
                            UserInfo.Instance().tutorialStep = step;
                            break;
                    }
                    Statics.StopProgress();
                }
            });
        serverRequest.POST(NetworkData.URL_UPDATE_TUTORIAL_M, dictionary);
    }

    private void RquiplItem()
    {
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dictionary.Add(Param.INVEN_SEQ, this.itemInfo.invenSeq.ToString() + string.Empty);
        ServerRequest serverRequest = new ServerRequest(this, this.transform.parent);
        serverRequest.OnDone = (ServerRequest.wwwResultDelegate) ((www, resultCode) =>
        {
            Debug.Log("RquiplItem OnDone");

                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                }
            });
        serverRequest.POST(NetworkData.URL_EQUIP_ITEM, dictionary);
    }

    /// <summary>
    /// Toggles the item's lock on the server. The new state comes from the reply's LOCK_YN field,
    /// not from the isLock argument.
    /// </summary>
    private void RequestItemLock(bool isLock)
    {
        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
        dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        dictionary.Add(Param.INVEN_SEQ, this.itemInfo.invenSeq.ToString() + string.Empty);
        ServerRequest serverRequest = new ServerRequest(this, this.transform.parent);
        serverRequest.OnDone = (ServerRequest.wwwResultDelegate) ((www, resultCode) =>
        {
            Debug.Log("URL_LOCK_ITEM OnDone");

                if (resultCode == NetworkData.RESULT_OK)
                {
                    JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
                    int status = -1;
                    int.TryParse(jsonData[Param.STATUS].ToString(), out status);
                    switch (status)
                    {
                        case 0:
                            // A LOCK_YN of 1 means locked; any other number means unlocked.
                            this.itemInfo.isLock = int.Parse(jsonData[Param.LOCK_YN].ToString()) == 1 ? true : false;
                            // Animates the toggle, reapplies the decomposition state and rebuilds
                            // the inventory tab so the slot's lock mark matches. The top icon is
                            // then redrawn with isNew false.
                            this.setLockIcon(this.itemInfo.isLock, true);
                            this.checkDecomposition();
                            this.myRoomController.SetInventory(UserInfo.Instance().getItems(), MyRoomController.getInventoryIndexToItemType(this.itemInfo.item.type));
                            this.SetItemIcon(this.itemInfo, true, true, true, false, true);
                            break;
                    }
                }
            });
        serverRequest.POST(NetworkData.URL_LOCK_ITEM, dictionary);
    }

    /// <summary>
    /// Moves the lock slider, swaps the lock and unlock images and sets sell visibility. With
    /// isAnimation, the slider starts at the opposite rest position and the animator plays the
    /// transition; without it, the animator is off and the slider is placed at its rest position.
    /// </summary>
    public void setLockIcon(bool isLock, bool isAnimation)
    {
        // In item-select mode the lock toggle is hidden by ShowItemInfo, so nothing here is
        // updated.
        if(this.isItemSelect)
            return;
        // vector3_1 is the rest position when locked and the start point of the unlock animation;
        // vector3_2 is the reverse. Example: locking with animation places the slider at -14.9
        // before playing the lock animation.
        Vector3 vector3_1 = new Vector3(16.3f, 0.0f, 0.0f);
        Vector3 vector3_2 = new Vector3(-14.9f, 0.0f, 0.0f);
        if(isLock)
        {
            if(isAnimation)
            {
                this.buttonUi.sliderLock.transform.localPosition = vector3_2;
                this.buttonUi.animatorLock.enabled = true;
                this.buttonUi.animatorLock.Play("item_lock_ani");
            }
            else
            {
                this.buttonUi.animatorLock.enabled = false;
                this.buttonUi.sliderLock.transform.localPosition = vector3_1;
            }
            this.buttonUi.imageLock.gameObject.SetActive(true);
            this.buttonUi.imageUnLock.gameObject.SetActive(false);
            // A locked item cannot be sold, so the sell button is hidden while a room is attached.
            if(this.myRoomController != null)
                this.setEnableButton(false, this.buttonUi.sell);
        }
        else
        {
            if(isAnimation)
            {
                this.buttonUi.sliderLock.transform.localPosition = vector3_1;
                this.buttonUi.animatorLock.enabled = true;
                this.buttonUi.animatorLock.Play("item_unlock_ani");
            }
            else
            {
                this.buttonUi.animatorLock.enabled = false;
                this.buttonUi.sliderLock.transform.localPosition = vector3_2;
            }
            this.buttonUi.imageLock.gameObject.SetActive(false);
            this.buttonUi.imageUnLock.gameObject.SetActive(true);
            // Unlocking shows sell again only for items that are not worn, since worn items stay
            // unsellable.
            if(!this.itemInfo.IsWear() && this.myRoomController != null)
                this.setEnableButton(true, this.buttonUi.sell);
        }
    }

    /// <summary>
    /// Shows a short toast under the popup's grandparent, so it sits above the popup container
    /// rather than inside it.
    /// </summary>
    private void ShowMessage(string msg)
    {
        Transform transform = this.gameObject.transform.parent.parent;
        CommonMessagePopup commonMessagePopup = CommonMessagePopup.Create(transform);
        // During the rod equip tutorial at step TEXT_03, the toast's done callback reactivates the
        // tutorial overlay. Otherwise no callback is given. The value 1.5 is passed through to the
        // toast unchanged.
        if(Statics.IsTutorial() && this.gameManager != null && this.gameManager.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD && this.gameManager.tutorialManager.GetEquipTutorialStep() == TutorialManager.EQUIP_TUTORIAL_STEP.TEXT_03)
            commonMessagePopup.ShowItemSlotPlusMessage(msg, new CommonMessagePopup.OnDone(this.OnEquipEnd), 1.5f);
        else
            commonMessagePopup.ShowItemSlotPlusMessage(msg, (CommonMessagePopup.OnDone) null, 1.5f);
    }

    /// <summary>
    /// Turns the tutorial manager's object back on once the equip toast finishes.
    /// </summary>
    private void OnEquipEnd()
    {
        ((Component) this.gameManager.tutorialManager).gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets the panel before a layout fills it. All three type panels are hidden, and the wear
    /// button and its label are shown. In a room, sell, decomposition and power-up are hidden as
    /// well, so each layout shows only what it needs.
    /// </summary>
    private void InitUI()
    {
        this.rodUi.uiObject.SetActive(false);
        this.lineLureUi.uiObject.SetActive(false);
        this.costumeUi.uiObject.SetActive(false);
        this.buttonUi.wear.gameObject.SetActive(true);
        if(this.myRoomController != null)
        {
            this.buttonUi.sell.gameObject.SetActive(false);
            this.buttonUi.decomposition.gameObject.SetActive(false);
            this.buttonUi.powerUp.gameObject.SetActive(false);
        }
        this.buttonUi.textWearButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces the item and redraws with the full room layout, whatever isInGame was at the time.
    /// </summary>
    public void SetData(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;
        this.SetUI();
    }

    /// <summary>
    /// Full room layout. It marks the matching inventory or equip slot as selected, draws the icon,
    /// and shows one panel by type. It then sets the wear, sell and power-up buttons from type,
    /// worn, lock and level, and calls the type's data method.
    /// </summary>
    public void SetUI()
    {
        this.InitUI();
        if(this.myRoomController != null)
        {
            // A worn item is selected in the equip slot list, with that slot's own select marker
            // turned off. Other items select their inventory slot.
            if(this.itemInfo.isWear)
            {
                for(int index = 0; index < this.myRoomController.equipItemSlotList.Length; ++index)
                {
                    try
                    {
                        if(this.myRoomController.equipItemSlotList[index].itemInfo.invenSeq == this.itemInfo.invenSeq)
                        {
                            this.myRoomController.equipItemSlotList[index].objectSelect.SetActive(false);
                            this.myRoomController.SetSelectItemSlot(this.myRoomController.equipItemSlotList[index]);
                        }
                    }
                    catch(System.Exception ex)
                    {
                        Debug.Log("setui error : " + ex.ToString());
                    }
                }
            }
            else
                this.myRoomController.SetSelectItemSlot(this.myRoomController.FindItemSlot(this.itemInfo));
        }
        // Icon drawn with star, enchant, lock and new marks, but without the battle fish worn
        // mark.
        this.SetItemIcon(this.itemInfo, true, true, true, true, false);
        // Used below to choose the power-up button. Battle fish replace both with their own level
        // and rarity.
        int enchantLevel = this.itemInfo.enchantLevel;
        int rarity = this.itemInfo.item.rarity;
        // First pass: chooses which panel is visible. Rods and costumes that are not worn may show
        // the decomposition button here.
        switch((Item.ITEM_TYPE) this.itemInfo.item.type)
        {
            case Item.ITEM_TYPE.ROD:
                if(!this.itemInfo.IsWear())
                    this.setEnableButton(true, this.buttonUi.decomposition);
                this.rodUi.uiObject.SetActive(true);
                break;
            case Item.ITEM_TYPE.COSTUME:
                if(!this.itemInfo.IsWear())
                    this.setEnableButton(true, this.buttonUi.decomposition);
                this.costumeUi.uiObject.SetActive(true);
                break;
            case Item.ITEM_TYPE.LINE:
            case Item.ITEM_TYPE.LURE:
            case Item.ITEM_TYPE.MASTER:
                this.lineLureUi.uiObject.SetActive(true);
                break;
            case Item.ITEM_TYPE.LINE_POWERUP_ITEM:
            case Item.ITEM_TYPE.LURE_POWERUP_ITEM:
                this.lineLureUi.uiObject.SetActive(true);
                break;
            case Item.ITEM_TYPE.BATTLE_FISH:
                this.buttonUi.wear.gameObject.SetActive(false);
                this.buttonUi.textWearButton.gameObject.SetActive(false);
                enchantLevel = this.itemInfo.item.battleFishInfo.level;
                rarity = this.itemInfo.item.battleFishInfo.rarity;
                break;
            case Item.ITEM_TYPE.USE_ITEM:
                this.lineLureUi.uiObject.SetActive(true);
                break;
            case Item.ITEM_TYPE.POINT_USER_ITEM:
                this.lineLureUi.uiObject.SetActive(true);
                break;
            default:
                this.lineLureUi.uiObject.SetActive(true);
                break;
        }
        // In a game the wear button is relabelled to change and kept interactable; sell and
        // power-up keep their InitUI state.
        if(this.isInGame)
        {
            this.buttonUi.textWearButton.text = Localization.Instance.Get("myroom_change");
            this.buttonUi.wear.interactable = true;
        }
        else
        {
            this.buttonUi.wear.gameObject.SetActive(true);
            if(this.myRoomController != null)
                this.setEnableButton(true, this.buttonUi.sell);
            // Lines and lures can't be sold, decomposed or equipped from this panel, so all three
            // buttons are hidden.
            if(this.itemInfo.item.type == Item.ITEM_TYPE.LINE.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode())
            {
                this.setEnableButton(false, this.buttonUi.sell);
                this.setEnableButton(false, this.buttonUi.decomposition);
                this.buttonUi.wear.gameObject.SetActive(false);
            }
            else if(this.itemInfo.IsWear() && (this.itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode()))
            {
                // A worn rod or costume can't be sold and has no wear button; taking it off goes
                // through another path.
                this.setEnableButton(false, this.buttonUi.sell);
                this.buttonUi.wear.gameObject.SetActive(false);
            }
            else if(this.itemInfo.item.type == Item.ITEM_TYPE.LINE_POWERUP_ITEM.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.LURE_POWERUP_ITEM.GetHashCode())
            {
                this.buttonUi.wear.gameObject.SetActive(false);
                // Power-up materials have no wear button, and they are sellable only when the item
                // is not flagged as store-sold.
                this.setEnableButton(!this.itemInfo.item.isStoreSell, this.buttonUi.sell);
            }
            else if(this.itemInfo.item.type == Item.ITEM_TYPE.USE_ITEM.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.POINT_USER_ITEM.GetHashCode())
            {
                // Use and point items turn the wear button into a use button. It sends the use
                // request in onClickButton.
                this.buttonUi.wear.interactable = true;
                this.buttonUi.wear.gameObject.SetActive(true);
                this.buttonUi.textWearButton.text = Localization.Instance.Get("myroom_use");
                this.setEnableButton(!this.itemInfo.item.isStoreSell, this.buttonUi.sell);
            }
            else
            {
                if(this.itemInfo.IsWear())
                {
                    // Any other worn item shows an unequip label, and it can't be sold.
                    this.buttonUi.wear.interactable = true;
                    this.buttonUi.textWearButton.text = Localization.Instance.Get("common_unequip");
                    this.setEnableButton(false, this.buttonUi.sell);
                }
                else
                {
                    // A master item can't be equipped until the user's master slot is open, so its
                    // wear button is hidden.
                    if(this.itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode() && !UserInfo.Instance().isOpenMasterSlot())
                    {
                        Debug.Log("not open masterSlot");
                        this.buttonUi.wear.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.buttonUi.wear.interactable = true;
                        this.buttonUi.textWearButton.text = Localization.Instance.Get("myroom_equip");
                    }
                    // Unlocked costumes and masters still can't be sold; other unlocked items can;
                    // locked items never can.
                    if(!this.itemInfo.isLock)
                    {
                        if(this.itemInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
                            this.setEnableButton(false, this.buttonUi.sell);
                        else
                            this.setEnableButton(true, this.buttonUi.sell);
                    }
                    else
                        this.setEnableButton(false, this.buttonUi.sell);
                }
            }
            // Power-up choice for equipment. Enchant below 5 gives POWERUP. At 5 or more with
            // rarity below 5, rods and masters get COMPOSE. Example: a rod at enchant 5 and rarity
            // 3 gets the compose button.
            if(this.itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.LINE.GetHashCode() || (this.itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode()))
            {
                if(enchantLevel < 5)
                    this.SetPowerUpButton(ItemDetailPopup.POWERUP_BUTTON_TYPE.POWERUP);
                else if(rarity < 5)
                {
                    // Lines and lures get COMPOSE only when they have a change target
                    // (changeItemSeq not 0). The button is also hidden when the user's level is
                    // below changeLvLimit.
                    if(this.itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
                        this.SetPowerUpButton(ItemDetailPopup.POWERUP_BUTTON_TYPE.COMPOSE);
                    else if(this.itemInfo.item.type == Item.ITEM_TYPE.LINE.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode())
                    {
                        if(this.itemInfo.item.changeItemSeq != 0)
                        {
                            this.SetPowerUpButton(ItemDetailPopup.POWERUP_BUTTON_TYPE.COMPOSE);
                        }
                        else
                        {
                            this.buttonUi.powerUp.gameObject.SetActive(false);
                        }
                        if(UserInfo.Instance().level < this.itemInfo.item.changeLvLimit)
                            this.buttonUi.powerUp.gameObject.SetActive(false);
                    }
                }
                else if(this.itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || this.itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
                    this.SetPowerUpButton(ItemDetailPopup.POWERUP_BUTTON_TYPE.UPGRADE);
            }
            // This hides the decomposition button for every item in the room layout, after the
            // type switch above may have shown it.
            this.setEnableButton(false, this.buttonUi.decomposition);
        }
        // Second pass fills the chosen panel. Material, potion, power-up and evolution types also
        // hide buttons that do not apply to them.
        switch((Item.ITEM_TYPE) this.itemInfo.item.type)
        {
            case Item.ITEM_TYPE.ROD:
                this.SetRodData();
                break;
            case Item.ITEM_TYPE.LINE:
            case Item.ITEM_TYPE.LURE:
            case Item.ITEM_TYPE.MASTER:
                this.SetLineLureData();
                break;
            case Item.ITEM_TYPE.COSTUME:
                this.SetCostumeData();
                break;
            case Item.ITEM_TYPE.LINE_POWERUP_ITEM:
            case Item.ITEM_TYPE.LURE_POWERUP_ITEM:
                this.buttonUi.wear.gameObject.SetActive(false);
                this.buttonUi.powerUp.gameObject.SetActive(false);
                this.SetMaterialdata();
                break;
            case Item.ITEM_TYPE.USE_ITEM:
            case Item.ITEM_TYPE.POINT_USER_ITEM:
                this.buttonUi.powerUp.gameObject.SetActive(false);
                this.SetPosiondata();
                break;
            case Item.ITEM_TYPE.BOX_ITEM:
                this.SetBoxItemdata();
                break;
            case Item.ITEM_TYPE.ROD_POWERUP_ITEM:
            case Item.ITEM_TYPE.MASTER_POWERUP_ITEM:
                this.SetPowerUpdata();
                break;
            case Item.ITEM_TYPE.ROD_EVOLUTION_ITEM:
            case Item.ITEM_TYPE.MASTER_EVOLUTION_ITEM:
                this.SetEvolutiondata();
                break;
        }
    }

    /// <summary>
    /// Shows or hides the button; it changes active state, not interactable. A null button is
    /// ignored.
    /// </summary>
    public void setEnableButton(bool isEnable, Button button)
    {
        if(button == null)
            return;
        button.gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// Layout used inside a game. The wear button becomes change, and the lock toggle is hidden at
    /// the end. Only rods, costumes, lines, lures, masters and power-up or evolution materials get
    /// their data filled.
    /// </summary>
    private void SetUIInGame()
    {
        this.InitUI();
        this.SetItemIcon(this.itemInfo, true, true, true, false, false);
        int num1 = this.itemInfo.enchantLevel;
        int num2 = this.itemInfo.item.rarity;
        this.buttonUi.textWearButton.text = Localization.Instance.Get("myroom_change");
        this.buttonUi.wear.interactable = true;
        this.buttonUi.wear.gameObject.SetActive(true);
        switch((Item.ITEM_TYPE) this.itemInfo.item.type)
        {
            case Item.ITEM_TYPE.ROD:
                this.rodUi.uiObject.SetActive(true);
                break;
            case Item.ITEM_TYPE.COSTUME:
                this.costumeUi.uiObject.SetActive(true);
                break;
            case Item.ITEM_TYPE.LINE:
            case Item.ITEM_TYPE.LURE:
            case Item.ITEM_TYPE.MASTER:
                // Lines, lures and masters can't be changed from a game, so their wear button is
                // hidden.
                this.buttonUi.wear.gameObject.SetActive(false);
                this.lineLureUi.uiObject.SetActive(true);
                break;
            // Types without their own case show the rod panel.
            default:
                this.rodUi.uiObject.SetActive(true);
                break;
        }
        switch((Item.ITEM_TYPE) this.itemInfo.item.type)
        {
            case Item.ITEM_TYPE.ROD:
                this.SetRodData();
                break;
            case Item.ITEM_TYPE.LINE:
            case Item.ITEM_TYPE.LURE:
            case Item.ITEM_TYPE.MASTER:
                this.SetLineLureData();
                break;
            case Item.ITEM_TYPE.COSTUME:
                this.SetCostumeData();
                break;
            case Item.ITEM_TYPE.ROD_POWERUP_ITEM:
            case Item.ITEM_TYPE.MASTER_POWERUP_ITEM:
                this.SetPowerUpdata();
                break;
            case Item.ITEM_TYPE.ROD_EVOLUTION_ITEM:
            case Item.ITEM_TYPE.MASTER_EVOLUTION_ITEM:
                this.SetEvolutiondata();
                break;
        }
        // Locking is not offered inside a game.
        this.visibleLock(false);
    }

    /// <summary>
    /// Shows or hides the lock slider's parent group and its background together.
    /// </summary>
    private void visibleLock(bool isVisible)
    {
        this.buttonUi.imageLock.gameObject.transform.parent.gameObject.SetActive(isVisible);
        this.buttonUi.imageLockBG.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Read-only layout for another player's item. Wear and sell are hidden, and the lock group is
    /// switched off at the end, so nothing can be changed.
    /// </summary>
    private void SetUIVisit()
    {
        this.InitUI();
        this.SetItemIcon(this.itemInfo, true, true, true, false, false);
        int num1 = this.itemInfo.enchantLevel;
        int num2 = this.itemInfo.item.rarity;
        this.buttonUi.wear.interactable = false;
        this.buttonUi.wear.gameObject.SetActive(false);
        if(this.myRoomController != null)
            this.setEnableButton(false, this.buttonUi.sell);
        switch((Item.ITEM_TYPE) this.itemInfo.item.type)
        {
            case Item.ITEM_TYPE.ROD:
                this.rodUi.uiObject.SetActive(true);
                break;
            case Item.ITEM_TYPE.COSTUME:
                this.costumeUi.uiObject.SetActive(true);
                break;
            case Item.ITEM_TYPE.LINE:
            case Item.ITEM_TYPE.LURE:
            case Item.ITEM_TYPE.MASTER:
                this.buttonUi.wear.gameObject.SetActive(false);
                this.lineLureUi.uiObject.SetActive(true);
                break;
            // Battle fish show no wear button or label.
            case Item.ITEM_TYPE.BATTLE_FISH:
                this.buttonUi.wear.gameObject.SetActive(false);
                this.buttonUi.textWearButton.gameObject.SetActive(false);
                num1 = this.itemInfo.item.battleFishInfo.level;
                num2 = this.itemInfo.item.battleFishInfo.rarity;
                break;
            case Item.ITEM_TYPE.ROD_POWERUP_ITEM:
            case Item.ITEM_TYPE.ROD_EVOLUTION_ITEM:
            case Item.ITEM_TYPE.MASTER_POWERUP_ITEM:
            case Item.ITEM_TYPE.MASTER_EVOLUTION_ITEM:
                this.buttonUi.wear.gameObject.SetActive(false);
                this.lineLureUi.uiObject.SetActive(true);
                break;
            // Every remaining type uses the line/lure panel.
            default:
                Debug.Log("@@ materialUI on");
                this.lineLureUi.uiObject.SetActive(true);
                break;
        }
        switch((Item.ITEM_TYPE) this.itemInfo.item.type)
        {
            case Item.ITEM_TYPE.ROD:
                this.SetRodData();
                break;
            case Item.ITEM_TYPE.LINE:
            case Item.ITEM_TYPE.LURE:
            case Item.ITEM_TYPE.MASTER:
                this.SetLineLureData();
                break;
            case Item.ITEM_TYPE.COSTUME:
                this.SetCostumeData();
                break;
            case Item.ITEM_TYPE.ROD_POWERUP_ITEM:
            case Item.ITEM_TYPE.MASTER_POWERUP_ITEM:
                this.SetPowerUpdata();
                break;
            case Item.ITEM_TYPE.ROD_EVOLUTION_ITEM:
            case Item.ITEM_TYPE.MASTER_EVOLUTION_ITEM:
                this.SetEvolutiondata();
                break;
            // Types without their own data method go to SetMakeItemUI. It hides all three panels
            // again and, among these types, shows one only for box items.
            default:
                this.SetMakeItemUI();
                break;
        }
        this.buttonUi.imageLock.gameObject.transform.parent.gameObject.SetActive(false);
        this.buttonUi.imageLockBG.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as SetData: stores the item and draws the full room layout.
    /// </summary>
    public void SetItemInfo(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;
        this.SetUI();
    }

    /// <summary>
    /// Fills the rod panel. It shows name, grade, image and power, up to three option rows and the
    /// enchant bonus, compared against the rod currently equipped. It then shows level gauge, two
    /// special buff slots, rarity stars and the lock state.
    /// </summary>
    private void SetRodData()
    {
        if(this.rodUi.textItemCategory != null)
            this.rodUi.textItemCategory.text = this.itemInfo.item.getPrintItemTypeName();
        if(this.rodUi.textItemName != null)
            this.rodUi.textItemName.text = this.itemInfo.getPrintName();
        // Grade text and colour come from the item tier.
        TextColorManager.Instance.SetItemGrade(this.rodUi.textItemGrade, this.itemInfo.item.itemTier);
        this.rodUi.imageRod.sprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, this.itemInfo.item.meshName);
        this.rodUi.textAtk.text = this.itemInfo.printPowerValue();
        this.checkDecomposition();
        // Options are read from the item's normal option list; only the first
        // ROD_RANDOMOPTION_MAX_COUNT are considered.
        System.Collections.Generic.List<ItemOption> optionInfoNomal = this.itemInfo.item.optionInfoNomal;
        float num1 = 0.0f;
        Debug.Log("optionInfoRandom: " + optionInfoNomal.Count);
        for(int index = 0; index < this.ROD_RANDOMOPTION_MAX_COUNT; ++index)
        {
            if(optionInfoNomal.Count > index)
            {
                Debug.Log("optionInfoRandom [i].wOptionID : " + optionInfoNomal[index].wOptionID);
                // Option id 4 gets no row of its own. Its default value is kept in num1 and added
                // to the enchant bonus line below, and its row is hidden.
                if(optionInfoNomal[index].wOptionID == (short) 4)
                {
                    num1 = optionInfoNomal[index].getDefaultValue(this.itemInfo.item.itemTier, this.itemInfo.item.rarity, this.itemInfo.item.level);
                    if(index == 0)
                        this.SetOptionInfo(this.rodUi.textOption1, this.rodUi.textOptionValue1, this.rodUi.textAfterOption1Up, this.rodUi.textAfterOption1Down, null, null, false, 0.0f);
                    else if(index == 1)
                        this.SetOptionInfo(this.rodUi.textOption2, this.rodUi.textOptionValue2, this.rodUi.textAfterOption2Up, this.rodUi.textAfterOption2Down, null, null, false, 0.0f);
                    else if(index == 2)
                        this.SetOptionInfo(this.rodUi.textOption3, this.rodUi.textOptionValue3, this.rodUi.textAfterOption3Up, this.rodUi.textAfterOption3Down, null, null, false, 0.0f);
                }
                else
                {
                    // Other options show their value and the difference from the equipped rod's
                    // option with the same id. Example: 8 here against 5 equipped shows up 3. If
                    // the equipped rod lacks that id, the full 8 is shown as a gain.
                    float num2 = optionInfoNomal[index].getDefaultValue(this.itemInfo.item.itemTier, this.itemInfo.item.rarity, this.itemInfo.item.level);
                    float resultPower = num2;
                    ItemInfo equip = UserInfo.Instance().getEquip(this.itemInfo.item.type);
                    // Both values are computed with this item's tier, rarity and level. If the
                    // equipped rod lists the same id twice, the last match sets the difference.
                    for(int index1 = 0; index1 < equip.item.optionInfoNomal.Count; ++index1)
                    {
                        if(equip.item.optionInfoNomal[index1].wOptionID == optionInfoNomal[index].wOptionID)
                        {
                            float defaultValue = equip.item.optionInfoNomal[index1].getDefaultValue(this.itemInfo.item.itemTier, this.itemInfo.item.rarity, this.itemInfo.item.level);
                            resultPower = num2 - defaultValue;
                        }
                    }
                    bool isVisible = true;
                    // The row text comes as a "name:value" string, which SetOptionInfo splits.
                    string data = optionInfoNomal[index].GetRandomOptionData(this.itemInfo.item.itemTier, this.itemInfo.item.rarity, this.itemInfo.item.level);
                    if(index == 0)
                        this.SetOptionInfo(this.rodUi.textOption1, this.rodUi.textOptionValue1, this.rodUi.textAfterOption1Up, this.rodUi.textAfterOption1Down, this.rodUi.go_option1None, data, isVisible, resultPower);
                    else if(index == 1)
                        this.SetOptionInfo(this.rodUi.textOption2, this.rodUi.textOptionValue2, this.rodUi.textAfterOption2Up, this.rodUi.textAfterOption2Down, this.rodUi.go_option2None, data, isVisible, resultPower);
                    else if(index == 2)
                        this.SetOptionInfo(this.rodUi.textOption3, this.rodUi.textOptionValue3, this.rodUi.textAfterOption3Up, this.rodUi.textAfterOption3Down, this.rodUi.go_option3None, data, isVisible, resultPower);
                }
            }
            else if(index == 0)
                this.SetOptionInfo(this.rodUi.textOption1, this.rodUi.textOptionValue1, this.rodUi.textAfterOption1Up, this.rodUi.textAfterOption1Down, null, null, false, 0.0f);
            else if(index == 1)
                this.SetOptionInfo(this.rodUi.textOption2, this.rodUi.textOptionValue2, this.rodUi.textAfterOption2Up, this.rodUi.textAfterOption2Down, null, null, false, 0.0f);
            else if(index == 2)
                this.SetOptionInfo(this.rodUi.textOption3, this.rodUi.textOptionValue3, this.rodUi.textAfterOption3Up, this.rodUi.textAfterOption3Down, null, null, false, 0.0f);
        }
        // Enchant line shows the absolute sum of the enchant bonus and the id-4 value. Example:
        // bonus 12 plus option 3 shows 15 in colour; with no id-4 option it shows 12 uncoloured.
        string str;
        if((double) num1 > 0.0)
            str = TextColorManager.Instance.MakeColorText("7EE517FF", Mathf.Abs(this.itemInfo.GetRodEnchantBonus() + num1).ToString());
        else
            str = Mathf.Abs(this.itemInfo.GetRodEnchantBonus() + num1).ToString();
        if(this.rodUi.textEnchantAtk != null)
            this.rodUi.textEnchantAtk.text = str;
        // A worn rod is being compared with itself, so every comparison arrow is hidden.
        if(this.itemInfo.isWear)
        {
            this.InvisibleAfterData(ItemDetailPopup.ITEM_TYPE.ROD);
        }
        else
        {
            // Anything in the comparison that throws falls to the catch below, which hides the
            // arrows instead of leaving stale values.
            try
            {
                ItemInfo equip = UserInfo.Instance().getEquip(this.itemInfo.item.type);
                // Powers are cut to int before subtracting. Example: 120.7 here and 100.2 equipped
                // gives 120 - 100, shown as up 20.
                int num2 = (int) equip.getPowerValue();
                int num3 = (int) this.itemInfo.getPowerValue() - num2;
                if(num3 > 0)
                {
                    if(this.rodUi.go_atkNone != null)
                        this.rodUi.go_atkNone.SetActive(false);
                    this.rodUi.textAfterAtkUp.transform.parent.gameObject.SetActive(true);
                    this.rodUi.textAfterAtkDown.transform.parent.gameObject.SetActive(false);
                    this.rodUi.textAfterAtkUp.text = Mathf.Abs(num3).ToString();
                }
                else if(num3 < 0)
                {
                    if(this.rodUi.go_atkNone != null)
                        this.rodUi.go_atkNone.SetActive(false);
                    this.rodUi.textAfterAtkUp.transform.parent.gameObject.SetActive(false);
                    this.rodUi.textAfterAtkDown.transform.parent.gameObject.SetActive(true);
                    this.rodUi.textAfterAtkDown.text = Mathf.Abs(num3).ToString();
                }
                else
                {
                    this.rodUi.textAfterAtkUp.transform.parent.gameObject.SetActive(false);
                    this.rodUi.textAfterAtkDown.transform.parent.gameObject.SetActive(false);
                    if(this.rodUi.go_atkNone != null)
                        this.rodUi.go_atkNone.SetActive(true);
                }
                Debug.Log("optionAddDmg : " + num1);
                // num1 is added to both sides, so it cancels, and the shown difference is this
                // rod's enchant bonus minus the equipped rod's. Example: 15 against 10 shows up 5.
                int resultPower1 = equip.GetRodEnchantBonus() + (int) num1;
                int resultPower2 = this.itemInfo.GetRodEnchantBonus() + (int) num1 - resultPower1;
                if(resultPower2 > 0)
                {
                    if(this.rodUi.textEnchantAfterAtkUp != null)
                        this.rodUi.textEnchantAfterAtkUp.text = Mathf.Abs(resultPower2).ToString();
                    if(this.rodUi.textEnchantAfterAtkUp != null)
                        this.rodUi.textEnchantAfterAtkUp.transform.parent.gameObject.SetActive(true);
                    if(this.rodUi.textEnchantAfterAtkDown != null)
                        this.rodUi.textEnchantAfterAtkDown.transform.parent.gameObject.SetActive(false);
                    if(this.rodUi.go_EnchantAtkNone != null)
                        this.rodUi.go_EnchantAtkNone.SetActive(false);
                }
                else if(resultPower2 < 0)
                {
                    if(this.rodUi.textEnchantAfterAtkDown != null)
                        this.rodUi.textEnchantAfterAtkDown.text = Mathf.Abs(resultPower2).ToString();
                    if(this.rodUi.textEnchantAfterAtkUp != null)
                        this.rodUi.textEnchantAfterAtkUp.transform.parent.gameObject.SetActive(false);
                    if(this.rodUi.textEnchantAfterAtkDown != null)
                        this.rodUi.textEnchantAfterAtkDown.transform.parent.gameObject.SetActive(true);
                    if(this.rodUi.go_EnchantAtkNone != null)
                        this.rodUi.go_EnchantAtkNone.SetActive(false);
                }
                else
                {
                    if(this.rodUi.textEnchantAfterAtkUp != null)
                        this.rodUi.textEnchantAfterAtkUp.transform.parent.gameObject.SetActive(false);
                    if(this.rodUi.textEnchantAfterAtkDown != null)
                        this.rodUi.textEnchantAfterAtkDown.transform.parent.gameObject.SetActive(false);
                    if(this.rodUi.go_EnchantAtkNone != null)
                        this.rodUi.go_EnchantAtkNone.SetActive(true);
                }
            }
            catch(System.Exception)
            {
                this.InvisibleAfterData(ItemDetailPopup.ITEM_TYPE.ROD);
            }
        }
        // Level shows the enchant level. The gauge text is current exp over the exp needed for the
        // next level.
        this.rodUi.textLevelTop.text = "Lv." + this.itemInfo.enchantLevel.ToString();
        this.rodUi.textLevel.text = string.Format("{0}/{1}", this.itemInfo.exp, this.itemInfo.item.GetNextUpExp());
        // Fill is the ratio of those two numbers. Example: 30 of 120 fills a quarter of the bar.
        this.rodUi.imageLevelGauge.fillAmount = (float) this.itemInfo.exp / (float) this.itemInfo.item.GetNextUpExp();
        // Two special buff slots are drawn. Slots past the item's unique option count show their
        // empty marker, so rodSpecialBuffUI needs at least two entries.
        for(int index = 0; index < 2; ++index)
        {
            if(index < this.itemInfo.item.optionInfoUnique.Count)
            {
                this.SetSpecialBuff(this.rodUi.rodSpecialBuffUI[index].img_uniqueOption, this.rodUi.rodSpecialBuffUI[index].txt_uniqueOption, this.itemInfo.item.optionInfoUnique[index], this.itemInfo);

                this.rodUi.rodSpecialBuffUI[index].go_uniqueOptionOn.SetActive(true);
                this.rodUi.rodSpecialBuffUI[index].go_uniqueOptionNone.SetActive(false);
            }
            else
            {
                this.rodUi.rodSpecialBuffUI[index].go_uniqueOptionOn.SetActive(false);
                this.rodUi.rodSpecialBuffUI[index].go_uniqueOptionNone.SetActive(true);
            }
        }
        // Stars up to the rarity are lit. Example: rarity 3 lights stars 0 to 2 and hides the
        // rest.
        for(int index = 0; index < this.rodUi.stars.Length; ++index)
        {
            if(this.itemInfo.item.rarity > index)
                this.rodUi.stars[index].gameObject.SetActive(true);
            else
                this.rodUi.stars[index].gameObject.SetActive(false);
        }
        this.setLockIcon(this.itemInfo.isLock, false);
    }

    /// <summary>
    /// Draws one special buff entry: an icon and a coloured option name by id range, plus a seconds
    /// value. The seconds value is 30 minus a reduction that grows with rarity and tier.
    /// </summary>
    public void SetSpecialBuff(Image imgSkill, Text txtSkill, ItemOption option, ItemInfo rod)
    {
        float f = 0.0f;
        Sprite sprite = null;
        if(option.wOptionID > 400 && option.wOptionID <= 405)
        {
            // Ids 401 to 405 use the steeper factor 2.2. Example: rarity 3, tier 2 gives 30 - 2 x
            // 3.2 = 23.6, shown as 23 after the int cast.
            f = 30f - ((float) (rod.item.rarity - 1) * (1f + 2.2f * (float) (rod.item.itemTier - 1)));
            sprite = Resources.Load<Sprite>("Images/ic_Special_03");
        }
        else if(option.wOptionID > 410 && option.wOptionID <= 415)
        {
            // Ids 411 to 415 and 421 to 425 use 0.2. Example: rarity 3, tier 2 gives 30 - 2 x 1.2
            // = 27.6, shown as 27.
            f = 30f - ((float) (rod.item.rarity - 1) * (1f + 0.2f * (float) (rod.item.itemTier - 1)));
            sprite = Resources.Load<Sprite>("Images/ic_Special_01");
        }
        else if(option.wOptionID > 420 && option.wOptionID <= 425)
        {
            f = 30f - ((float) (rod.item.rarity - 1) * (1f + 0.2f * (float) (rod.item.itemTier - 1)));
            sprite = Resources.Load<Sprite>("Images/ic_Special_02");
        }
        // Ids outside the three ranges leave the sprite null and the seconds at 0.
        imgSkill.sprite = sprite;
        string str = TextColorManager.Instance.MakeColorText("4CF0FFFF", Localization.Instance.Get("option_" + option.wOptionID.ToString()));
        // The line is the option name, a newline, the "skill_cool_time" template filled with that
        // name, then the "common_sec_d" template filled with the whole seconds.
        txtSkill.text = string.Format("{0} \n" + Localization.Instance.Get("skill_cool_time"), str) + " " + string.Format(Localization.Instance.Get("common_sec_d"), (int) f);
    }

    /// <summary>
    /// Fills the line/lure panel for lines, lures and masters: category, description, power with a
    /// unit, level gauge, and the level needed for the change, coloured by whether the user meets
    /// it.
    /// </summary>
    private void SetLineLureData()
    {
        // The unit is "M" by default, "%" for lures, and the item's own unit for masters. It is
        // appended to the power value, for example "120M".
        string str = "M";
        if(this.lineLureUi.go_gauge != null)
            this.lineLureUi.go_gauge.SetActive(true);
        if(this.lineLureUi.textTitleItemCategory != null)
            this.lineLureUi.textTitleItemCategory.text = this.itemInfo.item.getPrintItemTypeCategory();
        if(this.lineLureUi.textItemCategory != null)
            this.lineLureUi.textItemCategory.text = this.itemInfo.item.getPrintItemTypeName();
        if(this.itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode())
        {
            str = "%";
            this.lineLureUi.textDescription.text = Localization.Instance.Get("myroom_line_description");
            this.lineLureUi.txt_revolutionLevel.transform.parent.parent.gameObject.SetActive(true);
        }
        else if(this.itemInfo.item.type == Item.ITEM_TYPE.LINE.GetHashCode())
        {
            this.lineLureUi.textDescription.text = Localization.Instance.Get("myroom_lure_description");
            this.lineLureUi.txt_revolutionLevel.transform.parent.parent.gameObject.SetActive(true);
        }
        else if(this.itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
        {
            string skillDetail;
            this.itemInfo.GetUniqueOptionText(out skillDetail);
            this.lineLureUi.textDescription.text = skillDetail;
            str = this.itemInfo.getItemUnit();
            this.checkDecomposition();
            this.lineLureUi.txt_revolutionLevel.transform.parent.parent.gameObject.SetActive(false);
        }
        this.lineLureUi.textItemName.text = this.itemInfo.getPrintName();
        TextColorManager.Instance.SetItemGrade(this.lineLureUi.textItemGrade, this.itemInfo.item.itemTier);
        this.lineLureUi.textDataName.text = this.itemInfo.printPowerTitle();
        this.lineLureUi.textValue.text = this.itemInfo.printPowerValue() + str;
        if(this.itemInfo.isWear)
        {
            this.InvisibleAfterData(ItemDetailPopup.ITEM_TYPE.LINE);
        }
        this.lineLureUi.textLevelGauge.text = string.Format("{0}/{1}", this.itemInfo.exp, this.itemInfo.item.GetNextUpExp());
        this.lineLureUi.imageLevelGauge.fillAmount = (float) this.itemInfo.exp / (float) this.itemInfo.item.GetNextUpExp();
        // The change-level row reads its limit from changeLvLimit, the same limit SetUI uses to
        // hide compose for lines and lures.
        this.lineLureUi.txt_revolutionLevel.text = string.Format(Localization.Instance.Get("myroom_upgrade_level"), this.itemInfo.item.changeLvLimit);
        // White when the user's level is at or above the limit, red when below. Example: level 20
        // against limit 25 is red.
        if(UserInfo.Instance().level >= this.itemInfo.item.changeLvLimit)
            this.lineLureUi.txt_revolutionLevel.color = Color.white;
        else
            this.lineLureUi.txt_revolutionLevel.color = Color.red;
        this.setLockIcon(this.itemInfo.isLock, false);
    }

    /// <summary>
    /// Fills the costume panel with two stat rows, strength and critical, each compared against the
    /// equipped costume. The third and fourth rows are hidden, and the heading and lock state are
    /// set.
    /// </summary>
    private void SetCostumeData()
    {
        this.costumeUi.textItemName.text = this.itemInfo.getPrintName();
        TextColorManager.Instance.SetItemGrade(this.costumeUi.textItemGrade, this.itemInfo.item.itemTier);
        this.costumeUi.textTitleItemCategory.text = this.itemInfo.item.getPrintItemTypeCategory();
        this.costumeUi.textItemCategory.text = this.itemInfo.item.getPrintItemTypeName();
        this.costumeUi.textOption1.gameObject.SetActive(true);
        this.costumeUi.textOptionValue1.gameObject.SetActive(true);
        this.costumeUi.textOption1.text = Localization.Instance.Get("common_str");
        // Values are read as numbers and cut to int for the comparison. Example: 40 here against
        // 35 worn shows up 5.
        this.costumeUi.textOptionValue1.text = this.itemInfo.GetPower().ToString();
        if(this.itemInfo.isWear)
        {
            this.InvisibleAfterData(ItemDetailPopup.ITEM_TYPE.COSTUME);
        }
        else
        {
            try
            {
                ItemInfo equip = UserInfo.Instance().getEquip(this.itemInfo.item.type);
                int num1 = (int) equip.GetPower();
                int num2 = (int) this.itemInfo.GetPower() - num1;
                if(num2 > 0)
                {
                    this.costumeUi.go_option1None.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption1Up.transform.parent.gameObject.SetActive(true);
                    this.costumeUi.textAfterOption1Down.transform.parent.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption1Up.text = Mathf.Abs(num2).ToString();
                }
                else if(num2 < 0)
                {
                    this.costumeUi.go_option1None.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption1Up.transform.parent.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption1Down.transform.parent.gameObject.SetActive(true);
                    this.costumeUi.textAfterOption1Down.text = Mathf.Abs(num2).ToString();
                }
                else
                {
                    this.costumeUi.textAfterOption1Up.transform.parent.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption1Down.transform.parent.gameObject.SetActive(false);
                    this.costumeUi.go_option1None.gameObject.SetActive(true);
                }
            }
            catch(System.Exception)
            {
                this.InvisibleAfterData(ItemDetailPopup.ITEM_TYPE.COSTUME);
            }
        }
        // Critical uses the same compare pattern as strength. A failure in either row hides the
        // comparison through InvisibleAfterData.
        this.costumeUi.textOption2.gameObject.SetActive(true);
        this.costumeUi.textOptionValue2.gameObject.SetActive(true);
        this.costumeUi.textOption2.text = Localization.Instance.Get("common_critical");
        this.costumeUi.textOptionValue2.text = this.itemInfo.GetCriUp().ToString();
        if(this.itemInfo.isWear)
        {
            this.InvisibleAfterData(ItemDetailPopup.ITEM_TYPE.COSTUME);
        }
        else
        {
            try
            {
                ItemInfo equip = UserInfo.Instance().getEquip(this.itemInfo.item.type);
                int num1 = (int) equip.GetCriUp();
                int num2 = (int) this.itemInfo.GetCriUp() - num1;
                if(num2 > 0)
                {
                    this.costumeUi.go_option2None.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption2Up.transform.parent.gameObject.SetActive(true);
                    this.costumeUi.textAfterOption2Down.transform.parent.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption2Up.text = Mathf.Abs(num2).ToString();
                }
                else if(num2 < 0)
                {
                    this.costumeUi.go_option2None.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption2Up.transform.parent.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption2Down.transform.parent.gameObject.SetActive(true);
                    this.costumeUi.textAfterOption2Down.text = Mathf.Abs(num2).ToString();
                }
                else
                {
                    this.costumeUi.textAfterOption2Up.transform.parent.gameObject.SetActive(false);
                    this.costumeUi.textAfterOption2Down.transform.parent.gameObject.SetActive(false);
                    this.costumeUi.go_option2None.gameObject.SetActive(true);
                }
            }
            catch(System.Exception)
            {
                this.InvisibleAfterData(ItemDetailPopup.ITEM_TYPE.COSTUME);
            }
        }
        // Costumes use only two stat rows, so rows 3 and 4 and their arrows are turned off.
        this.costumeUi.textOption3.gameObject.SetActive(false);
        this.costumeUi.textOptionValue3.gameObject.SetActive(false);
        this.costumeUi.go_option3None.gameObject.SetActive(false);
        this.costumeUi.textAfterOption3Up.transform.parent.gameObject.SetActive(false);
        this.costumeUi.textAfterOption3Down.transform.parent.gameObject.SetActive(false);
        this.costumeUi.textOption4.gameObject.SetActive(false);
        this.costumeUi.textOptionValue4.gameObject.SetActive(false);
        this.costumeUi.go_option4None.gameObject.SetActive(false);
        this.costumeUi.textAfterOption4Up.transform.parent.gameObject.SetActive(false);
        this.costumeUi.textAfterOption4Down.transform.parent.gameObject.SetActive(false);
        if(this.itemInfo.isWear)
        {
            this.InvisibleAfterData(ItemDetailPopup.ITEM_TYPE.COSTUME);
        }
        string uniqueOptionText;
        this.itemInfo.GetUniqueOptionText(out uniqueOptionText);
        // The unique option area shows a fixed localized heading, and the tour option line is
        // cleared.
        this.costumeUi.textUniqueOption.text = Localization.Instance.Get("shop_costume_special_option");
        this.costumeUi.textTourOption.text = string.Empty;
        this.checkDecomposition();
        this.setLockIcon(this.itemInfo.isLock, false);
    }

    /// <summary>
    /// Line/lure power-up materials reuse the line/lure panel. It shows the reinforcement exp they
    /// give, with no gauge and no change-level row.
    /// </summary>
    private void SetMaterialdata()
    {
        this.lineLureUi.textItemName.text = this.itemInfo.getPrintName();
        this.lineLureUi.textDataName.text = Localization.Instance.Get("myroom_reinforce_exp");
        this.lineLureUi.textValue.text = this.itemInfo.item.upgradeExp.ToString();
        this.lineLureUi.textTitleItemCategory.text = this.itemInfo.item.getPrintItemTypeCategory();
        this.lineLureUi.textItemCategory.text = this.itemInfo.item.getPrintItemTypeName();
        TextColorManager.Instance.SetItemGrade(this.lineLureUi.textItemGrade, this.itemInfo.item.itemTier);
        this.lineLureUi.textDescription.text = Localization.Instance.Get("myroom_reinforce_meterial_description_line_and_lure");
        this.lineLureUi.go_gauge.SetActive(false);
        this.lineLureUi.uiObject.SetActive(true);
        this.lineLureUi.txt_revolutionLevel.transform.parent.parent.gameObject.SetActive(false);
        this.setLockIcon(this.itemInfo.isLock, false);
    }

    /// <summary>
    /// Box items show name, category and description only. The wear button becomes use, except in a
    /// visit, and the lock group is hidden.
    /// </summary>
    private void SetBoxItemdata()
    {
        this.lineLureUi.textItemName.text = this.itemInfo.getPrintName();
        this.lineLureUi.textDataName.text = string.Empty;
        this.lineLureUi.textValue.text = string.Empty;
        this.lineLureUi.textTitleItemCategory.text = this.itemInfo.item.getPrintItemTypeCategory();
        this.lineLureUi.textItemCategory.text = this.itemInfo.item.getPrintItemTypeName();
        TextColorManager.Instance.SetItemGrade(this.lineLureUi.textItemGrade, this.itemInfo.item.itemTier);
        this.lineLureUi.textDescription.text = this.itemInfo.item.description;
        if(this.isVisit)
        {
            this.buttonUi.wear.gameObject.SetActive(false);
        }
        else
        {
            this.buttonUi.wear.gameObject.SetActive(true);
            this.buttonUi.textWearButton.text = Localization.Instance.Get("myroom_use");
            this.buttonUi.wear.interactable = true;
        }
        this.visibleLock(false);
        this.lineLureUi.go_gauge.SetActive(false);
        this.lineLureUi.uiObject.SetActive(true);
        this.lineLureUi.txt_revolutionLevel.transform.parent.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Use and point items show their power title and value. Point items get the potion description
    /// and all other types the drink description, without gauge or change-level row.
    /// </summary>
    private void SetPosiondata()
    {
        this.lineLureUi.textItemName.text = this.itemInfo.getPrintName();
        this.lineLureUi.textTitleItemCategory.text = this.itemInfo.item.getPrintItemTypeCategory();
        this.lineLureUi.textItemCategory.text = this.itemInfo.item.getPrintItemTypeName();
        this.lineLureUi.textDataName.text = this.itemInfo.printPowerTitle();
        this.lineLureUi.textValue.text = this.itemInfo.printPowerValue();
        TextColorManager.Instance.SetItemGrade(this.lineLureUi.textItemGrade, this.itemInfo.item.itemTier);
        switch((Item.ITEM_TYPE) this.itemInfo.item.type)
        {
            case Item.ITEM_TYPE.POINT_USER_ITEM:
                this.lineLureUi.textDescription.text = Localization.Instance.Get("myroom_potion_description");
                break;
            default:
                this.lineLureUi.textDescription.text = Localization.Instance.Get("myroom_drink_description");
                break;
        }
        this.lineLureUi.go_gauge.SetActive(false);
        this.lineLureUi.uiObject.SetActive(true);
        this.lineLureUi.txt_revolutionLevel.transform.parent.parent.gameObject.SetActive(false);
        this.setLockIcon(this.itemInfo.isLock, false);
    }

    /// <summary>
    /// Rod and master power-up materials show the reinforcement exp they give, and hide wear,
    /// power-up and sell.
    /// </summary>
    private void SetPowerUpdata()
    {
        this.lineLureUi.textItemName.text = this.itemInfo.getPrintName();
        this.lineLureUi.textDataName.text = Localization.Instance.Get("myroom_reinforce_exp");
        this.lineLureUi.textValue.text = this.itemInfo.item.upgradeExp.ToString();
        this.lineLureUi.textTitleItemCategory.text = this.itemInfo.item.getPrintItemTypeCategory();
        this.lineLureUi.textItemCategory.text = this.itemInfo.item.getPrintItemTypeName();
        TextColorManager.Instance.SetItemGrade(this.lineLureUi.textItemGrade, this.itemInfo.item.itemTier);
        this.lineLureUi.textDescription.text = Localization.Instance.Get("myroom_reinforce_meterial_description_rod_and_master");
        this.lineLureUi.go_gauge.SetActive(false);
        this.lineLureUi.uiObject.SetActive(true);
        this.lineLureUi.txt_revolutionLevel.transform.parent.parent.gameObject.SetActive(false);
        this.buttonUi.wear.gameObject.SetActive(false);
        this.buttonUi.powerUp.gameObject.SetActive(false);
        this.buttonUi.sell.gameObject.SetActive(false);
        this.setLockIcon(this.itemInfo.isLock, false);
    }

    /// <summary>
    /// Rod and master evolution materials show only name, category and description, and hide wear,
    /// power-up and sell.
    /// </summary>
    private void SetEvolutiondata()
    {
        this.lineLureUi.textItemName.text = this.itemInfo.getPrintName();
        this.lineLureUi.textDataName.text = string.Empty;
        this.lineLureUi.textValue.text = string.Empty;
        this.lineLureUi.textTitleItemCategory.text = this.itemInfo.item.getPrintItemTypeCategory();
        this.lineLureUi.textItemCategory.text = this.itemInfo.item.getPrintItemTypeName();
        TextColorManager.Instance.SetItemGrade(this.lineLureUi.textItemGrade, this.itemInfo.item.itemTier);
        this.lineLureUi.textDescription.text = Localization.Instance.Get("myroom_upgrade_meterial_description_rod_and_master");
        this.lineLureUi.go_gauge.SetActive(false);
        this.lineLureUi.uiObject.SetActive(true);
        this.lineLureUi.txt_revolutionLevel.transform.parent.parent.gameObject.SetActive(false);
        this.buttonUi.wear.gameObject.SetActive(false);
        this.buttonUi.powerUp.gameObject.SetActive(false);
        this.buttonUi.sell.gameObject.SetActive(false);
        this.setLockIcon(this.itemInfo.isLock, false);
    }

    /// <summary>
    /// Fills one option row. With isVisible, data must contain a ':'. The part before it is the
    /// name and the part after it is the value with any '+' removed. The resultPower sign picks the
    /// up arrow, the down arrow or the none marker.
    /// </summary>
    private void SetOptionInfo(Text textName, Text textValue, Text afterTextUp, Text afterTextDown, GameObject goNone, string data, bool isVisible = true, float resultPower = 0.0f)
    {
        if(isVisible)
        {
            // Example: "Attack:+12" gives name "Attack" and value "12".
            string[] strArray = data.Split(':');
            textName.text = strArray[0];
            textValue.text = strArray[1].Replace("+", string.Empty);
            // Example: resultPower -2.5 shows the down row with "2.5"; exactly 0 shows the none
            // marker.
            if((double) resultPower > 0.0)
            {
                if(goNone != null)
                    goNone.SetActive(false);
                afterTextUp.transform.parent.gameObject.SetActive(true);
                afterTextDown.transform.parent.gameObject.SetActive(false);
                afterTextUp.text = Mathf.Abs(resultPower).ToString();
            }
            else if((double) resultPower < 0.0)
            {
                if(goNone != null)
                    goNone.SetActive(false);
                afterTextUp.transform.parent.gameObject.SetActive(false);
                afterTextDown.transform.parent.gameObject.SetActive(true);
                afterTextDown.text = Mathf.Abs(resultPower).ToString();
            }
            else
            {
                afterTextUp.transform.parent.gameObject.SetActive(false);
                afterTextDown.transform.parent.gameObject.SetActive(false);
                if(goNone != null)
                    goNone.SetActive(true);
            }
        }
        else
        {
            // A hidden row clears both arrows and its none marker as well as the name and value.
            afterTextUp.transform.parent.gameObject.SetActive(false);
            afterTextDown.transform.parent.gameObject.SetActive(false);
            if(goNone != null)
                goNone.SetActive(false);
        }
        textName.gameObject.SetActive(isVisible);
        textValue.gameObject.SetActive(isVisible);
    }

    private void SetAfterDataColor(Image image, Text text, bool isUp)
    {
        if(isUp)
        {
            image.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 270f);
            image.color = new Color(0.4f, 0.9764706f, 0.5019608f);
            text.color = new Color(0.4f, 0.9764706f, 0.5019608f);
        }
        else
        {
            image.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 90f);
            image.color = new Color(1f, 0.2117647f, 0.2117647f);
            text.color = new Color(1f, 0.2117647f, 0.2117647f);
        }
        image.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the comparison arrows and shows the none marker for the given panel. Only ROD and
    /// COSTUME have cases; any other value leaves the panel as it is.
    /// </summary>
    private void InvisibleAfterData(ItemDetailPopup.ITEM_TYPE type)
    {
        switch(type)
        {
            case ItemDetailPopup.ITEM_TYPE.ROD:
                this.rodUi.textAfterAtkUp.transform.parent.gameObject.SetActive(false);
                this.rodUi.textAfterAtkDown.transform.parent.gameObject.SetActive(false);
                // The rod's power and enchant comparisons are cleared together. Optional
                // references are checked for null before use.
                if(this.rodUi.go_atkNone != null)
                    this.rodUi.go_atkNone.SetActive(true);
                if(this.rodUi.textEnchantAfterAtkUp != null)
                    this.rodUi.textEnchantAfterAtkUp.transform.parent.gameObject.SetActive(false);
                if(this.rodUi.textEnchantAfterAtkDown != null)
                    this.rodUi.textEnchantAfterAtkDown.transform.parent.gameObject.SetActive(false);
                if(this.rodUi.go_EnchantAtkNone != null)
                {
                    this.rodUi.go_EnchantAtkNone.SetActive(true);
                    break;
                }
                break;
            case ItemDetailPopup.ITEM_TYPE.COSTUME:
                this.costumeUi.textAfterOption1Up.transform.parent.gameObject.SetActive(false);
                this.costumeUi.textAfterOption1Down.transform.parent.gameObject.SetActive(false);
                this.costumeUi.go_option1None.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Preview for crafting. It stores the item and fills the panel without changing buttons or
    /// mode flags.
    /// </summary>
    public void ShowMakeItemInfo(ItemInfo itemInfo)
    {
        this.itemInfo = itemInfo;
        this.SetMakeItemUI();
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides all panels and fills one only for rods, masters and box items. Other types leave the
    /// panel empty apart from the icon.
    /// </summary>
    private void SetMakeItemUI()
    {
        this.rodUi.uiObject.SetActive(false);
        this.lineLureUi.uiObject.SetActive(false);
        this.costumeUi.uiObject.SetActive(false);
        this.SetItemIcon(this.itemInfo, true, true, false, false, false);
        switch((Item.ITEM_TYPE) this.itemInfo.item.type)
        {
            case Item.ITEM_TYPE.ROD:
                this.rodUi.uiObject.SetActive(true);
                this.SetRodData();
                break;
            case Item.ITEM_TYPE.MASTER:
                this.lineLureUi.uiObject.SetActive(true);
                this.SetLineLureData();
                break;
            case Item.ITEM_TYPE.BOX_ITEM:
                this.lineLureUi.uiObject.SetActive(true);
                this.SetBoxItemdata();
                break;
        }
    }

    /// <summary>
    /// Draws the top icon. When this.itemInfo has type 1, the slot is filled and then hidden.
    /// Otherwise it is shown and filled with visitGender as well. The check reads the field while
    /// the data comes from the argument; every call here passes the field.
    /// </summary>
    private void SetItemIcon(ItemInfo _itemInfo, bool isStar = true, bool isEnchant = true, bool isLock = true, bool isNew = true, bool isBattleFishWear = true)
    {
        if(this.itemInfo.item.type == 1)
        {
            this.itemSlot.SetItemInfoUI(_itemInfo, isStar, isEnchant, isLock, isNew, isBattleFishWear);
            this.itemSlot.gameObject.SetActive(false);
        }
        else
        {
            this.itemSlot.gameObject.SetActive(true);
            this.itemSlot.SetItemInfoUI(_itemInfo, isStar, isEnchant, isLock, isNew, isBattleFishWear, this.visitGender);
        }
        // The new-item marker is always turned off, even when isNew asked the slot to draw it.
        this.itemSlot.NewMarkOff();
    }

    /// <summary>
    /// Showing reveals all five bottom buttons; hiding affects only sell, decomposition and
    /// power-up, so shop and make stay as they were.
    /// </summary>
    public void VisibleAllBottomButton(bool isVisible)
    {
        if(isVisible)
        {
            this.buttonUi.sell.gameObject.SetActive(true);
            this.buttonUi.decomposition.gameObject.SetActive(true);
            this.buttonUi.powerUp.gameObject.SetActive(true);
            this.buttonUi.shop.gameObject.SetActive(true);
            this.buttonUi.make.gameObject.SetActive(true);
        }
        else
        {
            this.buttonUi.sell.gameObject.SetActive(false);
            this.buttonUi.decomposition.gameObject.SetActive(false);
            this.buttonUi.powerUp.gameObject.SetActive(false);
        }
    }

    public void SetOnClickCloseDelegate(ItemDetailPopup.OnClickCloseDelegate onClickCloseDelegate)
    {
        this.onClickCloseDelegate = onClickCloseDelegate;
    }

    /// <summary>
    /// Resets both the close callback and visit mode, so the next Close takes the full room path
    /// again.
    /// </summary>
    public void SetInitOnClickCloseDelegate()
    {
        this.onClickCloseDelegate = (ItemDetailPopup.OnClickCloseDelegate) null;
        this.isVisit = false;
    }

    /// <summary>
    /// Opens the costume viewer. Setup and the camera switch happen only when a room controller is
    /// attached. The cast to bool uses Unity's object test, which also treats a destroyed
    /// controller as absent.
    /// </summary>
    public void OnClick_OpenCostumeViewPopup()
    {
        this.costumeViewPopup.gameObject.SetActive(true);
        if(!(bool) ((Object) this.myRoomController))
            return;
        this.costumeViewPopup.SetCostumeViewPopup(this.myRoomController, this.itemInfo);
        this.myRoomController.changeCameraCostumeView(true);
    }

    /// <summary>
    /// Sets the shared power-up button's mode and label and shows it. A missing button leaves the
    /// stored mode unchanged.
    /// </summary>
    public void SetPowerUpButton(ItemDetailPopup.POWERUP_BUTTON_TYPE type)
    {
        if(this.buttonUi.powerUp == null)
            return;
        this.powerUpButtonType = type;
        this.buttonUi.powerUp.gameObject.SetActive(true);
        switch(type)
        {
            case ItemDetailPopup.POWERUP_BUTTON_TYPE.POWERUP:
                // POWERUP is hidden again when the item can't gain one level or its itemSeq is 1,
                // so the button can stay hidden even after this call.
                if(!this.itemInfo.IsLevelUpPossible(1) || this.itemInfo.item.itemSeq == 1)
                    this.buttonUi.powerUp.gameObject.SetActive(false);
                this.buttonUi.textPowerUp.text = Localization.Instance.Get("myroom_reinforce");
                break;
            case ItemDetailPopup.POWERUP_BUTTON_TYPE.UPGRADE:
                this.buttonUi.textPowerUp.text = Localization.Instance.Get("myroom_upgrade");
                break;
            // COMPOSE uses the "myroom_evolution" label.
            case ItemDetailPopup.POWERUP_BUTTON_TYPE.COMPOSE:
                this.buttonUi.textPowerUp.text = Localization.Instance.Get("myroom_evolution");
                break;
            case ItemDetailPopup.POWERUP_BUTTON_TYPE.TRANSCEND:
                this.buttonUi.textPowerUp.text = Localization.Instance.Get("myroom_transcend");
                break;
        }
    }

    /// <summary>
    /// Not-enough-currency dialog. OK opens the shop on the tab for that currency. An unlisted
    /// type gives empty text and scene type 0.
    /// </summary>
    public void OpenPopupMoneyError(UserInfo.MONEY_TYPE moneyType)
    {
        string errorText = string.Empty;
        // The chosen value is captured by the dialog callback and written to Statics.loadSceneType
        // only when OK is pressed, just before the shop opens.
        int loadSceneType = 0;
        PopupTypeC shopPopup = PopupTypeC.Create(transform.parent);
        switch(moneyType)
        {
            case UserInfo.MONEY_TYPE.COIN:
                errorText = Localization.Instance.Get("common_not_enough_coin");
                loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_COIN;
                break;
            case UserInfo.MONEY_TYPE.CASH:
                errorText = Localization.Instance.Get("common_not_enough_ruby");
                loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_CASH;
                break;
            case UserInfo.MONEY_TYPE.EMERALD:
                errorText = Localization.Instance.Get("common_not_enough_emerald");
                loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_EMERALD;
                break;
        }
        PopupTypeC.OnDialogSelect s = (PopupTypeC.OnDialogSelect)(resultType =>
        {
            if(resultType == PopupTypeC.RESULT_TYPE.OK)
            {
                Statics.loadSceneType = loadSceneType;
                // Opening the shop goes through the room controller, which must be attached when
                // OK is pressed.
                this.myRoomController.ShowShop();
                shopPopup.close();
            }
            else
                shopPopup.close();
        });
        shopPopup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, errorText, s, string.Empty);
    }

    /// <summary>
    /// Button ids received by onClickButton, numbered from 0 in this order (CLOSE 0 to SHOP 12).
    /// Inserting or reordering entries changes which handler each button reaches.
    /// </summary>
    private enum ITEM_POPUP_BUTTON_TYPE
    {
        CLOSE,
        SELL,
        WEAR,
        POWERUP,
        UPGRADE,
        OPTION,
        TRANSCEND,
        COMPOSE,
        EVOLUTION,
        DECOMPOSE,
        LOCK,
        MAKE,
        SHOP,
    }

    /// <summary>
    /// Modes of the shared power-up button, set by SetPowerUpButton and read by the POWERUP button
    /// case.
    /// </summary>
    public enum POWERUP_BUTTON_TYPE
    {
        POWERUP,
        UPGRADE,
        COMPOSE,
        TRANSCEND,
    }

    /// <summary>
    /// Panel selector for InvisibleAfterData. It is separate from Item.ITEM_TYPE, which the layout
    /// switches use.
    /// </summary>
    public enum ITEM_TYPE
    {
        ROD = 1,
        LINE = 2,
        LURE = 3,
        COSTUME = 4,
        MASTER = 5,
        MATERIAL = 6,
        USE_ITEM = 7,
        BOX_ITEM = 8,
        QUEST_ITEM = 9,
        ETC = 10,
        BATTLE_FISH = 100,
    }

    /// <summary>
    /// Inspector-assigned widgets of the rod panel, filled by SetRodData. Each option row has name,
    /// value, up arrow, down arrow and none marker.
    /// </summary>
    [System.Serializable]
    public class RodUI
    {
        public GameObject uiObject;
        public Text textItemCategory;
        public Text textItemName;
        public Text textItemGrade;
        public Image imageRod;
        public Text textAtk;
        public Text textAfterAtkUp;
        public Text textAfterAtkDown;
        public GameObject go_atkNone;
        public Text textEnchantAtk;
        public Text textEnchantAfterAtkUp;
        public Text textEnchantAfterAtkDown;
        public GameObject go_EnchantAtkNone;
        public Text textOption1;
        public Text textOptionValue1;
        public Text textAfterOption1Up;
        public Text textAfterOption1Down;
        public GameObject go_option1None;
        public Text textOption2;
        public Text textOptionValue2;
        public Text textAfterOption2Up;
        public Text textAfterOption2Down;
        public GameObject go_option2None;
        public Text textOption3;
        public Text textOptionValue3;
        public Text textAfterOption3Up;
        public Text textAfterOption3Down;
        public GameObject go_option3None;
        public Text textLevelTop;
        public Text textLevel;
        public Image imageLevelGauge;
        /// <summary>
        /// Lit up to the item's rarity, one per star.
        /// </summary>
        public GameObject[] stars;
        public Text textUniqueOption1;
        public Text textUniqueOption2;
        public Text textUniqueOptionType1;
        public Text textUniqueOptionType2;
        public Image imageUniqueOptionTypeBG1;
        public Image imageUniqueOptionTypeBG2;
        /// <summary>
        /// Two special buff slots, indexed 0 and 1 by SetRodData.
        /// </summary>
        public ItemDetailPopup.RodSpecialBuffUI[] rodSpecialBuffUI = new ItemDetailPopup.RodSpecialBuffUI[2];
    }

    /// <summary>
    /// One special buff slot. Its icon and text are set by SetSpecialBuff, and On and None are
    /// toggled by whether the rod has an option for the slot.
    /// </summary>
    [System.Serializable]
    public class RodSpecialBuffUI
    {
        public Image img_uniqueOption;
        public Text txt_uniqueOption;
        public GameObject go_uniqueOptionOn;
        public GameObject go_uniqueOptionNone;
    }

    /// <summary>
    /// Widgets of the panel shared by lines, lures, masters, materials, potions and box items. Each
    /// data method sets the parts it uses and hides the gauge or change-level row when not needed.
    /// </summary>
    [System.Serializable]
    public class LineLureUI
    {
        public GameObject uiObject;
        public GameObject go_gauge;
        public Text textTitleItemCategory;
        public Text textItemCategory;
        public Text textItemName;
        public Text textItemGrade;
        public Text textDataName;
        public Text textValue;
        /// <summary>
        /// Its grandparent object is the whole change-level row, toggled by the data methods.
        /// </summary>
        public Text txt_revolutionLevel;
        public Image imageLevelGauge;
        public Text textLevelGauge;
        public Text textDescription;
    }

    /// <summary>
    /// Widgets of the costume panel, filled by SetCostumeData. Only the first two option rows are
    /// used there.
    /// </summary>
    [System.Serializable]
    public class CostumeUI
    {
        public GameObject uiObject;
        public Text textTitleItemCategory;
        public Text textItemName;
        public Text textItemGrade;
        public Text textItemCategory;
        public Text textOption1;
        public Text textOptionValue1;
        public Text textAfterOption1Up;
        public Text textAfterOption1Down;
        public GameObject go_option1None;
        public Text textOption2;
        public Text textOptionValue2;
        public Text textAfterOption2Up;
        public Text textAfterOption2Down;
        public GameObject go_option2None;
        public Text textOption3;
        public Text textOptionValue3;
        public Text textAfterOption3Up;
        public Text textAfterOption3Down;
        public GameObject go_option3None;
        public Text textOption4;
        public Text textOptionValue4;
        public Text textAfterOption4Up;
        public Text textAfterOption4Down;
        public GameObject go_option4None;
        public Text textUniqueOption;
        public Text textTourOption;
    }

    /// <summary>
    /// Bottom buttons and lock toggle. setLockIcon moves sliderLock, plays animatorLock and swaps
    /// imageLock and imageUnLock. imageLock's parent is the group hidden by visibleLock.
    /// </summary>
    [System.Serializable]
    public class ButtonUI
    {
        public Button wear;
        public Button sell;
        public Button powerUp;
        public Text textPowerUp;
        public Button decomposition;
        public Text textWearButton;
        public Animator animatorLock;
        public GameObject sliderLock;
        public Image imageLock;
        public Image imageUnLock;
        public Image imageLockBG;
        public Button shop;
        public Button make;
        public GameObject closeButton;
    }

    /// <summary>
    /// Signature of the optional callback run by the CLOSE button before the popup closes.
    /// </summary>
    public delegate void OnClickCloseDelegate();
}
