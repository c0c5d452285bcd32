// Stand-in for Unity's legacy Animation and AnimationState: nothing is animated. Each named clip lasts one second;
// a played state runs through it in game time (Time.time) at its speed (backwards when negative) and stops,
// rewound, when it passes either end. Playing one state stops the others.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		internal const float ClipLength = 1f;

		// A copy made by Instantiate starts with its own, stopped states.
		[NonSerialized]
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) { s = new AnimationState(ClipLength); states[name] = s; }
				return s;
			}
		}

		public bool Play(string animation)
		{
			var s = this[animation];
			foreach (var other in states.Values)
				if (other != s) other.Stop();
			s.Play();
			return true;
		}

		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.IsPlaying;
		}

		public AnimationClip GetClip(string name) { return new AnimationClip { name = name, length = ClipLength }; }
	}

	public class AnimationState
	{
		readonly float length;
		bool playing;
		float time;         // seconds into the clip at the time 'mark'
		float mark;
		float speedValue = 1f;

		internal AnimationState(float length) { this.length = length; }

		// Brings the state up to now; a state that ran past either end stops and rewinds.
		void Advance()
		{
			if (playing)
			{
				time += (Time.time - mark) * speedValue;
				if (time > length || time < 0f) { playing = false; time = 0f; }
			}
			mark = Time.time;
		}

		public float normalizedTime
		{
			get { Advance(); return time / length; }
			set { Advance(); time = value * length; }
		}

		public float speed
		{
			get { return speedValue; }
			set { Advance(); speedValue = value; }
		}

		internal bool IsPlaying { get { Advance(); return playing; } }
		internal void Play() { Advance(); playing = true; }
		internal void Stop() { playing = false; time = 0f; }
	}
}
