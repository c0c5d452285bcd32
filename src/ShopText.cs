/*
 * Returns localized messages for lacking coins, ruby, emerald or a named item, through one lazily
 * created shared instance.
 */
using LitJson;

public class ShopText
{
    /// <summary>
    /// Created on the first read of Instance and reused afterwards.
    /// </summary>
    private static ShopText _instance = null;
    public static ShopText Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ShopText();

            return _instance;
        }
    } 

    public string GetEnoughCoin()
    {
        return Localization.Instance.Get("common_not_enough_coin");
    }

    public string GetEnoughRuby()
    {
        return Localization.Instance.Get("common_not_enough_ruby");
    }

    public string GetEnoughEmerald()
    {
        return Localization.Instance.Get("common_not_enough_emerald");
    }

    /// <summary>
    /// itemName is passed as the first format argument to the localized template.
    /// </summary>
    public string GetEnoughItem(string itemName)
    {
        string message = Localization.Instance.Get("common_not_enough");
        return string.Format(message, itemName);
    }
}
