/*
 * Provides one shared store of user ranking entries keyed by string. The first read of Instance
 * creates a host GameObject, attaches the component, and keeps the object across scene loads;
 * later reads return that same component.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserRankingDatabase : MonoBehaviour
{
    public static UserRankingDatabase Instance
    {
        get
        {
            if (instance == null)
            {
                var container = new GameObject();
                container.name = "UserRankingDatabase";
                instance = container.AddComponent(typeof(UserRankingDatabase)) as UserRankingDatabase;
                DontDestroyOnLoad(container);
            }

            return instance;
        }
    }

    private static UserRankingDatabase instance = null;

    Dictionary<string, UserRankingInfo> userRankingDictionary = new Dictionary<string, UserRankingInfo>();

    /// <summary>
    /// Returns the live dictionary itself, so entries any caller adds or removes are seen by every
    /// other caller.
    /// </summary>
    public Dictionary<string, UserRankingInfo> GetUserRankingDictionary()
    {
        return userRankingDictionary;
    }
}
