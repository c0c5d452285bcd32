using System.Collections.Generic;

using LitJson;

/// <summary>
/// Keeps the store reply (URL_VIEWSTORE) that LoginController and TopHUDController hand it, for
/// the whole session: the shop builds its entries from the store lists, the fishery reads
/// AQUARIUM_LIST, and the flash notices and IAPManager read HIDDEN_LIST, the offers that have no
/// tab. The shop's entries are kept here too, keyed by store seq (costumes by item seq).
/// </summary>
public class ShopDatabase
{
	/// <summary>
	/// Store seqs of the two package offers of the package event (FlashNoticeController).
	/// </summary>
	private const int FOXY_PACKAGE_SEQ_1 = 100000;
	private const int FOXY_PACKAGE_SEQ_2 = 100001;

	private static ShopDatabase instance = null;
	public static ShopDatabase Instance
	{
		get
		{
			if (instance == null)
				instance = new ShopDatabase();

			return instance;
		}
	}

	private JsonData shopData = null;
	private Dictionary<string, ShopInfo> shopDictionary = new Dictionary<string, ShopInfo>();

	/// <summary>
	/// A later reply replaces the earlier one. Entries already built stay in the dictionary until
	/// the shop clears it.
	/// </summary>
	public void SetShopData(JsonData shopData)
	{
		this.shopData = shopData;
	}

	public JsonData GetShopData()
	{
		return shopData;
	}

	/// <summary>
	/// Returns the live dictionary, so the shop and IAPManager share it.
	/// </summary>
	public Dictionary<string, ShopInfo> GetShopDictionary()
	{
		return shopDictionary;
	}

	/// <summary>
	/// True while the store offers one of the package event's packages.
	/// </summary>
	public bool isFoxyPackage()
	{
		if (shopData == null || !shopData.Keys.Contains(Param.HIDDEN_LIST))
		{
			return false;
		}

		JsonData hiddenList = shopData[Param.HIDDEN_LIST];
		for (int i = 0; i < hiddenList.Count; i++)
		{
			int seq = int.Parse(hiddenList[i][Param.STORE_SEQ].ToString());
			if (seq == FOXY_PACKAGE_SEQ_1 || seq == FOXY_PACKAGE_SEQ_2)
			{
				return true;
			}
		}
		return false;
	}
}
