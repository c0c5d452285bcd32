// Stand-in for Unity's ParticleSystem with the modules the game sets (main, colorOverLifetime): settings are kept
// on the system as set; Play/Stop only switch whether it is playing; no particles are made.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		internal bool playing;
		internal MinMaxCurve startSizeValue;
		internal bool colorOverLifetimeEnabled;
		internal MinMaxGradient colorOverLifetimeColor;

		public float startLifetime { get; set; } = 5f;

		public MainModule main { get { return new MainModule(this); } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		// The modules are views of their system: what is set on one lands on the system.
		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }

			public MinMaxCurve startSize
			{
				get { return system.startSizeValue; }
				set { system.startSizeValue = value; }
			}
		}

		public struct ColorOverLifetimeModule
		{
			readonly ParticleSystem system;
			internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }

			public bool enabled
			{
				get { return system.colorOverLifetimeEnabled; }
				set { system.colorOverLifetimeEnabled = value; }
			}

			public MinMaxGradient color
			{
				get { return system.colorOverLifetimeColor; }
				set { system.colorOverLifetimeColor = value; }
			}
		}

		public struct MinMaxCurve
		{
			internal readonly float min, max;
			public MinMaxCurve(float min, float max) { this.min = min; this.max = max; }
		}

		public struct MinMaxGradient
		{
			internal readonly Gradient gradient;
			MinMaxGradient(Gradient gradient) { this.gradient = gradient; }
			public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
		}
	}
}
