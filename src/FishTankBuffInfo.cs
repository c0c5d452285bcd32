using LitJson;

/// <summary>
/// One fishery buff as the farm replies send it (an entry of BUFF_LIST, or BUFF_INFO after an
/// upgrade): its type, level, current percent, any extra percent on top, and the cash price of the
/// next level.
/// </summary>
public class FishTankBuffInfo
{
	/// <summary>
	/// Sent to the server as the enum's integer value (URL_UPGRADE_AQUARIUMBUFF's BUFF_TYPE);
	/// defence 2 and HP 3 match the buff types EnemyFisheryInfoManager reads.
	/// </summary>
	public enum BUFF_TYPE
	{
		BUFF_TYPE_NONE = -1,
		BUFF_TYPE_MONEY = 0,
		BUFF_TYPE_MATERIAL = 1,
		BUFF_TYPE_DEFENSE = 2,
		BUFF_TYPE_HP = 3
	}

	public BUFF_TYPE buffType = BUFF_TYPE.BUFF_TYPE_NONE;
	public int level;
	public int percent;
	public int addPercent;
	public int upgradePrice;
	public bool isUpgradeMax;

	/// <summary>
	/// BUFF_TYPE, LEVEL and PERCENT are required; ADD_AMOUNT (extra percent) and UP_CASH (price of
	/// the next level) stay 0 when absent. A type outside the enum becomes BUFF_TYPE_NONE.
	/// </summary>
	public FishTankBuffInfo(JsonData data)
	{
		int type = int.Parse(data[Param.BUFF_TYPE].ToString());
		if (System.Enum.IsDefined(typeof(BUFF_TYPE), type))
		{
			buffType = (BUFF_TYPE)type;
		}

		level = int.Parse(data[Param.LEVEL].ToString());
		percent = (int)float.Parse(data[Param.PERCENT].ToString());

		if (data.Keys.Contains(Param.ADD_AMOUNT))
		{
			addPercent = int.Parse(data[Param.ADD_AMOUNT].ToString());
		}
		if (data.Keys.Contains(Param.UP_CASH))
		{
			upgradePrice = int.Parse(data[Param.UP_CASH].ToString());
		}

		isUpgradeMax = level >= FishTankProduceInfo.UPGRADE_LEVEL_MAX;
	}

	/// <summary>
	/// Defence percent at the given level. The buff grows by the same step each level, the step
	/// being the current percent over the current level.
	/// </summary>
	public int GetDefValue(int level)
	{
		return GetValueAtLevel(level);
	}

	/// <summary>
	/// HP percent at the given level, on the same linear scale as GetDefValue.
	/// </summary>
	public int GetHpValue(int level)
	{
		return GetValueAtLevel(level);
	}

	int GetValueAtLevel(int atLevel)
	{
		if (this.level <= 0 || atLevel <= 0)
		{
			return 0;
		}
		return percent * atLevel / this.level;
	}
}
