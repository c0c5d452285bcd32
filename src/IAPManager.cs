/*
 * Registers purchasable items from the shop database with Unity IAP as consumables, then passes
 * the store's purchase events on to game code. The constructor gathers product IDs from three
 * sources and starts asynchronous initialization. Unity IAP later calls OnInitialized, which
 * stores the controller that InitiatePurchase and CompletePurchasse depend on. Successful
 * purchases are reported through the static callback and left pending, so the game must call
 * CompletePurchasse to confirm each one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using LitJson;
using System;

public class IAPManager : IStoreListener {
	public delegate void BuySuccessCallback(Product product);
	/// <summary>
	/// Static, so one handler set is shared by all instances of this class.
	/// </summary>
	public static event BuySuccessCallback buySuccessCallback;

	private IStoreController controller;
	private IExtensionProvider extensions;

	public IAPManager ()
    {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		
		Dictionary<string, ShopInfo> shopDic = ShopDatabase.Instance.GetShopDictionary ();
		List<string> availableKeyList = new List<string> (ShopDatabase.Instance.GetShopDictionary ().Keys);
		for(int i = 0; i < availableKeyList.Count; i++){
			ShopInfo info = ShopDatabase.Instance.GetShopDictionary () [availableKeyList [i]];
			// Only shop entries priced as in-app purchases are registered with the store; other
			// price types are skipped.
			if (info.priceType == ShopInfo.PRICE_TYPE_INAPP) {
				builder.AddProduct (info.productId, ProductType.Consumable);
            }
		}

		JsonData data = ShopDatabase.Instance.GetShopData ();
		JsonData hiddenShopList = data [Param.HIDDEN_LIST];
		for (int i = 0; i < hiddenShopList.Count; i++) {
			// Hidden-list entries without a product code key are skipped, as in the aquarium loop
			// below.
			if (hiddenShopList [i].Keys.Contains (Param.PRODUCT_CODE)) {
				string productCode = hiddenShopList [i] [Param.PRODUCT_CODE].ToString();
				builder.AddProduct (productCode, ProductType.Consumable);
			}
		}

		JsonData aquariumOpenList = data [Param.AQUARIUM_LIST];
		for(int i = 0; i < aquariumOpenList.Count; i++){
			if (aquariumOpenList [i].Keys.Contains (Param.PRODUCT_CODE)) {
				string productCode = aquariumOpenList [i] [Param.PRODUCT_CODE].ToString();
				builder.AddProduct (productCode, ProductType.Consumable);
			}
		}

        // Initialization finishes later through OnInitialized or OnInitializeFailed, not before
        // the constructor returns.
        UnityPurchasing.Initialize(this, builder);
    }
	public void setBuySuccessCallback(BuySuccessCallback callback){
		// Assigning replaces any handlers registered earlier instead of adding one.
		buySuccessCallback = callback;
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;

		foreach (var item in controller.products.all) {
			Debug.Log("product list : "+item.metadata.localizedTitle + " / "+item.metadata.localizedDescription + " / "+item.metadata.localizedPriceString);
		}
	}

	public void InitiatePurchase (string productId, string secretCode) 
	{
        Debug.Log("InitiatePurchase : "+productId);
		// OnInitialized must have run first, since controller is only assigned there.
		controller.InitiatePurchase (productId, secretCode);
    }

	public void OnInitializeFailed (InitializationFailureReason error) 
    {
		Debug.Log(" pay OnInitializeFailed");
    }

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
		Debug.Log(" pay success : "+e.purchasedProduct.transactionID + " / " + e.purchasedProduct.metadata.localizedTitle + " / " + e.purchasedProduct.availableToPurchase + " // "+e.purchasedProduct.definition);
		if (buySuccessCallback != null) {
			buySuccessCallback (e.purchasedProduct);
		}
		// Pending keeps the transaction open until CompletePurchasse confirms it with the store.
		return PurchaseProcessingResult.Pending;
	}

	public void CompletePurchasse (Product product)
 	{
        controller.ConfirmPendingPurchase(product);
	}
    public void OnPurchaseFailed (Product i, PurchaseFailureReason p) 
	{
		Debug.Log(" pay fail : "+i.transactionID+ " / " + i.metadata.localizedTitle + " / " + i.availableToPurchase + " // " + p.ToString());
    }

}
