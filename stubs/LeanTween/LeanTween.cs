// Stand-in for the LeanTween library (Dented Pixel): the static LeanTween entry points the game calls. Tweens run
// on the engine's frame loop, stepped by Time.deltaTime from the Update of a hidden object that is made on first
// use and kept across scene loads. A tween whose object has been destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	internal sealed class Runner : MonoBehaviour
	{
		internal readonly List<LTDescr> tweens = new List<LTDescr>();

		void Update()
		{
			float dt = Time.deltaTime;
			foreach (LTDescr tween in tweens.ToArray())
			{
				if (tween.ended || tween.paused) continue;
				bool running = false;
				if (tween.target == null && !ReferenceEquals(tween.target, null))
				{
					// its object was destroyed: dropped without a callback
					tween.onComplete = null;
				}
				else
				{
					try { running = tween.Step(dt); }
					catch (Exception e) { Debug.LogException(e); tween.onComplete = null; }
				}
				if (running) continue;
				tween.ended = true;
				tweens.Remove(tween);
				if (tween.onComplete != null)
				{
					try { tween.onComplete(); }
					catch (Exception e) { Debug.LogException(e); }
				}
			}
		}
	}

	static Runner runner;

	static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
	{
		if (runner == null)
		{
			var host = new GameObject("LeanTween");
			runner = host.AddComponent<Runner>();
			UnityEngine.Object.DontDestroyOnLoad(host);
		}
		var tween = new LTDescr { target = target, time = time, begin = begin };
		runner.tweens.Add(tween);
		return tween;
	}

	static float Lerp(float from, float to, float r) { return r == 1f ? to : from + (to - from) * r; }

	// One number of the target, read when the tween starts, moved to `to`.
	static LTDescr Tween(GameObject target, float to, float time, Func<float> get, Action<float> set)
	{
		return Add(target, time, () =>
		{
			float from = get();
			return r => set(Lerp(from, to, r));
		});
	}

	static Vector3 Lerp(Vector3 from, Vector3 to, float r)
	{
		return new Vector3(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r), Lerp(from.z, to.z, r));
	}

	static Color Lerp(Color from, Color to, float r)
	{
		return new Color(Lerp(from.r, to.r, r), Lerp(from.g, to.g, r), Lerp(from.b, to.b, r), Lerp(from.a, to.a, r));
	}

	// RectTransform: its anchored position.
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		return Add(rectTrans.gameObject, time, () =>
		{
			Vector3 from = rectTrans.anchoredPosition3D;
			return r => rectTrans.anchoredPosition3D = Lerp(from, to, r);
		});
	}

	public static LTDescr moveX(RectTransform rectTrans, float to, float time)
	{
		return Tween(rectTrans.gameObject, to, time, () => rectTrans.anchoredPosition.x,
			x => { Vector2 p = rectTrans.anchoredPosition; p.x = x; rectTrans.anchoredPosition = p; });
	}

	// GameObject: its world position.
	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, to, time, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; });
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, to, time, () => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; });
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, to, time, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; });
	}

	// Rotations turn the local Euler angle about one axis, in degrees.
	public static LTDescr rotateY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, to, time, () => t.localEulerAngles.y, y => { Vector3 e = t.localEulerAngles; e.y = y; t.localEulerAngles = e; });
	}

	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Tween(gameObject, to, time, () => t.localEulerAngles.z, z => { Vector3 e = t.localEulerAngles; e.z = z; t.localEulerAngles = e; });
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, () =>
		{
			Vector3 from = t.localScale;
			return r => t.localScale = Lerp(from, to, r);
		});
	}

	// The colour of the Text on that RectTransform.
	public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
	{
		return Add(rectTransform.gameObject, time, () =>
		{
			Text text = rectTransform.GetComponent<Text>();
			if (text == null) return null;
			Color from = text.color;
			return r => text.color = Lerp(from, to, r);
		});
	}

	// Calls callOnUpdate each frame with the value moving from from to to; the last call gets to exactly.
	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, () => r => callOnUpdate(Lerp(from, to, r)));
	}

	// Calls callback once, delayTime seconds from now.
	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		LTDescr tween = Add(null, delayTime, null);
		tween.onComplete = callback;
		return tween;
	}

	// Stops the object's tweens; their completion callbacks do not fire.
	public static void cancel(GameObject gameObject)
	{
		ForTarget(gameObject, tween => { tween.ended = true; runner.tweens.Remove(tween); });
	}

	public static void cancelAll()
	{
		if (runner == null) return;
		foreach (LTDescr tween in runner.tweens) tween.ended = true;
		runner.tweens.Clear();
	}

	public static void pause(GameObject gameObject)
	{
		ForTarget(gameObject, tween => tween.paused = true);
	}

	public static void resume(GameObject gameObject)
	{
		ForTarget(gameObject, tween => tween.paused = false);
	}

	static void ForTarget(GameObject gameObject, Action<LTDescr> action)
	{
		if (runner == null || gameObject == null) return;
		foreach (LTDescr tween in runner.tweens.ToArray())
			if (ReferenceEquals(tween.target, gameObject)) action(tween);
	}
}
