/*
 * Runs the growth panel for one battle fish inside the fish tank management popup. ShowPopup
 * stores the target fish and the parent popup, puts the parent into item-select mode, fills the
 * stat display through SetData and SetBattleFishData, and resets the +N level stepper and its
 * price. Two paths write the shared resultPrice. Material fish added or removed through
 * AddCheckItemSlot and RemoveCheckItemSlot feed the preview in UpdateOptionTypeItemInfo and the
 * price in updatePowerUpPrice, while the stepper feeds updateLevelUpPrice. OnClick_PowerUp checks
 * resultPrice against the user's coins, then requestBattleFishPowerUp posts the fish seq and
 * levelUpCount. On success, playAnimationEffect plays the effect, writes the new fish back into
 * user data and refreshes the parent; Close returns the parent popup to its normal menus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FishPowerUpPopup : MonoBehaviour
{
	/// <summary>
	/// Groups the stat labels and bars. Option rows 1–3 are shown and hidden through the parent
	/// object of their "After" text, while textAfterData is toggled on its own object.
	/// </summary>
	public FishPowerUpPopup.OptionTypeUI optionTypeUI;

	public Text textItemGrade;

	public ItemSlot itemSlot;

	/// <summary>
	/// Slot the popup was opened from, as stored by ShowPopup.
	/// </summary>
	private ItemSlot targetItemSlot;

	[HideInInspector]
	public FishInfo fishInfo;

	private bool isOptionType;

	private int gridIndex;

	[HideInInspector]
	public int level;

	public Text textTitle;

	public GameObject ableButton;

	public GameObject disableButton;

	public Button buttonPowerUp;

	public Text textPowerUpPrice;

	[HideInInspector]
	public GridLayoutGroup grid_selectItem;

	public GameObject gridPowerUpItems;

	public GameObject groupItems;

	/// <summary>
	/// When the number of selected materials equals this, updatePowerUpPrice shows a tip. The grid
	/// spacing table covers counts 6 to 10.
	/// </summary>
	public static readonly int MAX_ITEM_COUNT = 10;

	/// <summary>
	/// Compared against the projected level powerUpItemLevel, not the current level.
	/// </summary>
	public static readonly int MAX_ITEM_LEVEL = 5;

	public Animator animatorEffect;

	public GameObject go_levelUp;

	public Text txt_levelUp;

	public GameObject go_invenInvisible;

	public Transform tr_up;

	/// <summary>
	/// Selected material fish keyed by myFishSeq. Dictionary.Add throws ArgumentException if the
	/// same seq is added twice.
	/// </summary>
	private Dictionary<int, FishInfo> selectItemList = new Dictionary<int, FishInfo>();

	[HideInInspector]
	public int powerUpItemLevel;

	[HideInInspector]
	public int powerUpItemExp;

	private FishTankManagementPopup fishTankManagementPopup;

	private List<ItemSlot> itemList;

	/// <summary>
	/// Price from whichever of updatePowerUpPrice or updateLevelUpPrice last took its pricing
	/// branch. OnClick_PowerUp checks this value.
	/// </summary>
	private int resultPrice;

	/// <summary>
	/// Stepper value, sent to the server as ENCHANT_CNT. Outside the tutorial it moves between 1
	/// and 4.
	/// </summary>
	private int levelUpCount;

	private readonly int ROD_RANDOMOPTION_MAX_COUNT = 3;

	public void ShowPopup(ItemSlot _itemSlot, FishInfo fishInfo, FishTankManagementPopup fishTankManagementPopup)
	{
		this.targetItemSlot = _itemSlot;
		this.fishInfo = fishInfo;
		print(string.Concat(new object[]
		{
			"wwww ",
			_itemSlot.isCheck,
			", ",
			fishInfo.level,
			", ",
			this.powerUpItemLevel,
			", ",
			this.powerUpItemExp
		}));
		// Clears the projection left from a previous opening.
		this.powerUpItemLevel = 0;
		this.powerUpItemExp = 0;
		this.fishTankManagementPopup = fishTankManagementPopup;
		// Cached on first use. AddCheckItemSlot and RemoveCheckItemSlot write its spacing.
		if (this.grid_selectItem == null)
		{
			this.grid_selectItem = this.gridPowerUpItems.GetComponent<GridLayoutGroup>();
		}
		if (this.animatorEffect != null)
		{
			this.animatorEffect.enabled = false;
		}
		// Hides every "after" preview row. Only UpdateOptionTypeItemInfo shows them again, once
		// the projected level differs from the current one.
		this.optionTypeUI.textAfterData.gameObject.SetActive(false);
		this.optionTypeUI.textAfterRandomOption1.transform.parent.gameObject.SetActive(false);
		this.optionTypeUI.textAfterRandomOption2.transform.parent.gameObject.SetActive(false);
		this.optionTypeUI.textAfterRandomOption3.transform.parent.gameObject.SetActive(false);
		this.isOptionType = true;
		base.gameObject.SetActive(true);
		this.groupItems.SetActive(true);
		this.ableButton.SetActive(false);
		this.disableButton.SetActive(true);
		this.go_invenInvisible.SetActive(true);
		this.level = fishInfo.level;
		// Puts the parent into select mode and hides its bottom menus. Close and CancelSelectMode
		// undo this.
		fishTankManagementPopup.SetItemSelectMode(true);
		fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(false);
		fishTankManagementPopup.bottomManagementMenu.SetActive(false);
		fishTankManagementPopup.bottomItemMenu.SetActive(false);
		// The order matters. SetData fills the display, and RemoveAllItemSlot clears materials and
		// recomputes with an empty selection. stopAnimation freezes the effect on its first frame.
		// Then updateLevelUpPrice runs last, so its price and button state are the ones left in
		// place.
		this.SetData();
		this.RemoveAllItemSlot();
		this.stopAnimation();
		this.levelUpCount = 1;
		this.txt_levelUp.text = string.Format("+{0}", this.levelUpCount);
		this.updateLevelUpPrice(this.levelUpCount);
		// During the fish tutorial at the growth-button step, this advances the step and moves the
		// highlight and finger onto tr_up.
		if (Statics.IsTutorial() && fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.FISH && fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.GetFishTutorialStep() == TutorialManager.FISH_STEP.TOUCH_GROWTH_BTN)
		{
			fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetFishTutorialNextStep();
			fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetOnObj(false, null, true);
			fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetOnObj(true, this.tr_up, false);
			fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetOnFinger(this.tr_up, new Vector3(-40f, 40f, 0f));
		}
	}

	/// <summary>
	/// Fills the panel from fishInfo. The exp bar fill is exp / GetNextUpExp(), so 30 of 120 gives
	/// 0.25. The division is in float, so a zero divisor produces infinity or NaN rather than an
	/// exception.
	/// </summary>
	private void SetBattleFishData()
	{
		FishInfo fi = this.fishInfo;
		this.textTitle.text = Localization.Instance.Get("help_fish_growth");
		this.optionTypeUI.textItemName.text = fi.GetFishName();
		TextColorManager.Instance.SetBattleFishGrade(this.textItemGrade, fi.getBattleFishTier());
		this.optionTypeUI.textLevel.text = string.Format("{0}/{1}", fi.exp, fi.GetNextUpExp());
		this.optionTypeUI.imageLevel.fillAmount = (float)fi.exp / (float)fi.GetNextUpExp();
		this.optionTypeUI.imageAfterLevel.gameObject.SetActive(false);
		ItemInfo itemInfo = this.targetItemSlot.itemInfo;
		this.optionTypeUI.textDataName.text = Localization.Instance.Get("common_hp");
		this.optionTypeUI.textData.text = fi.hp.ToString("N0");
		this.optionTypeUI.textAfterData.gameObject.SetActive(false);
		this.optionTypeUI.textRandomOption1Name.text = Localization.Instance.Get("common_str");
		this.optionTypeUI.textRandomOption1.text = fi.str.ToString("N0");
		this.optionTypeUI.textRandomOption1.gameObject.SetActive(true);
		this.optionTypeUI.textAfterRandomOption1.gameObject.SetActive(false);
		this.optionTypeUI.textRandomOption2Name.text = Localization.Instance.Get("common_dex");
		this.optionTypeUI.textRandomOption2.gameObject.SetActive(true);
		this.optionTypeUI.textRandomOption2.text = fi.dex.ToString("N0");
		this.optionTypeUI.textAfterRandomOption2.gameObject.SetActive(false);
		this.optionTypeUI.textRandomOption3Name.text = Localization.Instance.Get("common_defpower");
		this.optionTypeUI.textRandomOption3.gameObject.SetActive(true);
		this.optionTypeUI.textRandomOption3.text = fi.dp.ToString("N0");
		this.optionTypeUI.textAfterRandomOption3.gameObject.SetActive(false);
		string skillText = string.Empty;
		bool hasMainSkill = false;
		int skillCount = 0;
		// A skill with wContentType 0 goes to the option name and value fields; if several match,
		// the last one wins. Every other skill is joined into skillText with newlines, so two
		// skills give "A\nB".
		for (int i = 0; i < this.fishInfo.fishSkillList.Count; i++)
		{
			if (this.fishInfo.fishSkillList[i].wContentType == 0)
			{
				hasMainSkill = true;
				string printName = this.fishInfo.fishSkillList[i].getPrintName(this.fishInfo.getBattleFishTier(), this.fishInfo.rarity, this.fishInfo.level);
				this.optionTypeUI.textOptionName.text = printName;
				this.optionTypeUI.textOptionValue.text = string.Empty + this.fishInfo.fishSkillList[i].getDefaultValue(this.fishInfo.getBattleFishTier(), this.fishInfo.rarity, this.fishInfo.level);
			}
			else
			{
				if (skillCount > 0)
				{
					skillText += "\n";
				}
				skillCount++;
				skillText += this.fishInfo.fishSkillList[i].getPrintName(this.fishInfo.getBattleFishTier(), this.fishInfo.rarity, this.fishInfo.level);
			}
		}
		// With no type-0 skill, the option fields are cleared so values from a previously shown
		// fish do not remain.
		if (!hasMainSkill)
		{
			this.optionTypeUI.textOptionName.text = string.Empty;
			this.optionTypeUI.textOptionValue.text = string.Empty;
		}
		// Resets the shown price, then recomputes it from the current material selection.
		this.textPowerUpPrice.text = "0";
		this.updatePowerUpPrice();
	}

	/// <summary>
	/// Expects data as "name:value", where the value may carry "+" and "%". Without a ':' the
	/// parts[1] access throws, and a non-numeric value makes float.Parse throw. For example,
	/// "Atk:+12.5%" with resultPower 15 shows "12.5%" plus a color-tagged "(+2.5)".
	/// </summary>
	private void SetOptionInfo(Text textName, Text afterTextUp, string data, bool isVisible = true, float resultPower = 0f)
	{
		if (isVisible)
		{
			string[] parts = data.Split(new char[]
			{
				':'
			});
			textName.text = parts[0];
			afterTextUp.transform.parent.gameObject.SetActive(true);
			string valueText = string.Format("{0:0.#}", float.Parse(parts[1].Replace("+", string.Empty).Replace("%", string.Empty)));
			if (parts[1].Contains("%"))
			{
				valueText += "%";
			}
			string diffText = string.Empty;
			// The difference is only appended when it is positive. A resultPower of 0 shows the
			// bare value.
			float diff = resultPower - float.Parse(parts[1].Replace("+", string.Empty).Replace("%", string.Empty));
			if (diff > 0f)
			{
				if (resultPower > 0f)
				{
					diffText = "<color=#7ee549>(+" + string.Format("{0:0.#}", diff) + ")</color>";
				}
				else
				{
					diffText = "<color=#7ee549>(" + string.Format("{0:0.#}", diff) + ")</color>";
				}
			}
			if (resultPower > 0f)
			{
				afterTextUp.text = valueText + diffText;
			}
			else if (resultPower < 0f)
			{
				afterTextUp.text = valueText + diffText;
			}
			else
			{
				afterTextUp.text = valueText;
			}
		}
		else
		{
			afterTextUp.transform.parent.gameObject.SetActive(false);
		}
		// The name label follows isVisible in both branches.
		textName.gameObject.SetActive(isVisible);
	}

	public void Close()
	{
		// stopAnimation re-enables the animator, so it is disabled again right after, leaving the
		// effect frozen and off.
		this.go_invenInvisible.SetActive(false);
		this.stopAnimation();
		this.animatorEffect.enabled = false;
		base.gameObject.SetActive(false);
		if (this.fishTankManagementPopup != null)
		{
			print("fishTankManagementPopupfishTankManagementPopupfishTankManagementPopupfishTankManagementPopup");
			this.fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(true);
			this.fishTankManagementPopup.selectItemDetailPopup.SetUI();
			this.fishTankManagementPopup.selectItemDetailPopup.gameObject.SetActive(true);
			this.fishTankManagementPopup.bottomItemMenu.SetActive(true);
			this.fishTankManagementPopup.bottomManagementMenu.SetActive(true);
			this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(false);
			// Select mode is only cancelled when a parent popup is known.
			this.CancelSelectMode();
		}
	}

	/// <summary>
	/// Checks are cleared before SetInventory rebuilds the parent's inventory.
	/// </summary>
	public void CancelSelectMode()
	{
		if (this.fishTankManagementPopup != null)
		{
			this.fishTankManagementPopup.SetItemSelectMode(false);
		}
		this.cancelAllCheck();
		if (this.fishTankManagementPopup != null)
		{
			this.fishTankManagementPopup.SetInventory();
		}
	}

	/// <summary>
	/// Speed 0 and a replay from normalized time 0 hold the effect on its first frame instead of
	/// hiding it.
	/// </summary>
	public void stopAnimation()
	{
		this.animatorEffect.speed = 0f;
		this.animatorEffect.enabled = true;
		this.animatorEffect.Play("gear_upgrade_effect", -1, 0f);
	}

	public void runAnimationEffect()
	{
		// Started by name, so StopCoroutine("playAnimationEffect") can stop it.
		base.StartCoroutine("playAnimationEffect");
	}

	/// <summary>
	/// Plays the effect and waits 1.5 s before refreshing the display. It then stores fishInfo in
	/// the user's battle fish collection under myFishSeq and refreshes the parent's detail view and
	/// grid. The parent's bottom menus stay hidden because this popup is still open.
	/// </summary>
	private IEnumerator playAnimationEffect()
	{
		this.animatorEffect.speed = 1f;
		this.animatorEffect.enabled = true;
		this.animatorEffect.Play("gear_upgrade_effect", -1, 0f);
		SoundManager.ins.PlaySoundMyroom("FX_UI_Inchant");
		yield return new WaitForSeconds(1.5f);
		this.SetData();
		UserInfo.Instance().getBattleFishs()[this.fishInfo.myFishSeq] = this.fishInfo;
		this.fishTankManagementPopup.selectItemDetailPopup.SetData(this.fishInfo);
		this.fishTankManagementPopup.refreshCurrentGrid();
		this.fishTankManagementPopup.selectItemDetailPopup.VisibleAllBottomButton(false);
		this.fishTankManagementPopup.bottomManagementMenu.SetActive(false);
		this.fishTankManagementPopup.bottomItemMenu.SetActive(false);
		// A worn fish also replaces the equipped fish record, so the equipped display shows the
		// new stats.
		if (this.fishInfo.isWear)
		{
			UserInfo.Instance().setEquipFish(this.fishInfo);
			this.fishTankManagementPopup.SetEquipFish(true);
		}
		// At level 5 it waits another 1.5 s, closes, and shows a touch-to-dismiss item dialog
		// built from item info 1003. Any other level resets the stepper to +1.
		if (this.level == 5)
		{
			yield return new WaitForSeconds(1.5f);
			this.Close();
			PopupTypeC popup = PopupTypeC.Create(base.transform.parent.parent);
			// Touching the dialog hides it. During the fish tutorial at step TEXT_01, it also
			// advances the tutorial.
			PopupTypeC.OnDialogSelect cb = delegate(PopupTypeC.RESULT_TYPE resultType)
			{
				if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
				{
					popup.gameObject.SetActive(false);
					if (Statics.IsTutorial() && this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.FISH && this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.GetFishTutorialStep() == TutorialManager.FISH_STEP.TEXT_01)
					{
						this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetFishTutorialNextStep();
					}
				}
			};
			popup.SetItemInfo(1003);
			popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, CommonLocalizationText.Instance.GetTextFromId("common_max_level_reward"), cb, string.Empty, false, string.Empty);
		}
		else
		{
			this.levelUpCount = 1;
			this.txt_levelUp.text = string.Format("+{0}", this.levelUpCount);
			this.updateLevelUpPrice(this.levelUpCount);
		}
		yield break;
	}

	/// <summary>
	/// Clears the material slots and turns the effect off, leaving the material group visible.
	/// </summary>
	public void OnAnimationEnd()
	{
		this.RemoveAllItemSlot();
		this.animatorEffect.enabled = false;
		this.groupItems.SetActive(true);
	}

	/// <summary>
	/// Unchecks every slot in the parent's inventory list. It does nothing when no parent is set.
	/// </summary>
	public void cancelAllCheck()
	{
		if (this.fishTankManagementPopup != null)
		{
			List<ItemSlot> itemSlots = this.fishTankManagementPopup.GetItemSlots();
			for (int i = 0; i < itemSlots.Count; i++)
			{
				itemSlots[i].SetCheck(false);
			}
		}
	}

	public void OnClick_PowerUp()
	{
		// The price is widened to long before the comparison, so a price equal to the coin balance
		// is allowed through.
		if ((long)this.resultPrice > UserInfo.Instance().coin)
		{
			PopupTypeC popup = PopupTypeC.Create(base.transform.parent.parent);
			// Both the OK and Cancel buttons just hide the not-enough-coins dialog.
			PopupTypeC.OnDialogSelect cb = delegate(PopupTypeC.RESULT_TYPE resultType)
			{
				if (resultType == PopupTypeC.RESULT_TYPE.OK)
				{
					popup.gameObject.SetActive(false);
				}
				else if (resultType == PopupTypeC.RESULT_TYPE.CANCEL)
				{
					popup.gameObject.SetActive(false);
				}
			};
			popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, CommonLocalizationText.Instance.GetTextFromId("common_coin_fail"), cb, string.Empty, false, string.Empty);
		}
		else
		{
			this.requestBattleFishPowerUp();
		}
	}

	/// <summary>
	/// Steps the +N level count and reprices it. In the tutorial, "up" only acts at step TOUCH_UP,
	/// where it jumps straight to 4 and moves the highlight to the power-up button. Outside the
	/// tutorial, "up" is blocked at 4, when IsMaxLevel(levelUpCount) is false, or when
	/// IsLevelUpPossible(levelUpCount + 1) is false; otherwise 2 becomes 3. "Down" stops at 1.
	/// </summary>
	public void OnClick_LevelChange(bool isUp)
	{
		if (isUp)
		{
			if (Statics.IsTutorial())
			{
				if (this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.FISH && this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.GetFishTutorialStep() == TutorialManager.FISH_STEP.TOUCH_UP)
				{
					this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetFishTutorialNextStep();
					this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetOnObj(false, this.tr_up, false);
					this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetOnObj(true, this.buttonPowerUp.transform, false);
					this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetOnFinger(this.buttonPowerUp.transform, new Vector3(96.5f, -34.7f, 0f));
					this.levelUpCount = 4;
				}
			}
			else
			{
				if (this.levelUpCount == 4 || !this.fishInfo.IsMaxLevel(this.levelUpCount) || !this.fishInfo.IsLevelUpPossible(this.levelUpCount + 1))
				{
					return;
				}
				this.levelUpCount++;
			}
		}
		else
		{
			if (this.levelUpCount == 1)
			{
				return;
			}
			this.levelUpCount--;
		}
		// Runs whenever no early return was taken, including tutorial steps that left the count
		// unchanged.
		this.txt_levelUp.text = string.Format("+{0}", this.levelUpCount);
		this.updateLevelUpPrice(this.levelUpCount);
	}

	public void AddCheckItemSlot(FishInfo fishInfo)
	{
		// When the first material is added, any leftover active slots are destroyed and the button
		// is set to disabled before the slot is built.
		if (this.selectItemList.Count == 0)
		{
			this.RemoveAllItemSlot();
			this.ableButton.SetActive(false);
			this.disableButton.SetActive(true);
		}
		GameObject slotObject = UnityEngine.Object.Instantiate<GameObject>(this.fishTankManagementPopup.fishSlotPrefab);
		// Scale is reset to 1 after reparenting so the slot does not keep a scale from its new
		// parent.
		slotObject.transform.parent = this.gridPowerUpItems.transform;
		slotObject.transform.localScale = new Vector3(1f, 1f, 1f);
		ItemSlot itemSlot = slotObject.GetComponent("ItemSlot") as ItemSlot;
		itemSlot.setFishInfo(fishInfo, this.fishTankManagementPopup);
		itemSlot.NewMarkOff();
		itemSlot.gameObject.SetActive(true);
		print(string.Concat(new object[]
		{
			"Add check Item : ",
			itemSlot.fishInfo.myFishSeq,
			" = ",
			itemSlot.fishInfo.getBattleFishTier(),
			" : ",
			itemSlot.fishInfo.getMaterialExp(),
			" / ",
			this.fishInfo.getBattleFishTier(),
			" : ",
			this.fishInfo.getNextLevelExp()
		}));
		this.selectItemList.Add(itemSlot.fishInfo.myFishSeq, itemSlot.fishInfo);
		// Up to 5 materials use spacing 8. From 6 to 10 the spacing turns more negative so the
		// slots overlap and stay in the same width. Above 10, x stays 0.
		if (this.selectItemList.Count <= 5)
		{
			this.grid_selectItem.spacing = new Vector2(8f, 0f);
		}
		else
		{
			float x = 0f;
			if (this.selectItemList.Count == 6)
			{
				x = -13.7f;
			}
			else if (this.selectItemList.Count == 7)
			{
				x = -28f;
			}
			else if (this.selectItemList.Count == 8)
			{
				x = -38.2f;
			}
			else if (this.selectItemList.Count == 9)
			{
				x = -45.9f;
			}
			else if (this.selectItemList.Count == 10)
			{
				x = -51.9f;
			}
			this.grid_selectItem.spacing = new Vector2(x, 0f);
		}
		// Recomputes the preview and price, then freezes the effect on its first frame.
		this.UpdateOptionTypeItemInfo();
		this.updatePowerUpPrice();
		this.stopAnimation();
	}

	/// <summary>
	/// Projects the result of consuming the selected materials. With an empty selection it shows
	/// the current level over 5, then SetBattleFishData runs last and sets textLevel again as exp
	/// over next-level exp, so that is the text left shown.
	/// </summary>
	public void UpdateOptionTypeItemInfo()
	{
		if (this.selectItemList.Count == 0)
		{
			this.optionTypeUI.textData.text = this.fishInfo.hp.ToString();
			this.optionTypeUI.imageLevel.gameObject.SetActive(true);
			this.optionTypeUI.imageAfterLevel.gameObject.SetActive(false);
			this.optionTypeUI.textAfterData.gameObject.SetActive(false);
			int currentLevel = this.fishInfo.level;
			string currentLevelText = TextColorManager.Instance.MakeColorText(255, 255, 255, byte.MaxValue, currentLevel.ToString("N0"));
			this.optionTypeUI.textLevel.text = string.Format("{0}/{1}", currentLevelText, TextColorManager.Instance.MakeColorText("ff4949", "5"));
			this.SetBattleFishData();
			return;
		}
		this.optionTypeUI.textData.text = "?!";
		int totalExp = 0;
		int tier = 1;
		int rarity = 1;
		int materialLevel = 1;
		int baseExp = 0;
		int baseLevel = 0;
		// Only the material exp total is used from the materials; the other locals are overwritten
		// by the target fish's values after the loop.
		List<int> keys = new List<int>(this.selectItemList.Keys);
		for (int i = 0; i < keys.Count; i++)
		{
			tier = this.selectItemList[keys[i]].getBattleFishTier();
			materialLevel = this.selectItemList[keys[i]].level;
			rarity = this.selectItemList[keys[i]].rarity;
			totalExp += this.selectItemList[keys[i]].getMaterialExp();
		}
		baseExp = this.fishInfo.exp;
		baseLevel = this.fishInfo.level;
		totalExp += baseExp;
		tier = this.fishInfo.getBattleFishTier();
		int expPerLevel = 0;
		rarity = this.fishInfo.rarity;
		expPerLevel = this.fishInfo.getNextLevelExp();
		// Uses a single per-level amount from getNextLevelExp(). For example, exp 40 plus
		// materials of 150 and 90 gives 280; with 100 per level that is 2 levels and 80 left, so
		// level 1 is projected to 3 with the bar at 0.8. A zero per-level amount throws
		// DivideByZeroException.
		int gainedLevels = totalExp / expPerLevel;
		int remainExp = totalExp % expPerLevel;
		if (remainExp >= expPerLevel)
		{
			gainedLevels++;
			remainExp %= expPerLevel;
		}
		// Any projection reaching 5 is capped at level 5 with 0 exp.
		if (baseLevel + gainedLevels >= 5)
		{
			this.powerUpItemLevel = 5;
			this.powerUpItemExp = 0;
			this.optionTypeUI.textLevel.text = string.Format("{0}/{1}", TextColorManager.Instance.MakeColorText(126, 229, 23, byte.MaxValue, "5"), TextColorManager.Instance.MakeColorText("ff4949", "5"));
		}
		else
		{
			this.powerUpItemLevel = baseLevel + gainedLevels;
			this.powerUpItemExp = remainExp;
			string levelText;
			// Gained levels use a different color than an unchanged level.
			if (gainedLevels > 0)
			{
				levelText = TextColorManager.Instance.MakeColorText(126, 229, 23, byte.MaxValue, this.powerUpItemLevel.ToString("N0"));
			}
			else
			{
				levelText = TextColorManager.Instance.MakeColorText(255, 255, 255, byte.MaxValue, this.powerUpItemLevel.ToString("N0"));
			}
			this.optionTypeUI.textLevel.text = string.Format("{0}/{1}", levelText, TextColorManager.Instance.MakeColorText("ff4949", "5"));
		}
		this.optionTypeUI.imageAfterLevel.fillAmount = (float)this.powerUpItemExp / (float)expPerLevel;
		this.optionTypeUI.imageAfterLevel.gameObject.SetActive(true);
		// Once levels are gained, only the after-bar is shown, so the old bar does not overlap it.
		if (gainedLevels > 0)
		{
			this.optionTypeUI.imageLevel.gameObject.SetActive(false);
		}
		else
		{
			this.optionTypeUI.imageLevel.gameObject.SetActive(true);
		}
		this.optionTypeUI.textData.text = this.fishInfo.hp.ToString();
		// Shows hp × gainedLevels × 0.1, so hp 1000 with 2 levels shows 200.
		this.optionTypeUI.textAfterData.text = (this.fishInfo.hp * ((double)gainedLevels * 0.1)).ToString(string.Empty);
		this.optionTypeUI.textRandomOption1.text = this.fishInfo.str.ToString(string.Empty);
		this.optionTypeUI.textRandomOption2.text = this.fishInfo.dex.ToString(string.Empty);
		this.optionTypeUI.textRandomOption3.text = this.fishInfo.dp.ToString(string.Empty);
		// The after rows appear only when the projected level differs from the current one.
		if (baseLevel == this.powerUpItemLevel)
		{
			this.optionTypeUI.textAfterData.gameObject.SetActive(false);
			this.optionTypeUI.textAfterRandomOption1.transform.parent.gameObject.SetActive(false);
			this.optionTypeUI.textAfterRandomOption2.transform.parent.gameObject.SetActive(false);
			this.optionTypeUI.textAfterRandomOption3.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.optionTypeUI.textAfterData.gameObject.SetActive(true);
			this.optionTypeUI.textAfterRandomOption1.transform.parent.gameObject.SetActive(true);
			this.optionTypeUI.textAfterRandomOption2.transform.parent.gameObject.SetActive(true);
			this.optionTypeUI.textAfterRandomOption3.transform.parent.gameObject.SetActive(true);
		}
	}

	public void updatePowerUpPrice()
	{
		// A fish at level 5 or more cannot be powered up, so the button is disabled.
		if (this.level >= 5)
		{
			this.buttonPowerUp.enabled = false;
			this.ableButton.SetActive(false);
			this.disableButton.SetActive(true);
		}
		else
		{
			int count = this.selectItemList.Count;
			// The max-level tip takes precedence over the max-count tip.
			if (this.powerUpItemLevel >= FishPowerUpPopup.MAX_ITEM_LEVEL)
			{
				this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(true);
				this.fishTankManagementPopup.textTip.text = Localization.Instance.Get("fishtank_fish_max_level");
			}
			else if (count == FishPowerUpPopup.MAX_ITEM_COUNT)
			{
				this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(true);
				this.fishTankManagementPopup.textTip.text = Localization.Instance.Get("fishtank_fish_select_max_5");
			}
			else
			{
				this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(false);
			}
			// With no materials, the price shows 0 and the button is disabled, but resultPrice
			// keeps its previous value.
			if (count == 0)
			{
				this.textPowerUpPrice.text = "0";
				this.ableButton.SetActive(false);
				this.disableButton.SetActive(true);
			}
			else
			{
				this.buttonPowerUp.enabled = true;
				this.ableButton.SetActive(true);
				this.disableButton.SetActive(false);
				int pricePerItem = 0;
				int rarity = this.fishInfo.rarity;
				// The price is count × tier × 2000, so 3 materials at tier 2 cost 12,000.
				pricePerItem = this.fishInfo.getBattleFishTier() * 2000;
				this.resultPrice = count * pricePerItem;
				this.textPowerUpPrice.text = this.resultPrice.ToString("n0");
			}
		}
	}

	/// <summary>
	/// Prices the stepper as levelUpCount × tier × 2000, so +3 at tier 2 costs 12,000. When the
	/// level is 5 or more, or IsLevelUpPossible rejects the count, the button is disabled and
	/// resultPrice is left unchanged.
	/// </summary>
	public void updateLevelUpPrice(int levelUpCount)
	{
		print(string.Concat(new object[]
		{
			"hahaha : \t",
			levelUpCount,
			", ",
			this.fishInfo.getBattleFishTier()
		}));
		if (this.level >= 5 || !this.fishInfo.IsLevelUpPossible(levelUpCount))
		{
			this.ableButton.SetActive(false);
			this.disableButton.SetActive(true);
			this.buttonPowerUp.enabled = false;
		}
		else
		{
			this.buttonPowerUp.enabled = true;
			this.ableButton.SetActive(true);
			this.disableButton.SetActive(false);
			int pricePerLevel = 0;
			pricePerLevel = this.fishInfo.getBattleFishTier() * 2000;
			this.resultPrice = levelUpCount * pricePerLevel;
			this.textPowerUpPrice.text = this.resultPrice.ToString("n0");
		}
	}

	public void RemoveCheckItemSlot(FishInfo removeFishInfo)
	{
		int childCount = this.gridPowerUpItems.transform.childCount;
		// Destroy is deferred to the end of the frame, so childCount and the indices stay valid
		// during the loop.
		for (int i = 0; i < childCount; i++)
		{
			GameObject slotObject = this.gridPowerUpItems.transform.GetChild(i).gameObject;
			ItemSlot itemSlot = slotObject.GetComponent("ItemSlot") as ItemSlot;
			if (itemSlot != null && itemSlot.gameObject.activeSelf && itemSlot.fishInfo.myFishSeq == removeFishInfo.myFishSeq)
			{
				this.selectItemList.Remove(itemSlot.fishInfo.myFishSeq);
				UnityEngine.Object.Destroy(slotObject);
			}
		}
		// Same spacing table as AddCheckItemSlot, applied to the new count.
		if (this.selectItemList.Count <= 5)
		{
			this.grid_selectItem.spacing = new Vector2(8f, 0f);
		}
		else
		{
			float x = 0f;
			if (this.selectItemList.Count == 6)
			{
				x = -13.7f;
			}
			else if (this.selectItemList.Count == 7)
			{
				x = -28f;
			}
			else if (this.selectItemList.Count == 8)
			{
				x = -38.2f;
			}
			else if (this.selectItemList.Count == 9)
			{
				x = -45.9f;
			}
			else if (this.selectItemList.Count == 10)
			{
				x = -51.9f;
			}
			this.grid_selectItem.spacing = new Vector2(x, 0f);
		}
		this.UpdateOptionTypeItemInfo();
		this.updatePowerUpPrice();
	}

	/// <summary>
	/// Only active ItemSlot children are destroyed; inactive children are left in place. The
	/// dictionary is cleared, and the preview and price are recomputed for an empty selection.
	/// </summary>
	public void RemoveAllItemSlot()
	{
		int childCount = this.gridPowerUpItems.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject slotObject = this.gridPowerUpItems.transform.GetChild(i).gameObject;
			ItemSlot itemSlot = slotObject.GetComponent("ItemSlot") as ItemSlot;
			if (itemSlot != null && itemSlot.gameObject.activeSelf)
			{
				UnityEngine.Object.Destroy(slotObject);
			}
		}
		this.selectItemList.Clear();
		this.UpdateOptionTypeItemInfo();
		this.updatePowerUpPrice();
	}

	/// <summary>
	/// Counts active ItemSlot children. Because Destroy is deferred, slots destroyed earlier in the
	/// same frame are still counted.
	/// </summary>
	public int GetCheckItemCount()
	{
		int count = 0;
		int childCount = this.gridPowerUpItems.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject slotObject = this.gridPowerUpItems.transform.GetChild(i).gameObject;
			ItemSlot itemSlot = slotObject.GetComponent("ItemSlot") as ItemSlot;
			if (itemSlot != null && itemSlot.gameObject.activeSelf)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Hides locked fish, worn fish and the target fish itself in the parent's inventory. It shows
	/// a tip when no visible slot remains.
	/// </summary>
	public void HideItemSlot()
	{
		this.itemList = this.fishTankManagementPopup.GetItemSlots();
		for (int i = 0; i < this.itemList.Count; i++)
		{
			ItemSlot itemSlot = this.itemList[i];
			if (itemSlot.gameObject.activeSelf)
			{
				if (itemSlot.fishInfo.isLock || itemSlot.fishInfo.isWear)
				{
					itemSlot.gameObject.SetActive(false);
				}
				else if (itemSlot.fishInfo.myFishSeq == this.fishInfo.myFishSeq)
				{
					itemSlot.gameObject.SetActive(false);
				}
			}
		}
		if (this.fishTankManagementPopup.GetVisibleItemSlotCount() > 0)
		{
			this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive(true);
			this.fishTankManagementPopup.textTip.text = Localization.Instance.Get("fishtank_none_meterial_fish");
		}
	}

	private void SetData()
	{
		// Shows the target fish in the popup's own slot, then refills the stats.
		this.itemSlot.SetFishInfoUI(this.fishInfo, true, true, true, false, false, false);
		this.itemSlot.NewMarkOff();
		this.SetBattleFishData();
	}

	/// <summary>
	/// Shows a progress indicator and posts the access token, the fish seq and levelUpCount. Only
	/// status 0 changes state. The progress indicator is stopped for every result code.
	/// </summary>
	public void requestBattleFishPowerUp()
	{
		Statics.ShowProgress(base.transform.parent);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		dictionary.Add(Param.MY_FISH_SEQ, this.fishInfo.myFishSeq + string.Empty);
		dictionary.Add(Param.ENCHANT_CNT, this.levelUpCount.ToString());
		ServerRequest serverRequest = new ServerRequest(this, base.transform.parent);
		serverRequest.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				LitJson.JsonData json = LitJson.JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(json[Param.STATUS].ToString(), out status);
				Debug.Log("URL_GROWTH_BATTLEFISH status : " + status);
				switch (status)
				{
				case 0:
					if (Statics.IsTutorial() && this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.FISH && this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.GetFishTutorialStep() == TutorialManager.FISH_STEP.TOUCH_GROWTH)
					{
						this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetOnObj(false, this.buttonPowerUp.transform, false);
						this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetFishTutorialNextStep();
						this.fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.RequestUpdateStep(8);
						PlayerPrefs.SetInt(preferenceInfo.LAST_TUTORIAL, 1);
					}
					if (SoundManager.ins != null)
					{
						SoundManager.ins.PlaySound("FX_UI_Inchant");
					}
					// Coin and exp are updated only when the response contains them.
					if (json.Keys.Contains(Param.COIN))
					{
						int coin = int.Parse(json[Param.COIN].ToString());
						UserInfo.Instance().coin = coin;
					}
					TopHUDController.Instance.UpdateTopbarInfo();
					if (json.Keys.Contains(Param.FISH_EXP))
					{
						int exp = int.Parse(json[Param.FISH_EXP].ToString());
						this.fishInfo.exp = exp;
					}
					// Builds a new FishInfo from the response, then copies isWear, fbaFishSeq and
					// isCeoFish over from the old object before replacing it.
					if (json.Keys.Contains(Param.FISH))
					{
						LitJson.JsonData fishJson = json[Param.FISH];
						FishInfo fishInfo = new FishInfo(fishJson);
						fishInfo.isWear = this.fishInfo.isWear;
						fishInfo.fbaFishSeq = this.fishInfo.fbaFishSeq;
						fishInfo.isCeoFish = this.fishInfo.isCeoFish;
						this.fishInfo = fishInfo;
						this.level = this.fishInfo.level;
					}
					// The coroutine waits 1.5 s before refreshing the display, while
					// RemoveAllItemSlot clears the materials right away.
					this.runAnimationEffect();
					this.RemoveAllItemSlot();
					break;
				}
			}
			Statics.StopProgress();
		};
		serverRequest.POST(NetworkData.URL_GROWTH_BATTLEFISH, dictionary);
	}

	/// <summary>
	/// Serializable so the group appears as a nested block in the inspector.
	/// </summary>
	[Serializable]
	public class OptionTypeUI
	{
		public Text textItemName;

		public Text textLevel;

		public Image imageLevel;

		public Image imageAfterLevel;

		public Text textDataName;

		public Text textData;

		public Text textAfterData;

		public Text textRandomOption1Name;

		public Text textRandomOption1;

		public Text textAfterRandomOption1;

		public Text textRandomOption2Name;

		public Text textRandomOption2;

		public Text textAfterRandomOption2;

		public Text textRandomOption3Name;

		public Text textRandomOption3;

		public Text textAfterRandomOption3;

		public Text textOptionName;

		public Text textOptionValue;
	}
}
