/*
 * Runs the item-crafting screen. ShowMakeItemPopup turns the panel on and builds or reuses piece
 * slots for a fixed range of item keys. Once per opening cycle it also creates one MakeSlot for
 * each entry of the user's make list, under the rod grid or the master grid. The receive flow
 * works on the shared selectMakeSlot: it checks inventory space, POSTs to the server and caches
 * the JSON in data, which OnEndMake or OnEndMakeSlot read when the progress animation ends.
 * ScreenBack destroys the make slots, clears isDataSet so the next opening rebuilds them, and
 * gives the top HUD back to the screen that opened this one.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ItemMakeController : MonoBehaviour {

	public MakeItemPopup itemMakePopup;

	public GameObject itemPiecePrefab;
	public GameObject itemMakePrefab;
	public ItemActionProgress itemActionProgress;
	public GameObject go_rodNew;
	public GameObject go_masterNew;

	[HideInInspector] public MakeItemResultPopup makeItemResultPopup;
	[HideInInspector] public LobbyController 	lobbyController;
	[HideInInspector]public MyRoomController 	myRoomController;

	/// <summary>
	/// Screen that opened this one. ScreenBack compares it with SCREEN_MY_ROOM to decide where
	/// control returns.
	/// </summary>
	string			beforeScreenName;
	/// <summary>
	/// True while make slots exist in the grids. It stops ShowMakeItemPopup from creating a second
	/// set when the screen reopens, and ScreenBack resets it after destroying them.
	/// </summary>
	bool 			isDataSet = false;
	/// <summary>
	/// Last successful receive response. RequestReceiveItemMake's callback writes it, and OnEndMake
	/// and OnEndMakeSlot read it, so it must be set before either runs.
	/// </summary>
	JsonData		data;


	/// <summary>
	/// Slot that the receive flow acts on. isInventoryMax, RequestReceiveItemMake and both end
	/// handlers dereference it, so it must be assigned before any of them is called.
	/// </summary>
	[HideInInspector] public MakeSlot 			selectMakeSlot;
	/// <summary>
	/// Piece slot objects keyed by itemSeq. They survive OnClickClose, which only hides them, so a
	/// later opening reactivates them instead of creating new ones.
	/// </summary>
	private Dictionary<int, GameObject> itemPieceDic = new Dictionary<int, GameObject>();

	int tabType = -1;
	/// <summary>
	/// Last sorting tab applied. The value -1 matches no tab, so the next OnClickSortingTab call
	/// always applies.
	/// </summary>
	int sortingType = -1;

	/// <summary>
	/// Underlying values 0, 1 and 2 serve as indices into tabOnList and as the int cases in
	/// SetSortingTabInfo and OnClickSortingTab.
	/// </summary>
	private enum TAB_TYPE
	{
		ROD,MASTER,BATTLE_FISH
	}
	public GameObject[] 		tabOnList;

	public GameObject			itemPiecesGrid;
	public GameObject 			itemMakeRodGrid;
	public GameObject 			itemMakeMasterGrid;
	public GameObject 			tabInfo;
	public GameObject			itemMakeListInfo;
	public GameObject 			makeInfo;
	public GameObject			piecesInfo;

	public void ShowMakeItemPopup(string beforeScreenName){


		itemMakeListInfo.gameObject.SetActive(true);
		tabInfo.gameObject.SetActive(true);

		this.gameObject.SetActive(true);

		// Resetting to -1 makes the sorting call at the end of this method run even if the same
		// tab was used last time.
		tabType = -1;
		sortingType = -1;


		for(int i = 0 ; i < tabOnList.Length; i++){
			tabOnList[i].SetActive(false);
		}

		// GetHashCode on an enum returns its underlying value, so this selects tab 0. OnClickTab
		// also clears any selected make slot.
		OnClickTab(TAB_TYPE.ROD.GetHashCode());

		List<int> 	key 					= new List<int>();
		List<Item> 	tempList 				= new List<Item>();
		
		// The upper bound is exclusive, so this adds five keys, 634 through 638.
		for(int i = 634 ; i < 639; i++){
			key.Add(i);
		}
		
		for(int i = 0; i < key.Count; i++){
			tempList.Add(ItemDatabase.Instance.GetAllItemDictionary()[key[i]]);
		}

		for(int i = 0 ; i < tempList.Count ; i++){
			Item item = tempList[i];

			ItemPieceInfo itemPieceInfo = new ItemPieceInfo(item);

			// A piece the user does not own still gets a slot, shown with amount 0.
			if(UserInfo.Instance().GetItemPiece().ContainsKey(tempList[i].itemSeq)){
				ItemPieceInfo info = UserInfo.Instance().GetItemPiece()[tempList[i].itemSeq];
				itemPieceInfo.amount = info.amount;
			}else{
				itemPieceInfo.amount = 0;
			}

			GameObject go;

			// A slot from an earlier opening is reused and reactivated, because OnClickClose only
			// deactivates it.
			if(itemPieceDic.ContainsKey(itemPieceInfo.itemSeq)){
				go = itemPieceDic[itemPieceInfo.itemSeq];
				go.SetActive(true);
			}else{
				go = Instantiate(itemPiecePrefab) as GameObject;
				go.transform.parent = itemPiecesGrid.transform;
				// Reparenting keeps the world transform, which can change the local scale.
				// Resetting localScale to 1 makes the grid's own scale apply.
				go.transform.localScale = new Vector3(1,1,1);

				itemPieceDic.Add(itemPieceInfo.itemSeq,go);
			}
			
			ItemPieceSlot itemPiece = go.GetComponent("ItemPieceSlot") as ItemPieceSlot;

			itemPiece.SetItemPieceInfo(itemPieceInfo);
		}

		// Make slots are built only once per opening cycle. ScreenBack clears the flag, so the
		// cycle starts again.
		if(isDataSet == false){
			isDataSet = true;

			for(int i = 0 ; i < UserInfo.Instance().itemMakeList.Count; i++){
				ItemMakeInfo itemMakeInfo = UserInfo.Instance().itemMakeList[i];

				GameObject go = Instantiate(itemMakePrefab) as GameObject;
				if(itemMakeInfo.itemType == ItemMakeInfo.MAKE_ITEM_TYPE.ROD.GetHashCode()){
					go.transform.parent = itemMakeRodGrid.transform;
					
				}else if(itemMakeInfo.itemType == ItemMakeInfo.MAKE_ITEM_TYPE.MASTER.GetHashCode()){
					go.transform.parent = itemMakeMasterGrid.transform;

				}

				go.transform.localScale = new Vector3(1,1,1);

				// The slot receives this controller along with its make info.
				MakeSlot itemMake = go.GetComponent("MakeSlot") as MakeSlot;

				itemMake.SetMakeSlot(itemMakeInfo,this);
			}
		}


		// Passing true includes inactive children, so slots in the hidden grid are refreshed too.
		MakeSlot[] makeSlots = itemMakeRodGrid.GetComponentsInChildren<MakeSlot>(true);	
		for( int i = 0 ; i < makeSlots.Length ; ++i ) {
			makeSlots[i].RefreshPiece();
		}


		MakeSlot[] makeSlotsMaster = itemMakeMasterGrid.GetComponentsInChildren<MakeSlot>(true);	
		for( int i = 0 ; i < makeSlotsMaster.Length ; ++i ) {
			makeSlotsMaster[i].RefreshPiece();
		}

		// Runs after both grids are filled and refreshed. With sortingType at -1 the comparison
		// passes, so SetSortingTabInfo runs for this value.
		OnClickSortingTab(ItemMakeInfo.MAKE_ITEM_TYPE.ROD.GetHashCode());

		this.beforeScreenName = beforeScreenName;
		
		// Points the top HUD buttons at OnClickTopButtonDelegate for the make screen.
		// ShopBackDelegate registers it again after the shop or post screen closes.
		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MAKE, true);

		// Badges are computed last, so they see the refreshed slot states.
		CheckNeMark();

	}


	#region LobbyMenu

	/// <summary>
	/// FISHHOOK, COIN, CASH and EMERALD all open the same shop, and MAIL opens the post screen.
	/// Each returns through ShopBackDelegate, while OPTION does nothing.
	/// </summary>
	public void OnClickTopButtonDelegate(int type)	{
		switch ((TOP_MENU_TYPE)type) {
		case TOP_MENU_TYPE.FISHHOOK:
			lobbyController.shopController.ShowShop(ShopBackDelegate);
			break;
		case TOP_MENU_TYPE.COIN:
			lobbyController.shopController.ShowShop(ShopBackDelegate);
			break;
		case TOP_MENU_TYPE.CASH:
			lobbyController.shopController.ShowShop(ShopBackDelegate);
			break;
		case TOP_MENU_TYPE.EMERALD:
			lobbyController.shopController.ShowShop(ShopBackDelegate);
			break;
		case TOP_MENU_TYPE.OPTION:
			break;
		case TOP_MENU_TYPE.BACK:
			ScreenBack();
			break;
		case TOP_MENU_TYPE.MAIL:
			lobbyController.postController.ShowPost (ShopBackDelegate);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Turns the lobby UI objects back on and takes the top HUD buttons back for this screen.
	/// </summary>
	public void ShopBackDelegate(){
		lobbyController.lobbyUI.ugui.SetActive(true);
		lobbyController.lobbyUI.user.SetActive(true);
		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MAKE, true);
	}
	
	public void ScreenBack(){
		if(isDataSet == true){
			isDataSet = false;

			// Unity's Destroy takes effect at the end of the frame, so childCount does not shrink
			// inside the loop and every child is visited.
			for( int i = 0 ; i < itemMakeRodGrid.transform.childCount ; ++i ) {
				Destroy(itemMakeRodGrid.transform.GetChild(i).gameObject);
			}	

			for( int i = 0 ; i < itemMakeMasterGrid.transform.childCount ; ++i ) {
				Destroy(itemMakeMasterGrid.transform.GetChild(i).gameObject);
			}


		}

		CloseAllPopup();


		// Returning to my room only points the HUD back at myRoomController. Any other origin goes
		// through lobbyController.BackDelegate.
		if( beforeScreenName == SeceneInfo.SCREEN_MY_ROOM ){
			TopHUDController.Instance.SetButtonDelegate(myRoomController.OnClickTopButtonDelegate, SeceneInfo.SCREEN_MY_ROOM, true);
		}else{
			lobbyController.BackDelegate();
		}
		this.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Closes the info popup and switches from the material view back to the list view.
	/// </summary>
	public void CloseAllPopup() {
		itemMakePopup.Close();
		OnClickCloseMaterial();

	}

	public void SetLobbyController(LobbyController lobbyController){
		this.lobbyController = lobbyController;
	}
	public void SetMyRoomController(MyRoomController myRoomController){
		this.myRoomController = myRoomController;
	}

	#endregion
	void SetTabInfo(int type){

		print ("what?"+type);

	}
	/// <summary>
	/// Shows the parent of one grid and hides the other. BATTLE_FISH changes nothing, so the
	/// previous visibility stays.
	/// </summary>
	private void SetSortingTabInfo(int type){
		switch(type){
			
		case (int)TAB_TYPE.ROD:
			itemMakeRodGrid.transform.parent.gameObject.SetActive(true);
			itemMakeMasterGrid.transform.parent.gameObject.SetActive(false);
			
			break;
		case (int)TAB_TYPE.MASTER:
			itemMakeRodGrid.transform.parent.gameObject.SetActive(false);
			itemMakeMasterGrid.transform.parent.gameObject.SetActive(true);
			break;
		case (int)TAB_TYPE.BATTLE_FISH:
			break;
		}
	}
	
	
	/// <summary>
	/// Refreshes the piece slots whose itemSeq appears in the recipe's piece list, then every make
	/// slot in both grids. Because the loops are nested, a seq listed twice is refreshed twice.
	/// Finally it maps the made item's type to an inventory type for OpenDialogMakeItem.
	/// </summary>
	public void MakeItemResult(ItemMakeInfo itemMakeInfo, ItemInfo itemInfoMake){

		List<int> tempEquipSeq = new List<int>();
		for(int i = 0 ; i < itemMakeInfo.itemPieceList.Count; i++){
			int itemSeq = itemMakeInfo.itemPieceList[i].itemSeq;
			tempEquipSeq.Add(itemSeq);
			
		}
		ItemPieceSlot[] itemPiece = itemPiecesGrid.GetComponentsInChildren<ItemPieceSlot>(true);
		
		for( int j = 0 ; j < itemPiece.Length ; ++j ) {
			for(int i = 0 ; i < tempEquipSeq.Count; i++){
				if(itemPiece[j].itemPieceInfo.itemSeq == tempEquipSeq[i]){
					itemPiece[j].RefreshPiece();
				}
			}
		}

		MakeSlot[] makeItem = itemMakeRodGrid.GetComponentsInChildren<MakeSlot>(true);
		for( int j = 0 ; j < makeItem.Length ; ++j ) {
					makeItem[j].RefreshPiece();
		}

		MakeSlot[] makeItemMaster = itemMakeMasterGrid.GetComponentsInChildren<MakeSlot>(true);
		for( int j = 0 ; j < makeItemMaster.Length ; ++j ) {
				makeItemMaster[j].RefreshPiece();
		}
	

		UserInfo.INVENTORY_TYPE invenType = UserInfo.getInvenTypeToItemType(itemMakeInfo.makeItemType);

		OpenDialogMakeItem(invenType, itemInfoMake);
	}

	/// <summary>
	/// type is used as an index into tabOnList. A value outside the array turns every tab marker
	/// off, but it is still passed to SetSortingTabInfo.
	/// </summary>
	public void OnClickTab(int type){
		CancelSelectItemMake();
		for(int i = 0 ; i < tabOnList.Length; i++){
			if(i == type){
				tabOnList[i].SetActive(true);
			}else{
				tabOnList[i].SetActive(false);
			}
		}
		
		SetSortingTabInfo(type);
	}
	public void OnClickSortingTab(int type){
		// Repeated clicks on the current sorting type are ignored. Every case makes the same call.
		if(sortingType != type){
			sortingType = type;
			
			switch(type){
				
				
			case (int)TAB_TYPE.ROD:
				SetSortingTabInfo(type);
				break;
			case (int)TAB_TYPE.MASTER:
				SetSortingTabInfo(type);
				break;
			case (int)TAB_TYPE.BATTLE_FISH:
				SetSortingTabInfo(type);
				break;
			}
		}
	}
	

	/// <summary>
	/// Hides the piece slots and this object's parent. Unlike ScreenBack, it neither destroys make
	/// slots nor resets isDataSet, so the next ShowMakeItemPopup reuses them.
	/// </summary>
	public void OnClickClose(){
		List<int> key = new List<int>(itemPieceDic.Keys);
		for(int i = 0 ; i < key.Count ; i++){
			itemPieceDic[key[i]].SetActive(false);
		}

		this.gameObject.SetActive(false);
		this.gameObject.transform.parent.gameObject.SetActive(false);
								
	}

	public void CancelSelectItemMake(){
		// When selectMakeSlot is null, the exception is caught and ignored, so calling this with
		// nothing selected has no effect.
		try{
			selectMakeSlot.setOnSelect(false);
			selectMakeSlot = null;
		}catch(System.Exception){
		}
	}

	/// <summary>
	/// Swaps the list and tab views for the pieces view. BackKeyEvent checks piecesInfo to undo
	/// this.
	/// </summary>
	public void OnClickOpenMaterial(){
		piecesInfo.SetActive(true);
		itemMakeListInfo.gameObject.SetActive(false);
		tabInfo.gameObject.SetActive(false);
	}

	public void OnClickCloseMaterial(){
		piecesInfo.SetActive(false);
		itemMakeListInfo.gameObject.SetActive(true);
		tabInfo.gameObject.SetActive(true);
	}
	
	public void OnClickItemMakeInfo(MakeSlot makeSlot){

		itemMakePopup.ShowItemMakeInfo(makeSlot, this);
	}

	/// <summary>
	/// Acts on the current selectMakeSlot. A full inventory shows the message and sends no request.
	/// Otherwise the default isMakeSlot false makes the progress end in OnEndMake.
	/// </summary>
	public void OnClickRecevieMakeItem(){
		
		if(isInventoryMax()){
			if(selectMakeSlot.itemMakeInfo.itemType == 2){
				openDialogInventoryMax(UserInfo.INVENTORY_TYPE.BATTLE_FISH);				
			}else{
				openDialogInventoryMax(UserInfo.INVENTORY_TYPE.EQUIP);
			}
		}else{
			RequestReceiveItemMake();
		}
	}

	/// <summary>
	/// Sets the selection first, because the inventory check and the request both read it. Passing
	/// true routes the end of the progress to OnEndMakeSlot, which skips the info popup updates.
	/// </summary>
	public void OnClickRecevieItem(MakeSlot slot){


		selectMakeSlot = slot;

		if(isInventoryMax()){
			if(selectMakeSlot.itemMakeInfo.itemType == 2){
				openDialogInventoryMax(UserInfo.INVENTORY_TYPE.BATTLE_FISH);				
			}else{
				openDialogInventoryMax(UserInfo.INVENTORY_TYPE.EQUIP);
			}
		}else{
			
			RequestReceiveItemMake(true);
			
		}

	}

	/// <summary>
	/// Returns true only when the screen was active and has now been closed.
	/// </summary>
	public bool checkBackKey(){
		bool b = true;
		if(this.gameObject.activeSelf){
			OnClickClose();
		}else{
			b = false;
		}
		return b;
	}

	/// <summary>
	/// itemType 2 checks the battle-fish inventory. Any other value checks the equipment inventory.
	/// Both pass 1 as the count.
	/// </summary>
	public bool isInventoryMax(){
	
		if(selectMakeSlot.itemMakeInfo.itemType == 2){
			return UserInfo.Instance().isMaxInventory(UserInfo.INVENTORY_TYPE.BATTLE_FISH, 1);
		}else{
			return UserInfo.Instance().isMaxInventory(UserInfo.INVENTORY_TYPE.EQUIP, 1);
		}
	}

	public void openDialogInventoryMax(UserInfo.INVENTORY_TYPE invenType){

		CommonMessagePopup commonMessagePopup = CommonMessagePopup.Create(transform);
		
		// The message needs no follow-up, so the OK callback is empty.
		CommonMessagePopup.OnDone OnDoneOK = () => {
		};
		
		string sendMessage = Localization.Instance.Get("post_hint_inventory_full");
		commonMessagePopup.ShowMessage(sendMessage,OnDoneOK,1.5f,true, true);
		
	}

	public void OpenDialogMakeItem(UserInfo.INVENTORY_TYPE invenType, ItemInfo itemInfoMake){

	}

	void RequestItemPiece(){
		Dictionary<string,string> 		parameters 			= new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, 					UserInfo.Instance().accessToken);

		ServerRequest	serverRequest = new ServerRequest(this, this.transform);
		
		serverRequest.OnDone = (WWW www, int resultCode) =>
		{
			if( resultCode == NetworkData.RESULT_OK){
				JsonData jsonData 			= JsonMapper.ToObject(www.text.Trim());
				int 	 status				= -1; int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				
				switch(status){
				case 0:
					
					break;
					
				case 103:
					break;
				}
			}else if (resultCode == NetworkData.RESULT_ERROR){
				
			}else if (resultCode == NetworkData.RESULT_TIMEOUT){
			}
		};
		serverRequest.POST(NetworkData.URL_VIEW_AQUARIUM, parameters);

	}


	void RequestItemMake(){
		Dictionary<string,string> 		parameters 			= new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, 					UserInfo.Instance().accessToken);
	
		ServerRequest	serverRequest = new ServerRequest(this, this.transform);
		
		serverRequest.OnDone = (WWW www, int resultCode) =>
		{
			if( resultCode == NetworkData.RESULT_OK){
				JsonData jsonData 			= JsonMapper.ToObject(www.text.Trim());
				int 	 status				= -1; int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				
				switch(status){
				case 0:
					
					break;
					
				case 103:
					break;
				}
			}else if (resultCode == NetworkData.RESULT_ERROR){
				
			}else if (resultCode == NetworkData.RESULT_TIMEOUT){
			}
		};
		serverRequest.POST(NetworkData.URL_VIEW_AQUARIUM, parameters);
		
	}

	/// <summary>
	/// Sends the access token and the selected slot's makeSeq. Only status 0 has an effect: it
	/// picks the end callback from isMakeSlot, starts the progress, stops the CheckTimer coroutine
	/// by name and caches the response in data. Other statuses, errors and timeouts do nothing.
	/// </summary>
	public void RequestReceiveItemMake(bool isMakeSlot = false){
		Dictionary<string,string> 		parameters 			= new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, 					UserInfo.Instance().accessToken);
		parameters.Add(Param.MAKE_SEQ, 						selectMakeSlot.itemMakeInfo.makeSeq.ToString());
		
		// Uses the parent transform as the request's display parent, unlike RequestItemPiece and
		// RequestItemMake, which use this transform.
		ServerRequest	serverRequest = new ServerRequest(this, this.transform.parent);
		
		serverRequest.OnDone = (WWW www, int resultCode) =>
		{
			if( resultCode == NetworkData.RESULT_OK){
				JsonData jsonData 			= JsonMapper.ToObject(www.text.Trim());
				int 	 status				= -1; int.TryParse(jsonData[Param.STATUS].ToString(), out status);
				
				switch(status){
				case 0:
					if(itemActionProgress != null){

						if(isMakeSlot == true){
							itemActionProgress.SetOnEndMake(OnEndMakeSlot);
						}else{
							itemActionProgress.SetOnEndMake(OnEndMake);
						}

						itemActionProgress.StartActionProgress(1);
					}

					StopCoroutine("CheckTimer");

					data = jsonData;
					break;
					
				case 103:
					break;
				}
			}else if (resultCode == NetworkData.RESULT_ERROR){
				
			}else if (resultCode == NetworkData.RESULT_TIMEOUT){
			}
		};
		serverRequest.POST(NetworkData.URL_RECEIVE_MAKE_ITEM, parameters);
		
	}






	void Update(){
		// Checked every frame. Either key triggers the same back handling.
		if(Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape)){
			BackKeyEvent();
		}
	}

	/// <summary>
	/// Closes the innermost layer first: the info popup if it is open, then the pieces view,
	/// otherwise the whole screen.
	/// </summary>
	public void BackKeyEvent(){
		if(itemMakePopup.gameObject.activeSelf){
			itemMakePopup.Close();

		}else if(piecesInfo.activeSelf){
			OnClickCloseMaterial();

		}else{
			ScreenBack();
		}
	}


	/// <summary>
	/// Reads the cached response and adds the item and/or fish if those keys are present. It then
	/// refreshes the selected slot, resets the info popup's buttons and timer, shows the received
	/// message and recomputes the badges.
	/// </summary>
	public void OnEndMake(){

		if(data.Keys.Contains(Param.ITEM)){
			JsonData dataItem = data[Param.ITEM];
			ItemInfo addItems = new ItemInfo(dataItem);
			UserInfo.Instance().addItem(addItems, this.transform.parent);
		}


		if(data.Keys.Contains(Param.FISH)){
			JsonData dataFish = data[Param.FISH];
			FishInfo addFishs = new FishInfo(dataFish);
			UserInfo.Instance().addFish(addFishs, this.transform.parent);
		}

		selectMakeSlot.RefreshMakeSlot();

		itemMakePopup.setMakeButtons();
		itemMakePopup.initTime();


		string sendMessage = Localization.Instance.Get("make_message_get_make_item");
		Transform messageParent = this.transform;
		CommonMessagePopup commonMessagePopup = CommonMessagePopup.Create(messageParent);
		
		commonMessagePopup.ShowItemSlotPlusMessage(sendMessage, null, 1.5f, false);

		CheckNeMark();
	}

	/// <summary>
	/// Same as OnEndMake, but leaves the info popup alone, because this path starts from a slot's
	/// own receive button.
	/// </summary>
	public void OnEndMakeSlot(){

		if(data.Keys.Contains(Param.ITEM)){
			JsonData dataItem = data[Param.ITEM];
			ItemInfo addItems = new ItemInfo(dataItem);
			UserInfo.Instance().addItem(addItems, this.transform.parent);
		}
		
		
		if(data.Keys.Contains(Param.FISH)){
			JsonData dataFish = data[Param.FISH];
			FishInfo addFishs = new FishInfo(dataFish);
			UserInfo.Instance().addFish(addFishs, this.transform.parent);
		}
		
		selectMakeSlot.RefreshMakeSlot();
		
		
		string sendMessage = Localization.Instance.Get("make_message_get_make_item");
		Transform messageParent = this.transform;
		CommonMessagePopup commonMessagePopup = CommonMessagePopup.Create(messageParent);
		
		commonMessagePopup.ShowItemSlotPlusMessage(sendMessage, null, 1.5f, false);
		
		CheckNeMark();
	}

	/// <summary>
	/// The rod badge turns on if any rod slot is COMPLETE, and otherwise falls back to
	/// IsNewMake(0). The master badge works the same way with IsNewMake(1). Example: no completed
	/// rod slot, IsNewMake(0) false and one completed master slot gives rod off, master on, and
	/// IsNewMAKE true.
	/// </summary>
	private void CheckNeMark()
	{
		bool isNew = false;

		// 로드
		MakeSlot[] makeSlots = itemMakeRodGrid.GetComponentsInChildren<MakeSlot>(true);
        for( int i = 0; i < makeSlots.Length; i++) {
            if( makeSlots[i].itemMakeInfo.getMakeState() == ItemMakeInfo.MAKE_STATE.COMPLETE.GetHashCode() ) {
                isNew = true;
                break;
            }
        }
        if (isNew == false) {
	        isNew	= UserInfo.Instance().IsNewMake(0);
        }

		go_rodNew.SetActive(isNew);

		// 마스터

		bool isNewMaster = false;
		
		MakeSlot[] makeSlotsMaster = itemMakeMasterGrid.GetComponentsInChildren<MakeSlot>(true);
		for( int i = 0; i < makeSlotsMaster.Length; i++) {
			if( makeSlotsMaster[i].itemMakeInfo.getMakeState() == ItemMakeInfo.MAKE_STATE.COMPLETE.GetHashCode() ) {
				isNewMaster = true;
				break;
			}
		}
		if (isNewMaster == false) {
			isNewMaster	= UserInfo.Instance().IsNewMake(1);
		}


		go_masterNew.SetActive(isNewMaster);

		// The shared flag is the OR of both badges, and the other screens read it.
		UserInfo.Instance().IsNewMAKE = isNew == true || isNewMaster == true ? true : false;

		// 씬에 있는지 체크
		if (lobbyController != null) {
			// Only controllers that were assigned through SetLobbyController or
			// SetMyRoomController are updated.
			lobbyController.UpdateNewIcon();
		}

		if (myRoomController != null) {
			myRoomController.go_makeNew.SetActive(UserInfo.Instance().IsNewMAKE);
		}
	}
}
