/*
 * Shows a popup that rerolls an item's random options for emerald or coral (cash), showing the
 * options before and after the change. ShowOptionInfo stores the item and room controller, then
 * fills the "before" panel through setUI. A change button goes through OnClickButton and
 * OptionChange to requestOptionChange, which posts to the server while isServer blocks repeat
 * requests. On success the server response overwrites itemInfo in place, balances and the top bar
 * refresh, and setUI fills the "after" panel from the new data. On a lack of resources, a dialog
 * offers to open the shop. OK redraws the "before" panel and returns the popup to its starting
 * state.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
public class ItemOptionPopup : MonoBehaviour {
	/// <summary>
	/// Set by ShowOptionInfo and read by setUI, the server callback and OpenPopupPayError, so
	/// ShowOptionInfo must run before any of them.
	/// </summary>
	private ItemInfo itemInfo;

	[System.Serializable]
	public class ItemUI {
		public GameObject ui;
		public ItemSlot itemSlot;
		public Text textItemName;

		public Text textGrade;
		public Text textLevel;
		public Image imageLevel;

		public Text textDataName;
		public Text textData;
		public Image imageAfterData;
		public Text textAfterData;

		public Text textRandomOption1Name;
		public Text textRandomOption1;
		public Image imageAfterRandomOption1;
		public Text textAfterRandomOption1;

		public Text textRandomOption2Name;
		public Text textRandomOption2;
		public Image imageAfterRandomOption2;
		public Text textAfterRandomOption2;

		public Text textRandomOption3Name;
		public Text textRandomOption3;
		public Image imageAfterRandomOption3;
		public Text textAfterRandomOption3;
	}
	public ItemUI itemUi;
	public ItemUI afterItemUi;

	public GameObject beforeOption;
	public GameObject optionChangeBtn;
	public GameObject resultArrow;
	public Text textEmeraldPrice;
	public Text textCoralPrice;

	public PopupTypeC PopupTypeC;

	private MyRoomController myRoomController;

	/// <summary>
	/// True while a change request is pending. The OnDone callback clears it after every result
	/// code.
	/// </summary>
	private bool isServer;

	public AudioClip optionChangeClip;
	public Animator optionChangeAnim;

	/// <summary>
	/// Matches the three option slot groups in ItemUI.
	/// </summary>
	private readonly int RANDOMOPTION_MAX_COUNT = 3;
	
	/// <summary>
	/// The fields must be assigned before setUI runs, because setUI reads this.itemInfo rather than
	/// taking it as an argument.
	/// </summary>
	public void ShowOptionInfo (ItemInfo itemInfo, MyRoomController myRoomController) {
		this.itemInfo = itemInfo;
		this.myRoomController = myRoomController;

		afterItemUi.ui.SetActive(false);
		optionChangeBtn.SetActive(true);
		resultArrow.SetActive(false);

		gameObject.SetActive(true);
		setUI(itemUi);
	}


	/// <summary>
	/// The parameter hides the field of the same name, so this fills whichever panel is passed in.
	/// </summary>
	public void setUI(ItemUI itemUi)
	{

		itemUi.itemSlot.SetItemInfoUI(itemInfo, true, true, true);
		itemUi.textItemName.text = itemInfo.getPrintName();
		if(itemInfo.item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
		{
			TextColorManager.Instance.SetBattleFishGrade(itemUi.textGrade, itemInfo.item.battleFishInfo.getBattleFishTier());
		}
		else
		{
			TextColorManager.Instance.SetItemGrade(itemUi.textGrade, itemInfo.item.itemTier);
		}
		int emeraldN = 0;
		int coralN = 0;
		print("itemInfo.item.itemLevel : "+ itemInfo.item.itemTier);
		// For tier 3 and rarity 2, emerald is 3*5+2*3=21 and coral is 3*4+2*2=16. Both panels
		// share these price labels, so a call for either panel overwrites them.
		emeraldN = itemInfo.item.itemTier * 5 + itemInfo.item.rarity*3;
		coralN = itemInfo.item.itemTier * 4 + itemInfo.item.rarity*2;
		textEmeraldPrice.text = emeraldN.ToString("N0");
		textCoralPrice.text = coralN.ToString("N0");
		itemUi.textDataName.text = itemInfo.printPowerTitle();
		itemUi.textData.text = itemInfo.printPowerValue();
		// Hides the main stat's arrow group, so only the current power value shows.
		itemUi.imageAfterData.transform.parent.gameObject.SetActive(false);

		// The maximum shown is the fixed text "5", coloured.
		itemUi.textLevel.text = string.Format("Lv.{0}/{1}", itemInfo.enchantLevel, TextColorManager.Instance.MakeColorText("ff4949", "5"));

		// Fill is the ratio of exp to the next level's requirement; for example, 30 of 120 gives
		// 0.25.
		itemUi.imageLevel.fillAmount = (float)itemInfo.exp/(float)itemInfo.GetItemNextLevelExp();

		string allRandomOption = itemInfo.getAllRandomOptionStringData();

		if(allRandomOption!=null) {
			// Entries are separated by '!' and each has the form name:value. With two entries,
			// slots 1 and 2 are shown and slot 3 gets null and is hidden.
			string[] allOption = allRandomOption.Split('!');
			for (int i = 0; i < RANDOMOPTION_MAX_COUNT; i++) {
				bool isVisible = false;
				string optionString = null;
				if (i < allOption.Length) {
					optionString = allOption[i];
					isVisible = true;
				}
				
				
				if (i == 0) {
					SetOptionInfo(itemUi.textRandomOption1Name, itemUi.textRandomOption1, itemUi.imageAfterRandomOption1, itemUi.textAfterRandomOption1, optionString, isVisible);
					
				} else if (i == 1) {
					SetOptionInfo(itemUi.textRandomOption2Name, itemUi.textRandomOption2, itemUi.imageAfterRandomOption2, itemUi.textAfterRandomOption2, optionString, isVisible);
				} else if (i == 2) {
					SetOptionInfo(itemUi.textRandomOption3Name, itemUi.textRandomOption3, itemUi.imageAfterRandomOption3, itemUi.textAfterRandomOption3, optionString, isVisible);
				}
			}
		} else {
			// With no option data, all three slots are hidden.
			SetOptionInfo(itemUi.textRandomOption1Name, itemUi.textRandomOption1, itemUi.imageAfterRandomOption1, itemUi.textAfterRandomOption1, null, false);


				
			SetOptionInfo(itemUi.textRandomOption2Name, itemUi.textRandomOption2, itemUi.imageAfterRandomOption2, itemUi.textAfterRandomOption2, null, false);


				
			SetOptionInfo(itemUi.textRandomOption3Name, itemUi.textRandomOption3, itemUi.imageAfterRandomOption3, itemUi.textAfterRandomOption3, null, false);
		}


	}

	/// <summary>
	/// When visible, data must contain ':', or dataString[1] throws. The part after ':' has every
	/// '+' removed and goes to the after text. The value Text is hidden in every case, so only the
	/// name and after text show.
	/// </summary>
	void SetOptionInfo(Text name, Text value, Image afterImage, Text afterText, string data, bool isVisible = true) {
		if (isVisible) {
			string[] dataString = data.Split(':');
			name.text = dataString[0];
		
			// Turns the arrow image by 270 degrees and tints the arrow and after text the same
			// green.
			afterImage.transform.localEulerAngles = new Vector3(0, 0, 270);
			afterImage.color = new Color(0.4f, 0.9764706f, 0.5019608f);
			afterText.color = new Color(0.4f, 0.9764706f, 0.5019608f);	
			
			afterText.text = dataString[1].Replace("+",string.Empty);
		}
		name.gameObject.SetActive(isVisible);
		value.gameObject.SetActive(false);
		afterImage.transform.parent.gameObject.SetActive(isVisible);
	}

	/// <summary>
	/// Re-shows the detail popup only if a room controller has been set.
	/// </summary>
	public void Close () {
		gameObject.SetActive(false);
		if (myRoomController != null) {
			myRoomController.selectItemDetailPopup.gameObject.SetActive(true);
		}
	}

	public void OnClickButton(int type) {
		switch (type) {
			case (int)BUTTON_TYPE.CANCEL: {
					Close();
				break;
			}
			case (int)BUTTON_TYPE.OPTION_CHNAGE_EMERALD: {
					OptionChange(ShopInfo.PRICE_TYPE_EMERALD);
				break;
			}
			case (int)BUTTON_TYPE.OPTION_CHANGE_CORAL: {
					OptionChange(ShopInfo.PRICE_TYPE_CASH);
				break;
			}
			
			// After a successful change, itemInfo already holds the new options, so this redraws
			// the "before" panel with them and resets the animator to its "empty" state.
			case (int)BUTTON_TYPE.OK: {
				setUI(itemUi);
				optionChangeAnim.Play("empty");
				afterItemUi.ui.gameObject.SetActive(false);
				optionChangeBtn.SetActive(true);
				resultArrow.SetActive(false);
				break;
			}
		}
	}

	private void OptionChange(int payType) {
		// Ignores clicks while a request is pending.
		if (isServer) return;
		isServer = true;
		requestOptionChange(payType);
	}

	public void updateDetailPopup()
	{
		myRoomController.selectItemDetailPopup.SetData(itemInfo);
	}

	//서버 통신
	public void requestOptionChange (int payType) {
		// POST 파라메터
		Dictionary<string, string> param = new Dictionary<string, string>();
		// ENCHANT_TYPE is 1 for cash and 0 for emerald. Any other payType sends no ENCHANT_TYPE.
		param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add(Param.INVEN_SEQ, itemInfo.invenSeq+string.Empty);
		if (payType == ShopInfo.PRICE_TYPE_CASH) {
			param.Add(Param.ENCHANT_TYPE, 1 + string.Empty);
		} else if (payType == ShopInfo.PRICE_TYPE_EMERALD) {
			param.Add(Param.ENCHANT_TYPE, 0 + string.Empty);
		}

		ServerRequest server = new ServerRequest(this, PopupTypeC);
		server.OnDone = delegate (WWW www, int resultCode) {
			if (resultCode == NetworkData.RESULT_OK) {
				JsonData jsonObject = JsonMapper.ToObject(www.text.Trim());

				int status = -1;
				// On a parse failure, TryParse sets status to 0, replacing the initial -1.
				int.TryParse(jsonObject[Param.STATUS].ToString(), out status);
				Debug.Log("URL_CHANGE_ITEM_OPTION status : "+status);
				switch (status) {
				case NetworkData.STATUS_SUCCESS:
				{
					if(SoundManager.ins != null)
						SoundManager.ins.PlaySound("FX_UI_Option");
					var result = jsonObject[Param.ITEM];
					// Updates the shared item in place. Because of this, the following
					// setUI(afterItemUi) shows the new options while the "before" panel keeps its
					// older text.
					itemInfo.SetItemInfo(result);

					// A balance is updated only when the response contains its key.
					if (jsonObject.Keys.Contains(Param.CASH)) {
						int cash = int.Parse(jsonObject[Param.CASH].ToString());
						UserInfo.Instance().cash = cash;
					}

					if (jsonObject.Keys.Contains(Param.EMERALD)) {
						int emerald = int.Parse(jsonObject[Param.EMERALD].ToString());
						UserInfo.Instance().emerald = emerald;
					}


					TopHUDController.Instance.UpdateTopbarInfo();

					setUI(afterItemUi);
					optionChangeBtn.SetActive(false);


					print("URL_CHANGE_ITEM_OPTION:"+itemInfo.item.getPrintName());

					// Passes the updated item to the detail popup so it matches after this popup
					// closes.
					myRoomController.selectItemDetailPopup.SetItemInfo(itemInfo);

					updateDetailPopup();
					SoundManager.ins.PlayEfx(optionChangeClip);
					// Plays the result animation from its first frame on layer 0.
					optionChangeAnim.Play("item_Option",0,0);
				}
				break;
				case NetworkData.STATUS_LACK_RESOURCE: //재화부족
				{
					OpenPopupPayError(payType);
				}
				break;
				
				
				}

			} else if (resultCode == NetworkData.RESULT_ERROR) {
			} else if (resultCode == NetworkData.RESULT_TIMEOUT) {
			}
			// Clears the flag whatever the outcome, including errors and timeouts, so a new
			// request can be sent.
			isServer = false;
		};
		server.POST(NetworkData.URL_CHANGE_ITEM_OPTION, param);
	}

	/// <summary>
	/// On OK, coin opens the coin shop. Cash and emerald both open the cash shop and share one
	/// message.
	/// </summary>
	void OpenPopupPayError(int priceType) {
		PopupTypeC popup = PopupTypeC;
		PopupTypeC.OnDialogSelect selectEvent = delegate(PopupTypeC.RESULT_TYPE resultType) {
			if (resultType == PopupTypeC.RESULT_TYPE.OK) {
				// Passes the my-room scene as the shop's previous scene before the shop opens.
				myRoomController.lobbyController.shopController.SetBeforeScene(SeceneInfo.SECENE_MY_ROOM);
				if (priceType == ShopInfo.PRICE_TYPE_COIN) {
					Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_COIN;
					myRoomController.lobbyController.shopController.ShowShop(myRoomController.ShopBackDelegate);
				} else if (priceType == ShopInfo.PRICE_TYPE_CASH) {
					Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_CASH;
					myRoomController.lobbyController.shopController.ShowShop(myRoomController.ShopBackDelegate);
				
				} else if (priceType == ShopInfo.PRICE_TYPE_EMERALD) {
					Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_CASH;
					myRoomController.lobbyController.shopController.ShowShop(myRoomController.ShopBackDelegate);
				}
				// After the shop opens, resets the inventory to the tab for this item's type, then
				// closes the room popups and hides the room, its character and the selection mode.
				myRoomController.SetInventory(UserInfo.Instance().getItems(), MyRoomController.getInventoryIndexToItemType(itemInfo.item.type));
				myRoomController.CloseAllPopup();
				myRoomController.character.gameObject.SetActive(false);
				myRoomController.gameObject.SetActive(false);
				myRoomController.SetItemSelectMode(false);
				popup.gameObject.SetActive(false);
			} else {
				popup.gameObject.SetActive(false);
			}
		};


		string message = string.Empty;
		if (priceType == ShopInfo.PRICE_TYPE_COIN) {
			message = Localization.Instance.Get("common_not_enough_coin");
		} else if (priceType == ShopInfo.PRICE_TYPE_CASH) {
			message = Localization.Instance.Get("common_not_enough_ruby");
		} else if (priceType == ShopInfo.PRICE_TYPE_EMERALD) {
			message = Localization.Instance.Get("common_not_enough_ruby");
		}
		popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, message, selectEvent);
	}
}
