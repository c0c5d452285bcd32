/*
 * Holds another player's profile as parsed from a server JSON response and derives their stats
 * from it for display. SetUserInfo is the entry point: it reads base values, clears the previous
 * inventory and equipment, loads inventory and battle fish with setInvenData, then copies worn
 * items into the equip fields with setMyItem, so later getters see only the newest user. Each stat
 * getter adds a base value to fixed contributions from particular equipped items and to option
 * values summed over the rod and costume; an empty equip slot adds nothing because each lookup
 * runs inside its own caught try. getFishingGrade combines those stats into one score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class VisitUserInfo {
	//userData
	private static VisitUserInfo _instance;
	public int fishingPower;
	private string _userSeq;
	public string nickName;
	public int selectCharacter;
	private bool _isGetWoman;
	public int atk;
	public int str;
	public int dex;
	public int critical;
	public int level;
	public float exp;
	public float levelUpExp;
	public ItemInfo equipRod;
	public ItemInfo equipCostume;	//코스튬
	public ItemInfo equipLine;
	public ItemInfo equipLure;
	public ItemInfo equipMaster;
	public ItemInfo equipBattleFish1;
	public ItemInfo equipBattleFish2;
	public ItemInfo equipBattleFish3;
	private AquariumInfo aquariumInfo;
	/// <summary>
	/// Inventory keyed by item sequence; filled by setInvenData and scanned by setMyItem.
	/// </summary>
	private Dictionary<int, ItemInfo> playerItemInfoDictionary = new Dictionary<int, ItemInfo> ();
	/// <summary>
	/// Battle fish keyed by their position in the server list, not by item sequence.
	/// </summary>
	private Dictionary<int, ItemInfo> battleFishDictionary = new Dictionary<int, ItemInfo> ();
	private Dictionary<int, ItemInfo> equipDictionary = new Dictionary<int, ItemInfo> ();
	public VisitUserInfo ()
	{
	}
	public static VisitUserInfo Instance {
		get {
			if (_instance == null) {
				_instance = new VisitUserInfo ();
			}
			return _instance;
		}
	}
	/// 유저 시퀸스
	public string userSeq {
		get {
			return _userSeq;
		}
		set {
			_userSeq = value;
		}
	}
	public bool isGetWoman {
		get {
			return _isGetWoman;
		}
		set {
			_isGetWoman = value;
		}
	}
	public void SetUserInfo (JsonData data)
	{
		// Base profile fields come from the nested user-info object of the response.
		JsonData userInfo = data [Param.USER_INFO];
		userSeq = userInfo [Param.USER_SEQ].ToString ();
		nickName = userInfo [Param.NICKNAME].ToString ();
		// int.Parse throws on a non-integer field, and userSeq and nickName are already
		// overwritten by then. Any value other than GENDER_WOMAN is stored as 1.
		selectCharacter = int.Parse (userInfo [Param.CHOOSE_CHARACTER].ToString ());
		if (selectCharacter != UserInfo.GENDER_WOMAN.GetHashCode ()) {
			selectCharacter = 1;
		}
		fishingPower = int.Parse (userInfo [Param.FISHING_POWER].ToString ());
		level = int.Parse (userInfo [Param.LEVEL].ToString ());
		// Experience values are parsed as integers and then widened to float.
		exp = int.Parse (userInfo [Param.EXP].ToString ());
		levelUpExp = int.Parse (userInfo [Param.TOTAL_EXP].ToString ());
		atk = int.Parse (userInfo [Param.ATK].ToString ());
		str = int.Parse (userInfo [Param.STR].ToString ());
		dex = int.Parse (userInfo [Param.DEX].ToString ());
		critical = int.Parse (userInfo [Param.CRI].ToString ());
	    
	    
		// Clearing both dictionaries and nulling every equip field first keeps a previously loaded
		// user's gear out of this profile.
		getItems ().Clear ();
		getBattleFishs ().Clear ();
		equipRod = null;
		equipCostume = null;
		equipLine = null;
		equipLure = null;
		equipMaster = null;
		equipBattleFish1 = null;
		equipBattleFish2 = null;
		equipBattleFish3 = null;
		setInvenData (data);
		// Must follow setInvenData, since it only scans what that call put in the dictionaries.
		setMyItem ();

		SetAquarium (data);
	}
	//인벤토리 아이템
	public Dictionary<int, ItemInfo> getItems ()
	{
		return playerItemInfoDictionary;
	}
	//출전물고기
	public Dictionary<int, ItemInfo> getBattleFishs ()
	{
		return battleFishDictionary;
	}
	/// <summary>
	/// Battle fish take the first empty of three slots, so a fourth worn fish is dropped; other
	/// listed types overwrite their single slot, and unlisted types change nothing.
	/// </summary>
	public void setEquip (ItemInfo itemInfo)
	{
		switch ((Item.ITEM_TYPE)
		       itemInfo.item.type) { 
		case Item.ITEM_TYPE.BATTLE_FISH:
			if (equipBattleFish1 == null) {
				equipBattleFish1 = itemInfo;
			} else if (equipBattleFish2 == null) {
				equipBattleFish2 = itemInfo;
			} else if (equipBattleFish3 == null) {
				equipBattleFish3 = itemInfo;
			}
			break;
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
		}
	}

	/// <summary>
	/// The slot is chosen by the first argument's type and receives the second, which may be null
	/// to empty it; battle fish have no case here.
	/// </summary>
	public void setEquip (ItemInfo itemInfoType, ItemInfo itemInfo)
	{
		switch ((Item.ITEM_TYPE)
			itemInfoType.item.type) { 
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
		}
	}

	/// <summary>
	/// index matters only for battle fish, where 1 to 3 select a slot and any other value yields
	/// null; unlisted types also return null.
	/// </summary>
	public ItemInfo getEquip (int itemType, int index)
	{
		ItemInfo itemInfo = null;
		switch ((Item.ITEM_TYPE)
		       itemType) { 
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
		case Item.ITEM_TYPE.BATTLE_FISH: 
			if (index == 1) {
				itemInfo = equipBattleFish1;
			} else if (index == 2) {
				itemInfo = equipBattleFish2;
			} else if (index == 3) {
				itemInfo = equipBattleFish3;
			}
			break;
		}
		return itemInfo;
	}

	public ItemInfo getEquip (int itemType)
	{
		// Index 1 only affects battle fish, so this returns the first battle fish for that type.
		return getEquip (itemType, 1);
	}
	/// <summary>
	/// Returns worn items in the order rod, costume, line, lure, master; a null slot throws inside
	/// its own try and is skipped, and battle fish are never included.
	/// </summary>
	public List<ItemInfo> getAllEquipItemInfo ()
	{
		List<ItemInfo> itemlist = new List<ItemInfo> ();

		try {
			if (equipRod.isWear) {
				itemlist.Add (equipRod);
			}
		} catch (Exception e) {
		}
		try {
			if (equipCostume.isWear) {
				itemlist.Add (equipCostume);
			}
		} catch (Exception e) {
		}
		try {
			if (equipLine.isWear) {
				itemlist.Add (equipLine);
			}
		} catch (Exception e) {
		}
		try {
			if (equipLure.isWear) {
				itemlist.Add (equipLure);
			}
		} catch (Exception e) {
		}
		try {
			if (equipMaster.isWear) {
				itemlist.Add (equipMaster);
			}
		} catch (Exception e) {
		}

		return itemlist;
	}
	public ItemInfo getEquipRod ()
	{
		return getEquip (Item.ITEM_TYPE.ROD.GetHashCode ());
	}

	public ItemInfo getEquipCostume ()
	{
		return getEquip (Item.ITEM_TYPE.COSTUME.GetHashCode ());
	}


	/// <summary>
	/// 장비중인 출전물고기
	/// </summary>
	/// <returns>The equip battle fish.</returns>
	public ItemInfo getEquipBattleFish (int index)
	{
		return getEquip (Item.ITEM_TYPE.BATTLE_FISH.GetHashCode (), index);
	}
	public void setInvenData (JsonData data)
	{
		// Entries whose itemSeq is missing from ItemDatabase are dropped; kept ones swap their
		// Item for the database copy, and a repeated sequence replaces the earlier entry.
		if (data.Keys.Contains (Param.INVEN_LIST)) {
			JsonData itemList = data [Param.INVEN_LIST];
			for (int i = 0; i < itemList.Count; i++) {
				ItemInfo itemInfo = new ItemInfo (itemList [i]);
				if (ItemDatabase.Instance.GetAllItemDictionary ().ContainsKey (itemInfo.item.itemSeq)) {
					itemInfo.item = ItemDatabase.Instance.GetAllItemDictionary () [itemInfo.item.itemSeq];
					if (!getItems ().ContainsKey (itemInfo.item.itemSeq)) {
						getItems ().Add (itemInfo.item.itemSeq, itemInfo);
					} else {
						getItems () [itemInfo.item.itemSeq] = itemInfo;
					}
				}
			}
		}
		if (data.Keys.Contains (Param.BATTLE_FISH_LIST)) {
			JsonData battleItemList = data [Param.BATTLE_FISH_LIST];
			for (int i = 0; i < battleItemList.Count; i++) {
				ItemInfo itemInfo = new ItemInfo ();
				itemInfo.setBattleFishItem (battleItemList [i]);
				// The indexer adds or overwrites by list position i, so a shorter list leaves
				// nothing stale only because SetUserInfo cleared the dictionary first.
				getBattleFishs () [i] = itemInfo;
			}
		}
	}

	/// 착용중인 아이템 찾기 
	public void setMyItem ()
	{
		// Every worn entry of both dictionaries goes to setEquip, which picks the slot by item
		// type.
		List<int> itemIndexList = new List<int> (getItems ().Keys);
		for (int i = 0; i < itemIndexList.Count; i++) {
			ItemInfo itemInfo = getItems () [itemIndexList [i]];
			if (itemInfo.isWear) {
				setEquip (itemInfo);
			}
		}
		List<int> battleIndexList = new List<int> (getBattleFishs ().Keys);
		for (int i = 0; i < battleIndexList.Count; i++) {
			ItemInfo itemInfo = getBattleFishs () [battleIndexList [i]];
			if (itemInfo.isWear) {
				setEquip (itemInfo);
			}
		}
	}
	/// 해당 아이템의 고유옵션 아이디 리스트를 구함
	/// 레드색으로 보여주는 유니크 옵션
	public List<int> GetUniqueOptionList ()
	{
		return GetUniqueOptionValue ();
	}
	/// <summary>
	/// Collects unique option IDs above zero from the rod, then the costume; a missing item throws
	/// on first access and adds nothing. For example a rod with IDs 5 and 0 and no costume gives
	/// [5].
	/// </summary>
	public List<int> GetUniqueOptionValue ()
	{
		List<int> uniqueOptionList = new List<int> ();
		ItemInfo rod = equipRod;
		try {
			if (rod.item.uniqueOptionID1 > 0) {
				uniqueOptionList.Add (rod.item.uniqueOptionID1);
			}
			if (rod.item.uniqueOptionID2 > 0) {
				uniqueOptionList.Add (rod.item.uniqueOptionID2);
			}

		} catch (Exception e) {
		}
		ItemInfo costumeInfo = equipCostume;
		try {
			if (costumeInfo.item.uniqueOptionID1 > 0) {
				uniqueOptionList.Add (costumeInfo.item.uniqueOptionID1);
			}
			if (costumeInfo.item.uniqueOptionID2 > 0) {
				uniqueOptionList.Add (costumeInfo.item.uniqueOptionID2);
			}
		
		} catch (Exception e) {
		}
		return uniqueOptionList;
	}
	//캐릭터 이름
	public static string getCharecterName (int character)
	{
		// Only 1 and 2 have names; any other value returns an empty string.
		switch (character) {
		case 1:
			return "리키";
		case 2:
			return "스텔라";
		}
		return string.Empty;
	}
	/// 해당 시퀸스 번호의 아이템 아이콘을 구한다다
	public Sprite GetItemIcon (int itemSeq)
	{
		Sprite icon = null;
		// Returns null for an unknown itemSeq; otherwise the icon is fetched with argument 1.
		if (ItemDatabase.Instance.GetAllItemDictionary ().ContainsKey (itemSeq)) {
			icon = ItemDatabase.Instance.GetAllItemDictionary () [itemSeq].getIconSprite (1);
		}

		return icon;
	}

	/// 어선력 구하기
	public int getFishingGrade ()
	{
		int fishingGrade = 0;
		fishingGrade = (int)(getAtk () *
		(getCritical () / 100f * (150f + getCriticalDamage ()) / 100f +
		(1f - getCritical () / 100f) + getAddDamage ()) * (1f + getReelSpeed () / 100f + (getStr () + getDex ()) / 300f + getFishingLineLength () / 200f));
		return (int)fishingGrade;
	}
	//공격력
	public int getAtk ()
	{
		int total = 0;
		int userAtk = 0;
		int firstItemAtk = 0;
		int secondItemAtk = 0;
		int firstRandomOptionValue = 0;
		int secondRandomOptionValue = 0;
		// Base atk plus the rod's attack, the master item's attack and ATTACK options on the rod
		// and costume; secondRandomOptionValue stays 0.
		userAtk = atk;
		// Each equipped item is read in its own try, so a null slot contributes 0 without skipping
		// the others.
		try {
			firstItemAtk = equipRod.GetAttack ();
		} catch (Exception e) {
		}
		try {
			secondItemAtk = equipMaster.GetMasterAttack ();
		} catch (Exception e) {
		}
		firstRandomOptionValue = (int)getRandomOptionValue (ItemOption.OPTION_TYPE_ID.ATTACK);
		total = userAtk + firstItemAtk + secondItemAtk + firstRandomOptionValue + secondRandomOptionValue;
		return total;
	}
	//근력
	public int getStr ()
	{
		int total = 0;
		int userStr = 0;
		int firstItemStr = 0;
		int secondItemStr = 0;
		int thirdItemStr = 0;
		int firstRandomOptionValue = 0;
		int secondRandomOptionValue = 0;
		userStr = str;
		try {
			// Rod and costume power are cast to int, dropping fractions before the sum.
			firstItemStr = (int)equipRod.GetPower ();
		} catch (Exception e) {
		}
		try {
			secondItemStr = (int)equipCostume.GetPower ();
		} catch (Exception e) {
		}
		try {
			thirdItemStr = equipMaster.GetMasterPower ();
		} catch (Exception e) {
		}
		secondRandomOptionValue = 0;
		total = userStr + firstItemStr + secondItemStr + thirdItemStr + firstRandomOptionValue + secondRandomOptionValue;
		return total;
	}

	//민첩성
	public int getDex ()
	{
		int total = 0;
		int userDex = 0;
		int firstItemDex = 0;
		int secondItemDex = 0;
		int thirdItemDex = 0;
		// Base dex plus the costume's dex, truncated to int, and the master item's dex.
		userDex = dex;
		try {
			firstItemDex = (int)equipCostume.GetDex ();
		} catch (Exception e) {
		}
		try {
			secondItemDex = equipMaster.GetMasterDex ();
		} catch (Exception e) {
		}
		total = userDex + firstItemDex + secondItemDex + thirdItemDex;
		return total;
	}
	//감기속도, 감기속도 증가, 최대리일릿 유지
	public float getReelSpeed ()
	{
		float total = 0;
		float userReelSpeed = 0;
		float firstItemReelSpeed = 0;
		float secondItemReelSpeed = 0;
		// Reel speed comes only from REEL_SPEED options on the rod and costume; no user base value
		// is added.
		userReelSpeed = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.REEL_SPEED);
		total = userReelSpeed + firstItemReelSpeed + secondItemReelSpeed;
		return total;
	}
	//치명타확률
	public float getCritical ()
	{
		float total = 0;
		float userCri = 0;
		float firstItemCri = 0;
		float secondItemCri = 0;
		float thirdItemCri = 0;
		float fourthItemCri = 0;
		float achievementCri = 0;
		// Base critical plus the master bonus, the costume bonus truncated to int, and CRITICAL
		// options.
		userCri = critical;
		try {
			firstItemCri = equipMaster.GetMasterCriUp ();
		} catch (Exception e) {
		}
		try {
			fourthItemCri = (int)equipCostume.GetCriUp ();
		} catch (Exception e) {
		}
		secondItemCri = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.CRITICAL);
		total = userCri + firstItemCri + secondItemCri + thirdItemCri + fourthItemCri + achievementCri;
		return total;
	}
	//치명타피해량
	public float getCriticalDamage ()
	{
		float total = 0;
		// Starts at 150, then adds the master bonus, the lure bonus truncated to int, and
		// CRITICAL_DAMAGE options.
		float DefaultCriticalDamage = 150;
		float firstItemCriDam = 0;
		float secondItemCriDam = 0;
		float thirdItemCriDam = 0;
		float fourthItemCriDam = 0;
		float fifthItemCriDam = 0;
		float achievementCriDam = 0;
		try {
			firstItemCriDam = equipMaster.GetMasterCriDmgUp ();
		} catch (Exception e) {
		}
		try {
			fifthItemCriDam = (int)equipLure.GetCriDmgUp ();
		} catch (Exception e) {
		}
		secondItemCriDam = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.CRITICAL_DAMAGE);
		thirdItemCriDam = 0;
		total = DefaultCriticalDamage + firstItemCriDam + secondItemCriDam + thirdItemCriDam + fourthItemCriDam + fifthItemCriDam + achievementCriDam;
		return total;
	}
	//추가데미지
	public int getAddDamage ()
	{
		int total = 0;
		int userRodCri = 0;
		int firstItemCri = 0;
		int achievementCri = 0;
		// The float option sum is truncated toward zero.
		userRodCri = (int)getNormalOptionValue (ItemOption.OPTION_TYPE_ID.ADD_DAMAGE);
		total = userRodCri + firstItemCri + achievementCri;
		return total;
	}
	//큰물고기 확률 증가
	public int getBigFishRate ()
	{
		int total = 0;
		int userBigFish = 0;
		int firstItemBigFish = 0;
		int secondItemBigFish = 0;
		secondItemBigFish = (int)getNormalOptionValue (ItemOption.OPTION_TYPE_ID.BIG_FISH);
		total = userBigFish + firstItemBigFish + secondItemBigFish;
		return total;
	}
	//낚싯줄 길이
	public int getFishingLineLength ()
	{
		int total = 0;
		int userLine = 0;
		int firstItemLine = 0;
		int secondItemLine = 0;
		int thirdItemLine = 0;
		try {
			// Length comes from the equipped line and the master item, each truncated to int;
			// there is no base value.
			firstItemLine = (int)equipLine.GetLineLength ();
		} catch (Exception e) {
		}
		try {
			secondItemLine = (int)equipMaster.GetMasterLineLength ();
		} catch (Exception e) {
		}
		thirdItemLine = 0;
		total = userLine + firstItemLine + secondItemLine + thirdItemLine;
		return total;
	}

	/// 풀력 옵션 강화 
	public float GetPull ()
	{
		var total = 0f;
		// Pull, coin bonus and experience bonus each come only from matching options on the rod
		// and costume.
		var secondItemAdd = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.PULL);
		total = secondItemAdd;
		return total;
	}
	/// 코인보너스
	public float GetCoinBonus ()
	{
		var total = 0f;
		var firstItemAdd = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.COIN_BONUS);
		var secondItemAdd = 0f;
		total = firstItemAdd + secondItemAdd;
		return total;
	}
	/// 경험치 보너스
	public float GetExpBonus ()
	{
		var total = 0f;
		var addFame = getNormalOptionValue (ItemOption.OPTION_TYPE_ID.EXP_BONUS);
		total = addFame;
		return total;
	}
	/// <summary>
	/// Same computation as getNormalOptionValue: sums getDefaultValue over every rod, then costume,
	/// option whose wOptionID equals the enum's integer value, using that item's tier, rarity and
	/// level.
	/// </summary>
	public float getRandomOptionValue (ItemOption.OPTION_TYPE_ID itemOptionType)
	{
		var total = 0f;
		ItemInfo rod = equipRod;
		try {
			for (int i = 0; i < rod.item.optionInfoNomal.Count; i++) {
				ItemOption optionInfo = rod.item.optionInfoNomal [i];
				if (optionInfo.wOptionID == itemOptionType.GetHashCode ()) {
					total += optionInfo.getDefaultValue (rod.item.itemTier, rod.item.rarity, rod.item.level);
				}
			}
		} catch (Exception e) {
		}
		ItemInfo costum = equipCostume;
		try {
			for (int i = 0; i < costum.item.optionInfoNomal.Count; i++) {
				ItemOption optionInfo = costum.item.optionInfoNomal [i];
				if (optionInfo.wOptionID == itemOptionType.GetHashCode ()) {
					total += optionInfo.getDefaultValue (costum.item.itemTier, costum.item.rarity, costum.item.level);
				}
			}
		
		} catch (Exception e) {
		}
		return total;
	}
	public AquariumInfo getAquariumInfo ()
	{
		return aquariumInfo;
	}
	public void setAquariumInfo (AquariumInfo aquariumInfo)
	{
		this.aquariumInfo = aquariumInfo;
	}
	public bool isAquariumFishMax ()
	{
		// Needs aquariumInfo to be set; the result equals aquariumInfo.isFishMax().
		bool isFishMax = true;
		if (!aquariumInfo.isFishMax ()) {
			return false;
		}
		return isFishMax;
	}
	/// 출전물고기 장착 여부
	public bool isEquipOneBattleFish ()
	{
		try {
			// Reads the UserInfo singleton, not this object; returns true only if fetching the
			// first battle fish's name completes, and any exception gives false.
			string fishName = UserInfo.Instance ().getEquipBattleFish (1).GetFishName ();
			return true;
		} catch (Exception e) {
			return false;
		}
	}
	public void SetAquarium (JsonData data)
	{
		// Loads every AquariumInfo asset under the Resources folder FishTanks into a local list;
		// data is not read here, and aquariumInfo changes only through setAquariumInfo.
		List<AquariumInfo> aquariumInfoList = new List<AquariumInfo> (Resources.LoadAll<AquariumInfo> ("FishTanks"));
	}
	/// <summary>
	/// A matching option appearing twice on one item counts twice; a missing rod or costume throws
	/// inside its try and adds nothing.
	/// </summary>
	public float getNormalOptionValue (ItemOption.OPTION_TYPE_ID itemOptionType)
	{
		var total = 0f;
		ItemInfo rod = equipRod;
		try {
			for (int i = 0; i < rod.item.optionInfoNomal.Count; i++) {
				ItemOption optionInfo = rod.item.optionInfoNomal [i];
				if (optionInfo.wOptionID == itemOptionType.GetHashCode ()) {
					total += optionInfo.getDefaultValue (rod.item.itemTier, rod.item.rarity, rod.item.level);
				}
			}
		} catch (Exception e) {
		}
		ItemInfo costum = equipCostume;
		try {
			for (int i = 0; i < costum.item.optionInfoNomal.Count; i++) {
				ItemOption optionInfo = costum.item.optionInfoNomal [i];
				if (optionInfo.wOptionID == itemOptionType.GetHashCode ()) {
					total += optionInfo.getDefaultValue (costum.item.itemTier, costum.item.rarity, costum.item.level);
				}
			}
		} catch (Exception e) {
		}
		return total;
	}
}
