using System.Collections.Generic;

/// <summary>
/// Works out the stat bonuses that a fish's own skills give it in a fight. Skill ids: 13 hp, 14
/// strength, 15 dexterity, 16 defence; 23 hp and 24 hp % for all fish, 25 defence and 26 defence %
/// for all fish. Each skill counts at the fish's tier, rarity and level. In a fishery attack the
/// three defending fish share their "all fish" skills: each fish adds the others' into its own.
/// </summary>
public class FishOptionManager
{
	static FishOptionManager instance;

	public static FishOptionManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new FishOptionManager();
			}
			return instance;
		}
	}

	public class FishOption
	{
		public float HP;
		public float STR;
		public int DEX;
		public float DEF;
		public float ALL_HP;
		public float ALL_HP_PERCENT;
		public float ALL_DEF;
		public float ALL_DEF_PERCENT;
		public bool isAllHpPercent;
		public bool isAllDefPercent;

		// This fish's own "all fish" values, kept apart so that adding them to another fish never
		// passes on what this fish got from the others.
		float ownAllHp;
		float ownAllHpPercent;
		float ownAllDef;
		float ownAllDefPercent;

		public FishOption()
		{
		}

		public FishOption(List<ItemOption> skills, int tier, int rarity, int level)
		{
			for (int i = 0; i < skills.Count; i++)
			{
				float value = skills[i].getDefaultValue(tier, rarity, level);
				switch (skills[i].wOptionID)
				{
					case 13: HP += value; break;
					case 14: STR += value; break;
					case 15: DEX += (int)value; break;
					case 16: DEF += value; break;
					case 23: ownAllHp += value; break;
					case 24: ownAllHpPercent += value; break;
					case 25: ownAllDef += value; break;
					case 26: ownAllDefPercent += value; break;
				}
			}
			// An "all fish" skill counts for the fish itself too.
			ALL_HP = ownAllHp;
			ALL_HP_PERCENT = ownAllHpPercent;
			ALL_DEF = ownAllDef;
			ALL_DEF_PERCENT = ownAllDefPercent;
			isAllHpPercent = ownAllHpPercent > 0;
			isAllDefPercent = ownAllDefPercent > 0;
		}

		/// <summary>
		/// Adds the other fish's own "all fish" values to this fish's.
		/// </summary>
		public void AddAllOptionValue(FishOption other)
		{
			ALL_HP += other.ownAllHp;
			ALL_HP_PERCENT += other.ownAllHpPercent;
			ALL_DEF += other.ownAllDef;
			ALL_DEF_PERCENT += other.ownAllDefPercent;
		}

		/// <summary>
		/// A percent skill on the other fish turns the percent bonus on for this fish.
		/// </summary>
		public void AddAllOptionCheck(FishOption other)
		{
			if (other.ownAllHpPercent > 0)
				isAllHpPercent = true;
			if (other.ownAllDefPercent > 0)
				isAllDefPercent = true;
		}
	}

	FishOption fishOption = new FishOption();
	List<FishOption> fbaFishOptionList = new List<FishOption>();

	/// <summary>
	/// The option of the fish last given to SetFishOption.
	/// </summary>
	public FishOption GetFishOption
	{
		get { return fishOption; }
	}

	/// <summary>
	/// One option per defending fish, in the order SetFBAFishOption was given them.
	/// </summary>
	public List<FishOption> GetFBAFishOptionList
	{
		get { return fbaFishOptionList; }
	}

	public void SetFishOption(FishInfo fish)
	{
		fishOption = new FishOption(fish.fishSkillList, fish.tier, fish.rarity, fish.level);
	}

	/// <summary>
	/// Replaces the list; the shared values are added afterwards by the caller.
	/// </summary>
	public void SetFBAFishOption(List<FBAFishInfo> fishList)
	{
		fbaFishOptionList = new List<FishOption>();
		for (int i = 0; i < fishList.Count; i++)
		{
			FBAFishInfo info = fishList[i];
			fbaFishOptionList.Add(new FishOption(info.fishSkillList, info.tier, info.rarity, info.level));
		}
	}
}
