/*
 * Keeps the friend list, keyed by int, in a singleton component that is created on first access of
 * Instance and kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendDatabase : MonoBehaviour
{
	static FriendDatabase instance = null;
	public static FriendDatabase Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject gameObject = new GameObject();
				instance = gameObject.AddComponent<FriendDatabase>();
				gameObject.name = "FriendDatabase";
				DontDestroyOnLoad(gameObject);
			}
			return instance;
		}
	}
	
	// 친구 목록.
	private Dictionary< int, FriendUserInfo > friendDictionary = new Dictionary< int, FriendUserInfo >();
	
	public Dictionary< int, FriendUserInfo > GetFriendDictionary()
	{
		return friendDictionary;
	}
	
	public void SetFriendDictionary( Dictionary< int, FriendUserInfo > friendDictionary )
	{
		// Stores the caller's dictionary by reference, so later changes to it show through
		// GetFriendDictionary.
		this.friendDictionary = friendDictionary;
	}
}
