/*
 * For distanceUpValue's share of defaultDistanceUpTime seconds, adds one tension and one distance
 * value per frame to the manager's pull or release lists. Only the release distance step is
 * raised, by distanceUpValue.
 */
using UnityEngine;
using renrira;

public class FishEventDistanceUp : FishEvent {

	public float defaultDistanceUpTime = 3f;
	public float distanceUpValue = 0.1f;

	protected override void OnStart (PoGameManager manager)
	{
		base.OnStart (manager);
		ShowSkill(manager, "물고기가 멀어지는 거리가 증가합니다.",defaultDistanceUpTime);
	}

	protected override void OnUpdate (PoGameManager manager)
	{
		// t_event is checked before base.OnUpdate adds this frame's time, and this frame's values
		// are still added after the end is set.
		if(t_event > defaultDistanceUpTime)
		{
			isEventEnd = true;
		}
        if (manager.m.polePullFactorTarget > 0)
        {
            manager.tensions_onPull.Add(manager.tensionUpValue);
            manager.deltaZs_onPull.Add(manager.deltaZUpValue);
        }
        else
        {
            manager.tensions_onRelease.Add(manager.tensionDownValue);
            // With distanceUpValue 0.1, the release step becomes deltaZDownValue * 1.1.
            manager.deltaZs_onRelease.Add(manager.deltaZDownValue * (1+distanceUpValue));
        }
        base.OnUpdate(manager);
	}

	protected override void OnEnd (PoGameManager manager)
	{
		base.OnEnd (manager);
	}
}
