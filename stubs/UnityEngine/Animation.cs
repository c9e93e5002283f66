// Stand-in of the engine's animation: an Animator that runs a looping timeline of animation events, and the legacy Animation with its states.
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
		internal readonly string name;

		public float speed { get; set; } = 1;

		internal AnimationState(string name)
		{
			this.name = name;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// The state names the prefab gives it; each instance (clones too) makes its own states from them.
		List<string> stateNames = new List<string>();
		readonly List<AnimationState> states = new List<AnimationState>();

		internal AnimationState AddState(string name)
		{
			stateNames.Add(name);
			return States()[stateNames.Count - 1];
		}

		List<AnimationState> States()
		{
			while (states.Count < stateNames.Count)
				states.Add(new AnimationState(stateNames[states.Count]));
			return states;
		}

		public IEnumerator GetEnumerator()
		{
			return States().ToArray().GetEnumerator();
		}
	}
}
