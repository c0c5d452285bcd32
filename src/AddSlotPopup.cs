/*
 * Builds a confirmation popup for buying more slots, either equipment inventory or aquarium slots.
 * create loads the prefab from an asset bundle, parents it under the given transform and returns
 * it hidden. showDialog fills in the texts for the chosen kind, shows the popup and routes both
 * buttons to the caller's callback as OK or CANCEL. close destroys the popup's object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AddSlotPopup : MonoBehaviour
{
	public enum ADD_SLOT_POPUP_TYPE
	{
		ITEM,
		FISH
	}

	public delegate void OnDialogSelect(RESULT_TYPE resultType);

	public enum RESULT_TYPE
	{
		OK,
		CANCEL
	}

	public Text txtTitle;

	public Text txtContent;

	public Text txtMoneyCount;

	public Text txtSlotCountCurrent;

	public Text txtSlotCountAfter;

	public Text txtSlotCountMax;

	public Button btnOK;

	public Button btnCancel;

	private OnDialogSelect onDialogSelect;

	public static AddSlotPopup create(Transform transform)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.ADDSLOTPOPUP));
		gameObject.transform.parent = transform;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		RectTransform component = gameObject.GetComponent<RectTransform>();
		component.localPosition = new Vector3(0f, 0f, 0f);
		AddSlotPopup component2 = gameObject.GetComponent<AddSlotPopup>();
		// The popup is returned inactive, so it only becomes visible once showDialog is called.
		component2.gameObject.SetActive(false);
		return component2;
	}

	public void showDialog(ADD_SLOT_POPUP_TYPE type, OnDialogSelect onDialogSelect)
	{
		this.onDialogSelect = onDialogSelect;
		base.gameObject.SetActive(true);
		// Each button reports its result through the callback passed to this call.
		btnOK.onClick.AddListener(delegate
		{
			onDialogSelect(RESULT_TYPE.OK);
		});
		btnCancel.onClick.AddListener(delegate
		{
			onDialogSelect(RESULT_TYPE.CANCEL);
		});
		switch (type)
		{
		case ADD_SLOT_POPUP_TYPE.ITEM:
		{
			txtTitle.text = CommonLocalizationText.Instance.GetTextFromId("myroom_buy_inven");
			txtContent.text = CommonLocalizationText.Instance.GetTextFromId("myroom_buy_inven_confirm");
			int num = UserInfo.Instance().extendEquipTabCount;
			int num2 = UserInfo.Instance().getAddSlotPrice();
			// "N0" adds group separators and drops decimals, so 12500 shows as "12,500" under an
			// English culture.
			txtMoneyCount.text = num2.ToString("N0");
			txtSlotCountCurrent.text = UserInfo.Instance().getMaxInventory(UserInfo.INVENTORY_TYPE.EQUIP).ToString();
			// The after value previews one purchase: the current maximum plus one step of
			// ITEM_ADD_SLOT_UP_COUNT.
			txtSlotCountAfter.text = (UserInfo.Instance().getMaxInventory(UserInfo.INVENTORY_TYPE.EQUIP) + UserInfo.ITEM_ADD_SLOT_UP_COUNT).ToString();
			// The ceiling is the default count plus the maximum number of extensions times the
			// step; with 20, 5 and 10 it is 20 + 5 * 10 = 70.
			int num3 = UserInfo.ITEM_ADD_SLOT_DEFAULT_COUNT + UserInfo.ITEM_ADD_SLOT_MAX * UserInfo.ITEM_ADD_SLOT_UP_COUNT;
			string textFromId = CommonLocalizationText.Instance.GetTextFromId("myroom_max_slot_info");
			// The localized text serves as a format string, with the ceiling as its first
			// argument.
			txtSlotCountMax.text = string.Format(textFromId, num3);
			break;
		}
		case ADD_SLOT_POPUP_TYPE.FISH:
		{
			txtTitle.text = CommonLocalizationText.Instance.GetTextFromId("myroom_buy_fish_inven");
			txtContent.text = CommonLocalizationText.Instance.GetTextFromId("myroom_buy_fish_inven_confirm");
			int num4 = UserInfo.Instance().getAquariumInfo().getUpgradePrice();
			txtMoneyCount.text = num4.ToString("N0");
			txtSlotCountCurrent.text = UserInfo.Instance().getAquariumInfo().getMaxSlot()
				.ToString();
			txtSlotCountAfter.text = (UserInfo.Instance().getAquariumInfo().getMaxSlot() + AquariumInfo.EXTEN_SLOT_COUNT).ToString();
			// The same ceiling formula is used here, with the aquarium's constants.
			int num5 = AquariumInfo.DEFAULT_SLOT_COUNT + AquariumInfo.MAX_EXTEN * AquariumInfo.EXTEN_SLOT_COUNT;
			string textFromId2 = CommonLocalizationText.Instance.GetTextFromId("myroom_max_slot_info");
			txtSlotCountMax.text = string.Format(textFromId2, num5);
			break;
		}
		}
	}

	/// <summary>
	/// The popup is destroyed rather than hidden, so showing it again needs a new create call.
	/// </summary>
	public void close()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
