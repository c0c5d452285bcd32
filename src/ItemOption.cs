/*
 * Holds one item option definition and turns it into numbers and display text. An instance is
 * filled from a JSON record (the JsonData constructor or setFishOption), from a positional string
 * row, or by reading the ItemOption component of a prefab named "ItemOption_<id>" through
 * getItemOption. Both JSON paths also copy the icon sprite from that prefab, so the
 * AssetBundleManager lookup must succeed when they run. getDefaultValue adds the base, per-level,
 * per-rarity and per-power-up amounts, and printDefaultValue, getPrintName and GetOptionName add
 * the sign, percent and localized text on top of that value.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class ItemOption : MonoBehaviour
{
    /// <summary>
    /// Numbering starts at 1 and each later member is one higher, so ITEM_BONUS is 12.
    /// </summary>
    public enum OPTION_TYPE_ID
    {
        ATTACK = 1,
        CRITICAL,
        CRITICAL_DAMAGE,
        ADD_DAMAGE,
        PULL,
        COIN_BONUS,
        EXP_BONUS,
        BIG_FISH,
        REEL_SPEED,
        STR,
        DEX,
        ITEM_BONUS,
    };

    /// <summary>
    /// bOptionKind is compared against these two values in getPrintName, and any other kind makes
    /// it return null.
    /// </summary>
    public static readonly int OPTION_KIND_RANDOM = 0;
    public static readonly int OPTION_KIND_UNIQUE = 1;

    public int wOptionID;

    public int bGenerateItemType;

    public string szName;

    public int bOptionKind;

    public int bOptionType;

    public int wMinItemRarity;

    public int wContentType;

    public int wOptionActiveCondition;

    public int wOptionConditionValue1;

    public int wOptionConditionValue2;

    public int wOptionConditionValue3;

    public int wOptionConditionValue4;

    public float fOptionBaseValue;

    public float fItemLevelPlusValue;

    public float fRarityPlusValue;

    /// <summary>
    /// Only one of these ten is used at a time. getDefaultValue picks fAmpValueN where N is the
    /// power-up count, so they are not summed.
    /// </summary>
    public float fAmpValue1;
    public float fAmpValue2;
    public float fAmpValue3;
    public float fAmpValue4;
    public float fAmpValue5;
    public float fAmpValue6;
    public float fAmpValue7;
    public float fAmpValue8;
    public float fAmpValue9;
    public float fAmpValue10;

    /// <summary>
    /// Set only by the string-row constructor. The JSON paths leave it untouched.
    /// </summary>
    public string iconImage;
    /// <summary>
    /// The JSON paths fill this by copying it from the prefab's own ItemOption component.
    /// </summary>
    public Sprite iconSprite;

    public ItemOption ()
    {

    }




    /// <summary>
    /// The required keys go through int.Parse, so a missing key or a non-numeric value throws. The
    /// float keys are optional and keep 0 when absent. wMinItemRarity and wContentType are not read
    /// here and stay 0, which sends unique options in getPrintName to the plain localized-name
    /// branch.
    /// </summary>
    public ItemOption(JsonData optionData)
    {
        bOptionKind = int.Parse(optionData[Param.OPTION_KIND].ToString());
        wOptionID = int.Parse(optionData[Param.OPTION_SEQ].ToString ());
        bGenerateItemType = int.Parse(optionData[Param.GENERATE_ITEM_TYPE].ToString());
        szName = optionData[Param.OPTION_NAME].ToString();
        bOptionType =  int.Parse(optionData[Param.OPTION_TYPE].ToString());

        wOptionActiveCondition = int.Parse(optionData[Param.OPTION_ACTIVE_CONDITION].ToString());
        wOptionConditionValue1 = int.Parse(optionData[Param.OPTION_CONDITION_VALUE1].ToString());
        wOptionConditionValue2 = int.Parse(optionData[Param.OPTION_CONDITION_VALUE2].ToString());
        wOptionConditionValue3 = int.Parse(optionData[Param.OPTION_CONDITION_VALUE3].ToString());
        wOptionConditionValue4 = int.Parse(optionData[Param.OPTION_CONDITION_VALUE4].ToString());

        // Keys comes from the JsonData object and Contains is the LINQ extension, so absent
        // optional values are skipped rather than throwing.
        if (optionData.Keys.Contains(Param.OPTION_BASE_VALUE))
        {
            fOptionBaseValue = float.Parse(optionData[Param.OPTION_BASE_VALUE].ToString());
        }
        if (optionData.Keys.Contains(Param.ITEM_LEVEL_PLUS_VALUE))
        {
            fItemLevelPlusValue = float.Parse(optionData[Param.ITEM_LEVEL_PLUS_VALUE].ToString());
        }
        if (optionData.Keys.Contains(Param.RARITY_PLUS_VALUE))
        {
            fRarityPlusValue = float.Parse(optionData[Param.RARITY_PLUS_VALUE].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE1))
        {
            fAmpValue1 = float.Parse(optionData[Param.AMP_VALUE1].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE2))
        {
            fAmpValue2 = float.Parse(optionData[Param.AMP_VALUE2].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE3))
        {
            fAmpValue3 = float.Parse(optionData[Param.AMP_VALUE3].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE4))
        {
            fAmpValue4 = float.Parse(optionData[Param.AMP_VALUE4].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE5))
        {
            fAmpValue5 = float.Parse(optionData[Param.AMP_VALUE5].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE6))
        {
            fAmpValue6 = float.Parse(optionData[Param.AMP_VALUE6].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE7))
        {
            fAmpValue7 = float.Parse(optionData[Param.AMP_VALUE7].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE8))
        {
            fAmpValue8 = float.Parse(optionData[Param.AMP_VALUE8].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE9))
        {
            fAmpValue9 = float.Parse(optionData[Param.AMP_VALUE9].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE10))
        {
            fAmpValue10 = float.Parse(optionData[Param.AMP_VALUE10].ToString());
        }

        // The prefab name is built from the already parsed ID, so the ID must be read before this
        // block.
        string optionName = "ItemOption_" + wOptionID;
        GameObject tempObj = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_ITEM_OPTION, optionName);
        // The prefab is instantiated only to read its component. The sprite reference is copied
        // before Destroy, which Unity defers to the end of the frame.
        GameObject instObj = (GameObject)Instantiate(tempObj);
        ItemOption itemOption = instObj.GetComponent("ItemOption") as ItemOption;
        if (itemOption != null)
        {
            iconSprite = itemOption.iconSprite;
        }
        Destroy(instObj);
    }

    /// <summary>
    /// Reads 26 columns in fixed order: ID, generate type, name, kind, type, min rarity, content
    /// type, active condition, four condition values, base, level plus, rarity plus, ten amp
    /// values, then the icon name at index 25. A shorter array throws IndexOutOfRangeException, and
    /// any column order change must be mirrored here.
    /// </summary>
    public ItemOption(string[] data)
    {
        int arrayIndex = 0;
        wOptionID = int.Parse(data[arrayIndex++]);
        bGenerateItemType = int.Parse(data[arrayIndex++]);
        szName = data[arrayIndex++];
        bOptionKind = int.Parse(data[arrayIndex++]);
        bOptionType = int.Parse(data[arrayIndex++]);
        wMinItemRarity = int.Parse(data[arrayIndex++]);
        wContentType = int.Parse(data[arrayIndex++]);
        wOptionActiveCondition = int.Parse(data[arrayIndex++]);
        wOptionConditionValue1 = int.Parse(data[arrayIndex++]);
        wOptionConditionValue2 = int.Parse(data[arrayIndex++]);
        wOptionConditionValue3 = int.Parse(data[arrayIndex++]);
        wOptionConditionValue4 = int.Parse(data[arrayIndex++]);
        fOptionBaseValue = float.Parse(data[arrayIndex++]);
        fItemLevelPlusValue = float.Parse(data[arrayIndex++]);
        fRarityPlusValue = float.Parse(data[arrayIndex++]);
        fAmpValue1 = float.Parse(data[arrayIndex++]);
        fAmpValue2 = float.Parse(data[arrayIndex++]);
        fAmpValue3 = float.Parse(data[arrayIndex++]);
        fAmpValue4 = float.Parse(data[arrayIndex++]);
        fAmpValue5 = float.Parse(data[arrayIndex++]);
        fAmpValue6 = float.Parse(data[arrayIndex++]);
        fAmpValue7 = float.Parse(data[arrayIndex++]);
        fAmpValue8 = float.Parse(data[arrayIndex++]);
        fAmpValue9 = float.Parse(data[arrayIndex++]);
        fAmpValue10 = float.Parse(data[arrayIndex++]);
        iconImage = data[arrayIndex++];

        // Debug log of ID, icon name and content type for each parsed row.
        print(wOptionID + "/ priteName : " + iconImage + " / " + wContentType);
    }

    /// <summary>
    /// Same parsing as the JSON constructor, but on an existing instance. Optional float fields
    /// missing from this record keep whatever values the instance already had instead of resetting
    /// to 0.
    /// </summary>
    public void setFishOption(JsonData optionData)
    {      
        wOptionID = int.Parse(optionData[Param.OPTION_SEQ].ToString());
        bGenerateItemType = int.Parse(optionData[Param.GENERATE_ITEM_TYPE].ToString());
        szName = optionData[Param.OPTION_NAME].ToString();
        bOptionKind = int.Parse(optionData[Param.OPTION_KIND].ToString());
        bOptionType = int.Parse(optionData[Param.OPTION_TYPE].ToString());

        wOptionActiveCondition = int.Parse(optionData[Param.OPTION_ACTIVE_CONDITION].ToString());
        wOptionConditionValue1 = int.Parse(optionData[Param.OPTION_CONDITION_VALUE1].ToString());
        wOptionConditionValue2 = int.Parse(optionData[Param.OPTION_CONDITION_VALUE2].ToString());
        wOptionConditionValue3 = int.Parse(optionData[Param.OPTION_CONDITION_VALUE3].ToString());
        wOptionConditionValue4 = int.Parse(optionData[Param.OPTION_CONDITION_VALUE4].ToString());

        if (optionData.Keys.Contains(Param.OPTION_BASE_VALUE))
        {
            fOptionBaseValue = float.Parse(optionData[Param.OPTION_BASE_VALUE].ToString());
        }
        if (optionData.Keys.Contains(Param.ITEM_LEVEL_PLUS_VALUE))
        {
            fItemLevelPlusValue = float.Parse(optionData[Param.ITEM_LEVEL_PLUS_VALUE].ToString());
        }
        if (optionData.Keys.Contains(Param.RARITY_PLUS_VALUE))
        {
            fRarityPlusValue = float.Parse(optionData[Param.RARITY_PLUS_VALUE].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE1))
        {
            fAmpValue1 = float.Parse(optionData[Param.AMP_VALUE1].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE2))
        {
            fAmpValue2 = float.Parse(optionData[Param.AMP_VALUE2].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE3))
        {
            fAmpValue3 = float.Parse(optionData[Param.AMP_VALUE3].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE4))
        {
            fAmpValue4 = float.Parse(optionData[Param.AMP_VALUE4].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE5))
        {
            fAmpValue5 = float.Parse(optionData[Param.AMP_VALUE5].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE6))
        {
            fAmpValue6 = float.Parse(optionData[Param.AMP_VALUE6].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE7))
        {
            fAmpValue7 = float.Parse(optionData[Param.AMP_VALUE7].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE8))
        {
            fAmpValue8 = float.Parse(optionData[Param.AMP_VALUE8].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE9))
        {
            fAmpValue9 = float.Parse(optionData[Param.AMP_VALUE9].ToString());
        }
        if (optionData.Keys.Contains(Param.AMP_VALUE10))
        {
            fAmpValue10 = float.Parse(optionData[Param.AMP_VALUE10].ToString());
        }

        // Same prefab lookup as the constructor. Only iconSprite is taken from it.
        string optionName = "ItemOption_" + wOptionID;
        GameObject tempObj = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_ITEM_OPTION, optionName);
        GameObject instObj = (GameObject)Instantiate(tempObj);
        ItemOption itemOption = instObj.GetComponent("ItemOption") as ItemOption;
        if (itemOption != null)
        {
            iconSprite = itemOption.iconSprite;
        }
        Destroy(instObj);
    }

    /// <summary>
    /// Random options and unique options with IDs 2000–2009 or 1009–1014 give "name value", for
    /// example "Name +5". Other unique options pass wContentType to GetOptionName, which puts the
    /// value into the localized text when it is non-zero and returns the bare name when it is 0.
    /// </summary>
    public string getPrintName (int itemLevel, int itemRairty, int itemPowerUPCount)
    {
        string printOptionText = null;
        if (bOptionKind == OPTION_KIND_RANDOM)
        {
            printOptionText = GetOptionName() + " " + printDefaultValue(itemLevel, itemRairty, itemPowerUPCount);
        } else if (bOptionKind == OPTION_KIND_UNIQUE)
        {
            if(wOptionID >= 2000 && wOptionID <= 2009)
            {
                printOptionText = GetOptionName() + " " + printDefaultValue(itemLevel, itemRairty, itemPowerUPCount);
            } else if (wOptionID >= 1009 && wOptionID <= 1014)
            {
                printOptionText = GetOptionName() + " " + printDefaultValue(itemLevel, itemRairty, itemPowerUPCount);
            } else
            {
                printOptionText = GetOptionName(wContentType, itemLevel, itemRairty, itemPowerUPCount);
            }            
        }

        
        return printOptionText;

    }

    /// <summary>
    /// Same as the random branch of getPrintName, but joined with ":" and no space, for example
    /// "Name:+5%".
    /// </summary>
    public string GetRandomOptionData(int itemLevel, int itemRairty, int itemPowerUPCount)
    {
        string printOptionText = null;
        printOptionText = GetOptionName() + ":" + printDefaultValue(itemLevel, itemRairty, itemPowerUPCount);
        return printOptionText;
    }


    /// <summary>
    /// Returns the raw base with no level, rarity or power-up terms.
    /// </summary>
    public float getDefaultValue ()
    {
        return fOptionBaseValue;
    }

    /// <summary>
    /// Example: base 10, rarity plus 1.5, rarity 2 gives 10 + 3 = 13. The level term is not
    /// included.
    /// </summary>
    public float getDefaultValue(int itemRairty)
    {
        float defalutValue = 0;
        defalutValue = fOptionBaseValue + (fRarityPlusValue * itemRairty);
        return defalutValue;
    }

    /// <summary>
    /// Example: base 10, level plus 2, tier 3, rarity plus 1.5, rarity 2, power-up count 2 with
    /// fAmpValue2 = 4 gives 10 + 6 + 3 + 4 = 23.
    /// </summary>
    public float getDefaultValue(int itemTier, int itemRairty, int itemPowerUPCount)
    {
        float defalutValue = 0;
        float itemPowerUpValue = 0;
        // Counts of 0 or less skip the switch, and counts above 10 match no case, so in both cases
        // the power-up term stays 0.
        if (itemPowerUPCount > 0)
        {
            switch (itemPowerUPCount)
            {
                case 1: { itemPowerUpValue = fAmpValue1; }  break;
                case 2: { itemPowerUpValue = fAmpValue2; } break;
                case 3: { itemPowerUpValue = fAmpValue3; } break;
                case 4: { itemPowerUpValue = fAmpValue4; } break;
                case 5: { itemPowerUpValue = fAmpValue5; } break;
                case 6: { itemPowerUpValue = fAmpValue6; } break;
                case 7: { itemPowerUpValue = fAmpValue7; } break;
                case 8: { itemPowerUpValue = fAmpValue8; } break;
                case 9: { itemPowerUpValue = fAmpValue9; } break;
                case 10: { itemPowerUpValue = fAmpValue10; } break;
            }
        }

        
        defalutValue = fOptionBaseValue + (fItemLevelPlusValue * itemTier) + (fRarityPlusValue * itemRairty) + itemPowerUpValue;
        return defalutValue;
    }

    /// <summary>
    /// Called with the level as itemTier for getDefaultValue. Zero gets no sign, and a negative
    /// value shows only the minus from float formatting.
    /// </summary>
    public string printDefaultValue(int itemLevel, int itemRairty, int itemPowerUPCount, bool isAddPlusText = true)
    {
        string printValue = string.Empty;
        float defalutValue = getDefaultValue(itemLevel, itemRairty, itemPowerUPCount);
        if(defalutValue >0 && isAddPlusText)
        {
            printValue += "+";
        }
        // Listed IDs print as a plain number and every other ID gets a "%" suffix. For example, a
        // value of 23 prints "+23" for ID 1 and "+23%" for ID 2.
        if(wOptionID == 1 ||
            wOptionID == 3 ||
            wOptionID == 4 ||
            wOptionID == 10 ||
            wOptionID == 11||
            wOptionID == 13 ||
            wOptionID == 14 ||
            wOptionID == 15 ||
            wOptionID == 16 ||
            wOptionID == 19 ||
            wOptionID == 21)
        {
            printValue += defalutValue.ToString();
        } else
        {
            printValue += defalutValue + "%";
        }
        
        return printValue;
    }

    /// <summary>
    /// The runtime path reads the component from a fresh instance of the asset-bundle prefab. The
    /// editor path loads "ItemOptions/ItemOption_&lt;id&gt;" from Resources and returns null when
    /// that prefab is missing.
    /// </summary>
    public static ItemOption getItemOption(int id, bool isEditor = false)
    {
        ItemOption itemOption = null;

        string optionName = "ItemOption_" + id;
        if (!isEditor)
        {
            GameObject tempObj = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_ITEM_OPTION, optionName);
            GameObject instObj = (GameObject)Instantiate(tempObj);
            itemOption = instObj.GetComponent("ItemOption") as ItemOption;
            // Destroy is deferred by Unity, so the component reference is still readable when
            // returned in the same frame.
            Destroy(instObj);
        } else
        {
            GameObject prefabObj = Resources.Load("ItemOptions/"+optionName) as GameObject;
            itemOption = prefabObj != null ? prefabObj.GetComponent<ItemOption>() : null;
        }
        
        return itemOption;
    }

    /// <summary>
    /// Picks the colour by wContentType. The channels are 0–255 values scaled to Unity's 0–1 range.
    /// </summary>
    public Color getColorUniqueOptionType()
    {
        Color returnColor = new Color(28.0f / 255.0f, 186.0f / 255.0f, 84.0f / 255.0f);
        // Content types outside 0–4 match no case and keep the initial colour, which equals case
        // 0.
        switch (wContentType)
        {
            case 0: { returnColor = new Color(28f/255f, 186f/255f, 84f/255f);  } break;
            case 1: { returnColor = new Color(200f/255f, 152f/255f, 22f/255f); }break;
            case 2: { returnColor = new Color(30f / 255f, 160f / 255f, 255f / 255f); } break;
            case 3: { returnColor = new Color(130f / 255f, 90f / 255f, 255f / 255f); } break;
            case 4: { returnColor = new Color(230f / 255f, 0f, 0f); } break;
        }

        return returnColor;
    }
    /// <summary>
    /// The localization key is "option_&lt;id&gt;". With type 0 the localized text comes back
    /// unchanged. Any other type treats that text as a format string whose {0} receives
    /// getDefaultValue for the given level, rarity and power-up count.
    /// </summary>
    public string GetOptionName(int type = 0, int itemLevel = 0, int itemRairty = 0, int itemPowerUPCount = 0)
    {
        string optionName = string.Format("option_" + wOptionID);
        if (type == 0)
        {
            return Localization.Instance.Get(optionName);
        }
        // Debug log of the value that is formatted into the text on the next line. It computes the
        // value a second time.
        print("getDefaultValue (itemLevel, itemRairty, itemPowerUPCount) : " + getDefaultValue(itemLevel, itemRairty, itemPowerUPCount));
        return string.Format(Localization.Instance.Get(optionName), getDefaultValue(itemLevel, itemRairty, itemPowerUPCount));
    }
}
