using UnityEngine;

/// <summary>
/// The currency icons the shop screens show beside a price: coin, cash (coral) and emerald.
/// ShopInfo.getPriceIconSprite picks one by the entry's price type.
/// </summary>
public class ShopResource : MonoBehaviour
{
	public Sprite SpritePriceCoin;
	public Sprite SpritePriceCash;
	public Sprite SpritePriceEmerald;
}
