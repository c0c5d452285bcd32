/*
 * Holds one fish tank's data and builds it from server JSON. The JSON constructor fills the fish
 * list, hands the user's own battle fish and the extension level to the UserInfo singleton, and
 * rebuilds UserInfo's tank list. Each entry in that list is parsed by CreateAquariumDecoInfo and
 * given its art and name from the tank prefabs under Resources "FishTanks". Slot count, upgrade
 * price, upgrade cap and the printed bonus all read the extension level from UserInfo, not from
 * this object, so they reflect whatever was last stored there.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LitJson;

 
public class AquariumInfo : MonoBehaviour
{
    /// <summary>
    /// Slot count at extension level 1; each further level adds EXTEN_SLOT_COUNT, as getMaxSlot
    /// computes.
    /// </summary>
    public static readonly int DEFAULT_SLOT_COUNT = 80;
    public static readonly int EXTEN_SLOT_COUNT = 5;
    /// <summary>
    /// Extension level at which isUpgradeMax reports true.
    /// </summary>
    public static readonly int MAX_EXTEN = 40;
    /// <summary>
    /// Price step per extension level in getUpgradePrice.
    /// </summary>
    public static readonly int EXTEN_PRICE_ADD = 50;
    public static readonly int EXTEN_PRICE_DEFAULT;

    public int aquariumSeq;
    public string aquariumName;
    public int aquariumType;
    /// <summary>
    /// The aquariumType of a tank the system hands out, which is not for sale; 0 to 9 are the bonus
    /// kinds that getPrintOptionName names.
    /// </summary>
    public static class AQUARIUM_TYPE
    {
        public const int AQUARIUM_TYPE_SYSTEM = 10;
    }
    /// <summary>
    /// Bonus base value shown by getPrintOptionNameAndValue; filled from BUFF_FARM_PWR, which is
    /// parsed as an int.
    /// </summary>
    public float aquariumData;


    [HideInInspector]
    public int myAquariumSeq;
    [HideInInspector]
    public bool isMyAquarium;

    public int emerald;
    public int cash;
    [HideInInspector]
    public int exten;
    [HideInInspector]
    public int size;

    public int extenCoin;
    public int extenCash;

    public Sprite spriteIcon;
    public Sprite spriteBG;

    [HideInInspector]
    public List<FishInfo> fishes = new List<FishInfo>();
    [HideInInspector]
    public Dictionary<int, FishInfo> equipFishList = new Dictionary<int, FishInfo>();

    /// <summary>
    /// The shown code doesn't set isBonus.
    /// </summary>
    [HideInInspector]
    public bool isBonus;
    [HideInInspector]
    public int bonusTime;

    [HideInInspector]
    public bool isSelect;

    public int aquariumLevel;
    [HideInInspector]
    public bool isBoxReward;
    [HideInInspector]
    public int viewMin;

    public AquariumInfo()
    {

    }
    /// <summary>
    /// The fishes and equipFishList fields get the source's references, so both objects share one
    /// list and one dictionary. Fields not assigned here, such as extenCash, size and the sprites,
    /// keep their defaults.
    /// </summary>
    public AquariumInfo(AquariumInfo aquariumInfo)
    {
        this.aquariumSeq = aquariumInfo.aquariumSeq;
        this.aquariumName = aquariumInfo.aquariumName;
        this.aquariumType = aquariumInfo.aquariumType;
        this.aquariumData = aquariumInfo.aquariumData;

        this.emerald = aquariumInfo.emerald;
        this.cash = aquariumInfo.cash;

        this.extenCoin = aquariumInfo.extenCoin;

        this.myAquariumSeq = aquariumInfo.myAquariumSeq;
        this.isMyAquarium = aquariumInfo.isMyAquarium;

        this.bonusTime = aquariumInfo.bonusTime;

        this.fishes = aquariumInfo.fishes;
        this.equipFishList = aquariumInfo.equipFishList;

        
    }
    /// <summary>
    /// Expects data to hold AQUARIUM_INFO with SIZE_LV and EXTEN_LV; a missing key or a non-numeric
    /// value makes the parse throw.
    /// </summary>
    public AquariumInfo(JsonData data, bool isMyUser)
    {
        JsonData aquariumData = data[Param.AQUARIUM_INFO];
        if (aquariumData.Keys.Contains(Param.FISH_LIST))
        {
            JsonData fishesData = aquariumData[Param.FISH_LIST];
            for (int i = 0; i < fishesData.Count; i++)
            {
                FishInfo fish = new FishInfo(fishesData[i]);
              
                fishes.Add(fish);
            }
        }


        // The user's own battle fish go to UserInfo; fish of other users are kept here.
        equipFishList.Clear();
        if (aquariumData.Keys.Contains(Param.BATTLE_FISH_LIST))
        {
            JsonData equipFishesData = aquariumData[Param.BATTLE_FISH_LIST];

            Dictionary<int, FishInfo> tmp = new Dictionary<int, FishInfo>();

            for (int i = 0; i < equipFishesData.Count; i++)
            {
                FishInfo fish = new FishInfo(equipFishesData[i]);

                // Own fish are ordered by FISH_ORDER. A repeated order makes tmp.Add throw.
                if (isMyUser)
                {
                    int fishOrder = int.Parse(equipFishesData[i][Param.FISH_ORDER].ToString());
                    tmp.Add(fishOrder, fish);
                }
                else
                {
                    // Keyed by myFishSeq, so a later entry with the same seq replaces the earlier
                    // one.
                    if (!equipFishList.ContainsKey(fish.myFishSeq))
                        equipFishList.Add(fish.myFishSeq, fish);
                    else
                        equipFishList[fish.myFishSeq] = fish;
                }
            }

            // Reads orders 1 to Count in turn, so they must run without gaps; orders 1, 2, 4 would
            // fail on the missing key 3.
            for(int i = 0; i < tmp.Count; i++)
            {
                UserInfo.Instance().setEquipFish(tmp[i+1]);
            }

        }

        if (aquariumData.Keys.Contains(Param.MY_AQUARIUM_SEQ))
        {
            myAquariumSeq = int.Parse(aquariumData[Param.MY_AQUARIUM_SEQ].ToString());
            isMyAquarium = true;
        }
        else
        {
            myAquariumSeq = 0;
            isMyAquarium = false;
        }

        // Seq is fixed at 1 here, not read from the JSON.
        aquariumSeq = 1;
        // SIZE_LV sets the extension level in UserInfo, while EXTEN_LV goes into size.
        UserInfo.Instance().SetAquariumExten(int.Parse(aquariumData[Param.SIZE_LV].ToString()));
        size = int.Parse(aquariumData[Param.EXTEN_LV].ToString());

        if (aquariumData.Keys.Contains(Param.COIN))
        {
            extenCoin = int.Parse(aquariumData[Param.COIN].ToString());
        }

        if (aquariumData.Keys.Contains(Param.CASH))
        {
            extenCash = int.Parse(aquariumData[Param.CASH].ToString());
        }


        if (aquariumData.Keys.Contains(Param.IS_DAILY_REWARD))
        {
            // A value of "0" means the daily box reward is available; any other value gives false.
            isBoxReward = aquariumData[Param.IS_DAILY_REWARD].ToString().Equals("0") ? true : false;
            print("isBoxReward : " + isBoxReward);
        }

        if (aquariumData.Keys.Contains(Param.AQUARIUM_VIEW_MIN))
        {
            viewMin = int.Parse(aquariumData[Param.AQUARIUM_VIEW_MIN].ToString());
            print("viewMin : " + viewMin);
        }

        if (data.Keys.Contains(Param.AQUARIUM_LIST))
        {
            JsonData aquariumListData = data[Param.AQUARIUM_LIST];

            // Clearing first makes the list match this response. A repeated aquariumSeq in it
            // makes the Add below throw.
            UserInfo.Instance().tankList.Clear();

            for (int i = 0; i < aquariumListData.Count; i++)
            {
                AquariumInfo aquariumInfo = CreateAquariumDecoInfo(aquariumListData[i]);

                List<AquariumInfo> aquariumList = new List<AquariumInfo>(Resources.LoadAll<AquariumInfo>("FishTanks"));
                // The prefab with the same aquariumSeq supplies the sprites and display name. If
                // no prefab matches, those fields stay unset.
                List<AquariumInfo> aquariumListDefault = aquariumList.FindAll(x => x.aquariumSeq == aquariumInfo.aquariumSeq);
                if (aquariumListDefault.Count > 0)
                {
                    aquariumInfo.spriteIcon = aquariumListDefault[0].spriteIcon;
                    aquariumInfo.spriteBG = aquariumListDefault[0].spriteBG;
                    aquariumInfo.aquariumName = aquariumListDefault[0].aquariumName;
                }
                UserInfo.Instance().tankList.Add(aquariumInfo.aquariumSeq, aquariumInfo);

            }
        }
    }

    /// <summary>
    /// AQUARIUM_SEQ is required. Other keys are optional and fall back to zero or false.
    /// </summary>
    public static AquariumInfo CreateAquariumDecoInfo(JsonData data)
    {
        AquariumInfo aquariumInfo = new AquariumInfo();
        aquariumInfo.aquariumSeq = int.Parse(data[Param.AQUARIUM_SEQ].ToString());

        if (data.Keys.Contains(Param.EMERALD))
            aquariumInfo.emerald = int.Parse(data[Param.EMERALD].ToString());

        if (data.Keys.Contains(Param.CASH))
            aquariumInfo.cash = int.Parse(data[Param.CASH].ToString());

        if (data.Keys.Contains(Param.MY_AQUARIUM_SEQ))
        {
            aquariumInfo.myAquariumSeq = int.Parse(data[Param.MY_AQUARIUM_SEQ].ToString());
            aquariumInfo.isMyAquarium = true;
        }
        else
        {
            aquariumInfo.myAquariumSeq = 0;
            aquariumInfo.isMyAquarium = false;
        }

        if (data.Keys.Contains(Param.IS_SELECTED))
            aquariumInfo.isSelect = data[Param.IS_SELECTED].ToString().Equals("1");
        else
            aquariumInfo.isSelect = false;

        if (data.Keys.Contains(Param.BUFF_FARM_PWR))
            aquariumInfo.aquariumData = int.Parse(data[Param.BUFF_FARM_PWR].ToString());
        return aquariumInfo;
    }

    #region PrintOption
    /// <summary>
    /// Returns an empty string for type 0 and "??" for types outside 0 to 9.
    /// </summary>
    public string getPrintOptionName()
    {
        string typeName = string.Empty;
        switch (aquariumType)
        {
            case 0:
                typeName = string.Empty;
                break;
            case 1:
                typeName = Localization.Instance.Get("common_atk");
                break;
            case 2:
                typeName = Localization.Instance.Get("common_critical");
                break;
            case 3:
                typeName = Localization.Instance.Get("common_critical_damage");
                break;
            case 4:
                typeName = Localization.Instance.Get("common_damage");
                break;
            case 5:
                typeName = Localization.Instance.Get("common_add_damage");
                break;
            case 6:
                typeName = Localization.Instance.Get("common_reel_speed");
                break;
            case 7:
                typeName = Localization.Instance.Get("common_str");
                break;
            case 8:
                typeName = Localization.Instance.Get("common_dex");
                break;
            case 9:
                typeName = Localization.Instance.Get("common_line_length");
                break;
            default:
                typeName = "??";
                break;
        }
        return typeName;
    }
    public string getPrintOptionNameAndValue()
    {
        if (aquariumType == 0) return string.Empty;
        // The base value grows 20% per extension level: with aquariumData 10 and level 3 it is 10
        // + 10 × 0.2 × 3 = 16, shown as the option name followed by " + 16".
        return (getPrintOptionName() + " + " + ((aquariumData + aquariumData * 0.2f * (UserInfo.Instance().GetAquariumExten())))) ;
    }
    #endregion

    /// <summary>
    /// Level 1 gives 80 slots and level 3 gives 80 + 2 × 5 = 90. At MAX_EXTEN 40 it is 80 + 39 × 5
    /// = 275.
    /// </summary>
    public int getMaxSlot()
    {
        return DEFAULT_SLOT_COUNT + (UserInfo.Instance().GetAquariumExten() - 1) * EXTEN_SLOT_COUNT;
    }

    public string getPrintFishCount()
    {
        return fishes.Count + "/" + getMaxSlot();
    }

    /// <summary>
    /// Full only at exact equality with the slot count. The zero check returns false when
    /// getMaxSlot is 0, which happens at extension level −15.
    /// </summary>
    public bool isFishMax()
    {
        if (getMaxSlot() == 0)
            return false;
        return getMaxSlot() == fishes.Count;
    }

    /// <summary>
    /// Collects the fish whose isMaxGrowth is true, keeping their order in fishes.
    /// </summary>
    public List<FishInfo> getMaxFishList()
    {
        List<FishInfo> fishList = new List<FishInfo>();
        for (int i = 0; i < fishes.Count; i++)
        {
            if (fishes[i].isMaxGrowth())
            {
                fishList.Add(fishes[i]);
            }
        }
        return fishList;
    }

    public bool isAtLeastFishMax()
    {
        bool isMax = false;
        if (getMaxFishList().Count > 0)
        {

        }
            
        return isMax;
    }

    public bool isUpgradeMax()
    {
        if(UserInfo.Instance().GetAquariumExten() >= MAX_EXTEN)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The price grows by EXTEN_PRICE_ADD per level: at level 3 it is EXTEN_PRICE_DEFAULT + 150.
    /// </summary>
    public int getUpgradePrice()
    {
        return EXTEN_PRICE_DEFAULT + EXTEN_PRICE_ADD * UserInfo.Instance().GetAquariumExten();
    }

}
