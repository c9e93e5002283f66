// Stand-in of the engine's uGUI (UnityEngine.UI, .Events, .EventSystems) and Canvas: components that hold values, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// Listeners set up in the scene: a method name on a target object.
		internal readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();

		// A method called by name (private too) on the target when the event is invoked, while the target lives.
		internal void AddPersistentListener(Object target, string methodName)
		{
			persistent.Add(new KeyValuePair<Object, string>(target, methodName));
		}

		// What Instantiate puts in a clone: an event of the same type, the persistent targets remapped, no runtime listeners.
		internal virtual UnityEventBase CloneFor(Func<Object, Object> remap)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (KeyValuePair<Object, string> p in persistent)
				copy.persistent.Add(new KeyValuePair<Object, string>(ReferenceEquals(p.Key, null) ? null : remap(p.Key), p.Value));
			return copy;
		}

		// Calls the persistent listeners; a one-parameter method gets the argument.
		internal void InvokePersistent(bool hasArg, object arg)
		{
			foreach (KeyValuePair<Object, string> p in persistent.ToArray())
			{
				if (!p.Key)
					continue;
				MethodInfo m = FindMethod(p.Key.GetType(), p.Value, hasArg, arg);
				if (m == null)
					continue;
				try
				{
					m.Invoke(p.Key, m.GetParameters().Length == 0 ? null : new[] { arg });
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}

		static MethodInfo FindMethod(Type type, string name, bool hasArg, object arg)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			MethodInfo noArg = null, oneArg = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && noArg == null)
						noArg = m;
					else if (ps.Length == 1 && oneArg == null && hasArg
						&& (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
						oneArg = m;
				}
			return oneArg ?? noArg;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		internal void Invoke()
		{
			InvokePersistent(false, null);
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			calls.Add(call);
		}

		internal void Invoke(T0 arg0)
		{
			InvokePersistent(true, arg0);
			foreach (UnityAction<T0> call in calls.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		Color colorField = Color.white;

		public virtual Color color
		{
			get { return colorField; }
			set { colorField = value; }
		}
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		float fill = 1;

		public Sprite sprite { get; set; }

		public Sprite overrideSprite { get; set; }

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class Text : MaskableGraphic
	{
		string textField = "";

		public virtual string text
		{
			get { return textField; }
			set { textField = value; }
		}

		public TextAnchor alignment { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		bool interactableField = true;

		public bool interactable
		{
			get { return interactableField; }
			set { interactableField = value; }
		}

		// Whether a press or an edit reaches it now: interactable, enabled and active.
		internal bool IsInteractable
		{
			get { return interactableField && enabled && gameObject != null && gameObject.activeInHierarchy; }
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		// A click: invokes onClick when the button is interactable, enabled and active.
		internal void Press()
		{
			if (IsInteractable)
				onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		float valueField;
		float min;
		float max = 1;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		internal float minValue
		{
			get { return min; }
			set { min = value; this.value = valueField; }
		}

		internal float maxValue
		{
			get { return max; }
			set { max = value; this.value = valueField; }
		}

		// Clamped to minValue..maxValue; a change fires onValueChanged.
		public virtual float value
		{
			get { return valueField; }
			set
			{
				float v = Mathf.Clamp(value, min, max);
				if (v == valueField)
					return;
				valueField = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		internal class SubmitEvent : UnityEvent<string>
		{
		}

		string textField = "";

		public string text
		{
			get { return textField; }
			set { textField = value ?? ""; }
		}

		internal SubmitEvent onEndEdit = new SubmitEvent();

		// The user finished typing: sets the text and fires onEndEdit.
		internal void EndEdit(string text)
		{
			this.text = text;
			onEndEdit.Invoke(this.text);
		}
	}
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
	}

	public enum TextAnchor
	{
		MiddleLeft = 3
	}
}
