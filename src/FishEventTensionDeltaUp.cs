/*
 * Event that, for defaultTensionDeltaUpTime seconds, scales only the pull tension by 1 +
 * tensionUpValue and passes all other values through unchanged.
 */
using UnityEngine;
using renrira;

public class FishEventTensionDeltaUp : FishEvent {

	public float defaultTensionDeltaUpTime = 3f;
	public float tensionUpValue = 0.1f;
	protected override void OnStart (PoGameManager manager)
	{
		base.OnStart (manager);
		ShowSkill(manager, "텐션의 상승 수치가 감소합니다.", defaultTensionDeltaUpTime);
	}

	protected override void OnUpdate (PoGameManager manager)
	{
		if(t_event > defaultTensionDeltaUpTime)
		{
			isEventEnd = true;
		}
        if (manager.m.polePullFactorTarget > 0)
        {
            // Example: a manager tensionUpValue of 3 with this class's 0.1 adds 3.3 to the pull
            // list.
            manager.tensions_onPull.Add(manager.tensionUpValue * (1+tensionUpValue));
            manager.deltaZs_onPull.Add(manager.deltaZUpValue);
        }
        else
        {
            manager.tensions_onRelease.Add(manager.tensionDownValue);
            manager.deltaZs_onRelease.Add(manager.deltaZDownValue);
        }
        base.OnUpdate(manager);
	}

	protected override void OnEnd (PoGameManager manager)
	{
		base.OnEnd (manager);
	}
}
