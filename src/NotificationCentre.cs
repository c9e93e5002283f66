using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Observers register a notification name; PostNotification calls their parameterless method of
/// that name, public or private. Destroyed observers are skipped and forgotten.
/// </summary>
public static class NotificationCentre
{
	private static Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public static void AddObserver(Component observer, string name)
	{
		List<Component> list;
		if (!observers.TryGetValue(name, out list))
		{
			list = new List<Component>();
			observers[name] = list;
		}
		// An observer added twice is still called once.
		if (!list.Exists(o => ReferenceEquals(o, observer)))
			list.Add(observer);
	}

	public static void RemoveObserver(Component observer, string name)
	{
		List<Component> list;
		if (observers.TryGetValue(name, out list))
			list.RemoveAll(o => ReferenceEquals(o, observer));
	}

	public static void PostNotification(Component sender, string name)
	{
		List<Component> list;
		if (!observers.TryGetValue(name, out list))
			return;

		// A copy, because an observer may add or remove observers while it is called.
		foreach (Component observer in list.ToArray())
		{
			// A destroyed UnityEngine.Object compares equal to null.
			if (observer == null)
				continue;
			MethodInfo method = FindMethod(observer.GetType(), name);
			if (method != null)
				method.Invoke(observer, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
		list.RemoveAll(o => o == null);
	}

	/// <summary>
	/// Called when the scene changes, since the observers of the old scene are gone.
	/// </summary>
	public static void CleanObservers()
	{
		observers.Clear();
	}

	/// <summary>
	/// Private methods of a base class are only found on that class, so the bases are searched too.
	/// </summary>
	private static MethodInfo FindMethod(System.Type type, string name)
	{
		for (; type != null; type = type.BaseType)
		{
			MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (method != null)
				return method;
		}
		return null;
	}
}
