// Stand-in for Unity IAP's store side (UnityEngine.Purchasing): ConfigurationBuilder, StandardPurchasingModule,
// UnityPurchasing and the store controller it hands out. The store answers unpaid: InitiatePurchase reports
// PaymentDeclined to the listener. Only a test may set StandardPurchasingModule.TestPurchasesSucceed; then a
// purchase goes through and ProcessPurchase gets the product with a receipt in Google Play's receipt form.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule { }

	public abstract class AbstractPurchasingModule : IPurchasingModule { }

	public class StandardPurchasingModule : AbstractPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		// For tests only: when true, purchases succeed. Default false: every purchase is declined.
		public static bool TestPurchasesSucceed = false;

		StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		// A product id added twice is kept once.
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (!products.Exists(p => p.id == id)) products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new LocalStoreController(listener, builder.products);
			listener.OnInitialized(controller, controller);
		}
	}

	sealed class LocalStoreController : IStoreController, IExtensionProvider
	{
		static readonly JsonSerializerOptions plainJson = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		public LocalStoreController(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			products = new ProductCollection(definitions.ConvertAll(d => new Product(d, true)).ToArray());
		}

		public void InitiatePurchase(string productId, string payload)
		{
			Product product = products.WithID(productId);
			if (product == null)
			{
				Debug.Log("[Store] unknown product " + productId);
				listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), false), PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!StandardPurchasingModule.TestPurchasesSucceed)
			{
				Debug.Log("[Store] purchase of " + productId + " declined: not paid");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			string transactionId = "GPA." + Guid.NewGuid().ToString("N");
			product.transactionID = transactionId;
			product.receipt = Receipt(product, transactionId, payload);
			Debug.Log("[Store] test purchase of " + productId + ": " + transactionId);
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public void ConfirmPendingPurchase(Product product)
		{
			Debug.Log("[Store] purchase confirmed: " + product.transactionID);
		}

		// {"Store","TransactionID","Payload"}; Payload is JSON text {"json","signature"} whose "json" is the purchase
		// record (orderId, productId, purchaseTime, purchaseState, developerPayload, purchaseToken); developerPayload
		// is JSON text {"developerPayload": Base64 of the UTF-8 payload given to InitiatePurchase}.
		static string Receipt(Product product, string transactionId, string payload)
		{
			string developerPayload = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				["developerPayload"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(payload ?? string.Empty)),
			}, plainJson);
			string purchase = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				["orderId"] = transactionId,
				["productId"] = product.definition.id,
				["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				["purchaseState"] = 0,
				["developerPayload"] = developerPayload,
				["purchaseToken"] = Guid.NewGuid().ToString("N"),
			}, plainJson);
			string signed = JsonSerializer.Serialize(new Dictionary<string, object> { ["json"] = purchase, ["signature"] = string.Empty }, plainJson);
			return JsonSerializer.Serialize(new Dictionary<string, object>
			{
				["Store"] = "GooglePlay",
				["TransactionID"] = transactionId,
				["Payload"] = signed,
			}, plainJson);
		}
	}
}
