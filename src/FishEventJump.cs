/*
 * Jump event that throws the fish sideways and ends when it lands. OnStart does nothing when the
 * fish is closer than 6 on z. Otherwise it picks a sideways velocity from the float's position and
 * starts the jump and a watcher coroutine. IEnum_jump waits for the float to rise above 2, then
 * 0.5 seconds more, then for it to fall below 0. Then it asks the manager to check the fish state
 * and ends the event.
 */
using renrira;
using System.Collections;
using UnityEngine;

public class FishEventJump : FishEvent
{
    public enum Type
    {
        Normal,
        Forward,
        BackWard
    }

    public Type type;
	public float jumpTime = 3f;
	public float velX;
	float t_tensionEvent;
	bool isTensionEvent;
	float targetTension;
	float jumpDuration;
	PoGameManager manager;

    protected override void OnStart(PoGameManager manager)
    {
        print("이 부분에서 물고기의 거리가 너무 가까우면 점프하지 않게 한다. - 낚시줄떨림은 물고기가 점프하면서 동시에 물고기를 잡아서 끌어올리는 현상이 충돌하면서 발생...");
        // Returning before base.OnStart means no message, no jump and no reset of t_event or
        // isEventEnd.
        if (manager.fish.tr.position.z < 6)
        {
            return;
        }
        base.OnStart(manager);
        // Kept for IEnum_jump, which takes no parameters.
        this.manager = manager;
        ShowSkill(manager, "물고기가 발버둥칩니다.", jumpTime);
        float randFishJump = Random.Range(0f, 1f);

            manager.fish.currentEvent.isCasted = true;
            // xRatio is the float's x over its z. For example, x 3 at z 6 gives 0.5 and a velocity
            // of -10, and x -1 at z 10 gives -0.1 and +10. Below -0.3 the side is random, since
            // Random.Range(0, 2) returns 0 or 1.
            float xRatio = manager.m.fishing.fishFloat.position.x / manager.m.fishing.fishFloat.position.z;
            if (xRatio > 0.3f)
            {
                velX = -10f;
            }
            else if (xRatio > -0.3f)
            {
                velX = 10f;
            }
            else
            {
                int lrRand = Random.Range(0, 2);
                if (lrRand == 1)
                {
                    velX = 10f;
                }
                else
                {
                    velX = -10f;
                }
            }
            manager.m.fishing.JumpFish(velX);
        switch (type)
        {
            case Type.Normal:
            break;
            case Type.Forward:
            break;
            case Type.BackWard:
            break;
        }
        isTensionEvent = true;
        // Stopping by name first keeps a single watcher running on this component.
        StopCoroutine("IEnum_jump");
        StartCoroutine("IEnum_jump");
    }

    protected override void OnUpdate(PoGameManager manager)
    {
        base.OnUpdate(manager);

        // While the fish flies above y 0 under physics, its z speed follows fishing.deltaDistZ and
        // its x and y speeds are kept.
        if (!manager.fish.rg.isKinematic)
        {
            if (manager.fish.tr.position.y > 0)
            {
                Vector3 vel = manager.fish.rg.velocity;
                manager.fish.rg.velocity = new Vector3(vel.x, vel.y, manager.m.fishing.deltaDistZ);
            }
        }
    }

    protected override void OnEnd(PoGameManager manager)
    {
		base.OnEnd (manager);
	}

	IEnumerator IEnum_jump()
  	{
		float t = 0f;
		manager.m.ui.go_caution.SetActive (false);
		bool isJumpHigh = false;
		bool isDown = false;
  		while(true)
  		{    
			if(isJumpHigh)
			{
				t += Time.deltaTime;		
			}
			if(manager.m.fishing.fishFloat.position.y > 2d && !isJumpHigh)
			{
		    	isJumpHigh = true;
			}
			if(t > 0.5f && !isDown)
			{
		    	isDown = true;
			}
			if(isDown)
			{
		    	if(manager.m.fishing.fishFloat.position.y < 0f)
		    	{
					manager.CheckJumpFishState ();
			    	isEventEnd = true;
					yield break;
		    	}		
			}

            yield return null;
		}
  	}

}
