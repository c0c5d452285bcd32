/*
 * A Unity shop screen that builds item slots from store data held by ShopDatabase, shows one
 * category grid at a time, and sends slot clicks to buy, detail, nickname or character-change
 * popups. ShowShop is the entry point: it builds the slots on the first call, picks the first tab
 * from Statics.loadSceneType, registers with the top HUD and switches the music. moveBack reverses
 * this and calls the caller's backDelegate. RequestViewStore rebuilds the slots from a server
 * response, and RequestGetMileageReward claims the mileage reward and refreshes the gauge drawn by
 * SetMileageUI. The changeCamera* and set*Costume methods place 3D character previews in front of
 * the UI for costume and character-change popups.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using LitJson;
using renrira;

/// <summary>
/// Whichever of lobbyController, gameManager or mapController has been injected decides where back
/// navigation, mail and camera changes go; lobbyController is checked first.
/// </summary>
public class ShopController : MonoBehaviour {

	/// <summary>
	/// Slot prefab used for every category except PACKAGE, which uses shopInfoPackagePrefab
	/// instead.
	/// </summary>
	public GameObject shopInfoPrefab;
	public GameObject shopInfoPackagePrefab;

	/// <summary>
	/// Indexed by grid index (0 ITEM to 6 ETC, see getGridIndexToShopCategory); each grid's parent
	/// holds the ScrollRect and is the object shown or hidden per tab.
	/// </summary>
	public GameObject[] shopItemGrid;
	/// <summary>
	/// tabOnList and tabAnimator are parallel arrays indexed by tab index, so they need the same
	/// length and order.
	/// </summary>
	public GameObject[] tabOnList;
	public Animator[] tabAnimator;

	public GameObject detailPopup;
	public GameObject ItemBuyPopup;
	public ChangeNickNamePopup changeNickNamePopup;
	public CharacterChangePopup characterChangePopup;
	/// <summary>
	/// Assigned from ShopDatabase's dictionary on the first ShowShop; SetShopInfo builds slots from
	/// its keys.
	/// </summary>
	private Dictionary<string, ShopInfo> shopInfoDictionary = new Dictionary<string, ShopInfo>();

	public Image img_screen;
	public RectTransform rect_purchasePopup;

	public GameObject manPrefab;
	public GameObject womanPrefab;

	/// <summary>
	/// Values that ShowShop compares Statics.loadSceneType against to pick the opening tab; both
	/// CASH and EMERALD open the CASH tab.
	/// </summary>
	public static int SHOP_LOAD_SCENE_TYPE_HOOK = 103;
	public static int SHOP_LOAD_SCENE_TYPE_COIN = 104;
	public static int SHOP_LOAD_SCENE_TYPE_CASH = 105;
	public static int SHOP_LOAD_SCENE_TYPE_EMERALD = 106;

	public ShopResource shopResource;
	public ItemResource itemResource;

	/// <summary>
	/// isDataSet stays true after the first ShowShop, so later openings reuse the existing slots
	/// and do not rebuild them.
	/// </summary>
	private bool isPopupMode			= false;
	private bool isDataSet				= false;

	public delegate void BackDelegate();
	/// <summary>
	/// Called at the end of moveBack; ShowShop sets it, and it must be set before moveBack runs.
	/// </summary>
	public BackDelegate backDelegate		= null;


	public delegate void ItemBuyDelegate();
	public ItemBuyDelegate itemBuyDelegate = null;
	public LobbyController lobbyController   = null;
	private renrira.GameManager gameManager = null;
	private MapController mapController = null;

    /// <summary>
    /// Grid index of the grid currently shown, or -1 before any tab has been opened; OnClickTab
    /// compares against it to skip reselecting the same tab.
    /// </summary>
    private int shopItemType = -1;
	private int shopType = 0;
	public Item selectedCostume;
	public CostumeViewPopup costumeViewPopup;
	public ChangeCharacterViewPopup changeCharacterViewPopup;
	[HideInInspector]
	public Character character;
	[HideInInspector]
	public Character characterChange;
	public GameObject mainCamera;

	private string beforeScene = string.Empty;
	private bool isShowShop = false;

	public IAPManager iAPManager;
	/// <summary>
	/// Serializable group of scene references for the mileage gauge: four tier reward animators,
	/// the fill image, the point marker and the on/off reward objects.
	/// </summary>
	[Serializable]
	public class Mileage
	{
		public Animator anim_rewardA;
		public Animator anim_rewardB;
		public Animator anim_rewardC;
		public Animator anim_rewardD;
		public Image img_gauge;
		public Image img_point;
		public RectTransform rect_gauge;
		public RectTransform rect_point;
		public GameObject go_rewardOn;
		public GameObject go_rewardOff;
	}
	public Mileage mileage;
	public MileagePopup mileagePopup;

	public void SetLobbyController (LobbyController lobbyController)
	{
		this.lobbyController = lobbyController;
	}

	public void SetGameManager(renrira.GameManager gameManager)
	{
		this.gameManager = gameManager;
	}

	public void SetMapController(MapController mapController)
	{
		this.mapController = mapController;
	}

	/// <summary>
	/// isShowShop is kept false while the opening tab is selected, so OnClickTab plays no tap sound
	/// during setup, and is set true once the shop is visible.
	/// </summary>
	public void ShowShop (ShopController.BackDelegate backDelegate)
	{
		isShowShop = false;

		isPopupMode = true;

		this.backDelegate = backDelegate;
		SetDragThreshold (0.5f);

		// A repeat opening only re-filters the costume grid; the first opening clears the shared
		// dictionary and fills it from ShopDatabase's cached JSON through SetViewStore.
		if (isDataSet) {
			changeCostume ();

		} else {
			isDataSet = true;
			shopInfoDictionary = ShopDatabase.Instance.GetShopDictionary();
			shopInfoDictionary.Clear();
			SetViewStore ();
		}
		ItemDatabase.Instance.ItemDataSet();

		// Takes over the top HUD buttons for the shop screen; PostBackDelegate registers again
		// after the mail screen closes.
		TopHUDController.Instance.SetButtonDelegate (OnClickTopButtonDelegate, SeceneInfo.SCREEN_SHOP, true);

		print ("XXXXXXXXX TYPE : " + Statics.loadSceneType );
		// Example: a caller that sets Statics.loadSceneType to 104 (SHOP_LOAD_SCENE_TYPE_COIN)
		// before opening lands on the COIN tab; 0 and unknown values land on ITEM.
		if (Statics.loadSceneType == 0)
		{
		
			OnClickTab (ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode ());
		}
		else if (Statics.loadSceneType == SHOP_LOAD_SCENE_TYPE_HOOK)
		{
			OnClickTab (ShopInfo.SHOP_CATEGORY.HOOK.GetHashCode ());
		}
		else if (Statics.loadSceneType == SHOP_LOAD_SCENE_TYPE_COIN)
		{
			OnClickTab (ShopInfo.SHOP_CATEGORY.COIN.GetHashCode ());
		}
		else if (Statics.loadSceneType == SHOP_LOAD_SCENE_TYPE_CASH ||
			Statics.loadSceneType == SHOP_LOAD_SCENE_TYPE_EMERALD)
		{
			OnClickTab (ShopInfo.SHOP_CATEGORY.CASH.GetHashCode ());
		}
		else {
			OnClickTab (ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode ());
		}

		// Reset so that the next opening without a request starts on ITEM again.
		Statics.loadSceneType = 0;

		this.gameObject.SetActive (true);

		if (lobbyController != null) {
			lobbyController.LobbyShopUISetActive (false);
		}
			
		isShowShop = true;

		// Inside a game scene the game BGM and ambient sound are stopped before the shop BGM
		// starts; moveBack restarts the ambient sound.
		if(gameManager != null)
		{
			SoundManager.ins.StopBgm ();
			gameManager.ambientSoundManager.AudioStop ();
		}
		SetMileageUI ();

		if (SoundManager.ins != null)
		{
			SoundManager.ins.PlayShopBgm ();
		}

		// A new IAPManager is created each time the shop opens and replaces the previous one.
		iAPManager = new IAPManager ();

		Statics.StopProgress();
	}

	/// <summary>
	/// Draws the gauge on a 0..6000 scale. Example: mileage 3000 gives fillAmount 0.5, and Lerp(-w,
	/// w, 0.5) = 0 puts the point marker at the gauge centre; Unity clamps fillAmount to 0..1, so
	/// 7000 draws a full gauge with the marker at the right edge.
	/// </summary>
	public void SetMileageUI()
	{
		int maxMileage = 6000;

		print ("UserInfo.Instance ().mileage  -  " + UserInfo.Instance ().mileage);

		// For mileage 0 this gives the same 0 as the division below.
		if (UserInfo.Instance ().mileage == 0) {
			mileage.img_gauge.fillAmount = 0f;
		} else {
			mileage.img_gauge.fillAmount = (float)UserInfo.Instance ().mileage / (float)maxMileage;
		}

		// Half the gauge width, because the point's anchoredPosition runs from -width to +width
		// around the centre.
		float width = mileage.rect_gauge.rect.width / 2f;
		mileage.rect_point.anchoredPosition = new Vector2(Mathf.Lerp(-width, width, mileage.img_gauge.fillAmount), mileage.rect_point.anchoredPosition.y);

		bool activeReward = true;
		// Only the highest tier reached plays the point effect and the other three play the off
		// clip. Example: 4700 matches the 4500 branch, so C plays and A, B and D are off.
		if (UserInfo.Instance ().mileage >= maxMileage) {
			mileage.anim_rewardD.Play("Effect_Mileage_Point");
			mileage.anim_rewardA.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardB.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardC.Play("Effect_Mileage_Point_Off");
		} else 	if (UserInfo.Instance ().mileage >= 4500) {
			mileage.anim_rewardC.Play("Effect_Mileage_Point");
			mileage.anim_rewardA.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardB.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardD.Play("Effect_Mileage_Point_Off");
		} else 	if(UserInfo.Instance().mileage >= 3000) {
			mileage.anim_rewardB.Play("Effect_Mileage_Point");
			mileage.anim_rewardA.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardC.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardD.Play("Effect_Mileage_Point_Off");
		} else if (UserInfo.Instance().mileage >= 1500) {
			mileage.anim_rewardA.Play("Effect_Mileage_Point");
			mileage.anim_rewardB.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardC.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardD.Play("Effect_Mileage_Point_Off");
		} else {
			mileage.anim_rewardA.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardB.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardC.Play("Effect_Mileage_Point_Off");
			mileage.anim_rewardD.Play("Effect_Mileage_Point_Off");

			// Below 1500 no tier is reached, so the reward-off object is shown instead of
			// reward-on.
			activeReward = false;
		}

		mileage.go_rewardOn.SetActive (activeReward);
		mileage.go_rewardOff.SetActive (!activeReward);
	}

	public void SetMyRoomItemBuyDelegate(ItemBuyDelegate itemBuyDelegate)
	{
		this.itemBuyDelegate = itemBuyDelegate;
	}

	/// <summary>
	/// Escape or Backspace closes the first open popup in this order: gacha result (only after all
	/// cards are open), nickname, character change, buy, costume detail; if none is open it leaves
	/// the shop.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Backspace)) {
			// Fetched on every key press because the gacha popup hangs off the buy popup's
			// BuyItemInfo.
			BuyItemInfo buyItemInfo = (BuyItemInfo)ItemBuyPopup.GetComponent(typeof(BuyItemInfo));
			if(buyItemInfo.gachaOpenPopup.gameObject.activeSelf &&
				buyItemInfo.gachaOpenPopup.isAllCardOpen)
			{
				buyItemInfo.gachaOpenPopup.Close();
			}
			else if(changeNickNamePopup.gameObject.activeSelf)
			{
				changeNickNamePopup.Close();

			}
			else if(characterChangePopup.gameObject.activeSelf)
			{
				characterChangePopup.Close();
			}
			else if(ItemBuyPopup.gameObject.activeSelf)
			{
				buyItemInfo.Close();
			}
			else if(detailPopup.gameObject.activeSelf)
			{
				CostumeDetailPopup cdp = (CostumeDetailPopup)detailPopup.GetComponent(typeof(CostumeDetailPopup));
				cdp.Close();
			}
			else
			{
				// No popup is open, so this behaves like the HUD back button.
				moveBack();
			}
		}
	}

	private const float inchToCm = 2.54f;
	[SerializeField] private EventSystem eventSystem;
	public const float dragThresholdCM = 0.5f;
	/// <summary>
	/// The pixel threshold comes from the dragThresholdCM constant and the screen DPI, truncated to
	/// int. Example: 0.5 * 320 / 2.54 = 62.99, so 62 pixels; Screen.dpi of 0 gives a threshold of
	/// 0.
	/// </summary>
	public void SetDragThreshold (float _dragThresholdCM)
	{
		print ("SetDragThreshold : " + _dragThresholdCM + " / " + Screen.dpi + " / " + inchToCm);
		if (eventSystem != null) {
			eventSystem.pixelDragThreshold = (int)(ShopController.dragThresholdCM * Screen.dpi / inchToCm);
		} else {
			// With no serialized EventSystem the scene's EventSystem is looked up once and cached
			// in the field for later calls.
			eventSystem = FindObjectOfType<EventSystem>();
			if (eventSystem != null)
			{
				eventSystem.pixelDragThreshold = (int)(ShopController.dragThresholdCM * Screen.dpi / inchToCm);
			}
		}
			
	}

	/// <summary>
	/// Maps top HUD button types onto shop actions; EMERALD opens the same CASH tab as CASH, and
	/// OPTION does nothing here.
	/// </summary>
	public void OnClickTopButtonDelegate(int type)
	{
		switch ((TOP_MENU_TYPE)type) {
		case TOP_MENU_TYPE.FISHHOOK:
			OnClickTab (ShopInfo.SHOP_CATEGORY.HOOK.GetHashCode ());
			break;
		case TOP_MENU_TYPE.COIN:
			OnClickTab (ShopInfo.SHOP_CATEGORY.COIN.GetHashCode ());
			break;
		case TOP_MENU_TYPE.CASH:
			OnClickTab (ShopInfo.SHOP_CATEGORY.CASH.GetHashCode ());
			break;
		case TOP_MENU_TYPE.EMERALD:
			OnClickTab (ShopInfo.SHOP_CATEGORY.CASH.GetHashCode ());
			break;

		case TOP_MENU_TYPE.OPTION:
			break;
		case TOP_MENU_TYPE.BACK:
			moveBack ();
			break;
		// The post screen is opened on the first controller present, in the order lobby, game,
		// map; PostBackDelegate gives the HUD back to the shop when it closes.
		case TOP_MENU_TYPE.MAIL:
			if (lobbyController != null) {
				lobbyController.postController.ShowPost(PostBackDelegate);
			} else if (gameManager != null) {
			    gameManager.scenePopupControllers.postController.ShowPost (PostBackDelegate);
			} else if (mapController != null) {
				mapController.postController.ShowPost (PostBackDelegate);
			}
			break;
		// Fetches the store again from the server and rebuilds every slot.
		case TOP_MENU_TYPE.TEST:
			RequestViewStore ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Restores the previous screen's UI and sound, calls backDelegate, then hides the shop.
	/// </summary>
	public void moveBack()
	{
		print ("TopHUDController.Instance.beforescreenName - " + TopHUDController.Instance.beforescreenName);

		// The lobby UI is turned back on unless the shop was opened from the make, fish tank,
		// ranking or my room screens.
		if ((lobbyController != null) 
			&& !(TopHUDController.Instance.beforescreenName == SeceneInfo.SCREEN_MAKE)
			&& !(TopHUDController.Instance.beforescreenName == SeceneInfo.SCREEN_FISH_TANK)
			&& !(TopHUDController.Instance.beforescreenName == SeceneInfo.SCREEN_RANKING)
			&& !(TopHUDController.Instance.beforescreenName == SeceneInfo.SCREEN_MY_ROOM)
		)
		{
			lobbyController.LobbyUISetActive (true);
		}

		// Music after leaving: shop BGM when returning to map select, game ambient sound inside a
		// game scene, otherwise the main BGM.
		if (SoundManager.ins != null) {
			if (TopHUDController.Instance.beforescreenName == SeceneInfo.SCREEN_MAP_SELECT) {
				SoundManager.ins.PlayShopBgm ();
			} else if (gameManager != null) {
				SoundManager.ins.StopBgm ();
				gameManager.ambientSoundManager.AudioPlay ();
			} else {
				SoundManager.ins.PlayMainBgm ();
			}
		}
		backDelegate ();
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Button index to category; these indexes match the grid and tab indexes, e.g. button 4 opens
	/// CASH, which is grid 4 and tab 4.
	/// </summary>
	public void OnClick_TabButton(int index)
	{
		switch (index) {
		case 0:
			OnClickTab (ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode ());
			break;
		case 1:
			OnClickTab (ShopInfo.SHOP_CATEGORY.COSTUME.GetHashCode ());
			break;
		case 2:
			OnClickTab (ShopInfo.SHOP_CATEGORY.HOOK.GetHashCode ());
			break;
		case 3:
			OnClickTab (ShopInfo.SHOP_CATEGORY.COIN.GetHashCode ());
			break;
		case 4:
			OnClickTab (ShopInfo.SHOP_CATEGORY.CASH.GetHashCode ());
			break;
		case 5:
			OnClickTab (ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode ());
			break;
		case 6:
			OnClickTab (ShopInfo.SHOP_CATEGORY.ETC.GetHashCode ());
			break;
		}
	}

	/// <summary>
	/// Takes a SHOP_CATEGORY hash code, shows that category's grid and hides the one shown before;
	/// picking the tab already shown only plays the tap sound.
	/// </summary>
	public void OnClickTab ( int type)
	{
		if (isShowShop) {
			SoundManager.ins.PlaySound ("FX_UI_BT_Tap");
		}

		int tabIndex = getTabIndexToShopCategory (type);
		int gridIndex = getGridIndexToShopCategory (type);

		// Example: from ITEM (grid 0) to COIN: grid 0 is scrolled back to the start and hidden,
		// grid 3 is shown and tab 3 is highlighted.
		if (gridIndex != shopItemType)
		{
			// Scrolling is reset before hiding so that the grid opens at its start next time.
			if (shopItemType != -1)
			{
				ScrollRect scrollRect = shopItemGrid [shopItemType].transform.parent.gameObject.GetComponent<ScrollRect>();
				scrollRect.horizontalNormalizedPosition = 0;
				shopItemGrid [shopItemType].transform.parent.gameObject.SetActive (false);
			}

			shopItemType = gridIndex;
			shopItemGrid [shopItemType].transform.parent.gameObject.SetActive (true);
			
			// The selected tab plays the highlight clip from frame 0 at speed 1; every other tab
			// is set to frame 0 of the same clip with speed 0, which holds it still.
			for (int i = 0; i < tabOnList.Length; i++) 
			{
				if (i == tabIndex) {
					tabOnList [i].SetActive (true);
					tabAnimator [i].speed = 1;
					tabAnimator [i].enabled = true;
					tabAnimator [i].Play("shop_ani_highlight_001",-1,0);
				} else {
					tabOnList [i].SetActive (false);
					tabAnimator [i].speed = 0;
					tabAnimator [i].enabled = true;
					tabAnimator [i].Play("shop_ani_highlight_001",-1,0);
				}
			}
		}

	}

	/// <summary>
	/// Routes a slot click by a fixed priority: CASH category, ETC with shopItemSeq 11 (nickname
	/// popup), ETC with 12 (character change popup), in-app price, full temporary inventory,
	/// costume, everything else.
	/// </summary>
	public void OnClickItemDelegate(ShopInfo shopInfo)
	{
		if(shopInfo.category == ShopInfo.SHOP_CATEGORY.CASH.GetHashCode())
		{
			BuyItemInfo itemInfo = (BuyItemInfo)ItemBuyPopup.GetComponent(typeof(BuyItemInfo));

			itemInfo.setData(shopInfo, shopResource, this);
			itemInfo.gameObject.SetActive(true);
			itemInfo.transform.parent.gameObject.SetActive(true);
		}
		else if(shopInfo.category == ShopInfo.SHOP_CATEGORY.ETC.GetHashCode() 
			&& shopInfo.shopItemSeq == 11)
		{
			// shopItemSeq 11 is only checked inside the ETC category; the same number in another
			// category falls through to the later branches.
			changeNickNamePopup.OpenPopup(shopInfo, shopResource);
		}
		else if(shopInfo.category == ShopInfo.SHOP_CATEGORY.ETC.GetHashCode() 
			&& shopInfo.shopItemSeq == 12)
		{
			characterChangePopup.OpenPopup(this, shopInfo, shopResource);
		}
		else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_INAPP)
		{
			BuyItemInfo itemInfo = (BuyItemInfo)ItemBuyPopup.GetComponent(typeof(BuyItemInfo));

			itemInfo.setData(shopInfo, shopResource, this);
			itemInfo.gameObject.SetActive(true);
			itemInfo.transform.parent.gameObject.SetActive(true);
		}
		else if (isTempInventoryMax (shopInfo)) {
			openDialogInventoryMax (shopInfo.getInventoryType ().GetHashCode ());
		} else {
			if (shopInfo.category == ShopInfo.SHOP_CATEGORY.COSTUME.GetHashCode()) {						
				// Costumes open the detail popup with a preview, not the buy popup directly.
				OpenCostumeDetailPopup (shopInfo);			
			} else {				
				BuyItemInfo itemInfo = (BuyItemInfo)ItemBuyPopup.GetComponent (typeof(BuyItemInfo));

				itemInfo.setData (shopInfo, shopResource, this);
				itemInfo.gameObject.SetActive (true);
				itemInfo.transform.parent.gameObject.SetActive (true);
			}
		}

	}

	/// <summary>
	/// isServer blocks a second reward request while one is in flight; the request callback clears
	/// it.
	/// </summary>
	public void OnClickGetMileageReward()
	{
		if (isServer) {
			return;
		}
		isServer = true;
		RequestGetMileageReward ();
	}

	public void OnClickMileagePopup()
	{
		mileagePopup.ShowMileagePopup ();
	}

	public void buyStoreItem(ShopInfo shopInfo)
	{
		Debug.Log ("buyStoreItem id : " + shopInfo.productId);
	}

	/// <summary>
	/// Applies only to item-type entries or entries with an inventory type, and asks UserInfo about
	/// the permanent inventory with storeValue + 1 (e.g. storeValue 2 is checked as 3).
	/// </summary>
	public bool isInventoryMax(ShopInfo shopInfo)
	{
		if ((shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM 
			|| shopInfo.getInventoryType() != UserInfo.INVENTORY_TYPE.NONE)
			&& UserInfo.Instance().isMaxInventory (shopInfo.getInventoryType (), ((shopInfo.storeValue + 1)))) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same test as isInventoryMax against the temporary inventory; OnClickItemDelegate uses this
	/// one before opening the buy popup.
	/// </summary>
	public bool isTempInventoryMax(ShopInfo shopInfo)
	{
		if ((shopInfo.shopType == ShopInfo.SHOP_INFO_TYPE_ITEM 
			|| shopInfo.getInventoryType() != UserInfo.INVENTORY_TYPE.NONE)
			&& UserInfo.Instance().isMaxTempInventory (shopInfo.getInventoryType (), ((shopInfo.storeValue + 1)))) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Shows an OK/Cancel dialog; OK stores invenType in Statics.loadSceneType and goes to my room,
	/// Cancel only closes the dialog.
	/// </summary>
	public void openDialogInventoryMax(int invenType)
	{
		PopupTypeC popup = PopupTypeC.Create (transform);
		PopupTypeC.OnDialogSelect OnDialogSelect 	= (PopupTypeC.RESULT_TYPE resultType) => {
			if (resultType == PopupTypeC.RESULT_TYPE.OK) {
				popup.close ();

				//소유보관함으로 이동
				Statics.loadSceneType = invenType;
				moveMyroom();
			} else {
				popup.close ();
			} 
		};

		popup.ShowDialog (PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, "임시보관함에 빈 슬롯이 없습니다. 정리하시겠습니까?"
										, OnDialogSelect, string.Empty, false, string.Empty);
	}

	/// <summary>
	/// In the lobby, my room opens in place and Statics.loadSceneType keeps the value set by
	/// openDialogInventoryMax; elsewhere it is overwritten with the my-room load type and the lobby
	/// scene is loaded.
	/// </summary>
	public void moveMyroom()
	{
		if (lobbyController != null) {
			this.gameObject.SetActive (false);
			lobbyController.LobbyUISetActive (true);
			lobbyController.myRoomController.ShowMyRoom (lobbyController.BackDelegate, false);
		}else
		{
			print ("not lobby");
			Statics.loadSceneType = LobbyController.LOBBY_LOAD_SCENE_TYPE_MYROOM;
			Statics.LoadScene (SeceneInfo.SECENE_LOBBY, this.transform);
		}
	}

	/// <summary>
	/// Fills the CostumeDetailPopup component with the entry and shows both the popup and its
	/// parent container.
	/// </summary>
	public void OpenCostumeDetailPopup(ShopInfo shopInfo)
	{
		Debug.Log ("Onclick info shopItem name  : " + shopInfo.itemName);

		CostumeDetailPopup cdp = (CostumeDetailPopup)detailPopup.GetComponent(typeof(CostumeDetailPopup));
		cdp.setData(shopInfo, shopResource, this);
		detailPopup.SetActive(true);
		detailPopup.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// Category hash code to shopItemGrid index. Unknown categories return 0, so their slots land
	/// in the ITEM grid.
	/// </summary>
	public int getGridIndexToShopCategory(int category)
	{
		int value = 0;

		if (ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode() == category) {
			value = 0;
		} else if (ShopInfo.SHOP_CATEGORY.COSTUME.GetHashCode() == category) {
			value = 1;
		} else if (ShopInfo.SHOP_CATEGORY.HOOK.GetHashCode() == category) {
			value = 2;
		}  else if (ShopInfo.SHOP_CATEGORY.COIN.GetHashCode() == category) {
			value = 3;
		}   else if (ShopInfo.SHOP_CATEGORY.CASH.GetHashCode() == category) {
			value = 4;
		}   else if (ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode() == category) {
			value = 5;
		}   else if (ShopInfo.SHOP_CATEGORY.ETC.GetHashCode() == category) {
			value = 6;
		}
		return value;
	}

	/// <summary>
	/// Same mapping as the grid index, used for tabOnList and tabAnimator; unknown categories
	/// highlight tab 0.
	/// </summary>
	public int getTabIndexToShopCategory(int category)
	{
		int value = 0;

		if (ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode() == category) {
			value = 0;
		} else if (ShopInfo.SHOP_CATEGORY.COSTUME.GetHashCode() == category) {
			value = 1;
		} else if (ShopInfo.SHOP_CATEGORY.HOOK.GetHashCode() == category) {
			value = 2;
		}  else if (ShopInfo.SHOP_CATEGORY.COIN.GetHashCode() == category) {
			value = 3;
		}   else if (ShopInfo.SHOP_CATEGORY.CASH.GetHashCode() == category) {
			value = 4;
		}   else if (ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode() == category) {
			value = 5;
		}   else if (ShopInfo.SHOP_CATEGORY.ETC.GetHashCode() == category) {
			value = 6;
		}
		return value;
	}

	/// <summary>
	/// Creates one slot per dictionary entry under the grid of its category, binds it to
	/// OnClickItemDelegate and sets its visibility. A copy of the keys is iterated, not the
	/// dictionary itself.
	/// </summary>
	public void SetShopInfo()
	{
		List<string> shopKeyList = new List<string>(shopInfoDictionary.Keys);

		for (int i = 0; i < shopKeyList.Count; ++i)
		{
			
			string key = shopKeyList[i];

			GameObject shopInfoObj;
			// PACKAGE entries use the package prefab; every other category uses the normal slot
			// prefab.
			if (shopInfoDictionary [key].category == ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode ()) {
				shopInfoObj = (GameObject)Instantiate (shopInfoPackagePrefab);
			} else {
				shopInfoObj = (GameObject)Instantiate (shopInfoPrefab);
			}

			int gridIndex = getGridIndexToShopCategory (shopInfoDictionary[key].category);
			// Local scale and position are reset after re-parenting so the grid layout places the
			// slot at unit size.
			shopInfoObj.transform.parent = shopItemGrid[gridIndex].transform;
			shopInfoObj.transform.localScale = new Vector3 (1, 1, 1);
			shopInfoObj.transform.localPosition = Vector3.zero;

			ShopSlot shopSlot = shopInfoObj.GetComponent ("ShopSlot") as ShopSlot;
			shopSlot.SetShopInfo (shopInfoDictionary [shopKeyList [i]], shopResource, this);

			shopSlot.SetOnClickDelegate (OnClickItemDelegate);

			// Item-type entries in the COSTUME category are shown only when their item type is
			// COSTUME; the continue skips the package rule below for them.
			if (shopInfoDictionary [key].shopType == ShopInfo.SHOP_INFO_TYPE_ITEM) {
				if (shopInfoDictionary [key].category == ShopInfo.SHOP_CATEGORY.COSTUME.GetHashCode ()) {
					if ( shopInfoDictionary [key].item.type == Item.ITEM_TYPE.COSTUME.GetHashCode ()) {
						shopSlot.gameObject.SetActive (true);
					} else {
						shopSlot.gameObject.SetActive (false);
					}
					continue;
				}
			}
			// Packages are shown only while isBuyPossible; all other slots are shown.
			if (shopInfoDictionary [key].category == ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode ()) {
				if (shopInfoDictionary [key].isBuyPossible) {
					shopSlot.gameObject.SetActive (true);
				}else
				{
					shopSlot.gameObject.SetActive (false);
				}
			}else
			{
				shopSlot.gameObject.SetActive(true);
			}
		}

	}

	/// <summary>
	/// Applies the COSTUME visibility rule from SetShopInfo again to the slots already in the
	/// costume grid, without recreating them.
	/// </summary>
	public void changeCostume()
	{	
		GameObject costumeGrid = shopItemGrid [getGridIndexToShopCategory (ShopInfo.SHOP_CATEGORY.COSTUME.GetHashCode())];

		for (int i = 0; i < costumeGrid.transform.childCount; ++i)
		{
		
			ShopSlot shopSlot = costumeGrid.transform.GetChild (i).GetComponent ("ShopSlot") as ShopSlot;
			if ( shopSlot.shopInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode ()) {
				shopSlot.gameObject.SetActive (true);
			} else {
				shopSlot.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Finds the slot with the same item.itemSeq in the grid of the open tab and refreshes its
	/// owned-costume state; a matching slot must exist there.
	/// </summary>
	public void UpdateListInItemInfo (ShopInfo shopInfo)
	{
		List<ShopSlot> slotArray = new List<ShopSlot>(shopItemGrid [shopItemType].GetComponentsInChildren<ShopSlot> ());

		ShopSlot item = slotArray.Find ( x => x.shopInfo.item.itemSeq == shopInfo.item.itemSeq);
		item.checkIsHaveCostume ();
	}

	/// <summary>
	/// Grid 4 is the CASH grid (getGridIndexToShopCategory maps CASH to 4), so only CASH slots are
	/// searched, by shopItemSeq.
	/// </summary>
	public void UpdateListInItemInfoBonus (ShopInfo shopInfo)
	{
		List<ShopSlot> slotArray = new List<ShopSlot>(shopItemGrid [4].GetComponentsInChildren<ShopSlot> ());

		ShopSlot item = slotArray.Find ( x => x.shopInfo.shopItemSeq == shopInfo.shopItemSeq);
		item.UpdateBonusEventEnd();
	}

	/// <summary>
	/// The sold entry's slot is only hidden and stays a child of its grid; the search covers the
	/// open tab's grid only.
	/// </summary>
	public void removeListInItemInfo (ShopInfo shopInfo)
	{
		List<ShopSlot> slotArray = new List<ShopSlot>(shopItemGrid [shopItemType].GetComponentsInChildren<ShopSlot> ());

		ShopSlot item = slotArray.Find (x => x.shopInfo.shopItemSeq == shopInfo.shopItemSeq);
		item.gameObject.SetActive (false);
	}

	/// <summary>
	/// Builds the shared dictionary from ShopDatabase's cached JSON and then creates the slots. The
	/// event list is optional, while the coin, cash, hook, ETC, costume and package lists are read
	/// without a check and must be present.
	/// </summary>
	private void SetViewStore()
	{
		print ("SetViewStore");
		
		JsonData jsonData = ShopDatabase.Instance.GetShopData();

		if (jsonData.Keys.Contains(Param.EVENT_LIST))
		{
			JsonData eventList = jsonData[Param.EVENT_LIST] ;
			for (int i = 0; i < eventList.Count; ++i)
			{
				ShopInfo item = new ShopInfo (eventList [i], ShopInfo.SHOP_INFO_TYPE_ETC,ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode(), itemResource);
				// Keys are shopItemSeq as a string; Dictionary.Add throws on a key already
				// present, so each key must be unique across all lists.
				ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
			}

		}

			
		JsonData gold_list = jsonData[Param.COIN_LIST] ;
		for (int i = 0; i < gold_list.Count; ++i)
		{
			ShopInfo item = new ShopInfo (gold_list [i], ShopInfo.SHOP_INFO_TYPE_ETC,ShopInfo.SHOP_CATEGORY.COIN.GetHashCode(), itemResource);
			ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
		}

		JsonData cash_list = jsonData[Param.CASH_LIST] ;
		for (int i = 0; i < cash_list.Count; ++i)
		{
			ShopInfo item = new ShopInfo (cash_list [i], ShopInfo.SHOP_INFO_TYPE_ETC,ShopInfo.SHOP_CATEGORY.CASH.GetHashCode(), itemResource);
			ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
		}

		JsonData hook_list = jsonData[Param.HOOK_LIST] ;
		for (int i = 0; i < hook_list.Count; ++i)
		{
			ShopInfo item = new ShopInfo (hook_list [i], ShopInfo.SHOP_INFO_TYPE_ETC,ShopInfo.SHOP_CATEGORY.HOOK.GetHashCode(), itemResource);
			ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
		}

		JsonData stamina_list = jsonData[Param.ETC_LIST] ;
		for (int i = 0; i < stamina_list.Count; ++i)
		{
			ShopInfo item = new ShopInfo (stamina_list [i], ShopInfo.SHOP_INFO_TYPE_ETC,ShopInfo.SHOP_CATEGORY.ETC.GetHashCode(), itemResource);
			ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
		}

		JsonData costume_list = jsonData[Param.COSTUME_LIST] ;
		for (int i = 0; i < costume_list.Count; ++i)
		{
			ShopInfo item = new ShopInfo (costume_list [i], ShopInfo.SHOP_INFO_TYPE_ITEM,ShopInfo.SHOP_CATEGORY.COSTUME.GetHashCode(), itemResource);
			// Costume entries are keyed by item.itemSeq, not shopItemSeq, so they share the key
			// space with the shopItemSeq keys of the other lists.
			ShopDatabase.Instance.GetShopDictionary ().Add (item.item.itemSeq + string.Empty, item);
		}
		
		JsonData package_list = jsonData[Param.PACKAGE_LIST] ;
		for (int i = 0; i < package_list.Count; ++i)
		{
			ShopInfo item = new ShopInfo (package_list [i], ShopInfo.SHOP_INFO_TYPE_ETC,ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode(), itemResource);
			ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
		}

		// Slots are created only after all lists are in the dictionary.
		SetShopInfo();
	}

	/// <summary>
	/// Passed to the post screen as its back callback so the top HUD buttons point at the shop
	/// again.
	/// </summary>
	public void PostBackDelegate()
	{
		TopHUDController.Instance.SetButtonDelegate (OnClickTopButtonDelegate, SeceneInfo.SCREEN_SHOP, true);
	}

	public void SetBeforeScene(string beforeScene)
	{
		this.beforeScene = beforeScene;
	}

	/// <summary>
	/// In the lobby the canvas is switched to camera space with an orthographic main camera and a
	/// near clip of -10, so the 3D character draws together with the UI; turning it off restores
	/// overlay mode, perspective and a near clip of 0.01.
	/// </summary>
	public void changeCameraCostumeView(bool isOn)
	{
		if (lobbyController != null) {
			print ("changeCameraCostumeView : " + isOn);
			if (isOn) {
				Canvas canvas = lobbyController.gameObject.GetComponent ("Canvas") as Canvas;
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
				canvas.worldCamera = mainCamera.GetComponent<Camera> ();
				canvas.worldCamera.orthographic = true;
				canvas.worldCamera.nearClipPlane = -10;

				character.gameObject.SetActive (true);
				character.transform.position = new Vector3 (-2.42f, -0.18f, -1.38f);
				character.transform.localEulerAngles = new Vector3 (0f, 180.36847f, 0f);

				character.transform.localScale = new Vector3 (3.3f, 3.3f, 3.3f);
			} else {
				Canvas canvas = lobbyController.gameObject.GetComponent ("Canvas") as Canvas;
				canvas.renderMode = RenderMode.ScreenSpaceOverlay;
				canvas.worldCamera = mainCamera.GetComponent<Camera> ();
				canvas.worldCamera.orthographic = false;
				canvas.worldCamera.nearClipPlane = 0.01f;
				character.gameObject.SetActive (false);
			}
		} else if (gameManager != null) {
			// In a game scene the canvas is left unchanged and only the character is placed; its
			// position differs from the lobby placement only in y.
			print ("gameManager changeCameraCostumeView : " + isOn);
			if (isOn) {
				character.gameObject.SetActive (true);
				character.transform.position = new Vector3 (-2.42f, 98f, -1.38f);
				character.transform.localEulerAngles = new Vector3 (0f, 180.36847f, 0f);

				character.transform.localScale = new Vector3 (3.3f, 3.3f, 3.3f);
			} else {
				character.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Same canvas switch as changeCameraCostumeView, but both character and characterChange are
	/// placed side by side at scale 1.8; both must already exist, e.g. from setCharacterCostume and
	/// setChangeCharacterCostume.
	/// </summary>
	public void changeCameraCharacterChange(bool isOn)
	{
		if (lobbyController != null) {
			print ("changeCameraCharacterChange : " + isOn);
			if (isOn) {
				Canvas canvas = lobbyController.gameObject.GetComponent ("Canvas") as Canvas;
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
				canvas.worldCamera = mainCamera.GetComponent<Camera> ();
				canvas.worldCamera.orthographic = true;
				canvas.worldCamera.nearClipPlane = -10;

				character.gameObject.SetActive (true);
				character.transform.position = new Vector3 (-2.68f, 2.09f, -1.38f);
				character.transform.localEulerAngles = new Vector3 (0f, 180.36847f, 0f);

				character.transform.localScale = new Vector3 (1.8f, 1.8f, 1.8f);

				characterChange.gameObject.SetActive (true);
				characterChange.transform.position = new Vector3 (2.77f, 2.09f, -1.38f);
				characterChange.transform.localEulerAngles = new Vector3 (0f, 180.36847f, 0f);

				characterChange.transform.localScale = new Vector3 (1.8f, 1.8f, 1.8f);

			} else {
				Canvas canvas = lobbyController.gameObject.GetComponent ("Canvas") as Canvas;
				canvas.renderMode = RenderMode.ScreenSpaceOverlay;
				canvas.worldCamera = mainCamera.GetComponent<Camera> ();
				canvas.worldCamera.orthographic = false;
				canvas.worldCamera.nearClipPlane = 0.01f;
				character.gameObject.SetActive (false);
				characterChange.gameObject.SetActive (false);
			}
		} else if (gameManager != null) {
			if (isOn) {
				character.gameObject.SetActive (true);
				character.transform.position = new Vector3 (-2.68f, 100.41f, -1.38f);
				character.transform.localEulerAngles = new Vector3 (0f, 180.36847f, 0f);

				character.transform.localScale = new Vector3 (1.8f, 1.8f, 1.8f);

				characterChange.gameObject.SetActive (true);
				characterChange.transform.position = new Vector3 (2.77f, 100.41f, -1.38f);
				characterChange.transform.localEulerAngles = new Vector3 (0f, 180.36847f, 0f);

				characterChange.transform.localScale = new Vector3 (1.8f, 1.8f, 1.8f);

			} else {
				character.gameObject.SetActive (false);
				characterChange.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Shows only character, centred at scale 2.7, using the same canvas switch as the other camera
	/// views.
	/// </summary>
	public void changeCameraCharacterChangeSuccessView(bool isOn)
	{
		if (lobbyController != null) {
			if (isOn) {
				Canvas canvas = lobbyController.gameObject.GetComponent ("Canvas") as Canvas;
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
				canvas.worldCamera = mainCamera.GetComponent<Camera> ();
				canvas.worldCamera.orthographic = true;
				canvas.worldCamera.nearClipPlane = -10;

				character.gameObject.SetActive (true);
				character.transform.position = new Vector3 (-0.21f, -0.13f, -1.39f);
				character.transform.localEulerAngles = new Vector3 (0f, 180.36847f, 0f);

				character.transform.localScale = new Vector3 (2.7f, 2.7f, 2.7f);
			} else {
				Canvas canvas = lobbyController.gameObject.GetComponent ("Canvas") as Canvas;
				canvas.renderMode = RenderMode.ScreenSpaceOverlay;
				canvas.worldCamera = mainCamera.GetComponent<Camera> ();
				canvas.worldCamera.orthographic = false;
				canvas.worldCamera.nearClipPlane = 0.01f;
				character.gameObject.SetActive (false);
			}
		} else if (gameManager != null) {
			if (isOn) {
				character.gameObject.SetActive (true);
				character.transform.position = new Vector3 (-0.21f, 98.33f, -1.39f);
				character.transform.localEulerAngles = new Vector3 (0f, 180.36847f, 0f);

				character.transform.localScale = new Vector3 (2.7f, 2.7f, 2.7f);
			} else {
				character.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Rebuilds the preview only when character is missing or its name differs from the costume
	/// mesh for the selected gender; the same mesh keeps the current instance.
	/// </summary>
	public void setCharacterCostume(Item item)
	{
		if(character == null
			|| !item.GetCostumeMesh(UserInfo.Instance().selectCharacter).Equals(character.name))
		{
			// The old preview is destroyed before its replacement is spawned, so only one
			// character preview exists at a time.
			if(character != null)
			{
				Destroy (character.gameObject);
			}
			if(UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
			{
				// The man and woman spawn positions differ only in y (-1.22 and -1.26).
				character = CharacterManager.Instance.SetCharacter (item.GetCostumeMesh (UserInfo.GENDER_MAN.GetHashCode()), null, new Vector3 (-0.5f, -1.22f, 2.77f), new Vector3 (0f, 181.62f, 0f), Vector3.one).GetComponent<renrira.Character>();
			}else
			{
				character = CharacterManager.Instance.SetCharacter (item.GetCostumeMesh (UserInfo.GENDER_WOMAN.GetHashCode()), null, new Vector3 (-0.5f, -1.26f, 2.77f), new Vector3 (0f, 181.62f, 0f), Vector3.one).GetComponent<renrira.Character>();
			}
			// The preview gets the equipped rod; UserInfo.equipRod must be set.
			character.isNoGameCharacter = true;
			character.ChangeRod (UserInfo.Instance ().equipRod.item.itemSeq, false);

		}
	}

	/// <summary>
	/// Same rebuild rule as setCharacterCostume, but for characterChange and with the gender
	/// opposite to the selected one.
	/// </summary>
	public void setChangeCharacterCostume(Item item)
	{
		// Example: with the man selected the preview uses the woman mesh, and otherwise the man
		// mesh.
		int gender = (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode()) ? UserInfo.GENDER_WOMAN.GetHashCode() : UserInfo.GENDER_MAN.GetHashCode();
		print (UserInfo.Instance().selectCharacter + " = !! setCharacterCostume :  / "+ item.GetCostumeMesh(gender));
		if(characterChange == null
			|| !item.GetCostumeMesh(gender).Equals(characterChange.name))
		{
			if(characterChange != null)
			{
				Destroy (characterChange.gameObject);
			}
			if(gender == UserInfo.GENDER_MAN.GetHashCode())
			{
				characterChange = CharacterManager.Instance.SetCharacter (item.GetCostumeMesh (UserInfo.GENDER_MAN.GetHashCode()), null, new Vector3 (-0.5f, -1.22f, 2.77f), new Vector3 (0f, 181.62f, 0f), Vector3.one).GetComponent<renrira.Character>();
			}else
			{
				characterChange =  CharacterManager.Instance.SetCharacter (item.GetCostumeMesh (UserInfo.GENDER_WOMAN.GetHashCode()), null, new Vector3 (-0.5f, -1.26f, 2.77f), new Vector3 (0f, 181.62f, 0f), Vector3.one).GetComponent<renrira.Character>();
			}
			characterChange.ChangeRod (UserInfo.Instance ().equipRod.item.itemSeq, false);
		}
	}

	/// <summary>
	/// Same steps as setCharacterCostume, rebuilding character for the selected gender.
	/// </summary>
	public void setChangeCharacterSuccess(Item item)
	{
		if(character == null
			|| !item.GetCostumeMesh(UserInfo.Instance().selectCharacter).Equals(character.name))
		{
			if(character != null)
			{
				Destroy (character.gameObject);
			}
			if(UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode())
			{
				character = CharacterManager.Instance.SetCharacter (item.GetCostumeMesh (UserInfo.GENDER_MAN.GetHashCode()), null, new Vector3 (-0.5f, -1.22f, 2.77f), new Vector3 (0f, 181.62f, 0f), Vector3.one).GetComponent<renrira.Character>();
			}else
			{
				character = CharacterManager.Instance.SetCharacter (item.GetCostumeMesh (UserInfo.GENDER_WOMAN.GetHashCode()), null, new Vector3 (-0.5f, -1.26f, 2.77f), new Vector3 (0f, 181.62f, 0f), Vector3.one).GetComponent<renrira.Character>();

			}
			character.isNoGameCharacter = true;
			character.ChangeRod (UserInfo.Instance ().equipRod.item.itemSeq, false);

		}
	}

	public void OpenChangeCharacterViewPopup()
	{
		changeCharacterViewPopup.OpenChangeCharacterViewPopup (this);
	}

	/// <summary>
	/// Fetches the shop from the server and replaces the entries and slots of the shared dictionary,
	/// using the same keys as SetViewStore. Only status 0 changes anything.
	/// </summary>
	private void RequestViewStore()
	{
		// The access token is the only request parameter.
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add (Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

		ServerRequest request 	= new ServerRequest (this, this.transform);
		request.OnDone		 	= (WWW www, int resultCode) => 
		{
			if (resultCode == NetworkData.RESULT_OK)
			{

				JsonData jsonData 	= JsonMapper.ToObject (www.text.Trim());
				int status			= -1;

				Int32.TryParse(jsonData[Param.STATUS].ToString(), out status);

				Debug.Log("URL_VIEWSTORE status : " + status );	

				switch (status)
				{
				case -1:
					
					break;
				case 0:

					// The shared dictionary is emptied and every slot in every grid is destroyed
					// before the new lists are added. Unity's Destroy takes effect at the end of
					// the frame.
					ShopDatabase.Instance.GetShopDictionary ().Clear ();
					foreach (GameObject grid in shopItemGrid)
					{
						foreach (Transform child in grid.transform)
						{
							Destroy (child.gameObject);
						}
					}

					// Same keys and categories as SetViewStore: event items go to ITEM, and
					// costumes are keyed by item.itemSeq.
					if (jsonData.Keys.Contains(Param.EVENT_LIST))
					{
						JsonData eventList = jsonData[Param.EVENT_LIST] ;
						for (int i = 0; i < eventList.Count; ++i)
						{
							ShopInfo item = new ShopInfo (eventList [i], ShopInfo.SHOP_INFO_TYPE_ETC,ShopInfo.SHOP_CATEGORY.ITEM.GetHashCode(), itemResource);
							Debug.Log("eventList : " + item.itemName);
							ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
						}
					}

					JsonData gold_list = jsonData[Param.COIN_LIST] ;
					for (int i = 0; i < gold_list.Count; ++i)
					{
						ShopInfo item = new ShopInfo (gold_list [i], ShopInfo.SHOP_INFO_TYPE_ETC,ShopInfo.SHOP_CATEGORY.COIN.GetHashCode(), itemResource);
						ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
					}

					JsonData cash_list = jsonData[Param.CASH_LIST] ;
					for (int i = 0; i < cash_list.Count; ++i)
					{
						ShopInfo item = new ShopInfo (cash_list [i], ShopInfo.SHOP_INFO_TYPE_ETC, ShopInfo.SHOP_CATEGORY.CASH.GetHashCode(), itemResource);
						ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
					}

					JsonData hook_list = jsonData [Param.HOOK_LIST];
					for (int i = 0; i < hook_list.Count; ++i)
					{
						ShopInfo item = new ShopInfo (hook_list [i], ShopInfo.SHOP_INFO_TYPE_ETC, ShopInfo.SHOP_CATEGORY.HOOK.GetHashCode(), itemResource);
						ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
					}

					JsonData stamina_list = jsonData[Param.ETC_LIST] ;
					for (int i = 0; i < stamina_list.Count; ++i)
					{
						ShopInfo item = new ShopInfo (stamina_list [i], ShopInfo.SHOP_INFO_TYPE_ETC,ShopInfo.SHOP_CATEGORY.ETC.GetHashCode(), itemResource);
						ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
					}	

					JsonData costume_list = jsonData[Param.COSTUME_LIST];
					for (int i = 0; i < costume_list.Count; ++i)
					{
						ShopInfo item = new ShopInfo (costume_list [i], ShopInfo.SHOP_INFO_TYPE_ITEM, ShopInfo.SHOP_CATEGORY.COSTUME.GetHashCode(), itemResource);
						ShopDatabase.Instance.GetShopDictionary ().Add (item.item.itemSeq + string.Empty, item);
					}

					JsonData package_list = jsonData[Param.PACKAGE_LIST];
					for (int i = 0; i < package_list.Count; ++i)
					{
						ShopInfo item = new ShopInfo (package_list [i], ShopInfo.SHOP_INFO_TYPE_ETC, ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode(), itemResource);
						ShopDatabase.Instance.GetShopDictionary ().Add (item.shopItemSeq + string.Empty, item);
					}
					// Slots are rebuilt from the refreshed dictionary; status values other than 0
					// leave the current slots untouched.
					SetShopInfo();

					break;
				case 103:

					break;
				case 301:

					break;
				}

			}else if(resultCode == NetworkData.RESULT_ERROR)
			{
			}else if(resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}

			

			
		};

		request.GET (NetworkData.URL_VIEWSTORE, param, 0);
	}

	/// <summary>
	/// True while a mileage reward request is in flight; OnClickGetMileageReward sets it and the
	/// callback clears it.
	/// </summary>
	private bool isServer = false;
	private void RequestGetMileageReward()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add (Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);


		// The progress indicator is shown on the parent, and the callback hides it again with
		// Statics.StopProgress.
		Statics.ShowProgress(this.transform.parent);

		ServerRequest request 	= new ServerRequest (this, this.transform.parent);
		request.OnDone		 	= (WWW www, int resultCode) => 
		{
			if (resultCode == NetworkData.RESULT_OK)
			{

				JsonData jsonData 	= JsonMapper.ToObject (www.text.Trim());
				int status			= -1;

				Int32.TryParse(jsonData[Param.STATUS].ToString(), out status);

				Debug.Log("URL_VIEWSTORE status : " + status );	

				switch (status)
				{
				case -1:

					break;
				case 0:

					if (jsonData.Keys.Contains(Param.ITEM_SEQ))
					{
						int itemSeq = int.Parse(jsonData[Param.ITEM_SEQ].ToString());
						string text = string.Format(Localization.Instance.Get("common_popup_post_reward")
							, ItemDatabase.Instance.GetAllItemDictionary()[itemSeq].getPrintName());
						string title = Localization.Instance.Get("common_alarm");

						// This compares the mileage held before the response is applied below, so
						// reaching the 6000 cap shows the special item popup and any lower tier
						// shows the plain item popup.
						if (UserInfo.Instance().mileage == 6000)
						{
							SpecialItemPopup popup  = SpecialItemPopup.Create(transform.parent); 

							SpecialItemPopup.OnDialogSelect OnDialogSelect 	= (SpecialItemPopup.RESULT_TYPE resultType) => {
								if (resultType == SpecialItemPopup.RESULT_TYPE.TOUCH) {
									popup.Close();
								} 
							};

							popup.SetItemInfo(itemSeq);
							popup.ShowDialog(text, OnDialogSelect, title);
						}
						else
						{
							PopupTypeC popup  = PopupTypeC.Create(transform.parent); 

							PopupTypeC.OnDialogSelect OnDialogSelect 	= (PopupTypeC.RESULT_TYPE resultType) => {
								if (resultType == PopupTypeC.RESULT_TYPE.TOUCH) {
									popup.close();
								} 
							};

							popup.SetItemInfo(itemSeq);
							popup.ShowDialog(PopupTypeC.POPUP_TYPE.ITEM, PopupTypeC.POPUP_BTN_TYPE.TOUCH, text
								, OnDialogSelect, string.Empty, false, title);
						}
					}


					// Mileage comes from the response when present and becomes 0 otherwise; the
					// gauge is redrawn afterwards.
					if (jsonData.Keys.Contains(Param.MILEAGE))
					{
						UserInfo.Instance ().mileage = int.Parse(jsonData[Param.MILEAGE].ToString());
					}else
					{
						UserInfo.Instance ().mileage = 0;
					}

					SetMileageUI ();

					break;
				}

			}else if(resultCode == NetworkData.RESULT_ERROR)
			{
			}else if(resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}

			// Runs for every result code, so a failed or timed-out request also unlocks the button
			// and hides the progress indicator.
			isServer = false;
			Statics.StopProgress();
		};

		request.POST (NetworkData.URL_GET_MILEAGEREWARD_M, param);
	}
}
