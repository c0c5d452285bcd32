// Stand-in for the LeanTween library (Dented Pixel): LTDescr, one running tween, and LeanTweenType, its ease.
// A tween waits out its delay, then reads its start value and moves the value to the end over its time along
// its ease; ping-pong loops run it back and forth; the completion callback fires when the last leg ends.
using System;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeOutQuint,
	easeInOutQuint,
	easeInOutSine,
	easeInOutBack,
}

public class LTDescr
{
	internal GameObject target;              // what cancel, pause and resume match; null for delayedCall
	internal float time;
	internal Func<Action<float>> begin;      // run when the delay is over: reads the start value, returns the setter for a ratio 0..1
	internal bool paused;
	internal bool ended;

	Action<float> setter;
	bool started;
	float delay;
	float passed;
	LeanTweenType ease = LeanTweenType.linear;
	int legsLeft = 1;                        // legs still to run, counting the current one; -1 = for ever
	bool backward;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	// Back and forth for ever.
	public LTDescr setLoopPingPong() { legsLeft = -1; return this; }
	// There and back, loops times.
	public LTDescr setLoopPingPong(int loops) { legsLeft = loops > 0 ? loops * 2 : -1; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	// Moves the tween on by dt seconds; false once its last leg has ended.
	internal bool Step(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return true;
			dt = -delay;
			delay = 0f;
		}
		if (!started)
		{
			started = true;
			if (begin != null) setter = begin();
		}
		passed += dt;
		if (time > 0f && passed < time)
		{
			float t = passed / time;
			Apply(backward ? 1f - t : t);
			return true;
		}
		Apply(backward ? 0f : 1f);
		if (legsLeft > 0) legsLeft--;
		if (legsLeft == 0) return false;
		backward = !backward;
		passed = time > 0f ? passed - time : 0f;
		return true;
	}

	void Apply(float ratio)
	{
		if (setter == null) return;
		setter(ratio <= 0f ? 0f : ratio >= 1f ? 1f : Ease(ease, ratio));
	}

	static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeOutQuint:
				return 1f - Pow5(1f - t);
			case LeanTweenType.easeInOutQuint:
				return t < 0.5f ? 16f * Pow5(t) : 1f - Pow5(2f - 2f * t) / 2f;
			case LeanTweenType.easeInOutSine:
				return (1f - (float)Math.Cos(Math.PI * t)) / 2f;
			case LeanTweenType.easeInOutBack:
				const float s = 1.70158f * 1.525f;
				float u = 2f * t;
				if (u < 1f) return u * u * ((s + 1f) * u - s) / 2f;
				u -= 2f;
				return (u * u * ((s + 1f) * u + s) + 2f) / 2f;
			default:
				return t;
		}
	}

	static float Pow5(float x) { return x * x * x * x * x; }
}
