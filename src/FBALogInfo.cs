/*
 * Builds one battle-log entry from a server JSON record, with its time, opponent, rank-point
 * change, emerald counts and revenge state. It picks the log tab for the entry and gives a
 * localized success or fail label.
 */
using UnityEngine;
using LitJson;

public class FBALogInfo : MonoBehaviour
{
    /// <summary>
    /// Matches the numbers in the record's win status field, 0 through 3.
    /// </summary>
    public enum FBA_LOG_TYPE
    {
        FBA_LOG_TYPE_ATTACK_FAIL = 0,       // 공격 실패
        FBA_LOG_TYPE_ATTACK_SUCCESS,        // 공격 성공
        FBA_LOG_TYPE_DEFENSE_FAIL,          // 방어 실패
        FBA_LOG_TYPE_DEFENSE_SUCCESS,       // 방어 성공
    }

    public enum FBA_TAB_TYPE
    {
        ATK = 0,
        DEF,
        REVENGE
    }

    [HideInInspector]
    public FBA_TAB_TYPE tabType;

    [HideInInspector]
    public FBA_LOG_TYPE type;

    public string logTime;
    public int level;
    public string userName;
    public int userSeq;
    public int resultRP;
    public int changeRP;
    public int historySeq;
    public int revenge;
    public bool isRevenge;
    public int atkEmerald;
    public int defEmerald;

    /// <summary>
    /// Level, nickname, user sequence, win status and is-revenge must be present; the other keys
    /// are optional.
    /// </summary>
    public FBALogInfo(JsonData data)
    {
        logTime = data[Param.UP_DATE].ToString();
        level = int.Parse(data[Param.LEVEL].ToString());
        userName = data[Param.NICKNAME].ToString();
        userSeq = int.Parse(data[Param.USER_SEQ].ToString());
        if (data.Keys.Contains(Param.AFTER_RANK_POINT))
            resultRP = int.Parse(data[Param.AFTER_RANK_POINT].ToString());

        // The change is worked out from resultRP, so an after value of 1200 and a before value of
        // 1150 give +50. If the after key is missing, resultRP stays 0.
        if (data.Keys.Contains(Param.BEFORE_RANK_POINT))
        {
            int beforeRankPoint = int.Parse(data[Param.BEFORE_RANK_POINT].ToString());
            changeRP = resultRP - beforeRankPoint;
        }
        type = (FBA_LOG_TYPE)int.Parse(data[Param.WIN_STATUS].ToString());
        if (data.Keys.Contains(Param.HISTORY_SEQ))
            historySeq = int.Parse(data[Param.HISTORY_SEQ].ToString());

        revenge = int.Parse(data[Param.IS_REVENGE].ToString());

        // A value of 0 marks revenge as available.
        if (revenge == 0)
        {
            isRevenge = true;
        }

        // A value of 2 puts the entry in the revenge tab whatever its type; otherwise attack types
        // go to ATK and the rest go to DEF.
        if (revenge == 2)
        {
            tabType = FBA_TAB_TYPE.REVENGE;
        }
        else if (type == FBA_LOG_TYPE.FBA_LOG_TYPE_ATTACK_FAIL || type == FBA_LOG_TYPE.FBA_LOG_TYPE_ATTACK_SUCCESS)
        {
            tabType = FBA_TAB_TYPE.ATK;
        }
        else
        {
            tabType = FBA_TAB_TYPE.DEF;
        }

        if (data.Keys.Contains(Param.ATK_EMERALD))
            atkEmerald = int.Parse(data[Param.ATK_EMERALD].ToString());
        if (data.Keys.Contains(Param.DEF_EMERALD))
            defEmerald = int.Parse(data[Param.DEF_EMERALD].ToString());
    }

    /// <summary>
    /// Attack and defense share the same text ids, and a type outside 0 to 3 gives an empty string.
    /// </summary>
    public string getTypeText()
    {
        string typeText = string.Empty;
        switch (type)
        {
            case FBA_LOG_TYPE.FBA_LOG_TYPE_ATTACK_FAIL:
                typeText = CommonLocalizationText.Instance.GetTextFromId("common_fail");
                break;
            case FBA_LOG_TYPE.FBA_LOG_TYPE_ATTACK_SUCCESS:
                typeText = CommonLocalizationText.Instance.GetTextFromId("common_success");
                break;
            case FBA_LOG_TYPE.FBA_LOG_TYPE_DEFENSE_FAIL:
                typeText = CommonLocalizationText.Instance.GetTextFromId("common_fail");
                break;
            case FBA_LOG_TYPE.FBA_LOG_TYPE_DEFENSE_SUCCESS:
                typeText = CommonLocalizationText.Instance.GetTextFromId("common_success");
                break;
        }

        return typeText;
    }
}
