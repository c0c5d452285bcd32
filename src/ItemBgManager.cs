/*
 * Maps an item tier or fish tier to one of six background sprites set in the Inspector. Both
 * lookups share the same sprites, and a component loaded once from an asset bundle serves every
 * caller.
 */
using UnityEngine;

public class ItemBgManager : MonoBehaviour
{
    public Sprite bg1;
    public Sprite bg2;
    public Sprite bg3;
    public Sprite bg4;
    public Sprite bg5;
    public Sprite bg6;

    private static ItemBgManager instance = null;
    /// <summary>
    /// On first access the prefab is fetched from the asset bundle, instantiated, and its component
    /// is cached. Later calls return that cached component without loading again.
    /// </summary>
    public static ItemBgManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.ITEMBGMANAGER);
                GameObject itemBgManager = Instantiate<GameObject>(go);
                instance = itemBgManager.GetComponent<ItemBgManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// The int is cast to Item.ITEM_TIER, and the tiers go in order to bg1 to bg6, from NOMAL up to
    /// LEGEND. A value that matches none of the six cases falls through to bg1, the same sprite as
    /// NOMAL.
    /// </summary>
    public Sprite GetBg(int type)
    {
        switch ((Item.ITEM_TIER)type)
        {
            case Item.ITEM_TIER.NOMAL:
                {
                    return bg1;
                }
            case Item.ITEM_TIER.MAGIC:
                {
                    return bg2;
                }
            case Item.ITEM_TIER.RARE:
                {
                    return bg3;
                }
            case Item.ITEM_TIER.EPIC:
                {
                    return bg4;
                }
            case Item.ITEM_TIER.UNIQUE:
                {
                    return bg5;
                }
            case Item.ITEM_TIER.LEGEND:
                {
                    return bg6;
                }

        }
        return bg1;
    }

    /// <summary>
    /// Uses the same tier-to-sprite order as GetBg, but compares against FishInfo.FISH_TIER values.
    /// An unmatched value also returns bg1.
    /// </summary>
    public Sprite GetFishBg(int type)
    {
        switch (type)
        {
            case (int)FishInfo.FISH_TIER.NOMAL:
                {
                    return bg1;
                }
            case (int)FishInfo.FISH_TIER.MAGIC:
                {
                    return bg2;
                }
            case (int)FishInfo.FISH_TIER.RARE:
                {
                    return bg3;
                }
            case (int)FishInfo.FISH_TIER.EPIC:
                {
                    return bg4;
                }
            case (int)FishInfo.FISH_TIER.UNIQUE:
                {
                    return bg5;
                }
            case (int)FishInfo.FISH_TIER.LEGEND:
                {
                    return bg6;
                }

        }
        return bg1;
    }
}
