/*
 * Holds one fish tank production slot that is parsed from a server JSON object: its sequence,
 * remaining seconds, produce type, full cooldown and an optional reward box id. The popup resets
 * remainTime to totalOpenTime after each claim.
 */
using System;
using LitJson;
using UnityEngine;

public class FishTankProduceInfo : MonoBehaviour
{
	public static readonly int UPGRADE_LEVEL_MAX = 10;

	public enum PRODUCE_TYPE
	{
		PRODUCE_TYPE_MONEY = 0,
		PRODUCE_TYPE_MATERIAL = 1
	}

	public int remainTime;

	public FishTankProduceInfo.PRODUCE_TYPE produceType;

	public int farmingSeq;

	public int totalOpenTime;

	public int boxSeq;

	public int level = 1;

	public int upPercent = 100;

	public int upgradePrice = 1000;

	public FishTankProduceInfo(JsonData produceData)
	{
		this.farmingSeq = int.Parse(produceData[Param.FARMING_SEQ].ToString());
		this.remainTime = int.Parse(produceData[Param.REMAIN_TIME].ToString());
		this.produceType = (FishTankProduceInfo.PRODUCE_TYPE)int.Parse(produceData[Param.FARMING_TYPE].ToString());
		this.totalOpenTime = int.Parse(produceData[Param.COOLDOWN].ToString());
		// BOX_SEQ is optional, so boxSeq stays 0 when the key is absent. The other four keys are
		// read unconditionally, and int.Parse throws if a value is not numeric.
		if (produceData.Keys.Contains(Param.BOX_SEQ))
		{
			this.boxSeq = int.Parse(produceData[Param.BOX_SEQ].ToString());
		}
	}
}
