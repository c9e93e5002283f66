// Stand-in of the engine's Input: touches, keys and the accelerometer, fed by the host between frames; no axis is fed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		internal int fingerId { get; set; }
	}

	public static class Input
	{
		static readonly SortedDictionary<int, Touch> fingers = new SortedDictionary<int, Touch>();
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();
		static readonly HashSet<string> up = new HashSet<string>();

		public static Touch[] touches
		{
			get
			{
				Touch[] all = new Touch[fingers.Count];
				fingers.Values.CopyTo(all, 0);
				return all;
			}
		}

		public static Vector3 acceleration { get; internal set; }

		public static bool simulateMouseWithTouches { get; set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return GetKeyDown(key.ToString());
		}

		public static bool GetKeyDown(string name)
		{
			return down.Contains(name.ToLowerInvariant());
		}

		public static bool GetKeyUp(string name)
		{
			return up.Contains(name.ToLowerInvariant());
		}

		public static float GetAxis(string axisName)
		{
			return 0;
		}

		// Host side: a finger put down (phase Began for this frame), moved, or lifted (Ended for one frame).
		internal static void TouchDown(int finger, Vector2 position)
		{
			fingers[finger] = new Touch { fingerId = finger, position = position, phase = TouchPhase.Began };
		}

		internal static void TouchMove(int finger, Vector2 position)
		{
			if (fingers.ContainsKey(finger))
				fingers[finger] = new Touch { fingerId = finger, position = position, phase = TouchPhase.Moved };
		}

		internal static void TouchUp(int finger)
		{
			if (fingers.TryGetValue(finger, out Touch t))
				fingers[finger] = new Touch { fingerId = finger, position = t.position, phase = TouchPhase.Ended };
		}

		internal static void KeyDown(string name)
		{
			name = name.ToLowerInvariant();
			if (held.Add(name))
				down.Add(name);
		}

		internal static void KeyUp(string name)
		{
			name = name.ToLowerInvariant();
			if (held.Remove(name))
				up.Add(name);
		}

		internal static void Reset()
		{
			fingers.Clear();
			held.Clear();
			down.Clear();
			up.Clear();
			acceleration = Vector3.zero;
		}

		// After a frame: key presses and releases are seen for one frame, a lifted finger goes, the others stay still.
		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			foreach (Touch t in touches)
			{
				if (t.phase == TouchPhase.Ended)
					fingers.Remove(t.fingerId);
				else
					fingers[t.fingerId] = new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary };
			}
		}
	}
}
