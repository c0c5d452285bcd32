/*
 * Event that, for defaultTensionDeltaDownTime seconds, scales only the release tension by 1 +
 * tensionDownValue and passes all other values through unchanged.
 */
using UnityEngine;
using renrira;

public class FishEventTensionDeltaDown : FishEvent {

	public float defaultTensionDeltaDownTime = 3f;
	public float tensionDownValue = 0.1f;

	protected override void OnStart (PoGameManager manager)
	{
		base.OnStart (manager);
		ShowSkill(manager, "텐션의 감소 수치가 증가합니다.", defaultTensionDeltaDownTime);
	}

	protected override void OnUpdate (PoGameManager manager)
	{
		if(t_event > defaultTensionDeltaDownTime)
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
            // The factor comes from this class's tensionDownValue, not the manager's: a manager
            // tensionDownValue of 2 becomes 2.2 with the default 0.1.
            manager.tensions_onRelease.Add(manager.tensionDownValue * (1 + tensionDownValue));
            manager.deltaZs_onRelease.Add(manager.deltaZDownValue);
        }
        base.OnUpdate(manager);
	}

	protected override void OnEnd (PoGameManager manager)
	{
		base.OnEnd (manager);
	}
}
