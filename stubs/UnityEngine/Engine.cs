// Stand-in of the engine's player loop: messages, the frame, coroutines and invokes, destroys, scenes and prefabs, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// Finds and calls messages by name on a component's class and its bases, private or public.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found))
				return found;
			for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						if (m.GetParameters().Length == 0)
							break;
					}
			cache[(type, name)] = found;
			return found;
		}

		// Calls the method; a coroutine method (returning IEnumerator) is started unless raw is set.
		internal static object Call(Component target, string name, object arg, bool raw)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
				return null;
			object result = Invoke(target, m, arg);
			if (!raw && result is IEnumerator routine && target is MonoBehaviour mb)
				return mb.StartCoroutine(routine);
			return result;
		}

		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException, target);
				return null;
			}
		}

		internal static void Send(Component target, string name, object arg = null)
		{
			Call(target, name, arg, false);
		}
	}

	internal class InvokeEntry
	{
		internal MonoBehaviour owner;
		internal string method;
		internal float at;
		internal float repeat;
	}

	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
		internal static bool buildingPrefab;
		internal static bool holdWake;
		internal static int frameCount;
		internal static string pendingScene;
		internal static string loadedScene;
		internal static bool quitRequested;
		internal const float FixedStep = 0.02f;
		static float fixedTime;

		// Physics steps after each FixedUpdate (filled by the physics stand-in).
		internal static Action<float> physicsStep = Physics.Step;

		// Runs what the network's threads queued, at the start of each frame (filled by the networking stand-in).
		internal static Action networkStep = Network.Step;

		// Forgets every object, scene and prefab, and resets the clock: a fresh start of the player.
		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				MarkDestroyed(go);
			objects.Clear();
			scenes.Clear();
			prefabBuilders.Clear();
			prefabs.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			endOfFrame.Clear();
			buildingPrefab = holdWake = quitRequested = false;
			pendingScene = loadedScene = null;
			frameCount = 0;
			fixedTime = 0;
			Time.time = 0;
			Time.deltaTime = 0;
			Random.InitState(1);
			Input.Reset();
			Screen.Reset();
			Network.Reset();
		}

		internal static void RegisterScene(string name, Action builder)
		{
			scenes[name] = builder;
		}

		internal static void RegisterPrefab(string path, Func<GameObject> builder)
		{
			prefabBuilders[path] = builder;
		}

		internal static GameObject LoadPrefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject prefab))
				return prefab;
			if (!prefabBuilders.TryGetValue(path, out Func<GameObject> builder))
				return null;
			bool was = buildingPrefab;
			buildingPrefab = true;
			try
			{
				prefab = builder();
			}
			finally
			{
				buildingPrefab = was;
			}
			prefab.name = path.Substring(path.LastIndexOf('/') + 1);
			prefabs[path] = prefab;
			return prefab;
		}

		// Destroys what is not kept across loads, builds the scene with waking held back, then wakes it.
		internal static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action builder))
			{
				Debug.Log("Scene '" + name + "' is not registered");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentField == null && !go.dontDestroyOnLoad && !go.destroyed)
					DestroyNow(go);
			bool launch = loadedScene == null;
			loadedScene = name;
			holdWake = true;
			int first = objects.Count;
			try
			{
				builder();
			}
			finally
			{
				holdWake = false;
			}
			foreach (GameObject go in objects.GetRange(first, objects.Count - first))
				if (go.transform.parentField == null && go.activeInHierarchy)
					WakeTree(go);
			// What destroyed itself while waking is gone before the scene's first frame.
			FlushDestroys();
			// At launch the app has the focus once its first scene is awake.
			if (launch)
				Focus(true);
		}

		// Awake (once) then OnEnable for the components of an object that became active, children after it.
		internal static void WakeTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed && go.activeInHierarchy)
					Wake(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.owner.activeInHierarchy)
					WakeTree(child.owner);
		}

		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Messages.Send(c, "Awake");
			}
			if (!c.destroyed && c.owner.activeInHierarchy && (!(c is Behaviour b) || b.enabledField))
				Messages.Send(c, "OnEnable");
		}

		static void SleepTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				if (child.owner.activeSelfField)
					SleepTree(child.owner);
			foreach (Component c in go.components.ToArray())
			{
				if (c.awoken && !c.destroyed && (!(c is Behaviour b) || b.enabledField))
					Messages.Send(c, "OnDisable");
				if (c is MonoBehaviour mb)
					mb.StopAllCoroutines();
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive || holdWake || go.isAsset)
				return;
			if (now)
				WakeTree(go);
			else
				SleepTree(go);
		}

		static void FlushDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue)
					DestroyNow(o);
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
					SleepTree(go);
				DestroyTree(go);
				go.transform.parentField?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c.awoken && c.owner.activeInHierarchy && (!(c is Behaviour b) || b.enabledField))
					Messages.Send(c, "OnDisable");
				if (c.awoken)
					Messages.Send(c, "OnDestroy");
				c.destroyed = true;
				c.owner.components.Remove(c);
				if (c is MonoBehaviour mb)
					mb.StopAllCoroutines();
			}
			else
				obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.owner);
			foreach (Component c in go.components.ToArray())
				if (c.awoken && !c.destroyed)
					Messages.Send(c, "OnDestroy");
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb)
					mb.StopAllCoroutines();
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		// Runs a coroutine on until its next yield, and records what it waits for.
		internal static void Resume(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e, c.owner);
				more = false;
			}
			if (!more || c.done)
			{
				c.done = true;
				c.owner.coroutines.Remove(c);
				return;
			}
			c.current = c.routine.Current;
			c.resumeFrame = frameCount + 1;
			c.resumeTime = c.current is WaitForSeconds ws ? Time.time + ws.seconds : 0;
			if (c.current is WaitForEndOfFrame)
				endOfFrame.Add(c);
		}

		static IEnumerable<Component> Live()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c.Running)
							yield return c;
		}

		static void Broadcast(string message)
		{
			foreach (Component c in Live())
				if (c.Running && Messages.Find(c.GetType(), message) != null)
					Messages.Send(c, message);
		}

		// The phone's focus lost or regained: OnApplicationFocus(focus) to every active script.
		internal static void Focus(bool focus)
		{
			foreach (Component c in Live())
				if (c.Running && Messages.Find(c.GetType(), "OnApplicationFocus") != null)
					Messages.Send(c, "OnApplicationFocus", focus);
		}

		// One frame of dt seconds of game time.
		internal static void Frame(float dt)
		{
			networkStep?.Invoke();
			frameCount++;
			foreach (Component c in Live())
				if (c is MonoBehaviour mb && !mb.started && mb.awoken)
				{
					mb.started = true;
					Messages.Send(mb, "Start");
				}
			float end = Time.time + dt;
			while (fixedTime + FixedStep <= end + 1e-6f)
			{
				fixedTime += FixedStep;
				Time.time = fixedTime;
				Time.deltaTime = FixedStep;
				Broadcast("FixedUpdate");
				physicsStep?.Invoke(FixedStep);
			}
			Time.time = end;
			Time.deltaTime = dt;
			Broadcast("Update");
			foreach (GameObject go in objects.ToArray())
				foreach (Component comp in go.components.ToArray())
					if (comp is MonoBehaviour mb && !mb.destroyed)
						foreach (Coroutine c in mb.coroutines.ToArray())
							if (!c.done && c.resumeFrame <= frameCount && Time.time + 1e-5f >= c.resumeTime && !(c.current is WaitForEndOfFrame)
								&& !(c.current is YieldInstruction y && y.KeepWaiting)
								&& !(c.current is IYieldWait w && w.KeepWaiting))
								Resume(c);
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (i.at > Time.time + 1e-5f || !invokes.Contains(i))
					continue;
				if (i.repeat < 0)
					invokes.Remove(i);
				else
					i.at += Math.Max(i.repeat, 1e-4f);
				if (i.owner.destroyed)
					invokes.Remove(i);
				else if (i.owner.owner.activeInHierarchy)
					Messages.Send(i.owner, i.method);
			}
			Broadcast("LateUpdate");
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Renderer r in go.GetComponentsInternal<Renderer>())
						if (r.isVisible != r.seenVisible)
						{
							r.seenVisible = !r.seenVisible;
							go.SendMessageInternal(r.seenVisible ? "OnBecameVisible" : "OnBecameInvisible");
						}
			Coroutine[] ready = endOfFrame.ToArray();
			endOfFrame.Clear();
			foreach (Coroutine c in ready)
				if (!c.done)
					Resume(c);
			Input.EndFrame();
			FlushDestroys();
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadScene(scene);
			}
		}
	}

	// Something a coroutine can wait on besides the YieldInstructions (WWW).
	internal interface IYieldWait
	{
		bool KeepWaiting { get; }
	}

	// Clones objects the way the engine does.
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
			if (source == null)
				return original.CloneAsset();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool held = Engine.holdWake, asset = Engine.buildingPrefab;
			Engine.holdWake = true;
			Engine.buildingPrefab = false;
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component from && !(from is Transform))
						CopyFields(from, pair.Value, map);
			}
			finally
			{
				Engine.holdWake = held;
				Engine.buildingPrefab = asset;
			}
			clone.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				clone.transform.localPositionField = position.Value;
				clone.transform.localRotationField = rotation.Value;
			}
			if (clone.activeInHierarchy && !held)
				Engine.WakeTree(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			Transform st = source.transform;
			GameObject go = new GameObject(source.name, st is RectTransform);
			map[source] = go;
			map[st] = go.transform;
			go.tagField = source.tagField;
			go.activeSelfField = source.activeSelfField;
			Transform t = go.transform;
			t.localPositionField = st.localPositionField;
			t.localRotationField = st.localRotationField;
			t.localScaleField = st.localScaleField;
			if (st is RectTransform sr && t is RectTransform tr)
			{
				tr.anchoredPositionField = sr.anchoredPositionField;
				tr.sizeDeltaField = sr.sizeDeltaField;
			}
			if (parent != null)
			{
				t.parentField = parent;
				parent.children.Add(t);
			}
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component copy = go.AddComponentInternal(c.GetType());
					if (c is Behaviour b)
						((Behaviour)copy).enabledField = b.enabledField;
					map[c] = copy;
				}
			foreach (Transform child in st.children)
				if (!child.destroyed)
					CloneTree(child.owner, t, map);
			return go;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		// Engine components copy all their state; scripts their public fields that are not [NonSerialized].
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// Private script fields marked [SerializeField] are skipped here, unlike
					// Unity, whose Instantiate copies them too.
					if (!IsEngineType(t) && (!f.IsPublic || f.IsNotSerialized))
						continue;
					if (f.IsInitOnly)
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
					return value;
				case Events.UnityEventBase e:
					return e.CloneFor(o => map.TryGetValue(o, out Object m) ? m : o);
				case Array a:
					Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++)
						copy.SetValue(Remap(a.GetValue(i), map), i);
					return copy;
				case IList list when value.GetType().IsGenericType:
					IList newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list)
						newList.Add(Remap(item, map));
					return newList;
			}
			Type type = value.GetType();
			if (type.IsClass && type.IsSerializable && !IsEngineType(type) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
					if (!f.IsNotSerialized)
						f.SetValue(copy, Remap(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		static int w, h;

		// The setting is read again at the next use: a fresh start of the player.
		internal static void Reset()
		{
			w = h = 0;
		}

		static void Read()
		{
			if (w > 0)
				return;
			// The size comes from GAME_SCREEN written as WIDTHxHEIGHT, else 1280 by 720, unlike
			// Unity, which reports the real screen.
			string s = Environment.GetEnvironmentVariable("GAME_SCREEN");
			string[] parts = string.IsNullOrEmpty(s) ? new string[0] : s.ToLowerInvariant().Split('x');
			if (parts.Length != 2 || !int.TryParse(parts[0], out w) || !int.TryParse(parts[1], out h))
			{
				w = 1280;
				h = 720;
			}
		}

		public static int width { get { Read(); return w; } }
		public static int height { get { Read(); return h; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine("log: " + message);
		}

		internal static void LogException(Exception e, object context)
		{
			Console.Error.WriteLine("error: " + (context as Object)?.name + ": " + e);
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			// Only paths registered through Engine.RegisterPrefab are found, unlike Unity, which
			// loads any asset kept under a Resources folder.
			return Engine.LoadPrefab(path);
		}

		public static Object[] LoadAll(string path)
		{
			List<Object> found = new List<Object>();
			List<string> paths = new List<string>(Engine.prefabBuilders.Keys);
			paths.Sort(StringComparer.Ordinal);
			foreach (string p in paths)
				if (p.StartsWith(path + "/", StringComparison.Ordinal))
					found.Add(Engine.LoadPrefab(p));
			return found.ToArray();
		}
	}

	public static class Application
	{
		public static void LoadLevel(string name)
		{
			Engine.pendingScene = name;
		}

		public static void Quit()
		{
			WWW.Finish();
			Engine.quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Only prints the URL, unlike Unity, which opens it on the device.
			Console.WriteLine("device: open URL " + url);
		}

		public static NetworkReachability internetReachability
		{
			get
			{
				// Read from GAME_INTERNET (none, carrier, anything else meaning local network),
				// unlike Unity, which asks the device.
				switch ((Environment.GetEnvironmentVariable("GAME_INTERNET") ?? "").ToLowerInvariant())
				{
					case "none": return NetworkReachability.NotReachable;
					case "carrier": return NetworkReachability.ReachableViaCarrierDataNetwork;
					default: return NetworkReachability.ReachableViaLocalAreaNetwork;
				}
			}
		}

		/// <summary>
		/// Always Android here, unlike Unity, which reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>
		/// Fixed at false here and true below, whatever machine runs this, unlike Unity, which
		/// answers for the real platform.
		/// </summary>
		public static bool isEditor { get { return false; } }

		public static bool isMobilePlatform { get { return true; } }

		public static string persistentDataPath
		{
			get
			{
				// Taken from GAME_DATA, else .wheel-game in the user's home folder, and created on
				// every read, unlike Unity's folder chosen by the platform for the app.
				string path = Environment.GetEnvironmentVariable("GAME_DATA");
				if (string.IsNullOrEmpty(path))
					path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wheel-game");
				System.IO.Directory.CreateDirectory(path);
				return path;
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// Only so that the scripts' using of this namespace compiles; the scripts load scenes through Application.
	public static class SceneManager
	{
	}
}

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum RuntimePlatform
	{
		Android = 11
	}
}
