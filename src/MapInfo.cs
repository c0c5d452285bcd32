using System.Collections.Generic;
using LitJson;

/// <summary>
/// One stage of the world map, built from an entry of the STAGE_LIST of the map reply. The names are
/// the localized map and stage names; the stage kind (normal, bonus or boss) comes from the stagedb
/// table, keyed by stageSeq. A stage that the player has opened carries its FISH_LIST, from which
/// stageInfo is built; a locked stage has none and isStageInfo stays false.
/// </summary>
public class MapInfo
{
	public int stageSeq;
	public int mapSeq;
	public int stageType;
	public bool isBoss;

	public string mapName;
	public string stageName;

	public int mapDifficulty;
	public float fishPower;
	public int fishHookCost = 1;
	public int bonusCoin;
	public float bonusExp;

	public FishInfo aceFish;
	public bool isAceCatch;
	public List<int> dropItemList = new List<int>();

	public int rewardSeq;
	public int amount;
	public bool isReward;
	public bool isRewardYN;

	public StageInfo stageInfo;
	public bool isStageInfo;

	// stageSeq -> stageType from the stagedb table, read once.
	static Dictionary<int, int> stageTypeDic;

	/// <summary>
	/// STAGE_SEQ and MAP_SEQ are required; every other key is optional and keeps the default when
	/// absent (hook cost 1, no bonus, no reward, no ace fish).
	/// </summary>
	public MapInfo(JsonData data)
	{
		stageSeq = int.Parse(data[Param.STAGE_SEQ].ToString());
		mapSeq = int.Parse(data[Param.MAP_SEQ].ToString());

		stageType = GetStageType(stageSeq);
		isBoss = stageType == (int)STAGE_TYPE.BOSS;

		mapName = MapStageName.Instance.GetMapName(mapSeq);
		stageName = MapStageName.Instance.GetStageName(stageSeq);

		if (data.Keys.Contains(Param.MAP_DIFFICULTY))
		{
			mapDifficulty = int.Parse(data[Param.MAP_DIFFICULTY].ToString());
		}
		if (data.Keys.Contains(Param.FISH_POWER))
		{
			fishPower = float.Parse(data[Param.FISH_POWER].ToString());
		}
		if (data.Keys.Contains(Param.HOOK))
		{
			fishHookCost = int.Parse(data[Param.HOOK].ToString());
		}
		if (data.Keys.Contains(Param.BONUS_COIN))
		{
			bonusCoin = int.Parse(data[Param.BONUS_COIN].ToString());
		}
		if (data.Keys.Contains(Param.BONUS_EXP))
		{
			bonusExp = float.Parse(data[Param.BONUS_EXP].ToString());
		}

		// The ace is the stage's rare fish; CATCH_YN 1 means the player has caught it.
		if (data.Keys.Contains(Param.FISH_SEQ))
		{
			aceFish = ItemDatabase.Instance.GetFishInfo(data[Param.FISH_SEQ].ToString());
		}
		if (data.Keys.Contains(Param.CATCH_YN))
		{
			isAceCatch = int.Parse(data[Param.CATCH_YN].ToString()) == 1;
		}

		// ITEM_LIST holds the item seqs that the stage can drop.
		if (data.Keys.Contains(Param.ITEM_LIST))
		{
			JsonData items = data[Param.ITEM_LIST];
			for (int i = 0; i < items.Count; i++)
			{
				dropItemList.Add(int.Parse(items[i].ToString()));
			}
		}

		// A clear reward: AMOUNT slots of the REWARD_SEQ item; REWARD_YN 1 once it was claimed.
		if (data.Keys.Contains(Param.REWARD_SEQ))
		{
			rewardSeq = int.Parse(data[Param.REWARD_SEQ].ToString());
			isReward = rewardSeq > 0;
		}
		if (data.Keys.Contains(Param.AMOUNT))
		{
			amount = int.Parse(data[Param.AMOUNT].ToString());
		}
		if (data.Keys.Contains(Param.REWARD_YN))
		{
			isRewardYN = int.Parse(data[Param.REWARD_YN].ToString()) == 1;
		}

		if (data.Keys.Contains(Param.FISH_LIST))
		{
			stageInfo = new StageInfo(data);
			isStageInfo = true;
		}
	}

	/// <summary>
	/// Looks the stage up in the stagedb table (tab separated, one header row: stageSeq, stageType,
	/// mapId, reqLevel, newMap). A stage missing from the table is a normal stage, type 0.
	/// </summary>
	static int GetStageType(int stageSeq)
	{
		if (stageTypeDic == null)
		{
			stageTypeDic = new Dictionary<int, int>();
			string text = CommonUtils.ReadFile(ABPath.STAGEDB, false);
			string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Trim('\r').Split('\t');
				if (cells.Length < 2)
				{
					continue;
				}
				stageTypeDic[int.Parse(cells[0])] = int.Parse(cells[1]);
			}
		}

		int type;
		if (stageTypeDic.TryGetValue(stageSeq, out type))
		{
			return type;
		}
		return 0;
	}
}
