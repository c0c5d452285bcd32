using UnityEngine;
using UnityEngine.EventSystems;
using renrira;

/// <summary>
/// The drag gestures made on the reel button. SetCheckDrag arms one direction; a drag that far
/// along that direction counts: in JUMP mode it subdues a jumping fish
/// (GameManager.JumpEventSuccess), in BOSS mode it starts the boss fight (GameManager.BossStart),
/// and in NORMAL mode it dodges a leaping fish, which ends the slow motion and clears the arrows.
/// The button returns to its place when the finger lifts. Drags are ignored while
/// GameManager.isDragOff is set.
/// </summary>
public class ReelEvent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public enum DIRECTION
	{
		LEFT,
		RIGHT,
		UP
	}

	public enum REEL_MODE
	{
		NORMAL,
		JUMP,
		BOSS
	}

	GameManager gm;
	bool isCheck;
	DIRECTION checkDirection;
	REEL_MODE mode = REEL_MODE.NORMAL;
	Vector2 dragStart;
	Vector3 originPosition;

	public void SetGameManager(GameManager gm)
	{
		this.gm = gm;
		originPosition = transform.localPosition;
	}

	/// <summary>
	/// Remembers where the button rests, so a drag can bring it back there.
	/// </summary>
	public void SetOriginPosition()
	{
		originPosition = transform.localPosition;
	}

	public void SetCheckDrag(DIRECTION direction)
	{
		SetCheckDrag(direction, REEL_MODE.NORMAL);
	}

	public void SetCheckDrag(DIRECTION direction, REEL_MODE mode)
	{
		checkDirection = direction;
		this.mode = mode;
		isCheck = true;
	}

	/// <summary>
	/// Disarms a jump drag that was not made in time.
	/// </summary>
	public void EndJumpMode()
	{
		if (mode != REEL_MODE.JUMP)
			return;
		isCheck = false;
		mode = REEL_MODE.NORMAL;
		gm.ui.anim_leftRightDirection.gameObject.SetActive(false);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		dragStart = eventData.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!isCheck || gm == null || gm.isDragOff)
			return;

		// The drag must cover a tenth of the screen width in the armed direction.
		float need = Screen.width * 0.1f;
		float dx = eventData.position.x - dragStart.x;
		float dy = eventData.position.y - dragStart.y;
		bool isDone = false;
		switch (checkDirection)
		{
			case DIRECTION.LEFT:
				isDone = dx <= -need;
				break;
			case DIRECTION.RIGHT:
				isDone = dx >= need;
				break;
			case DIRECTION.UP:
				isDone = dy >= need;
				break;
		}
		if (isDone)
			OnDragDone();
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		transform.localPosition = originPosition;
	}

	void OnDragDone()
	{
		isCheck = false;
		REEL_MODE doneMode = mode;
		mode = REEL_MODE.NORMAL;
		switch (doneMode)
		{
			case REEL_MODE.JUMP:
				gm.ui.anim_leftRightDirection.gameObject.SetActive(false);
				gm.JumpEventSuccess();
				break;
			case REEL_MODE.BOSS:
				gm.BossStart();
				break;
			default:
				gm.ui.leftDirection.gameObject.SetActive(false);
				gm.ui.rightDirection.gameObject.SetActive(false);
				Time.timeScale = 1f;
				break;
		}
	}
}
