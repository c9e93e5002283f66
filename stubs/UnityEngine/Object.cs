// Stand-in of the engine's object model: Object, Component, Behaviour, MonoBehaviour and GameObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("Assembly-CSharp-firstpass")]

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = "";

		// A component's name is its object's, as in the engine.
		public string name
		{
			get { return this is Component c && c.owner != null ? c.owner.objectName : objectName; }
			set
			{
				if (this is Component c && c.owner != null)
					c.owner.objectName = value;
				else
					objectName = value;
			}
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		/// <summary>
		/// The type is given by its short name, as in "Cube (GameObject)", whereas Unity writes the
		/// full name, "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			if (obj)
				Engine.QueueDestroy(obj);
		}

		/// <summary>
		/// In this stub allowDestroyingAssets is ignored, so an asset is destroyed like any other
		/// object, unlike Unity, which refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (obj)
				Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go)
				go.transform.Root.gameObject.dontDestroyOnLoad = true;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public bool CompareTag(string tag) { return owner.CompareTag(tag); }

		public AudioSource audio { get { return owner.audio; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Light light { get { return owner.light; } }
		public Animation animation { get { return owner.animation; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
		public GUIText guiText { get { return owner.guiText; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public NetworkView networkView { get { return owner.networkView; } }

		// Whether the engine sends this component its frame messages now.
		internal virtual bool Running { get { return !destroyed && owner.activeInHierarchy; } }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (value == enabledField)
					return;
				enabledField = value;
				if (awoken && !destroyed && owner.activeInHierarchy)
					Messages.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal override bool Running { get { return enabledField && base.Running; } }
	}

	public class YieldInstruction
	{
		// The coroutine waits while this is true.
		internal virtual bool KeepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object current;
		internal int resumeFrame;
		internal float resumeTime;
		internal bool done;

		internal override bool KeepWaiting { get { return !done; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartRoutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartRoutine((IEnumerator)Messages.Call(this, methodName, null, true), methodName);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartRoutine((IEnumerator)Messages.Call(this, methodName, value, true), methodName);
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine, methodName = methodName };
			// On an inactive object this stub returns a coroutine that is already done and logs
			// nothing, unlike Unity, which logs an error that the coroutine could not be started.
			if (routine == null || !owner.activeInHierarchy)
			{
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Engine.Resume(c);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.methodName == methodName)
					StopRoutine(c);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
				StopRoutine(c);
		}

		void StopRoutine(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvokes(this, methodName);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformField;
		internal bool activeSelfField = true;
		internal string tagField = "Untagged";
		internal bool isAsset;
		internal bool dontDestroyOnLoad;

		// A new object belongs to the scene, or to a prefab while the host builds one.
		internal GameObject(string name, bool rectTransform = false)
		{
			this.name = name;
			isAsset = Engine.buildingPrefab;
			Transform t = rectTransform ? new RectTransform() : new Transform();
			t.owner = this;
			t.name = name;
			components.Add(t);
			transformField = t;
			if (!isAsset)
				Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return transformField; } }

		/// <summary>
		/// This stub accepts any string as a tag, unlike Unity, which throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag
		{
			get { return tagField; }
			set { tagField = value; }
		}

		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset || !activeSelfField)
					return false;
				Transform parent = transformField.parentField;
				return parent == null || parent.owner.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfField)
				return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			Engine.ActiveChanged(this, was);
		}

		public bool CompareTag(string tag)
		{
			return tagField == tag;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					return t;
			return default(T);
		}

		internal List<T> GetComponentsInternal<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					found.Add(t);
			return found;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponentInternal(typeof(T));
		}

		/// <summary>
		/// This stub does not read the RequireComponent attribute, unlike Unity, which also adds
		/// the components that attribute names.
		/// </summary>
		internal Component AddComponentInternal(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			c.name = name;
			components.Add(c);
			if (activeInHierarchy && !Engine.holdWake)
				Engine.Wake(c);
			return c;
		}

		/// <summary>
		/// In this stub only a whole object name matches, while Unity also accepts a path such as
		/// "Parent/Child".
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.objects)
				if (go.tagField == tag && go.activeInHierarchy)
					return go;
			return null;
		}

		// SendMessage: the method of that name on every component of this object, private ones too.
		internal void SendMessageInternal(string methodName, object arg = null)
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in components.ToArray())
				if (!c.destroyed)
					Messages.Call(c, methodName, arg, false);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
	}
}
