/*
 * Holds one fish's catalog and per-owner data, and turns it into UI values and a spawned 3D model.
 * There are two loaders: the JsonData overload reads optional keys, merges icons and skills from
 * the ItemDatabase battle-fish template with the same fishSeq, applies rarity bonuses, then scales
 * hp by tier and level. The string[] overload reads a fixed-order row with no bonuses. The other
 * methods derive results from those fields: sell price, growth seconds counted from load time,
 * experience thresholds by tier, a localized name and asset-bundle sprites. The two view methods
 * instantiate a prefab chosen by fishCode, copy stats into its renrira.Fish component and keep
 * that component in fish.
 */
using renrira;
using UnityEngine;
using System.Collections.Generic;
using System;

using LitJson;

using UnityEngine.UI;

public class FishInfo : MonoBehaviour {

	/// <summary>
	/// Upper bound used only by IsMaxLevel.
	/// </summary>
	private readonly int MAX_LEVEL = 5;

    #region EQUIP_FISH_MAX_COUNT : 出击最多可携带的鱼数量
    public static readonly int EQUIP_FISH_MAX_COUNT = 3;

    #endregion
    #region FEED_TIME : 鱼出击后, 经过的食物的消耗时间
    /// <summary>
    /// 鱼出击后, 经过的食物的消耗时间
    /// </summary>
    public static readonly int FEED_TIME = 600;

    #endregion
    #region MAX_RARITY 鱼的最大稀有度
    public static readonly int MAX_RARITY = 5;

    #endregion

    //怪物序列	
    public int fishSeq;
    //怪物名称	
    public string fishName;
    //怪物的稀有度1~5
    public int rarity;
    //阶
    public int tier;
    //捕获的时候告诉 是否捕获
    public int catchYn;
    //种族品种编号	
    public string fishCode;
    //合成代替品ID	
    public int changeItemSeq;

    /// <summary>
    /// Stored as hundredths of the shown size: ParseSizeStringToInteger divides by 100, and
    /// SetFishViewData2 compares the raw value against 8000 and 20000.
    /// </summary>
    public int size; //size

    public int level;
    public int exp;

    //用于鱼缸中
    public int aquariumSeq;

    //用于战斗中
    public int myFishSeq;
    //挂机用
    public int fbaFishSeq;

    //销售价格
    public int coin;
    /// <summary>
    /// 使用判断
    /// </summary>
    [HideInInspector]
    public bool isWear;
    /// <summary>
    /// 是否上锁
    /// </summary>
    [HideInInspector]
    public bool isLock;
    /// <summary>
    /// 生成的鱼模型
    /// </summary>
    public renrira.Fish fish;

    //增长时间 秒
    public int growthTime;
    //增长时间的最大值 小时
    public int growthTimeMax;
    // 增长的倍率
    public int growthRate = 1;
    //怪物段位捕获概率(1-1000)	
    public int dropProb;
    //掉落的道具	
    public int dropitemId;
    //属性	
    public int type;
    //HP	
    public int hp;
    //力量	
    public int str;
    public int dex;
    //DP	
    public int dp;
    //发现地图	
    public int discoveryMap;
    //技能ID1	
    public int fishSkillID1;
    /// <summary>
    /// 技能ID2	
    /// </summary>
    public int fishSkillID2;
    //技能ID3	
    public int fishSkillID3;
    //获得地图ID	
    public int mapId;
    //图像文件名	
    public string iconImageName;
    //小 图像文件名	
    public string iconSpriteName;

    /// <summary>
    /// Filled by both loaders and by setSKillInfo, each of which appends without clearing, so
    /// calling more than one of them on the same object adds the same skills again.
    /// </summary>
    [HideInInspector]
    public List<ItemOption> fishSkillList = new List<ItemOption>();

    #region 鱼缸显示
    //是否在鱼缸SwimGroup中显示 true: 是 false : 不是
    bool isFishtankSwimGroup;

    /// <summary>
    /// Not set anywhere in this class; see isNewInvenItem for the flag the JSON loader sets.
    /// </summary>
    public bool isNew = false;

    #endregion

	public int expOverReward = 0;

    /// <summary>
    /// Small icon loaded by the JSON loader only when a battle-fish template with this fishSeq
    /// exists; otherwise it stays unset.
    /// </summary>
    public Sprite iconSprite;
    public Sprite iconBg;

    #region 经验
    /// <summary>
    /// 升级所需经验
    /// </summary>
	public enum NEXT_LEVEL_EXP 
	{
		/// <summary>
		/// Looked up by tier, not by level, in getNextLevelExp, so LEVEL_n is the threshold for a
		/// tier-n fish; any tier outside 1–6 gets 0.
		/// </summary>
		LEVEL_1 = 100,
		LEVEL_2 = 200,
		LEVEL_3 = 400,
		LEVEL_4 = 800,
		LEVEL_5 = 1600,
		LEVEL_6 = 3600,
	}
    /// <summary>
    /// 作为材料时的经验
    /// </summary>
	public enum MATERIAL_EXP
	{
		/// <summary>
		/// Same tier-keyed lookup as NEXT_LEVEL_EXP, used by getMaterialExp; the two tables hold
		/// identical values.
		/// </summary>
		LEVEL_1 = 100,
		LEVEL_2 = 200,
		LEVEL_3 = 400,
		LEVEL_4 = 800,
		LEVEL_5 = 1600,
		LEVEL_6 = 3600,
	}

	#endregion


    #region 阶
    public enum FISH_TIER
	{
		/// <summary>
		/// Values 1–6 match the tier cases in getNextLevelExp; GetFishGrade keeps only 1–5 and
		/// treats 6 like 1.
		/// </summary>
		ALL = -1,
		NOMAL = 1,
		MAGIC = 2,
		RARE = 3,
		EPIC = 4,
		UNIQUE = 5,
		LEGEND = 6,
	};
    #endregion

    #region 强化 费用
    public enum POWER_UP_PRICE
    {
        LEVEL_1 = 10000,
        LEVEL_2 = 20000,
        LEVEL_3 = 30000,
        LEVEL_4 = 40000,
        LEVEL_5 = 50000,
    };
    #endregion

    #region 超越 费用
    public enum TRANSCEND_PRICE
    {
        LEVEL_5 = 100000,
        LEVEL_6 = 150000,
        LEVEL_7 = 200000,
        LEVEL_8 = 250000,
        LEVEL_9 = 300000,
    };
    #endregion

    #region 合成 费用

    public enum COMPOSE_PRICE
    {
        LEVEL_1 = 50000,
        LEVEL_2 = 100000,
        LEVEL_3 = 150000,
        LEVEL_4 = 200000,
    };
    #endregion

    #region 进化
    /// <summary>
    /// 1-2 : 10
    /// 2-3 : 25
    /// 3-4 : 50
    /// 4-5 : 100
    /// </summary>
    public enum EVOLUTION_PRICE
    {
        /// <summary>
        /// Per the summary above, each member is the cost of one evolution step, LEVEL_n covering
        /// step n to n+1.
        /// </summary>
        LEVEL_1 = 10,
        LEVEL_2 = 25,
        LEVEL_3 = 50,
        LEVEL_4 = 100,
    };
    #endregion

    #region 鱼的类型
    public enum FISH_TYPE
    {
        NOMAL = 0,
        NOMAL_BOSS = 1,
        SPECIAL = 2,
        WEEK = 9
    }
    #endregion

    public FishInfo() {}

    /// <summary>
    /// Builds from a JSON record; see SetFishInfo(JsonData) for which keys are needed.
    /// </summary>
    public FishInfo(JsonData data) {
        SetFishInfo (data);
    }
    /// <summary>
    /// Builds from a 25-column row; see SetFishInfo(string[]).
    /// </summary>
    public FishInfo(string[] data) {
        SetFishInfo (data);
    }

    #region 转数据格式JsonData
    /// <summary>
    /// Every numeric field is parsed with int.Parse on the value's string form, so a non-integer
    /// value throws FormatException. Keys that are absent leave the field's prior value, except
    /// rarity, exp and expOverReward, which get explicit defaults.
    /// </summary>
    public void SetFishInfo(JsonData data)
    {
        if (data.Keys.Contains (Param.FISH_SEQ)) {
            fishSeq = int.Parse (data[Param.FISH_SEQ].ToString ());
        }
        // Read without a key check, so every record must carry a name.
        fishName = data[Param.FISH_NAME].ToString ();

        // A user-specific rarity takes priority over the catalog rarity; with neither key present,
        // rarity falls back to 1.
        if (data.Keys.Contains (Param.USER_FISH_RARITY)) {
            rarity = int.Parse (data [Param.USER_FISH_RARITY].ToString ());
        } else if (data.Keys.Contains (Param.RARITY)) {
            rarity = int.Parse (data [Param.RARITY].ToString ());
        } else {
            rarity = 1;
        }

        if (data.Keys.Contains (Param.CATCH_YN)) {
            catchYn = int.Parse (data [Param.CATCH_YN].ToString ());
        }

        if (data.Keys.Contains (Param.FISH_CODE)) {
            fishCode = data[Param.FISH_CODE].ToString ();
        }
        if (data.Keys.Contains (Param.LENGTH)) {
            size = int.Parse (data[Param.LENGTH].ToString ());
        }
        // When both keys are present, INVEN_SEQ wins over MY_FISH_SEQ.
        if (data.Keys.Contains (Param.INVEN_SEQ)) {
            myFishSeq = int.Parse (data[Param.INVEN_SEQ].ToString ());
		} else if (data.Keys.Contains (Param.MY_FISH_SEQ)) {
			myFishSeq = int.Parse (data[Param.MY_FISH_SEQ].ToString ());
		}
        if (data.Keys.Contains (Param.COIN)) {
            coin = int.Parse (data[Param.COIN].ToString ());
        }
        if (data.Keys.Contains (Param.EXP)) {
            exp = int.Parse (data[Param.EXP].ToString ());
        }
        if (data.Keys.Contains (Param.CURRENT_GROWTH)) {
            growthTime = int.Parse (data[Param.CURRENT_GROWTH].ToString ());
        }
        if (data.Keys.Contains (Param.GROWTH_TIME)) {
            growthTimeMax = int.Parse (data[Param.GROWTH_TIME].ToString ());
        }
        if (data.Keys.Contains (Param.GROWTH_RATE)) {
            growthRate = int.Parse (data[Param.GROWTH_RATE].ToString ());
        }

		// Marks the moment growthTime was valid; currentGrowthTime adds seconds elapsed since this
		// point. The string[] loader never sets it.
		benchMarkTime = DateTime.Now;
        if (data.Keys.Contains (Param.FISH_TYPE)) {
            type = int.Parse (data [Param.FISH_TYPE].ToString ());
        }
        if (data.Keys.Contains (Param.FISH_LEVEL)) {
            level = int.Parse (data [Param.FISH_LEVEL].ToString ());
        }
        // Keeps level at least 1, so that (level - 1) in the hp formula below is never negative.
        if (level == 0) {
            level = 1;
        }
        // Overrides any value read from Param.EXP above. A record without FISH_EXP forces exp to 0
        // and flags the fish as a new inventory item.
        if (data.Keys.Contains (Param.FISH_EXP)) {
            exp = int.Parse (data [Param.FISH_EXP].ToString ());
            isNewInvenItem = false;
        } else {
            exp = 0;
            isNewInvenItem = true;
        }
        if (data.Keys.Contains (Param.STR)) {
            str = int.Parse (data[Param.STR].ToString ());
        }
        if (data.Keys.Contains (Param.DEX)) {
            dex = int.Parse (data[Param.DEX].ToString ());
        }
        if (data.Keys.Contains (Param.HP)) {
            hp = int.Parse (data[Param.HP].ToString ());
        }
        if (data.Keys.Contains (Param.DP)) {
            dp = int.Parse (data[Param.DP].ToString ());
        }
        if (data.Keys.Contains (Param.CHANGE_FISH_SEQ)) {
            changeItemSeq = int.Parse (data[Param.CHANGE_FISH_SEQ].ToString ());
        }
        if (data.Keys.Contains (Param.LOCK_YN)) {
            // Only the value 1 locks the fish; any other integer unlocks it.
            isLock = int.Parse (data [Param.LOCK_YN].ToString ()) == 1 ? true : false;
        }
        // Any positive equip value counts as worn. IS_FBA_FISH, read further down, can overwrite
        // this result, so that key has the last word when both are present.
        if (data.Keys.Contains (Param.EQUIP)) {
            int equip = int.Parse (data [Param.EQUIP].ToString ());
            if (equip > 0) {
                isWear = true;
            } else {
                isWear = false;
            }
        }

        // When the catalog has a template for this fishSeq, its icon names and skill IDs replace
        // whatever the record held. The skills are built with the false flag here, whereas the
        // string[] loader passes true. Without a template, the icons and skill list are left
        // untouched.
        if (ItemDatabase.Instance.GetAllBattleFishDictionary ().ContainsKey (fishSeq.ToString ())) {
            FishInfo tempFishInfo = ItemDatabase.Instance.GetAllBattleFishDictionary () [fishSeq.ToString ()];
            iconSpriteName = tempFishInfo.iconSpriteName;
            iconImageName = tempFishInfo.iconImageName;

            iconBg = ItemBgManager.Instance.GetFishBg (getBattleFishTier ());
            fishSkillID1 = tempFishInfo.fishSkillID1;
            if (fishSkillID1 != 0) {
                fishSkillList.Add (ItemOption.getItemOption (fishSkillID1, false));
            }
            
            fishSkillID2 = tempFishInfo.fishSkillID2;
            if (fishSkillID2 != 0) {
                fishSkillList.Add (ItemOption.getItemOption (fishSkillID2, false));
            }

            fishSkillID3 = tempFishInfo.fishSkillID3;
            if (fishSkillID3 != 0) {
                fishSkillList.Add (ItemOption.getItemOption (fishSkillID3, false));
            }

            // Loads the sprite by the template's small-icon name, which is the same name just
            // copied into iconSpriteName.
            iconSprite = AssetBundleManager.Instance.GetAsset<Sprite> (ABPath.AB_FISH, ItemDatabase.Instance.GetAllBattleFishDictionary () [fishSeq.ToString ()].iconSpriteName);
        }
        if (data.Keys.Contains (Param.IS_FBA_FISH)) {
            isWear = int.Parse (data[Param.IS_FBA_FISH].ToString ()) == 1 ? true : false;
        }
        if (data.Keys.Contains (Param.FBA_FISH_SEQ)) {
            fbaFishSeq = int.Parse (data[Param.FBA_FISH_SEQ].ToString ());
        }

        if (data.Keys.Contains (Param.FISH_TIER)) {
            tier = int.Parse (data[Param.FISH_TIER].ToString ());
        }
        // Rarity bonuses change hp before the tier and level scaling, so the two multiply.
        // Example: base hp 100, rarity 3 gives 150; then tier 3 and level 2 give a factor of 1 +
        // 2*0.25 + 1*0.05 = 1.55, and 150 * 1.55 = 232.5, truncated to 232.
        SetFishRarityStatus (rarity);
        //레벨에 따라 health
		hp = (int)(hp * ((1 + (GetFishGrade(tier) - 1) * 0.25 + (level - 1) * 0.05)));
        if (data.Keys.Contains (Param.IS_CEO_FISH)) {
            isCeoFish = int.Parse (data[Param.IS_CEO_FISH].ToString ()) == 1 ? true : false;
        }

		if (data.Keys.Contains (Param.EXP_OVER_REWARD)) {
			expOverReward = int.Parse (data[Param.EXP_OVER_REWARD].ToString ());
		} else {
			expOverReward = 0;
		}
    }
    #endregion

    #region string 数组格式展示
    /// <summary>
    /// Columns are read strictly in this order, and a row must have at least 25 entries or indexing
    /// throws IndexOutOfRangeException. This path applies no rarity bonus and no hp scaling, so hp
    /// here is the raw table value.
    /// </summary>
    public void SetFishInfo(string[] data) {
        int i = 0;
        fishSeq = int.Parse (data[i++]);//鱼的序号	
        fishName = data[i++];//怪物名	
        type = int.Parse (data[i++]);//属性	
        tier = int.Parse (data[i++]);//星级	
        level = int.Parse (data[i++]);//等级	
        mapId = int.Parse (data[i++]);//获得地图ID	
        rarity = int.Parse (data[i++]);//怪物的稀有度1~5	
        fishCode = data[i++];//种族品种编号	
        changeItemSeq = int.Parse (data[i++]);//合成代替品ID	
        hp = int.Parse (data[i++]);//hp	
        size = int.Parse (data[i++]);//大小	
        str = int.Parse (data[i++]);//力量	
        dex = int.Parse (data[i++]);
        dp = int.Parse (data[i++]);//DP	
        exp = int.Parse (data[i++]);//给予经验值	
        coin = int.Parse (data[i++]);//coin	
        discoveryMap = int.Parse (data[i++]);//DiscoveryMap	
        growthTimeMax = int.Parse (data[i++]);//最大生长时间 
        dropProb = int.Parse (data[i++]);//怪物段位捕获概率(1-1000)	
        dropitemId = int.Parse (data[i++]);//掉落的道具	
        fishSkillID1 = int.Parse (data[i++]);//技能ID1	
        fishSkillID2 = int.Parse (data[i++]);//技能ID2	
        fishSkillID3 = int.Parse (data[i++]);//技能ID3	

        // The skill options are built before the two icon columns are read; they only depend on
        // the three skill IDs above.
        if (fishSkillID1 != 0) {
            fishSkillList.Add (ItemOption.getItemOption (fishSkillID1, true));
        }
        if (fishSkillID2 != 0) {
            fishSkillList.Add (ItemOption.getItemOption (fishSkillID2, true));
        }
        if (fishSkillID3 != 0) {
            fishSkillList.Add (ItemOption.getItemOption (fishSkillID3, true));
        }
        iconImageName = data[i++];//图像文件名	
        iconSpriteName = data[i++];//小 图像文件名	
        // Uses the tier read from this same row.
        iconBg = ItemBgManager.Instance.GetFishBg (tier);
    }

    #endregion

    #region 大小显示
    //大小 print	
    public string GetPrintSize() {
        return ParseSizeStringToInteger (size);
    }

    /// <summary>
    /// Example: 1234 becomes 12.34 and is shown as "12.34". The "N2" format follows the current
    /// culture, so large sizes can gain group separators, such as "1,234.56".
    /// </summary>
    public static string ParseSizeStringToInteger(int size) {

        return (size / 100f).ToString ("N2");
    }
    #endregion

    #region 售价表示(倍数)
    /// <summary>
    /// growthRate defaults to 1, so without a GROWTH_RATE key the maximum equals the base coin.
    /// </summary>
    public int getMaxSellCoin() {
        return  coin * growthRate;
    }

    /// <summary>
    /// Returns coin after any rarity bonus the JSON loader applied; growth time does not affect it.
    /// </summary>
    public int getCurrentSellCoin() {
        return coin;
    }
    #endregion

    #region 超越价格
    public int getTranscendPrice() {
        // Equals ItemInfo.TRANSCEND_PRICE * (level - 3). Example: level 5 gives twice the base
        // price and level 6 three times it; level 3 gives 0.
        return ItemInfo.TRANSCEND_PRICE + ItemInfo.TRANSCEND_PRICE * (level - 4);
    }
    #endregion


    #region 成长时间 秒
    DateTime benchMarkTime;
    /// <summary>
    /// Adds the stored seconds to the seconds elapsed since the JSON load, capped at growthTimeMax
    /// hours. Example: growthTime 1000, 200 seconds elapsed and growthTimeMax 1 give 1200, while
    /// 3000 elapsed seconds would be capped to 3600.
    /// </summary>
    public int currentGrowthTime() {
        TimeSpan timeSpan = DateTime.Now - benchMarkTime;
		int time = growthTime + (int)timeSpan.TotalSeconds;
        if (time > 3600 * growthTimeMax) {
            time = 3600 * growthTimeMax;
        }
        return time;
    }
    /// <summary>
    /// Compares only the stored growthTime from the record, not the elapsed-adjusted value from
    /// currentGrowthTime.
    /// </summary>
    public bool isMaxGrowth() {
		return growthTime >= 3600 * growthTimeMax;
    }
    #endregion

    #region 等级
    /// <summary>
    /// Returns the NEXT_LEVEL_EXP entry for the current tier, or 0 when the tier is not 1–6.
    /// </summary>
    public int getNextLevelExp() {
        int result = 0;
        switch (getBattleFishTier ()) {
        case 1:
            result = (int)FishInfo.NEXT_LEVEL_EXP.LEVEL_1;
            break;
        case 2:
            result = (int)FishInfo.NEXT_LEVEL_EXP.LEVEL_2;
            break;
        case 3:
            result = (int)FishInfo.NEXT_LEVEL_EXP.LEVEL_3;
            break;
        case 4:
            result = (int)FishInfo.NEXT_LEVEL_EXP.LEVEL_4;
            break;
        case 5:
            result = (int)FishInfo.NEXT_LEVEL_EXP.LEVEL_5;
            break;
        case 6:
            result = (int)FishInfo.NEXT_LEVEL_EXP.LEVEL_6;
            break;
        }
        return result;
    }

	//자신의 가치
	public int getMaterialExp() {
		int result = 0;
		switch (getBattleFishTier()) {
		case 1:
			result = (int)FishInfo.MATERIAL_EXP.LEVEL_1;
			break;
		case 2:
			result = (int)FishInfo.MATERIAL_EXP.LEVEL_2;
			break;
		case 3:
			result = (int)FishInfo.MATERIAL_EXP.LEVEL_3;
			break;
		case 4:
			result = (int)FishInfo.MATERIAL_EXP.LEVEL_4;
			break;
		case 5:
			result = (int)FishInfo.MATERIAL_EXP.LEVEL_5;
			break;
		case 6:
			result = (int)FishInfo.MATERIAL_EXP.LEVEL_6;
			break;
		}
		return result;
	}
    #endregion

    #region 状态显示 show.hide
    /// <summary>
    /// Shows status and, for a fish that is not worn, the gap to statusAfter. A positive gap shows
    /// the arrow turned to 270 degrees in green; a negative gap turns it to 90 degrees in red; a
    /// zero gap hides the arrow and the gap text. Example: status 50 and statusAfter 65 give
    /// resultPower -15, so a red arrow and "15".
    /// </summary>
    public static void setStatus(Text textStatus, Text textStatusAfter, Image imageStatusArrow, bool isWear, int status, int statusAfter = 0) {

        textStatus.text = status.ToString ("n0");

        // A statusAfter of 0 is treated as having nothing to compare against, so a real comparison
        // value of 0 always hides the arrow and gap.
        if (!isWear && statusAfter != 0) {
            int resultPower = status - statusAfter;
            print (" resultPower : " + resultPower);
            if (resultPower > 0) {
                imageStatusArrow.gameObject.SetActive (true);
                textStatusAfter.gameObject.SetActive (true);
                imageStatusArrow.transform.localEulerAngles = new Vector3 (0, 0, 270);
                imageStatusArrow.color = new Color (102f / 255f, 249f / 255f, 128f / 255f, 1);
                textStatusAfter.color = new Color (102f / 255f, 249f / 255f, 128f / 255f, 1);
            } else if (resultPower < 0) {
                imageStatusArrow.gameObject.SetActive (true);
                textStatusAfter.gameObject.SetActive (true);
                imageStatusArrow.transform.localEulerAngles = new Vector3 (0, 0, 90);
                imageStatusArrow.color = new Color (255f / 255f, 54f / 255f, 54f / 255f, 1);
                textStatusAfter.color = new Color (255f / 255f, 54f / 255f, 54f / 255f, 1);
            } else {
                imageStatusArrow.gameObject.SetActive (false);
                textStatusAfter.gameObject.SetActive (false);
            }
            textStatusAfter.text = Mathf.Abs (resultPower).ToString ("n0");
            // The parent of the gap text is switched on even when the gap is zero and the gap text
            // itself was just hidden.
            textStatusAfter.transform.parent.gameObject.SetActive (true);
        } else {
            textStatusAfter.gameObject.SetActive (false);
            imageStatusArrow.gameObject.SetActive (false);			
        }
    }

    /// <summary>
    /// Text-only form of the comparison. With a zero gap it neither shows nor hides
    /// textStatusAfter, so the text keeps whatever visibility it had before.
    /// </summary>
    public static void setStatus(Text textStatus, Text textStatusAfter, int status, int statusAfter = 0) {

        textStatus.text = status.ToString ();

        if (statusAfter != 0) {
            int resultPower = status - statusAfter;
            print (" resultPower : " + resultPower);
            if (resultPower > 0) {
                textStatusAfter.gameObject.SetActive (true);
            } else if (resultPower < 0) {
                textStatusAfter.gameObject.SetActive (true);
            }
            textStatusAfter.text = Mathf.Abs (resultPower).ToString ("n0");
            textStatusAfter.transform.parent.gameObject.SetActive (true);
        } else {
            textStatusAfter.gameObject.SetActive (false);
        }
    }
    #endregion

    #region Tier & Grade
    public int getBattleFishTier() {
        return tier;
    }
    #endregion

    #region SetFishViewData use Standard (JSON DATA)
    /// <summary>
    /// Spawns the model by finding, case-insensitively, a prefab in refAllFishes whose name equals
    /// fishCode, and falls back to the fixed name below. If neither prefab is found, Find returns
    /// null and .gameObject throws NullReferenceException; a null fishCode throws in ToUpper.
    /// </summary>
    public void SetFishViewData(List<renrira.Fish> refAllFishes, Shader shader, bool isSwimGroup)
	{	
        isFishtankSwimGroup = isSwimGroup;

        // Swim-group fish get a random spot inside the tank box. All others are placed at a fixed
        // point far outside it, at 100, 100.
        Vector3 position = isFishtankSwimGroup ? new Vector3(UnityEngine.Random.Range(-3f, 3.5f), UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-1.5f, 1.5f)) :  new Vector3(100, 100, 1.5f);

        GameObject fish = null;

		if (refAllFishes.Find (x => { return x.name.ToUpper () == fishCode.ToUpper (); }) == null) {
			
			fish = Instantiate(refAllFishes.Find(x =>
				{ 
                return x.name.ToUpper() == "F091N05A";
			}).gameObject, 
				position, Quaternion.Euler(0, UnityEngine.Random.Range(0f, 1000f), 0));

		} else {
				fish = Instantiate (refAllFishes.Find (x => {
					return x.name.ToUpper () == fishCode.ToUpper ();
				}).gameObject,
					position, Quaternion.Euler (0, UnityEngine.Random.Range (0f, 1000f), 0));
			
		}
    
        // Copies rarity, level, exp and raw size into the spawned component, so these fields must
        // already be loaded before this call.
        renrira.Fish fishStandard = fish.GetComponent<renrira.Fish> ();
        fishStandard.star = this.rarity;
        fishStandard.lv = this.level;
        fishStandard.exp = this.exp;
        fishStandard.size = this.size;

        fishStandard.fishTankMinPos = new Vector3(-1f, -0.3f, -0.41f);
        fishStandard.fishTankMaxPos = new Vector3(0f, 0.3f, -0.405f);

        this.fish = fishStandard;

		// Includes inactive children. Reading .material gives each renderer its own material
		// instance, so only this fish's meshes receive the new shader; a null shader leaves them
		// as they were.
		SkinnedMeshRenderer[] bodyMeshs = fish.GetComponentsInChildren<SkinnedMeshRenderer>(true);

		for (int i = 0; i < bodyMeshs.Length; i++) {
            if (shader != null) {
                    bodyMeshs [i].material.shader = shader;
            }
		}
        if (isSwimGroup) {
            fish.GetComponent<renrira.Fish>().scene = renrira.Fish.Scene.FISHTANK;
			print ("name - " + fish.name);
            if (bodyMeshs.Length > 0) {
                // Only the first skinned mesh is moved to layer 9; the other meshes keep their
                // prefab layers.
                bodyMeshs [0].gameObject.layer = 9;
            }
        } 
    }

    #endregion

    #region SetFishViewData2 use Quest (JSON DATA 상관)
    /// <summary>
    /// Same spawn as SetFishViewData, except the prefab comes from FishResources.Load by fishCode,
    /// with the same fixed fallback name; the shader argument is not applied here. It also scales
    /// the model by raw size: 20000 or more gives 2x, 8000 or more gives 1.5x, anything smaller
    /// gives 1x. Example: size 9500, shown as 95.00, gets 1.5x.
    /// </summary>
    public void SetFishViewData2(Shader shader, bool isSwimGroup)
	{	
        isFishtankSwimGroup = isSwimGroup;

        Vector3 position = isFishtankSwimGroup ? new Vector3(UnityEngine.Random.Range(-3f, 3.5f), UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-1.5f, 1.5f)) :  new Vector3(100, 100, 1.5f);

		GameObject fish = null;
		GameObject originFish = FishResources.Load<GameObject>(fishCode);
		if (originFish == null) {			
			fish = Instantiate (FishResources.Load<GameObject>("F091N05A"),
				position, Quaternion.Euler (0, UnityEngine.Random.Range (0f, 1000f), 0));
		} else {
			fish = Instantiate (originFish,
				position, Quaternion.Euler (0, UnityEngine.Random.Range (0f, 1000f), 0));
			
		}
        renrira.Fish fishStandard = fish.GetComponent<renrira.Fish> ();
    
        fishStandard.star = this.rarity;
        fishStandard.lv = this.level;
        fishStandard.exp = this.exp;
        fishStandard.size = this.size;

        fishStandard.fishTankMinPos = new Vector3(-1f, -0.3f, -0.41f);
        fishStandard.fishTankMaxPos = new Vector3(0f, 0.3f, -0.405f);
		print ("SetFishViewData2 fishCode : " + fishCode + ", " + size);
		if (size >= 20000) {
			fish.transform.localScale = new Vector3 (2, 2, 2);
		} else if (size >= 8000) {
			fish.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
		} else {
			fish.transform.localScale = Vector3.one;
		}

        this.fish = fishStandard;

		SkinnedMeshRenderer[] bodyMeshs = fish.GetComponentsInChildren<SkinnedMeshRenderer>(true);

		if (isSwimGroup) {
			fish.GetComponent<renrira.Fish> ().scene = renrira.Fish.Scene.FISHTANK;
			if (bodyMeshs.Length > 0) {
				bodyMeshs [0].gameObject.layer = 9;
			}
		}
    }
    #endregion

    #region public bool isSwimGroup () : 어항 그룹에 표시되는지 여부를 반환한다
    /// <summary>
    /// Reflects the isSwimGroup argument passed to the last SetFishViewData or SetFishViewData2
    /// call, and is false before either is called.
    /// </summary>
    public bool isSwimGroup() {
        
        return isFishtankSwimGroup;
    }
    #endregion

    #region 鱼名切换
    public string GetFishName()
    {
        // Example: fishSeq 12 builds the key "fish_12".
        string fishTextID = string.Format("fish_{0}", this.fishSeq);
        string localizedName = CommonLocalizationText.Instance.GetTextFromId(fishTextID);

        // A lookup that returns the key itself is treated as having no translation, so the stored
        // fishName is used instead.
        if (localizedName.Equals(fishTextID))
        {
            return fishName;
        }
        else
        {
            return localizedName;
        }
    }
    #endregion

    #region 技能表
    /// <summary>
    /// Appends the options for the nonzero skill IDs to fishSkillList, so calling this after a
    /// loader doubles the entries.
    /// </summary>
    public void setSKillInfo() {
        if (fishSkillID1 != 0) {
            fishSkillList.Add (ItemOption.getItemOption (fishSkillID1, false));
        }
        if (fishSkillID2 != 0) {
            fishSkillList.Add (ItemOption.getItemOption (fishSkillID2, false));
        }
        if (fishSkillID3 != 0) {
            fishSkillList.Add (ItemOption.getItemOption (fishSkillID3, false));
        }
    }
    #endregion
    #region 调出等级
    /// <summary>
    /// Tiers 1–5 map to themselves; any other value, tier 6 included, counts as grade 1 in the hp
    /// formula.
    /// </summary>
    public int GetFishGrade(int tier)
	{
        switch (tier) {
        case 1:
            return 1;
        case 2:
            return 2;
        case 3:
            return 3;
        case 4:
            return 4;
        case 5:
            return 5;
        default:
            return 1;
        }

    }
    #endregion

    #region 动物的稀有
    /// <summary>
    /// Changes hp, str, dp and coin in place; dex changes only at rarity 5. Rarity 1 or any
    /// unlisted value leaves the stats unchanged, and calling this twice compounds the bonuses.
    /// Example: rarity 4 with hp 200, dp 10 and coin 1000 gives hp 350, dp 16, coin 1300 and str +
    /// 3. Rarity 5 doubles hp and turns dp into 2*dp + 8.
    /// </summary>
    public void SetFishRarityStatus(int rarity)
	{
        switch (rarity) {
        case 2:
            this.hp = this.hp + (int)(this.hp * 0.25f);
            this.str = this.str + 1;
            this.dp = this.dp + 2;
            this.coin = this.coin + (int)(this.coin * 0.1f);
            break;

        case 3:
            this.hp = this.hp + (int)(this.hp * 0.5f);
            this.str = this.str + 2;
            this.dp = this.dp + 4;
            this.coin = this.coin + (int)(this.coin * 0.2f);
            break;

        case 4:
            this.hp = this.hp + (int)(this.hp * 0.75f);
            this.str = this.str + 3;
            this.dp = this.dp + 6;
            this.coin = this.coin + (int)(this.coin * 0.3f);
            break;
        case 5:
            this.hp = this.hp + this.hp;
            this.str = this.str + 4;
            this.dex = this.dex + 1;
            this.dp = this.dp + this.dp + 8;
            this.coin = this.coin + (int)(this.coin * 0.4f);
            break;
        }
    }
    #endregion

    #region 获得大图

	public Sprite GetFishImage()
	{        

		// Uses iconImageName, which must have been set by a loader; the template copy in the JSON
		// loader is one source.
		return AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_FISH, iconImageName);
	}
    #endregion
    #region 获得图标表

	public Sprite GetFishIcon()
    {
		return AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_FISH, iconSpriteName);
    }

    #endregion
    #region  Up时经验
    /// <summary>
    /// Returns 2 to the power (tier - 1). Example: tier 3 gives 4. Tier 0 gives 0.5, which
    /// Convert.ToInt32 rounds to even, giving 0.
    /// </summary>
    public int GetNextUpExp()
    {
        int result = 0;
        int tier = 0;
        tier = this.tier - 1;
        result = Convert.ToInt32(Mathf.Pow(2, tier));
        return result;
    }
    #endregion

    #region 是否可以up水平
    /// <summary>
    /// True when exp covers upLevel steps at GetNextUpExp each. Example: tier 3 with upLevel 2
    /// needs at least 8 exp.
    /// </summary>
    public bool IsLevelUpPossible(int upLevel = 1)
    {
        if (this.exp < GetNextUpExp() * upLevel)
        {			
            return false;

        }
        return true;
    }

    /// <summary>
    /// Returns true only while level + upLevel stays strictly below MAX_LEVEL. Example: level 3
    /// with upLevel 1 gives 5 - 3 - 1 = 1, so true; level 4 with upLevel 1 gives 0, so false.
    /// </summary>
    public bool IsMaxLevel (int upLevel) {
		int result = MAX_LEVEL - this.level - upLevel;

		if (result > 0) {
			return true;
		}

		return false;
	}

    #endregion



    #region 其他
	/// <summary>
	/// Set by the JSON loader from IS_CEO_FISH, where only the value 1 counts as true.
	/// </summary>
	public bool isCeoFish = false;

	public int getExpCount = 0;
	#endregion

	/// <summary>
	/// True after a JSON load whose record lacks FISH_EXP, and false when that key is present.
	/// </summary>
	public bool isNewInvenItem = false;

}
