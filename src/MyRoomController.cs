/*
 * Runs the my-room screen, where the player sees the equipped character, the equipment slots,
 * stats, skills and the rod, costume and etc inventory grids. ShowMyRoom is the entry point: it
 * resets tab state, loads the inventory from the server or from UserInfo, fills the equip slots
 * through SetMyItem, spawns or moves the preview character and starts a touch-rotation coroutine.
 * Three dictionaries hold the unworn items per tab, SetInventory fills them, and setInventoryItems
 * rebuilds a grid from them, so a change to a dictionary needs a grid rebuild or slot update after
 * it. The screen is left through moveBack, ShowShop or backSetting, which hide the character and
 * camera and hand control back through backDelegate. The code can run under a LobbyController or a
 * GameManager, and most methods branch on which of the two is set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using renrira;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyRoomController : MonoBehaviour {
	
	/// <summary>
	/// Each value's int, read through GetHashCode, indexes statusTextList, so the inspector array
	/// must hold the stat texts in this order.
	/// </summary>
	public enum MYROOM_STATUS_LIST{
		FISHING_GRADE,
		ATK,
		ADD_DAMAGE,
		STR,
		DEX,
		FISHING_LINE_LENGTH,
		REEL_SPEED,
		CRITICAL,
		CRITICAL_DAMAGE,
		FULL_ADD,
		BIG_FISH_RATE,
		EXP_ADD,
		COIN_ADD,
	}
	
	/// <summary>
	/// The int values index bottomTabList and are what selectBottomTab stores.
	/// </summary>
	public enum EQUIP_BOTTOM_TAB{
		CHARACTER,
		DETAIL,
		SKILL
	}
	
	/// <summary>
	/// Values 0 to 2 equal the first three EQUIP_INVENTORY_INDEX values, so a sub tab index also
	/// serves as an inventoryGrid index and as the tab index for getGridDictionaryToTabIndex.
	/// </summary>
	public enum EQUIP_SUB_TAB{
		ROD,
		COSTUME,
		ETC
	}
	
	/// <summary>
	/// BATTLE_FISH is 3; getGridDictionaryToTabIndex has no case for 3 and returns null for it.
	/// </summary>
	public enum EQUIP_INVENTORY_INDEX{
		EQUIP_ROD,
		EQUIP_COSTUME,
		ETC,
		BATTLE_FISH
	}
	
	public enum BATTLE_FISH_INVENTORY_INDEX{
		FIRST_FISH,
		SECOND_FISH,
		THIRD_FISH
	}

	/// <summary>
	/// Run by moveBack and backSetting to hand control back to whatever opened this screen.
	/// </summary>
	public delegate void BackDelegate();
	
	public GameObject itemPrefab;
	/// <summary>
	/// Sent as EXTEN_SEQ by requestAddSlot; GetInventoryType maps these two values to their popup
	/// text.
	/// </summary>
	private readonly int ADD_SLOT_STORE_SEQ_EQUIP = 1;
	private readonly int ADD_SLOT_STORE_SEQ_BATTLE_FISH = 2;
	
	/// <summary>
	/// Indexed by EQUIP_BOTTOM_TAB; OnClickBottomTab refuses a tab whose controller is disabled.
	/// </summary>
	public CommonTabController[] bottomTabList;
	public GameObject bottomCharacterMenu;
	public GameObject bottomItemMenu;
	public GameObject bottomSideMenu;
	public GameObject bottomTempInvenButton;
	public GameObject bottomTempInvenMenu;
	
	public GameObject statusDetailPanel;
	public GameObject skillPanel;

	/// <summary>
	/// Parallel arrays indexed by sub tab or inventory index; each grid's children are ItemSlot
	/// objects that setInventoryItems destroys and recreates.
	/// </summary>
	public GameObject[] equipSubPanel;
	public GameObject[] inventoryGrid;
	/// <summary>
	/// Indexed by getSlotIndexToItemInfo, which returns 0 to 4 (rod, line, lure, costume, master),
	/// so the array needs at least five entries.
	/// </summary>
	public ItemSlot[] equipItemSlotList;
	public GameObject groupEquipItemsLock;
	public CommonTabController[] equipSubTabList;
	/// <summary>
	/// CheckTabNewMark reads inventoryGrid[i] for every entry here, so inventoryGrid must be at
	/// least as long.
	/// </summary>
	public GameObject[] go_tabNew;
	
	public Text[] statusTextList;
	
	public Text textUserLevel;
	public Text textUserCurrentExp;
	public Text textUserMaxExp;
	public Image imageUserExp;
	
	/// <summary>
	/// The arrays are 0-based per skill slot while UserInfo.skillDic is keyed from 1, so slot i
	/// shows the skill stored under key i + 1.
	/// </summary>
	[System.Serializable]
	public class SkillInfoUI {
		public Text textUserSkillPoint;			// 유저 스킬 포인트
		public GameObject[] skillSelectImage;	// 스킬 선택 이미지
		public GameObject[] skillLockIcons;		// 자물쇠 아이콘
		public Animator[] anim_skillUp;			// 스킬 이펙트
		public Text[] txt_skillLevel;			// 스킬 레벨

		public Text textSelectSkillName;		// 하단 스킬 명
		public Text textSelectSkillCount;		// 하단 스킬 레벨
		public Text textSelectSkillComment;		// 하단 스킬 설명
		public Text textSelectSkillLevelUpSkillPoint;		// 하단 스킬 레벨업에 필요한 포인트

		public GameObject invisibleButton;		// SkillOneTouchPanel
	}
	public SkillInfoUI skillInfo;
	/// <summary>
	/// Key into skillDic, counted from 1; stays 0 until SetSkillInfo or OnClick_Skill selects a
	/// skill.
	/// </summary>
	private int selectSkillSeq = 0;

	public Button makeButton;
	public Button powerUpButton;
	public Button decompositionButton;
	public Button sellButton;
	public Text textTip;
	
	public GameObject popup;
	public GameObject	popupBg;
	
	public ItemDetailPopup selectItemDetailPopup;
	public ItemMakeController itemMakeController;

	public Text textItemCurrentCount;
	public Text textItemMaxCount;
	
	/// <summary>
	/// The preview model; setCharacterCostume may destroy it and spawn a new one, so other code
	/// should read this field again instead of keeping the old reference.
	/// </summary>
	[HideInInspector]
	public Character character;
	private Transform characterTr;

	public GameObject costumeCamera;
	public GameObject particleCamera;
	public GameObject bg;
	
	/// <summary>
	/// -1 means no bottom tab yet, so the first OnClickBottomTab hides nothing before showing its
	/// panel.
	/// </summary>
	[HideInInspector]
	public int selectBottomTab = -1;
	/// <summary>
	/// -1 lets OnClickEquipSubTab open any tab and skip closing a previous panel; ShowMyRoom resets
	/// it on each visit.
	/// </summary>
	private int selectEquipSubType = -1;

	/// <summary>
	/// Mirrors the sub tab last opened; OnClick_addSlot passes it to addSlot.
	/// </summary>
	[HideInInspector]
	public int inventoryType = -1;
	
	/// <summary>
	/// Unworn items per tab. RemoveItem and RemoveItems treat the keys as invenSeq, or as myFishSeq
	/// for battle fish.
	/// </summary>
	Dictionary<int, ItemInfo> equipRodDictionary = new Dictionary<int, ItemInfo>();
	Dictionary<int, ItemInfo> equipCostumeDictionary = new Dictionary<int, ItemInfo>();
	Dictionary<int, ItemInfo> etcDictionary = new Dictionary<int, ItemInfo>();
	
	/// <summary>
	/// Makes OnCompleteRequestGetInven run SetMyItem only on its first call for this component.
	/// </summary>
	private bool isDataSet = false;
	private string lastSelectName;
	
	public LobbyController lobbyController;
	[HideInInspector]
	public GameManager gameManager;
	public BackDelegate backDelegate;
	
	private bool isOnStatusToggle = false;
	
	public void SetLobbyController(LobbyController lobbyController){
		this.lobbyController = lobbyController;
	}
	
	public void SetGameManager(GameManager gameManager){
		this.gameManager = gameManager;
	}
	
	/// <summary>
	/// When true, moveBack loads the previous scene instead of restoring the lobby or game UI.
	/// </summary>
	private bool directEnter = false;
	
	public void ShowMyRoom(BackDelegate backDelegate, bool directEnter = false){
		// Clears any running progress indicator and shows one on this screen while the setup below
		// runs; it is stopped again near the end.
		Statics.StopProgress();
		Statics.ShowProgress(transform);
		popupBg.SetActive(false);
		gameObject.SetActive(true);
		
		this.directEnter = directEnter;
		this.backDelegate = backDelegate;
		
		if(lobbyController != null)	{
			// Registers ShopItemBuyDelegate so a purchase made in the shop reloads this screen's
			// equip slots and grids.
			lobbyController.shopController.SetMyRoomItemBuyDelegate(new ShopController.ItemBuyDelegate(ShopItemBuyDelegate));
		}
		if(gameManager != null)	{
			gameManager.shopController.SetMyRoomItemBuyDelegate(new ShopController.ItemBuyDelegate(ShopItemBuyDelegate));
			gameManager.ui.go_panel.SetActive(false);
			gameManager.ui.go_potions.SetActive(false);
		}
		
		for(int i = 0; i < equipSubPanel.Length; i++){
			equipSubPanel[i].gameObject.SetActive(false);
		}
		
		// Resetting to -1 makes the OnClickEquipSubTab call inside the inventory load open the rod
		// tab even if it was the tab shown on the last visit.
		inventoryType = -1;
		selectEquipSubType = -1;
		isInventoryRefreshNewItem = false;
		
		// The male character with an empty player item dictionary requests the inventory from the
		// server and continues in OnCompleteRequestGetInven when the reply arrives; every other
		// case uses the cached UserInfo items at once.
		if(UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode()
			&& ItemDatabase.Instance.GetPlayerItemInfoDictionary().Count == 0) {
			print("?????");
			ViewInven();
		} else {
			OnCompleteRequestGetInven(1);
		}

		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MY_ROOM, true);
		
		SetDragThreshold();
		
		// Item definitions are loaded only when none are loaded yet.
		if(ItemDatabase.Instance.GetAllItemDictionary().Count == 0) {
			ItemDatabase.Instance.ItemDataSet();
		}

		// Runs after the inventory load and clears every equip slot while rebinding its click
		// handler; SetMyItem then refills the slots from worn items, so entries left from an
		// earlier visit are wiped first.
		InitEquipItem();
		
		SetMyItem(this);
		setStatus();
		SetSkillInfo();

		// Both load-scene markers are zeroed on entry; requestAddSlot later sets loadSceneType
		// before opening the shop.
		Statics.loadSceneType = 0;
		Statics.loadSceneTypeSub = 0;

		string[] costumeAssetBundleInfo = Statics.costumeDatas[0].Split('/');
		string charName = costumeAssetBundleInfo[1];

		// The game scene uses one spawn position and rotation, other scenes another, and within
		// each scene the male and female models differ only in height; changeCameraCostumeView
		// restores these same values, so change both places together.
		if(Application.loadedLevelName.Equals("4_game")) {
			if(UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode()) {
				// A new character is marked as not being a game character, gets OnCreateCharacter
				// to start its stand loop once created, and is given the equipped rod; an existing
				// one only has its transform reset.
				if(character == null) {
					character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), null, new Vector3(-0.5f,98.78f,2.77f),new Vector3(0f,157.9f,0f), Vector3.one).GetComponent<Character>();
					character.isNoGameCharacter = true;
					character.SetOnCreateCharacterDelegate(OnCreateCharacter);
					character.ChangeRod(UserInfo.Instance().equipRod.item.itemSeq);
				} else {
					character.transform.position = new Vector3(-0.5f,98.78f,2.77f);
					character.transform.eulerAngles = new Vector3(0f, 157.9f, 0f);
				}
			} else {
				if(character == null) {
					character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), null, new Vector3(-0.5f,98.74f,2.77f),new Vector3(0f,157.9f,0f), Vector3.one).GetComponent<Character>();
					character.isNoGameCharacter = true;
					character.SetOnCreateCharacterDelegate(OnCreateCharacter);
					character.ChangeRod(UserInfo.Instance().equipRod.item.itemSeq);
				} else {
					character.transform.position = new Vector3(-0.5f, 98.74f, 2.77f);
					character.transform.eulerAngles = new Vector3(0f, 157.9f, 0f);
				}
			}
			character.gameObject.SetActive(true);
			print("character.isNoGameCharacter - " + character.isNoGameCharacter);
		} else {
			if(UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode()) {
				if(character == null) {
					character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), null, new Vector3(-0.5f,-1.22f,2.77f),new Vector3(0f,181.62f,0f), Vector3.one).GetComponent<Character>();
					character.isNoGameCharacter = true;
					character.SetOnCreateCharacterDelegate(OnCreateCharacter);
					character.ChangeRod(UserInfo.Instance().equipRod.item.itemSeq);
				} else {
					character.transform.position = new Vector3(-0.5f,-1.22f,2.77f);
					character.transform.eulerAngles = new Vector3(0f, 181.62f, 0f);
				}
			} else {
				if(character == null) {
					character = CharacterManager.Instance.SetCharacter(UserInfo.Instance().GetCharPrefabName(), null, new Vector3(-0.5f,-1.26f,2.77f),new Vector3(0f,181.62f,0f), Vector3.one).GetComponent<Character>();
					character.isNoGameCharacter = true;
					character.SetOnCreateCharacterDelegate(OnCreateCharacter);
					character.ChangeRod(UserInfo.Instance().equipRod.item.itemSeq);
				} else {
					character.transform.position = new Vector3(-0.5f, -1.26f, 2.77f);
					character.transform.eulerAngles = new Vector3(0f, 181.62f, 0f);
				}
			}
			
			// In the lobby the lobby UI is hidden and its canvas put in overlay mode;
			// changeParticleCamera and changeCameraCostumeView later switch that canvas between
			// modes.
			if(lobbyController != null) {
				lobbyController.LobbyUISetActive(false);
				Canvas c = (Canvas)lobbyController.gameObject.GetComponent(typeof(Canvas));
				c.renderMode = RenderMode.ScreenSpaceOverlay;
			}
			character.gameObject.SetActive(true);
		}
		
		// Selects the character bottom tab; the rod sub tab call does nothing when the inventory
		// load above already opened the rod tab.
		OnClickBottomTab(EQUIP_BOTTOM_TAB.CHARACTER.GetHashCode());
		OnClickEquipSubTab(EQUIP_SUB_TAB.ROD.GetHashCode());
		
		costumeCamera.SetActive(true);
	
		bg.SetActive(true);

		// Started by name so ShopBackDelegate can stop it by the same name.
		StartCoroutine("IEnum_inputCheck");
		
		character.anim.Play("m_stand_loop");

		Statics.StopProgress();
		// In the game's EQUIP_ROD tutorial at the TOUCH_ROD step, highlights the rod and points
		// the finger at the first slot of the rod grid, so that grid must already hold slots.
		if(Statics.IsTutorial())
		{
			if(gameManager != null)
			{
				if(gameManager.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD)
				{
					if(gameManager.tutorialManager.GetEquipTutorialStep() == TutorialManager.EQUIP_TUTORIAL_STEP.TOUCH_ROD)
					{
						gameManager.tutorialManager.RodItemOn(true);
						gameManager.tutorialManager.SetOnFinger(GetItemSlots(0)[0].transform, new Vector3(52, -35, 0));
					}
				} 
			}
		}


		// Shows the make button's new mark from the UserInfo flag, then sets each tab's new mark
		// from the slots currently in its grid.
		go_makeNew.SetActive(UserInfo.Instance().IsNewMAKE);

		CheckTabNewMark();


		// In the lobby ITEM tutorial, reaching this screen completes the TOUCH_MY_BAG_ICON step.
		if(Statics.IsTutorial()) {
			if(lobbyController != null)
			{
				if(lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.ITEM)
				{
					if(lobbyController.tutorialManager.GetItemTutorialStep() == TutorialManager.ITEM_STEP.TOUCH_MY_BAG_ICON)
					{
						lobbyController.tutorialManager.SetItemTutorialNextStep();
					}
				} 
			}
		}
	}
	
	/// <summary>
	/// Escape or Backspace is offered first to the item detail popup, then to the make controller;
	/// when both checkBackKey calls return false the screen closes through moveBack.
	/// </summary>
	void Update(){ 
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace)) {
			if(selectItemDetailPopup.checkBackKey()) {
			} else if(itemMakeController.checkBackKey()) {
			} else {
				moveBack();
			}
        }
    }

	public void moveBack() {
		print("moveBack");
		CloseAllPopup();
		// On a normal entry the lobby or game UI is restored, the character, background and camera
		// are hidden, and the lobby ITEM tutorial advances from its BACK step; on a direct entry
		// the previous scene is loaded instead.
		if(!directEnter) {
			if(lobbyController != null) {
				lobbyController.LobbyUISetActive(true);
			}
			if(character != null) {
				character.gameObject.SetActive(false);
			}
			if(gameManager != null) {
				gameManager.ui.go_panel.SetActive(true);
				gameManager.ui.go_potions.SetActive(true);
				
				gameManager.CheckMenuNew();
			}
		
			bg.SetActive(false);

			costumeCamera.SetActive(false);

			if(Statics.IsTutorial()) {
				if(lobbyController != null)
				{
					if(lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.ITEM)
					{
						if(lobbyController.tutorialManager.GetItemTutorialStep() == TutorialManager.ITEM_STEP.BACK)
						{
							lobbyController.tutorialManager.SetItemTutorialNextStep();
							lobbyController.CheckTutorial();
						}
					} 
				}
			}

			// backDelegate is called before this object is deactivated; ShowMyRoom must have been
			// given a non-null delegate, since calling a null one throws.
			backDelegate();
			gameObject.SetActive(false);
		} else {
			Statics.LoadBeforeScene(transform);
		}
	}
	
	/// <summary>
	/// A shorter exit than moveBack: it closes no popups, restores no lobby or game UI and skips
	/// the tutorial, only hiding the character and camera before handing back.
	/// </summary>
	public void backSetting() {
		if(character != null) {
			character.gameObject.SetActive(false);
		}

		costumeCamera.SetActive(false);
		backDelegate();
		gameObject.SetActive(false);
	}
	
	public void OnClickTopButtonDelegate(int type) {
		// All four currency buttons open the shop; OPTION does nothing here.
		switch((TOP_MENU_TYPE)type) {
			case TOP_MENU_TYPE.FISHHOOK:
				ShowShop();
				break;
			case TOP_MENU_TYPE.COIN:
				ShowShop();
				break;
			case TOP_MENU_TYPE.CASH:
				ShowShop();
				break;
			case TOP_MENU_TYPE.EMERALD:
				ShowShop();
				break;
			case TOP_MENU_TYPE.OPTION:
				break;
			case TOP_MENU_TYPE.BACK:
				print("Back");
				// In the game's EQUIP_ROD tutorial at STEP_UPDATE, leaving is deferred: the
				// tutorial advances and, when it reports done, OnDoneTutorial leaves and starts
				// the boss tutorial. Every other case leaves at once.
				if(Statics.IsTutorial()) {
					if(gameManager != null) {
						if(gameManager.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD) {
							if(gameManager.tutorialManager.GetEquipTutorialStep() == TutorialManager.EQUIP_TUTORIAL_STEP.STEP_UPDATE) {
								gameManager.tutorialManager.SetOnDone(OnDoneTutorial);
								gameManager.tutorialManager.SetEquipRodTutorialNextStep();
							} else {
								moveBack();
							}
						} else {
							moveBack();
						}
					} else {
						moveBack();
					}
				} else {
					moveBack();
				}
				break;
			case TOP_MENU_TYPE.MAIL:
				// The post screen returns through ShopBackDelegate, which reactivates this screen
				// and its character.
				CloseAllPopup();
				if(lobbyController != null) {
					lobbyController.postController.ShowPost(ShopBackDelegate);
				}
				if(gameManager != null) {
					gameManager.scenePopupControllers.postController.ShowPost(ShopBackDelegate);
				}
				break;
			case TOP_MENU_TYPE.TEST:
				// Reloads the inventory like ShowMyRoom does, but requests it whenever the player
				// item dictionary is empty, without the gender check.
				if(ItemDatabase.Instance.GetPlayerItemInfoDictionary().Count == 0) {
					ViewInven();
				} else {
					OnCompleteRequestGetInven(1);
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Registered only on the game path of the BACK button, so gameManager is set when this runs.
	/// </summary>
	private void OnDoneTutorial() {
		moveBack();
		gameManager.BossTutorialInit();
	}
	
	/// <summary>
	/// Hides the character and this screen and tells the shop that this screen came before it; the
	/// shop's back action calls ShopBackDelegate. The lobby turns its UI camera on, the game
	/// switches to its shop camera.
	/// </summary>
	public void ShowShop() {
		print("shopControllershopControllershopControllershopControllershopController");
		CloseAllPopup();
		character.gameObject.SetActive(false);
		gameObject.SetActive(false);
		if(lobbyController != null) {
			lobbyController.shopController.SetBeforeScene(SeceneInfo.SECENE_MY_ROOM);
			lobbyController.shopController.ShowShop(ShopBackDelegate);
			lobbyController.lobbyUI.camera.SetActive(true);
		}
		costumeCamera.SetActive(false);

		if(gameManager != null)	{
			gameManager.setShopCamera(true);
			gameManager.shopController.SetBeforeScene(SeceneInfo.SECENE_MY_ROOM);
			gameManager.shopController.ShowShop(ShopBackDelegate);
		}
	}
	
	/// <summary>
	/// Closes popups and hides the character and this screen.
	/// </summary>
	public void MoveMake() {
		CloseAllPopup();
		
		character.gameObject.SetActive(false);
		gameObject.SetActive(false);
		if(lobbyController != null) {
		}
	}
	
	/// <summary>
	/// Maps ROD, COSTUME and ETC to the inventory index of the same value; any other input returns
	/// 0, the rod index.
	/// </summary>
	private int getInvenIndexToEquipSubTabIndex(int tabIndex) {
		int listType = 0;
		if(tabIndex == EQUIP_SUB_TAB.ROD.GetHashCode()) {
			listType = EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode();
		} else if(tabIndex == EQUIP_SUB_TAB.COSTUME.GetHashCode()) {
			listType = EQUIP_INVENTORY_INDEX.EQUIP_COSTUME.GetHashCode();
		} else if(tabIndex == EQUIP_SUB_TAB.ETC.GetHashCode()) {
			listType = EQUIP_INVENTORY_INDEX.ETC.GetHashCode();
		}
		return listType;
	}
	
	/// <summary>
	/// Closes the power-up, compose and upgrade popups, then the detail popup itself with false,
	/// then the sell or decomposition list.
	/// </summary>
	public void CloseAllPopup() {
		selectItemDetailPopup.powerUpPopup.Close();
		selectItemDetailPopup.composePopup.Close();
		selectItemDetailPopup.upgradePopup.Close();
		selectItemDetailPopup.Close(false);

		sellDecompositionListPopup.Close();
	}

	/// <summary>
	/// Ignored when the tab is already selected, during item select mode, or when the tab is
	/// disabled. The character tab shows the model and hides popupBg; the others do the reverse.
	/// Example: CHARACTER to DETAIL hides the model, shows popupBg, refreshes the stats and shows
	/// the detail panel.
	/// </summary>
	public void OnClickBottomTab(int type) {
		if(selectBottomTab != type && !isItemSelectMode) {
			if(!bottomTabList[type].enabled) {
				return;
			}
			switch((EQUIP_BOTTOM_TAB)selectBottomTab) {
				case EQUIP_BOTTOM_TAB.CHARACTER:
					character.gameObject.SetActive(false);
					popupBg.SetActive(true);
					break;
				case EQUIP_BOTTOM_TAB.DETAIL:
					statusDetailPanel.SetActive(false);
					break;
				case EQUIP_BOTTOM_TAB.SKILL:
					skillPanel.SetActive(false);
					break;
			}
			selectBottomTab = type;
			switch((EQUIP_BOTTOM_TAB)selectBottomTab) {
				case EQUIP_BOTTOM_TAB.CHARACTER:
					popupBg.SetActive(false);
					character.gameObject.SetActive(true);
					break;
				case EQUIP_BOTTOM_TAB.DETAIL:
					setStatus();
					statusDetailPanel.SetActive(true);
					break;
				case EQUIP_BOTTOM_TAB.SKILL:
					skillPanel.SetActive(true);
					break;
			}
			
			// Turns the chosen tab on and every other tab that is on off, so only one tab shows as
			// on.
			bottomTabList[type].setTab(true);
	
			for(int i = 0; i < bottomTabList.Length; i++) {
				if(type != i && bottomTabList[i].isOn) {
					bottomTabList[i].setTab(false);
				}
			}
		}
	}

	/// <summary>
	/// Set by SetOnDetailClose; the next sub tab switch passes it to the detail popup's Close and
	/// then clears it.
	/// </summary>
	private bool isPowerUp = false;
	
	public void SetOnDetailClose() {
		isPowerUp = true;
	}
	
	public void OnClickEquipSubTab(int type) {
		// The tap sound plays on every call, even when the guards below ignore the switch.
		if(SoundManager.ins != null) {
			SoundManager.ins.PlaySound("FX_UI_BT_Tap");
		}

		// Ignored when the tab is already open, during item select mode, while the upgrade popup
		// is shown, or when the tab is disabled.
		if(selectEquipSubType != type && !isItemSelectMode && !selectItemDetailPopup.upgradePopup.gameObject.activeSelf) {
			if(!equipSubTabList[type].enabled) {
				return;
			}
			UserInfo.Instance().setNewItem(type, false);
			
			// When the tab being left had its new flags cleared on opening, its grid is rebuilt
			// now so the new marks disappear from it.
			if(selectEquipSubType != -1) {	
				if(isInventoryRefreshNewItem) {
					setInventoryItems(getGridDictionaryToTabIndex(selectEquipSubType), selectEquipSubType, UserInfo.Instance().equipTabCount);
					isInventoryRefreshNewItem = false;
				}
				equipSubPanel[selectEquipSubType].gameObject.SetActive(false);
			}

			selectEquipSubType = type;
			equipSubPanel[selectEquipSubType].gameObject.SetActive(true);
			
			inventoryType = type;
			
			int grind = getInvenIndexToEquipSubTabIndex(selectEquipSubType);
			printItemCount();
			if(!isItemSelectMode) {
				selectItemDetailPopup.Close(isPowerUp);
			}
			
			equipSubTabList[type].setTab(true);
	
			for(int i = 0; i < equipSubTabList.Length; i++) {
				if(type != i && equipSubTabList[i].isOn) {
					equipSubTabList[i].setTab(false);
				}
			}
			
			// Clears isNew only in memory; the open grid is not rebuilt, so the marks stay visible
			// while the tab is open and vanish when it is left, through isInventoryRefreshNewItem.
			List<ItemInfo> itemList = new List<ItemInfo>(getGridDictionaryToTabIndex(type).Values);
			for(int i = 0; i < itemList.Count; i++) {
				if(itemList[i].isNew) {
					itemList[i].isNew = false;
					isInventoryRefreshNewItem = true;
				}
			}
			
			
			// Clears the stored new-item flag for this tab in UserInfo as well.
			switch((EQUIP_SUB_TAB)type) {
				case EQUIP_SUB_TAB.ROD:
					UserInfo.Instance().ClearNewSubInventoryItem(preferenceInfo.PREFER_NEW_SUB_ITEM_ROD);
					break;
				case EQUIP_SUB_TAB.COSTUME:
					UserInfo.Instance().ClearNewSubInventoryItem(preferenceInfo.PREFER_NEW_SUB_ITEM_COSTUME);
					break;
				case EQUIP_SUB_TAB.ETC:
					UserInfo.Instance().ClearNewSubInventoryItem(preferenceInfo.PREFER_NEW_SUB_ITEM_ETC);
					break;
			}
			
			isPowerUp = false;
		}
	}


	/// <summary>
	/// Shows the equip inventory count and maximum from UserInfo whichever tab is open, and shows
	/// the temporary inventory button only while its item count is above zero.
	/// </summary>
	public void printItemCount() {
		int maxCount = 0;
		int invenCount = 0;
		int maxSlotCount = 0;

		invenCount = UserInfo.Instance().getInventoryCount(UserInfo.INVENTORY_TYPE.EQUIP);
		maxCount = UserInfo.Instance().getMaxInventory(UserInfo.INVENTORY_TYPE.EQUIP);
		maxSlotCount =  UserInfo.Instance().extendEquipTabCount;


		textItemCurrentCount.text = string.Empty + invenCount;
		textItemMaxCount.text = string.Empty + maxCount;

		if(UserInfo.Instance().tempItemInvenCount > 0) {
			bottomTempInvenButton.SetActive(true);
		} else {
			bottomTempInvenButton.SetActive(false);
		}
	}

	private const float inchToCm = 2.54f;
	private EventSystem eventSystem;
	private const float dragThresholdCM = 0.5f;

	/// <summary>
	/// Converts 0.5 cm to pixels: at 326 dpi, 0.5 * 326 / 2.54 ≈ 64.2, stored as 64. A dpi of 0
	/// gives a threshold of 0. The EventSystem is looked up once and cached.
	/// </summary>
	void SetDragThreshold() {
		if(eventSystem != null) {
			eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm );
		} else {
			eventSystem = (EventSystem)FindObjectOfType(typeof(EventSystem));
			if(eventSystem != null) {
				eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm );
			}
		}
	}
	
	IEnumerator IEnum_inputCheck() {
		// Uses the main camera for raycasts, falling back to the costume camera when no main
		// camera exists.
		Camera cam = Camera.main;
		if(cam == null) {
			cam = costumeCamera.GetComponent<Camera>();
		}

		// Waits one second before reading the character transform.
		yield return new WaitForSeconds(1f);

		characterTr = character.transform;

		bool isFirstTouch = true;
		bool isFirstTouchIn = false;

		
		// Scales drag speed to a 1280-pixel reference width: on a 2560-wide display scaleX is 2,
		// so rotation is 5 / 2 = 2.5 degrees per unit of mouse axis.
		float scaleX = Display.main.systemWidth / 1280f;
		
		while(true) {
			// The first frame of a press raycasts up to 1000 units; only when it hits a collider
			// do later frames of the same press rotate the character.
			if (Input.GetMouseButton(0)) { 
				if(isFirstTouch) {
					isFirstTouch = false;
					Ray ray = cam.ScreenPointToRay(Input.mousePosition);
					
					if(Physics.Raycast(ray, 1000f)) {
						isFirstTouchIn = true;
					} else {
						isFirstTouchIn = false;
					}
				} else {
					if(isFirstTouchIn) {
						// Example at width 1280: Mouse X of 0.4 gives a.z = 0.4 * 5 = 2, so the
						// local y angle drops by 2 degrees that frame.
						Vector3 a = Vector3.forward * (Input.GetAxis("Mouse X")) * (5 / scaleX);
						
						float check = Math.Abs(Input.GetAxis("Mouse X"));
						if(check > 0) {
							characterTr.localEulerAngles = characterTr.localEulerAngles - new Vector3(0, a.z, 0);
						}
					}
				}
	        } 

			// Releasing a press that started on a collider plays the idle animation when the
			// release point also hits one; both flags reset for the next press.
			if(Input.GetMouseButtonUp(0)) {
				if(isFirstTouchIn) {
					Ray ray = cam.ScreenPointToRay(Input.mousePosition);
					if(Physics.Raycast(ray, 1000f)) {
						character.anim.Play("m_stand_idle");
					}
				}
				isFirstTouch = true;
				isFirstTouchIn = false;
			}
			yield return null;
		}			
	}
	
	/// <summary>
	/// Binds OnClickItemDelegate to each equip slot and empties it; SetMyItem fills the slots
	/// afterwards.
	/// </summary>
	private void InitEquipItem() {
		for(int i = 0; i < equipItemSlotList.Length; i++) {
			equipItemSlotList[i].setOnClickDelegate(OnClickItemDelegate);
			equipItemSlotList[i].ClearItemInfo();
			equipItemSlotList[i].MyRoomSlotInit();
		}
	}
	
	/// <summary>
	/// First registers every worn item in UserInfo through setEquip, then, for each worn equipped
	/// item, fills the equip slot chosen by getSlotIndexToItemInfo. Static, so it works through the
	/// passed instance.
	/// </summary>
	private static void SetMyItem(MyRoomController instance) {
		List<int> itemKeyList = new List<int>(UserInfo.Instance().getItems().Keys);
		
		for(int i = 0; i < itemKeyList.Count; i++) {
			ItemInfo itemInfo = UserInfo.Instance().getItems()[itemKeyList[i]];
			if(itemInfo.isWear) { 
				UserInfo.Instance().setEquip(itemInfo);
			}
		}
		
		List<ItemInfo> equipedItemList = UserInfo.Instance().getAllEquipItemInfo();
		for(int i = 0; i < equipedItemList.Count; i++) {
			ItemInfo itemInfo = equipedItemList[i];
			if(itemInfo.isWear){
				int index = instance.getSlotIndexToItemInfo(itemInfo);
				instance.equipItemSlotList[index].setEquipItemInfo(itemInfo);
				instance.equipItemSlotList[index].SetUse(true);
				instance.equipItemSlotList[index].SetItemInfoUI(itemInfo, true, true, false, true, true);
			}
		}

		ItemInfo costumeInfo = UserInfo.Instance().getEquipCostume();
		// Any exception while applying the costume is swallowed, so a missing costume or item does
		// not stop the status refresh below.
		try {
			instance.setCharacterCostume(costumeInfo.item);
		}catch(Exception e) {}
		
		instance.setStatus();
	}
	
	public void setStatus(){
		// Stats raised by an active potion are drawn in buffStatusColor, all others in white.
		Color originStatusColor = new Color(1f, 1f, 1f);
		
		Color buffStatusColor = new Color(69f/255f, 1.0f, 0f/255f);    // 녹색


		textUserLevel.text = UserInfo.Instance().level.ToString();
		textUserCurrentExp.text = string.Empty + UserInfo.Instance().exp;
		textUserMaxExp.text = string.Empty + UserInfo.Instance().levelUpExp;
		// Fill ratio of the exp bar: exp 30 with levelUpExp 120 gives 0.25.
		imageUserExp.fillAmount = (float)(UserInfo.Instance().exp)/(float)(UserInfo.Instance().levelUpExp);
		statusTextList[MYROOM_STATUS_LIST.FISHING_GRADE.GetHashCode()].text = UserInfo.Instance().getFishingGrade()+ string.Empty;
		
		statusTextList[MYROOM_STATUS_LIST.ATK.GetHashCode()].text = UserInfo.Instance().getAtk()+ string.Empty;
		if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.ATTACK) > 0) {
			statusTextList[MYROOM_STATUS_LIST.ATK.GetHashCode()].color = buffStatusColor;
		} else {
			statusTextList[MYROOM_STATUS_LIST.ATK.GetHashCode()].color = originStatusColor;
		}
		
		
		statusTextList[MYROOM_STATUS_LIST.ADD_DAMAGE.GetHashCode()].text = UserInfo.Instance().getAddDamage()+ string.Empty;
		statusTextList[MYROOM_STATUS_LIST.STR.GetHashCode()].text = UserInfo.Instance().getStr()+ string.Empty;
		if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.STR) > 0) {
			statusTextList[MYROOM_STATUS_LIST.STR.GetHashCode()].color = buffStatusColor;
		} else {
			statusTextList[MYROOM_STATUS_LIST.STR.GetHashCode()].color = originStatusColor;
		}
		
		
		statusTextList[MYROOM_STATUS_LIST.DEX.GetHashCode()].text = UserInfo.Instance().getDex()+ string.Empty;
		if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.DEX) > 0) {
			statusTextList[MYROOM_STATUS_LIST.DEX.GetHashCode()].color = buffStatusColor;
		} else {
			statusTextList[MYROOM_STATUS_LIST.DEX.GetHashCode()].color = originStatusColor;
		}
		
		
		statusTextList[MYROOM_STATUS_LIST.FISHING_LINE_LENGTH.GetHashCode()].text = UserInfo.Instance().getFishingLineLength()+ "M";
		
		if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.LINE_LENGTH) > 0) {
			statusTextList[MYROOM_STATUS_LIST.FISHING_LINE_LENGTH.GetHashCode()].color = buffStatusColor;
		} else {
			statusTextList[MYROOM_STATUS_LIST.FISHING_LINE_LENGTH.GetHashCode()].color = originStatusColor;
		}
		
		
		statusTextList[MYROOM_STATUS_LIST.REEL_SPEED.GetHashCode()].text = UserInfo.Instance().getReelSpeed()+ "%";
		
		statusTextList[MYROOM_STATUS_LIST.CRITICAL.GetHashCode()].text = UserInfo.Instance().getCritical()+ "%";
		if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.CRI) > 0) {
			statusTextList[MYROOM_STATUS_LIST.CRITICAL.GetHashCode()].color = buffStatusColor;
		} else {
			statusTextList[MYROOM_STATUS_LIST.CRITICAL.GetHashCode()].color = originStatusColor;
		}
		
		
		statusTextList[MYROOM_STATUS_LIST.CRITICAL_DAMAGE.GetHashCode()].text = UserInfo.Instance().getCriticalDamage() + "%";
		if(UserInfo.Instance().getPotionBuff(Item.STATUS_TYPE.CRI_DMG) > 0) {
			statusTextList[MYROOM_STATUS_LIST.CRITICAL_DAMAGE.GetHashCode()].color = buffStatusColor;
		} else {
			statusTextList[MYROOM_STATUS_LIST.CRITICAL_DAMAGE.GetHashCode()].color = originStatusColor;
		}
		
		
		statusTextList[MYROOM_STATUS_LIST.FULL_ADD.GetHashCode()].text = UserInfo.Instance().GetPull() + "%";
		// Shows the base rate plus the potion rate, so 5 and 3 show as 8% in green.
		statusTextList[MYROOM_STATUS_LIST.BIG_FISH_RATE.GetHashCode()].text = (UserInfo.Instance().getBigFishRate() + UserInfo.Instance().getPotionBigFishRate()) +  "%";
		if(UserInfo.Instance().getPotionBigFishRate() > 0) {
			statusTextList[MYROOM_STATUS_LIST.BIG_FISH_RATE.GetHashCode()].color = buffStatusColor;
		} else {
			statusTextList[MYROOM_STATUS_LIST.BIG_FISH_RATE.GetHashCode()].color = originStatusColor;
		}
		
		statusTextList[MYROOM_STATUS_LIST.EXP_ADD.GetHashCode()].text = UserInfo.Instance().GetExpBonus()+ "%";
		
		statusTextList[MYROOM_STATUS_LIST.COIN_ADD.GetHashCode()].text = UserInfo.Instance().GetCoinBonus() + "%";
	}
	
	/**
	 * @brief 스킬 리스트 세팅
	 * @param void
	 * @return void
	 */
	public void SetSkillInfo() {
		// Slots below the number of skillDic entries are unlocked and show the level of key i + 1;
		// with 2 entries, slots 0 and 1 show keys 1 and 2 and the rest stay locked. Every level-up
		// effect is hidden.
		Dictionary<int, UserInfo.SkillInfo> skillInfoDic = UserInfo.Instance().skillDic;

		for(int i=0 ; i < UserInfo.SKILL_COUNT ; i++)
		{
			if(i < skillInfoDic.Count)
			{
				// Lock icon
				skillInfo.skillLockIcons[i].SetActive(false);

				skillInfo.txt_skillLevel[i].text = "+" + skillInfoDic[i+1].level;
			}else{
				// Lock icon
				skillInfo.skillLockIcons[i].SetActive(true);
			}

			//Skill up effect
			skillInfo.anim_skillUp[i].gameObject.SetActive(false);
		}

		skillInfo.textUserSkillPoint.text = UserInfo.Instance().skillPoint.ToString();


		// Selects the first skill only when at least one skill exists, since selectSkillInfo reads
		// skillDic by key.
		if(0 < skillInfoDic.Count) {
			selectSkillInfo(1);
		}
	}


	/// <summary>
	/// Selection is blocked while a level-up request or its effect is pending.
	/// </summary>
	public void OnClick_Skill(int skill){
		if (isSkillUpAnim) {
			return;
		}

		selectSkillInfo (skill);
	}

	/// <summary>
	/// skillIndex is a skillDic key counted from 1; a key not in the dictionary throws
	/// KeyNotFoundException.
	/// </summary>
	public void selectSkillInfo (int skillIndex){

		selectSkillSeq = skillIndex;
		UserInfo.SkillInfo skillInfo = UserInfo.Instance ().skillDic [skillIndex];

		for (int i = 0; i < UserInfo.SKILL_COUNT; i++) {
			if (i + 1 == skillIndex) {
				this.skillInfo.skillSelectImage [i].SetActive (true);
			} else {				
				this.skillInfo.skillSelectImage [i].SetActive (false);
			}
		}

		this.skillInfo.textSelectSkillName.text = skillInfo.name;

		// 50 is only used for the level text here.
		int maxLevel = 50;
		this.skillInfo.textSelectSkillCount.text = string.Format("<color=#FFD800FF>{0}</color>/{1}", skillInfo.level, maxLevel);
		this.skillInfo.textSelectSkillLevelUpSkillPoint.text = skillInfo.levelUpPoint.ToString();

		this.skillInfo.textSelectSkillComment.text = skillInfo.PrintDescrition();
		// When the next level costs more than the player's points, for example 3 against 2,
		// invisibleButton is shown; otherwise it is hidden.
		if (skillInfo.levelUpPoint > UserInfo.Instance ().skillPoint) {
			this.skillInfo.invisibleButton.SetActive (true);
		} else {
			this.skillInfo.invisibleButton.SetActive (false);
		}
	}

	/// <summary>
	/// Applies a level-up locally after the server accepted it: points 10 and cost 3 leave 7, and
	/// level 4 becomes 5, then the bottom panel is redrawn.
	/// </summary>
	public void updateSkillInfo () {

		UserInfo.SkillInfo skillInfo = UserInfo.Instance ().skillDic [selectSkillSeq];
		UserInfo.Instance ().skillPoint -= skillInfo.levelUpPoint;
		skillInfo.level++;

		this.skillInfo.txt_skillLevel [selectSkillSeq - 1].text = "+" + skillInfo.level;
		this.skillInfo.textUserSkillPoint.text = UserInfo.Instance ().skillPoint.ToString ();

		selectSkillInfo (selectSkillSeq);
	}

	private bool isSkillUpAnim = false;
	/// <summary>
	/// The flag is set before the request; EndSkillAnim clears it after success, and the other
	/// reply branches clear it themselves.
	/// </summary>
	public void OnClick_SkillLevelUp(){
		if(isSkillUpAnim){
			return;
		}

		isSkillUpAnim = true;
		
		requestSkillLevelUp();
	}

	public void requestSkillLevelUp(){
		Dictionary<string, string> requestUrlVariables = new Dictionary<string, string>();
		requestUrlVariables.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		requestUrlVariables.Add(Param.SKILL_SEQ, selectSkillSeq.ToString());

		ServerRequest sr = new ServerRequest(this, transform);
		sr.OnDone = (www, resultCode) => {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(jsonData[Param.STATUS]+ string.Empty, out status);
				
				// Status 0 plays the effect, schedules EndSkillAnim after 0.45 s and applies the
				// level-up; 704 shows the point-shortage text; 705 shows the max-level text; -1
				// only clears the busy flag.
				switch(status) {
					case -1:
						isSkillUpAnim = false;
						break;
					
					case 0:
						skillInfo.anim_skillUp[selectSkillSeq - 1].gameObject.SetActive(true);
						Invoke("EndSkillAnim", 0.45f);
						updateSkillInfo();
						break;

					case 704:
						string noticePointString = Localization.Instance.Get("common_popup_point_lack");
						PopupTypeC.POPUP_TYPE typeText = PopupTypeC.POPUP_TYPE.TEXT_ONLY;
						PopupTypeC popup = PopupTypeC.Create(transform);
						PopupTypeC.OnDialogSelect onSelectedEnoughPoint = (PopupTypeC.RESULT_TYPE resultType) => {
							popup.gameObject.SetActive (false);
						};
						popup.ShowDialog (typeText, PopupTypeC.POPUP_BTN_TYPE.TOUCH, noticePointString, onSelectedEnoughPoint);

						isSkillUpAnim = false;
						break;
						
					case 705:
						string maxString = Localization.Instance.Get("fishtank_fish_max_level");
						PopupTypeC.POPUP_TYPE typeText02 = PopupTypeC.POPUP_TYPE.TEXT_ONLY;
						PopupTypeC popup02 = PopupTypeC.Create(transform);
						PopupTypeC.OnDialogSelect onSelectedMaxLevel = (PopupTypeC.RESULT_TYPE resultType) => {
							popup02.gameObject.SetActive (false);
						};
						popup02.ShowDialog (typeText02, PopupTypeC.POPUP_BTN_TYPE.TOUCH, maxString, onSelectedMaxLevel);

						isSkillUpAnim = false;
						break;
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
				isSkillUpAnim = false;
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) {
				isSkillUpAnim = false;
			}
		};

		sr.POST(NetworkData.URL_PICKSKILL_M, requestUrlVariables);
	}
	
	/// <summary>
	/// Hides the effect of the skill currently selected and releases the busy flag.
	/// </summary>
	private void EndSkillAnim() {
		skillInfo.anim_skillUp[selectSkillSeq - 1].gameObject.SetActive(false);
		isSkillUpAnim = false;
	}
	

	public void SetInventory(Dictionary<int, ItemInfo> inventoryItemDictionary, int invenIndex = -1)
	{
		// A pending list of inventory indexes in Statics is handed to setMultiInventory, which
		// also clears that list.
		if(Enumerable.Count(Statics.loadSceneNewItemList) != 0) {
			setMultiInventory(inventoryItemDictionary, Statics.loadSceneNewItemList);
		} else {
			// Indexes 0 to 2 clear one dictionary; -1 or any other value clears all three.
			switch(invenIndex) {
				case 0:
					equipRodDictionary.Clear();
					break;
				case 1:
					equipCostumeDictionary.Clear();
					break;
				case 2:
					etcDictionary.Clear();
					break;
				default:
					equipRodDictionary.Clear();
					equipCostumeDictionary.Clear();
					etcDictionary.Clear();
					break;
			}
			
			// Worn items are skipped, since they are shown in the equip slots. Example: invenIndex
			// 1 keeps only items whose grid index is 1 and rebuilds only the costume grid.
			List<int> itemKeyList = new List<int>(inventoryItemDictionary.Keys);
			for(int i = 0; i < itemKeyList.Count; i++) {
				int grind = getGridIndexToItemType(inventoryItemDictionary[itemKeyList[i]].item.type);
				if(!inventoryItemDictionary[itemKeyList[i]].isWear) {
					if(invenIndex == -1 || grind == invenIndex) {
						inventoryItemDictionary[itemKeyList[i]].checkNewItem();
						
						getGridDictionaryToTabIndex(grind).Add(itemKeyList[i], inventoryItemDictionary[itemKeyList[i]]);
					}
				}
			}
			
			switch(invenIndex) {
				case 0:
					setInventoryItems(equipRodDictionary, 0, UserInfo.Instance().equipTabCount);
					break;
				case 1:
					setInventoryItems(equipCostumeDictionary, 1, UserInfo.Instance().equipTabCount);
					break;
				case 2:
					setInventoryItems(etcDictionary, 2, UserInfo.Instance().equipTabCount);
					break;
				default:
					setInventoryItems(equipRodDictionary, 0, UserInfo.Instance().equipTabCount);
					setInventoryItems(equipCostumeDictionary, 1, UserInfo.Instance().equipTabCount);
					setInventoryItems(etcDictionary, 2, UserInfo.Instance().equipTabCount);
					break;
			}
			
			// Clears the pending list so the next call takes the normal path.
			Statics.loadSceneNewItemList.Clear();
			CheckNewIcon();
		}
	}

	/// <summary>
	/// Runs the SetInventory steps once per listed index, in list order; for [0, 2] the rod and etc
	/// dictionaries are cleared, refilled and rebuilt. A value outside 0 to 2 clears and refills
	/// all three.
	/// </summary>
	private void setMultiInventory(Dictionary<int, ItemInfo> inventoryItemDictionary, List<int> itemList) {
		print("setMultiInventory");
		for(int i = 0; i < Enumerable.Count(itemList); i++) {
			int invenIndex = itemList[i];
			print("invenIndex : " + invenIndex);
			switch(invenIndex) {
				case 0:
					equipRodDictionary.Clear();
					break;
				case 1:
					equipCostumeDictionary.Clear();
					break;
				case 2:
					etcDictionary.Clear();
					break;
				default:
					equipRodDictionary.Clear();
					equipCostumeDictionary.Clear();
					etcDictionary.Clear();
					break;
			}
			
			List<int> itemKeyList = new List<int>(inventoryItemDictionary.Keys);
			
			for(int j = 0; j < itemKeyList.Count; j++) {
				int grind = getGridIndexToItemType(inventoryItemDictionary[itemKeyList[j]].item.type);
				if(!inventoryItemDictionary[itemKeyList[j]].isWear) {
					if(invenIndex == -1 || grind == invenIndex) {
						inventoryItemDictionary[itemKeyList[j]].checkNewItem();
						getGridDictionaryToTabIndex(grind).Add(itemKeyList[j], inventoryItemDictionary[itemKeyList[j]]);
					}
				}
			}
			
			switch(invenIndex) {
				case 0:
					setInventoryItems(equipRodDictionary, 0, UserInfo.Instance().equipTabCount);
					break;
				case 1:
					setInventoryItems(equipCostumeDictionary, 1, UserInfo.Instance().equipTabCount);
					break;
				case 2:
					setInventoryItems(etcDictionary, 2, UserInfo.Instance().equipTabCount);
					break;
				default:
					setInventoryItems(equipRodDictionary, 0, UserInfo.Instance().equipTabCount);
					setInventoryItems(equipCostumeDictionary, 1, UserInfo.Instance().equipTabCount);
					setInventoryItems(etcDictionary, 2, UserInfo.Instance().equipTabCount);
					break;
			}
		}
		
		Statics.loadSceneNewItemList.Clear();
		CheckNewIcon();
	}
	
	public void CheckNewIcon(){
	}
	
	/// <summary>
	/// Only ROD and COSTUME have their own dictionaries; every other type, including the rod
	/// material types, maps to etcDictionary.
	/// </summary>
	public Dictionary<int, ItemInfo> getGridDictionaryToItemType(int itemType) {
		Dictionary<int, ItemInfo>  gridDictionary = null;
		switch((Item.ITEM_TYPE)itemType) {
			case Item.ITEM_TYPE.ROD:
				gridDictionary = equipRodDictionary;
				break;
			case Item.ITEM_TYPE.COSTUME:
				gridDictionary = equipCostumeDictionary;
				break;
			default:
				gridDictionary = etcDictionary;
				break;
		}
		
		return gridDictionary;
	}
	
	/// <summary>
	/// Tab indexes 0 to 2 return their dictionary; any other value returns null.
	/// </summary>
	public Dictionary<int, ItemInfo> getGridDictionaryToTabIndex(int tabIndex) {
		Dictionary<int, ItemInfo>  gridDictionary = null;
		switch(tabIndex) {
			case 0:
				gridDictionary = equipRodDictionary;
				break;
			case 1:
				gridDictionary = equipCostumeDictionary;
				break;
			case 2:
				gridDictionary = etcDictionary;
				break;
		}
		
		return gridDictionary;
	}
	
	/// <summary>
	/// The power-up, evolution and upgrade material types share the rod grid; battle fish maps to
	/// 3; every type not listed maps to the etc grid.
	/// </summary>
	public int getGridIndexToItemType(int itemType) {
		int grind = 0;
		switch((Item.ITEM_TYPE)itemType) {
			case Item.ITEM_TYPE.ROD:			//낚시대
				grind = EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode();
				break;
			case Item.ITEM_TYPE.COSTUME:			//의상
				grind = EQUIP_INVENTORY_INDEX.EQUIP_COSTUME.GetHashCode();
				break;
			case Item.ITEM_TYPE.BATTLE_FISH:			//BATTLE_FISH
				grind = EQUIP_INVENTORY_INDEX.BATTLE_FISH.GetHashCode();
				break;
			case Item.ITEM_TYPE.ROD_POWERUP_ITEM:
			case Item.ITEM_TYPE.ROD_EVOLUTION_ITEM:
			case Item.ITEM_TYPE.ROD_UPGRADE_ITEM:
				grind = EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode();
				break;
			default:
				grind = EQUIP_INVENTORY_INDEX.ETC.GetHashCode();
				break;
		}
		return grind;
	}
	
	/// <summary>
	/// Item type 100 reads battleFishTabCount; every other type reads equipTabCount.
	/// </summary>
	public int getGridMaxCountToItemType(int itemType) {
		int maxCount = 0;
		if(itemType == 100) {
			maxCount = UserInfo.Instance().battleFishTabCount;
		} else {
			maxCount = UserInfo.Instance().equipTabCount;
		}
		return maxCount;
	}
	
	
	/// <summary>
	/// Rebuilds the open tab's grid, so selectEquipSubType must already be 0 to 2.
	/// </summary>
	public void refreshCurrentGrid() {
		setInventoryItems(getGridDictionaryToTabIndex(selectEquipSubType), selectEquipSubType, UserInfo.Instance().equipTabCount);
	}
	
	public void refreshAllEquipGrid() {
		SetInventory(UserInfo.Instance().getItems(), -1);
	}
	
	/// <summary>
	/// Rebuilds the grid for the item's type, then redraws the equip slot that
	/// getSlotIndexToItemInfo picks for that type.
	/// </summary>
	public void refreshGridToItemInfo(ItemInfo itemInfo) {
		setInventoryItems(getGridDictionaryToItemType(itemInfo.item.type), getGridIndexToItemType(itemInfo.item.type), getGridMaxCountToItemType(itemInfo.item.type));
		int slotIndex = getSlotIndexToItemInfo(itemInfo);
		equipItemSlotList[slotIndex].SetItemInfoUI(itemInfo, true, true, false, true, true);
	}
	
	/// <summary>
	/// Returns every child slot of the grid, hidden ones included.
	/// </summary>
	public List<ItemSlot> GetItemSlots(int gridIndex) {
		List<ItemSlot> itemSlotList = new List<ItemSlot>();
		for(int i = 0, end = inventoryGrid[gridIndex].transform.childCount; i < end; i++) {
			ItemSlot itemSlot = (ItemSlot)inventoryGrid[gridIndex].transform.GetChild(i).GetComponent(typeof(ItemSlot));
			itemSlotList.Add(itemSlot);
		}
		return itemSlotList;
	}
	
	/// <summary>
	/// Counts only the grid slots whose GameObject is active itself.
	/// </summary>
	public int GetVisibleItemSlotCount(int gridIndex) {
		int visibleItemSlotCount = 0;
		for(int i = 0, end = inventoryGrid[gridIndex].transform.childCount; i < end; i++) {
			ItemSlot itemSlot = (ItemSlot)inventoryGrid[gridIndex].transform.GetChild(i).GetComponent(typeof(ItemSlot));
			if(itemSlot.gameObject.activeSelf) {
				visibleItemSlotCount++;
			}
		}
		
		return visibleItemSlotCount;
	}

	/// <summary>
	/// Matches by invenSeq; a slot without itemInfo throws, which is logged and skipped. Returns
	/// null when no slot matches.
	/// </summary>
	public ItemSlot FindItemSlot(ItemInfo itemInfo) {
		int gridIndex = getGridIndexToItemType(itemInfo.item.type);
		for(int i = 0, end = inventoryGrid[gridIndex].transform.childCount; i < end; i++) {
			ItemSlot itemSlot = (ItemSlot)inventoryGrid[gridIndex].transform.GetChild(i).GetComponent(typeof(ItemSlot));
			try {
				if(itemSlot.itemInfo.invenSeq == itemInfo.invenSeq) {
					return itemSlot;
				}
			}catch(Exception e) {
				print("FindItemSlot Exception : " + e.ToString());
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Removes the item from its dictionary by invenSeq, then empties its slot in the grid instead
	/// of rebuilding the grid.
	/// </summary>
	public void RemoveItem(ItemInfo itemInfo) {
		Dictionary<int, ItemInfo> invenDictionary = getGridDictionaryToItemType(itemInfo.item.type);
		invenDictionary.Remove(itemInfo.invenSeq);
		
		
		int gridIndex = getGridIndexToItemType(itemInfo.item.type);
		for(int i = 0, end = inventoryGrid[gridIndex].transform.childCount; i < end; i++) {
			ItemSlot itemSlot = (ItemSlot)inventoryGrid[gridIndex].transform.GetChild(i).GetComponent(typeof(ItemSlot));
			try {
				if(itemSlot.itemInfo.invenSeq == itemInfo.invenSeq) {
					Debug.Log("delete:"+ itemSlot.itemInfo.item.itemName);
					itemSlot.setItemInfo(null, this);
					RectTransform rectTransform = itemSlot.gameObject.GetComponent<RectTransform>();
					// Moves the emptied slot to the sibling index given by the tab capacity, which
					// puts it behind the filled slots when that capacity is at least the slot
					// count.
					rectTransform.SetSiblingIndex(getGridMaxCountToItemType(itemInfo.item.type));
					break;
				}
			} catch(Exception e) {}
		}
		
		printItemCount();
	}
	
	/// <summary>
	/// Battle fish are removed by myFishSeq, other items by invenSeq; only active slots are
	/// checked, and each item empties at most the first slot that matches.
	/// </summary>
	public void RemoveItems(List<ItemInfo> itemInfoList) {
		for(int i = 0; i < itemInfoList.Count; i++) {
			int gridIndex = getGridIndexToItemType(itemInfoList[i].item.type);
			ItemInfo item = itemInfoList[i];

			if(item.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode()) {
				getGridDictionaryToTabIndex(gridIndex).Remove(item.item.battleFishInfo.myFishSeq);
			} else {
				getGridDictionaryToTabIndex(gridIndex).Remove(item.invenSeq);	
			}

			for(int j = 0, end = inventoryGrid[gridIndex].transform.childCount; j < end; j++) {
				ItemSlot itemSlot = (ItemSlot)inventoryGrid[gridIndex].transform.GetChild(j).GetComponent(typeof(ItemSlot));
				try {
					if(itemSlot != null && itemSlot.gameObject.activeSelf) {
						if(item.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode()) {
							if(itemSlot.itemInfo.item.battleFishInfo.myFishSeq == item.item.battleFishInfo.myFishSeq) {
								itemSlot.setItemInfo(null, this);
								RectTransform rectTransform2 = itemSlot.gameObject.GetComponent<RectTransform>();
								rectTransform2.SetSiblingIndex(getGridMaxCountToItemType(item.item.type));
								break;
							}
						} else {
							if(itemSlot.itemInfo.invenSeq == item.invenSeq) {
								itemSlot.setItemInfo(null, this);
								RectTransform rectTransform2 = itemSlot.gameObject.GetComponent<RectTransform>();
								rectTransform2.SetSiblingIndex(getGridMaxCountToItemType(item.item.type));
								break;
							}
						}
					}
				} catch(Exception e) {
					print(e.Message);
				}
			}
		}
		
		printItemCount();
	}
	
	/// <summary>
	/// Sorts the dictionary, destroys every child of the grid and creates one slot per dictionary
	/// entry in the order its keys enumerate.
	/// </summary>
	private void setInventoryItems(Dictionary<int, ItemInfo> itemDictionary, int listType, int maxCount) {
		maxCount = itemDictionary.Count;
		sortItemList(listType);
		int findItemCount = inventoryGrid[listType].transform.childCount;
		for(int i = findItemCount - 1; i >= 0; i--) {
			Destroy(inventoryGrid[listType].transform.GetChild(i).gameObject);
		}

		List<int> itemKeyList = new List<int>(itemDictionary.Keys);
		for(int i = 0; i < maxCount; i++) {
		    GameObject item = Instantiate(itemPrefab);
		    // Each new slot is parented to the grid, then reset to unit scale and zero local
		    // position.
		    item.transform.parent = inventoryGrid[listType].transform;
		    item.transform.localScale = new Vector3(1f, 1f, 1f);
		    item.transform.localPosition = Vector3.zero;
			ItemSlot itemSlot = (ItemSlot)item.GetComponent(typeof(ItemSlot));

			if(i < itemKeyList.Count) {
				ItemInfo itemInfo = itemDictionary[itemKeyList[i]];
				itemSlot.setItemInfo(itemInfo, this);
				itemSlot.gameObject.SetActive(true);
				// Keeps the selection across rebuilds: a new slot holding the selected item's
				// invenSeq is marked selected and replaces itemSlotSelect, whose old slot object
				// was destroyed above.
				if(itemSlotSelect != null && itemSlotSelect.itemInfo != null && itemInfo != null && itemSlotSelect.itemInfo.invenSeq == itemInfo.invenSeq) {
					itemSlot.SetSelect(true);
					itemSlotSelect = itemSlot;
				}
			} else {
				itemSlot.gameObject.SetActive(false);
				itemSlot.button.enabled = false;
			}
			
			// Every slot gets the click handler, including hidden ones.
			itemSlot.setOnClickDelegate(OnClickItemDelegate);
	    }	
	}
	
	
	/// <summary>
	/// Types not listed fall back to slot 0, the rod slot.
	/// </summary>
	public int getSlotIndexToItemInfo(ItemInfo itemInfo) {
		if(itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode()) {
			return 0;
		} else if(itemInfo.item.type == Item.ITEM_TYPE.LINE.GetHashCode()) {
			return 1;
		} else if(itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode()) {
			return 2;
		} else if(itemInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode()) {
			return 3;
		} else if(itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode()) {
			return 4;
		} 
		
		return 0;
	}
     
	/// <summary>
	/// Opens the detail popup first, then advances the game's EQUIP_ROD tutorial or the lobby ITEM
	/// tutorial from its rod-touch step.
	/// </summary>
	public void OnClickItemDelegate(ItemSlot itemSlot) {
		openDetailPopup(itemSlot);
		
		if(Statics.IsTutorial()) {
			if(gameManager != null) {
				if(gameManager.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.EQUIP_ROD)
				{
					if(gameManager.tutorialManager.GetEquipTutorialStep() == TutorialManager.EQUIP_TUTORIAL_STEP.TOUCH_ROD)
					{
						gameManager.tutorialManager.SetEquipRodTutorialNextStep();
					}
				}
			} else if(Statics.IsTutorial()) {
				if(lobbyController != null) {
					if(lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.ITEM) {
						if(lobbyController.tutorialManager.GetItemTutorialStep() == TutorialManager.ITEM_STEP.TOUCH_ROD) {
							lobbyController.tutorialManager.SetItemTutorialNextStep();	
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A null slot is ignored. With no selection the slot is selected; with a slot holding the same
	/// invenSeq, as after a rebuild, the reference moves to the new object; otherwise the old slot
	/// is deselected first.
	/// </summary>
	public void SetSelectItemSlot(ItemSlot itemSlot){
		if(itemSlot != null){
			if(itemSlotSelect == null){
				itemSlotSelect = itemSlot;
				itemSlotSelect.SetSelect(true);
			}else if(itemSlotSelect.itemInfo.invenSeq == itemSlot.itemInfo.invenSeq){
				itemSlotSelect = itemSlot;
				itemSlotSelect.SetSelect(true);
			}else{
				itemSlotSelect.SetSelect(false);
				itemSlotSelect = itemSlot;
				itemSlotSelect.SetSelect(true);
			}
		}
	}
	
	/// <summary>
	/// popupRoot is activated in every case; while a power-up, upgrade, compose or
	/// sell/decomposition popup is active the detail popup is not opened. In the game the
	/// GameManager is passed along.
	/// </summary>
	public void openDetailPopup(ItemSlot itemSlot) {	
		popup.SetActive(true);
		if((selectItemDetailPopup.powerUpPopup != null && selectItemDetailPopup.powerUpPopup.gameObject.activeSelf) || 
		    (selectItemDetailPopup.upgradePopup != null && selectItemDetailPopup.upgradePopup.gameObject.activeSelf) ||
			(selectItemDetailPopup.composePopup != null && selectItemDetailPopup.composePopup.gameObject.activeSelf) || 
			sellDecompositionListPopup != null && sellDecompositionListPopup.gameObject.activeSelf) {
			print("other popup on");
		} else if(gameManager != null) {
			selectItemDetailPopup.ShowItemInfo(itemSlot.itemInfo, this, false, gameManager);
		} else {
			selectItemDetailPopup.ShowItemInfo(itemSlot.itemInfo, this);
		}
	}
	
	
	/// <summary>
	/// isClear unequips the item and resets its equip slot; otherwise the item is marked worn and
	/// drawn in the slot.
	/// </summary>
	public void OnClickItemChange(ItemInfo itemInfo, bool isClear) {
		int index = getSlotIndexToItemInfo(itemInfo);
		ItemSlot itemSlot = equipItemSlotList[index];
		if(isClear) {
			itemInfo.SetIsWear(false);
			itemSlot.ClearItemInfo();
			itemSlot.MyRoomSlotInit();
			itemSlot.SetUse(false);
		}else{
			itemInfo.SetIsWear(true);
			itemSlot.setEquipItemInfo(itemInfo);
			// Item type 100 is drawn with the last two SetItemInfoUI flags off; other types with
			// them on.
			if(itemInfo.item.type == 100) {
				itemSlot.SetItemInfoUI(itemInfo, true, true, false, false, false);
			} else {
				itemSlot.SetItemInfoUI(itemInfo, true, true, false, true, true);	
			}
			itemSlot.SetUse(true);
		}
		
		// The preview and lobby characters refresh their rod on every change; the game character
		// does so only for rod items, after which the game's equip slot is updated.
		character.ChangeRod(1, true);
		if(lobbyController != null) {
			lobbyController.character.ChangeRod(1, true);
		}

		if(gameManager != null){
			if(itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode()) {
				gameManager.character.ChangeRod(1, true);
			}
			gameManager.UpdateEquipSlot(itemInfo, isClear);
		}
	}
	
	
	//inven api
	//#####################################################
	//#####################################################
	public void OnCompleteRequestGetInven(int result) {
		// result is not read. SetMyItem runs only on the first call for this component, then all
		// three grids are rebuilt and the rod tab opened.
		if(!isDataSet) {
			isDataSet = true;
			SetMyItem(this);
		}

		SetInventory(UserInfo.Instance().getItems(), -1);
		OnClickEquipSubTab(EQUIP_SUB_TAB.ROD.GetHashCode());
	}
	//#####################################################
	//#####################################################	
	

	
	// make api
	//#####################################################
	//#####################################################
	public void OnClick_OpenMakePopup(){
		OnClickItemMake();
	}
	
	public void OnClick_MoveShop(){
		ShowShop();
	}

	/// <summary>
	/// The popup root is activated before other popups close, then the make popup is opened for
	/// this screen and given this controller and the lobby controller.
	/// </summary>
	public void OnClickItemMake() {
		print("OnClickItemMake");
		popup.SetActive(true);
		CloseAllPopup();
		itemMakeController.ShowMakeItemPopup(SeceneInfo.SCREEN_MY_ROOM);
		itemMakeController.SetMyRoomController(this);
		itemMakeController.SetLobbyController(lobbyController);
	}


	
	/// <summary>
	/// When the list popup is already open nothing changes but a log line; otherwise it opens in
	/// SELL mode after the detail popup closes.
	/// </summary>
	public void OnClickSell() {
		selectItemDetailPopup.Close(false);
		if(sellDecompositionListPopup.gameObject.activeSelf) {
			if(sellDecompositionListPopup.getPopupType() == SellDecompositionListPopup.POPUP_TYPE.SELL){
				print ("OnClickSell opend SELL popup");
			}else{
				print ("OnClickSell opend popup");
			}
		} else {
			sellDecompositionListPopup.ShowSellListPopup(this, SellDecompositionListPopup.POPUP_TYPE.SELL);
		}
	}
	
	/// <summary>
	/// Same as OnClickSell, opening the list popup in DECOMPOSITION mode.
	/// </summary>
	public void OnClickDecomposition()
	{
		selectItemDetailPopup.Close(false);
		if(sellDecompositionListPopup.gameObject.activeSelf) {
			if(sellDecompositionListPopup.getPopupType() == SellDecompositionListPopup.POPUP_TYPE.DECOMPOSITION){
				print ("OnClickSell opend DECOMPOSITION popup");
			}else{
				print ("OnClickSell opend popup");
			}
		} else {
			sellDecompositionListPopup.ShowSellListPopup(this, SellDecompositionListPopup.POPUP_TYPE.DECOMPOSITION);
		}
	}

	/// <summary>
	/// Asks UserInfo for the inventory; the reply runs OnCompleteRequestGetInven.
	/// </summary>
	public void ViewInven() {
		UserInfo.Instance().requestViewInven(this, OnCompleteRequestGetInven, transform);
	}
	
	/// <summary>
	/// Compares the costume mesh name for the current gender with the character object's name; on a
	/// mismatch the model is destroyed and respawned at the positions ShowMyRoom uses outside the
	/// game scene, and on a match nothing changes.
	/// </summary>
	public void setCharacterCostume(Item item) {
		print("setCharacterCostume : " + character.name + " / " + item.GetCostumeMesh(UserInfo.Instance().selectCharacter));
		
		if(!item.GetCostumeMesh(UserInfo.Instance().selectCharacter).Equals(character.name)) {
			Destroy(character.gameObject);
			
			if(UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode()) {
				character = CharacterManager.Instance.SetCharacter(item.GetCostumeMesh(UserInfo.GENDER_MAN.GetHashCode()), null, new Vector3(-0.5f, -1.22f, 2.77f), new Vector3(0f, 181.62f, 0f), Vector3.one).GetComponent<Character>();
			} else {
				character = CharacterManager.Instance.SetCharacter(item.GetCostumeMesh(UserInfo.GENDER_WOMAN.GetHashCode()), null, new Vector3(-0.5f, -1.26f, 2.77f), new Vector3(0f, 181.62f, 0f), Vector3.one).GetComponent<Character>();
			}
			
			character.isNoGameCharacter = true;
			character.ChangeRod(UserInfo.Instance().equipRod.item.itemSeq);
			// Repoints the rotation coroutine's transform to the new model.
			characterTr = character.transform;
		}

	}


	
	/// <summary>
	/// Rods and costumes sort new items first, then higher tier, higher rarity, higher enchant
	/// level, lower itemSeq and finally higher invenSeq. Example: two old items of tier 3 with
	/// rarity 2 and 4 put the rarity 4 item first.
	/// </summary>
	public void sortItemList(int type) {
		switch(type) {
			case 0:
			case 1:
				Dictionary<int, ItemInfo>  dictionary = null;
				switch(type) {
					case 0:
						dictionary = equipRodDictionary;
						break;
					case 1:
						dictionary = equipCostumeDictionary;
						break;
				}
				List<KeyValuePair<int,ItemInfo>> itemList = dictionary.ToList();
				itemList.Sort(
					delegate(KeyValuePair<int, ItemInfo> itemInfo1,
					         KeyValuePair<int, ItemInfo> itemInfo2){	
						if(itemInfo1.Value.isNew && !itemInfo2.Value.isNew){
							return -1;
						} else if(!itemInfo1.Value.isNew && itemInfo2.Value.isNew){
							return 1;
						} else {
							if(itemInfo1.Value.item.itemTier > itemInfo2.Value.item.itemTier) {
								return -1;
							} else if(itemInfo1.Value.item.itemTier < itemInfo2.Value.item.itemTier) {
								return 1;
							} else {
								if(itemInfo1.Value.item.rarity > itemInfo2.Value.item.rarity) {
									return -1;
								} else if(itemInfo1.Value.item.rarity < itemInfo2.Value.item.rarity) {
									return 1;
								} else {
									if(itemInfo1.Value.enchantLevel > itemInfo2.Value.enchantLevel) {
										return -1;
									} else if(itemInfo1.Value.enchantLevel < itemInfo2.Value.enchantLevel) {
										return 1;
									} else {
										if(itemInfo1.Value.item.itemSeq < itemInfo2.Value.item.itemSeq) {
											return -1;
										} else if(itemInfo1.Value.item.itemSeq > itemInfo2.Value.item.itemSeq) {
											return 1;
										} else {
											if(itemInfo1.Value.invenSeq > itemInfo2.Value.invenSeq) {
												return -1;
											} else if(itemInfo1.Value.invenSeq < itemInfo2.Value.invenSeq) {
												return 1;
											} else {
												return 0;
											}
										}
									}
								}
							}
						}
					});
				
				// Refills the dictionary in sorted order, which setInventoryItems then walks
				// through its keys.
				dictionary.Clear();
				foreach(KeyValuePair<int, ItemInfo> item in itemList) {
					dictionary.Add(item.Key, item.Value);
				}	
				break;
			case 2:
				// Sorts the etc list by new flag, a MAKE_ITEM check on the first item, tier,
				// rarity, enchant level, itemSeq, invenSeq and type, then refills etcDictionary in
				// that order.
				List<KeyValuePair<int,ItemInfo>> etcDictList = etcDictionary.ToList();
				etcDictList.Sort(
					delegate(KeyValuePair<int, ItemInfo> itemInfo1,
					         KeyValuePair<int, ItemInfo> itemInfo2){
						if(itemInfo1.Value.isNew && !itemInfo2.Value.isNew){
							return -1;
						} else if(!itemInfo1.Value.isNew && itemInfo2.Value.isNew){
							return 0;
						} else {
							if(itemInfo1.Value.item.type == Item.ITEM_TYPE.MAKE_ITEM.GetHashCode()) {
								return -1;
							} else {
								if(itemInfo1.Value.item.itemTier > itemInfo2.Value.item.itemTier) {
									return -1;
								} else if(itemInfo1.Value.item.itemTier < itemInfo2.Value.item.itemTier) {
									return 0;
								} else {
									if(itemInfo1.Value.item.rarity > itemInfo2.Value.item.rarity) {
										return -1;
									} else if(itemInfo1.Value.item.rarity < itemInfo2.Value.item.rarity) {
										return 0;
									} else {
										if(itemInfo1.Value.enchantLevel > itemInfo2.Value.enchantLevel) {
											return -1;
										} else if(itemInfo1.Value.enchantLevel < itemInfo2.Value.enchantLevel) {
											return 0;
										} else {
											if(itemInfo1.Value.item.itemSeq < itemInfo2.Value.item.itemSeq) {
												return -1;
											} else if(itemInfo1.Value.item.itemSeq > itemInfo2.Value.item.itemSeq) {
												return 0;
											} else {
												if(itemInfo1.Value.invenSeq > itemInfo2.Value.invenSeq) {
													return -1;
												} else if(itemInfo1.Value.invenSeq > itemInfo2.Value.invenSeq) {
													return 0;
												} else {
													if(itemInfo1.Value.item.type < itemInfo2.Value.item.type) {
														return -1;
													} else {
														return 0;
													}
												}
											}
										}
									}
								}
							}
						}
					});
				
				etcDictionary.Clear();
				foreach(KeyValuePair<int, ItemInfo> item in etcDictList) {
					if(!etcDictionary.Keys.Contains(item.Key)) {
						etcDictionary.Add(item.Key, item.Value);
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// Passes the chosen potion index on to the detail popup's equip request.
	/// </summary>
	public void onPotionSelectListener(int index) {
		print("onPotionSelectListener : " + index);
		selectItemDetailPopup.requestEquip(index);
	}
	
	/// <summary>
	/// Return point from the shop and post screens: switches the shop camera off, shows the costume
	/// camera, character and this screen again, and rebinds the top HUD buttons.
	/// </summary>
	public void ShopBackDelegate(){
		if(lobbyController != null) {
			lobbyController.lobbyUI.camera.SetActive(false);
		}
		if(gameManager != null){
			print("sadlkfjalfjslkfaj");
			gameManager.setShopCamera(false);
		} else {
			print("nononononononononononononononononononononononononononononono");
		}
		costumeCamera.SetActive(true);
		character.gameObject.SetActive(true);
		gameObject.SetActive(true);
		// Deactivating this object in ShowShop stops its coroutines, so the input loop is stopped
		// and started again to leave exactly one running.
		StopCoroutine("IEnum_inputCheck");
		StartCoroutine("IEnum_inputCheck");
		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MY_ROOM, true);
		print("ShopBackDelegate 212121212 ");
		// In item select mode the open grid is rebuilt so it reflects the items after the shop
		// visit.
		if(isItemSelectMode){
			print("ShopBackDelegate refreshCurrentGrid");
			refreshCurrentGrid();
		}
	}
	
	/// <summary>
	/// After a purchase, re-registers worn items, rebuilds all grids and opens the rod tab; the tab
	/// call does nothing when the rod tab is already open.
	/// </summary>
	public void ShopItemBuyDelegate() {
		print("okay");
		SetMyItem(this);
		SetInventory(UserInfo.Instance().getItems(), -1);
		OnClickEquipSubTab(EQUIP_SUB_TAB.ROD.GetHashCode());
	}
	
	/// <summary>
	/// Compares the bought equip slot extensions with ITEM_ADD_SLOT_MAX; at or above it, for
	/// example 5 of 5, only the max notice is shown.
	/// </summary>
	public void OnClick_addSlot() {
		int obtainedSlotCount = 0; 

			obtainedSlotCount = UserInfo.Instance().extendEquipTabCount;

		print("OnClick_addSlot : " + obtainedSlotCount + "/" + UserInfo.ITEM_ADD_SLOT_MAX);

		if(obtainedSlotCount >= UserInfo.ITEM_ADD_SLOT_MAX) {
			addSlot(inventoryType, true);
		} else {
			addSlot(inventoryType, false);
		}
	}
	
	/// <summary>
	/// Both popups are parented under popup; confirming the add-slot popup sends
	/// ADD_SLOT_STORE_SEQ_EQUIP to the server.
	/// </summary>
	public void addSlot(int type, bool isMax) {
		string msg = string.Empty;
		
		if(isMax) {
			msg = CommonLocalizationText.Instance.GetTextFromId("myroom_max_inven");
			PopupTypeC.POPUP_TYPE info = PopupTypeC.POPUP_TYPE.TEXT_ONLY;
			PopupTypeC maxPopup = PopupTypeC.Create (popup.transform);
			PopupTypeC.OnDialogSelect checkOut = (PopupTypeC.RESULT_TYPE resultType) => {
				if (resultType == PopupTypeC.RESULT_TYPE.TOUCH) {
					maxPopup.close();
				}
			};
			maxPopup.ShowDialog(info, PopupTypeC.POPUP_BTN_TYPE.TOUCH, msg, checkOut);
			
		} else {
			AddSlotPopup addSlotPopup = AddSlotPopup.create(popup.transform);
			AddSlotPopup.OnDialogSelect checkOut = (AddSlotPopup.RESULT_TYPE resultType) => {
				if (resultType == AddSlotPopup.RESULT_TYPE.OK) {
					addSlotPopup.close();
					requestAddSlot(ADD_SLOT_STORE_SEQ_EQUIP);
				} else {
					addSlotPopup.close();
				}
			};
			addSlotPopup.showDialog(AddSlotPopup.ADD_SLOT_POPUP_TYPE.ITEM, checkOut);
		}
	}
	
	public void requestAddSlot(int storeSeq) {
		Dictionary<string, string> requestUrlVariables = new Dictionary<string, string>();
		requestUrlVariables.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		requestUrlVariables.Add(Param.EXTEN_SEQ, storeSeq.ToString());
		
		// Parented to popup so the request's progress display appears above the open popups.
		ServerRequest sr = new ServerRequest(this, popup.transform);
		sr.OnDone = (www, resultCode) => {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData exChangeJsonData = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(exChangeJsonData[Param.STATUS] + string.Empty, out status);
				
				switch(status) {
					case -1:
						break;
					
					case 0:
						// Coin and cash are updated only when the reply contains them; int.Parse
						// throws on a value that is not an integer.
						if(exChangeJsonData.Keys.Contains(Param.COIN)) {
							int coin = int.Parse(exChangeJsonData[Param.COIN]+ string.Empty);
							UserInfo.Instance().coin = coin;
						}
						
						if(exChangeJsonData.Keys.Contains(Param.CASH)) {
							int cash = int.Parse(exChangeJsonData[Param.CASH]+ string.Empty);
							UserInfo.Instance().cash = cash;
						}
						
						TopHUDController.Instance.UpdateTopbarInfo();
						
						// The equip tab count takes precedence; the battle fish tab count is read
						// only when the equip tab key is absent.
						if(exChangeJsonData.Keys.Contains(Param.EQUIP_TAB)) {
							int equipTab = int.Parse(exChangeJsonData[Param.EQUIP_TAB] + string.Empty);
							UserInfo.Instance().equipTabCount = equipTab;
						} else if(exChangeJsonData.Keys.Contains(Param.BATTLE_FISH_TAB)) {
							int battleFishTab = int.Parse(exChangeJsonData[Param.BATTLE_FISH_TAB] + string.Empty);
							UserInfo.Instance().battleFishTabCount = battleFishTab;
						}
						
						
						if(exChangeJsonData.Keys.Contains(Param.EQUIP_COUNT)) {
							UserInfo.Instance().extendEquipTabCount = int.Parse(exChangeJsonData[Param.EQUIP_COUNT] + string.Empty);
						}
						
						if(exChangeJsonData.Keys.Contains(Param.BATTLE_FISH_COUNT)) {
							UserInfo.Instance().extendBattleFishTabCount = int.Parse(exChangeJsonData[Param.BATTLE_FISH_COUNT] + string.Empty);
						}
						
						// Redraws the count text and shows the purchase message.
						printItemCount();
						CommonMessagePopup messagePopup = CommonMessagePopup.Create(this.popup.transform);
						string message = CommonLocalizationText.Instance.GetTextFromId("myroom_buy_inven");
						messagePopup.ShowMessage(message);
						break;

					// Status 301 asks to buy rubies; OK opens the shop on its cash page through
					// loadSceneType, and cancel just closes.
					case 301:
						string noticeRubyPurchase = ShopText.Instance.GetEnoughRuby();
						PopupTypeC shopPopup = PopupTypeC.Create (popup.transform);
						PopupTypeC.OnDialogSelect  called = (PopupTypeC.RESULT_TYPE  resultType) =>{
							if (resultType == PopupTypeC.RESULT_TYPE.OK) {
								Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_CASH;
								ShowShop ();
								shopPopup.close();
							} else {
								shopPopup.close();
							}
						};
						shopPopup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, noticeRubyPurchase, called);
						break;
				}
			} else if(resultCode == NetworkData.RESULT_ERROR) {
			} else if(resultCode == NetworkData.RESULT_TIMEOUT) {
			}
		};
		sr.POST(NetworkData.URL_EXTEN_INVEN, requestUrlVariables);
	}
	
	/// <summary>
	/// On, the canvas switches to camera mode rendered by the costume camera and the particle
	/// camera turns on; off returns to overlay and turns it off. The lobby also gets its UI camera
	/// back, and the game uses the canvas of this controller's parent.
	/// </summary>
	public void changeParticleCamera(bool isOn) {
		if(lobbyController != null) {
			if(isOn) {
				Canvas c = (Canvas)lobbyController.gameObject.GetComponent(typeof(Canvas));
				c.renderMode = RenderMode.ScreenSpaceCamera;
				c.worldCamera = costumeCamera.GetComponent<Camera>();
				particleCamera.SetActive(true);
			} else {
				Canvas c = (Canvas)lobbyController.gameObject.GetComponent(typeof(Canvas));
				c.renderMode = RenderMode.ScreenSpaceOverlay;
				c.worldCamera = (Camera)lobbyController.lobbyUI.camera.GetComponent(typeof(Camera));
				particleCamera.SetActive(false);
			}
		}
		
		if(gameManager != null) {
			if(isOn) {
				Canvas c = (Canvas)gameManager.scenePopupControllers.myRoomController.transform.parent.gameObject.GetComponent(typeof(Canvas));
				c.renderMode = RenderMode.ScreenSpaceCamera;
				c.worldCamera = costumeCamera.GetComponent<Camera>();
				particleCamera.SetActive(true);
			} else {
				Canvas c = (Canvas)gameManager.scenePopupControllers.myRoomController.transform.parent.gameObject.GetComponent(typeof(Canvas));
				c.renderMode = RenderMode.ScreenSpaceOverlay;
				particleCamera.SetActive(false);
			}
		}
	}


	/// <summary>
	/// On, the costume camera becomes orthographic with a near clip of -3 and the character is
	/// shown enlarged four times at a close position; off restores perspective, scale 1 and the
	/// same spawn positions ShowMyRoom uses for the scene and gender.
	/// </summary>
	public void changeCameraCostumeView(bool isOn) {
		if(lobbyController != null) {
			if(isOn) {
				Canvas c = (Canvas)lobbyController.gameObject.GetComponent(typeof(Canvas));
				c.renderMode = RenderMode.ScreenSpaceCamera;
				c.worldCamera = costumeCamera.GetComponent<Camera>();
				c.worldCamera.orthographic = true;
				c.worldCamera.nearClipPlane = -3.0f;
				popupBg.SetActive(false);
				character.gameObject.SetActive(true);
				print("11");
				character.transform.position = new Vector3(0.62f, -3.32f, -4.75f);
				character.transform.localScale = new Vector3(4f, 4f, 4f);
			} else {
				Canvas c = (Canvas)lobbyController.gameObject.GetComponent(typeof(Canvas));
				c.renderMode = RenderMode.ScreenSpaceOverlay;
				c.worldCamera = costumeCamera.GetComponent<Camera>();
				c.worldCamera.orthographic = false;
				c.worldCamera.nearClipPlane = 0.01f;
				popupBg.SetActive(true);
				character.gameObject.SetActive(false);
				character.transform.localScale = new Vector3(1f, 1f, 1f);
				if(UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode()) {
					character.transform.position = new Vector3(-0.5f, -1.22f, 2.77f);
					character.transform.eulerAngles = new Vector3(0f, 181.62f, 0f);
				} else {
					character.transform.position = new Vector3(-0.5f, -1.26f, 2.77f);
					character.transform.eulerAngles = new Vector3(0f, 181.62f, 0f);
				}
			}
		}
		if(gameManager != null) {
			if(isOn) {
				Canvas c = (Canvas)gameManager.ui.canvasFighting;
				c.renderMode = RenderMode.ScreenSpaceCamera;
				c.worldCamera = costumeCamera.GetComponent<Camera>();
				c.worldCamera.orthographic = true;
				c.worldCamera.nearClipPlane = -3.0f;
				
				// In the game the background is pushed back to z 103 for the close view and
				// returned to 40.91 afterwards.
				gameManager.scenePopupControllers.myRoomController.bg.transform.localPosition = new Vector3(0f, 0f, 103f);
				
				character.transform.position = new Vector3(0.62f, 96.68f, -4.75f);
				character.transform.localScale = new Vector3(4f, 4f, 4f);
				character.gameObject.SetActive(true);
			} else {
				Canvas c = (Canvas)gameManager.ui.canvasFighting;
				c.renderMode = RenderMode.ScreenSpaceOverlay;
				c.worldCamera = costumeCamera.GetComponent<Camera>();
				c.worldCamera.orthographic = false;
				c.worldCamera.nearClipPlane = 0.3f;
				
				gameManager.scenePopupControllers.myRoomController.bg.transform.localPosition = new Vector3(0f, 0f, 40.91f);
				
				character.gameObject.SetActive(false);
				character.transform.localScale = new Vector3(1f, 1f, 1f);
				if(UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN.GetHashCode()) {
					character.transform.position = new Vector3(-0.5f, 98.78f, 2.77f);
					character.transform.eulerAngles = new Vector3(0f, 157.9f, 0f);
				} else {
					character.transform.position = new Vector3(-0.5f, 98.74f, 2.77f);
					character.transform.eulerAngles = new Vector3(0f, 157.9f, 0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Shows this screen again after a sub screen; in the game it also switches the shop camera off
	/// and places the character at a position used only here.
	/// </summary>
	public void ShowBeforeMyRoom() {
		if(gameManager != null) {
			gameManager.setShopCamera(false);
			character.transform.position = new Vector3(-0.83f, 98.96f, 7.08f);
			character.transform.eulerAngles = new Vector3(0f, 157.9f, 0f);
			character.transform.localScale = new Vector3(1f, 1f, 1f);
			costumeCamera.SetActive(true);
		}
		gameObject.SetActive(true);
		popupBg.SetActive(false);
		character.gameObject.SetActive(true);
		print("11");
		TopHUDController.Instance.SetButtonDelegate(OnClickTopButtonDelegate, SeceneInfo.SCREEN_MY_ROOM, true);
	}

	/// <summary>
	/// While true, OnClickBottomTab and OnClickEquipSubTab ignore clicks and ShopBackDelegate
	/// rebuilds the open grid.
	/// </summary>
	[HideInInspector]
	public bool isItemSelectMode = false;
	[HideInInspector]
	public ItemSlot itemSlotSelect = null;
	/// <summary>
	/// Shows the lock over the equip slots while item select mode is on, and refreshes the count
	/// text.
	/// </summary>
	public void SetItemSelectMode(bool isOn) {
		groupEquipItemsLock.SetActive(isOn);
		isItemSelectMode = isOn;
		printItemCount();
	}
	
	/// <summary>
	/// Returns only active slots whose check flag is set.
	/// </summary>
	public List<ItemSlot> GetCheckItemSlots(int gridIndex) {
		List<ItemSlot> itemSlotList = new List<ItemSlot>();
		for(int i = 0, end = inventoryGrid[gridIndex].transform.childCount; i < end; i++) {
			ItemSlot itemSlot = (ItemSlot)inventoryGrid[gridIndex].transform.GetChild(i).GetComponent(typeof(ItemSlot));
			if(itemSlot != null && itemSlot.gameObject.activeSelf && itemSlot.isCheck) {
				itemSlotList.Add(itemSlot);
			}
		}
		return itemSlotList;
	}
	
	/// <summary>
	/// Creation callback given to characters spawned in ShowMyRoom; starts their stand loop.
	/// </summary>
	public void OnCreateCharacter(Character character) {
		character.anim.Play("m_stand_loop");
	}
	
	/// <summary>
	/// Unlike getGridIndexToItemType, only the four listed types map to an index; every other type,
	/// rod materials included, returns -1.
	/// </summary>
	public static int getInventoryIndexToItemType(int itemType) {
		int index = -1;
		switch((Item.ITEM_TYPE)itemType) {
			case Item.ITEM_TYPE.ROD:
				index = EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode();
				break;
			case Item.ITEM_TYPE.COSTUME:
				index = EQUIP_INVENTORY_INDEX.EQUIP_COSTUME.GetHashCode();
				break;
			case Item.ITEM_TYPE.BATTLE_FISH:
				index = EQUIP_INVENTORY_INDEX.BATTLE_FISH.GetHashCode();
				break;
			case Item.ITEM_TYPE.ETC:
				index = EQUIP_INVENTORY_INDEX.ETC.GetHashCode();
				break;
		}
		
		return index;
	}
	
	/// <summary>
	/// type is only logged; the rod tab is always requested.
	/// </summary>
	public void MoveInventoryTab(UserInfo.INVENTORY_TYPE type) {
		OnClickEquipSubTab(EQUIP_SUB_TAB.ROD.GetHashCode());
		print("move inventory tab - " + type);
		printItemCount();
	}
	
	/// <summary>
	/// Outside the lobby scene the message popup is parented two levels up, in the lobby one level
	/// up.
	/// </summary>
	private void ShowMessage(string msg) {
		Transform t = transform.parent.parent;
		if(Application.loadedLevelName.Equals("2_lobby")) {
			t = transform.parent;
		}
		CommonMessagePopup popup = CommonMessagePopup.Create(t);
		popup.ShowItemSlotPlusMessage(msg);
	}
	
	/// <summary>
	/// Returns the localized text for the two store sequences and an empty string for any other
	/// value.
	/// </summary>
	public string GetInventoryType(int type) {
		string msg = string.Empty;
		if(type == ADD_SLOT_STORE_SEQ_EQUIP) {
			msg = Localization.Instance.Get("common_popup_add_item_inven");
		} else if(type == ADD_SLOT_STORE_SEQ_BATTLE_FISH) {
			msg = Localization.Instance.Get("common_popup_add_fish_inven");
		}
		
		return msg;
	}
	
	/// <summary>
	/// Set when opening a tab cleared new flags in memory; makes the next tab switch rebuild the
	/// tab being left.
	/// </summary>
	private bool isInventoryRefreshNewItem = false;
	
	/// <summary>
	/// Shows or hides the power-up, decomposition and sell buttons independently.
	/// </summary>
	public void SetOnInventoryButtons(bool isOnPowerUp, bool isOnDecomposition, bool isOnSell) {
		powerUpButton.gameObject.SetActive(isOnPowerUp);
		decompositionButton.gameObject.SetActive(isOnDecomposition);
		sellButton.gameObject.SetActive(isOnSell);
	}
	
	public void SetOnDefaultInventoryButtons() {
		SetOnInventoryButtons(true, true, true);
	}
	
	/// <summary>
	/// A disabled sub tab is refused by OnClickEquipSubTab's enabled check.
	/// </summary>
	public void SetEnableEquipSubButton(bool isEnableRod, bool isEnableCostume, bool isEnableEtc) {
		equipSubTabList[EQUIP_SUB_TAB.ROD.GetHashCode()].enabled = isEnableRod;
		equipSubTabList[EQUIP_SUB_TAB.COSTUME.GetHashCode()].enabled = isEnableCostume;
		equipSubTabList[EQUIP_SUB_TAB.ETC.GetHashCode()].enabled = isEnableEtc;
	}
	
	
	/// <summary>
	/// Hides the character and both bottom panels behind popupBg; OnSelectBottomPopup restores the
	/// current tab's view.
	/// </summary>
	public void removeOtherBottomPopup() {
		popupBg.SetActive(true);
		character.gameObject.SetActive(false);
		statusDetailPanel.SetActive(false);
		skillPanel.SetActive(false);
	}
	
	/// <summary>
	/// Shows only the panel of selectBottomTab; with -1 nothing changes.
	/// </summary>
	public void OnSelectBottomPopup() {
		switch((EQUIP_BOTTOM_TAB)selectBottomTab) {
			case EQUIP_BOTTOM_TAB.CHARACTER:
				popupBg.SetActive(false);
				character.gameObject.SetActive(true);
				break;
			case EQUIP_BOTTOM_TAB.DETAIL:
				popupBg.SetActive(true);
				statusDetailPanel.SetActive(true);
				break;
			case EQUIP_BOTTOM_TAB.SKILL:
				popupBg.SetActive(true);
				skillPanel.SetActive(true);
				break;
		}
	}


	public SellDecompositionListPopup sellDecompositionListPopup;
	public TempInventoryPopup tempInventoryPopup;

	/// <summary>
	/// Closes the other popups before opening the temporary inventory for items.
	/// </summary>
	public void OnClick_OpenTempInventoryPopup ()
	{
		CloseAllPopup();
		tempInventoryPopup.Open (this, TempInventoryPopup.INVEN_TYPE_ITEM);
	}


	public GameObject go_sellDecompositionResultDimmed;
	public GameObject go_makeNew;



	/// <summary>
	/// A tab's new mark is on when any slot in its grid reports new; the scan stops at the first
	/// such slot.
	/// </summary>
	public void CheckTabNewMark() {
		for(int i=0; i < go_tabNew.Length; i++) {
			int count = inventoryGrid[i].transform.childCount;
			bool isNew = false;
			for(int j=0; j < count; j++) {
				ItemSlot slot = (ItemSlot)inventoryGrid[i].transform.GetChild(j).GetComponent(typeof(ItemSlot));
				if(slot.IsNew()) {
					isNew = true;
					break;
				}
			}

			go_tabNew[i].SetActive(isNew);
		}
	}

}
