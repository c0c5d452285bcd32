/*
 * Runs the tank purchase and swap popup. Open fills the slots from shop data and the user's tank
 * count, and each FishTankDecoSlot calls back into OpenBuyPopup or changeFishTank. An in-app buy
 * goes through OnClick_BuyFishTank, then a platform login for guest logins, then
 * requestItemBuyBefore. That request gets a secret code from the server and starts the store
 * purchase. When the store reports success, HandleBuySuccessCallback unpacks the receipt, and
 * requestItemBuy reports it to the server and finishes the store transaction. buyFishTankSlot is
 * set by OpenBuyPopup and read by both requests, so OpenBuyPopup must run first;
 * requestBuyFishTank is a separate currency purchase posting to another endpoint.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;

public class FishTankDecoPopup : MonoBehaviour
{

	public GameObject fishTankList;
	public GameObject fishTankSlotPrefab;
	public List<FishTankDecoSlot> fishTankSlotList = new List<FishTankDecoSlot>();
	public GameObject buyPopup;
	public Text textPrice;
	public Text textBuyTankName;
	public Text txtConfirm;
	public Image imageTankBG;
	public Image imagePriceIconCoral;
	public Image imagePriceIconEmerald;
	public FishTankDecoChangePopup fishTankDecoChangePopup;
	AquariumInfo buyAquariumInfo;
	/// <summary>
	/// Stored by OpenBuyPopup; it supplies storeSeq and productID to requestItemBuyBefore and
	/// requestItemBuy, and is marked owned when the server confirms the in-app purchase.
	/// </summary>
	FishTankDecoSlot buyFishTankSlot;
	List<AquariumInfo> allTanks;
	AquariumInfo myTank;
	FishTankManager fishTankManager;
	/// <summary>
	/// Set on the first Open so the slots are filled from shop data once here; later refreshes come
	/// from UpdateTankList calls after a currency purchase or a tank change.
	/// </summary>
	bool isDataSet = false;
	public IAPManager iAPManager;


	/// <summary>
	/// UpdateTankList runs before fishTankManager is assigned; it reads only UserInfo and
	/// ShopDatabase, so that order does not matter. The IAPManager created here routes store
	/// success to HandleBuySuccessCallback, so purchases started while open complete through this
	/// popup.
	/// </summary>
	public void Open(FishTankManager fishTankManager)
	{
		if (isDataSet == false)
		{
			isDataSet = true;
			UpdateTankList();
		}
		this.fishTankManager = fishTankManager;
		this.gameObject.SetActive(true);
		allTanks = Resources.LoadAll<AquariumInfo>("FishTanks").ToList<AquariumInfo>();
		SetDragThreshold();

		iAPManager = new IAPManager();
		iAPManager.setBuySuccessCallback(HandleBuySuccessCallback);
	}

	void init()
	{
		UpdateTankList();
	}

	private const float inchToCm = 2.54f;

	[SerializeField]
	private EventSystem eventSystem;

	private const float dragThresholdCM = 0.5f;

	private void SetDragThreshold()
	{
		if (eventSystem != null)
		{
			// Converts 0.5 cm to pixels as cm × dpi ÷ 2.54, for example 0.5 × 320 ÷ 2.54 ≈ 62.99,
			// truncated to 62, so small finger movements on the slot list count as taps rather
			// than drags. A dpi of 0 gives a threshold of 0.
			eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
		}
		else
		{
			// Falls back to the first EventSystem in the scene and caches it in the field, so
			// later opens take the first branch.
			eventSystem = GameObject.FindObjectOfType<EventSystem>();
			if (eventSystem != null)
				eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
		}
	}

	/// <summary>
	/// Slot 0 is never touched, and slot i reads shop entry i - 1, so the shop list needs at least
	/// fishTankSlotList.Count - 1 entries. The owned count is size - 1. With size 3, the owned
	/// count is 2, so slots 1 and 2 show as owned and slot 3 onward as buyable.
	/// </summary>
	public void UpdateTankList()
	{
		//  보유개수
		int myFishTanks_Count = UserInfo.Instance().getAquariumInfo().size - 1;

		JsonData aquariumItemList = ShopDatabase.Instance.GetShopData()[Param.AQUARIUM_LIST];
		for (int i = 0; i < aquariumItemList.Count; i++)
		{
		}


		//  UI 셋팅
		for (int i = 1; i < fishTankSlotList.Count; i++)
		{
			bool isMy = false;

			if (i <= myFishTanks_Count)
			{
				isMy = true;
			}

			int storeSeq = 0;
			int price = 0;
			string productID = string.Empty;


			// A missing key leaves the default of 0 or an empty string; a present value must parse
			// as an int, or int.Parse throws.
			if (aquariumItemList[i - 1].Keys.Contains(Param.STORE_SEQ))
				storeSeq = int.Parse(aquariumItemList[i - 1][Param.STORE_SEQ].ToString());

			if (aquariumItemList[i - 1].Keys.Contains(Param.AND_PRICE))
				price = int.Parse(aquariumItemList[i - 1][Param.AND_PRICE].ToString());

			if (aquariumItemList[i - 1].Keys.Contains(Param.PRODUCT_CODE))
				productID = aquariumItemList[i - 1][Param.PRODUCT_CODE].ToString();

			// With size 1 (nothing bought yet), slot 2 gets isOpen false and shows locked, so slot
			// 1 must be bought first; requestItemBuy unlocks slot 2 when size reaches 2.
			if (UserInfo.Instance().getAquariumInfo().size == 1 && i == 2)
			{
				fishTankSlotList[i].SetData(isMy, storeSeq, price, productID, this, false);
			}
			else
			{
				fishTankSlotList[i].SetData(isMy, storeSeq, price, productID, this);
			}
		}
	}





	#region UI 버튼
	public void OnClick_Close()
	{
		Close();
	}

	public void Close()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Back-key order: nothing happens while the change popup shows, an open buy popup closes
	/// first, and otherwise the whole popup closes.
	/// </summary>
	public void CheckBack()
	{
		if (fishTankDecoChangePopup.gameObject.activeSelf)
		{
			return;
		}
		if (buyPopup.activeSelf)
		{
			CloseBuyPopup();
			return;
		}
		Close();
	}

	/// <summary>
	/// Must run before OnClick_BuyFishTank, because both purchase requests read the slot stored
	/// here. The confirm text is built first and then reused inside a colour tag as the name line
	/// of the question.
	/// </summary>
	public void OpenBuyPopup(AquariumInfo aquariumInfo, FishTankDecoSlot fishTankSlot)
	{
		buyAquariumInfo = aquariumInfo;
		buyFishTankSlot = fishTankSlot;
		buyPopup.SetActive(true);
		txtConfirm.text = string.Format(Localization.Instance.Get("fishery_seq_garden") + " {0}", fishTankSlot.textName.text);

		textBuyTankName.text = String.Format("<color=#00aaff>{0}</color> ", txtConfirm.text) + Localization.Instance.Get("fishery_buy_question");
		imageTankBG.sprite = fishTankSlot.imageBGIcon.sprite;
		textPrice.text = String.Format(CommonLocalizationText.Instance.GetTextFromId("shop_inapp_price"), fishTankSlot.price.ToString("n0"));
	}

	public void OnClick_CloseBuyPopup()
	{
		CloseBuyPopup();
	}

	public void CloseBuyPopup()
	{
		buyPopup.SetActive(false);
	}

	public void OnClick_BuyFishTank()
	{
		// The login type defaults to 1 when no preference is saved. A guest must switch to a
		// platform login first, and OnPlatformLoginDelegate resumes the purchase only on success.
		LoginController.LOGIN_MENU_TYPE loginType = (LoginController.LOGIN_MENU_TYPE)PlayerPrefs.GetInt(preferenceInfo.PREFER_LOGIN_TYPE, 1);

		print("itemBuy loginType : " + loginType);

		if (loginType == LoginController.LOGIN_MENU_TYPE.GUEST)
		{
			UserInfo.Instance().ChangeLoginPlatform(OnPlatformLoginDelegate, this, transform);
		}
		else
		{
			requestItemBuyBefore();
		}
	}

	public void OnPlatformLoginDelegate(bool isSeccess)
	{
		if (isSeccess == true)
		{
			requestItemBuyBefore();
		}
		else
		{
			print("google login fail");
		}
	}

	#endregion
	/// <summary>
	/// Asks the server to set the tank theme. Only status 0 opens the change popup; any other
	/// status or a network error leaves the screen as it is.
	/// </summary>
	public void changeFishTank(AquariumInfo aquariumInfo)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add(Param.AQUARIUM_SEQ, aquariumInfo.aquariumSeq + "");

		ServerRequest serverRequest = new ServerRequest(this, this.transform);

		serverRequest.OnDone = (www, resultCode) =>
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

				int resultCode2 = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out resultCode2);

				switch (resultCode2)
				{
					case -1:
						break;
					case 0:
						OpenDecoChangePopup(aquariumInfo);
						break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{

			}
		};
		serverRequest.POST(NetworkData.URL_SET_AQUARIUMTHEME, param);
	}

	/// <summary>
	/// Currency purchase: the progress indicator shown here is stopped after the response. On
	/// status 0, each balance key present in the response overwrites the matching UserInfo value,
	/// and the top bar refreshes. The tankList entry found by aquariumSeq is then marked owned with
	/// the server's sequence, and the slots are redrawn.
	/// </summary>
	public void requestBuyFishTank(AquariumInfo fishTank, FishTankDecoSlot fishTankSlot)
	{
		Statics.ShowProgress(transform.parent);
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add(Param.AQUARIUM_SEQ, fishTank.aquariumSeq + "");

		ServerRequest serverRequest = new ServerRequest(this, this.transform);

		serverRequest.OnDone = (www, resultCode) =>
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

				int resultCode2 = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out resultCode2);

				switch (resultCode2)
				{
					case -1:
						break;
					case 0:
						if (jsonData.Keys.Contains(Param.COIN))
						{
							int iCoin = int.Parse(jsonData[Param.COIN].ToString());
							UserInfo.Instance().coin = iCoin;
						}
						if (jsonData.Keys.Contains(Param.CASH))
						{
							int iCash = int.Parse(jsonData[Param.CASH].ToString());
							UserInfo.Instance().cash = iCash;
						}
						if (jsonData.Keys.Contains(Param.EMERALD))
						{
							int iEmerald = int.Parse(jsonData[Param.EMERALD].ToString());
							UserInfo.Instance().emerald = iEmerald;
						}

						TopHUDController.Instance.UpdateTopbarInfo();

						// Unlike the balances, MY_AQUARIUM_SEQ is read without a key check, so a
						// status 0 response must contain it.
						int myAquriumSeq = int.Parse(jsonData[Param.MY_AQUARIUM_SEQ].ToString());
						AquariumInfo aqI = UserInfo.Instance().tankList[fishTank.aquariumSeq];
						print("어장 구입 : " + aqI.aquariumSeq + "/" + myAquriumSeq);
						aqI.myAquariumSeq = myAquriumSeq;
						aqI.isMyAquarium = true;
						UpdateTankList();

						CloseBuyPopup();


						CommonMessagePopup.ShowMessage(transform, Localization.Instance.Get("fishery_message_buy_fishery"), null, 1.5F);
						break;
					// The shortage text depends on the tank's price. An emerald price above 0
					// gives the emerald message, and anything else gives the ruby one. OK sets the
					// cash shop load type and opens the shop through fishTankManager.
					case 301:
						//	구매불가
						Statics.StopProgress();

						string outputString;
						if (fishTank.emerald > 0)
						{
							outputString = ShopText.Instance.GetEnoughEmerald();
						}
						else
						{
							outputString = ShopText.Instance.GetEnoughRuby();
						}

						var popup = PopupTypeC.Create(transform.parent);
						PopupTypeC.OnDialogSelect okOrCancelCallback = (resultType) =>
						{
							if (resultType == PopupTypeC.RESULT_TYPE.OK)
							{                                  // 예 클릭시 호출
								Statics.loadSceneType = ShopController.SHOP_LOAD_SCENE_TYPE_CASH;
								fishTankManager.ShowShop();
								popup.close();
							}
							else
							{                                           // 아니오 클릭시 호출
								popup.close();
							}
						};
						popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, outputString, okOrCancelCallback);
						break;
					case 603:
						string msg = Localization.Instance.Get("fishery_buy_have_tank");
						var popup2 = PopupTypeC.Create(transform.parent);
						PopupTypeC.OnDialogSelect callback = (resultType) =>
						{
							if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
							{
								popup2.close();
							}
						};
						popup2.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, msg, callback);
						break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			// Runs after handled and unhandled statuses and after network errors alike, so each
			// response clears the indicator.
			Statics.StopProgress();
		};
		serverRequest.POST(NetworkData.URL_BUY_NEWAQUARIUM, param);
	}

	public void AllUpdateSlotUI()
	{

	}

	public void OpenDecoChangePopup(AquariumInfo aquariumInfo)
	{
		fishTankDecoChangePopup.Open(this, aquariumInfo);
	}

	/// <summary>
	/// Clears isSelect on the tankList entry for the current tank and on the current tank object,
	/// then makes aquariumInfo current and selected. The clearing comes first because the old tank
	/// is reached through getAquariumInfo. The slots and background are redrawn afterwards.
	/// </summary>
	public void changeAquariumDeco(AquariumInfo aquariumInfo)
	{
		UserInfo.Instance().tankList[UserInfo.Instance().getAquariumInfo().aquariumSeq].isSelect = false;
		UserInfo.Instance().getAquariumInfo().isSelect = false;
		print("change : " + UserInfo.Instance().getAquariumInfo().aquariumName + " -> " + aquariumInfo.aquariumName);
		UserInfo.Instance().setAquariumInfo(aquariumInfo);
		aquariumInfo.isSelect = true;
		UpdateTankList();
		fishTankManager.setFishTankBG(aquariumInfo);

		CommonMessagePopup.ShowMessage(transform, "어장를 교체했습니다.", null, 1.5F);
	}

	/// <summary>
	/// First step of the in-app purchase. The server is sent the slot's storeSeq with
	/// STORE_DEVICE_AND and returns a secret code. Only on status 0 does the store purchase start
	/// with the slot's productID and that code; other statuses and network failures end the flow
	/// with no message.
	/// </summary>
	public void requestItemBuyBefore()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();

		param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add(Param.STORE_SEQ, buyFishTankSlot.storeSeq + "");
		param.Add(Param.STORE_DEVICE, Param.STORE_DEVICE_AND);

		ServerRequest serverRequest = new ServerRequest(this, this.transform.parent);

		serverRequest.OnDone = (www, resultCode) =>
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

				int resultCode2 = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out resultCode2);
				Debug.Log("URL_USESTORE_BEFORE status : " + resultCode2);
				switch (resultCode2)
				{
					case -1:
						break;
					case 0:
						string secretCode = jsonData[Param.SECRET_CODE].ToString().Trim();
						iAPManager.InitiatePurchase(buyFishTankSlot.productID, secretCode);
						break;
					default:
						break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}
		};
		serverRequest.POST(NetworkData.URL_USESTORE_BEFORE, param);
	}

	/// <summary>
	/// Reports a purchase for buyFishTankSlot.storeSeq, adding the decoded secret code, purchase
	/// token and order id when isInApp is set. On status 0, the current tank's size grows by one
	/// and viewMin resets to 0, and the bought slot turns owned. Reaching size 2 unlocks slot 2 and
	/// plays the first camera animation; size 3 plays the second.
	/// </summary>
	public void requestItemBuy(bool isInApp = false, string secretCode = "", string orderId = "", string purchaseToken = "", Product product = null)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();

		param.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		param.Add(Param.STORE_SEQ, buyFishTankSlot.storeSeq + "");

		if (isInApp)
		{
			Debug.Log("requestItemBuy isPay : " + orderId);
			param.Add(Param.SECRET_CODE, secretCode);
			param.Add(Param.PAY_TOKEN, purchaseToken);
			param.Add(Param.ORDER_NUMBER, orderId);
		}

		ServerRequest serverRequest = new ServerRequest(this, this.transform.parent);
		serverRequest.OnDone = (www, resultCode) =>
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject(www.text.Trim());

				int resultCode2 = -1;
				int.TryParse(jsonData[Param.STATUS].ToString(), out resultCode2);

				switch (resultCode2)
				{
					case -1:
						break;
					case 0:
						UserInfo.Instance().getAquariumInfo().size++;
						UserInfo.Instance().getAquariumInfo().viewMin = 0;
						buyFishTankSlot.isMy = true;
						buyFishTankSlot.updateStateUI();

						if (UserInfo.Instance().getAquariumInfo().size == 2)
						{
							fishTankSlotList[2].isOpen = true;
							fishTankSlotList[2].updateStateUI();
						}

						if (UserInfo.Instance().getAquariumInfo().size == 2)
						{
							fishTankManager.anim_fishery.Play("NMain_camera_01");
						}
						else if (UserInfo.Instance().getAquariumInfo().size == 3)
						{
							fishTankManager.anim_fishery.Play("NMain_camera_02");
						}
						fishTankManager.fisheryRewardManager.UpdateUI(true);
						break;
					case 301:
						//	구매불가
						break;
					case 310:
						break;
					default:
						break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}

			// Runs for every outcome: the buy popup closes, progress stops and, when a product was
			// passed, the store transaction is completed even if the server status was not 0.
			buyPopup.SetActive(false);
			Statics.StopProgress();
			if (product != null)
			{
				iAPManager.CompletePurchasse(product);
			}
		};
		serverRequest.POST(NetworkData.URL_USESTORE, param);
	}

	/// <summary>
	/// Parses the receipt's developerPayload as JSON and takes its DEVELOPERPAYLOAD field. That
	/// field is Base64-decoded to UTF-8 text and sent as the secret code with the order id and
	/// purchase token. A field that is not valid Base64 makes Convert.FromBase64String throw, so
	/// requestItemBuy is not reached.
	/// </summary>
	void HandleBuySuccessCallback(Product product)
	{
		Debug.Log("HandleBuySuccessCallback!! : " + product.transactionID);
		Statics.ShowProgress(transform.parent);
		GooglePurchaseData googleJsonData = new GooglePurchaseData(product.receipt);
		JsonData devloperPayload = JsonMapper.ToObject(googleJsonData.json.developerPayload.Trim());
		string secretCode = devloperPayload[Param.DEVELOPERPAYLOAD].ToString().Trim();
		byte[] devloperPayloadDecode = System.Convert.FromBase64String(secretCode);
		string iapDevPayload = System.Text.Encoding.UTF8.GetString(devloperPayloadDecode);

		requestItemBuy(true, iapDevPayload, googleJsonData.json.orderId, googleJsonData.json.purchaseToken, product);
	}

}
