/*
 * Runs the upgrade popup for one inventory item in the room screen. ShowPopup takes the target
 * slot, hides the room's bottom menus, picks the inventory grid to work with from the item type
 * and clears any selected materials. It then calls SetData, which fills the stat panel through a
 * per-type setter. The player pays in one of two ways. Checked material items are kept in
 * selectItemList and previewed through UpdateOptionTypeItemInfo or UpdateSimpleTypeItemInfo, then
 * priced by updatePowerUpPrice. A chosen level count is priced by updateLevelUpPrice.
 * OnClick_PowerUp checks resultPrice against emerald and posts one of two requests; on success the
 * item is refreshed from the response and the effect plays. Close restores the room menus and
 * leaves selection mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ItemPowerUpPopup : MonoBehaviour {

    /// <summary>
    /// Read only by updatePowerUpPrice, which shows a tip when exactly this many materials are
    /// selected; AddCheckItemSlot does not consult it.
    /// </summary>
    public static readonly int MAX_ITEM_COUNT = 10;
    /// <summary>
    /// Ceiling for the previewed level: AddCheckItemSlot ignores new materials once
    /// powerUpItemLevel reaches it, and updatePowerUpPrice then shows the max-level tip.
    /// </summary>
    public static readonly int MAX_ITEM_LEVEL = 5;

	/// <summary>
	/// Serializable so that Unity shows and saves these nested widget references in the inspector.
	/// </summary>
	[System.Serializable]
	public class OptionTypeUI {
		public Text textItemName;
		public Text textLevel;
		public Image imageLevel;
		public Image imageAfterLevel;

		public Text textDataName;
		public Text textData;
		public GameObject imageAfterData;
		public Text textAfterData;
        public GameObject go_none;

		public Text textRandomOption1Name;
		public Text textAfterRandomOption1;
		public Text textRandomOption2Name;
		public Text textAfterRandomOption2;
		public Text textRandomOption3Name;
		public Text textAfterRandomOption3;
	}

	[System.Serializable]
	public class SimpleTypeUI {
		public GameObject ui;
		public Text textItemName;
		public Text textLevel;
		public Text textAfterLevel;
		public Image imageLevel;
		public Image imageAfterLevel;

		public Text textDataName;
		public Text textData;
		public Image imageAfterData;
		public Text textAfterData;
	}

    [System.Serializable]
    public class MasterTypeUI
    {
        public GameObject ui;
        public Text textItemName;
        public Text textLevel;
        public Text textAfterLevel;
        public Image imageLevel;
        public Image imageAfterLevel;
        public Text textDataName;
        public Text textData;
        public Image imageAfterData;
        public Text textAfterData;
    }

    /// <summary>
    /// Each setter and preview method writes here, whichever item type is shown.
    /// </summary>
    public OptionTypeUI optionTypeUI;

	public Text txt_itemCategory, textItemGrade, txt_itemKind;
	public ItemSlot itemSlot;

    /// <summary>
    /// The slot handed to ShowPopup; itemInfo is read from it, so both refer to the same ItemInfo
    /// object.
    /// </summary>
    private ItemSlot targetItemSlot;

	/// <summary>
	/// The item being upgraded. A successful request calls SetItemInfo on this same object instead
	/// of replacing the reference, so the slot it came from sees the new values.
	/// </summary>
	[HideInInspector] public ItemInfo itemInfo;

    /// <summary>
    /// True for rods and battle fish. It picks UpdateOptionTypeItemInfo over
    /// UpdateSimpleTypeItemInfo whenever the material selection changes.
    /// </summary>
    private bool isOptionType;

    /// <summary>
    /// Inventory grid whose slots cancelAllCheck unchecks. It is set in ShowPopup from the item
    /// type.
    /// </summary>
    private int gridIndex;
    /// <summary>
    /// Current level of the item: enchantLevel, or the fish level for battle fish. Both price
    /// methods refuse at 5, and playAnimationEffect closes the popup when it is 5.
    /// </summary>
    private int level;

	public Button buttonPowerUp;
	public Text textPowerUpPrice;
	public GameObject buttonAble, buttonDisable;
	[HideInInspector] public GridLayoutGroup grid_selectItem;
	public GameObject gridPowerUpItems;
    public GameObject groupItems;
	public Animator animatorEffect;

    public GameObject go_levelUp;
    public Text txt_levelUp;
    /// <summary>
    /// Number of levels bought on the count-based path. OnClick_LevelChange keeps it between 1 and
    /// 4, it is reset to 1 on open and after each upgrade, and RequestNewPowerUp sends it as
    /// ENCHANT_CNT.
    /// </summary>
    private int levelUpCount;

    public GameObject go_invenInvisible;

    private MyRoomController myRoomController;

    /// <summary>
    /// Number of option rows in OptionTypeUI; an item with fewer options has its spare rows hidden.
    /// </summary>
    private readonly int ROD_RANDOMOPTION_MAX_COUNT = 3;

    private List<ItemSlot> itemList;
	/// <summary>
	/// Selected materials keyed by invenSeq; the same key is used when removing and when sending
	/// them to the server. Adding an invenSeq already present throws, because Dictionary.Add
	/// rejects duplicate keys.
	/// </summary>
	private Dictionary<int, ItemInfo> selectItemList = new Dictionary<int, ItemInfo>();

	/// <summary>
	/// Last price written by updatePowerUpPrice or updateLevelUpPrice, whichever ran last;
	/// OnClick_PowerUp compares it with the player's emerald.
	/// </summary>
	private int resultPrice;
    /// <summary>
    /// Result of the material preview: the level and leftover exp the item would reach.
    /// AddCheckItemSlot's max check reads the level.
    /// </summary>
    [HideInInspector] public int powerUpItemLevel, powerUpItemExp;

    public Transform tr_close;

	/// <summary>
	/// Order matters here: itemInfo and myRoomController must be set before RemoveAllItemSlot runs,
	/// because it calls the preview and updatePowerUpPrice, which read both. level must also be set
	/// before that call, because the price methods refuse at level 5.
	/// </summary>
	public void ShowPopup(ItemSlot _itemSlot, MyRoomController myRoomController) {

		targetItemSlot = _itemSlot;
        itemInfo = targetItemSlot.itemInfo;
        this.myRoomController = myRoomController;

		// Fetched once and cached; AddCheckItemSlot and RemoveCheckItemSlot set its spacing.
		if (grid_selectItem == null) {
            grid_selectItem = gridPowerUpItems.GetComponent<GridLayoutGroup>();
		}

		txt_itemCategory.text = _itemSlot.itemInfo.item.getPrintItemTypeName();
		txt_itemKind.text = _itemSlot.itemInfo.item.getPrintItemTypeName();

		if (animatorEffect != null) {

            animatorEffect.enabled = false;
		}

		// Both branches hide the three option rows, so they differ only in isOptionType.
		// SetBattleFishData and SetOptionInfo show the rows again where they have data.
		if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode() || itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode()){
			
			optionTypeUI.textAfterRandomOption1.transform.parent.gameObject.SetActive (false);
			optionTypeUI.textAfterRandomOption2.transform.parent.gameObject.SetActive (false);
            optionTypeUI.textAfterRandomOption3.transform.parent.gameObject.SetActive(false);

			isOptionType = true;
		} else {
			
			optionTypeUI.textAfterRandomOption1.transform.parent.gameObject.SetActive (false);
			optionTypeUI.textAfterRandomOption2.transform.parent.gameObject.SetActive (false);
            optionTypeUI.textAfterRandomOption3.transform.parent.gameObject.SetActive(false);

			isOptionType = false;
		}

        // Hides the room's bottom menus and buttons while the popup is open; Close shows most of
        // them again.
        myRoomController.bottomItemMenu.SetActive(false);
        myRoomController.bottomCharacterMenu.SetActive(false);
        myRoomController.bottomSideMenu.SetActive(false);
        myRoomController.SetOnInventoryButtons(false, false, false);
        myRoomController.SetEnableEquipSubButton(false, false, false);
        myRoomController.selectItemDetailPopup.VisibleAllBottomButton(false);

        // The button starts disabled; the price methods called through SetData enable it again
        // when an upgrade is possible.
        buttonAble.SetActive(false);
		buttonDisable.SetActive(true);

		gameObject.SetActive(true);
        groupItems.SetActive(true);

		// Taken from enchantLevel first; the battle fish case below overrides it with the fish
		// level.
		level = itemInfo.enchantLevel;

		levelUpCount = 1;
        txt_levelUp.text = string.Format("+{0}", levelUpCount);

        // Rod, line, lure and master share the EQUIP_ROD grid and show go_invenInvisible. Battle
        // fish leaves go_invenInvisible as it was, and every other type hides it and uses the ETC
        // grid.
        switch ((Item.ITEM_TYPE)itemInfo.item.type) {
		    case Item.ITEM_TYPE.ROD:
            case Item.ITEM_TYPE.LINE:
            case Item.ITEM_TYPE.LURE:
            case Item.ITEM_TYPE.MASTER:
                go_invenInvisible.SetActive(true);
			    gridIndex = (int)MyRoomController.EQUIP_INVENTORY_INDEX.EQUIP_ROD;
			    break;
		    case Item.ITEM_TYPE.BATTLE_FISH:
                gridIndex = (int)MyRoomController.EQUIP_INVENTORY_INDEX.BATTLE_FISH;
                level = itemInfo.item.battleFishInfo.level;
                break;
            default:
			    go_invenInvisible.SetActive(false);
                HideItemSlot();
			    gridIndex = (int)MyRoomController.EQUIP_INVENTORY_INDEX.ETC;
			    break;
	    }

        // Clears materials left over from an earlier opening. SetData runs afterwards and sets the
        // final price: the level-up price for rod, line, lure and master, and the material price
        // for battle fish.
        RemoveAllItemSlot();
		myRoomController.SetItemSelectMode(true);

		SetData();

		// Leaves the upgrade effect enabled but frozen on its first frame until an upgrade plays
		// it.
		stopAnimation();
	}

    /// <summary>
    /// Fills the panel for a rod: name, grade colour, exp bar, attack value and up to three option
    /// rows. Each row compares the option's stored string with getDefaultValue at the current
    /// enchant level. The method ends with the level-up price.
    /// </summary>
    private void SetRodData() {
		optionTypeUI.textItemName.text = itemInfo.getPrintName();
		
		TextColorManager.Instance.SetItemGrade(textItemGrade, itemInfo.item.itemTier);
		optionTypeUI.textLevel.text = string.Format("{0}/{1}", itemInfo.exp, itemInfo.item.GetNextUpExp());
		// Cast to float so the ratio is not cut off by integer division; for example, exp 30 of
		// 120 fills a quarter of the bar.
		optionTypeUI.imageLevel.fillAmount = (float)itemInfo.exp / (float)itemInfo.item.GetNextUpExp();
		optionTypeUI.imageAfterLevel.gameObject.SetActive(false);
		
		optionTypeUI.textDataName.text = Localization.Instance.Get("common_atk");
		optionTypeUI.textData.text = itemInfo.printPowerValue();

		List<ItemOption> itemOption = itemInfo.item.optionInfoNomal;
		int currentLevel = itemInfo.enchantLevel;
		// Resets the preview level to the real level, so the max-level check in AddCheckItemSlot
		// starts from the item's current level.
		powerUpItemLevel = itemInfo.enchantLevel;

		for (int i = 0; i < ROD_RANDOMOPTION_MAX_COUNT; i++) {
			if (itemOption.Count > i) { 
				bool isCorrectOption = true;
				string optionString = itemOption[i].GetRandomOptionData(itemInfo.item.itemTier, itemInfo.item.rarity, 
                    itemInfo.item.level);

				float resultPower = itemOption[i].getDefaultValue(itemInfo.item.itemTier, itemInfo.item.rarity, powerUpItemLevel);

				if (i == 0) {
					SetOptionInfo(optionTypeUI.textRandomOption1Name, optionTypeUI.textAfterRandomOption1, optionString, isCorrectOption, resultPower);
				} else if (i == 1) {
					SetOptionInfo(optionTypeUI.textRandomOption2Name, optionTypeUI.textAfterRandomOption2, optionString, isCorrectOption, resultPower);
				} else if (i == 2) {
					SetOptionInfo(optionTypeUI.textRandomOption3Name, optionTypeUI.textAfterRandomOption3, optionString, isCorrectOption, resultPower);
				}
			} else {
                if (i == 0) {
					SetOptionInfo(optionTypeUI.textRandomOption1Name, optionTypeUI.textAfterRandomOption1, null, false);
                }
                else if (i == 1) {
					SetOptionInfo(optionTypeUI.textRandomOption2Name, optionTypeUI.textAfterRandomOption2, null, false);
                }
                else if (i == 2) {
					SetOptionInfo(optionTypeUI.textRandomOption3Name, optionTypeUI.textAfterRandomOption3, null, false);
                }
			}
		}

		// Placeholder only; updateLevelUpPrice on the next line writes the real price or the
		// "impossible" text.
		textPowerUpPrice.text = "0";
        updateLevelUpPrice(levelUpCount);
	}

	/// <summary>
	/// Fills the panel for a battle fish. The three option rows are reused for str, dex and dp and
	/// are always shown, and the price comes from updatePowerUpPrice, the material-based price.
	/// </summary>
	private void SetBattleFishData() {
		FishInfo fish = itemInfo.item.battleFishInfo;
		optionTypeUI.textItemName.text = fish.GetFishName();

		TextColorManager.Instance.SetBattleFishGrade(textItemGrade, fish.getBattleFishTier());
		// The cap after the slash is the literal 5, coloured by MakeColorText, and is not read
		// from data.
		optionTypeUI.textLevel.text = string.Format("{0}/{1}", fish.level, TextColorManager.Instance.MakeColorText("ff4949", "5"));
		// Uses the fish's own exp and getNextLevelExp, not the item enchant exp used by the other
		// setters.
		optionTypeUI.imageLevel.fillAmount = (float)fish.exp / (float)fish.getNextLevelExp();
		optionTypeUI.imageAfterLevel.gameObject.SetActive(false);

        ItemInfo item = targetItemSlot.itemInfo;

		optionTypeUI.textDataName.text = Localization.Instance.Get("common_hp");
		// HP grows by 10% of base per level above 1, and the bonus is cut to an int: hp 200 at
		// level 3 gives 200 + (int)(200 * 0.2) = 240.
		optionTypeUI.textData.text = (fish.hp + (int)(fish.hp * ((fish.level - 1) * 0.1))).ToString("N0");

		optionTypeUI.textRandomOption1Name.text = Localization.Instance.Get("common_str");
		optionTypeUI.textAfterRandomOption1.text = fish.str.ToString ("N0");
        optionTypeUI.textAfterRandomOption1.transform.parent.gameObject.SetActive(true);
		
		optionTypeUI.textRandomOption2Name.text = Localization.Instance.Get("common_dex");
		optionTypeUI.textAfterRandomOption2.text = fish.dex.ToString ("N0");
		optionTypeUI.textAfterRandomOption2.transform.parent.gameObject.SetActive(true);
		
		optionTypeUI.textRandomOption3Name.text = Localization.Instance.Get("fishtank_resist");
		optionTypeUI.textAfterRandomOption3.text = fish.dp.ToString("N0");
		optionTypeUI.textAfterRandomOption3.transform.parent.gameObject.SetActive(true);

		textPowerUpPrice.text = "0";
        updatePowerUpPrice();
    }

	/// <summary>
	/// Shared by line and lure, which differ only in the unit after the power value: "%" for a lure
	/// and "M" otherwise. The price shown is the level-up price.
	/// </summary>
	private void SetLineLureData() {
        optionTypeUI.textItemName.text = itemInfo.getPrintName();
	
		TextColorManager.Instance.SetItemGrade(textItemGrade, itemInfo.item.itemTier);
        optionTypeUI.textLevel.text = string.Format("{0}/{1}", itemInfo.exp, itemInfo.item.GetNextUpExp());
        optionTypeUI.imageLevel.fillAmount = (float)itemInfo.exp / (float)itemInfo.item.GetNextUpExp();
		optionTypeUI.imageAfterLevel.gameObject.SetActive(false);

		string unit = "M";
        if (itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode()) {
			unit = "%";
		}

        optionTypeUI.textDataName.text = itemInfo.printPowerTitle();
		optionTypeUI.textData.text = itemInfo.printPowerValue() + unit;

		updateLevelUpPrice(levelUpCount);
	}

    /// <summary>
    /// Same as SetLineLureData, except that the unit comes from the item itself through
    /// getItemUnit.
    /// </summary>
    private void SetMasterData()
    {
        optionTypeUI.textItemName.text = itemInfo.getPrintName();

        TextColorManager.Instance.SetItemGrade(textItemGrade, itemInfo.item.itemTier);
        optionTypeUI.textLevel.text = string.Format("{0}/{1}", itemInfo.exp, itemInfo.item.GetNextUpExp());
        optionTypeUI.imageLevel.fillAmount = (float)itemInfo.exp / (float)itemInfo.item.GetNextUpExp();
        optionTypeUI.imageAfterLevel.gameObject.SetActive(false);

		string unit = itemInfo.getItemUnit ();
        Debug.Log("unit - " + unit);

        optionTypeUI.textDataName.text = itemInfo.printPowerTitle();
        optionTypeUI.textData.text = itemInfo.printPowerValue() + unit;
        Debug.Log("itemInfo.printPowerValue () - " + itemInfo.printPowerValue() + ", " + unit + "," + optionTypeUI.textData.text);
        
        updateLevelUpPrice(levelUpCount);
    }

    /// <summary>
    /// data must look like "name:value" and contain a ':'. The value may carry '+' and '%', which
    /// are stripped before float.Parse. When resultPower is above the parsed value, the difference
    /// is appended in green. For example, "Crit:+2.5%" with resultPower 4 gives
    /// "2.5%&lt;color=#7ee549&gt;(+1.5)&lt;/color&gt;". When isVisible is false, data is never
    /// read, so callers pass null, and both the row and its name are hidden.
    /// </summary>
    private void SetOptionInfo(Text textName, Text afterTextUp, string data, bool isVisible = true, float resultPower = 0f)
    {
        if (isVisible)
        {
			string[] temp = data.Split (':');
			textName.text = temp [0];
			afterTextUp.transform.parent.gameObject.SetActive (true);

            // "0.#" keeps at most one decimal, so "+3.0" shows as "3" and "1.25" as "1.3"; the '%'
            // is added back only if the source string had one.
            string result = string.Format("{0:0.#}", float.Parse(temp[1].Replace("+", string.Empty).Replace("%", string.Empty)));
            if (temp[1].Contains("%"))
            {
                result += "%";
            }

            string plusText = string.Empty;
            // Positive only when the previewed value is above the stored one. A resultPower of 0,
            // as passed by UpdateOptionTypeItemInfo with no materials, gives no green text.
            float newValue = resultPower - float.Parse(temp[1].Replace("+", string.Empty).Replace("%", string.Empty));
            if (newValue > 0)
            {
                // The "+" sign is written only for a positive target value; a difference on a
                // negative target is shown bare in parentheses.
                if (resultPower > 0)
                {
                    plusText = "<color=#7ee549>(+" + string.Format("{0:0.#}", newValue) + ")</color>";
                }
                else
                {
                    plusText = "<color=#7ee549>(" + string.Format("{0:0.#}", newValue) + ")</color>";
                }
            }

			if (resultPower > 0) {
                afterTextUp.text = result + plusText;
			} else if (resultPower < 0) {
                afterTextUp.text = result + plusText;
			} else {
                afterTextUp.text = result;
			}
		} else {
			afterTextUp.transform.parent.gameObject.SetActive (false);
        }
        textName.gameObject.SetActive(isVisible);
	}

    /// <summary>
    /// Shuts the effect and the popup, then restores the room UI. The character menu stays hidden
    /// while the item and side menus come back. The tutorial step advances only when the item
    /// tutorial waits on TOUCH_CLOSE. CancelSelectMode runs last and reads itemInfo, so the popup
    /// must have been opened first.
    /// </summary>
    public void Close()
    {
        go_invenInvisible.SetActive(false);
		stopAnimation();
        animatorEffect.enabled = false;
        gameObject.SetActive(false);

        if (myRoomController != null)
        {
            myRoomController.SetEnableEquipSubButton(true, true, true);
            myRoomController.bottomItemMenu.SetActive(true);
            myRoomController.bottomCharacterMenu.SetActive(false);
            myRoomController.bottomSideMenu.SetActive(true);
            myRoomController.textTip.transform.parent.gameObject.SetActive(false);
            myRoomController.selectItemDetailPopup.gameObject.SetActive(true);
            myRoomController.selectItemDetailPopup.VisibleAllBottomButton(true);
            myRoomController.selectItemDetailPopup.SetUI();

            if(Statics.IsTutorial() && myRoomController.lobbyController != null
                && myRoomController.lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.ITEM
                && myRoomController.lobbyController.tutorialManager.GetItemTutorialStep() == TutorialManager.ITEM_STEP.TOUCH_CLOSE)
            {
                myRoomController.lobbyController.tutorialManager.SetItemTutorialNextStep();
            }
        }
		CancelSelectMode();
	}
       
    /// <summary>
    /// Unchecks every slot in the current grid, ends selection mode and rebuilds the inventory from
    /// UserInfo's items, using the grid that matches the item type.
    /// </summary>
    public void CancelSelectMode() {

		cancelAllCheck();

        if (myRoomController != null) {
            myRoomController.SetItemSelectMode(false);
            myRoomController.SetInventory(UserInfo.Instance().getItems(), myRoomController.getGridIndexToItemType(itemInfo.item.type));
        }
    }

	/// <summary>
	/// Playing from normalized time 0 at speed 0 holds the effect on its first frame; the animator
	/// is enabled so that this pose is applied.
	/// </summary>
	public void stopAnimation() {

		animatorEffect.speed = 0f;
        animatorEffect.enabled = true;
		animatorEffect.Play("gear_upgrade_effect", -1, 0f);
	}

	public void runAnimationEffect() {
        // Started by name, so the string must match the coroutine method's name exactly.
        StartCoroutine("playAnimationEffect");
    }

	/// <summary>
	/// Everything before the first yield runs at once inside the success handlers, before their
	/// RemoveAllItemSlot call. After 1.5 seconds the preview slot is redrawn with the updated
	/// itemInfo. At level 5 the popup closes after another 1.5 seconds. Otherwise the level count
	/// goes back to +1 and the level-up price is shown again, replacing the "0" that
	/// RemoveAllItemSlot left.
	/// </summary>
	IEnumerator playAnimationEffect() {

		animatorEffect.speed = 1f;
        animatorEffect.enabled = true;
		animatorEffect.Play("gear_upgrade_effect", -1, 0f);
        SoundManager.ins.PlaySoundMyroom("FX_UI_Inchant");

        yield return new WaitForSeconds(1.5f);
        itemSlot.SetItemInfoUI(itemInfo, true, true, true, false, true, 0, false);
        itemSlot.NewMarkOff();

        if (level == 5)
        {
            yield return new WaitForSeconds(1.5f);
            Close();
        } else {
	        levelUpCount = 1;
        	txt_levelUp.text = string.Format("+{0}", levelUpCount);
        	updateLevelUpPrice(levelUpCount);
        }
	}

    /// <summary>
    /// Clears the material grid and hides the effect by disabling its animator, leaving the item
    /// group visible.
    /// </summary>
    public void OnAnimationEnd() {

        RemoveAllItemSlot();
        animatorEffect.enabled = false;
        groupItems.SetActive(true);
    }

	/// <summary>
	/// Only unchecks slots in the grid picked by ShowPopup; checked slots in other grids are left
	/// as they are.
	/// </summary>
	public void cancelAllCheck() {

		if (myRoomController != null) {

			List<ItemSlot> itemSlots = myRoomController.GetItemSlots(gridIndex);
			for (int i = 0; i < itemSlots.Count; i++) {
				itemSlots[i].SetCheck(false);
			}
		}
	}

	/// <summary>
	/// resultPrice is compared with emerald on both paths. When the player is short, a confirm
	/// dialog offers the emerald shop: OK sets the shop load type before ShowShop, and either
	/// answer hides the dialog. No request is sent in that case.
	/// </summary>
	public void OnClick_PowerUp() {
		if (resultPrice > UserInfo.Instance().emerald) {
			PopupTypeC popup = PopupTypeC.Create (transform.parent);
			PopupTypeC.OnDialogSelect cb = delegate(PopupTypeC.RESULT_TYPE resultType) {
				if (resultType == PopupTypeC.RESULT_TYPE.OK) {
                    Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_EMERALD;
                    myRoomController.ShowShop();
					popup.gameObject.SetActive (false);
				} else {
					popup.gameObject.SetActive (false);
				}
			};

			popup.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, Localization.Instance.Get ("common_not_enough_emerald"), cb);
		} else {

            // The material-based request is sent only when materials are selected and the target
            // is rod, line, lure or master. Otherwise the count-based request is sent.
            if (selectItemList.Count == 0)
            {
                RequestNewPowerUp();
                return;
            }

            // With materials selected, battle fish and any other types still go through the
            // count-based request.
            switch ((Item.ITEM_TYPE)itemInfo.item.type) {
			case Item.ITEM_TYPE.ROD:
			case Item.ITEM_TYPE.LINE:
			case Item.ITEM_TYPE.LURE:
            case Item.ITEM_TYPE.MASTER:
                RequestPowerUp();
                break;
			default:
                RequestNewPowerUp();
				break;
			}
        }
	}

    /// <summary>
    /// Up raises the count only when it is below 4, IsMaxLevel(count) is true and
    /// IsLevelUpPossible(count + 1) is true; down stops at 1. Each accepted change redraws "+n" and
    /// the level-up price, for example 2 to 3 on a tier-4 item gives 3 * 40 = 120.
    /// </summary>
    public void OnClick_LevelChange(bool isUp)
    {
        if (isUp)
        {
            if (levelUpCount == 4 || !itemInfo.IsMaxLevel(levelUpCount) || !itemInfo.IsLevelUpPossible(levelUpCount + 1))
            {
                return;
            }

            levelUpCount++;
        }
        else
        {
            if (levelUpCount == 1)
            {
                return;
            }

            levelUpCount--;
        }

        txt_levelUp.text = string.Format("+{0}", levelUpCount);
        updateLevelUpPrice(levelUpCount);
       
    }

	/// <summary>
	/// Builds a slot for the checked material under the material grid and records it by invenSeq.
	/// It then resizes the grid spacing, reruns the preview and switches the price to the
	/// material-based price. Once the preview reaches MAX_ITEM_LEVEL, further materials are
	/// ignored.
	/// </summary>
	public void AddCheckItemSlot(ItemInfo itemInfo) {
        if (powerUpItemLevel >= MAX_ITEM_LEVEL)
        {
            return;
        }

        if (selectItemList.Count == 0)
        {
            // The first material clears whatever is in the grid. This also reruns the preview and
            // price with an empty selection before the new slot is added.
            RemoveAllItemSlot();
        }

        buttonAble.SetActive(true);
        buttonDisable.SetActive(false);

        // 아이템 트랜스 폼 하나 만들어서 아이템 슬롯을 0.9 스케일로 키워준다.
        GameObject itemTransform = Instantiate(myRoomController.itemPrefab);
        // Assigning transform.parent keeps the world position, so only the scale is set explicitly
        // afterwards.
        itemTransform.transform.parent = gridPowerUpItems.transform;
        itemTransform.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

        ItemSlot newItemSlot = itemTransform.GetComponent("ItemSlot") as ItemSlot;
        newItemSlot.setItemInfo(itemInfo, myRoomController);
        newItemSlot.NewMarkOff();
        newItemSlot.gameObject.SetActive(true);

        // The invenSeq must not already be a key; Add throws on a duplicate, after the slot object
        // above has been created.
        selectItemList.Add(newItemSlot.itemInfo.invenSeq, newItemSlot.itemInfo);

        // Up to 5 materials keep a spacing of -6. From 6 to 10, the spacing grows more negative so
        // the slots overlap to fit the row, for example 7 gives -37.5. Above 10, none of the cases
        // match and the spacing becomes 0.
        if (selectItemList.Count <= 5)
        {
            grid_selectItem.spacing = new Vector2(-6, 0);
        }
        else
        {
            float spacingX = 0;
            if (selectItemList.Count == 6)
            {
                spacingX = -25f;
            }
            else if (selectItemList.Count == 7)
            {
                spacingX = -37.5f;
            }
            else if (selectItemList.Count == 8)
            {
                spacingX = -46.5f;
            }
            else if (selectItemList.Count == 9)
            {
                spacingX = -53f;
            }
            else if (selectItemList.Count == 10)
            {
                spacingX = -58.3f;
            }

            grid_selectItem.spacing = new Vector2(spacingX, 0);
        }

        Debug.Log("grid_selectItem.spacing.x - " + grid_selectItem.spacing.x);

		if (isOptionType) {
			
			UpdateOptionTypeItemInfo();
		} else {
			
			UpdateSimpleTypeItemInfo();
		}

		// The material price replaces the level-up price shown since SetData.
		updatePowerUpPrice();

        stopAnimation();
	}

	/// <summary>
	/// Preview for rods and battle fish. With no materials it restores the current values, hides
	/// the "after" widgets and draws the option rows with resultPower 0, so they show no increase.
	/// Otherwise it adds up the material exp, divides by the exp per level and shows the resulting
	/// level, bar, HP or attack, and option increases.
	/// </summary>
	public void UpdateOptionTypeItemInfo() {

		if (selectItemList.Count == 0) {
			optionTypeUI.textData.text = itemInfo.printPowerValue();

			optionTypeUI.imageLevel.gameObject.SetActive(true);
			optionTypeUI.imageAfterLevel.gameObject.SetActive(false);

			optionTypeUI.textAfterData.gameObject.SetActive(false);
			optionTypeUI.imageAfterData.gameObject.SetActive(false);
            optionTypeUI.go_none.SetActive(true);

            int displayLevel = itemInfo.enchantLevel;
            if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
            {
                displayLevel = itemInfo.item.battleFishInfo.level;
            }
			string levelText = TextColorManager.Instance.MakeColorText (255, 255, 255, 255, displayLevel.ToString("N0"));

			optionTypeUI.textLevel.text = string.Format("{0}/{1}", itemInfo.exp, itemInfo.item.GetNextUpExp());
			// The empty case resets the preview level to enchantLevel, not to 0 as the simple path
			// does, so the max-level check in AddCheckItemSlot still sees the real level.
			powerUpItemLevel = itemInfo.enchantLevel;

			List<ItemOption> itemOption = itemInfo.item.optionInfoNomal;

			for (int i = 0; i < ROD_RANDOMOPTION_MAX_COUNT; i++) {
				if (itemOption.Count > i) { 
					bool isCorrectOption = true;
					string optionString = itemOption [i].GetRandomOptionData (itemInfo.item.itemTier, itemInfo.item.rarity, 
                        itemInfo.item.level);

					float resultPower = 0;

					if (i == 0) {
						SetOptionInfo(optionTypeUI.textRandomOption1Name, optionTypeUI.textAfterRandomOption1, optionString, isCorrectOption, resultPower);
					} else if (i == 1) {
						SetOptionInfo(optionTypeUI.textRandomOption2Name, optionTypeUI.textAfterRandomOption2, optionString, isCorrectOption, resultPower);
					} else if (i == 2) {
						SetOptionInfo(optionTypeUI.textRandomOption3Name, optionTypeUI.textAfterRandomOption3, optionString, isCorrectOption, resultPower);
					}
				} else {
					if (i == 0) {
						SetOptionInfo(optionTypeUI.textRandomOption1Name, optionTypeUI.textAfterRandomOption1, null, false);
					} else if (i == 1) {
						SetOptionInfo(optionTypeUI.textRandomOption2Name, optionTypeUI.textAfterRandomOption2, null, false);
					} else if (i == 2) {
						SetOptionInfo(optionTypeUI.textRandomOption3Name, optionTypeUI.textAfterRandomOption3, null, false);
					}
				}
			}
			return;
		}
        // Material value: a battle fish counts 100 * tier * fishRarity, a power-up item counts its
        // fixed upgradeExp, and any other item counts 50 * enchant * tier * rarity. The target's
        // own exp is then added. For example, a tier-2, rarity-3 rod at exp 150 fed one enchant-2
        // rod of the same tier and rarity (600) and one power-up item with upgradeExp 300 totals
        // 1050.
        optionTypeUI.textData.text = itemInfo.printPowerValue();

        int rodExp = 0;
        int tier = 1;
        int rarity = 1;
        int enchantLevel = 1;

        int myExp = 0;
        int myLevel = 0;

		List<int> keyList = new List<int> (selectItemList.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
			rarity = selectItemList[keyList[i]].item.rarity;
			tier = selectItemList [keyList [i]].item.itemTier;
			enchantLevel = selectItemList [keyList [i]].enchantLevel;

            if (selectItemList[keyList[i]].item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
            {
                rarity = selectItemList[keyList[i]].item.battleFishInfo.rarity;
				rodExp += GetExp(tier, rarity);
            }
            else if (selectItemList[keyList[i]].item.type == Item.ITEM_TYPE.LINE_POWERUP_ITEM.GetHashCode()
            || selectItemList[keyList[i]].item.type == Item.ITEM_TYPE.LURE_POWERUP_ITEM.GetHashCode()
                || selectItemList[keyList[i]].item.type == Item.ITEM_TYPE.ROD_POWERUP_ITEM.GetHashCode()
            || selectItemList[keyList[i]].item.type == Item.ITEM_TYPE.MASTER_POWERUP_ITEM.GetHashCode())
            {
				rodExp += selectItemList[keyList[i]].item.upgradeExp;
                Debug.Log("selectItemList [keyList [i]].item.upgradeExp - " + selectItemList[keyList[i]].item.upgradeExp);
            }
            else
            {
				rodExp += GetExp(enchantLevel, tier, rarity);
            }
        }

		myExp = itemInfo.exp;
		myLevel = itemInfo.enchantLevel;
        // For a battle fish target, exp and level come from the fish, not from the item enchant
        // fields.
        if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
        {
            myExp = itemInfo.item.battleFishInfo.exp;
            myLevel = itemInfo.item.battleFishInfo.level;
        }
		rodExp += myExp;

        rarity = itemInfo.item.rarity;
        tier = itemInfo.item.itemTier;

        // Both formulas give 100 * tier * rarity, so tier and rarity must be non-zero, or the
        // integer division below throws. For the rod example, levelUpExp is 600.
        int levelUpExp = 0;
        if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode()) {
			rarity = itemInfo.item.battleFishInfo.rarity;
			levelUpExp = GetExp(tier, rarity);
		} else {
			levelUpExp = GetLevelUpExp(tier, rarity);
		}

        // With 1050 exp against 600 per level: upLevel 1 and remainExp 450, so the preview is
        // level 2 with the after bar at 0.75.
        int upLevel = rodExp / levelUpExp;
        int remainExp = rodExp % levelUpExp;
        if (remainExp >= levelUpExp)
        {
            upLevel++;
            remainExp = remainExp % levelUpExp;
        }

        // The preview is capped at level 5 with no leftover exp, so the after bar is drawn empty.
        if (myLevel + upLevel >= 5)
        {
            powerUpItemLevel = 5;
            powerUpItemExp = 0;

            optionTypeUI.textLevel.text = string.Format("{0}/{1}", itemInfo.exp, itemInfo.item.GetNextUpExp());
        }
        else
        {
            Debug.Log("level + upLevel : " + myLevel + " / " + upLevel);
            powerUpItemLevel = myLevel + upLevel;
            powerUpItemExp = remainExp;
            string levelText = string.Empty;
            if (upLevel > 0)
            {
                levelText = TextColorManager.Instance.MakeColorText(126, 229, 23, 255, powerUpItemLevel.ToString("N0"));
            }
            else
            {
                levelText = TextColorManager.Instance.MakeColorText(255, 255, 255, 255, powerUpItemLevel.ToString("N0"));
            }

            optionTypeUI.textLevel.text = string.Format("{0}/{1}", itemInfo.exp, itemInfo.item.GetNextUpExp());
        }
       

		optionTypeUI.imageAfterLevel.fillAmount = (float)powerUpItemExp / (float)levelUpExp;
		optionTypeUI.imageAfterLevel.gameObject.SetActive(true);
		
		// When at least one level is gained, only the after bar is shown; otherwise the current
		// bar stays visible beneath it.
		if (upLevel > 0) {
			optionTypeUI.imageLevel.gameObject.SetActive(false);
		} else {
			optionTypeUI.imageLevel.gameObject.SetActive(true);
		}

        if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
        {
            Debug.Log("Battle Fish : " + powerUpItemLevel + ", " + upLevel + ", " + (itemInfo.item.battleFishInfo.hp * ((powerUpItemLevel - 1) * 0.1)) + ", " + (itemInfo.item.battleFishInfo.hp * upLevel * 0.1));
            // Same growth as SetBattleFishData, but the bonus is not cast to int before
            // formatting. "N0" rounds instead, so hp 200 at level 4 shows 260.
            optionTypeUI.textAfterData.text = (itemInfo.item.battleFishInfo.hp + (itemInfo.item.battleFishInfo.hp * ((powerUpItemLevel - 1) * 0.1))).ToString("N0");
        }
        else
        {
            if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode())
            {
                // Only rods get a new attack value; the option rows below are recomputed at the
                // previewed level, so SetOptionInfo can show the green increase.
                optionTypeUI.textAfterData.text = itemInfo.GetRodLevelupBonus(upLevel).ToString("N0");
            }
            List<ItemOption> itemOption = itemInfo.item.optionInfoNomal;

            for (int i = 0; i < ROD_RANDOMOPTION_MAX_COUNT; i++)
            {
                if (itemOption.Count > i)
                {
                    bool isCorrectOption = true;
                    string optionString = itemOption[i].GetRandomOptionData(itemInfo.item.itemTier, itemInfo.item.rarity,
                        itemInfo.item.level);

                    float resultPower = itemOption[i].getDefaultValue(itemInfo.item.itemTier, itemInfo.item.rarity, powerUpItemLevel);

                    if (i == 0)
                    {
                        SetOptionInfo(optionTypeUI.textRandomOption1Name, optionTypeUI.textAfterRandomOption1, optionString, isCorrectOption, resultPower);
                    }
                    else if (i == 1)
                    {
                        SetOptionInfo(optionTypeUI.textRandomOption2Name, optionTypeUI.textAfterRandomOption2, optionString, isCorrectOption, resultPower);
                    }
                    else if (i == 2)
                    {
                        SetOptionInfo(optionTypeUI.textRandomOption3Name, optionTypeUI.textAfterRandomOption3, optionString, isCorrectOption, resultPower);
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        SetOptionInfo(optionTypeUI.textRandomOption1Name, optionTypeUI.textAfterRandomOption1, null, false);
                    }
                    else if (i == 1)
                    {
                        SetOptionInfo(optionTypeUI.textRandomOption2Name, optionTypeUI.textAfterRandomOption2, null, false);
                    }
                    else if (i == 2)
                    {
                        SetOptionInfo(optionTypeUI.textRandomOption3Name, optionTypeUI.textAfterRandomOption3, null, false);
                    }
                }
            }
        }

		// The after-value widgets are shown only when the preview changes the level; otherwise
		// go_none takes their place.
		if (myLevel == powerUpItemLevel)
        {
			optionTypeUI.textAfterData.gameObject.SetActive(false);
			optionTypeUI.imageAfterData.gameObject.SetActive(false);
            optionTypeUI.go_none.SetActive(true);
		} else {
			optionTypeUI.textAfterData.gameObject.SetActive(true);
			optionTypeUI.imageAfterData.gameObject.SetActive(true);
            optionTypeUI.go_none.SetActive(false);
		}
	}

	/// <summary>
	/// Preview for line, lure, master and the other non-option types. It follows the same steps as
	/// the option path but skips the option rows. It shows a type-specific bonus only when a level
	/// is gained and compares against the level field, not enchantLevel.
	/// </summary>
	public void UpdateSimpleTypeItemInfo() {
		if (selectItemList.Count == 0) {

            // Unlike the option path, the empty case resets the preview level to 0.
            powerUpItemLevel = 0;
            powerUpItemExp = 0;

            optionTypeUI.imageLevel.gameObject.SetActive(true);
			optionTypeUI.imageAfterLevel.gameObject.SetActive(false);

			optionTypeUI.textAfterData.gameObject.SetActive(false);
			optionTypeUI.imageAfterData.gameObject.SetActive(false);
            optionTypeUI.go_none.SetActive(true);

			int currentLevel = itemInfo.enchantLevel;
			string levelText = TextColorManager.Instance.MakeColorText (255, 255, 255, 255, currentLevel.ToString ("N0"));

			optionTypeUI.textLevel.text = string.Format("{0}/{1}", itemInfo.exp, itemInfo.item.GetNextUpExp());
			
			string unit = "M";
			if (itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode()) {
				unit = "%";
			} else if (itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode()){
				unit = itemInfo.getItemUnit();
			}
			optionTypeUI.textData.text = itemInfo.printPowerValue () + unit;
			
			return;
		}

		// In the simple path line, lure and master power-up items count at their fixed upgradeExp.
		// Every other material, including rod power-up items, is valued by
		// GetExp(enchant, tier, rarity).
		int rodExp = 0;
		int tier = itemInfo.item.itemTier;

		List<int> keyList = new List<int> (selectItemList.Keys);
		for (int i = 0; i < keyList.Count; i++) {
			if (selectItemList [keyList [i]].item.type == Item.ITEM_TYPE.LINE_POWERUP_ITEM.GetHashCode () ||
			    selectItemList [keyList [i]].item.type == Item.ITEM_TYPE.LURE_POWERUP_ITEM.GetHashCode () ||
			    selectItemList [keyList [i]].item.type == Item.ITEM_TYPE.MASTER_POWERUP_ITEM.GetHashCode ()) {
				rodExp += selectItemList [keyList [i]].item.upgradeExp;
			} else {
				int rarity = selectItemList [keyList [i]].item.rarity;
				int lineTier = selectItemList [keyList [i]].item.itemTier;
				int enchantLevel = selectItemList [keyList [i]].enchantLevel;
				
				rodExp += GetExp (enchantLevel, lineTier, rarity);
			}
		}

		int myLevel = itemInfo.enchantLevel;
		int exp = itemInfo.exp;
		rodExp += itemInfo.exp;

		// Master uses GetLevelUpExp and the others use GetExp(tier, rarity); both give 100 * tier
		// * rarity, so a tier-1, rarity-2 line needs 200 exp per level.
		int myRarity = itemInfo.item.rarity;
        int levelUpExp;
        if (itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode()) {
            levelUpExp = GetLevelUpExp(tier, myRarity);
        } else {
            levelUpExp = GetExp(tier, myRarity);
        }


		// Example: a level-3 line at exp 50, fed a line power-up item with upgradeExp 100 and an
		// enchant-1, tier-1, rarity-2 lure (100), totals 250. That gives upLevel 1 and remainExp
		// 50, previewing level 4 with the after bar at 0.25.
		int upLevel = rodExp / levelUpExp;
		int remainExp = rodExp % levelUpExp;
		if (remainExp >= levelUpExp)
		{
			upLevel++;
			remainExp = remainExp % levelUpExp;
		}
		
		// Uses the level field, set from enchantLevel in ShowPopup and after each successful
		// request; the preview is capped at 5 with exp 0.
		if (level + upLevel >= 5) {
						
            powerUpItemLevel = 5;
            powerUpItemExp = 0;

            optionTypeUI.textLevel.text = string.Format("{0}/{1}", itemInfo.exp, itemInfo.item.GetNextUpExp());
		} else {
            Debug.Log("simple level + upLevel : " + level + " / " + upLevel);
            powerUpItemLevel = level + upLevel;
            powerUpItemExp = remainExp;
            string levelText = string.Empty;
            if (upLevel > 0) {
                levelText = TextColorManager.Instance.MakeColorText(126, 229, 23, 255, powerUpItemLevel.ToString("N0"));
            } else {
                levelText = TextColorManager.Instance.MakeColorText(255, 255, 255, 255, powerUpItemLevel.ToString("N0"));
			}
			optionTypeUI.textLevel.text = string.Format ("{0}/{1}", itemInfo.exp, itemInfo.item.GetNextUpExp());
        }
		
        optionTypeUI.imageAfterLevel.fillAmount = (float)powerUpItemExp / (float)levelUpExp;
		optionTypeUI.imageAfterLevel.gameObject.SetActive(true);
		
		if (upLevel > 0) {

			optionTypeUI.imageLevel.gameObject.SetActive(false);

            // A bonus value is written only for master, line and lure; other types keep whatever
            // text was already there.
            if (itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode())
            {
                optionTypeUI.textAfterData.text = itemInfo.GetMasterLevelupBonus(upLevel).ToString("N0");
            }
			else if (itemInfo.item.type == Item.ITEM_TYPE.LINE.GetHashCode()) {
				optionTypeUI.textAfterData.text = itemInfo.GetLineLevelupBonus (upLevel).ToString ("N0");
			} else if (itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode()) {
				optionTypeUI.textAfterData.text = itemInfo.GetLureLevelupBonus (upLevel).ToString ("N0");
			}
		} else {
			optionTypeUI.imageLevel.gameObject.SetActive(true);
		}
		
		string powerUnit = "M";
		if (itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode()) {
			powerUnit = "%";
		} else if (itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode()){
			powerUnit = itemInfo.getItemUnit();
		}
		optionTypeUI.textData.text = itemInfo.printPowerValue () + powerUnit;

        // Compared with the level field, matching the base used for powerUpItemLevel above.
        if (level == powerUpItemLevel) {
			optionTypeUI.textAfterData.gameObject.SetActive(false);
			optionTypeUI.imageAfterData.gameObject.SetActive(false);
            optionTypeUI.go_none.SetActive(true);
		} else {
			optionTypeUI.textAfterData.gameObject.SetActive(true);
			optionTypeUI.imageAfterData.gameObject.SetActive(true);
            optionTypeUI.go_none.SetActive(false);
		}
	}

	/// <summary>
	/// Exp given by a consumed non-power-up material: 50 * enchantLevel * tier * rarity. For
	/// example, enchant 2, tier 3, rarity 1 gives 300, and enchant 0 gives nothing.
	/// </summary>
	public int GetExp(int enchantLevel, int tier, int rarity) {
		int defExp = 50;
		defExp *= enchantLevel;
		defExp *= tier;
		defExp *= rarity;
		return defExp;
	}

    /// <summary>
    /// 100 * tier * rarity. It values a battle fish material and serves as the exp per level for
    /// battle fish and for line and lure targets.
    /// </summary>
    public int GetExp(int tier, int rarity) {
        int defExp = 100;
        defExp *= tier;
        defExp *= rarity;
        return defExp;
    }

	/// <summary>
	/// Same formula as the two-argument GetExp; it gives the exp per level for rods and masters,
	/// for example tier 3, rarity 2 gives 600.
	/// </summary>
	public int GetLevelUpExp(int tier, int rarity) {
		int defExp = 100;
		defExp *= tier;
		defExp *= rarity;
		return defExp;
	}

	/// <summary>
	/// Material-based price. It refuses at level 5, shows a tip for max level or exactly
	/// MAX_ITEM_COUNT materials, and shows "0" with the disabled button when nothing is selected.
	/// Otherwise the price is the number of materials times a per-material price set by the item
	/// type.
	/// </summary>
	public void updatePowerUpPrice() {

        if (level >= 5)
        {
            buttonAble.SetActive(false);
            buttonDisable.SetActive(true);
            buttonPowerUp.enabled = false;

            textPowerUpPrice.text = Localization.Instance.Get("myroom_reinforce_impossible");
            return;
        }

        int itemCount = selectItemList.Count;
        // The max-level tip takes precedence over the item-count tip, and only one tip is shown at
        // a time.
        if (powerUpItemLevel >= MAX_ITEM_LEVEL)
        {
            myRoomController.textTip.transform.parent.gameObject.SetActive(true);
            myRoomController.textTip.text = Localization.Instance.Get("fishtank_fish_max_level");
        }
        else if (itemCount == MAX_ITEM_COUNT)
        {
            myRoomController.textTip.transform.parent.gameObject.SetActive(true);
            myRoomController.textTip.text = Localization.Instance.Get("fishtank_message_select_max_12");
        }
        else {
            myRoomController.textTip.transform.parent.gameObject.SetActive(false);
        }

        // The empty case swaps the button images but does not change buttonPowerUp.enabled.
        if (itemCount == 0) {
			buttonAble.SetActive(false);
			buttonDisable.SetActive(true);
            textPowerUpPrice.text = "0";

            return;
		}

		buttonPowerUp.enabled = true;
		buttonAble.SetActive(true);
		buttonDisable.SetActive(false);

        int oneprice = 0;
		int rarity = itemInfo.item.rarity;
        if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode()) {
            rarity = itemInfo.item.battleFishInfo.rarity;
        }

		// Rod, line, lure and master each cost 1500 * tier + 500 * rarity per material, and a
		// battle fish uses its fish tier and fish rarity. For example, tier 2, rarity 3 gives
		// 4500, so three materials cost 13500. Costume and any other type cost 0.
		switch ((Item.ITEM_TYPE)itemInfo.item.type) {
		case Item.ITEM_TYPE.ROD:
                oneprice = 1500 * itemInfo.item.itemTier + 500 * itemInfo.item.rarity;
                break;
		case Item.ITEM_TYPE.LINE:
            oneprice = 1500 * itemInfo.item.itemTier + 500 * itemInfo.item.rarity;
            break;
		case Item.ITEM_TYPE.LURE:
            oneprice = 1500 * itemInfo.item.itemTier + 500 * itemInfo.item.rarity;
            break;
		case Item.ITEM_TYPE.COSTUME:

                break;
            case Item.ITEM_TYPE.MASTER:
                oneprice = 1500 * itemInfo.item.itemTier + 500 * itemInfo.item.rarity;
                break;
		case Item.ITEM_TYPE.BATTLE_FISH:

            oneprice = 1500 * itemInfo.item.battleFishInfo.getBattleFishTier() + 500 * itemInfo.item.battleFishInfo.rarity;
            break;
		default:

                break;
		}
       
        Debug.Log("oneprice : " + oneprice + ", itemCount : " + itemCount);
        resultPrice = itemCount * oneprice;
        textPowerUpPrice.text = resultPrice.ToString ("n0");
	}

	/// <summary>
	/// Count-based price: levelUpCount * tier * 10, for example 2 levels on a tier-3 item cost 60.
	/// It refuses at level 5 or when IsLevelUpPossible rejects the count. The parameter shadows the
	/// field of the same name.
	/// </summary>
	public void updateLevelUpPrice(int levelUpCount) {
        Debug.Log("hahaha : " + levelUpCount);

        if (level >= 5 || ! itemInfo.IsLevelUpPossible(levelUpCount))
        {
			buttonAble.SetActive(false);
			buttonDisable.SetActive(true);
			buttonPowerUp.enabled = false;

			textPowerUpPrice.text = Localization.Instance.Get("myroom_reinforce_impossible");
			return;
        }

        buttonPowerUp.enabled = true;
        buttonAble.SetActive(true);
        buttonDisable.SetActive(false);

        int onePrice = 0;
        onePrice = itemInfo.item.itemTier * 10;
        Debug.Log("onePrice : " + onePrice);

        resultPrice = levelUpCount * onePrice;
        textPowerUpPrice.text = resultPrice.ToString("n0");
	}

	/// <summary>
	/// Battle fish materials are matched by myFishSeq, and all others by invenSeq. Every entry is
	/// removed from the selection by invenSeq, the key used when adding.
	/// </summary>
	public void RemoveCheckItemSlot(ItemInfo removeItemInfo) {
		// Destroy takes effect at the end of the frame, so the child count read here stays valid
		// while the loop runs.
		int count = gridPowerUpItems.transform.childCount;
		for (int i = 0; i < count; i++) {
			GameObject itemTransform = gridPowerUpItems.transform.GetChild(i).gameObject;
            ItemSlot item = itemTransform.GetComponent("ItemSlot") as ItemSlot;
            if (item != null && item.gameObject.activeSelf) {

                // Branches on the popup's target type, not on the material's type, so when the
                // target is a battle fish every material slot is compared by its fish seq.
                if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode()) {

                    if (item.itemInfo.item.battleFishInfo.myFishSeq == removeItemInfo.item.battleFishInfo.myFishSeq) {

                        selectItemList.Remove(item.itemInfo.invenSeq);
                        Destroy(itemTransform);
                    }                
                }
                else
                {
                    if (item.itemInfo.invenSeq == removeItemInfo.invenSeq)
                    {

                        selectItemList.Remove(item.itemInfo.invenSeq);
                        Destroy(itemTransform);
                    }
                }
            }
        }

        // Same spacing table as AddCheckItemSlot, applied to the count after removal.
        if (selectItemList.Count <= 5)
        {
            grid_selectItem.spacing = new Vector2(-6, 0);
        }
        else
        {
            float spacingX = 0;
            if (selectItemList.Count == 6)
            {
                spacingX = -25;
            }
            else if (selectItemList.Count == 7)
            {
                spacingX = -37.5f;
            }
            else if (selectItemList.Count == 8)
            {
                spacingX = -46.5f;
            }
            else if (selectItemList.Count == 9)
            {
                spacingX = -53;
            }
            else if (selectItemList.Count == 10)
            {
                spacingX = -58.3f;
            }

            grid_selectItem.spacing = new Vector2(spacingX, 0);
        }

		if (isOptionType) {
			
			UpdateOptionTypeItemInfo();
		} else {
			
			UpdateSimpleTypeItemInfo();
		}

		updatePowerUpPrice();
	}

    /// <summary>
    /// Destroys every active material slot, empties the selection and reruns the preview and
    /// material price. Because Destroy is deferred to the end of the frame, GetCheckItemCount can
    /// still count these slots until then.
    /// </summary>
    public void RemoveAllItemSlot() {
        int count = gridPowerUpItems.transform.childCount;

        for (int i = 0; i < count; i++) {
            GameObject itemTransform = gridPowerUpItems.transform.GetChild(i).gameObject;
            ItemSlot item = itemTransform.GetComponent("ItemSlot") as ItemSlot;

            if (item != null && item.gameObject.activeSelf) {
				Destroy(itemTransform);
            }
        }
        selectItemList.Clear();
        if (isOptionType) {
			
            UpdateOptionTypeItemInfo();
        }
        else {
			
            UpdateSimpleTypeItemInfo();
        }

        updatePowerUpPrice();
    }

	/// <summary>
	/// Counts active material slots in the grid rather than reading selectItemList, so within the
	/// frame of a Destroy the two can differ.
	/// </summary>
	public int GetCheckItemCount() {
        int count = gridPowerUpItems.transform.childCount;
        int resultTotalCount = 0;
        
        for (int i = 0; i < count; i++) {
            GameObject itemTransform = gridPowerUpItems.transform.GetChild(i).gameObject;
            ItemSlot item = itemTransform.GetComponent("ItemSlot") as ItemSlot;

            if (item != null && item.gameObject.activeSelf) {
                resultTotalCount += 1;
            }
        }

		return resultTotalCount;
	}

    private void HideItemSlot() {


    }

	/// <summary>
	/// Redraws the item's own slot, then sends the panel to the setter for its type. Costume and
	/// unlisted types leave the panel as it is. ShowPopup and both success handlers call it, so
	/// each setter must also refresh the price.
	/// </summary>
	private void SetData() {

		//이전 아이템
		itemSlot.SetItemInfoUI(itemInfo, true, true, true, false, true, 0, false);
		itemSlot.NewMarkOff();


		switch ((Item.ITEM_TYPE)itemInfo.item.type) {
		case Item.ITEM_TYPE.ROD:
			SetRodData();
			break;
		case Item.ITEM_TYPE.LINE:
		case Item.ITEM_TYPE.LURE:
			SetLineLureData();
			break;
		case Item.ITEM_TYPE.COSTUME:

			break;
		case Item.ITEM_TYPE.BATTLE_FISH:
			SetBattleFishData();
			break;
        case Item.ITEM_TYPE.MASTER:
            SetMasterData();
            break;
		default:

			break;
		}
	}

	/// <summary>
	/// Material-based upgrade. Each selected material is sent under INVEN_SEQS + ":" + index, with
	/// index counting from 0 in key order. On status 0 the item, coins, inventory and equipped slot
	/// are updated, the effect plays and the grid is cleared. Progress is stopped whatever the
	/// result code.
	/// </summary>
	public void RequestPowerUp() {
		Statics.ShowProgress (transform.parent);

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add(Param.INVEN_SEQ, itemInfo.invenSeq + string.Empty);

        List<int> keyList = new List<int> (selectItemList.Keys);
        for (int i = 0; i < keyList.Count; i++) {
            param.Add(Param.INVEN_SEQS + ":" + i, selectItemList[keyList[i]].invenSeq + string.Empty);
            Debug.Log("item : " + selectItemList[keyList[i]].invenSeq);
		}

		ServerRequest request = new ServerRequest(this, transform.parent);
		request.OnDone = (WWW www, int resultCode) => {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData json = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(json[Param.STATUS].ToString(), out status);
				switch (status) {
                    case -1:

                        break;
				    case 0:

					    if (SoundManager.ins != null) {
                            SoundManager.ins.PlaySound ("FX_UI_Inchant");
					    }

					    // The response's item data is written into the existing itemInfo object,
					    // then level is reset from it, so the price methods and
					    // playAnimationEffect see the new level.
					    JsonData oldItemObj = json[Param.ITEM];
					    itemInfo.SetItemInfo (oldItemObj);
					    level = itemInfo.enchantLevel;

					    SetData();
                        myRoomController.setStatus();

					    // Only coin is read from this response; emerald is left as it was.
					    if (json.Keys.Contains(Param.COIN)) {
						    int updateCoin = int.Parse (json[Param.COIN].ToString ());
						    UserInfo.Instance ().coin = updateCoin;
					    }
                        TopHUDController.Instance.UpdateTopbarInfo();

                        // The consumed materials are collected from selectItemList here, before
                        // RemoveAllItemSlot further down empties it.
                        List<ItemInfo> removeItems = new List<ItemInfo>();

                        List<int> removeKeyList = new List<int> (selectItemList.Keys);
                        for (int i = 0; i < removeKeyList.Count; i++) {
                            UserInfo.Instance().getItems().Remove(selectItemList[removeKeyList[i]].invenSeq);
                            removeItems.Add(selectItemList[removeKeyList[i]]);
                        }

                        myRoomController.RemoveItems(removeItems);

						myRoomController.selectItemDetailPopup.VisibleAllBottomButton (false);
						myRoomController.selectItemDetailPopup.SetData(itemInfo);
						myRoomController.refreshAllEquipGrid ();

                        HideItemSlot();

						// The effect starts before the grid is cleared: its sound and animation
						// begin at once. RemoveAllItemSlot then shows price "0", and 1.5 seconds
						// later the coroutine restores the level-up price unless level 5 was
						// reached.
						runAnimationEffect();
						RemoveAllItemSlot();
                        groupItems.SetActive(true);
						Debug.Log ("itemInfo.isWear - " + itemInfo.isWear);
						// A worn item is also redrawn in its equipment slot, found by
						// getSlotIndexToItemInfo.
						if (itemInfo.isWear) {
							int slotIndex = myRoomController.getSlotIndexToItemInfo (itemInfo);
							myRoomController.equipItemSlotList[slotIndex].setEquipItemInfo (itemInfo);
							myRoomController.equipItemSlotList[slotIndex].SetItemInfoUI (itemInfo, true, true, false, true, true, 0, false);
						}
					break;
                        case 301:

                    break;
				}
			} else if (resultCode == NetworkData.RESULT_ERROR) {
				
			} else if (resultCode == NetworkData.RESULT_TIMEOUT) {
				
			}

            Statics.StopProgress ();
		};
		request.POST (NetworkData.URL_ENCHANT_ITEM, param);
	}

    /// <summary>
    /// Count-based upgrade that sends levelUpCount as ENCHANT_CNT and no materials. On status 0 it
    /// advances the item tutorial when it waits on TOUCH_GROWTH, updates the item, coin and
    /// emerald, plays the effect and updates the fishing-power achievement. Nothing is removed from
    /// the inventory.
    /// </summary>
    public void RequestNewPowerUp() {

        Statics.ShowProgress(transform.parent);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
        param.Add(Param.INVEN_SEQ, itemInfo.invenSeq + string.Empty);
        param.Add(Param.ENCHANT_CNT, levelUpCount.ToString());

        ServerRequest request = new ServerRequest(this, transform.parent);
        request.OnDone = (WWW www, int resultCode) => {
            if (resultCode == NetworkData.RESULT_OK) {
                JsonData json = JsonMapper.ToObject(www.text.Trim());
                int status = -1;
                int.TryParse(json[Param.STATUS].ToString(), out status);
                switch (status) {
                    case -1:

                        break;

                    case 0:
                        if (Statics.IsTutorial() && myRoomController.lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.ITEM 
                            && myRoomController.lobbyController.tutorialManager.GetItemTutorialStep() == TutorialManager.ITEM_STEP.TOUCH_GROWTH)
                        {
                            myRoomController.lobbyController.tutorialManager.SetItemTutorialNextStep();
                            myRoomController.lobbyController.tutorialManager.RequestUpdateStep(7);
                        }

                        if (SoundManager.ins != null) {
                            SoundManager.ins.PlaySound("FX_UI_Inchant");
                        }

                        JsonData oldItemObj = json[Param.ITEM];
                        itemInfo.SetItemInfo(oldItemObj);
                        level = itemInfo.enchantLevel;

                        SetData();
                        myRoomController.setStatus();

                        if (json.Keys.Contains(Param.COIN)) {
                            int updateCoin = int.Parse(json[Param.COIN].ToString());
                            UserInfo.Instance().coin = updateCoin;
                        }

                        // Unlike RequestPowerUp, this response can also carry the new emerald
                        // balance.
                        if (json.Keys.Contains(Param.EMERALD)) {
                            int updateEmerald = int.Parse(json[Param.EMERALD].ToString());
                            UserInfo.Instance().emerald = updateEmerald;
                        }
                        TopHUDController.Instance.UpdateTopbarInfo();

						myRoomController.selectItemDetailPopup.VisibleAllBottomButton (false);
						myRoomController.selectItemDetailPopup.SetData(itemInfo);
						myRoomController.refreshAllEquipGrid ();

                        HideItemSlot();

                        runAnimationEffect();
                        RemoveAllItemSlot();
                        groupItems.SetActive(true);
                        Debug.Log ("itemInfo.isWear - " + itemInfo.isWear);
                        if (itemInfo.isWear) {
                            int slotIndex = myRoomController.getSlotIndexToItemInfo (itemInfo);
                            myRoomController.equipItemSlotList[slotIndex].setEquipItemInfo (itemInfo);
                            myRoomController.equipItemSlotList[slotIndex].SetItemInfoUI (itemInfo, true, true, false, true, true, 0, false);
                        }

                        // Runs after the item and equipment slots are refreshed, so
                        // getFishingGrade sees the upgraded item.
                        AchieveManager.Instance.SetAchieveFishingPower(UserInfo.Instance().getFishingGrade());
                        break;
                    case 301:
                        break;
                }
            } else if (resultCode == NetworkData.RESULT_ERROR) {

            } else if (resultCode == NetworkData.RESULT_TIMEOUT) {

            }

            Statics.StopProgress();
        };
        request.POST(NetworkData.URL_ENCHANT_ITEM, param);
    }
}
