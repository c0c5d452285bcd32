/*
 * Holds one item's catalog data and per-instance state, and turns it into display text, icons and
 * stat values. A string row from the item table fills every field by column position. A JSON
 * object fills only the keys it carries, then copies image, rod texture, material seq and option
 * IDs from the ItemDatabase entry with the same itemSeq. Both loaders turn nonzero option IDs into
 * ItemOption entries and pick a tier background from ItemBgManager. For battle fish (type 100),
 * setBattleFish must run before SetItemInfo. Getters and print methods read the generic
 * data1–data6 slots, whose meaning depends on type.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class Item:MonoBehaviour
{
	/// <summary>
	/// Categories stored in the int field type. ROD starts at 1 and each later member counts up by
	/// one, so LINE is 2, LURE 3, COSTUME 4, MASTER 5, USE_ITEM 7 and POINT_USER_ITEM 17, while
	/// BATTLE_FISH jumps to 100. Code compares type both to these members and to bare numbers such
	/// as 1 and 4, so renumbering members breaks those checks.
	/// </summary>
	public enum ITEM_TYPE
	{
		ROD = 1,
		LINE,
		LURE,
		COSTUME,
		MASTER,
		LINE_POWERUP_ITEM,
		USE_ITEM,
		MAKE_ITEM,
		BOX_ITEM,
		QUEST_ITEM,
		ROD_UPGRADE_ITEM,
		MASTER_UPGRADE_ITEM,
		BATTLE_FISH_TICKET_ITEM,
		ETC,
		LURE_POWERUP_ITEM,
		COLLECT_ITEM,
		POINT_USER_ITEM,
		ROD_POWERUP_ITEM,
		ROD_EVOLUTION_ITEM,
		MASTER_POWERUP_ITEM,
		MASTER_EVOLUTION_ITEM,
		HOOK,
		BULLET,
		
		BATTLE_FISH = 100,		
	};
	
	public enum ITEM_TIER
	{
		NOMAL = 1,
		MAGIC = 2,
		RARE = 3,
		EPIC = 4,
		UNIQUE = 5,
		LEGEND = 6,		
	};
	
	/// <summary>
	/// Selects which data slot getStatus reads and which stat GetPotionBuffType reports, from
	/// ATTACK as data1 through CRI as data6.
	/// </summary>
	public enum STATUS_TYPE
	{
		ATTACK = 1,
		LINE_LENGTH,
		CRI_DMG,
		STR,
		DEX,
		CRI,
	};

	public int exp = 0;//강화 경험치
	
	public int level = 1;//강화레벨
	public int itemSeq;//아이템 고유번호
	public int type;//아이템 종류
	public string itemName;//아이템 이름
	public string description;//아이템 설명
	
	public int storeSellState;//상점판매=>0.판매,1.광고보고 판매,2.미판매
	/// <summary>
	/// The two loaders read opposite encodings: the JSON path sets this true when STORE_SELL is 1,
	/// the string-row path when its column is 0.
	/// </summary>
	public bool isStoreSell = false;//상점 판매 여부
	public int sellCoinCost = 0;//판매시 코인
	public int buyCoinCost = 0;//코인 가격
	public int buyCashCost = 0;//캐시 가격
	public int buyCostEmerald = 0;//에메랄드
	
	public int itemTier = 0;//아이템 등급(기본)
	public int rarity = 0;//희귀(추가) 옵션
	
	public int amount = 0;//제작에 필요한 재료의 수
	public int changeItemSeq = 0;//재료에 해당하는 아이템의 seq
	public int changeLvLimit = 0;//해당 아이템 최대 레벨
	public int upgradeExp = 0; // 강화 경험치
	
	public int stackAmount = 0;//최대치(갯수)
	public bool checkRetition = false;//0.미보존형, 1.보존형
	
	/// <summary>
	/// Generic stat slots whose meaning depends on type: data1 attack, data2 line length, data3
	/// critical damage or big-fish bonus, data4 power, data5 dex, data6 critical or hook count.
	/// data7 and data8 are filled only from string rows and are read nowhere in this class.
	/// </summary>
	public int data1 = 0;
	public int data2 = 0;
	public int data3 = 0;
	public int data4 = 0;
	public int data5 = 0;
	public int data6 = 0;
	public int data7 = 0;
	public int data8 = 0;
	
	/// <summary>
	/// Option IDs where 0 means empty. Each nonzero ID becomes one ItemOption in optionInfoNomal or
	/// optionInfoUnique, so a list index differs from the slot number when an earlier slot is 0.
	/// </summary>
	public int normalOptionID1 = 0;
	public int normalOptionID2 = 0;
	public int normalOptionID3 = 0;
	public int uniqueOptionID1 = 0;
	public int uniqueOptionID2 = 0;
	
		
	public int remainTime = 0;//제공 시간
	
	/// <summary>
	/// Cached result of the last getIconSprite call or battle fish icon assignment.
	/// </summary>
	private Sprite iconSprite= null;
	Sprite womanIconSprite;
	[HideInInspector]
	public Sprite iconBg= null;//아이템 색상별 베타 백그라운드	
	public string imageName = "";//이미지 이름
	public string characterName = "";//착용시 필요한 캐릭터 이름
	
	public string manMeshName="";//의상용 성별별 의상 mesh
	public string womanMeshName="";//의상용 성별별 의상 mesh
	public string meshName="";
	public Texture textureRod;
	
	/// <summary>
	/// Localization key tried first by getPrintName; an empty value falls back to the database
	/// entry or itemName.
	/// </summary>
	public string text_id = "";
	
	[HideInInspector]
	public FishInfo battleFishInfo;
	
	/// <summary>
	/// The loaders append to these lists, while setNomalOption and setUniqueOption clear them
	/// first.
	/// </summary>
	public List<ItemOption> optionInfoNomal = new List<ItemOption>();
	public List<ItemOption> optionInfoUnique = new List<ItemOption>();
	
	public Item()
	{
		
	}
	
	public Item(JsonData data)
	{
		// Needs the ItemDatabase and ItemBgManager instances ready, since SetItemInfo reads both.
		SetItemInfo(data);
	}	
	
	public Item(string[] data)
	{
		SetItemInfo(data);
	}

	/// <summary>
	/// Only ITEM_SEQ is required; every other key is optional and, when absent, leaves the field at
	/// its current value. Each value goes through ToString and int.Parse, so a numeric value or
	/// numeric string works, but non-numeric text throws FormatException.
	/// </summary>
	public void SetItemInfo(JsonData data)
	{
		itemSeq = int.Parse(data[Param.ITEM_SEQ].ToString());		
		
		if(data.Keys.Contains(Param.ITEM_TYPE))			
			type = int.Parse(data[Param.ITEM_TYPE].ToString());
		
		if(data.Keys.Contains(Param.ITEM_NAME))			
			itemName = data[Param.ITEM_NAME].ToString();
		
		if(data.Keys.Contains(Param.DESCRIPTION))
			description = data[Param.DESCRIPTION].ToString();		
		
		if(data.Keys.Contains(Param.STORE_SELL))
			isStoreSell = int.Parse(data[Param.STORE_SELL].ToString()) == 1? true : false;
		
		if(data.Keys.Contains(Param.SELL_COIN))
			sellCoinCost = int.Parse(data[Param.SELL_COIN].ToString());		
		
		if(data.Keys.Contains(Param.COIN))
			buyCoinCost = int.Parse(data[Param.COIN].ToString());
		
		if(data.Keys.Contains(Param.CASH))
			buyCashCost = int.Parse(data[Param.CASH].ToString());
		
		if(data.Keys.Contains(Param.EMERALD))
			buyCostEmerald = int.Parse(data[Param.EMERALD].ToString());		
		
		if(data.Keys.Contains(Param.ITEM_LV))
			itemTier = int.Parse(data[Param.ITEM_LV].ToString());
		
		if(data.Keys.Contains(Param.RARITY))
			rarity = int.Parse(data[Param.RARITY].ToString());
		
		if(data.Keys.Contains(Param.STACK_AMOUNT))
			stackAmount = int.Parse(data[Param.STACK_AMOUNT].ToString());
		
		if(data.Keys.Contains(Param.AMOUNT))
			amount = int.Parse(data[Param.AMOUNT].ToString());	
		
		if(data.Keys.Contains(Param.DATA1))
			data1 = int.Parse(data[Param.DATA1].ToString());
		
		if(data.Keys.Contains(Param.DATA2))
			data2 = int.Parse(data[Param.DATA2].ToString());
		
		if(data.Keys.Contains(Param.DATA3))
			data3 = int.Parse(data[Param.DATA3].ToString());
		
		if(data.Keys.Contains(Param.DATA4))
			data4 = int.Parse(data[Param.DATA4].ToString());
		
		if(data.Keys.Contains(Param.DATA5))
			data5 = int.Parse(data[Param.DATA5].ToString());
		
		if(data.Keys.Contains(Param.DATA6))
			data6 = int.Parse(data[Param.DATA6].ToString());
		
		// The database entry supplies catalog data the JSON lacks. If the seq is not in the
		// dictionary, image, options and material seq keep their defaults and no icon is loaded
		// here.
		if(ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(itemSeq))
		{
			Item 	itemInfo		= ItemDatabase.Instance.GetAllItemDictionary()[itemSeq];
			imageName				= itemInfo.imageName;
			
			// Must come after imageName is copied and type parsed, because loadIconSprite builds
			// the asset name from both.
			iconSprite				= getIconSprite(UserInfo.Instance().selectCharacter);
			
			// 1 is ITEM_TYPE.ROD.
			if(type == 1)
			{
				textureRod				= itemInfo.textureRod;
			}
			
			//재료에 해당하는 아이템의 seq
			changeItemSeq			= itemInfo.changeItemSeq;
			
			normalOptionID1			= itemInfo.normalOptionID1;
			if(normalOptionID1 != 0)
			{
				// Appends to whatever the list already holds; to rebuild from the ID fields use
				// setOptions, which clears first.
				optionInfoNomal.Add(ItemOption.getItemOption(normalOptionID1, false));
			}
			
			normalOptionID2			= itemInfo.normalOptionID2;
			if(normalOptionID2 != 0)
			{
				optionInfoNomal.Add(ItemOption.getItemOption(normalOptionID2, false));
			}

			normalOptionID3			= itemInfo.normalOptionID3;
			if(normalOptionID3 != 0)
			{
				optionInfoNomal.Add(ItemOption.getItemOption(normalOptionID3, false));
			}

			uniqueOptionID1			= itemInfo.uniqueOptionID1;
			if(uniqueOptionID1 != 0)
			{
				optionInfoUnique.Add(ItemOption.getItemOption(uniqueOptionID1, false));
			}

			uniqueOptionID2			= itemInfo.uniqueOptionID2;
			if(uniqueOptionID2 != 0)
			{
				optionInfoUnique.Add(ItemOption.getItemOption(uniqueOptionID2, false));
			}
			
		}
		
		
		
		// GetHashCode on an int-backed enum yields its value, here 100. battleFishInfo must
		// already be set by setBattleFish, since its tier picks the background.
		if(type == ITEM_TYPE.BATTLE_FISH.GetHashCode())
		{			
			iconBg = ItemBgManager.Instance.GetFishBg(battleFishInfo.getBattleFishTier());
		}
		else
		{
			iconBg  				= ItemBgManager.Instance.GetBg(itemTier);
		}
		
		if(data.Keys.Contains(Param.ENCHANT))
			exp 					= int.Parse(data[Param.ENCHANT].ToString());
		
		if(data.Keys.Contains(Param.ENCHANT_LV))
			level					= int.Parse(data[Param.ENCHANT_LV].ToString());
		
		if(data.Keys.Contains(Param.UPGRADE_EXP))
			upgradeExp 				= int.Parse(data[Param.UPGRADE_EXP].ToString());
	}
	
	/// <summary>
	/// Turns this Item into a battle fish from a JSON fish record. type becomes 100, a FishInfo is
	/// built, and the icon and tier background are resolved once and written back into the FishInfo
	/// so both hold the same sprites.
	/// </summary>
	public void setBattleFish(JsonData data)
	{
		type 						= ITEM_TYPE.BATTLE_FISH.GetHashCode();
		
		battleFishInfo				= new FishInfo(data);
		iconSprite					= battleFishInfo.GetFishIcon();
		battleFishInfo.iconSprite	= iconSprite;
		
		
		iconBg 					= ItemBgManager.Instance.GetFishBg(battleFishInfo.getBattleFishTier());
		battleFishInfo.iconBg	= iconBg;
	}

	/// <summary>
	/// Same for an existing FishInfo. Icon and background are refreshed only when the database
	/// lookup for the fish's seq succeeds; otherwise type and battleFishInfo change but the earlier
	/// sprites remain.
	/// </summary>
	public void setBattleFish(FishInfo fishInfo)
	{
		type 						= ITEM_TYPE.BATTLE_FISH.GetHashCode();
		battleFishInfo				= fishInfo;
		
		if(ItemDatabase.Instance.GetFishInfo(battleFishInfo.fishSeq.ToString()))
		{
			FishInfo fishInfoData	= ItemDatabase.Instance.GetFishInfo(battleFishInfo.fishSeq.ToString());
			iconSprite				= battleFishInfo.GetFishIcon();
			
			iconBg 					= ItemBgManager.Instance.GetFishBg(battleFishInfo.getBattleFishTier());
			battleFishInfo.iconBg	= iconBg;
			battleFishInfo.iconSprite	= iconSprite;
		}
	}	
	
	/// <summary>
	/// Fields are consumed strictly in order through i, so the row needs at least 34 columns. These
	/// are 4 identity and text, 5 store and price, tier, rarity, amount, 5 upgrade and stack
	/// columns, data1–data8, five option IDs, then remainTime, imageName, meshName and text_id.
	/// Inserting a column shifts every later field.
	/// </summary>
	public void SetItemInfo(string[] data)
	{		
		int i									= 0;
		itemSeq									= int.Parse(data[i++]);			
		type									= int.Parse(data[i++]);
		itemName								= data[i++];
		description								= data[i++];
		
		print(itemSeq + " : " + type + ", " + itemName);		
		
		// Here 0 means sold in the store, matching the field comment; the JSON path uses 1.
		isStoreSell								= int.Parse(data[i++]) == 0? true : false;				
		sellCoinCost							= int.Parse(data[i++]);			
		buyCoinCost								= int.Parse(data[i++]);
		buyCashCost								= int.Parse(data[i++]);
		buyCostEmerald							= int.Parse(data[i++]);
		itemTier								= int.Parse(data[i++]);
		rarity									= int.Parse(data[i++]);
		amount									= int.Parse(data[i++]);
		
		changeItemSeq							= int.Parse(data[i++]);
		changeLvLimit							= int.Parse(data[i++]);
		upgradeExp								= int.Parse(data[i++]);
		stackAmount								= int.Parse(data[i++]);
		// Only 1 counts as true; any other number gives false.
		checkRetition							= int.Parse(data[i++]) == 1? true : false;
		
		data1									= int.Parse(data[i++]);
		data2									= int.Parse(data[i++]);
		data3									= int.Parse(data[i++]);
		data4									= int.Parse(data[i++]);
		data5									= int.Parse(data[i++]);
		data6									= int.Parse(data[i++]);
		data7									= int.Parse(data[i++]);
		data8									= int.Parse(data[i++]);
		
		normalOptionID1							= int.Parse(data[i++]);
		if(normalOptionID1 != 0)
		{
			// getItemOption is passed true on this path and false everywhere else in this class.
			optionInfoNomal.Add(ItemOption.getItemOption(normalOptionID1, true ));
		}

		normalOptionID2							= int.Parse(data[i++]);
		if(normalOptionID2 != 0)
		{
			optionInfoNomal.Add(ItemOption.getItemOption(normalOptionID2, true ));
		}
		
		normalOptionID3							= int.Parse(data[i++]);
		if(normalOptionID3 != 0)
		{
			optionInfoNomal.Add(ItemOption.getItemOption(normalOptionID3, true ));
		}

		uniqueOptionID1							= int.Parse(data[i++]);
		if(uniqueOptionID1 != 0)
		{
			optionInfoUnique.Add(ItemOption.getItemOption(uniqueOptionID1, true));
		}
		
		uniqueOptionID2							= int.Parse(data[i++]);
		if(uniqueOptionID2 != 0)
		{
			optionInfoUnique.Add(ItemOption.getItemOption(uniqueOptionID2, true));
		}
		
		// As in the JSON path, for type 100 battleFishInfo must already be set.
		if(type == ITEM_TYPE.BATTLE_FISH.GetHashCode())
		{			
			iconBg = ItemBgManager.Instance.GetFishBg(battleFishInfo.getBattleFishTier());
		}
		else
		{
			iconBg 								= ItemBgManager.Instance.GetBg(itemTier);
		}
		

		// Compares type against the raw values 1 and 2; any other type leaves characterName
		// unchanged.
		if(type == 1)
		{
			characterName						= Statics.COSTUME_MAN;
		}
		else if(type == 2)
		{
			characterName						= Statics.COSTUME_WOMAN;
		}
		
		
		remainTime								= int.Parse(data[i++]);				
		imageName								= data[i++];
		
		print("name : " + itemName + " / imageName : " + imageName);
		
		meshName								= data[i++];
		
		// 4 is COSTUME. Both gender meshes come from one name: "X_P01" gives manMeshName "X_C01",
		// and womanMeshName ends as the last assignment's result, "X_C02".
		if(type == 4)//의상
		{
			manMeshName							= meshName.Replace("P01", "C01");
			womanMeshName						= meshName.Replace("C01", "C02");
			womanMeshName							= meshName.Replace("P01", "C02");
		}
		

		
		text_id									= data[i++];
	}
	
	/// <summary>
	/// These default getters read the same slots as GetAttack and its siblings but name data3
	/// big-fish-up and data6 hook-count-up; printDefaultPowerValue uses them.
	/// </summary>
	public int GetDefaultAttack()
	{		
		return data1;
	}
	
	public float GetDefaultLineLength()
	{		
		return data2;
	}
	
	public float GetDefaultBigFishUp()
	{		
		return data3;
	}

	
	public float GetDefaultPower()
	{		
		return data4;
	}
	
	public float GetDefaultDex()
	{		
		return data5;
	}
	
	public float GetDefaultHookCountUp()
	{		
		return data6;
	}	
	
	/// <summary>
	/// ROD shows data1, LURE data2 and COSTUME data3, while LINE shows the first nonzero of data4,
	/// data5, data6. Other types, or a LINE with all three zero, give an empty string. Whole floats
	/// print without decimals, so data2 = 30 gives "30".
	/// </summary>
	public string printDefaultPowerValue()
	{
		string valueString = string.Empty;
		
		switch(type)
		{
		case (int)ITEM_TYPE.ROD:
			valueString				= GetDefaultAttack() + "";
			break;
		case (int)ITEM_TYPE.LURE:
			valueString				= GetDefaultLineLength() + "";
			break;
		case (int)ITEM_TYPE.COSTUME:
			valueString				= GetDefaultBigFishUp() + "";
			break;
		case (int)ITEM_TYPE.LINE:
			if(GetDefaultPower() != 0)
			{
				valueString			= GetDefaultPower() + "";
			}
			else if(GetDefaultDex() != 0)
			{
				valueString			= GetDefaultDex() + "";
			}
			else if(GetDefaultHookCountUp() != 0)
			{
				valueString			= GetDefaultHookCountUp() + "";
			}
			break;
		}
		return valueString;
	}
	
	
	// type : 1=>Attack , 2=>LineLength , 3=>CriDmg ,  4=>Power , 5=>Dex , 6=>Cri
	public int getStatus(STATUS_TYPE type)
	{
		// Maps each STATUS_TYPE to its slot, ATTACK data1 through CRI data6; a value outside the
		// enum returns 0.
		int value	= 0;
		if(type == STATUS_TYPE.ATTACK)
		{
			value						= data1;
		}
		else if(type == STATUS_TYPE.LINE_LENGTH)
		{
			value						= data2;
		}
		else if(type == STATUS_TYPE.CRI_DMG)
		{
			value						= data3;
		}
		else if(type == STATUS_TYPE.STR)
		{
			value						= data4;
		}
		else if(type == STATUS_TYPE.DEX)
		{
			value						= data5;
		}
		else if(type == STATUS_TYPE.CRI)
		{
			value						= data6;
		}
		
		return value;
	}

	/// <summary>
	/// An out value stays null when fewer options exist, so one unique option gives option2 = null.
	/// Names depend on itemTier, rarity and the enchantLevel passed in, not on the level field.
	/// </summary>
	public void setUniqueOptionText(out string option1, out string option2, int enchantLevel)
	{
		string value1				= null;
		string value2				= null;
		if(optionInfoUnique.Count >= 1)
		{
			value1					= optionInfoUnique[0].getPrintName(itemTier, rarity, enchantLevel);
		}

		if(optionInfoUnique.Count >= 2)
		{
			value2					= optionInfoUnique[1].getPrintName(itemTier, rarity, enchantLevel);
		}
		
		option1						= value1;
		option2						= value2;
	}
	
	/// <summary>
	/// No unique options yields an empty string, not null; two are joined by a newline.
	/// </summary>
	public string getUniqueOptionText(int enchantLevel)
	{
		string uniqueOption	= string.Empty;
		
		if(optionInfoUnique.Count >= 1)
		{
			uniqueOption		= optionInfoUnique[0].getPrintName(itemTier, rarity, enchantLevel);
		}
		
		if(optionInfoUnique.Count >= 2)
		{
			uniqueOption	+= "\n"+optionInfoUnique[1].getPrintName(itemTier, rarity, enchantLevel);
		}
		
		return uniqueOption;
	}
	
	/// <summary>
	/// ROD, LINE and LURE show data1, data2 and data3 directly. COSTUME, MASTER, USE_ITEM and
	/// POINT_USER_ITEM share one cascade: the first nonzero of data1–data6, with "M" after line
	/// length, "%" after critical damage, or "?" if all are zero. Example: data1 = 0, data2 = 0,
	/// data3 = 15 gives "15%". Any other type returns an empty string.
	/// </summary>
	public string printPowerValue()
	{
		string valueString = string.Empty;
		
		switch((ITEM_TYPE)type)
		{
		case ITEM_TYPE.ROD:
			valueString = GetAttack() + "";
			break;
		case ITEM_TYPE.LINE:
			valueString = GetLineLength() + "";
			break;
		case ITEM_TYPE.LURE:
			valueString = GetCriDmgUp() + "";
			break;
		case ITEM_TYPE.COSTUME:
		{
			if(GetAttack() != 0)
			{
				valueString = GetAttack() + "";
			}
			else if(GetLineLength() != 0)
			{
				valueString = GetLineLength() + "M";
			}
			else if(GetCriDmgUp() != 0)
			{
				valueString = GetCriDmgUp() + "%";
			}
			else if(GetPower() != 0)
			{
				valueString = GetPower() + "";
			}
			else if(GetDex() != 0)
			{
				valueString = GetDex() + "";
			}
			else if(GetCriUp() != 0)
			{
				valueString = GetCriUp() + "";
			}
			else
			{
				valueString = "?";
			}
		}
			break;
		case ITEM_TYPE.MASTER:
		{
			if(GetAttack() != 0)
			{
				valueString = GetAttack() + "";
			}
			else if(GetLineLength() != 0)
			{
				valueString = GetLineLength() + "M";
			}
			else if(GetCriDmgUp() != 0)
			{
				valueString = GetCriDmgUp() + "%";
			}
			else if(GetPower() != 0)
			{
				valueString = GetPower() + "";
			}
			else if(GetDex() != 0)
			{
				valueString = GetDex() + "";
			}
			else if(GetCriUp() != 0)
			{
				valueString = GetCriUp() + "";
			}
			else
			{
				valueString = "?";
			}
		}
			break;
		case ITEM_TYPE.USE_ITEM:
		{
			if(GetAttack() != 0)
			{
				valueString = GetAttack() + "";
			}
			else if(GetLineLength() != 0)
			{
				valueString = GetLineLength() + "M";
			}
			else if(GetCriDmgUp() != 0)
			{
				valueString = GetCriDmgUp() + "%";
			}
			else if(GetPower() != 0)
			{
				valueString = GetPower() + "";
			}
			else if(GetDex() != 0)
			{
				valueString = GetDex() + "";
			}
			else if(GetCriUp() != 0)
			{
				valueString = GetCriUp() + "";
			}
			else
			{
				valueString = "?";
			}
		}
			break;
		case ITEM_TYPE.POINT_USER_ITEM:
		{
			if(GetAttack() != 0)
			{
				valueString = GetAttack() + "";
			}
			else if(GetLineLength() != 0)
			{
				valueString = GetLineLength() + "M";
			}
			else if(GetCriDmgUp() != 0)
			{
				valueString = GetCriDmgUp() + "%";
			}
			else if(GetPower() != 0)
			{
				valueString = GetPower() + "";
			}
			else if(GetDex() != 0)
			{
				valueString = GetDex() + "";
			}
			else if(GetCriUp() != 0)
			{
				valueString = GetCriUp() + "";
			}
			else
			{
				valueString = "?";
			}
		}
			break;
		}
		return valueString;
	}
	
	/// <summary>
	/// Localized label for printPowerValue. COSTUME checks only data4, data5 and data6 and falls
	/// back to "?". MASTER, USE_ITEM and POINT_USER_ITEM check all six in printPowerValue's order
	/// but return an empty string when all are zero.
	/// </summary>
	public string printPowerTitle()
	{
		string valueTitle = string.Empty;
		
		switch((ITEM_TYPE)type)
		{
		case ITEM_TYPE.ROD:
			valueTitle = Localization.Instance.Get("common_atk");
			break;
		case ITEM_TYPE.LINE:
			valueTitle = Localization.Instance.Get("common_line_length");
			break;
		case ITEM_TYPE.LURE:
			valueTitle = Localization.Instance.Get("common_critical_damage");
			break;
		case ITEM_TYPE.COSTUME:
		{
			if(GetPower() != 0)
			{
				valueTitle = Localization.Instance.Get("common_str");
			}
			else if(GetDex() != 0)
			{
				valueTitle = Localization.Instance.Get("common_dex");
			}
			else if(GetCriUp() != 0)
			{
				valueTitle = Localization.Instance.Get("common_critical");
			}
			else
			{
				valueTitle = "?";
			}
		}
			break;
		case ITEM_TYPE.MASTER:
		{
			if(GetAttack() != 0)
			{				
				valueTitle = Localization.Instance.Get("common_atk");
			}
			else if(GetLineLength() != 0)
			{
				valueTitle = Localization.Instance.Get("common_line_length");
			}
			else if(GetCriDmgUp() != 0)
			{
				valueTitle = Localization.Instance.Get("common_critical_damage");
			}
			else if(GetPower() != 0)
			{
				valueTitle = Localization.Instance.Get("common_str");
			}
			else if(GetDex() != 0)
			{
				valueTitle =  Localization.Instance.Get("common_dex");
			}
			else if(GetCriUp() != 0)
			{
				valueTitle =  Localization.Instance.Get("common_critical");
			}
		}
			break;
		case ITEM_TYPE.USE_ITEM:
		{
			if(GetAttack() != 0)
			{				
				valueTitle = Localization.Instance.Get("common_atk");
			}
			else if(GetLineLength() != 0)
			{
				valueTitle = Localization.Instance.Get("common_line_length");
			}
			else if(GetCriDmgUp() != 0)
			{
				valueTitle = Localization.Instance.Get("common_critical_damage");
			}
			else if(GetPower() != 0)
			{
				valueTitle = Localization.Instance.Get("common_str");
			}
			else if(GetDex() != 0)
			{
				valueTitle =  Localization.Instance.Get("common_dex");
			}
			else if(GetCriUp() != 0)
			{
				valueTitle =  Localization.Instance.Get("common_critical");
			}
		}
			break;
		case ITEM_TYPE.POINT_USER_ITEM:
		{
			if(GetAttack() != 0)
			{				
				valueTitle = Localization.Instance.Get("common_atk");
			}
			else if(GetLineLength() != 0)
			{
				valueTitle = Localization.Instance.Get("common_line_length");
			}
			else if(GetCriDmgUp() != 0)
			{
				valueTitle = Localization.Instance.Get("common_critical_damage");
			}
			else if(GetPower() != 0)
			{
				valueTitle = Localization.Instance.Get("common_str");
			}
			else if(GetDex() != 0)
			{
				valueTitle =  Localization.Instance.Get("common_dex");
			}
			else if(GetCriUp() != 0)
			{
				valueTitle =  Localization.Instance.Get("common_critical");
			}
		}
			break;
		}
		return valueTitle;
	}
	
	/// <summary>
	/// Keyed by a plain int: 0 gives attack, 3 (LURE) line length, 4 (COSTUME) big fish up; every
	/// other value, including 1 and 2, gives "?".
	/// </summary>
	public static string printRandomPowerTitle(int type)
	{
		string valueTitle = string.Empty;
		
		switch(type)
		{
		case 0:
			valueTitle = Localization.Instance.Get("common_atk");
			break;
		case (int)ITEM_TYPE.LURE:
			valueTitle = Localization.Instance.Get("common_line_length");
			break;
		case (int)ITEM_TYPE.COSTUME:
		{
			valueTitle = Localization.Instance.Get("common_big_fish_up");
			break;
		}
		default:
		{
			valueTitle = "?";
			break;
		}
		}
		return valueTitle;
	}
	
	/// <summary>
	/// printPowerValue, printPowerTitle and getPowerValue read the data slots through these six
	/// getters.
	/// </summary>
	public int GetAttack()
	{
		return data1;
	}
	
	
	public float GetLineLength()
	{
		return data2;
	}
	
	
	public float GetCriDmgUp()
	{
		return data3;
	}

	
	public float GetPower()
	{
		return data4;
	}
	
	
	public float GetDex()
	{
		return data5;
	}
	
	
	public float GetCriUp()
	{
		return data6;
	}
	
	public string GetCostumeMesh(int gender)
	{
		//1:man, 2:woman
		if(gender == 1)
		{
			// Any gender other than 1 gets the woman mesh.
			return manMeshName;
		}
		else
		{
			return womanMeshName;
		}
	}
	
	/// <summary>
	/// Numeric counterpart of printPowerValue for ROD, LINE and LURE; COSTUME takes the first
	/// nonzero of data4, data5, data6. Other types, and a costume with all three zero, return 0.
	/// </summary>
	public float getPowerValue()
	{
		float value = 0f;
		
		switch((ITEM_TYPE)type)
		{
		case ITEM_TYPE.ROD:
			value	= GetAttack();
			break;
		case ITEM_TYPE.LINE:
			value	= GetLineLength();
			break;
		case ITEM_TYPE.LURE:
			value	= GetCriDmgUp();
			break;
		case ITEM_TYPE.COSTUME:
		{
			if(GetPower() != 0)
			{
				value	= GetPower();
			}
			else if(GetDex() != 0)
			{
				value	= GetDex();
			}
			else if(GetCriUp() != 0)
			{
				value	= GetCriUp();
			}
		}
			break;
		}
		return value;
	}
	
	/// <summary>
	/// Rebuilds both option lists from the stored IDs, for example after an ID field is changed
	/// directly.
	/// </summary>
	public void setOptions()
	{
		setNomalOption(normalOptionID1, normalOptionID2, normalOptionID3);
		setUniqueOption(uniqueOptionID1, uniqueOptionID2);
	}
	
	/// <summary>
	/// Clears first, so repeated calls replace rather than append. Zero IDs are skipped: IDs (5, 0,
	/// 7) give two entries, with 7 at index 1.
	/// </summary>
	public void setNomalOption(int optionID1, int optionID2, int optionID3)
	{
		optionInfoNomal.Clear();
		
		normalOptionID1							= optionID1;
		if(normalOptionID1 != 0)
		{
			optionInfoNomal.Add(ItemOption.getItemOption(normalOptionID1, false));
		}
		
		normalOptionID2							= optionID2;
		if(normalOptionID2 != 0)
		{
			optionInfoNomal.Add(ItemOption.getItemOption(normalOptionID2, false));
		}

		normalOptionID3							= optionID3;
		if(normalOptionID3 != 0)
		{
			optionInfoNomal.Add(ItemOption.getItemOption(normalOptionID3, false));
		}
	}
	
	/// <summary>
	/// Same clear-then-add rule for the two unique slots.
	/// </summary>
	public void setUniqueOption(int optionID1, int optionID2)
	{
		optionInfoUnique.Clear();
		
		uniqueOptionID1			= optionID1;
		if(uniqueOptionID1 != 0)
		{
			optionInfoUnique.Add(ItemOption.getItemOption(uniqueOptionID1, false));
		}
		
		uniqueOptionID2			= optionID2;
		if(uniqueOptionID2 != 0)
		{
			optionInfoUnique.Add(ItemOption.getItemOption(uniqueOptionID2, false));
		}
	}
	
	/// <summary>
	/// Also caches the loaded sprite in iconSprite; gender defaults to 1.
	/// </summary>
	public Sprite getIconSprite(int  gender = 1)
	{
		iconSprite		= loadIconSprite((ITEM_TYPE)type, imageName, gender);
		
		
		return iconSprite;
	}
	
	/// <summary>
	/// Reloads the icon for the currently selected character, whose gender decides costume art.
	/// </summary>
	public void updateIconSprite()
	{
		iconSprite						= getIconSprite(UserInfo.Instance().selectCharacter);
	}
	
	/// <summary>
	/// Only costumes vary by gender: for UserInfo.GENDER_WOMAN the name gets "_t" appended, so
	/// "costume_07" loads "costume_07_t". Every type loads from the AB_IMAGE bundle through
	/// AssetBundleManager.
	/// </summary>
	public static Sprite loadIconSprite(ITEM_TYPE itemType, string iconName, int gender)
	{
		Sprite iconSprite = null;
		
		if(itemType == ITEM_TYPE.COSTUME)
		{
//			1 man 2 woman
			if(gender == UserInfo.GENDER_WOMAN)
			{
				iconName = iconName + "_t";
			}
			else
			{
				
			}			
		}
		else
		{
		}
		
		iconSprite = AssetBundleManager.Instance.GetAsset<Sprite>(ABPath.AB_IMAGE, iconName);		
		
		return iconSprite;
	}
	
	/// <summary>
	/// Resolution order: localize own text_id, else localize the text_id of the database entry with
	/// the same itemSeq. If the result equals own text_id or is empty, the raw itemName field is
	/// returned. The local variable shadows that field, hence this.itemName on the fallback.
	/// </summary>
	public string getPrintName()
	{
		string itemName = string.Empty;
		
		if( text_id != null && text_id.Length > 0 )
		{
			itemName = Localization.Instance.Get(text_id);
		}
		else if( ItemDatabase.Instance.GetAllItemDictionary().Count > 0 )
		{
			Item itemInfo	= ItemDatabase.Instance.GetAllItemDictionary()[itemSeq];
			itemName 		= Localization.Instance.Get(itemInfo.text_id);
		}
		

		if( itemName.Equals(text_id) || itemName.Length <= 0 )
		{
			return this.itemName;
		}
		else
		{
			return itemName;
		}
	}
	/// <summary>
	/// Both methods build the same key from the numeric type, so LURE gives "item_type_3" and they
	/// always return the same text.
	/// </summary>
	public string getPrintItemTypeCategory()
	{		
		return Localization.Instance.Get( "item_type_" + type );
	}
	
	public string getPrintItemTypeName()
	{
		return Localization.Instance.Get( "item_type_" + type );
	}
	
	/// <summary>
	/// A flat 5 for USE_ITEM (type 7) and 0 for every other type; the data slots are not consulted.
	/// </summary>
	public int GetPotionBuffBigFish()
	{
		if(type == ITEM_TYPE.USE_ITEM.GetHashCode())
		{
			return 5;
		}
		return 0;
	}
	
	/// <summary>
	/// The first positive slot from data1 to data5, in that order; data6 is not checked and zero or
	/// negative values are skipped. GetPotionType and GetPotionBuffType use the same order, so all
	/// three agree on the slot.
	/// </summary>
	public int GetPotionData()
	{
		if(data1 > 0)
		{
			return data1;
		}
		if(data2 > 0)
		{
			return data2;
		}
		if(data3 > 0)
		{
			return data3;
		}
		if(data4 > 0)
		{
			return data4;
		}
		if(data5 > 0)
		{
			return data5;
		}
		return 0;
	}
	
	/// <summary>
	/// data3 uses the key "option_3" rather than the critical damage key; returns an empty string
	/// when no slot is positive.
	/// </summary>
	public string GetPotionType()
	{
		if(data1 > 0)
		{
			return Localization.Instance.Get("common_atk");
		}
		if(data2 > 0)
		{
			return Localization.Instance.Get("common_line_length");
		}
		if(data3 > 0)
		{
			return Localization.Instance.Get("option_3");
		}
		if(data4 > 0)
		{
			return Localization.Instance.Get("common_str");
		}
		if(data5 > 0)
		{
			return Localization.Instance.Get("common_dex");
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Returns ATTACK even when no slot is positive, so callers must check GetPotionData() for 0 to
	/// tell no buff from an attack buff.
	/// </summary>
	public STATUS_TYPE GetPotionBuffType()
	{
		if(data1 > 0)
		{
			return STATUS_TYPE.ATTACK;
		}
		if(data2 > 0)
		{
			return STATUS_TYPE.LINE_LENGTH;
		}
		if(data3 > 0)
		{
			return STATUS_TYPE.CRI_DMG;
		}
		if(data4 > 0)
		{
			return STATUS_TYPE.STR;
		}
		if(data5 > 0)
		{
			return STATUS_TYPE.DEX;
		}
		return STATUS_TYPE.ATTACK;
	}
	
	/// <summary>
	/// ROD needs 2^(itemTier−2), so tier 4 gives 4 and tier 2 gives 1. LURE and LINE need 100 ×
	/// rarity × itemTier, so rarity 2 at tier 3 gives 600, and rarity 0 always gives 0. Other types
	/// need 2^(itemTier−1), so tier 3 gives 4.
	/// </summary>
	public int GetNextUpExp()
	{
		int nextExp		= 0;
		int power		= 0;
		
		if(type == ITEM_TYPE.ROD.GetHashCode())
		{
			power		= itemTier - 2;
			// Mathf.Pow returns a float and Convert.ToInt32 rounds to nearest with ties to even: a
			// ROD at tier 1 gets 0.5, which becomes 0, and tier 0 gets 0.25, also 0.
			nextExp		= System.Convert.ToInt32(Mathf.Pow(2f, power));
		}
		else if(type == ITEM_TYPE.LURE.GetHashCode() || type == ITEM_TYPE.LINE.GetHashCode())
		{
			nextExp		= 100 * rarity * itemTier;
		}
		else
		{
			power		= itemTier - 1;
			nextExp		= System.Convert.ToInt32(Mathf.Pow(2f, power));
		}
		return nextExp;
	}

}
