/*
 * Base for fish events run by a coroutine. IEnum_upadte registers the event in manager.eventList
 * and calls OnStart once. It then calls OnUpdate every frame while isEventEnd is false, and
 * finally OnEnd, which unregisters the event and clears the fish's current event state. Subclasses
 * end an event by setting isEventEnd, and Cancel and EventCancel set it from outside, so the
 * coroutine leaves its loop at the next check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FishEvent : MonoBehaviour {

	public Sprite icon;
	public float t_event;
	protected bool isEventEnd;
	private Image eventIcon;
	protected Text txt_time;

	public IEnumerator IEnum_upadte(PoGameManager manager)
	{
		manager.eventList.Add (this);
		OnStart(manager);
		while(!isEventEnd)
		{
			OnUpdate(manager);
			yield return null;
		}
		OnEnd(manager);
	}

	/// <summary>
	/// Resets t_event and isEventEnd, so subclasses call it before their own timing and checks.
	/// </summary>
	protected virtual void OnStart(PoGameManager manager)
	{
		t_event = 0f;
		isEventEnd = false;
		print("FishEvent OnStart : " + manager.fish.currentEvent.type);
	}

	/// <summary>
	/// Uses the first inactive effect manager; if all of them are active, the message is not shown.
	/// </summary>
	protected void ShowSkill(PoGameManager manager, string message, float duration)
	{
		for(int i = 0; i  < manager.fishSkillEffectManagers.Length; i++)
		{
            if (!manager.fishSkillEffectManagers[i].gameObject.activeSelf)
            {
                manager.fishSkillEffectManagers[i].SetSkillInfo(this.icon, message, duration, manager);
				break;
			}
		}
	}

	/// <summary>
	/// t_event counts seconds since OnStart, and subclasses compare it with their durations.
	/// </summary>
	protected virtual void OnUpdate(PoGameManager manager)
	{
		t_event += Time.deltaTime;
	}

	protected virtual void OnEnd(PoGameManager manager)
	{
		print("FishEvent End : " + manager.fish.currentEvent.type);
		manager.eventList.Remove (this);
		manager.fish.currentEvent.type = renrira.Fish.Event.Type.None;
		manager.fish.currentEvent.duraiton = 0f;
        manager.m.isOnFishEvent = false;
        manager.fish.currentEvent.isCasted = false;
    }

	public virtual void Cancel(PoGameManager manager)
	{
        manager.eventList.Remove(this);
		manager.m.isOnFishEvent = false;
		isEventEnd = true;
	}

	public void EventCancel(PoGameManager manager)
	{
		for(int i = 0; i  < manager.fishSkillEffectManagers.Length; i++)
		{
            if (!manager.fishSkillEffectManagers[i].gameObject.activeSelf)
            {
                manager.fishSkillEffectManagers[i].SetSkillInfo(this.icon, "물고기의 특수 효과가 해제됩니다.", 1f, manager);
				break;
			}
		}
		isEventEnd = true;
	}
}
