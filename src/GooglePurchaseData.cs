using LitJson;

/// <summary>
/// The Google Play purchase inside a store receipt. The receipt is a JSON object whose "Payload"
/// is a JSON string; that holds the purchase JSON as a string under "json" (beside its
/// "signature"). The client needs the purchase's orderId, purchaseToken and developerPayload.
/// </summary>
public class GooglePurchaseData
{
	public class GooglePurchaseJson
	{
		public string orderId = string.Empty;
		public string purchaseToken = string.Empty;
		public string developerPayload = string.Empty;
	}

	public GooglePurchaseJson json;

	public GooglePurchaseData(string receipt)
	{
		JsonData receiptData = JsonMapper.ToObject(receipt);
		JsonData payload = JsonMapper.ToObject(receiptData["Payload"].ToString());
		JsonData purchase = JsonMapper.ToObject(payload["json"].ToString());

		json = new GooglePurchaseJson();
		// A field the purchase leaves out stays empty.
		if (purchase.Keys.Contains("orderId"))
			json.orderId = purchase["orderId"].ToString();
		if (purchase.Keys.Contains("purchaseToken"))
			json.purchaseToken = purchase["purchaseToken"].ToString();
		if (purchase.Keys.Contains("developerPayload"))
			json.developerPayload = purchase["developerPayload"].ToString();
	}
}
