/*
 * Holds mission info keyed by string. The Instance getter lazily creates a GameObject named
 * MissionDatabase carrying this component the first time it is read.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MissionDatabase : MonoBehaviour
{
	public static MissionDatabase Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject gameObject = new GameObject();
				instance = gameObject.AddComponent<MissionDatabase>();
				gameObject.name = "MissionDatabase";
			}
			return instance;
		}
	}

	public Dictionary<string, MissionInfo> GetMissionInfoDictionary()
	{
		// Returns the shared dictionary itself, so changes made by callers reach every user.
		return missionDictionary;
	}

	private static MissionDatabase instance = null;

	private Dictionary<string, MissionInfo> missionDictionary = new Dictionary<string, MissionInfo>();
}
