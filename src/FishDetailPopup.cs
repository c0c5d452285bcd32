/*
 * Drives a detail panel for one fish. The panel shows the fish's name, grade, stats, skills, exp
 * gauge and lock state. Its buttons either open sibling popups (power-up, upgrade, transcend,
 * compose) or send server requests to equip, lock, or set the CEO fish. The show methods and
 * SetData/SetFishInfo store the fish in shared fields, then SetUI or SetUIVisit reset the buttons
 * through InitUI before SetBattleFishData fills the stat texts. Server replies arrive in
 * ServerRequest.OnDone callbacks, which update UserInfo and the owning management popup and then
 * redraw this panel, so a show method must run before any button or request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using renrira;

public class FishDetailPopup : MonoBehaviour
{
	/// <summary>
	/// Groups of Inspector-wired references, declared as serializable nested classes at the bottom
	/// of this class.
	/// </summary>
	public BattleFishUI battleFishUi;
	public ButtonUI buttonUi;
	/// <summary>
	/// Icon slot inside this panel that SetItemIcon fills; it is also passed to each sibling popup
	/// this panel opens.
	/// </summary>
	public ItemSlot itemSlot;
	[HideInInspector]
	public PopupTypeC PopupTypeC;

	// Controller
	private FishInfo fishInfo;
	/// <summary>
	/// Sibling popups; the panel deactivates itself before calling ShowPopup on one of them.
	/// </summary>
	public FishPowerUpPopup powerUpPopup;
	public FishTranscendPopup transcendPopup;
	public FishUpgradePopup upgradePopup;
	public BattleFishComposePopup composePopup;
	public FishViewPopup fishViewPopup;
	[HideInInspector]
	public FishTankManagementPopup fishTankManagementPopup;
	/// <summary>
	/// Set only by ShowItemInfo, so SetUIVisit sees whatever value the last ShowItemInfo call left
	/// (false if none ran).
	/// </summary>
	private bool isInGame;
	[HideInInspector]
	public GameManager gameManager;
	/// <summary>
	/// True only after ShowVistItemInfo. It makes Close deactivate this object and makes InitUI
	/// hide the bottom item menu.
	/// </summary>
	private bool isVisit;

	/// <summary>
	/// onClickButton casts the int that a UI button passes straight to this enum, so these numbers
	/// must match the values set on the buttons.
	/// </summary>
	enum ITEM_POPUP_BUTTON_TYPE
	{
		CLOSE = 0,
		SELL = 1,
		WEAR = 2,
		POWERUP = 3,
		UPGRADE = 4,
		OPTION = 5,
		TRANSCEND = 6,
		COMPOSE = 7,
		EVOLUTION = 8,
		DECOMPOSE = 9,
		LOCK = 10,
		FACTORY = 11,
		SHOP = 12,
		TEMP_INVENTORY = 13
	}

	/// <summary>
	/// Chooses which popup the single power-up button opens; SetPowerUpButton stores it and
	/// onClickButton reads it.
	/// </summary>
	public enum POWERUP_BUTTON_TYPE
	{
		POWERUP,
		UPGRADE,
		TRANSCEND
	}

	private POWERUP_BUTTON_TYPE powerUpButtonType;

	// readonly
	private readonly int ROD_RANDOMOPTION_MAX_COUNT = 3;

	/// <summary>
	/// Stored by the SetOn... methods below. The close delegate runs only on the CLOSE button,
	/// before Close. The CEO delegate runs after the server confirms a CEO change.
	/// </summary>
	private OnClickCloseDelegate onClickCloseDelegate;
	public delegate void OnClickCloseDelegate ();
	private OnClickCEODelegate onClickCEODelegate;
	public delegate void OnClickCEODelegate(FishInfo fishInfo);

	#region API

	/// <summary>
	/// Read-only view of a fish. SetUIVisit hides the action buttons and lock widgets, then both
	/// this object and its parent are activated. The close button shows only if requested.
	/// </summary>
	public void ShowVistItemInfo(FishInfo fishInfo, FishTankManagementPopup fishTankManagementPopup, bool isVisibleCloseButton = true)
	{
		this.fishInfo = fishInfo;
		this.fishTankManagementPopup = fishTankManagementPopup;

		isVisit = true;
		SetUIVisit();

		gameObject.SetActive(true);
		gameObject.transform.parent.gameObject.SetActive(true);
		buttonUi.closeButton.SetActive(isVisibleCloseButton);
	}

	/// <summary>
	/// Fields are assigned before SetUI because SetUI reads fishInfo, isInGame and
	/// fishTankManagementPopup.
	/// </summary>
	public void ShowItemInfo(FishInfo fishInfo, FishTankManagementPopup fishTankManagementPopup, bool isInGame = false, GameManager gameManager = null)
	{
		this.fishInfo = fishInfo;
		this.isInGame = isInGame;
		this.gameManager = gameManager;
		isVisit = false;

		this.fishTankManagementPopup = fishTankManagementPopup;

		// Re-shows the lock widgets, which SetUIVisit hides during a visit view.
		visibleLock (true);

		SetUI();

		// While tutorialStep is below 9, the management popup's lock overlay is hidden and the
		// equip button is disabled with its off sprite. From step 9 on, the button is re-enabled.
		if (UserInfo.Instance().tutorialStep < 9)
		{
			fishTankManagementPopup.go_lock.SetActive(false);
			battleFishUi.btn_equip.enabled = false;
			battleFishUi.img_equip.sprite = battleFishUi.sprite_off;
		}
		else
		{
			battleFishUi.btn_equip.enabled = true;
			battleFishUi.img_equip.sprite = battleFishUi.sprite_on;
		}

		gameObject.SetActive(true);
		gameObject.transform.parent.gameObject.SetActive(true);
	}

	public void checkDecomposition() {
	}

	/**
	 * return false : android back button
	 **/
	public bool checkBackKey()
	{
		bool isContinue = true;

		if(PopupTypeC.gameObject.activeSelf) {
			PopupTypeC.gameObject.SetActive (false);
			return isContinue;
		}

		if (powerUpPopup.gameObject.activeSelf == true)
		{
			powerUpPopup.Close();
			return isContinue;
		}

		if (transcendPopup.gameObject.activeSelf == true)
		{
			transcendPopup.Close();
			return isContinue;
		}

		if (upgradePopup.gameObject.activeSelf == true)
		{
			upgradePopup.Close();
			return isContinue;
		}

		if (fishTankManagementPopup != null && fishTankManagementPopup.sellDecompositionListPopup.gameObject.activeSelf == true)
		{
			fishTankManagementPopup.sellDecompositionListPopup.Close();
			return isContinue;
		}

		if (gameObject.activeSelf == true)
		{
			Close ();
			return isContinue;
		}

		return false;
	}

	/// <summary>
	/// Outside visit mode this object is not deactivated here; instead the management popup's
	/// selectItemDetailPopup is hidden, its equip info and management menu are shown again, and the
	/// selected inventory slot is cleared.
	/// </summary>
	public void Close(bool isParentClose = true)
	{
		if (isVisit == true)
		{
			gameObject.SetActive(false);
		}

		if (fishTankManagementPopup != null)
		{
			fishTankManagementPopup.selectItemDetailPopup.gameObject.SetActive(false);
			fishTankManagementPopup.groupEquipFishInfo.SetActive (true);

			fishTankManagementPopup.bottomItemMenu.SetActive(false);
			fishTankManagementPopup.bottomManagementMenu.SetActive(true);

			if (fishTankManagementPopup.itemSlotSelect != null)
			{
				fishTankManagementPopup.itemSlotSelect.SetSelect(false);
				fishTankManagementPopup.itemSlotSelect = null;
				print ("fishdetail : " );
			}

			// For users below level 7 the lock overlay is restored, unless the upgrade popup is
			// open. The early return is the last step, so it skips only that overlay.
			if (UserInfo.Instance ().level < 7)
			{
				if (upgradePopup.gameObject.activeSelf == true) {
					return;
				}
				fishTankManagementPopup.go_lock.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Ints outside the enum's cases match nothing and do nothing.
	/// </summary>
	public void onClickButton(int type)
	{
		switch ((ITEM_POPUP_BUTTON_TYPE)type)
		{
		case ITEM_POPUP_BUTTON_TYPE.CLOSE:
			Debug.Log ("ITEM_POPUP_BUTTON_TYPE.CLOSE");
			if (onClickCloseDelegate != null) 
			{
				onClickCloseDelegate();
			}
			Close();
			break;

		// Switches the management popup into sell mode and pre-checks this fish's slot.
		// FindItemSlot must return a slot for this fish, because its fields are set without a null
		// check.
		case ITEM_POPUP_BUTTON_TYPE.SELL:
			if (fishTankManagementPopup != null)
			{
				fishTankManagementPopup.OnClickSell();
				var sellSlot = fishTankManagementPopup.FindItemSlot (fishInfo);
				sellSlot.checkMarkObject.SetActive (true);
				sellSlot.isCheck = true;
				fishTankManagementPopup.sellDecompositionListPopup.AddCheckItemSlot (fishInfo);
			
			}
			break;

		case ITEM_POPUP_BUTTON_TYPE.OPTION:
			print ("??");
			gameObject.SetActive(false);
			break;

		// Each branch hides this panel and hands the same itemSlot, fishInfo and management popup
		// to the chosen popup.
		case ITEM_POPUP_BUTTON_TYPE.POWERUP:
			switch(powerUpButtonType)
			{
			case POWERUP_BUTTON_TYPE.POWERUP:
				gameObject.SetActive(false);
				powerUpPopup.ShowPopup(itemSlot, fishInfo, fishTankManagementPopup);
				break;

			case POWERUP_BUTTON_TYPE.UPGRADE:
				gameObject.SetActive(false);
				upgradePopup.ShowPopup(itemSlot, fishInfo, fishTankManagementPopup);
				break;

			case POWERUP_BUTTON_TYPE.TRANSCEND:
				gameObject.SetActive(false);
				transcendPopup.ShowPopup(itemSlot, fishInfo, fishTankManagementPopup);
				break;
			}
			break;

		// When the equip slots are full, change mode lets the user pick which equipped fish to
		// replace; otherwise the equip request is sent directly. Outside a game, during the FBA
		// tutorial, the tutorial step is advanced before change mode starts.
		case ITEM_POPUP_BUTTON_TYPE.WEAR:

			if (isInGame)
			{
				if (UserInfo.Instance().isMaxEquipFishCount())
				{
					fishTankManagementPopup.SetChangeEquipFishMode(true, fishInfo);
				}
				else
				{
					requestEquipBattleFish ();
				}
			}
			else
			{
				if (UserInfo.Instance().isMaxEquipFishCount())
				{
					if (Statics.IsTutorial())
					{
						if(fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.GetTutorialType() == TutorialManager.TUTORIAL_TYPE.FBA)
						{
							fishTankManagementPopup.fishTankManager.lobbyController.tutorialManager.SetFBATutorialStep(TutorialManager.FBA_TUTORIAL_STEP.SELECT_EQUIP_FISH);
						}
					}
					fishTankManagementPopup.SetChangeEquipFishMode(true, fishInfo);
				}
				else
				{
					requestEquipBattleFish ();
				}
			}


			break;

		// Same flow as SELL, but in decomposition mode.
		case ITEM_POPUP_BUTTON_TYPE.DECOMPOSE:
			if (fishTankManagementPopup != null) {
				fishTankManagementPopup.OnClickDecomposition();
				var decompositionSlot = fishTankManagementPopup.FindItemSlot (fishInfo);
				decompositionSlot.checkMarkObject.SetActive (true);
				decompositionSlot.isCheck = true;
				fishTankManagementPopup.sellDecompositionListPopup.AddCheckItemSlot (fishInfo);
			}

			break;

		// UPGRADE and EVOLUTION both open upgradePopup.
		case ITEM_POPUP_BUTTON_TYPE.UPGRADE:
			gameObject.SetActive(false);
			upgradePopup.ShowPopup(itemSlot, fishInfo, fishTankManagementPopup);
			break;

		case ITEM_POPUP_BUTTON_TYPE.COMPOSE:
			gameObject.SetActive(false);
			composePopup.ShowPopup(itemSlot, fishInfo, fishTankManagementPopup);
			break;

		case ITEM_POPUP_BUTTON_TYPE.TRANSCEND:
			gameObject.SetActive(false);
			transcendPopup.ShowPopup(itemSlot, fishInfo, fishTankManagementPopup);

			break;

		case ITEM_POPUP_BUTTON_TYPE.EVOLUTION:

			gameObject.SetActive(false);

			upgradePopup.ShowPopup(itemSlot, fishInfo, fishTankManagementPopup);

			break;

		// Asks the server for the opposite of the current lock state; the local flag changes only
		// when the reply arrives.
		case ITEM_POPUP_BUTTON_TYPE.LOCK:
			RequestBattleFishLock (!fishInfo.isLock);
			break;

		case ITEM_POPUP_BUTTON_TYPE.SHOP:
			if (fishTankManagementPopup != null) {
				fishTankManagementPopup.ShowShop();
			}
			break;

		case ITEM_POPUP_BUTTON_TYPE.FACTORY:
			break;
		}
	}

	#endregion

	/**
	 * isClear is false : 물고기 장착
	 */ 
	private void ItemChange(bool isClear)
	{
		if (isClear == true)
		{
			UserInfo.Instance().removeEquipFish(fishInfo);
		}
		else
		{
			UserInfo.Instance().setEquipFish(fishInfo);
		}
			
		fishTankManagementPopup.OnClickItemChange(fishInfo, isClear);
		fishTankManagementPopup.SetInventory();
		fishTankManagementPopup.setStatus();
		Close();
	}

	/**
	 * 물고기 장착
	 */ 
	public void requestEquipBattleFish()
	{
		print ("Manager - requestEquipBattleFish");

		Statics.ShowProgress(transform.parent);

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		parameters.Add(Param.MY_FISH_SEQ, this.fishInfo.myFishSeq +"");

		ServerRequest request = new ServerRequest(this, transform.parent);
		request.OnDone = delegate(WWW www, int resultCode)
		{
			Debug.Log("requestEquip OnDone");

			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = LitJson.JsonMapper.ToObject(www.text.Trim());

				// Stays -1 if STATUS does not parse; -1 and any non-zero status only stop the
				// progress indicator.
				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(),out status);
				Debug.Log("URL_SET_FBA_FISH status : " + status);

				switch (status)
				{
				case -1:
					{
						break;
					}

				case 0:
					{
						// Each list entry updates the matching fish in getBattleFishs(); entries
						// not found there are skipped. Example: {myFishSeq 12, fbaFishSeq 3,
						// IS_CEO_FISH 0} sets fish 12 to isWear true, fbaFishSeq 3, isCeoFish
						// false.
						JsonData fbaList = jsonData[Param.FBA_FISH_LIST];

						for (int i = 0; i < fbaList.Count; i++)
						{
							int myFishSeq = int.Parse(fbaList[i][Param.MY_FISH_SEQ].ToString());
							int fbaFishSeq = int.Parse(fbaList[i][Param.FBA_FISH_SEQ].ToString());
							bool isCeoFish = int.Parse(fbaList[i][Param.IS_CEO_FISH].ToString()) == 1;

							if (UserInfo.Instance().getBattleFishs().ContainsKey(myFishSeq))
							{
								FishInfo finfo = UserInfo.Instance().getBattleFishs() [myFishSeq];
								finfo.isWear = true;
								finfo.fbaFishSeq = fbaFishSeq;
								finfo.isCeoFish = isCeoFish;
							}
						}
							
						// Local equip state, the confirmation message and the management popup's
						// equip mode are updated only after the server list has been applied.
						ItemChange(false);
						string message = string.Format(Localization.Instance.Get("myroom_message_equip"), fishInfo.GetFishName());
						ShowMessage(message);
						fishTankManagementPopup.SetEquipFish(false);

						break;
					}

				default:
					{
						break;
					}
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}
			else
			{
			}

			Statics.StopProgress();
		};

		request.POST( NetworkData.URL_SET_FBA_FISH , parameters);
	}

	/// <summary>
	/// Shows no progress indicator. Any non-zero status returns without changes.
	/// </summary>
	private void RequestBattleFishLock(bool isLock)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		parameters.Add(Param.MY_FISH_SEQ, this.fishInfo.myFishSeq +"");

		ServerRequest request = new ServerRequest (this, transform.parent);
		request.OnDone = delegate(WWW www, int resultCode) {
			Debug.Log("URL_LOCK_BATTLEFISH OnDone");
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = LitJson.JsonMapper.ToObject(www.text.Trim());

				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(),out status);
				if (status != 0)
				{
					return;
				}

				// The server's LOCK_YN decides the final state, not the requested value; 1 means
				// locked and any other integer means unlocked.
				bool lockYn = int.Parse(jsonData [Param.LOCK_YN].ToString()) == 1 ? true : false;
				this.fishInfo.isLock = lockYn;
				setLockIcon (lockYn, true);
				checkDecomposition ();
				fishTankManagementPopup.SetInventory ();
				// Redraws the icon with the wear badge enabled, unlike the SetUI and SetUIVisit
				// calls.
				SetItemIcon (fishInfo, true, true, true, false, true);
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{

			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{

			}
		};

		request.POST(NetworkData.URL_LOCK_BATTLEFISH, parameters);
	}

	/// <summary>
	/// With animation, the slider starts at the opposite end and the animator clip plays. Without
	/// animation, the animator is disabled and the slider is placed directly at its end position
	/// (locked at touchPosition, unlocked at untouchPosition).
	/// </summary>
	public void setLockIcon(bool isLock, bool isAnimation)
	{
		Vector3 touchPosition = new Vector3(16.3f, 0, 0);
		Vector3 untouchPosition = new Vector3(-14.9f, 0, 0);

		if (isLock == true)
		{
			if (isAnimation == true)
			{
				buttonUi.sliderLock.transform.localPosition = untouchPosition;
				buttonUi.animatorLock.enabled = true;
				buttonUi.animatorLock.Play("item_lock_ani");	
			}
			else
			{
				buttonUi.animatorLock.enabled = false;
				buttonUi.sliderLock.transform.localPosition = touchPosition;
			}

			buttonUi.imageLock.gameObject.SetActive(true);
			buttonUi.imageUnLock.gameObject.SetActive(false);

			// Locking dims the sell button when a management popup exists; the unlock branch does
			// not re-enable it.
			if (fishTankManagementPopup != null)
			{
				setEnableButton(false, buttonUi.sell);
			}
		}
		else
		{
			if (isAnimation == true)
			{
				buttonUi.sliderLock.transform.localPosition = touchPosition;
				buttonUi.animatorLock.enabled = true;
				buttonUi.animatorLock.Play("item_unlock_ani");	
			}
			else
			{
				buttonUi.animatorLock.enabled = false;
				buttonUi.sliderLock.transform.localPosition = untouchPosition;
			}

			buttonUi.imageLock.gameObject.SetActive(false);
			buttonUi.imageUnLock.gameObject.SetActive(true);
		}
	}

	private void ShowMessage(string msg)
	{
		// The message popup is created under the grandparent, so it sits outside this panel's
		// container.
		Transform parent = transform.parent.parent;

		CommonMessagePopup popup = CommonMessagePopup.Create(parent);
		popup.ShowItemSlotPlusMessage(msg, null, 1.5f,false);
	}
		
	/// <summary>
	/// Resets the buttons before SetUI or SetUIVisit fill them in. AllClosePopup closes the
	/// management popup's other popups. The bottom item menu shows only outside visit mode, and the
	/// management menu always shows.
	/// </summary>
	private void InitUI() {

		// 판매 demolish
		if (fishTankManagementPopup != null) {
			buttonUi.sell.gameObject.SetActive (false);
			buttonUi.powerUp.gameObject.SetActive (false);
		}

		buttonUi.compose.gameObject.SetActive (false);

		if (fishTankManagementPopup != null)
		{
			fishTankManagementPopup.AllClosePopup();
			if (isVisit == true) {
				fishTankManagementPopup.bottomItemMenu.SetActive (false);
			} else {
				fishTankManagementPopup.bottomItemMenu.SetActive (true);
			}
			fishTankManagementPopup.bottomManagementMenu.SetActive (true);
		}
	}

	/// <summary>
	/// Forces non-visit mode and rebuilds the UI; it leaves isInGame and the panel's active state
	/// unchanged.
	/// </summary>
	public void SetData(FishInfo fishInfo)
	{
		this.fishInfo = fishInfo;
		isVisit = false;
		SetUI ();
	}



	/// <summary>
	/// Order: reset the buttons, select this fish's inventory slot when it is not worn, draw the
	/// icon, set the buttons, set the equip/CEO badge, then fill the stats.
	/// </summary>
	public void SetUI()
	{
		InitUI();

		if (fishTankManagementPopup != null && fishInfo.isWear == false)
		{
			var itemSlot = fishTankManagementPopup.FindItemSlot (fishInfo);

			// A slot without fishInfo is given this fish first, so the selection refers to it.
			if (itemSlot != null) 
			{
				if (itemSlot.fishInfo != null) {
					fishTankManagementPopup.SetSelectItemSlot (itemSlot);
				} else {
					itemSlot.fishInfo = fishInfo;
					fishTankManagementPopup.SetSelectItemSlot(itemSlot);
				}
			}
		}



		SetItemIcon(fishInfo, true, true, true, true, false);

		int careerLevel = fishInfo.level;
		int rarity = fishInfo.rarity;

		// In a game only the wear button's label and interactability change; the other buttons
		// keep InitUI's state.
		if (isInGame == true)
		{
			buttonUi.textWearButton.text = Localization.Instance.Get("myroom_change");
			buttonUi.wear.interactable = true;
		}
		else
		{
			buttonUi.wear.gameObject.SetActive(true);
			buttonUi.compose.gameObject.SetActive (false);
			buttonUi.powerUp.gameObject.SetActive (false);

			if (fishTankManagementPopup != null) {
				fishTankManagementPopup.textTip.transform.parent.gameObject.SetActive (false);
			}

			// Whatever this branch sets, sell ends up hidden, because it is switched off again
			// below.
			if (fishInfo.isWear == true)
			{
				buttonUi.wear.gameObject.SetActive (false);
				buttonUi.wear.interactable = true;
				buttonUi.textWearButton.text = Localization.Instance.Get("common_unequip");
				buttonUi.sell.gameObject.SetActive(false);
			}
			else
			{
				buttonUi.wear.interactable = true;
				buttonUi.textWearButton.text = Localization.Instance.Get("fishtank_register");
				if (fishInfo.isLock) {
					buttonUi.sell.gameObject.SetActive (false);
				}
			}

			buttonUi.compose.gameObject.SetActive(false);
			buttonUi.sell.gameObject.SetActive (false);

			// Level below 5 gives POWERUP, hidden when IsLevelUpPossible(1) is false. Level 5+
			// with rarity below 5 gives UPGRADE. Both at 5+ hide power-up and show compose for an
			// unworn fish. Example: level 5, rarity 3 gives UPGRADE labelled "myroom_evolution".
			if (careerLevel < 5) {
				SetPowerUpButton (POWERUP_BUTTON_TYPE.POWERUP);
				print ("fishInfo.IsLevelUpPossible () : " + fishInfo.IsLevelUpPossible (1));

				if (!fishInfo.IsLevelUpPossible (1)) {
					buttonUi.powerUp.gameObject.SetActive (false);
				}
			}
			else if (rarity < 5) {
				SetPowerUpButton (POWERUP_BUTTON_TYPE.UPGRADE);
			}
			else {
				if(!fishInfo.isWear){
					buttonUi.compose.gameObject.SetActive (true);
				}
				buttonUi.powerUp.gameObject.SetActive (false);
			}
		}

		// For a worn fish the equip badge shows, and the CEO button is disabled with its off
		// sprite when the fish is already CEO.
		if(fishInfo.isWear == true){
			battleFishUi.go_equip.SetActive (true);
			if (fishInfo.isCeoFish) {
				buttonUi.btn_ceo.enabled = false;
				buttonUi.img_ceo.sprite = battleFishUi.sprite_off;

			} else {
				buttonUi.btn_ceo.enabled = true;
				buttonUi.img_ceo.sprite = battleFishUi.sprite_on;
			}
		} else {
			battleFishUi.go_equip.SetActive (false);

		}
		// 상세 속성
		SetBattleFishData();
	}

	/// <summary>
	/// A null button is ignored. The button must have a CanvasGroup, and it is always activated;
	/// disabling sets alpha to 0.3 and turns Button.enabled off.
	/// </summary>
	public void setEnableButton(bool isEnable, Button button)
	{
		if(button == null)
		{
			return;
		}

		CanvasGroup group = button.gameObject.GetComponent<CanvasGroup>();
		button.gameObject.SetActive(true);

		if(isEnable)
		{
			group.alpha = 1.0f;
			button.enabled = true;
		}
		else
		{
			group.alpha = 0.3f;
			button.enabled = false;
		}
	}

	void visibleLock(bool isVisible)
	{
		buttonUi.imageLock.gameObject.transform.parent.gameObject.SetActive (isVisible);
		buttonUi.go_Lock.SetActive (isVisible);
	}

	/// <summary>
	/// Outside a game every action button is hidden; in a game, wear is non-interactable and sell
	/// is dimmed. The lock widgets are hidden last, and ShowItemInfo shows them again through
	/// visibleLock(true).
	/// </summary>
	private void SetUIVisit()
	{
		InitUI();

		if (isInGame == false)
		{
			buttonUi.wear.gameObject.SetActive(false);

			buttonUi.sell.gameObject.SetActive(false);
			buttonUi.compose.gameObject.SetActive (false);
			buttonUi.powerUp.gameObject.SetActive(false);
			buttonUi.shop.gameObject.SetActive(false);
			buttonUi.factory.gameObject.SetActive(false);
		}
		else
		{
			buttonUi.wear.interactable = false;

			if (fishTankManagementPopup != null) {
				setEnableButton (false, buttonUi.sell);
			}
		}

		SetItemIcon(fishInfo, true, true, true, false, false);

		int careerLevel = fishInfo.level;
		int rarity = fishInfo.rarity;

		SetBattleFishData();

		buttonUi.imageLock.gameObject.transform.parent.gameObject.SetActive (false);
		buttonUi.go_Lock.SetActive (false);
	}

	/// <summary>
	/// Unlike SetData, this leaves isVisit as it was.
	/// </summary>
	public void SetFishInfo(FishInfo fishInfo)
	{
		this.fishInfo = fishInfo;
		SetUI();
	}

	/// <summary>
	/// Compares this fish with UserInfo's equipped CEO fish, showing an up arrow when this fish is
	/// higher. Example: hp 120 against the CEO's 100 shows 20 in textAfterHpUp and hides the down
	/// text.
	/// </summary>
	private void SetBattleFishData()
	{
		battleFishUi.textItemName.text = fishInfo.GetFishName();
		TextColorManager.Instance.SetBattleFishGrade(battleFishUi.textItemGrade, fishInfo.getBattleFishTier());

		int beforeHp = fishInfo.hp;
		int beforeStr = fishInfo.str;
		int beforeDex = fishInfo.dex;
		int beforeDp = fishInfo.dp;

		battleFishUi.textHp.text = beforeHp.ToString();
		battleFishUi.textStr.text = beforeStr.ToString();
		battleFishUi.textDex.text = beforeDex.ToString();
		battleFishUi.textDp.text = beforeDp.ToString();

		// A worn fish gets no comparison. Any exception from the CEO lookup or the stat reads
		// hides every arrow.
		if(fishInfo.isWear == true){
			InvisibleAfterData();
		}
		else {
			try {
				FishInfo _equipFishInfo = UserInfo.Instance().getEquipCeoBattleFish();

				int afterHp = _equipFishInfo.hp;
				int afterStr = _equipFishInfo.str;
				int afterDex = _equipFishInfo.dex;
				int afterDp = _equipFishInfo.dp;

				if (beforeHp > afterHp) {
					checkDecomposition();
					battleFishUi.textAfterHpUp.text = Mathf.Abs (beforeHp - afterHp).ToString ();
					battleFishUi.textAfterHpUp.transform.parent.gameObject.SetActive (true);
					battleFishUi.textAfterHpDown.transform.parent.gameObject.SetActive (false);
				} else if (beforeHp < afterHp) {
					battleFishUi.textAfterHpDown.text = Mathf.Abs (beforeHp - afterHp).ToString ();
					battleFishUi.textAfterHpUp.transform.parent.gameObject.SetActive (false);
					battleFishUi.textAfterHpDown.transform.parent.gameObject.SetActive (true);
				} else {
					battleFishUi.textAfterHpUp.transform.parent.gameObject.SetActive (false);
					battleFishUi.textAfterHpDown.transform.parent.gameObject.SetActive (false);
				}

				if (beforeStr > afterStr) {
					battleFishUi.textAfterStrUp.text = Mathf.Abs (beforeStr - afterStr).ToString ();
					battleFishUi.textAfterStrUp.transform.parent.gameObject.SetActive (true);
					battleFishUi.textAfterStrDown.transform.parent.gameObject.SetActive (false);
				} else if (beforeStr < afterStr) {
					battleFishUi.textAfterStrDown.text = Mathf.Abs (beforeStr - afterStr).ToString ();
					battleFishUi.textAfterStrUp.transform.parent.gameObject.SetActive (false);
					battleFishUi.textAfterStrDown.transform.parent.gameObject.SetActive (true);
				} else {
					battleFishUi.textAfterStrUp.transform.parent.gameObject.SetActive (false);
					battleFishUi.textAfterStrDown.transform.parent.gameObject.SetActive (false);
				}

				if (beforeDex > afterDex) {
					battleFishUi.textAfterDexUp.text = Mathf.Abs (beforeDex - afterDex).ToString ();
					battleFishUi.textAfterDexUp.transform.parent.gameObject.SetActive (true);
					battleFishUi.textAfterDexDown.transform.parent.gameObject.SetActive (false);
				} else if (beforeDex < afterDex) {
					battleFishUi.textAfterDexDown.text = Mathf.Abs (beforeDex - afterDex).ToString ();
					battleFishUi.textAfterDexUp.transform.parent.gameObject.SetActive (false);
					battleFishUi.textAfterDexDown.transform.parent.gameObject.SetActive (true);
				} else {
					battleFishUi.textAfterDexUp.transform.parent.gameObject.SetActive (false);
					battleFishUi.textAfterDexDown.transform.parent.gameObject.SetActive (false);
				}

				if (beforeDp > afterDp) {
					battleFishUi.textAfterDpUp.text = Mathf.Abs (beforeDp - afterDp).ToString ();
					battleFishUi.textAfterDpUp.transform.parent.gameObject.SetActive (true);
					battleFishUi.textAfterDpDown.transform.parent.gameObject.SetActive (false);
				} else if (beforeDp < afterDp) {
					battleFishUi.textAfterDpDown.text = Mathf.Abs (beforeDp - afterDp).ToString ();
					battleFishUi.textAfterDpUp.transform.parent.gameObject.SetActive (false);
					battleFishUi.textAfterDpDown.transform.parent.gameObject.SetActive (true);
				} else {
					battleFishUi.textAfterDpUp.transform.parent.gameObject.SetActive (false);
					battleFishUi.textAfterDpDown.transform.parent.gameObject.SetActive (false);
				}
			}
			catch(Exception)
			{
				InvisibleAfterData();
			}
		}

		// Skills with wContentType 0 fill the single option name/value, and a later one overwrites
		// an earlier one. All others are joined with newlines. Example: types 0, 1, 2 named A, B,
		// C show A as the option and "B\nC" as textSkill.
		string skillText = string.Empty;
		bool isSkill1 = false;
		int skill2Count = 0;
		for (int i = 0; i < fishInfo.fishSkillList.Count; i++) {
			if (fishInfo.fishSkillList [i].wContentType == 0) {
				isSkill1 = true;
				string value = fishInfo.fishSkillList [i].getPrintName (fishInfo.getBattleFishTier (), fishInfo.rarity, fishInfo.level);
				battleFishUi.textOptionName.text = value;
				battleFishUi.textOptionValue.text = string.Empty + fishInfo.fishSkillList [i].getDefaultValue (fishInfo.getBattleFishTier (), fishInfo.rarity, fishInfo.level);
				battleFishUi.textOptionValue.gameObject.SetActive (true);
			} else {
				if (skill2Count > 0) {
					skillText += "\n";
				}
				skill2Count++;
				skillText += fishInfo.fishSkillList [i].getPrintName (fishInfo.getBattleFishTier (), fishInfo.rarity, fishInfo.level);
			}
		}
		if (!isSkill1) {
			battleFishUi.textOptionName.text = string.Empty;
			battleFishUi.textOptionValue.text = string.Empty;
			battleFishUi.textOptionValue.gameObject.SetActive (false);
		}

		battleFishUi.textSkill.text = skillText;

		// Level
		battleFishUi.textLevel.text = string.Format("{0}/{1}", fishInfo.exp, fishInfo.GetNextUpExp());
		// The gauge is exp divided by GetNextUpExp() as floats. Example: 30/120 fills 0.25 and
		// shows "30/120".
		battleFishUi.imageLevelGauge.fillAmount = (float)fishInfo.exp / (float)fishInfo.GetNextUpExp();
		// Redrawn without animation on every refresh.
		setLockIcon(fishInfo.isLock, false);
	}

	/// <summary>
	/// Splits data on ':' into name and value and removes '+' from the value, so data must contain
	/// a colon. Example: "Attack:+15" shows "Attack" and "15". The sign of resultPower picks the up
	/// or down text, and zero hides both.
	/// </summary>
	private void SetOptionInfo(Text textName, Text textValue, Text afterTextUp, Text afterTextDown, string data, bool isVisible = true, float resultPower = 0)
	{
		if (isVisible)
		{
			string[] param = data.Split(':');
			textName.text = param[0];
			textValue.text = param[1].Replace("+", "");

			if (resultPower > 0) {
				afterTextUp.transform.parent.gameObject.SetActive (true);
				afterTextDown.transform.parent.gameObject.SetActive (false);
				afterTextUp.text = Mathf.Abs (resultPower).ToString ();
			} else if (resultPower < 0) {
				afterTextUp.transform.parent.gameObject.SetActive (false);
				afterTextDown.transform.parent.gameObject.SetActive (true);
				afterTextDown.text = Mathf.Abs (resultPower).ToString ();
			} else {
				afterTextUp.transform.parent.gameObject.SetActive (false);
				afterTextDown.transform.parent.gameObject.SetActive (false);

			}
		}
		else {
			afterTextUp.transform.parent.gameObject.SetActive (false);
			afterTextDown.transform.parent.gameObject.SetActive (false);
		}

		textName.gameObject.SetActive(isVisible);
		textValue.gameObject.SetActive(isVisible);
	}

	/// <summary>
	/// The up arrow is rotated 270 degrees and coloured green; the down arrow is rotated 90 degrees
	/// and coloured red. The text gets the same colour and the arrow's parent is shown.
	/// </summary>
	private void SetAfterDataColor(Image image, Text text, bool isUp)
	{
		if (isUp) {
			image.transform.localEulerAngles = new Vector3 (0, 0, 270);
			image.color = new Color (102f / 255f, 249f / 255f, 128f / 255f);
			text.color = new Color (102f / 255f, 249f / 255f, 128f / 255f);
		} else {
			image.transform.localEulerAngles = new Vector3 (0, 0, 90);
			image.color = new Color (255f / 255f, 54f / 255f, 54f / 255f);
			text.color = new Color (255f / 255f, 54f / 255f, 54f / 255f);
		}

		image.transform.parent.gameObject.SetActive (true);
	}

	/// <summary>
	/// Hides the up and down groups for all four stats.
	/// </summary>
	private void InvisibleAfterData()
	{
		battleFishUi.textAfterHpUp.transform.parent.gameObject.SetActive(false);
		battleFishUi.textAfterStrUp.transform.parent.gameObject.SetActive(false);
		battleFishUi.textAfterDexUp.transform.parent.gameObject.SetActive(false);
		battleFishUi.textAfterDpUp.transform.parent.gameObject.SetActive(false);

		battleFishUi.textAfterHpDown.transform.parent.gameObject.SetActive(false);
		battleFishUi.textAfterStrDown.transform.parent.gameObject.SetActive(false);
		battleFishUi.textAfterDexDown.transform.parent.gameObject.SetActive(false);
		battleFishUi.textAfterDpDown.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Forwards the flags to SetFishInfoUI with a final false, then clears the new mark whatever
	/// isNew was.
	/// </summary>
	private void SetItemIcon(FishInfo _fishInfo, bool isStar = true, bool isEnchant = true, bool isLock = true, bool isNew = true, bool isBattleFishWear = true)
	{
		itemSlot.gameObject.SetActive(true);

		itemSlot.SetFishInfoUI(_fishInfo, isStar, isEnchant, isLock, isNew, isBattleFishWear, false);
		itemSlot.NewMarkOff ();
	}

	#region Boost Event

	/// <summary>
	/// Sell stays hidden in both branches; the other five buttons follow isVisible.
	/// </summary>
	public void VisibleAllBottomButton(bool isVisible)
	{
		if (isVisible) {
			buttonUi.sell.gameObject.SetActive (false);
			buttonUi.powerUp.gameObject.SetActive (true);
			buttonUi.compose.gameObject.SetActive (true);
			buttonUi.shop.gameObject.SetActive (true);
			buttonUi.factory.gameObject.SetActive (true);
			buttonUi.tempInventory.gameObject.SetActive (true);
		} else {
			buttonUi.sell.gameObject.SetActive (false);
			buttonUi.powerUp.gameObject.SetActive (false);
			buttonUi.compose.gameObject.SetActive (false);
			buttonUi.shop.gameObject.SetActive (false);
			buttonUi.factory.gameObject.SetActive (false);
			buttonUi.tempInventory.gameObject.SetActive (false);
		}
	}

	#endregion

	#region Add Listener Dynamic
	/// <summary>
	/// Each setter replaces the stored delegate rather than adding to it.
	/// </summary>
	public void SetOnClickCloseDelegate(OnClickCloseDelegate onClickCloseDelegate) {
		this.onClickCloseDelegate = onClickCloseDelegate;
	}

	public void SetOnClickCEOFishDelegate(OnClickCEODelegate onClickCEODelegate) {
		this.onClickCEODelegate = onClickCEODelegate;
	}
	#endregion

	/// <summary>
	/// Stores the type that onClickButton's POWERUP case reads, shows the button and sets its
	/// localized label.
	/// </summary>
	public void SetPowerUpButton(POWERUP_BUTTON_TYPE type)
	{
		powerUpButtonType = type;
		buttonUi.powerUp.gameObject.SetActive (true);

		switch (type)
		{
		case POWERUP_BUTTON_TYPE.POWERUP:
			buttonUi.textPowerUp.text = Localization.Instance.Get("fishtank_reinforce");
			break;

		case POWERUP_BUTTON_TYPE.UPGRADE:
			buttonUi.textPowerUp.text = Localization.Instance.Get("myroom_evolution");
			break;

		case POWERUP_BUTTON_TYPE.TRANSCEND:
			buttonUi.textPowerUp.text = Localization.Instance.Get("myroom_transcend");
			break;
		}
	}

	/// <summary>
	/// Each stat has an Up and a Down text, and the parent of each is toggled as that stat's arrow
	/// group.
	/// </summary>
	[Serializable]
	public class BattleFishUI
	{
		public Text textItemName;
		public Text textItemGrade;
		public Text textMapName;
		public Text textHp;
		public Text textAfterHpUp;
		public Text textAfterHpDown;
		public Text textStr;
		public Text textAfterStrUp;
		public Text textAfterStrDown;
		public Text textDex;
		public Text textAfterDexUp;
		public Text textAfterDexDown;
		public Text textDp;
		public Text textAfterDpUp;
		public Text textAfterDpDown;
		public Text textOptionName;
		public Text textOptionValue;
		public Text textLevel;
		public Image imageLevelGauge;
		public Text textSkill;

		public Button btn_equip;
		public Image img_equip;

		public Sprite sprite_on;
		public Sprite sprite_off;

		public GameObject go_equip;
	}

	[Serializable]
	public class ButtonUI
	{
		public Button wear;
		public Button sell;
		public Button powerUp;
		public Text textPowerUp;
		public Button decomposition;
		public Button compose;

		public Text textWearButton;

		public Animator animatorLock;
		public GameObject sliderLock;
		public Image imageLock;
		public Image imageUnLock;

		public GameObject go_Lock;

		public Button tempInventory;
		public Button shop;
		public Button factory;

		public GameObject closeButton;

		public Button btn_ceo;
		public Image img_ceo;
	}

	public void OnClick_OpenFishDetail() {
		fishViewPopup.Open (fishTankManagementPopup.fishTankManager, fishInfo);
	}

	public void OnClickCEOFish()
	{
		RequestSetCEOFish (fishInfo);
	}

	/// <summary>
	/// Sends fishInfo.fbaFishSeq, which the equip response set, and uses the passed fish rather
	/// than the field. Status 0 disables the CEO button with its off sprite and hands the fish to
	/// onClickCEODelegate; other statuses and errors change nothing.
	/// </summary>
	public void RequestSetCEOFish(FishInfo fishInfo)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		parameters.Add(Param.FBA_FISH_SEQ, fishInfo.fbaFishSeq.ToString());

		ServerRequest request = new ServerRequest(this, transform);
		request.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = LitJson.JsonMapper.ToObject(www.text.Trim());

				int status = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(),out status);

				switch (status)
				{
				case -1:
					{
						break;
					}

				case 0:
					{
						buttonUi.btn_ceo.enabled = false;
						buttonUi.img_ceo.sprite = battleFishUi.sprite_off;
						onClickCEODelegate (fishInfo);
						break;
					}
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}

			return;
		};

		request.POST(NetworkData.URL_SET_FBA_CEOFISH, parameters);
	}
}
