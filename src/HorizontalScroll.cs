using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A help page whose content scrolls sideways. The help popup calls InitPosition each time the page
/// is shown, so it always opens at its first screen.
/// </summary>
public class HorizontalScroll : MonoBehaviour
{
	public ScrollRect scrollRect;

	public void InitPosition()
	{
		// 0 is the left end of the content.
		scrollRect.horizontalNormalizedPosition = 0;
	}
}
