// Stand-in of the engine's animation: an Animator that runs a looping timeline of animation events, and the legacy Animation whose first state plays its clip's events once, scaled by its speed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		struct TimelineEvent
		{
			internal float time;
			internal string functionName;
		}

		// The timeline the prefab gives it, in time order.
		List<TimelineEvent> events = new List<TimelineEvent>();
		float lengthField = -1;
		// Where the timeline is, kept while disabled; whether this loop's events at 0 were sent.
		float clock;
		bool loopStarted;
		// Parameters set by the scripts; readonly, so a clone starts without them.
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly HashSet<string> triggers = new HashSet<string>();

		public float speed { get; set; } = 1;

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		internal bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		// An animation event: functionName is sent to the object when the clock passes time.
		internal void AddEvent(float time, string functionName)
		{
			int i = events.Count;
			while (i > 0 && events[i - 1].time > time)
				i--;
			events.Insert(i, new TimelineEvent { time = time, functionName = functionName });
		}

		// Where the timeline loops: by default the last event's time.
		internal float length
		{
			get { return lengthField >= 0 ? lengthField : events.Count > 0 ? events[events.Count - 1].time : 0; }
			set { lengthField = value; }
		}

		// Runs while enabled and active (the engine calls it only then) and speed is above 0.
		void Update()
		{
			if (speed <= 0)
				return;
			float len = length;
			float to = clock + Time.deltaTime * speed;
			if (len <= 0)
			{
				clock = to;
				return;
			}
			while (true)
			{
				Fire(clock, Mathf.Min(to, len), !loopStarted);
				loopStarted = true;
				if (to < len)
					break;
				to -= len;
				clock = 0;
				loopStarted = false;
			}
			clock = to;
		}

		// Sends the events in (from, to], or [from, to] at the start of a loop.
		void Fire(float from, float to, bool includeFrom)
		{
			foreach (TimelineEvent e in events.ToArray())
				if ((e.time > from || (includeFrom && e.time == from)) && e.time <= to)
					gameObject.SendMessageInternal(e.functionName);
		}
	}

	public sealed class AnimationState
	{
		struct ClipEvent
		{
			internal float time;
			internal string functionName;
		}

		internal readonly string name;
		// The clip's length and its animation events in time order, shared with the states of the clones.
		readonly float length;
		readonly List<ClipEvent> events;
		// Where the clip is: from 0 each time the object is enabled, up to the length, where it stops.
		internal float time;

		public float speed { get; set; } = 1;

		internal AnimationState(string name, float length)
		{
			this.name = name;
			this.length = length;
			events = new List<ClipEvent>();
		}

		internal AnimationState(AnimationState clip)
		{
			name = clip.name;
			length = clip.length;
			events = clip.events;
		}

		// An animation event: functionName is sent to the object when the clip passes time.
		internal void AddEvent(float time, string functionName)
		{
			events.Add(new ClipEvent { time = time, functionName = functionName });
		}

		// Plays for the frame, scaled by its speed, sending the events it passes.
		internal void Play(GameObject go)
		{
			float to = Mathf.Min(time + Time.deltaTime * speed, length);
			foreach (ClipEvent e in events.ToArray())
				if (e.time > time && e.time <= to)
					go.SendMessageInternal(e.functionName);
			time = to;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// The clips the prefab gives it; each instance (clones too) makes its own states of them.
		List<AnimationState> clips = new List<AnimationState>();
		readonly List<AnimationState> states = new List<AnimationState>();

		// A clip of that length, to which the prefab adds its events; the first one plays automatically.
		internal AnimationState AddState(string name, float length)
		{
			clips.Add(new AnimationState(name, length));
			return clips[clips.Count - 1];
		}

		List<AnimationState> States()
		{
			while (states.Count < clips.Count)
				states.Add(new AnimationState(clips[states.Count]));
			return states;
		}

		void OnEnable()
		{
			if (States().Count > 0)
				states[0].time = 0;
		}

		// Runs while enabled and active (the engine calls it only then).
		void Update()
		{
			if (States().Count > 0)
				states[0].Play(gameObject);
		}

		public IEnumerator GetEnumerator()
		{
			return States().ToArray().GetEnumerator();
		}
	}
}
