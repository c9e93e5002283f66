// Stand-in of the engine's EventTrigger (UnityEngine.EventSystems): its PointerDown and PointerUp entries, raised by the
// touches over its RectTransform in place of the event system.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	internal enum EventTriggerType
	{
		PointerDown = 2,
		PointerUp = 3
	}

	internal class BaseEventData
	{
	}

	internal class EventTrigger : MonoBehaviour
	{
		internal class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		internal class Entry
		{
			internal EventTriggerType eventID;
			internal TriggerEvent callback = new TriggerEvent();
		}

		// The entries the scene gives it.
		internal List<Entry> delegates = new List<Entry>();
		// The finger pressed on it, -1 when none.
		int finger = -1;

		// A finger put down over it, on its enabled graphic, is a pointer down; that finger lifted anywhere, a pointer up.
		void Update()
		{
			RectTransform rect = (RectTransform)transform;
			Graphic graphic = GetComponent<Graphic>();
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began && finger < 0 && graphic != null && graphic.enabled
					&& Mathf.Abs(touch.position.x - rect.anchoredPosition.x) <= rect.sizeDelta.x / 2f
					&& Mathf.Abs(touch.position.y - rect.anchoredPosition.y) <= rect.sizeDelta.y / 2f)
				{
					finger = touch.fingerId;
					Raise(EventTriggerType.PointerDown);
				}
				else if (touch.phase == TouchPhase.Ended && touch.fingerId == finger)
				{
					finger = -1;
					Raise(EventTriggerType.PointerUp);
				}
			}
		}

		void Raise(EventTriggerType id)
		{
			foreach (Entry entry in delegates.ToArray())
				if (entry.eventID == id)
					entry.callback.Invoke(new BaseEventData());
		}
	}
}
