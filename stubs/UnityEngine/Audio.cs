// Stand-in of the engine's audio: AudioClip (a blank clip with a length), AudioListener and AudioSource (plays in game time, no sound).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Seconds of game time the clip plays for.
		internal float length = 1;

		internal AudioClip(string name, float length = 1)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioSource : Behaviour
	{
		// What Play started; readonly, so Instantiate gives a clone its own, not playing.
		sealed class PlayState
		{
			internal bool playing;
			internal float startTime;
			internal bool awakeDone;
		}

		readonly PlayState state = new PlayState();

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1;

		public float pitch { get; set; } = 1;

		public bool playOnAwake { get; set; } = true;

		internal bool loop;

		public void Play()
		{
			state.playing = clip;
			state.startTime = Time.time;
		}

		public void Stop()
		{
			state.playing = false;
		}

		public void Pause()
		{
			state.playing = false;
		}

		// True for the clip's length of game time after Play, or until stopped when looping.
		public bool isPlaying
		{
			get
			{
				if (!state.playing || !clip)
					return false;
				return loop || Time.time - state.startTime < clip.length;
			}
		}

		// The first time it is enabled on an active object, a playOnAwake source with a clip starts.
		void OnEnable()
		{
			if (state.awakeDone)
				return;
			state.awakeDone = true;
			if (playOnAwake && clip)
				Play();
		}

		// A disabled or deactivated source stops, as in the engine.
		void OnDisable()
		{
			Stop();
		}
	}
}
