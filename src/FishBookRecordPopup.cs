/*
 * Fills the record popup from a world-record reply, places a fresh model of the fish under the
 * fish book's background, and removes that model again on close. recordFish holds one model at a
 * time: ShowRecordPopup destroys any earlier one before loading, so reopening does not stack
 * copies. Closing also asks the fish book to turn its record-fish camera off.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// The world record of one fish (the URL_GET_WORLDFISHRECORD_M reply): the best catches in
/// RANK_LIST, each with NICKNAME and LENGTH, and the player's own best (MAX_LENGTH) when there is
/// one. The fish's model is shown behind it, under the book's tr_recordFishBg.
/// </summary>
public class FishBookRecordPopup : MonoBehaviour
{
    public Text txt_fishName;
    public Text txt_stageName;
    public Text[] txt_recordNickName;
    public Text[] txt_recordLength;
    public Text txt_myRecord;

    FishBookControllerNew fishBookController;
    GameObject recordFish;

    public void ShowRecordPopup(JsonData data, int stageSeq, string fishName, string fishResourceName, string stageName, FishBookControllerNew fishBookController)
    {
        this.fishBookController = fishBookController;

        txt_fishName.text = fishName;
        txt_stageName.text = stageName;

        JsonData rankList = data.Keys.Contains(Param.RANK_LIST) ? data[Param.RANK_LIST] : null;
        // txt_recordLength is indexed with the same i, so it needs at least as many entries as
        // txt_recordNickName; rows past the reply's list are hidden.
        for (int i = 0; i < txt_recordNickName.Length; i++)
        {
            bool isRecord = rankList != null && i < rankList.Count;
            txt_recordNickName[i].gameObject.SetActive(isRecord);
            txt_recordLength[i].gameObject.SetActive(isRecord);
            if (isRecord)
            {
                txt_recordNickName[i].text = rankList[i][Param.NICKNAME].ToString();
                txt_recordLength[i].text = FishInfo.ParseSizeStringToInteger(int.Parse(rankList[i][Param.LENGTH].ToString()));
            }
        }

        if (data.Keys.Contains(Param.MAX_LENGTH))
        {
            txt_myRecord.text = FishInfo.ParseSizeStringToInteger(int.Parse(data[Param.MAX_LENGTH].ToString()));
        }
        else
        {
            txt_myRecord.text = "-";
        }

        RemoveRecordFish();
        GameObject fishPrefab = AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_FISH, fishResourceName);
        // An asset missing from the bundle leaves no model, and the popup still opens.
        if (fishPrefab != null)
        {
            recordFish = Instantiate(fishPrefab);
            // Assigning parent keeps the world placement, so localPosition and localScale are
            // reset afterwards to put the model at the background's origin at unit scale.
            recordFish.transform.parent = fishBookController.tr_recordFishBg;
            recordFish.transform.localPosition = Vector3.zero;
            recordFish.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        gameObject.SetActive(true);
    }

    public void OnClickClose()
    {
        RemoveRecordFish();
        if (fishBookController != null)
        {
            fishBookController.SetRecordFishCamera(false);
        }
        gameObject.SetActive(false);
    }

    void RemoveRecordFish()
    {
        if (recordFish != null)
        {
            Destroy(recordFish);
            recordFish = null;
        }
    }
}
