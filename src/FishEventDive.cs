/*
 * Dive event in three strengths chosen by type. OnStart sets the icon and message for the type,
 * then shows them for diveTime seconds. Each frame until diveTime passes, OnUpdate adds a pull
 * tension that grows with the type and a pull distance step that shrinks with it. Release values
 * stay at the manager's defaults.
 */
using renrira;
using UnityEngine;

public class FishEventDive : FishEvent
{
    public enum Type
    {
        Normal,
		Deep,
		Deeper
	}
	public Type type;
	public Sprite dive1Icon;
	public Sprite dive2Icon;
	public Sprite dive3Icon;
	public float diveTime = 3f;

	/// <summary>
	/// icon is set before ShowSkill, which passes this.icon to the effect manager.
	/// </summary>
	protected override void OnStart (PoGameManager manager)
	{
		string skill = string.Empty;
		switch(type)
		{
            case Type.Normal:
			icon = dive1Icon;
			skill = "물고기가 잠수합니다.";
			break;
            case Type.Deep:
			icon = dive2Icon;
			skill = "물고기가 깊이 잠수합니다.";
			break;
            case Type.Deeper:
			icon = dive3Icon;
			skill = "물고기가 매우 깊이 잠수합니다.";
			break;
		}
		base.OnStart (manager);
		ShowSkill(manager, skill, diveTime);
	}

	protected override void OnUpdate (PoGameManager manager)
	{
		if(t_event > diveTime)
		{
			isEventEnd = true;
		}
		// Each step up adds 0.25 to the pull tension factor and takes 0.25 from the pull distance
		// factor: Normal 1.25/0.75, Deep 1.5/0.5, Deeper 1.75/0.25. Example: tensionUpValue 2 and
		// deltaZUpValue 4 give 3.5 and 1 for Deeper.
		switch(type)
		{
            case Type.Normal:
            // A polePullFactorTarget above 0 counts as pulling; 0 or below goes to the release
            // lists.
            if (manager.m.polePullFactorTarget > 0)
            {
                manager.tensions_onPull.Add(manager.tensionUpValue * 1.25f);
                manager.deltaZs_onPull.Add(manager.deltaZUpValue * 0.75f);
            }
            else
            {
                manager.tensions_onRelease.Add(manager.tensionDownValue);
                manager.deltaZs_onRelease.Add(manager.deltaZDownValue);
            }
            break;
            case Type.Deep:
            if (manager.m.polePullFactorTarget > 0)
            {
                manager.tensions_onPull.Add(manager.tensionUpValue * 1.5f);
                manager.deltaZs_onPull.Add(manager.deltaZUpValue * 0.5f);
            }
            else
            {
                manager.tensions_onRelease.Add(manager.tensionDownValue);
                manager.deltaZs_onRelease.Add(manager.deltaZDownValue);
            }
            break;
            case Type.Deeper:
            if (manager.m.polePullFactorTarget > 0)
            {
                manager.tensions_onPull.Add(manager.tensionUpValue * 1.75f);
                manager.deltaZs_onPull.Add(manager.deltaZUpValue * 0.25f);
            }
            else
            {
                manager.tensions_onRelease.Add(manager.tensionDownValue);
                manager.deltaZs_onRelease.Add(manager.deltaZDownValue);
            }
            break;
		}
        base.OnUpdate(manager);

    }

    protected override void OnEnd (PoGameManager manager)
	{
		base.OnEnd (manager);
	}
}
