/*
 * Shows the price of one shop entry, asks for confirmation, and posts the purchase to the store
 * endpoint; a success reply replaces the player's balances and chosen character. OpenPopup must
 * run first, because it stores the ShopController and ShopInfo that every later handler reads.
 * After a success, isSuccessView records that the controller's camera was switched to the success
 * view, and the next Close switches it back once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Popup for the character-change ticket of the shop's etc tab: it shows the price, opens the
/// preview of the other character, and buys the ticket through the store endpoint. A purchase
/// switches the player to the other character and shows the new character until the popup closes.
/// </summary>
public class CharacterChangePopup : MonoBehaviour
{
	public Text textPrice;
	public Image iconPrice;

	private ShopController shopController;
	private ShopInfo shopInfo;
	/// <summary>
	/// True only between a successful purchase and the next Close, so Close restores the camera
	/// just once.
	/// </summary>
	private bool isSuccessView = false;

	public void OpenPopup(ShopController shopController, ShopInfo shopInfo, ShopResource shopResource)
	{
		this.shopController = shopController;
		this.shopInfo = shopInfo;

		// The popup cannot show while its parent is inactive.
		transform.parent.gameObject.SetActive(true);
		gameObject.SetActive(true);

		// N0 formats with the current culture's group separators and no decimals, as 12000 shown
		// as 12,000 under comma grouping.
		textPrice.text = shopInfo.price.ToString("N0");
		iconPrice.sprite = shopInfo.getPriceIconSprite(shopResource);
	}

	public void Close()
	{
		gameObject.SetActive(false);

		if (isSuccessView)
		{
			isSuccessView = false;
			shopController.changeCameraCharacterChangeSuccessView(false);
		}
	}

	public void OnClick_View()
	{
		shopController.OpenChangeCharacterViewPopup();
	}

	public void OnClick_Confirm()
	{
		PopupTypeC popup = PopupTypeC.Create(this.transform);
		PopupTypeC.OnDialogSelect onDialogSelect = (resultType) =>
		{
			// Closed before the request starts, so the purchase cannot be confirmed twice.
			popup.close();
			if (resultType == PopupTypeC.RESULT_TYPE.OK)
			{
				requestChangeCharacter();
			}
		};
		// The item name is wrapped in a rich-text color tag before it is inserted into the
		// localized confirm text.
		string itemName = "<color=#00aaff>" + shopInfo.itemName + "</color>";
		popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL
			, string.Format(Localization.Instance.Get("shop_buy_item_confirm_s"), itemName), onDialogSelect);
	}

	void requestChangeCharacter()
	{
		// The progress indicator is stopped at the end of OnDone for every result code, including
		// errors and timeouts.
		Statics.ShowProgress(transform.parent);

		Dictionary<string, string> postDict = new Dictionary<string, string>();
		postDict.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		// Appending string.Empty turns the store number into its decimal string for the form.
		postDict.Add(Param.STORE_SEQ, shopInfo.shopItemSeq + string.Empty);

		ServerRequest sr = new ServerRequest(this, transform.parent);
		sr.OnDone = (WWW www, int resultCode) =>
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonObject = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(jsonObject[Param.STATUS].ToString(), out status);
				Debug.Log("URL_USE_STORE status : " + status);

				// Statuses other than 0 and 301 end the handler without any message.
				switch (status)
				{
					case 0:
						// Balances are replaced by the server's values.
						if (jsonObject.Keys.Contains(Param.AFTER_MONEY_INFO))
						{
							JsonData afterMoneyInfo = jsonObject[Param.AFTER_MONEY_INFO];
							if (afterMoneyInfo.Keys.Contains(Param.COIN))
							{
								UserInfo.Instance().coin = int.Parse(afterMoneyInfo[Param.COIN].ToString());
							}
							if (afterMoneyInfo.Keys.Contains(Param.CASH))
							{
								UserInfo.Instance().cash = int.Parse(afterMoneyInfo[Param.CASH].ToString());
							}
							if (afterMoneyInfo.Keys.Contains(Param.EMERALD))
							{
								UserInfo.Instance().emerald = int.Parse(afterMoneyInfo[Param.EMERALD].ToString());
							}
						}
						// Runs after the balances are written so the top bar shows the new values.
						TopHUDController.Instance.UpdateTopbarInfo();

						// The server's character wins; without it the player takes the other one.
						if (jsonObject.Keys.Contains(Param.CHOOSE_CHARACTER))
						{
							UserInfo.Instance().selectCharacter = int.Parse(jsonObject[Param.CHOOSE_CHARACTER].ToString());
						}
						else if (UserInfo.Instance().selectCharacter == UserInfo.GENDER_MAN)
						{
							UserInfo.Instance().selectCharacter = UserInfo.GENDER_WOMAN;
						}
						else
						{
							// Reached for any value other than GENDER_MAN, not only GENDER_WOMAN.
							UserInfo.Instance().selectCharacter = UserInfo.GENDER_MAN;
						}

						// Read after selectCharacter is set, so getEquipCostume is called with the
						// new character already chosen.
						Item equipCostume = UserInfo.Instance().getEquipCostume().item;
						shopController.setChangeCharacterSuccess(equipCostume);
						shopController.changeCameraCharacterChangeSuccessView(true);
						isSuccessView = true;

						// The lobby's own character is rebuilt as the new one.
						if (shopController.lobbyController != null)
						{
							// When lobbyController is null this rebuild is skipped and only the
							// shop's view shows the new character.
							Destroy(shopController.lobbyController.character.gameObject);
							shopController.lobbyController.MakeCharacter();
						}

						PopupTypeC popupSuccess = PopupTypeC.Create(this.transform.parent);
						// Only a touch closes the success dialog, and that touch also runs Close,
						// which restores the camera.
						PopupTypeC.OnDialogSelect onClose = (PopupTypeC.RESULT_TYPE resultType) =>
						{
							if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
							{
								popupSuccess.close();
								Close();
							}
						};
						popupSuccess.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH
							, string.Format(Localization.Instance.Get("popup_buy_success"), shopInfo.itemName), onClose, string.Empty, false, string.Empty);
						break;
					case 301: // 돈 부족
						{
							string text = string.Empty;
							// The message follows the price type; a price type outside these three
							// shows an empty text.
							if (shopInfo.priceType == ShopInfo.PRICE_TYPE_COIN)
							{
								text = ShopText.Instance.GetEnoughCoin();
							}
							else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_CASH)
							{
								text = ShopText.Instance.GetEnoughRuby();
							}
							else if (shopInfo.priceType == ShopInfo.PRICE_TYPE_EMERALD)
							{
								text = ShopText.Instance.GetEnoughEmerald();
							}
							PopupTypeC popup = PopupTypeC.Create(this.transform.parent);
							PopupTypeC.OnDialogSelect onDialogSelect = (PopupTypeC.RESULT_TYPE resultType) =>
							{
								if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
								{
									popup.close();
								}
							};
							popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, text, onDialogSelect, string.Empty, false, string.Empty);
						}
						break;
				}
			}

			Statics.StopProgress();
		};
		// POST returns before the reply arrives; everything in OnDone runs later.
		sr.POST(NetworkData.URL_USESTORE, postDict);
	}
}
