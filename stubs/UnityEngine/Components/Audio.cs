// Stand-in for Unity's AudioSource and AudioListener: nothing is heard. A source plays from Play until its clip's
// length has passed (real time, as audio ignores timeScale), for good if it loops, until Stop; PlayOneShot plays
// beside it for that clip's length. A clip without length ends at once.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float playEnd;      // end of the clip started by Play
		float oneShotEnd;   // end of the last one-shot

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;

		static float Length(AudioClip c) { return c != null ? c.length : 0f; }

		public bool isPlaying
		{
			get
			{
				float now = Time.unscaledTime;
				bool main = playing && Length(clip) > 0f && (loop || now < playEnd);
				return main || now < oneShotEnd;
			}
		}

		public void Play()
		{
			playing = true;
			playEnd = Time.unscaledTime + Length(clip);
		}

		public void PlayOneShot(AudioClip clip)
		{
			oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + Length(clip));
		}

		public void Stop()
		{
			playing = false;
			oneShotEnd = 0f;
		}
	}
}
