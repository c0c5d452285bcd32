/*
 * Drives a popup that raises one item's level by consuming a second, matching item as material.
 * ShowPopup stores the target slot, the item and the room controller. It picks the inventory grid
 * from the item type, hides every slot in that grid that cannot be material, and shows the level
 * change and coin price. Picking a material fills the second slot, and OnClick_Transcend posts
 * both inventory sequences to the server. On success the target item is replaced with the returned
 * one, the material is removed from the user's items and the inventory, and the effect plays;
 * Close restores the detail popup and the normal inventory listing.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;


public class ItemTranscendPopup : MonoBehaviour {

	public ItemSlot itemSlot1;
	public ItemSlot itemSlot2;
	public ItemSlot itemSlotResult;
	public Text textChangeLevel;
	public Button buttonTranscend;
	public Text textPowerUpPrice;
	public GameObject buttonDisable;
	public Animator animatorEffect;

	public PopupTypeC PopupTypeC;
	public PopupTypeC PopupTypeCResult;
	private ItemSlot targetItemSlot;
	[HideInInspector]
	public ItemInfo itemInfo;
	[HideInInspector]
	public ItemInfo itemInfoSelect;
	private MyRoomController myRoomController;

	public Image imageFishChangeArrow;
	public Image imageEffect1;
	public Image imageEffect2;
	public Image imageEffect3;
	public GameObject imageEffect4;
	public Image imageEffect5;

	[HideInInspector]
	public bool isEventEnd = false;
	[HideInInspector]
	public bool isAnimationEnd = false;

	/// <summary>
	/// Chooses whether level, tier and material matching come from battleFishInfo or from
	/// enchantLevel, itemTier and the item sequence.
	/// </summary>
	bool isBattleFish = false;
	/// <summary>
	/// Inventory tab whose slots are filtered, cleared and counted by this popup.
	/// </summary>
	int gridIndex;

	public void ShowPopup(ItemSlot targetItemSlot, ItemInfo itemInfo, MyRoomController myRoomController)
	{
		this.targetItemSlot = targetItemSlot;
		this.itemInfo = itemInfo;
		this.myRoomController = myRoomController;

		//인벤 탭 정보
		isBattleFish = false;
		// Any type other than ROD, MASTER or BATTLE_FISH leaves gridIndex and the flag as set by
		// the previous call.
		switch ((Item.ITEM_TYPE)itemInfo.item.type) {


		case Item.ITEM_TYPE.ROD:
			gridIndex = MyRoomController.EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode ();
			break;
		case Item.ITEM_TYPE.MASTER:
			gridIndex = MyRoomController.EQUIP_INVENTORY_INDEX.ETC.GetHashCode ();
			break;
		case Item.ITEM_TYPE.BATTLE_FISH:
			isBattleFish = true;
			gridIndex = MyRoomController.EQUIP_INVENTORY_INDEX.BATTLE_FISH.GetHashCode ();
			break;
		}

		this.gameObject.SetActive(true);
		// Must run after the switch, because HideItemSlot reads both gridIndex and isBattleFish.
		HideItemSlot();
		myRoomController.SetItemSelectMode(true);
		myRoomController.bottomItemMenu.SetActive(false);
		itemSlot2.gameObject.SetActive(false);

		buttonTranscend.enabled = false;
		buttonDisable.SetActive(true);

		// SetUI ends in updatePowerUpPrice, which sets the button state again from the level
		// alone.
		SetUI(itemInfo);

		// Leaves the effect posed on its first frame and frozen.
		stopAnimation();
	}

	public void SetUI (ItemInfo itemInfo)
	{
		itemSlot1.SetItemInfoUI(itemInfo, true, true, false, false, false, 0, false);
		if (isBattleFish) {
			// A battle fish at level 3 shows "Lv.3 > Lv.4".
			textChangeLevel.text = "Lv." + itemInfo.item.battleFishInfo.level + " > Lv." + (itemInfo.item.battleFishInfo.level + 1);
		} else {
			textChangeLevel.text = "Lv." + itemInfo.enchantLevel + " > Lv." + (itemInfo.enchantLevel + 1);
		}
		updatePowerUpPrice ();
	}

	public void SelectFish(ItemInfo itemInfo)
	{
		animatorEffect.enabled = false;
		itemSlot2.SetItemInfoUI(itemInfo, true, true, false, false, false, 0, false);
		itemInfoSelect = itemInfo;

		buttonTranscend.enabled = true;
		buttonDisable.SetActive(false);
		itemSlot2.gameObject.SetActive(true);
	}

	public void removeFish()
	{
		// With no material selected, OnClick_Transcend sends no request.
		itemInfoSelect = null;
		buttonTranscend.enabled = false;
		buttonDisable.SetActive(true);
		itemSlot2.gameObject.SetActive(false);
	}

	public void updatePowerUpPrice()
	{
		int price = 0;
		int tier;
		int enchantLevel;
		if (isBattleFish) {
			tier = itemInfo.item.battleFishInfo.getBattleFishTier();
			enchantLevel = itemInfo.item.battleFishInfo.level;
		} else {			
			tier = itemInfo.item.itemTier;
			enchantLevel = itemInfo.enchantLevel;
		}
		print("@@ tier : " + tier + " / enchantLevel : " + enchantLevel);
		// The price is TRANSCEND_PRICE times (tier + level): tier 3 at level 2 costs 5 ×
		// TRANSCEND_PRICE, formatted with group separators. At level 10 or above, the max text
		// replaces the price and the button is disabled.
		if (enchantLevel < 10) {
			price = ItemInfo.TRANSCEND_PRICE * tier + ItemInfo.TRANSCEND_PRICE * enchantLevel;
			textPowerUpPrice.text = price.ToString("n0");
			buttonTranscend.enabled = true;
			buttonDisable.SetActive(false);
		} else {
			textPowerUpPrice.text = Localization.Instance.Get("myroom_transcend_max");
			buttonTranscend.enabled = false;
			buttonDisable.SetActive(true);
		}
	}

	private void HideItemSlot()
	{		
		// A visible slot stays visible only if it holds a different item that is unlocked, not
		// worn, rarity 5, and has the same fish code (battle fish) or item sequence (others).
		// Slots that are already hidden are skipped and never reshown here.
		List<ItemSlot> itemSlots = this.myRoomController.GetItemSlots(this.gridIndex);
		for (int i = 0; i < itemSlots.Count; i++) {
			ItemSlot tempItemSlot = itemSlots [i];
			if (tempItemSlot.gameObject.activeSelf) {
				if (isBattleFish) {
					if (tempItemSlot.itemInfo.item.battleFishInfo.myFishSeq == this.itemInfo.item.battleFishInfo.myFishSeq ||
					    tempItemSlot.itemInfo.isLock || 
					    tempItemSlot.itemInfo.isWear ||
					    tempItemSlot.itemInfo.item.battleFishInfo.fishCode != this.itemInfo.item.battleFishInfo.fishCode ||
					    tempItemSlot.itemInfo.item.battleFishInfo.rarity != 5) {
							tempItemSlot.gameObject.SetActive (false);
					}
				}
				else {
					if (tempItemSlot.itemInfo.invenSeq == this.itemInfo.invenSeq ||
					    tempItemSlot.itemInfo.isLock || 
					    tempItemSlot.itemInfo.isWear ||
					    tempItemSlot.itemInfo.item.itemSeq != this.itemInfo.item.itemSeq ||
					    tempItemSlot.itemInfo.item.rarity != 5) {
							tempItemSlot.gameObject.SetActive (false);
					}
				}
			}
		}

		// When nothing is left to pick, the tip shows the no-material text and the button stays
		// disabled.
		if (this.myRoomController.GetVisibleItemSlotCount (this.gridIndex) > 0) {
			this.myRoomController.textTip.transform.parent.gameObject.SetActive (false);
			buttonDisable.SetActive(false);
		} else {
			this.myRoomController.textTip.transform.parent.gameObject.SetActive (true);
			this.myRoomController.textTip.text = Localization.Instance.Get("fishtank_none_meterial_fish");
			buttonDisable.SetActive(true);
		}
	}

	public void OnClick_Transcend()
	{
		List<ItemSlot> itemSlots = myRoomController.GetItemSlots(gridIndex);
		// Needs a chosen material and a non-empty grid; otherwise the click does nothing.
		if (itemSlots.Count > 0 && itemInfoSelect != null) {
			requestItemTranscend ();
		}
	}

	public void stopAnimation()
	{
		if (animatorEffect != null) {			
			// Speed zero plus Play at normalized time 0 holds the effect on its first frame.
			animatorEffect.speed = 0;
			animatorEffect.enabled = true;
			animatorEffect.Play("bf_trans", -1, 0f);
		}
	}

	public void runAnimationEffect()
	{
		animatorEffect.gameObject.SetActive (true);
		animatorEffect.speed = 1;
		animatorEffect.enabled = true;
		animatorEffect.Play("bf_trans", -1, 0f);
	}

	/// <summary>
	/// After a success, itemInfo holds the returned item, so the labels show its new level;
	/// isEventEnd records that this point was reached.
	/// </summary>
	public void OnAcnimationItemChange()
	{
		SetUI(itemInfo);
		isEventEnd = true;
	}

	public void OnAnimationEnd()
	{
		animatorEffect.enabled = false;
		// isAnimationEnd is set to true after a successful request and back to false here.
		isAnimationEnd = false;
	}

	public void OnClick_Close()
	{
		Close();
	}

	public void Close()
	{
		// Resets the animator to its first frame and then disables it, so reopening starts from a
		// clean pose.
		stopAnimation();
		if (animatorEffect != null) {
			animatorEffect.enabled = false;
		}
		this.gameObject.SetActive (false);
		this.myRoomController.selectItemDetailPopup.gameObject.SetActive (true);
		this.myRoomController.textTip.transform.parent.gameObject.SetActive (false);
		this.myRoomController.selectItemDetailPopup.SetUI();
		// Runs last, so the detail popup is refreshed before the inventory tab is rebuilt.
		CancelSelectMode();
	}

	public void OnClickRsultOK()
	{
		Close();
	}

	public void CancelSelectMode()
	{
		this.myRoomController.SetItemSelectMode(false);
		this.targetItemSlot.gameObject.SetActive(true);
		this.cancelAllCheck();
		// Rebuilds the tab matching the item's type; after a success this uses the returned item.
		if (itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode ()) {
			this.myRoomController.SetInventory(UserInfo.Instance().getItems(), MyRoomController.EQUIP_INVENTORY_INDEX.BATTLE_FISH.GetHashCode());
		} else if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode ()) {
			this.myRoomController.SetInventory(UserInfo.Instance().getItems(), MyRoomController.EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode());
		} else if (itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode ()) {
			this.myRoomController.SetInventory(UserInfo.Instance().getItems(), MyRoomController.EQUIP_INVENTORY_INDEX.ETC.GetHashCode());
		}
	}

	public void cancelAllCheck()
	{
		List<ItemSlot> itemSlots = this.myRoomController.GetItemSlots(this.gridIndex);
		for (int i = 0; i < itemSlots.Count; i++) {
			ItemSlot tempItemSlot = itemSlots [i];
			// Clears the selection mark on every slot in the grid, hidden ones included.
			tempItemSlot.SetCheck (false);
		}
	}

	public void requestItemTranscend()
	{
		// The progress indicator is stopped at the end of the callback, whatever the result code
		// or status.
		Statics.ShowProgress(this.transform.parent);

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		// Concatenating with string.Empty turns the numeric sequences into strings.
		param.Add(Param.INVEN_SEQ1, itemInfo.invenSeq + string.Empty);
		param.Add(Param.INVEN_SEQ2, itemInfoSelect.invenSeq + string.Empty);

		ServerRequest req = new ServerRequest(this, this.PopupTypeC);
		req.OnDone = (WWW www, int resultCode) => {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData data = JsonMapper.ToObject(www.text.Trim());

				int status = -1;

				int.TryParse(data[Param.STATUS].ToString(), out status);
				Debug.Log("URL_ULTIMATE_ITEM status : " + status);

				switch (status) {
				case NetworkData.STATUS_OK:
					int coin = int.Parse(data[Param.COIN].ToString());
					UserInfo.Instance().coin = coin;
					TopHUDController.Instance.UpdateTopbarInfo();

					// Without an item key, the target slot keeps its old item, but the material is
					// still removed below.
					if (data.Keys.Contains(Param.ITEM)) {
						JsonData itemData = data[Param.ITEM];
						ItemInfo resultItem = new ItemInfo();
						resultItem.SetItemInfo(itemData);

						// The returned item replaces the old one in the target slot, in this
						// popup, and in the detail popup.
						targetItemSlot.itemInfo = resultItem;
						this.itemInfo = resultItem;
						this.myRoomController.selectItemDetailPopup.SetItemInfo(resultItem);
						itemSlotResult.SetItemInfoUI(resultItem, true, true, false, false, false, 0, false);
					}

					runAnimationEffect ();
					List<ItemInfo> removeData = new List<ItemInfo>();
					removeData.Add(itemInfoSelect);
					// The material is dropped from the user's item dictionary and from the
					// inventory view. The target's entry is then overwritten with the returned
					// item under its inventory sequence.
					UserInfo.Instance().getItems().Remove(itemInfoSelect.invenSeq);
					this.myRoomController.RemoveItems(removeData);
					UserInfo.Instance().getItems()[targetItemSlot.itemInfo.invenSeq] = targetItemSlot.itemInfo;
					// Only ROD and MASTER rebuild their tab here; a battle fish grid is only
					// refiltered by HideItemSlot below.
					if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode ()) {
						this.myRoomController.SetInventory(UserInfo.Instance().getItems(), MyRoomController.EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode());
					} else if (itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode ()) {
						this.myRoomController.SetInventory(UserInfo.Instance().getItems(), MyRoomController.EQUIP_INVENTORY_INDEX.ETC.GetHashCode());
					}
					
					HideItemSlot ();
					// A worn item is passed to the controller again so the equipped copy uses the
					// new data.
					if (targetItemSlot.itemInfo.isWear) {
						this.myRoomController.OnClickItemChange(targetItemSlot.itemInfo, false);
					}
					isAnimationEnd = true;
					itemInfoSelect = null;
					// Clearing the selection and hiding the second slot make the next transcend
					// require a fresh pick.
					itemSlot2.gameObject.SetActive (false);

					break;

				// Status 301 opens the coin shortage popup; any other status only stops the
				// progress indicator.
				case 301:
					this.myRoomController.selectItemDetailPopup.OpenPopupMoneyError (UserInfo.MONEY_TYPE.COIN);
					break;
				}
			}
			Statics.StopProgress();
		};
		req.POST(NetworkData.URL_ULTIMATE_ITEM, param);
	}
}
