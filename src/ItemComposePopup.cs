/*
 * Runs the popup that lets the player advance one inventory item to the next rarity. ShowPopup
 * stores the item and room controller, hides the equipment grid slots, and switches the controller
 * into select mode. setUI previews the result by temporarily raising the item's rarity. Pressing
 * compose posts the item to the evolution endpoint. On status 0, the server's item replaces the
 * local one and a coroutine plays timed effects before closing and opening the success popup.
 * Close undoes the preview rarity and restores the controller's menus, so ShowPopup must run
 * before Close or the request.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class ItemComposePopup : MonoBehaviour {

	public ItemSlot				itemSlot1;
	public ItemSlot 			itemSlot2;
	public ItemSlot 			itemSlot3;
	public GameObject[] 		composeStars;

	public Button 				buttonCompose;
	public Text					textPowerUpPrice;

	public GameObject			buttonAble;
	public GameObject			buttonDisable;

	public Animator 			animatorEffect;
	public Animator 			animatorEffect2;
	public GameObject 			objectEffect1;
	public GameObject 			objectEffect2;
	public GameObject 			effectSlot;
	public ItemAdvancementSuccessPopup	itemAdvancementSuccessPopup;

	public GameObject 			go_invenInvisible;

	[HideInInspector]
	public ItemInfo 			itemInfo;
	[HideInInspector]
	public ItemInfo 			itemInfoSelect;

	private ItemSlot 			targetItemSlot;
	private MyRoomController 	myRoomController;
	[HideInInspector]
	public bool					isEventEnd	= false;

	/// <summary>
	/// Grid that CancelSelectMode rebuilds and cancelAllCheck clears. Item types outside the switch
	/// in ShowPopup leave the previous value, which starts at 0.
	/// </summary>
	private int 				gridIndex = 0;
	/// <summary>
	/// True while itemInfo.item.rarity holds the +1 preview. Close decrements rarity only when this
	/// is set, so the preview is undone exactly once.
	/// </summary>
	private bool				isRarityUp	= false;

	public void ShowPopup(ItemSlot targetItemSlot, ItemInfo itemInfo, MyRoomController myRoomController) {

		this.targetItemSlot = targetItemSlot;
		this.itemInfo 		= itemInfo;
		this.myRoomController = myRoomController;
		isEventEnd 			= false;

		gameObject.SetActive(true);

		// ROD, LINE and LURE items use the EQUIP_ROD grid, and MASTER items use the ETC grid.
		switch((Item.ITEM_TYPE) itemInfo.item.type){
		case Item.ITEM_TYPE.ROD:
		case Item.ITEM_TYPE.LINE: 
		case Item.ITEM_TYPE.LURE: 
			gridIndex = MyRoomController.EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode();
			break;
		case Item.ITEM_TYPE.MASTER: 
			gridIndex = MyRoomController.EQUIP_INVENTORY_INDEX.ETC.GetHashCode();
			break;
		}
			
		HideItemSlot();

		myRoomController.SetItemSelectMode(true);
		myRoomController.removeOtherBottomPopup();
		myRoomController.bottomItemMenu.SetActive(false);
		myRoomController.bottomCharacterMenu.SetActive(false);
		myRoomController.bottomSideMenu.SetActive(false);
		myRoomController.SetEnableEquipSubButton(false, false, false);
		myRoomController.selectItemDetailPopup.VisibleAllBottomButton(false);
		myRoomController.bottomSideMenu.SetActive(false);

		// These lines set the disabled start state. setUI then calls SelectItem, which shows
		// itemSlot2 again and enables the compose button.
		itemSlot1.gameObject.SetActive(true);
		itemSlot2.gameObject.SetActive(false);
		itemSlot3.gameObject.SetActive(false);

		buttonCompose.enabled = false;
		buttonAble.SetActive(false);
		buttonDisable.SetActive(true);

		setUI(itemInfo);
		// Resets both effect animators to frame 0 at speed 0, so the effects sit still until a
		// compose succeeds.
		stopAnimation();
		
		go_invenInvisible.SetActive(true);
		myRoomController.isItemSelectMode = true;
	}
	
	/// <summary>
	/// Fills itemSlot2 and the price before raising rarity, then shows the raised rarity in
	/// itemSlot1 and the stars. For example, rarity 2 becomes 3 here.
	/// </summary>
	public void setUI(ItemInfo itemInfo) {
		SelectItem(itemInfo);
		updatePowerUpPrice();

		// This changes the item object itself. Close reverses it while isRarityUp is still set.
		itemInfo.item.rarity++;
		isRarityUp = true;
	
		itemSlot1.SetItemInfoUI(itemInfo, true, true);
		itemSlot1.NewMarkOff();

		// Star i is shown when rarity > i. With rarity 3 and five stars, stars 0 to 2 are on and 3
		// to 4 are off.
		for(int i = 0; i < composeStars.Length; i++) {
			if(itemInfo.item.rarity > i) {
				composeStars[i].SetActive(true);
			} else {
				composeStars[i].SetActive(false);
			}
		}
	}
		
	/// <summary>
	/// Shows the given item in the second slot, enables composing, and switches off both animators.
	/// </summary>
	public void SelectItem(ItemInfo itemInfo) {
		itemSlot2.SetItemInfoUI(itemInfo, true, true);
		itemSlot2.NewMarkOff();	
		buttonCompose.enabled = true;
		buttonAble.SetActive(true);
		buttonDisable.SetActive(false);
		animatorEffect.enabled = false;
		animatorEffect2.enabled = false;
		itemSlot2.gameObject.SetActive(true);
	}

	/// <summary>
	/// Puts the button and second slot back into the disabled state that SelectItem undoes.
	/// </summary>
	public void removeItem() {
		buttonCompose.enabled 		= false;
		buttonAble.SetActive(false);
		buttonDisable.SetActive(true);
		itemSlot2.gameObject.SetActive(false);
	}

	public void updatePowerUpPrice() {
		int price = 0;
		// The price is tier × 50, so tier 4 costs 200. The "n0" format adds group separators with
		// no decimals, so tier 30 shows as 1,500.
		price = itemInfo.item.itemTier * 50;

		textPowerUpPrice.text = (string.Format("{0:n0}", price));
	}
	
	/// <summary>
	/// Hides every slot in both the EQUIP_ROD and ETC grids, whatever gridIndex is.
	/// </summary>
	void HideItemSlot() {
		foreach(ItemSlot slot in myRoomController.GetItemSlots(MyRoomController.EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode())) {	
			slot.gameObject.SetActive(false);
		}
		
		foreach(ItemSlot slot in myRoomController.GetItemSlots(MyRoomController.EQUIP_INVENTORY_INDEX.ETC.GetHashCode())) {
			slot.gameObject.SetActive(false);
		}
	}

	public void OnClick_Compose() {
		requestItemCompose();
	}

	public void stopAnimation() {
		objectEffect1.SetActive(false);
		objectEffect2.SetActive(false);
		effectSlot.SetActive(true);
		animatorEffect.speed = 0;
		animatorEffect.enabled = true;
		animatorEffect.Play("Revolution_effect", -1, 0f);
		animatorEffect2.speed = 0;
		animatorEffect2.enabled = true;
		animatorEffect2.Play("gear_upgrade_effect", -1, 0f);
	}
	
	public void runAnimationEffect() {
		// The string must match the coroutine method name below.
		StartCoroutine("playAnimationEffect");
	}
	
	/// <summary>
	/// Timeline: at 0 s the first effect and sound start; at 1.6 s the second effect starts; at 3.1
	/// s itemSlot1 is redrawn with the server's item; at 4.6 s the popup closes and the success
	/// popup opens.
	/// </summary>
	IEnumerator playAnimationEffect() {
		objectEffect1.SetActive(true);
		objectEffect2.SetActive(true);
		animatorEffect.speed = 1;
		animatorEffect.enabled = true;
		animatorEffect.Play("Revolution_effect", -1, 0f);
		SoundManager.ins.PlaySoundMyroom("FX_UI_Evolution");
		yield return new WaitForSeconds(1.6f);
		animatorEffect2.speed = 1;
		animatorEffect2.enabled = true;
		animatorEffect2.Play("gear_upgrade_effect", -1, 0f);
		yield return new WaitForSeconds(1.5f);
		itemSlot1.SetItemInfoUI(itemInfo, true, true);
		itemSlot1.NewMarkOff();
		yield return new WaitForSeconds(1.5f);
		Close();
		itemAdvancementSuccessPopup.Open(myRoomController, itemInfo, ItemAdvancementSuccessPopup.POWERUP_TYPE.COMPOSE);
	}

	public void OnAnimationEnd() {
		animatorEffect.enabled = false;
		Close();
	}

	public void OnClick_Close() {
		Close ();
	}

	/// <summary>
	/// Order matters here. The rarity is restored before stopAnimation and deactivation, and
	/// CancelSelectMode runs last so the inventory is rebuilt after the menus are restored.
	/// </summary>
	public void Close() {
		go_invenInvisible.SetActive(false);

		if(isRarityUp) {
			isRarityUp = false;
			itemInfo.item.rarity--;
		}

		stopAnimation();
		
		animatorEffect.enabled = false;
		animatorEffect2.enabled = false;

		gameObject.SetActive(false);
	
		// Unity's bool conversion is false when the controller reference is null or destroyed.
		if(myRoomController) {
			myRoomController.selectItemDetailPopup.gameObject.SetActive(true);
			myRoomController.bottomItemMenu.SetActive(true);
			myRoomController.bottomCharacterMenu.SetActive(false);
			myRoomController.bottomSideMenu.SetActive(true);
			myRoomController.SetEnableEquipSubButton(true, true, true);
			myRoomController.selectItemDetailPopup.VisibleAllBottomButton(true);
			myRoomController.selectItemDetailPopup.SetUI();
			myRoomController.textTip.transform.parent.gameObject.SetActive(false);
		}

		CancelSelectMode();
	}
	
	/// <summary>
	/// Clears the check marks, then rebuilds the gridIndex grid from the user's current items.
	/// </summary>
	public void CancelSelectMode() {
		if(myRoomController) {
			myRoomController.SetItemSelectMode(false);
			cancelAllCheck();
			myRoomController.SetInventory(UserInfo.Instance().getItems(), gridIndex);
		}
	}

	public void cancelAllCheck() {
		// Unchecks every checked slot in the current grid.
		List<ItemSlot> targetItemSlot = myRoomController.GetCheckItemSlots(gridIndex);
		for(int i = 0; i < targetItemSlot.Count; i++) {
			targetItemSlot[i].SetCheck(false);
		}
	}


	// 서버 리퀘스트 
	// 아이템 조합
	public void requestItemCompose() {
		// The progress indicator stays up until StopProgress at the end of the callback. That call
		// runs for every result code.
		Statics.ShowProgress(transform.parent);

		Dictionary<string, string> param = new Dictionary<string, string>();	// 웹서버에 보낼 파라메터 
		param.Add(Param.ACCESS_TOKEN,	UserInfo.Instance().accessToken);
		param.Add(Param.INVEN_SEQ, string.Format("{0}", itemInfo.invenSeq));

		ServerRequest sr = new ServerRequest(this, transform.parent);
		sr.OnDone = (WWW www, int resultCode) =>
		{
			if (resultCode == NetworkData.RESULT_OK) {
				LitJson.JsonData responseData = LitJson.JsonMapper.ToObject (www.text.Trim ());
				
				int status = -1;
				int.TryParse ( responseData [Param.STATUS].ToString (), out status);
				Debug.Log("URL_EVOLUTION_ITEM status : "+status);
				// Status 0 is success and 301 opens the emerald shortage popup. Any other status
				// only stops the progress indicator.
				switch(status){
				case -1:
					// error
					break;
				case 0:	// ok
					// Cleared because itemInfo is about to become the server's item, which already
					// carries the new rarity. Without this, Close would lower that real rarity.
					isRarityUp = false;

					// The emerald balance is updated only when the response includes it.
					if(responseData.Keys.Contains(Param.EMERALD)) {
						int  emerald	= int.Parse(responseData[Param.EMERALD].ToString());
						UserInfo.Instance().emerald 	= emerald;
					}
					TopHUDController.Instance.UpdateTopbarInfo ();

					LitJson.JsonData itemJsonDataActual = responseData[Param.ITEM];
					ItemInfo itemInfoActual = new ItemInfo(itemJsonDataActual);

					itemInfo = itemInfoActual;

					// The server item replaces the entry stored under its invenSeq in the user's
					// item collection.
					UserInfo.Instance().getItems()[itemInfoActual.invenSeq] = itemInfoActual;

					// The coroutine runs up to its first wait right away. The full inventory
					// rebuild below then happens while the effects play, and HideItemSlot hides
					// the grid slots again afterwards.
					runAnimationEffect();
					myRoomController.SetInventory(UserInfo.Instance().getItems(), -1);	
					HideItemSlot();

					myRoomController.selectItemDetailPopup.SetData(itemInfoActual);
					myRoomController.selectItemDetailPopup.VisibleAllBottomButton(false);

					buttonCompose.enabled = false;
					buttonAble.SetActive(false);
					buttonDisable.SetActive(true);

					isEventEnd = true;

					UserInfo.Instance().setMyItem();
					print("itemInfo.isWear - "+ itemInfo.isWear);
					// An equipped item also has its equipment slot, found by
					// getSlotIndexToItemInfo, refreshed with the new info.
					if(itemInfo.isWear) {
						int index1 = myRoomController.getSlotIndexToItemInfo(itemInfo);
						myRoomController.equipItemSlotList[index1].setEquipItemInfo(itemInfo);
						myRoomController.equipItemSlotList[index1].SetItemInfoUI(itemInfo, true, true, false, true, true);
					}
					AchieveManager.Instance.SetAchieveFishingPower(UserInfo.Instance().getFishingGrade());
					
				
					break;
				case 301:   // other error
					myRoomController.selectItemDetailPopup.OpenPopupMoneyError(UserInfo.MONEY_TYPE.EMERALD);
					break;
				}
			}
			
			Statics.StopProgress();
			
		};
		sr.POST(NetworkData.URL_EVOLUTION_ITEM, param);
	}
}
