using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fish ball attack reward popup: this week's ranking rewards and the rewards for first
/// reaching each tier, one slot per entry in the order of rewardOrder. Claiming a weekly reward is
/// handed to the FishBallAttackController that opened it.
/// </summary>
public class FBARewardPopupController : MonoBehaviour
{
    public GameObject go_weeklyRewardSlotPrefab;
    public GameObject go_weeklyRewardGrid;
    public GameObject go_gradeAttainmentSlotPrefab;
    public GameObject go_gradeAttainmentGrid;

    FishBallAttackController fishBallAttackController;

    public void SetFishBallAttackController(FishBallAttackController fishBallAttackController)
    {
        this.fishBallAttackController = fishBallAttackController;
    }

    public void SetWeeklyRewardSlot(Dictionary<int, WeeklyRewardInfo> dicWeeklyRewardInfo)
    {
        ClearGrid(go_weeklyRewardGrid);

        List<int> orders = new List<int>(dicWeeklyRewardInfo.Keys);
        orders.Sort();
        for (int i = 0; i < orders.Count; i++)
        {
            GameObject go = AddSlot(go_weeklyRewardSlotPrefab, go_weeklyRewardGrid);
            WeeklyRewardSlot slot = go.GetComponent<WeeklyRewardSlot>();
            slot.SetInfo(dicWeeklyRewardInfo[orders[i]], OnClickWeeklyReward);
        }
    }

    public void SetGradeAttainmentSlot(Dictionary<int, GradeAttainmentInfo> dicGradeAttainmentInfo)
    {
        ClearGrid(go_gradeAttainmentGrid);

        List<int> orders = new List<int>(dicGradeAttainmentInfo.Keys);
        orders.Sort();
        for (int i = 0; i < orders.Count; i++)
        {
            GameObject go = AddSlot(go_gradeAttainmentSlotPrefab, go_gradeAttainmentGrid);
            GradeAttainmentSlot slot = go.GetComponent<GradeAttainmentSlot>();
            slot.SetInfo(dicGradeAttainmentInfo[orders[i]]);
        }
    }

    public void ShowFBARewardPopup()
    {
        gameObject.SetActive(true);
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// WeeklyRewardSlot calls this only for an unclaimed reward.
    /// </summary>
    void OnClickWeeklyReward(WeeklyRewardSlot slot)
    {
        if (fishBallAttackController != null)
        {
            fishBallAttackController.RequestGetReward();
        }
    }

    GameObject AddSlot(GameObject prefab, GameObject grid)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = grid.transform;
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// The old slots are taken out of the grid at once, so the grid holds only the new ones while
    /// Destroy waits for the end of the frame.
    /// </summary>
    void ClearGrid(GameObject grid)
    {
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = grid.transform.GetChild(i);
            child.SetParent(null);
            Destroy(child.gameObject);
        }
    }
}
