/// <summary>
/// Page direction of a horizontal swipe, as the swipe scripts report it: a drag to the left pages
/// RIGHT (1) and a drag to the right pages LEFT (0), the numbers FishBookBgSwipe sends.
/// </summary>
public enum OnSwipeStageDirection
{
	LEFT = 0,
	RIGHT = 1,
}
