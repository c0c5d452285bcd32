/*
 * Fills one row of a battle log list from an FBALogInfo record: how long ago it happened, level,
 * name, a tab icon, and a colored result label with the emerald change. The two SetData overloads
 * choose how the visit button behaves. The FishTankManager overload leaves isLobby false, so a
 * click fetches the other user's aquarium from the server and opens the management popup. The
 * delegate overload sets isLobby true and passes the user and history sequence numbers back to the
 * caller. One SetData call must come before onClickVisitClick, since the click reads the fields
 * that SetData stores.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class FBALogSlot : MonoBehaviour
{
    public enum FBA_LOG_TYPE
    {
        FBA_LOG_TYPE_ATTACK_SUCCESS = 0,
        FBA_LOG_TYPE_ATTACK_FAIL = 1,
        FBA_LOG_TYPE_DEFENSE_SUCCESS = 2,
        FBA_LOG_TYPE_DEFENSE_FAIL = 3, //방어실패
    }

    /// <summary>
    /// Indexed by the integer value of fbaLogInfo.tabType, so that value must be below the array
    /// length or SetData throws.
    /// </summary>
    public GameObject[] go_typeIcon = new GameObject[3];

    /// <summary>
    /// Visit and revenge objects are switched only for DEF tab entries; for other tabs they keep
    /// whatever active state they already had.
    /// </summary>
    public GameObject go_visit;
    public GameObject go_revenge;

    public Text textTime;
    public Text textLevel;
    public Text textName;

    public Text textType;
    public Text textResultRP;
    public Text textChangeRP;

    FBALogInfo fbaLogInfo;
    FishTankManager fishTankManager;

    /// <summary>
    /// Chooses the click path in onClickVisitClick: delegate callback when true, server request
    /// when false.
    /// </summary>
    bool isLobby = false;


    OnClickVisitButtonDelegate onClickEvent;
    public delegate void OnClickVisitButtonDelegate(int otherSeq, int historySeq);

    /// <summary>
    /// Non-lobby setup: keeps fishTankManager for the later aquarium request and picks the colors
    /// from the tab type first, then from success.
    /// </summary>
    public void SetData(FBALogInfo fbaLogInfo, FishTankManager fishTankManager)
    {
        isLobby = false;
        this.fishTankManager = fishTankManager;
        this.fbaLogInfo = fbaLogInfo;

        textTime.text = getTimeText(fbaLogInfo.logTime);
        textLevel.text = "Lv." + fbaLogInfo.level;
        textName.text = fbaLogInfo.userName;

        // Every icon is hidden before one is shown, so a reused slot never shows two icons.
        for (int i = 0; i < go_typeIcon.Length; i++)
        {
            go_typeIcon[i].SetActive(false);
        }

        go_typeIcon[(int)fbaLogInfo.tabType].SetActive(true);

        print("revenge - " + fbaLogInfo.isRevenge + ", " + fbaLogInfo.userName + ", " + fbaLogInfo.tabType);
        if (fbaLogInfo.tabType == FBALogInfo.FBA_TAB_TYPE.DEF)
        {
            if (fbaLogInfo.isRevenge)
            {
                go_visit.SetActive(false);
                go_revenge.SetActive(true);
            }
            else
            {
                go_visit.SetActive(true);
                go_revenge.SetActive(false);
            }
        }

        if(fbaLogInfo.tabType == FBALogInfo.FBA_TAB_TYPE.ATK)
        {
            print("Atk - " + fbaLogInfo.type + ", " + fbaLogInfo.userName + ", " + fbaLogInfo.getTypeText() + ", " + fbaLogInfo.atkEmerald);

            // Any type other than ATTACK_SUCCESS gets red and a down arrow; for example,
            // ATTACK_FAIL with atkEmerald 30 shows "(▼30)" in FF1700. If tabType is neither ATK
            // nor DEF, both texts keep their previous contents.
            if (fbaLogInfo.type == FBALogInfo.FBA_LOG_TYPE.FBA_LOG_TYPE_ATTACK_SUCCESS)
            {
                textType.text = TextColorManager.Instance.MakeColorText("7EE517", fbaLogInfo.getTypeText());
                textChangeRP.text = TextColorManager.Instance.MakeColorText("7EE517", "(▲" + fbaLogInfo.atkEmerald + ")");
            }
            else
            {
                textType.text = TextColorManager.Instance.MakeColorText("FF1700", fbaLogInfo.getTypeText());
                textChangeRP.text = TextColorManager.Instance.MakeColorText("FF1700", "(▼" + fbaLogInfo.atkEmerald + ")");
            }
        }
        else if(fbaLogInfo.tabType == FBALogInfo.FBA_TAB_TYPE.DEF)
        {
            if (fbaLogInfo.type == FBALogInfo.FBA_LOG_TYPE.FBA_LOG_TYPE_DEFENSE_SUCCESS)
            {
                textType.text = TextColorManager.Instance.MakeColorText("7EE517", fbaLogInfo.getTypeText());
                textChangeRP.text = TextColorManager.Instance.MakeColorText("7EE517", "(▲" + fbaLogInfo.defEmerald + ")");
            }
            else
            {
                textType.text = TextColorManager.Instance.MakeColorText("FF1700", fbaLogInfo.getTypeText());
                textChangeRP.text = TextColorManager.Instance.MakeColorText("FF1700", "(▼" + fbaLogInfo.defEmerald + ")");
            }
        }
        
    }

    /// <summary>
    /// Lobby setup: the result branch looks only at the log type and ignores the tab. The final
    /// else covers DEFENSE_FAIL and any other value.
    /// </summary>
    public void SetData(FBALogInfo fbaLogInfo, OnClickVisitButtonDelegate onClickEvent)
    {
        this.fbaLogInfo = fbaLogInfo;
        this.onClickEvent = onClickEvent;
        isLobby = true;

        textTime.text = getTimeText(fbaLogInfo.logTime);
        textLevel.text = "Lv." + fbaLogInfo.level;
        textName.text = fbaLogInfo.userName;

        for (int i = 0; i < go_typeIcon.Length; i++)
        {
            go_typeIcon[i].SetActive(false);
        }

        go_typeIcon[(int)fbaLogInfo.tabType].SetActive(true);

        if (fbaLogInfo.tabType == FBALogInfo.FBA_TAB_TYPE.DEF)
        {
            if (fbaLogInfo.isRevenge)
            {
                go_visit.SetActive(false);
                go_revenge.SetActive(true);
            }
            else
            {
                go_visit.SetActive(true);
                go_revenge.SetActive(false);
            }
        }

        if (fbaLogInfo.type == FBALogInfo.FBA_LOG_TYPE.FBA_LOG_TYPE_ATTACK_SUCCESS)
        {
            textType.text = TextColorManager.Instance.MakeColorText("7EE517", fbaLogInfo.getTypeText());
            textChangeRP.text = TextColorManager.Instance.MakeColorText("7EE517", "(▲" + fbaLogInfo.atkEmerald + ")");
        }
        else if (fbaLogInfo.type == FBALogInfo.FBA_LOG_TYPE.FBA_LOG_TYPE_ATTACK_FAIL)
        {
            textType.text = TextColorManager.Instance.MakeColorText("FF1700", fbaLogInfo.getTypeText());
            textChangeRP.text = TextColorManager.Instance.MakeColorText("FF1700", "(▼" + fbaLogInfo.atkEmerald + ")");
        }
        else if (fbaLogInfo.type == FBALogInfo.FBA_LOG_TYPE.FBA_LOG_TYPE_DEFENSE_SUCCESS)
        {
            textType.text = TextColorManager.Instance.MakeColorText("7EE517", fbaLogInfo.getTypeText());
            textChangeRP.text = TextColorManager.Instance.MakeColorText("7EE517", "(▲" + fbaLogInfo.defEmerald + ")");
        }
        else
        {
            textType.text = TextColorManager.Instance.MakeColorText("FF1700", fbaLogInfo.getTypeText());
            textChangeRP.text = TextColorManager.Instance.MakeColorText("FF1700", "(▼" + fbaLogInfo.defEmerald + ")");
        }
    }

    /// <summary>
    /// Shows only the largest nonzero unit of the time elapsed since the log. For example, 1 day 3
    /// hours gives "1 day", and 2 hours 5 minutes gives " 2 hour", with a leading space that the
    /// hour branch adds. Under one minute, seconds are shown. A future time gives negative Days and
    /// Hours, so it falls to the minute or second text with a negative number.
    /// </summary>
    public string getTimeText(string time)
    {
        string str = string.Empty;

        DateTime overtime = CommonUtils.DateTime(time);

        TimeSpan result = DateTime.Now - overtime;

        if (result.Days > 0)
        {
            str = result.Days + " " + Localization.Instance.Get("common_day");
        }
        else
        {
            if (result.Hours > 0)
            {
                str = " " + result.Hours + " " + Localization.Instance.Get("common_hour");
            }
            else
            {
                if (result.Days == 0 && result.Hours == 0 && result.Minutes != 0)
                {
                    str = result.Minutes + " " + Localization.Instance.Get("common_min");
                }
                else
                {
                    if (result.Days == 0 && result.Hours == 0 && result.Minutes == 0)
                    {
                        str = result.Seconds + " " + Localization.Instance.Get("common_sec");
                    }
                }
            }
        }

        return str;
    }

    /// <summary>
    /// In lobby mode onClickEvent must be non-null, since it is invoked without a check.
    /// </summary>
    public void onClickVisitClick()
    {
        if (isLobby)
        {
            onClickEvent(fbaLogInfo.userSeq, fbaLogInfo.historySeq);
        }
        else
        {
            requestGetAquariumInfo(fbaLogInfo.userSeq);
        }
    }

    /// <summary>
    /// Sends the visited user's sequence number as text under the Param.ACCESS_TOKEN key and
    /// handles the reply in OnDone.
    /// </summary>
    void requestGetAquariumInfo(int userSeq)
    {
        Dictionary<string, string> body = new Dictionary<string, string>();
        body.Add(Param.ACCESS_TOKEN, userSeq + "");

        ServerRequest sr = new ServerRequest(this, fishTankManager.ui.canvas.transform);
        // Only RESULT_OK followed by STATUS_OK leads to any action; error, timeout and any other
        // status end without visible effect.
        sr.OnDone = (www, resultCode) =>
        {
            if (resultCode == NetworkData.RESULT_OK)
            {
                var jsonText = www.text.Trim();
                var json = JsonMapper.ToObject(jsonText);
                int status = -1;
                // When parsing fails, int.TryParse sets status to 0, so the -1 start value does
                // not survive and the switch sees 0.
                int.TryParse(json[Param.STATUS].ToString(), out status);
                switch (status)
                {
                    case NetworkData.STATUS_OK:
                        {
                            print("URL_GET_AQUARIUMINFO OK");

                            var data = new AquariumInfo(json, false);

                            // 현재 뷰를 fishtank로 변경
                            // converting list<FishInfo> to dictionary<int,FishInfo>
                            Dictionary<int, FishInfo> fishes = new Dictionary<int, FishInfo>();
                            // The popup takes fishes keyed by myFishSeq; Dictionary.Add throws on
                            // a duplicate key, which stops the callback before the popup opens.
                            for (int i = 0; i < data.fishes.Count; i++)
                            {
                                fishes.Add(data.fishes[i].myFishSeq, data.fishes[i]);
                            }
                            fishTankManager.ui.fishTankManagementPopup.Open(fishTankManager, true, fishes, userSeq, data);

                            break;
                        }
                    default:                // Abnormal case
                        break;
                }
            }
            else if (resultCode == NetworkData.RESULT_ERROR)
            {

            }
            else if (resultCode == NetworkData.RESULT_TIMEOUT)
            {

            }
        };
        // The call returns at once; the popup opens later, inside OnDone.
        sr.GET(NetworkData.URL_GET_AQUARIUMINFO, body, 0);
    }
}
