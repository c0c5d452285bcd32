using LitJson;
using UnityEngine.Purchasing;
using Xunit;

// Buying with real money: IAPManager registers the store's in-app offers; its buy callback runs only when the store
// reports a purchase, and then hands on the store's receipt with its purchase token. The billing stand-in answers
// unpaid unless this test's own call says otherwise.
public class PurchaseTests
{
	[Fact]
	public void AnUnpaidPurchaseGrantsNothingAndAPaidOneHandsOnItsReceipt()
	{
		TestEnv.Fresh();
		ShopDatabase.Instance.SetShopData(JsonMapper.ToObject("{\"hidden_list\":[{\"store_seq\":7,\"product_code\":\"gem_pack\"}],\"aquarium_list\":[]}"));
		var iap = new IAPManager();
		Product bought = null;
		iap.setBuySuccessCallback(p => bought = p);

		iap.InitiatePurchase("gem_pack", "secret-7");
		Assert.Null(bought);

		StandardPurchasingModule.TestPurchasesSucceed = true;
		try { iap.InitiatePurchase("gem_pack", "secret-7"); }
		finally { StandardPurchasingModule.TestPurchasesSucceed = false; }
		Assert.Equal("gem_pack", bought.definition.id);
		var purchase = new GooglePurchaseData(bought.receipt);
		Assert.False(string.IsNullOrEmpty(purchase.json.purchaseToken));
	}
}
