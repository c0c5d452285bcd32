/// <summary>
/// Item kinds of the item-piece icons (DetailitemPieceSlot), numbered from 1 like Item.ITEM_TYPE.
/// Each kind has its own icon folder; currency, package and piece share one.
/// </summary>
public enum ItemType
{
	ROD = 1,
	CLOTHES,
	BAG,
	LINE,
	LURE,
	SAILOR,
	POTION,
	BOX,
	CURRENCY,
	PACKAGE,
	PIECE,
}
