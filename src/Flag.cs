/*
 * Maps sprite names to flag sprites. SetDictionary fills the map from the flags array, with later
 * duplicates replacing earlier ones, and an unknown name falls back to the "KOR" entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flag : MonoBehaviour
{
	public Sprite[] flags;
	public Dictionary<string, Sprite> flagDic = new Dictionary<string, Sprite>();

	public void SetDictionary()
	{
		for(int i = 0; i < flags.Length; i++)
		{
			if(flagDic.ContainsKey(flags[i].name))
				 flagDic[flags[i].name] = flags[i];
			else
				flagDic.Add(flags[i].name, flags[i]);
		}
	}

	public Sprite GetFlagSprite(string flagName)
	{
		if( flagDic.ContainsKey(flagName) == false)
			return flagDic["KOR"];
		else
			return flagDic[flagName];
	}
}
