/*
 * Holds one user's ranking row and fills its fields from a LitJson object, reading each value
 * under a Param key.
 */
using LitJson;
using UnityEngine;

public class UserRankingInfo : MonoBehaviour
{        
    public int rankingSeq;
    public string countryName;
    public int userLevel;
    public string nickName;
    public int totalFishingPower;
    public int userSeq;
    public int selectCharacter;

    public UserRankingInfo(JsonData data)
    {
        SetUserRankingInfo(data);
    }

    public UserRankingInfo()
    {        
    }
    
    /// <summary>
    /// Fields are assigned in order, and each numeric field goes through ToString and then
    /// int.Parse; if a value is not integer text, int.Parse throws, and fields assigned before it
    /// keep their new values.
    /// </summary>
    public void SetUserRankingInfo(JsonData data)
    {
        rankingSeq = int.Parse(data[Param.RANK_SEQ].ToString());        
        countryName = data[Param.COUNTRY].ToString();        
        userLevel = int.Parse(data[Param.LEVEL].ToString());
        nickName = data[Param.NICKNAME].ToString();
        totalFishingPower = int.Parse(data[Param.FISHING_POWER].ToString());
        userSeq = int.Parse(data[Param.USER_SEQ].ToString());
        selectCharacter = int.Parse(data[Param.CHOOSE_CHARACTER].ToString());
    }    
}
