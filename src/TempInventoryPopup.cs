/*
 * Shows a temporary storage inventory of either items or fish, chosen by invenType, and lets the
 * user collect checked entries or all of them into the main inventory. It is opened from one of
 * two hosts, the room controller or the fish tank management popup, and hides that host's menus
 * while it is open. The list is fetched from the server, stored in UserInfo's temp dictionaries,
 * and the grid of slots is rebuilt from those dictionaries. Collecting posts the chosen seqs. Only
 * the seqs the server confirms are removed from UserInfo and the grid, and then the host's grids
 * and counts are refreshed. Close restores the menus of each host that has been set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine.UI;

public class TempInventoryPopup : MonoBehaviour {
	
	/// <summary>
	/// In this file it is only shown as the total in the count label and is not checked against the
	/// entry count.
	/// </summary>
	public static readonly int TEMP_INVEN_MAX_COUNT = 300;
	
	/// <summary>
	/// Most branches treat any invenType other than INVEN_TYPE_ITEM as fish, but adding server
	/// entries requires INVEN_TYPE_FISH exactly.
	/// </summary>
	public static readonly int INVEN_TYPE_ITEM = 0;
	public static readonly int INVEN_TYPE_FISH = 1;
	
	public GameObject itemListGrid;
	public GameObject itemSlotPrefab;
	
	public GameObject buttonsTempInven;
	public Button buttonGet, buttonGetAll;
	public Text textCount;

	private MyRoomController myRoomController;
	private FishTankManagementPopup fishTankManagementPopup;
	
	private int invenType;

	public Image img_get;
	public Sprite sprite_disable;
	/// <summary>
	/// Holds the Get button's original sprite so updateGetButton can restore it after it has been
	/// swapped to sprite_disable.
	/// </summary>
	private Sprite sprite_enable;
	
	//	우리방에서 팝업 열림
	public void Open(MyRoomController myRoomController, int invenType) {
		this.myRoomController = myRoomController;
		this.invenType = invenType;
		
		// The sprite is captured only on the first Open and before the swap below; otherwise the
		// enabled sprite would be lost.
		if (sprite_enable == null)
			sprite_enable = img_get.sprite;
		
		gameObject.SetActive(true);
		
		myRoomController.bottomItemMenu.SetActive(false);
		myRoomController.bottomCharacterMenu.SetActive(false);
		myRoomController.bottomSideMenu.SetActive(false);
		myRoomController.bottomTempInvenMenu.SetActive(true);
		myRoomController.isItemSelectMode = true;
		
		myRoomController.character.gameObject.SetActive(false);
		// The room controller's own object is deactivated here and reactivated in Close.
		myRoomController.gameObject.SetActive(false);
		
		// The request is asynchronous, so the grid is rebuilt later in its callback, not before
		// this method returns.
		requestTempInventoryList();
		
		// The Get button starts disabled and is enabled only once a slot is checked.
		img_get.sprite = sprite_disable;
		buttonGet.enabled = false;
	}
	
	//	수조관리에서 팝업 열림
	public void Open(FishTankManagementPopup fishTankManagementPopup, int invenType) {
		this.fishTankManagementPopup = fishTankManagementPopup;
		this.invenType = invenType;
		
		if (sprite_enable == null)
			sprite_enable = img_get.sprite;
		
		gameObject.SetActive(true);
		
		fishTankManagementPopup.bottomItemMenu.SetActive(false);
		fishTankManagementPopup.bottomManagementMenu.SetActive(false);
		buttonsTempInven.SetActive(true);
		fishTankManagementPopup.isItemSelectMode = true;
		fishTankManagementPopup.groupFishInfoList.SetActive(false);
		
		fishTankManagementPopup.AllClosePopup();
		
		requestTempInventoryList();
		
		img_get.sprite = sprite_disable;
		buttonGet.enabled = false;
	}
	
	//	초기화
	private void init() {
		UpdateTankList();
		printTempItemCount();
	}
	
	/// <summary>
	/// Removes every slot child in reverse order, then creates one slot per entry in the current
	/// temp dictionary. Unity defers Destroy to the end of the frame, so code later in the same
	/// frame that counts grid children still sees the old slots.
	/// </summary>
	public void UpdateTankList() {
		int count;
		
		count = itemListGrid.transform.childCount;
		for ( int i = count - 1; i >= 0; i-- ) {
			Destroy(itemListGrid.transform.GetChild(i).gameObject);
		}
		
		List<TempItemInfo> tempItemList = getTempList();
		
		print("@@ tempItemList : " + tempItemList.Count);
		
		for ( int i = 0; i < tempItemList.Count; i++ ) {
			TempItemInfo tempItemInfo = (TempItemInfo) tempItemList[i];
			
			GameObject itemSlot = (GameObject)Instantiate(itemSlotPrefab);
			itemSlot.transform.parent = itemListGrid.transform;
			// Scale is reset because assigning transform.parent keeps world scale.
			itemSlot.transform.localScale = new Vector3(1f, 1f, 1.0f);
			
			TempItemSlot tempItemSlot = (TempItemSlot) itemSlot.GetComponent("TempItemSlot");
			
			// If both hosts have been set, the room controller takes precedence.
			if(myRoomController)
				tempItemSlot.SetData(tempItemInfo, myRoomController);
			else if(fishTankManagementPopup)
				tempItemSlot.SetData(tempItemInfo, fishTankManagementPopup);
			
			if (invenType == INVEN_TYPE_ITEM) {
				tempItemSlot.itemSlot.setOnClickDelegate(this.OnClickItemDelegate);
			} else {
				tempItemSlot.itemSlot.setOnClickDelegateFish(this.OnClickFishDelegate);
			}
		}		
	}
	
	/// <summary>
	/// Copies the dictionary values into a new list, so callers can iterate it while RemoveItems
	/// changes the dictionary.
	/// </summary>
	private List<TempItemInfo> getTempList() {
		List<TempItemInfo> tempList;
		if (invenType == INVEN_TYPE_ITEM) {
			tempList = new List<TempItemInfo>(UserInfo.Instance().tempItemList.Values);
		} else {
			tempList = new List<TempItemInfo>(UserInfo.Instance().tempFishList.Values);
		}
		return tempList;
	}
	
	public void OnClickItemDelegate(ItemSlot itemSlot) {
	}
	
	public void OnClickFishDelegate(FishInfo fishInfo) {
	}
	
	
	//	임시보관인벤토리
	private void requestTempInventoryList() {
		// Clears the checks on the current slots before reloading.
		CheckOffAllSlot();
		
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(Param.ACCESS_TOKEN   , UserInfo.Instance().accessToken);
		param.Add(Param.INVEN_TYPE     , invenType.ToString());
		
		ServerRequest sr = new ServerRequest(this, this.transform);
		sr.OnDone = delegate(WWW www, int resultCode) {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData data = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				
				// TryParse writes 0 into status when parsing fails, so the initial -1 does not
				// survive a failed parse.
				int.TryParse(data[Param.STATUS].ToString(), out status);
				
				switch (status) {
				case NetworkData.STATUS_LOGICAL_ERROR: // 실패
					break;
				case NetworkData.STATUS_OK: // 성공
					
					string invenKey = Param.TEMP_INVEN_LIST;
					
					if (invenType == INVEN_TYPE_ITEM) {
						invenKey = Param.TEMP_ITEM_LIST;
					} else {
						invenKey = Param.TEMP_FISH_LIST;
					}
					
					// When the list key is present, the entries are added to UserInfo and init
					// rebuilds the grid and count. When it is absent, only the label and button
					// are refreshed and the grid is left as it is.
					if (data.Keys.Contains(invenKey)) {
						JsonData invenList = data[invenKey];
						for ( int i = 0; i < invenList.Count; i++ ) {			
							TempItemInfo tempItemInfo = new TempItemInfo((JsonData) invenList[i], invenType);
							
							if (invenType == INVEN_TYPE_ITEM) {
								UserInfo.Instance().addTempItem(tempItemInfo);
							} else if (invenType == INVEN_TYPE_FISH) {
								UserInfo.Instance().addTempFish(tempItemInfo);	
							}
						}
						
						init();
					} else {
						printTempItemCount();
					}
					
					break;
				}
			} else if (resultCode == NetworkData.RESULT_ERROR) { // 실패
				
			} else if (resultCode == NetworkData.RESULT_TIMEOUT) { // 타임아웃
				
			}
		};
		sr.GET(NetworkData.URL_GET_TEMP_INVENLIST, param, 0);
	}
	
	//	닫기버튼을 눌렀을 때
	public void OnClick_Close() {
		Close();
	}
	
	//	닫기
	public void Close() {
		gameObject.SetActive(false);
		if (myRoomController) {
			myRoomController.bottomItemMenu.SetActive(false);
			myRoomController.bottomCharacterMenu.SetActive(true);
			myRoomController.bottomSideMenu.SetActive(true);
			myRoomController.bottomTempInvenMenu.SetActive(false);
			myRoomController.isItemSelectMode = false;
			
			myRoomController.character.gameObject.SetActive(true);
			myRoomController.gameObject.SetActive(true);
		}
		
		if (fishTankManagementPopup) {
			fishTankManagementPopup.bottomItemMenu.SetActive(false);
			fishTankManagementPopup.bottomManagementMenu.SetActive(true);
			buttonsTempInven.SetActive(false);
			fishTankManagementPopup.isItemSelectMode = false;
			fishTankManagementPopup.groupFishInfoList.SetActive(true);
			
			fishTankManagementPopup.groupEquipFishInfo.SetActive(true);
		}
		
		CheckOffAllSlot();
	}
	
	
	//	모두수집
	public void OnClick_GetAllTempItems() {
		List<TempItemInfo> tempList = getTempList();
		if (tempList.Count > 0) {
			requestGetTempItems(tempList);
		} else {
		}
	}

	//	버튼 또는 체크표시로 수집 선택
	public void OnClick_GetCheckTempItems() {
		List<TempItemInfo> checkList = new List<TempItemInfo>();
		List<ItemSlot> slotList = new List<ItemSlot>();
		
		int itemCount = itemListGrid.transform.childCount;
		
		for ( int i = 0; i < itemCount; i++ ) {
			TempItemSlot tempItemSlot = (TempItemSlot) itemListGrid.transform.GetChild(i).GetComponent("TempItemSlot");
			
			
			if (tempItemSlot.itemSlot.isCheck) {
				checkList.Add(tempItemSlot.tempItemInfo);
			}
		}
		
		if (checkList.Count > 0) {
			requestGetTempItems(checkList);
		} else {
		}
	}

	public void CheckOffAllSlot() {
		int itemCount = itemListGrid.transform.childCount;
		
		for ( int i = 0; i < itemCount; i++ ) {
			TempItemSlot tempItemSlot = (TempItemSlot) itemListGrid.transform.GetChild(i).GetComponent("TempItemSlot");
			
			if (tempItemSlot.itemSlot.isCheck) {
				tempItemSlot.itemSlot.SetCheck(false);
			}
		}
	}	
	
	/// <summary>
	/// Ignores its arguments and recounts all checked slots.
	/// </summary>
	public void CheckItem(ItemSlot itemSlot, bool isCheck) {
		updateGetButton();
	}
	
	/// <summary>
	/// The Get button is enabled only when the temp list is non-empty and at least one slot is
	/// checked. With 5 entries and 0 checked, it is disabled. With 5 entries and 2 checked, it is
	/// enabled.
	/// </summary>
	private void updateGetButton() {
		
		int checkCount = 0;
		int itemCount = itemListGrid.transform.childCount;
		
		for (int i = 0; i < itemCount; i++) {
			TempItemSlot tempItemSlot = (TempItemSlot)itemListGrid.transform.GetChild(i).GetComponent("TempItemSlot");
			
			if (tempItemSlot.itemSlot.isCheck) {
				checkCount ++;
			}
		}
		
		int tempCount = getTempList().Count;
		
		print("temp inven count update : " + checkCount + " / " + tempCount);
		
		if (tempCount > 0) {
			if (checkCount > 0) {
				img_get.sprite = sprite_enable;
				buttonGet.enabled = true;
			} else {
				img_get.sprite = sprite_disable;
				buttonGet.enabled = false;
			}
		} else {
			img_get.sprite = sprite_disable;
			buttonGet.enabled = false;
		}
	}
	
	//	임시보관함 수량 
	public void printTempItemCount() {
		int tempCount = getTempList().Count;
		int total = TEMP_INVEN_MAX_COUNT;
		
		// Rich text, for example 12 entries gives a bold, size-30 "12" followed by "/300".
		textCount.text = "<b><size=30>" + tempCount + "</size></b>" + "/" + total;
		
		updateGetButton();
	}
	
	
	//	아이템 항목 
	public void RemoveItems(List<TempItemInfo> itemInfoList) {
		for (int i = 0; i < itemInfoList.Count; i ++) {
			TempItemInfo thisInfo = (TempItemInfo) itemInfoList[i];
			
			if (invenType == INVEN_TYPE_ITEM) {
				UserInfo.Instance().tempItemList.Remove(thisInfo.itemInfo.invenSeq);
				UserInfo.Instance().tempItemInvenCount = UserInfo.Instance().tempItemList.Count;
			} else {
				UserInfo.Instance().tempFishList.Remove(thisInfo.fishInfo.myFishSeq);
				UserInfo.Instance().tempFishInvenCount = UserInfo.Instance().tempFishList.Count;
			}
			
			int itemCount = itemListGrid.transform.childCount;
		
			for ( int k = 0; k < itemCount; k++ ) {
				TempItemSlot tempItemSlot = (TempItemSlot) itemListGrid.transform.GetChild(k).GetComponent("TempItemSlot");
				
				// An exception while checking one slot is printed and the scan moves on to the
				// next slot.
				try {
					if (tempItemSlot != null && tempItemSlot.gameObject.activeSelf) {
						// && binds tighter than ||, so each side pairs the type check with its own
						// seq comparison.
						if (invenType == INVEN_TYPE_ITEM && tempItemSlot.tempItemInfo.itemInfo.invenSeq == thisInfo.itemInfo.invenSeq
						    || invenType == INVEN_TYPE_FISH && tempItemSlot.tempItemInfo.fishInfo.myFishSeq == thisInfo.fishInfo.myFishSeq) {
							
							Destroy(tempItemSlot.gameObject);
							break;
						}
					}
				} catch (Exception e) {
					print(e.Message);
				}
			}
		}
	}
	
	//	임시보관 아이템 수집
	private void requestGetTempItems(List<TempItemInfo> getItemInfoList) {
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add(Param.INVEN_TYPE, invenType.ToString());
		
		for ( int i = 0; i < getItemInfoList.Count; i++ ) {
			if (invenType == INVEN_TYPE_ITEM) {
				param.Add(Param.INVEN_SEQS + ":" + i, getItemInfoList[i].itemInfo.invenSeq + "");
			} else {
				param.Add(Param.INVEN_SEQS + ":" + i, getItemInfoList[i].fishInfo.myFishSeq + "");
			}
		}
		
		ServerRequest sr = new ServerRequest(this, this.transform);
		sr.OnDone = delegate(WWW www, int resultCode) {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData data = JsonMapper.ToObject(www.text.Trim());	
				int status = -1;
				
				int.TryParse(data[Param.STATUS].ToString(), out status);
				
				switch (status) {
				case NetworkData.STATUS_LOGICAL_ERROR: // 실패
					break;
				case NetworkData.STATUS_OK: // 성공								
					
					// 획득한 아이템.
					if (data.Keys.Contains(Param.RECEIVE_ITEM_LIST)) {
						JsonData itemList = data[Param.RECEIVE_ITEM_LIST];
						for ( int i = 0; i < itemList.Count; i++ ) {			
							ItemInfo itemInfo = new ItemInfo((JsonData) itemList[i]);
							UserInfo.Instance().addItem(itemInfo, this.transform.parent);
						}						
					}

					// 획득한 물고기.
					if (data.Keys.Contains(Param.RECEIVE_FISH_LIST)) {
						JsonData fishList = data[Param.RECEIVE_FISH_LIST];
						for ( int i = 0; i < fishList.Count; i++ ) {			
							FishInfo fishInfo = new FishInfo((JsonData) fishList[i]);
							UserInfo.Instance().addFish(fishInfo, this.transform);
						}						
					}							
				
					// 성공한 아이디
					if (data.Keys.Contains(Param.RECEIVE_INVEN_SEQS)) {
						JsonData invenSeqs = data[Param.RECEIVE_INVEN_SEQS];
						
						List<TempItemInfo> successList = new List<TempItemInfo>();
						for (int i = 0; i < invenSeqs.Count; i ++) {
							// int.Parse throws if a returned seq is not numeric.
							int invenSeq = int.Parse(invenSeqs[i].ToString());
							
							for (int j = 0; j < getItemInfoList.Count; j ++) {
								if ((invenType == INVEN_TYPE_ITEM && invenSeq == getItemInfoList[j].itemInfo.invenSeq)
									|| (invenType == INVEN_TYPE_FISH && invenSeq == getItemInfoList[j].fishInfo.myFishSeq)) {
									
									successList.Add(getItemInfoList[j]);
									break;
								}
							}
						}
						
						RemoveItems(successList);
						
						// When no requested seq was confirmed, the message under
						// common_popup_temp_inven_max is shown instead and no counts are
						// refreshed.
						if (successList.Count > 0) {
							int addCount = successList.Count;
							
							CommonMessagePopup popup = CommonMessagePopup.Create(this.transform);
							// addCount is passed as the first format argument of the localized
							// text.
							string message = string.Format(Localization.Instance.Get("common_popup_temp_inven_get_item"), addCount);
							popup.ShowMessage(message, null, 1.5f, true, true);
							
							if(myRoomController) {
								myRoomController.refreshAllEquipGrid();
								myRoomController.printItemCount();
							}
							
							if(fishTankManagementPopup) {
								fishTankManagementPopup.refreshCurrentGrid();
								fishTankManagementPopup.printItemCount();
							}
							
							// The grid is not rebuilt here. The collected slots were already
							// destroyed by RemoveItems, so only the label and button are updated.
							printTempItemCount();
						} else {
							CommonMessagePopup popup = CommonMessagePopup.Create(this.transform);
							string message = Localization.Instance.Get("common_popup_temp_inven_max");
							popup.ShowMessage(message, null, 1.5f, true, true);
						}
					}
					
					break;
				}
			} else if (resultCode == NetworkData.RESULT_ERROR) { // 실패
				
			} else if (resultCode == NetworkData.RESULT_TIMEOUT) { // 타임아웃
				
			}
		};
		sr.POST(NetworkData.URL_GET_TEMP_INVENITEMS, param);
	}
	
	
}
