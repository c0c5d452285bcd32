/*
 * Keeps one shared, lazily created record of the signed-in player and turns server JSON into it.
 * SetUserInfo parses the login response into profile, currency, stat, timer, skill, buff, bonus
 * and new-mark fields, then refreshes extension prices, level data, sound settings and the top
 * bar. Inventory storage lives in ItemDatabase: setInvenData, addItem and addFish write through
 * the dictionaries it returns, and setEquip/setMyItem fill the equipment slots. The stat getters
 * add up base stats, equipped items, rod and costume options and active potion buffs, so equipment
 * must be loaded before they are read. New-item markers are kept in PlayerPrefs as pipe-separated
 * id strings, and the server calls report back through ServerRequest callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class UserInfo {
	/// <summary>
	/// isOpenMasterSlot compares topStageSeq against this value, so the master slot counts as open
	/// once the highest stage reached is at least this number.
	/// </summary>
	public static readonly int MASTER_SLOT_OPEN_STAGE;

	/// <summary>
	/// getInvenTypeToItemType never returns NONE, and passing NONE to getMaxInventory or
	/// getMaxTempInventory gives a capacity of 0.
	/// </summary>
	public enum INVENTORY_TYPE
	{
		NONE = -1,
		EQUIP = 0,
		BATTLE_FISH = 1
	};

    /// <summary>
    /// Selects which sprite GetMoneyIconSprite loads; a value outside these three gets a null icon.
    /// </summary>
    public enum MONEY_TYPE
    { 
        COIN = 0,
        CASH = 1,
        EMERALD = 2,
    };


    /// <summary>
    /// checkNickName measures these limits in its own weighted length, where a character above
    /// U+00FF counts 2. The 16 limit applies when the name has an OtherLetter character and the 12
    /// limit otherwise, so "abcdefghijklm" (13) fails.
    /// </summary>
    public static readonly int NICKNAME_MIN_LENGTH = 3;
	public static readonly int NICKNAME_MAX_LENGTH = 16;
    public static readonly int NICKNAME_ENG_MAX_LENGTH = 12;

	public static readonly int FRIEND_MAX_COUNT = 30;

	public static readonly int SKILL_COUNT = 5;


	public static readonly int MAX_EQUIP_BATTLE_FISH_COUNT = 3;

    public static readonly int ITEM_ADD_SLOT_DEFAULT_COUNT = 60;
    public static readonly int ITEM_ADD_SLOT_UP_COUNT = 5;
    public static readonly int ITEM_ADD_SLOT_MAX = 20;

    /// <summary>
    /// getAddSlotPrice is linear in extendEquipTabCount: DEFAULT plus UP per expansion, so two
    /// expansions cost 50 + 2 * 50 = 150.
    /// </summary>
    public static readonly int ITEM_ADD_SLOT_PRICE_DEFAULT = 50;
    public static readonly int ITEM_ADD_SLOT_PRICE_UP = 50;

    /// <summary>
    /// GetCharPrefabName compares selectCharacter only against GENDER_WOMAN, so any other value,
    /// GENDER_MAN included, picks the man mesh.
    /// </summary>
    public static readonly int GENDER_MAN = 1;
    public static readonly int GENDER_WOMAN = 2;

    /// <summary>
    /// Filled on the first Instance() call. Init sets it back to null, so the next Instance()
    /// builds a fresh object while older references still point at the previous one.
    /// </summary>
    static UserInfo instance = null;
    public string deviceType = "A";
	public string appVersion = string.Empty;

	public string deviceID;
	public string accessToken;
	public string userSeq;
	public string pushID;

	public string regDate;
	public string upDate;

	public int selectCharacter;

    public int secretCatchCount { get; set; }
    public int secretRemainCount { get; set; }

    public bool isItemSlotShow { get; set; }
    public bool isSecretSlotShow { get; set; }
    public bool isQuestShow { get; set; }

    /// <summary>
    /// These are only stored and returned by the SetFBA... and GetFBA... accessors; nothing in this
    /// class parses or changes them.
    /// </summary>
    FBAInfo fBAInfo;
    FBADefUserInfo fBADefUserInfo;
    FBAFishInfo fBAFishInfo;

    /// <summary>
    /// Both lists are only appended to by SetFBAFishInfo and SetFBAFishCommonOption. The matching
    /// Init method must run before a refill, or entries from the earlier fill remain.
    /// </summary>
    List<FBAFishInfo> fBAFishInfoList = new List<FBAFishInfo>();
    List<ItemOption> fBAFishCommonOptoinList = new List<ItemOption>();

    /// <summary>  
    /// User Info  
    /// </summary>
    public int searchHistorySeq;
	public string nickName;
	public int fishingPower;

    public int cash;
    public int coin;

	public int ranking;
	public string country;
	public int stage;

    public int attendanceStreak;
    public int attendanceDay;
    /// <summary>
    /// Assigned only when the login data has ATTENDANCE_COIN, so without that key the previous
    /// value stays.
    /// </summary>
    public float attendanceCoin;

    public bool isAttendanceYN;

    /// <summary>
    /// Base stats from the server. ATK, STR and DEX add the matching eternal value below, and the
    /// stat getters start from those sums.
    /// </summary>
    public int atk;
	public int str;
	public int dex;

    public int eternalAtk;
    public int eternalStr;
    public int eternalDex;

    public int critical;

    public int level;
	public float exp;
	public float levelUpExp;

	public int hook;
	public int maxHook;
	/// <summary>
	/// Read as millisecond spans. SetUserInfo adds each to the current UTC time to get hookEndDate
	/// and ticketEndDate, and leaves the end date unchanged when the span is 0.
	/// </summary>
	public ulong hook_date;
	public DateTime hookEndDate;

	public int fishFoodCount;
	public int emerald;
    public int mileage;
	public int ticket;
	public ulong ticket_date;
	public DateTime ticketEndDate;

	public int bp;							// 전투력
	public int battleClass;					// 전투 계급
	public int battleDetailClass;			// 전투 세부 계급
	public int winningStreak;				// 연승
	public int win;							// 승리 횟수
	public int lose;						// 패배 횟수
	public int rankPoint;					// 전투 랭킹 점수

	/// <summary>
	/// getMaxInventory returns these as capacities, and isMaxInventory compares the counted items
	/// against them. Each is set only when its key is in the login data.
	/// </summary>
	public int equipTabCount = 0;										// 장착 탭 개수
	public int battleFishTabCount = 0;									// 전투 탭 개수
    public int extendEquipTabCount = 0;                                 // 장비 슬롯 확장 개수
    public int extendBattleFishTabCount = 0;                            // 물고기 슬롯 확장 개수

    /// <summary>
    /// Taken from the server. getEquipBattleFishCount does not read it; it counts from
    /// equipFishList instead.
    /// </summary>
    public int equipBattleFishCount = 0;								// 장착된 전투 아이템 개수

	/// <summary>
	/// These slots may be null until setEquip or setMyItem fills them. Most stat getters wrap their
	/// use in try/catch so an empty slot adds 0, but getSplashAtk, getFishingGrade, GetBattleData
	/// and GetCharPrefabName read them directly.
	/// </summary>
	public ItemInfo equipRod = null;									// 장착된 낚싯대
	public ItemInfo equipCostume = null;								// 장착된 의상
	public ItemInfo equipLine = null;									// 장착된 낚싯줄
	public ItemInfo equipLure = null;									// 장착된 미끼
	public ItemInfo equipMaster = null;									// 장착된 마스터

	/// <summary>
	/// SetTopStageSeq only raises this value, while SetUserInfo overwrites it with whatever the
	/// server sends.
	/// </summary>
	public int topStageSeq = 0;											// 가장 상위 스테이지

	/// <summary>
	/// Set by setAquariumInfo. isAquariumFishMax treats a null value as not full.
	/// </summary>
	AquariumInfo aquariumInfo;

	[HideInInspector]
	public AquariumInfo visitAquariumInfo = null;

	[HideInInspector]
	public bool isBattleMode = false;

	public int skillPoint;
	public FishTankProduceInfo fishTankProduceInfoMoney;
	public FishTankProduceInfo fishTankProduceInfoMaterial;
	public FishTankBuffInfo fishTankBuffInfoMoney;
	public FishTankBuffInfo fishTankBuffInfoMaterial;
	public FishTankBuffInfo fishTankBuffInfoDefense;
	public FishTankBuffInfo fishTankBuffInfoHp;

	/// <summary>
	/// addItem and addFish raise these by one when the real inventory overflows, and
	/// addTempItem/addTempFish reset them to the size of their list.
	/// </summary>
	public int tempItemInvenCount;
    public int tempFishInvenCount;

	[HideInInspector]
	public int x3Count;
	[HideInInspector]
	public bool isx3Mode;
	public int tutorialStep;

    //PACKAGE 보석 보상 여부
    bool isEmeraldReward;

    /// <summary>
    /// Default of 100 until a DFE_INFO block in SetUserInfo replaces it. The max counts are limits,
    /// and the plain counts are uses so far; UpdateDFEBonusCnt and GetBonus...Cnt work on both.
    /// </summary>
    int bonusExp = 100;
    int bonusCoin = 100;
    
    int bonusExpMaxCnt = 0;
    int bonusCoinMaxCnt = 0;
    
    int bonusExpCnt = 0;
    int bonusCoinCnt = 0;

    /// <summary>
    /// isPackage is true only when the last login data had EVENT_DAY, and packageSeq is 0 when
    /// STORE_SEQ was absent. IsPackageCoinBonus and IsPackageExpBonus read packageSeq.
    /// </summary>
    bool isPackage;        
    int packageDay;

    int packageSeq;

    int bossCatchCnt;

    /// <summary>
    /// CheckNewMark sets these from the server's NEW_INFO list. Some are read through properties
    /// that also look at other flags or PlayerPrefs.
    /// </summary>
    bool isNewFBAREWARD = false;
    bool isNewMAKE = false;
    bool isNewTHEME = false;
    bool isNewFISH_BOOK = false;
    bool isNewVIEW_REWARD = false;
    bool isNewFRIEND_REQUEST = false;

    public int achieveBossCnt;
    public int achieveFBACnt;

    /// <summary>
    /// IsNewMake scans this list and refreshes each entry's make state as it goes.
    /// </summary>
    public List<ItemMakeInfo> itemMakeList = new List<ItemMakeInfo>();

    /// <summary>
    /// Keyed by buff type, which is the int value of Item.STATUS_TYPE. getPotionBuff and
    /// getPotionBigFishValue read an entry only while its CheckPotionBuff is true.
    /// </summary>
    public Dictionary<int, PotionBuff> potionBuffDic = new Dictionary<int, PotionBuff>();
    /// <summary>
    /// Keyed by skillSeq. With SKILL_INFO data it holds exactly keys 1 to 5.
    /// </summary>
    public Dictionary<int, SkillInfo> skillDic = new Dictionary<int, SkillInfo>();
    public Dictionary<int, NoticeInfo> noticeListNews = new Dictionary<int, NoticeInfo>();
    public Dictionary<int, NoticeInfo> noticeListEvent = new Dictionary<int, NoticeInfo>();
    public Dictionary<int, FlashNoticeInfo> flashNoticeList = new Dictionary<int, FlashNoticeInfo>();
    /// <summary>
    /// setInvenData sets an entry to true for each collect-item piece; nothing here sets one back
    /// to false.
    /// </summary>
    public Dictionary<int, bool> collectItemList = new Dictionary<int, bool>();
    /// <summary>
    /// Filled by the Social.LoadAchievements callback started in SetUserInfo, keyed by achievement
    /// id with its completed state.
    /// </summary>
    public Dictionary<string, bool> dicAchieve = new Dictionary<string, bool>();

    /// <summary>
    /// Lazily creates the single instance on first use. This class's own methods mix Instance() and
    /// the instance field, so they assume it already exists.
    /// </summary>
    public static UserInfo Instance()
    {
        if (instance == null)
        {
            instance = new UserInfo();
        }
        return instance;
    }

    /// <summary>
    /// Base plus eternal bonus: atk 30 with eternalAtk 5 gives 35. getAtk starts from this sum.
    /// </summary>
    public int ATK
    {
        get { return atk + eternalAtk; }
    }

    public int STR
    {
        get { return str + eternalStr; }
    }

    public int DEX
    {
        get { return dex + eternalDex; }
    }

    public bool IsEmeraldReward
    {
        get { return isEmeraldReward; }
        set { isEmeraldReward = value; }
    }

    public int BonunExp
    {
        get { return bonusExp; }
    }

    public int BonusCoin
    {
        get { return bonusCoin; }
    }

    public int BonusExpMaxCnt
    {
        get { return bonusExpMaxCnt; }
    }

    public int BonusCoinMaxCnt
    {
        get { return bonusCoinMaxCnt; }
    }

    public int BonusExpCnt
    {
        get { return bonusExpCnt; }
        set { bonusExpCnt = value; }
    }

    public int BonusCoinCnt
    {
        get { return bonusCoinCnt; }
        set { bonusCoinCnt = value; }
    }

    public bool IsPackage
    {
        get { return isPackage; }
        set { isPackage = value; }
    }

    public int PackageDay
    {
        get { return packageDay; }
        set { packageDay = value; }
    }

    public int PackageSeq
    {
        get { return packageSeq; }
        set { packageSeq = value; }
    }

    public int BossCatchCnt
    {
        get { return bossCatchCnt; }
        set { bossCatchCnt = value; }
    }

    public bool IsNewFBAREWARD
    {
        get { return isNewFBAREWARD; }
        set { isNewFBAREWARD = value; }
    }

    public bool IsNewMAKE
    {
        get { return isNewMAKE; }
        set { isNewMAKE = value; }
    }

    public bool IsNewTHEME
    {
        get { return isNewTHEME; }
        set { isNewTHEME = value; }
    }

    public bool IsNewFISH_BOOK
    {
        // Returns true when either the fish book flag or the theme flag is set, so a theme mark
        // also lights the fish book. The setter writes only the fish book flag.
        get 
        {
            if(isNewFISH_BOOK || isNewTHEME)
            { return true; }

            return false; 
        }
        set { isNewFISH_BOOK = value; }
    }

    public bool IsNewVIEW_REWARD
    {
        get 
        {
            // Any positive FISHERY_VIEW_TIME value in PlayerPrefs marks the view reward as new
            // whatever the server flag says; only when that value is 0 or absent does the stored
            // flag decide.
            if(PlayerPrefs.GetInt(preferenceInfo.FISHERY_VIEW_TIME, 0) > 0)
            { return true; }

            return isNewVIEW_REWARD;
        }
        set { isNewVIEW_REWARD = value; }
    }

    public bool IsNewFRIEND_REQUEST
    {
        get { return isNewFRIEND_REQUEST; }
        set { isNewFRIEND_REQUEST = value; }
    }


    /// <summary>
    /// Keys read without a Keys.Contains check must be present in the data. Guarded keys keep their
    /// previous field values when absent, so calling this again only partly resets state.
    /// </summary>
    public void SetUserInfo(JsonData data)
    {
        JsonData userInfo = data[Param.USER_INFO];
        JsonData accessTokenInfo = data[Param.ACCESS_TOKEN_INFO];

        accessToken = accessTokenInfo[Param.ACCESS_TOKEN].ToString();
        userSeq = userInfo[Param.USER_SEQ].ToString();

        regDate = userInfo[Param.REG_DATE].ToString();
        upDate = userInfo[Param.UP_DATE].ToString();

        // int.Parse on the JSON text needs whole-number strings; a value such as "1.5" makes
        // int.Parse throw a FormatException.
        coin = int.Parse(userInfo[Param.COIN].ToString());
        cash = int.Parse(userInfo[Param.CASH].ToString());

        if(userInfo.Keys.Contains(Param.NICKNAME))
        {
            nickName = userInfo[Param.NICKNAME].ToString();   
        }
        
        selectCharacter = int.Parse(userInfo[Param.CHOOSE_CHARACTER].ToString());
		fishingPower = int.Parse (userInfo[Param.FISHING_POWER].ToString ());
		country = userInfo[Param.COUNTRY].ToString();

        if(userInfo.Keys.Contains(Param.ATTENDANCE_COIN))
        {
		    attendanceCoin = float.Parse (userInfo[Param.ATTENDANCE_COIN].ToString());
        }

        attendanceStreak = int.Parse(userInfo[Param.ATTENDANCE_STREAK].ToString());
        attendanceDay = int.Parse(userInfo[Param.ATTENDANCE_DAY].ToString());
        // The stored day is one below the server value, so a server attendanceDay of 3 is kept as
        // 2.
        attendanceDay--;

        Debug.Log("Check attendanceDay : " + attendanceDay + ", " + attendanceStreak);

        // Only an ATTENDANCE_YN of exactly 1 gives true; any other number, or a missing key, gives
        // false.
        if(userInfo.Keys.Contains(Param.ATTENDANCE_YN))
        { 
            if(int.Parse(userInfo[Param.ATTENDANCE_YN].ToString()) == 1)
            { 
                isAttendanceYN = true;
            }
            else
            { 
                isAttendanceYN = false;
            }
        }
        else
        {
            isAttendanceYN = false;
        }

        level = int.Parse(userInfo[Param.LEVEL].ToString());
		// exp and levelUpExp are floats but parsed with int.Parse, so the server must send them as
		// whole numbers.
		exp = int.Parse(userInfo[Param.EXP].ToString());
		levelUpExp = int.Parse(userInfo[Param.TOTAL_EXP].ToString());
		
		hook = int.Parse(userInfo[Param.HOOK].ToString());
		maxHook = int.Parse(userInfo[Param.MAX_HOOK].ToString());
		hook_date = ulong.Parse(userInfo[Param.HOOK_DATE].ToString());

		emerald = int.Parse(userInfo[Param.EMERALD].ToString());

		ticket = int.Parse(userInfo[Param.TICKET].ToString());
		ticket_date = ulong.Parse(userInfo[Param.TICKET_DATE].ToString());

        if(userInfo.Keys.Contains(Param.MILEAGE))
        {
		    mileage = int.Parse (userInfo[Param.MILEAGE].ToString());
        }
        
		// 물약, 티켓 보유시간
		if(hook_date > 0)
		{
			// The end time counts from when this line runs, not from when the server answered: a
			// hook_date of 90000 makes hookEndDate 90 seconds after now in UTC.
			DateTime temp = DateTime.UtcNow;
			hookEndDate = temp.AddMilliseconds (hook_date);
		}
		
		if(ticket_date > 0)
		{
			DateTime temp = DateTime.UtcNow;
			ticketEndDate = temp.AddMilliseconds (ticket_date);
		}

		// The tab and extension counts are optional, so each keeps its previous value when its key
		// is missing.
		if(userInfo.Keys.Contains(Param.EQUIP_TAB))
			equipTabCount = int.Parse(userInfo[Param.EQUIP_TAB].ToString());

		if(userInfo.Keys.Contains(Param.BATTLE_FISH_TAB))
			battleFishTabCount = int.Parse(userInfo[Param.BATTLE_FISH_TAB].ToString());

		if (userInfo.Keys.Contains(Param.STAGE_SEQ))
			topStageSeq = int.Parse (userInfo[Param.STAGE_SEQ].ToString ());

        if (userInfo.Keys.Contains(Param.EQUIP_COUNT))
            extendEquipTabCount = int.Parse(userInfo[Param.EQUIP_COUNT].ToString());

        if (userInfo.Keys.Contains(Param.BATTLE_FISH_COUNT))
            extendBattleFishTabCount = int.Parse(userInfo[Param.BATTLE_FISH_COUNT].ToString());

        if (userInfo.Keys.Contains(Param.EQUIP_BATTLE_FISH_COUNT))
			equipBattleFishCount = int.Parse(userInfo[Param.EQUIP_BATTLE_FISH_COUNT].ToString());

		atk = int.Parse (userInfo [Param.ATK].ToString());
		str = int.Parse (userInfo [Param.STR].ToString());
		dex = int.Parse (userInfo [Param.DEX].ToString ());
		critical = int.Parse (userInfo [Param.CRI].ToString ());

		// The eternal bonuses are kept apart from the base stats and added only through the ATK,
		// STR and DEX properties.
		eternalAtk = int.Parse (userInfo [Param.ADD_ATK_DURABILITY].ToString ());
		eternalStr = int.Parse (userInfo [Param.ADD_STR_DURABILITY].ToString ());
		eternalDex = int.Parse (userInfo [Param.ADD_DEX_DURABILITY].ToString ());

        if(data.Keys.Contains(Param.GG_BOSS_CNT))
            achieveBossCnt = int.Parse(userInfo[Param.GG_BOSS_CNT].ToString());

        if(data.Keys.Contains(Param.GG_FISH_CNT))
            achieveFBACnt = int.Parse(userInfo[Param.GG_FISH_CNT].ToString());

        // Buffs are merged rather than replaced: a buff type missing from this list keeps its old
        // entry until CheckPotionBuffList drops it after it expires.
        if (data.Keys.Contains(Param.BUFF_LIST))
        {
            JsonData buffList = data[Param.BUFF_LIST];
            updatePotionBuffList(buffList);
        }

        // Rebuilds skillDic from a list of skill objects. A repeated skillSeq in the list
        // overwrites the earlier entry instead of throwing.
        if (data.Keys.Contains(Param.SKILL_LIST))
        {
            JsonData skillList = data[Param.SKILL_LIST];
            skillDic.Clear();
            for (int i = 0; i < skillList.Count; i++)
            {
                SkillInfo skillInfo = new SkillInfo(skillList[i]);
                if (skillDic.ContainsKey(skillInfo.skillSeq))
                {
                    skillDic[skillInfo.skillSeq] = skillInfo;
                }
                else
                {
                    skillDic.Add(skillInfo.skillSeq, skillInfo);
                }
            }
        }

        // This block runs after the SKILL_LIST block and clears skillDic again, so when both keys
        // are present only these five fixed skills remain. After Clear every ContainsKey check is
        // false, so each skill goes through Add.
        if (data.Keys.Contains(Param.SKILL_INFO))
        {
            JsonData skillList = data[Param.SKILL_INFO];

            skillDic.Clear();

            // The five level fields map in order to skill ids 1 to 5: NM_ATK_LV to 1, CRI_ATK_LV
            // to 2, CRI_LV to 3, ADD_ATK_LV to 4 and FIN_ATK_LV to 5.
            int skill1_lv = int.Parse(skillList[Param.NM_ATK_LV].ToString());
            int skill2_lv = int.Parse(skillList[Param.CRI_ATK_LV].ToString());
            int skill3_lv = int.Parse(skillList[Param.CRI_LV].ToString());
            int skill4_lv = int.Parse(skillList[Param.ADD_ATK_LV].ToString());
            int skill5_lv = int.Parse(skillList[Param.FIN_ATK_LV].ToString());

            SkillInfo skillInfo1 = new SkillInfo(1, skill1_lv);
            SkillInfo skillInfo2 = new SkillInfo(2, skill2_lv);
            SkillInfo skillInfo3 = new SkillInfo(3, skill3_lv);
            SkillInfo skillInfo4 = new SkillInfo(4, skill4_lv);
            SkillInfo skillInfo5 = new SkillInfo(5, skill5_lv);            

            if (skillDic.ContainsKey(1))
            {
                skillDic[1] = skillInfo1;
            }
            else
            {
                skillDic.Add(1, skillInfo1);
            }

            if (skillDic.ContainsKey(2))
            {
                skillDic[2] = skillInfo2;
            }
            else
            {
                skillDic.Add(2, skillInfo2);
            }

            if (skillDic.ContainsKey(3))
            {
                skillDic[3] = skillInfo3;
            }
            else
            {
                skillDic.Add(3, skillInfo3);
            }

            if (skillDic.ContainsKey(4))
            {
                skillDic[4] = skillInfo4;
            }
            else
            {
                skillDic.Add(4, skillInfo4);
            }

            if (skillDic.ContainsKey(5))
            {
                skillDic[5] = skillInfo5;
            }
            else
            {
                skillDic.Add(5, skillInfo5);
            }
        }

        if(userInfo.Keys.Contains(Param.SKILL_POINT))
            skillPoint = int.Parse(userInfo[Param.SKILL_POINT].ToString());

        if (data.Keys.Contains(Param.MESSAGE_LIST))
        {
            JsonData messageList = data[Param.MESSAGE_LIST];
            if (messageList.Count > 0)
            {
                // Only the first message's version is compared. A stored version of 0, which is
                // also GetInt's default when nothing is saved, always counts as a change.
                int get_version = int.Parse(messageList[0][Param.MESSAGE_VERSION].ToString());
                int save_version = PlayerPrefs.GetInt(preferenceInfo.MESSAGE_VERSION);

                if (save_version == 0 || get_version != save_version)
                {
                    PlayerPrefs.SetInt(preferenceInfo.MESSAGE_VERSION, get_version);

                    string contents = string.Empty;
                    // The message contents are joined with '|' and no trailing separator, so the
                    // contents "a", "b" and "c" are stored as "a|b|c".
                    for (int i = 0; i < messageList.Count; i++)
                    {
                        JsonData message = messageList[i];
                        string content = message[Param.MESSAGE_CONTENT].ToString();
                        if (i == messageList.Count - 1)
                        {
                            contents += content;
                        }
                        else
                        {
                            contents += content + "|";
                        }
                    }

                    PlayerPrefs.SetString(preferenceInfo.MESSAGE_CONTENTS, contents);
                }
                else
                {
                    string get_message = PlayerPrefs.GetString(preferenceInfo.MESSAGE_CONTENTS);
                }
            }
        }
        else
        {
            string get_message = PlayerPrefs.GetString(preferenceInfo.MESSAGE_CONTENTS);
        }

        if (userInfo.Keys.Contains(Param.TEMP_ITEM_INVEN_CNT))
            tempItemInvenCount = int.Parse(userInfo[Param.TEMP_ITEM_INVEN_CNT].ToString());

        if (userInfo.Keys.Contains(Param.TEMP_FISH_INVEN_CNT))
            tempFishInvenCount = int.Parse(userInfo[Param.TEMP_FISH_INVEN_CNT].ToString());
        
        if (userInfo.Keys.Contains(Param.TUTORIAL_STEP))
            tutorialStep = int.Parse(userInfo[Param.TUTORIAL_STEP].ToString());

        Debug.Log("tutorialStep : " + tutorialStep);
        // Tutorial mode is on for steps 0 to 7 and for step 9, and off for step 8 and for step 10
        // and above. A missing TUTORIAL_STEP keeps the previous step, which starts at 0 and
        // therefore turns tutorial mode on.
        if(tutorialStep < 8)
        {
            Statics.SetTutorialMode(true);
        }
        else if(tutorialStep == 9) // 튜토리얼 보상 획득 step
        { 
            Statics.SetTutorialMode(true);
        }
        else
        {
            Statics.SetTutorialMode(false);
        }
        
        // These run after the fields are parsed so the managers and the top bar read the new
        // values. EXTEN_LIST is read without a check, so it must be present. The top bar is
        // refreshed only when a TopHUDController exists.
        ExtendPriceManager.Instance.SetExtendPrice(data[Param.EXTEN_LIST]);
        LevelManager.Instance.SetLevelInfo();
        ApplicationManager.loadSoundSetting();
        if(TopHUDController.Instance != null)
        {
            TopHUDController.Instance.UpdateTopbarInfo();
        }

        if (data.Keys.Contains(Param.FARM_INFO))
        {
            JsonData farm_info = data[Param.FARM_INFO];
            // The emerald reward counts as pending only when REWARD_YN is "0" and STORED_EMERALD
            // is above 0. For example, REWARD_YN "0" with STORED_EMERALD 0 gives false.
            IsEmeraldReward = farm_info[Param.REWARD_YN].ToString().Equals("0") ? true : false;
            if (int.Parse(farm_info[Param.STORED_EMERALD].ToString()) <= 0)
            {
                IsEmeraldReward = false;
            }
        }

        if (data.Keys.Contains(Param.DFE_INFO))
		{
            JsonData dfeInfo = data[Param.DFE_INFO];
            // All four DFE fields are required once DFE_INFO is present. The per-user use counts
            // fall back to 0 when their keys are absent.
            bonusExp = int.Parse(dfeInfo[Param.BONUS_EXP].ToString());
            bonusCoin = int.Parse(dfeInfo[Param.BONUS_COIN].ToString());
            bonusExpMaxCnt = int.Parse(dfeInfo[Param.BONUS_EXP_CNT].ToString());
            bonusCoinMaxCnt = int.Parse(dfeInfo[Param.BONUS_COIN_CNT].ToString());

            if (dfeInfo.Keys.Contains(Param.BONUS_EXP_CNT_USER))
            {
                bonusExpCnt = int.Parse(dfeInfo[Param.BONUS_EXP_CNT_USER].ToString());
            }
            else
            {
                bonusExpCnt = 0;
            }

            if(dfeInfo.Keys.Contains(Param.BONUS_COIN_CNT_USER))
            {
                bonusCoinCnt = int.Parse(dfeInfo[Param.BONUS_COIN_CNT_USER].ToString());
            }
            else
            {
                bonusCoinCnt = 0;
            }
		}

		// EVENT_DAY alone decides isPackage; packageDay keeps its old value when the key is
		// missing.
		if (data.Keys.Contains (Param.EVENT_DAY))
		{
			isPackage = true;
            packageDay = int.Parse (data [Param.EVENT_DAY].ToString ());
		} else
		{
			isPackage = false;
		}

		if (data.Keys.Contains (Param.STORE_SEQ)) {
			packageSeq = int.Parse (data [Param.STORE_SEQ].ToString ());
		} else {
			packageSeq = 0;
		}
        

        // Each NEW_INFO entry goes through CheckNewMark, and flags not named in the list keep
        // their earlier values.
        if (data.Keys.Contains(Param.NEW_INFO))
        {
            JsonData newInfo = data[Param.NEW_INFO];
            for (int i = 0; i < newInfo.Count; i++)
            {
                CheckNewMark(newInfo[i]);
            }
        }

        // With no saved login type the default of 1 is used. Achievements load only for the GOOGLE
        // type, and the callback runs asynchronously, so dicAchieve can be filled after
        // SetUserInfo has returned. Existing ids are overwritten rather than added twice.
        LoginController.LOGIN_MENU_TYPE loginType = (LoginController.LOGIN_MENU_TYPE)PlayerPrefs.GetInt(preferenceInfo.PREFER_LOGIN_TYPE, 1);
        if(loginType == LoginController.LOGIN_MENU_TYPE.GOOGLE)
        {
            Social.LoadAchievements((achievements) => 
            {
                for (int i = 0; i < achievements.Length; i++)
                {
                    if (dicAchieve.ContainsKey(achievements[i].id))
                        dicAchieve[achievements[i].id] = achievements[i].completed;
                    else
                        dicAchieve.Add(achievements[i].id, achievements[i].completed);

                    Debug.Log(i + " - " + achievements[i].id + " : " + achievements[i].completed);
                }
            });
        }
	}

	/// <summary>
	/// The player's inventory is held by ItemDatabase. setInvenData, addItem and the inventory
	/// checks all read and write through the dictionary this returns.
	/// </summary>
	public Dictionary<int, ItemInfo> getItems()
	{
        return ItemDatabase.Instance.GetPlayerItemInfoDictionary();
	}

	public Dictionary<int, FishInfo> getBattleFishs()
	{
        return ItemDatabase.Instance.GetBattleFishDictionary();
	}

	/// <summary>
	/// Returns true as soon as one owned battle fish has exp above 0 and IsLevelUpPossible(1) is
	/// true; with no fish it returns false.
	/// </summary>
	public bool IsManagementNew()
	{
		List<int> OwnFishList = new List<int> (getBattleFishs ().Keys);
		bool isUpgrade = false;
		for (int i = 0; i < OwnFishList.Count; i++)
		{
			FishInfo fishInfo = getBattleFishs()[OwnFishList[i]];
			if(fishInfo.exp > 0 && fishInfo.IsLevelUpPossible(1))
			{
				isUpgrade = true;
				break;
			}
		}
		return isUpgrade;
	}

	/// <summary>
	/// Picks the slot from the item's own type. Types other than rod, costume, line, lure and
	/// master are ignored.
	/// </summary>
	public void setEquip(ItemInfo itemInfo)
	{
		switch ((Item.ITEM_TYPE)itemInfo.item.type) {
		case Item.ITEM_TYPE.ROD:
			equipRod = itemInfo;
			break;

		case Item.ITEM_TYPE.COSTUME:
			equipCostume = itemInfo;
			break;

		case Item.ITEM_TYPE.LINE:
			equipLine = itemInfo;
			break;

		case Item.ITEM_TYPE.LURE:
			equipLure = itemInfo;
			break;

		case Item.ITEM_TYPE.MASTER:
			equipMaster = itemInfo;
			break;

		default:
			break;
		}
	}

    /// <summary>
    /// Equipped battle fish keyed by myFishSeq. The index-based getters turn Values into a list, so
    /// positions follow the dictionary's enumeration order.
    /// </summary>
    Dictionary<int, FishInfo> equipFishList = new Dictionary<int, FishInfo>();
   
	/// <summary>
	/// Adds the fish or replaces the entry with the same myFishSeq, so equipping the same fish
	/// twice keeps one entry.
	/// </summary>
	public void setEquipFish(FishInfo fishInfo)
	{
        if (!equipFishList.ContainsKey(fishInfo.myFishSeq))
        {
            equipFishList.Add(fishInfo.myFishSeq, fishInfo);
        }
        else
        {
            equipFishList[fishInfo.myFishSeq] = fishInfo;
        }
    }

    public Dictionary<int, TempItemInfo> tempItemList = new Dictionary<int, TempItemInfo>();
    public Dictionary<int, TempItemInfo> tempFishList = new Dictionary<int, TempItemInfo>();

    public int aquariumLevel = 1;
    public Dictionary<int, AquariumInfo> tankList = new Dictionary<int, AquariumInfo>();

	/// <summary>
	/// Adds or replaces by invenSeq, then sets tempItemInvenCount to the list size. A repeated
	/// invenSeq therefore does not raise the count, and any count raised by addItem is overwritten.
	/// </summary>
	public void addTempItem(TempItemInfo tempItemInfo)
	{
        if (!tempItemList.ContainsKey(tempItemInfo.itemInfo.invenSeq))
		{
            tempItemList.Add(tempItemInfo.itemInfo.invenSeq, tempItemInfo);
        }
		else
		{
            tempItemList[tempItemInfo.itemInfo.invenSeq] = tempItemInfo;
        }

        Instance().tempItemInvenCount = tempItemList.Count;
    }

    /// <summary>
    /// Same as addTempItem, but keyed by the fish's myFishSeq and synced into tempFishInvenCount.
    /// </summary>
    public void addTempFish(TempItemInfo tempItemInfo)
    {
        if (!tempFishList.ContainsKey(tempItemInfo.fishInfo.myFishSeq))
        {
            tempFishList.Add(tempItemInfo.fishInfo.myFishSeq, tempItemInfo);
        }
        else
        {
            tempFishList[tempItemInfo.fishInfo.myFishSeq] = tempItemInfo;
        }

        Instance().tempFishInvenCount = tempFishList.Count;
    }

    /// <summary>
    /// Dictionary.Remove returns false for a missing key instead of throwing, so removing a fish
    /// that is not equipped does nothing.
    /// </summary>
    public void removeEquipFish(FishInfo fishInfo)
    {
        equipFishList.Remove(fishInfo.myFishSeq);
    }

	/// <summary>
	/// The slot comes from the first argument's type but is set to the second argument, so passing
	/// null as itemInfo empties that slot.
	/// </summary>
	public void setEquip(ItemInfo itemInfoType, ItemInfo itemInfo)
	{
		switch ((Item.ITEM_TYPE)itemInfoType.item.type)
		{
		    case Item.ITEM_TYPE.ROD:
			    equipRod = itemInfo;
			    break;

		    case Item.ITEM_TYPE.COSTUME:
			    equipCostume = itemInfo;
			    break;

		    case Item.ITEM_TYPE.LINE:
			    equipLine = itemInfo;
			    break;

		    case Item.ITEM_TYPE.LURE:
			    equipLure = itemInfo;
			    break;

		    case Item.ITEM_TYPE.MASTER:
			    equipMaster = itemInfo;
			    break;

		    default:
			    break;
		}
	}

	/// <summary>
	/// Returns the item in the slot matching itemType, or null for an unknown type or an empty
	/// slot.
	/// </summary>
	public ItemInfo getEquip(int itemType, int index)
	{
		ItemInfo itemInfo = null;
		switch ((Item.ITEM_TYPE)itemType)
		{
		case Item.ITEM_TYPE.ROD:
			itemInfo = equipRod;
			break;

		case Item.ITEM_TYPE.COSTUME:
			itemInfo = equipCostume;

			break;

		case Item.ITEM_TYPE.LINE:
			itemInfo = equipLine;
			break;

		case Item.ITEM_TYPE.LURE:
			itemInfo = equipLure;
			break;

		case Item.ITEM_TYPE.MASTER:
			itemInfo = equipMaster;
			break;

		default:
			break;
		}
		return itemInfo;
	}

	/// <summary>
	/// Zero-based position in equipFishList's value order. An index past the end makes the List
	/// indexer throw ArgumentOutOfRangeException.
	/// </summary>
	public FishInfo getEquipFish(int index)
	{
		FishInfo fishInfo = null;
        fishInfo = new List<FishInfo>(equipFishList.Values)[index];

        return fishInfo;
    }

	public ItemInfo getEquip(int itemType)
	{
		return getEquip(itemType, 1);
	}


	/// <summary>
	/// Collects worn items in the order rod, costume, line, lure, master. An empty slot throws when
	/// its isWear is read, and the empty catch skips that slot.
	/// </summary>
	public List<ItemInfo> getAllEquipItemInfo()
	{
		List<ItemInfo> itemList = new List<ItemInfo> ();
		
		try
		{
			if(equipRod.isWear == true)
			{
				itemList.Add (equipRod);
			}
		}
		catch(Exception e)
		{}

		try
		{
            if (equipCostume.isWear == true)
			{
				itemList.Add (equipCostume);
			}
		}
		catch(Exception e)
		{}

		try
		{
            if (equipLine.isWear == true)
			{
				itemList.Add (equipLine);
			}
		}
		catch(Exception e)
		{}

		try
		{
            if (equipLure.isWear == true)
			{
				itemList.Add (equipLure);
			}
		}
		catch(Exception e)
		{}

		try
		{
            if (equipMaster.isWear == true)
			{
				itemList.Add (equipMaster);
			}
		}
		catch(Exception e)
		{}

		return itemList;
	}

	public ItemInfo getEquipRod()
	{
		// The enum's GetHashCode gives its underlying int value here, the same value the (int)
		// casts elsewhere produce.
		return getEquip(Item.ITEM_TYPE.ROD.GetHashCode());
	}

	public ItemInfo getEquipCostume()
	{
		return getEquip(Item.ITEM_TYPE.COSTUME.GetHashCode());
	}

	/// <summary>
	/// One-based, unlike getEquipFish: index 1 is the first fish in value order. An out-of-range
	/// index throws, which getEquipBattleFishCount and isEquipOneBattleFish rely on.
	/// </summary>
	public FishInfo getEquipBattleFish(int index)
	{
        return new List<FishInfo>(equipFishList.Values)[index - 1];
    }

    /// <summary>
    /// Returns the first equipped fish whose isCeoFish is set, or else the first equipped fish.
    /// With no fish equipped the final indexer throws.
    /// </summary>
    public FishInfo getEquipCeoBattleFish()
    {
        var exp = equipFishList.Keys;
        List<int> OwnFishList = new List<int>(exp);
        for (int i = 0; i < OwnFishList.Count; i++)
        {
            if (equipFishList[OwnFishList[i]].isCeoFish)
            {
                return equipFishList[OwnFishList[i]];
            }
        }

        return new List<FishInfo>(equipFishList.Values)[0];
    }

    public ItemInfo getEquipMaster()
	{
		return getEquip(Item.ITEM_TYPE.MASTER.GetHashCode());
	}

    public Dictionary<int, FishInfo> getEquipFish()
    {
        return equipFishList;
    }

	/// <summary>
	/// Equips every item in the inventory that has isWear set. When two worn items share a type,
	/// the one enumerated later keeps the slot.
	/// </summary>
	public void setMyItem()
	{
		var exp = ItemDatabase.Instance.GetPlayerItemInfoDictionary().Keys;
		List<int> list = new List<int> (exp);
		for (int i = 0; i < list.Count; i++)
		{
			ItemInfo itemInfo = ItemDatabase.Instance.GetPlayerItemInfoDictionary()[list[i]];
			if(itemInfo.isWear == true)
			{
				setEquip(itemInfo);
			}
		}
	}

	public delegate void OnCompleteRequestGetInven(int result);
	
	/// <summary>
	/// Sends the access token and, on status 0, fills the inventory through setInvenData before
	/// calling the callback. The callback is not called for any other status or for an error or
	/// timeout, so callers only hear about success.
	/// </summary>
	public void requestViewInven(MonoBehaviour monoBehaviour, OnCompleteRequestGetInven onCompleteRequestGetInven, Transform transform)
	{
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		sendData.Add (Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);

		ServerRequest request = new ServerRequest (monoBehaviour, transform);
		request.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject (www.text.Trim ());
				int code = -1;
				int.TryParse (jsonData [Param.STATUS].ToString (), out code);
				switch (code)
				{
				case -1:
					break;

				case 0:
					setInvenData(jsonData);
					onCompleteRequestGetInven(resultCode);
					break;
				case 103:
					break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}
		};

		request.POST(NetworkData.URL_VIEW_INVEN, sendData);
	}
    
	public void setInvenData(JsonData data)
	{
		if (data.Keys.Contains(Param.EQUIP_LIST))
		{
			JsonData item_list = data[Param.EQUIP_LIST];


			for (int i = 0; i < item_list.Count; i++)
			{
				// Items whose itemSeq is missing from the all-item dictionary are dropped. Kept
				// items get their item replaced by the catalog entry and are added or replaced by
				// invenSeq.
				ItemInfo itemInfo = new ItemInfo(item_list[i]);

				if( ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemInfo.item.itemSeq) == true)
				{
					itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[itemInfo.item.itemSeq];

					if (!instance.getItems().ContainsKey (itemInfo.invenSeq))
					{
						instance.getItems().Add (itemInfo.invenSeq, itemInfo);
					}
					else
					{
						instance.getItems()[itemInfo.invenSeq] = itemInfo;
					}
				}
			}
		}

		if (data.Keys.Contains(Param.POTION_LIST))
		{
			JsonData potion_list = data[Param.POTION_LIST];

			for (int i = 0; i < potion_list.Count; i++)
			{
				ItemInfo itemInfo = new ItemInfo(potion_list[i]);

				if( ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemInfo.item.itemSeq) == true)
				{
					itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[itemInfo.item.itemSeq];

					if (!instance.getItems().ContainsKey (itemInfo.invenSeq))
					{
						instance.getItems().Add (itemInfo.invenSeq, itemInfo);
					}
					else
					{
						instance.getItems()[itemInfo.invenSeq] = itemInfo;
					}
				}
			}
		}

		if (data.Keys.Contains(Param.ETC_LIST))
		{
			JsonData etc_list = data[Param.ETC_LIST];

			for (int i = 0; i < etc_list.Count; i++)
			{
				ItemInfo itemInfo = new ItemInfo(etc_list[i]);

				if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemInfo.item.itemSeq) == true)
				{
					itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary()[itemInfo.item.itemSeq];

					if (!instance.getItems().ContainsKey (itemInfo.invenSeq))
					{
						instance.getItems().Add (itemInfo.invenSeq, itemInfo);
					}
					else
					{
						instance.getItems()[itemInfo.invenSeq] = itemInfo;
					}
				}
			}
		}

		if (data.Keys.Contains(Param.PIECE_LIST))
		{
			JsonData piece_list = data[Param.PIECE_LIST];

			for (int i = 0; i < piece_list.Count; i++)
			{
				ItemPieceInfo itemPieceInfo = new ItemPieceInfo(piece_list[i]);
				// Collect-item pieces only mark collectItemList and stay out of the piece
				// dictionary. Other pieces take their icon from the catalog when the itemSeq is
				// known, and are added or replaced by itemSeq.
				if(itemPieceInfo.itemType == Item.ITEM_TYPE.COLLECT_ITEM.GetHashCode())
				{
					collectItemList[itemPieceInfo.itemSeq] = true;
				}
				else
				{
					if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemPieceInfo.itemSeq) == true)
					{
						itemPieceInfo.icon = ItemDatabase.Instance.GetAllItemDictionary()[itemPieceInfo.itemSeq].getIconSprite(1);
						itemPieceInfo.iconBg = ItemDatabase.Instance.GetAllItemDictionary()[itemPieceInfo.itemSeq].iconBg;
					}


					if (!instance.GetItemPiece().ContainsKey(itemPieceInfo.itemSeq))
					{
						instance.GetItemPiece().Add(itemPieceInfo.itemSeq, itemPieceInfo);
					}
					else
					{
						instance.GetItemPiece()[itemPieceInfo.itemSeq] = itemPieceInfo;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// When isNewEquip is true, itemList must be non-empty because itemList[0] is read. New ids are
	/// appended to the string already saved: saved "12" plus ids 34 and 56 becomes "12|34|56". When
	/// it is false, only the main key is deleted and the sub keys stay.
	/// </summary>
	public void setIsNewInventoryItem(string invenPreferenceType, bool isNewEquip, List<ItemInfo> itemList = null)
	{
		if (isNewEquip)
		{
			string strList = string.Empty;

			if(isNewInventoryItem(invenPreferenceType))
			{
				strList = getNewInventoryItem(invenPreferenceType) + "|";
			}
			for (int i = 0; i < itemList.Count; i++)
			{
				string strInvenSeq = string.Empty;
				// Battle-fish entries are marked by their fish's myFishSeq, while every other
				// entry uses invenSeq.
				if(itemList[i].item.type == Item.ITEM_TYPE.BATTLE_FISH.GetHashCode())
				{
					strInvenSeq = itemList[i].item.battleFishInfo.myFishSeq.ToString();
				}
				else
				{
					strInvenSeq = itemList[i].invenSeq.ToString();
				}
				if (i == 0)
				{
					strList += strInvenSeq;
				}
				else
				{
					strList+="|" + strInvenSeq;
				}
			}
			PlayerPrefs.SetString (invenPreferenceType, strList);

			// The same combined string, saved entries included, is also copied to the sub key for
			// the first item's type: rod, costume, or else etc.
			if (itemList[0].item.type == Item.ITEM_TYPE.ROD.GetHashCode())
			{
				PlayerPrefs.SetString(preferenceInfo.PREFER_NEW_SUB_ITEM_ROD, strList);
			}
			else if (itemList[0].item.type == Item.ITEM_TYPE.COSTUME.GetHashCode())
			{
				PlayerPrefs.SetString(preferenceInfo.PREFER_NEW_SUB_ITEM_COSTUME, strList);
			}
			else 
			{
				PlayerPrefs.SetString(preferenceInfo.PREFER_NEW_SUB_ITEM_ETC, strList);
			}
			
		}
		else
		{
			PlayerPrefs.DeleteKey (invenPreferenceType);
		}
	}

	/// <summary>
	/// Builds the pipe list from myFishSeq the same way. setIsNewBattleFish passes
	/// PREFER_NEW_ITEM_BATTLE_FISH as invenPreferenceType, so both SetString calls then write the
	/// same key.
	/// </summary>
	public void setIsNewInventoryFish(string invenPreferenceType, bool isNewEquip, List<FishInfo> fishList = null)
	{
		if (isNewEquip)
		{
			string strList = string.Empty;
			if(isNewInventoryItem(invenPreferenceType))
			{
				strList = getNewInventoryItem(invenPreferenceType) + "|";
			}
			for (int i = 0; i < fishList.Count; i++)
			{
				string strInvenSeq = fishList[i].myFishSeq.ToString();
				
				if (i == 0)
				{
					strList += strInvenSeq;
				}
				else
				{
					strList+="|" + strInvenSeq;
				}
			}
			PlayerPrefs.SetString (invenPreferenceType, strList);

			PlayerPrefs.SetString(preferenceInfo.PREFER_NEW_ITEM_BATTLE_FISH, strList);
			
		}
		else
		{
			PlayerPrefs.DeleteKey (invenPreferenceType);
		}
	}
	
	/// <summary>
	/// Returns true as soon as one inventory item has exp above 0 and can level up once; an empty
	/// inventory gives false.
	/// </summary>
	public bool isUpgradeInventoryItem()
	{
		if(getItems().Count > 0)
		{
			var exp = getItems().Keys;
			List<int> OwnItemList = new List<int>(exp);

			for (int i = 0; i < OwnItemList.Count; i++)
			{
				if (getItems()[OwnItemList[i]].exp > 0 && getItems()[OwnItemList[i]].IsLevelUpPossible(1))
					return true;
			}
		}
		return false;
	}

	public bool isUpgradeInventoryFish()
	{
		if (getBattleFishs().Count > 0)
		{
			var exp = getBattleFishs().Keys;
			List<int> OwnFishList = new List<int>(exp);

			for (int i = 0; i < OwnFishList.Count; i++)
			{
				if (getBattleFishs()[OwnFishList[i]].exp > 0 && getBattleFishs()[OwnFishList[i]].IsLevelUpPossible(1))
					return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A missing key gives GetString's default of length 0, so absent and empty both read as no new
	/// items.
	/// </summary>
	public bool isNewInventoryItem(string invenPreferenceType)
	{
		return (getNewInventoryItem(invenPreferenceType).Length == 0)?false:true;
	}

	public string getNewInventoryItem(string invenPreferenceType)
	{
		return PlayerPrefs.GetString (invenPreferenceType);
	}

    /// <summary>
    /// Clears only the sub key; setIsNewInventoryItem with false clears only the main key, so each
    /// kind of marker needs its own call.
    /// </summary>
    public void ClearNewSubInventoryItem(string invenSubPreferenceType) 
    {
        PlayerPrefs.DeleteKey(invenSubPreferenceType);
    }

    public bool IsNewSubInventoryItem(string invenSubPreferenceType)
    {
        return (PlayerPrefs.GetString(invenSubPreferenceType).Length == 0) ? false : true;
    }
    

	/// <summary>
	/// Wraps a single item in a list so the list version can append it to the equip marker string.
	/// </summary>
	public void setIsNewEquip(bool isNewEquip, ItemInfo itemInfo)
	{
		List<ItemInfo> itemList = new List<ItemInfo>();
		itemList.Add(itemInfo);
		setIsNewInventoryItem(preferenceInfo.PREFER_NEW_ITEM_EQUIP, isNewEquip, itemList);
	}

	public void setIsNewEquip(bool isNewEquip, List<ItemInfo> itemList = null)
	{
		setIsNewInventoryItem(preferenceInfo.PREFER_NEW_ITEM_EQUIP, isNewEquip, itemList);
	}
	
	public bool isNewEquip()
	{
		return (getNewEquip().Length == 0)?false:true;
	}
	
	public string getNewEquip()
	{
		return getNewInventoryItem(preferenceInfo.PREFER_NEW_ITEM_EQUIP);
	}

	public void setIsNewBattleFish(bool isNewEquip, FishInfo fishInfo)
	{
		List<FishInfo> fishList = new List<FishInfo>();
		fishList.Add(fishInfo);
		setIsNewBattleFish(isNewEquip, fishList);
	}

	public void setIsNewBattleFish(bool isNewEquip, List<FishInfo> fishList = null)
	{
		setIsNewInventoryFish(preferenceInfo.PREFER_NEW_ITEM_BATTLE_FISH, isNewEquip, fishList);
	}

    public bool isNewBattleFish()
    {
		return (getNewBattleFish().Length == 0)?false:true;
	}

	public string getNewBattleFish()
	{
		return getNewInventoryItem(preferenceInfo.PREFER_NEW_ITEM_BATTLE_FISH);

	}

	/// <summary>
	/// Costume marks are written to the shared equip key. The costume-specific key that
	/// isNewCostume reads is filled inside setIsNewInventoryItem when the first item is a costume.
	/// </summary>
	public void setIsNewCostume(bool isNewEquip, ItemInfo itemInfo)
	{
		List<ItemInfo> itemList = new List<ItemInfo>();
		itemList.Add(itemInfo);
        setIsNewCostume(isNewEquip, itemList);
	}

	public void setIsNewCostume(bool isNewEquip, List<ItemInfo> itemList = null)
	{

		setIsNewInventoryItem(preferenceInfo.PREFER_NEW_ITEM_EQUIP, isNewEquip, itemList);
	}
	
	public bool isNewCostume()
	{
		return (getNewCostume().Length == 0)?false:true;
	}
	
	public string getNewCostume()
	{
        return getNewInventoryItem(preferenceInfo.PREFER_NEW_SUB_ITEM_COSTUME);
    }

	public void setIsNewEtc(bool isNewEquip, ItemInfo itemInfo)
	{
		List<ItemInfo> itemList = new List<ItemInfo>();
		itemList.Add(itemInfo);
		setIsNewEtc(isNewEquip, itemList);
	}

	/// <summary>
	/// Like costumes, etc marks go to the equip key, and the etc sub key read by getNewEtc is
	/// written there for any first item that is neither rod nor costume.
	/// </summary>
	public void setIsNewEtc(bool isNewEquip, List<ItemInfo> itemList = null)
	{
		setIsNewInventoryItem(preferenceInfo.PREFER_NEW_ITEM_EQUIP, isNewEquip, itemList);
	}
	
	public bool isNewEtc()
	{
		return (getNewEtc().Length == 0)?false:true;
	}
	
	public string getNewEtc()
	{
        return getNewInventoryItem(preferenceInfo.PREFER_NEW_SUB_ITEM_ETC);
    }
	
	/// <summary>
	/// Checks are ordered: an exp-overflow reward becomes coins plus a popup; a collect item adds
	/// to its piece amount; hook and bullet items change nothing here. Any other item with a
	/// nonzero invenSeq updates the inventory, and invenSeq 0 means it did not fit, so the temp
	/// count is raised when the inventory is full.
	/// </summary>
	public void addItem(ItemInfo itemInfo, Transform transform)
	{
		if (itemInfo.expOverReward > 0)
		{
			UserInfo.Instance().coin += itemInfo.expOverReward;
			TopHUDController.Instance.UpdateTopbarInfo();
			CheckItemFishMaxTutorial();
			new InventoryFullSlidePopup(transform, InventoryFullSlidePopup.SLIDE_POPUP.OVER_EXP, itemInfo.expOverReward);
		}
		else if (itemInfo.item.type == (int)Item.ITEM_TYPE.COLLECT_ITEM)
		{
			ItemPieceInfo itemPieceInfo = new ItemPieceInfo (itemInfo.item);
			if(!instance.GetItemPiece ().ContainsKey(itemPieceInfo.itemSeq))
			{
                instance.GetItemPiece ().Add (itemPieceInfo.itemSeq, itemPieceInfo);
			}
			else
			{
				instance.GetItemPiece()[itemPieceInfo.itemSeq].amount += itemPieceInfo.amount;
			}
		}
		else if (itemInfo.item.type == (int)Item.ITEM_TYPE.HOOK || itemInfo.item.type == (int)Item.ITEM_TYPE.BULLET)
		{
			//수량표시 아이템
		}
		else
		{
			if(itemInfo.invenSeq != 0)
			{
				int itemInvenType = MyRoomController.getInventoryIndexToItemType(itemInfo.item.type);
				// isAddItem only copies the stack amount and expects invenSeq to be in the
				// inventory already; this path sets no new mark.
				if (itemInfo.isAddItem)
				{
					instance.getItems()[itemInfo.invenSeq].currentStackAmount = itemInfo.currentStackAmount;
				}
				else
				{
					// Dictionary.Add throws on a repeated key, so isNewInvenItem must only be set
					// for an invenSeq that is not held yet. Otherwise the existing entry's exp
					// goes up by one.
					if (itemInfo.isNewInvenItem)
					{
						instance.getItems().Add(itemInfo.invenSeq, itemInfo);
					}
					else
					{
						instance.getItems()[itemInfo.invenSeq].exp++;
					}

					if(itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode())
					{
						setIsNewEquip(true, itemInfo);
					}
					else if (itemInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode())
					{
						setIsNewCostume(true, itemInfo);
					}
					else 
					{
						setIsNewEtc(true, itemInfo);
					}
				}
			}
			else if(isMaxInventory(UserInfo.INVENTORY_TYPE.EQUIP, 1))
			{
                tempItemInvenCount++;
                new InventoryFullSlidePopup(transform, InventoryFullSlidePopup.SLIDE_POPUP.TEMP_INVEN, 0);
            }
		}
	}

	/// <summary>
	/// Same order as addItem: an exp-overflow reward becomes coins first. A known myFishSeq raises
	/// that fish's exp, a new one is marked new and added, and myFishSeq 0 counts as a temp
	/// overflow when the fish inventory is full.
	/// </summary>
	public void addFish(FishInfo fishInfo, Transform transform)
	{
		Debug.Log("add fish : " + fishInfo.myFishSeq);
        if (fishInfo.expOverReward > 0)
        {
            UserInfo.Instance().coin += fishInfo.expOverReward;
            TopHUDController.Instance.UpdateTopbarInfo();
            CheckItemFishMaxTutorial();
            new InventoryFullSlidePopup(transform, InventoryFullSlidePopup.SLIDE_POPUP.OVER_EXP, fishInfo.expOverReward);
        }
        else if(fishInfo.myFishSeq != 0)
		{
			if (instance.getBattleFishs ().ContainsKey (fishInfo.myFishSeq))
			{
				instance.getBattleFishs () [fishInfo.myFishSeq].exp++;
			}
			else
			{

				setIsNewBattleFish(true, fishInfo);

				instance.getBattleFishs ().Add (fishInfo.myFishSeq, fishInfo);
			}

		}
		else if(isMaxInventory(UserInfo.INVENTORY_TYPE.BATTLE_FISH, 1))
		{
            tempFishInvenCount++;
            new InventoryFullSlidePopup(transform, InventoryFullSlidePopup.SLIDE_POPUP.TEMP_INVEN, 0);
        }
	}

	/// <summary>
	/// Maps a MyRoomController tab index to its marker setter and passes no list, so with isNew
	/// false the matching main key is deleted. Unlisted indexes do nothing.
	/// </summary>
	public void setNewItem(int inventoryType, bool isNew)
	{
		if(inventoryType == MyRoomController.EQUIP_INVENTORY_INDEX.EQUIP_ROD.GetHashCode())
		{
			setIsNewEquip(isNew);
		}
		else if(inventoryType == MyRoomController.EQUIP_INVENTORY_INDEX.EQUIP_COSTUME.GetHashCode())
		{
			setIsNewCostume(isNew);
		}
		else if(inventoryType == MyRoomController.EQUIP_INVENTORY_INDEX.ETC.GetHashCode())
		{
			setIsNewEtc(isNew);
		}
		else if(inventoryType == MyRoomController.EQUIP_INVENTORY_INDEX.BATTLE_FISH.GetHashCode())
		{
			setIsNewBattleFish(isNew);
		}

	}

	/// <summary>
	/// Matches by catalog itemSeq, so it is true for any owned copy of that item; the ItemInfo
	/// version matches one copy by invenSeq.
	/// </summary>
	public bool isGetItem(Item item)
	{
		bool result = false;
		List<ItemInfo> itemList = new List<ItemInfo>(getItems().Values);
		List<ItemInfo> resultItem = itemList.FindAll (
			delegate(ItemInfo x)
			{
				return x.item.itemSeq == item.itemSeq;
			});
		
		if (resultItem.Count > 0)
			result = true;
		else
			result = false;
		
		return result;
	}

	public bool isGetItem(ItemInfo itemInfo)
	{
		bool result = false;
		List<ItemInfo> itemList = new List<ItemInfo>(getItems().Values);
		List<ItemInfo> resultItem = itemList.FindAll (
			delegate (ItemInfo x)
		{
			return x.invenSeq == itemInfo.invenSeq;
		});
        if (resultItem.Count > 0)
            result = true;
        else
            result = false;

        return result;
	}

	/// <summary>
	/// Looks up ownership by myFishSeq in the battle-fish dictionary.
	/// </summary>
	public bool isGetFish(FishInfo fishInfo)
	{
		bool result = false;

        if (instance.getBattleFishs().ContainsKey(fishInfo.myFishSeq))
        {
            result = true;
        }
        else
        {
            result = false;
        }
		return result;
	}

	public void RequestTestPush(MonoBehaviour scene)
	{
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		sendData.Add(Param.ACCESS_TOKEN, "TEST_ACCESS_TOKEN_PLACEHOLDER");
		// The message embeds a random number from UnityEngine.Random.Range with int bounds, so it
		// runs from 0 to 999. A status of 0 only logs; other outcomes do nothing.
		sendData.Add(Param.MESSAGE, "3/user" + UnityEngine.Random.Range(0, 1000) + "/f122n01a");
		
		sendData.Add(Param.PUSH_KIND, 3 + string.Empty);
		sendData.Add(Param.DEVICE_TYPE, "A");
		
		ServerRequest request = new ServerRequest (scene, scene.transform);
		request.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject (www.text.Trim ());
				int code = -1;
				int.TryParse (jsonData [Param.STATUS].ToString (), out code);
				switch (code)
				{
				case -1:
					break;
					
				case 0:
					Debug.Log ("push_test ");
					break;
				case 103:
					break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}
		};
		
		
		request.POST(NetworkData.URL_SEND_PUSH, sendData);
	}
	
	/// <summary>
	/// Length is weighted per UTF-16 unit: units whose high byte is 0 (U+0000 to U+00FF) count 1
	/// and the rest count 2. "abc" scores 3 with no OtherLetter, so it passes the 3 to 12 range.
	/// "가나" scores 4 and has an OtherLetter, so it passes 3 to 16. "ab" scores 2 and fails.
	/// </summary>
	public static bool checkNickName(string name)
	{
		bool bResult = false;

		bool language = false;
		char[] temp = name.ToCharArray();
		foreach(var word in temp)
		{
			if(Char.GetUnicodeCategory(word) ==System.Globalization.UnicodeCategory.OtherLetter)
			{
				language = true;
				break;
			}
		}
		int utf8_length = 0;
		for (int i = 0; i < temp.Length; i++)
		{
			UInt16 wc = temp[i];
			
			byte high_word = (byte)((wc & 0xff00) >> 8);
			byte low_word = (byte)(wc & 0xff);

            if (high_word == 0)
            {
                utf8_length++;
            }
            else
            {
                utf8_length += 2;
            }
		}

		if(language)
		{
			if(utf8_length >= NICKNAME_MIN_LENGTH  && utf8_length <= NICKNAME_MAX_LENGTH)
			{
				bResult =  true;
			}
		}
		else
		{
			if(utf8_length >= NICKNAME_MIN_LENGTH  && utf8_length <= NICKNAME_ENG_MAX_LENGTH)
			{
				bResult =  true;
			}
		}



		return bResult;
	}

    /// <summary>
    /// 영문, 숫자, 한글로만 이루어진 문자열인지 확인
    /// </summary>
    /// <param name="strText">입력문자</param>
    /// <returns></returns>
    public bool IsVaildStr(string strText)
    {
        // The * quantifier lets the empty string match, so "" returns true, while a space or
        // symbol anywhere returns false.
        string regex = @"^[a-zA-Z0-9가-힣]*$";

        return Regex.IsMatch(strText, regex);
    }

    /// <summary>
    /// Every type other than BATTLE_FISH maps to EQUIP, so this never returns NONE.
    /// </summary>
    public static UserInfo.INVENTORY_TYPE getInvenTypeToItemType(int itemType)
	{
        UserInfo.INVENTORY_TYPE inven_type = UserInfo.INVENTORY_TYPE.NONE;

        if (itemType == (int)(Item.ITEM_TYPE.BATTLE_FISH))
        {
            inven_type = UserInfo.INVENTORY_TYPE.BATTLE_FISH;
        }
        else
        {
            inven_type = UserInfo.INVENTORY_TYPE.EQUIP;
        }

        return inven_type;
	}
	
	/// <summary>
	/// Capacity is the tab count from login data; NONE gives 0, which makes isMaxInventory true as
	/// soon as any count is positive.
	/// </summary>
	public int getMaxInventory(UserInfo.INVENTORY_TYPE invenType)
	{
		int maxCount = 0;
		if(invenType == UserInfo.INVENTORY_TYPE.EQUIP)
		{
			maxCount = equipTabCount;
		}
		else if(invenType == UserInfo.INVENTORY_TYPE.BATTLE_FISH)
		{
			maxCount = battleFishTabCount;
		}
        return maxCount;
	}

    /// <summary>
    /// Both inventory types share TempInventoryPopup.TEMP_INVEN_MAX_COUNT; NONE gives 0.
    /// </summary>
    public int getMaxTempInventory(UserInfo.INVENTORY_TYPE invenType)
    {
        int maxCount = 0;
        if (invenType == UserInfo.INVENTORY_TYPE.EQUIP)
        {
            maxCount = TempInventoryPopup.TEMP_INVEN_MAX_COUNT;
        }
        else if (invenType == UserInfo.INVENTORY_TYPE.BATTLE_FISH)
        {
            maxCount = TempInventoryPopup.TEMP_INVEN_MAX_COUNT;
        }
        return maxCount;
    }

    public List<int> GetUniqueOptionList()
    {
		return GetUniqueOptionValue();
    }

	/// <summary>
	/// Needs an equipped costume, rod and first battle fish, since they are read without a null
	/// check. Player fields are joined by backticks and end before "*", and the fish fields follow,
	/// each ending with a backtick, including the last.
	/// </summary>
	public string GetBattleData()
	{
		FishInfo fishInfo = instance.getEquipBattleFish(1);
		string costumeMesh = Instance().getEquipCostume().item.GetCostumeMesh(instance.selectCharacter);

		string battleData = string.Empty;
		battleData += instance.selectCharacter + "`";
		battleData += costumeMesh + "`";
		battleData += instance.accessToken + "`";
		battleData += instance.nickName + "`";
		battleData += instance.fishingPower + "`";
		battleData += instance.bp + "`";
		battleData += instance.battleClass + "`";
		battleData += instance.winningStreak + "`";
		battleData += instance.getFishingLineLength() + "`";
		battleData += instance.getEquipRod().item.itemSeq.ToString();
		battleData += "*";

		battleData += fishInfo.GetFishName() + "`";
		battleData += fishInfo.fishCode + "`";
		battleData += fishInfo.rarity + "`";
		battleData += fishInfo.fishSeq + "`";
		battleData += fishInfo.size + "`";
		battleData += fishInfo.level + "`";
		battleData += fishInfo.hp + "`";
		battleData += fishInfo.str + "`";
		battleData += fishInfo.dex + "`";
		battleData += fishInfo.dp + "`";
		battleData += fishInfo.fishSkillID1 + "`";
		battleData += fishInfo.fishSkillID2 + "`";
		battleData += fishInfo.fishSkillID3 + "`";

		return battleData;
	}

	/// <summary>
	/// Only character ids 1 and 2 have names; any other id returns an empty string.
	/// </summary>
	public static string getCharecterName(int character)
	{
		switch (character) 
		{
		case 1:
			{
                return "리키";
            }
		case 2:
			{
                return "스텔라";
            }
		default:
			return string.Empty;
		}
	}

	public Dictionary<int, ItemPieceInfo> GetItemPiece() 
	{
        return ItemDatabase.Instance.GetItemPieceDictionary();
    }

    /// <summary>
    /// Returns null for an itemSeq the catalog does not know.
    /// </summary>
    public Sprite GetItemIcon(int itemSeq)
    {
        Sprite icon = null;
        if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemSeq))
        {
            icon = ItemDatabase.Instance.GetAllItemDictionary()[itemSeq].getIconSprite(1);
        }
        return icon;
    }

    public int getFishingGrade()
	{
		int grade = 0;

		grade = (int)(((getAtk() + equipRod.GetRangeDmg () * (0.4f + 0.05f * equipRod.item.itemTier)) * (getCritical () / 100f * (150f + getCriticalDamage ()) / 100f + 
		                (1f - getCritical () / 100f)) + getAddDamage ()) * (0.1f + getReelSpeed () / 100f + (getStr () + getDex ()) / 20f + getFishingLineLength () / 200f));

		return grade;
	}

    // 공격력 = 기본 공격력 + 낚싯대 공격력 + 마스터 공격력 + 장비 옵션 공격력 + 물약 버프
    public int getAtk()
    {
        // Each equipment part is fetched inside try/catch, so an empty rod or master slot adds 0
        // instead of throwing.
        int value = 0;
        int rodAtk = 0;
        int masterAtk = 0;
        int baseAtk = 0;
        int normalAtk = 0;
        int potionAtk = 0;

        baseAtk = ATK;

        try
        {
            rodAtk = equipRod.GetAttack();
        }
        catch(Exception e)
        {}

        try
        {
            masterAtk = equipMaster.GetMasterAttack();
        }
        catch(Exception e)
        {}

        normalAtk = (int)getNormalOptionValue(ItemOption.OPTION_TYPE_ID.ATTACK);
        potionAtk = getPotionBuff(Item.STATUS_TYPE.ATTACK);

        value = baseAtk + rodAtk + masterAtk + normalAtk + potionAtk;
        return value;
    }

    // 스플래시 공격력 = 낚싯대 공격력 + 장비 옵션 공격력
    public int getSplashAtk()
    {
        // Reads equipRod without a guard, so a rod must be equipped.
        int value = 0;
        value += equipRod.GetAttack();
        value += (int)getNormalOptionValue(ItemOption.OPTION_TYPE_ID.ATTACK);
        return value;
    }

    // 힘 = 기본 힘 + 낚싯대 힘 + 의상 힘 + 마스터 힘 + 장비 옵션 힘 + 물약 버프
    public float getStr()
    {
        // Rod and costume power are truncated to int before summing, while master power, options
        // and potion buff keep their float values.
        float value = 0;
        float str = 0;
        float rodStr = 0;
        float costumeStr = 0;
        float normalStr = 0;
        float masterStr = 0;
        float potionStr = 0;

        str = STR;

        try
        {
            rodStr = (int)equipRod.GetPower();
        }
        catch (Exception e)
        { }

        try
        {
            costumeStr = (int)equipCostume.GetPower();
        }
        catch (Exception e)
        { }

        try
        {
            masterStr = equipMaster.GetMasterPower();
        }
        catch (Exception e)
        { }

        normalStr = getNormalOptionValue(ItemOption.OPTION_TYPE_ID.STR);
        potionStr = getPotionBuff(Item.STATUS_TYPE.STR);

        value = str + rodStr + costumeStr + normalStr + masterStr + potionStr;
        return value;
    }

    // 민첩 = 기본 민첩 + 의상 민첩 + 마스터 민첩 + 장비 옵션 민첩 + 물약 버프
    public float getDex()
    {
        // Only costume and master add dexterity; the rod has no part here.
        float value = 0f;
        float dex = 0;
        float costumeDex = 0;
        float normalDex = 0;
        float masterDex = 0;
        float potionDex = 0;

        dex = DEX;

        try
        {
            costumeDex = (int)equipCostume.GetDex();
        }
        catch (Exception e)
        { }

        try
        {
            masterDex = equipMaster.GetMasterDex();
        }
        catch (Exception e)
        { }

        normalDex = getNormalOptionValue(ItemOption.OPTION_TYPE_ID.DEX);
        potionDex = getPotionBuff(Item.STATUS_TYPE.DEX);

        value = dex + costumeDex + normalDex + masterDex + potionDex;
        return value;
    }

    // 릴 감기 속도 = 장비 옵션
    public float getReelSpeed()
    {
        // Reel speed comes only from rod and costume options; the other two terms stay 0.
        float value = 0f;
        float reelSpeed = 0f;
        float reelSpeed2 = 0f;
        float reelSpeed3 = 0f;


        reelSpeed = getNormalOptionValue(ItemOption.OPTION_TYPE_ID.REEL_SPEED);

        value = reelSpeed + reelSpeed2 + reelSpeed3;
        return value;
    }

    // 크리티컬 = 기본 크리 + 마스터 크리 + 의상 크리 + 장비 옵션 크리
    public float getCritical()
    {
        // Adds base, master and costume bonuses and rod and costume options. The costume bonus is
        // truncated to int, and the skill and potion terms stay 0.
        float value = 0;
        float cri = 0;
        float normalCri = 0;
        float masterCri = 0;
        float skill3Cri = 0;
        float potionCri = 0;
        float lureCri = 0;

        cri = critical;

        try
        {
            masterCri = equipMaster.GetMasterCriUp();
        }
        catch (Exception e)
        { }

        try
        {
            lureCri = (int)equipCostume.GetCriUp();
        }
        catch (Exception e)
        { }

        normalCri = getNormalOptionValue(ItemOption.OPTION_TYPE_ID.CRITICAL);

        value = cri + masterCri + normalCri + skill3Cri + potionCri + lureCri;

        return value;
    }

    // 크리티컬 데미지 = 150 + 마스터 + 미끼 + 장비 옵션 + 물약 버프
    public float getCriticalDamage()
    {
        // Starts at a base of 150 and adds master, lure, options and potion buff. getFishingGrade
        // adds 150 again on top of this value.
        float value = 150;
        float normalCriDamage = 0;
        float masterCriDamage = 0;
        float skill3CriDamage = 0;
        float potionCriDamage = 0;
        float lureCriDamage = 0;

        try
        {
            masterCriDamage = equipMaster.GetMasterCriDmgUp();
        }
        catch (Exception e)
        { }

        try
        {
            lureCriDamage = (int)equipLure.GetCriDmgUp();
        }
        catch (Exception e)
        { }

        normalCriDamage = getNormalOptionValue(ItemOption.OPTION_TYPE_ID.CRITICAL_DAMAGE);
        potionCriDamage = getPotionBuff(Item.STATUS_TYPE.CRI_DMG);

        value = value + masterCriDamage + normalCriDamage + skill3CriDamage + potionCriDamage + lureCriDamage;

        return value;
    }

    // 추가 데미지 = 장비 옵션 중 추가 데미지
    public int getAddDamage()
    {
        // Taken only from rod and costume options and truncated to int.
        int value = 0;
        int normalValue = 0;

        normalValue = (int)getNormalOptionValue(ItemOption.OPTION_TYPE_ID.ADD_DAMAGE);

        value = normalValue ;

        return value;
    }

    /// <summary>
    /// Returns the maximum, not the current count; getMyHook gives the current count.
    /// </summary>
    public int getHook()
    {
        int value = 0;

        value = maxHook;
        return value;
    }

	public int getMyHook()
	{
		return hook;
	}

	public int getMaxHook()
	{
		return maxHook;
	}
	 
	/// <summary>
	/// Options plus a flat 10 below level 17 plus the attendance bonus: level 10, streak 5 and
	/// option 4 give 4 + 10 + 3 = 17.
	/// </summary>
	public int getBigFishRate()
	{
		int value = 0;
		int lv20 = 0;
		int normalValue = 0;
		int potionValue = 0;
		normalValue = (int)getNormalOptionValue(ItemOption.OPTION_TYPE_ID.BIG_FISH);

		value = lv20 + normalValue + potionValue;

        if(UserInfo.Instance().level < 17)
        {
            value += 10;
        }

        value += UserInfo.Instance().GetAttendanceBonus();

        return value;
	}

	/// <summary>
	/// Adds the big-fish share of each active potion buff across five status types; an expired or
	/// missing buff adds 0.
	/// </summary>
	public int getPotionBigFishRate()
	{
		int value = 0;

        value += getPotionBigFishValue(Item.STATUS_TYPE.ATTACK);
        value += getPotionBigFishValue(Item.STATUS_TYPE.DEX);
        value += getPotionBigFishValue(Item.STATUS_TYPE.STR);
        value += getPotionBigFishValue(Item.STATUS_TYPE.CRI_DMG);
        value += getPotionBigFishValue(Item.STATUS_TYPE.LINE_LENGTH);

        return value;
	}

	// 낚시줄 길이 = 낚싯줄 길이 + 마스터 낚싯줄 길이 + 물약 버프
    public int getFishingLineLength()
    {
        // Line length plus master line length plus the potion buff; an empty line or master slot
        // adds 0 through the catch.
        int value = 0;
        int line = 0;
        int line2 = 0;
        int line3 = 0;
        int potionValue = 0;

        try
        {
            line = (int)equipLine.GetLineLength();
        }
        catch(Exception e)
        {}

        try
        {
            line2 = equipMaster.GetMasterLineLength();
        }
        catch(Exception e)
        {}

        potionValue = getPotionBuff(Item.STATUS_TYPE.LINE_LENGTH);

        value = line + line2 + line3 + potionValue;
        return value;
    }

	/// <summary>
	/// Pull and the coin, exp and item bonuses below each come from one rod or costume option type
	/// and nothing else.
	/// </summary>
	public float GetPull()
	{
		float pull = 0f;
		float pull1 = 0f;
		pull1 = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.PULL);

		pull = pull1;
		return pull;
	}

	// 골드 추가 보상량 = 장비 옵션 중 골드 추가 보상량
	public float GetCoinBonus()
    {
		float value = 0f;
		float gold = 0f;
		float gold2 = 0f;
		gold = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.COIN_BONUS);

		value = gold + gold2;
        return value;
    }

	public float GetExpBonus()
    {
        float value = 0f;
		float exp = 0f;
		exp = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.EXP_BONUS);

		value = exp;
        return value;
    }

	public float GetItemBonus()
	{
		float value = 0f;
		float Item = 0f;
		Item = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.ITEM_BONUS);

		value = Item;
		return value;
	}

	/// <summary>
	/// Adds up every normal option on the rod and then the costume whose id matches, each sized by
	/// that item's tier, rarity and level. A missing item throws inside its try, and that item adds
	/// nothing.
	/// </summary>
	public float getNormalOptionValue(ItemOption.OPTION_TYPE_ID itemOptionType)
    {
		float value = 0;
		
        ItemInfo itemInRod = equipRod;
        ItemInfo itemInCostume = equipCostume;

        try
        {
            for (int i = 0; i < itemInRod.item.optionInfoNomal.Count; i++)
            {
				ItemOption option = itemInRod.item.optionInfoNomal[i];

                if (option.wOptionID == itemOptionType.GetHashCode())
                {
					value += option.getDefaultValue(itemInRod.item.itemTier, itemInRod.item.rarity, itemInRod.item.level);
				}
            }
        }
        catch (System.Exception) { }

        try
        {
            for (int i = 0; i < itemInCostume.item.optionInfoNomal.Count; i++)
            {
				ItemOption option = itemInCostume.item.optionInfoNomal[i];

                if (option.wOptionID == itemOptionType.GetHashCode())
                {
					value += option.getDefaultValue(itemInCostume.item.itemTier, itemInCostume.item.rarity, itemInCostume.item.level);
				}
            }
        }
        catch (System.Exception) { }

        return value;
    }

	// 포션 버프 적용 수치
	public int getPotionBuff(Item.STATUS_TYPE statusType)
	{
		// Returns the buff value only while the entry exists and CheckPotionBuff says it is still
		// active; otherwise 0.
		int value = 0;
        if (potionBuffDic.ContainsKey((int)statusType) && potionBuffDic[(int)statusType].CheckPotionBuff())
        {
            value = potionBuffDic[(int)statusType].buffValue;
        }
        return value;
	}

    // 물약 대형 확률
    public int getPotionBigFishValue(Item.STATUS_TYPE statusType)
    {
        int value = 0;
        if (potionBuffDic.ContainsKey((int)statusType) && potionBuffDic[(int)statusType].CheckPotionBuff())
        {
            value = potionBuffDic[(int)statusType].buffBigFishValue;
        }
        return value;
    }

	/// <summary>
	/// Only moves upward: the current value 5 with stageSeq 3 stays 5.
	/// </summary>
	public void SetTopStageSeq(int stageSeq)
	{
		if (topStageSeq < stageSeq)
		{
			topStageSeq = stageSeq;
		}
	}

	public int GetTopStageSeq()
	{
		return topStageSeq;
	}


	public DateTime GetHookEndTime ()
	{
		return hookEndDate;
	}

	public void SetHook (int hook)
	{
		this.hook = hook;
	}

    int exten;
    
	public void SetAquariumExten(int exten)
	{
		this.exten = exten;
	}

	public int GetAquariumExten()
	{
		return exten;
	}

	public AquariumInfo getAquariumInfo()
	{
		return aquariumInfo;
	}

	/// <summary>
	/// Merges the aquarium's fish into the battle-fish inventory, replacing entries with the same
	/// myFishSeq. aquariumInfo must not be null, since fishes is read at once.
	/// </summary>
	public void setAquariumInfo(AquariumInfo aquariumInfo)
	{
		this.aquariumInfo = aquariumInfo;
		for (int i = 0; i < aquariumInfo.fishes.Count; i++)
		{
			FishInfo fishInfo = aquariumInfo.fishes[i];

			if (!instance.getBattleFishs ().ContainsKey (fishInfo.myFishSeq))
			{
				instance.getBattleFishs().Add (fishInfo.myFishSeq, fishInfo);
			}
			else
			{
				instance.getBattleFishs()[fishInfo.myFishSeq] = fishInfo;
			}
		}
	}

	public bool isAquariumFishMax()
	{
		bool result = false;

        if (aquariumInfo != null && aquariumInfo.isFishMax ())
        {
			return true;
		}
		return result;
	}

	/// <summary>
	/// The comparison is strict: 59 items plus 1 against a capacity of 60 gives 60 &gt; 60, which
	/// is false, so the inventory only counts as full once the total would pass capacity.
	/// </summary>
	public bool isMaxInventory(UserInfo.INVENTORY_TYPE invenType, int plusCount = 0)
	{
		int itemCnt = getInventoryCount(invenType) + plusCount;
		int maxInven = Instance().getMaxInventory(invenType);
		return itemCnt > maxInven;
	}

    public bool isMaxTempInventory(UserInfo.INVENTORY_TYPE invenType, int plusCount = 0)
    {
        int itemCnt = getTempInventoryCount(invenType) + plusCount;
        int maxInven = Instance().getMaxTempInventory(invenType);
        return itemCnt > maxInven;
    }

    /// <summary>
    /// For battle fish the type check always matches, so every owned fish counts. For equipment
    /// only unworn items count, so worn gear does not use capacity.
    /// </summary>
    public int getInventoryCount(UserInfo.INVENTORY_TYPE invenType)
	{
		
		int value = 0;
		if (invenType == UserInfo.INVENTORY_TYPE.BATTLE_FISH)
		{
			var exp = Instance().getBattleFishs().Values;
			List<FishInfo> itemList = new List<FishInfo>(exp);
			for (int i = 0; i < itemList.Count; i++)
			{
				FishInfo fishInfo = itemList[i];
                if (getInvenTypeToItemType((int)(Item.ITEM_TYPE.BATTLE_FISH)) == invenType)
                {
                    value++;
                }
			}
		}
		else 
		{
			var exp = Instance().getItems().Values;
			List<ItemInfo> itemList = new List<ItemInfo>(exp);
			for (int i = 0; i < itemList.Count; i++)
			{
				ItemInfo itemInfo = itemList[i];
                if (getInvenTypeToItemType(itemInfo.item.type) == invenType && itemInfo.isWear == false)
                {
					value++;
				}
			}
		}
		return value;
	}


    // 임시인벤토리
	public int getTempInventoryCount(UserInfo.INVENTORY_TYPE invenType)
    {
		// Returns the running counters rather than counting tempItemList or tempFishList, so
		// addItem's increments show up here.
		if(invenType == UserInfo.INVENTORY_TYPE.BATTLE_FISH)
		{
			return tempFishInvenCount;
		}
		else
		{
			return tempItemInvenCount;
		}
    }

	/// <summary>
	/// Counts the entries of the battle-fish dictionary one by one, so the result equals its Count.
	/// </summary>
	public int getBattleFishCount()
	{
		int value = 0;
		var exp = Instance().getBattleFishs().Values;
		List<FishInfo> itemList = new List<FishInfo>(exp);
		for (int i = 0; i < itemList.Count; i++)
		{
			value++;
		}
		return value;
	}

	/// <summary>
	/// Collects rod ids first, then costume ids, keeping each id above 0. The list holds at most
	/// four entries and can repeat an id.
	/// </summary>
	public List<int> GetUniqueOptionValue()
	{
		List<int> useUniqueOptionID = new List<int>();
		
		ItemInfo rod_itemInfo = getEquip(Item.ITEM_TYPE.ROD.GetHashCode(), 1);
		try 
		{
			if (rod_itemInfo.item.uniqueOptionID1 > 0)
			{
				useUniqueOptionID.Add(rod_itemInfo.item.uniqueOptionID1);
			}
			if (rod_itemInfo.item.uniqueOptionID2 > 0)
			{
				useUniqueOptionID.Add(rod_itemInfo.item.uniqueOptionID2);
			}
		}
		catch (System.Exception e) { }
		
		ItemInfo costume_itemInfo = getEquip(Item.ITEM_TYPE.COSTUME.GetHashCode(), 1);
		try
		{
			if (costume_itemInfo.item.uniqueOptionID1 > 0)
			{
				useUniqueOptionID.Add(costume_itemInfo.item.uniqueOptionID1);
			}
			if (costume_itemInfo.item.uniqueOptionID2 > 0)
			{
				useUniqueOptionID.Add(costume_itemInfo.item.uniqueOptionID2);
			}
		}
		catch (System.Exception e) { }
		
		return useUniqueOptionID;
	}

	public int GetBattleGrade()
    {
        return battleClass;
    }

    /// <summary>
    /// Compares for equality with 3, and getEquipBattleFishCount never goes above 3.
    /// </summary>
    public bool isEquipFullBattleFish()
    {
        if (getEquipBattleFishCount() == MAX_EQUIP_BATTLE_FISH_COUNT)
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Probes positions 1 to 3 in turn. The first out-of-range lookup throws, and the catch returns
	/// the count reached so far, so two equipped fish give 2.
	/// </summary>
	public int getEquipBattleFishCount()
	{
		int value = 0;
		
		try 
		{
			string name = Instance().getEquipBattleFish(1).GetFishName();
			value++;

			name = Instance().getEquipBattleFish(2).GetFishName();
			value++;

			name = Instance().getEquipBattleFish(3).GetFishName();
			value++;
			
			return value;
		}
		catch(Exception e)
		{
			return value;
		}
	}

	/// <summary>
	/// True only if position 1 exists, meaning at least one fish is equipped.
	/// </summary>
	public bool isEquipOneBattleFish()
	{
		try
		{
			string name1 = Instance().getEquipBattleFish(1).GetFishName();
			return true;
		}
		catch(Exception e)
		{
			return false;
		}
	}

    public bool isOpenMasterSlot()
    {
        if (topStageSeq >= MASTER_SLOT_OPEN_STAGE)
        {
            return true;
        }
        return false;
    }

    #region 버프 시스템
    // 사용되고 있는 버프리스트 업데이트
    public void updatePotionBuffList(JsonData buffList)
    {
        // Adds or replaces by buffType and never removes an entry, so buffs missing from the list
        // stay until CheckPotionBuffList clears them.
        for (int i = 0; i < buffList.Count; i++)
        {
            PotionBuff potionBuff = new PotionBuff(buffList[i]);
            if (potionBuffDic.ContainsKey(potionBuff.buffType))
            {
                potionBuffDic[potionBuff.buffType] = potionBuff;
            }
            else
            {
                potionBuffDic.Add(potionBuff.buffType, potionBuff);
            }
        }
    }

    // 버프 유지기간에 대한 체크는 화면 갱신때 되기 때문에 물약 사용중이라도 유지기간이 지나면 
    // 버프수치에 영향을 미치지 않는다. 유지기간이 지난 버프는 list에서 따로 삭제를 해준다.
    public void CheckPotionBuffList()
    {
        // The keys are copied first because removing from a Dictionary while enumerating it throws
        // InvalidOperationException.
        List<int> buffKeyList = new List<int>(potionBuffDic.Keys);
        for (int i = 0; i < buffKeyList.Count; i++)
        {
            if (!potionBuffDic[buffKeyList[i]].CheckPotionBuff())
            {
                potionBuffDic.Remove(buffKeyList[i]);
            }
        }
    }
    #endregion

	public bool isPackageBuff()
	{
        return isPackage;
	}

	/// <summary>
	/// Returns the end date of the last non-item buff in key order. With none it returns
	/// default(DateTime), which is DateTime.MinValue.
	/// </summary>
	public DateTime getPackageBuffTime()
	{
		DateTime endDate;
        endDate = new DateTime();
		List<int> buffKeyList = new List<int>(potionBuffDic.Keys);
		for (int i = 0; i < buffKeyList.Count; i++)
		{
			if(!potionBuffDic[buffKeyList[i]].isItemBuff)
			{
				endDate = potionBuffDic[buffKeyList[i]].endDate;
			}
		}

		return endDate;
	}

	/// <summary>
	/// Needs an equipped costume; the mesh name follows selectCharacter through GENDER_WOMAN.
	/// </summary>
	public string GetCharPrefabName()
	{
        if(selectCharacter == GENDER_WOMAN)
        {
            return equipCostume.item.womanMeshName;
        }
        else
        {
            return equipCostume.item.manMeshName;
        }
	}

    public void SetFBAInfo(FBAInfo fBAInfo)
    {
        this.fBAInfo = fBAInfo;
    }

    public FBAInfo GetFBAInfo()
    {
        return fBAInfo;
    }

    public void SetFBADefUserInfo(FBADefUserInfo fBADefUserInfo)
    {
        this.fBADefUserInfo = fBADefUserInfo;
    }

    public FBADefUserInfo GetFBADefUserInfo()
    {
        return fBADefUserInfo;
    }

    public void InitFBAFishInfoList()
    {
        fBAFishInfoList.Clear();
    }

    public void SetFBAFishInfo(FBAFishInfo fBAFishInfo)
    {
        fBAFishInfoList.Add(fBAFishInfo);
    }

    public List<FBAFishInfo> GetFBAFishInfoList()
    {
        return fBAFishInfoList;
    }

    public void InitFBAFishCommonOptionList()
    {
        fBAFishCommonOptoinList.Clear();
    }

    public void SetFBAFishCommonOption(ItemOption option)
    {
        fBAFishCommonOptoinList.Add(option);
    }

    public List<ItemOption> GetFBAFishCommonOptionList()
    {
        return fBAFishCommonOptoinList;
    }

    /// <summary>
    /// Counts with greater-or-equal against FishInfo.EQUIP_FISH_MAX_COUNT, while
    /// isEquipFullBattleFish checks for exactly 3.
    /// </summary>
    public bool isMaxEquipFishCount()
    {
        bool result = false;
        if(getEquipFish().Count >= FishInfo.EQUIP_FISH_MAX_COUNT)
        {
            result = true; 
        }
        return result;
    }

    public int getAddSlotPrice()
    {
        return ITEM_ADD_SLOT_PRICE_DEFAULT + (extendEquipTabCount * ITEM_ADD_SLOT_PRICE_UP);
    }

    /// <summary>
    /// Icons come from the image asset bundle by fixed names; a MONEY_TYPE without a case returns
    /// null.
    /// </summary>
    public static Sprite GetMoneyIconSprite(MONEY_TYPE type)
    {
        Sprite icon = null;
        switch (type)
        {
            case UserInfo.MONEY_TYPE.COIN:
                icon = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "fc_ic_coin"); 
                break;
            case UserInfo.MONEY_TYPE.CASH:
                icon = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "fc_ic_coral");
                break;
            case UserInfo.MONEY_TYPE.EMERALD:
                icon = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, "fc_ic_cash");
                break;
        }
        return icon;
    }

    /// <summary>
    /// 300 plus the tier of every owned battle fish: tiers 1, 2 and 3 give 306.
    /// </summary>
    public int GetFisheryViewCoinBonus()
    {
        int bonus = 300;
        var exp = instance.getBattleFishs().Keys;
        List<int> fishKeyList = new List<int>(exp);
        for (int i = 0; i < fishKeyList.Count; i++)
        {
            bonus += instance.getBattleFishs()[fishKeyList[i]].tier;
        }
        return bonus;
    }

	/// <summary>
	/// Setting the static field to null makes the next Instance() call create a new, empty
	/// UserInfo.
	/// </summary>
	public void Init()
	{
		instance = null;
	}

	/// <summary>
	/// On success this moves the guest account to the platform id through CheckUser with the GOOGLE
	/// type, reusing the context ChangeLoginPlatform saved. On failure it reports false at once.
	/// </summary>
	void HandleAuthenticated(bool success)
	{
		if (success)
		{
			string guestId = PlayerPrefs.GetString(preferenceInfo.PREFER_DEVICE_ID);
			string newId = Social.localUser.id;
			CheckUser(guestId, Social.localUser.id, LoginController.LOGIN_MENU_TYPE.GOOGLE.GetHashCode(), monoBehaviourChangeID, transformChangeID);
		}
		else
		{
            onPlatformLoginDelegate(false);
        }
	}

    /// <summary>
    /// The callback, MonoBehaviour and Transform are kept in fields because the authentication
    /// callback has no other way to reach them.
    /// </summary>
    public delegate void OnPlatformLoginDelegate(bool isSuccess);
    public OnPlatformLoginDelegate onPlatformLoginDelegate;
    MonoBehaviour monoBehaviourChangeID;
    Transform transformChangeID;
    
   
	// 플랫폼 로그인으로 계정 변경
	public void ChangeLoginPlatform(OnPlatformLoginDelegate onPlatformLoginDelegate, MonoBehaviour monoBehaviour, Transform transformChangeID)
	{
        // The fields must be set before Authenticate is called, since HandleAuthenticated reads
        // all three.
        this.monoBehaviourChangeID = monoBehaviour;
        this.transformChangeID = transformChangeID;
        this.onPlatformLoginDelegate = onPlatformLoginDelegate;

        Social.localUser.Authenticate(HandleAuthenticated);
	}

	/// <summary>
	/// Sends the guest id with the saved message version (0 when none is saved). Status 0 saves the
	/// login type, loads the user through SetUserInfo, stores the new user seq and device id, then
	/// reports true.
	/// </summary>
	public void CheckUser(string guestId, string newId, int _loginType, MonoBehaviour monoBehaviour, Transform transform)
	{
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		sendData.Add (Param.GUEST_ID, guestId);
		// The platform id is sent only when _loginType is 0.
		if(_loginType == 0)
		{
		    sendData.Add (Param.GOOGLE_ID, newId);
		}

		sendData.Add (Param.MESSAGE_VERSION, PlayerPrefs.GetInt(preferenceInfo.MESSAGE_VERSION).ToString());
		
		sendData.Add (Param.STATE, 1 + string.Empty);
		
		ServerRequest request = new ServerRequest (monoBehaviour, transform);
		request.OnDone = delegate(WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jsonData = JsonMapper.ToObject (www.text.Trim ());
				int code = -1;
				int.TryParse (jsonData [Param.STATUS].ToString (), out code);
				// Status -1, used when the status is not a number, reports nothing. Every other
				// nonzero status reports false.
				switch (code)
				{
				case -1:
					break;

				case 0:
					{
						PlayerPrefs.SetInt(preferenceInfo.PREFER_LOGIN_TYPE, _loginType.GetHashCode());
						UserInfo.Instance().SetUserInfo(jsonData);
						PlayerPrefs.SetString (preferenceInfo.PREFER_USER_SEQ, UserInfo.Instance().userSeq);
						PlayerPrefs.SetString (preferenceInfo.PREFER_DEVICE_ID, newId);

                        onPlatformLoginDelegate(true);
                        break;
                    }
				
				default:
                    onPlatformLoginDelegate(false);
                    break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
                onPlatformLoginDelegate(false);
            }
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
                onPlatformLoginDelegate(false);
            }

            // Runs after every result branch, so the progress indicator stops even for result
            // codes no branch handles.
            Statics.StopProgress();
        };
		
		
		request.POST(NetworkData.URL_CHECK_USER, sendData);
	}


    /// <summary>
    /// Each count goes up by one until it reaches its maximum and then stays there.
    /// </summary>
    public void UpdateDFEBonusCnt()
    {
        if (bonusCoinCnt < bonusCoinMaxCnt)
        {
            bonusCoinCnt++;
        }

        if (bonusExpCnt < bonusExpMaxCnt)
        {
            bonusExpCnt++;
        }
    }

    public delegate void OnItemFishMaxTutorial();
    OnItemFishMaxTutorial onItemFishMaxTutorial;
    public void SetOnItemFishMaxTutorial(OnItemFishMaxTutorial onItemFishMaxTutorial)
    {
        this.onItemFishMaxTutorial = onItemFishMaxTutorial;
    }

    /// <summary>
    /// Fires at most once per device: the PlayerPrefs flag is set before the callback runs, and it
    /// is set even when no callback is registered.
    /// </summary>
    public void CheckItemFishMaxTutorial()
    {
        if (PlayerPrefs.GetInt(preferenceInfo.ITEM_FISH_MAX_TUTORIAL, 0) == 0)
        {
            PlayerPrefs.SetInt(preferenceInfo.ITEM_FISH_MAX_TUTORIAL, 1);
            if (onItemFishMaxTutorial != null)
            {
                onItemFishMaxTutorial.Invoke();
            }
        }
    }

    /// <summary>
    /// Remaining uses, floored at 0: a max of 5 with 7 used gives 0, not -2.
    /// </summary>
    public int GetBonusCoinCnt()
    {
        int remainCnt = bonusCoinMaxCnt - bonusCoinCnt;
        if (remainCnt < 0)
        {
            remainCnt = 0;
        }
        return remainCnt;
    }

    public int GetBonusExpCnt()
    {
        int remainCnt = bonusExpMaxCnt - bonusExpCnt;
        if (remainCnt < 0)
        {
            remainCnt = 0;
        }
        return remainCnt;
    }

    /// <summary>
    /// Only packageSeq 100000 qualifies, and only while fewer than 20 bonus coins are used;
    /// IsPackageExpBonus also accepts 100001.
    /// </summary>
    public bool IsPackageCoinBonus()
    {
        if (packageSeq == 100000)
        {
            return bonusCoinCnt < 20;
        }
        return false;
    }

    public bool IsPackageExpBonus()
    {
        if (packageSeq == 100000 || packageSeq == 100001)
        {
            return bonusExpCnt < 20;
        }
        return false;
    }

    // 연속 출석일에 따른 대형 물고기 확률 보너스
    public int GetAttendanceBonus()
    {
        // The bands are checked from the top down: a streak of 6 fails the 10 and 7 checks and
        // gets 3, and a streak of 0 gets 0.
        int bonus = 0;
        if (attendanceStreak >= 10)
        {
            bonus = 5;
        }
        else if (attendanceStreak >= 7)
        {
            bonus = 4;
        }
        else if (attendanceStreak >= 5)
        {
            bonus = 3;
        }
        else if (attendanceStreak >= 3)
        {
            bonus = 2;
        }
        else if (attendanceStreak >= 1)
        {
            bonus = 1;
        }
        return bonus;
    }

    /// <summary>
    /// A MARK of "0" means not new and any other text means new. A CONTENT matching no known name
    /// changes nothing.
    /// </summary>
    public void CheckNewMark(JsonData data)
    {
        string content = data[Param.CONTENT].ToString();
        bool isNew = data[Param.MARK].ToString().Equals("0") ? false : true;

        if (content.Equals(Param.FBA_REWARD))
        {
            IsNewFBAREWARD = isNew;
        }
        else if (content.Equals(Param.MAKE))
        {
            IsNewMAKE = isNew;
        }
        else if (content.Equals(Param.THEME))
        {
            IsNewTHEME = isNew;
        }
        else if (content.Equals(Param.FISH_BOOK))
        {
            IsNewFISH_BOOK = isNew;
        }
        else if (content.Equals(Param.VIEW_REWARD))
        {
            IsNewVIEW_REWARD = isNew;
        }
        else if (content.Equals(Param.FRIEND_REQUEST))
        {
            IsNewFRIEND_REQUEST = isNew;
        }
    }

    /// <summary>
    /// Walks itemMakeList, refreshing each entry's state, and stops at the first entry of the
    /// requested type (or of any type for -1) that is possible to make. Entries after that stop are
    /// not refreshed.
    /// </summary>
    public bool IsNewMake(int type = -1)
    {
        bool isNew = false;
        for (int i = 0; i < Instance().itemMakeList.Count; i++)
        {
            ItemMakeInfo makeInfo = Instance().itemMakeList[i];
            makeInfo.RefreshMakeState();

            bool isPossible = makeInfo.makeState == ItemMakeInfo.MAKE_STATE.POSSIBLE.GetHashCode();
            if (type == -1 || type == makeInfo.itemType)
            {
                isNew = isPossible;
            }

            if (isNew)
            {
                break;
            }
        }
        return isNew;
    }

    /// <summary>
    /// One player skill's level and values. Its base value, growth and duration come from a fixed
    /// table keyed by skillSeq, and its display name from localization.
    /// </summary>
    public class SkillInfo
    {
        public int skillSeq;
        public float level;
        public string name;
        public float skillDefaultValue;
        public float upPercentValue;
        public float skillTime;

        public SkillInfo(JsonData data)
        {
            skillSeq = int.Parse(data[Param.SKILL_SEQ].ToString());
            name = Localization.Instance.Get(string.Format("skill_name_{0}", skillSeq));
            level = int.Parse(data[Param.SKILL_LEVEL].ToString());
            SetSkillValue();
        }

        public SkillInfo(int skillSeq, int skillLevel)
        {
            this.skillSeq = skillSeq;
            name = Localization.Instance.Get(string.Format("skill_name_{0}", skillSeq));
            level = skillLevel;
            SetSkillValue();
        }

        /// <summary>
        /// Skill ids 1, 2 and 4 share one value set, while 3 and 5 differ only in duration. Any
        /// other id leaves all three values at 0.
        /// </summary>
        void SetSkillValue()
        {
            switch (skillSeq)
            {
                case 1:
                case 2:
                case 4:
                    skillDefaultValue = 50f;
                    upPercentValue = 2f;
                    skillTime = 4f;
                    break;

                case 3:
                    skillDefaultValue = 25f;
                    upPercentValue = 1f;
                    skillTime = 3.5f;
                    break;

                case 5:
                    skillDefaultValue = 25f;
                    upPercentValue = 1f;
                    skillTime = 4f;
                    break;
            }
        }

        /// <summary>
        /// Level 10 gives (10 + 5) * 0.01 = 0.15.
        /// </summary>
        public float ability
        {
            get { return (level + 5f) * 0.01f; }
        }

        // 레벨 5 단위로 필요한 스킬 포인트가 1씩 증가 (최대 10)
        public int levelUpPoint
        {
            // Returns the largest point from 10 down to 2 whose threshold (point - 1) * 5 the
            // level meets; levels 0 to 4 get 1 and negatives get 0. Level 12 meets the 10
            // threshold, so it costs 3.
            get
            {
                if (level < 0f)
                {
                    return 0;
                }

                for (int point = 10; point > 1; point--)
                {
                    if (level >= (point - 1) * 5f)
                    {
                        return point;
                    }
                }
                return 1;
            }
        }

        /// <summary>
        /// The localized template for this skill is formatted with GetSkillPercent as its first
        /// argument.
        /// </summary>
        public string PrintDescrition()
        {
            string key = "skill_description_" + skillSeq;
            return string.Format(Localization.Instance.Get(key), GetSkillPercent());
        }

        /// <summary>
        /// Grows linearly from level 1: skill 1 at level 5 gives 50 + 2 * 4 = 58.
        /// </summary>
        public float GetSkillPercent()
        {
            return skillDefaultValue + upPercentValue * (level - 1f);
        }
    }
}
