/*
 * Runs the my-room sell and decomposition flow. ShowSellListPopup puts the room controller into
 * item-select mode and hides slots that cannot be sold or decomposed. AddCheckItemSlot and
 * RemoveCheckItemSlot mirror the player's picks into selectItemList, keyed by invenSeq, and into a
 * preview grid. OnClickBtn asks for confirmation and then posts the selection. A sale updates
 * coins and shows result rows at once, while a decomposition stores the response in data until
 * itemActionProgress calls OnEndDecomposition. Close restores the controller's normal menus and
 * rebuilds the inventory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

public class SellDecompositionListPopup : MonoBehaviour
{
	public enum POPUP_TYPE
	{
		SELL,
		DECOMPOSITION
	}

	/// <summary>
	/// Within this class the value only feeds the "n/12" label and the tip in CheckTips, which
	/// appears when the selection count equals it exactly.
	/// </summary>
	public static readonly int MAX_ITEM_COUNT = 12;//한번에 판매, 분해할 수 있는 아이템 갯수 제한

	public Text textTitle;
	public Text textDescription;
	public Text textResultDescription;
	public Text textBtn;
	public Text textSelectCount;
	public GameObject selectItemGrid;
	public GameObject resultPopup;
	public GameObject resultItemGrid;
	public GameObject resultInfoSlotPrefab;
	public Animator animatorEffect;

	/// <summary>
	/// Set by ShowSellListPopup; Close, CancelSelectMode and CancelAllCheck check it for null so
	/// they can run before the popup was ever shown.
	/// </summary>
	MyRoomController myRoomController;
	List<ItemSlot> itemList;
	POPUP_TYPE popupType;
	/// <summary>
	/// Inventory tab index copied from inventoryType, compared in HideItemSlot against the ETC tab.
	/// </summary>
	int gridIndex;
	/// <summary>
	/// RGB 255, 209, 33 expressed as 0–1 floats, used to colour the coin total in the sale result
	/// text.
	/// </summary>
	readonly Color coinColor = new Color (255.0f / 255.0f, 209.0f / 255.0f, 33.0f / 255.0f, 255.0f / 255.0f);

	Dictionary<int, ItemInfo> selectItemList = new Dictionary<int, ItemInfo> ();//선택된 아이템 리스트


	public ItemActionProgress itemActionProgress;
	/// <summary>
	/// Decomposition response kept between the server reply and OnEndDecomposition.
	/// </summary>
	JsonData data;


	public void ShowSellListPopup (MyRoomController myRoomController, POPUP_TYPE popupType)
	{
		this.myRoomController = myRoomController;
		this.popupType = popupType;

		//popup type에 따른 text 설정
		if (popupType == POPUP_TYPE.SELL) {
			textTitle.text = CommonLocalizationText.Instance.GetTextFromId ("common_item_sell");
			textDescription.text = Localization.Instance.Get ("fishtank_cell_description");
			textBtn.text = Localization.Instance.Get ("myroom_sell_btn");
		} else {
			textTitle.text = CommonLocalizationText.Instance.GetTextFromId ("common_item_decomposition");
			textDescription.text = Localization.Instance.Get ("fishtank_decompose_description");
			textBtn.text = Localization.Instance.Get ("myroom_decomposition_btn");
		}

		// HideItemSlot reads itemList, popupType and gridIndex, so all three must be assigned
		// before it runs.
		gridIndex = myRoomController.inventoryType;
		itemList = myRoomController.GetItemSlots (myRoomController.inventoryType);
		HideItemSlot ();

		myRoomController.removeOtherBottomPopup ();//먼저열린팝업닫기

		myRoomController.SetItemSelectMode (true);
		myRoomController.bottomItemMenu.SetActive (false);
		myRoomController.bottomCharacterMenu.SetActive (false);
		myRoomController.bottomSideMenu.SetActive (false);
		myRoomController.SetOnInventoryButtons (false, false, false);//능력치부여 하단버튼avtive(숨김)

		myRoomController.SetEnableEquipSubButton (false, false, false);//filterButton비활성화
		myRoomController.selectItemDetailPopup.VisibleAllBottomButton (false);//하단버튼 숨김

		//초기화
		RemoveAllItemSlot ();
		RemoveAllResultSlot ();

		textSelectCount.gameObject.SetActive (true);
		textDescription.gameObject.SetActive (true);
		selectItemGrid.transform.parent.gameObject.SetActive (true);
		textBtn.transform.parent.gameObject.SetActive (true);
		resultPopup.SetActive (false);
		gameObject.SetActive (true);
		// The parent is activated too, because a child stays hidden in the hierarchy while its
		// parent is inactive.
		gameObject.transform.parent.gameObject.SetActive (true);

		myRoomController.go_sellDecompositionResultDimmed.SetActive (false); //팝업 결과 배경 딤드 처리 위해
	}

	public void OnClickClose ()
	{
		Close ();
	}

	public void Close ()
	{
		// CancelSelectMode clears the checks and rebuilds the inventory from UserInfo's items
		// before the menus are restored.
		CancelSelectMode ();
		gameObject.SetActive (false);
		if (myRoomController != null) {
			myRoomController.SetOnDefaultInventoryButtons ();
			myRoomController.selectItemDetailPopup.VisibleAllBottomButton (true);
			myRoomController.bottomItemMenu.SetActive (false);
			myRoomController.bottomCharacterMenu.SetActive (true);
			myRoomController.bottomSideMenu.SetActive (true);

			myRoomController.textTip.transform.parent.gameObject.SetActive (false);
			myRoomController.SetEnableEquipSubButton (true, true, true);

			myRoomController.OnSelectBottomPopup ();

			myRoomController.go_sellDecompositionResultDimmed.SetActive (false); //팝업 결과 배경 딤드 처리 위해
		}
	}

	public void OnClickBtn ()
	{
		string str = string.Empty;
		if (popupType == POPUP_TYPE.SELL) {
			str = CommonLocalizationText.Instance.GetTextFromId ("myroom_sell_confirm");
		} else {
			str = CommonLocalizationText.Instance.GetTextFromId ("myroom_decomposition_confirm");
		}
		PopupTypeC popupC = PopupTypeC.Create (transform.parent);
		// The lambda captures popupC so it can close the dialog on either button; a request is
		// sent only on OK, and popupType is read at click time.
		PopupTypeC.OnDialogSelect selectC = (PopupTypeC.RESULT_TYPE resultType) => {
			if (resultType == PopupTypeC.RESULT_TYPE.OK) {//확인
				if (popupType == POPUP_TYPE.SELL) {
					RequestSellItems ();
				} else {
					RequestDecompositionItems ();
				}
				popupC.close ();
			} else {
				popupC.close ();
			}
		};
		popupC.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, str, selectC, string.Empty, false, string.Empty);
	}

	public POPUP_TYPE getPopupType ()
	{
		return popupType;
	}

	#region Confirm 처리

	public void OnClickConfirm ()
	{
		// Result rows are destroyed before Close, so the result grid is empty on the next show.
		RemoveAllResultSlot ();
		Close ();
	}

	#endregion

	#region About Selected ItemInfo

	//선택된 아이템 슬롯을 추가한다.
	public void AddCheckItemSlot (ItemInfo itemInfo)
	{
		//최초 한번만 처리
		if (selectItemList.Count == 0) {
			// On the first pick the grid is cleared of leftover preview slots; selectItemList is
			// already empty, so the Clear inside RemoveAllItemSlot drops nothing.
			RemoveAllItemSlot ();
		}

		//item을 생성한다.
		GameObject newGo = Instantiate (myRoomController.itemPrefab) as GameObject;
		newGo.transform.parent = selectItemGrid.transform;
		newGo.transform.localScale = new Vector3 (0.95f, 0.95f, 1.0f);
		//출력
		ItemSlot itemSlot = newGo.GetComponent ("ItemSlot") as ItemSlot;
		itemSlot.setItemInfo (itemInfo, myRoomController);
		itemSlot.gameObject.SetActive (true);
		// Add throws ArgumentException if this invenSeq is already selected, so an item must be
		// removed before it can be added again.
		selectItemList.Add (itemSlot.itemInfo.invenSeq, itemSlot.itemInfo);
		textSelectCount.text = selectItemList.Count + "/" + MAX_ITEM_COUNT;
		CheckTips ();
	}

	//선택된 아이템 슬롯을 제거한다.
	public void RemoveCheckItemSlot (ItemInfo removeItemInfo)
	{
		// Destroy is deferred to the end of the frame, so the children do not shift during the
		// loop and the cached childCount stays valid.
		int count = selectItemGrid.transform.childCount;
		for (int i = 0; i < count; i++) {
			GameObject go = selectItemGrid.transform.GetChild (i).gameObject;
			ItemSlot itemSlot = go.GetComponent ("ItemSlot") as ItemSlot;
			if (itemSlot != null && itemSlot.gameObject.activeSelf) {
				if (itemSlot.itemInfo.invenSeq == removeItemInfo.invenSeq) {
					selectItemList.Remove (itemSlot.itemInfo.invenSeq);
					Destroy (go);
				}
			}
		}
		textSelectCount.text = selectItemList.Count + "/" + SellDecompositionListPopup.MAX_ITEM_COUNT;
		CheckTips ();
	}

	#endregion

	//판매, 분해 모드 취소
	public void CancelSelectMode ()
	{
		CancelAllCheck ();
		if (myRoomController != null) { 
			myRoomController.SetItemSelectMode (false);
			myRoomController.SetInventory (UserInfo.Instance ().getItems (), myRoomController.inventoryType);
		}
	}

	//체크표시 초기화
	public void CancelAllCheck ()
	{
		if (myRoomController != null) {
			// Slots are fetched fresh rather than through the field, so the tab that is current at
			// cancel time is covered.
			List<ItemSlot> itemList = myRoomController.GetItemSlots (myRoomController.inventoryType);
			for (int i = 0; i < itemList.Count; i++) {
				itemList [i].SetCheck (false);
			}
		}
	}

	//판매 슬롯 초기화
	public void RemoveAllItemSlot ()
	{
		// Only active ItemSlot children are destroyed; any other child of the grid is left in
		// place.
		int count = selectItemGrid.transform.childCount;
		for (int i = 0; i < count; i++) {
			GameObject go = selectItemGrid.transform.GetChild (i).gameObject;
			ItemSlot itemSlot = go.GetComponent ("ItemSlot") as ItemSlot;
			if (itemSlot != null && itemSlot.gameObject.activeSelf) {
				Destroy (go);
			}
		}
		selectItemList.Clear ();
	}

	//결과 슬롯 초기화
	public void RemoveAllResultSlot ()
	{
		// Same deferred-destroy pattern as RemoveAllItemSlot, limited to active ResultInfoSlot
		// children.
		int count = resultItemGrid.transform.childCount;
		for (int i = 0; i < count; i++) {
			GameObject go = resultItemGrid.transform.GetChild (i).gameObject;
			ResultInfoSlot sellSlot = go.GetComponent ("ResultInfoSlot") as ResultInfoSlot;
			if (sellSlot != null && sellSlot.gameObject.activeSelf) {
				Destroy (go);
			}
		}
	}

	//선택한 아이템 갯수를 반환한다.
	public int GetCheckItemCount ()
	{
		// Counts live preview slots instead of reading selectItemList; a slot passed to Destroy
		// earlier in the same frame is still a child and is still counted.
		int count = 0;
		int childCount = selectItemGrid.transform.childCount;
		for (int i = 0; i < childCount; i++) {
			GameObject go = selectItemGrid.transform.GetChild (i).gameObject;
			ItemSlot itemSlot = go.GetComponent ("ItemSlot") as ItemSlot;
			if (itemSlot != null && itemSlot.gameObject.activeSelf) {
				count++;
			}
		}
		return count;
	}

	//슬롯 조건에 맞지 않으면 slot visible false
	void HideItemSlot ()
	{
		for (int i = 0; i < itemList.Count; i++) {
			ItemSlot itemSlot = itemList [i];
			if (itemSlot.gameObject.activeSelf) {
				// A slot is hidden if it is locked or worn, or if a decomposition on the ETC tab
				// involves a non-MASTER type. On an int-based enum, GetHashCode returns the
				// underlying value, which is then compared with the int type field.
				if (itemSlot.itemInfo.isLock || itemSlot.itemInfo.isWear || (popupType == POPUP_TYPE.DECOMPOSITION && gridIndex == MyRoomController.EQUIP_SUB_TAB.ETC.GetHashCode () && itemSlot.itemInfo.item.type != Item.ITEM_TYPE.MASTER.GetHashCode ())) {
					itemSlot.gameObject.SetActive (false);
				} else if ((itemSlot.itemInfo.item.type == Item.ITEM_TYPE.ROD_UPGRADE_ITEM.GetHashCode () || itemSlot.itemInfo.item.type == Item.ITEM_TYPE.MASTER_UPGRADE_ITEM.GetHashCode () || itemSlot.itemInfo.item.type == Item.ITEM_TYPE.ROD_EVOLUTION_ITEM.GetHashCode () || itemSlot.itemInfo.item.type == Item.ITEM_TYPE.MASTER_EVOLUTION_ITEM.GetHashCode () || itemSlot.itemInfo.item.type == Item.ITEM_TYPE.ROD_POWERUP_ITEM.GetHashCode () || itemSlot.itemInfo.item.type == Item.ITEM_TYPE.MASTER_POWERUP_ITEM.GetHashCode ())) {
					itemSlot.gameObject.SetActive (false);
				}
			}
		}
		CheckTips ();
	}

	void CheckTips ()
	{
		// Tips in priority order: with no visible slots, the no-material tip shows; otherwise any
		// selected item at MAGIC tier or above shows the high-class warning; otherwise exactly
		// MAX_ITEM_COUNT picks shows the max tip; otherwise the tip is hidden. For example, 12
		// picks that include one MAGIC item show the high-class warning.
		if (myRoomController.GetVisibleItemSlotCount (gridIndex) > 0) {
			bool isGrade3 = false;
			List<int> keys = new List<int> (selectItemList.Keys);
			for (int i = 0; i < keys.Count; i++) {
				if (selectItemList [keys [i]].item.itemTier >= Item.ITEM_TIER.MAGIC.GetHashCode ()) {
					isGrade3 = true;
					break;
				}
			}
			if (isGrade3) {
				myRoomController.textTip.transform.parent.gameObject.SetActive (true);
				myRoomController.textTip.text = Localization.Instance.Get ("myroom_message_in_high_class_item");
			} else if (selectItemList.Count == MAX_ITEM_COUNT) {
				myRoomController.textTip.transform.parent.gameObject.SetActive (true);
				myRoomController.textTip.text = Localization.Instance.Get ("fishtank_message_select_max_12");
			} else {
				myRoomController.textTip.transform.parent.gameObject.SetActive (false);
			}
		} else {
			myRoomController.textTip.transform.parent.gameObject.SetActive (true);
			myRoomController.textTip.text = Localization.Instance.Get ("myroom_none_meterial_item");
		}
	}

	//판매성공 후 모습
	void SetSellResultData ()
	{
		// Sums sellCoinCost over the selection. For example, 500 + 1200 + 300 gives 2000, shown as
		// a coloured "2,000" in the result text.
		int totalDiamond = 0;

		List<int> keys = new List<int> (selectItemList.Keys);
		for (int i = 0; i < keys.Count; i++) {
			GameObject resultInfoSlotGo = Instantiate (resultInfoSlotPrefab) as GameObject;
			resultInfoSlotGo.transform.parent = resultItemGrid.transform;
			resultInfoSlotGo.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			ResultInfoSlot resultInfoSlot = resultInfoSlotGo.GetComponent ("ResultInfoSlot") as ResultInfoSlot;
			resultInfoSlot.SetSellItemResult (selectItemList [keys [i]]);

			totalDiamond += selectItemList [keys [i]].item.sellCoinCost;
		}
		// The result text is only filled for SELL; the panel is still switched on for either type.
		if (popupType == POPUP_TYPE.SELL) {
			textResultDescription.text = string.Format (Localization.Instance.Get ("fishtank_cell_result"), TextColorManager.Instance.MakeColorText (coinColor, totalDiamond.ToString ("N0")));
		}
		textResultDescription.gameObject.SetActive (true);
		textDescription.gameObject.SetActive (false);

		// The selection view is swapped for the result view, and the room's dimmed backdrop is
		// shown behind it.
		selectItemGrid.transform.parent.gameObject.SetActive (false);
		textBtn.transform.parent.gameObject.SetActive (false);
		textSelectCount.gameObject.SetActive (false);
		resultPopup.SetActive (true);

		myRoomController.go_sellDecompositionResultDimmed.SetActive (true); //팝업 결과 배경 딤드 처리 위해
	}

	void SetDecompositionResultData (JsonData data)
	{
		// COIN and EMERALD are absolute totals written straight into UserInfo, while ADD_COIN and
		// ADD_EMERALD only produce result rows; any of the four sets coinChanged so the top bar is
		// refreshed once.
		bool coinChanged = false;

		//Add diamond or coin 분해로 로얄 코인 또는 다이아 받았을 시
		if (data.Keys.Contains (Param.COIN)) {
			int coin = int.Parse (data [Param.COIN].ToString ());
			UserInfo.Instance ().coin = coin;
			coinChanged = true;
		}

		if (data.Keys.Contains (Param.ADD_COIN)) {
			int addCoin = int.Parse (data [Param.ADD_COIN].ToString ());
			coinChanged = true;

			ResultInfoSlot resultInfoSlot = MakeResultInfoSlot ();
			// The currency rows take their icon and name from fixed item sequences in
			// ItemDatabase.
			resultInfoSlot.SetDecompositionItemResult (1001, addCoin);
		}

		if (data.Keys.Contains (Param.EMERALD)) {
			int emerald = int.Parse (data [Param.EMERALD].ToString ());

			UserInfo.Instance ().emerald = emerald;
			coinChanged = true;

		}

		if (data.Keys.Contains (Param.ADD_EMERALD)) {
			int addEmerald = int.Parse (data [Param.ADD_EMERALD].ToString ());
			coinChanged = true;
			ResultInfoSlot resultInfoSlot = MakeResultInfoSlot ();
			resultInfoSlot.SetDecompositionItemResult (1002, addEmerald);
		}

		if (coinChanged) {
			TopHUDController.Instance.UpdateTopbarInfo ();
		}

		JsonData itemList = data [Param.ITEM_LIST];
		Dictionary<int, int> addedItemList = new Dictionary<int, int> ();

		// An entry with ADD_AMOUNT is a piece grant; any other entry is a whole item.
		for (int i = 0; i < itemList.Count; i++) {
			JsonData item = itemList [i];
			if (item.Keys.Contains (Param.ADD_AMOUNT)) {
				ItemPieceInfo newItemPiece = new ItemPieceInfo (item);
				newItemPiece.amount = int.Parse (item [Param.ADD_AMOUNT].ToString ());
				// An unseen piece is inserted, with an icon if the database knows its itemSeq; a
				// known piece has its amount increased. For example, holding 5 with ADD_AMOUNT 3
				// leaves 8, and the row shows 3.
				if (!UserInfo.Instance ().GetItemPiece ().ContainsKey (newItemPiece.itemSeq)) {
					if (ItemDatabase.Instance.GetAllItemDictionary ().ContainsKey (newItemPiece.itemSeq)) {
						newItemPiece.icon = ItemDatabase.Instance.GetAllItemDictionary () [newItemPiece.itemSeq].getIconSprite (1);
					} 
					UserInfo.Instance ().GetItemPiece ().Add (newItemPiece.itemSeq, newItemPiece);
				} else {
					UserInfo.Instance ().GetItemPiece () [newItemPiece.itemSeq].amount += newItemPiece.amount;
				}
				ResultInfoSlot resultInfoSlot = MakeResultInfoSlot ();
				resultInfoSlot.SetDecompositionItemResult (newItemPiece.itemSeq, newItemPiece.amount);
			} else {
				ItemInfo itemInfo = new ItemInfo (item);	
				// The parsed item is replaced with the database entry for its itemSeq; the indexer
				// throws if that entry is missing.
				itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary () [itemInfo.item.itemSeq];
				UserInfo.Instance ().addItem (itemInfo, transform.parent);
				// Whole items are counted per itemSeq, so two of the same item produce one row
				// with count 2.
				if (addedItemList.ContainsKey (itemInfo.item.itemSeq)) {
					addedItemList [itemInfo.item.itemSeq] = addedItemList [itemInfo.item.itemSeq] + 1;
				} else {
					addedItemList.Add (itemInfo.item.itemSeq, 1);
				}
			}

		}

		// Rows for whole items are added after the currency and piece rows.
		List<int> keys = new List<int> (addedItemList.Keys);
		for (int i = 0; i < keys.Count; i++) {
			ResultInfoSlot resultInfoSlot = MakeResultInfoSlot ();
			resultInfoSlot.SetDecompositionItemResult (keys [i], addedItemList [keys [i]]);
		}

		textResultDescription.text = Localization.Instance.Get ("myroom_item_decompose_result");
		textResultDescription.gameObject.SetActive (true);
		textDescription.gameObject.SetActive (false);

		selectItemGrid.transform.parent.gameObject.SetActive (false);
		textBtn.transform.parent.gameObject.SetActive (false);
		textSelectCount.gameObject.SetActive (false);
		resultPopup.SetActive (true);

		myRoomController.go_sellDecompositionResultDimmed.SetActive (true); //팝업 결과 배경 딤드 처리 위해
	}

	ResultInfoSlot MakeResultInfoSlot ()
	{
		GameObject resultInfoSlotGo = Instantiate (resultInfoSlotPrefab) as GameObject;
		resultInfoSlotGo.transform.parent = resultItemGrid.transform;
		resultInfoSlotGo.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		ResultInfoSlot resultInfoSlot = resultInfoSlotGo.GetComponent ("ResultInfoSlot") as ResultInfoSlot;
		return resultInfoSlot;
	}

	/// <summary>
	/// Sends a decomposition for one item. Any earlier selection is dropped so only this item is sent.
	/// </summary>
	public void RequestDecompositionSingleItem (ItemInfo itemInfo)
	{
		// Skips the OnClickBtn confirmation dialog.
		selectItemList.Clear ();
		selectItemList.Add (itemInfo.invenSeq, itemInfo);
        RequestDecompositionItems();
	}

	//판매 요청 (cellItem)
	void RequestSellItems ()
	{
		// The progress indicator is stopped in OnDone whatever the result code.
		Statics.ShowProgress (transform.parent);

		Dictionary<string, string> form = new Dictionary<string, string> ();
		form.Add (Param.ACCESS_TOKEN, UserInfo.Instance ().accessToken);

		List<int> keys = new List<int> (selectItemList.Keys);
		for (int i = 0; i < keys.Count; i++) {
		    // Form keys are indexed by position in the key list, e.g. Param.INVEN_SEQS + ":0",
		    // then ":1", each carrying one invenSeq.
		    form.Add(Param.INVEN_SEQS + ":" + i, selectItemList[keys[i]].invenSeq + "");
		}

		ServerRequest request = new ServerRequest (this, transform.parent);
		request.OnDone = (WWW www, int resultCode) => {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject (www.text.Trim ());
				int status = -1;
				int.TryParse (jsonData [Param.STATUS].ToString (), out status);
		
				// Only status 0 changes anything; -1 and any other value leave the popup as it is.
				switch (status) {
					case -1:
						break;
					case 0:
						int coin = int.Parse (jsonData [Param.COIN].ToString ());
						UserInfo.Instance ().coin = coin;
						TopHUDController.Instance.UpdateTopbarInfo ();
						// SetSellResultData reads selectItemList, so it runs before the sold items
						// are removed from UserInfo and the controller.
						SetSellResultData ();
						List<ItemInfo> sellItems = new List<ItemInfo> ();
						List<int> sellKeys = new List<int> (selectItemList.Keys);
						for (int i = 0; i < sellKeys.Count; i++) {
                            UserInfo.Instance().getItems().Remove(selectItemList[sellKeys[i]].invenSeq);
							sellItems.Add (selectItemList [sellKeys[i]]);
						}
						myRoomController.RemoveItems (sellItems);
						myRoomController.refreshCurrentGrid ();
						break;
				}
			}
			Statics.StopProgress ();
		};
		request.POST (NetworkData.URL_CELL_ITEM, form);
	}

	//분해 요청 (brokenItem)
	void RequestDecompositionItems ()
	{
		Dictionary<string, string> form = new Dictionary<string, string> ();
		form.Add (Param.ACCESS_TOKEN, UserInfo.Instance ().accessToken);

		List<int> keys = new List<int> (selectItemList.Keys);
		for (int i = 0; i < keys.Count; i++) {
		    form.Add(Param.INVEN_SEQS + ":" + i, selectItemList[keys[i]].invenSeq + "");
		}

		ServerRequest request = new ServerRequest (this, transform.parent);
		request.OnDone = (WWW www, int resultCode) => {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject (www.text.Trim ());
				int status = -1;
				int.TryParse (jsonData [Param.STATUS].ToString (), out status);
		
				switch (status) {
					case -1:
						break;
					case 0:
						// The result UI is not built here; OnEndDecomposition builds it from data
						// once the progress animation ends.
						if (itemActionProgress != null) {
							itemActionProgress.SetOnEndDecomposition (OnEndDecomposition);
							itemActionProgress.StartActionProgress (0);
						}
						data = jsonData;
						break;
				}
			}
		};
		request.POST (NetworkData.URL_BROKEN_ITEM, form);
	}

	public void playEffectAnimation ()
	{
		// The object is activated first, because an Animator on an inactive object does not play.
		animatorEffect.gameObject.SetActive (true);
		animatorEffect.Play ("Item_Dismantle_popup");
	}

	public void OnEndDecomposition ()
	{
        //sound 추가
        if (SoundManager.ins != null)
            SoundManager.ins.PlaySound("FX_UI_Dismantle");

        // Result rows are built from the stored response before the consumed items are removed
        // from UserInfo's items and from the controller's grid.
        SetDecompositionResultData (data);
		List<ItemInfo> decompositionItems = new List<ItemInfo> ();
		List<int> keys = new List<int> (selectItemList.Keys);
		for (int i = 0; i < keys.Count; i++) {
            UserInfo.Instance().getItems().Remove(selectItemList[keys[i]].invenSeq);
			decompositionItems.Add (selectItemList [keys [i]]);
		}
		myRoomController.RemoveItems (decompositionItems);
		myRoomController.refreshCurrentGrid ();
	}
}
