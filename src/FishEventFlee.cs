/*
 * Flee event that, for fleeTime seconds, turns the pull distance step into -0.1 times its value
 * and raises the release step by 20 percent. Tension keeps the manager's values.
 */
using UnityEngine;
using renrira;

public class FishEventFlee : FishEvent {

	public float fleeTime = 3f;

	protected override void OnStart (PoGameManager manager)
	{
		base.OnStart (manager);
		ShowSkill(manager, "물고기가 필사적으로 도망칩니다.",fleeTime);		
	}

	protected override void OnUpdate (PoGameManager manager)
	{
		base.OnUpdate (manager);
        if (t_event > fleeTime)
        {
            isEventEnd = true;
        }
        if (manager.m.polePullFactorTarget > 0)
        {
            manager.tensions_onPull.Add(manager.tensionUpValue);
            // The negative factor reverses the step: a deltaZUpValue of 2 adds -0.2.
            manager.deltaZs_onPull.Add(manager.deltaZUpValue * (-0.1f));
        }
        else
        {
            manager.tensions_onRelease.Add(manager.tensionDownValue);
            manager.deltaZs_onRelease.Add(manager.deltaZDownValue * 1.2f);
        }
    }

    protected override void OnEnd (PoGameManager manager)
	{
		base.OnEnd (manager);
	}
}
