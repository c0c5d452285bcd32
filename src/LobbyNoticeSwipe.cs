/*
 * Turns a press and release into a horizontal swipe by comparing pointer x positions, and reports
 * the direction through a delegate that must be registered first.
 */
using Dxx.Util;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LobbyNoticeSwipe : MonoBehaviour
{
    public delegate void OnSwipeStageDelegate(int type);

    private OnSwipeStageDelegate onSwipeStageDelegate;

    private Vector3 startPosition;

    public void SetOnSwipeStageDelegate(OnSwipeStageDelegate onSwipeStageDelegate)
    {
        this.onSwipeStageDelegate = onSwipeStageDelegate;
    }

    public void TouchDown()
    {
        startPosition = Input.mousePosition;
    }

    /// <summary>
    /// Only moves of more than 20 pixels count, and a leftward drag reports RIGHT: start x 100 and
    /// end x 70 gives -30, which reports RIGHT. A drag of 20 pixels or less does nothing.
    /// </summary>
    public void TouchUp()
    {
        int distance = (int)(Input.mousePosition.x - startPosition.x);

        if (distance < -20)
        {
            onSwipeStageDelegate((int)OnSwipeStageDirection.RIGHT);
        }
        else if (distance > 20)
        {
            onSwipeStageDelegate((int)OnSwipeStageDirection.LEFT);
        }
    }
}
