using UnityEngine;

/// <summary>
/// One fish cell of a fish book page. A tap asks for the fish's world record; a horizontal drag of
/// more than 20 pixels turns the page instead, as FishBookBgSwipe does for the background.
/// </summary>
public class FishDetailSlotInfo : MonoBehaviour
{
    public delegate void OnClickFishRecordDelegate(int stageSeq, int fishSeq, string fishName, string fishResourceName);
    public delegate void OnSwipeStageDelegate(int type);

    OnClickFishRecordDelegate onClickFishRecordDelegate;
    OnSwipeStageDelegate onSwipeStageDelegate;

    int stageSeq;
    int fishSeq;
    string fishName;
    string fishResourceName;

    Vector3 startPosition;

    public void SetOnClickFishRecordDelegate(OnClickFishRecordDelegate onClickFishRecordDelegate, OnSwipeStageDelegate onSwipeStageDelegate)
    {
        this.onClickFishRecordDelegate = onClickFishRecordDelegate;
        this.onSwipeStageDelegate = onSwipeStageDelegate;
    }

    public void SetFishSeq(int stageSeq, int fishSeq, string fishName, string fishResourceName)
    {
        this.stageSeq = stageSeq;
        this.fishSeq = fishSeq;
        this.fishName = fishName;
        this.fishResourceName = fishResourceName;
    }

    public void TouchDown()
    {
        startPosition = Input.mousePosition;
    }

    /// <summary>
    /// A drag to the left turns to the next page (1), to the right to the previous one (0).
    /// </summary>
    public void TouchUp()
    {
        int swipeBetween = (int)(Input.mousePosition.x - startPosition.x);
        if (swipeBetween < -20)
        {
            if (onSwipeStageDelegate != null) onSwipeStageDelegate(1);
        }
        else if (swipeBetween > 20)
        {
            if (onSwipeStageDelegate != null) onSwipeStageDelegate(0);
        }
        else
        {
            if (onClickFishRecordDelegate != null) onClickFishRecordDelegate(stageSeq, fishSeq, fishName, fishResourceName);
        }
    }
}
