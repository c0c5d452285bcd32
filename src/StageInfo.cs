/*
 * Holds one stage's settings and progress, filled either by callers setting fields or from a
 * server JSON object. The typed constructor also sets the global Statics.isFBA flag, so creating a
 * StageInfo for an FBA stage switches that mode on for everything that reads the flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using LitJson;

public class StageInfo : MonoBehaviour {

	public enum STAGE_TYPE
	{
		SINGLE,
		TOURNAMENT,
		FBA,
	}

	public STAGE_TYPE				stageType;

	public int						stageSeq;
	public DateTime					eventCompareTime;
	public DateTime					eventEndDate;
	public int						eventEndTime;
	public int						rarity;
	public int						catchCount;
	public int						rewardYn;
	public int						getCount;
	public int						secretRemainCount;
	public int						secretCatchCount;
	public int						tournamentGrade;
	public int						tournamentChampValue;
	public int						tournamentValue;
	public int						tournamentValueType;
	public string					tournamentFirstNickName;
	public int						tournamentViewSeq;

	public string					mapName;
	public string					stageName;
	public int						mapDifficulty;
	public List<FishInfo>			fishList = new List<FishInfo>();

	public int						mapId = 1;
	public float					fishPower;
	public int						hookCost = 0;
    public List<int>                dropItemList = new List<int>();
	public int						bonusExp;
	public int						bonusCoin;

	public Dictionary<int, int>		fishCountDic = new Dictionary<int, int>();

	public bool						isBoss = false;

	public int                      buffCount;   

	//보스 추가 버프 1
	public int						bossBuff1;

	//보스 추가 버프 2
	public int						bossBuff2;

	public int						rareFishSeq;
	public bool						isAceCatch = false;
		
	public StageInfo()
	{
	}

	/// <summary>
	/// hookCost defaults to 1 when omitted, and every construction through this overload overwrites
	/// Statics.isFBA, making it true only for FBA.
	/// </summary>
	public StageInfo(STAGE_TYPE stageType, int stageSeq, int hookCost = 1)
	{
		this.stageType 		= stageType;
		this.stageSeq 		= stageSeq;
		this.hookCost	= hookCost;

		if (stageType == STAGE_TYPE.FBA) {
			Statics.isFBA = true;
		} else {
			Statics.isFBA = false;
		}
	}

	public StageInfo(JsonData data)
	{
		SetStageInfo (data);
	}

	/// <summary>
	/// STAGE_SEQ and FISH_LIST must be present. RARITY and STAGE_CATCH_CNT are optional: when
	/// missing, or for the count when null, they keep their current values.
	/// </summary>
	public void SetStageInfo(JsonData data)
	{
		stageSeq				= int.Parse(data[Param.STAGE_SEQ].ToString());

		if (data.Keys.Contains (Param.RARITY)) {
			rarity				= int.Parse(data[Param.RARITY].ToString());
		}

		var serverFishList = data [Param.FISH_LIST];

		for (int i = 0; i < serverFishList.Count; ++i) 
		{
			// Maps each fish seq to its token count. Dictionary.Add throws on a repeated fish seq,
			// and also when this runs twice on the same object, since the dictionary is not
			// cleared first.
			fishCountDic.Add (int.Parse(serverFishList [i] [Param.FISH_SEQ].ToString ()), int.Parse(serverFishList [i] [Param.TOKEN_COUNT].ToString ()));
		}

		if (data.Keys.Contains (Param.STAGE_CATCH_CNT)) {
			if(data [Param.STAGE_CATCH_CNT]!=null)
				catchCount = int.Parse(data[Param.STAGE_CATCH_CNT].ToString());
		}
	}
}
