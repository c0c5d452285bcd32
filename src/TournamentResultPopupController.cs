/*
 * Fills in a tournament result popup from a tournament's info and a server JSON payload, and shows
 * it. It also takes the popup down again on close. ShowResultPopup writes the header texts and
 * class icons and creates one ranking slot per entry of the rank list under rankingGrid. It then
 * shows or hides the player's own slot, depending on whether a MY_RANK entry is present. Close
 * destroys every child of rankingGrid, hides the popup and reactivates the controller's tournament
 * list. The controller passed in is kept in a field that both GetQualifySprite and Close read.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class TournamentResultPopupController : MonoBehaviour
{
    public Text textType;
    public Text textTime;
    public Text textQualify;
    public Image img_minClass;
    public Image img_maxClass;
    public GameObject rankingSlotPrefab;
    public GameObject rankingGrid;
    public TournamentRankingSlotNew myTournamentTypeSlotNew;

    TournamentTypeInfo tournamentTypeInfo;
    TournamentController tournamentController;
    public void ShowResultPopup(TournamentTypeInfo tournamentTypeInfo, JsonData data, TournamentController tournamentController)
    {
        // Stored first because GetQualifySprite, called a few steps later for the class icons,
        // reads sprite_ClassMark from this controller. A null controller therefore fails at the
        // icon step.
        this.tournamentController = tournamentController;

        string startTime = tournamentTypeInfo.startTime;
        string endTime = tournamentTypeInfo.endTime;
        int minClass = tournamentTypeInfo.minClass;
        int maxClass = tournamentTypeInfo.maxClass;
        int type = tournamentTypeInfo.tournamentType;

        print("minClass - " + minClass + ", " + maxClass);

        textType.text = GetTournamentType(type);
        textTime.text = GetDayOfWeek(tournamentTypeInfo.dayOfWeek) + " " + startTime + "~" + endTime;
        // Any class outside 1 to 4, including 0, falls through to the beginner label. For example,
        // minClass 0 and maxClass 3 show the beginner and gold labels joined by a tilde.
        textQualify.text = GetQualify(minClass) + "~" + GetQualify(maxClass);

        img_minClass.sprite = GetQualifySprite(minClass);
        img_maxClass.sprite = GetQualifySprite(maxClass);

        JsonData rankList = data[Param.RANK_LIST];
        // Ranks come from the position in the list: index 0 becomes rank 1, index 1 becomes rank
        // 2, and so on. The server's order decides the numbering.
        for(int i = 0; i < rankList.Count; i++)
        {
            TournamentRankingInfo tournamentRankingInfo = new TournamentRankingInfo(rankList[i], (i+1));
            GameObject rankSlot = GameObject.Instantiate(rankingSlotPrefab) as GameObject;
            // Assigning transform.parent directly keeps the world transform, which can change the
            // local scale. The next line therefore resets the scale to 1.
            rankSlot.transform.parent = rankingGrid.transform;
            rankSlot.transform.localScale = new Vector3(1, 1, 1);
            TournamentRankingSlotNew rankingSlot = rankSlot.GetComponent("TournamentRankingSlotNew") as TournamentRankingSlotNew;
            rankingSlot.SetRankingInfo(tournamentRankingInfo);
        }

        // A missing or null MY_RANK entry hides the player's own slot.
        if(data.Keys.Contains(Param.MY_RANK) && data[Param.MY_RANK] != null)
        {
            JsonData myRank = data[Param.MY_RANK];
            // The player's own entry is built with rank 0, unlike the 1-based positions used for
            // the list above.
            TournamentRankingInfo tournamentRankingInfo = new TournamentRankingInfo(myRank, 0);
            myTournamentTypeSlotNew.SetRankingInfo(tournamentRankingInfo);
            myTournamentTypeSlotNew.gameObject.SetActive(true);
        }
        else
        {
            myTournamentTypeSlotNew.gameObject.SetActive(false);
        }

        // Activated last, so the popup appears only after the texts, icons and slots are all set.
        gameObject.SetActive(true);
    }

    public void OnClickResultPopupClose()
    {
        Close();
    }

    public void Close()
    {
        int childCount = rankingGrid.transform.childCount;

        // Walks the children from the last index down to the first. Destroy only takes effect at
        // the end of the frame, so childCount does not shrink during the loop.
        for(int i = childCount - 1; i >= 0; i--)
        {
            Destroy(rankingGrid.transform.GetChild(i).gameObject);
        }

        gameObject.SetActive(false);

        // The controller field is only set by ShowResultPopup. Closing a popup that was never
        // shown therefore skips restoring the tournament list.
        if(tournamentController != null)
        {
            tournamentController.go_tournamentList.SetActive(true);
        }
    }

    /// <summary>
    /// Types 1, 2 and 3 each put their own localized name in front of the shared result label. Any
    /// other type gives an empty header.
    /// </summary>
    private string GetTournamentType(int type)
    {
        switch (type)
        {
            case 1:
                return Localization.Instance.Get("tournament_big_fish") + " " + Localization.Instance.Get("tournament_tournament_result");
            case 2:
                return Localization.Instance.Get("tournament_most_fish") + " " + Localization.Instance.Get("tournament_tournament_result");
            case 3:
                return Localization.Instance.Get("tournament_unique_fish") + " " + Localization.Instance.Get("tournament_tournament_result");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 0 is Sunday through 6 for Saturday, the System.DayOfWeek numbering that TournamentTypeInfo
    /// stores in dayOfWeek.
    /// </summary>
    private string GetDayOfWeek(int dayOfWeek)
    {
        switch (dayOfWeek)
        {
            case 0:
                return Localization.Instance.Get("common_sunday");
            case 1:
                return Localization.Instance.Get("common_monday");
            case 2:
                return Localization.Instance.Get("common_tuesday");
            case 3:
                return Localization.Instance.Get("common_wednesday");
            case 4:
                return Localization.Instance.Get("common_thursday");
            case 5:
                return Localization.Instance.Get("common_friday");
            case 6:
                return Localization.Instance.Get("common_saturday");
            default:
                return string.Empty;
        }
    }

    private string GetQualify(int grade)
    {
        switch (grade)
        {
            case 1:
                return Localization.Instance.Get("common_bronze");
            case 2:
                return Localization.Instance.Get("common_silver");
            case 3:
                return Localization.Instance.Get("common_gold");
            case 4:
                return Localization.Instance.Get("common_masters");
            default:
                return Localization.Instance.Get("common_beginner");
        }
    }

    /// <summary>
    /// Index 0 is used for beginner and for any grade outside 1 to 4. The controller's
    /// sprite_ClassMark array therefore needs at least five entries.
    /// </summary>
    private Sprite GetQualifySprite(int grade)
    {
        switch (grade)
        {
            case 1:
                return tournamentController.sprite_ClassMark[1];
            case 2:
                return tournamentController.sprite_ClassMark[2];
            case 3:
                return tournamentController.sprite_ClassMark[3];
            case 4:
                return tournamentController.sprite_ClassMark[4];
            default:
                return tournamentController.sprite_ClassMark[0];
        }
    }
}
