// Stand-in for Unity's Animator and AnimatorStateInfo: nothing is animated. Play/CrossFade make the named state the
// current one; every state lasts one second of game time (Time.time, times speed) and then ends, so the current
// state is then none. Parameters are kept as set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		internal const float StateLength = 1f;

		string state = "";
		float progress;     // seconds into the state at the time 'mark'
		float mark;
		float speedValue = 1f;
		[NonSerialized]
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		float Elapsed { get { return progress + (Time.time - mark) * speedValue; } }

		public float speed
		{
			get { return speedValue; }
			set { progress = Elapsed; mark = Time.time; speedValue = value; }
		}

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
			progress = normalizedTime * StateLength;
			mark = Time.time;
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, 0f); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float t = Elapsed / StateLength;
			return new AnimatorStateInfo(t < 1f ? state : "", StateLength, t);
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
	}

	public struct AnimatorStateInfo
	{
		readonly string stateName;

		internal AnimatorStateInfo(string stateName, float length, float normalizedTime)
		{
			this.stateName = stateName;
			this.length = length;
			this.normalizedTime = normalizedTime;
		}

		public float length { get; }
		public float normalizedTime { get; }

		public bool IsName(string name) { return stateName == name; }
	}
}
