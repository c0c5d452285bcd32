/*
 * Keeps a single lazily created StageDatabase on a new GameObject and exposes its MapInfo list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class StageDatabase : MonoBehaviour {

	static StageDatabase instance = null;

	public static StageDatabase Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject();
				instance = go.AddComponent<StageDatabase>();
				go.name = "StageDatabase";
			}
			return instance;
		}
	}

	private List<MapInfo> mapInfoList = new List<MapInfo>(); 

	/// <summary>
	/// Returns the live list, so callers that add or remove entries change it for every other
	/// caller.
	/// </summary>
	public List<MapInfo> getMapInfoList()
	{
		return mapInfoList;
	}
}
