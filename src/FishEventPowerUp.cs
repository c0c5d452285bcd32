/*
 * Power event that raises fish.power by powerUpValue of its value at the start for
 * defaultPowerUpTime seconds, then removes the same amount in OnEnd.
 */
using UnityEngine;
using renrira;

public class FishEventPowerUp : FishEvent {

	public float powerUpValue = 0.1f;
	float power;
	public float defaultPowerUpTime = 3f;

	protected override void OnStart (PoGameManager manager)
	{
		base.OnStart (manager);
		// The added amount is stored so that OnEnd subtracts exactly it: power 50 becomes 55 and
		// returns to 50 if nothing else changed it.
		power = manager.fish.power * powerUpValue;
		manager.fish.power += power;
		ShowSkill(manager, "물고기의 힘이 증가합니다.", defaultPowerUpTime);
	}

	protected override void OnUpdate (PoGameManager manager)
	{
		if(t_event > defaultPowerUpTime)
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
            manager.deltaZs_onRelease.Add(manager.deltaZDownValue);
        }
        base.OnUpdate(manager);
    }

	protected override void OnEnd (PoGameManager manager)
	{
		base.OnEnd (manager);
		manager.fish.power -= power;
	}
}
