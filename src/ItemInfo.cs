/*
 * Holds one owned item's per-copy state (inventory sequence, wear and lock flags, stack amount,
 * enchant level, experience) around a shared Item definition. SetItemInfo fills it from a server
 * JSON record and, when the ItemDatabase table is loaded, copies mesh and change data from the
 * master entry for the same itemSeq. The stat getters read the Item's data1 to data6 slots, and
 * some scale them by enchant level. getPowerValue, printPowerValue and printPowerTitle each pick
 * one stat per item type in the same order, so the number, its text and its localized label stay
 * in step. Other helpers format option text, total stacks across the user's inventory, compute
 * decomposition yield and set isNew from UserInfo's pipe-separated lists.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ItemInfo : MonoBehaviour
{
    /// <summary>
    /// checkNewItem matches this against the sequences in UserInfo's new-item lists for every type
    /// except battle fish.
    /// </summary>
    public int invenSeq;
    public bool isWear;
    public int currentStackAmount;
    public string iconPath;
    public string prefabPath;
    public string customData;
    public int ability;
    public bool isLock;
    public bool isAddItem;
    public bool isNew;
    public int makeItemCount;
    public int exp;
    public bool isNewInvenItem;
    public bool isExpOverReward;
    public int expOverReward;
    public int getExpCount;
    /// <summary>
    /// Read only by IsMaxLevel.
    /// </summary>
    private readonly int MAX_LEVEL = 5;
    public Item item = new Item();
    /// <summary>
    /// Starts at 1, and the enchant formulas use enchantLevel - 1, so level 1 adds no bonus.
    /// </summary>
    public int enchantLevel = 1;

    public static int TRANSCEND_PRICE = 50000;

    public enum EVOLUTION_PRICE
    {
        LEVEL_1 = 10,
        LEVEL_2 = 20,
        LEVEL_3 = 30,
        LEVEL_4 = 40,
    }

    public enum MATERIAL_EXP
    {
        LEVEL_1 = 100,
        LEVEL_2 = 200,
        LEVEL_3 = 400,
        LEVEL_4 = 800,
        LEVEL_5 = 1600,
        LEVEL_6 = 3200,
    }

    public enum NEXT_LEVEL_EXP
    {
        LEVEL_1 = 100,
        LEVEL_2 = 200,
        LEVEL_3 = 400,
        LEVEL_4 = 800,
        LEVEL_5 = 1600,
        LEVEL_6 = 3200,
    }

    public enum POWER_UP_PRICE
    {
        LEVEL_1 = 10000,
        LEVEL_2 = 20000,
        LEVEL_3 = 30000,
        LEVEL_4 = 40000,
        LEVEL_5 = 50000,
    }

    public ItemInfo()
    {
    }

    public ItemInfo(JsonData data)
    {
        SetItemInfo(data);
    }

    public void SetIsWear(bool isWear)
    {
        this.isWear = isWear;
    }

    public bool IsWear()
    {
        return isWear;
    }

    /// <summary>
    /// Most fields are overwritten only when their key is present, so an absent key keeps the
    /// earlier value. item, isNewInvenItem and the over-reward fields are always reset. Each value
    /// goes through int.Parse on its ToString form, so a non-numeric value throws FormatException.
    /// </summary>
    public void SetItemInfo(JsonData data)
    {
        if (data.Keys.Contains(Param.INVEN_SEQ))
        {
            invenSeq = int.Parse(data[Param.INVEN_SEQ].ToString());
        }
        if (data.Keys.Contains(Param.EQUIP))
        {
            // Any nonzero EQUIP counts as worn, while LOCK_YN and COMBINE_YN must be exactly 1.
            isWear = int.Parse(data[Param.EQUIP].ToString()) != 0;
        }
        if (data.Keys.Contains(Param.AMOUNT))
        {
            currentStackAmount = int.Parse(data[Param.AMOUNT].ToString());
        }
        if (data.Keys.Contains(Param.LOCK_YN))
        {
            isLock = int.Parse(data[Param.LOCK_YN].ToString()) == 1;
        }
        if (data.Keys.Contains(Param.COMBINE_YN))
        {
            isAddItem = int.Parse(data[Param.COMBINE_YN].ToString()) == 1;
        }
        if (data.Keys.Contains(Param.ENCHANT_LV))
        {
            enchantLevel = int.Parse(data[Param.ENCHANT_LV].ToString());
        }
        if (data.Keys.Contains(Param.CURRENT_EXP))
        {
            exp = int.Parse(data[Param.CURRENT_EXP].ToString());
        }

        // The Item is rebuilt from the same record on every call and replaces the previous one.
        item = new Item(data);

        if (data.Keys.Contains(Param.MIX_AMOUNT))
        {
            makeItemCount = int.Parse(data[Param.MIX_AMOUNT].ToString());
        }

        // Runs only once the database dictionary has entries. The indexer throws
        // KeyNotFoundException if item.itemSeq is not among them.
        if (ItemDatabase.Instance.GetAllItemDictionary().Count > 0)
        {
            Item baseItem = ItemDatabase.Instance.GetAllItemDictionary()[item.itemSeq];
            item.meshName = baseItem.meshName;
            item.manMeshName = baseItem.manMeshName;
            item.womanMeshName = baseItem.womanMeshName;
            item.changeItemSeq = baseItem.changeItemSeq;
            item.changeLvLimit = baseItem.changeLvLimit;
        }

        // A record without a CURRENT_EXP key marks the entry as new to the inventory.
        isNewInvenItem = !data.Keys.Contains(Param.CURRENT_EXP);

        // Both fields are reset when the key is absent, so a reward from an earlier call does not
        // carry over.
        if (data.Keys.Contains(Param.EXP_OVER_REWARD))
        {
            isExpOverReward = true;
            expOverReward = int.Parse(data[Param.EXP_OVER_REWARD].ToString());
        }
        else
        {
            isExpOverReward = false;
            expOverReward = 0;
        }
    }

    /// <summary>
    /// Replaces item with a battle-fish Item and copies only its wear and lock flags. invenSeq,
    /// amount and enchant fields keep their earlier values.
    /// </summary>
    public void setBattleFishItem(JsonData data)
    {
        item = new Item();
        item.setBattleFish(data);
        isWear = item.battleFishInfo.isWear;
        isLock = item.battleFishInfo.isLock;
    }

    /// <summary>
    /// ROD, LINE and LURE map to one fixed stat. COSTUME, MASTER and the two use-item types take
    /// the first nonzero stat in a fixed order. Any other type, or all stats zero, yields 0.
    /// printPowerValue and printPowerTitle repeat this order, so all three must change together.
    /// </summary>
    public float getPowerValue()
    {
        float value = 0f;
        switch ((Item.ITEM_TYPE)item.type)
        {
            case Item.ITEM_TYPE.ROD:
                value = GetAttack();
                break;
            case Item.ITEM_TYPE.LINE:
                value = GetLineLength();
                break;
            case Item.ITEM_TYPE.LURE:
                value = GetCriDmgUp();
                break;
            case Item.ITEM_TYPE.COSTUME:
                if (GetPower() != 0f)
                    value = GetPower();
                else if (GetDex() != 0f)
                    value = GetDex();
                else if (GetCriUp() != 0f)
                    value = GetCriUp();
                break;
            case Item.ITEM_TYPE.MASTER:
                if (GetMasterAttack() != 0)
                    value = GetMasterAttack();
                else if (GetMasterLineLength() != 0)
                    value = GetMasterLineLength();
                else if (GetMasterCriDmgUp() != 0)
                    value = GetMasterCriDmgUp();
                else if (GetMasterPower() != 0)
                    value = GetMasterPower();
                else if (GetMasterDex() != 0)
                    value = GetMasterDex();
                else if (GetMasterCriUp() != 0)
                    value = GetMasterCriUp();
                break;
            case Item.ITEM_TYPE.USE_ITEM:
            case Item.ITEM_TYPE.POINT_USER_ITEM:
                if (GetAttack() != 0)
                    value = GetAttack();
                else if (GetLineLength() != 0f)
                    value = GetLineLength();
                else if (GetCriDmgUp() != 0f)
                    value = GetCriDmgUp();
                else if (GetPower() != 0f)
                    value = GetPower();
                else if (GetDex() != 0f)
                    value = GetDex();
                else if (GetCriUp() != 0f)
                    value = GetCriUp();
                break;
        }
        return value;
    }

    /// <summary>
    /// Same selection as getPowerValue, turned into text by concatenating with string.Empty. It
    /// stays empty for unmatched types.
    /// </summary>
    public string printPowerValue()
    {
        string text = string.Empty;
        switch ((Item.ITEM_TYPE)item.type)
        {
            case Item.ITEM_TYPE.ROD:
                text = GetAttack() + string.Empty;
                break;
            case Item.ITEM_TYPE.LINE:
                text = GetLineLength() + string.Empty;
                break;
            case Item.ITEM_TYPE.LURE:
                text = GetCriDmgUp() + string.Empty;
                break;
            case Item.ITEM_TYPE.COSTUME:
                if (GetPower() != 0f)
                    text = GetPower() + string.Empty;
                else if (GetDex() != 0f)
                    text = GetDex() + string.Empty;
                else if (GetCriUp() != 0f)
                    text = GetCriUp() + string.Empty;
                break;
            case Item.ITEM_TYPE.MASTER:
                if (GetMasterAttack() != 0)
                    text = GetMasterAttack() + string.Empty;
                else if (GetMasterLineLength() != 0)
                    text = GetMasterLineLength() + string.Empty;
                else if (GetMasterCriDmgUp() != 0)
                    text = GetMasterCriDmgUp() + string.Empty;
                else if (GetMasterPower() != 0)
                    text = GetMasterPower() + string.Empty;
                else if (GetMasterDex() != 0)
                    text = GetMasterDex() + string.Empty;
                else if (GetMasterCriUp() != 0)
                    text = GetMasterCriUp() + string.Empty;
                break;
            case Item.ITEM_TYPE.USE_ITEM:
            case Item.ITEM_TYPE.POINT_USER_ITEM:
                if (GetAttack() != 0)
                    text = GetAttack() + string.Empty;
                else if (GetLineLength() != 0f)
                    text = GetLineLength() + string.Empty;
                else if (GetCriDmgUp() != 0f)
                    text = GetCriDmgUp() + string.Empty;
                else if (GetPower() != 0f)
                    text = GetPower() + string.Empty;
                else if (GetDex() != 0f)
                    text = GetDex() + string.Empty;
                else if (GetCriUp() != 0f)
                    text = GetCriUp() + string.Empty;
                break;
        }
        return text;
    }

    /// <summary>
    /// Returns the localized label for the stat that getPowerValue would pick, and an empty string
    /// when none matches.
    /// </summary>
    public string printPowerTitle()
    {
        string title = string.Empty;
        switch ((Item.ITEM_TYPE)item.type)
        {
            case Item.ITEM_TYPE.ROD:
                title = Localization.Instance.Get("common_atk");
                break;
            case Item.ITEM_TYPE.LINE:
                title = Localization.Instance.Get("common_line_length");
                break;
            case Item.ITEM_TYPE.LURE:
                title = Localization.Instance.Get("common_critical_damage");
                break;
            case Item.ITEM_TYPE.COSTUME:
                if (GetPower() != 0f)
                    title = Localization.Instance.Get("common_str");
                else if (GetDex() != 0f)
                    title = Localization.Instance.Get("common_dex");
                else if (GetCriUp() != 0f)
                    title = Localization.Instance.Get("common_critical");
                break;
            case Item.ITEM_TYPE.MASTER:
                if (GetMasterAttack() != 0)
                    title = Localization.Instance.Get("common_atk");
                else if (GetMasterLineLength() != 0)
                    title = Localization.Instance.Get("common_line_length");
                else if (GetMasterCriDmgUp() != 0)
                    title = Localization.Instance.Get("common_critical_damage");
                else if (GetMasterPower() != 0)
                    title = Localization.Instance.Get("common_str");
                else if (GetMasterDex() != 0)
                    title = Localization.Instance.Get("common_dex");
                else if (GetMasterCriUp() != 0)
                    title = Localization.Instance.Get("common_critical");
                break;
            case Item.ITEM_TYPE.USE_ITEM:
            case Item.ITEM_TYPE.POINT_USER_ITEM:
                if (GetAttack() != 0)
                    title = Localization.Instance.Get("common_atk");
                else if (GetLineLength() != 0f)
                    title = Localization.Instance.Get("common_line_length");
                else if (GetCriDmgUp() != 0f)
                    title = Localization.Instance.Get("common_critical_damage");
                else if (GetPower() != 0f)
                    title = Localization.Instance.Get("common_str");
                else if (GetDex() != 0f)
                    title = Localization.Instance.Get("common_dex");
                else if (GetCriUp() != 0f)
                    title = Localization.Instance.Get("common_critical");
                break;
        }
        return title;
    }

    public int GetAttack()
    {
        return item.data1;
    }

    public int GetRodEnchantBonus()
    {
        // The multiplier grows with tier above 1, rarity and level, and the cast truncates the
        // result. Example: data1 100, tier 3, rarity 2, level 4 gives 100 * (0.10 + 0.02 + 0.02) =
        // 14.
        return (int)(item.data1 * ((item.itemTier - 1) * 0.05f + item.rarity * 0.01f + item.level * 0.005f));
    }

    public int GetRodLevelupBonus(int levelUp = 0)
    {
        // Each level adds 2% of data1, truncated. Example: levelUp 2, data1 150 gives 2 * 3 = 6.
        return (int)(levelUp * (item.data1 * 0.02f));
    }

    public int GetLineLevelupBonus(int levelUp = 0)
    {
        // A flat 2 per level, whatever the item's stats.
        return (int)(levelUp * 2f);
    }

    public int GetLureLevelupBonus(int levelUp = 0)
    {
        // A flat 2 per level. The values are also logged to the Unity console through
        // MonoBehaviour.print.
        int bonus = levelUp * 2;
        print("lure : " + levelUp + ", " + item.data3 + ", " + bonus);
        return bonus;
    }

    public int GetMasterLevelupBonus(int levelUp = 0)
    {
        // Each level adds 10% of data1, rounded up. Example: levelUp 1, data1 15 gives 1.5, which
        // becomes 2.
        return Mathf.CeilToInt(levelUp * (item.data1 * 0.1f));
    }

    public float GetLineLength()
    {
        // Adds 2 per enchant level above 1. Example: data2 10 at enchant 3 gives 14.
        return item.data2 + (enchantLevel - 1) * 2;
    }

    public float GetCriDmgUp()
    {
        // Uses the same +2 per enchant level as GetLineLength, applied to data3.
        return item.data3 + (enchantLevel - 1) * 2;
    }

    /// <summary>
    /// Power, dex and crit rate come back raw, with no enchant scaling.
    /// </summary>
    public float GetPower()
    {
        return item.data4;
    }

    public float GetDex()
    {
        return item.data5;
    }

    public float GetCriUp()
    {
        return item.data6;
    }

    /// <summary>
    /// Each master stat reads its own data slot and scales it through GetMasterValue.
    /// </summary>
    public int GetMasterAttack()
    {
        return GetMasterValue(item.data1);
    }

    public int GetMasterLineLength()
    {
        return GetMasterValue(item.data2);
    }

    public int GetMasterCriDmgUp()
    {
        return GetMasterValue(item.data3);
    }

    public int GetMasterPower()
    {
        return GetMasterValue(item.data4);
    }

    public int GetMasterDex()
    {
        return GetMasterValue(item.data5);
    }

    public int GetMasterCriUp()
    {
        return GetMasterValue(item.data6);
    }

    /// <summary>
    /// A zero base stays zero, which lets the power methods skip stats the item lacks. Otherwise
    /// each enchant level above 1 adds 10% of the base, rounded up. Example: base 25 at enchant 3
    /// adds 5, giving 30. Base 7 at enchant 2 adds ceil(0.7) = 1, giving 8.
    /// </summary>
    private int GetMasterValue(int baseValue)
    {
        if (baseValue == 0)
        {
            return 0;
        }
        return baseValue + Mathf.CeilToInt((enchantLevel - 1) * 0.1f * baseValue);
    }

    /// <summary>
    /// Localizes the item's own text_id, or else the database entry's text_id. If localization
    /// returns the key unchanged or an empty string, itemName is used instead.
    /// </summary>
    public string getPrintName()
    {
        string printName = string.Empty;
        if (item != null && item.text_id != null && item.text_id.Length > 0)
        {
            printName = Localization.Instance.Get(item.text_id);
        }
        else if (ItemDatabase.Instance.GetAllItemDictionary().Count > 0)
        {
            Item baseItem = ItemDatabase.Instance.GetAllItemDictionary()[item.itemSeq];
            printName = Localization.Instance.Get(baseItem.text_id);
        }

        if (printName.Equals(item.text_id) || printName.Length <= 0)
        {
            return item.itemName;
        }
        return printName;
    }

    /// <summary>
    /// Joins the normal options' display names with newlines. text starts as null, so the method
    /// returns null when there are no options.
    /// </summary>
    public string getAllRandomOptionString()
    {
        string text = null;
        for (int i = 0; i < item.optionInfoNomal.Count; i++)
        {
            if (i > 0)
            {
                text += "\n";
            }
            ItemOption option = item.optionInfoNomal[i];
            text += option.getPrintName(item.itemTier, item.rarity, item.level);
        }
        return text;
    }

    /// <summary>
    /// Joins option data with '!' separators. level is added to item.level, so callers can compute
    /// values for a higher level without changing the item.
    /// </summary>
    public string getAllRandomOptionStringData(int level = 0)
    {
        string text = null;
        for (int i = 0; i < item.optionInfoNomal.Count; i++)
        {
            if (i > 0)
            {
                text += "!";
            }
            ItemOption option = item.optionInfoNomal[i];
            text += option.GetRandomOptionData(item.itemTier, item.rarity, item.level + level);
        }
        return text;
    }

    /// <summary>
    /// Fills at most the first two unique options. An output stays null when the item has fewer
    /// options.
    /// </summary>
    public void setUniqueOptionText(out string option1, out string option2)
    {
        option1 = null;
        option2 = null;
        if (item.optionInfoUnique.Count >= 1)
        {
            option1 = item.optionInfoUnique[0].getPrintName(item.itemTier, item.rarity, item.level);
        }
        if (item.optionInfoUnique.Count >= 2)
        {
            option2 = item.optionInfoUnique[1].getPrintName(item.itemTier, item.rarity, item.level);
        }
    }

    /// <summary>
    /// Each image is shown only when its option exists and has an icon sprite, and is hidden in
    /// every other case. Both Image arguments are dereferenced on every path.
    /// </summary>
    public void setUniqueOptionText(out string option1, out string option2, Image image1, Image image2)
    {
        option1 = null;
        option2 = null;

        if (item.optionInfoUnique.Count >= 1)
        {
            option1 = item.optionInfoUnique[0].getPrintName(item.itemTier, item.rarity, item.level);
            if (item.optionInfoUnique[0].iconSprite != null)
            {
                image1.sprite = item.optionInfoUnique[0].iconSprite;
                image1.gameObject.SetActive(true);
            }
            else
            {
                image1.gameObject.SetActive(false);
            }
        }
        else
        {
            image1.gameObject.SetActive(false);
        }

        if (item.optionInfoUnique.Count >= 2)
        {
            option2 = item.optionInfoUnique[1].getPrintName(item.itemTier, item.rarity, item.level);
            if (item.optionInfoUnique[1].iconSprite != null)
            {
                image2.sprite = item.optionInfoUnique[1].iconSprite;
                image2.gameObject.SetActive(true);
            }
            else
            {
                image2.gameObject.SetActive(false);
            }
        }
        else
        {
            image2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Joins up to two unique option names with a blank line between them. The result is an empty
    /// string when there are none.
    /// </summary>
    public void GetUniqueOptionText(out string option)
    {
        string text = string.Empty;
        if (item.optionInfoUnique.Count >= 1)
        {
            text = item.optionInfoUnique[0].getPrintName(item.itemTier, item.rarity, item.level);
        }
        if (item.optionInfoUnique.Count >= 2)
        {
            text = text + "\n\n" + item.optionInfoUnique[1].getPrintName(item.itemTier, item.rarity, item.level);
        }
        option = text;
    }

    /// <summary>
    /// Sums currentStackAmount over every owned entry with the same itemSeq, including this entry
    /// if it sits in the user's dictionary. The keys are copied into a list before the loop.
    /// </summary>
    public int getPotionCount()
    {
        int count = 0;
        List<int> keys = new List<int>(UserInfo.Instance().getItems().Keys);
        foreach (int key in keys)
        {
            ItemInfo owned = UserInfo.Instance().getItems()[key];
            if (item.itemSeq == owned.item.itemSeq)
            {
                count += owned.currentStackAmount;
            }
        }
        return count;
    }

    public int getDecompositionAmeraldCount()
    {
        // The result is truncated. Example: tier 2, level 1, rarity 1 gives (0.5 + 1.0) * (1.5 +
        // 0.2 + 0.3) = 3.
        return (int)((0.5 + item.itemTier * 0.5) * (1.5 + item.level * 0.2 + item.rarity * 0.3));
    }

    public string getItemUnit()
    {
        // A percent sign is used when data3 (crit damage) or data6 (crit rate) is positive, and no
        // unit otherwise.
        if (item.data3 > 0 || item.data6 > 0)
        {
            return "%";
        }
        return string.Empty;
    }

    /// <summary>
    /// Picks the new-item list that matches the item type. If that category's flag is off, it
    /// returns early and isNew keeps its old value.
    /// </summary>
    public void checkNewItem()
    {
        string newList;
        switch ((Item.ITEM_TYPE)item.type)
        {
            case Item.ITEM_TYPE.ROD:
                if (!UserInfo.Instance().isNewEquip())
                {
                    return;
                }
                newList = UserInfo.Instance().getNewEquip();
                break;
            case Item.ITEM_TYPE.COSTUME:
                if (!UserInfo.Instance().isNewCostume())
                {
                    return;
                }
                newList = UserInfo.Instance().getNewCostume();
                break;
            case Item.ITEM_TYPE.BATTLE_FISH:
                if (!UserInfo.Instance().isNewBattleFish())
                {
                    return;
                }
                newList = UserInfo.Instance().getNewBattleFish();
                break;
            default:
                if (!UserInfo.Instance().isNewEtc())
                {
                    return;
                }
                newList = UserInfo.Instance().getNewEtc();
                break;
        }

        // Every piece between the '|' separators must parse as an int, or int.Parse throws. Battle
        // fish are matched by myFishSeq and all other types by invenSeq.
        string[] seqs = newList.Split('|');
        foreach (string seqText in seqs)
        {
            int seq = int.Parse(seqText);
            if (item.type == (int)Item.ITEM_TYPE.BATTLE_FISH)
            {
                if (item.battleFishInfo.myFishSeq == seq)
                {
                    isNew = true;
                    return;
                }
            }
            else if (invenSeq == seq)
            {
                isNew = true;
                return;
            }
        }
        // No sequence matched, so the item is marked as not new.
        isNew = false;
    }

    public int GetItemNextLevelExp()
    {
        // Example: rarity 3, tier 2 gives 600. If rarity or tier is zero, the result is zero.
        return 100 * item.rarity * item.itemTier;
    }

    public int GetItemMaterialExp()
    {
        return item.upgradeExp;
    }

    /// <summary>
    /// Needs enough experience for upLevel steps of the item's next-level cost. Example: a cost of
    /// 200 with upLevel 2 needs exp of at least 400.
    /// </summary>
    public bool IsLevelUpPossible(int upLevel = 1)
    {
        return exp >= item.GetNextUpExp() * upLevel;
    }

    public bool IsMaxLevel(int upLevel)
    {
        // True only while enchantLevel + upLevel stays below MAX_LEVEL. Example: enchant 3 with
        // upLevel 1 leaves 1, so it returns true. Enchant 4 with upLevel 1 leaves 0, so it returns
        // false.
        int remaining = MAX_LEVEL - enchantLevel - upLevel;
        return remaining > 0;
    }

    public float GetRangeDmg()
    {
        // Uses the same multiplier as GetRodEnchantBonus, but on item.GetAttack(), and keeps the
        // float result without truncating.
        return item.GetAttack() * ((item.itemTier - 1) * 0.05f + item.rarity * 0.01f + item.level * 0.005f);
    }
}
