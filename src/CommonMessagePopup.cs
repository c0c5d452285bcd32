using UnityEngine;

/// <summary>
/// The message popup of the common_message_popup prefab. It is NewMessage's message (the same
/// timer, tap to close and OnDone), created hidden by Create, with two more ways to show it: a
/// fading message, and the item-slot notice ("you got ...") that always fades in and out.
/// A negative duration fades the message in and keeps it up until the player taps it.
/// </summary>
public class CommonMessagePopup : NewMessage
{
	private const float FADE_IN_OUT_DURATION = 0.5f;

	/// <summary>
	/// Builds the COMMON_MESSAGE_POPUP prefab under the given transform and leaves it inactive until
	/// a Show call.
	/// </summary>
	public static new CommonMessagePopup Create(Transform transform)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_PREFAB, ABPath.COMMON_MESSAGE_POPUP));
		obj.transform.parent = transform;
		obj.transform.localScale = new Vector3(1, 1, 1);
		RectTransform rect = obj.GetComponent<RectTransform>();
		rect.localPosition = new Vector3(0, 0, 0);

		CommonMessagePopup popup = obj.GetComponent<CommonMessagePopup>();
		popup.gameObject.SetActive(false);
		return popup;
	}

	public void ShowMessage(string content, OnDone onDone, float duration, bool isCloseOn, bool isFadeInOut)
	{
		// An untimed message takes the fading path: its timer yields before it can close the message,
		// so stopping it leaves the message up.
		if (isFadeInOut || duration < 0)
		{
			ShowMessageFadeInOut(content, onDone, duration, FADE_IN_OUT_DURATION, isCloseOn);
		}
		else
		{
			ShowMessage(content, onDone, duration, isCloseOn);
		}
		StopTimerIfUntimed(duration);
	}

	public void ShowItemSlotPlusMessage(string content, OnDone onDone = null, float duration = 1.5f, bool isCloseOn = true)
	{
		ShowMessageFadeInOut(content, onDone, duration, FADE_IN_OUT_DURATION, isCloseOn);
		StopTimerIfUntimed(duration);
	}

	/// <summary>
	/// The timer coroutine would fade the message out at once, so it is stopped; the fade-in runs on
	/// its own tween and still plays. OnClickClose then closes the message and calls OnDone.
	/// </summary>
	private void StopTimerIfUntimed(float duration)
	{
		if (duration < 0)
		{
			StopAllCoroutines();
		}
	}
}
