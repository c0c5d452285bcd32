/*
 * Heal event that restores the fish's HP in ticks. OnStart computes the tick count from hpUpTime,
 * and the heal per tick as fishHpUpValue of max HP. OnUpdate adds one tick each time more than 0.5
 * seconds pass, clamps HP to the max, and ends once the count reaches 0. Meanwhile it passes the
 * manager's default tension and distance values through.
 */
using UnityEngine;
using renrira;

public class FishEventHpUp : FishEvent {

	public float fishHpUpValue = 0.1f;
	float targetHp;
	float prevValue;
	float distance;
	float hpUpPeriod = 0.5f;
	public float hpUpTime;
	int periodCount;
	float periodHp;
	float t;

	protected override void OnStart (PoGameManager manager)
	{
		base.OnStart (manager);
		// Example: hpUpTime 2 gives 4 ticks; with fishMaxHP 1000 and fishHpUpValue 0.1, each tick
		// heals 100, up to 400 in all.
		periodCount = (int)(hpUpTime / hpUpPeriod);
		t = 0f;
		distance = manager.fishMaxHP * fishHpUpValue;
		targetHp = manager.fish.hp + manager.fishMaxHP * fishHpUpValue;
		prevValue = manager.fish.hp;
		periodHp = manager.fishMaxHP * fishHpUpValue;
		print("periodCount : " + periodCount +", " + manager.fishMaxHP +", "+fishHpUpValue+", " +periodHp);
		ShowSkill(manager, "물고기가 체력을 회복합니다.", 1f);
	}

	protected override void OnUpdate (PoGameManager manager)
	{
		
		base.OnUpdate (manager);
		if(periodCount == 0)
		{
            isEventEnd = true;
        }
		t += Time.deltaTime;
		if(t > 0.5f)
		{
			t = 0f;
			periodCount--;
			manager.fish.hp += periodHp;
			if(manager.fish.hp > manager.fishMaxHP)
			{
				manager.fish.hp = manager.fishMaxHP;
			}
			for(int i = 0; i < manager.m.fishDamages.Length; i++)
			{
				if(!manager.m.fishDamages[i].isUse)
				{
					break;
				}
			}
			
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
    }

    protected override void OnEnd (PoGameManager manager)
	{
		base.OnEnd (manager);
	}
}
