/*
 * Turns a horizontal press-and-release drag into a swipe callback: TouchDown records the pointer
 * and TouchUp reports the direction.
 */
using UnityEngine;

public class FishBookBgSwipe : MonoBehaviour {

	public delegate void	OnSwipeStageDelegate (int type);
	OnSwipeStageDelegate	onSwipeStageDelegate;

	public void SetOnSwipeStageDelegate (OnSwipeStageDelegate onSwipeStageDelegate)
	{
		this.onSwipeStageDelegate = onSwipeStageDelegate;
	}

	Vector3 startPosition;
	
	public void TouchDown ()
	{
		startPosition = Input.mousePosition;
	}

	public void TouchUp ()
	{
		// Drags of 20 pixels or less either way are ignored. A drag of -35 passes 1 (left), and
		// one of +35 passes 0 (right).
		int swipeBetween = (int)(Input.mousePosition.x - startPosition.x);
		// 왼쪽으로 스와이프
		if (swipeBetween < -20){
			onSwipeStageDelegate (1);
		}
		// 오른쪽으로 스와이프
		else if (swipeBetween > 20){
			onSwipeStageDelegate (0);
		}
	}
}
