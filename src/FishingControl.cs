using UnityEngine;
using renrira;

/// <summary>
/// Moves the float and the hooked fish through one round: the float hangs from the pole end until
/// it is cast, flies and settles on the water; on a bite the fish takes it and, when
/// isFishJumpOnFightingStart, leaps out first; in the fight the fish runs along z at deltaDistZ
/// (set each frame by the fight) and weaves left and right; at the end it is hauled up to the boat
/// or swims away. The cast float and the leaping fish fly by their Rigidbodies; on the water the
/// float stops sinking. tension (0 slack to 1 breaking) is kept here for the gauges and the fight.
/// </summary>
public class FishingControl : MonoBehaviour
{
	public enum State
	{
		Ready,
		Bite,
		Jumping,
		Fighting,
		SlackenEnd,
		LandingStart,
		LandingEnd,
		EscapeStart
	}

	public State state = State.Ready;

	public Rigidbody fishFloat;
	public Rigidbody poleEnd;
	public FishLine line;
	[HideInInspector]
	public Animator characterAnim;

	[HideInInspector]
	public float tension = 0.5f;
	// Speed of the fish along z in the fight: negative comes toward the boat.
	[HideInInspector]
	public float deltaDistZ;
	[HideInInspector]
	public int velXForJump;
	public bool isFishJumpOnFightingStart = true;

	// Depth at which the fish swims.
	const float FISH_DEPTH = -0.6f;
	// A hooked fish starts the fight between these two places on z, about 33 to 50 m out.
	const float FIGHT_START_MIN_Z = 40f;
	const float FIGHT_START_MAX_Z = 50f;
	// How hard the water holds back the float once it is in.
	const float WATER_DRAG = 3f;
	const float BITE_SWIM_SPEED = 8f;
	const float JUMP_UP_SPEED = 10f;
	const float WEAVE_WIDTH = 3f;

	GameManager gm;
	bool isHooked;
	float weaveT;
	float landingT;
	Vector3 landingFrom;

	/// <summary>
	/// Back to the start of a round: the float hangs from the pole end, nothing is hooked.
	/// </summary>
	public void Init()
	{
		if (gm == null)
			gm = FindObjectOfType<GameManager>();
		state = State.Ready;
		isHooked = false;
		tension = 0.5f;
		deltaDistZ = 0f;
		velXForJump = 0;
		fishFloat.isKinematic = true;
		fishFloat.useGravity = false;
		fishFloat.velocity = Vector3.zero;
		fishFloat.drag = 0f;
		line.isLineEndFixed = false;
		SetFloatPosition(HangPosition());
	}

	/// <summary>
	/// The fish bites: it swims to the float and takes it.
	/// </summary>
	public void Fighting()
	{
		isHooked = false;
		state = State.Bite;
	}

	/// <summary>
	/// The hooked fish leaps out of the water, drifting sideways at velX.
	/// </summary>
	public void JumpFish(float velX)
	{
		Fish fish = gm.fish;
		velXForJump = (int)velX;
		fish.rg.isKinematic = false;
		fish.rg.velocity = new Vector3(velX, JUMP_UP_SPEED, deltaDistZ);
		state = State.Jumping;
	}

	/// <summary>
	/// Ends fever mode at once, e.g. when a special event takes over the fight.
	/// </summary>
	public void ForceStopFever()
	{
		gm.isOnFever = false;
		gm.isOnTouchFever = false;
	}

	void Update()
	{
		// Nothing moves before the first Init.
		if (gm == null)
			return;
		float dt = Time.deltaTime;
		Fish fish = gm.fish;

		switch (state)
		{
			case State.Ready:
				if (fishFloat.isKinematic)
					SetFloatPosition(HangPosition());
				else if (fishFloat.position.y <= 0f)
				{
					// On the water the float stops sinking and glides to a halt.
					Vector3 v = fishFloat.velocity;
					fishFloat.useGravity = false;
					fishFloat.velocity = new Vector3(v.x, 0f, v.z) * (1f / (1f + WATER_DRAG * dt));
				}
				break;
			case State.Bite:
				UpdateBite(fish, dt);
				break;
			case State.Jumping:
				UpdateJump(fish);
				break;
			case State.Fighting:
				UpdateFight(fish, dt);
				break;
			case State.LandingStart:
				// Hauled out of the water to the pole end over about a second.
				landingT += dt;
				fish.tr.position = Vector3.Lerp(landingFrom, poleEnd.position + new Vector3(0f, -0.5f, 1f), landingT);
				SetFloatPosition(fish.fishMouseTr.position);
				break;
			case State.EscapeStart:
				// The fish swims off and down, leaving the float behind.
				fish.tr.position = fish.tr.position + new Vector3(0f, -2f, 10f) * dt;
				break;
		}

		// The haul starts from wherever the fish was when landing began.
		if (state != State.LandingStart && fish != null)
		{
			landingT = 0f;
			landingFrom = fish.tr.position;
		}
	}

	// Where the float hangs under the pole end before the cast.
	Vector3 HangPosition()
	{
		return poleEnd.position + new Vector3(0f, -0.5f, 0f);
	}

	void UpdateBite(Fish fish, float dt)
	{
		if (!isHooked)
		{
			// The fish swims under the float and takes it.
			Vector3 target = new Vector3(fishFloat.position.x, FISH_DEPTH, fishFloat.position.z);
			float dist = Vector3.Distance(fish.tr.position, target);
			float step = BITE_SWIM_SPEED * dt;
			if (dist <= step)
			{
				isHooked = true;
				line.isLineEndFixed = true;
				float z = Mathf.Clamp(target.z, FIGHT_START_MIN_Z, FIGHT_START_MAX_Z);
				fish.tr.position = new Vector3(target.x, FISH_DEPTH, z);
				fishFloat.isKinematic = true;
				fishFloat.velocity = Vector3.zero;
				if (isFishJumpOnFightingStart)
					JumpFish(0f);
				else
					state = State.Fighting;
			}
			else
			{
				fish.tr.position = Vector3.Lerp(fish.tr.position, target, step / dist);
			}
			return;
		}
		SetFloatPosition(fish.fishMouseTr.position);
	}

	void UpdateJump(Fish fish)
	{
		// Back in the water: the fight goes on from where it came down.
		if (fish.tr.position.y < FISH_DEPTH && fish.rg.velocity.y < 0f)
		{
			fish.rg.isKinematic = true;
			fish.rg.velocity = Vector3.zero;
			state = State.Fighting;
		}
		SetFloatPosition(fish.fishMouseTr.position);
	}

	void UpdateFight(Fish fish, float dt)
	{
		// Weaves across the line of the boat; a faster fish weaves faster.
		weaveT += dt * (0.5f + fish.speed * 0.02f);
		float x = (float)System.Math.Sin(weaveT) * WEAVE_WIDTH;
		Vector3 p = fish.tr.position;
		float z = p.z + deltaDistZ * dt;
		if (z < RenriraHelper.minPosZ)
			z = RenriraHelper.minPosZ;
		if (z > RenriraHelper.maxPosZ - 1f)
			z = RenriraHelper.maxPosZ - 1f;
		fish.tr.position = new Vector3(x, FISH_DEPTH, z);
		SetFloatPosition(fish.fishMouseTr.position);
	}

	void SetFloatPosition(Vector3 p)
	{
		fishFloat.position = p;
		fishFloat.transform.position = p;
	}
}
