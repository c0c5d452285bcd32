using UnityEngine;

using LitJson;

/// <summary>
/// One store entry. The shop and the flash notices build it from an entry of a store list that
/// ShopDatabase keeps (URL_VIEWSTORE); ItemDatabase also loads entries as data assets from
/// Resources/Shop, with these public fields set in the asset.
/// An entry reads STORE_SEQ, and where present ITEM_NAME, the goods (ITEM_SEQ with the item's own
/// keys), the price (AND_PRICE with PRODUCT_CODE for an in-app product, otherwise COIN, CASH or
/// EMERALD), AMOUNT (how many it gives), ITEM_COUNT (extra goods that take inventory room),
/// ADD_EMERALD (bonus emerald), BONUS_YN, FIRST (first purchase gives double), MARK (badge),
/// END_DATE (a limited offer, one purchase) and MIN_TIER / MAX_TIER (stars of a draw).
/// </summary>
public class ShopInfo : MonoBehaviour
{
	/// <summary>
	/// Values double as the order of the shop's tabs and grids.
	/// </summary>
	public enum SHOP_CATEGORY
	{
		ITEM = 0,
		COSTUME,
		HOOK,
		COIN,
		CASH,
		PACKAGE,
		ETC,
	}

	/// <summary>
	/// Store seqs the client names itself. Seq 11 is the nickname ticket the shop opens
	/// ChangeNickNamePopup for.
	/// </summary>
	public enum SHOP_ID
	{
		NICKNAME_CHANGE = 11,
	}

	// An ITEM entry sells one item whose costs come with it (costumes); an ETC entry sells goods at
	// the entry's own price.
	public const int SHOP_INFO_TYPE_ITEM = 0;
	public const int SHOP_INFO_TYPE_ETC = 1;

	// Coin, cash and emerald follow UserInfo.MONEY_TYPE; in-app entries are paid through the store.
	public const int PRICE_TYPE_COIN = 0;
	public const int PRICE_TYPE_CASH = 1;
	public const int PRICE_TYPE_EMERALD = 2;
	public const int PRICE_TYPE_INAPP = 3;

	// Star images of a draw's lowest and highest outcome.
	public const int MAX_MINSTAR = 5;
	public const int MAX_MAXSTAR = 5;

	// MARK values: the badge a slot shows.
	private const int MARK_PLUS_BONUS = 1;
	private const int MARK_PRIMIUM = 2;
	private const int MARK_EVENT = 3;

	public int shopItemSeq;
	public int shopType;
	public int category;
	public string itemName = string.Empty;

	public int price;
	public int priceType;
	public string productId = string.Empty;

	public int count;
	public int storeValue;
	public int getEmerald;
	public int minRarity;
	public int maxRarity;

	public bool isBonus;
	public bool isPlusBonus;
	public bool isPrimium;
	public bool isEvent;
	public bool isDubbleEvent;
	public bool isLimited;
	public bool isBuyPossible = true;

	// A zero size lets the slot take the sprite's own size.
	public Vector2 iconSize;
	public Vector2 iconPosition;
	public Sprite spriteItemIcon;
	public Sprite spriteItemCategoryIcon;

	/// <summary>
	/// The goods as the entry describes them; null for an entry without ITEM_SEQ (coin, cash and
	/// hook packs).
	/// </summary>
	[HideInInspector]
	public Item item;

	public ShopInfo()
	{
	}

	public ShopInfo(JsonData data, int shopType, int category, ItemResource itemResource)
	{
		this.shopType = shopType;
		this.category = category;

		shopItemSeq = int.Parse(data[Param.STORE_SEQ].ToString());

		if (data.Keys.Contains(Param.ITEM_SEQ))
		{
			// Item reads ITEM_SEQ, ITEM_TYPE and its COIN, CASH and EMERALD costs from the same
			// entry, and its image name from the item table.
			item = new Item(data);

			// The entry carries no meshes; a costume's preview meshes come from the item table.
			if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(item.itemSeq))
			{
				item.manMeshName = ItemDatabase.Instance.GetAllItemDictionary()[item.itemSeq].manMeshName;
				item.womanMeshName = ItemDatabase.Instance.GetAllItemDictionary()[item.itemSeq].womanMeshName;
			}
		}

		// The entry's own name wins; otherwise the goods' name from the item table.
		if (data.Keys.Contains(Param.ITEM_NAME))
		{
			itemName = data[Param.ITEM_NAME].ToString();
		}
		else if (item != null && ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(item.itemSeq))
		{
			itemName = ItemDatabase.Instance.GetAllItemDictionary()[item.itemSeq].getPrintName();
		}

		// An in-app price is in real money; the first currency key present is the game price.
		if (data.Keys.Contains(Param.AND_PRICE))
		{
			priceType = PRICE_TYPE_INAPP;
			price = int.Parse(data[Param.AND_PRICE].ToString());
			if (data.Keys.Contains(Param.PRODUCT_CODE))
			{
				productId = data[Param.PRODUCT_CODE].ToString();
			}
		}
		else if (data.Keys.Contains(Param.COIN))
		{
			priceType = PRICE_TYPE_COIN;
			price = int.Parse(data[Param.COIN].ToString());
		}
		else if (data.Keys.Contains(Param.CASH))
		{
			priceType = PRICE_TYPE_CASH;
			price = int.Parse(data[Param.CASH].ToString());
		}
		else if (data.Keys.Contains(Param.EMERALD))
		{
			priceType = PRICE_TYPE_EMERALD;
			price = int.Parse(data[Param.EMERALD].ToString());
		}

		if (data.Keys.Contains(Param.AMOUNT))
			count = int.Parse(data[Param.AMOUNT].ToString());

		if (data.Keys.Contains(Param.ITEM_COUNT))
			storeValue = int.Parse(data[Param.ITEM_COUNT].ToString());

		if (data.Keys.Contains(Param.ADD_EMERALD))
			getEmerald = int.Parse(data[Param.ADD_EMERALD].ToString());

		if (data.Keys.Contains(Param.MIN_TIER))
			minRarity = int.Parse(data[Param.MIN_TIER].ToString());

		if (data.Keys.Contains(Param.MAX_TIER))
			maxRarity = int.Parse(data[Param.MAX_TIER].ToString());

		if (data.Keys.Contains(Param.BONUS_YN))
			isBonus = int.Parse(data[Param.BONUS_YN].ToString()) == 1;

		if (data.Keys.Contains(Param.FIRST))
			isDubbleEvent = int.Parse(data[Param.FIRST].ToString()) == 1;

		if (data.Keys.Contains(Param.MARK))
		{
			int mark = int.Parse(data[Param.MARK].ToString());
			isPlusBonus = mark == MARK_PLUS_BONUS;
			isPrimium = mark == MARK_PRIMIUM;
			isEvent = mark == MARK_EVENT;
		}

		isLimited = data.Keys.Contains(Param.END_DATE);

		// Only goods known to the item table have an image name; costume icons follow the
		// player's character.
		if (item != null && item.imageName.Length > 0)
		{
			spriteItemIcon = item.getIconSprite(UserInfo.Instance().selectCharacter);
		}

		if (item != null && itemResource != null && itemResource.spriteItemCategory != null
			&& item.type >= 0 && item.type < itemResource.spriteItemCategory.Length)
		{
			spriteItemCategoryIcon = itemResource.spriteItemCategory[item.type];
		}
	}

	/// <summary>
	/// The inventory the goods go to; NONE for entries that give only currency.
	/// </summary>
	public UserInfo.INVENTORY_TYPE getInventoryType()
	{
		if (item == null)
		{
			return UserInfo.INVENTORY_TYPE.NONE;
		}
		return UserInfo.getInvenTypeToItemType(item.type);
	}

	/// <summary>
	/// Null for an in-app price, which is shown as money text without an icon.
	/// </summary>
	public Sprite getPriceIconSprite(ShopResource shopResource)
	{
		switch (priceType)
		{
			case PRICE_TYPE_COIN:
				return shopResource.SpritePriceCoin;
			case PRICE_TYPE_CASH:
				return shopResource.SpritePriceCash;
			case PRICE_TYPE_EMERALD:
				return shopResource.SpritePriceEmerald;
		}
		return null;
	}
}
