/*
 * Drives a popup that evolves an item into the item named by its changeItemSeq, for an emerald
 * cost. ShowPopup closes the detail popup, hides the room's bottom menus, shows the current item
 * beside its evolution target, and freezes both effect animators. OnClick_Evolution checks the
 * emerald balance and offers the shop when it is short; otherwise it posts the item's inventory
 * sequence. On success the returned item is stored and the inventory, detail popup and any
 * equipped slot are refreshed. A coroutine then plays both effects, closes the popup and opens the
 * success popup; Close restores the menus and the detail popup.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;


public class ItemUpgradePopup : MonoBehaviour {

	public ItemSlot itemSlot1;
	public ItemSlot itemSlot2;
	public ItemSlot itemSlot3;
	public Text textTier;
	public Button buttonCompose;
	public Text textPrice;
	public GameObject buttonAble;
	public GameObject buttonDisable;
	public Animator animatorEffect;
	public Animator animatorEffect2;

	public GameObject objectEffect1;
	public GameObject objectEffect2;
	public GameObject effectSlot;

	public ItemAdvancementSuccessPopup itemAdvancementSuccessPopup;
	public GameObject go_invenInvisible;

	private ItemSlot targetItemSlot;
	[HideInInspector]
	public ItemInfo itemInfo;
	private MyRoomController myRoomController;
	private ItemInfo itemInfoChange;
	readonly int ROD_RANDOMOPTION_MAX_COUNT = 3;
	[HideInInspector]
	public bool isEventEnd = false;

	public void ShowPopup(ItemSlot targetItemSlot, ItemInfo itemInfo, MyRoomController myRoomController)
	{
		this.targetItemSlot = targetItemSlot;
		this.itemInfo = itemInfo;
		this.myRoomController = myRoomController;
		// Reset on each opening; set to true after a successful request.
		isEventEnd = false;

		// The detail popup is closed while this popup is open; Close reactivates it.
		this.myRoomController.selectItemDetailPopup.Close(false);
		this.gameObject.SetActive(true);

		this.myRoomController.removeOtherBottomPopup();
		this.myRoomController.bottomItemMenu.SetActive(false);
		this.myRoomController.bottomCharacterMenu.SetActive(false);
		this.myRoomController.bottomSideMenu.SetActive(false);

		this.myRoomController.groupEquipItemsLock.SetActive(true);
		this.myRoomController.selectItemDetailPopup.VisibleAllBottomButton(false);
		// Init disables the compose button, but SetItemData called through SetUI enables it again.
		Init();
		print("hm.. - " + itemInfo.item.itemName + ", " + itemInfo.item.type);
		SetUI(itemInfo);

		stopAnimation();

		// This object is optional; it is checked for null here and in Close.
		if (go_invenInvisible != null) {
			go_invenInvisible.SetActive (true);
		}
	}

	private void Init()
	{
		itemSlot1.gameObject.SetActive(true);
		itemSlot2.gameObject.SetActive(false);
		itemSlot3.gameObject.SetActive(false);

		buttonCompose.enabled = false;
		buttonAble.SetActive(false);
		buttonDisable.SetActive(true);
	}

	private void SetUI (ItemInfo itemInfo)
	{
		SetData();
	}

	private void SetData()
	{
		SetItemData();
	}

	private void  SetItemData()
	{
		// Plain ToString gives no group separators: a tier 2 item shows "200".
		textPrice.text = GetPrice().ToString();

		itemSlot2.SetItemInfoUI(itemInfo, true, true, false, false, false, 0, false);
		itemSlot2.NewMarkOff ();
		ItemInfo tempItemInfo = new ItemInfo();
		// The evolution target is read from the item database by changeItemSeq; a missing key
		// makes the dictionary indexer throw.
		tempItemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[itemInfo.item.changeItemSeq];
		itemSlot1.SetItemInfoUI(tempItemInfo, true, true, false, false, false, 0, false);
		itemSlot1.NewMarkOff ();
		// The tier text is colored by the target's tier, not the current one.
		TextColorManager.Instance.SetItemGrade (textTier, tempItemInfo.item.itemTier);

		buttonCompose.enabled = true;
		buttonAble.SetActive(true);
		buttonDisable.SetActive(false);

		animatorEffect.enabled = false;
		animatorEffect2.enabled = false;

		itemSlot2.gameObject.SetActive(true);
	}


	/// <summary>
	/// Shows the result in the third slot in place of the current item's slot.
	/// </summary>
	private void SetResultItemData(ItemInfo resultItemInfo)
	{
		itemSlot3.SetItemInfoUI(resultItemInfo, true, true, false, false, false, 0, false);
		itemSlot3.NewMarkOff ();
		itemSlot3.gameObject.SetActive(true);
		itemSlot2.gameObject.SetActive(false);	
	}


	public void OnClick_Evolution ()
	{
		// This balance check is local only; the server can still answer with status 301.
		if (UserInfo.Instance().emerald >= GetPrice())
		{
			RequestItemEvolution ();
		}
		else
		{
			//보석이 부족합니다.
			PopupTypeC popup = PopupTypeC.Create(this.transform.parent.transform);
			// OK closes all popups and opens the shop on its emerald page. Either answer hides and
			// closes the dialog.
			PopupTypeC.OnDialogSelect dialogSelect = (PopupTypeC.RESULT_TYPE resultType) =>
			{
				if (resultType == PopupTypeC.RESULT_TYPE.OK) {
					popup.gameObject.SetActive (false);
					myRoomController.CloseAllPopup ();
					Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_EMERALD;
					myRoomController.ShowShop ();
				} else {
					popup.gameObject.SetActive (false);
				}
				popup.close ();
			};
			popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, Localization.Instance.Get("common_not_enough_emerald"), dialogSelect);
		}	
	}

	public void OnAcnimationItemChange()
	{
	}

	public void OnClick_Close()
	{
		Close ();		
	}

	public void Close ()
	{
		if (go_invenInvisible != null) {
			go_invenInvisible.SetActive (false);
		}
		stopAnimation();
		this.animatorEffect.enabled = false;
		this.animatorEffect2.enabled = false;
		this.gameObject.SetActive(false);
		// Unity's null check covers Close being called before ShowPopup has set the controller.
		if( this.myRoomController )
		{
			this.myRoomController.selectItemDetailPopup.gameObject.SetActive (true);
			this.myRoomController.bottomItemMenu.SetActive(true);
			this.myRoomController.bottomCharacterMenu.SetActive(false);
			this.myRoomController.bottomSideMenu.SetActive(true);
			this.myRoomController.SetEnableEquipSubButton(true, true, true);
			this.myRoomController.selectItemDetailPopup.VisibleAllBottomButton(true);
			this.myRoomController.selectItemDetailPopup.SetUI();
			this.myRoomController.textTip.transform.parent.gameObject.SetActive (false);
			this.myRoomController.SetItemSelectMode(false);
		}
	}

	private string ConvertToRomanNumerals(int rarity)
	{
		string ConvertedRarity = string.Empty;

		switch (rarity) {
		case 1:
			ConvertedRarity = "I";
			break;
		case 2:
			ConvertedRarity = "II";
			break;
		case 3:
			ConvertedRarity = "III";
			break;
		case 4:
			ConvertedRarity = "IV";
			break;
		case 5:
			ConvertedRarity = "V";
			break;
		}

		return ConvertedRarity;
	}

	private int GetPrice()
	{
		int price = 0;

		//단계에따라 틀림..1티어 100개 2티어 총200개임
		price = itemInfo.item.itemTier * 100;

		return price;
	}

	public void stopAnimation()
	{
		// Hides the effect objects and shows the slot, then holds both animators on their first
		// frames at speed zero.
		objectEffect1.SetActive (false);
		objectEffect2.SetActive (false);
		effectSlot.SetActive (true);
		animatorEffect.speed = 0;
		animatorEffect.enabled = true;
		animatorEffect.Play("Revolution_effect", -1, 0f);
		animatorEffect2.speed = 0;
		animatorEffect2.enabled = true;
		animatorEffect2.Play("gear_upgrade_effect", -1, 0f);
	}

	public void runAnimationEffect()
	{
		// The string must match the coroutine's method name exactly.
		StartCoroutine( "playAnimationEffect" );
	}

	/// <summary>
	/// Timeline: the first effect and sound start at 0s, the second effect at 1.6s, the new item in
	/// slot one at 3.1s, and close at 4.6s. Close deactivates this object, which stops the
	/// coroutine at its next yield. No yield follows, so the success popup still opens.
	/// </summary>
	IEnumerator playAnimationEffect () {
		objectEffect1.SetActive (true);
		objectEffect2.SetActive (true);
		animatorEffect.speed = 1;
		animatorEffect.enabled = true;
		animatorEffect.Play ("Revolution_effect", -1, 0f);
		SoundManager.ins.PlaySoundMyroom ("FX_UI_Evolution");

		yield return new WaitForSeconds (1.6f);
		animatorEffect2.speed = 1;
		animatorEffect2.enabled = true;
		animatorEffect2.Play ("gear_upgrade_effect", -1, 0f);
		yield return new WaitForSeconds (1.5f);
		itemSlot1.SetItemInfoUI(itemInfo, true, true, false, false, false, 0, false);
		itemSlot1.NewMarkOff ();
		yield return new WaitForSeconds (1.5f);
		this.Close ();

		itemAdvancementSuccessPopup.Open (myRoomController, itemInfo, ItemAdvancementSuccessPopup.POWERUP_TYPE.UPGRADE);
	}

	public void OnAnimationEnd()
	{
		this.animatorEffect.enabled = false;
		// Close also resets and disables both animators.
		Close ();
	}

	public void RequestItemEvolution()
	{
		Statics.ShowProgress(this.transform.parent);

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add(Param.INVEN_SEQ, itemInfo.invenSeq + string.Empty);

		// The request gets the parent transform here, not a PopupTypeC as the transcend popup
		// does.
		ServerRequest req = new ServerRequest(this, this.transform.parent);
		req.OnDone = (WWW www, int resultCode) => {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData data = JsonMapper.ToObject(www.text.Trim());

				int status = -1;

				int.TryParse(data[Param.STATUS].ToString(), out status);
				Debug.Log("URL_EVOLUTION_BATTLEFISH status : " + status);

				switch (status) {
				case NetworkData.STATUS_OK:					
					// The emerald balance is updated only when the response includes it.
					if (data.Keys.Contains(Param.EMERALD)) {
						int emerald = int.Parse(data[Param.EMERALD].ToString());
						UserInfo.Instance().emerald = emerald;
					}
                    TopHUDController.Instance.UpdateTopbarInfo();

                    JsonData item = data[Param.ITEM];
					ItemInfo newItemInfo = new ItemInfo(item);
					this.itemInfo = newItemInfo;
					// The returned item replaces the old entry in the user's items under its
					// inventory sequence.
					UserInfo.Instance().getItems()[newItemInfo.invenSeq] = newItemInfo;

					// The coroutine runs to its first yield now, so the effects start before the
					// inventory refresh below.
					runAnimationEffect ();

					myRoomController.SetInventory(UserInfo.Instance().getItems(), -1);
					myRoomController.selectItemDetailPopup.SetData(newItemInfo);

					this.myRoomController.selectItemDetailPopup.VisibleAllBottomButton(false);
					// The compose button stays disabled after success, so the same item is not
					// sent again while the effect plays.
					buttonCompose.enabled = false;
					buttonAble.SetActive(false);
					buttonDisable.SetActive(true);
					isEventEnd = true;

					UserInfo.Instance().setMyItem ();

					print("itemInfo.isWear - " + this.itemInfo.isWear);
					// For a worn item, the matching equipment slot is updated with the new item
					// data and redrawn.
					if (this.itemInfo.isWear) {
						int equipIndex = myRoomController.getSlotIndexToItemInfo (this.itemInfo);
						this.myRoomController.equipItemSlotList[equipIndex].setEquipItemInfo (this.itemInfo);
						this.myRoomController.equipItemSlotList[equipIndex].SetItemInfoUI (this.itemInfo, true, true, false, true, true, 0, false);
					}

					// Achievement progress is updated from the fishing grade after the item
					// change.
					AchieveManager.Instance.SetAchieveFishingPower (UserInfo.Instance ().getFishingGrade ());

					break;

				// Status 301 opens the emerald shortage popup; any other status only stops the
				// progress indicator.
				case 301:
					this.myRoomController.selectItemDetailPopup.OpenPopupMoneyError (UserInfo.MONEY_TYPE.EMERALD);
					break;
				}
			}
			Statics.StopProgress();
		};
		req.POST(NetworkData.URL_EVOLUTION_ITEM, param);
	}


}
