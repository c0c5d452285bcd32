using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle-fish management of the fishery: the three fish registered for fish-ball-attack defence
/// and a grid of the other battle fish. Tapping a fish opens its detail popup, whose power-up,
/// upgrade, transcend, compose, sell and decompose popups pick their material fish from this grid
/// in item-select mode. Opened for another player's fishery (isVisit) it only shows that player's
/// fish, read-only.
/// </summary>
public class FishTankManagementPopup : MonoBehaviour
{
	public delegate void CloseDelegate();

	public GameObject bottomItemMenu;
	public GameObject bottomManagementMenu;
	public GameObject groupEquipFishInfo;
	public GameObject groupFishInfoList;
	/// <summary>
	/// Covers the defence line-up while fish ball attack is still locked (below level 7).
	/// </summary>
	public GameObject go_lock;
	public Text textTip;

	public GameObject fishSlotPrefab;
	public GameObject fishGrid;
	public ItemSlot[] equipFishSlots;
	/// <summary>
	/// Totals of the registered fish's stats.
	/// </summary>
	public Text txt_hp;
	public Text txt_def;
	public Text txt_str;
	public Text txt_dex;
	public Text textItemCurrentCount;
	public Text textItemMaxCount;
	public GameObject go_tempInvenButton;

	public FishDetailPopup selectItemDetailPopup;
	public FishSellDecompositionListPopup sellDecompositionListPopup;
	public TempInventoryPopup tempInventoryPopup;
	public FishManagementProducePopup fishManagementProducePopup;
	public ItemAdvancementSuccessPopup fishSuccessPopup;

	[HideInInspector]
	public FishTankManager fishTankManager;
	[HideInInspector]
	public bool isManagemnetOnly;
	[HideInInspector]
	public bool isItemSelectMode = false;
	[HideInInspector]
	public ItemSlot itemSlotSelect = null;

	CloseDelegate closeDelegate;

	bool isVisit;
	Dictionary<int, FishInfo> visitFishes;
	AquariumInfo visitAquariumInfo;

	bool isChangeEquipMode;
	FishInfo changeFishInfo;

	public void SetCloseDelegate(CloseDelegate closeDelegate)
	{
		this.closeDelegate = closeDelegate;
	}

	/// <summary>
	/// For the player's own fishery fishes and aquariumInfo are null and the fish come from
	/// UserInfo; for a visit they are the visited fishery's fish (keyed by myFishSeq) and its
	/// data, and userSeq is the visited player.
	/// </summary>
	public void Open(FishTankManager fishTankManager, bool isVisit, Dictionary<int, FishInfo> fishes, int userSeq, AquariumInfo aquariumInfo)
	{
		this.fishTankManager = fishTankManager;
		this.isVisit = isVisit;
		this.visitFishes = fishes;
		this.visitAquariumInfo = aquariumInfo;

		fishManagementProducePopup.SetFishTankManagementPopup(this);
		selectItemDetailPopup.SetOnClickCEOFishDelegate(OnClickCEOFishDelegate);

		isChangeEquipMode = false;
		changeFishInfo = null;
		itemSlotSelect = null;
		isItemSelectMode = false;

		selectItemDetailPopup.gameObject.SetActive(false);
		bottomItemMenu.SetActive(false);
		bottomManagementMenu.SetActive(!isVisit);
		groupEquipFishInfo.SetActive(true);
		groupFishInfoList.SetActive(true);
		go_lock.SetActive(!isVisit && UserInfo.Instance().level < 7);
		textTip.transform.parent.gameObject.SetActive(false);

		gameObject.SetActive(true);

		SetInventory();
		SetEquipFish(false);
		setStatus();
		NextFishTutorialStep(TutorialManager.FISH_STEP.TOUCH_MANAGEMENT_ICON);
		// The fish ball attack tutorial waits on this screen: it now waits on a fish to register.
		TutorialManager fbaTutorial = FBATutorialAt(TutorialManager.FBA_TUTORIAL_STEP.SHOW_MANAGEMENT);
		if (fbaTutorial != null)
		{
			fbaTutorial.SetFBATutorialNextStep();
		}
	}

	public void OnClickClose()
	{
		Close();
	}

	void Close()
	{
		CloseAllPopup();
		SetChangeEquipFishMode(false, null);
		isItemSelectMode = false;
		gameObject.SetActive(false);

		if (closeDelegate != null)
		{
			closeDelegate();
		}

		// Leaving the screen ends the fish tutorial; the lobby then starts the next one.
		if (NextFishTutorialStep(TutorialManager.FISH_STEP.END))
		{
			fishTankManager.lobbyController.CheckTutorial();
		}

		// Opened straight from the lobby menu, management is the whole fishery screen.
		if (isManagemnetOnly && fishTankManager != null)
		{
			fishTankManager.Back();
		}
	}

	/// <summary>
	/// The back key closes the innermost layer first and the management screen last.
	/// </summary>
	public void checkBackKey()
	{
		if (fishSuccessPopup.gameObject.activeSelf)
		{
			fishSuccessPopup.gameObject.SetActive(false);
		}
		else if (tempInventoryPopup.gameObject.activeSelf)
		{
			tempInventoryPopup.Close();
		}
		else if (sellDecompositionListPopup.gameObject.activeSelf)
		{
			sellDecompositionListPopup.Close();
		}
		else if (selectItemDetailPopup.gameObject.activeSelf && selectItemDetailPopup.checkBackKey())
		{
		}
		else if (isChangeEquipMode)
		{
			SetChangeEquipFishMode(false, null);
		}
		else
		{
			Close();
		}
	}

	/// <summary>
	/// Called by a popup that is about to open over the grid; only the produce popup is closed,
	/// since the others close themselves with side effects on the select mode.
	/// </summary>
	public void AllClosePopup()
	{
		if (fishManagementProducePopup.gameObject.activeSelf)
		{
			fishManagementProducePopup.Close();
		}
	}

	/// <summary>
	/// Closes every popup that is open over the grid, before leaving for the shop.
	/// </summary>
	public void CloseAllPopup()
	{
		if (selectItemDetailPopup.powerUpPopup.gameObject.activeSelf)
		{
			selectItemDetailPopup.powerUpPopup.Close();
		}
		if (selectItemDetailPopup.upgradePopup.gameObject.activeSelf)
		{
			selectItemDetailPopup.upgradePopup.Close();
		}
		if (selectItemDetailPopup.transcendPopup.gameObject.activeSelf)
		{
			selectItemDetailPopup.transcendPopup.Close();
		}
		if (selectItemDetailPopup.composePopup.gameObject.activeSelf)
		{
			selectItemDetailPopup.composePopup.Close();
		}
		if (sellDecompositionListPopup.gameObject.activeSelf)
		{
			sellDecompositionListPopup.Close();
		}
		if (tempInventoryPopup.gameObject.activeSelf)
		{
			tempInventoryPopup.Close();
		}
		if (selectItemDetailPopup.gameObject.activeSelf)
		{
			selectItemDetailPopup.gameObject.SetActive(false);
			selectItemDetailPopup.Close(false);
		}
		AllClosePopup();
	}

	public void ShowShop()
	{
		fishTankManager.ShowShop();
	}

	// The lobby's tutorial manager while it runs a tutorial of that type on the player's own fishery; else null.
	TutorialManager LobbyTutorial(TutorialManager.TUTORIAL_TYPE type)
	{
		if (!Statics.IsTutorial() || isVisit || fishTankManager == null || fishTankManager.lobbyController == null)
		{
			return null;
		}
		TutorialManager tutorialManager = fishTankManager.lobbyController.tutorialManager;
		return tutorialManager.GetTutorialType() == type ? tutorialManager : null;
	}

	// The lobby's fish tutorial moves on when it waits on this step; true if it did.
	bool NextFishTutorialStep(TutorialManager.FISH_STEP step)
	{
		TutorialManager tutorialManager = LobbyTutorial(TutorialManager.TUTORIAL_TYPE.FISH);
		if (tutorialManager == null || tutorialManager.GetFishTutorialStep() != step)
		{
			return false;
		}
		tutorialManager.SetFishTutorialNextStep();
		return true;
	}

	// The lobby's fish ball attack tutorial when it waits on one of these steps; else null.
	TutorialManager FBATutorialAt(params TutorialManager.FBA_TUTORIAL_STEP[] steps)
	{
		TutorialManager tutorialManager = LobbyTutorial(TutorialManager.TUTORIAL_TYPE.FBA);
		if (tutorialManager == null || System.Array.IndexOf(steps, tutorialManager.GetFBATutorialStep()) < 0)
		{
			return null;
		}
		return tutorialManager;
	}

	#region inventory

	/// <summary>
	/// Rebuilds the grid: every battle fish that is not registered for defence (or, on a visit,
	/// every fish of the visited fishery). The selected fish keeps its selection.
	/// </summary>
	public void SetInventory()
	{
		for (int i = fishGrid.transform.childCount - 1; i >= 0; i--)
		{
			Transform child = fishGrid.transform.GetChild(i);
			child.SetParent(null);
			Destroy(child.gameObject);
		}

		List<FishInfo> fishList = new List<FishInfo>();
		if (isVisit)
		{
			if (visitFishes != null)
			{
				fishList.AddRange(visitFishes.Values);
			}
		}
		else
		{
			foreach (FishInfo fishInfo in UserInfo.Instance().getBattleFishs().Values)
			{
				if (!fishInfo.isWear)
				{
					fishList.Add(fishInfo);
				}
			}
		}

		for (int i = 0; i < fishList.Count; i++)
		{
			GameObject go = Instantiate(fishSlotPrefab);
			go.transform.parent = fishGrid.transform;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			go.transform.localPosition = Vector3.zero;
			go.SetActive(true);

			ItemSlot itemSlot = go.GetComponent<ItemSlot>();
			itemSlot.setFishInfo(fishList[i], this);
			itemSlot.setOnClickDelegateFish(OnClickFishDelegate);

			if (itemSlotSelect != null && itemSlotSelect.fishInfo != null && itemSlotSelect.fishInfo.myFishSeq == fishList[i].myFishSeq)
			{
				itemSlot.SetSelect(true);
				itemSlotSelect = itemSlot;
			}
		}

		printItemCount();
	}

	public void refreshCurrentGrid()
	{
		SetInventory();
	}

	public List<ItemSlot> GetItemSlots()
	{
		List<ItemSlot> itemSlots = new List<ItemSlot>();
		for (int i = 0; i < fishGrid.transform.childCount; i++)
		{
			ItemSlot itemSlot = fishGrid.transform.GetChild(i).GetComponent<ItemSlot>();
			if (itemSlot != null)
			{
				itemSlots.Add(itemSlot);
			}
		}
		return itemSlots;
	}

	public List<ItemSlot> GetCheckItemSlots()
	{
		List<ItemSlot> checkItemSlots = new List<ItemSlot>();
		List<ItemSlot> itemSlots = GetItemSlots();
		for (int i = 0; i < itemSlots.Count; i++)
		{
			if (itemSlots[i].gameObject.activeSelf && itemSlots[i].isCheck)
			{
				checkItemSlots.Add(itemSlots[i]);
			}
		}
		return checkItemSlots;
	}

	public int GetVisibleItemSlotCount()
	{
		int count = 0;
		List<ItemSlot> itemSlots = GetItemSlots();
		for (int i = 0; i < itemSlots.Count; i++)
		{
			if (itemSlots[i].gameObject.activeSelf)
			{
				count++;
			}
		}
		return count;
	}

	public ItemSlot FindItemSlot(FishInfo fishInfo)
	{
		List<ItemSlot> itemSlots = GetItemSlots();
		for (int i = 0; i < itemSlots.Count; i++)
		{
			if (itemSlots[i].fishInfo != null && itemSlots[i].fishInfo.myFishSeq == fishInfo.myFishSeq)
			{
				return itemSlots[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Takes the slots of fish that were sold, used up or merged out of the grid.
	/// </summary>
	public void RemoveItems(List<FishInfo> fishInfoList)
	{
		for (int i = 0; i < fishInfoList.Count; i++)
		{
			ItemSlot itemSlot = FindItemSlot(fishInfoList[i]);
			if (itemSlot == null)
			{
				continue;
			}
			if (itemSlotSelect == itemSlot)
			{
				itemSlotSelect = null;
			}
			itemSlot.transform.SetParent(null);
			Destroy(itemSlot.gameObject);
		}

		printItemCount();
	}

	public void SetItemSelectMode(bool isOn)
	{
		isItemSelectMode = isOn;
		printItemCount();
	}

	public void SetSelectItemSlot(ItemSlot itemSlot)
	{
		if (itemSlot == null)
		{
			return;
		}
		if (itemSlotSelect != null && itemSlotSelect != itemSlot)
		{
			itemSlotSelect.SetSelect(false);
		}
		itemSlotSelect = itemSlot;
		itemSlotSelect.SetSelect(true);
	}

	/// <summary>
	/// Battle-fish inventory used against capacity; the temporary inventory button shows while
	/// fish wait there.
	/// </summary>
	public void printItemCount()
	{
		textItemCurrentCount.text = UserInfo.Instance().getInventoryCount(UserInfo.INVENTORY_TYPE.BATTLE_FISH).ToString();
		textItemMaxCount.text = UserInfo.Instance().getMaxInventory(UserInfo.INVENTORY_TYPE.BATTLE_FISH).ToString();
		go_tempInvenButton.SetActive(!isVisit && UserInfo.Instance().tempFishInvenCount > 0);
	}

	public void OnClick_OpenTempInventoryPopup()
	{
		tempInventoryPopup.Open(this, TempInventoryPopup.INVEN_TYPE_FISH);
	}

	public void OnClickSell()
	{
		OpenSellDecompositionList(FishSellDecompositionListPopup.POPUP_TYPE.SELL);
	}

	public void OnClickDecomposition()
	{
		OpenSellDecompositionList(FishSellDecompositionListPopup.POPUP_TYPE.DECOMPOSITION);
	}

	void OpenSellDecompositionList(FishSellDecompositionListPopup.POPUP_TYPE popupType)
	{
		if (selectItemDetailPopup.gameObject.activeSelf)
		{
			selectItemDetailPopup.gameObject.SetActive(false);
			selectItemDetailPopup.Close(false);
		}
		if (!sellDecompositionListPopup.gameObject.activeSelf)
		{
			sellDecompositionListPopup.ShowSellListPopup(this, popupType);
		}
	}

	void OnClickFishDelegate(FishInfo fishInfo)
	{
		ShowFishDetail(fishInfo);
	}

	void ShowFishDetail(FishInfo fishInfo)
	{
		if (isVisit)
		{
			selectItemDetailPopup.ShowVistItemInfo(fishInfo, this);
			return;
		}

		groupEquipFishInfo.SetActive(false);
		if (fishTankManager != null && fishTankManager.gameManager != null)
		{
			selectItemDetailPopup.ShowItemInfo(fishInfo, this, true, fishTankManager.gameManager);
		}
		else
		{
			selectItemDetailPopup.ShowItemInfo(fishInfo, this);
		}

		// The fish tutorial then points at the growth button; the power-up popup puts it back.
		if (NextFishTutorialStep(TutorialManager.FISH_STEP.TOUCH_FISH))
		{
			Transform growthButton = selectItemDetailPopup.buttonUi.powerUp.transform;
			fishTankManager.lobbyController.tutorialManager.SetOnObj(true, growthButton, true);
			fishTankManager.lobbyController.tutorialManager.SetOnFinger(growthButton, new Vector3(45, -34, 0));
		}
	}

	#endregion

	#region defence line-up

	/// <summary>
	/// Redraws the registered fish slots; isEffect plays the slots' light effect, as after a
	/// registered fish was powered up.
	/// </summary>
	public void SetEquipFish(bool isEffect)
	{
		List<FishInfo> equipFishes = GetEquipFishList();

		for (int i = 0; i < equipFishSlots.Length; i++)
		{
			ItemSlot slot = equipFishSlots[i];
			if (i < equipFishes.Count)
			{
				slot.setFishInfo(equipFishes[i], this);
				slot.setOnClickDelegateFish(OnClickEquipFishDelegate);
				if (isEffect)
				{
					slot.StartAnimationLight();
				}
			}
			else
			{
				slot.fishInfo = null;
				slot.ClearItemInfo();
				slot.MyRoomSlotInit();
			}
		}
	}

	/// <summary>
	/// Totals of the registered fish's stats.
	/// </summary>
	public void setStatus()
	{
		int hp = 0, dp = 0, str = 0, dex = 0;
		List<FishInfo> equipFishes = GetEquipFishList();
		for (int i = 0; i < equipFishes.Count; i++)
		{
			hp += equipFishes[i].hp;
			dp += equipFishes[i].dp;
			str += equipFishes[i].str;
			dex += equipFishes[i].dex;
		}

		txt_hp.text = hp.ToString("n0");
		txt_def.text = dp.ToString("n0");
		txt_str.text = str.ToString("n0");
		txt_dex.text = dex.ToString("n0");
	}

	/// <summary>
	/// Registers or unregisters the fish on this screen, once UserInfo already holds the change.
	/// </summary>
	public void OnClickItemChange(FishInfo fishInfo, bool isClear)
	{
		fishInfo.isWear = !isClear;
		SetChangeEquipFishMode(false, null);
		SetEquipFish(false);

		// The fish picked in the fish ball attack tutorial is registered, in a free place or in place
		// of another: the tutorial's last texts follow.
		TutorialManager fbaTutorial = FBATutorialAt(TutorialManager.FBA_TUTORIAL_STEP.SELECT_FISH, TutorialManager.FBA_TUTORIAL_STEP.SELECT_EQUIP_FISH);
		if (!isClear && fbaTutorial != null)
		{
			fbaTutorial.SetFBATutorialStep(TutorialManager.FBA_TUTORIAL_STEP.CHANGE);
			fbaTutorial.SetFBATutorialNextStep();
		}
	}

	/// <summary>
	/// With the line-up full, the player picks which registered fish fishInfo replaces: the
	/// registered slots blink until one is tapped.
	/// </summary>
	public void SetChangeEquipFishMode(bool isOn, FishInfo fishInfo)
	{
		isChangeEquipMode = isOn;
		changeFishInfo = isOn ? fishInfo : null;

		for (int i = 0; i < equipFishSlots.Length; i++)
		{
			if (equipFishSlots[i].fishInfo == null)
			{
				continue;
			}
			if (isOn)
			{
				equipFishSlots[i].StartAnimationSelect();
			}
			else
			{
				equipFishSlots[i].SetSelect(false);
			}
		}

		if (isOn)
		{
			groupEquipFishInfo.SetActive(true);
		}
	}

	void OnClickEquipFishDelegate(FishInfo fishInfo)
	{
		if (isChangeEquipMode && changeFishInfo != null)
		{
			// The tapped fish leaves the line-up; the detail popup, still holding the new fish,
			// registers it with the server.
			UserInfo.Instance().removeEquipFish(fishInfo);
			fishInfo.isWear = false;
			UserInfo.Instance().getBattleFishs()[fishInfo.myFishSeq].isWear = false;
			SetChangeEquipFishMode(false, null);
			selectItemDetailPopup.requestEquipBattleFish();
			return;
		}

		ShowFishDetail(fishInfo);
	}

	/// <summary>
	/// The server made fishInfo the line-up's CEO fish: it alone is marked so.
	/// </summary>
	void OnClickCEOFishDelegate(FishInfo fishInfo)
	{
		foreach (FishInfo equipFish in GetEquipFishList())
		{
			equipFish.isCeoFish = equipFish.myFishSeq == fishInfo.myFishSeq;
		}
		fishInfo.isCeoFish = true;
		SetEquipFish(false);
	}

	List<FishInfo> GetEquipFishList()
	{
		if (isVisit)
		{
			if (visitAquariumInfo != null)
			{
				return new List<FishInfo>(visitAquariumInfo.equipFishList.Values);
			}
			return new List<FishInfo>();
		}
		return new List<FishInfo>(UserInfo.Instance().getEquipFish().Values);
	}

	#endregion

	public void OpenFishSuccessPopup(ItemAdvancementSuccessPopup.FISH_SUCCESS_POPUP_TYPE successPopupType, FishInfo fishInfo, bool isSuccess)
	{
		fishSuccessPopup.Open(successPopupType, this, fishInfo, isSuccess);
	}
}
